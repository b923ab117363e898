// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;
using VideoOS.Platform;

namespace VideoOS.EventServer.Communication.Map
{
    /// <summary>Hands out one map client a server (the in-process map service of the stand-in).</summary>
    public class MapClientManager
    {
        private static readonly Dictionary<System.Guid, MapClient> _clients = new Dictionary<System.Guid, MapClient>();

        public MapClient GetMapClient(ServerId serverId)
        {
            lock (_clients)
            {
                MapClient client;
                if (!_clients.TryGetValue(serverId.Id, out client))
                    _clients[serverId.Id] = client = new MapClient(serverId);
                return client;
            }
        }
    }
}
