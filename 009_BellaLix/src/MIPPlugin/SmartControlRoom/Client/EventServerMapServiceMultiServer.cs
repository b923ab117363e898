/*
 * Lazily built singleton that creates one EventServerMapServiceClient per server item from
 * ControllerManagerExtension and re-raises all five client events as its own. Item-specific calls
 * go to the client stored under the item's FQID.ServerId.Id, and watched-item lists are split by
 * server before they are handed on.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public class EventServerMapServiceMultiServer
    {
        private static EventServerMapServiceMultiServer _multiServerInstance;

        /// <summary>
        /// Keyed by ServerId.Id. A second server item with the same id still gets a client whose
        /// events are forwarded, but only the first is reachable through this dictionary.
        /// </summary>
        private Dictionary<Guid, EventServerMapServiceClient> _dictionaryServiceClients = new Dictionary<Guid, EventServerMapServiceClient>();

        /// <summary>
        /// Each client starts its connection threads in its own constructor, so building this
        /// instance opens connections to every server.
        /// </summary>
        private EventServerMapServiceMultiServer()
        {
            List<Item> isnetworks = ControllerManagerExtension.Instance.GetAllServerItems();

            foreach(Item isnetwork in isnetworks)
            {
                EventServerMapServiceClient client = new EventServerMapServiceClient(isnetwork.FQID.ServerId);
                client.DeviceIOInputChanged += new EventHandler(Client_DeviceIOInputChanged);
                client.DeviceIOOutputChanged += new EventHandler(Client_DeviceIOOutputChanged);
                client.DeviceIOStatusChanged += new EventHandler(Client_DeviceIOStatusChanged);
                client.AbstractItemStatusChanged += new EventHandler(Client_AbstractItemStatusChanged);
                client.AbstractItemChanged += new EventHandler(Client_AbstractItemChanged);

                if(!_dictionaryServiceClients.ContainsKey(isnetwork.FQID.ServerId.Id))
                {
                    _dictionaryServiceClients.Add(isnetwork.FQID.ServerId.Id, client);
                }
            }
        }

        /// <summary>
        /// The first access builds all the clients; later accesses return the same instance.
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

        public event EventHandler DeviceIOOutputChanged;

        public event EventHandler DeviceIOInputChanged;

        public event EventHandler DeviceIOStatusChanged;

        public event EventHandler AbstractItemStatusChanged;

        public event EventHandler AbstractItemChanged;


        /// <summary>
        /// The forwarders pass the sender on unchanged: an item ID string for item-change events,
        /// and the dictionary of changed states for status events.
        /// </summary>
        void Client_DeviceIOStatusChanged(object sender, EventArgs e)
        {
            if (DeviceIOStatusChanged != null)
                DeviceIOStatusChanged(sender, e);
        }

        void Client_AbstractItemStatusChanged(object sender, EventArgs e)
        {
            if (AbstractItemStatusChanged != null)
                AbstractItemStatusChanged(sender, e);
        }

        void Client_DeviceIOOutputChanged(object sender, EventArgs e)
        {
            if (DeviceIOOutputChanged != null)
                DeviceIOOutputChanged(sender, e);
        }

        void Client_DeviceIOInputChanged(object sender, EventArgs e)
        {
            if (DeviceIOInputChanged != null)
                DeviceIOInputChanged(sender, e);
        }

        void Client_AbstractItemChanged(object sender, EventArgs e)
        {
            if (AbstractItemChanged != null)
                AbstractItemChanged(sender, e);
        }

        /// <summary>
        /// Returns null for a server id with no client.
        /// </summary>
        private EventServerMapServiceClient GetEventServerMapServiceClient(Guid serverId)
        {
            EventServerMapServiceClient rt = null;
            _dictionaryServiceClients.TryGetValue(serverId, out rt);
            return rt;
        }

        /// <summary>
        /// Null when the item's server has no client.
        /// </summary>
        internal System.Drawing.Image GetIconOf(VideoOS.Platform.Item outputObject)
        {
            EventServerMapServiceClient esservice = GetEventServerMapServiceClient(outputObject.FQID.ServerId.Id);

            if (esservice != null)
            {
                return esservice.GetIconOf(outputObject);
            }
            return null;
        }

        /// <summary>
        /// Returns an empty array rather than null when the server is unknown, matching the
        /// client's own miss result.
        /// </summary>
        internal VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] GetContextMenuOf(VideoOS.Platform.Item item)
        {
            EventServerMapServiceClient esservice = GetEventServerMapServiceClient(item.FQID.ServerId.Id);

            if (esservice != null)
            {
                return esservice.GetContextMenuOf(item);
            }
            return new VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] { };
        }

        /// <summary>
        /// Does nothing when the item's server has no client.
        /// </summary>
        internal void doActivatePlugInAction(VideoOS.Platform.Item item, string actionId)
        {
            EventServerMapServiceClient esservice = GetEventServerMapServiceClient(item.FQID.ServerId.Id);

            if (esservice != null)
            {
                esservice.doActivatePlugInAction(item.FQID.Kind, item.FQID.ObjectId.ToString(), actionId);
            }
        }

        /// <summary>
        /// Kind is not tied to a server, so every client removes its matching items.
        /// </summary>
        internal void RemoveObservalbeItems(Guid kind)
        {
            foreach (Guid serverId in _dictionaryServiceClients.Keys)
            {
                EventServerMapServiceClient esservice = GetEventServerMapServiceClient(serverId);

                if (esservice != null)
                {
                    esservice.removeObservablesOfType(kind);
                }
            }
        }

        /// <summary>
        /// Groups the items by server id so that each client gets one call with only its own items;
        /// items of unknown servers are dropped.
        /// </summary>
        internal void initializeObservableItems(List<Item> ioDeviceObservables)
        {
            Dictionary<Guid, List<Item>> observablesOfServer = new Dictionary<Guid, List<Item>>();

            foreach(Item ioObservable in ioDeviceObservables)
            {
                if (observablesOfServer.ContainsKey(ioObservable.FQID.ServerId.Id))
                {
                    List<Item> items;
                    observablesOfServer.TryGetValue(ioObservable.FQID.ServerId.Id, out items);
                    if (items != null)
                        items.Add(ioObservable);
                }
                else
                    observablesOfServer.Add(ioObservable.FQID.ServerId.Id, new List<Item>() { ioObservable });
            }

            foreach (KeyValuePair<Guid, List<Item>> serverObservables in observablesOfServer)
            {
                EventServerMapServiceClient esservice = GetEventServerMapServiceClient(serverObservables.Key);
                if (esservice != null)
                    esservice.initializeObservableItems(serverObservables.Value);
            }
        }
    }
}
