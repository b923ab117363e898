// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The client's logins to the site's servers: one login token a server for the process.</summary>
    internal class ServerCommandController
    {
        private readonly Dictionary<Guid, string> _tokens = new Dictionary<Guid, string>();

        public string GetLoginToken(Guid serverId)
        {
            lock (_tokens)
            {
                string token;
                if (!_tokens.TryGetValue(serverId, out token))
                    _tokens[serverId] = token = "TOKEN#" + Guid.NewGuid().ToString("N") + "#" + serverId;
                return token;
            }
        }
    }
}
