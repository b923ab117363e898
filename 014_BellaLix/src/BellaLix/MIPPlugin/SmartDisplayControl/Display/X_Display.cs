/*
 * Drives one remote video-wall display through an XML command protocol. Each send method builds a
 * videowallcommand document, adds a Base64 user:password authorization attribute when
 * authentication is on, and passes its InnerXml with the http or https address to a
 * TCPCommunicator. Replies arrive through the communicator's ResponseEvent, where
 * X_Display_responseEvent updates connection state under a lock. For matrixcommand replies it also
 * rebuilds the current rectangles, items, view id and display options. View-changing methods keep
 * Current and Restore copies of that state so sendRestoreViewCommand can bring a replaced manual
 * view back, and they clear the per-item fullscreen tracker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Linq;
using System.Text;

using VideoOS.Platform;
using VideoOS.Platform.Client;

using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display
{
    /// <summary>
    /// Extends the Monitor base. This class sets the inherited Initialized, IsNotAuthorized,
    /// StatusMessage, CurrentDisplayedCameras, CurrentDisplayedViewName and
    /// CurrentDisplayedSystemMonitorView members as commands are sent and replies are parsed, and
    /// reads SystemScreenIndex and Name to address and label the display.
    /// </summary>
    public class X_Display : Monitor
    {
        #region Fields

        /// <summary>
        /// Set by the constructor, then overwritten by every matrixcommand reply that carries a
        /// systemconfig element. It becomes false when that element lacks an isSmartRC attribute.
        /// It selects the status text format, the normalize branch for empty views in
        /// createLiveViewXmlCommand, and the proxy form of the screenshot URL.
        /// </summary>
        private bool isSmartRC = false;
        /// <summary>
        /// Holds the viewItem node list from the last reply whose items were accepted. It is null
        /// until the first matrixcommand reply. The next reply's list is compared against it by
        /// attributes to decide whether CurrentDisplayedCameras is replaced.
        /// </summary>
        public XmlNodeList CurrentDisplayedCamerasXmlNode { get; private set; }
        /// <summary>
        /// Sent as the version attribute of most commands, formatted in invariant culture, so 6.0f
        /// is written as "6". Non-SmartRC replies overwrite it with their protocolversion
        /// attribute. A value of 2.5 or higher makes the reply parser also read border style, audio
        /// and playback.
        /// </summary>
        private float protocolVersion = 6.0f;
        /// <summary>
        /// Chooses the https prefix over http whenever the address is rebuilt in the constructor or
        /// in the MonitorIp and MonitorPort setters.
        /// </summary>
        private bool _IsSSL;

        /// <summary>
        /// Default port only until the constructor assigns the port argument.
        /// </summary>
        private int _MonitorPort = 4040;
        /// <summary>
        /// Backing list for both VideoLayouts and CustomLayouts. It may be null: VideoLayouts
        /// returns null as is, while the CustomLayouts getter replaces null with a new empty list.
        /// </summary>
        private List<CustomLayout> _VideoLayouts = null;

        /// <summary>
        /// Scheme, host, a colon and the port joined into one string. Every send method passes it
        /// to the communicator, and status messages and the non-proxy screenshot URL are built from
        /// it.
        /// </summary>
        private string _MonitorAddress = null;

        private string _MonitorIp = null;

        /// <summary>
        /// Id of the view reported by the last accepted reply. Guid.Empty when the reply has no
        /// usable viewid, and also after a close or a restore of a saved view.
        /// </summary>
        private Guid _CurrentViewId = Guid.Empty;

        /// <summary>
        /// View to reactivate on the next restore. sendRestoreViewCommand looks it up as a
        /// configured View before falling back to the saved item list.
        /// </summary>
        private Guid _RestoreViewId = Guid.Empty;

        /// <summary>
        /// The alarm type is never copied into the restore fields: close and restore skip saving
        /// while it is the current type, so a view shown for an alarm cannot be restored later.
        /// </summary>
        public static string DISPLAYEDTYPE_ALARM = "Alarm Camera live view";

        /// <summary>
        /// Default displayed type for both current and restore state, and the value the current
        /// type is reset to after close and restore.
        /// </summary>
        public static string DISPLAYEDTYPE_MANUAL = "Multi Camera live view";

        /// <summary>
        /// Local copy of the display window border. It is set by sendRpcCommand_FormBorderStyle and
        /// by replies with protocol version 2.5 or higher.
        /// </summary>
        private FormBorderStyle formBorderStyle = FormBorderStyle.Sizable;

        /// <summary>
        /// Playback offset in seconds last sent or reported; -1 means live mode, the value
        /// sendRpcCommand_LiveMode writes.
        /// </summary>
        private int playbackShift = -1;

        /// <summary>
        /// Permission flags read through the Allow* properties. A reply from a SmartRC display sets
        /// header, indicator, camera name, audio, keep-aspect, border and framerate permissions to
        /// false, and nothing in this class sets them back to true.
        /// </summary>
        private bool allowShowHeader = true;
        private bool allowShowIndcator = true;
        private bool allowShowCameraName = true;
        private bool allowSwitchFullScreen = true;
        private bool allowSwitchBorder = true;
        private bool allowSwitchKeepAspect = true;
        private bool allowAudioOnOff = true;
        private bool allowSendEmptyView = true;
        private bool allowChangeViews = true;
        //Show @ Monitor
        private bool isFullScreen;
        /// <summary>
        /// These flags, with isFullScreen above, mirror display options. The sendRpcCommand_*
        /// methods invert them locally before sending a toggle, and non-SmartRC replies overwrite
        /// them with whether the matching systemconfig attribute equals "true".
        /// </summary>
        private bool keepAspect;
        private bool showHeader;
        private bool showIndicator;
        private bool showFramerate;
        private bool showCameraName;
        private bool genericAudio;
        /// <summary>
        /// Layout number from the videolayout attribute of the last accepted reply. It is -2 after
        /// a close or a restore of a view, and -1 is treated as no layout by
        /// getCurrentCustomLayoutById.
        /// </summary>
        private int _CurrentDisplayedLayoutId;

        // LayoutRectangles
        private List<Rectangle> _CurrentLayoutRectangles = new List<Rectangle>();

        // Restore Displayed Cameras
        private List<object> _RestoreDisplayedDevices = new List<object>();


        /// <summary>
        /// Layout number saved for restore. Close and restore fill it, but restore itself does not
        /// read it when it resends items.
        /// </summary>
        private int _RestoreDisplayedLayoutId;

        /// <summary>
        /// Layout rectangles saved for restore. searchLayoutByRectangles removes its marker
        /// rectangle from this list before it matches the rest against the known view layouts.
        /// </summary>
        private List<Rectangle> restoredLayoutRectangles = new List<Rectangle>();

        // Type
        private string _CurrentDisplayedType = DISPLAYEDTYPE_MANUAL;

        /// <summary>
        /// Displayed type saved for restore, passed back as the displayed type when saved items are
        /// resent.
        /// </summary>
        private string _RestoreDisplayedType = DISPLAYEDTYPE_MANUAL;

        /// <summary>
        /// Credentials used only when _UseAuthentication is true. Both are trimmed and joined into
        /// the authorization attribute of every command.
        /// </summary>
        private string _User = string.Empty;

        private string _Password = String.Empty;

        private bool _UseAuthentication = false;

        private bool allowRemoteControl = false;

        #region LayoutStuff
        private bool allowShowFramerate;

        #endregion

        /// <summary>
        /// Serialises X_Display_responseEvent, so two replies are never parsed into the
        /// current-state fields at the same time.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// When set together with isSmartRC, GetScreenshotUrl goes through the controller proxy
        /// path and passes _targetControllerInstance as the instance query value. The setter keeps
        /// that instance string from being null.
        /// </summary>
        private bool _useControllerProxy = false;
        private string _targetControllerInstance = string.Empty;

        /// <summary>
        /// Created in the constructor and bound to this display. Every command goes through it, and
        /// its ResponseEvent feeds the reply parser until shutDown unsubscribes.
        /// </summary>
        private TCPCommunicator tcpCommunicator;

        private bool isStopping;

        /// <summary>
        /// Default playback offset in seconds, exposed through PlaybackShiftDefault. Nothing in
        /// this class sends it on its own.
        /// </summary>
        private int playbackShiftDefault =20;
        /// <summary>
        /// Tracks which layout slot was last switched to item fullscreen. Null means no slot was
        /// toggled since the last view change, and every view-changing command sets it back to
        /// null.
        /// </summary>
        private FullScreenItemTracker fullScreenItemTracker;

        #endregion Fields

        #region Event related Declarations

        public event ResponseEventHandler responseEvent;

        #endregion EventProcessing

        /// <summary>
        /// Stores the connection settings and builds the address from them. For example, SSL on
        /// with port 4040 gives the https prefix, the host, a colon and 4040. The initial status
        /// text adds " / M: " and the screen index only for SmartRC displays. The communicator is
        /// subscribed last, so the address and status are already in place before any reply can be
        /// handled.
        /// </summary>
        public X_Display(DisplayType type,
                         string name,
                         Guid id,
                         int systemScreenIndex,
                         int index,
                         int indexRow,
                         bool visible,
                         string url,
                         int port,
                         bool isSmartRc,
                         bool isSSL,
                         bool useAuth,
                         string user,
                         string pass) : base(type, name, id, systemScreenIndex, index, indexRow, visible)
        {
            Initialized = false;
            IsNotAuthorized = false;
            isSmartRC = isSmartRc;
            _IsSSL = isSSL;
            _UseAuthentication = useAuth;
            _User = user;
            _Password = pass;
            _MonitorIp = url;
            _MonitorPort = port;

            // Plain http unless SSL is requested; the same choice is repeated in the MonitorIp and
            // MonitorPort setters.
            string prefix = "http://";
            if (isSSL)
            {
                prefix = "https://";
            }
            _MonitorAddress = prefix + _MonitorIp + ":" + _MonitorPort.ToString();
            if (isSmartRC)
            {
                StatusMessage = "Connecting to \n" + _MonitorAddress + " / M: " + SystemScreenIndex.ToString();
            }
            else
            {
                StatusMessage = "Connecting to \n" + _MonitorAddress;
            }
            // Pairs with shutDown, which removes this same handler before shutting the
            // communicator down.
            tcpCommunicator = new TCPCommunicator(this);
            tcpCommunicator.ResponseEvent += X_Display_responseEvent;
        }

        /// <summary>
        /// Forwards to the communicator; how the observer runs is decided there.
        /// </summary>
        public void startMonitorViewObserver()
        {
            tcpCommunicator.StartMonitorViewObserver();
        }

        public void stopMonitorViewObserver()
        {
            tcpCommunicator.StopMonitorViewObserver();
        }

        /// <summary>
        /// Unsubscribes before calling Shutdown, so replies raised while the communicator stops no
        /// longer reach the parser or change this display's state.
        /// </summary>
        internal void shutDown()
        {
            tcpCommunicator.ResponseEvent -= X_Display_responseEvent;
            tcpCommunicator.Shutdown();
        }

        #region PROPERTIES
        /// <summary>
        /// Setting the IP rebuilds MonitorAddress from the current SSL flag and port. Setting IsSSL
        /// alone does not rebuild it, so the old scheme stays until the IP or port is set again.
        /// </summary>
        public string MonitorIp
        {
            get { return _MonitorIp; }
            set
            {
                this._MonitorIp = value;
                string prefix = "http://";
                if (_IsSSL)
                {
                    prefix = "https://";
                }
                _MonitorAddress = prefix + this._MonitorIp + ":" + _MonitorPort.ToString();
            }
        }

        /// <summary>
        /// Same rebuild as the MonitorIp setter, using the stored IP and the SSL flag.
        /// </summary>
        public int MonitorPort
        {
            get { return _MonitorPort; }
            set
            {
                this._MonitorPort = value;
                string prefix = "http://";
                if (_IsSSL)
                {
                    prefix = "https://";
                }
                _MonitorAddress = prefix + this._MonitorIp + ":" + _MonitorPort.ToString();
            }
        }

        /// <summary>
        /// Returns the backing list as is, which may be null, unlike CustomLayouts, which creates
        /// an empty list when it is null.
        /// </summary>
        public List<CustomLayout> VideoLayouts
        {
            get { return _VideoLayouts; }
            set { _VideoLayouts = value; }
        }
        public bool IsSmartRC
        {
            get { return isSmartRC; }
            set { isSmartRC = value; }
        }

        public bool IsSSL
        {
            get { return _IsSSL; }
            set { _IsSSL = value; }
        }

        public bool UseAuthentication
        {
            get { return _UseAuthentication; }
            set { _UseAuthentication = value; }
        }

        public string User
        {
            get { return _User; }
            set { _User = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Read-only; it changes only through the MonitorIp and MonitorPort setters or the
        /// constructor.
        /// </summary>
        public string MonitorAddress
        {
            get { return _MonitorAddress; }
        }
        #endregion PROPERTIES
        /// <summary>
        /// Sends a systeminfo request and discards the communicator's return value. The fullscreen
        /// tracker is cleared first, so the next item fullscreen toggle starts over.
        /// </summary>
        internal void sendInitializationCommand()
        {
            fullScreenItemTracker = null;
            tcpCommunicator.SendCommandXml(_MonitorAddress, createInitializationXmlCommand().InnerXml);
        }

        /// <summary>
        /// Sends a layout request and returns whatever the communicator returns. A reply starting
        /// with &lt;VideoWallLayouts&gt; is parsed by the response handler into CustomLayouts.
        /// </summary>
        internal string sendGetLayoutsCommand()
        {
            return tcpCommunicator.SendCommandXml(_MonitorAddress, createGetLayoutXmlCommand().InnerXml);
        }

        /// <summary>
        /// Builds a setlayout command with protocol version fixed at 3.0 and storeactualview set to
        /// 1, using the numeric layout, for the display's own screen index.
        /// </summary>
        internal string sendCreateViewToInsertCommand(int layout)
        {
            fullScreenItemTracker = null;
            string cmdstring = createEmptyLayoutViewCommand(SystemScreenIndex, layout).InnerXml;
            return tcpCommunicator.SendCommandXml(_MonitorAddress, cmdstring);
        }

        /// <summary>
        /// Guid variant of the setlayout command: protocol version 4.0 and a layoutid attribute in
        /// place of the numeric layout.
        /// </summary>
        internal string sendCreateViewToInsertCommand(Guid id)
        {
            fullScreenItemTracker = null;
            string cmdstring = createEmptyLayoutViewCommand(SystemScreenIndex, id).InnerXml;
            return tcpCommunicator.SendCommandXml(_MonitorAddress, cmdstring);
        }

        /// <summary>
        /// Sends resetview and clears the fullscreen tracker. The local current and restore fields
        /// are left for the next reply to update.
        /// </summary>
        internal string sendResetActualViewCommand()
        {
            fullScreenItemTracker = null;
            return tcpCommunicator.SendCommandXml(_MonitorAddress, createResetViewRequestXml().InnerXml);
        }

        /// <summary>
        /// Sends saveview. It does not change the view, so the fullscreen tracker is kept.
        /// </summary>
        internal string sendSaveActualViewCommand()
        {
            return tcpCommunicator.SendCommandXml(_MonitorAddress, createSaveViewRequestXml().InnerXml);
        }

        /// <summary>
        /// Saves the current view into the restore fields unless an alarm view is showing, resets
        /// the current fields to an empty manual state with layout id -2, and only then sends the
        /// close request.
        /// </summary>
        internal string sendCloseViewCommand()
        {
            fullScreenItemTracker = null;
            //store restore information
            if (CurrentDisplayedType != DISPLAYEDTYPE_ALARM)
            {
                // Plain reference assignments: the restore fields take over the current list
                // objects, and the current fields get fresh lists just below, so current and
                // restore never share a list afterwards.
                RestoreDisplayedDevices = CurrentDisplayedCameras;
                RestoreDisplayedLayoutId = CurrentDisplayedLayoutId;
                RestoreViewId = CurrentViewId;
                RestoredLayoutRectangles = CurrentLayoutRectangles;
                RestoreDisplayedType = CurrentDisplayedType;
            }

            // The -2 layout id matches no entry in getCurrentCustomLayoutById unless a layout
            // really has that ID, so CurrentDisplayedLayout becomes null after a close.
            CurrentDisplayedCameras = new List<object>();
            CurrentDisplayedLayoutId = -2;
            CurrentViewId = Guid.Empty;
            CurrentLayoutRectangles = new List<Rectangle>();
            CurrentDisplayedType = DISPLAYEDTYPE_MANUAL;

            return tcpCommunicator.SendCommandXml(_MonitorAddress, createCloseMonitorRequestXml().InnerXml);
        }

        /// <summary>
        /// Has three paths. If RestoreViewId resolves to a configured view, the current state is
        /// saved and that view is activated. If there is no such view and no saved items, a
        /// normalize request is sent. Otherwise the saved items are resent with a layout found by
        /// their rectangles, and the restore fields then take copies of the current fields.
        /// </summary>
        internal string sendRestoreViewCommand()
        {
            fullScreenItemTracker = null;
            //is a view selected
            Item v = VideoOS.Platform.Configuration.Instance.GetItem(RestoreViewId, Kind.View);
            // v was resolved from RestoreViewId before the save below overwrites RestoreViewId, so
            // the view being shown now becomes the next restore target.
            if (v != null)
            {
                //store restore information
                if (CurrentDisplayedType != DISPLAYEDTYPE_ALARM)
                {
                    // Same save as in sendCloseViewCommand; it is skipped when an alarm view is
                    // current, so restoring from an alarm does not make the alarm view restorable.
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

                // Activates the view with displayed type "Temporary live view". That is neither
                // the alarm nor the manual constant, so a later close or restore does save it.
                return sendActivateLiveViewCommand(v, "Temporary live view", string.Empty);
            }
            //no view, only restore list (maybe)
            if (RestoreDisplayedDevices == null || RestoreDisplayedDevices.Count == 0)
            {
                // Nothing was saved, so the display is asked to normalize instead.
                return tcpCommunicator.SendCommandXml(_MonitorAddress, createRestoreViewRequestXml().InnerXml);
            }
            else
            {
                // A copy of the saved items is sent, so the restore list can be rebuilt below
                // without touching the list that was used to build the command.
                List<object> copyList = new List<object>();
                copyList.AddRange(RestoreDisplayedDevices.ToArray());
                // Finds the custom view layout whose rectangles match the saved ones, or
                // Guid.Empty when none matches.
                Guid id = this.searchLayoutByRectangles(this.RestoredLayoutRectangles);

                // Resent with view name "Restored", time to show 0, video layout "-1" and an empty
                // source reason. The saved displayed type becomes the current type inside the
                // call.
                string retCmdString = sendActivateLiveCameraCommand(
                    "Restored",
                    0,
                    copyList,
                    "-1",
                    RestoreDisplayedType,
                    id,
                    string.Empty);

                // After the send, the restore fields take copies of whatever the current fields
                // hold at this point, so the next restore targets that state rather than the items
                // just resent.
                RestoreDisplayedDevices = new List<object>();
                RestoreDisplayedDevices.AddRange(CurrentDisplayedCameras.ToArray());
                RestoreDisplayedLayoutId = CurrentDisplayedLayoutId;
                _RestoreViewId = CurrentViewId;
                RestoredLayoutRectangles = new List<Rectangle>();
                RestoredLayoutRectangles.AddRange(CurrentLayoutRectangles.ToArray());
                RestoreDisplayedType = CurrentDisplayedType;
                return retCmdString;
            }
        }

        /// <summary>
        /// Takes the first rectangle at -1,-1 with size 1x1 out of the instance's restore rectangle
        /// list. It then walks every view layout from ControllerManagerExtension and returns the
        /// CustomId of the first whose rectangles match the remaining list, or Guid.Empty. As
        /// called from sendRestoreViewCommand, the parameter and the field are the same list, so
        /// the removal affects the list being matched.
        /// </summary>
        private Guid searchLayoutByRectangles(List<Rectangle> restoredLayoutRectangles)
        {
            //remove the one field containing -1,-1,1,1
            Rectangle found = new Rectangle();
            for (int i = 0; i < restoredLayoutRectangles.Count; i++)
            {
                if (restoredLayoutRectangles[i].X == -1)
                {
                    if (restoredLayoutRectangles[i].Y == -1)
                    {
                        if (restoredLayoutRectangles[i].Width == 1)
                        {
                            if (restoredLayoutRectangles[i].Height == 1)
                            {
                                found = restoredLayoutRectangles[i];
                                break;
                            }
                        }
                    }
                }
            }
            // If no marker was found, found keeps its default value of 0,0,0,0, and Remove takes
            // out one such rectangle only if the list contains it; otherwise the list stays as is.
            this.restoredLayoutRectangles.Remove(found);
            Guid ret = Guid.Empty;
            foreach (CustomViewLayout vl in ControllerManagerExtension.Instance.GetAllViewLayouts())
            {
                if (arraysEqual(vl.Rectangles, restoredLayoutRectangles.ToArray()))
                {
                    ret = vl.CustomId;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Two arrays count as equal when their lengths match and every element of the first also
        /// appears in the second. Order is ignored, and because Except works on distinct values,
        /// repeated rectangles are not counted.
        /// </summary>
        private static bool arraysEqual(Rectangle[] arr1, Rectangle[] arr2)
        {
            if (arr1.Length == arr2.Length)
            {
                if (arr1.Except(arr2).Count() == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Each entry holds a camera id at position 0 and a slot index at position 1. Both are
        /// written with ToString into a live command that replaces the given slots.
        /// </summary>
        internal string sendActivateLiveCameraInsertCommand(List<object[]> items)
        {
            fullScreenItemTracker = null;
            string cmdstring = createLiveViewInsertXmlCommand(SystemScreenIndex, items).InnerXml;
            return tcpCommunicator.SendCommandXml(_MonitorAddress, cmdstring);
        }

        /// <summary>
        /// Records the displayed type before sending, so close and restore see the new type even
        /// before any reply arrives. The command itself is built by createLiveViewXmlCommand.
        /// </summary>
        internal string sendActivateLiveCameraCommand(string viewName,
                                                      int secondsToShow,
                                                      List<object> viewPointItems,
                                                      string videoLayout,
                                                      string displayedType,
                                                      Guid layoutId,
                                                      string sourceReason)
        {
            fullScreenItemTracker = null;
            _CurrentDisplayedType = displayedType;
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createLiveViewXmlCommand(viewName, secondsToShow, viewPointItems, videoLayout, layoutId, sourceReason).InnerXml);
        }

        /// <summary>
        /// Same as the camera variant but builds the items from the children of a configured view
        /// item.
        /// </summary>
        internal string sendActivateLiveViewCommand(Item viewItem, string displayedType, string sourceReason)
        {
            fullScreenItemTracker = null;
            _CurrentDisplayedType = displayedType;
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createLiveViewXmlCommandFromView(viewItem, sourceReason).InnerXml);
        }

        /// <summary>
        /// Sends a displayinfo request and returns the communicator's result unchanged.
        /// </summary>
        internal string sendDisplayReconnectCamerasCommand()
        {
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createDisplayReconnectRequestXml().InnerXml);
        }

        /// <summary>
        /// Requests display status once, without the subscribe attribute.
        /// </summary>
        internal string sendGetDisplayStatusCommand()
        {
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, sendGetDisplayStatusRequestXml(false).InnerXml);
        }

        #region SET Display Options

        /// <summary>
        /// The arguments parameter is null here, so the command carries no arguments attribute.
        /// </summary>
        internal string sendRpcCommand_Restart()
        {
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("restart", null).InnerXml);
        }

        /// <summary>
        /// The local flag is inverted before the command goes out and is not checked against the
        /// display. The next non-SmartRC reply overwrites it with the display's real state.
        /// </summary>
        internal string sendRpcCommand_FullScreen()
        {
            this.isFullScreen = !isFullScreen; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("fullscreen", null).InnerXml);
        }

        internal string sendRpcCommand_ShowHeader()
        {
            this.showHeader = !showHeader; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("showheader", null).InnerXml);
        }

        internal string sendRpcCommand_ShowFramerate()
        {
            this.showFramerate = !showFramerate; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("showframerate", null).InnerXml);
        }

        internal string sendRpcCommand_ShowIndicator()
        {
            this.showIndicator = !showIndicator; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("showindicator", null).InnerXml);
        }

        internal string sendRpcCommand_KeepAspect()
        {
            this.keepAspect = !keepAspect; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("keepaspect", null).InnerXml);
        }

        internal string sendRpcCommand_ShowCameraName()
        {
            this.showCameraName = !showCameraName; //toggle value
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("showcameraname", null).InnerXml);
        }

        /// <summary>
        /// The caller chooses the new style. Only Sizable, None and SizableToolWindow are mapped,
        /// using the same strings that setBorderStyleFromString reads back from replies.
        /// </summary>
        internal string sendRpcCommand_FormBorderStyle(FormBorderStyle style)
        {
            this.CurrentFormBorderStyle = style;//toggle is done outside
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
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("formborderstyle", args).InnerXml);
        }

        internal string sendRpcCommand_GenericAudio(bool AudioOn)
        {
            //this is NOT toggeling because we have the current state from the displays output and not to be calculated like the _fullscreen
            this.genericAudio = AudioOn;
            // Starts as "on" and is overwritten with "on" or "off" from the requested state.
            string[] args =
            {
                "on"
            };
            if (AudioOn)
            {
                args[0] = "on";
            }
            else
            {
                args[0] = "off";
            }
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("audio", args).InnerXml);
        }

        /// <summary>
        /// Stores the offset locally and sends it as the single playback argument; for example, 30
        /// is sent as the argument "30".
        /// </summary>
        internal string sendRpcCommand_PlaybackShift(int seconds)
        {
            this.playbackShift = seconds;
            string[] args =
            {
                seconds.ToString()
            };
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("playback", args).InnerXml);
        }

        /// <summary>
        /// -1 marks live mode in playbackShift, matching the value the field starts with.
        /// </summary>
        internal string sendRpcCommand_LiveMode()
        {
            playbackShift = -1;
            return tcpCommunicator.SendCommandXml(this._MonitorAddress, createRpcCommandXml("live", null).InnerXml);
        }

        #endregion SET Display Options

        #region REMOTE CONTROL


        /// <summary>
        /// Sends a control request with relative coordinates. The coordinates are written in
        /// invariant culture, so 0.5 is always "0.5", and isrelative is written with bool.ToString
        /// as "True".
        /// </summary>
        internal string sendControlMouse(string command, float relativeX, float relativeY)
        {
            return this.tcpCommunicator.SendCommandXml(this._MonitorAddress, createControlCommandXml(command, relativeX, relativeY, true).InnerXml);
        }

        /// <summary>
        /// Keyboard variant of the control request. It always sends isrelative as "False" and
        /// carries no coordinates.
        /// </summary>
        internal string sendControlKeyboard(string command, string keyChar, string modifiers)
        {
            return this.tcpCommunicator.SendCommandXml(this._MonitorAddress, createControlKeyCommandXml(command, keyChar, modifiers).InnerXml);
        }

        #endregion REMOTE CONTROL

        #region AUTHENTICATION

        /// <summary>
        /// Trims both credentials, joins them with a colon, encodes the result as UTF-8 and then as
        /// Base64, the same form as HTTP Basic credentials. For example, user "a" and password "b"
        /// give "a:b", which encodes to "YTpi".
        /// </summary>
        private string getAuthenticationAttributeValue()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(_User.Trim() + ":" + Password.Trim()));
        }

        #endregion AUTHENTICATION

        /// <summary>
        /// Toggles item fullscreen for one layout slot and remembers the slot in
        /// fullScreenItemTracker. Example with 5 rectangles and 4 displayed items: index 2 becomes
        /// 3, the first call sends fullscreen 1 for slot 3, a second call for the same slot sends
        /// 0, and a call for another slot while slot 3 is fullscreen first sends 0 for slot 3 and
        /// then 1 for the new slot.
        /// </summary>
        internal string sendRpcCommandToggleFullscreenItem(int screenItemIndex)
        {
            // When there is exactly one more rectangle than displayed items, the requested index
            // is shifted up by one before it is tracked or sent.
            if (CurrentLayoutRectangles.Count - 1 == CurrentDisplayedCameras.Count)
            {
                screenItemIndex++;
            }
            // First toggle since the last view change: the slot starts out as fullscreen.
            if(fullScreenItemTracker == null)
            {
                fullScreenItemTracker = new FullScreenItemTracker(screenItemIndex, true);
            }
            else
            {
                if(fullScreenItemTracker.Index == screenItemIndex)
                {
                    fullScreenItemTracker.Fullscreen = !fullScreenItemTracker.Fullscreen;
                }
                else
                {
                    // Another slot is fullscreen, so the display is told to restore that slot
                    // first, and its return value is discarded; only the final send's result is
                    // returned.
                    if(fullScreenItemTracker.Fullscreen)
                    {
                        this.tcpCommunicator.SendCommandXml(this._MonitorAddress, createItemFullscreenXml(fullScreenItemTracker.Index, false).InnerXml);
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
            // Sends the tracked slot and state. Because every path above fills the tracker, it is
            // never null here.
            return this.tcpCommunicator.SendCommandXml(
                this._MonitorAddress,
                createItemFullscreenXml(
                    fullScreenItemTracker.Index,
                    fullScreenItemTracker.Fullscreen).InnerXml);
        }



        #region XML StringCreation
        #region CommandXMLs

        /// <summary>
        /// All command builders share one shape: an XML declaration, a videowallcommand root that
        /// carries the authorization attribute when authentication is on, and a systeminit child
        /// with version, request and monitorid. This one adds the function name and the x and y
        /// coordinates for a control request.
        /// </summary>
        private XmlDocument createControlCommandXml(string command, float relativeX, float relativeY, bool isRelative)
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "control");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systeminit.SetAttribute("function", command);
            systeminit.SetAttribute("x", relativeX.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("y", relativeY.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("isrelative", isRelative.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// A null keyChar or modifiers fails on ToString before anything is sent. Both strings are
        /// otherwise passed through unchanged.
        /// </summary>
        private XmlDocument createControlKeyCommandXml(string command, string keyChar, string modifiers)
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "control");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systeminit.SetAttribute("function", command);
            systeminit.SetAttribute("keychar", keyChar.ToString());
            systeminit.SetAttribute("modifiers", modifiers.ToString());
            systeminit.SetAttribute("isrelative", false.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a setitemcmd request that writes fullscreen as "1" or "0" and the slot index as
        /// the index attribute, for the display's own screen index.
        /// </summary>
        private XmlDocument createItemFullscreenXml(int itemIndex, bool fullscreen)
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "setitemcmd");
            if (fullscreen)
                systeminit.SetAttribute("fullscreen", "1");
            else
                systeminit.SetAttribute("fullscreen", "0");

            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systeminit.SetAttribute("index", itemIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds an rpc request with the method name in cmd. The arguments attribute is added only
        /// when an array is given. Every caller in this class passes at most one argument, so the
        /// attribute holds that single value.
        /// </summary>
        private XmlDocument createRpcCommandXml(string methodname, string[] arguments)
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "rpc");
            systeminit.SetAttribute("cmd", methodname);
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            String args = "";
            if (arguments != null)
            {
                for (int i = 0; i < arguments.Length; i++)
                {
                    args += arguments[i].ToString();
                    if ((arguments.Length - 1) < i)
                        args += ";";
                }
                systeminit.SetAttribute("arguments", args);
            }
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a displayinfo request with no extra attributes.
        /// </summary>
        private XmlDocument createDisplayReconnectRequestXml()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "displayinfo");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a displaystatus request; subscribe="Yes" is added only when asked for. It is
        /// internal, so code outside this class can build the subscribing form.
        /// </summary>
        internal XmlDocument sendGetDisplayStatusRequestXml(bool subscribe)
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "displaystatus");
            if (subscribe)
                systeminit.SetAttribute("subscribe", "Yes");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds the layout request whose reply is parsed into CustomLayouts.
        /// </summary>
        private XmlDocument createGetLayoutXmlCommand()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "layout");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a resetview request with only the common attributes.
        /// </summary>
        private XmlDocument createResetViewRequestXml()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "resetview");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a normalize request. Here the empty normalizecommand element is appended to the
        /// root before systeminit, while createLiveViewXmlCommand puts systeminit first.
        /// </summary>
        private XmlDocument createRestoreViewRequestXml()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "normalize");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            XmlElement normalize = cmd.CreateElement("normalizecommand");
            videowallcommand.AppendChild(normalize);
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a saveview request with only the common attributes.
        /// </summary>
        private XmlDocument createSaveViewRequestXml()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "saveview");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }


        /// <summary>
        /// Builds a close request with only the common attributes.
        /// </summary>
        private XmlDocument createCloseMonitorRequestXml()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "close");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a systeminfo request, the one sent by sendInitializationCommand.
        /// </summary>
        private XmlDocument createInitializationXmlCommand()
        {
            XmlDocument cmd = new XmlDocument();

            XmlNode declaration = cmd.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            cmd.AppendChild(declaration);

            XmlElement videowallcommand = cmd.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            cmd.AppendChild(videowallcommand);

            XmlElement systeminit = cmd.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "systeminfo");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);
            return cmd;
        }

        /// <summary>
        /// Builds a live command from a list of items. An empty list on a SmartRC display turns
        /// into a normalize request. Otherwise each item becomes a viewItem under matrixcommand, in
        /// list order, chosen by its exact runtime type. Items of any other type, such as the
        /// "Empty" or "Plugin" strings the reply parser stores, produce a viewItem with no
        /// attributes, so slot positions are kept.
        /// </summary>
        private XmlDocument createLiveViewXmlCommand(string name,
                                                     int secondsToShow,
                                                     List<object> viewPointItems,
                                                     string videoLayout,
                                                     Guid layoutId,
                                                     string sourceReason)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeVWC = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(nodeVWC);

            XmlElement videowallcommand = doc.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            doc.AppendChild(videowallcommand);

            XmlElement systeminit = doc.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));

            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systeminit.SetAttribute("sourcereason", sourceReason);
            // Only SmartRC displays get the normalize form; other displays receive a live command
            // with no viewItem elements.
            if (viewPointItems.Count == 0 && isSmartRC)
            {
                systeminit.SetAttribute("request", "normalize");
                videowallcommand.AppendChild(systeminit);

                XmlElement normalize = doc.CreateElement("normalizecommand");
                videowallcommand.AppendChild(normalize);
            }
            else
            {
                systeminit.SetAttribute("request", "live");
                videowallcommand.AppendChild(systeminit);

                XmlElement matrixcommand = doc.CreateElement("matrixcommand");
                // videoLayout is a string here, and null makes ToString throw before the command
                // is built.
                matrixcommand.SetAttribute("videolayout", videoLayout.ToString());
                matrixcommand.SetAttribute("layoutid", layoutId.ToString());
                matrixcommand.SetAttribute("viewname", name ?? "");
                matrixcommand.SetAttribute("timetoshow", secondsToShow.ToString());
                foreach (object viewPointItem in viewPointItems)
                {
                    XmlElement viewItem = doc.CreateElement("viewItem");

                    #region preset
                    // GetType().Equals means subclasses of PresetCam do not match this branch. The
                    // camera guid is written as both id and name, and the header color is sent as
                    // red, green and blue only.
                    if (viewPointItem.GetType().Equals(typeof(PresetCam)))
                    {
                        viewItem.SetAttribute("type", "camera");
                        viewItem.SetAttribute("id", ((PresetCam)viewPointItem).CameraGuid.ToString());
                        viewItem.SetAttribute("name", ((PresetCam)viewPointItem).CameraGuid.ToString());
                        viewItem.SetAttribute("quality", ((PresetCam)viewPointItem).Quality.ToString());
                        viewItem.SetAttribute("headercolor_red", ((PresetCam)viewPointItem).HeaderColor.R.ToString());
                        viewItem.SetAttribute("headercolor_green", ((PresetCam)viewPointItem).HeaderColor.G.ToString());
                        viewItem.SetAttribute("headercolor_blue", ((PresetCam)viewPointItem).HeaderColor.B.ToString());

                    }
                    #endregion
                    #region carroussel
                    else if (viewPointItem.GetType().Equals(typeof(CarrousselViewItem)))
                    {
                        // Each carousel entry carries its camera id, again as both id and name,
                        // and its time taken from TimeMsSeconds.
                        viewItem.SetAttribute("type", "carroussel");

                        foreach (CarrousselItem item in ((CarrousselViewItem)viewPointItem).CarrousselItems)
                        {
                            XmlElement carrousselItem = doc.CreateElement("carrousselItem");
                            carrousselItem.SetAttribute("id", item.CamId.ToString());
                            carrousselItem.SetAttribute("name", item.CamId.ToString());
                            carrousselItem.SetAttribute("time", item.TimeMsSeconds.ToString());
                            viewItem.AppendChild(carrousselItem);
                        }
                    }
                    #endregion carourssel
                    #region label
                    else if (viewPointItem.GetType().Equals(typeof(SpecialViewItem)))
                    {
                        // An empty WebSiteUrl makes the item a label with its text, position,
                        // size, font, colors, border, back image and image layout. Any other URL
                        // makes it an html item that carries only the label text and the URL.
                        if (((SpecialViewItem)viewPointItem).WebSiteUrl.Equals(string.Empty))
                        {
                            viewItem.SetAttribute("type", "label");
                            viewItem.SetAttribute("labeltext", ((SpecialViewItem)viewPointItem).Label.LabelText);
                            viewItem.SetAttribute("labelposx", ((SpecialViewItem)viewPointItem).Label.LabelPosition.X.ToString());
                            viewItem.SetAttribute("labelposy", ((SpecialViewItem)viewPointItem).Label.LabelPosition.Y.ToString());
                            viewItem.SetAttribute("labelwidth", ((SpecialViewItem)viewPointItem).Label.LabelSize.Width.ToString());
                            viewItem.SetAttribute("labelheight", ((SpecialViewItem)viewPointItem).Label.LabelSize.Height.ToString());
                            viewItem.SetAttribute("labelfsize", ((SpecialViewItem)viewPointItem).Label.FontSize.ToString());
                            viewItem.SetAttribute("labelftype", ((SpecialViewItem)viewPointItem).Label.FontType.ToString());
                            viewItem.SetAttribute("labelfstyle", ((SpecialViewItem)viewPointItem).Label.FontStyleString.ToString());
                            viewItem.SetAttribute("labelfgca", ((SpecialViewItem)viewPointItem).Label.Forcolor.A.ToString());
                            viewItem.SetAttribute("labelfgcr", ((SpecialViewItem)viewPointItem).Label.Forcolor.R.ToString());
                            viewItem.SetAttribute("labelfgcg", ((SpecialViewItem)viewPointItem).Label.Forcolor.G.ToString());
                            viewItem.SetAttribute("labelfgcb", ((SpecialViewItem)viewPointItem).Label.Forcolor.B.ToString());
                            viewItem.SetAttribute("labelbgca", ((SpecialViewItem)viewPointItem).Label.LabelBackcolor.A.ToString());
                            viewItem.SetAttribute("labelbgcr", ((SpecialViewItem)viewPointItem).Label.LabelBackcolor.R.ToString());
                            viewItem.SetAttribute("labelbgcg", ((SpecialViewItem)viewPointItem).Label.LabelBackcolor.G.ToString());
                            viewItem.SetAttribute("labelbgcb", ((SpecialViewItem)viewPointItem).Label.LabelBackcolor.B.ToString());
                            viewItem.SetAttribute("borderca", ((SpecialViewItem)viewPointItem).Bordercolor.A.ToString());
                            viewItem.SetAttribute("bordercr", ((SpecialViewItem)viewPointItem).Bordercolor.R.ToString());
                            viewItem.SetAttribute("bordercg", ((SpecialViewItem)viewPointItem).Bordercolor.G.ToString());
                            viewItem.SetAttribute("bordercb", ((SpecialViewItem)viewPointItem).Bordercolor.B.ToString());
                            viewItem.SetAttribute("backimage", ((SpecialViewItem)viewPointItem).BackImageUrl);
                            viewItem.SetAttribute("backimagelayout", ((SpecialViewItem)viewPointItem).BackImageLayoutString);
                        }
                        else
                        {
                            //its an html item //very simple atm
                            viewItem.SetAttribute("type", "html");
                            viewItem.SetAttribute("labeltext", ((SpecialViewItem)viewPointItem).Label.LabelText);
                            viewItem.SetAttribute("websiteurl", ((SpecialViewItem)viewPointItem).WebSiteUrl);

                        }

                    }
                    #endregion label
                    // Appended even when no branch matched, so the number of viewItem elements
                    // always equals the number of list entries.
                    matrixcommand.AppendChild(viewItem);
                }
                videowallcommand.AppendChild(matrixcommand);
            }


            return doc;
        }

        /// <summary>
        /// Builds a live command from a configured view. The item is cast with as to
        /// ViewAndLayoutItem, so an item of another kind fails on GetChildren. Video layout and
        /// time to show are both "-1", and the view's object id goes into viewitemid. Only camera,
        /// carousel and html children are sent; other children are skipped without a placeholder.
        /// </summary>
        private XmlDocument createLiveViewXmlCommandFromView(VideoOS.Platform.Item view, string sourceReason)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeVWC = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(nodeVWC);

            XmlElement videowallcommand = doc.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            doc.AppendChild(videowallcommand);

            XmlElement systeminit = doc.CreateElement("systeminit");
            systeminit.SetAttribute("version", this.protocolVersion.ToString(CultureInfo.InvariantCulture));
            systeminit.SetAttribute("request", "live");
            systeminit.SetAttribute("monitorid", this.SystemScreenIndex.ToString());
            systeminit.SetAttribute("sourcereason", sourceReason);

            videowallcommand.AppendChild(systeminit);

            XmlElement matrixcommand = doc.CreateElement("matrixcommand");
            matrixcommand.SetAttribute("videolayout", "-1");
            matrixcommand.SetAttribute("viewname", view.Name ?? "");
            matrixcommand.SetAttribute("timetoshow", "-1");
            matrixcommand.SetAttribute("viewitemid", view.FQID.ObjectId.ToString());

            foreach (Item item in (view as ViewAndLayoutItem).GetChildren())
            {
                // Children are told apart by their ViewItemId property, compared as strings
                // against the built-in ids. The camera id comes from the CameraId property.
                if (item.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                {
                    XmlElement viewItem = doc.CreateElement("viewItem");

                    //cam 
                    viewItem.SetAttribute("type", "camera");

                    //spec attributes
                    viewItem.SetAttribute("id", item.Properties["CameraId"]);
                    viewItem.SetAttribute("name", item.Name);
                    matrixcommand.AppendChild(viewItem);
                }
                else if (item.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CarrouselBuiltinId.ToString()))
                {
                    // Manually defined carousels keep their entries in an xml property under
                    // viewitem and then iteminfo. Automatic ones keep them in a carousel-item
                    // property under carousel-items. A parse failure in either form is not caught
                    // here.
                    XmlNodeList carrousselItems = null;
                    // manual carroussel
                    if (item.Properties.ContainsKey("xml"))
                    {
                        XmlDocument xmlCarrousselItems = new XmlDocument();
                        xmlCarrousselItems.LoadXml(item.Properties["xml"]);
                        carrousselItems =
                        xmlCarrousselItems.SelectSingleNode("viewitem").SelectSingleNode("iteminfo").SelectNodes("carousel-item");

                    }
                    //automatic carroussel
                    else
                    {
                        XmlDocument xmlCarrousselItems = new XmlDocument();
                        xmlCarrousselItems.LoadXml(item.Properties["carousel-item"]);
                        carrousselItems = xmlCarrousselItems.SelectSingleNode("carousel-items").SelectNodes("carousel-item");
                    }

                    XmlElement viewItem = doc.CreateElement("viewItem");

                    viewItem.SetAttribute("type", "carroussel");

                    // device-id is required. show-time is read in seconds and sent in
                    // milliseconds: "15" becomes 15000, and a missing or non-numeric value falls
                    // back to 10000. The name is always sent empty.
                    foreach (XmlNode carrousselItem in carrousselItems)
                    {
                        string id = carrousselItem.SelectSingleNode("device-id").InnerXml;
                        string name = "";
                        int show = 10000;
                        try
                        {
                            show = int.Parse(carrousselItem.SelectSingleNode("show-time").InnerXml) * 1000;
                        }
                        catch (Exception)
                        {
                            // no value -> set to default value
                        }
                        XmlElement carroussel = doc.CreateElement("carrousselItem");
                        carroussel.SetAttribute("id", id);
                        carroussel.SetAttribute("name", name);
                        carroussel.SetAttribute("time", show.ToString());
                        viewItem.AppendChild(carroussel);
                    }
                    matrixcommand.AppendChild(viewItem);
                }
                else if (item.Properties["ViewItemId"].Equals(ViewAndLayoutItem.HTMLBuiltinId.ToString()))
                {
                    // The URL is read from the url attribute of iteminfo. Any failure while
                    // reading it drops this item without a placeholder.
                    try
                    {
                        XmlDocument xmlHtmlItems = new XmlDocument();
                        xmlHtmlItems.LoadXml(item.Properties["xml"]);
                        string rowproperty = xmlHtmlItems.SelectSingleNode("viewitem").SelectSingleNode("iteminfo").Attributes["url"].InnerText;

                        XmlElement viewItem = doc.CreateElement("viewItem");
                        viewItem.SetAttribute("type", "html");

                        viewItem.SetAttribute("labeltext", "");
                        viewItem.SetAttribute("websiteurl", rowproperty);
                        matrixcommand.AppendChild(viewItem);

                    }
                    catch (Exception)
                    {
                        //no content
                    }
                }
            }
            videowallcommand.AppendChild(matrixcommand);
            return doc;
        }
        #region INSERT STUFF

        /// <summary>
        /// Builds an insert command that replaces individual slots: version fixed at "3.0", replace
        /// "1" and storeactualview "0". Only entries whose runtime type is exactly object[] get
        /// type, id and index; any other entry adds an empty viewItem.
        /// </summary>
        private XmlDocument createLiveViewInsertXmlCommand(int systemScreenIndex, List<object[]> camindexList)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeVWC = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(nodeVWC);

            XmlElement videowallcommand = doc.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            doc.AppendChild(videowallcommand);

            XmlElement systeminit = doc.CreateElement("systeminit");
            systeminit.SetAttribute("version", "3.0");
            systeminit.SetAttribute("request", "live");
            systeminit.SetAttribute("monitorid", systemScreenIndex.ToString());
            videowallcommand.AppendChild(systeminit);

            XmlElement matrixcommand = doc.CreateElement("matrixcommand");
            matrixcommand.SetAttribute("videolayout", "-1");
            matrixcommand.SetAttribute("storeactualview", "0");
            matrixcommand.SetAttribute("replace", "1");
            foreach (object camindex in camindexList)
            {
                XmlElement viewItem = doc.CreateElement("viewItem");
                if (camindex.GetType().Equals(typeof(object[])))
                {
                    viewItem.SetAttribute("type", "camera");
                    viewItem.SetAttribute("id", ((object[])camindex)[0].ToString());
                    viewItem.SetAttribute("index", ((object[])camindex)[1].ToString());
                    viewItem.SetAttribute("name", "");
                }
                matrixcommand.AppendChild(viewItem);
            }
            videowallcommand.AppendChild(matrixcommand);
            return doc;
        }

        /// <summary>
        /// Numeric setlayout request, version "3.0", with storeactualview "1"; the integer goes
        /// into the layout attribute unchanged.
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, int viewColumns)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeVWC = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(nodeVWC);

            XmlElement videowallcommand = doc.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            doc.AppendChild(videowallcommand);

            XmlElement systeminit = doc.CreateElement("systeminit");
            systeminit.SetAttribute("version", "3.0");
            systeminit.SetAttribute("storeactualview", "1");
            systeminit.SetAttribute("request", "setlayout");
            systeminit.SetAttribute("monitorid", monitorIndex.ToString());
            systeminit.SetAttribute("layout", viewColumns.ToString());
            videowallcommand.AppendChild(systeminit);

            return doc;
        }

        /// <summary>
        /// Guid setlayout request, version "4.0"; the layout guid goes into the layoutid attribute
        /// in its default string form.
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, Guid viewLayoutId)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode nodeVWC = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(nodeVWC);

            XmlElement videowallcommand = doc.CreateElement("videowallcommand");
            if (_UseAuthentication)
                videowallcommand.SetAttribute("authorization", getAuthenticationAttributeValue());
            doc.AppendChild(videowallcommand);

            XmlElement systeminit = doc.CreateElement("systeminit");
            systeminit.SetAttribute("version", "4.0");
            systeminit.SetAttribute("storeactualview", "1");
            systeminit.SetAttribute("request", "setlayout");
            systeminit.SetAttribute("monitorid", monitorIndex.ToString());
            systeminit.SetAttribute("layoutid", viewLayoutId.ToString());
            videowallcommand.AppendChild(systeminit);

            return doc;
        }
        #endregion
        #endregion CommandXMLs



        #endregion XML StringCreation

        #region AdditionalProperties
        /// <summary>
        /// Plain permission flags with no side effects. They are read by callers, and only a
        /// SmartRC reply changes several of them, always to false.
        /// </summary>
        public bool AllowShowHeader
        {
            get
            {
                return allowShowHeader;
            }
            set
            {
                allowShowHeader = value;
            }
        }
        public bool AllowShowIndcator
        {
            get
            {
                return allowShowIndcator;
            }
            set
            {
                allowShowIndcator = value;
            }
        }

        public bool AllowShowCameraName
        {
            get
            {
                return allowShowCameraName;
            }
            set
            {
                allowShowCameraName = value;
            }
        }

        public bool AllowShowFramerate
        {
            get
            {
                return allowShowFramerate;
            }
            set
            {
                allowShowFramerate = value;
            }
        }

        public bool AllowSwitchFullScreen
        {
            get
            {
                return allowSwitchFullScreen;
            }
            set
            {
                allowSwitchFullScreen = value;
            }
        }

        public bool AllowSwitchBorder
        {
            get
            {
                return allowSwitchBorder;
            }
            set
            {
                allowSwitchBorder = value;
            }
        }

        public bool AllowSwitchKeepAspect
        {
            get
            {
                return allowSwitchKeepAspect;
            }
            set
            {
                allowSwitchKeepAspect = value;
            }
        }

        /// <summary>
        /// Exposes the default playback offset, 20 unless changed. Setting it does not send
        /// anything to the display.
        /// </summary>
        public int PlaybackShiftDefault
        {
            get
            {
                return playbackShiftDefault;
            }
            set
            {
                playbackShiftDefault = value;
            }
        }


        public bool AllowAudioOnOff
        {
            get
            {
                return allowAudioOnOff;
            }
            set
            {
                allowAudioOnOff = value;
            }
        }

        public bool AllowSendEmptyView
        {
            get
            {
                return allowSendEmptyView;
            }
            set
            {
                allowSendEmptyView = value;
            }
        }

        public bool AllowChangeViews
        {
            get
            {
                return allowChangeViews;
            }
            set
            {
                allowChangeViews = value;
            }
        }

        public bool AllowRemoteControl
        {
            get
            {
                return allowRemoteControl;
            }
            set
            {
                allowRemoteControl = value;
            }
        }

        /// <summary>
        /// Takes effect only together with IsSmartRC; otherwise GetScreenshotUrl ignores it.
        /// </summary>
        public bool UseControllerProxy
        {
            get
            {
                return _useControllerProxy;
            }
            set
            {
                _useControllerProxy = value;
            }
        }

        /// <summary>
        /// A null value is stored as an empty string, so GetScreenshotUrl can always trim and
        /// escape it.
        /// </summary>
        public string TargetControllerInstance
        {
            get
            {
                return _targetControllerInstance;
            }
            set
            {
                _targetControllerInstance = value ?? string.Empty;
            }
        }

        /// <summary>
        /// With the proxy on a SmartRC display, the URL always uses https, the raw IP and port, the
        /// escaped and trimmed instance name and the screen index, whatever IsSSL says. Otherwise
        /// it appends the screenshot path to MonitorAddress. The cursor flag is written in lower
        /// case, as "true" or "false".
        /// </summary>
        public string GetScreenshotUrl(int width = 800, int height = 450, bool cursor = true)
        {
            if (_useControllerProxy && isSmartRC)
            {
                string instanceValue = Uri.EscapeDataString(_targetControllerInstance.Trim());
                return $"https://{_MonitorIp}:{_MonitorPort}/api/smartrc/screenshot?instance={instanceValue}&screenindex={SystemScreenIndex}&width={width}&height={height}&cursor={cursor.ToString().ToLowerInvariant()}";
            }
            return $"{_MonitorAddress}/screenshot?width={width}&height={height}&cursor={cursor.ToString().ToLowerInvariant()}&screenindex={SystemScreenIndex}";
        }

        /// <summary>
        /// Setting it changes the version attribute of every later command except the insert and
        /// setlayout commands, which use fixed versions.
        /// </summary>
        public float ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        /// <summary>
        /// Reads or writes the stored playback offset, with -1 meaning live, without sending a
        /// command.
        /// </summary>
        public int CurrentPlaybackShiftValue
        {
            get { return playbackShift; }
            set { playbackShift = value; }
        }

        public bool CurrentGenericAudioStatus
        {
            get { return genericAudio; }
            set { genericAudio = value; }
        }

        public FormBorderStyle CurrentFormBorderStyle
        {
            get { return this.formBorderStyle; }
            set { this.formBorderStyle = value; }
        }

        /// <summary>
        /// Replaced wholesale by replies and by close and restore, so callers holding the old list
        /// keep the old values.
        /// </summary>
        public List<Rectangle> CurrentLayoutRectangles
        {
            get { return _CurrentLayoutRectangles; }
            set { _CurrentLayoutRectangles = value; }
        }

        public List<Rectangle> RestoredLayoutRectangles
        {
            get { return restoredLayoutRectangles; }
            set { restoredLayoutRectangles = value; }
        }

        /// <summary>
        /// Compared against DISPLAYEDTYPE_ALARM by close and restore to decide whether the current
        /// view is saved.
        /// </summary>
        public string CurrentDisplayedType
        {
            get { return this._CurrentDisplayedType; }
            set { this._CurrentDisplayedType = value; }
        }

        public string RestoreDisplayedType
        {
            get { return _RestoreDisplayedType; }
            set { _RestoreDisplayedType = value; }
        }

        public int RestoreDisplayedLayoutId
        {
            get { return _RestoreDisplayedLayoutId; }
            set { _RestoreDisplayedLayoutId = value; }
        }


        public Guid RestoreViewId
        {
            get { return _RestoreViewId; }
            set { _RestoreViewId = value; }
        }

        public List<object> RestoreDisplayedDevices
        {
            get { return _RestoreDisplayedDevices; }
            set { _RestoreDisplayedDevices = value; }
        }
        /// <summary>
        /// Reads VideoLayouts.xml from a Configuration folder next to the executing assembly. If
        /// the file cannot be loaded, LayoutReader receives an empty document.
        /// </summary>
        public static List<CustomLayout> getCustomLayoutsFromFile()
        {
            return LayoutReader.getLayoutsFromXml(getLayoutXmlFromFile());
        }

        /// <summary>
        /// The directory is everything before the last backslash of the assembly location. Any load
        /// exception is swallowed and the unloaded document is returned.
        /// </summary>
        private static XmlDocument getLayoutXmlFromFile()
        {
            System.Reflection.Assembly ts = System.Reflection.Assembly.GetExecutingAssembly();
            string plugin_location = ts.Location;
            string cl_file_path = plugin_location.Substring(0, plugin_location.LastIndexOf("\\")) + "\\Configuration\\VideoLayouts.xml";
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(cl_file_path);
            }
            catch (Exception)
            {
            }
            return doc;
        }

        #endregion

        #region ReceiveInformation

        /// <summary>
        /// Classifies each reply by its prefix or content and updates connection flags and status
        /// text, all under _lockObject. The status branches are exclusive, but the matrixcommand
        /// check afterwards is a separate if, so it also runs on whatever text is left after a
        /// layouts reply.
        /// </summary>
        private void X_Display_responseEvent(object sender, ResponseEvent e)
        {
            lock (this._lockObject)
            {
                string response = e.Response;
                // A reply starting with OK or containing success="True" counts as connected: the
                // not-authorized flag is cleared and Initialized is set.
                if (response.StartsWith("OK") || response.Contains("success=\"True\""))
                {
                    this.IsNotAuthorized = false;
                    this.Initialized = true;
                    if (isSmartRC)
                    {
                        this.StatusMessage = "Connected to " + _MonitorAddress + " / M: " + this.SystemScreenIndex.ToString();
                    }
                    else
                    {
                        this.StatusMessage = "Connected to " + _MonitorAddress;
                    }
                }
                else if (response.StartsWith("NOK"))
                {
                    // NOK clears both flags, checking each flag first so it is written only when
                    // it changes.
                    if (this.IsNotAuthorized)
                        this.IsNotAuthorized = false;
                    if (this.Initialized)
                        this.Initialized = false;
                    if (isSmartRC)
                    {
                        // On a protocol error, the message names the opposite SSL setting from the
                        // configured one: SSL on reports that the display does not use SSL, and
                        // SSL off reports that it does.
                        if (response.Contains("PROTOCOL ERROR"))
                        {
                            if (_IsSSL)
                            {
                                this.StatusMessage = "Connected failed to: \n" + _MonitorAddress + " / M: " + SystemScreenIndex.ToString() + "\nSmartRC is not using SSL!";
                            }
                            else
                            {
                                this.StatusMessage = "Connected failed to: \n" + _MonitorAddress + " / M: " + SystemScreenIndex.ToString() + "\nSmartRC is using SSL!";
                            }
                        }
                        else
                        {
                            this.StatusMessage = "Connected failed to: \n" + _MonitorAddress + " / M: " + SystemScreenIndex.ToString() + "\n";
                        }
                    }
                    else
                    {
                        this.StatusMessage = "Connected failed to: \n" + _MonitorAddress + "\nTrying to reconnect!";
                    }
                }
                else if (response.StartsWith("BLOCKED") || response.Contains("Authentication failed!"))
                {
                    // BLOCKED or a failed authentication marks the display as not authorized but
                    // still initialized.
                    if (!this.IsNotAuthorized)
                        this.IsNotAuthorized = true;
                    if (!this.Initialized)
                        this.Initialized = true;

                    this.StatusMessage = "Unauthorized!";
                }
                else if (response.StartsWith("NOTCONNECTED"))
                {
                    // NOTCONNECTED clears both flags; the status text shows the display name,
                    // address and screen index.
                    IsNotAuthorized = false;
                    Initialized = false;

                    this.StatusMessage = this.Name + "\n" + _MonitorAddress + " / M: " + SystemScreenIndex.ToString() + "\nNot connected!";
                }
                else if (response.StartsWith("<VideoWallLayouts>"))
                {
                    try
                    {
                        string xmlDocHeader = "</VideoWallLayouts>";
                        //there can bs a second xmldoc -> so only cut the first xmldoc into the xml and rest into response (check fragment)
                        string first = response.Substring(0, response.IndexOf(xmlDocHeader) + xmlDocHeader.Length);
                        // Splits off the first document. For a reply of a layouts document
                        // followed by a videowallcommand document, first runs up to and including
                        // the closing layouts tag, and the remainder stays in response for the
                        // matrixcommand check below.
                        response = response.Remove(0, response.IndexOf(xmlDocHeader) + xmlDocHeader.Length);
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(first);
                        List<CustomLayout> returnedLayouts = LayoutReader.getLayoutsFromXml(xmlDoc);
                        // The stored layouts are replaced only when the reply has more entries
                        // than are held now, so a reply with fewer or the same number leaves the
                        // old list in place.
                        if(returnedLayouts.Count > CustomLayouts.Count)
                        {
                            this.CustomLayouts = returnedLayouts;
                        }
                        this.IsNotAuthorized = false;
                        this.Initialized = true;
                    }
                    catch (Exception xyz)
                    {
                        // A malformed layouts document still marks the display as initialized and
                        // authorized.
                        Console.WriteLine(xyz.Message);
                        this.IsNotAuthorized = false;
                        this.Initialized = true;
                    }
                }

                #region MATRIXXML
                // Handles any text containing matrixcommand. A reply starting with CMD loses its
                // first line, up to and including the first CRLF, before parsing.
                if (response.Contains("matrixcommand"))
                {
                    if (response.StartsWith("CMD"))
                        response = response.Substring(response.IndexOf("\r\n") + 2);
                    if (this.IsNotAuthorized)
                        this.IsNotAuthorized = false;
                    if (!this.Initialized)
                        this.Initialized = true;

                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        // Line breaks are removed before LoadXml. Any parse failure falls to the
                        // outer catch, which leaves every current-state field unchanged.
                        doc.LoadXml(response.Replace("\r\n", ""));

                        int videolayout = 0;
                        String currentDisplayedViewName = "";
                        Guid currentDisplayedViewId = Guid.Empty;
                        List<object> currentDisplayedCameras = new List<object>();

                        XmlNode videowallcommand = doc.SelectSingleNode("videowallcommand");

                        XmlNode systeminit = videowallcommand.SelectSingleNode("systeminit");

                        XmlNode matrixcommand = videowallcommand.SelectSingleNode("matrixcommand");

                        // videolayout is required. A missing or non-integer value throws before
                        // any field is touched.
                        videolayout = int.Parse(matrixcommand.Attributes["videolayout"].InnerText);

                        try
                        {
                            currentDisplayedViewName = matrixcommand.Attributes["viewname"].InnerText;
                        }
                        catch (Exception)
                        {
                        }

                        #region analyse matrixcommand

                        // The view id stays Guid.Empty when viewid is missing or unparseable. When
                        // the id resolves to a configured view, that view is exposed through
                        // CurrentDisplayedSystemMonitorView.
                        currentDisplayedViewId = Guid.Empty;
                        CurrentDisplayedSystemMonitorView = null;
                        try
                        {
                            currentDisplayedViewId = Guid.Parse(matrixcommand.Attributes["viewid"].InnerText);
                            if (!currentDisplayedViewId.Equals(Guid.Empty))
                            {
                                Item v = VideoOS.Platform.Configuration.Instance.GetItem(currentDisplayedViewId, Kind.View);
                                if (v != null)
                                {
                                    CurrentDisplayedSystemMonitorView = v as VideoOS.Platform.Client.ViewAndLayoutItem;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        //LayoutRectangles
                        try
                        {
                            // A missing layout element gives an empty rectangle list. A rect with
                            // a missing or non-integer attribute aborts the whole block, and the
                            // previous rectangles are kept.
                            XmlNode laytop = matrixcommand.SelectSingleNode("layout");
                            List<Rectangle> rectangles = new List<Rectangle>();
                            if (laytop != null)
                            {
                                foreach (XmlNode rect in laytop.SelectNodes("rect"))
                                {
                                    int x = int.Parse(rect.Attributes["x"].InnerText);
                                    int y = int.Parse(rect.Attributes["y"].InnerText);
                                    int w = int.Parse(rect.Attributes["w"].InnerText);
                                    int h = int.Parse(rect.Attributes["h"].InnerText);
                                    rectangles.Add(new Rectangle(x, y, w, h));
                                }
                            }
                            this._CurrentLayoutRectangles = rectangles;
                        }
                        catch (Exception)
                        {
                        }

                        XmlNodeList viewItems = matrixcommand.SelectNodes("viewItem");
                        foreach (XmlNode viewItem in viewItems)
                        {
                            // Maps each viewItem to one list entry: camera becomes a PresetCam
                            // with quality 100 and black header, empty becomes "Empty", unknown
                            // becomes "Plugin" plus an optional newline and name, and carroussel,
                            // label, html and specialviewitem have their own branches.
                            // Unrecognised types add nothing, so the list can be shorter than the
                            // number of slots.
                            string viewItemType = viewItem.Attributes["type"].InnerText;

                            if (viewItemType.Equals("camera"))
                            {
                                PresetCam pc = new PresetCam(new Guid(viewItem.Attributes["id"].InnerText),
                                    "",
                                    100,
                                    Color.Black);
                                currentDisplayedCameras.Add(pc);
                            }
                            else if (viewItemType.Equals("empty"))
                            {
                                currentDisplayedCameras.Add("Empty");
                            }
                            else if (viewItemType.Equals("unknown"))
                            {
                                string pluginname = "";
                                if (viewItem.Attributes["name"] != null)
                                {
                                    pluginname = "\n" + viewItem.Attributes["name"].InnerText;
                                }
                                currentDisplayedCameras.Add("Plugin" + pluginname);
                            }
                            else if (viewItemType.Equals("carroussel"))
                            {
                                // Carousel times are read back in milliseconds, the same unit that
                                // is sent. A bad id or time aborts the whole reply parse.
                                XmlNodeList carrousselItems = viewItem.SelectNodes("carrousselItem");
                                List<CarrousselItem> carrousselList = new List<CarrousselItem>();

                                foreach (XmlNode carrousselItem in carrousselItems)
                                {
                                    Guid id = new Guid(carrousselItem.Attributes["id"].InnerText);
                                    int time = int.Parse(carrousselItem.Attributes["time"].InnerText);
                                    carrousselList.Add(new CarrousselItem(id, time));
                                }
                                currentDisplayedCameras.Add(new CarrousselViewItem(carrousselList));
                            }
                            else if (viewItemType.Equals("label"))
                            {
                                // Only labeltext is required. Each optional attribute group sits
                                // in its own try, so a missing or bad group keeps the
                                // SpecialViewItem default and parsing continues with the next
                                // group.
                                SpecialViewItem svi = new SpecialViewItem(viewItem.Attributes["labeltext"].InnerText);
                                try
                                {
                                    svi.Label.LabelPosition = new Point(int.Parse(viewItem.Attributes["labelposx"].InnerText), int.Parse(viewItem.Attributes["labelposy"].InnerText));
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    svi.Label.LabelSize = new Size(int.Parse(viewItem.Attributes["labelwidth"].InnerText), int.Parse(viewItem.Attributes["labelheight"].InnerText));
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    int fontSize = int.Parse(viewItem.Attributes["labelfsize"].InnerText);
                                    svi.Label.FontSize = fontSize;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    String fontType = viewItem.Attributes["labelftype"].InnerText;
                                    svi.Label.FontType = fontType;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    string fontStyle = (viewItem.Attributes["labelfstyle"].InnerText);
                                    svi.Label.FontStyleString = fontStyle;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    Color fontColor = Color.FromArgb(int.Parse(viewItem.Attributes["labelfgca"].InnerText), int.Parse(viewItem.Attributes["labelfgcr"].InnerText), int.Parse(viewItem.Attributes["labelfgcg"].InnerText), int.Parse(viewItem.Attributes["labelfgcb"].InnerText));
                                    svi.Label.Forcolor = fontColor;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    Color fontBackColor = Color.FromArgb(int.Parse(viewItem.Attributes["labelbgca"].InnerText), int.Parse(viewItem.Attributes["labelbgcr"].InnerText), int.Parse(viewItem.Attributes["labelbgcg"].InnerText), int.Parse(viewItem.Attributes["labelbgcb"].InnerText));
                                    svi.Label.LabelBackcolor = fontBackColor;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    Color fontBackColor = Color.FromArgb(int.Parse(viewItem.Attributes["backca"].InnerText), int.Parse(viewItem.Attributes["backcr"].InnerText), int.Parse(viewItem.Attributes["backcg"].InnerText), int.Parse(viewItem.Attributes["backcb"].InnerText));
                                    svi.Backcolor = fontBackColor;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    Color borderColor = Color.FromArgb(int.Parse(viewItem.Attributes["borderca"].InnerText), int.Parse(viewItem.Attributes["bordercr"].InnerText), int.Parse(viewItem.Attributes["bordercg"].InnerText), int.Parse(viewItem.Attributes["bordercb"].InnerText));
                                    svi.Bordercolor = borderColor;
                                }
                                catch (Exception)
                                {
                                }
                                try
                                {
                                    string backImageUrl = viewItem.Attributes["backimage"].InnerText;
                                    svi.BackImageUrl = backImageUrl;
                                    // A local path is loaded into a Bitmap, while network or URL
                                    // paths keep only the URL. If loading the bitmap throws,
                                    // backimagelayout is not read either, because both steps share
                                    // this try.
                                    if (!isNetworkPath(backImageUrl))
                                    {
                                        Bitmap image = new Bitmap(backImageUrl, false);
                                        svi.BackImage = image;
                                    }

                                    //default none - but sure is sure
                                    string backimagelayout = viewItem.Attributes["backimagelayout"].InnerText;
                                    svi.BackImageLayoutString = backimagelayout;
                                }
                                catch (Exception)
                                {
                                }

                                currentDisplayedCameras.Add(svi);

                            }
                            else if (viewItemType.Equals("html"))
                            {
                                // HTML
                                SpecialViewItem svi = new SpecialViewItem("");
                                // An html item needs websiteurl; without it the exception aborts
                                // the whole reply parse.
                                svi.WebSiteUrl = (viewItem.Attributes["websiteurl"].InnerText);
                                currentDisplayedCameras.Add(svi);
                            }
                            else if (viewItemType.Equals("specialviewitem"))
                            {
                                //add static playback labels ("fake") to list          
                                if (viewItem.Attributes["CameraId"] != null)
                                {
                                    // Shows a text entry in place of a playback item: "Playback
                                    // loop:", a newline and the camera name, which is empty when
                                    // the camera is not configured, plus the play time on its own
                                    // line when given. Items without CameraId add nothing.
                                    string label = string.Empty;
                                    Guid camId = new Guid(viewItem.Attributes["CameraId"].InnerText);
                                    Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(camId, Kind.Camera);
                                    label = label + "Playback loop:\n" + camItem?.Name;

                                    if (viewItem.Attributes["playtime"] != null)
                                    {
                                        label = label + "\n" + viewItem.Attributes["playtime"].InnerText;
                                    }
                                    currentDisplayedCameras.Add(label);
                                }
                            }
                        }
                        // The layout id is taken even when the items below are judged unchanged.
                        this._CurrentDisplayedLayoutId = videolayout;

                        // The first reply is always taken. After that, the items are replaced only
                        // when the viewItem attributes differ, and child carrousselItem elements
                        // are not part of the comparison.
                        if(CurrentDisplayedCamerasXmlNode == null || !AreXmlNodeListsEqual(viewItems , CurrentDisplayedCamerasXmlNode))
                        {
                            CurrentDisplayedCamerasXmlNode = viewItems;
                            this.CurrentDisplayedCameras = currentDisplayedCameras;
                        }

                        CurrentDisplayedViewName = currentDisplayedViewName;
                        this._CurrentViewId = currentDisplayedViewId;

                        #endregion analyse matrixcommand

                        #region analyse additional informations
                        try
                        {
                            // A missing systemconfig element throws after isSmartRC has already
                            // been set to false. The inner catch swallows it, so that is the only
                            // change.
                            XmlNode systemconfig = videowallcommand.SelectSingleNode("systemconfig");
                            isSmartRC = false;
                            if (systemconfig.Attributes["isSmartRC"] != null)
                            {
                                isSmartRC = bool.Parse(systemconfig.Attributes["isSmartRC"].InnerText);
                            }
                            if (!isSmartRC)
                            {
                                // These six attributes are required on non-SmartRC displays. A
                                // missing one stops reading at that point, and protocolversion is
                                // then not read either.
                                this.isFullScreen = systemconfig.Attributes["isfullscreen"].InnerText.Equals("true");
                                this.keepAspect = systemconfig.Attributes["keepaspect"].InnerText.Equals("true");
                                this.showHeader = systemconfig.Attributes["showheader"].InnerText.Equals("true");
                                this.showIndicator = systemconfig.Attributes["showindicator"].InnerText.Equals("true");
                                this.showFramerate = systemconfig.Attributes["showframerate"].InnerText.Equals("true");
                                this.showCameraName = systemconfig.Attributes["showcameraname"].InnerText.Equals("true");
                                try
                                {
                                    // Parsed in invariant culture, so "2.5" means 2.5 on every
                                    // locale. Border style, audio and playback are read only from
                                    // version 2.5 on.
                                    this.protocolVersion = float.Parse(systemconfig.Attributes["protocolversion"].InnerText, CultureInfo.InvariantCulture);
                                    if (protocolVersion >= 2.5f)
                                    {
                                        //protocolversion 2.5
                                        string style = systemconfig.Attributes["formborderstyle"].InnerText;
                                        setBorderStyleFromString(style);
                                        this.genericAudio = bool.Parse(systemconfig.Attributes["audio"].InnerText);
                                        this.playbackShift = int.Parse(systemconfig.Attributes["playback"].InnerText);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // SmartRC displays lose these option permissions on every reply.
                                // The option flags themselves are left as they were.
                                AllowShowHeader = false;
                                AllowShowIndcator = false;
                                AllowShowCameraName = false;
                                AllowAudioOnOff = false;
                                AllowSwitchKeepAspect = false;
                                AllowSwitchBorder = false;
                                AllowShowFramerate = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion analyse additional informations
                    }
                    catch (Exception)
                    {
                        //view is changing or some errors occured by wrong formated replies
                    }
                }
                #endregion MATRIXXML
            }
        }

        /// <summary>
        /// Two null lists are equal, and one null list never equals a list. Otherwise the nodes are
        /// compared position by position: each pair must have the same attribute count, and every
        /// attribute of the first must exist on the second with the same value, in any order. Child
        /// nodes and text are not compared.
        /// </summary>
        private bool AreXmlNodeListsEqual(XmlNodeList list1, XmlNodeList list2)
        {
            if(list1 == null || list2 == null)
            {
                return list1 == list2;
            }
            if(list1.Count != list2.Count)
            {
                return false;
            }
            for (int i = 0; i < list1.Count; i++)
            {
                XmlNode node1 = list1[i];
                XmlNode node2 = list2[i];

                if(node1.Attributes?.Count != node2.Attributes?.Count)
                {
                    return false;
                }
                foreach (XmlAttribute attr1 in node1.Attributes)
                {
                    XmlAttribute attr2 = node2.Attributes[attr1.Name];

                    if (attr2 == null || attr1.Value != attr2.Value)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Leading double slashes in either direction, such as a UNC share, count as network.
        /// Otherwise the trimmed text must parse as an absolute URI that is either UNC or not a
        /// file. A drive path parses as a file URI and returns false, an http URL returns true, and
        /// a relative path fails to parse and returns false.
        /// </summary>
        private static bool isNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string trimmed = path.Trim();
            if (trimmed.StartsWith(@"\\") || trimmed.StartsWith("//") || trimmed.StartsWith(@"\/") || trimmed.StartsWith(@"/\"))
            {
                return true;
            }
            Uri uri;
            return Uri.TryCreate(trimmed, UriKind.Absolute, out uri) && (uri.IsUnc || !uri.IsFile);
        }

        /// <summary>
        /// Accepts the three strings sent by sendRpcCommand_FormBorderStyle. Any other value,
        /// including differently cased text, leaves the border style unchanged.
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
        #endregion ReceiveInformation

        #region LayoutRelated
        /// <summary>
        /// Set by replies and by close and restore; -1 and -2 make CurrentDisplayedLayout null
        /// unless a layout really has that ID.
        /// </summary>
        public int CurrentDisplayedLayoutId
        {
            get
            {
                return _CurrentDisplayedLayoutId;
            }
            set
            {
                _CurrentDisplayedLayoutId = value;
            }
        }

        public Guid CurrentViewId
        {
            get
            {
                return _CurrentViewId;
            }
            set
            {
                _CurrentViewId = value;
            }
        }

        /// <summary>
        /// Computed on every read by searching the layout list, so it follows changes to both the
        /// layout id and the layout list.
        /// </summary>
        public CustomLayout CurrentDisplayedLayout
        {
            get
            {
                return getCurrentCustomLayoutById();
            }
        }

        /// <summary>
        /// Linear search that returns the first layout whose ID equals the current layout id. It
        /// returns null when the id is -1, when the list is null, or when nothing matches.
        /// </summary>
        private CustomLayout getCurrentCustomLayoutById()
        {
            CustomLayout ret = null;
            if (_CurrentDisplayedLayoutId != -1 && _VideoLayouts != null)
            {
                foreach (CustomLayout cl in _VideoLayouts)
                {
                    if (cl.ID == this._CurrentDisplayedLayoutId)
                    {
                        ret = cl;
                        break;
                    }
                }
            }
            return ret;
        }

        public bool IsFullScreen
        {
            get
            {
                return this.isFullScreen;
            }
            set
            {
                this.isFullScreen = value;
            }
        }
        public bool KeepAspect
        {
            get
            {
                return this.keepAspect;
            }
            set
            {
                this.keepAspect = value;
            }
        }
        public bool ShowHeader
        {
            get
            {
                return this.showHeader;
            }
            set
            {
                this.showHeader = value;
            }
        }

        public bool ShowIndicator
        {
            get
            {
                return this.showIndicator;
            }
            set
            {
                this.showIndicator = value;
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
        /// Shares its backing field with VideoLayouts, but on read it turns null into an empty
        /// list, so the layout-count check in the reply parser never sees null.
        /// </summary>
        public List<CustomLayout> CustomLayouts
        {
            get 
            {
                if (_VideoLayouts == null)
                    _VideoLayouts = new List<CustomLayout>();
                return _VideoLayouts; 
            }
            set
            {
                _VideoLayouts = value;
            }
        }
        #endregion
    }
}
