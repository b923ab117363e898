/*
 * Keeps one EventServerMapServiceClient per event server and presents them as a single lazily
 * created instance. On first access to Instance it walks the server tree from the master site,
 * creates a client for each qualifying server item, subscribes to that client's five change events
 * and re-raises them. Per-item calls pick the client by the item's server id and delegate to it,
 * and they return a neutral value when no client matches. Close unsubscribes and closes the stored
 * clients and clears the static instance, so the next Instance access rebuilds the set from the
 * current configuration.
 */
using BellaLix.AbstractItemOverlay.Client;
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace BellaLix.AbstractItemOverlay.Configuration.StatusAPI
{
    public class EventServerMapServiceMultiServer
    {
        

        /// <summary>
        /// Each of these five events is raised with the originating client as sender and with that
        /// client's EventArgs.
        /// </summary>
        public event EventHandler DeviceIOOutputChanged;
        public event EventHandler DeviceIOInputChanged;
        public event EventHandler DeviceIOStatusChanged;
        public event EventHandler AbstractItemStatusChanged;
        public event EventHandler AbstractItemChanged;

        private static EventServerMapServiceMultiServer _multiServerInstance = null;

        /// <summary>
        /// Keyed by ServerId.Id; the per-item methods look clients up with the same key taken from
        /// the item's FQID.
        /// </summary>
        private Dictionary<Guid, EventServerMapServiceClient> _dictionaryServiceClients = new Dictionary<Guid, EventServerMapServiceClient>();

        /// <summary>
        /// Private, so instances come only through Instance. Runs once per instance and builds
        /// clients for the servers that GetAllServerItems returns.
        /// </summary>
        private EventServerMapServiceMultiServer()
        {
            foreach (Item item in GetAllServerItems())
            {
                // Items whose FQID text contains this substring get no client.
                if (!item.FQID.ToString().Contains("BLK"))
                {

                    EventServerMapServiceClient client = new EventServerMapServiceClient(item.FQID.ServerId);
                        client.DeviceIOInputChanged += Client_DeviceIOInputChanged;
                        client.DeviceIOOutputChanged += Client_DeviceIOOutputChanged;
                        client.DeviceIOStatusChanged += Client_DeviceIOStatusChanged;
                        client.AbstractItemStatusChanged += Client_AbstractItemStatusChanged;
                        client.AbstractItemChanged += Client_AbstractItemChanged;

                    // When two items share a server id, the dictionary keeps only the first
                    // client.
                    if (!_dictionaryServiceClients.ContainsKey(item.FQID.ServerId.Id))
                    {
                        _dictionaryServiceClients.Add(item.FQID.ServerId.Id, client);
                    }
                }

            }
        }
        /// <summary>
        /// Returns the master site item followed by its qualifying descendants; if the master site
        /// lookup returns null, the list is empty.
        /// </summary>
        public List<Item> GetAllServerItems()
        {
            List<Item> servers = new List<Item>();
            Item config = VideoOS.Platform.Configuration.Instance.GetItem(EnvironmentManager.Instance.MasterSite);
            AddSiteServer(config, servers);
            return servers;
        }
        /// <summary>
        /// Works depth-first and adds each server before its children. The item passed in is added
        /// whatever its type. Only children that are Kind.Server and have the ServerType string
        /// below are descended into; other children and their subtrees are skipped.
        /// </summary>
        private void AddSiteServer(Item server, List<Item> servers)
        {
            if (server == null)
                return;
            servers.Add(server);
            foreach (Item child in server.GetChildren())
            {
                if (child.FQID.Kind == Kind.Server)
                {
                    if (child.FQID.ServerId.ServerType == "XPCO")
                    {
                        AddSiteServer(child, servers);
                    }
                }
            }
        }
        /// <summary>
        /// The forwarders pass the client on as sender, so a subscriber can tell which server
        /// raised the change.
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
        /// Built on first read and reused until Close sets the field back to null.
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
        /// Returns null when no client is registered for the id.
        /// </summary>
        private EventServerMapServiceClient GetEventServerMapServiceClient(Guid serverId)
        {
            EventServerMapServiceClient client = null;
            _dictionaryServiceClients.TryGetValue(serverId, out client);
            return client;
        }


        /// <summary>
        /// Fallbacks when the item's server has no client: null here, an empty array from
        /// GetContextMenuOf, -1 from getItemActivationStatusOf, and no call at all from
        /// doActivatePlugInAction.
        /// </summary>
        internal Image GetIconOf(Item outputObject)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(outputObject.FQID.ServerId.Id);
            if (client != null)
            {
                return client.GetIconOf(outputObject);
            }
            return null;
        }
        internal MapPlugInContextMenuItem[] GetContextMenuOf(VideoOS.Platform.Item item)
        {

            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);
            if (client != null)
            {
                return client.GetContextMenuOf(item);
            }
            return new MapPlugInContextMenuItem[0];

        }
        internal int getItemActivationStatusOf(VideoOS.Platform.Item item)
        {
            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);
            if (client != null)
            {
                return client.getItemActivationStatusOf(item);
            }
            return -1;
        }

        internal void doActivatePlugInAction(VideoOS.Platform.Item item, string actionId)
        {

            EventServerMapServiceClient client = GetEventServerMapServiceClient(item.FQID.ServerId.Id);
            if (client != null)
            {
                // The client takes the kind and the object id as a string, not the Item.
                client.doActivatePlugInAction(item.FQID.Kind, item.FQID.ObjectId.ToString(), actionId);
            }


        }
        /// <summary>
        /// Asks each stored client to drop its observables of the given kind.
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
        /// Handlers are detached before each client is closed. After the dictionary is cleared,
        /// lookups on this object find no client and return the fallbacks, and Instance creates a
        /// fresh object.
        /// </summary>
        public void Close()
        {

            foreach (EventServerMapServiceClient esmsc in _dictionaryServiceClients.Values)
            {
                if (esmsc != null)
                {
                    esmsc.DeviceIOInputChanged -= Client_DeviceIOInputChanged;
                    esmsc.DeviceIOOutputChanged -= Client_DeviceIOOutputChanged;
                    esmsc.DeviceIOStatusChanged -= Client_DeviceIOStatusChanged;
                    esmsc.AbstractItemStatusChanged -= Client_AbstractItemStatusChanged;
                    esmsc.AbstractItemChanged -= Client_AbstractItemChanged;

                    esmsc.Close();
                }

            }
            _dictionaryServiceClients.Clear();
            _multiServerInstance = null;
        }

        /// <summary>
        /// Groups the items by server id and hands each group to that server's client in one call;
        /// groups whose server has no client are dropped. Example: items A and B on server S1 and C
        /// on S2 give {S1:[A,B], S2:[C]}, which makes two calls.
        /// </summary>
        internal void initializeObservableItems(List<Item> ioDeviceObservables)
        {
            //for every server
            Dictionary<Guid, List<Item>> serverObservablesDic = new Dictionary<Guid, List<Item>>();

            foreach (Item observalbleItem in ioDeviceObservables)
            {
                if (serverObservablesDic.ContainsKey(observalbleItem.FQID.ServerId.Id))
                {
                    List<Item> tempList;
                    serverObservablesDic.TryGetValue(observalbleItem.FQID.ServerId.Id, out tempList);
                    if (tempList != null)
                    {
                        tempList.Add(observalbleItem);
                    }
                }
                else
                {
                    serverObservablesDic.Add(observalbleItem.FQID.ServerId.Id, new List<Item>() { observalbleItem });
                }
            }

            foreach (KeyValuePair<Guid, List<Item>> pair in serverObservablesDic)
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
