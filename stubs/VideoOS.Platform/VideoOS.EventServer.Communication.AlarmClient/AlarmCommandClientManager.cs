// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.AlarmClient
{
    public class AlarmCommandClientManager
    {
        public AlarmClient GetAlarmCommandClient(ServerId serverId)
        {
            return new AlarmClient(new VideoOS.Platform.Proxy.AlarmClient.AlarmClientManager().GetAlarmClient(serverId));
        }
    }
}
