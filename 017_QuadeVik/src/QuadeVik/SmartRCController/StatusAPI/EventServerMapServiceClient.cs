/*
 * Keeps a local cache of hardware and activation status for items watched through the event
 * server's map and status services, and raises events when new values arrive. The constructor
 * starts background threads that open a map client and a status client. The map client long-polls
 * for plug-in item changes and is re-polled by a timer when it goes quiet. Each change batch goes
 * to HandleMapChanges, which asks the status client for per-item details, parses the text into 1,
 * 0 or -1, and passes the results to FireStatusEvents. FireStatusEvents is the one place that
 * writes those results into the shared dictionaries under lockObject. Callers set the tracked
 * items through initializeObservableItems, and Close stops the timer and drops both clients.
 */
using QuadeVik.SmartRCController.StatusAPI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.EventServer.Communication;
using VideoOS.EventServer.Communication.Map;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.EventServer.Communication.Status;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.StatusAPI
{
    /// <summary>
    /// Several members check the clients for null or the Opened state before use, because the
    /// constructor returns before the init threads have finished.
    /// </summary>
    public class EventServerMapServiceClient
    {
        /// <summary>
        /// The three per-item change events pass the item's ObjectId string as sender and
        /// EventArgs.Empty as arguments.
        /// </summary>
        public event EventHandler DeviceIOOutputChanged;
        public event EventHandler DeviceIOInputChanged;
        public event EventHandler AbstractItemChanged;
        /// <summary>
        /// These two events are raised together, each with the same Dictionary&lt;Item, int&gt; of
        /// hardware values as sender.
        /// </summary>
        public event EventHandler DeviceIOStatusChanged;
        public event EventHandler AbstractItemStatusChanged;

        private MapClientManager _mapClientManager;
        private MapClient _mapClient;
        private StatusClientManager _statusClientManager;
        private StatusClient _statusClient;

        /// <summary>
        /// Cached plug-in items with their icon ids and context menus, merged by updatePlugins and
        /// scanned by the icon and context-menu lookups. updatePlugins also uses this object as its
        /// lock.
        /// </summary>
        private MapPlugInItems plugins = new MapPlugInItems();
        /// <summary>
        /// Decoded icons keyed by icon Guid, filled lazily by GetIconOf; access is locked on the
        /// dictionary itself.
        /// </summary>
        private Dictionary<Guid, Image> _imageDictionary = new Dictionary<Guid, Image>();

        public System.Threading.Timer reconnectionTimer;
        /// <summary>
        /// Time of the last accepted map reply. The timer sends a new request when this is more
        /// than 15 seconds old.
        /// </summary>
        public DateTime _lastMapConnectionSignalFrom = DateTime.Now;
        /// <summary>
        /// Id of the outstanding change request; replies carrying any other id are ignored. It is
        /// -1 until the first request is sent.
        /// </summary>
        private int _mapRequestedId = -1;

        private ServerId _ServerId;

        // Local collections maintaining state (NEVER query VMS directly from UI thread)
        private Dictionary<Item, int> observableItems = new Dictionary<Item, int>();
        /// <summary>
        /// observableItems holds hardware status and itemActivationStates holds activation status,
        /// both as 1, 0, or -1 for unknown. Lookups match keys by FQID.ObjectId rather than by the
        /// Item instance, so each lookup is a linear scan of the keys.
        /// </summary>
        private Dictionary<Item, int> itemActivationStates = new Dictionary<Item, int>();
        /// <summary>
        /// Guards both status dictionaries and _dirtyUnsubscribedIds.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Allows one status call at a time, so the Task.WhenAll fan-outs in the refresh methods
        /// actually query their items one after another.
        /// </summary>
        private readonly SemaphoreSlim _wcfSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Ids that changed on the map while ItemStatusSubscriptionBroker reported no subscription;
        /// RefreshDirtySubscribedItemsAsync queries them once they are subscribed.
        /// </summary>
        private readonly HashSet<Guid> _dirtyUnsubscribedIds = new HashSet<Guid>();

        /// <summary>
        /// Both init threads run concurrently, with no ordering between them. The try only covers
        /// creating and starting the threads; exceptions thrown inside the thread methods are not
        /// caught here.
        /// </summary>
        public EventServerMapServiceClient(ServerId serverId)
        {
            try
            {
                _ServerId = serverId;

                // Initialize synchronously inside a background thread to prevent UI thread blocks
                Thread mapInitThread = new Thread(initializeMapConnection);
                mapInitThread.Start();

                Thread statusInitThread = new Thread(initializeStatusConnection);
                statusInitThread.Start();
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("MapServiceClient Init Error: " + ex.Message, false);
            }
        }

        /// <summary>
        /// The timer is stopped first, so its callback cannot send a new request on a client that
        /// is about to be set to null.
        /// </summary>
        public void Close()
        {
            if (reconnectionTimer != null)
            {
                reconnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                reconnectionTimer.Dispose();
                reconnectionTimer = null;
            }

            if (_mapClient != null)
            {
                try
                {
                    // The handler is detached before closing, so a late reply cannot start another
                    // request chain.
                    _mapClient.GetPlugInItemChangesEvent -= _mapClient_GetPlugInItemChangesEvent;
                    if (_mapClient.State == System.ServiceModel.CommunicationState.Opened)
                        _mapClient.Close();
                }
                catch { }
                _mapClient = null;
            }

            if (_statusClient != null)
            {
                try
                {
                    if (_statusClient.State == System.ServiceModel.CommunicationState.Opened)
                        _statusClient.Close();
                }
                catch { }
                _statusClient = null;
            }

            // After clearing, no item is tracked and every lookup returns -1 until
            // initializeObservableItems is called again.
            lock (lockObject)
            {
                observableItems?.Clear();
                itemActivationStates?.Clear();
            }
        }

        #region Connection Management

        /// <summary>
        /// Fetches the full plug-in list if the client is already open, then starts the change
        /// long-poll with a 30-second look-back and a timer that first fires after 10 seconds and
        /// then every 10 seconds.
        /// </summary>
        private void initializeMapConnection()
        {
            _mapClientManager = new MapClientManager();
            _mapClient = _mapClientManager.GetMapClient(_ServerId);

            if (_mapClient.State == System.ServiceModel.CommunicationState.Opened)
            {
                try
                {
                    plugins = _mapClient.GetPlugInItems();
                    Thread pluginsThread = new Thread(updatePlugins);
                    pluginsThread.Start(plugins);
                }
                catch (Exception) { }
            }

            // The handler is attached before BeginGetPlugInItemChanges, so the first reply has a
            // listener.
            _mapClient.GetPlugInItemChangesEvent += _mapClient_GetPlugInItemChangesEvent;
            _mapRequestedId = _mapClient.NextRequestId();
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-30), 10000);

            reconnectionTimer = new System.Threading.Timer(checkForReconnectionTimerElapsed, null, 10000, 10000);
        }

        /// <summary>
        /// The status client is not retried here; until it reports Opened, getStatusDetailsOfAsync
        /// returns null.
        /// </summary>
        private void initializeStatusConnection()
        {
            _statusClientManager = new StatusClientManager();
            _statusClient = _statusClientManager.GetStatusClient(_ServerId);
        }

        /// <summary>
        /// Runs on a timer thread every 10 seconds. Example: with the last reply at t=0 s, the tick
        /// at t=10 s does nothing because 15 &gt; 10, while the tick at t=20 s sends a new request
        /// with a 2-second look-back.
        /// </summary>
        private void checkForReconnectionTimerElapsed(object state)
        {
            if (_lastMapConnectionSignalFrom.AddSeconds(15).Ticks < DateTime.Now.Ticks)
            {
                try
                {
                    // A fresh id makes any late reply to the earlier request fail the id check and
                    // be dropped.
                    _mapRequestedId = _mapClient.NextRequestId();
                    _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-2), 10000);
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("MapServiceClient re-request error: " + ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Each accepted reply immediately chains the next request, so polling continues whether or
        /// not items changed.
        /// </summary>
        private void _mapClient_GetPlugInItemChangesEvent(int requestId, MapPlugInItems mapPluginItems)
        {
            if (requestId != _mapRequestedId) return;
            _lastMapConnectionSignalFrom = DateTime.Now;
            // The new id is stored before the request is sent, so the reply to that request
            // matches it.
            _mapRequestedId = _mapClient.NextRequestId();

            // The next request asks for changes since the server's timestamp from this reply, or
            // since 2 seconds ago if the reply is null.
            DateTime nextChanges = (mapPluginItems != null) ? mapPluginItems.Timestamp : DateTime.Now.AddSeconds(-2);
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, nextChanges, 10000);

            if (mapPluginItems != null && mapPluginItems.Items.Length > 0)
            {
                updatePlugins(mapPluginItems);

                // Run as detached Task on thread pool thread
                _ = Task.Run(() => HandleMapChanges(mapPluginItems.Items));
            }
        }

        /// <summary>
        /// Takes object so it can also serve as a thread start. It merges by ID: existing entries
        /// take the new ContextMenu and Icon, and unknown IDs are appended by rebuilding the array.
        /// An exception leaves any merge done so far in place.
        /// </summary>
        private void updatePlugins(object obj)
        {
            MapPlugInItems updatedPlugins = obj as MapPlugInItems;
            if (updatedPlugins == null) return;

            lock (plugins)
            {
                try
                {
                    if (plugins.Items == null) plugins.Items = new MapPlugInItem[0];
                    foreach (var updatedItem in updatedPlugins.Items)
                    {
                        bool found = false;
                        foreach (var existingItem in plugins.Items)
                        {
                            if (updatedItem.ID.Equals(existingItem.ID))
                            {
                                existingItem.ContextMenu = updatedItem.ContextMenu;
                                existingItem.Icon = updatedItem.Icon;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            var itemList = new List<MapPlugInItem>(plugins.Items);
                            itemList.Add(updatedItem);
                            plugins.Items = itemList.ToArray();
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        #endregion

        #region State Management

        /// <summary>
        /// Replaces the tracked set with the given items, carrying over stored values by ObjectId;
        /// items not in the list are dropped. Example: with A tracked as 1, passing [A', B] gives
        /// A'=1 and B=-1. A full background refresh then follows.
        /// </summary>
        public void initializeObservableItems(List<Item> objects)
        {
            lock (lockObject)
            {
                Dictionary<Item, int> newObservables = new Dictionary<Item, int>();
                Dictionary<Item, int> newActivationStates = new Dictionary<Item, int>();

                foreach (var newItem in objects)
                {
                    // Find existing key by ID comparing
                    Item existingObs = observableItems.Keys.FirstOrDefault(k => k.FQID.ObjectId == newItem.FQID.ObjectId);
                    newObservables[newItem] = existingObs != null ? observableItems[existingObs] : -1;

                    Item existingAct = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == newItem.FQID.ObjectId);
                    newActivationStates[newItem] = existingAct != null ? itemActivationStates[existingAct] : -1;
                }

                observableItems = newObservables;
                itemActivationStates = newActivationStates;
            }

            // Background non-blocking asynchronous initial query
            _ = Task.Run(() => RefreshAllStatuses());
        }

        /// <summary>
        /// Returns -1 both when the item is not tracked and when its state is unknown.
        /// </summary>
        public int getItemActivationStatusOf(Item item)
        {
            int status = -1;
            lock (lockObject)
            {
                Item internalKey = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == item.FQID.ObjectId);
                if (internalKey != null)
                {
                    status = itemActivationStates[internalKey];
                }
            }
            return status;
        }

        /// <summary>
        /// Updates only items that are already tracked and raises no event; untracked items are
        /// ignored.
        /// </summary>
        internal void SetItemActivationStatus(Item targetItem, int newStatus)
        {
            lock (lockObject)
            {
                var internalKey = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == targetItem.FQID.ObjectId);
                if (internalKey != null)
                {
                    itemActivationStates[internalKey] = newStatus;
                }
            }
        }

        /// <summary>
        /// Builds new dictionaries without any entry whose FQID.Kind equals kind, in both maps.
        /// </summary>
        internal void removeObservablesOfType(Guid kind)
        {
            lock (lockObject)
            {
                observableItems = observableItems
                    .Where(kvp => !kvp.Key.FQID.Kind.Equals(kind))
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                itemActivationStates = itemActivationStates
                    .Where(kvp => !kvp.Key.FQID.Kind.Equals(kind))
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Returns null for an item without an ObjectId, for a client that is not open, and for any
        /// failed call. The blocking call runs on the thread pool, and the semaphore is released in
        /// finally even if awaiting throws.
        /// </summary>
        public async Task<string> getStatusDetailsOfAsync(Item item)
        {
            if (item == null || item.FQID == null || item.FQID.ObjectId == null) return null;
            if (_statusClient == null || _statusClient.State != System.ServiceModel.CommunicationState.Opened) return null;

            await _wcfSemaphore.WaitAsync();
            try
            {
                return await Task.Run(() => {
                    try
                    {
                        return _statusClient.GetStatusDetails(item.FQID.ObjectId.ToString(), item.FQID.Kind, String.Empty);
                    }
                    catch { return null; }
                });
            }
            finally
            {
                _wcfSemaphore.Release();
            }
        }

        /// <summary>
        /// For the three handled kinds, looks at up to 60 lowercased characters starting at "hw
        /// state" and returns 1 if "&gt;ok&lt;" appears there, otherwise 0. It returns -1 for empty
        /// text, other kinds, or a missing marker. Math.Min keeps Substring in range: text of
        /// length 100 with the marker at 70 takes 30 characters.
        /// </summary>
        private int parseHardwareStatus(string statusDetails, Guid kind)
        {
            if (string.IsNullOrEmpty(statusDetails)) return -1;

            if (kind.Equals(SmartRCControllerDefinition.SmartAbstractItemKind) ||
                kind.Equals(SmartRCControllerDefinition.SmartIODeviceOutputKind) ||
                kind.Equals(SmartRCControllerDefinition.SmartIODeviceInputKind))
            {
                string lower = statusDetails.ToLower();
                int hwStateIndex = lower.IndexOf("hw state");
                if (hwStateIndex != -1)
                {
                    string snippet = lower.Substring(hwStateIndex, Math.Min(60, lower.Length - hwStateIndex));
                    return snippet.Contains(">ok<") ? 1 : 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// "&gt;deactivated&lt;" does not contain "&gt;activated&lt;", and "&gt;inactive&lt;" does
        /// not contain "&gt;active&lt;", because of the leading '&gt;', so the order of the checks
        /// does not cause false positives. For IO kinds the whole text is searched, and if no state
        /// word is found the method falls back to the hw state test used by parseHardwareStatus.
        /// </summary>
        private int parseItemActivationStatus(string statusDetails, Guid kind)
        {
            if (string.IsNullOrEmpty(statusDetails)) return -1;

            string lower = statusDetails.ToLower();

            if (kind.Equals(SmartRCControllerDefinition.SmartAbstractItemKind))
            {
                int stateIndex = lower.IndexOf("abstract item state");
                if (stateIndex != -1)
                {
                    string snippet = lower.Substring(stateIndex, Math.Min(100, lower.Length - stateIndex));
                    if (snippet.Contains(">activated<")) return 1;
                    if (snippet.Contains(">deactivated<")) return 0;
                }
            }
            else if (kind.Equals(SmartRCControllerDefinition.SmartIODeviceOutputKind) ||
                     kind.Equals(SmartRCControllerDefinition.SmartIODeviceInputKind))
            {
                if (lower.Contains(">activated<") || lower.Contains(">active<")) return 1;
                if (lower.Contains(">deactivated<") || lower.Contains(">inactive<")) return 0;

                int hwStateIndex = lower.IndexOf("hw state");
                if (hwStateIndex != -1)
                {
                    string snippet = lower.Substring(hwStateIndex, Math.Min(60, lower.Length - hwStateIndex));
                    return snippet.Contains(">ok<") ? 1 : 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Background handler for map change events.
        /// Queries WCF on background threads, builds snapshot dictionaries, 
        /// and ends with a single brief lock assignment before dispatching events.
        /// </summary>
        private async Task HandleMapChanges(MapPlugInItem[] changedItems)
        {
            // The snapshot lets the parallel tasks look items up without the lock, and keeps the
            // query set fixed even if the tracked items change meanwhile.
            Dictionary<Item, int> snapshot;
            // 1. Grab current snapshot reference under lock (no WCF)
            lock (lockObject)
            {
                snapshot = new Dictionary<Item, int>(itemActivationStates);
            }

            // Tasks may finish on different threads, hence concurrent dictionaries; TryAdd keeps
            // the first value for each item.
            ConcurrentDictionary<Item, int> changedActivations = new ConcurrentDictionary<Item, int>();
            ConcurrentDictionary<Item, int> changedHardware = new ConcurrentDictionary<Item, int>();
            var subscribedChangedItems = new List<MapPlugInItem>();

            foreach (var mapItem in changedItems)
            {
                // Map items whose ID is not a Guid are skipped entirely.
                if (Guid.TryParse(mapItem.ID, out Guid id))
                {
                    if (!RestServer.ItemStatusSubscriptionBroker.IsItemSubscribed(id))
                    {
                        // Lock exclusively for dirty set mutation
                        lock (lockObject)
                        {
                            _dirtyUnsubscribedIds.Add(id);
                        }
                        continue;
                    }
                    subscribedChangedItems.Add(mapItem);
                }
            }

            // When no changed item is subscribed, no events are raised at all, not even the
            // per-item change events.
            if (subscribedChangedItems.Count == 0) return;

            // 2. WCF calls run completely OUTSIDE any locks, on thread pool threads
            await Task.WhenAll(subscribedChangedItems.Select(async (mapItem) =>
            {
                // The map ID is a string, so it is compared case-insensitively with the ObjectId's
                // string form. Items not in the snapshot are not queried.
                var internalItem = snapshot.Keys.FirstOrDefault(k => k.FQID.ObjectId.ToString().Equals(mapItem.ID, StringComparison.OrdinalIgnoreCase));
                if (internalItem != null)
                {
                    try
                    {
                        string status = await getStatusDetailsOfAsync(internalItem);
                        int hw = parseHardwareStatus(status, internalItem.FQID.Kind);
                        int act = parseItemActivationStatus(status, internalItem.FQID.Kind);

                        if (hw != -1) changedHardware.TryAdd(internalItem, hw);
                        if (act != -1) changedActivations.TryAdd(internalItem, act);
                    }
                    catch { }
                }
            }));

            // The raw items are passed so that subscribed items whose details parsed to -1 still
            // get a per-item change event.
            FireStatusEvents(changedHardware, changedActivations, subscribedChangedItems.ToArray());
        }

        /// <summary>
        /// Within the lock, it picks tracked items that are dirty and now subscribed, and removes
        /// only those ids from the dirty set. Ids that are untracked or still unsubscribed stay
        /// dirty for a later call.
        /// </summary>
        public async Task RefreshDirtySubscribedItemsAsync()
        {
            List<Item> itemsToRefresh = new List<Item>();
            lock (lockObject)
            {
                if (_dirtyUnsubscribedIds.Count == 0) return;

                foreach (var item in itemActivationStates.Keys)
                {
                    Guid id = item.FQID.ObjectId;
                    if (_dirtyUnsubscribedIds.Contains(id) && RestServer.ItemStatusSubscriptionBroker.IsItemSubscribed(id))
                    {
                        itemsToRefresh.Add(item);
                        _dirtyUnsubscribedIds.Remove(id);
                    }
                }
            }

            if (itemsToRefresh.Count == 0) return;

            ConcurrentDictionary<Item, int> changedActivations = new ConcurrentDictionary<Item, int>();
            ConcurrentDictionary<Item, int> changedHardware = new ConcurrentDictionary<Item, int>();

            // WCF calls outside locks
            await Task.WhenAll(itemsToRefresh.Select(async (internalItem) =>
            {
                try
                {
                    string status = await getStatusDetailsOfAsync(internalItem);
                    int hw = parseHardwareStatus(status, internalItem.FQID.Kind);
                    int act = parseItemActivationStatus(status, internalItem.FQID.Kind);

                    if (hw != -1) changedHardware.TryAdd(internalItem, hw);
                    if (act != -1) changedActivations.TryAdd(internalItem, act);
                }
                catch { }
            }));

            FireStatusEvents(changedHardware, changedActivations);
        }

        /// <summary>
        /// Queries every tracked item, whatever its subscription state, using the same parsing as
        /// the change path, and passes no raw items.
        /// </summary>
        private async Task RefreshAllStatuses()
        {
            Dictionary<Item, int> itemsToRefresh;
            lock (lockObject)
            {
                itemsToRefresh = new Dictionary<Item, int>(itemActivationStates);
            }

            if (itemsToRefresh.Count == 0) return;

            ConcurrentDictionary<Item, int> changedActivations = new ConcurrentDictionary<Item, int>();
            ConcurrentDictionary<Item, int> changedHardware = new ConcurrentDictionary<Item, int>();

            await Task.WhenAll(itemsToRefresh.Select(async (itemPair) =>
            {
                try
                {
                    string status = await getStatusDetailsOfAsync(itemPair.Key);
                    int hw = parseHardwareStatus(status, itemPair.Key.FQID.Kind);
                    int act = parseItemActivationStatus(status, itemPair.Key.FQID.Kind);

                    if (hw != -1) changedHardware.TryAdd(itemPair.Key, hw);
                    if (act != -1) changedActivations.TryAdd(itemPair.Key, act);
                }
                catch { }
            }));

            FireStatusEvents(changedHardware, changedActivations);
        }

        /// <summary>
        /// Unified dispatcher that updates the shared state in a single critical section, 
        /// and fires all events OUTSIDE the lock.
        /// </summary>
        private void FireStatusEvents(ConcurrentDictionary<Item, int> hardwareChanges, ConcurrentDictionary<Item, int> activationChanges, MapPlugInItem[] rawChangedItems = null)
        {
            // Values are written and reported whether or not they differ from the stored ones. A
            // result for an item removed from tracking during the queries is not stored, but it
            // still appears in the events.
            HashSet<Item> affectedItems;
            // Single critical section for ALL state writes
            lock (lockObject)
            {
                foreach (var hw in hardwareChanges)
                {
                    var internalKey = observableItems.Keys.FirstOrDefault(k => k.FQID.ObjectId == hw.Key.FQID.ObjectId);
                    if (internalKey != null) observableItems[internalKey] = hw.Value;
                }

                foreach (var act in activationChanges)
                {
                    var internalKey = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == act.Key.FQID.ObjectId);
                    if (internalKey != null) itemActivationStates[internalKey] = act.Value;
                }
            } // LOCK RELEASED HERE

            // Gather unique affected items for generic Map plugin notifications
            affectedItems = new HashSet<Item>(hardwareChanges.Keys.Concat(activationChanges.Keys));
            // Here the match is an exact, case-sensitive comparison with the lowercase string that
            // Guid.ToString produces, and only observableItems is searched.
            if (rawChangedItems != null)
            {
                lock (lockObject)
                {
                    foreach (var rawItem in rawChangedItems)
                    {
                        var internalKey = observableItems.Keys.FirstOrDefault(k => k.FQID.ObjectId.ToString() == rawItem.ID);
                        if (internalKey != null) affectedItems.Add(internalKey);
                    }
                }
            }

            // Fire change events OUTSIDE lock
            foreach (var item in affectedItems)
            {
                string id = item.FQID.ObjectId.ToString();
                if (item.FQID.Kind.Equals(SmartRCControllerDefinition.SmartIODeviceOutputKind))
                {
                    DeviceIOOutputChanged?.Invoke(id, EventArgs.Empty);
                }
                else if (item.FQID.Kind.Equals(SmartRCControllerDefinition.SmartIODeviceInputKind))
                {
                    DeviceIOInputChanged?.Invoke(id, EventArgs.Empty);
                }
                else if (item.FQID.Kind.Equals(SmartRCControllerDefinition.SmartAbstractItemKind))
                {
                    AbstractItemChanged?.Invoke(id, EventArgs.Empty);
                }
            }

            // Only hardware results trigger the status events; activation-only results raise just
            // the per-item events.
            if (hardwareChanges.Count > 0)
            {
                Dictionary<Item, int> updates = hardwareChanges.ToDictionary(k => k.Key, v => v.Value);
                DeviceIOStatusChanged?.Invoke(updates, new EventArgs());
                AbstractItemStatusChanged?.Invoke(updates, new EventArgs());
            }
        }

        #endregion

        #region Map Properties/Icons Lookup

        /// <summary>
        /// Returns the cached image for the item's icon Guid, or fetches and decodes it on a miss.
        /// Failures are not cached, so the next call retries. The dictionary lock is held across
        /// the network call, so concurrent callers wait. Items with no matching plug-in share the
        /// Guid.Empty entry.
        /// </summary>
        internal Image GetIconOf(Item outputObject)
        {
            Image ret = null;
            Guid guid = getIconIdOf(outputObject);

            lock (_imageDictionary)
            {
                if (_imageDictionary.ContainsKey(guid))
                {
                    return _imageDictionary[guid];
                }

                if (_mapClient != null && _mapClient.State == System.ServiceModel.CommunicationState.Opened && plugins.Items != null)
                {
                    byte[] bytearray = _mapClient.GetIconData(outputObject.FQID.Kind, guid);
                    if (bytearray != null)
                    {
                        using (MemoryStream mem = new MemoryStream(bytearray, 0, bytearray.Length))
                        {
                            try
                            {
                                // The data is read as an icon, requesting the 512x512 image, and
                                // converted to a bitmap. The icon is disposed, and the bitmap is
                                // what gets cached.
                                Icon icon = new Icon(mem, 512, 512);
                                ret = icon.ToBitmap();
                                icon.Dispose();
                                _imageDictionary.Add(guid, ret);
                            }
                            catch (Exception) { }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Linear scan for a plug-in entry with the same Kind and an ID string equal to the
        /// ObjectId string; returns Guid.Empty when none matches or the scan throws.
        /// </summary>
        private Guid getIconIdOf(Item outputObject)
        {
            Guid returnGuid = Guid.Empty;
            try
            {
                if (_mapClient != null && plugins != null && plugins.Items != null)
                {
                    foreach (var plugin in plugins.Items)
                    {
                        if (plugin.ItemType == outputObject.FQID.Kind)
                        {
                            if (plugin.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                            {
                                returnGuid = plugin.Icon;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            return returnGuid;
        }

        /// <summary>
        /// Uses the same match as getIconIdOf. It returns an empty array when nothing matches,
        /// otherwise the entry's own ContextMenu array rather than a copy.
        /// </summary>
        internal MapPlugInContextMenuItem[] GetContextMenuOf(Item outputObject)
        {
            MapPlugInContextMenuItem[] returnContextMenuList = new MapPlugInContextMenuItem[0];
            if (_mapClient != null && plugins.Items != null)
            {
                foreach (var plugin in plugins.Items)
                {
                    if (plugin.ItemType == outputObject.FQID.Kind)
                    {
                        if (plugin.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                        {
                            returnContextMenuList = plugin.ContextMenu;
                            break;
                        }
                    }
                }
            }
            return returnContextMenuList;
        }

        /// <summary>
        /// Starts a new thread for each call and returns at once. Nothing happens if the map client
        /// is null, and neither the result nor any error is reported back.
        /// </summary>
        internal void doActivatePlugInAction(Guid kind, string itemId, string actionId)
        {
            if (_mapClient != null)
            {
                // Fire actual state change message on a separate thread (never blocks calling UI thread)
                Thread t = new Thread(doActivatePluginAction);
                t.Start(new object[] { kind, itemId, actionId });
            }
        }

        /// <summary>
        /// Unpacks the array in the order kind, itemId, actionId, as packed by
        /// doActivatePlugInAction. Any exception, including from a closed client, is swallowed.
        /// </summary>
        private void doActivatePluginAction(object obj)
        {
            try
            {
                Guid kind = (Guid)((object[])obj)[0];
                string itemId = ((object[])obj)[1] as string;
                string actionId = ((object[])obj)[2] as string;
                _mapClient.ActivatePlugInAction(kind, itemId, actionId);
            }
            catch (Exception) { }
        }

        #endregion
    }
}
