// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.Status
{
    public class StatusClientManager
    {
        public StatusClient GetStatusClient(ServerId serverId)
        {
            return new StatusClient();
        }
    }
}
