using System;
using System.Collections.Generic;

using VideoOS.Platform;

namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    /// <summary>
    /// This represents the SmartRC dispatching Rule.
    /// </summary>
    /// <remarks>
    /// This rule is used when actually sending View-Items and Alarm Information to the Smart Client.
    /// </remarks>
    public class SmartRCAlarmDispatcherRule
    {
        Guid _alarmDispatcherRuleId;
        Guid _SmartRCId;
        string _SmartRCName;
        int _MonitorIndex;
        /// <summary>
        /// Backs the QueueBehavior property, while _QueueBehavior below backs DispatchTypeBehavior.
        /// The field names are crossed, so match them by type, not by name.
        /// </summary>
        QueueBehavior _DispatchBehavior;
        DispatchTypeBehavior _QueueBehavior;
        bool _EnableAlarmInfoInView;
        bool _Enabled;

        /// <summary>
        /// Guid.Empty when no next monitor is set. The constructor overwrites it with whatever the
        /// caller passes.
        /// </summary>
        Guid _NextMonitorId = Guid.Empty;
        /// <summary>
        /// Replaced by the caller's list in the constructor, so this empty list only survives if
        /// the constructor is changed.
        /// </summary>
        List<Guid> _SharedMonitorIds = new List<Guid>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartRCAlarmDispatcherRule"/> class.
        /// </summary>
        /// <param name="alarmDispatcherRuleId">The alarm dispatcher rule id.</param>
        /// <param name="SmartRCId">The smart RC id.</param>
        /// <param name="smartRCName">Name of the smart RC.</param>
        /// <param name="MonitorIndex">Index of the monitor.</param>
        /// <param name="DispatchBehavior">The dispatch behavior.</param>
        /// <param name="queueBehavior">The dispatch type behavior.</param>
        /// <param name="nextMonitorId">The next monitor id.</param>
        /// <param name="sharedMonitors">The shared monitors.</param>
        /// <param name="sharedIndex">Index of the shared.</param>
        /// <param name="maxAlarmsToShow">The maximum alarms to show.</param>
        /// <param name="viewColumns">The view columns - possible 1,2,3</param>
        /// <param name="enableAlarmInfoInView">if set to <c>true</c> [enable alarm information in view].</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="fontStyle">The font style.</param>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontColor">Color of the font.</param>
        /// <param name="Enabled">if set to <c>true</c> [enabled].</param>
        /// <param name="clearEvent">The clear event.</param>
        /// <param name="categorieFilter">The categorie filter.</param>
        public SmartRCAlarmDispatcherRule(Guid alarmDispatcherRuleId, Guid SmartRCId, 
            string smartRCName,
            int MonitorIndex,
            QueueBehavior DispatchBehavior,
            DispatchTypeBehavior queueBehavior,
            Guid nextMonitorId,
            List<Guid> sharedMonitors,
            int sharedIndex,
            int maxAlarmsToShow,
            int viewColumns, 
            bool enableAlarmInfoInView,
            int fontSize,
            string fontStyle,
            string fontFamily,
            System.Drawing.Color fontColor,
            bool Enabled,
            Item clearEvent,
            List<int> categorieFilter)
        {
            _NextMonitorId = nextMonitorId;
            // The caller's list is stored by reference, not copied. Later changes to it appear in
            // this rule, and a null argument stays null.
            _SharedMonitorIds = sharedMonitors;
            _sharedIndex = sharedIndex;

            _alarmDispatcherRuleId = alarmDispatcherRuleId;
            _SmartRCId = SmartRCId;
            _SmartRCName = smartRCName;
            _MonitorIndex = MonitorIndex;

            _DispatchBehavior = DispatchBehavior;
            // May be null; nothing in this class requires a clear event.
            _ClearMonitorEvent = clearEvent;

            _Enabled = Enabled;
            _QueueBehavior = queueBehavior;
            _MaxAlarmsToShow = maxAlarmsToShow;
            _ViewColumns = viewColumns;              
            _EnableAlarmInfoInView = enableAlarmInfoInView;


            // Set through the properties rather than the fields. The int font size widens to
            // float, so 12 becomes 12.0f.
            this.LblFontSize = fontSize;
            this.LblFontStyle = fontStyle;
            this.LblFontType = fontFamily;
            this.LblFrontColor = fontColor;

            // Stored by reference like SharedMonitors. CheckCategoryMatch reads Count, so callers
            // should pass a list, possibly empty, rather than null.
            _CategorieFilterIdList = categorieFilter;
        }

        /// <summary>
        /// Gets or sets the smart rc id. (Related SmartRC Object)
        /// </summary>
        /// <value>
        /// The smart rc id.
        /// </value>
        public Guid SmartRCId
        {
            get { return _SmartRCId; }
            set { _SmartRCId = value; }
        }

        /// <summary>
        /// Gets or sets the index of the monitor. (Of the SmartRC)
        /// </summary>
        /// <value>
        /// The index of the monitor.
        /// </value>
        public int MonitorIndex
        {
            get { return _MonitorIndex; }
            set { _MonitorIndex = value; }
        }

        /// <summary>
        /// Gets or sets the queue behavior.
        /// </summary>
        /// <value>
        /// The queue behavior.
        /// </value>
        public QueueBehavior QueueBehavior
        {
            get { return _DispatchBehavior; }
            set { _DispatchBehavior = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SmartRCAlarmDispatcherRule"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// Label offset in pixels from the tile origin, used for the alarm information label.
        /// </summary>
        int _LblPosX = 10;
        int _LblPosY = 10;
        float _lblFontSize = 16.0f;

        string _LblFontType = "Verdana";
        string _LblFontStyle = "Bold";
        /// <summary>
        /// ARGB order: alpha 0xff gives fully opaque label text.
        /// </summary>
        System.Drawing.Color _LblFrontColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0x14, 0x14);
        /// <summary>
        /// Alpha 0x64 is 100 of 255, roughly 39 percent opacity, so the white label background
        /// stays see-through over video.
        /// </summary>
        System.Drawing.Color _LblBackColor = System.Drawing.Color.FromArgb(0x64, 0xFF, 0xFF, 0xFF);

        System.Drawing.Color _RuleRectColor = System.Drawing.Color.Yellow;
        System.Drawing.Color _ObjectRectColor = System.Drawing.Color.Red;

        int _RuleBorderSize = 4;
        int _ObjectBorderSize = 4;

        /// <summary>
        /// One alarm shown per rule unless the constructor sets otherwise.
        /// </summary>
        int _MaxAlarmsToShow = 1;

        /// <summary>
        /// Default of 3 columns. SmartRCAlarmViewStatus maps 3, like any value other than 1 or 2,
        /// to 4 slots.
        /// </summary>
        int _ViewColumns = 3;


        public override string ToString()
        {
            // MonitorIndex is zero-based; adding 1 shows it one-based, so index 0 reads as
            // "Monitor - 1".
            return _SmartRCName + " Monitor - " + (MonitorIndex + 1).ToString() + " - " + this.QueueBehavior.ToString() + " - " + this.DispatchTypeBehavior.ToString();
        }
        /// <summary>
        /// Gets or sets the label x position. Coordinates for displaying the alarm information label
        /// </summary>
        /// <value>
        /// The label x position.
        /// </value>
        public int LblPosX
        {
            get
            {
                return _LblPosX;
            }
            set
            {
                _LblPosX = value;
            }

        }
        /// <summary>
        /// Gets or sets the label y position. Coordinates for displaying the alarm information label
        /// </summary>
        /// <value>
        /// The label y position.
        /// </value>
        public int LblPosY
        {
            get
            {
                return _LblPosY;
            }
            set
            {
                _LblPosY = value;
            }

        }
        /// <summary>
        /// Gets or sets the size of the label font.
        /// </summary>
        /// <value>
        /// The size of the label font.
        /// </value>
        public float LblFontSize
        {
            get
            {
                return _lblFontSize;
            }
            set
            {
                _lblFontSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the type of the label font.
        /// </summary>
        /// <value>
        /// The type of the label font.
        /// </value>
        public string LblFontType
        {
            get
            {
                return _LblFontType;
            }
            set
            {
                _LblFontType = value;
            }
        }
        /// <summary>
        /// Gets or sets the label font style.
        /// </summary>
        /// <value>
        /// The label font style.
        /// </value>
        public string LblFontStyle
        {
            get
            {
                return _LblFontStyle;
            }
            set
            {
                _LblFontStyle = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the label front.
        /// </summary>
        /// <value>
        /// The color of the label front.
        /// </value>
        public System.Drawing.Color LblFrontColor
        {
            get
            {
                return _LblFrontColor;
            }
            set
            {
                _LblFrontColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the label back.
        /// </summary>
        /// <value>
        /// The color of the label back.
        /// </value>
        public System.Drawing.Color LblBackColor
        {
            get
            {
                return _LblBackColor;
            }
            set
            {
                _LblBackColor = value;
            }
        }


        /// <summary>
        /// Gets or sets the color of the rule rect.
        /// </summary>
        /// <value>
        /// The color of the rule rect.
        /// </value>
        public System.Drawing.Color RuleRectColor
        {
            get
            {
                return _RuleRectColor;
            }
            set
            {
                _RuleRectColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the color of the object rect.
        /// </summary>
        /// <value>
        /// The color of the object rect.
        /// </value>
        public System.Drawing.Color ObjectRectColor
        {
            get
            {
                return _ObjectRectColor;
            }
            set
            {
                _ObjectRectColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the rule border.
        /// </summary>
        /// <value>
        /// The size of the rule border.
        /// </value>
        public int RuleBorderSize
        {
            get
            {
                return _RuleBorderSize;
            }
            set
            {
                _RuleBorderSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the object border.
        /// </summary>
        /// <value>
        /// The size of the object border.
        /// </value>
        public int ObjectBorderSize
        {
            get
            {
                return _ObjectBorderSize;
            }
            set
            {
                _ObjectBorderSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the dispatch type behavior.
        /// </summary>
        /// <value>
        /// The dispatch type behavior.
        /// </value>
        public DispatchTypeBehavior DispatchTypeBehavior
        {
            get 
            {
                return _QueueBehavior;                
            }
            set 
            { 
                _QueueBehavior = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum alarms to show.
        /// </summary>
        /// <value>
        /// The maximum alarms to show.
        /// </value>
        public int MaxAlarmsToShow
        {
            get 
            { 
                return _MaxAlarmsToShow; 
            }
            set 
            { 
                _MaxAlarmsToShow = value;
            }
        }
        /// <summary>
        /// Gets or sets the view columns.
        /// </summary>
        /// <value>
        /// The view columns.
        /// </value>
        public int ViewColumns
        {
            get { return _ViewColumns; }
            set { _ViewColumns = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable alarm information in view].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable alarm information in view]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableAlarmInfoInView
        {
            get { return _EnableAlarmInfoInView; }
            set { _EnableAlarmInfoInView = value; }
        }
        /// <summary>
        /// Gets or sets the alarm dispatcher rule id.
        /// </summary>
        /// <value>
        /// The alarm dispatcher rule id.
        /// </value>
        public Guid AlarmDispatcherRuleId
        {
            get { return _alarmDispatcherRuleId; }
            set { _alarmDispatcherRuleId = value; }
        }

        /// <summary>
        /// Gets or sets the next monitor.
        /// </summary>
        /// <value>
        /// The next monitor.
        /// </value>
        public Guid NextMonitor
        {
            get { return _NextMonitorId; }
            set { _NextMonitorId = value; }
        }

        /// <summary>
        /// Gets or sets the shared monitors.
        /// </summary>
        /// <value>
        /// The shared monitors.
        /// </value>
        public List<Guid> SharedMonitors
        {
            get { return _SharedMonitorIds; }
            set { _SharedMonitorIds = value; }
        }
        

        /// <summary>
        /// Gets or sets the dispatching status.
        /// </summary>
        /// <value>
        /// The dispatching status.
        /// </value>
        public DispatchingStatus DispatchingStatus
        {
            // Starts null until dispatch code in this assembly assigns it. The internal setter
            // keeps other assemblies from changing it.
            get;
            internal set;
        }

        /// <summary>
        /// Position into SharedMonitors, taken from the constructor. No range check against the
        /// list length is made here.
        /// </summary>
        int _sharedIndex = 0;

        /// <summary>
        /// Gets or sets the index of the shared.
        /// </summary>
        /// <value>
        /// The index of the shared.
        /// </value>
        public int SharedIndex
        {
            get { return _sharedIndex; }
            set { _sharedIndex = value; }
        }

        /// <summary>
        /// Null until set, either by the constructor or through the property.
        /// </summary>
        Item _ClearMonitorEvent = null;

        /// <summary>
        /// Gets or sets the clear monitor event.
        /// </summary>
        /// <value>
        /// The clear monitor event.
        /// </value>
        public Item ClearMonitorEvent
        {
            get
            {
                return _ClearMonitorEvent;
            }
            set 
            { 
                _ClearMonitorEvent = value;
            }
        }


        List<int> _CategorieFilterIdList = new List<int>();

        /// <summary>
        /// Gets or sets the categorie filter identifier list.
        /// </summary>
        /// <value>
        /// The categorie filter identifier list.
        /// </value>
        public List<int> CategorieFilterIdList
        {
            get { return _CategorieFilterIdList; }
            set { _CategorieFilterIdList = value; }
        }

        /// <summary>
        /// Checks if the given category match any category in the rule category filter.
        /// </summary>
        /// <param name="categoryNumber">The category number.</param>
        /// <returns>true if matching</returns>
        internal bool CheckCategoryMatch(int categoryNumber)
        {
            // An empty filter means the rule accepts every category.
            if (CategorieFilterIdList.Count == 0) return true;

            // Linear scan stopping at the first match; repeated ids in the filter do not change
            // the result.
            foreach(var id in CategorieFilterIdList)
            {
                if (id == categoryNumber) return true;
            }
            return false;
        }

        #region description texts


        /// <summary>
        /// The dispatch slave
        /// </summary>
        public static string DESC_DISPATCH_SLAVE = "NONE SLAVE ROLE\n" +
                    "is actually not used and is a place holder for future behaviors.\n" +
                    "\n" +
                    "Currently no functionality!";

        /// <summary>
        /// The dispatch shift monitor
        /// </summary>
        public static string DESC_DISPATCH_SHIFT_MONITOR = "Shift to Next Monitor\n" +
                    "is a scenario which might be implemented in the future.\n" +
                    "\n" +
                    "Currently no functionality!";
        /// <summary>
        /// The dispatch shift row
        /// </summary>
        public static string DESC_DISPATCH_SHIFT_ROW = "Shift to next Row\n" +
                    "is used in a fixed view layout on a monitor.\n" +
                    "An alarm is coming into the first row and the pending alarms are shifted down until they \"fall out\" of the selected layout.\n" +
                    "A row is defined by the related Cameras of the Alarmdefinition.";
        /// <summary>
        /// The dispatch share with monitors
        /// </summary>
        public static string DESC_DISPATCH_SHARE_WITH_MONITORS = "Next Monitor when Occupied\n" +
                    "Uses a group of monitors. The dispatching is in the defined order. The first empty Monitor will be filled or the oldest will be replaced.";

        /// <summary>
        /// The dispatch share with monitors fixed
        /// </summary>
        public static string DESC_DISPATCH_SHARE_WITH_MONITORS_FIXED =
                    "Fixed Monitor Sequence\nIs like Next Monitor when Occupied and uses a group of monitors. The dispatching will happen in the defined order and the oldest is replaced. When all monitors are empty it will restart by 1.\n" +
                    "This mode does not take empty Monitors into account\n" +
                    "\n" +
                    "This ensures having the same dispatching order!";
        /// <summary>
        /// The dispatch share single view
        /// </summary>
        public static string DESC_DISPATCH_SHARE_SINGLE_VIEW = "Next View Item when Occupied\n" +
                    "Uses a single View as a group of ViewItems. The dispatching will happen in the defined order. The first empty ViewItem will be filled or the oldest will be replaced.";


        #endregion
    }

}
