/*
 * Tracks which item ids any client wants status for. Each client replaces its whole id set through
 * UpdateClientSubscription. That call also drops clients silent for over 90 seconds and rebuilds
 * one union set, and IsItemSubscribed checks only that union. The union is swapped in as a new
 * object and never changed afterwards, so lookups read it without a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuadeVik.SmartRCController.RestServer
{
    public static class ItemStatusSubscriptionBroker
    {
        private static readonly ConcurrentDictionary<string, ClientStatusSubscription> _clients = 
            new ConcurrentDictionary<string, ClientStatusSubscription>(StringComparer.OrdinalIgnoreCase);
        private static readonly object _unionLock = new object();
        /// <summary>
        /// Volatile so readers see the newest set reference; comparisons ignore case.
        /// </summary>
        private static volatile HashSet<string> _activeUnionItemIds = 
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private class ClientStatusSubscription
        {
            public string ClientId { get; set; }
            public HashSet<string> SubscribedItemIds { get; set; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public DateTime LastSeenUtc { get; set; }
        }

        public static bool IsItemSubscribed(Guid itemId)
        {
            // Guid.ToString() gives lowercase hyphenated text; the case-insensitive set still
            // matches ids stored in uppercase.
            return _activeUnionItemIds.Contains(itemId.ToString());
        }

        public static bool IsItemSubscribed(string itemId)
        {
            if (string.IsNullOrEmpty(itemId)) return false;
            return _activeUnionItemIds.Contains(itemId.Trim());
        }

        public static void UpdateClientSubscription(string clientId, IEnumerable<string> itemIds)
        {
            if (string.IsNullOrWhiteSpace(clientId)) return;

            // Null input yields an empty set, which clears the client's items but keeps it
            // registered. Blank ids are dropped and the rest are trimmed.
            var cleanItems = new HashSet<string>(
                (itemIds ?? Enumerable.Empty<string>())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .Select(id => id.Trim()),
                StringComparer.OrdinalIgnoreCase
            );

            _clients[clientId] = new ClientStatusSubscription
            {
                ClientId = clientId,
                SubscribedItemIds = cleanItems,
                LastSeenUtc = DateTime.UtcNow
            };

            RecalculateUnion();
        }

        private static void RecalculateUnion()
        {
            var now = DateTime.UtcNow;
            // Staleness is checked only here, so an idle client's items stay in the union until
            // some client next updates. For example, if A updates at t=0 and B at t=100, A is
            // removed and the union holds only B's ids.
            var staleKeys = _clients.Where(kvp => (now - kvp.Value.LastSeenUtc).TotalSeconds > 90).Select(kvp => kvp.Key).ToList();
            foreach (var key in staleKeys)
            {
                ClientStatusSubscription removed;
                _clients.TryRemove(key, out removed);
            }

            lock (_unionLock)
            {
                var activeClients = _clients.Values;
                _activeUnionItemIds = new HashSet<string>(
                    activeClients.SelectMany(c => c.SubscribedItemIds),
                    StringComparer.OrdinalIgnoreCase
                );
            }
        }
    }
}
