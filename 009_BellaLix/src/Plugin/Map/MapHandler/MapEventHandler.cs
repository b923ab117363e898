/*
 * Defines the argument objects that map components pass with their events. These cover alert
 * configuration, alert state and playback, camera connection notices, selection of maps, events,
 * outputs, presets and commands, creation, removal, change and pasting of map items, and settings
 * changes. Each class is a plain holder: its constructor copies the arguments into fields and
 * exposes them through read-write properties, with no validation. Lists, platform Items and view
 * items are stored as references, so the sender and every handler share one object. Since every
 * property has a setter, a handler that changes a value changes it for handlers invoked after it
 * on the same instance.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using VideoOS.Platform;
using System.ServiceModel;
using VideoOS.Platform.Messaging;
using BellaLix.Plugin.Map.MapContentType;
using BellaLix.Plugin.Map.StatusApi.StatusEventHandler;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;

namespace BellaLix.Plugin.Map.MapHandler
{
    #region Alert Events
    
    /// <summary>
    /// Carries a set of alert ids and an event-server flag. The list is kept by reference, so
    /// changes made through AlertGuids after the event is raised are seen by every holder of this
    /// instance. A null list passes through unchecked.
    /// </summary>
    public class IncomingAlertConfigEvents : EventArgs
    {
        private List<Guid> alertGuids = null;
        private bool isEventServerVersion = false;
        public IncomingAlertConfigEvents(List<Guid> alerts, bool isEventServerVersion)
        {
            this.alertGuids = alerts;
            this.isEventServerVersion = isEventServerVersion;
        }

        public List<Guid> AlertGuids
        {
            get { return alertGuids; }
            set { alertGuids = value; }
        }

        public bool IsEventServerVersion
        {
            get { return isEventServerVersion; }
            set { isEventServerVersion = value; }
        }
    }

    /// <summary>
    /// Reports a change for one alert type: AlertTyp is its Guid, State is an integer whose values
    /// are not checked here, and SourceReason is free text.
    /// </summary>
    public class IncomingAlertEvents : EventArgs
    {
        private Guid typ;
        private int state;

        /// <summary>
        /// The empty-string start value is replaced by the constructor argument, so SourceReason is
        /// null whenever null is passed in.
        /// </summary>
        string _SourceReason = string.Empty;

        public IncomingAlertEvents(Guid typ, int state, string sourceReason)
        {
            this.typ = typ;
            this.state = state;
            _SourceReason = sourceReason;
        }

        public Guid AlertTyp
        {
            get { return typ; }
            set { typ = value; }
        }

        public int State
        {
            get { return state; }
            set { state = value; }
        }

        public string SourceReason { get => _SourceReason; set => _SourceReason = value; }
    }

    /// <summary>
    /// Pairs an AlertOccurenceItem with a state string and a flag for browse-mode playback; none of
    /// the three is checked here.
    /// </summary>
    public class IncomingAlertPlaybackEvent : EventArgs
    {
        private AlertOccurenceItem alertItem;
        private string alertState;
        private bool isBrowsePlayback;
        public IncomingAlertPlaybackEvent(bool isBrowsePlayback, AlertOccurenceItem alert, string alertSt)
        {
            this.isBrowsePlayback = isBrowsePlayback;
            this.alertItem = alert;
            this.alertState = alertSt;
        }

        public bool IsBrowsePlaybackMode
        {
            get { return isBrowsePlayback; }
            set { isBrowsePlayback = value; }
        }

        public AlertOccurenceItem AlertItem
        {
            get { return alertItem; }
            set { alertItem = value; }
        }

        public string AlertState
        {
            get { return alertState; }
            set { alertState = value; }
        }


    }

    /// <summary>
    /// Connection notice for one camera. The frame rate stays the string the sender gave, so any
    /// numeric use needs parsing by the receiver.
    /// </summary>
    public class IncomingObserverNotificationEvents : EventArgs
    {
        private Guid camera;
        private bool connected;
        private string frameRate;


        public IncomingObserverNotificationEvents(Guid camera, bool connected, string frameRate)
        {
            this.camera = camera;
            this.connected = connected;
            this.frameRate = frameRate;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public string FrameRate
        {
            get { return frameRate; }
            set { frameRate = value; }
        }

        public bool ConnectionState
        {
            get { return connected; }
            set { connected = value; }
        }
    }



    #endregion
    
    /// <summary>
    /// Names the selected map only by its Guid.
    /// </summary>
    public class MapOnMapSelectedEvent: EventArgs
    {
        Guid selectedMapOnMap;
        public MapOnMapSelectedEvent(Guid selected)
        {
            this.selectedMapOnMap = selected;
        }

        public Guid SelectedMapOnMap
        {
            get { return selectedMapOnMap; }
            set { selectedMapOnMap = value; }
        }
    }

    #region MapItems

    /// <summary>
    /// Selection of a map event, identified by Guid alone.
    /// </summary>
    public class EventSelectedEvent : EventArgs
    {
        Guid selectedEvent;
        public EventSelectedEvent(Guid selected)
        {
            this.selectedEvent = selected;
        }

        public Guid SelectedEvent
        {
            get { return selectedEvent; }
            set { selectedEvent = value; }
        }
    }   

    /// <summary>
    /// Selection of an output, identified by Guid alone.
    /// </summary>
    public class OutputSelectedEvent : EventArgs
    {
        Guid selectedOutput;
        public OutputSelectedEvent(Guid selected)
        {
            this.selectedOutput = selected;
        }

        public Guid SelectedOutput
        {
            get { return selectedOutput; }
            set { selectedOutput = value; }
        }
    }

    /// <summary>
    /// MapIndex holds a Guid, not a position in a list, and travels with the map's display name.
    /// </summary>
    public class MapChangedEvent : EventArgs
    {
        Guid mapIndex;
        string mapName = string.Empty;
        public MapChangedEvent(string mapName, Guid mapIndex)
        {
            this.mapIndex = mapIndex;
            this.mapName = mapName;
        }

        public string MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public Guid MapIndex
        {
            get { return mapIndex; }
            set { mapIndex = value; }
        }
    }    

    /// <summary>
    /// Carries two platform Items: the camera as SelectedCamera and the preset to move to as
    /// PresetToGo. The constructor parameter prestoGo feeds PresetToGo.
    /// </summary>
    public class PresetOnCameraSelectedEvent : EventArgs
    {
        Item selectedSource;
        Item presetToGo;
        public PresetOnCameraSelectedEvent(Item selected, Item prestoGo)
        {
            this.selectedSource = selected;
            this.presetToGo = prestoGo;
        }

        public Item SelectedCamera
        {
            get { return selectedSource; }
            set { selectedSource = value; }
        }

        public Item PresetToGo
        {
            get { return presetToGo; }
            set { presetToGo = value; }
        }
    }

    /// <summary>
    /// One settings change for a map. ActionType is a string chosen by the sender, and the event
    /// carries both OldMapName and MapName, along with MapIndex, the map directory and the icon
    /// size.
    /// </summary>
    public class MapSettingsEvent : EventArgs
    {
        private Guid mapIndex;
        private int mapIconSize = 0;
        string actionType = string.Empty;
        string oldMapName = string.Empty;
        string mapName = string.Empty;
        string mapDirectory = string.Empty;
        public MapSettingsEvent(string actionType, string oldMapName,Guid mapIndex, string mapName,
            string mapDirectory, int mapIconSize)
        {
            this.actionType = actionType;
            this.oldMapName = oldMapName;
            this.mapIndex = mapIndex;
            this.mapName = mapName;
            this.mapDirectory = mapDirectory;
            this.mapIconSize = mapIconSize;
        }

        public string ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }

        public string OldMapName
        {
            get { return oldMapName; }
            set { oldMapName = value; }
        }
        public Guid MapIndex
        {
            get { return mapIndex; }
            set { mapIndex = value; }
        }
        public string MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }

        public string MapDirectory
        {
            get { return mapDirectory; }
            set { mapDirectory = value; }
        }

        public int MapIconSize
        {
            get { return mapIconSize; }
            set { mapIconSize = value; }
        }
    }

    /// <summary>
    /// The property named SelectedEvent returns the stored MapCMD.
    /// </summary>
    public class CommandSelectedEvent : EventArgs
    {
        MapCMD selectedCommand;
        public CommandSelectedEvent(MapCMD selected)
        {
            this.selectedCommand = selected;
        }

        public MapCMD SelectedEvent
        {
            get { return selectedCommand; }
            set { selectedCommand = value; }
        }
    }

    /// <summary>
    /// Camera placement change tied to DeviceId and a sender-defined ActionType string. PositionX,
    /// PositionY and Orientation are plain integers with no unit or range enforced here.
    /// </summary>
    public class CamSettingsEvent : EventArgs
    {
        int positionX;
        int positionY;
        int orientation;
        string actionType = string.Empty;
        Guid deviceId = Guid.Empty;
        public CamSettingsEvent(string actionType, Guid deviceId, int positionX, int positionY, int orientation)
        {
            this.actionType = actionType;
            this.deviceId = deviceId;
            this.positionX = positionX;
            this.positionY = positionY;
            this.orientation = orientation;
        }

        public string ActionType
        {
            get { return actionType; }
            set { actionType = value; }
        }
        public Guid DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
        public int PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }
        public int PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }
        public int Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }
    }
    #endregion MapItems


    #region New Items Events

    /// <summary>
    /// Hands a newly created CarrousselViewItem to handlers by reference.
    /// </summary>
    public class NewCarrousselEvent : EventArgs
    {
        private CarrousselViewItem carrousselViewItem;

        public NewCarrousselEvent(CarrousselViewItem carrousselViewItem)
        {
            this.carrousselViewItem = carrousselViewItem;
        }

        public CarrousselViewItem CarrousselViewItem
        {
            get { return carrousselViewItem; }
            set { carrousselViewItem = value; }
        }
    }

    /// <summary>
    /// The alert monitor travels as Object, so receivers must cast it to the type they expect.
    /// </summary>
    public class NewAlertMonitorEvent : EventArgs
    {
        private Object alertMonitor;
        public NewAlertMonitorEvent(Object alertMonitor)
        {
            this.alertMonitor = alertMonitor;
        }

        public Object AlertMonitor
        {
            get { return alertMonitor; }
            set { alertMonitor = value; }
        }
    }

    /// <summary>
    /// Like the alert monitor, the scenario view is untyped and needs a cast by the receiver.
    /// </summary>
    public class NewScenarioViewEvent : EventArgs
    {
        private Object scenarioView;
        public NewScenarioViewEvent(Object scenarioView)
        {
            this.scenarioView = scenarioView;
        }

        public Object ScenarioView
        {
            get { return scenarioView; }
            set { scenarioView = value; }
        }
    }

    /// <summary>
    /// Typed holder for a new SpecialViewItem, passed by reference.
    /// </summary>
    public class NewSpecialViewItemEvent : EventArgs
    {
        private SpecialViewItem specialViewItem;

        public NewSpecialViewItemEvent(SpecialViewItem specialViewItem)
        {
            this.specialViewItem = specialViewItem;
        }

        public SpecialViewItem SpecialViewItem
        {
            get { return specialViewItem; }
            set { specialViewItem = value; }
        }
    }

    /// <summary>
    /// Carries a new view point, untyped, together with the Guid of the map it belongs to.
    /// </summary>
    public class NewViewPointEvent : EventArgs
    {
        private object viewPoint;
        private Guid mapId;

        public NewViewPointEvent(Object viewP, Guid mapId)
        {
            viewPoint = viewP;
            this.mapId = mapId;
        }

        public object ViewPoint
        {
            get { return viewPoint; }
            set { viewPoint = value; }
        }
        public Guid MapId
        {
            get { return mapId; }
            set { mapId = value; }
        }
    }

    /// <summary>
    /// Carries a new map command, untyped, together with the Guid of its map.
    /// </summary>
    public class NewMapCommandEvent : EventArgs
    {
        private object mapCommand;
        private Guid mapId;

        public NewMapCommandEvent(Object mapCMD, Guid mapId)
        {
            mapCommand = mapCMD;
            this.mapId = mapId;
        }

        public object MapCommand
        {
            get { return mapCommand; }
            set { mapCommand = value; }
        }
        public Guid MapId
        {
            get { return mapId; }
            set { mapId = value; }
        }
    }

    /// <summary>
    /// Removal request that names the item kind as a string and the item by its Guid.
    /// </summary>
    public class RemoveItemEvent : EventArgs
    {
        Guid selectedItem;
        private string itemType = string.Empty;

        public RemoveItemEvent(string type, Guid selected)
        {
            this.itemType = type;
            this.selectedItem = selected;
        }

        public string ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }
        public Guid SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
    }

    /// <summary>
    /// Unlike removal, modification carries the item object itself rather than its Guid, with the
    /// kind as a string.
    /// </summary>
    public class ModifyItemEvent : EventArgs
    {
        Object selectedItem;
        private string itemType = string.Empty;

        public ModifyItemEvent(string type, Object selected)
        {
            this.itemType = type;
            this.selectedItem = selected;
        }

        public string ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }
        public Object SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
    }

    /// <summary>
    /// Paste request holding the copied item as Object, its kind, the target point and the index of
    /// the map that was selected when the item was copied.
    /// </summary>
    public class PasteMapItemEvent : EventArgs
    {
        Object selectedItem;
        /// <summary>
        /// Point is a struct, so the stored location is a copy; later changes to the caller's
        /// variable do not reach it.
        /// </summary>
        Point pointToPaste;
        private string itemType = string.Empty;
        /// <summary>
        /// Holds an int index, unlike the Guid map ids used by the other events in this file.
        /// </summary>
        private int selectedMapOnCopy = 0;

        public PasteMapItemEvent(string type, Object selected, Point pointToPaste, Int32 selectedMapOnCopy)
        {
            this.pointToPaste = pointToPaste;
            this.itemType = type;
            this.selectedItem = selected;
            this.selectedMapOnCopy = selectedMapOnCopy;
        }

        public int SelectedMapIndexOnCopy
        {
            get { return selectedMapOnCopy; }
            set { selectedMapOnCopy = value; }
        }

        public string ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }
        public Object SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; }
        }
        public Point PointToPaste
        {
            get { return pointToPaste; }
            set { pointToPaste = value; }
        }
    }

    /// <summary>
    /// Carries the map position where a new item is to be created; PositionX and PositionY are the
    /// only values exposed.
    /// </summary>
    public class CreateNewItemOnLocationEvent : EventArgs
    {
        private int positionX;
        private int positionY;
        private int orientation;
        private string actionType = string.Empty;
        private Guid deviceId = Guid.Empty;
        public CreateNewItemOnLocationEvent( int positionX, int positionY)
        {
            this.positionX = positionX;
            this.positionY = positionY;
        }

        public int PositionX
        {
            get { return positionX; }
            set { positionX = value; }
        }
        public int PositionY
        {
            get { return positionY; }
            set { positionY = value; }
        }
    }
    #endregion New Items Events


    #region Settings Handler Events

    /// <summary>
    /// Events 
    /// </summary>
    public class StartRecordingSelectedEvent : EventArgs
    {
        /// <summary>
        /// The sources are a list of Guids kept by reference and paired with a ViewType string.
        /// </summary>
        List<Guid> selectedSource;
        string viewType = string.Empty;
        int seconds;
        public StartRecordingSelectedEvent(string type, List<Guid> selected, int minutes)
        {
            this.viewType = type;
            this.selectedSource = selected;
            this.seconds = minutes;
        }

        public string ViewType
        {
            get { return viewType; }
            set { viewType = value; }
        }
        public List<Guid> SelectedSource
        {
            get { return selectedSource; }
            set { selectedSource = value; }
        }

        public int SecondsToRecord
        {
            get { return seconds; }
            set { seconds = value; }
        }
    }

    /// <summary>
    /// A single flag telling whether connectivity is used.
    /// </summary>
    public class ConnectivitySettingsChangedEvent : EventArgs
    {
        bool useConnectivity;
        public ConnectivitySettingsChangedEvent(bool useConnectivity)
        {
            this.useConnectivity = useConnectivity;
        }
        public bool UseConnectivity
        {
            get { return useConnectivity; }
            set { useConnectivity = value; }
        }
    }

    /// <summary>
    /// Carries the on/off switch for the status API and its request interval. The interval is a
    /// plain integer and is not checked here for zero or negative values.
    /// </summary>
    public class StatusSettingsChangedEvent : EventArgs
    {
        bool useStatusAPI;
        int statusRequestInterval;
        public StatusSettingsChangedEvent(bool useStatus, int interval)
        {
            this.useStatusAPI = useStatus;
            this.statusRequestInterval = interval;
        }
        public bool UseStatusAPI
        {
            get { return useStatusAPI; }
            set { useStatusAPI = value; }
        }

        public int StatusRequestInterval
        {
            get { return statusRequestInterval; }
            set { statusRequestInterval = value; }
        }
    }

    /// <summary>
    /// New orientation for one camera device, as an integer with no range applied here.
    /// </summary>
    public class CameraOrientationChangedEvent : EventArgs
    {
        private Guid camDeviceID;
        private int orientation;

        public CameraOrientationChangedEvent(Guid camDeviceid, int orientation)
        {
       
            camDeviceID = camDeviceid;
            this.orientation = orientation;
        }

        public int Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }


        public Guid CamDeviceId
        {
            get
            {
                return camDeviceID;
            }

            set
            {
                camDeviceID = value;
            }
        }

    }

    /// <summary>
    /// Icon size scoped to one map by MapId, so a receiver can apply it to that map alone.
    /// </summary>
    public class IconSizeChangedEvent : EventArgs
    {
        private int size;
        private Guid mapId;

        public IconSizeChangedEvent(int sizeValue, Guid mapId)
        {
            this.size = sizeValue;
            this.mapId = mapId;
        }

        public int IconSizeValue
        {
            get { return size; }
            set { size = value; }
        }

        public Guid MapId
        {
            get { return mapId; }
            set { mapId = value; }
        }
    }

    /// <summary>
    /// A single flag telling whether item labels are shown.
    /// </summary>
    public class ShowItemLabelSettingsChangedEvent : EventArgs
    {
        bool showLabel;
        public ShowItemLabelSettingsChangedEvent(bool showLabel)
        {
            this.showLabel = showLabel;
        }
        public bool ShowItemLabel
        {
            get { return showLabel; }
            set { showLabel = value; }
        }
    }

    #endregion Settings Handler Events
}
