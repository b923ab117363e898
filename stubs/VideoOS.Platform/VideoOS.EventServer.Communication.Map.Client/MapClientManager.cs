// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.Map.Client
{
    public class MapClientManager
    {
        public MapClient GetMapClient(ServerId serverId)
        {
            return new MapClient();
        }
    }
}
