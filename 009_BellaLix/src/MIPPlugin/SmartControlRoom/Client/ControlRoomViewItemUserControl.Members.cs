using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.ControlRoomContent.MapControls;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.MapItems.Display.UI;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.SlidingPanel;
using MapHandler = BellaLix.Plugin.Map.MapHandler;
using MonitorControlForm = BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// The declaration part of the map control: its constructor, the state its other files share,
    /// and the events the view item manager subscribes to.
    /// </summary>
    public partial class ControlRoomViewItemUserControl : Control
    {
        #region Constructor
        public ControlRoomViewItemUserControl(ControlRoomViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;

            InitializeComponent();

            // Camera icons by orientation: 0..7 are the eight directions, 8 is a camera without one.
            ImageCamera = Enumerable.Range(0, 9).Select(i => (Image)Resources.ResourceManager.GetObject("camera_" + i)).ToArray();
            imageDirection = Enumerable.Range(0, 8).Select(i => (Image)Resources.ResourceManager.GetObject("direction_" + i)).ToArray();

            updateCulture();
        }
        #endregion

        #region Events the view item manager subscribes to
        public event EventHandler ExecuteFireClickEvent;
        public event EventHandler ExecuteFireDoubleClickEvent;

        public event EventHandler ClickEvent;
        public event EventHandler DoubleClickEvent;

        public event MapHandler.ViewSelectedHandler ViewSelectedHandler;
        public event MapHandler.OutputSelectedHandler OutputSelectHandler;
        public event MapHandler.EventSelectedHandler EventSelectHandler;
        public event MapHandler.CommandSelectedHandler CommandSelectHandler;
        public event MapHandler.MapOnMapSelectedHandler MapOnMapSelectHandler;
        public event MapHandler.PresetOnCameraSelectedHandler PresetOnCameraSelectedHandler;
        public event MapHandler.CameraOrientationChangedHandler CameraOrientationChangedHandler;
        public event MapHandler.MapChangedHandler MapChangedHandler;
        public event EventHandler SettingsChangedHandler;
        public event MapHandler.RemoveItemHandler RemoveItemSelectedHandler;
        public event MapHandler.ModifyItemHandler ModifyItemSelectedHandler;
        public event MapHandler.ModifyItemHandler ItemIconChangedHandler;
        public event MapHandler.ModifyItemHandler ItemInactiveIconChangedHandler;
        public event EventHandler ItemSizeChangedHandler;
        public event MapHandler.PasteMapItemHandler PasteMapItemHandler;
        public event MapHandler.StartRecordingSelectedHandler StartRecordingSelectedHandler;
        public event MapHandler.StartRecordingSelectedHandler StopRecordingSelectedHandler;
        public event EventHandler RepaintHandler;
        public event EventHandler LocationRepaintHandler;
        public event MapHandler.CreateNewViewPointOntLocationHandler CreateViewpoint;
        public event EventHandler CreateScenario;
        public event MapHandler.CreateNewViewPointOntLocationHandler CreateCommand;

        /// <summary>
        /// Drops every subscription of the events above, so that only the manager that registers
        /// next (a new one, or the one that has just let go of them) receives them.
        /// </summary>
        public void initHandlers()
        {
            ClickEvent = null;
            DoubleClickEvent = null;
            ViewSelectedHandler = null;
            OutputSelectHandler = null;
            EventSelectHandler = null;
            CommandSelectHandler = null;
            MapOnMapSelectHandler = null;
            PresetOnCameraSelectedHandler = null;
            CameraOrientationChangedHandler = null;
            MapChangedHandler = null;
            SettingsChangedHandler = null;
            RemoveItemSelectedHandler = null;
            ModifyItemSelectedHandler = null;
            ItemIconChangedHandler = null;
            ItemInactiveIconChangedHandler = null;
            ItemSizeChangedHandler = null;
            PasteMapItemHandler = null;
            StartRecordingSelectedHandler = null;
            StopRecordingSelectedHandler = null;
            RepaintHandler = null;
            LocationRepaintHandler = null;
            CreateViewpoint = null;
            CreateScenario = null;
            CreateCommand = null;
        }
        #endregion

        #region Controls
        private ControlRoomViewItemManager _viewItemManager;
        private ToolTip toolTip;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripMenuItem camButtonSendToMenuItem;
        private ContextMenuStrip generalContextMenu;
        private ToolStripMenuItem menuItemCreateViewPoint;
        private ToolStripMenuItem menuItemCreateNewScenario;
        private ToolStripMenuItem menuItemCreateCommand;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripButton toolStripButton1;
        private DropDownImageButton _BtnDeploySettings;
        private Label _LblLicensing;
        private SlidingPanel slidingScenarioPanel;
        // The Smart Client's main window, kept as object so that loading this WinForms control
        // does not load WPF: a field's type is loaded with its class, a property's only when used.
        private object _ownerMainWindow;
        private System.Windows.Window ownerMainWindow
        {
            get { return _ownerMainWindow as System.Windows.Window; }
            set { _ownerMainWindow = value; }
        }
        private bool locationListenerReady = false;

        public Label LicenseLabel
        {
            get { return _LblLicensing; }
        }

        public ComboBox ToolStripMapCombo
        {
            get { return toolStripMapCombo; }
        }

        /// <summary>
        /// The monitor bar of this view item: the one the controller holds under the map's view id.
        /// </summary>
        public MonitorControlForm MonitorControl
        {
            get
            {
                if (_viewItemManager == null || _viewItemManager.MapViewItem == null)
                {
                    return null;
                }
                return MonitorControlFormController.Instance.getInstanceOf(_viewItemManager.MapViewItem.ViewID.ToString());
            }
        }
        #endregion

        #region Map items, their buttons and sizes
        private List<MapCamera> _MapCameraList = new List<MapCamera>();
        private List<MapOutput> _MapOutputList = new List<MapOutput>();
        private List<MapEvent> _MapEventList = new List<MapEvent>();
        private List<MapOnMap> _MapOnMapList = new List<MapOnMap>();
        private List<MapViewPoint> _MapViewPointList = new List<MapViewPoint>();
        private List<MapCMD> _MapCommandList = new List<MapCMD>();
        private List<MapAlert> _MapAlertList = new List<MapAlert>();
        private List<MapDeviceIOOutput> _MapDeviceIOOutputList = new List<MapDeviceIOOutput>();
        private List<MapAbstractItem> _MapAbstractItemList = new List<MapAbstractItem>();

        // Each value holds the item's button (or picture), its label and, for cameras, the direction buttons.
        private Dictionary<MapCamera, object[]> cameraButtonDictionary = new Dictionary<MapCamera, object[]>();
        private Dictionary<MapOutput, object[]> outputButtonDictionary = new Dictionary<MapOutput, object[]>();
        private Dictionary<MapEvent, object[]> eventButtonDictionary = new Dictionary<MapEvent, object[]>();
        private Dictionary<MapOnMap, object[]> mapButtonDictionary = new Dictionary<MapOnMap, object[]>();
        private Dictionary<MapViewPoint, object[]> viewPointButtonDictionary = new Dictionary<MapViewPoint, object[]>();
        private Dictionary<MapCMD, object[]> mapCommandButtonDictionary = new Dictionary<MapCMD, object[]>();
        private Dictionary<MapAlert, object[]> alertButtonDictionary = new Dictionary<MapAlert, object[]>();
        private Dictionary<MapDeviceIOOutput, object[]> deviceIOOutputDictionary = new Dictionary<MapDeviceIOOutput, object[]>();
        private Dictionary<MapAbstractItem, object[]> abstractButtonDictionary = new Dictionary<MapAbstractItem, object[]>();

        private List<Button> cameraButtons = new List<Button>();
        private List<Button> outputButtons = new List<Button>();
        private List<Button> eventButtons = new List<Button>();
        private List<Button> mapButtons = new List<Button>();
        private List<Button> viewPointButtons = new List<Button>();
        private List<Button> mapCommandButtons = new List<Button>();
        private List<Button> deviceIOButtons = new List<Button>();
        private List<Button> abstractItemButtons = new List<Button>();
        private List<Button> scenarioButtons = new List<Button>();
        private List<PicturePanel> alertPictures = new List<PicturePanel>();

        private Size camIconSizeGlobal;
        private Size outputIconSizeGlobal;
        private Size eventIconSizeGlobal;
        private Size mapOnMapIconSizeGlobal;
        private Size viewPointIconSizeGlobal;
        private Size mapCMDIconSizeGlobal;
        private Size alertIconSizeGlobal;
        private Size deviceIOIconSizeGlobal;
        private Size abstractItemIconSizeGlobal;
        // The alarm sign drawn over an alarm item is its size divided by this factor.
        private float alarmSignSizeFactor = 2f;

        private bool showItemLabel = false;
        private bool isSetupMode = false;
        private bool useStatusAPI = false;
        private Color _LabelBackColor = Color.FromArgb(160, Color.Black);
        private Color _LabelForeColor = Color.WhiteSmoke;

        public bool UseStatusAPI
        {
            get { return useStatusAPI; }
            set { useStatusAPI = value; }
        }
        #endregion

        #region Images
        public Image[] ImageCamera;
        private Image[] imageDirection;
        public Image ImageCMD = Resources.map_command;
        public Image ImageEvent = Resources.map_event;
        public Image ImageViewPoint = Resources.map_viewpoint;
        private Image imageTimedViewPoint = Resources.map_viewpoint_timed;
        private Image imageAbstractItem = Resources.map_abstractitem;
        private Image imageDeviceIOOutput = Resources.map_deviceio_output;
        private Image imageDeviceIOInput = Resources.map_deviceio_input;
        public Image DefaultImageOutput = Resources.map_output;
        private Image imageOutputActivated = Resources.map_output_activated;
        private Image alertImage_Active = Resources.alert_active;
        private Image alertImage_InActive = Resources.alert_inactive;
        private Image alertImage_Active_small = Resources.alert_active_small;
        private Image imageLighting = Resources.map_lighting;
        private Image imageLiveRequestOn = Resources.live_request_on;
        private Image imageLiveRequestOff = Resources.live_request_off;
        private Image imagePTZActivated = Resources.ptz_activated;
        private Image imageRecordingOn = Resources.recording_on;
        private Image imageRecordingOff = Resources.recording_off;
        private Image viewImage_small = Resources.View_16;
        private Image viewAlertImage_small = Resources.Alert_16;
        private Image trialImage = Resources.trial;

        public Image ImageAbstractItem
        {
            get { return imageAbstractItem; }
        }

        public Image ImageIODeviceOutput
        {
            get { return imageDeviceIOOutput; }
        }

        public Image AlertImage_InActive
        {
            get { return alertImage_InActive; }
        }
        #endregion

        #region Map geometry
        private int shownMapIndex = 0;
        private int startScreenX;
        private int startScreenY;
        private int startMapX;
        private int startMapY;
        private int mapWidth;
        private int mapHeight;
        private List<string[]> mapComboContent;
        private string emptyCombo = " ";
        private List<Monitor> monitorList = new List<Monitor>();
        private int monitorCount = 0;
        #endregion

        #region Mouse, drag, copy and lasso state
        private object[] selectedItem = new object[2];
        private object[] copiedObject = null;
        private Point pointToPaste;
        private int selectedMapIndexOnCopy;

        private object draggingObject = null;
        private bool isDragging = false;
        private int lastXCandidate;
        private int lastYCandidate;
        private Pen helpLinePen = new Pen(Color.FromArgb(90, Color.DeepSkyBlue), 1);
        private Pen helpLineObjectPen = new Pen(Color.Orange, 1) { DashStyle = DashStyle.Dash };

        private Control _MouseDownControl;
        private Guid _MouseDownGuid;
        private string _MouseDragAction;
        private bool _MouseIsDown = false;
        private Timer _MouseDownTimer = new Timer();

        private bool _LassoOn = false;
        private GraphicsPath _lassoPath = new GraphicsPath();
        private Point lastPoint = Point.Empty;
        private List<Guid> _CamsInLasso = new List<Guid>();

        public object DraggingObject
        {
            get { return draggingObject; }
            set { draggingObject = value; }
        }

        public bool IsDragging
        {
            get { return isDragging; }
            set { isDragging = value; }
        }
        #endregion
    }
}
