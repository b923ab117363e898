/*
 * Acts as the single, process-wide hub for device status coming from the recording servers.
 * startSystemStatusRequest creates one RecorderStatusRequest per recording server, passing this
 * instance to each, and starts it polling. The internal fire* methods take device status reports
 * and events. Each one first updates the shared concurrent caches for cameras, outputs and inputs,
 * then raises the matching event only when ItemStatusSubscriptionBroker reports the device as
 * subscribed. The static helpers walk the platform configuration tree and return cameras, inputs,
 * outputs and recording servers wrapped as TaggedItemOwn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System;
using VideoOS.Platform;
using VideoOS.EventServer.Communication;
using VideoOS.Common.Integration.Definition;
using VideoOS.Common.Integration;
using QuadeVik.SmartRCController.RestServer;
using QuadeVik.SmartRCController.StatusAPI.StatusEventHandler;

namespace QuadeVik.SmartRCController.StatusAPI
{
    public class SystemStatusRequest
    {
        /// <summary>
        /// Input changes reuse the output handler type, so inputStatusChanged subscribers receive
        /// an OutputStatusChangedEvent whose OutputId holds the input's id.
        /// </summary>
        public event StatusEventHandler.RecordingServerStatusChangedHandler recordingServerStatusChanged;
        public event StatusEventHandler.RecordingStatusOnCameraChangedHandler recordingStatusOnCameraChanged;
        public event StatusEventHandler.LiveRequestOnCameraChangedHandler liveRequestOnCameraChanged;
        public event StatusEventHandler.StartedStatusOnCameraChangedHandler startedStatusOnCameraChanged;
        public event StatusEventHandler.PTZSessionOnCameraChangedHandler ptzSessionOnCameraChanged;
        public event StatusEventHandler.ErrorStatusOnCameraChangedHandler errorStatusOnCameraChanged;
        public event StatusEventHandler.MotionStatusOnCameraChangedHandler motionOnCameraChanged;
        public event StatusEventHandler.OutputStatusChangedHandler outputStatusChanged;
        public event StatusEventHandler.OutputStatusChangedHandler inputStatusChanged;

        /// <summary>
        /// Stays null until the first start with isCorporate true; it then holds the running
        /// per-recorder pollers until the next start replaces them.
        /// </summary>
        private List<RecorderStatusRequest> recorderStatusRequestList;

        /// <summary>
        /// Stored on each start and handed unchanged to every RecorderStatusRequest created
        /// afterwards.
        /// </summary>
        private int pollInterval;
        private static SystemStatusRequest systemStatusRequest;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call,
        /// so all callers share its caches and event subscribers.
        /// </summary>
        public static SystemStatusRequest getInstance()
        {
            if (systemStatusRequest == null)
            {
                systemStatusRequest = new SystemStatusRequest();
            }

            return systemStatusRequest;
        }

        /// <summary>
        /// Keyed by device id. These caches are never cleared here, so state outlives a restart of
        /// the pollers and records devices even when nobody is subscribed to them.
        /// </summary>
        public ConcurrentDictionary<Guid, CameraStateContext> CameraStatesCache = new ConcurrentDictionary<Guid, CameraStateContext>();
        public ConcurrentDictionary<Guid, bool> OutputStatesCache = new ConcurrentDictionary<Guid, bool>();
        public ConcurrentDictionary<Guid, bool> InputStatesCache = new ConcurrentDictionary<Guid, bool>();

        private SystemStatusRequest()
        {
        }
        
        /// <summary>
        /// Does nothing when isCorporate is false. Existing pollers are closed before the list is
        /// cleared, so a restart does not leave the old pollers running. For example, starting with
        /// 1000 and then with 5000 closes the first set of pollers and builds a new one per server
        /// that uses 5000.
        /// </summary>
        public void startSystemStatusRequest(int interval, bool isCorporate)
        {
            if (isCorporate)
            {
                this.pollInterval = interval;
                if (this.recorderStatusRequestList == null)
                {
                    this.recorderStatusRequestList = new List<RecorderStatusRequest>();
                }

                this.closeSystemStatusRequest(isCorporate);
                this.recorderStatusRequestList.Clear();

                List<TaggedItemOwn> recordingServerList = GetAllRecordingServerItems();
                foreach (var server in recordingServerList)
                {
                    var statusRequest = new RecorderStatusRequest(this, server.Value, this.pollInterval);
                    this.recorderStatusRequestList.Add(statusRequest);
                    statusRequest.startStatusPuller();
                }
            }
        }

        /// <summary>
        /// Closes every poller but leaves them in the list; only the next start clears and replaces
        /// them.
        /// </summary>
        public void closeSystemStatusRequest(bool isCorporate)
        {
            if (isCorporate)
            {
                foreach (var statusRequest in this.recorderStatusRequestList)
                {
                    statusRequest.closeStatusPuller();
                }
            }
        }

        /// <summary>
        /// Any state other than IOState.Activated is cached and reported as false. The cache is
        /// written before the subscription check, so unsubscribed outputs are still tracked.
        /// </summary>
        internal void fireNewOutputEventStatus(OutputDeviceStatus eStat)
        {
            bool activated = eStat.State == IOState.Activated;
            OutputStatesCache[eStat.DeviceId] = activated;
            if (this.outputStatusChanged != null
                && ItemStatusSubscriptionBroker.IsItemSubscribed(eStat.DeviceId))
            {
                this.outputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, activated));
            }
        }

        /// <summary>
        /// Mirrors the output path, but writes to InputStatesCache and raises inputStatusChanged.
        /// </summary>
        internal void fireNewInputEventStatus(InputDeviceStatus eStat)
        {
            bool activated = eStat.State == IOState.Activated;
            InputStatesCache[eStat.DeviceId] = activated;
            if (this.inputStatusChanged != null
                && ItemStatusSubscriptionBroker.IsItemSubscribed(eStat.DeviceId))
            {
                this.inputStatusChanged(this, new OutputStatusChangedEvent(eStat.DeviceId, activated));
            }
        }

        /// <summary>
        /// Treats any of the three error flags as an error. Error, recording and started events are
        /// raised on every report for a subscribed camera, even when nothing changed. Motion and
        /// live-request events are raised only when those flags actually flip.
        /// </summary>
        internal void fireNewCameraEventStatus(CameraDeviceStatus eStat)
        {
            bool error = eStat.Error || eStat.ErrorNoConnection || eStat.ErrorNotLicensed;
            
            // A camera first seen here gets a fresh context, which starts with IsStarted true
            // before the report overwrites it.
            CameraStateContext state = CameraStatesCache.GetOrAdd(eStat.DeviceId, new CameraStateContext());
            state.HasError = error;
            state.IsRecording = eStat.Recording;
            state.IsStarted = eStat.Started;

            bool isSubscribed = ItemStatusSubscriptionBroker.IsItemSubscribed(eStat.DeviceId);

            // An errored or stopped camera cannot still be showing motion or a live feed, so stale
            // flags are cleared first. For example, a report with Started false while IsMotion is
            // true sets IsMotion to false and raises motion=false before the three status events.
            // The PTZ flag is not touched on this path.
            if (error || !eStat.Started)
            {
                if (state.IsMotion)
                {
                    state.IsMotion = false;
                    if (isSubscribed)
                    {
                        this.motionOnCameraChanged?.Invoke(this, new MotionStatusOnCameraChangedEvent(eStat.DeviceId, false));
                    }
                }
                if (state.IsLiveRequested)
                {
                    state.IsLiveRequested = false;
                    if (isSubscribed)
                    {
                        this.liveRequestOnCameraChanged?.Invoke(this, new LiveRequestOnCameraChangedEvent(eStat.DeviceId, false));
                    }
                }
            }

            if (isSubscribed)
            {
                this.errorStatusOnCameraChanged?.Invoke(this, new ErrorStatusOnCameraChangedEvent(eStat.DeviceId, error));
                this.recordingStatusOnCameraChanged?.Invoke(this, new RecordingStatusOnCameraChangedEvent(eStat.DeviceId, eStat.Recording));
                this.startedStatusOnCameraChanged?.Invoke(this, new StartedStatusOnCameraChangedEvent(eStat.DeviceId, eStat.Started));
            }
        }
        /// <summary>
        /// Maps built-in event ids onto cache updates and events. Event ids that match none of the
        /// branches are ignored. For outputs and inputs the event id alone decides the new state,
        /// and it overwrites whatever the last poll reported.
        /// </summary>
        internal void fireNewEventStatus(EventStatus eStat)
        {
            Guid deviceId = eStat.SourceId;
            Guid eventId = eStat.EventId;

            bool isSubscribed = ItemStatusSubscriptionBroker.IsItemSubscribed(deviceId);

            if (eventId == BuiltInEventTypes.EventIDs.OutputActivated)
            {
                OutputStatesCache[deviceId] = true;
                if (isSubscribed)
                {
                    this.outputStatusChanged?.Invoke(this, new OutputStatusChangedEvent(deviceId, true));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.OutputDeactivated)
            {
                OutputStatesCache[deviceId] = false;
                if (isSubscribed)
                {
                    this.outputStatusChanged?.Invoke(this, new OutputStatusChangedEvent(deviceId, false));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.InputActivated)
            {
                InputStatesCache[deviceId] = true;
                if (isSubscribed)
                {
                    this.inputStatusChanged?.Invoke(this, new OutputStatusChangedEvent(deviceId, true));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.InputDeactivated)
            {
                InputStatesCache[deviceId] = false;
                if (isSubscribed)
                {
                    this.inputStatusChanged?.Invoke(this, new OutputStatusChangedEvent(deviceId, false));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.PTZManualSessionStarted)
            {
                // GetOrAdd lets a PTZ, live or motion event create the camera's cache entry before
                // any status report for that camera has arrived.
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsPtz = true;
                if (isSubscribed)
                {
                    this.ptzSessionOnCameraChanged?.Invoke(this, new PTZSessionOnCameraChangedEvent(deviceId, true));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.PTZManualSessionStopped)
            {
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsPtz = false;
                if (isSubscribed)
                {
                    this.ptzSessionOnCameraChanged?.Invoke(this, new PTZSessionOnCameraChangedEvent(deviceId, false));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.LiveClientFeedRequested)
            {
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsLiveRequested = true;
                if (isSubscribed)
                {
                    this.liveRequestOnCameraChanged?.Invoke(this, new LiveRequestOnCameraChangedEvent(deviceId, true));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.LiveClientFeedTerminated)
            {
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsLiveRequested = false;
                if (isSubscribed)
                {
                    this.liveRequestOnCameraChanged?.Invoke(this, new LiveRequestOnCameraChangedEvent(deviceId, false));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.MotionStarted)
            {
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsMotion = true;
                if (isSubscribed)
                {
                    this.motionOnCameraChanged?.Invoke(this, new MotionStatusOnCameraChangedEvent(deviceId, true));
                }
            }
            else if (eventId == BuiltInEventTypes.EventIDs.MotionStopped)
            {
                CameraStatesCache.GetOrAdd(deviceId, new CameraStateContext()).IsMotion = false;
                if (isSubscribed)
                {
                    this.motionOnCameraChanged?.Invoke(this, new MotionStatusOnCameraChangedEvent(deviceId, false));
                }
            }
        }

        internal void fireNewConfigurationChangedEventStatus(ConfigurationChangedStatus eStat)
        {
        }

        internal void fireNewSpeakerDeviceEventStatus(SpeakerDeviceStatus eStat)
        {
        }

        internal void fireNewMicrophoneEventStatus(MicrophoneDeviceStatus eStat)
        {
        }
        /// <summary>
        /// Holds the last known flags for one camera. IsStarted defaults to true, so a camera first
        /// seen through an event is assumed started until a status report or a connection failure
        /// says otherwise.
        /// </summary>
        public class CameraStateContext
        {
            public bool IsStarted { get; set; } = true;
            public bool IsRecording { get; set; }
            public bool HasError { get; set; }
            public bool IsLiveRequested { get; set; }
            public bool IsMotion { get; set; }
            public bool IsPtz { get; set; }
        }
        /// <summary>
        /// Returns true when the device's ServerId.Id equals either the recorder's ServerId.Id or
        /// the recorder's ObjectId, so both ways a recorder item can be identified are accepted.
        /// Returns false if either item lacks the needed ids.
        /// </summary>
        public static bool IsDeviceOnRecorder(Item device, Item recorder)
        {
            if (device?.FQID?.ServerId == null || recorder?.FQID == null) return false;
            Guid deviceServerGuid = device.FQID.ServerId.Id;
            if (recorder.FQID.ServerId != null && deviceServerGuid == recorder.FQID.ServerId.Id)
                return true;
            if (deviceServerGuid == recorder.FQID.ObjectId)
                return true;
            return false;
        }
        /// <summary>
        /// Always raises recordingServerStatusChanged, with the recorder possibly null, and then
        /// forces every camera on that recorder into an error, stopped state. Unlike the other
        /// paths, no subscription check is made. Events fire only on transitions: after a first
        /// failure sets HasError true and IsStarted false, a repeated failure raises nothing for
        /// that camera unless other flags were set again in between.
        /// </summary>
        internal void fireServerConnectionFailedEventStatus(Item recorder)
        {
            // Notify recordingServerStatusChanged subscribers
            if (this.recordingServerStatusChanged != null)
            {
                this.recordingServerStatusChanged(this, new RecordingServerStatusChangedEvent(recorder, true));
            }

            if (recorder == null) return;

            // Walks the whole camera configuration on every failure and filters by recorder
            // through IsDeviceOnRecorder.
            foreach (var camItemWithName in GetCameraList())
            {
                Item camItem = camItemWithName?.Value;
                if (IsDeviceOnRecorder(camItem, recorder))
                {
                    Guid camId = camItem.FQID.ObjectId;

                    // The check is taken before GetOrAdd, because after that call the key always
                    // exists.
                    bool isNewCameraCacheEntry = !CameraStatesCache.ContainsKey(camId);
                    var camState = CameraStatesCache.GetOrAdd(camId, new CameraStateContext());

                    if (isNewCameraCacheEntry || !camState.HasError)
                    {
                        camState.HasError = true;
                        this.errorStatusOnCameraChanged?.Invoke(this, new ErrorStatusOnCameraChangedEvent(camId, true));
                    }
                    if (isNewCameraCacheEntry || camState.IsStarted)
                    {
                        camState.IsStarted = false;
                        this.startedStatusOnCameraChanged?.Invoke(this, new StartedStatusOnCameraChangedEvent(camId, false));
                    }
                    if (camState.IsRecording)
                    {
                        camState.IsRecording = false;
                        this.recordingStatusOnCameraChanged?.Invoke(this, new RecordingStatusOnCameraChangedEvent(camId, false));
                    }
                    if (camState.IsLiveRequested)
                    {
                        camState.IsLiveRequested = false;
                        this.liveRequestOnCameraChanged?.Invoke(this, new LiveRequestOnCameraChangedEvent(camId, false));
                    }
                    if (camState.IsMotion)
                    {
                        camState.IsMotion = false;
                        this.motionOnCameraChanged?.Invoke(this, new MotionStatusOnCameraChangedEvent(camId, false));
                    }
                    if (camState.IsPtz)
                    {
                        camState.IsPtz = false;
                        this.ptzSessionOnCameraChanged?.Invoke(this, new PTZSessionOnCameraChangedEvent(camId, false));
                    }
                }
            }
        }
        /// <summary>
        /// Flattens every camera tree into leaf device items. Each label is a dotted path starting
        /// at the top-level item's name, such as "Group.Cam1".
        /// </summary>
        public static List<TaggedItemOwn> GetCameraList()
        {
            List<TaggedItemOwn> cameraItemList = new List<TaggedItemOwn>();
            List<Item> cameraList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Camera);

            foreach (Item cameraItem in cameraList)
            {
                searchCameraNodeChild(cameraItem, cameraItem.Name, cameraItemList);
            }

            return cameraItemList;
        }

        /// <summary>
        /// A node counts as a camera only when its runtime type name contains "DeviceItem" and it
        /// is not a folder. Any other node is descended into. A camera already listed, matched by
        /// ObjectId, is not added again, so cameras reachable through several groups appear once,
        /// under the first path found.
        /// </summary>
        private static void searchCameraNodeChild(Item cameraItem, String name, List<TaggedItemOwn> cameraItemList)
        {
            Item item = cameraItem;
            if (item.GetType().Name.Contains("DeviceItem") && item.FQID.FolderType == FolderType.No)
            {
                if (cameraItemList.Any(x => x.Value.FQID.ObjectId == cameraItem.FQID.ObjectId) == false)
                {
                    cameraItemList.Add(new TaggedItemOwn(cameraItem, name));
                }
            }
            else
            {
                // find child
                List<Item> children = item.GetChildren();
                if (children.Count > 0)
                {
                    foreach (Item child in children)
                    {
                        searchCameraNodeChild(child, name + "." + child.Name, cameraItemList);
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty list rather than null when the configuration yields no input items.
        /// </summary>
        public static List<TaggedItemOwn> GetInputList()
        {
            List<TaggedItemOwn> targetList = new List<TaggedItemOwn>();
            List<Item> inputList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.InputEvent);

            if (inputList == null)
            {
                return targetList;
            }

            foreach (Item inputGroup in inputList)
            {
                SearchInputNodeChild(inputGroup, inputGroup.Name, targetList);
            }
            return targetList;
        }

        /// <summary>
        /// Any non-folder node is taken as an input. When pathSoFar is empty the child name is used
        /// alone, so the label never starts with a dot. Null items and childless folders end the
        /// walk quietly.
        /// </summary>
        private static void SearchInputNodeChild(Item inputItem, String pathSoFar, List<TaggedItemOwn> targetList)
        {
            // Guard clause: if the inputItem is null, just return
            if (inputItem == null) return;

            // If rule is met, add to results and return
            if (inputItem.FQID.FolderType == FolderType.No)
            {
                if (targetList.Any(x => x.Value.FQID.ObjectId == inputItem.FQID.ObjectId) == false)
                {
                    targetList.Add(new TaggedItemOwn(inputItem, pathSoFar));
                }
                return;
            }

            // Otherwise, recurse if we can get children
            List<Item> children = inputItem.GetChildren();
            if (children == null || children.Count == 0) return;

            foreach (Item child in children)
            {
                String combinedName = string.IsNullOrEmpty(pathSoFar)
                    ? child.Name
                    : pathSoFar + "." + child.Name;

                SearchInputNodeChild(child, combinedName, targetList);
            }
        }

        /// <summary>
        /// Lists Kind.Output items even though the local variables are named for inputs. An empty
        /// list is returned when the configuration yields none.
        /// </summary>
        public static List<TaggedItemOwn> GetOutputList()
        {
            List<TaggedItemOwn> targetList = new List<TaggedItemOwn>();
            List<Item> inputList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Output);

            if (inputList == null)
            {
                return targetList;
            }

            foreach (Item inputGroup in inputList)
            {
                SearchOutputNodeChild(inputGroup, inputGroup.Name, targetList);
            }
            return targetList;
        }

        /// <summary>
        /// Uses the same leaf rule, duplicate check and path building as SearchInputNodeChild.
        /// </summary>
        private static void SearchOutputNodeChild(Item outputItem, String pathSoFar, List<TaggedItemOwn> targetList)
        {
            // Guard clause: if the outputItem is null, just return
            if (outputItem == null) return;

            // If rule is met, add to results and return
            if (outputItem.FQID.FolderType == FolderType.No)
            {
                if (targetList.Any(x => x.Value.FQID.ObjectId == outputItem.FQID.ObjectId) == false)
                {
                    targetList.Add(new TaggedItemOwn(outputItem, pathSoFar));
                }
                return;
            }

            // Otherwise, recurse if we can get children
            List<Item> children = outputItem.GetChildren();
            if (children == null || children.Count == 0) return;

            foreach (Item child in children)
            {
                String combinedName = string.IsNullOrEmpty(pathSoFar)
                    ? child.Name
                    : pathSoFar + "." + child.Name;

                SearchOutputNodeChild(child, combinedName, targetList);
            }
        }
        /// <summary>
        /// Does not recurse. It keeps only top-level Kind.Server items whose ServerId.ServerType is
        /// "XPCORS", silently skipping items with a null FQID or ServerId. Each list entry is
        /// labelled with the server's own name.
        /// </summary>
        public static List<TaggedItemOwn> GetAllRecordingServerItems()
        {
            List<TaggedItemOwn> serverItemList = new List<TaggedItemOwn>();
            List<Item> serverList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Server);
               
            if (serverList !=null)
            {
                foreach (Item serverItem in serverList)
                {
                    if (serverItem != null && serverItem.FQID != null && serverItem.FQID.ServerId != null 
                        && serverItem.FQID.ServerId.ServerType == "XPCORS")
                    {
                        serverItemList.Add(new TaggedItemOwn(serverItem, serverItem.Name));
                    }
                }
             }

             return serverItemList;
        }

        /// <summary>
        /// Recognises a recorder by its runtime type name containing "RecorderItem" and adds it
        /// once per ObjectId. Other nodes are descended into, skipping null children.
        /// </summary>
        private static void searchRecordingServerNodeChild(Item serverItem, String name, List<TaggedItemOwn> serverItemList)
        {
            if (serverItem == null)
            {
                return;
            }
            if (serverItem.GetType().Name.Contains("RecorderItem"))
            {
                if (serverItemList.Any(x => x.Value.FQID.ObjectId == serverItem.FQID.ObjectId) == false)
                {
                    serverItemList.Add(new TaggedItemOwn(serverItem, name));
                }
            }
            else
            {
                // find child
                List<Item> children = serverItem.GetChildren();
                if (children != null && children.Count > 0)
                {
                    foreach (Item child in children)
                    {
                        if (child != null)
                        {
                            searchRecordingServerNodeChild(child, name + "." + child.Name, serverItemList);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Pairs a configuration item with a label. The label is visible only when there is no item,
    /// because Text prefers the item's Name.
    /// </summary>
    public class TaggedItemOwn
    {
        private Item item;
        /// <summary>
        /// Returned as Text when the one-argument constructor was given a null item.
        /// </summary>
        private String text = "-- No Item --";
        public TaggedItemOwn(Item it)
        {
            this.item = it;
        }
        public TaggedItemOwn(Item it, String name)
        {
            this.item = it;
            this.text = name;
        }

        /// <summary>
        /// Uses the culture-sensitive string comparison of the two Text values. A null argument
        /// throws, because that.Text is read.
        /// </summary>
        public int CompareTo(TaggedItemOwn that)
        {
            return this.Text.CompareTo(that.Text);
        }
        public Item Value
        {
            get { return item; }
            // Replacing the item also changes what Text and ToString return.
            set
            {
                item = value;
            }
        }
        public String Text
        {
            // Example: new TaggedItemOwn(cam, "Group.Cam1").Text returns cam.Name, not
            // "Group.Cam1", so the paths built by the search helpers are not shown while an item
            // is set.
            get { if (item != null) return item.Name; return text; }
        }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
