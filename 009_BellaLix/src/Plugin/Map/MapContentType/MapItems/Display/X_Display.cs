/*
 * Represents one remote video-wall display in the map plugin. It keeps the display's connection
 * details, the layout, items and view it currently shows, and a saved copy of that state to
 * restore later. Outgoing actions are built as small XML documents: a videowallcommand root,
 * optionally carrying a Base64 user:password authorization attribute, plus a systeminit element.
 * Each document is handed with the display's address to a TCPCommunicator. Replies come back
 * through the communicator's ResponseEvent into X_Display_responseEvent, which, under a lock,
 * updates connection and authorization state, status text, cached layouts and the parsed current
 * matrix of view items. Most view-changing send methods clear the single-item fullscreen tracker,
 * and close and restore move state between the current and restore fields so that an alarm view
 * does not overwrite the state to return to.
 */
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.MapItems.Display;
using BellaLix.MIPPlugin.SmartControlRoom.Logging;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using VideoOS.Platform;
using VideoOS.Platform.Client;

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Linq;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display
{
    /// <summary>
    /// Extends Monitor and drives its Initialized, IsNotAuthorized and StatusMessage members from
    /// replies, while its SystemScreenIndex becomes the monitorid attribute of most commands built
    /// below.
    /// </summary>
    public class X_Display : Monitor
    {
        public event ResponseEventHandler responseEvent;
        /// <summary>
        /// Written as the version attribute of most commands using invariant formatting. A
        /// non-SmartRC display can overwrite it from the protocolversion attribute of a
        /// matrixcommand reply, and later commands then carry the new value.
        /// </summary>
        private float protocolVersion = 6.8f;
        private bool isSmartRC = false;
        private bool _IsSSL = false;
        /// <summary>
        /// These two strings are the values the close and restore paths compare against: state is
        /// copied into the restore fields only when the current type is not DISPLAYEDTYPE_ALARM,
        /// and both paths reset the current type to DISPLAYEDTYPE_MANUAL.
        /// </summary>
        public static string DISPLAYEDTYPE_ALARM = "Alarm Camera live view";
        public static string DISPLAYEDTYPE_MANUAL = "Multi Camera live view";

        /// <summary>
        /// Null until first needed. CurrentDisplayedLayout fills it from the configuration file,
        /// the CustomLayouts getter substitutes an empty list instead, and a layout reply replaces
        /// it only with a longer list.
        /// </summary>
        private List<CustomLayout> _VideoLayouts;



        /// <summary>
        /// Full base address built from scheme, IP and port and passed with each command to the
        /// communicator. It is rebuilt by the constructor and by the MonitorIp and MonitorPort
        /// setters.
        /// </summary>
        private string _MonitorAddress;
        private string _MonitorIp;
        private int _MonitorPort;

        /// <summary>
        /// The _Current fields describe what the display last reported, or what close cleared it
        /// to. The _Restore fields hold the snapshot taken before close or restore, which
        /// sendRestoreViewCommand reads back.
        /// </summary>
        private Guid _CurrentViewId = Guid.Empty;
        private int _CurrentDisplayedLayoutId;
        private Guid _RestoreViewId = Guid.Empty;
        private List<object> _RestoreDisplayedDevices;
        private int _RestoreDisplayedLayoutId;

        /// <summary>
        /// Local mirrors of the display's presentation settings. The sendRpcCommand_ toggles flip
        /// them before sending, and a non-SmartRC matrixcommand reply overwrites them from its
        /// systemconfig element.
        /// </summary>
        private bool isFullScreen;
        private bool keepAspect;
        private bool showHeader;
        private bool showIndicator;
        private bool showFramerate;
        private bool showCameraName;
        private FormBorderStyle formBorderStyle = FormBorderStyle.Sizable;
        private bool genericAudio = false;
        /// <summary>
        /// -1 is the starting value and the value sendRpcCommand_LiveMode sets;
        /// sendRpcCommand_PlaybackShift stores the seconds it sends, and a non-SmartRC reply can
        /// set it from its playback attribute.
        /// </summary>
        private int playbackShift = -1;
		
        /// <summary>
        /// The Allow flags are only stored and exposed here. Inside this class only a SmartRC
        /// matrix reply changes them, clearing seven of them at once.
        /// </summary>
        private bool allowShowHeader = true;        
        private bool allowShowIndcator = true;
        private bool allowShowCameraName = true;
        private bool allowShowFramerate = false;

        private bool allowSwitchFullScreen = true;
        private bool allowSwitchBorder = true;
        private bool allowSwitchKeepAspect = true;
        private bool allowAudioOnOff = true;

        private bool allowMouseControl = true;
        private bool allowRemoteView = true;


        /// <summary>
        /// Stored and exposed only; no command in this class reads it.
        /// </summary>
        private int playbackShiftDefault = 20;

        private Thread senderThreadCmd;
        private Thread senderThreadStatus;
        /// <summary>
        /// Filled from the layout/rect elements of a matrixcommand reply, and replaced with a new
        /// empty list by close and by the view branch of restore.
        /// </summary>
        private List<Rectangle> _CurrentLayoutRectangles = new List<Rectangle>();
        /// <summary>
        /// The rectangle snapshot used on restore to find a platform layout with the same geometry;
        /// searchLayoutByRectangles removes its marker entry in place.
        /// </summary>
        private List<Rectangle> restoredLayoutRectangles = new List<Rectangle>();

        private string _CurrentDisplayedType = DISPLAYEDTYPE_MANUAL;
        private string _RestoreDisplayedType = DISPLAYEDTYPE_MANUAL;

        /// <summary>
        /// Created once in the constructor with this display as owner and released by shutDown;
        /// every command and every reply passes through it.
        /// </summary>
        private TCPCommunicator tcpCommunicator;

        /// <summary>
        /// When true, each command builder adds an authorization attribute holding Base64 of
        /// "user:password" to the videowallcommand root.
        /// </summary>
        private bool _UseAuthentication = false;
        private string _User = string.Empty;
        private string _Password = string.Empty;

        private bool isStopping = false;

        /// <summary>
        /// Serializes X_Display_responseEvent so two replies never update the shared state at the
        /// same time; the send methods do not take this lock.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Stores flags, credentials and endpoint, derives the address and a connecting status,
        /// attaches the response handler, marks the display uninitialized and authorized, and only
        /// then starts the observer, so the handler is already attached when the observer starts.
        /// </summary>
        public X_Display(Monitor.DisplayType type, string name, Guid id, int systemScreenIndex, int index, int indexRow, bool visible, string url, int port, bool isSmartRc, bool isSSL, bool useAuth, string user, string pass) : base(type, name, id, systemScreenIndex, index, indexRow, visible)
        {
            _RestoreDisplayedDevices = new List<object>();

            this.isSmartRC = isSmartRc;
            this._IsSSL = isSSL;
            this._UseAuthentication = useAuth;
            this._User = user;
            this._Password = pass;

            this._MonitorIp = url;
            this._MonitorPort = port;
            string protocol = "http://";
            if (_IsSSL)
                protocol = "https://";
            this._MonitorAddress = protocol + this._MonitorIp + ":" + this._MonitorPort.ToString();
			
            // In SmartRC mode the status text also names the screen index after " / M: ", the same
            // index sent as monitorid in commands.
            if (isSmartRC)
            {
                this.StatusMessage = MapContentControlResources.MonitorPrevLblConnectingTo + "\n" + this._MonitorAddress + " / M: " + base.SystemScreenIndex.ToString();
            }
            else
            {
                this.StatusMessage = MapContentControlResources.MonitorPrevLblConnectingTo + "\n" + this._MonitorAddress;
            }

            // The handler is attached here and detached again in shutDown with an equal delegate.
            this.tcpCommunicator = new TCPCommunicator(this);
            this.tcpCommunicator.ResponseEvent += new ResponseEventHandler(this.X_Display_responseEvent);

            // Starting uninitialized is what makes initializeMonitorViewObserver start the
            // observer on the next line.
            base.Initialized = false;
            base.IsNotAuthorized = false;
            initializeMonitorViewObserver();
        }
		
        public bool AllowShowHeader
        {
            get { return allowShowHeader; }
            set { allowShowHeader = value; }
        }

        public bool AllowShowIndcator
        {
            get { return allowShowIndcator; }
            set { allowShowIndcator = value; }
        }
        public bool AllowShowCameraName
        {
            get { return allowShowCameraName; }
            set { allowShowCameraName = value; }
        }
        public bool AllowShowFramerate
        {
            get { return allowShowFramerate; }
            set { allowShowFramerate = value; }
        }
        public bool AllowSwitchFullScreen
        {
            get { return allowSwitchFullScreen; }
            set { allowSwitchFullScreen = value; }
        }
        public bool AllowSwitchBorder
        {
            get { return allowSwitchBorder; }
            set { allowSwitchBorder = value; }
        }
        public bool AllowSwitchKeepAspect
        {
            get { return allowSwitchKeepAspect; }
            set { allowSwitchKeepAspect = value; }
        }

        /// <summary>
        /// The Time Stamp in Seconds do be shown when switching the monitors to Playback
        /// </summary>
        public int PlaybackShiftDefault
        {
            get { return playbackShiftDefault; }
            set { playbackShiftDefault = value; }
        }
        /// <summary>
        /// When true : The AudioOn Button is visible 
        /// </summary>
        public bool AllowAudioOnOff
        {
            get { return allowAudioOnOff; }
            set { allowAudioOnOff = value; }
        }
        public bool AllowMouseControl
        {
            get { return allowMouseControl; }
            set { allowMouseControl = value; }
        }

        /// <summary>
        /// When true : RemoteView button is visible on top left corner of monior preview.
        /// </summary>
        public bool AllowRemoteView
        {
            get { return allowRemoteView; }
            set { allowRemoteView = value; }
        }
        public float ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        /// <summary>
        /// Seconds last sent with the playback RPC or read from a reply's playback attribute; -1 is
        /// the value live mode sets.
        /// </summary>
        public int CurrentPlaybackShiftValue
        {
            get
            {
                return playbackShift;
            }
            set { playbackShift = value; }
        }

        public bool CurrentGenericAudioStatus
        {
            get
            {
                return genericAudio;
            }
            set { genericAudio = value; }
        }

        /// <summary>
        /// Set by sendRpcCommand_FormBorderStyle and by non-SmartRC replies; assigning it directly
        /// sends nothing to the display.
        /// </summary>
        public FormBorderStyle CurrentFormBorderStyle
        {
            get
            {
                return formBorderStyle;
            }
            set { formBorderStyle = value; }
        }
        /// <summary>
        /// Replies and close replace the list wholesale rather than editing it, and the getter
        /// hands out the stored list itself.
        /// </summary>
        public List<Rectangle> CurrentLayoutRectangles
        {
            get => _CurrentLayoutRectangles; set => _CurrentLayoutRectangles = value;
        }
        public List<Rectangle> RestoredLayoutRectangles
        {
            get => restoredLayoutRectangles; set => restoredLayoutRectangles = value;
        }
        /// <summary>
        /// Compared against DISPLAYEDTYPE_ALARM before a snapshot is taken; close and the view
        /// branch of restore reset it to DISPLAYEDTYPE_MANUAL.
        /// </summary>
        public string CurrentDisplayedType
        {
            get
            {
                return _CurrentDisplayedType;
            }
            set
            {
                _CurrentDisplayedType = value;
            }
        }
        // When alarm is dismissed, this one will be used to restore to previous state and clucth timer monitor will recall it
        public string RestoreDisplayedType
        {
            get
            {
                return _RestoreDisplayedType;
            }
            set
            {
                _RestoreDisplayedType = value;
            }
        }

        /// <summary>
        /// Layout id captured before close or restore; close itself sets the current id to -2.
        /// </summary>
        public int RestoreDisplayedLayoutId
        {
            get
            {
                return _RestoreDisplayedLayoutId;
            }
            set { _RestoreDisplayedLayoutId = value; }
        }

        public Guid RestoreViewId
        {
            get
            {
                return _RestoreViewId;
            }
            set { _RestoreViewId = value; }
        }

        /// <summary>
        /// Holds the same mix of objects the reply parser stores: MapPresetCam, CarrousselViewItem,
        /// SpecialViewItem or plain strings. A null or empty list makes restore fall back to a
        /// normalize request.
        /// </summary>
        public List<object> RestoreDisplayedDevices
        {
            get
            {
                return _RestoreDisplayedDevices;
            }
            set { _RestoreDisplayedDevices = value; }
        }


        /// <summary>
        /// Reads the layout file and hands the document to LayoutReader. A missing or malformed
        /// file does not throw from here; LayoutReader then receives a document with no root
        /// element.
        /// </summary>
        public static List<CustomLayout> getCustomLayoutsFromFile()
        {
            XmlDocument doc = getLayoutXmlFromFile();
            List<CustomLayout> layouts = LayoutReader.getLayoutsFromXml(doc);
            return layouts;
        }

        private static XmlDocument getLayoutXmlFromFile()
        {
            Assembly thisExe = Assembly.GetExecutingAssembly();
            String file = thisExe.GetName().Name;
            // The file is looked up as <assembly folder>\Configuration\VideoLayouts.xml, with the
            // backslash hard-coded.
            string pathName = System.IO.Path.GetDirectoryName(thisExe.Location) + @"\Configuration\VideoLayouts.xml";
            XmlDocument configurationDocument = new XmlDocument();
            // Load errors are swallowed, so the returned XmlDocument is empty rather than null.
            try
            {
                configurationDocument.Load(pathName);
            }
            catch (Exception ex)
            {

            }
            return configurationDocument;
        }

        public bool IsFullScreen
        {
            get
            {
                return isFullScreen;
            }
            set { isFullScreen = value; }
        }
        public bool KeepAspect
        {
            get
            {
                return keepAspect;
            }
            set
            {
                keepAspect = value;
            }
        }
        public bool ShowHeader
        {
            get
            {
                return showHeader;
            }
            set
            {
                showHeader = value;
            }
        }
        public bool ShowIndicator
        {
            get
            {
                return showIndicator;
            }
            set
            {
                showIndicator = value;
            }
        }
        public bool ShowFramerate
        {
            get
            {
                return showFramerate;
            }
            set
            {
                showFramerate = value;
            }
        }
        public bool ShowCameraName
        {
            get
            {
                return showCameraName;
            }
            set
            {
                showCameraName = value;
            }
        }
        /// <summary>
        /// Setting the IP rebuilds _MonitorAddress from the current _IsSSL and port, using the same
        /// formula as the constructor.
        /// </summary>
        public string MonitorIp
        {
            get
            {
                return _MonitorIp;
            }
            set
            {
                _MonitorIp = value;
                string protocol = "http://";
                if (_IsSSL)
                    protocol = "https://";
                _MonitorAddress = protocol + _MonitorIp + ":" + _MonitorPort.ToString();
            }
        }
        public int MonitorPort
        {
            get
            {
                return _MonitorPort;
            }
            set
            {
                _MonitorPort = value;
                string protocol = "http://";
                if (_IsSSL)
                    protocol = "https://";
                _MonitorAddress = protocol + _MonitorIp + ":" + _MonitorPort.ToString();
            }
        }

        public int CurrentDisplayedLayoutId
        {
            get
            {
                return _CurrentDisplayedLayoutId;
            }
            set { _CurrentDisplayedLayoutId = value; }
        }
        public Guid CurrentViewId
        {
            get
            {
                return _CurrentViewId;
            }
            set { _CurrentViewId = value; }
        }

        public List<CustomLayout> VideoLayouts
        {
            get
            {
                return _VideoLayouts;
            }
            set
            {
                _VideoLayouts = value;
            }
        }

        public bool IsSmartRC
        {
            get
            {
                return isSmartRC;
            }
            set
            {
                isSmartRC = value;
            }
        }
        /// <summary>
        /// IsSSL only changes the flag; the address keeps its scheme until MonitorIp or MonitorPort
        /// is set again.
        /// </summary>
        public bool IsSSL { get => _IsSSL; set => _IsSSL = value; }
        public bool UseAuthentication { get => _UseAuthentication; set => _UseAuthentication = value; }
        public string User { get => _User; set => _User = value; }
        public string Password { get => _Password; set => _Password = value; }
        /// <summary>
        /// The viewItem nodes of the last accepted matrixcommand reply, kept so a new reply can be
        /// checked for changed items.
        /// </summary>
        public XmlNodeList CurrentDisplayedCamerasXmlNode { get; private set; }

        /// <summary>
        /// Resolved on every read through getCurrentCustomLayoutById, so the first read may load
        /// the layout file.
        /// </summary>
        public CustomLayout CurrentDisplayedLayout { get { return getCurrentCustomLayoutById(); } }

        /// <summary>
        /// Linear search for the entry whose ID equals _CurrentDisplayedLayoutId. Returns null when
        /// the list is still null after loading, when the id is -1, or when no entry matches, for
        /// example after close set the id to -2.
        /// </summary>
        private CustomLayout getCurrentCustomLayoutById()
        {
            // Unlike the CustomLayouts getter, this path reads the configuration file to fill a
            // null cache.
            if (_VideoLayouts == null)
            {
                _VideoLayouts = X_Display.getCustomLayoutsFromFile();
            }

            // An id of -1 skips the search entirely.
            if (_CurrentDisplayedLayoutId != -1 && _VideoLayouts != null)
            {
                foreach (CustomLayout layout in _VideoLayouts)
                {
                    if (layout.ID == _CurrentDisplayedLayoutId)
                    {
                        return layout;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null: a null cache becomes a new empty list without reading the file, so
        /// the reply handler's count comparison starts from zero.
        /// </summary>
        public List<CustomLayout> CustomLayouts
        {
            get
            {
                if (_VideoLayouts == null)
                {
                    _VideoLayouts = new List<CustomLayout>();
                }
                return _VideoLayouts;
            }
            set { _VideoLayouts = value; }
        }

        public string MonitorAddress { get => _MonitorAddress; }
        

        /// <summary>
        /// Asks the display for system info; clearing the tracker first makes the next item toggle
        /// start from a fresh state.
        /// </summary>
        internal void sendInitializationCommand()
        {
            fullScreenItemTracker = null;
            this.tcpCommunicator.sendCommandXml(_MonitorAddress, createInitializationXmlCommand().InnerXml);
        }

        /// <summary>
        /// Returns whatever the communicator returns for the layout request; a reply beginning with
        /// &lt;VideoWallLayouts&gt; is parsed by the response handler.
        /// </summary>
        internal string sendGetLayoutsCommand()
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createGetLayoutXmlCommand().InnerXml);
        }

        /// <summary>
        /// Records the current view id as the one to restore, then asks the display for an empty
        /// layout chosen by number, with storeactualview set to 1.
        /// </summary>
        internal string sendCreateViewToInsertCommand(int layout)
        {
            fullScreenItemTracker = null;
            _RestoreViewId = _CurrentViewId;
            string xml = createEmptyLayoutViewCommand(this.SystemScreenIndex, layout).InnerXml;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, xml);
        }

        /// <summary>
        /// Same as the int overload, but names the layout by Guid and uses a different fixed
        /// version value.
        /// </summary>
        internal string sendCreateViewToInsertCommand(Guid id)
        {
            fullScreenItemTracker = null;
            _RestoreViewId = _CurrentViewId;
            string xml = createEmptyLayoutViewCommand(this.SystemScreenIndex, id).InnerXml;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, xml);
        }

        /// <summary>
        /// Resets the display's current view; the tracker is cleared so later fullscreen toggles
        /// start from the reset state.
        /// </summary>
        internal string sendResetActualViewCommand()
        {
            fullScreenItemTracker = null;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createResetViewRequestXml().InnerXml);
        }


        /// <summary>
        /// Asks the display to save its current view; no local state changes here.
        /// </summary>
        internal string sendSaveActualViewCommand()
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createSaveViewRequestXml().InnerXml);
        }

        /// <summary>
        /// Snapshots current state only when no alarm view is showing, so closing an alarm keeps
        /// the pre-alarm state as the one to restore. The current fields are then emptied before
        /// the close request goes out.
        /// </summary>
        internal string sendCloseViewCommand()
        {
            fullScreenItemTracker = null;
            if (CurrentDisplayedType != DISPLAYEDTYPE_ALARM)
            {
                RestoreDisplayedDevices = CurrentDisplayedCameras;
                RestoreDisplayedLayoutId = CurrentDisplayedLayoutId;
                RestoreViewId = CurrentViewId;
                RestoredLayoutRectangles = CurrentLayoutRectangles;
                RestoreDisplayedType = CurrentDisplayedType;
            }
            CurrentDisplayedCameras = new List<object>();
            // -2 is the layout id this class assigns to a closed view; getCurrentCustomLayoutById
            // then matches nothing unless a layout uses that id.
            CurrentDisplayedLayoutId = -2;
            CurrentViewId = Guid.Empty;
            CurrentLayoutRectangles = new List<Rectangle>();


            CurrentDisplayedType = DISPLAYEDTYPE_MANUAL;

            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createCloseMonitorRequestXml().InnerXml);
        }

        /// <summary>
        /// Takes one of three paths: reactivate a platform view named by RestoreViewId; send a
        /// plain normalize request when no devices were saved; or rebuild the saved items into a
        /// live command on a layout matched by its rectangles.
        /// </summary>
        internal string sendRestoreViewCommand()
        {
            fullScreenItemTracker = null;
            // Looks up RestoreViewId as a View item in the platform configuration; a non-null
            // result takes priority over any saved devices.
            Item view = VideoOS.Platform.Configuration.Instance.GetItem(RestoreViewId, Kind.View);
            if (view != null)
            {
                // Same snapshot as close. Because view was already fetched, overwriting
                // RestoreViewId here does not change which view is activated below.
                if (CurrentDisplayedType != DISPLAYEDTYPE_ALARM)
            {
                RestoreDisplayedDevices = CurrentDisplayedCameras;
                RestoreDisplayedLayoutId = CurrentDisplayedLayoutId;
                RestoreViewId = CurrentViewId;
                RestoredLayoutRectangles = CurrentLayoutRectangles;
                RestoreDisplayedType = CurrentDisplayedType;
            }
                CurrentDisplayedCameras = new List<object>();
                CurrentDisplayedLayoutId = -2;
                CurrentViewId = Guid.Empty;
                CurrentLayoutRectangles = new List<Rectangle>();


                CurrentDisplayedType = DISPLAYEDTYPE_MANUAL;

                return sendActivateLiveViewCommand(view, "Map Camera live view", string.Empty);
            }
            else  if (RestoreDisplayedDevices == null || RestoreDisplayedDevices.Count == 0)
            {
                // With nothing saved, the display is asked to normalize through
                // createRestoreViewRequestXml.
                return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRestoreViewRequestXml().InnerXml);
            }
            else
            {
                // Copies the saved items first, because the restore fields are rebuilt from
                // current state right after sending.
                List<object> restoredCameras = new List<object>();
                restoredCameras.AddRange(RestoreDisplayedDevices.ToArray());

                // Finds the Guid of a platform layout with the same rectangles, or Guid.Empty when
                // none matches. The call also removes the marker rectangle from
                // RestoredLayoutRectangles.
                Guid restoredLayout = searchLayoutByRectangles(RestoredLayoutRectangles);

                // Sent with view name "Restored", videolayout "-1", secondsToShow 0 and the
                // matched layout id.
                string response = sendActivateLiveCameraCommand("Restored", 0, restoredCameras, "-1", RestoreDisplayedType, restoredLayout, string.Empty);

                // The restore fields become copies of the current fields as they stand at this
                // moment, so the state shown before this restore becomes the next one to restore
                // if those fields still describe it.
                RestoreDisplayedDevices = new List<object>();
                RestoreDisplayedDevices.AddRange(CurrentDisplayedCameras.ToArray());
                RestoreDisplayedLayoutId = CurrentDisplayedLayoutId;
                RestoreViewId = CurrentViewId;
                RestoredLayoutRectangles = new List<Rectangle>();
                RestoredLayoutRectangles.AddRange(CurrentLayoutRectangles.ToArray());
                RestoreDisplayedType = CurrentDisplayedType;
                return response;
            }
            
        }
        /// <summary>
        /// Removes the first rectangle with X -1, Y -1, width 1 and height 1 from the
        /// restoredLayoutRectangles field. It then returns the Id of the first layout from
        /// ControllerManagerExtension.Instance.GetAllViewLayouts whose rectangles arraysEqual
        /// accepts, or Guid.Empty.
        /// </summary>
        private Guid searchLayoutByRectangles(List<Rectangle> restoredLayoutRectangles)
        {
            Rectangle closeRectangle = new Rectangle();
            for (int j = 0; j < restoredLayoutRectangles.Count; j++)
            {
                if (restoredLayoutRectangles[j].X == -1 && restoredLayoutRectangles[j].Y == -1 && restoredLayoutRectangles[j].Width == 1 && restoredLayoutRectangles[j].Height == 1)
                {
                    closeRectangle = restoredLayoutRectangles[j];
                    break;
                }
            }
            // The removal targets the field, which is the same list the only caller passes in.
            // With no marker found, a default 0,0,0,0 rectangle is removed, which changes the list
            // only if it holds such an entry.
            this.restoredLayoutRectangles.Remove(closeRectangle);

            Guid layoutId = Guid.Empty;
            // Layouts are tried in the order the extension returns them, and the first match wins.
            foreach (CustomViewLayout layout in ControllerManagerExtension.Instance.GetAllViewLayouts())
            {

                if (arraysEqual(layout.Rectangles, restoredLayoutRectangles.ToArray()))
                {
                    layoutId = layout.Id;
                    break;
                }
            }

            return layoutId;
        }
        /// <summary>
        /// Equal lengths plus an empty Except result: every distinct rectangle of arr1 appears
        /// somewhere in arr2, and order is ignored. Example: [A,B] and [B,A] match. Because Except
        /// works on distinct values, [A,A] and [A,B] also match.
        /// </summary>
        static bool arraysEqual(Rectangle[] arr1, Rectangle[] arr2)
        {

            if (arr1.Length == arr2.Length)
            {
                var set1 = arr1.Except(arr2);
                int count1 = set1.Count();
                if (count1 == 0)
                    return true;
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Sends a live request that fills given slots of the current layout. Each entry supplies a
        /// camera id and a slot index; replace is 1 and storeactualview is 0.
        /// </summary>
        internal string sendActivateLiveCameraInsertCommand(List<object[]> items)
        {
            fullScreenItemTracker = null;
            string xml = createLiveViewInsertXmlCommand(this.SystemScreenIndex, items).InnerXml;
            return tcpCommunicator.sendCommandXml(_MonitorAddress, xml);
        }

        /// <summary>
        /// Logs the view name and reason, then sends a live matrix built by
        /// createLiveViewXmlCommand from the given items and layout values.
        /// </summary>
        internal string sendActivateLiveCameraCommand(string viewName, int secondsToShow, List<object> viewPointItems, string videoLayout, string displayedType, Guid layoutId, string sourceReason)
        {
            fullScreenItemTracker = null;
            Logging.Instance.printOut("sendActivateLiveCameraCommand " + viewName + "  " + sourceReason, false);
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createLiveViewXmlCommand(viewName, secondsToShow, viewPointItems, videoLayout, layoutId, sourceReason).InnerXml);
        }

        /// <summary>
        /// viewItem must be a ViewAndLayoutItem, because the builder casts it and walks its
        /// children.
        /// </summary>
        internal string sendActivateLiveViewCommand(Item viewItem, string displayedType, string sourceReason)
        {
            fullScreenItemTracker = null;
            Logging.Instance.printOut("sendActivateLiveViewCommand " + viewItem.Name + "  " + sourceReason, false);
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createLiveViewXmlCommandFromView(viewItem, sourceReason).InnerXml);
        }

        /// <summary>
        /// Sends a displayinfo request and returns the communicator's result unchanged.
        /// </summary>
        internal string sendDisplayReconnectCamerasCommand()
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createDisplayReconnectRequestXml().InnerXml);
        }
        /// <summary>
        /// Goes through SendStatusRequestXml instead of sendCommandXml and does not request a
        /// subscription.
        /// </summary>
        internal string sendGetDisplayStatusCommand()
        {
            return this.tcpCommunicator.SendStatusRequestXml(_MonitorAddress, sendGetDisplayStatusRequestXml(false).InnerXml);
        }

        /// <summary>
        /// Restart carries no arguments and changes no local state.
        /// </summary>
        internal string sendRpcCommand_Restart()
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("restart", null).InnerXml);
        }
        /// <summary>
        /// Each toggle flips its local flag first and then sends a command without a target value.
        /// The mirror and the display therefore agree only while every toggle reaches the display;
        /// a non-SmartRC reply resets the flags from systemconfig.
        /// </summary>
        internal string sendRpcCommand_FullScreen()
        {
            this.isFullScreen = !this.isFullScreen;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("fullscreen", null).InnerXml);
        }
        internal string sendRpcCommand_ShowHeader()
        {
            this.showHeader = !this.showHeader;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("showheader", null).InnerXml);
        }
        internal string sendRpcCommand_ShowFramerate()
        {
            this.showFramerate = !this.showFramerate;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("showframerate", null).InnerXml);
        }
        internal string sendRpcCommand_ShowIndicator()
        {
            this.showIndicator = !this.showIndicator;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("showindicator", null).InnerXml);
        }
        internal string sendRpcCommand_KeepAspect()
        {
            this.keepAspect = !this.keepAspect;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("keepaspect", null).InnerXml);
        }
        internal string sendRpcCommand_ShowCameraName()
        {
            this.showCameraName = !this.showCameraName;
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("showcameraname", null).InnerXml);
        }
        /// <summary>
        /// Stores the requested style locally, then sends it as a single argument; only Sizable,
        /// None and SizableToolWindow have a wire name here.
        /// </summary>
        internal string sendRpcCommand_FormBorderStyle(FormBorderStyle style)
        {
            CurrentFormBorderStyle = style;
            string[] args = new string[1];
            if (style == FormBorderStyle.Sizable)
            {
                args[0] = "sizable";
            }
            if (style == FormBorderStyle.None)
            {
                args[0] = "none";
            }
            if (style == FormBorderStyle.SizableToolWindow)
            {
                args[0] = "sizabletool";
            }

            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("formborderstyle", args).InnerXml);
        }
        /// <summary>
        /// Records the requested state and sends "on" or "off" as the only argument.
        /// </summary>
        internal string sendRpcCommand_GenericAudio(bool AudioOn)
        {
            genericAudio = AudioOn;
            string[] args = new string[1];
            if (AudioOn)
            {
                args[0] = "on";
            }

            else
            {
                args[0] = "off";
            }

            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("audio", args).InnerXml);
        }
        /// <summary>
        /// Example: 30 sends arguments="30" and sets CurrentPlaybackShiftValue to 30.
        /// </summary>
        internal string sendRpcCommand_PlaybackShift(int seconds)
        {
            playbackShift = seconds;
            string[] args = new string[1];
            args[0] = seconds.ToString();
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("playback", args).InnerXml);
        }
        /// <summary>
        /// Returns the display to live and sets playbackShift back to -1.
        /// </summary>
        internal string sendRpcCommand_LiveMode()
        {
            playbackShift = -1;            
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createRpcCommandXml("live", null).InnerXml);
        }
        /// <summary>
        /// x and y are written with invariant formatting, so 0.5 travels as "0.5" under any
        /// culture; isrelative is True for every call made from here.
        /// </summary>
        internal string sendControlMouse(string command, float relativeX, float relativeY)
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createControlCommandXml(command, relativeX, relativeY, true).InnerXml);
        }
        /// <summary>
        /// keyChar and modifiers must be non-null, because the builder calls ToString on both.
        /// </summary>
        internal string sendControlKeyboard(string command, string keyChar, string modifiers)
        {
            return this.tcpCommunicator.sendCommandXml(_MonitorAddress, createControlKeyCommandXml(command, keyChar, modifiers).InnerXml);
        }

        /// <summary>
        /// Trims user and password, joins them with a colon and Base64-encodes the UTF-8 bytes.
        /// Example: user "a" and password "b" give "a:b" and then "YTpi".
        /// </summary>
        private string getAuthenticationAttributeValue()
        {
            byte[] bytes = Encoding.UTF8.GetBytes(_User.Trim() + ":" + Password.Trim());
            return Convert.ToBase64String(bytes);
        }


        /// <summary>
        /// Remembers which layout slot was last sent to fullscreen and whether it still is; null
        /// means no item toggle has happened since the last view change.
        /// </summary>
        private FullScreenItemTracker fullScreenItemTracker = null;


        /// <summary>
        /// First call sends the index to fullscreen, and the same index again flips it. A different
        /// index first takes the old slot out of fullscreen when needed and then puts the new one
        /// in.
        /// </summary>
        internal string sendRpcCommandToggleFullscreenItem(int screenItemIndex)
        {
            // if rectangles are 1 more than number of cameras then calculation of index is not correct
            if (CurrentLayoutRectangles.Count - 1 == CurrentDisplayedCameras.Count)
            {
                // Example: 5 rectangles with 4 cameras turn index 2 into 3.
                screenItemIndex++;
            }

            if (fullScreenItemTracker == null)
            {
                fullScreenItemTracker = new FullScreenItemTracker(screenItemIndex, true);
            }
            else
            {
                // Same slot again: only the fullscreen state flips, and the command below sends
                // the new state.
                if (fullScreenItemTracker.Index == screenItemIndex)
                {
                    fullScreenItemTracker.Fullscreen = !fullScreenItemTracker.Fullscreen;
                }
                else
                {
                    // Only one slot is fullscreen at a time: the old one gets an explicit
                    // fullscreen=0 command before the tracker moves to the new slot.
                    if (fullScreenItemTracker.Fullscreen)
                    {
                        tcpCommunicator.sendCommandXml(_MonitorAddress, createItemFullscreenXml(fullScreenItemTracker.Index, false).InnerXml);
                        fullScreenItemTracker.Index = screenItemIndex;
                        fullScreenItemTracker.Fullscreen = true;
                    }
                    else
                    {
                        fullScreenItemTracker.Index = screenItemIndex;
                        fullScreenItemTracker.Fullscreen = true;
                    }
                }
            }
            // The final command carries the tracker's index and state after the adjustments above,
            // and its result is returned.
            return tcpCommunicator.sendCommandXml(_MonitorAddress, createItemFullscreenXml(fullScreenItemTracker.Index, fullScreenItemTracker.Fullscreen).InnerXml);
        }

        /// <summary>
        /// Mouse control uses request "control", with the caller's function name and coordinates as
        /// attributes.
        /// </summary>
        private XmlDocument createControlCommandXml(string command, float relativeX, float relativeY, bool isRelative)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            // Invariant formatting keeps a version like 6.8 as "6.8" rather than "6,8" on
            // comma-decimal cultures.
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "control");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systemitCMD.SetAttribute("function", command);
            systemitCMD.SetAttribute("x", relativeX.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("y", relativeY.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Concatenating a bool with "" writes "True" or "False".
            systemitCMD.SetAttribute("isrelative", "" + isRelative);

            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        private XmlDocument createControlKeyCommandXml(string command, string keyChar, string modifiers)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "control");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systemitCMD.SetAttribute("function", command);
            systemitCMD.SetAttribute("keychar", keyChar.ToString());
            systemitCMD.SetAttribute("modifiers", modifiers.ToString());
            systemitCMD.SetAttribute("isrelative", "" + false);

            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }
        /// <summary>
        /// setitemcmd addresses one layout slot by index, with fullscreen written as "1" or "0".
        /// </summary>
        private XmlDocument createItemFullscreenXml(int itemIndex, bool fullscreen)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "setitemcmd");
            if (fullscreen)
            {
                systemitCMD.SetAttribute("fullscreen", "1");
            }
            else
            {
                systemitCMD.SetAttribute("fullscreen", "0");
            }

            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systemitCMD.SetAttribute("index", itemIndex.ToString());
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        /// <summary>
        /// RPC requests name the method in cmd; the arguments attribute is written only when an
        /// array is passed, so null leaves it out.
        /// </summary>
        private XmlDocument createRpcCommandXml(string methodname, string[] arguments)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "rpc");
            systemitCMD.SetAttribute("cmd", methodname);
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());

            // Each call site here passes at most one argument, so the attribute holds that single
            // value, for example "sizable" or "on".
            string argument = "";
            if (arguments != null)
            {
                for (int i = 0; i < arguments.Length; ++i)
                {
                    argument += arguments[i].ToString();
                    if (arguments.Length - 1 < i)
                    {
                        argument += ";";
                    }
                }
                systemitCMD.SetAttribute("arguments", argument);
            }
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        private XmlDocument createDisplayReconnectRequestXml()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "displayinfo");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }


        /// <summary>
        /// SmartRC displays get the current protocol version, monitorid and, when asked,
        /// subscribe="Yes". Other displays get a fixed version of 2.5 and no monitorid.
        /// </summary>
        internal XmlDocument sendGetDisplayStatusRequestXml(bool subscribe)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            if (isSmartRC)
            {
                systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                systemitCMD.SetAttribute("request", "displaystatus");
                if (subscribe)
                {
                    systemitCMD.SetAttribute("subscribe", "Yes");
                }

                systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            }
            else
            {
                systemitCMD.SetAttribute("version", 2.5.ToString(System.Globalization.CultureInfo.InvariantCulture));
                systemitCMD.SetAttribute("request", "displaystatus");
            }
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }
        private XmlDocument createGetLayoutXmlCommand()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "layout");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systemitCMD);

            return commandXmlCMD;

        }

        private XmlDocument createResetViewRequestXml()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "resetview");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systemitCMD);

            return commandXmlCMD;
        }

        /// <summary>
        /// The element order here puts normalizecommand before systeminit, the reverse of the
        /// normalize case in createLiveViewXmlCommand.
        /// </summary>
        private XmlDocument createRestoreViewRequestXml()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "normalize");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());


            XmlElement matrixcommand = commandXmlCMD.CreateElement("normalizecommand");

            videowallcommand.AppendChild(matrixcommand);
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        private XmlDocument createSaveViewRequestXml()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "saveview");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());

            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;

        }
        private XmlDocument createCloseMonitorRequestXml()
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);

            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "close");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }
        private XmlDocument createInitializationXmlCommand()
        {
            XmlDocument initMonitor = new XmlDocument();
            XmlNode docMode = initMonitor.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            initMonitor.AppendChild(docMode);

            XmlElement videowallcommand = initMonitor.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            initMonitor.AppendChild(videowallcommand);


            XmlElement systeminit = initMonitor.CreateElement("systeminit");
            systeminit.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "systeminfo");

            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return initMonitor;
        }

        /// <summary>
        /// Builds a live matrix command from mixed item objects, or a normalize command for a
        /// SmartRC display with no items. Items are matched by exact runtime type, so a subclass
        /// falls through to the empty camera slot.
        /// </summary>
        private XmlDocument createLiveViewXmlCommand(string name, int secondsToShow, List<object> viewPointItems, string videoLayout, Guid layoutId, string sourceReason)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));

            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            // sourcereason is written before the request kind is chosen, so both variants carry
            // it.
            systemitCMD.SetAttribute("sourcereason", sourceReason);
            // An empty item list on a SmartRC display becomes a normalize request; a non-SmartRC
            // display gets a live request with an empty matrix instead.
            if (viewPointItems.Count == 0 && isSmartRC)
            {
                systemitCMD.SetAttribute("request", "normalize");
                videowallcommand.AppendChild(systemitCMD);
                XmlElement matrixcommand = commandXmlCMD.CreateElement("normalizecommand");

                videowallcommand.AppendChild(matrixcommand);
            }
            else
            {
                systemitCMD.SetAttribute("request", "live");

                videowallcommand.AppendChild(systemitCMD);

                XmlElement matrixcommand = commandXmlCMD.CreateElement("matrixcommand");
                matrixcommand.SetAttribute("videolayout", videoLayout.ToString());


                // Guid.Empty is written as text when no layout was found.
                matrixcommand.SetAttribute("layoutid", layoutId.ToString());
                matrixcommand.SetAttribute("viewname", name == null ? "" : name);
                matrixcommand.SetAttribute("timetoshow", secondsToShow.ToString());

                foreach (object o in viewPointItems)
                {
                    XmlElement viewitem = commandXmlCMD.CreateElement("viewItem");


                    // Camera slot: id and name both carry the camera Guid, and the header colour
                    // goes out as three 0–255 components.
                    if (o.GetType() == typeof(MapPresetCam))
                    {
                        viewitem.SetAttribute("type", "camera");


                        viewitem.SetAttribute("id", ((MapPresetCam)o).CameraGuid.ToString());
                        viewitem.SetAttribute("name", ((MapPresetCam)o).CameraGuid.ToString());



                        viewitem.SetAttribute("quality", ((MapPresetCam)o).Quality.ToString());

                        viewitem.SetAttribute("headercolor_red", ((MapPresetCam)o).HeaderColor.R.ToString());
                        viewitem.SetAttribute("headercolor_green", ((MapPresetCam)o).HeaderColor.G.ToString());
                        viewitem.SetAttribute("headercolor_blue", ((MapPresetCam)o).HeaderColor.B.ToString());
                        // Non-live cameras become playback items with a start time, a loop window
                        // and the preset name as text.
                        if (!((MapPresetCam)o).IsLiveView)
                        {
                            viewitem.SetAttribute("playback", true.ToString());
                            // An unset PlayTime (DateTime.MinValue) means now. Both branches use
                            // the current culture's default DateTime format.
                            if (((MapPresetCam)o).PlayTime.Ticks == DateTime.MinValue.Ticks)
                            {
                                viewitem.SetAttribute("playtime", DateTime.Now.ToString());


                            }
                            else
                            {
                                viewitem.SetAttribute("playtime", ((MapPresetCam)o).PlayTime.ToString());

                            }
                            // The loop window is split evenly before and after: PlaybackLoopTime
                            // 20000 gives 20000 / 1000 / 2 = 10, so the attribute reads "10,10".
                            viewitem.SetAttribute("loopsec", ((((MapPresetCam)o).PlaybackLoopTime / 1000) / 2).ToString() + "," + ((((MapPresetCam)o).PlaybackLoopTime / 1000) / 2).ToString());
                            viewitem.SetAttribute("text", ((MapPresetCam)o).PresetName);
                        }

                    }
                    else if (o.GetType() == typeof(CarrousselViewItem))
                    {
                        // Carousel slot: one carrousselItem child per camera, with its Guid as id
                        // and name and its dwell time in milliseconds.
                        viewitem.SetAttribute("type", "carroussel");

                        foreach (CarrousselItem item in ((CarrousselViewItem)o).CarrousselItems)
                        {
                            XmlElement carrousselItem = commandXmlCMD.CreateElement("carrousselItem");
                            carrousselItem.SetAttribute("id", item.CamId.ToString());
                            carrousselItem.SetAttribute("name", item.CamId.ToString());
                            carrousselItem.SetAttribute("time", item.TimeMsSeconds.ToString());
                            viewitem.AppendChild(carrousselItem);
                        }
                    }
                    else if (o.GetType() == typeof(SpecialViewItem))
                    {
                        // An empty WebSiteUrl makes a label slot with text, geometry, font,
                        // colours, border and background image; any other URL makes an html slot.
                        if (((SpecialViewItem)o).WebSiteUrl.Equals(string.Empty))
                        {
                            viewitem.SetAttribute("type", "label");
                            viewitem.SetAttribute("labeltext", ((SpecialViewItem)o).Label.LabelText);
                            viewitem.SetAttribute("labelposx", ((SpecialViewItem)o).Label.LabelPosition.X.ToString());
                            viewitem.SetAttribute("labelposy", ((SpecialViewItem)o).Label.LabelPosition.Y.ToString());
                            viewitem.SetAttribute("labelwidth", ((SpecialViewItem)o).Label.LabelSize.Width.ToString());
                            viewitem.SetAttribute("labelheight", ((SpecialViewItem)o).Label.LabelSize.Height.ToString());
                            viewitem.SetAttribute("labelfsize", ((SpecialViewItem)o).Label.FontSize.ToString());
                            viewitem.SetAttribute("labelftype", ((SpecialViewItem)o).Label.FontType.ToString());
                            viewitem.SetAttribute("labelfstyle", ((SpecialViewItem)o).Label.FontStyleString.ToString());

                            viewitem.SetAttribute("labelfgca", ((SpecialViewItem)o).Label.Forcolor.A.ToString());
                            viewitem.SetAttribute("labelfgcr", ((SpecialViewItem)o).Label.Forcolor.R.ToString());
                            viewitem.SetAttribute("labelfgcg", ((SpecialViewItem)o).Label.Forcolor.G.ToString());
                            viewitem.SetAttribute("labelfgcb", ((SpecialViewItem)o).Label.Forcolor.B.ToString());

                            viewitem.SetAttribute("labelbgca", ((SpecialViewItem)o).Label.LabelBackcolor.A.ToString());
                            viewitem.SetAttribute("labelbgcr", ((SpecialViewItem)o).Label.LabelBackcolor.R.ToString());
                            viewitem.SetAttribute("labelbgcg", ((SpecialViewItem)o).Label.LabelBackcolor.G.ToString());
                            viewitem.SetAttribute("labelbgcb", ((SpecialViewItem)o).Label.LabelBackcolor.B.ToString());

                            viewitem.SetAttribute("borderca", ((SpecialViewItem)o).Bordercolor.A.ToString());
                            viewitem.SetAttribute("bordercr", ((SpecialViewItem)o).Bordercolor.R.ToString());
                            viewitem.SetAttribute("bordercg", ((SpecialViewItem)o).Bordercolor.G.ToString());
                            viewitem.SetAttribute("bordercb", ((SpecialViewItem)o).Bordercolor.B.ToString());

                            viewitem.SetAttribute("backimage", ((SpecialViewItem)o).BackImageUrl);
                            viewitem.SetAttribute("backimagelayout", ((SpecialViewItem)o).BackImageLayoutString);
                        }
                        else
                        {
                            viewitem.SetAttribute("type", "html");
                            viewitem.SetAttribute("labeltext", ((SpecialViewItem)o).Label.LabelText);
                            viewitem.SetAttribute("websiteurl", ((SpecialViewItem)o).WebSiteUrl);
                        }
                    }
                    else
                    {
                        // Anything else, including the "Empty" and name strings that the reply
                        // parser stores, is sent as a camera slot with Guid.Empty and no name.
                        viewitem.SetAttribute("type", "camera");
                        viewitem.SetAttribute("id", Guid.Empty.ToString());
                        viewitem.SetAttribute("name", string.Empty);
                    }
                    matrixcommand.AppendChild(viewitem);
                }
                videowallcommand.AppendChild(matrixcommand);
            }
            return commandXmlCMD;
        }

        /// <summary>
        /// Translates a platform view into a live command. Camera, carousel and HTML children
        /// become viewItem elements in child order; children with any other ViewItemId are left
        /// out.
        /// </summary>
        private XmlDocument createLiveViewXmlCommandFromView(Item view, string sourceReason)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", protocolVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemitCMD.SetAttribute("request", "live");
            systemitCMD.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systemitCMD.SetAttribute("sourcereason", sourceReason);
            videowallcommand.AppendChild(systemitCMD);

            XmlElement matrixcommand = commandXmlCMD.CreateElement("matrixcommand");
            // videolayout and timetoshow are both -1 here, and viewitemid carries the view's
            // object id.
            matrixcommand.SetAttribute("videolayout", "-1");
            matrixcommand.SetAttribute("viewname", view.Name == null ? "" : view.Name);

            matrixcommand.SetAttribute("timetoshow", "-1");
            matrixcommand.SetAttribute("viewitemid", view.FQID.ObjectId.ToString());
            ViewAndLayoutItem viewr = view as ViewAndLayoutItem;
            foreach (Item cameraItem in viewr.GetChildren())
            {
                // Each branch ends with continue, so a child is matched as at most one kind.
                if (cameraItem.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                {
                    XmlElement viewitem = commandXmlCMD.CreateElement("viewItem");

                    viewitem.SetAttribute("type", "camera");
                    viewitem.SetAttribute("id", cameraItem.Properties["CameraId"]);
                    viewitem.SetAttribute("name", cameraItem.Name);
                    matrixcommand.AppendChild(viewitem);
                    continue;
                }
                if (cameraItem.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CarrouselBuiltinId.ToString()))
                {

                    XmlNodeList nodeList = null;
                    // Carousel definitions come in two shapes: an "xml" property with
                    // viewitem/iteminfo/carousel-item nodes, or a "carousel-item" property rooted
                    // at carousel-items.
                    if (cameraItem.Properties.ContainsKey("xml"))
                    {
                        XmlDocument itemXml = new XmlDocument();
                        itemXml.LoadXml(cameraItem.Properties["xml"]);
                        XmlNode viewResponse = itemXml.SelectSingleNode("viewitem");
                        XmlNode infoResponse = viewResponse.SelectSingleNode("iteminfo");
                        nodeList = infoResponse.SelectNodes("carousel-item");
                    }
                    else
                    {
                        XmlDocument itemXml = new XmlDocument();
                        itemXml.LoadXml(cameraItem.Properties["carousel-item"]);
                        XmlNode infoResponse = itemXml.SelectSingleNode("carousel-items");
                        nodeList = infoResponse.SelectNodes("carousel-item");
                    }


                    XmlElement viewitem = commandXmlCMD.CreateElement("viewItem");

                    viewitem.SetAttribute("type", "carroussel");
                    foreach (XmlNode node in nodeList)
                    {
                        string deviceid = node.SelectSingleNode("device-id").InnerXml;
                        string deviceName = "";

                        // show-time is in seconds: 5 becomes 5000 ms. A missing or non-numeric
                        // value keeps the 10000 ms default, and the device name is sent empty.
                        int timeInMs = 10000;
                        try
                        {
                            timeInMs = int.Parse(node.SelectSingleNode("show-time").InnerXml) * 1000;
                        }
                        catch (Exception)
                        {
                        }


                        XmlElement carrousselItem = commandXmlCMD.CreateElement("carrousselItem");
                        carrousselItem.SetAttribute("id", deviceid);
                        carrousselItem.SetAttribute("name", deviceName);
                        carrousselItem.SetAttribute("time", timeInMs.ToString());
                        viewitem.AppendChild(carrousselItem);
                    }

                    matrixcommand.AppendChild(viewitem);
                    continue;
                }

                // HTML children take the url attribute of viewitem/iteminfo from the "xml"
                // property; the label text is sent empty.
                if (cameraItem.Properties["ViewItemId"].Equals(ViewAndLayoutItem.HTMLBuiltinId.ToString()))
                {
                    XmlDocument itemXml = new XmlDocument();
                    itemXml.LoadXml(cameraItem.Properties["xml"]);
                    XmlNode viewResponse = itemXml.SelectSingleNode("viewitem");
                    XmlNode infoResponse = viewResponse.SelectSingleNode("iteminfo");

                    string url = infoResponse.Attributes["url"].InnerText;

                    XmlElement viewitem = commandXmlCMD.CreateElement("viewItem");
                    viewitem.SetAttribute("type", "html");
                    viewitem.SetAttribute("labeltext", "");
                    viewitem.SetAttribute("websiteurl", url);

                    matrixcommand.AppendChild(viewitem);
                    continue;
                }

            }

            videowallcommand.AppendChild(matrixcommand);
            return commandXmlCMD;
        }

        /// <summary>
        /// Entries whose runtime type is exactly object[] supply element 0 as camera id and element
        /// 1 as slot index; any other entry yields a viewItem with no attributes.
        /// </summary>
        private XmlDocument createLiveViewInsertXmlCommand(int systemScreenIndex, List<object[]> camindexList)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            // The version is a fixed value here rather than protocolVersion.
            systemitCMD.SetAttribute("version", "3.0");
            systemitCMD.SetAttribute("request", "live");
            systemitCMD.SetAttribute("monitorid", systemScreenIndex.ToString());


            videowallcommand.AppendChild(systemitCMD);

            XmlElement matrixcommand = commandXmlCMD.CreateElement("matrixcommand");
            matrixcommand.SetAttribute("videolayout", "-1");
            matrixcommand.SetAttribute("storeactualview", "0");
            matrixcommand.SetAttribute("replace", "1");

            foreach (Object camObj in camindexList)
            {
                XmlElement viewitem = commandXmlCMD.CreateElement("viewItem");
                if (camObj.GetType() == typeof(object[]))
                {
                    viewitem.SetAttribute("type", "camera");
                    viewitem.SetAttribute("id", ((object[])camObj)[0].ToString());
                    viewitem.SetAttribute("index", ((object[])camObj)[1].ToString());
                    viewitem.SetAttribute("name", "");
                }
                matrixcommand.AppendChild(viewitem);
            }
            videowallcommand.AppendChild(matrixcommand);
            return commandXmlCMD;
        }

        /// <summary>
        /// Asks for an empty layout chosen by number, sent as the layout attribute, with
        /// storeactualview set to 1.
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, int viewColumns)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", "3.0");
            systemitCMD.SetAttribute("storeactualview", "1");
            systemitCMD.SetAttribute("request", "setlayout");
            systemitCMD.SetAttribute("monitorid", monitorIndex.ToString());
            systemitCMD.SetAttribute("layout", viewColumns.ToString());

            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        /// <summary>
        /// Guid variant: sends layoutid instead of layout, with its own fixed version value.
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, Guid viewLayoutId)
        {
            XmlDocument commandXmlCMD = new XmlDocument();
            XmlNode docMode = commandXmlCMD.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            commandXmlCMD.AppendChild(docMode);

            XmlElement videowallcommand = commandXmlCMD.CreateElement("videowallcommand");


            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            commandXmlCMD.AppendChild(videowallcommand);


            XmlElement systemitCMD = commandXmlCMD.CreateElement("systeminit");
            systemitCMD.SetAttribute("version", "4.0");
            systemitCMD.SetAttribute("storeactualview", "1");
            systemitCMD.SetAttribute("request", "setlayout");
            systemitCMD.SetAttribute("monitorid", monitorIndex.ToString());
            systemitCMD.SetAttribute("layoutid", viewLayoutId.ToString());
            

            videowallcommand.AppendChild(systemitCMD);
            return commandXmlCMD;
        }

        /// <summary>
        /// Handles each communicator reply under lockObject. A prefix chain sets connection,
        /// authorization and status text, and a separate check then parses any matrixcommand XML
        /// into the current layout, view and item state.
        /// </summary>
        private void X_Display_responseEvent(object sender, ResponseEvent e)
        {

            lock (lockObject)
            {

                string response = e.Response;
                // OK marks the display reachable, authorized and initialized, and switches the
                // status text to connected.
                if (response.StartsWith("OK"))
                {
                    if (base.IsNotAuthorized)
                        base.IsNotAuthorized = false;

                    if (!base.Initialized)
                        base.Initialized = true;

                    if (isSmartRC)
                    {
                        this.StatusMessage = MapContentControlResources.MonitorPrevLblConnectedTo + _MonitorAddress + " / M: " + base.SystemScreenIndex.ToString();
                    }
                    else
                    {
                        this.StatusMessage = MapContentControlResources.MonitorPrevLblConnectedTo + _MonitorAddress;
                    }

                }
                else if (response.StartsWith("NOK") && !response.Contains("Authentication failed!"))
                {
                    // NOK without an authentication failure counts as a connection failure: the
                    // display becomes uninitialized but not unauthorized.
                    if (base.IsNotAuthorized)
                        base.IsNotAuthorized = false;

                    if (base.Initialized)
                        base.Initialized = false;

                    if (isSmartRC)
                    {
                        // A PROTOCOL ERROR from a SmartRC display adds a hint that contradicts the
                        // local SSL setting: with SSL on, the text says the display is not using
                        // SSL, and the reverse.
                        if (response.Contains("PROTOCOL ERROR"))
                        {
                            if (_IsSSL)
                            {
                                this.StatusMessage = MapContentControlResources.MonitorPrevLblFailedToConnect + "\n" + _MonitorAddress + " / M: " + base.SystemScreenIndex.ToString() + "\nSmartRC is not using SSL!";
                            }
                            else
                            {
                                this.StatusMessage = MapContentControlResources.MonitorPrevLblFailedToConnect + "\n" + _MonitorAddress + " / M: " + base.SystemScreenIndex.ToString() + "\nSmartRC is using SSL!";
                            }
                        }
                        else
                        {
                            this.StatusMessage = MapContentControlResources.MonitorPrevLblFailedToConnect + "\n" + _MonitorAddress + " / M: " + base.SystemScreenIndex.ToString() + "\n";
                        }
                    }
                    else
                    {
                        this.StatusMessage = MapContentControlResources.MonitorPrevLblFailedToConnect + "\n" + _MonitorAddress + "\n" + MapContentControlResources.MonitorPrevLblPressRefreshToRetry;
                    }
                }
                else if (response.StartsWith("BLOCKED") || response.Contains("Authentication failed!"))
                {
                    // BLOCKED, or any reply mentioning an authentication failure, sets both
                    // IsNotAuthorized and Initialized, so the display counts as reached but
                    // refused.
                    if (!base.IsNotAuthorized)
                        base.IsNotAuthorized = true;

                    if (!base.Initialized)
                        base.Initialized = true;

                    this.StatusMessage = MapContentControlResources.MonitorPrevLblNotAuthorized;
                }
                else if (response.StartsWith("NOTCONNECTED"))
                {
                    // NOTCONNECTED clears both flags without checking them first and shows the
                    // display name with its address and screen index.
                    base.IsNotAuthorized = false;
                    base.Initialized = false;
                    this.StatusMessage = this.Name + "\n" + _MonitorAddress + " / M: " + base.SystemScreenIndex.ToString() + "\n" + MapContentControlResources.MonitorPrevLblNotConnected;
                }
                else if (response.StartsWith("<VideoWallLayouts>"))
                {

                    try
                    {
                        string endTag = "</VideoWallLayouts>";
                        // Cuts the reply at the end of </VideoWallLayouts>. The layout XML is
                        // parsed, and the rest stays in response so the matrixcommand check below
                        // can still read it. With no end tag, IndexOf gives -1 and the cut is 18
                        // characters long, which cannot parse, so the catch runs.
                        string xmlLayoutString = response.Substring(0, response.IndexOf(endTag) + endTag.Length);

                        response = response.Remove(0, response.IndexOf(endTag) + endTag.Length);

                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xmlLayoutString);

                        List<CustomLayout> customLayouts = LayoutReader.getLayoutsFromXml(doc);
                        // Cached layouts are replaced only by a longer list: 0 cached and 5
                        // received replaces them, while 5 and 5 keeps the old list.
                        if (customLayouts.Count > CustomLayouts.Count)
                            CustomLayouts = customLayouts;

                        base.IsNotAuthorized = false;

                        base.Initialized = true;
                    }
                    catch (Exception ex)
                    {
                        // A parse failure still marks the display initialized and authorized.
                        Console.WriteLine(ex.Message);
                        base.IsNotAuthorized = false;

                        base.Initialized = true;
                    }
                }

                // Runs independently of the chain above, so one reply can both report status and
                // carry matrix state.
                if (response.Contains("matrixcommand"))
                {
                    if (response.StartsWith("CMD"))
                    {
                        // A CMD line is stripped up to and including its first CRLF; with no CRLF,
                        // IndexOf returns -1 and only the first character is dropped.
                        response = response.Substring(response.IndexOf("\r\n") + 2);
                    }
                    if (base.IsNotAuthorized)
                        base.IsNotAuthorized = false;

                    if (!base.Initialized)
                        base.Initialized = true;

                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        // CRLFs are removed before parsing. An exception not caught by an inner
                        // try ends the parse here; by then CurrentDisplayedSystemMonitorView and
                        // the rectangles may already be updated, while the layout id, items, view
                        // name and view id are not.
                        doc.LoadXml(response.Replace("\r\n", ""));
                        int videolayout = 0;
                        string viewname = "";
                        Guid viewId = Guid.Empty;
                        List<object> displayedCameras = new List<object>();
                        XmlNode rootNode = doc.SelectSingleNode("videowallcommand");
                        XmlNode systeminitNode = rootNode.SelectSingleNode("systeminit");
                        XmlNode matrixcommandNode = rootNode.SelectSingleNode("matrixcommand");

                        // videolayout is required: a missing or non-integer value aborts the whole
                        // parse.
                        videolayout = int.Parse(matrixcommandNode.Attributes["videolayout"].InnerText);

                        // viewname is optional and stays empty when absent.
                        try
                        {
                            viewname = matrixcommandNode.Attributes["viewname"].InnerText;
                        }
                        catch (Exception ex)
                        {
                        }

                        viewId = Guid.Empty;
                        // Cleared before the lookup, so a reply without a resolvable viewid leaves
                        // no earlier platform view in place.
                        CurrentDisplayedSystemMonitorView = null;


                        try
                        {
                            // viewid is optional. If it fails to parse, viewId stays Guid.Empty;
                            // if the lookup throws, viewId keeps the parsed value but no view item
                            // is set.
                            if (matrixcommandNode.Attributes["viewid"] != null)
                            {
                                viewId = Guid.Parse(matrixcommandNode.Attributes["viewid"].InnerText);

                            }
                            if (!viewId.Equals(Guid.Empty))
                            {
                                Item viewItem = VideoOS.Platform.Configuration.Instance.GetItem(viewId, VideoOS.Platform.Kind.View);
                                if (viewItem != null)
                                    CurrentDisplayedSystemMonitorView = viewItem as ViewAndLayoutItem;

                            }
                        }
                        catch (Exception ex)
                        {
                        }

                        // Each rect becomes a Rectangle from x, y, w and h. A reply with no layout
                        // element stores an empty list, and a bad rect attribute leaves the
                        // previous rectangles in place.
                        try
                        {
                            XmlNode layoutNode = matrixcommandNode.SelectSingleNode("layout");
                            List<Rectangle> rect = new List<Rectangle>();
                            if (layoutNode != null)
                            {
                                XmlNodeList rectangles = layoutNode.SelectNodes("rect");
                                foreach (XmlNode rectangle in rectangles)
                                {
                                    int x = int.Parse(rectangle.Attributes["x"].InnerText);
                                    int y = int.Parse(rectangle.Attributes["y"].InnerText);
                                    int w = int.Parse(rectangle.Attributes["w"].InnerText);
                                    int h = int.Parse(rectangle.Attributes["h"].InnerText);
                                    rect.Add(new Rectangle(x, y, w, h));
                                }
                            }
                            _CurrentLayoutRectangles = rect;
                        }
                        catch (Exception ex)
                        {
                        }

                        // Item types map to objects: camera and specialviewitem become
                        // MapPresetCam, carroussel a CarrousselViewItem, label and html a
                        // SpecialViewItem, empty the string "Empty" and unknown its name. Other
                        // types are skipped, so later items move down one position in the list.
                        XmlNodeList viewItemNodes = matrixcommandNode.SelectNodes("viewItem");
                        foreach (XmlNode viewItem in viewItemNodes)
                        {
                            string viewtype = viewItem.Attributes["type"].InnerText;

                            if (viewtype.Equals("camera"))
                            {
                                Guid id = new Guid(viewItem.Attributes["id"].InnerText);

                                // Only the id comes from the reply; the remaining constructor
                                // arguments are fixed values.
                                MapPresetCam cam = new MapPresetCam(   id, "",       100, Color.Black,                       true, DateTime.MinValue,    0     );
                                displayedCameras.Add(                 cam);
                            }
                            else if (viewtype.Equals("empty"))
                            {
                                // Empty slots are stored as the string "Empty" so they still take
                                // a position in the list.
                                displayedCameras.Add("Empty");
                            }
                            else if (viewtype.Equals("unknown"))
                            {
                                string name = viewItem.Attributes["name"].InnerText;
                                displayedCameras.Add(name);
                            }
                            else if (viewtype.Equals("carroussel"))
                            {
                                XmlNodeList CarrousselItems = viewItem.SelectNodes("carrousselItem");
                                List<CarrousselItem> carItems = new List<CarrousselItem>();
                                foreach (XmlNode carrouselItem in CarrousselItems)
                                {
                                    Guid id = new Guid(carrouselItem.Attributes["id"].InnerText);
                                    int timeInMs = int.Parse(carrouselItem.Attributes["time"].InnerText);
                                    carItems.Add(new CarrousselItem(id, timeInMs));
                                }
                                displayedCameras.Add(new CarrousselViewItem(carItems));
                            }
                            else if (viewtype.Equals("label"))
                            {
                                string text = viewItem.Attributes["labeltext"].InnerText;
                                SpecialViewItem specialViewItem = new SpecialViewItem(text);


                                // Each optional label attribute is read in its own try, so a
                                // missing or bad one keeps the SpecialViewItem default while the
                                // rest still apply.
                                try
                                {
                                    Point p = new Point(int.Parse(viewItem.Attributes["labelposx"].InnerText), int.Parse(viewItem.Attributes["labelposy"].InnerText));
                                    specialViewItem.Label.LabelPosition = p;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Size si = new Size(int.Parse(viewItem.Attributes["labelwidth"].InnerText), int.Parse(viewItem.Attributes["labelheight"].InnerText));
                                    specialViewItem.Label.LabelSize = si;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    int fsize = int.Parse(viewItem.Attributes["labelfsize"].InnerText);
                                    specialViewItem.Label.FontSize = fsize;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    string ftype = viewItem.Attributes["labelftype"].InnerText;
                                    specialViewItem.Label.FontType = ftype;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    string fstyle = viewItem.Attributes["labelfstyle"].InnerText;
                                    specialViewItem.Label.FontStyleString = fstyle;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Color f = Color.FromArgb(int.Parse(viewItem.Attributes["labelfgca"].InnerText), int.Parse(viewItem.Attributes["labelfgcr"].InnerText), int.Parse(viewItem.Attributes["labelfgcg"].InnerText), int.Parse(viewItem.Attributes["labelfgcb"].InnerText));
                                    specialViewItem.Label.Forcolor = f;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Color b = Color.FromArgb(int.Parse(viewItem.Attributes["labelbgca"].InnerText), int.Parse(viewItem.Attributes["labelbgcr"].InnerText), int.Parse(viewItem.Attributes["labelbgcg"].InnerText), int.Parse(viewItem.Attributes["labelbgcb"].InnerText));
                                    specialViewItem.Label.LabelBackcolor = b;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Color b = Color.FromArgb(int.Parse(viewItem.Attributes["backca"].InnerText), int.Parse(viewItem.Attributes["backcr"].InnerText), int.Parse(viewItem.Attributes["backcg"].InnerText), int.Parse(viewItem.Attributes["backcb"].InnerText));
                                    specialViewItem.Backcolor = b;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Color b = Color.FromArgb(int.Parse(viewItem.Attributes["borderca"].InnerText), int.Parse(viewItem.Attributes["bordercr"].InnerText), int.Parse(viewItem.Attributes["bordercg"].InnerText), int.Parse(viewItem.Attributes["bordercb"].InnerText));
                                    specialViewItem.Bordercolor = b;
                                }
                                catch (Exception ex)
                                {
                                }

                                // The background image is loaded as a Bitmap from the file name
                                // given. If loading fails, BackImageUrl is already set, but the
                                // image and the layout string are not.
                                try
                                {
                                    string ftype = viewItem.Attributes["backimage"].InnerText;
                                    specialViewItem.BackImageUrl = ftype;

                                    Bitmap bitMap = new Bitmap(ftype, false);
                                    specialViewItem.BackImage = bitMap;
                                    
                                    string backImageLayout = viewItem.Attributes["backimagelayout"].InnerText;
                                    specialViewItem.BackImageLayoutString = backImageLayout;
                                }
                                catch (Exception ex)
                                {
                                }



                                displayedCameras.Add(specialViewItem);


                            }
                            else if (viewtype.Equals("html"))
                            {
                                SpecialViewItem specialViewItem = new SpecialViewItem("");


                                specialViewItem.WebSiteUrl = viewItem.Attributes["websiteurl"].InnerText;


                                displayedCameras.Add(specialViewItem);


                            }
                            else if (viewtype.Equals("specialviewitem"))
                            {

                                // Playback item: the loop time in ms is the sum of the before and
                                // after seconds times 1000, so 10 and 5 give 15000.
                                Guid id = new Guid(viewItem.Attributes["CameraId"].InnerText);
                                int lopSecs = int.Parse(viewItem.Attributes["loopSecondsBefore"].InnerText) * 1000 + int.Parse(viewItem.Attributes["loopSecondsAfter"].InnerText) * 1000;
                                // playtime is parsed with the current culture, which matches the
                                // default format the command builder writes.
                                DateTime time = DateTime.Parse(viewItem.Attributes["playtime"].InnerText);


                                MapPresetCam cam = new MapPresetCam(   id,     "",       100, Color.Black,                        false, time,                lopSecs              );
                                displayedCameras.Add(                 cam);
                            }
                        }


                        CurrentDisplayedLayoutId = videolayout;

                        // Items are replaced only when the viewItem XML differs from the last
                        // accepted reply, compared node by node on OuterXml, so an unchanged reply
                        // keeps the same list object.
                        if (CurrentDisplayedCamerasXmlNode == null || !AreXmlNodeListsEqual(viewItemNodes, CurrentDisplayedCamerasXmlNode))
                        {

                            CurrentDisplayedCamerasXmlNode = viewItemNodes;
                            CurrentDisplayedCameras = displayedCameras;
                        }


                        // View name and id are updated on every parsed reply, unlike the items.
                        CurrentDisplayedViewName = viewname;
                        _CurrentViewId = viewId;

                        try
                        {

                            // isSmartRC is cleared and then read from the reply, so each matrix
                            // reply can switch the mode. A reply without systemconfig throws after
                            // the clear and leaves isSmartRC false.
                            XmlNode systemconfigNode = rootNode.SelectSingleNode("systemconfig");
                            isSmartRC = false;
                            if (systemconfigNode.Attributes["isSmartRC"] != null)
                            {
                                isSmartRC = bool.Parse(systemconfigNode.Attributes["isSmartRC"].InnerText);
                            }
                            // Non-SmartRC replies refresh the presentation mirrors. SmartRC
                            // replies instead clear seven Allow flags and leave full screen, mouse
                            // control and remote view as they were.
                            if (!isSmartRC)
                            {
                                // If any of these six attributes is missing, the rest of
                                // systemconfig handling is aborted; assignments already made stay.
                                this.isFullScreen = systemconfigNode.Attributes["isfullscreen"].InnerText.Equals("true");
                                this.keepAspect = systemconfigNode.Attributes["keepaspect"].InnerText.Equals("true");
                                this.showHeader = systemconfigNode.Attributes["showheader"].InnerText.Equals("true");
                                this.showIndicator = systemconfigNode.Attributes["showindicator"].InnerText.Equals("true");
                                this.showFramerate = systemconfigNode.Attributes["showframerate"].InnerText.Equals("true");
                                this.showCameraName = systemconfigNode.Attributes["showcameraname"].InnerText.Equals("true");

                                try
                                {
                                    // protocolVersion is updated from the reply and used by later
                                    // commands; border style, audio and playback are read only
                                    // from version 2.5 on.
                                    this.protocolVersion = float.Parse(systemconfigNode.Attributes["protocolversion"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                    if (this.protocolVersion >= 2.5f)
                                    {
                                        string formborderstyle = systemconfigNode.Attributes["formborderstyle"].InnerText;
                                        setBorderStyleFromString(formborderstyle);

                                        this.genericAudio = bool.Parse(systemconfigNode.Attributes["audio"].InnerText);

                                        this.playbackShift = int.Parse(systemconfigNode.Attributes["playback"].InnerText);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            } else
                            {
                                //Set standard settings when in SmartRC mode.

                                AllowShowHeader = false; 
                                AllowShowIndcator = false; 
                                AllowShowCameraName = false; 
                                AllowAudioOnOff = false;                                
                                AllowSwitchKeepAspect = false;
                                AllowSwitchBorder = false;
                                AllowShowFramerate = false;
                            }                               

                        }
                        catch (Exception ex)
                        {
                        }

                    }
                    catch (Exception ex)
                    {
                    }

                }
            }
        }

        /// <summary>
        /// Equal when both lists have the same count and matching OuterXml at every position; order
        /// matters.
        /// </summary>
        private bool AreXmlNodeListsEqual(XmlNodeList list1, XmlNodeList list2)
        {
            if (list1.Count != list2.Count) return false;
            
            for (int i = 0; i < list1.Count; ++i)
            {
                if (list1[i].OuterXml != list2[i].OuterXml)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// An unknown string leaves formBorderStyle unchanged.
        /// </summary>
        private void setBorderStyleFromString(string bordertype)
        {
            if (bordertype.Equals("none"))
            {
                formBorderStyle = FormBorderStyle.None;
            }
            else if (bordertype.Equals("sizable"))
            {
                formBorderStyle = FormBorderStyle.Sizable;
            }
            else if (bordertype.Equals("sizabletool"))
            {
                formBorderStyle = FormBorderStyle.SizableToolWindow;
            }
        }

        /// <summary>
        /// Starts the communicator's observer only while uninitialized; the constructor calls this
        /// right after clearing Initialized.
        /// </summary>
        private void initializeMonitorViewObserver()
        {
            if (!Initialized)
            {
                tcpCommunicator.StartMonitorViewObserver();
            }
        }

        public void stopMonitorViewObserver()
        {
            tcpCommunicator.StopMonitorViewObserver();
        }

        /// <summary>
        /// Stops the observer, then detaches the handler, then shuts down the communicator, so the
        /// handler is detached before the communicator shuts down.
        /// </summary>
        internal void shutDown()
        {
            stopMonitorViewObserver();
            // A new delegate for the same instance method compares equal, so this removes the
            // handler attached in the constructor.
            tcpCommunicator.ResponseEvent -= new ResponseEventHandler(this.X_Display_responseEvent);
            tcpCommunicator.Shutdown();
        }
    }
}
