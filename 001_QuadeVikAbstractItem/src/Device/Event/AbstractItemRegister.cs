/*
 * Holds the settings and live state of one abstract on/off item, and turns each state change
 * reported for it into platform actions. A caller reports a raw value through setIsActiveState,
 * which combines it with the inverted flag to get an active or inactive state. A real change sends
 * an activated or deactivated event with the referenced cameras, but the first value after start
 * does not. Every change, the first one included, then switches linked rules and alarm
 * definitions, sends camera commands and, on deactivation, may request an evidence lock. With an
 * auto-close time set, activation tags its event and deactivation closes the matching alarms on a
 * background thread after the delay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using QuadeVik.AbstractItem.Device.MQTT;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.Alarm;
using QuadeVik.AbstractItem.Background;
using QuadeVik.AbstractItem.EvidenceLock;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.IconHelper;
using QuadeVik.AbstractItem.SmartRC;
using QuadeVik.AbstractItem.ConfigApi;
using System.Threading;
using System.Threading.Tasks;
using QuadeVik.AbstractItem.Logging;

namespace QuadeVik.AbstractItem.Device.Event

{
    /// <summary>
    /// This class represents an abstract item consisting of configuration an device settings.
    /// This class does not contain any synchronization functionality. So before using these
    /// APIs, please make sure external synchronization is managed properly.
    /// </summary>
    public class AbstractItemRegister
    {
        /// <summary>
        /// Preset menu choices. ContectMenu picks the menu by the Id of the stored choice, not by
        /// reference, so Ids 0 to 3 must stay in step with the branches there, and any other Id
        /// falls back to the no-functions menu.
        /// </summary>
        public static CONTEXT_MENU ALL = new CONTEXT_MENU(0, "All functions");
        public static CONTEXT_MENU NOTHING = new CONTEXT_MENU(1, "No functions");
        public static CONTEXT_MENU TRIGGER = new CONTEXT_MENU(2, "Trigger only");
        public static CONTEXT_MENU ACTIVATE = new CONTEXT_MENU(3, "Act-/Deactivate only");

        /// <summary>
        /// The only constructor sets every field in this block except _ModuleName, useSmartRC,
        /// tcpCommand and _LastChangedDateTime, so the initial values shown here only matter for
        /// those four.
        /// </summary>
        private Guid _OutputItemId;
        private int _OutputAddress = -1;
        private String _ModuleName = "";
        private String _OutputName = "";
        private String _Description = "";
        private Item _TriggerActiveEvent;
        private Item _TriggerInactiveEvent;
        private Item _TriggerActiveForTimeEvent;
        private bool useSmartRC;
        private String tcpCommand = "";
        private DateTime _LastChangedDateTime = DateTime.MinValue;

        private bool _IsInverted;
        /// <summary>
        /// -1 means no device value has been stored yet. IsInitialized and setIsActiveState rely on
        /// this sentinel, and it is never assigned by the constructor, so Clone leaves it at -1
        /// while FullClone copies the current value.
        /// </summary>
        private int _ActualValue = -1;
        /// <summary>
        /// Default only; the constructor always overwrites it with the given trigger time.
        /// </summary>
        private int _TriggerTimeMs = 2000;
        private Guid _IconIdNormal = Guid.Empty;
        private Guid _IconIdActivated = Guid.Empty;
        private bool _SetEvidenceLockWhenActivated = false;
        private string _OutputCounterRule = string.Empty;
        /// <summary>
        /// Negative disables auto-close. Zero or more makes activation tag its event and makes
        /// deactivation close the matching alarms that many seconds later.
        /// </summary>
        private int _AutoCloseTimeSeconds = -1;
        private int _EvidenceLockRetentionDays = -1;

        private List<Item> _CameraItems = new List<Item>();
        private MQTTPacketSettings _MqttPacketSettingsSub = null;
        private MQTTPacketSettings _MqttPacketSettingsPub = null;
        private List<SmartRCCommands> _SmartRCCommands = new List<SmartRCCommands>();
        /// <summary>
        /// Parsed form of _OutputCounterRule. The OutputCounterRule setter builds it at once, while
        /// CounterRuleObject builds it on first read; it stays null while the rule string is empty.
        /// </summary>
        private VirtualCounterRule _CounterRuleObject = null;

        /// <summary>
        /// Tag of the last activation event while auto-close is on, with Guid.Empty meaning nothing
        /// is waiting to be closed. Activation waits for it to be empty, and deactivation hands it
        /// to the close thread and then clears it.
        /// </summary>
        private Guid _LastEventHeaderTag = Guid.Empty;

        private CONTEXT_MENU contextMenu = NOTHING;
        private List<RuleBaseConfigItem> _RuleBaseConfigItems = new List<RuleBaseConfigItem>();
        private List<AlarmDefintionBaseConfigItem> _AlarmDefinitionBaseConfigItems = new List<AlarmDefintionBaseConfigItem>();
        private bool _ShowWarningWhenAlarmdefintionHasNewAlarm = true;

        /// <summary>
        /// Passed to the rule and alarm definition status calls; nothing in this class changes it,
        /// so it stays true.
        /// </summary>
        private bool writeAuditLog = true;
        /// <summary>
        /// Cache for HasActiveAlarmsForRelatedAlarmDefintion: the result of the last scan, the tick
        /// time of that scan, and the minimum number of seconds between scans.
        /// </summary>
        private bool lastHasActiveAlarms;
        private long lastAlarmCheckTick;
        private int checkEverySeconds = 5;


        /// <summary>
        /// The output name serves as the display text wherever a register is turned into a string.
        /// </summary>
        public override String ToString()
        {
            return OutputName;
        }

        /// <summary>
        /// Label for the counter rule action: "Change" when a rule string is stored, "Create" when
        /// it is empty.
        /// </summary>
        public string CounterRuleConfigString
        {
            get
            {
                if (!_OutputCounterRule.Equals(string.Empty))
                    return "Change";
                else
                    return "Create";
            }
        }

        /// <summary>
        /// Contains all Information collected in plugin
        /// </summary>
        /// <param name="outputItemId">ID of OutputItem</param>
        /// <param name="outputAddress">Address</param>
        /// <param name="name">Name</param>
        /// <param name="descr">Description</param>
        /// <param name="triggerTime">Time in ms where the 0-Impules is send to abstract device</param>
        /// <param name="triggerActiveForTime">Event raised when input is triggered</param>
        /// <param name="outputInverted">0 and 1 handling inverted ?</param>
        /// <param name="triggerActive">Event raised when input is actived</param>
        /// <param name="triggerInactive">Event raised when input is deactived</param>
        /// <param name="iconNormal">Guid of Icon for normal state</param>
        /// <param name="iconActivated">Guid of Icon for activated state</param>
        /// <param name="context_mnu">Context men enabled/disabled functions</param>
        /// <param name="outputCounterRule">Defintion String For Counter</param>
        /// <param name="autoCloseTime">Autoclose time in seconds (-1 for none)</param>
        /// <param name="setEvidenceLock">set evidence lock when activated</param>
        /// <param name="evidenceLockRetentionDays">evidence lock retention days</param>
        /// <param name="referencedCameras">Cameras that well be referenced in AlarmEvents</param>
        /// <param name="mqttPacketSettingsSub">MQTT: MQTTPacketSettings that well be sent when receiving mqtt message</param>
        /// <param name="mqttPacketSettingsPub">MQTT: MQTTPacketSettings that well be sent when receiving milestone event</param> 
        /// <param name="ruleConfigItems">Rules to deactivate/activate</param> 
        /// <param name="alarmDefintionConfigItems">Alarm Definition to deactivate/activate</param> 
        /// <param name="showWarningWhenAlarmdefintionHasNewAlarm">show warning when alarm definition trifts</param> 
        /// <param name="smartRCCommands">SmartRC Commands</param> 

        public AbstractItemRegister(Guid outputItemId, int outputAddress, String name, String descr,
            int triggerTime, Item triggerActiveForTime, Boolean outputInverted, Item triggerActive, Item triggerInactive,
            Guid iconNormal, Guid iconActivated, CONTEXT_MENU context_mnu, string outputCounterRule, int autoCloseTime, bool setEvidenceLock,
            int evidenceLockRetentionDays, List<Item> referencedCameras, MQTTPacketSettings mqttPacketSettingsSub,
            MQTTPacketSettings mqttPacketSettingsPub, List<RuleBaseConfigItem> ruleConfigItems, List<AlarmDefintionBaseConfigItem> alarmDefintionConfigItems, 
            bool showWarningWhenAlarmdefintionHasNewAlarm, List<SmartRCCommands> smartRCCommands)
        {
            // Lists and settings objects are stored by reference, not copied, so the caller and
            // this register share them. Null camera, rule and alarm definition lists keep the
            // empty defaults. The MQTT settings and the SmartRC command list are stored as given,
            // null included. The counter rule object is not parsed here; CounterRuleObject builds
            // it on first use.
            _ShowWarningWhenAlarmdefintionHasNewAlarm = showWarningWhenAlarmdefintionHasNewAlarm;
            _OutputItemId = outputItemId;

            _OutputAddress = outputAddress;
            _OutputName = name;
            _Description = descr;
            _TriggerTimeMs = triggerTime;
            _TriggerActiveEvent = triggerActive;
            _TriggerInactiveEvent = triggerInactive;
            _TriggerActiveForTimeEvent = triggerActiveForTime;
            _IsInverted = outputInverted;
            _IconIdNormal = iconNormal;
            _IconIdActivated = iconActivated;
            this.contextMenu = context_mnu;
            _OutputCounterRule = outputCounterRule;
            _AutoCloseTimeSeconds = autoCloseTime;
            _SetEvidenceLockWhenActivated = setEvidenceLock;
            _EvidenceLockRetentionDays = evidenceLockRetentionDays;
            if (referencedCameras != null)
            {
                _CameraItems = referencedCameras;
            }
            _MqttPacketSettingsSub = mqttPacketSettingsSub;
            _MqttPacketSettingsPub = mqttPacketSettingsPub;
            if (ruleConfigItems != null)
                _RuleBaseConfigItems = ruleConfigItems;
            if (alarmDefintionConfigItems != null)
                _AlarmDefinitionBaseConfigItems = alarmDefintionConfigItems;
            _SmartRCCommands = smartRCCommands;
        }

        /// <summary>
        /// Virtual Counter to send something to a device each x-Seconds instead of a single trigger
        /// </summary>
        public Boolean IsCounter
        {
            get
            {
                // Any non-empty rule string makes the register a counter, and ContectMenu then
                // adds the reset entry.
                return !_OutputCounterRule.Equals(string.Empty);
            }
        }

        /// <summary>
        /// Is Output inverted or in normal state
        /// </summary>
        public Boolean IsInverted
        {
            get
            {
                return _IsInverted;
            }
            set
            {
                _IsInverted = value;
            }
        }

        /// <summary>
        /// Value stored by the MeshDevice strating at 0
        /// </summary>
        public int ActualValue
        {
            get
            {
                return this._ActualValue;
            }
            set
            {
                this._ActualValue = value;
            }
        }

        /// <summary>
        /// The MeshDevice saved the LED-State during the Init process
        /// After Init returns true else false
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Boolean IsInitialized


        {
            get
            {
                // True once any value other than -1 has been stored, normally by the first
                // setIsActiveState call after start.
                return !(this._ActualValue == -1);
            }
        }

        /// <summary>
        /// The MeshDevice saved the LED-State during the Init process
        /// After Init returns true else false as String
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public String IsActiveStateString
        {
            get
            {
                // Worked cases: value 1 not inverted, or 0 inverted, gives "Activated". Value 1
                // inverted, 0 not inverted, -1 before any value, or any other number such as 2
                // gives "Deactivated".
                if ((this._ActualValue == 1 && _IsInverted == false) || (this._ActualValue == 0 && _IsInverted == true))
                    return "Activated";
                else
                    return "Deactivated";
            }
        }

        /// <summary>
        /// The MeshDevice saved the LED-State during the Init process
        /// After Init returns true else false as Integer 1/0
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int IsActiveState
        {
            get
            {
                // Same mapping as IsActiveStateString, but as 1 or 0. Every state-dependent step
                // in setIsActiveState and its helpers reads this rather than the raw value.
                if ((this._ActualValue == 1 && _IsInverted == false) || (this._ActualValue == 0 && _IsInverted == true))
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Value of Output got from Mesh-Device
        /// Send Messages when state changed
        /// </summary>
        /// <param name="value">Value from Device 0/1 etc.</param>
        public void setIsActiveState(int value, string user, DateTime prevousStateChangedDateTime)
        {
            // A value equal to the stored one does nothing, so events and side effects happen once
            // per change. Repeating the same reading is harmless.
            if (this._ActualValue != value)
            {
                // The first value after start (stored value still -1) is only recorded, with no
                // activation or deactivation event. Example: stored -1, not inverted, value 1
                // stores 1 silently; a later 0 sends the deactivated event.
                if (this.IsInitialized == true)
                {
                    // Save Value
                    this._ActualValue = value;
                    // Send Message
                    if (this.IsActiveState == 0)
                    {
                        sendOutputItemDeactivated();
                    }
                    else
                    {
                        sendOutputItemActivated();
                    }
                }
                else
                {
                    this._ActualValue = value;
                }
                // These steps run after the new value is stored, so each one reads the new active
                // state. They also run on the silent first value. The previous change time is used
                // only to mark the start of the evidence lock period.
                updateRelatedRulesAndAlarmDefintion(user);
                updateSmartRCCommands();
                updateEvidenceLocks(prevousStateChangedDateTime);
            }
        }

        public Guid OutputItemId
        {
            get
            {
                return this._OutputItemId;
            }
            set
            {
                this._OutputItemId = value;
            }
        }

        public int OutputAddress
        {
            get
            {
                return this._OutputAddress;
            }
            set
            {
                this._OutputAddress = value;
            }
        }

        public String OutputName
        {
            get
            {
                return this._OutputName;
            }
            set
            {
                this._OutputName = value;
            }
        }

        public String Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                this._Description = value;
            }
        }

        public Item TriggerActive
        {
            get
            {
                return this._TriggerActiveEvent;
            }
            set
            {
                this._TriggerActiveEvent = value;
            }
        }

        public Item TriggerInactive
        {
            get
            {
                return this._TriggerInactiveEvent;
            }
            set
            {
                this._TriggerInactiveEvent = value;
            }
        }

        public Item TriggerActiveForTime
        {
            get
            {
                return this._TriggerActiveForTimeEvent;
            }
            set
            {
                this._TriggerActiveForTimeEvent = value;
            }
        }

        public int TriggerTimeMs
        {
            get
            {
                return this._TriggerTimeMs;
            }
            set
            {
                this._TriggerTimeMs = value;
            }
        }

        public Guid IconIdNormal
        {
            get
            {
                // An empty Guid means no custom icon, so the getter returns the default inactive
                // kind. The setter stores whatever it is given, empty included.
                if (this._IconIdNormal.Equals(Guid.Empty))
                    return AbstractItemDeviceDefinition.SmartAbstractItemKind;
                else
                    return this._IconIdNormal;
            }
            set
            {
                this._IconIdNormal = value;
            }
        }

        public Guid IconIdActivated
        {
            get
            {
                // Same fallback as IconIdNormal, but with the default active kind.
                if (this._IconIdActivated.Equals(Guid.Empty))
                    return AbstractItemDeviceDefinition.SmartAbstractItemActiveKind;
                else
                    return this._IconIdActivated;
            }
            set
            {
                this._IconIdActivated = value;
            }
        }

        public Guid GetAvailableNormalIcon()
        {
            // Returns the default normal icon when the activated icon Guid is empty or the icon
            // library reports the stored normal icon as unavailable for maps; otherwise it returns
            // the stored normal icon.
            if (this._IconIdActivated.Equals(Guid.Empty) || !IconLibraryConfiguration.Instance.IconAvailableForMap(this._IconIdNormal))
                return AbstractItemDeviceDefinition.SmartAbstractItemKind;
            else
                return this._IconIdNormal;
        }

        public Guid GetAvailableActiveIcon()
        {
            // Returns the default active icon when the activated icon Guid is empty or not
            // available for maps; otherwise it returns the stored one.
            if (this._IconIdActivated.Equals(Guid.Empty) || !IconLibraryConfiguration.Instance.IconAvailableForMap(this._IconIdActivated))
                return AbstractItemDeviceDefinition.SmartAbstractItemActiveKind;
            else
                return this._IconIdActivated;
        }

        public IconSet IconSet
        {
            get
            {
                // Matches icon sets only by their normal Guid. The first match wins, and no match
                // yields the default output icon set. The setter writes both Guids from the given
                // set.
                foreach (IconSet iconset in IconLibraryConfiguration.Instance.IconSetList)
                {
                    if (iconset.GuidNormal.Equals(this._IconIdNormal))
                        return iconset;
                }
                // No iconset found
                return IconSet.DefaultOutputIconSet;
            }
            set
            {
                _IconIdNormal = value.GuidNormal;
                _IconIdActivated = value.GuidActivated;
            }
        }

        public CONTEXT_MENU ContextMenuIndex
        {
            get
            {
                return this.contextMenu;
            }
            set
            {
                this.contextMenu = value;
            }
        }

        public Collection<MapAlarmContextMenu> ContectMenu
        {
            get
            {
                // Starting from the no-functions menu means an unknown Id, for example 7, still
                // yields a valid menu.
                Collection<MapAlarmContextMenu> list = AbstractItemDeviceDefinition.OutputCM_Nothing;
                if (this.contextMenu.Id == 1)
                {
                    list = AbstractItemDeviceDefinition.OutputCM_Nothing;
                }
                else if (this.contextMenu.Id == 0)
                {
                    list = AbstractItemDeviceDefinition.OutputCM_All;
                }
                else if (this.contextMenu.Id == 2)
                {
                    list = AbstractItemDeviceDefinition.OutputCM_JustTrigger;
                }
                else if (this.contextMenu.Id == 3)
                {
                    list = AbstractItemDeviceDefinition.OutputCM_Activate;
                }

                // Counters get an extra reset entry. The menu is copied to a new list first, so
                // the shared definition collections are not changed, and the entry is added only
                // if it is not already there.
                if (this.IsCounter)
                {
                    List<MapAlarmContextMenu> lst = list.ToList();
                    if (!lst.Contains(AbstractItemDeviceDefinition.MapAlarmResetMenuEntry))
                        lst.Add(AbstractItemDeviceDefinition.MapAlarmResetMenuEntry);
                    return new Collection<MapAlarmContextMenu>(lst);
                }
                return list;
            }
        }

        public String ModuleName
        {
            get
            {
                return this._ModuleName;
            }
            set
            {
                this._ModuleName = value;
            }
        }

        public String OutputCounterRule
        {
            get
            {
                return _OutputCounterRule;
            }
            set
            {
                // Setting the rule rebuilds the parsed rule object immediately. An empty string
                // clears it, so IsCounter and CounterRuleObject both report no counter.
                _OutputCounterRule = value;
                if (!_OutputCounterRule.Equals(string.Empty))
                    _CounterRuleObject = new VirtualCounterRule(_OutputCounterRule);
                else
                    _CounterRuleObject = null;
            }
        }

        /// <summary>
        /// Stored with each saved
        /// </summary>         
        public int CounterValue { get; internal set; }

        /// <summary>
        /// Virtual Counter to send something to a device each x-Seconds instead of a single trigger
        /// </summary>
        public VirtualCounterRule CounterRuleObject
        {
            get
            {
                // Registers built by the constructor hold only the rule string, so the object is
                // parsed on first read and cached here. The result stays null while the string is
                // empty.
                if (this._CounterRuleObject == null)
                {
                    if (!_OutputCounterRule.Equals(string.Empty))
                        _CounterRuleObject = new VirtualCounterRule(_OutputCounterRule);
                    else
                        _CounterRuleObject = null;
                }
                return _CounterRuleObject;
            }
        }

        /// <summary>
        /// Autoclose time in seconds to close alarm when aoutoclose time is not null When activated (-1 for none) 
        /// </summary>
        public int AutoCloseTimeSeconds
        {
            get
            {
                return _AutoCloseTimeSeconds;
            }
            set
            {
                _AutoCloseTimeSeconds = value;
            }
        }

        /// <summary>
        /// Cameras that will be referenced in AlarmEvents when system is activated
        /// </summary>
        public List<Item> CameraItems
        {
            get
            {
                return _CameraItems;
            }
            set
            {
                _CameraItems = value;
            }
        }

        public List<RuleBaseConfigItem> RuleBaseConfigItems
        {
            get
            {
                return _RuleBaseConfigItems;
            }
            set
            {
                _RuleBaseConfigItems = value;
            }
        }

        public List<AlarmDefintionBaseConfigItem> AlarmDefinitionBaseConfigItems
        {
            get
            {
                return _AlarmDefinitionBaseConfigItems;
            }
            set
            {
                _AlarmDefinitionBaseConfigItems = value;
            }
        }

        public bool SetEvidenceLockWhenActivated
        {
            get
            {
                return _SetEvidenceLockWhenActivated;
            }
            set
            {
                _SetEvidenceLockWhenActivated = value;
            }
        }

        public int EvidenceLockRetentionDays
        {
            get
            {
                return _EvidenceLockRetentionDays;
            }
            set
            {
                _EvidenceLockRetentionDays = value;
            }
        }

        public int CameraCount
        {
            get
            {
                // Number of referenced cameras. Activation sends the first one as the source of
                // the analytics event and the rest as references.
                return _CameraItems.Count;
            }
        }

        /// <summary>
        /// The MQTT settings are only stored and returned here; nothing in this class reads them.
        /// </summary>
        public MQTTPacketSettings MqttPacketSettingsSubscribe
        {
            get
            {
                return _MqttPacketSettingsSub;
            }
            set
            {
                _MqttPacketSettingsSub = value;
            }
        }
        public MQTTPacketSettings MqttPacketSettingsPublish
        {
            get
            {
                return _MqttPacketSettingsPub;
            }
            set
            {
                _MqttPacketSettingsPub = value;
            }
        }


        /// <summary>
        /// Full object clone with values
        /// </summary>
        /// <returns></returns>
        internal AbstractItemRegister Clone()
        {
            // Copies the settings only. Lists and settings objects are shared with this instance.
            // State is not carried over: ActualValue stays -1, CounterValue is 0, and the event
            // tag and last-changed time start fresh, so the clone reports itself as not
            // initialized.
            return new AbstractItemRegister(_OutputItemId, _OutputAddress,
                _OutputName, _Description, _TriggerTimeMs,
                _TriggerActiveForTimeEvent, _IsInverted, _TriggerActiveEvent, _TriggerInactiveEvent,
                _IconIdNormal, _IconIdActivated, contextMenu, _OutputCounterRule, _AutoCloseTimeSeconds,
                _SetEvidenceLockWhenActivated, _EvidenceLockRetentionDays, _CameraItems, _MqttPacketSettingsSub,
                _MqttPacketSettingsPub, _RuleBaseConfigItems, _AlarmDefinitionBaseConfigItems, _ShowWarningWhenAlarmdefintionHasNewAlarm, _SmartRCCommands)
            { ModuleName = this._ModuleName };
        }

        /// <summary>
        /// Clone object While client connected to be shown
        /// </summary>
        /// <returns></returns>
        internal AbstractItemRegister FullClone()
        {
            // Like Clone, but the initializer also copies ActualValue and CounterValue after
            // construction, so the copy shows the same active state and counter. The pending event
            // tag and the last-changed time still start fresh.
            return new AbstractItemRegister(_OutputItemId, _OutputAddress,
                _OutputName, _Description, _TriggerTimeMs,
                _TriggerActiveForTimeEvent, _IsInverted, _TriggerActiveEvent, _TriggerInactiveEvent,
                _IconIdNormal, _IconIdActivated, contextMenu, _OutputCounterRule, _AutoCloseTimeSeconds,
                _SetEvidenceLockWhenActivated, _EvidenceLockRetentionDays, _CameraItems, _MqttPacketSettingsSub,
                _MqttPacketSettingsPub, _RuleBaseConfigItems, _AlarmDefinitionBaseConfigItems, _ShowWarningWhenAlarmdefintionHasNewAlarm, _SmartRCCommands)
            { ModuleName = this._ModuleName, ActualValue = ActualValue, CounterValue = CounterValue };
        }

        private void sendOutputItemActivated()
        {
            Logging.Logging.getLoggingInstance().printOut("Send Item Activated Message for " + _ModuleName + " - " + OutputName, false);
            Item abstractItem;
            // With auto-close on, this waits while an earlier activation tag is still pending, for
            // at most 100 × 10 ms (about one second), then goes on anyway. Deactivation clears the
            // tag, so the loop normally does not run.
            if (_AutoCloseTimeSeconds >= 0)
            {
                int cnt = 0;
                while (!_LastEventHeaderTag.Equals(Guid.Empty) && cnt < 100)
                {
                    Thread.Sleep(10);
                    cnt++;
                    Logging.Logging.getLoggingInstance().printOut("AWAIT CLOSE BEFORE SEND...", false);
                }
            }

            // Events are sent only if the item still exists in the platform configuration;
            // otherwise only a log line is written.
            abstractItem = VideoOS.Platform.Configuration.Instance.GetItem(this.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            if (abstractItem != null)
            {
                // Any exception while building or sending the first event is caught and dropped,
                // and the second event below is still attempted.
                try
                {
                    // Operational event with the abstract item itself as source, and the
                    // item-active message id.
                    EventHeader eh = new EventHeader();
                    eh.ID = System.Guid.NewGuid();
                    eh.Class = "Operational";
                    eh.Type = "AbstractState";
                    eh.Timestamp = DateTime.Now;
                    eh.Message = "Abstract item active";
                    eh.MessageId = AbstractItemDeviceDefinition.ID_AbstractItemActive;
                    eh.Name = abstractItem.Name;
                    EventSource es = new EventSource();
                    es.FQID = abstractItem.FQID;
                    es.Name = abstractItem.Name;
                    eh.Source = es;

                    // A fresh tag for each activation. The deactivated path later passes it to
                    // closeLastAlarm to find the alarms raised from this event.
                    if (_AutoCloseTimeSeconds >= 0)
                    {
                        _LastEventHeaderTag = Guid.NewGuid();
                        eh.CustomTag = _LastEventHeaderTag.ToString();
                    }

                    AnalyticsEvent ae = new AnalyticsEvent()
                    {
                        EventHeader = eh,
                        Vendor = new Vendor()
                        {
                            Name = "BrateVik"
                        },
                        Location = "Abstract Item " + OutputName,
                        Description = OutputName + " activated "
                    };
                    ReferenceList refList = new VideoOS.Platform.Data.ReferenceList();
                    // All referenced cameras are attached. With no cameras, ReferenceList is left
                    // unset.
                    for (int i = 0; i < _CameraItems.Count; i++)
                    {
                        Reference r = new Reference();
                        r.FQID = _CameraItems[i].FQID;
                        refList.Add(r);
                    }
                    if (refList.Count > 0)
                        ae.ReferenceList = refList;
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Server.NewEventCommand, ae));
                }
                catch (Exception ex)
                {

                }

                // ALSO SEND EVENT WITHOUT HEADERTAG FOR ANALYTIC EVENT!
                try
                {
                    // This second, analytics-class event uses the first camera as its source, so
                    // it is sent only when at least one camera is referenced. Cameras from index 1
                    // onward become references. It carries the current tag value, and its own try
                    // block keeps it independent of the first send.
                    if (_CameraItems.Count > 0)
                    {
                        EventSource es = new EventSource();
                        es.Name = this.OutputName;
                        es.FQID = this._CameraItems[0].FQID;


                        EventHeader eh = new EventHeader();
                        eh.ID = new System.Guid();
                        eh.Class = "AnalyticsEvent";
                        eh.Timestamp = DateTime.Now;
                        eh.Message = AbstractItemDeviceDefinition.AnalyticsEventName;
                        eh.Name = AbstractItemDeviceDefinition.AnalyticsEventName + " " + this.OutputName;
                        eh.Source = es;
                        eh.Type = "AbstractAnalyticsState";
                        eh.CustomTag = _LastEventHeaderTag.ToString();

                        VideoOS.Platform.Data.ReferenceList refList = new VideoOS.Platform.Data.ReferenceList();

                        for (int i = 1; i < _CameraItems.Count; i++)
                        {
                            Reference r = new Reference();
                            r.FQID = _CameraItems[i].FQID;
                            refList.Add(r);
                        }

                        AnalyticsEvent ae = new AnalyticsEvent()
                        {
                            EventHeader = eh,
                            Vendor = new Vendor()
                            {
                                Name = "BrateVik"
                            },
                            Location = "Abstract Item " + OutputName,
                            Description = OutputName + " activated ",
                            ReferenceList = refList
                        };

                        EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Server.NewEventCommand, ae));
                    }
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("AbstractItem for " + _ModuleName + " - " + OutputName + " not found in Milestone config!", false);
            }
        }

        private void sendOutputItemDeactivated()
        {
            Logging.Logging.getLoggingInstance().printOut("Send Abstract Item Deactivated Message for " + _ModuleName + " - " + OutputName, false);
            Item abstractItem;
            // The tag is copied and the field cleared before the thread starts. The close thread
            // thus gets this activation's tag, and the next activation does not wait in its loop.
            // The thread starts before the deactivated event is sent, and only its delay keeps the
            // closing later.
            if (_AutoCloseTimeSeconds >= 0)
            {
                // Building a Guid from its string form gives the same value, held in a local for
                // the thread.
                Guid closedEvent = new Guid(_LastEventHeaderTag.ToString());
                _LastEventHeaderTag = Guid.Empty;
                Thread autoCloseThread = new Thread(closeLastAlarmThread);
                autoCloseThread.Start(closedEvent);
            }
            abstractItem = VideoOS.Platform.Configuration.Instance.GetItem(this.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            if (abstractItem != null)
            {
                EventHeader eh = new EventHeader();
                eh.ID = System.Guid.NewGuid();
                eh.Class = "Operational";
                eh.Type = "AbstractState";
                eh.Timestamp = DateTime.Now;
                eh.MessageId = AbstractItemDeviceDefinition.ID_AbstractItemInactive;
                eh.Message = "Abstract item inactive";
                eh.Name = abstractItem.Name;
                EventSource es = new EventSource();
                es.FQID = abstractItem.FQID;
                es.Name = abstractItem.Name;
                eh.Source = es;

                AnalyticsEvent ae = new AnalyticsEvent()
                {
                    EventHeader = eh,
                    Vendor = new Vendor()
                    {
                        Name = "BrateVik"
                    },
                    Location = "Abstract Item " + OutputName,
                    Description = OutputName + " deactivated "
                };
                ReferenceList refList = new VideoOS.Platform.Data.ReferenceList();
                // Same camera references as the activated event; an empty camera list leaves
                // ReferenceList unset.
                for (int i = 0; i < _CameraItems.Count; i++)
                {
                    Reference r = new Reference();
                    r.FQID = _CameraItems[i].FQID;
                    refList.Add(r);
                }
                if (refList.Count > 0)
                    ae.ReferenceList = refList;
                // Unlike the activated event, the deactivated event gets an empty object list.
                ae.ObjectList = new AnalyticsObjectList();
                EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Server.NewEventCommand, ae));
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("AbstractItem for " + _ModuleName + " - " + OutputName + " not found in Milestone config!", false);
            }
        }

        /// <summary>
        /// Thread to close alarm - should not close alarm instantly 
        /// </summary>
        /// <param name="obj">Parameter is guid of Event to close</param>
        private void closeLastAlarmThread(Object obj)
        {
            // The delay is read when the thread runs. For example, 30 sleeps 30,000 ms and 0
            // closes at once.
            Guid closeEventId = (Guid)obj;
            Thread.Sleep(_AutoCloseTimeSeconds * 1000);
            closeLastAlarm(closeEventId);
        }

        /// <summary>
        /// Close alarm with given eventid HEADERID !
        /// </summary>
        /// <param name="closeEventId">event id for alarms triggered with this eventheader id</param>
        /// <returns></returns>
        private bool closeLastAlarm(Guid closeEventId)
        {
            AlarmLine[] lines = null;
            try
            {
                // Finds alarm lines by the event tag. Returns true when lines were found and every
                // close succeeded, and an empty array counts as success. Returns false when no
                // lines were found, any close failed, or an exception occurred.
                lines = AlarmListUpdateWatcher.Instance().getAlarmLineWithHeaderIdOf(closeEventId);
                if (lines != null)
                {
                    bool closeok = true;
                    foreach (AlarmLine line in lines)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Alarm Line found " + line.CustomTag.ToString(), false);
                        if (!AlarmListUpdateWatcher.Instance().CloseAlarmByAlarmLine(line, "Auto closed by NetLinx Command"))
                            closeok = false;
                    }
                    return closeok;
                }
                else
                {
                    Logging.Logging.getLoggingInstance().printOut("Alarm Line for Header id  " + closeEventId.ToString() + " not found!", false);
                    return false;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Update SmartRC to send RC Layout
        /// </summary>
        private void updateSmartRCCommands()
        {
            // Nothing is sent unless there are both commands and cameras. On activation, each
            // command's layout is sent for all cameras. On deactivation, cameras are restored only
            // for commands flagged to do so. A command whose instance is gone is logged and
            // skipped.
            if (_SmartRCCommands.Count > 0 && _CameraItems.Count > 0)
            {
                foreach (SmartRCCommands smartRCCommand in _SmartRCCommands)
                {
                    SmartRCInstance smartRCInstance = smartRCCommand.SmartRCInstance;
                    if (smartRCInstance != null)
                    {
                        if (this.IsActiveState == 1)
                        {
                            smartRCInstance.sendRCLayout(string.Empty, smartRCCommand, _CameraItems);                            
                        }
                        else
                        {
                            if(smartRCCommand.RestoreOnItemDeactivated)
                                smartRCInstance.sendNormlizeCameraCommand(string.Empty, smartRCCommand, _CameraItems);
                        }
                    }
                    else
                    {
                        Logging.Logging.getLoggingInstance().printOut("ATTENTION: Sending SmartRC Command for " + OutputName + " not executed as Smart RC instances was deleted!", false);
                    }
                }
            }
        }

        private void updateEvidenceLocks(DateTime previewsDateTime)
        {
            // A lock is requested only when the item has just become inactive and the previous
            // change time is known; DateTime.MinValue skips it. The lock runs from that previous
            // change up to now, which is the period the item was active.
            if (SetEvidenceLockWhenActivated &&
                !previewsDateTime.Equals(DateTime.MinValue) &&
                this.IsActiveState == 0) /* Only send if active state has changed from 1 to 0 -> Item deactivated */
            {
                // Each camera is locked together with its related metadata, microphone and speaker
                // devices; other related kinds are left out. No duplicates are removed from the id
                // list.
                List<Guid> deviceIds = new List<Guid>();
                foreach (Item cam in _CameraItems)
                {
                    deviceIds.Add(cam.FQID.ObjectId);
                    foreach (Item item in cam.GetRelated())
                    {
                        if (item.FQID.Kind == Kind.Metadata ||
                                item.FQID.Kind == Kind.Microphone ||
                                item.FQID.Kind == Kind.Speaker
                                )
                            deviceIds.Add(item.FQID.ObjectId);
                    }
                }
                // Runs on a pool thread, so the state change does not wait for the lock request.
                // The task is not awaited, so its outcome is not observed here.
                Task.Run(() => { EvidenceLockCreator.CreateEvidenceLock(deviceIds, previewsDateTime, DateTime.Now, this.EvidenceLockRetentionDays, OutputName, Description); });
            }
        }

        private void updateRelatedRulesAndAlarmDefintion(string user)
        {
            // Rules and alarm definitions are switched separately, each only when its list is
            // non-empty, and each receives the new active flag. The item is looked up again for
            // each call and is passed on even if the lookup returns null.
            if (_RuleBaseConfigItems.Count > 0)
            {
                bool isactive = this.IsActiveState == 1;
                Item item = VideoOS.Platform.Configuration.Instance.GetItem(_OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                ConfigurationApiClient_Safe.Instance.SetRuleItemStatus(_RuleBaseConfigItems, isactive, writeAuditLog, user, item);
            }
            if (_AlarmDefinitionBaseConfigItems.Count > 0)
            {
                bool isactive = this.IsActiveState == 1;
                Item item = VideoOS.Platform.Configuration.Instance.GetItem(_OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                ConfigurationApiClient_Safe.Instance.SetAlarmDefinitionItemStatus(_AlarmDefinitionBaseConfigItems, isactive, writeAuditLog, user, item);
            }
        }

        public bool HasActiveAlarmsForRelatedAlarmDefintion
        {
            get
            {
                // Alarms are only checked once the item is initialized and the warning is enabled;
                // otherwise the result is false.
                if (IsInitialized == true && _ShowWarningWhenAlarmdefintionHasNewAlarm)
                {
                    try
                    {
                        if (AlarmDefinitionBaseConfigItems.Count > 0)
                        {
                            // Scans at most once per checkEverySeconds (5 s is 50,000,000 ticks),
                            // and calls in between return the cached result. Example: a scan at
                            // t=0 finds nothing, a call at t=3 s returns the cached false, and a
                            // call at t=6 s scans again.
                            if(DateTime.Now.Ticks > this.lastAlarmCheckTick + new TimeSpan(0,0,this.checkEverySeconds).Ticks)
                            {
                                // The cache is reset and the time stamped before the loop. A scan
                                // that finds nothing caches false, and an exception during the
                                // scan also leaves false cached until the next interval. The loop
                                // stops at the first definition with alarms and caches true.
                                this.lastHasActiveAlarms = false;
                                this.lastAlarmCheckTick = DateTime.Now.Ticks;

                                foreach (AlarmDefintionBaseConfigItem item in AlarmDefinitionBaseConfigItems)
                                {
                                    string alarmdefname = item.Name;
                                    if (AlarmListUpdateWatcher.Instance().HasAlarmsFromDefintion(alarmdefname))
                                    {
                                        this.lastHasActiveAlarms = true;
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return this.lastHasActiveAlarms;
                            }
                        }
                    }
                    catch (Exception ex)
                    { 
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The same flag the constructor receives; when it is false,
        /// HasActiveAlarmsForRelatedAlarmDefintion always returns false.
        /// </summary>
        public bool ShowWarningWhenAlarmdefintionActive
        {
            get
            {
                return _ShowWarningWhenAlarmdefintionHasNewAlarm;
            }
            set
            {
                _ShowWarningWhenAlarmdefintionHasNewAlarm = value;
            }
        }

        public List<SmartRCCommands> SmartRCCommands
        {
            get
            {
                return _SmartRCCommands;
            }
            set
            {
                _SmartRCCommands = value;
            }
        }

        /// <summary>
        /// Only stored here. setIsActiveState receives the previous change time as a parameter
        /// instead of reading this property.
        /// </summary>
        public DateTime LastChangedDateTime
        {
            get
            {
                return _LastChangedDateTime;
            }
            set
            {
                _LastChangedDateTime = value;
            }
        }
    }

    /// <summary>
    /// A menu choice that pairs an Id, which ContectMenu maps to a menu, with a display name that
    /// ToString returns.
    /// </summary>
    public class CONTEXT_MENU
    {
        private int id;
        private String name = "";
        public CONTEXT_MENU(int id, String name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// Returns the instance itself, and Browsable(false) hides it from property grids.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public CONTEXT_MENU Value { get { return this; } }

        public override String ToString()
        {
            return name;
        }

        /// <summary>
        /// The Id is settable, so changing it on one of the shared presets changes the menu for
        /// every register that holds that preset.
        /// </summary>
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
        public String Name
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
}
