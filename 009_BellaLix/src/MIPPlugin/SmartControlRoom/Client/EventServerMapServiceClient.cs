/*
 * Keeps one Event Server connection per server id: a map client that long-polls plug-in item
 * changes into a shared item list, and a status client that is polled on a timer for the hardware
 * state of watched items. The constructor starts both connections on background threads and leaves
 * the status timer unarmed until items are added to watch. Map callbacks merge each batch into
 * `plugins` and raise a per-kind change event, while the reconnection timer issues a new long poll
 * whenever no callback has arrived for 15 seconds. Icon and context-menu lookups read from the
 * same merged list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.EventServer.Communication.Map;
using System.ServiceModel;
using VideoOS.EventServer.Communication;
using System.Threading;
using VideoOS.Platform;
using System.Drawing;
using System.IO;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.EventServer.Communication.Status;
using VideoOS.EventServer.Communication.Status.Client;
using System.Xml;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public class EventServerMapServiceClient
    {
        private static EventServerMapServiceClient _mapServiceClient;

        private VideoOS.EventServer.Communication.Map.Client.MapClientManager _mapClientManager;
        private VideoOS.EventServer.Communication.Map.Client.MapClient _mapClient;
        private VideoOS.EventServer.Communication.Status.StatusClientManager _statusClientManager;
        private VideoOS.EventServer.Communication.Status.StatusClient _statusClient;

        /// <summary>
        /// Created in initializeMapConnection, so it exists only after the map client does; it
        /// fires every 10 seconds.
        /// </summary>
        public System.Threading.Timer reconnectionTimer;
        /// <summary>
        /// One-shot timer: every arming uses a single due time and no period, and
        /// checkObservableItems re-arms it after each run, so polls never overlap.
        /// </summary>
        public System.Threading.Timer observableTimer;

        /// <summary>
        /// Runs on its own thread, started by the constructor. If the channel is already open, the
        /// fetched list becomes `plugins` itself and is merged into itself on another thread, so
        /// every item is found by ID and the pass mainly raises the per-kind change events. If the
        /// load throws, `_pluginsLoaded` stays false and the reconnection timer retries it.
        /// </summary>
        private void initializeMapConnection()
        {
            _mapClientManager = new VideoOS.EventServer.Communication.Map.Client.MapClientManager();
            _mapClient = _mapClientManager.GetMapClient(_ServerId);

            //this is to start thread for geting plugins items..
            if (_mapClient.State == CommunicationState.Opened)
            {
                try
                {
                    plugins = _mapClient.GetPlugInItems();
                    ParameterizedThreadStart start = new ParameterizedThreadStart(updatePlugins);
                    Thread thread = new Thread(start);
                    thread.Start(plugins);
                    _pluginsLoaded = true;
                }
                catch (Exception ex) { }
            }

            // The handler is subscribed before the first Begin call so the first reply is handled;
            // this first poll asks for changes from 30 seconds back.
            _mapClient.GetPlugInItemChangesEvent += new VideoOS.EventServer.Communication.Map.Client.GetPlugInItemChangesEventHandler(_mapClient_GetPlugInItemChangesEvent);
            _mapRequestedId = _mapClient.NextRequestId();
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, System.DateTime.Now.AddSeconds(-30), 10000);

            //this is to check reconnection every 10 seconds..
            reconnectionTimer = new System.Threading.Timer(new System.Threading.TimerCallback(checkForReconnectionTimerElapsed));
            // First tick after 10 s, then every 10 s.
            reconnectionTimer.Change(10000, 10000);
        }

        /// <summary>
        /// Runs in parallel with the map setup; `_statusClient` stays null until it returns, which
        /// is why checkObservableItems and getStatusOperationalOf test it for null.
        /// </summary>
        private void initializeStatusConnection()
        {
            _statusClientManager = new VideoOS.EventServer.Communication.Status.StatusClientManager();
            _statusClient = _statusClientManager.GetStatusClient(_ServerId);
        }

        //this will call back the Map Service, when the Item Change Event is publish,.
        private void checkForReconnectionTimerElapsed(object state)
        {
            // The full item list is requested again until one load has succeeded.
            if (!_pluginsLoaded && _mapClient.State == CommunicationState.Opened)
            {
                try
                {
                    updatePlugins(_mapClient.GetPlugInItems());
                    _pluginsLoaded = true;
                }
                catch (Exception ex) { }
            }

            // Re-polls only when the last callback is more than 15 s old. With the last signal at
            // t=0, a tick at t=10 does nothing, and a tick at t=20 starts a new poll from 2 s
            // back.
            if (_lastMapConnectionSignalFrom.AddSeconds(15).Ticks < System.DateTime.Now.Ticks)
            {
                _mapRequestedId = _mapClient.NextRequestId();
                _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, System.DateTime.Now.AddSeconds(-2), 10000);
            }
        }

        //this is the event, which will fire whenever there is an event from the Event Server..
        public System.DateTime _lastMapConnectionSignalFrom = System.DateTime.Now;
        public System.DateTime _lastStatusConnectionSignalFrom = System.DateTime.Now;
        
        /// <summary>
        /// Each reply first chains the next long poll, then hands the batch to another thread. `dt`
        /// is the server-supplied timestamp, so no change falls between two polls; a null reply
        /// falls back to 2 seconds back. Empty batches only refresh the signal time and are not
        /// merged.
        /// </summary>
        private void _mapClient_GetPlugInItemChangesEvent(int requestId, MapPlugInItems mapPluginItems)
        {
            _lastMapConnectionSignalFrom = System.DateTime.Now;

            _mapRequestedId = _mapClient.NextRequestId();
            System.DateTime dt = System.DateTime.Now.AddSeconds(-2);

            if (mapPluginItems != null)
                dt = mapPluginItems.Timestamp;
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, dt, 10000);

            if (mapPluginItems != null && mapPluginItems.Items.Length > 0)
            {
                ParameterizedThreadStart start = new ParameterizedThreadStart(updatePlugins);
                Thread thread = new Thread(start);
                thread.Start(mapPluginItems);
            }
        }

        /// <summary>
        /// The merged item list, also used as the lock for updatePlugins. Items is replaced by a
        /// new array when an item is added, so a reader holding the old array sees it unchanged.
        /// </summary>
        MapPlugInItems plugins = new MapPlugInItems();
        /// <summary>
        /// Written by the init thread and read by the reconnection-timer thread.
        /// </summary>
        private volatile bool _pluginsLoaded;
        /// <summary>
        /// Icon cache keyed by icon id, guarded by locking itself; it also stores null when the
        /// server returns no bytes or the bytes fail to decode, so those ids are not fetched again.
        /// </summary>
        Dictionary<Guid, Image> _imageDictionary = new Dictionary<Guid, Image>();
        /// <summary>
        /// Takes a MapPlugInItems boxed as object so it can be started as a thread. Items are
        /// matched by ID: an existing entry only takes the new ContextMenu and Icon, and a new one
        /// is appended. Each item then raises the event for its ItemType with the item ID string as
        /// sender, on this worker thread and while `plugins` is locked. An exception stops the rest
        /// of the batch.
        /// </summary>
        private void updatePlugins(object obj)
        {
            MapPlugInItems mapPluginItems = obj as MapPlugInItems;

            lock (plugins)
            {
                try
                {
                    //first,.. this is to intialize array, in case plugins.items is null
                    if (plugins.Items == null)
                    {
                        // The first batch needs an array to enumerate and copy from.
                        plugins.Items = new MapPlugInItem[] { };
                    }

                    foreach (MapPlugInItem item in mapPluginItems.Items)
                    {
                        bool isFoundItemInPlugin = false;
                        foreach (MapPlugInItem plugin in plugins.Items)
                        {
                            //check if the item received from CallBack is already in the plugin items,.. if found, then simply update the plugin items with the new value(.. i am not expecting modified items )
                            if (item.ID.Equals(plugin.ID))
                            {
                                plugin.ContextMenu = item.ContextMenu;
                                plugin.Icon = item.Icon;
                                isFoundItemInPlugin = true;
                                break;
                            }
                        }

                        //let assume, item is not found in the plugins.items, then just add it to the..
                        if (!isFoundItemInPlugin)
                        {
                            // Copies the array and appends to the copy, for example three items
                            // and one new item give a four-element array.
                            List<MapPlugInItem> newList = new List<MapPlugInItem>(plugins.Items);
                            newList.Add(item);
                            plugins.Items = newList.ToArray();
                        }

                        if (item.ItemType.Equals(SmartControlRoomDefinition.SmartIODeviceOutputKind))
                        {
                            if (DeviceIOOutputChanged != null)
                            {
                                DeviceIOOutputChanged(item.ID, new EventArgs());
                            }
                        }
                        else if (item.ItemType.Equals(SmartControlRoomDefinition.SmartIODeviceInputKind))
                        {
                            if (DeviceIOInputChanged != null)
                            {
                                DeviceIOInputChanged(item.ID, new EventArgs());
                            }
                        }
                        else if (item.ItemType.Equals(SmartControlRoomDefinition.SmartAbstractItemKind))
                        {
                            if (AbstractItemChanged != null)
                            {
                                AbstractItemChanged(item.ID, new EventArgs());
                            }
                        }
                    }
                }catch(System.Exception ex){}
            }
        }

        /// <summary>
        /// Finds the item whose Kind and ID match the item's FQID, with ID compared to
        /// ObjectId.ToString(). It returns an empty array when the list is not loaded or nothing
        /// matches, so callers never get null from a miss.
        /// </summary>
        internal VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] GetContextMenuOf(Item outputObject)
        {
            VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] rt = new VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] { };

            if (_mapClient != null && plugins.Items != null)
            {
                foreach (MapPlugInItem item in plugins.Items)
                {
                    if (item.ItemType == outputObject.FQID.Kind)
                        if (item.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                        {
                            rt = item.ContextMenu;
                            break;
                        }
                }
            }
            return rt;
        }

        /// <summary>
        /// Serves an icon from the cache, or fetches it only when the map channel is open and the
        /// list is loaded. The server call runs inside the lock, so concurrent callers wait for it.
        /// When the channel is not open nothing is cached, and a later call tries again.
        /// </summary>
        internal System.Drawing.Image GetIconOf(Item outputObject)
        {
            Image imageToReceive = null;

            lock (_imageDictionary)
            {
                Guid iconId = getIconIdOf(outputObject);

                if (_imageDictionary.ContainsKey(iconId))
                {
                    return _imageDictionary[iconId];
                }

                if (_mapClient != null)
                {
                    if (_mapClient.State == CommunicationState.Opened)
                    {
                        if (plugins.Items != null)
                        {
                            byte[] parsedBytes = _mapClient.GetIconData(outputObject.FQID.Kind, iconId);
                            if (parsedBytes != null)
                            {
                                using (MemoryStream ms = new MemoryStream(parsedBytes, 0, parsedBytes.Length))
                                {
                                    try
                                    {
                                        // The 512×512 size asks System.Drawing for the icon image
                                        // closest to that size; the image is converted to a Bitmap
                                        // so the Icon can be disposed at once.
                                        System.Drawing.Icon iconBitMap = new Icon(ms, 512, 512);
                                        imageToReceive = iconBitMap.ToBitmap();
                                        iconBitMap.Dispose();
                                    }
                                    catch (Exception ex) { }
                                }
                            }

                            if (!_imageDictionary.ContainsKey(iconId))
                            {
                                _imageDictionary.Add(iconId, imageToReceive);
                            }
                        }
                    }
                }
            }
            return imageToReceive;
        }

        /// <summary>
        /// Uses the same Kind and ID match as GetContextMenuOf and returns Guid.Empty when there is
        /// no list or no match.
        /// </summary>
        private Guid getIconIdOf(Item outputObject)
        {
            Guid icondId = Guid.Empty;
            try
            {
                if (_mapClient != null && plugins != null)
                {
                    if (plugins.Items != null)
                    {
                        foreach (MapPlugInItem item in plugins.Items)
                        {
                            if (item.ItemType == outputObject.FQID.Kind)
                                if (item.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                                {
                                    icondId = item.Icon;
                                    break;
                                }
                        }
                    }
                }
            }
            catch (System.Exception ex) { }
            return icondId;
        }

        /// <summary>
        /// Set in the constructor before either init thread starts, so both threads read the
        /// assigned value.
        /// </summary>
        private ServerId _ServerId;
        public event System.EventHandler DeviceIOOutputChanged;
        public event System.EventHandler DeviceIOInputChanged;
        public event System.EventHandler AbstractItemChanged;

        public event System.EventHandler DeviceIOStatusChanged;
        public event System.EventHandler AbstractItemStatusChanged;


        int _mapRequestedId = -1;
        int _statusRequestedId = -1;

        /// <summary>
        /// Maps each watched item to its last known state: -1 unknown, 0 not ok, 1 ok. It is
        /// guarded by lockObject, and `timerLock` serialises every Change call on observableTimer.
        /// </summary>
        private Dictionary<Item, int> observableItems = new Dictionary<Item, int>();
        private readonly object lockObject = new object();
        private readonly object timerLock = new object();

        /// <summary>
        /// Returns before either connection exists; the timer is created without a due time, so it
        /// stays idle until items are added to watch.
        /// </summary>
        public EventServerMapServiceClient(ServerId serverId)
        {
            try
            {
                _ServerId = serverId;
                observableTimer = new Timer(new TimerCallback(checkObservableItems));

                System.Threading.Thread t = new Thread(new ThreadStart(initializeMapConnection));
                t.Start();

                System.Threading.Thread t2 = new Thread(new ThreadStart(initializeStatusConnection));
                t2.Start();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a fire-and-forget thread and reports no result. The object[] order (kind, itemId,
        /// actionId) must match the unpacking in doActivatePluginAction.
        /// </summary>
        internal void doActivatePlugInAction(Guid kind, string itemId, string actionId)
        {

            if (_mapClient != null)
            {
                ParameterizedThreadStart start = new ParameterizedThreadStart(doActivatePluginAction);
                Thread thread = new Thread(start);
                thread.Start(new object[] { kind, itemId, actionId });
            }
        }

        private void doActivatePluginAction(object obj)
        {
            try
            {
                Guid kind = (Guid)((object[])obj)[0];
                string itemId = ((object[])obj)[1] as string;
                string actionId = ((object[])obj)[2] as string;
                _mapClient.ActivatePlugInAction(kind, itemId, actionId);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Pauses the timer, then adds only the new items with state -1, so items already watched
        /// keep their state. Nothing is removed. If the set is not empty, the first poll is armed 2
        /// s later.
        /// </summary>
        public void initializeObservableItems(List<Item> objects)
        {
            lock (timerLock) { observableTimer.Change(Timeout.Infinite, Timeout.Infinite); }
            lock (lockObject)
            {
                foreach (Item item in objects)
                {
                    if (!observableItems.ContainsKey(item))
                        observableItems.Add(item, -1);
                }
            }

            lock (timerLock)
            {
                //whatever happen here, always init the thread, so it can be stop..
                if (observableItems.Count > 0)
                {
                    observableTimer.Change(2000, Timeout.Infinite);
                }
                else
                    observableTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Matching keys are collected first because removing from a Dictionary while enumerating
        /// its Keys throws InvalidOperationException.
        /// </summary>
        internal void removeObservablesOfType(Guid kind)
        {
            lock (timerLock) { observableTimer.Change(Timeout.Infinite, Timeout.Infinite); }
            lock (lockObject)
            {
                List<Item> removeItem = new List<Item>();

                foreach (Item item in observableItems.Keys)
                {
                    if (item.FQID.Kind.Equals(kind))
                        removeItem.Add(item);
                }

                //remove the items with the kind type..
                foreach (Item item in removeItem)
                {
                    observableItems.Remove(item);
                }
            }

            lock (timerLock)
            {
                //whatever happen here, always init the thread, so it can be stop..
                if (observableItems.Count > 0)
                {
                    observableTimer.Change(2000, Timeout.Infinite);
                }
                else
                    observableTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Works on a snapshot so the status calls, up to 200 ms each, run without holding
        /// lockObject. At the end the dictionary holds only items whose new state differs. For
        /// example, snapshot {A:-1, B:1} with both now reading 1 gives {A:1}. If the status client
        /// is not open the loop is skipped, and the whole snapshot is reported with its stored
        /// states.
        /// </summary>
        private void checkObservableItems(object state)
        {
            Dictionary<Item, int> changedItems;
            lock (lockObject) changedItems = new Dictionary<Item, int>(this.observableItems);

            try
            {
                if (_statusClient != null && _statusClient.State == CommunicationState.Opened)
                {
                    // ToList lets the loop remove and re-add entries of the dictionary it walks.
                    foreach (KeyValuePair<Item, int> item in changedItems.ToList())
                    {
                        // Unreadable XML or a missing node leaves -1, which reports the item as
                        // changed whenever its stored state was 0 or 1. A timeout keeps the stored state.
                        int parsedState = -1;

                        try
                        {
                            string statusDetails = getStatusDetailsOf(item.Key);
                            parsedState = statusDetails == null ? item.Value : parseStatusDetails(statusDetails, item.Key.FQID.Kind);
                        }
                        catch (System.Exception ex)
                        {
                        }

                        // Each entry is dropped and put back only when its state differs, which
                        // turns the copied snapshot into the set of changes.
                        if (changedItems.ContainsKey(item.Key))
                            changedItems.Remove(item.Key);
                        if (!(parsedState == item.Value))
                            changedItems.Add(item.Key, parsedState);
                    }
                }
            }
            catch (System.Exception ex)
            {
            }

            if (changedItems.Count > 0)
            {
                //this is to request that UI have to updated it self..
                if (DeviceIOStatusChanged != null)
                {
                    // Both events get the same dictionary of changed items and new states as
                    // sender.
                    DeviceIOStatusChanged(changedItems, new EventArgs());
                }
                if (AbstractItemStatusChanged != null)
                {
                    AbstractItemStatusChanged(changedItems, new EventArgs());
                }
            }

            //update, there is listed devices which its values are changed..
            lock (lockObject)
            foreach (var item in changedItems)
            {
                // Only items still watched are written back, so items removed by
                // removeObservablesOfType during this poll stay removed.
                if (observableItems.ContainsKey(item.Key))
                {
                    observableItems.Remove(item.Key);

                    //this is to fix the key overriding bug...
                    observableItems.Add(item.Key, item.Value);
                }
            }

            // The next poll starts 3 s after this one ends, however long this one took.
            lock (timerLock)
            {
                //whatever happen here, always init the thread, so it can be stop..
                observableTimer.Change(3000, Timeout.Infinite);
            }
        }

        //this is what the _statusClient request...
        private static readonly Random _random = new Random();
        /// <summary>
        /// Turns the callback-based status request into a blocking call. It subscribes a handler
        /// that completes the task only for its own request id, starts the request, waits at most
        /// 200 ms, and returns the details or null. The handler is removed in finally. Callers must
        /// make sure `_statusClient` is already set.
        /// </summary>
        public string getStatusDetailsOf(Item item)
        {
            // Generate a random request ID to avoid collisions with concurrent callers
            int requestId;
            lock (_random)
            {
                // System.Random is not thread-safe, so the shared instance is locked; ids range
                // from 1 to int.MaxValue - 1.
                requestId = _random.Next(1, int.MaxValue);
            }

            var tcs = new System.Threading.Tasks.TaskCompletionSource<string>();

            VideoOS.EventServer.Communication.Status.Client.GetStatusDetailsEventHandler handler = null;
            handler = (returnedRequestId, details) =>
            {
                if (returnedRequestId == requestId)
                    tcs.TrySetResult(details);
            };

            _statusClient.GetStatusDetailsEvent += handler;
            try
            {
                // Always use _statusClient.BeginGetStatusDetails here!
                _statusClient.BeginGetStatusDetails(requestId, item.FQID.ObjectId.ToString(), item.FQID.Kind, string.Empty);

                int timeout = 200;
                // Blocks the calling thread; with 10 watched items that all time out, one poll can
                // take about 2 s.
                bool ok = tcs.Task.Wait(timeout);

                if (ok)
                    return tcs.Task.Result;
                else
                    return null; // Timeout will be thrown in the calling function..
            }
            finally
            {
                _statusClient.GetStatusDetailsEvent -= handler;
            }
        }

        /// <summary>
        /// Synchronous query. Both branches return inside the loop, so only the first state is
        /// examined; a null or empty result gives 0.
        /// </summary>
        public int getStatusOperationalOf(Item item)
        {
            if (_statusClient != null)
            {
                VideoOS.EventServer.Communication.Map.MapObjectState[] states = this._statusClient.GetStatus(item.FQID.ObjectId.ToString());
                if (states != null)
                {
                    foreach (VideoOS.EventServer.Communication.Map.MapObjectState state in states)
                    {
                        //1 for OK and 0 otherwise..
                        if (state.State.ToString().Equals("8f889129-4002-49be-9a35-34b4a9afd465"))
                        {
                            return 1;
                        }
                        else
                            return 0;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps status XML to 1, 0 or -1, and only for the three SmartControlRoom kinds; any other
        /// kind gives -1. It expects a `details` root holding `detail` nodes with a `detailname`
        /// attribute. The first detail whose name contains "hw state" in any case decides the
        /// result. For example, a `detail_string` of " OK " gives 1. A missing root, attribute or
        /// child node throws, and the caller keeps -1.
        /// </summary>
        private int parseStatusDetails(string statusDetails, Guid kind)
        {
            int rt = -1;
            if(kind.Equals(SmartControlRoomDefinition.SmartIODeviceInputKind) || kind.Equals(SmartControlRoomDefinition.SmartIODeviceOutputKind) || kind.Equals(SmartControlRoomDefinition.SmartAbstractItemKind))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(statusDetails);
                XmlNode rootnode = xmlDoc.SelectSingleNode("details");
                XmlNodeList details = rootnode.SelectNodes("detail");
                foreach (XmlNode detail in details)
                {
                    if(detail.Attributes["detailname"].InnerText.ToLower().Contains("hw state"))
                    {
                        XmlNode detailString = detail.SelectSingleNode("detail_string");
                        //this are the status:
                        //Halted, offline OR not contacted!
                        string val = detailString.InnerText.Trim();
                        if (val.ToLower().Contains("ok"))
                        {
                            rt = 1;
                        }
                        else 
                        {
                            rt = 0;
                        }
                        break;
                    }
                }
            }
            return rt;
        }
    }
}
