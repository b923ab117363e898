/*
 * Keeps one map-service client per server and merges their change events into a single set of
 * events. The constructor walks the master site and its child servers, creates an
 * EventServerMapServiceClient for each, subscribes to the client's five change events, and stores
 * it under the server id. Calls about an item go to the client stored under that item's
 * FQID.ServerId.Id and return a default when there is none. The instance is created on first
 * access and lives until Close, which detaches and closes all clients and clears the instance so
 * the next access rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace QuadeVik.SmartRCController.StatusAPI
{
    public class EventServerMapServiceMultiServer
    {
        /// <summary>
        /// Created by the Instance getter on first read and set back to null by Close.
        /// </summary>
        private static EventServerMapServiceMultiServer _multiServerInstance;
        /// <summary>
        /// Keyed by ServerId.Id; filled only in the constructor and emptied by Close, so the set of
        /// servers is fixed for the life of one instance.
        /// </summary>
        private Dictionary<Guid, EventServerMapServiceClient> _dictionaryServiceClients = new Dictionary<Guid, EventServerMapServiceClient>();

        /// <summary>
        /// Each event passes on the sender and arguments from the client's own event unchanged.
        /// </summary>
        public event EventHandler DeviceIOOutputChanged;

        public event EventHandler DeviceIOInputChanged;

        public event EventHandler DeviceIOStatusChanged;

        public event EventHandler AbstractItemStatusChanged;

        public event EventHandler AbstractItemChanged;

        private EventServerMapServiceMultiServer()
        {
            List<Item> serverItems = GetAllServerItems();

            foreach (Item serverItem in serverItems)
            {
                // Every server item gets a client with all five handlers attached before the
                // duplicate check below.
                EventServerMapServiceClient client = new EventServerMapServiceClient(serverItem.FQID.ServerId);

                client.DeviceIOInputChanged += Client_DeviceIOInputChanged;
                client.DeviceIOOutputChanged += Client_DeviceIOOutputChanged;
                client.DeviceIOStatusChanged += Client_DeviceIOStatusChanged;
                client.AbstractItemStatusChanged += Client_AbstractItemStatusChanged;
                client.AbstractItemChanged += Client_AbstractItemChanged;

                // When two server items share an id, only the first client is stored and used for
                // lookups.
                if (!_dictionaryServiceClients.ContainsKey(serverItem.FQID.ServerId.Id))
                {
                    _dictionaryServiceClients.Add(serverItem.FQID.ServerId.Id, client);
                }
            }
        }

        /// <summary>
        /// Returns the master site first, then its qualifying child servers depth-first; the list
        /// is empty if the master site item is null.
        /// </summary>
        public List<Item> GetAllServerItems()
        {
            List<Item> servers = new List<Item>();

            Item masterSite = VideoOS.Platform.Configuration.Instance.GetItem(EnvironmentManager.Instance.MasterSite);

            AddSiteServer(masterSite, servers);

            return servers;
        }

        /// <summary>
        /// Recurses only into children whose Kind is Server and whose ServerType is "XPCO".
        /// Example: a master with children C1 (which has child G) and C2, all qualifying, gives the
        /// order master, C1, G, C2.
        /// </summary>
        private void AddSiteServer(Item server, List<Item> servers)
        {
            if (server == null) return;

            servers.Add(server);

            foreach (Item subServer in server.GetChildren())
            {
                if (subServer.FQID.Kind == Kind.Server && subServer.FQID.ServerId.ServerType == "XPCO")
                {
                    AddSiteServer(subServer, servers);
                }
            }
        }

        /// <summary>
        /// The null check skips forwarding when nothing has subscribed to the outer event.
        /// </summary>
        private void Client_DeviceIOStatusChanged(object sender, EventArgs e)
        {
            if (DeviceIOStatusChanged != null)
            {
                DeviceIOStatusChanged(sender, e);
            }
        }

        private void Client_AbstractItemStatusChanged(object sender, EventArgs e)
        {
            if (AbstractItemStatusChanged != null)
            {
                AbstractItemStatusChanged(sender, e);
            }
        }

        private void Client_DeviceIOOutputChanged(object sender, EventArgs e)
        {
            if (DeviceIOOutputChanged != null)
            {
                DeviceIOOutputChanged(sender, e);
            }
        }

        private void Client_DeviceIOInputChanged(object sender, EventArgs e)
        {
            if (DeviceIOInputChanged != null)
            {
                DeviceIOInputChanged(sender, e);
            }
        }

        private void Client_AbstractItemChanged(object sender, EventArgs e)
        {
            if (AbstractItemChanged != null)
            {
                AbstractItemChanged(sender, e);
            }
        }

        /// <summary>
        /// Reading this builds all clients on first access; after Close, the next read builds a
        /// fresh set of clients.
        /// </summary>
        public static EventServerMapServiceMultiServer Instance
        {
            get
            {
                if (_multiServerInstance == null)
                {
                    _multiServerInstance = new EventServerMapServiceMultiServer();
                }

                return _multiServerInstance;
            }
        }

        /// <summary>
        /// Returns null when no client is stored for the id.
        /// </summary>
        private EventServerMapServiceClient GetEventServerMapServiceClient(Guid serverId)
        {
            EventServerMapServiceClient client = null;
            _dictionaryServiceClients.TryGetValue(serverId, out client);

            return client;
        }

        /// <summary>
        /// Starts the refresh on every stored client at once and completes when all of them finish;
        /// a fault from any of them surfaces when the WhenAll is awaited.
        /// </summary>
        public async Task RefreshDirtySubscribedItemsAsync()
        {
            await System.Threading.Tasks.Task.WhenAll(
                _dictionaryServiceClients.Values
                    .Where(c => c != null)
                    .Select(c => c.RefreshDirtySubscribedItemsAsync())
            );
        }

        /// <summary>
        /// Returns null when the item's server has no client.
        /// </summary>
        internal System.Drawing.Image GetIconOf(Item outputObject)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(outputObject.FQID.ServerId.Id);

            if (client != null)
            {
                return client.GetIconOf(outputObject);
            }

            return null;
        }

        /// <summary>
        /// Returns an empty array, not null, when the item's server has no client.
        /// </summary>
        internal MapPlugInContextMenuItem[] GetContextMenuOf(Item item)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);

            if (client != null)
            {
                return client.GetContextMenuOf(item);
            }

            return new MapPlugInContextMenuItem[0];
        }

        /// <summary>
        /// -1 means the item's server has no client; any other value comes from that client.
        /// </summary>
        internal int getItemActivationStatusOf(Item item)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);

            if (client != null)
            {
                return client.getItemActivationStatusOf(item);
            }

            return -1;
        }

        /// <summary>
        /// Does nothing when the item's server has no client; the object id is passed as a string.
        /// </summary>
        internal void doActivatePlugInAction(Item item, string actionId)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);

            if (client != null)
            {
                client.doActivatePlugInAction(item.FQID.Kind, item.FQID.ObjectId.ToString(), actionId);
            }
        }

        /// <summary>
        /// Asks every stored client to drop its observables of the given kind.
        /// </summary>
        internal void RemoveObservalbeItems(Guid kind)
        {
            foreach (Guid serverId in _dictionaryServiceClients.Keys)
            {
                EventServerMapServiceClient client = GetEventServerMapServiceClient(serverId);

                if (client != null)
                {
                    client.removeObservablesOfType(kind);
                }
            }
        }

        /// <summary>
        /// Handlers are detached before each client is closed, so events the client raises while
        /// closing are not forwarded.
        /// </summary>
        public void Close()
        {
            foreach (EventServerMapServiceClient client in _dictionaryServiceClients.Values)
            {
                if (client != null)
                {
                    client.DeviceIOInputChanged -= Client_DeviceIOInputChanged;
                    client.DeviceIOOutputChanged -= Client_DeviceIOOutputChanged;
                    client.DeviceIOStatusChanged -= Client_DeviceIOStatusChanged;
                    client.AbstractItemStatusChanged -= Client_AbstractItemStatusChanged;
                    client.AbstractItemChanged -= Client_AbstractItemChanged;

                    client.Close();
                }
            }

            _dictionaryServiceClients.Clear();
            // Clearing the instance makes the next Instance read construct new clients.
            _multiServerInstance = null;
        }

        /// <summary>
        /// Groups the items by server id, then makes one call per server with only that server's
        /// items. Example: A and B on S1 and C on S2 give S1 the list [A, B] and S2 the list [C].
        /// Items whose server has no client are dropped.
        /// </summary>
        internal void initializeObservableItems(List<Item> ioDeviceObservables)
        {
            Dictionary<Guid, List<Item>> serverItemMap = new Dictionary<Guid, List<Item>>();

            foreach (Item item in ioDeviceObservables)
            {
                if (serverItemMap.ContainsKey(item.FQID.ServerId.Id))
                {
                    List<Item> items;
                    serverItemMap.TryGetValue(item.FQID.ServerId.Id, out items);

                    if (items != null)
                    {
                        items.Add(item);
                    }
                }
                else
                {
                    serverItemMap.Add(item.FQID.ServerId.Id, new List<Item> { item });
                }
            }

            foreach (KeyValuePair<Guid, List<Item>> pair in serverItemMap)
            {
                EventServerMapServiceClient client = GetEventServerMapServiceClient(pair.Key);

                if (client != null)
                {
                    client.initializeObservableItems(pair.Value);
                }
            }
        }
    }
}
