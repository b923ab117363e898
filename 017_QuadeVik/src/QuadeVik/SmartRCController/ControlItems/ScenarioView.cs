/*
 * Holds the settings of one scenario and the small types it is built from. ScenarioView stores the
 * scenario's name, id and description, and whether it is manual or tied to an alarm through an id,
 * definition, filter text and popup flag. It also stores the map, the actions and presets, the
 * per-monitor assignments, and the border and label styling, plus which context-menu choice
 * applies. ScenarioViewMonitor ties one display to a map viewpoint, a preset camera and a system
 * view id. CONTEXT_MENU is an id and label pair, and four shared instances of it sit on
 * ScenarioView.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;
using System.ComponentModel;
using VideoOS.Platform.Client;
using System.Drawing;
using System.Drawing.Drawing2D;
using VideoOS.Platform.Messaging;
using System.Windows.Forms;
using QuadeVik.SmartRCController.RestServer.Model;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class ScenarioView
    {
        #region Properties

        private string _scenarioName;
        private Guid _scenarioViewId;
        private Guid _mapId;
        private List<ScenarioViewMonitor> _ScenarioViewMonitors;
        private string _scenarioDescription;
        private bool _manualScenario = false;
        private Guid _alarmGuid;
        private Guid _alarmDefinitionId = Guid.Empty;
        private string _alarmFilterText = string.Empty;
        private bool _IsAlarmPopupEnabled = true;
        /// <summary>
        /// Both list initializers are replaced by the constructor's arguments, so these lists are
        /// null whenever the caller passes null.
        /// </summary>
        private List<ScenarioAction> _scenarioActions = new List<ScenarioAction>();
        private List<MapPresetCam> _scenarioPresets = new List<MapPresetCam>();
        private bool _ShowBorder;
        private bool _ShowLabel;
        /// <summary>
        /// These styling defaults never survive construction, because the constructor assigns every
        /// field. Leaving out the optional arguments yields Color.Empty for all three colours, a
        /// border size of 0, a font size of 20 and a null alignment, instead of Red, 15 and
        /// "top_left".
        /// </summary>
        private Color _BorderColor = Color.Red;
        private int _BorderSize = 15;
        private Color _LabelBackground = Color.LightGray;
        private Color _LabelTextColor = Color.Black;
        private string _LabelAlignement = "top_left";
        private int _LabelFontSize = 20;

        #endregion Properties
        /// <summary>
        /// Starts as the shared NOTHING instance. Static field initializers run before any instance
        /// constructor, so this is never null when a ScenarioView is created.
        /// </summary>
        private CONTEXT_MENU contextMenu = NOTHING;

        #region Constructor Management

        /// <summary>
        /// Stores each argument as given, with no copying and no checks. The caller's list
        /// instances become this scenario's lists, so later changes made through either reference
        /// show up in both.
        /// </summary>
        public ScenarioView(
            Guid scenarioViewId,
            string scenarioName,
            bool manualScenario,
            Guid alarmGuid,
            Guid alarmDefinition,
            string alarmFilterText,
            bool isAlarmPopupEnabled,
            string scenarioDescription,
            List<ScenarioViewMonitor> scenarioViewMonitors,
            Guid mapId,
            List<ScenarioAction> scenarioActions,
            List<MapPresetCam> scenarioPresets,
            bool showBorder,
            bool showLabel,
            Color borderColor = default(Color),
            int borderSize = 0,
            int labelFontSize = 20,
            Color labelBackground = default(Color),
            Color labelTextColor = default(Color),
            string labelAlignement = null)
        {
            _scenarioDescription = scenarioDescription;
            _scenarioName = scenarioName;
            _manualScenario = manualScenario;
            _alarmGuid = alarmGuid;
            _scenarioViewId = scenarioViewId;
            _ScenarioViewMonitors = scenarioViewMonitors;
            _mapId = mapId;
            _scenarioActions = scenarioActions;
            _scenarioPresets = scenarioPresets;
            _alarmDefinitionId = alarmDefinition;
            _alarmFilterText = alarmFilterText;
            _IsAlarmPopupEnabled = isAlarmPopupEnabled;
            _ShowBorder = showBorder;
            _ShowLabel = showLabel;
            _BorderColor = borderColor;
            _BorderSize = borderSize;
            _LabelFontSize = labelFontSize;
            _LabelBackground = labelBackground;
            _LabelTextColor = labelTextColor;
            _LabelAlignement = labelAlignement;
        }

        #endregion Constructor Management

        #region Public Methods

        public List<ScenarioAction> ScenarioActions
        {
            get
            {
                return _scenarioActions;
            }

            set
            {
                _scenarioActions = value;
            }
        }

        /// <summary>
        /// Stored independently of the alarm fields. Setting this flag neither clears nor requires
        /// AlarmGuid, AlarmDefinitionId or AlarmFilterText.
        /// </summary>
        public bool IsManualScenario
        {
            get
            {
                return _manualScenario;
            }

            set
            {
                _manualScenario = value;
            }
        }

        /// <summary>
        /// Held apart from AlarmDefinitionId and AlarmFilterText. Setting one changes none of the
        /// others.
        /// </summary>
        public Guid AlarmGuid
        {
            get
            {
                return _alarmGuid;
            }

            set
            {
                _alarmGuid = value;
            }
        }

        public string ScenarioDescription
        {
            get
            {
                return _scenarioDescription;
            }

            set
            {
                _scenarioDescription = value;
            }
        }

        public string ScenarioName
        {
            get
            {
                return _scenarioName;
            }

            set
            {
                _scenarioName = value;
            }
        }

        public Guid ScenarioViewId
        {
            get
            {
                return _scenarioViewId;
            }

            set
            {
                _scenarioViewId = value;
            }
        }

        public List<ScenarioViewMonitor> ScenarioViewMonitors
        {
            get
            {
                return _ScenarioViewMonitors;
            }

            set
            {
                _ScenarioViewMonitors = value;
            }
        }

        public Guid MapId
        {
            get
            {
                return _mapId;
            }

            set
            {
                _mapId = value;
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Returns the same kind id for every scenario, whatever its fields hold.
        /// </summary>
        public Guid GetAvailableNormalIcon()
        {
            return SmartRCControllerDefinition.SmartRCScenarioKind;
        }

        /// <summary>
        /// Holds one of the shared CONTEXT_MENU objects. CONTEXT_MENU does not override Equals, so
        /// comparing against ALL, NOTHING, TRIGGER or ACTIVATE matches only that very object, not
        /// another instance with the same Id.
        /// </summary>
        public CONTEXT_MENU ContextMenuIndex
        {
            get
            {
                return contextMenu;
            }

            set
            {
                contextMenu = value;
            }
        }

        /// <summary>
        /// Separate from the preset camera held per monitor in ScenarioViewMonitor.MapPresetCamera.
        /// This class does not keep the two in step.
        /// </summary>
        public List<MapPresetCam> ScenarioPresets
        {
            get
            {
                return _scenarioPresets;
            }

            set
            {
                _scenarioPresets = value;
            }
        }

        public Guid AlarmDefinitionId
        {
            get
            {
                return _alarmDefinitionId;
            }

            set
            {
                _alarmDefinitionId = value;
            }
        }

        public string AlarmFilterText
        {
            get
            {
                return _alarmFilterText;
            }

            set
            {
                _alarmFilterText = value;
            }
        }

        public bool IsAlarmPopupEnabled
        {
            get
            {
                return _IsAlarmPopupEnabled;
            }

            set
            {
                _IsAlarmPopupEnabled = value;
            }
        }

        public bool ShowBorder
        {
            get
            {
                return _ShowBorder;
            }

            set
            {
                _ShowBorder = value;
            }
        }

        public bool ShowLabel
        {
            get
            {
                return _ShowLabel;
            }

            set
            {
                _ShowLabel = value;
            }
        }

        public Color BorderColor
        {
            get
            {
                return _BorderColor;
            }

            set
            {
                _BorderColor = value;
            }
        }

        public int BorderSize
        {
            get
            {
                return _BorderSize;
            }

            set
            {
                _BorderSize = value;
            }
        }

        public Color LabelBackground
        {
            get
            {
                return _LabelBackground;
            }

            set
            {
                _LabelBackground = value;
            }
        }

        public Color LabelTextColor
        {
            get
            {
                return _LabelTextColor;
            }

            set
            {
                _LabelTextColor = value;
            }
        }

        /// <summary>
        /// Free text that is not checked against any set of values here. It is null when the
        /// constructor's default argument is used.
        /// </summary>
        public string LabelAlignement
        {
            get
            {
                return _LabelAlignement;
            }

            set
            {
                _LabelAlignement = value;
            }
        }

        public int LabelFontSize
        {
            get
            {
                return _LabelFontSize;
            }

            set
            {
                _LabelFontSize = value;
            }
        }

        /// <summary>
        /// Public static fields shared by every scenario, carrying ids 0 to 3 with their labels.
        /// Changing a field, or the Id or Name of one of these objects, affects every ScenarioView
        /// that refers to it.
        /// </summary>
        public static CONTEXT_MENU ALL = new CONTEXT_MENU(0, "All functions");
        public static CONTEXT_MENU NOTHING = new CONTEXT_MENU(1, "No functions");
        public static CONTEXT_MENU TRIGGER = new CONTEXT_MENU(2, "Trigger only");
        public static CONTEXT_MENU ACTIVATE = new CONTEXT_MENU(3, "Act-/Deactivate only");
    }

    /// <summary>
    /// An id and a display label for one context-menu choice. ToString returns the label, so
    /// anything that renders the object as text shows the label.
    /// </summary>
    public class CONTEXT_MENU
    {
        private int id;
        private string name = "";

        public CONTEXT_MENU(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// Returns the object itself and is hidden from property browsers by Browsable(false), so a
        /// binding that reads a Value member gets the whole CONTEXT_MENU.
        /// </summary>
        [Browsable(false)]
        public CONTEXT_MENU Value
        {
            get { return this; }
        }

        public override string ToString()
        {
            return name;
        }

        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }
    }

    /// <summary>
    /// Pairs one display with the viewpoint, preset camera and system view id for it in a scenario.
    /// The constructor accepts null for each reference and always overwrites the Guid.Empty
    /// initializer with its argument.
    /// </summary>
    public class ScenarioViewMonitor
    {
        private MapViewPoint viewPoint;
        private MapPresetCam presetCam;
        private SmartRC_Display scenarioMonitor;
        private Guid systemViewId = Guid.Empty;

        public ScenarioViewMonitor(SmartRC_Display monitor, MapViewPoint viewPoint, MapPresetCam presetCam, Guid systemViewId)
        {
            scenarioMonitor = monitor;
            this.viewPoint = viewPoint;
            this.presetCam = presetCam;
            this.systemViewId = systemViewId;
        }

        public MapViewPoint ScenarioViewPoint
        {
            get
            {
                return viewPoint;
            }

            set
            {
                viewPoint = value;
            }
        }

        public MapPresetCam MapPresetCamera
        {
            get
            {
                return presetCam;
            }

            set
            {
                presetCam = value;
            }
        }

        public SmartRC_Display ScenarioMonitor
        {
            get
            {
                return scenarioMonitor;
            }

            set
            {
                scenarioMonitor = value;
            }
        }

        public Guid SystemViewId
        {
            get
            {
                return systemViewId;
            }

            set
            {
                systemViewId = value;
            }
        }
    }
}
