// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Proxy.AlarmClient
{
    public class AlarmClientManager
    {
        public IAlarmClient GetAlarmClient(ServerId serverId)
        {
            return new AlarmStoreClient(serverId);
        }
    }
}
