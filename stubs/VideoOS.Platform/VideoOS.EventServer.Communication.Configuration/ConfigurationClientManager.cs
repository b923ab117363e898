// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.Configuration
{
    public class ConfigurationClientManager
    {
        public ConfigurationClient GetConfigurationClient(ServerId serverId)
        {
            return new ConfigurationClient();
        }
    }
}
