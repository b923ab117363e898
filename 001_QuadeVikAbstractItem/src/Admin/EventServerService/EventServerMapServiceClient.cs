/*
 * Connects to an event server's map and status services for one server ID, keeps a local cache of
 * map plug-in items (context menus and icon IDs), and polls the status of a set of observed items.
 * The constructor starts two threads. One opens the map client, loads all plug-in items, and
 * starts a chain of long-poll change requests, with a timer that re-issues the request when
 * replies stop. The other opens the status client. Change replies are merged into the cache on
 * worker threads and raise AbstractItemChanged, while a one-shot timer repeatedly polls each
 * observed item's status and raises AbstractItemStatusChanged with the items whose status changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;
using VideoOS.EventServer.Communication.Map;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.EventServer.Communication.Status;
using VideoOS.EventServer.Communication.Status.Client;
using Timer = System.Threading.Timer;

namespace QuadeVik.AbstractItem.Admin.EventServerService
{
    public class EventServerMapServiceClient
    {
        private static EventServerMapServiceClient _mapServiceClient;

        private MapClientManager _mapClientManager;
        private MapClient _mapClient;
        /// <summary>
        /// Local cache of plug-in items: initializeMapConnection replaces it with the full set, and
        /// updatePlugins merges change replies into its Items array while holding a lock on this
        /// object.
        /// </summary>
        MapPlugInItems plugins = new MapPlugInItems();
        /// <summary>
        /// Bitmaps keyed by icon ID; a null bitmap is stored too when icon data is missing or fails
        /// to decode, so that icon is not requested again.
        /// </summary>
        private Dictionary<Guid, System.Drawing.Image> _imageDictionary = new Dictionary<Guid, System.Drawing.Image>();

        /// <summary>
        /// Set on every change reply; the reconnection timer re-issues the poll once this is more
        /// than 15 seconds old.
        /// </summary>
        public DateTime _lastMapConnectionSignalFrom = DateTime.Now;
        public DateTime _lastStatusConnectionSignalFrom = DateTime.Now;

        /// <summary>
        /// Raised with the changed plug-in item's ID as sender, only for items of the smart
        /// abstract item kind.
        /// </summary>
        public event EventHandler AbstractItemChanged;

        /// <summary>
        /// Raised with a Dictionary&lt;Item, int&gt; as sender that maps items to their new status:
        /// 1 for ok, 0 for not ok, -1 for unknown.
        /// </summary>
        public event EventHandler AbstractItemStatusChanged;

        private StatusClientManager _statusClientManager;
        private StatusClient _statusClient;
        public Timer reconnectionTimer;

        /// <summary>
        /// ID of the most recently issued change request; -1 until the first request is sent.
        /// </summary>
        private int _mapRequestedId = -1;
        private int _statusRequestedId = -1;

        /// <summary>
        /// Shared by all instances and locked on use, because Random is not thread-safe; it
        /// supplies the status request IDs.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// One-shot timer: each run and each list edit arms it again with a single due time and no
        /// period.
        /// </summary>
        public Timer observableTimer;

        /// <summary>
        /// Observed items mapped to their last known status; -1 means not yet known, so the next
        /// check treats any real reading as a change.
        /// </summary>
        private Dictionary<VideoOS.Platform.Item, int> observableItems = new Dictionary<VideoOS.Platform.Item, int>();

        /// <summary>
        /// Guards observableItems, which the timer thread and callers touch concurrently.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Serializes calls to observableTimer.Change so that stopping and re-arming do not
        /// interleave.
        /// </summary>
        private readonly object timerLock = new object();

        private VideoOS.Platform.ServerId _ServerId;

        /// <summary>
        /// Returns before either connection exists; until initializeStatusConnection finishes,
        /// _statusClient is null and status checks skip polling. Exceptions here are swallowed.
        /// </summary>
        public EventServerMapServiceClient(VideoOS.Platform.ServerId serverId)
        {
            try
            {
                this._ServerId = serverId;
                // Created with no due time, so it stays idle until initializeObservableItems arms
                // it.
                observableTimer = new Timer(checkObservableItems);
                System.Threading.Thread t = new Thread(initializeMapConnection);
                t.Start();
                System.Threading.Thread t1 = new Thread(initializeStatusConnection);
                t1.Start();
            }
            catch (System.Exception)
            {
            }
        }
        #region Initialize

        /// <summary>
        /// Even when the client is not opened, it still subscribes, sends the first change request
        /// and starts the reconnection timer, so the timer can keep retrying.
        /// </summary>
        private void initializeMapConnection()
        {
            _mapClientManager = new MapClientManager();
            _mapClient = _mapClientManager.GetMapClient(this._ServerId);
            if (_mapClient.State == System.ServiceModel.CommunicationState.Opened)
            {
                try
                {
                    // The worker receives the same object as the cache, so every item matches
                    // itself by ID and nothing is appended; the run only raises
                    // AbstractItemChanged for each smart-kind item.
                    plugins = _mapClient.GetPlugInItems();
                    Thread u = new Thread(updatePlugins);
                    u.Start(plugins);
                }
                catch (System.Exception)
                {
                }
            }

            _mapClient.GetPlugInItemChangesEvent += new GetPlugInItemChangesEventHandler(_mapClient_GetPlugInItemChangesEvent);
            _mapRequestedId = _mapClient.NextRequestId();
            // The first request looks back 30 seconds, so changes made while the connection was
            // starting are included; it waits up to 10 seconds.
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-30), 10 * 1000);
            //start timer
            reconnectionTimer = new Timer(checkForReconnectionTimerElapsed);
            // The first check runs 10 s after start, then every 10 s.
            reconnectionTimer.Change(10 * 1000, 10 * 1000);
        }

        /// <summary>
        /// Runs on its own thread, at the same time as initializeMapConnection.
        /// </summary>
        private void initializeStatusConnection()
        {
            _statusClientManager = new StatusClientManager();
            _statusClient = _statusClientManager.GetStatusClient(this._ServerId);
        }

        #endregion

        #region Reconnection methods and events

        private void checkForReconnectionTimerElapsed(Object state)
        {
            // Example: with the last reply at t=0, a check at t=10 does nothing, and a check at
            // t=20 (past 15) re-issues the request.
            if (_lastMapConnectionSignalFrom.AddSeconds(15).Ticks < DateTime.Now.Ticks)
            {
                //Reconnection registration has not been signaled in 15s. Redoing the registration with a 2s set-back, to assure no events are missed in-between reconnections
                _mapRequestedId = _mapClient.NextRequestId();
                _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, DateTime.Now.AddSeconds(-2), 10 * 1000);
            }
        }

        /// <summary>
        /// Each reply re-arms the next request before doing anything else, so the long-poll chain
        /// continues even if the merge later fails.
        /// </summary>
        private void _mapClient_GetPlugInItemChangesEvent(int requestId, MapPlugInItems mapPluginItems)
        {
            _lastMapConnectionSignalFrom = DateTime.Now;
            _mapRequestedId = _mapClient.NextRequestId();
            // When the reply carries no items object, this looks back 2 seconds; otherwise the
            // server's timestamp becomes the next "since" value.
            DateTime timeStamp = DateTime.Now.AddSeconds(-2);
            if (mapPluginItems != null)
            {
                timeStamp = mapPluginItems.Timestamp;
            }
            _mapClient.BeginGetPlugInItemChanges(_mapRequestedId, timeStamp, 10 * 1000); //Waiting at most 10 seconds for new changes to happen. Returns immediately if new data is available

            // Empty replies, such as a 10 s wait with no changes, only refresh the signal time and
            // re-arm.
            if (mapPluginItems != null && mapPluginItems.Items.Length > 0)
            {
                Thread updatePluginsThread = new Thread(updatePlugins);
                updatePluginsThread.Start(mapPluginItems);
            }
        }

        #endregion

        #region Method to look up info in Plugins

        /// <summary>
        /// Merges incoming items by ID: a match has its ContextMenu and Icon overwritten in place,
        /// and a new item is appended by rebuilding the array. Example: a cache of [A, B] and
        /// incoming [B', C] gives [A, B with B' content, C]. AbstractItemChanged is raised for
        /// every incoming smart-kind item, new or updated, while the lock is still held. Any
        /// exception, for example from a null obj or Items, silently ends the remaining merge.
        /// </summary>
        private void updatePlugins(Object obj)
        {
            MapPlugInItems mapPluginItems = obj as MapPlugInItems;
            lock (this.plugins)
            {
                try
                {
                    if (this.plugins.Items == null)
                        this.plugins.Items = new MapPlugInItem[0];

                    foreach (MapPlugInItem item in mapPluginItems.Items)
                    {
                        bool found = false;
                        foreach (MapPlugInItem cItem in this.plugins.Items)
                        {
                            if (item.ID.Equals(cItem.ID))
                            {
                                // FqId matches, replaces inner content with newer version
                                cItem.ContextMenu = item.ContextMenu;
                                cItem.Icon = item.Icon;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            List<MapPlugInItem> updatePList = new List<MapPlugInItem>(this.plugins.Items);
                            // New plugin, added to current collection
                            updatePList.Add(item);
                            this.plugins.Items = updatePList.ToArray();
                        }

                        if (item.ItemType.Equals(AbstractItemDeviceDefinition.SmartAbstractItemKind))
                        {
                            AbstractItemChanged?.Invoke(item.ID, new EventArgs());
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Finds the plug-in whose ItemType equals the item's FQID kind and whose ID string equals
        /// its ObjectId string, and returns that plug-in's stored ContextMenu. It returns an empty
        /// array when there is no match, no map client yet, or no loaded items.
        /// </summary>
        internal VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] GetContextMenuOf(VideoOS.Platform.Item outputObject)
        {
            VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[] contextMenu = new VideoOS.EventServer.Communication.Map.Client.MapPlugInContextMenuItem[0];
            if (_mapClient != null)
            {
                if (plugins.Items != null)
                {
                    foreach (VideoOS.EventServer.Communication.Map.Client.MapPlugInItem pluginItem in plugins.Items)
                    {
                        if (pluginItem.ItemType == outputObject.FQID.Kind)
                        {
                            if (pluginItem.ID.ToString().Equals(outputObject.FQID.ObjectId.ToString()))
                            {
                                contextMenu = pluginItem.ContextMenu;
                                break;
                            }
                        }
                    }
                }
            }
            return contextMenu;
        }

        /// <summary>
        /// Looks up the icon ID through getIconIdOf and returns a cached bitmap if there is one.
        /// Otherwise, only when the map client is open and the plug-ins are loaded, it downloads
        /// the icon data, decodes it and caches the result. All work is under the cache lock, so
        /// concurrent callers wait on the network call.
        /// </summary>
        internal System.Drawing.Image GetIconOf(VideoOS.Platform.Item outputObject)
        {
            System.Drawing.Image result = null;

            try
            {
                lock (_imageDictionary)
                {
                    Guid iconId = getIconIdOf(outputObject);
                    if (_imageDictionary.ContainsKey(iconId))
                    {
                        return _imageDictionary[iconId];
                    }
                    if (_mapClient != null)
                    {
                        if (_mapClient.State == System.ServiceModel.CommunicationState.Opened)
                        {
                            if (plugins.Items != null)
                            {
                                Byte[] binData = _mapClient.GetIconData(outputObject.FQID.Kind, iconId);
                                if (binData != null)
                                {
                                    using (var ms = new MemoryStream(binData, 0, binData.Length))
                                    {
                                        try
                                        {
                                            // Asks for the image in the icon data nearest to
                                            // 512×512; an invalid format throws and leaves result
                                            // null.
                                            System.Drawing.Icon icon = new System.Drawing.Icon(ms, 512, 512);
                                            result = icon.ToBitmap();
                                            icon.Dispose();
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                // Reached also when binData was null or decoding failed, so a null
                                // entry is cached. When the client was closed or the items were
                                // not loaded, nothing is cached and a later call retries.
                                if (!_imageDictionary.ContainsKey(iconId))
                                {
                                    _imageDictionary.Add(iconId, result);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            { }

            return result;
        }

        /// <summary>
        /// Uses the same kind-and-ID match as GetContextMenuOf; it returns Guid.Empty when nothing
        /// matches or the lookup throws.
        /// </summary>
        private Guid getIconIdOf(VideoOS.Platform.Item outputObject)
        {
            Guid result = Guid.Empty;
            try
            {
                if (_mapClient != null)
                {
                    if (plugins != null)
                    {
                        if (plugins.Items != null)
                        {
                            foreach (VideoOS.EventServer.Communication.Map.Client.MapPlugInItem pluginItem in plugins.Items)
                            {
                                if (pluginItem.ItemType == outputObject.FQID.Kind)
                                {
                                    if (pluginItem.ID.ToString().Equals(outputObject.FQID.ObjectId.ToString()))
                                    {
                                        result = pluginItem.Icon;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Runs the call on a new thread, so the caller never blocks on the server. The three
        /// arguments are packed in the order that doActivatePluginAction reads them by index.
        /// </summary>
        internal void doActivatePlugInAction(Guid kind, string itemId, string actionId)
        {
            if (_mapClient != null)
            {
                System.Threading.Thread t = new Thread(doActivatePluginAction);
                t.Start(new object[] { kind, itemId, actionId });
            }
        }

        /// <summary>
        /// A failure in the cast or the server call is swallowed, and the caller gets no result.
        /// </summary>
        private void doActivatePluginAction(Object obj)
        {
            try
            {
                Guid kind = (Guid)(((Object[])obj)[0]);
                string itemId = (((Object[])obj)[1]) as string;
                string actionId = (((Object[])obj)[2]) as string;
                _mapClient.ActivatePlugInAction(kind, itemId, actionId);
            }
            catch (System.Exception)
            { }
        }
        #endregion
        #region methods to read the status of items
        /// <summary>
        /// Adds only items that are not yet observed, with status -1; items already present keep
        /// their last status. The timer is stopped before the edit and re-armed 2 s later, or left
        /// stopped when nothing is observed.
        /// </summary>
        public void initializeObservableItems(List<VideoOS.Platform.Item> objects)
        {
            lock (timerLock)
            {
                observableTimer.Change(-1, -1); //Suspending previous scheduled execution
            }
            lock (lockObject)
            {
                foreach (VideoOS.Platform.Item o in objects)
                {
                    if (!observableItems.ContainsKey(o))
                        observableItems.Add(o, -1); //A status code of -1 is not available, so it forces a fresh check
                }
            }
            lock (timerLock)
            {
                if (observableItems.Count > 0)
                {
                    observableTimer.Change(2000, -1); //restarting scheduled execution
                }
                else
                {
                    observableTimer.Change(-1, -1); //No need to check
                }
            }
        }

        /// <summary>
        /// Matching items are collected into a separate list first, because removing keys from a
        /// Dictionary while enumerating its Keys throws InvalidOperationException.
        /// </summary>
        internal void removeObservablesOfType(Guid kind)
        {
            lock (timerLock)
            {
                observableTimer.Change(-1, -1); //Suspending previous scheduled execution
            }
            lock (lockObject)
            {
                List<VideoOS.Platform.Item> remove = new List<VideoOS.Platform.Item>();
                foreach (VideoOS.Platform.Item o in this.observableItems.Keys)
                {
                    if (o.FQID.Kind.Equals(kind))
                        remove.Add(o);
                }
                foreach (VideoOS.Platform.Item item in remove)
                {
                    this.observableItems.Remove(item);
                }
            }
            lock (timerLock)
            {
                if (observableItems.Count > 0)
                {
                    observableTimer.Change(2000, -1); //restarting scheduled execution
                }
                else
                {
                    observableTimer.Change(-1, -1); //No need to check
                }
            }
        }

        /// <summary>
        /// Works on a snapshot, so callers can edit observableItems during the slow polling. Each
        /// item is queried in turn, waiting up to 200 ms for each. The snapshot is emptied of each
        /// item and refilled only with changed ones. Example: {A:-1, B:1}, where A reports ok and B
        /// times out, gives {A:1}, and only A is reported. When the status client is missing or not
        /// opened, the snapshot stays full and every item is reported with its old value.
        /// </summary>
        private void checkObservableItems(Object state)
        {
            Dictionary<VideoOS.Platform.Item, int> result;
            lock (lockObject)
            {
                result = new Dictionary<VideoOS.Platform.Item, int>(this.observableItems);
            }
            try
            {
                if (_statusClient != null)
                {
                    if (_statusClient.State == System.ServiceModel.CommunicationState.Opened)
                    {
                        // This loop reads a copy of the snapshot, not the live dictionary.
                        foreach (KeyValuePair<VideoOS.Platform.Item, int> pair in new Dictionary<VideoOS.Platform.Item, int>(result))
                        {
                            int currentStatus = -1;
                            try
                            {
                                // A parse failure leaves the status at -1. An item whose last
                                // known status was not -1 is then reported as changed. A timeout
                                // keeps the last known status.
                                string details = getStatusDetailsOf(pair.Key);
                                if (details == null)
                                    currentStatus = pair.Value;
                                else
                                    currentStatus = parseStatusDetails(details, pair.Key.FQID.Kind);
                            }
                            catch (Exception)
                            {
                            }
                            if (result.ContainsKey(pair.Key))
                                result.Remove(pair.Key);
                            if (currentStatus != pair.Value) //status changed!
                                result.Add(pair.Key, currentStatus);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The event is raised on the timer thread before the new values are written back into
            // observableItems.
            if (result.Count > 0)
            {
                if (AbstractItemStatusChanged != null)
                    AbstractItemStatusChanged(result, new EventArgs());
                lock (lockObject)
                {
                    foreach (KeyValuePair<VideoOS.Platform.Item, int> pair in result)
                    {
                        if (this.observableItems.ContainsKey(pair.Key))
                            this.observableItems.Remove(pair.Key);
                        this.observableItems.Add(pair.Key, pair.Value);
                    }
                }
            }
            lock (timerLock)
            {
                // Re-armed after every run, whatever the result, so checks repeat about 3 s after
                // each one finishes.
                observableTimer.Change(3000, -1); //restarting scheduled execution
            }
        }

        /// <summary>
        /// Expects a "details" root with "detail" children. The first detail whose detailname
        /// contains "hw state", ignoring case, decides the result: 1 when its detail_string
        /// contains "ok", otherwise 0. Example: " OK " gives 1 and "Connection lost" gives 0. Other
        /// kinds, or no such detail, give -1. Malformed XML or missing nodes throw, and
        /// checkObservableItems catches this.
        /// </summary>
        private int parseStatusDetails(string statusDetails, Guid kind)
        {
            int result = -1;
            if (kind.Equals(AbstractItemDeviceDefinition.SmartAbstractItemKind))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(statusDetails);
                XmlNodeList list = doc.SelectSingleNode("details").SelectNodes("detail");
                foreach (XmlNode n in list)
                {
                    if (n.Attributes["detailname"].InnerText.ToLower().Contains("hw state"))
                    {
                        if (n.SelectSingleNode("detail_string").InnerText.Trim().ToLower().Contains("ok"))
                            result = 1;
                        else
                            result = 0;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses a random request ID from 1 to Int32.MaxValue - 1, and a local handler that
        /// completes the task only for that ID, so replies to other requests are ignored. The
        /// handler is attached before the request is sent, so a fast reply is not missed, and it is
        /// always detached in finally. It returns the details, or null after 200 ms. It needs a
        /// non-null _statusClient.
        /// </summary>
        public string getStatusDetailsOf(VideoOS.Platform.Item item)
        {
            int requestId;
            lock (_random)
            {
                requestId = _random.Next(1, Int32.MaxValue);
            }
            var tcs = new TaskCompletionSource<string>();

            // Event handler that completes the task when the matching request returns
            void Handler(int returnedRequestId, string details)
            {
                if (returnedRequestId == requestId)
                {
                    tcs.TrySetResult(details);
                }
            }

            _statusClient.GetStatusDetailsEvent += Handler;
            try
            {
                _statusClient.BeginGetStatusDetails(requestId, item.FQID.ObjectId.ToString(), item.FQID.Kind, string.Empty);
                int millisecondsTimeout = 200;
                if (tcs.Task.Wait(millisecondsTimeout))
                {
                    return tcs.Task.Result;
                }
                return null; // timeout occurred
            }
            finally
            {
                _statusClient.GetStatusDetailsEvent -= Handler;
            }
        }

        /// <summary>
        /// Only the first returned state is examined, because the loop breaks after it. It returns
        /// 1 when that state's string equals the given GUID, and 0 in every other case, including
        /// no client or no states.
        /// </summary>
        public int getStatusOperationalOf(VideoOS.Platform.Item item)
        {
            if (_statusClient != null)
            {
                MapObjectState[] states = _statusClient.GetStatus(item.FQID.ObjectId.ToString());
                if (states != null)
                {
                    foreach (MapObjectState state in states)
                    {
                        if (state.State.ToString().Equals("8f889129-4002-49be-9a35-34b4a9afd465"))
                            return 1;
                        break;
                    }
                }
            }
            return 0;
        }

      
        #endregion
    }
}
