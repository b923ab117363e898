/*
 * Connects to one event server's map and status services to cache plug-in item metadata (icons,
 * context menus) and to track hardware and activation state for the items shown in the current
 * view. The constructor starts map and status setup on separate threads. The map side keeps a
 * chain of change requests going by issuing the next BeginGetPlugInItemChanges inside every change
 * callback, and a timer reissues one when no callback has arrived for 15 seconds. Each batch of
 * changes is merged into the plug-in cache and triggers status queries for matching view items.
 * Their parsed results are written into two dictionaries guarded by lockObject before status
 * events fire.
 */
using BellaLix.SmartAbstractItemOverlay;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.EventServer.Communication.Map;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.EventServer.Communication.Status;
using VideoOS.Platform;

namespace BellaLix.AbstractItemOverlay.Configuration.StatusAPI
{
    /// <summary>
    /// Public members may be called from rendering threads while timer, thread-pool and map
    /// callback threads update state, so both item-state dictionaries are read and written only
    /// inside lock (lockObject).
    /// </summary>
    public class EventServerMapServiceClient
    {
        /// <summary>
        /// Plug-in cache. initializeMapConnection replaces it wholesale; otherwise it changes only
        /// inside updatePlugins under lock (plugins). It is read by getIconIdOf and
        /// GetContextMenuOf.
        /// </summary>
        MapPlugInItems plugins = new MapPlugInItems();
        /// <summary>
        /// Icon cache keyed by the plug-in's icon Guid, filled lazily by GetIconOf under a lock on
        /// itself; Close does not clear it.
        /// </summary>
        Dictionary<Guid, Image> _imageDictionary = new Dictionary<Guid, Image>();

        MapClientManager _mapClientManager;
        MapClient _mapClient;
        /// <summary>
        /// Set on every change callback and compared by the reconnection timer; starting at
        /// construction time means the first 15 seconds count as connected.
        /// </summary>
        public DateTime _lastMapConnectionSignalFrom = DateTime.Now;

        StatusClientManager _statusClientManager;
        StatusClient _statusClient;

        /// <summary>
        /// Id of the most recently issued change request; -1 until initializeMapConnection issues
        /// the first one.
        /// </summary>
        int _mapRequestedId = -1;
        /// <summary>
        /// Created in initializeMapConnection; Close stops it with Change(-1, -1), which is
        /// Timeout.Infinite for both due time and period, before disposing it.
        /// </summary>
        public Timer reconnectionTimer;
        VideoOS.Platform.ServerId _ServerId;

        static readonly Random _random = new Random();
        
        // Thread safety for the item state dictionaries and the WCF status calls
        readonly object lockObject = new object();
        /// <summary>
        /// With a count of 1, this makes the many concurrent queries started by HandleMapChanges
        /// and RefreshAllStatuses reach _statusClient one at a time.
        /// </summary>
        readonly SemaphoreSlim _wcfSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Threadsafe storage of Items in current View with their current hardware status
        /// </summary>
        Dictionary<Item, int> observableItems = new Dictionary<Item, int>();

        /// <summary>
        /// Individual structure to hold activation status to cover View transitions triggered by user. Item activation status per Item.
        /// -1 for unknown, 0 for deactivated, 1 for activated
        /// </summary>
        Dictionary<Item, int> itemActivationStates = new Dictionary<Item, int>();

        public event EventHandler DeviceIOOutputChanged;
        public event EventHandler DeviceIOInputChanged;
        /// <summary>
        /// Raised by updatePlugins with the plug-in item ID string as sender, once for each smart
        /// abstract item in a merged batch.
        /// </summary>
        public event EventHandler AbstractItemChanged;

        /// <summary>
        /// Raised together with AbstractItemStatusChanged by FireStatusEvents, with a
        /// Dictionary&lt;Item, int&gt; of hardware states as sender.
        /// </summary>
        public event EventHandler DeviceIOStatusChanged;
        public event EventHandler AbstractItemStatusChanged;

        /// <summary>
        /// Returns before either connection exists, because _mapClient and _statusClient are set
        /// later on their own threads; that is why the other members test them for null.
        /// </summary>
        public EventServerMapServiceClient(ServerId serverId)
        {
            try
            {
                _ServerId = serverId;

                //initialize in parallel to avoid one of them to block the method and postpone initialization 
                var t0 = new Thread(initializeMapConnection);
                t0.Start();

                var t1 = new Thread(initializeStatusConnection);
                t1.Start();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// The timer is stopped first so that checkForReconnectionTimerElapsed cannot issue a
        /// request on a client being closed. Fields are nulled afterwards, which the status, icon
        /// and action methods check.
        /// </summary>
        public void Close()
        {
            if (reconnectionTimer != null)
            {
                reconnectionTimer.Change(-1, -1);
                reconnectionTimer.Dispose();
                reconnectionTimer = null;
            }

            if (_mapClient != null)
            {
                try
                {
                    // Detaching the handler first means later change callbacks do not run
                    // _mapClient_GetPlugInItemChangesEvent, which would start a new request and
                    // read _mapClient after it is set to null.
                    _mapClient.GetPlugInItemChangesEvent -= _mapClient_GetPlugInItemChangesEvent;
                    if (_mapClient.State == CommunicationState.Opened)
                    {
                        _mapClient.Close();
                    }
                }
                catch
                {
                    //ignore unimportant error
                }
                _mapClient = null;
            }
            if (_statusClient != null)
            {
                try
                {
                    if (_statusClient.State == CommunicationState.Opened)
                    {
                        _statusClient.Close();
                    }
                }
                catch
                {
                    //ignore unimportant error
                }
                _statusClient = null;
            }
            // The dictionaries are emptied rather than replaced, so initializeObservableItems can
            // repopulate them later.
            lock (lockObject)
            {
                observableItems?.Clear();
                itemActivationStates?.Clear();
            }
        }

        /// <summary>
        /// Runs on its own thread. The full item list is loaded only if the client is already open,
        /// but the handler subscription, the first change request and the timer are set up
        /// regardless of state.
        /// </summary>
        void initializeMapConnection()
        {
            _mapClientManager = new MapClientManager();

            _mapClient = _mapClientManager.GetMapClient(_ServerId);
            if (_mapClient.State == CommunicationState.Opened)
            {
                try
                {
                    plugins = _mapClient.GetPlugInItems();
                    var thread = new Thread(updatePlugins);
                    // The merge receives the same object that plugins now refers to, so every item
                    // matches itself by ID. The merge only reassigns each ContextMenu and Icon to
                    // themselves and raises AbstractItemChanged for each smart abstract item,
                    // announcing the initial load.
                    thread.Start(plugins);
                }
                catch (Exception)
                {
                }
            }

            _mapClient.GetPlugInItemChangesEvent += _mapClient_GetPlugInItemChangesEvent;
            _mapRequestedId = _mapClient.NextRequestId();
            // Starts the request chain with a window reaching 30 seconds back, so changes made
            // shortly before startup are delivered; the reply arrives through
            // GetPlugInItemChangesEvent.
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-30), 10000);


            // First check 10 seconds after startup, then every 10 seconds.
            reconnectionTimer = new Timer(checkForReconnectionTimerElapsed, null, 10000, 10000);
        }

        /// <summary>
        /// Until this assignment completes, getStatusDetailsOfAsync sees a null client and returns
        /// null, so early status queries yield -1 states.
        /// </summary>
        void initializeStatusConnection()
        {
            _statusClientManager = new StatusClientManager();
            _statusClient = _statusClientManager.GetStatusClient(_ServerId);
        }
        void checkForReconnectionTimerElapsed(object state)
        {
            // Copying the field means a concurrent Close that nulls _mapClient does not affect
            // this tick. Example: last callback at t=0 and tick at t=20 gives t=15 < t=20, so a
            // new request is issued; a tick at t=10 issues nothing.
            var mapClient = _mapClient;
            if (mapClient != null && _lastMapConnectionSignalFrom.AddSeconds(15).Ticks < DateTime.Now.Ticks)
            {
                try
                {
                    _mapRequestedId = mapClient.NextRequestId();
                    // Asks only for changes from the last 2 seconds, unlike the 30-second window
                    // used at startup.
                    mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-2), 10000);
                }
                catch (Exception)
                {
                    //ignore, the client may be closing
                }
            }
        }
        private void _mapClient_GetPlugInItemChangesEvent(int requestId, MapPlugInItems mapPluginItems)
        {
            // The next request is issued before the batch is processed, so the chain continues
            // even if processing is slow or fails.
            _lastMapConnectionSignalFrom = DateTime.Now;
            _mapRequestedId = _mapClient.NextRequestId();
            // Starting from the returned Timestamp makes consecutive requests cover adjacent time
            // ranges; a null reply falls back to 2 seconds ago.
            var lastTimeStamp = mapPluginItems != null ? mapPluginItems.Timestamp : DateTime.Now.AddSeconds(-2);
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, lastTimeStamp, 10000);
            // Empty batches only keep the chain alive and trigger no merge or status work.
            if(mapPluginItems != null && mapPluginItems.Items.Length > 0)
            {
                // Update Plugin cache in its own thread
                var updatePluginsThread = new Thread(updatePlugins);
                // The cache merge and the status handling run independently, so HandleMapChanges
                // does not wait for the merged icons and menus.
                updatePluginsThread.Start(mapPluginItems);
                
                // Then handle status changes asynchronously (non-blocking)
                _ = Task.Run(() => HandleMapChanges(mapPluginItems.Items));
            }
        }

        /// <summary>
        /// Runs in its own thread
        /// </summary>
        /// <param name="obj"></param>
        private void updatePlugins(object obj)
        {
            // Any argument that is not a MapPlugInItems is ignored; plugIns (the incoming batch)
            // is distinct from the plugins field.
            if (!(obj is MapPlugInItems plugIns))
            {
                return;
            }

            // Thread-safe access to shared plugins collection
            lock (plugins)
            {
                try
                {
                    if(plugins.Items == null)
                    {
                        plugins.Items = new MapPlugInItem[] { };
                    }
                    // Each incoming item is matched by ID with a linear search. An existing entry
                    // gets only ContextMenu and Icon overwritten; a new one is appended by copying
                    // the array. Example: cache [A, B] and batch [B', C] yield [A, B, C] with B
                    // carrying B' icon and menu. The merge never removes entries, and an exception
                    // abandons the rest of the batch.
                    foreach(var item in plugIns.Items)
                    {
                        var exists = false;
                        foreach (var plugin in plugins.Items)
                        {
                            if(item.ID.Equals(plugin.ID))
                            {
                                plugin.ContextMenu = item.ContextMenu;
                                plugin.Icon = item.Icon;
                                exists = true;
                                break;
                            }
                        }
                        if(!exists)
                        {
                            List<MapPlugInItem> newPlugins = new List<MapPlugInItem>(plugins.Items);
                            newPlugins.Add(item);
                            plugins.Items = newPlugins.ToArray();
                        }
                        // Fires for updated and new smart items alike, and runs while lock
                        // (plugins) is held, so handlers delay any concurrent merge.
                        if (item.ItemType.Equals(SmartAbstractItemOverlayDefinition.SmartAbstractItemKind))
                        {
                            AbstractItemChanged?.Invoke(item.ID, new EventArgs());
                        }
                    }
                }
                catch(Exception)
                {
                }
            } // End lock(plugins)
        }

        /// <summary>
        /// Called by SmartAbstractItemOverlay when View changes. Needed for status calls and as cache for icon rendering. Must be threadsafe and must not access Message System API
        /// </summary>
        /// <param name="objects"></param>
        public void initializeObservableItems(List<Item> objects)
        {
            // Rebuilds both dictionaries from the given list, carrying over earlier states by
            // FQID.ObjectId and using -1 for new items. Example: old {X:1} and list [X', Y] give
            // {X':1, Y:-1}, and items absent from the list are dropped. Swapping in new
            // dictionaries leaves snapshots already taken by background tasks untouched.
            lock (lockObject)
            {
                var newObservableItems = new Dictionary<Item, int>();
                var newItemActivationStates = new Dictionary<Item, int>();
                
                foreach (var newItem in objects)
                {
                    // Preserve previous states to avoid unnecessary activation events
                    var existingObservableItem = observableItems.Keys.FirstOrDefault(k => k.FQID.ObjectId == newItem.FQID.ObjectId);
                    newObservableItems[newItem] = existingObservableItem != null ? observableItems[existingObservableItem] : -1;

                    var existingActivationItem = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == newItem.FQID.ObjectId);
                    newItemActivationStates[newItem] = existingActivationItem != null ? itemActivationStates[existingActivationItem] : -1;
                }
                
                observableItems = newObservableItems;
                itemActivationStates = newItemActivationStates;
            }

            // Proactively refresh active statuses in background
            _ = Task.Run(() => RefreshAllStatuses());
        }

        /// <summary>
        /// Called by SmartAbstractItemOverlay during icon rendering. Must be threadsafe and must not access Message System API - keep it simple: take from dictionary or return -1.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int getItemActivationStatusOf(Item item)
        {
            int status = -1;

            lock (lockObject)
            {
                // Matching by ObjectId rather than by reference lets a different Item instance for
                // the same object find its state; untracked items give -1.
                var activationItem = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == item.FQID.ObjectId);
                if (activationItem != null)
                {
                    status = itemActivationStates[activationItem];
                }
            }
            
            return status;
        }

        /// <summary>
        /// Ensure we are threadsafe and only access dictionary
        /// </summary>
        /// <param name="targetItem"></param>
        /// <param name="newStatus"></param>
        internal void SetItemActivationStatus(Item targetItem, int newStatus)
        {
            lock (lockObject)
            {
                // Items not already tracked are ignored, and no event is raised; only the
                // activation dictionary changes.
                var update = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == targetItem.FQID.ObjectId);
                if (update != null)
                {
                    itemActivationStates[update] = newStatus;
                }
            }
        }

        /// <summary>
        ///  Triggered by SmartItemOverviewDefinition when switching to a different view, dropping all observables of type.
        /// </summary>
        /// <param name="kind"></param>
        internal void removeObservablesOfType(Guid kind)
        {
            lock (lockObject)
            {
                // Filtered copies replace the dictionaries, keeping every item whose FQID.Kind
                // differs from kind.
                observableItems = observableItems.Where(kvp => !kvp.Key.FQID.Kind.Equals(kind)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                itemActivationStates = itemActivationStates.Where(kvp => !kvp.Key.FQID.Kind.Equals(kind)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Returns null for a null item or FQID, for a missing or unopened client, and when the
        /// call throws, so callers must treat null as unknown.
        /// </summary>
        public async Task<string> getStatusDetailsOfAsync(Item item)
        {
            if (item == null || item.FQID == null)
            {
                return null;
            }

            // The state is checked before waiting on the semaphore, so the client can change while
            // queued; a call that then fails becomes null through the inner catch.
            if (_statusClient == null || _statusClient.State != CommunicationState.Opened)
            {
                return null;
            }

            await _wcfSemaphore.WaitAsync();
            try
            {
                // Task.Run moves the blocking WCF call off the caller's thread. The semaphore
                // stays held across the await and is released in finally, whatever the outcome.
                return await Task.Run(() =>
                {
                    try
                    {
                        // Reads the field at call time; if Close has set it to null meanwhile, the
                        // resulting exception is caught and null is returned.
                        return _statusClient.GetStatusDetails(item.FQID.ObjectId.ToString(), item.FQID.Kind, string.Empty);
                    }
                    catch
                    {
                        return null;
                    }
                });
            }
            finally
            {
                _wcfSemaphore.Release();
            }
        }

        /// <summary>
        /// Parse hardware status from status details for the given item type
        /// </summary>
        /// <param name="statusDetails"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        private int parseHardwareStatus(string statusDetails, Guid kind)
        {
            if (string.IsNullOrEmpty(statusDetails))
            {
                return -1;
            }

            // Only the smart abstract item kind is parsed; every other kind yields -1.
            if (kind.Equals(SmartAbstractItemOverlayDefinition.SmartAbstractItemKind))
            {
                var lowerDetails = statusDetails.ToLower();
                int hwStateIndex = lowerDetails.IndexOf("hw state");
                if (hwStateIndex != -1)
                {
                    // Looks at no more than 60 characters from the first "hw state", with Math.Min
                    // keeping Substring in range. Example: a match at index 100 in 130-character
                    // text gives a 30-character segment. The result is 1 when that segment
                    // contains ">ok<" and 0 otherwise.
                    string segment = lowerDetails.Substring(hwStateIndex, Math.Min(60, lowerDetails.Length - hwStateIndex));
                    if (!segment.Contains(">ok<"))
                    {
                        return 0; // HW problem
                    }
                    else
                    {
                        return 1; // HW ok, item is considered online
                    }
                }
            }

            return -1; // Return basevalue for empty value
        }
        private int parseItemActivationStatus(string statusDetails, Guid kind)
        {
            if (string.IsNullOrEmpty(statusDetails))
            {
                return -1;
            }

            if (kind.Equals(SmartAbstractItemOverlayDefinition.SmartAbstractItemKind))
            {
                var lowerDetails = statusDetails.ToLower();
                int stateIndex = lowerDetails.IndexOf("abstract item state");
                if (stateIndex != -1)
                {
                    // Uses a 100-character window after "abstract item state". ">deactivated<"
                    // cannot match ">activated<", because "de" sits between ">" and "activated",
                    // so checking activated first is unambiguous. With neither marker present the
                    // result is -1.
                    string segment = lowerDetails.Substring(stateIndex, Math.Min(100, lowerDetails.Length - stateIndex));
                    if (segment.Contains(">activated<"))
                    {
                        return 1;
                    }
                    else if (segment.Contains(">deactivated<"))
                    {
                        return 0;
                    }
                }
            }

            return -1; // Return basevalue for empty value
        }
        /// <summary>
        /// Works on a copy of the activation dictionary so that the lock is not held across awaits.
        /// Results equal to -1 are not recorded, so an unknown answer never overwrites a known
        /// state.
        /// </summary>
        private async Task HandleMapChanges(MapPlugInItem[] changedItems)
        {
            // Get snapshot of relevant items we currently have in View under lock
            Dictionary<Item, int> relevantSnapshot;
            lock (lockObject)
            {
                relevantSnapshot = new Dictionary<Item, int>(itemActivationStates);
            }

            ConcurrentDictionary<Item, int> changedActivations = new ConcurrentDictionary<Item, int>();
            ConcurrentDictionary<Item, int> changedHardware = new ConcurrentDictionary<Item, int>();

            // Parallelize status checks to reduce latency for multiple changes
            await Task.WhenAll(changedItems.Select(async mapItem =>
            {
                // Compares the map item ID with Guid.ToString(), which gives lowercase hyphenated
                // digits, so only IDs in that format match. Map items not in the view are skipped.
                var internalItem = relevantSnapshot.Keys.FirstOrDefault(k => k.FQID.ObjectId.ToString() == mapItem.ID);
                if (internalItem != null)
                {
                    try
                    {
                        // Query status details once
                        string statusDetails = await getStatusDetailsOfAsync(internalItem);
                        int hwStatus = parseHardwareStatus(statusDetails, internalItem.FQID.Kind);
                        int actStatus = parseItemActivationStatus(statusDetails, internalItem.FQID.Kind);

                        if (hwStatus != -1)
                        {
                            changedHardware.TryAdd(internalItem, hwStatus);
                        }

                        if (actStatus != -1)
                        {
                            changedActivations.TryAdd(internalItem, actStatus);
                        }
                    }
                    catch (Exception)
                    {
                        // Individual item status check failed - continue with others
                    }
                }
            }));

            // Fire events with collected status changes
            FireStatusEvents(changedHardware, changedActivations);
        }

        /// <summary>
        /// Queries every tracked item instead of only changed ones; the semaphore still serialises
        /// the actual calls.
        /// </summary>
        private async Task RefreshAllStatuses()
        {
            Dictionary<Item, int> snapshot;
            lock (lockObject)
            {
                snapshot = new Dictionary<Item, int>(itemActivationStates);
            }

            if (snapshot.Count == 0)
            {
                return;
            }

            ConcurrentDictionary<Item, int> changedActivations = new ConcurrentDictionary<Item, int>();
            ConcurrentDictionary<Item, int> changedHardware = new ConcurrentDictionary<Item, int>();

            // Keys are unique because they come from the snapshot dictionary, so every TryAdd
            // succeeds.
            await Task.WhenAll(snapshot.Select(async itemPair =>
            {
                try
                {
                    string statusDetails = await getStatusDetailsOfAsync(itemPair.Key);
                    int hwStatus = parseHardwareStatus(statusDetails, itemPair.Key.FQID.Kind);
                    int actStatus = parseItemActivationStatus(statusDetails, itemPair.Key.FQID.Kind);

                    if (hwStatus != -1)
                    {
                        changedHardware.TryAdd(itemPair.Key, hwStatus);
                    }

                    if (actStatus != -1)
                    {
                        changedActivations.TryAdd(itemPair.Key, actStatus);
                    }
                }
                catch (Exception)
                {
                }
            }));

            FireStatusEvents(changedHardware, changedActivations);
        }

        /// <summary>
        /// Values are written into the current dictionaries by ObjectId. Items dropped by
        /// initializeObservableItems or removeObservablesOfType since the snapshot was taken are
        /// skipped.
        /// </summary>
        private void FireStatusEvents(ConcurrentDictionary<Item, int> hardwareChanges, ConcurrentDictionary<Item, int> activationChanges)
        {
            lock (lockObject)
            {
                foreach (var hw in hardwareChanges)
                {
                    var observableItem = observableItems.Keys.FirstOrDefault(k => k.FQID.ObjectId == hw.Key.FQID.ObjectId);
                    if (observableItem != null)
                    {
                        observableItems[observableItem] = hw.Value;
                    }
                }
                foreach (var act in activationChanges)
                {
                    var itemState = itemActivationStates.Keys.FirstOrDefault(k => k.FQID.ObjectId == act.Key.FQID.ObjectId);
                    if (itemState != null)
                    {
                        itemActivationStates[itemState] = act.Value;
                    }
                }
            }

            // Events are raised after the lock is released and only when hardware results exist.
            // Activation results alone raise nothing and are seen only through
            // getItemActivationStatusOf. Values are not compared with earlier ones, so unchanged
            // states are reported too.
            if (hardwareChanges.Count > 0)
            {
                // One plain copy is passed as sender to both events.
                var changes = hardwareChanges.ToDictionary(k => k.Key, v => v.Value);
                DeviceIOStatusChanged?.Invoke(changes, new EventArgs());
                AbstractItemStatusChanged?.Invoke(changes, new EventArgs());
            }
        }

        internal Image GetIconOf(Item outputObject)
        {
            Image image = null;
            Guid temp = getIconIdOf(outputObject);

            // A cache hit returns without contacting the map service. On a miss the icon bytes are
            // fetched inside this lock, so concurrent callers wait for the network call. A failed
            // conversion caches nothing and is retried on the next call.
            lock (_imageDictionary)
            {
                if (_imageDictionary.ContainsKey(temp))
                {
                    return _imageDictionary[temp];
                }
                else
                {
                    if (_mapClient != null && _mapClient.State == CommunicationState.Opened && plugins.Items != null)
                    {
                        var icon = _mapClient.GetIconData(outputObject.FQID.Kind, temp);
                        if (icon != null)
                        {
                            using (MemoryStream ms = new MemoryStream(icon, 0, icon.Length))
                            {
                                try
                                {
                                    // Icon(Stream, int, int) picks the image in the icon file
                                    // closest to 512x512. The cached bitmap is the same Image
                                    // instance returned to every later caller.
                                    var ico = new Icon(ms, 512, 512);
                                    image = ico.ToBitmap();
                                    ico.Dispose();
                                    _imageDictionary.Add(temp, image);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            return image;
        }

        private Guid getIconIdOf(Item outputObject)
        {
            Guid icon = Guid.Empty;

            try
            {
                // Items match on both ItemType and ID string; any exception during the scan is
                // swallowed and Guid.Empty is returned.
                if (_mapClient != null && plugins != null && plugins.Items != null)
                {
                    foreach (var plugin in plugins.Items)
                    {
                        if (plugin.ItemType == outputObject.FQID.Kind)
                        {
                            if (plugin.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                            {
                                icon = plugin.Icon;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return icon;
        }

        internal MapPlugInContextMenuItem[] GetContextMenuOf(Item outputObject)
        {
            // Returns an empty array when the client is missing, the cache is empty, or no plug-in
            // matches.
            MapPlugInContextMenuItem[] retValues = new MapPlugInContextMenuItem[] { };

            if (_mapClient != null && plugins.Items != null)
            {
                foreach (var plugin in plugins.Items)
                {
                    if (plugin.ItemType == outputObject.FQID.Kind)
                    {
                        if (plugin.ID.Equals(outputObject.FQID.ObjectId.ToString()))
                        {
                            retValues = plugin.ContextMenu;
                            break;
                        }
                    }
                }
            }
            return retValues;
        }

        /// <summary>
        /// The call runs on a new thread so the caller does not block. Nothing happens before the
        /// map client exists, and results and exceptions are discarded.
        /// </summary>
        internal void doActivatePlugInAction(Guid kind, string itemId, string actionId)
        {
            if (_mapClient != null)
            {
                var thread = new Thread(doActivatePluginAction);
                thread.Start(new object[] { kind, itemId, actionId });
            }
        }

        private void doActivatePluginAction(object obj)
        {
            try
            {
                // Unpacking order must match the array built in doActivatePlugInAction: kind,
                // itemId, actionId. _mapClient is read here at run time, so a Close in between
                // ends in a swallowed exception.
                Guid kind = (Guid)((object[])obj)[0];
                string itemId = ((object[])obj)[1] as string;
                string actionId = ((object[])obj)[2] as string;
                _mapClient.ActivatePlugInAction(kind, itemId, actionId);
            }
            catch (Exception)
            {
            }
        }
    }
}
