using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;
using System.Text;
using System.Security;
using System.Threading;
using VideoOS.Platform;
using QuadeVik.SmartRCController.ControlItems;
using System.Xml;
using QuadeVik.SmartRCController.AlarmDispatcher;
using VideoOS.Platform.Data;
using VideoOS.Platform.Proxy.Alarm;
using System.Drawing;
using QuadeVik.SmartRCController.Background.AlarmDispatcherBackround;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using QuadeVik.SmartRCController.RestServer.Model;
using System.Linq;

namespace QuadeVik.SmartRCController.Event
{    
    /// <summary>
    /// One instance per configured controller. Shared mutable state is split three ways: each alarm
    /// dictionary is used as its own lock object, the monitor history is guarded by _historyLock,
    /// and the sender thread field and connection flags are read and written without a lock.
    /// </summary>
    public class SmartRCControllerInstance
    {
        /// <summary>
        /// Only the newer builders (playback, go-live, select, fullscreen, getviews, live view,
        /// insert, send view, close) write this value, formatted with the invariant culture so 8.3f
        /// becomes "8.3" on every system culture. The alarm builders write fixed "6.18" or "3.0"
        /// strings and the display status request writes "6".
        /// </summary>
        public float PROTOCOL_VERSION = 8.3f;

        /// <summary>
        /// Address and port are joined into ServerUrl and into the local serverAddress strings of
        /// the alarm senders; the socket code later parses that URL back into a Uri and uses only
        /// its Host and Port.
        /// </summary>
        private string _SmartRCAddress;
        private int _SmartRCPort;
        private bool _isSSL;
        private bool _useAuthentication;
        /// <summary>
        /// Username and Password start empty and are only used when _useAuthentication is set; both
        /// are trimmed before encoding, so they must not be null at that point.
        /// </summary>
        private string _Username = string.Empty;
        private string _Password = string.Empty;
        private string _Name = string.Empty;
        /// <summary>
        /// Starts at 1 and is only stored and exposed through MonitorAmount here; every command
        /// instead takes its monitor index from the caller or from a rule.
        /// </summary>
        private int _MonitorAmount = 1;
        private Guid _rcControllerId;
        /// <summary>
        /// connectionOK is the last known reachability; isInitialized records whether ConnectionOK
        /// has been assigned at least once, so that the very first assignment always logs and
        /// raises an event even when it matches the default false.
        /// </summary>
        private bool connectionOK = false;
        private bool isInitialized = false;
        /// <summary>
        /// Gates the per-camera overlay label attributes in the shift-to-row and share-in-view
        /// builders; it starts false, and while false those builders emit camera items without
        /// label or polygon attributes.
        /// </summary>
        private bool _enableOverlayLabel;
        /// <summary>
        /// Per rule, the ordered list of active alarms for the shift-to-row display; list order is
        /// screen order, so only the first MaxAlarmsToShow entries are drawn and the rest only
        /// appear as a count in the status text. The dictionary instance doubles as the lock for
        /// all reads and writes in the add and remove methods.
        /// </summary>
        private Dictionary<SmartRCAlarmDispatcherRule, List<AlarmLine>> _AlarmQueueOnShiftToRowRule;      
        /// <summary>
        /// Per rule, the status object that hands out and frees view-slot indexes for the
        /// share-in-single-view display; the dictionary itself is the lock object.
        /// </summary>
        private Dictionary<SmartRCAlarmDispatcherRule, SmartRCAlarmViewStatus> _AlarmQueueShareInView;
        /// <summary>
        /// Cap used only by the LIFO queue: after an insert at the front pushes the length past 20,
        /// the oldest entry at the back is dropped, so a LIFO queue never holds more than 20
        /// alarms.
        /// </summary>
        private readonly int maxAlarmQueueLengthInOverride = 20;
        private List<SmartRCAlarmDispatcherRule> _AlarmDispatcherRules = new List<SmartRCAlarmDispatcherRule>();
        /// <summary>
        /// Created once in the constructor with this instance and only started or stopped through
        /// startObserver and stopObserver.
        /// </summary>
        private TCPCommunicatorStatusSubscription tcpObserverCommunicator;
        /// <summary>
        /// The single fire-and-forget sender thread currently or most recently running;
        /// sendCommandthread waits on it before starting the next one, which is what keeps direct
        /// TCP commands going out one at a time and in call order.
        /// </summary>
        private Thread senderThreadStatus;

        // Historical Monitor States (thread-safe)
        private Dictionary<int, MonitorHistoryQueue> _monitorHistoryQueues = new Dictionary<int, MonitorHistoryQueue>();
        /// <summary>
        /// Guards _monitorHistoryQueues and every field of the queues inside it; every history
        /// method takes this lock, so the back and forward checks never see a half-updated queue.
        /// </summary>
        private readonly object _historyLock = new object();

        /// <summary>
        /// Only stores the settings and creates empty alarm tables and the observer; no connection
        /// is opened, and ConnectionOK stays uninitialized until the first command result or an
        /// explicit assignment.
        /// </summary>
        public SmartRCControllerInstance(Guid controllerId, String name,String smartRCAddress, int smartRCPort, bool isSSL, int monitorAmount, bool useAuth, string user, string pass)
        {
            _Name = name;
            _rcControllerId = controllerId;
            _SmartRCAddress = smartRCAddress;
            _SmartRCPort = smartRCPort;
            _isSSL = isSSL;            
            _useAuthentication = useAuth;
            _Username = user;
            _Password = pass;
            _MonitorAmount = monitorAmount;
            _AlarmQueueOnShiftToRowRule = new Dictionary<SmartRCAlarmDispatcherRule, List<AlarmLine>>();
            _AlarmQueueShareInView = new Dictionary<SmartRCAlarmDispatcherRule, SmartRCAlarmViewStatus>();
            // The observer gets this instance but does nothing until startObserver is called.
            this.tcpObserverCommunicator = new TCPCommunicatorStatusSubscription(this);
        }

        //Eventhandling features for connectionOK
        #region Connectionstatus Eventhandling
        public bool ConnectionOK
        {
            get=> connectionOK;
            // Raises an event only on a real change or on the first assignment. Trace:
            // uninitialized and set to false gives the lost log and offline event; setting false
            // again then does nothing; setting true gives the online event. Setting IsInitialized
            // back to false makes the next assignment raise an event again whatever its value. The
            // setter is called from the sender thread without a lock.
            set 
            {
                // When isInitialized is true, this test only passes if the value differs, so the
                // nested check below cannot return early once this is entered.
                if (value != connectionOK || !isInitialized)
                {
                    if(isInitialized && value == connectionOK)
                    {                        
                        return;
                    }

                    // The field is updated before the event methods run, so anything they trigger
                    // already reads the new ConnectionOK.
                    connectionOK = value;
                    if (!connectionOK)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Connection lost to " + SmartRCAddress + " on port " + SmartRCPort, false);
                        TriggerConnectionLost();
                    }
                    else
                    {
                        Logging.Logging.getLoggingInstance().printOut("OK Connection to " + SmartRCAddress + " on port " + SmartRCPort + " established!", false);

                        TriggerReConnection();
                    }
                    // Set only after the event has been raised, so an exception in logging would
                    // leave the instance uninitialized and the next assignment would try again.
                    this.isInitialized = true;

                }
            }
        }
        #endregion

        /// <summary>
        /// Changing IsSSL affects both the URL scheme and whether later sends wrap the socket in an
        /// SslStream; a send already started keeps the value it captured.
        /// </summary>
        public bool IsSSL 
        {
            get => _isSSL;
            set => _isSSL = value;
        }
        /// <summary>
        /// When true, every builder adds the Base64 authorization attribute to the root element,
        /// and the logging paths replace that value with "***" before printing.
        /// </summary>
        public bool UseAuthentication 
        {
            get => _useAuthentication;
            set => _useAuthentication = value;
        }
        public string Username 
        {
            get => _Username;
            set => _Username = value;
        }
        public string Password 
        {
            get => _Password;
            set => _Password = value;
        }
        public string Name 
        {
            get => _Name;
            set => _Name = value;
        }
        /// <summary>
        /// Only stored here; no command built in this class reads it.
        /// </summary>
        public int MonitorAmount 
        {
            get => _MonitorAmount;
            set => _MonitorAmount = value;
        }

        /// <summary>
        /// This id is the key used to look the controller up in the platform configuration when the
        /// online and offline events are raised.
        /// </summary>
        public Guid rcControllerInstanceId { get => _rcControllerId; set => _rcControllerId = value; }
        public string SmartRCAddress { get => _SmartRCAddress; set => _SmartRCAddress = value; }
        public int SmartRCPort { get => _SmartRCPort; set => _SmartRCPort = value; }

        /// <summary>
        /// Same value as ServerUrl; exposed under a second name for callers that ask for the
        /// instance address.
        /// </summary>
        public string RCInstanceAddress => ServerUrl;

        public string ServerUrl => (_isSSL ? "https://" : "http://")+_SmartRCAddress+":"+this._SmartRCPort.ToString();

        /// <summary>
        /// Raises the offline analytics event for this controller. It looks up the configured item
        /// by id and kind, and only if found builds an Operational event whose source is that item
        /// and sends it as a "Server.NewEventCommand" message; any exception is swallowed so a
        /// failure here never escapes into the sender thread that set ConnectionOK.
        /// </summary>
        private void TriggerConnectionLost()
        {
            try
            {

                // A null result means the controller is not in the configuration, and then only
                // the log line below is written and no event is sent.
                Item FoundItemAsset = VideoOS.Platform.Configuration.Instance.GetItem(rcControllerInstanceId, SmartRCControllerDefinition.SmartRCInstance_Kind);
                if (FoundItemAsset != null)
                {
                    EventHeader header = new EventHeader
                    {
                        ID = Guid.NewGuid(),
                        Class = "Operational",
                        Type = "SmartRCInstanceState",
                        Timestamp = System.DateTime.Now,
                        Message = "SmartRC Offline",
                        MessageId = SmartRCControllerDefinition.ID_SmartRCInstanceOffline,
                        Name = FoundItemAsset.Name,
                        Source = new EventSource { FQID = FoundItemAsset.FQID, Name = FoundItemAsset.Name },
                        CustomTag = "",
                    };
                    AnalyticsEvent evt = new AnalyticsEvent
                    {
                        EventHeader = header,
                        Vendor = new Vendor { Name = "BrateVik by MELNELIN Security" },
                        Location = "Smart RC Instance "+this.Name,
                        Description = this.Name + " Offline ",
                    };
                    // The event goes out through EnvironmentManager as a message rather than being
                    // returned, so this method has no result for the caller to check.
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message("Server.NewEventCommand") { Data = evt });
                }
                // This log line runs whether or not the item was found, but is skipped if the
                // lookup or the send threw.
                Logging.Logging.getLoggingInstance().printOut("Smart RC connection lost triggering Event "+this.Name, false);
            }
            catch(Exception){}

            return;
        }
        /// <summary>
        /// Mirror of TriggerConnectionLost for the online transition: same lookup and header
        /// fields, but with the online message id, "SmartRC Online" message and an "Online"
        /// description.
        /// </summary>
        private void TriggerReConnection()
        {
            try
            {
                Item FoundItemAsset = VideoOS.Platform.Configuration.Instance.GetItem(rcControllerInstanceId, SmartRCControllerDefinition.SmartRCInstance_Kind);
                if (FoundItemAsset != null)
                {
                    EventHeader header = new EventHeader
                    {
                        ID = Guid.NewGuid(),
                        Class = "Operational",
                        Type = "SmartRCInstanceState",
                        Timestamp = System.DateTime.Now,
                        Message = "SmartRC Online",
                        MessageId = SmartRCControllerDefinition.ID_SmartRCInstanceOnline,
                        Name = FoundItemAsset.Name,
                        Source = new EventSource { FQID = FoundItemAsset.FQID, Name = FoundItemAsset.Name },
                        CustomTag = "",
                    };
                    AnalyticsEvent evt = new AnalyticsEvent
                    {
                        EventHeader = header,
                        Vendor = new Vendor { Name = "BrateVik by MELNELIN Security" },
                        Location = "Smart RC Instance " + this.Name,
                        Description = this.Name + " Online ",
                    };
                    // Sent the same way as the offline event; exceptions are again swallowed so
                    // reconnect handling cannot fail the caller.
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message("Server.NewEventCommand") { Data = evt });

                }
                Logging.Logging.getLoggingInstance().printOut("Smart RC reconnected triggering Event "+this.Name, false);
            }
            catch(Exception){}
            
            return;
        }
        
        /// <summary>
        /// Produces Base64 of the UTF-8 bytes of "user:password" after trimming each part; for
        /// example "op" and "pw" give "op:pw" and then "b3A6cHc=". Because the logging code masks
        /// by searching for this exact string, the value must be computed the same way for building
        /// and for masking.
        /// </summary>
        public string getAuthenticationAttributeValue()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(_Username.Trim()+":"+_Password.Trim()));
        }

        /// <summary>
        /// The dispatcher rules assigned to this controller; the setter replaces the whole list
        /// reference.
        /// </summary>
        internal List<SmartRCAlarmDispatcherRule> AlarmDispatcherRules { get => _AlarmDispatcherRules; set => _AlarmDispatcherRules = value; }

        /// <summary>
        /// Writing false here re-arms the ConnectionOK setter so the next assignment raises an
        /// event again.
        /// </summary>
        public bool IsInitialized { get => isInitialized; set => isInitialized = value; }

        /// <summary>
        /// Adds an alarm to the rule's shift-to-row queue according to the rule's QueueBehavior and
        /// then always calls sendActivateAlarmCameraCommand with view index -1; the flag computed
        /// under the lock decides whether that becomes a full redraw or only a status text refresh.
        /// Any exception is logged and swallowed.
        /// </summary>
        internal void AddNewAlarmToShiftToRoleQueue(AlarmLine alarmLine, List<Item> toShow, SmartRCAlarmDispatcherRule rule)
        {            
                Logging.Logging.getLoggingInstance().printOut("Adding Alarm to queue of " + this.Name + " monitor index " + rule.MonitorIndex.ToString() + " with rule dispatch behaviour " + rule.DispatchTypeBehavior.ToString(), false);
                try
                {
                    // needToSendUpdate is true only when the new alarm lands inside the visible
                    // first MaxAlarmsToShow positions, or when LIFO, empty or new queues apply; it
                    // is read after the lock is released.
                    bool needToSendUpdate = false;
                    // The lock is held only while the queue changes; the send below runs outside
                    // it, so another add or remove can reshape the queue before the XML is built.
                    lock (this._AlarmQueueOnShiftToRowRule)
                    {
                        // A rule seen for the first time gets a new one-element list in the else
                        // branch, which always forces a full redraw.
                        if (this._AlarmQueueOnShiftToRowRule.ContainsKey(rule))
                        {
                            //No alarm currently contained just insert
                            if (this._AlarmQueueOnShiftToRowRule[rule].Count == 0)
                            {
                                this._AlarmQueueOnShiftToRowRule[rule].Add(alarmLine);
                                needToSendUpdate = true;
                            }
                            //Overwrite via Index (override) only prominent updates are sent
                            else if (rule.QueueBehavior == QueueBehavior.PrioritizedQueueOverride)
                            {
                                // copyQueue is the same list object as the dictionary entry, not a
                                // copy, so the Insert below changes the list being iterated and
                                // the loop must break right after it.
                                List<AlarmLine> copyQueue = this._AlarmQueueOnShiftToRowRule[rule];
                                int pri = alarmLine.Priority;
                                bool isInserted = false;
                                int insertPosition = -1;
                                for (int i = 0; i < copyQueue.Count; i++)
                                {
                                    // Override inserts ahead of the first alarm whose priority is
                                    // equal or higher in value, so lower numbers sort first and a
                                    // new alarm goes in front of existing ones of the same
                                    // priority. Example: priorities 1,3,3,5 and a new 3 insert at
                                    // index 1; with MaxAlarmsToShow 2 that is visible and forces a
                                    // redraw.
                                    if (copyQueue[i].Priority >= pri)
                                    {
                                        isInserted = true;
                                        insertPosition = i;
                                        this._AlarmQueueOnShiftToRowRule[rule].Insert(i, alarmLine);
                                        break;
                                    }
                                }
                                // No entry with a greater-or-equal priority value exists, so the
                                // alarm goes to the end and its index is the new last position.
                                if (!isInserted)
                                {
                                    this._AlarmQueueOnShiftToRowRule[rule].Add(alarmLine);
                                    insertPosition = this._AlarmQueueOnShiftToRowRule[rule].Count - 1;
                                }
                                // Position is zero-based, so with MaxAlarmsToShow 3 only positions
                                // 0, 1 and 2 trigger a redraw; a later insert only updates the
                                // status text with the hidden count.
                                if (insertPosition < rule.MaxAlarmsToShow)
                                {
                                    needToSendUpdate = true;
                                }
                            } //Simple queue adds on the back
                            else if (rule.QueueBehavior == QueueBehavior.SimpleQueued)
                            {
                                // Simple queues append at the back and never reorder, so a new
                                // alarm only becomes visible when fewer than MaxAlarmsToShow were
                                // already queued.
                                this._AlarmQueueOnShiftToRowRule[rule].Add(alarmLine);
                                // Example: MaxAlarmsToShow 3 and two queued alarms; after the
                                // append Count is 3, which is within the limit, so a redraw is
                                // sent; a fourth alarm gives Count 4 and only a status update.
                                if (this._AlarmQueueOnShiftToRowRule[rule].Count <= rule.MaxAlarmsToShow)
                                {
                                    needToSendUpdate = true;
                                }
                            }//LIFO queue always adds on the front
                            else if (rule.QueueBehavior == QueueBehavior.LIFOQueue)
                            {
                                // LIFO always puts the newest alarm at index 0, which is always
                                // visible, so every add forces a redraw.
                                this._AlarmQueueOnShiftToRowRule[rule].Insert(0, alarmLine);
                                needToSendUpdate = true;
                                // Trims only when the length exceeds 20, and only one entry per
                                // add, which keeps the length at most 20 since each add inserts
                                // exactly one.
                                if (this._AlarmQueueOnShiftToRowRule[rule].Count > this.maxAlarmQueueLengthInOverride)
                                {
                                    try
                                    {
                                        this._AlarmQueueOnShiftToRowRule[rule].RemoveAt(this._AlarmQueueOnShiftToRowRule[rule].Count - 1);                                        
                                    }
                                    catch (Exception) { }
                                }
                            }
                            else if (rule.QueueBehavior == QueueBehavior.PrioritizedQueued)
                            {
                                // Same scan as the override branch, over the same shared list, but
                                // with a strict comparison.
                                List<AlarmLine> copyQueue = this._AlarmQueueOnShiftToRowRule[rule];
                                int pri = alarmLine.Priority;
                                bool isInserted = false;
                                int insertPosition = -1;
                                for (int i = 0; i < copyQueue.Count; i++)
                                {
                                    // Strict greater-than places the new alarm after all alarms of
                                    // equal priority value. Example: priorities 1,3,3,5 and a new
                                    // 3 insert at index 3, just before the 5; with MaxAlarmsToShow
                                    // 2 that is hidden and only a status update follows.
                                    if (copyQueue[i].Priority > pri)
                                    {
                                        isInserted = true;
                                        insertPosition = i;
                                        this._AlarmQueueOnShiftToRowRule[rule].Insert(i, alarmLine);
                                        break;
                                    }
                                }
                                if (!isInserted)
                                {
                                    this._AlarmQueueOnShiftToRowRule[rule].Add(alarmLine);
                                    insertPosition = this._AlarmQueueOnShiftToRowRule[rule].Count - 1;
                                }
                                if (insertPosition < rule.MaxAlarmsToShow)
                                {
                                    needToSendUpdate = true;
                                }
                            }

                        }
                        else
                        {
                            // First alarm for this rule: the list is created here, so later
                            // removes and the XML builders can rely on the key being present.
                            this._AlarmQueueOnShiftToRowRule.Add(rule, new List<AlarmLine>() { alarmLine });
                            needToSendUpdate = true;
                        }
                    }

                    //Sending Alarm to Controller                
                    this.sendActivateAlarmCameraCommand(-1, needToSendUpdate, alarmLine.Name + " " + alarmLine.SourceName, toShow, rule, default(RectangleF), default(RectangleF));

                }
                catch (Exception)
                {                    
                    // Any failure, including a missing camera or a failed send setup, is logged
                    // and swallowed, so one bad alarm does not stop the dispatcher from handling
                    // the next.
                    Logging.Logging.getLoggingInstance().printOut("EX: in AddNewAlarmToShiftToRoleQueue  but ready to continue...  ", false);
                }
               
        }
        
        /// <summary>
        /// Removes the alarm with the given id from the rule's queue and sends a deactivate command
        /// for its cameras. The whole method, including the send, runs inside the queue lock; the
        /// nested reads in sendDeactivateAlarmCameraCommand take no lock of their own.
        /// </summary>
        internal void RemoveAlarmFromShiftToRoleQueueQueue(Guid alarmLine, SmartRCAlarmDispatcherRule rule)
        {
            try
            {
                lock (this._AlarmQueueOnShiftToRowRule)
                {
                    // A redraw is only needed when the removed alarm was on screen, so that the
                    // alarms behind it move up into the freed row.
                    bool needToSendUpdate = false;
                    if (this._AlarmQueueOnShiftToRowRule.ContainsKey(rule))
                    {                        
                        AlarmLine remVar = null;
                        // Linear scan by id; only the first match is used.
                        for (int i = 0; i < this._AlarmQueueOnShiftToRowRule[rule].Count; i++)
                        {
                            if (this._AlarmQueueOnShiftToRowRule[rule][i].Id.Equals(alarmLine))
                            {
                                remVar = this._AlarmQueueOnShiftToRowRule[rule][i];
                                // Example: MaxAlarmsToShow 3 and the match at index 4 keeps
                                // needToSendUpdate false, so a shift-to-row rule only refreshes
                                // the status text, and only when EnableAlarmInfoInView is set.
                                if (i >= rule.MaxAlarmsToShow)
                                {
                                    break;
                                }
                                needToSendUpdate = true;
                                break;
                            }
                        }
                        // An unknown id or rule leaves the queue unchanged and sends nothing.
                        if (remVar != null)
                        {
                            // Removing before the deactivate call matters: the shift-to-row redraw
                            // reads this list, so it must already exclude the removed alarm.
                            this._AlarmQueueOnShiftToRowRule[rule].Remove(remVar);
                            // Cameras are looked up from the removed alarm itself so the
                            // deactivate command can name the same cameras that were shown.
                            var cams = AlarmReceiverService.getAlarmCameraItems(remVar);
                            // With no cameras nothing is sent even if the alarm was visible, so
                            // the screen keeps its last drawn state until another change redraws
                            // it.
                            if (cams.Count > 0)
                            {
                                Logging.Logging.getLoggingInstance().printOut("Alarm changed sent to " + remVar.StateName + ": ID, " + remVar.LocalId.ToString() + " " + remVar.Message, false);
                                // Passed index -1 as no view slot applies to queue-based rules,
                                // and an empty label.
                                this.sendDeactivateAlarmCameraCommand(-1, needToSendUpdate, "", cams, rule, default(RectangleF), default(RectangleF));
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Alarm changed not sent as no cameras " + remVar.StateName + ": ID, " + remVar.LocalId.ToString() + " " + remVar.Message, false);

                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                Logging.Logging.getLoggingInstance().printOut("EX: in RemoveAlarmFromShiftToRoleQueueQueue but ready to continue... ", false);
            }
        }

        /// <summary>
        /// Claims a view slot for the alarm in the rule's share-in-single-view status and sends a
        /// single-item live command to that slot with needToSendUpdate forced true. The send uses
        /// the first camera in toShow, so an empty list throws there and ends in the catch below.
        /// </summary>
        internal void AddNewAlarmToShareInSingleView(AlarmLine alarmLine, List<Item> toShow, SmartRCAlarmDispatcherRule rule)
        {            
                Logging.Logging.getLoggingInstance().printOut("Adding Alarm to queue of " + this.Name + " monitor index " + rule.MonitorIndex.ToString() + " with rule dispatch behaviour " + rule.DispatchTypeBehavior.ToString(), false);
                try
                {
                    // Stays -1 only if an exception happens before a slot is assigned;
                    // addAlarmLine decides the slot returned.
                    int viewIndex = -1;
                    lock (this._AlarmQueueShareInView)
                    {
                        if (this._AlarmQueueShareInView.ContainsKey(rule))
                        {
                            // Existing rules reuse their status object, so slot allocation
                            // continues from earlier alarms on the same rule.
                            viewIndex = this._AlarmQueueShareInView[rule].addAlarmLine(alarmLine.Id);
                        }
                        else
                        {                            
                            // The slot count matches the 4/9/16 layout used when sending:
                            // ViewColumns 1 gives 9 slots, 2 gives 16, any other value 4.
                            SmartRCAlarmViewStatus s = new SmartRCAlarmViewStatus(rule.ViewColumns);
                            // The slot is taken before the status object is stored, so the first
                            // alarm of a new rule is already counted.
                            viewIndex = s.addAlarmLine(alarmLine.Id);
                            this._AlarmQueueShareInView.Add(rule, s);                            
                        }
                    }
                    //Sending Alarm to Controller                
                    this.sendActivateAlarmCameraCommand(viewIndex, true, alarmLine.Name + " " + alarmLine.SourceName, toShow, rule, default(RectangleF), default(RectangleF));

                }
                catch (Exception)
                {
                    Logging.Logging.getLoggingInstance().printOut("EX: in AddNewAlarmToShareInSingleView but ready to continue... ", false);
                }
               
        }

        /// <summary>
        /// Frees the alarm's view slot and, if one was held, sends a deactivate command that clears
        /// that slot; the send runs inside the view lock.
        /// </summary>
        internal void RemoveAlarmToShareInSingleView(AlarmLine alarmLine, SmartRCAlarmDispatcherRule rule)
        {
            try
            {
                lock (this._AlarmQueueShareInView)
                {

                    // Without a status object for the rule nothing was ever shown, so nothing is
                    // freed or sent.
                    if (this._AlarmQueueShareInView.ContainsKey(rule))
                    {                        
                        int remVar = -1;
                        if (this._AlarmQueueShareInView.ContainsKey(rule))
                        {
                            // The returned slot index is what the clear command targets; -1 means
                            // no slot was found for the id.
                            remVar = this._AlarmQueueShareInView[rule].removeAlarmLine(alarmLine.Id);                        
                        }
                        // Only a freed slot leads to a command; an alarm that never got a slot is
                        // ignored.
                        if (remVar > -1)
                        {
                            var cams = AlarmReceiverService.getAlarmCameraItems(alarmLine);
                            Logging.Logging.getLoggingInstance().printOut("Alarm changed sent to " + alarmLine.StateName + ": ID, " + alarmLine.LocalId.ToString() + " " + alarmLine.Message, false);
                            // The camera list is passed along, but the share-in-view clear path
                            // builds an item with an empty id instead of using it.
                            this.sendDeactivateAlarmCameraCommand(remVar, true, "", cams, rule, default(RectangleF), default(RectangleF));
                        }
                    }
                }
            }
            catch (Exception)
            {
                Logging.Logging.getLoggingInstance().printOut("EX: in RemoveAlarmToShareInSingleView but ready to continue... ", false);
            }
        }

        /// <summary>
        /// Chooses the command by the rule's DispatchTypeBehavior. The four monitor-based
        /// behaviours send every alarm camera as a new live view on rule.MonitorIndex and ignore
        /// viewIndex and needToSendUpdate; ShiftToRow sends either a layout reset followed by a
        /// full redraw of the queue or just a status text update; ShareInSingleView sends one item
        /// into viewIndex when needToSendUpdate is true. Any other behaviour sends nothing.
        /// </summary>
        internal void sendActivateAlarmCameraCommand(int viewIndex, bool needToSendUpdate, string label, List<Item> cameras, SmartRCAlarmDispatcherRule rule, RectangleF ruleRect = default(RectangleF), RectangleF objectRect = default(RectangleF))
        {
            // Same string as ServerUrl, rebuilt from the fields at call time.
            string serverAddress = (this._isSSL ? "https://" : "http://") + this._SmartRCAddress + ":" + this._SmartRCPort.ToString();

            if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToAssetServer ||
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToMonitor ||
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors ||
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
            {
                // The rule's MonitorIndex chooses the target screen; the label text is used only
                // when the rule enables alarm info in the view.
                string createLiveViewStringXml = createLiveViewXmlCommandAlarm(label, cameras, rule.MonitorIndex, rule, ruleRect, objectRect).InnerXml;
                // The log copy has the authorization value replaced by "***" when authentication
                // is on; the command itself keeps it.
                Logging.Logging.getLoggingInstance().printOut(this._useAuthentication ? createLiveViewStringXml.Replace(this.getAuthenticationAttributeValue(), "***") : createLiveViewStringXml, false);

                this.sendCommandthread(serverAddress, createLiveViewStringXml, false);
            }
            else if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToRow)
            {
                // Maps ViewColumns to a square grid size: 1 gives 9 cells, 2 gives 16, and 0 or
                // any other value gives 4. The number is used both as the setlayout value and to
                // derive cameras per row as its square root.
                int viewLayout = 2 * 2;
                if (rule.ViewColumns == 1)
                {
                    viewLayout = 3 * 3;
                }
                if (rule.ViewColumns == 2)
                {
                    viewLayout = 4 * 4;
                }

                // Queues are read again inside the builders, so the redraw shows the whole current
                // visible queue, not just the new alarm.
                if (needToSendUpdate)
                {

                    //First Normalize
                    var createNormalizeStringXml = createEmptyLayoutViewCommand(rule.MonitorIndex, viewLayout).InnerXml;
                    // The layout reset must go out before the insert; both go through
                    // sendCommandthread, which waits for the previous sender thread, so they leave
                    // in this order unless the first takes longer than 5 seconds.
                    this.sendCommandthread(serverAddress, createNormalizeStringXml, false);

                    //Second Create Live View which inserts the content
                    var createInsertShiftToRowViewStringXml = createLiveViewInsertShiftToRowXmlCommand(viewLayout, rule.MonitorIndex, rule, ruleRect, objectRect).InnerXml;

                    // Carries one row per visible alarm plus the optional status label.
                    this.sendCommandthread(serverAddress, createInsertShiftToRowViewStringXml, false);
                }
                else
                {
                    //Send only an update about to text field.
                    var createUpdateStatusViewStringXml = this.createUpdateStatusViewOnly(viewLayout, rule.MonitorIndex, rule).InnerXml;

                    // Used when the new alarm is not visible; only the status label with the
                    // hidden count is replaced, so cameras on screen stay untouched. When
                    // EnableAlarmInfoInView is off the command carries an empty matrixcommand.
                    this.sendCommandthread(serverAddress, createUpdateStatusViewStringXml, false);
                }
            }
            else if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareInSingleView)
            {
                // Same 4, 9 or 16 grid mapping as above, needed for the view command even though
                // only one slot changes.
                int viewLayout = 2 * 2;
                if (rule.ViewColumns == 1)
                {
                    viewLayout = 3 * 3;
                }
                if (rule.ViewColumns == 2)
                {
                    viewLayout = 4 * 4;
                }

                // Reads cameras[0], so the caller must pass at least one camera; only the first
                // camera of the alarm is shown in the slot.
                if (needToSendUpdate)
                {
                    //Create Live View which inserts the content
                    var createInsertShareInSingleViewViewStringXml = createLiveViewInsertShareOnViewXmlCommand(viewIndex, viewLayout, cameras[0], label, rule.MonitorIndex, rule, ruleRect, objectRect).InnerXml;

                    this.sendCommandthread(serverAddress, createInsertShareInSingleViewViewStringXml, false);
                }
            }
        }
        /// <summary>
        /// Undoes what the activate call showed. Monitor-based behaviours clear the monitor with a
        /// one-cell layout when needToSendUpdate is set; ShiftToRow redraws or refreshes the
        /// remaining queue, or normalizes the monitor once the queue is empty; ShareInSingleView
        /// resets the layout and writes an empty item into the freed slot.
        /// </summary>
        internal void sendDeactivateAlarmCameraCommand(int viewIndex, bool needToSendUpdate, string label, List<Item> cameras, SmartRCAlarmDispatcherRule rule, RectangleF ruleRect = default(RectangleF), RectangleF objectRect = default(RectangleF))
        {
            string serverAddress = (this._isSSL ? "https://" : "http://") + this._SmartRCAddress + ":" + this._SmartRCPort.ToString();

            // For these behaviours nothing is sent when the removed alarm was not on screen.
            if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToAssetServer ||
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToMonitor ||
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors || 
                rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitorsFixedSequence)
            {
                // Layout value 1 turns the monitor into a single empty cell, which removes the
                // alarm cameras shown there.
                if (needToSendUpdate)
                {
                    string createLiveViewStringXml =  createEmptyLayoutViewCommand(rule.MonitorIndex, 1).InnerXml; ;

                    // The same setlayout document is sent twice in a row; the second send waits
                    // for the first sender thread.
                    this.sendCommandthread(serverAddress, createLiveViewStringXml, false);
                    this.sendCommandthread(serverAddress, createLiveViewStringXml, false);
                }
            }
            else if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToRow)
            {
                // Remaining alarms mean the row display must be rebuilt around them; an empty or
                // missing queue falls to the normalize branch.
                if (this._AlarmQueueOnShiftToRowRule.ContainsKey(rule) &&
                    this._AlarmQueueOnShiftToRowRule[rule].Count > 0)
                {
                    int viewLayout = 2 * 2;
                    if (rule.ViewColumns == 1)
                    {
                        viewLayout = 3 * 3;
                    }
                    if (rule.ViewColumns == 2)
                    {
                        viewLayout = 4 * 4;
                    }


                    // A visible removal redraws everything so that hidden alarms move up into
                    // view.
                    if (needToSendUpdate)
                    {
                        //First Normalize
                        string createNormalizeStringXml = createEmptyLayoutViewCommand(rule.MonitorIndex, viewLayout).InnerXml;
                        this.sendCommandthread(serverAddress, createNormalizeStringXml, false);

                        //Second Create Live View which inserts the content
                        string createInsertShiftToRowViewStringXml = createLiveViewInsertShiftToRowXmlCommand(viewLayout, rule.MonitorIndex, rule, ruleRect, objectRect).InnerXml;

                        this.sendCommandthread(serverAddress, createInsertShiftToRowViewStringXml, false);
                    }
                    else if(rule.EnableAlarmInfoInView)
                    {
                        //Send only an update about to text field.
                        var createUpdateStatusViewStringXml = this.createUpdateStatusViewOnly(viewLayout, rule.MonitorIndex, rule).InnerXml;

                        // Unlike the activate path, a hidden removal only sends the status update
                        // when the rule shows alarm info, since otherwise there is no label to
                        // refresh.
                        this.sendCommandthread(serverAddress, createUpdateStatusViewStringXml, false);
                    }
                }
                else
                {
                    //NORMALIZE //LIVEVIEW already was not sent as no camera, just update the optional label
                    string createNormalizeStringXml = createNormalizeXmlCommandAlarm(label,cameras, rule, rule.MonitorIndex).InnerXml;
                    Logging.Logging.getLoggingInstance().printOut(this._useAuthentication ? createNormalizeStringXml.Replace(this.getAuthenticationAttributeValue(), "***") : createNormalizeStringXml, false);

                    // With no alarms left, a normalize request naming the removed alarm's cameras
                    // is sent instead of a layout, so the monitor leaves the alarm view.
                    this.sendCommandthread(serverAddress, createNormalizeStringXml, false);
                }
            }
            else if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareInSingleView)
            {
                // A rule with no status object never showed anything, so nothing is sent.
                if (this._AlarmQueueShareInView.ContainsKey(rule))
                {                    
                    int viewLayout = 2 * 2;
                    if (rule.ViewColumns == 1)
                    {
                        viewLayout = 3 * 3;
                    }
                    if (rule.ViewColumns == 2)
                    {
                        viewLayout = 4 * 4;
                    }

                    // Always true from RemoveAlarmToShareInSingleView, so every freed slot gets a
                    // reset and an overwrite.
                    if (needToSendUpdate)
                    {

                        //First Normalize
                        var createNormalizeStringXml = createEmptyLayoutViewCommand(rule.MonitorIndex, viewLayout).InnerXml;
                        // Resetting the layout first gives the following single-item command a
                        // grid of the expected size.
                        this.sendCommandthread(serverAddress, createNormalizeStringXml, false);
                        //Second Create Live View which inserts the content

                        //NULL Reference live view must be configured fixed on Smart Controller.
                        var createInsertShiftToRowViewStringXml = createLiveViewInsertShareOnViewXmlCommand(viewIndex, viewLayout, null, label, rule.MonitorIndex, rule, ruleRect, objectRect).InnerXml;                        

                        // Passing a null camera makes the builder write an empty id and name into
                        // the slot, which is how the slot is cleared.
                        this.sendCommandthread(serverAddress, createInsertShiftToRowViewStringXml, false);
                    }
                                                             
                }                
            }
        }

        /// <summary>
        /// Builds a setlayout request for one monitor. The second parameter is sent as the layout
        /// attribute; callers pass a cell count (1, 4, 9 or 16), not a column count. Example for
        /// monitor 2 and 9 cells: systeminit with version "6.18", storeactualview "2", request
        /// "setlayout", monitorid "2" and layout "9".
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, int viewColumns)
        {
            //Create empty model layout
            XmlDocument modePush = new XmlDocument();
            // CreateNode with XmlDeclaration gives an XML 1.0 declaration, so InnerXml starts with
            // it ahead of the root element.
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                // The authorization attribute sits on the root element in every builder, which is
                // why log masking can replace it by plain string search.
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", "6.18");
            systeminit1.SetAttribute("storeactualview", "2");
            systeminit1.SetAttribute("request", "setlayout");
            systeminit1.SetAttribute("monitorid", monitorIndex.ToString());
            systeminit1.SetAttribute("layout", viewColumns.ToString());

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// Rebuilds the whole shift-to-row view from the rule's queue: each of the first
        /// MaxAlarmsToShow alarms gets one grid row, its cameras fill that row left to right, and
        /// the optional status label is appended last. The rule must already be in the queue
        /// dictionary, or the lookup below throws KeyNotFoundException.
        /// </summary>
        private XmlDocument createLiveViewInsertShiftToRowXmlCommand(int layout, int systemScreenIndex, SmartRCAlarmDispatcherRule dispatchRule, RectangleF rulePolygone, RectangleF objectPolygone)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", "6.18");
            systeminit1.SetAttribute("request", "live");
            systeminit1.SetAttribute("monitorid", systemScreenIndex.ToString());
            systemEle1.AppendChild(systeminit1);

            // replace "1" together with explicit index attributes places each camera into a given
            // cell; storeactualview "0" differs from the "1" used for normal alarm live views.
            XmlElement matrixcmd2 = modePush.CreateElement("matrixcommand");
            matrixcmd2.SetAttribute("videolayout", "-1");
            matrixcmd2.SetAttribute("storeactualview", "0");
            matrixcmd2.SetAttribute("replace", "1");


            // Reads the live list without taking its lock; when called from the remove path that
            // lock is already held by the caller.
            List<AlarmLine> showQueue = this._AlarmQueueOnShiftToRowRule[dispatchRule];
            int indexPosition = 0;
            int rowCounter = 0;
            // Cameras per row is the square root of the cell count: 4 gives 2, 9 gives 3, 16 gives
            // 4.
            double camsPerRow = Math.Sqrt(layout);            
            String smallestInfofield = "";
            // Iterates the visible slots only; the Count check inside skips slots beyond the
            // actual queue length.
            for (int i = 0; i < dispatchRule.MaxAlarmsToShow; i++)
            {
                if (showQueue.Count > i)
                {
                    AlarmLine alarmLine = showQueue[i];
                    List<Item> cameras = AlarmReceiverService.getAlarmCameraItems(alarmLine);

                    List<TaggedShortCutItem> selection = new List<TaggedShortCutItem>();

                    foreach (Item camera in cameras)
                    {
                        selection.Add(new TaggedShortCutItem(camera));                        
                    }

                    // Sorting uses TaggedShortCutItem's own comparison, so which cameras fit in a
                    // row depends on that order.
                    selection.Sort();
                    int camCounter = 0;
                    // Each row starts at row times cameras per row. Example with 9 cells: alarm 0
                    // fills 0 to 2, alarm 1 fills 3 to 5, alarm 2 starts at 6.
                    indexPosition = rowCounter * (int) camsPerRow; ;
                    
                    rowCounter++;

                    //OSDInfo Control                    
                    smallestInfofield += alarmLine.Timestamp.ToLocalTime().ToString() + ":\n\t" + alarmLine.Name + " " + alarmLine.SourceName + "\n\n";
                    // Cameras past the row width are dropped: with 3 per row and 5 cameras, only
                    // the first three after sorting are placed.
                    foreach (TaggedShortCutItem camera in selection)
                    {
                        // camCounter is an int compared against the double width, so the check
                        // ends exactly after the row is full.
                        if (camCounter < camsPerRow)
                        {
                            bool isLabel = false;
                            // The label goes on the middle camera of the row, index 1 for widths 2
                            // and 3 and index 2 for width 4, or on the only camera when there is
                            // just one.
                            if (camCounter == (int)(camsPerRow / 2) || selection.Count == 1)
                            {
                                isLabel = true;
                            }
                            XmlElement viewItemElement = modePush.CreateElement("viewItem");
                            viewItemElement.SetAttribute("type", "camera");
                            viewItemElement.SetAttribute("id", camera.Item.FQID.ObjectId.ToString());
                            viewItemElement.SetAttribute("name", camera.Item.Name);
                            viewItemElement.SetAttribute("index", indexPosition.ToString());

                            // Both the label and the polygon outlines depend on the overlay flag,
                            // so with it off the camera items carry no label or polygon attributes
                            // at all.
                            if (isLabel && this._enableOverlayLabel)
                            {
                                viewItemElement.SetAttribute("labeltext", alarmLine.Name + " - " + alarmLine.SourceName);
                                viewItemElement.SetAttribute("labelisfds", "true");
                                viewItemElement.SetAttribute("labelposx", dispatchRule.LblPosX.ToString());                            
                                viewItemElement.SetAttribute("labelposy", dispatchRule.LblPosY.ToString());                            
                                viewItemElement.SetAttribute("labelfsize", dispatchRule.LblFontSize.ToString("0.00"));
                                viewItemElement.SetAttribute("labelftype", dispatchRule.LblFontType);
                                viewItemElement.SetAttribute("labelfstyle", dispatchRule.LblFontStyle);                            
                                viewItemElement.SetAttribute("labelfgca", dispatchRule.LblFrontColor.A.ToString());                            
                                viewItemElement.SetAttribute("labelfgcr", dispatchRule.LblFrontColor.R.ToString());                            
                                viewItemElement.SetAttribute("labelfgcg", dispatchRule.LblFrontColor.G.ToString());                            
                                viewItemElement.SetAttribute("labelfgcb", dispatchRule.LblFrontColor.B.ToString());                            
                                viewItemElement.SetAttribute("labelbgca", dispatchRule.LblBackColor.A.ToString());                            
                                viewItemElement.SetAttribute("labelbgcr", dispatchRule.LblBackColor.R.ToString());                            
                                viewItemElement.SetAttribute("labelbgcg", dispatchRule.LblBackColor.G.ToString());                            
                                viewItemElement.SetAttribute("labelbgcb", dispatchRule.LblBackColor.B.ToString());                            
                                // An empty rectangle still sends the rulepoly attribute with an
                                // empty value, so every labelled item carries the attribute.
                                if (!rulePolygone.IsEmpty)
                                {
                                    viewItemElement.SetAttribute("rulepoly", convertRectToString(rulePolygone));
                                    viewItemElement.SetAttribute("rulebordersize", dispatchRule.RuleBorderSize.ToString());
                                    viewItemElement.SetAttribute("rulecolora", dispatchRule.RuleRectColor.A.ToString());
                                    viewItemElement.SetAttribute("rulecolorr", dispatchRule.RuleRectColor.R.ToString());
                                    viewItemElement.SetAttribute("rulecolorg", dispatchRule.RuleRectColor.G.ToString());
                                    viewItemElement.SetAttribute("rulecolorb", dispatchRule.RuleRectColor.B.ToString());
                                }
                                else
                                {
                                    viewItemElement.SetAttribute("rulepoly", "");
                                }
                                // Same rule for the object outline: present with corner
                                // coordinates when a rectangle is given, otherwise empty.
                                if (!objectPolygone.IsEmpty)
                                {
                                    viewItemElement.SetAttribute("objectpoly", convertRectToString(objectPolygone));
                                    viewItemElement.SetAttribute("objectbordersize", dispatchRule.ObjectBorderSize.ToString());
                                    viewItemElement.SetAttribute("objectcolora", dispatchRule.ObjectRectColor.A.ToString());
                                    viewItemElement.SetAttribute("objectcolorr", dispatchRule.ObjectRectColor.R.ToString());
                                    viewItemElement.SetAttribute("objectcolorg", dispatchRule.ObjectRectColor.G.ToString());
                                    viewItemElement.SetAttribute("objectcolorb", dispatchRule.ObjectRectColor.B.ToString());
                                }
                                else
                                {
                                    viewItemElement.SetAttribute("objectpoly", "");
                                }
                            }
                            indexPosition++;
                            camCounter++;
                            matrixcmd2.AppendChild(viewItemElement);
                        }
                    }
                }
            }
            // The status label is independent of the camera rows and is only added when the rule
            // enables alarm info.
            if(dispatchRule.EnableAlarmInfoInView)
            {
                XmlElement viewItemElement = modePush.CreateElement("viewItem");
                this.getStatusTextElement(viewItemElement, showQueue, layout, camsPerRow, dispatchRule, smallestInfofield);
                matrixcmd2.AppendChild(viewItemElement);
            }
            systemEle1.AppendChild(matrixcmd2);
            return modePush;
        }

        /// <summary>
        /// Builds a live command that writes exactly one view item into slot viewIndex on the
        /// rule's monitor, leaving other slots to the client. A null camera produces an item with
        /// the empty Guid id and an empty name, which is how deactivate clears a slot.
        /// </summary>
        XmlDocument createLiveViewInsertShareOnViewXmlCommand(int viewIndex, int layout, Item camera, string label, int systemScreenIndex, SmartRCAlarmDispatcherRule dispatchRule, RectangleF rulePolygone, RectangleF objectPolygone)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            // This builder sends version "3.0", unlike the "6.18" used by the shift-to-row
            // builders.
            systeminit1.SetAttribute("version", "3.0");
            systeminit1.SetAttribute("request", "live");
            systeminit1.SetAttribute("monitorid", systemScreenIndex.ToString());
            systemEle1.AppendChild(systeminit1);

            XmlElement matrixcmd2 = modePush.CreateElement("matrixcommand");
            matrixcmd2.SetAttribute("videolayout", "-1");
            matrixcmd2.SetAttribute("storeactualview", "0");
            matrixcmd2.SetAttribute("replace", "1");
            XmlElement viewItemElement = modePush.CreateElement("viewItem");
            viewItemElement.SetAttribute("type", "camera");
            // The non-null branch uses the camera's object id from its FQID; the layout argument
            // is not written into this document.
            if (camera != null)
            {
                viewItemElement.SetAttribute("id", camera.FQID.ObjectId.ToString());
                viewItemElement.SetAttribute("name", camera.Name);
            }
            else
            {
                viewItemElement.SetAttribute("id", Guid.Empty.ToString());
                viewItemElement.SetAttribute("name", string.Empty);
            }
            // The slot index comes from the view status object, so adds and removes for the same
            // alarm target the same cell.
            viewItemElement.SetAttribute("index", viewIndex.ToString());

            // Label and outline attributes are only written when the overlay flag is set.
            if (this._enableOverlayLabel)
            {
                viewItemElement.SetAttribute("labeltext", label);
                viewItemElement.SetAttribute("labelisfds", "true");
                viewItemElement.SetAttribute("labelposx", dispatchRule.LblPosX.ToString());
                viewItemElement.SetAttribute("labelposy", dispatchRule.LblPosY.ToString());
                viewItemElement.SetAttribute("labelfsize", dispatchRule.LblFontSize.ToString("0.00"));
                viewItemElement.SetAttribute("labelftype", dispatchRule.LblFontType);
                viewItemElement.SetAttribute("labelfstyle", dispatchRule.LblFontStyle);
                viewItemElement.SetAttribute("labelfgca", dispatchRule.LblFrontColor.A.ToString());
                viewItemElement.SetAttribute("labelfgcr", dispatchRule.LblFrontColor.R.ToString());
                viewItemElement.SetAttribute("labelfgcg", dispatchRule.LblFrontColor.G.ToString());
                viewItemElement.SetAttribute("labelfgcb", dispatchRule.LblFrontColor.B.ToString());
                viewItemElement.SetAttribute("labelbgca", dispatchRule.LblBackColor.A.ToString());
                viewItemElement.SetAttribute("labelbgcr", dispatchRule.LblBackColor.R.ToString());
                viewItemElement.SetAttribute("labelbgcg", dispatchRule.LblBackColor.G.ToString());
                viewItemElement.SetAttribute("labelbgcb", dispatchRule.LblBackColor.B.ToString());
                if (!rulePolygone.IsEmpty)
                {
                    viewItemElement.SetAttribute("rulepoly", convertRectToString(rulePolygone));
                    viewItemElement.SetAttribute("rulebordersize", dispatchRule.RuleBorderSize.ToString());
                    viewItemElement.SetAttribute("rulecolora", dispatchRule.RuleRectColor.A.ToString());
                    viewItemElement.SetAttribute("rulecolorr", dispatchRule.RuleRectColor.R.ToString());
                    viewItemElement.SetAttribute("rulecolorg", dispatchRule.RuleRectColor.G.ToString());
                    viewItemElement.SetAttribute("rulecolorb", dispatchRule.RuleRectColor.B.ToString());
                }
                else
                {
                    viewItemElement.SetAttribute("rulepoly", "");
                }
                if (!objectPolygone.IsEmpty)
                {
                    viewItemElement.SetAttribute("objectpoly", convertRectToString(objectPolygone));
                    viewItemElement.SetAttribute("objectbordersize", dispatchRule.ObjectBorderSize.ToString());
                    viewItemElement.SetAttribute("objectcolora", dispatchRule.ObjectRectColor.A.ToString());
                    viewItemElement.SetAttribute("objectcolorr", dispatchRule.ObjectRectColor.R.ToString());
                    viewItemElement.SetAttribute("objectcolorg", dispatchRule.ObjectRectColor.G.ToString());
                    viewItemElement.SetAttribute("objectcolorb", dispatchRule.ObjectRectColor.B.ToString());
                }
                else
                {
                    viewItemElement.SetAttribute("objectpoly", "");
                }
            }

            matrixcmd2.AppendChild(viewItemElement);
            systemEle1.AppendChild(matrixcmd2);
            return modePush;
        }

        /// <summary>
        /// Builds a live command that carries only the status label for the rule's queue, without
        /// touching camera cells; if the rule disables alarm info, the matrixcommand is sent empty.
        /// The rule must already have a queue entry.
        /// </summary>
        XmlDocument createUpdateStatusViewOnly(int layout, int systemScreenIndex, SmartRCAlarmDispatcherRule dispatchRule)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", "3.0");
            systeminit1.SetAttribute("request", "live");
            systeminit1.SetAttribute("monitorid", systemScreenIndex.ToString());
            systemEle1.AppendChild(systeminit1);

            XmlElement matrixcmd2 = modePush.CreateElement("matrixcommand");
            matrixcmd2.SetAttribute("videolayout", "-1");
            matrixcmd2.SetAttribute("storeactualview", "0");
            matrixcmd2.SetAttribute("replace", "1");

            // Reads the same queue as the full redraw, so the hidden count reflects the queue at
            // the moment of building.
            List<AlarmLine> showQueue = this._AlarmQueueOnShiftToRowRule[dispatchRule];
            double camsPerRow = Math.Sqrt(layout);            
            String smallestInfofield = "";
            // Collects one text entry per visible alarm, in queue order, with local time, alarm
            // name and source.
            for (int i = 0; i < dispatchRule.MaxAlarmsToShow; i++)
            {
                if (showQueue.Count > i)
                {
                    AlarmLine alarmLine = showQueue[i];                    

                    //OSDInfo Control                    
                    smallestInfofield += alarmLine.Timestamp.ToLocalTime().ToString() + ":\n[big][tab]" + alarmLine.Name + " " + alarmLine.SourceName + "\n\n";

                }
            }
            // The text built above is discarded when alarm info is off, since no label item is
            // added.
            if (dispatchRule.EnableAlarmInfoInView)
            {
                XmlElement viewItemElement = modePush.CreateElement("viewItem");
                this.getStatusTextElement(viewItemElement, showQueue, layout, camsPerRow, dispatchRule, smallestInfofield);
                matrixcmd2.AppendChild(viewItemElement);
            }
            systemEle1.AppendChild(matrixcmd2);
            return modePush;
        }

        /// <summary>
        /// Fills a label view item with the visible alarms' text plus a hidden-alarm count, placed
        /// in the bottom row of the grid. The string parameter is a local copy, so the appended
        /// count never reaches the caller's variable.
        /// </summary>
        private void getStatusTextElement(XmlElement textElement, List<AlarmLine> list,  int layout, double camsPerRow, SmartRCAlarmDispatcherRule dispatchRule, string infoText)
        {

            // Hidden count is queue length minus visible slots, clamped at zero. Example: 7 queued
            // and MaxAlarmsToShow 3 give 4, and a PrioritizedQueued rule appends a line ending in
            // "▼▲4".
            int restOfAlarems = list.Count - dispatchRule.MaxAlarmsToShow;
            if (restOfAlarems < 0)
            {
                restOfAlarems = 0;
            }
            // With a hidden count of zero nothing is appended, and other queue behaviours never
            // get a count line.
            if (restOfAlarems > 0)
            {
                if (dispatchRule.QueueBehavior == QueueBehavior.PrioritizedQueued ||
                    dispatchRule.QueueBehavior == QueueBehavior.PrioritizedQueueOverride)
                {
                    infoText += "\n\t\t▼▲" + restOfAlarems;
                }
                else if (dispatchRule.QueueBehavior == QueueBehavior.LIFOQueue)
                {
                    infoText += "\n\t\t▼" + restOfAlarems;
                }
                else if (dispatchRule.QueueBehavior == QueueBehavior.SimpleQueued)
                {
                    infoText += "\n\t\t▲" + restOfAlarems;
                }
            }


            // Cell index is cells minus half the row width minus one: 9 cells give 7, the middle
            // of the bottom row; 16 cells give 13; 4 cells give 2, the left cell of the bottom
            // row.
            int indexPosition = layout - (int)(camsPerRow / 2) - 1;

            textElement.SetAttribute("type", "label");
            textElement.SetAttribute("index", indexPosition.ToString());
            textElement.SetAttribute("labeltext", infoText);
            textElement.SetAttribute("labelfstyle", dispatchRule.LblFontStyle);
            textElement.SetAttribute("labelftype", dispatchRule.LblFontType);
            // Font size is cast to int here, so 12.7 is sent as "12", while camera labels send it
            // with two decimals.
            textElement.SetAttribute("labelfsize", ((int) dispatchRule.LblFontSize).ToString());
            textElement.SetAttribute("labelposx", "5");
            textElement.SetAttribute("labelposy", "5");
            // Foreground alpha is fixed at 255 and the background is fully transparent black,
            // whatever colours the rule holds.
            textElement.SetAttribute("labelfgca", "255");
            textElement.SetAttribute("labelfgcr", dispatchRule.LblFrontColor.R.ToString());
            textElement.SetAttribute("labelfgcg", dispatchRule.LblFrontColor.G.ToString());
            textElement.SetAttribute("labelfgcb", dispatchRule.LblFrontColor.B.ToString());
            textElement.SetAttribute("labelbgca", "0");
            textElement.SetAttribute("labelbgcr", "0");
            textElement.SetAttribute("labelbgcg", "0");
            textElement.SetAttribute("labelbgcb", "0");
            textElement.SetAttribute("backimage", "");
            textElement.SetAttribute("backimagelayout", "Stretch");

            return;
        }

        /// <summary>
        /// Builds a live command for the monitor-based behaviours with one view item per alarm
        /// camera and no index attributes. An empty camera list gives an empty matrixcommand.
        /// </summary>
        private XmlDocument createLiveViewXmlCommandAlarm(string label, List<Item> cameraItems, int systemScreenIndex, SmartRCAlarmDispatcherRule dispatchRule, RectangleF rulePolygone, RectangleF objectPolygone)
        {
            XmlDocument xmlContent = new XmlDocument();

            XmlNode declaration = xmlContent.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlContent.AppendChild(declaration);
            XmlElement vwbVideoWallCommandElement = xmlContent.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                vwbVideoWallCommandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            xmlContent.AppendChild(vwbVideoWallCommandElement);

            XmlElement systemInitElement = xmlContent.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", "3.0");
            systemInitElement.SetAttribute("request", "live");
            systemInitElement.SetAttribute("monitorid", systemScreenIndex.ToString());
            vwbVideoWallCommandElement.AppendChild(systemInitElement);

            XmlElement matrixCommandElement = xmlContent.CreateElement("matrixcommand");
            // storeactualview "1" and no replace attribute, unlike the row and slot builders.
            matrixCommandElement.SetAttribute("videolayout", "-1");
            matrixCommandElement.SetAttribute("storeactualview", "1");

            // Each camera item gets the shared label only when the rule enables alarm info; this
            // builder does not look at the overlay flag.
            foreach (Item camera in cameraItems)
            {
                XmlElement viewItemElement = xmlContent.CreateElement("viewItem");
                viewItemElement.SetAttribute("type", "camera");
                viewItemElement.SetAttribute("id", camera.FQID.ObjectId.ToString());
                viewItemElement.SetAttribute("name", camera.Name);

                if (dispatchRule.EnableAlarmInfoInView)
                {
                    viewItemElement.SetAttribute("labeltext", label);
                    viewItemElement.SetAttribute("labelisfds", "true");
                    viewItemElement.SetAttribute("labelposx", dispatchRule.LblPosX.ToString());
                    viewItemElement.SetAttribute("labelposy", dispatchRule.LblPosY.ToString());
                    viewItemElement.SetAttribute("labelfsize", dispatchRule.LblFontSize.ToString("0.00"));
                    viewItemElement.SetAttribute("labelftype", dispatchRule.LblFontType);
                    viewItemElement.SetAttribute("labelfstyle", dispatchRule.LblFontStyle);
                    viewItemElement.SetAttribute("labelfgca", dispatchRule.LblFrontColor.A.ToString());
                    viewItemElement.SetAttribute("labelfgcr", dispatchRule.LblFrontColor.R.ToString());
                    viewItemElement.SetAttribute("labelfgcg", dispatchRule.LblFrontColor.G.ToString());
                    viewItemElement.SetAttribute("labelfgcb", dispatchRule.LblFrontColor.B.ToString());
                    viewItemElement.SetAttribute("labelbgca", dispatchRule.LblBackColor.A.ToString());
                    viewItemElement.SetAttribute("labelbgcr", dispatchRule.LblBackColor.R.ToString());
                    viewItemElement.SetAttribute("labelbgcg", dispatchRule.LblBackColor.G.ToString());
                    viewItemElement.SetAttribute("labelbgcb", dispatchRule.LblBackColor.B.ToString());
                }
                // Outline attributes are written for every camera regardless of the label setting,
                // empty when no rectangle was passed.
                if (!rulePolygone.IsEmpty)
                {
                    viewItemElement.SetAttribute("rulepoly", convertRectToString(rulePolygone));
                    viewItemElement.SetAttribute("rulebordersize", dispatchRule.RuleBorderSize.ToString());
                    viewItemElement.SetAttribute("rulecolora", dispatchRule.RuleRectColor.A.ToString());
                    viewItemElement.SetAttribute("rulecolorr", dispatchRule.RuleRectColor.R.ToString());
                    viewItemElement.SetAttribute("rulecolorg", dispatchRule.RuleRectColor.G.ToString());
                    viewItemElement.SetAttribute("rulecolorb", dispatchRule.RuleRectColor.B.ToString());
                }
                else
                {
                    viewItemElement.SetAttribute("rulepoly", "");
                }
                if (!objectPolygone.IsEmpty)
                {
                    viewItemElement.SetAttribute("objectpoly", convertRectToString(objectPolygone));
                    viewItemElement.SetAttribute("objectbordersize", dispatchRule.ObjectBorderSize.ToString());
                    viewItemElement.SetAttribute("objectcolora", dispatchRule.ObjectRectColor.A.ToString());
                    viewItemElement.SetAttribute("objectcolorr", dispatchRule.ObjectRectColor.R.ToString());
                    viewItemElement.SetAttribute("objectcolorg", dispatchRule.ObjectRectColor.G.ToString());
                    viewItemElement.SetAttribute("objectcolorb", dispatchRule.ObjectRectColor.B.ToString());
                }
                else
                {
                    viewItemElement.SetAttribute("objectpoly", "");
                }
                matrixCommandElement.AppendChild(viewItemElement);
            }

            vwbVideoWallCommandElement.AppendChild(matrixCommandElement);
            return xmlContent;
        }

        /// <summary>
        /// Builds a normalize request for one monitor listing the given cameras, each with the
        /// label and label styling from the rule. It is used when a shift-to-row queue becomes
        /// empty.
        /// </summary>
        private XmlDocument createNormalizeXmlCommandAlarm(string label, List<Item> cameraItems, SmartRCAlarmDispatcherRule dispatchRule, int systemScreenIndex)
        {
            XmlDocument xmlContent = new XmlDocument();

            XmlNode declaration = xmlContent.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlContent.AppendChild(declaration);
            XmlElement vwbVideoWallCommandElement = xmlContent.CreateElement("videowallcommand");
            if (this._useAuthentication)
            {
                vwbVideoWallCommandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            xmlContent.AppendChild(vwbVideoWallCommandElement);

            XmlElement systemInitElement = xmlContent.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", "3.0");
            // This request uses "normalize" rather than "setlayout", and the camera items sit
            // under normalizecommand, not matrixcommand.
            systemInitElement.SetAttribute("request", "normalize");
            systemInitElement.SetAttribute("monitorid", systemScreenIndex.ToString());
            vwbVideoWallCommandElement.AppendChild(systemInitElement);

            XmlElement normalizeCommandElement = xmlContent.CreateElement("normalizecommand");

            foreach (Item camera in cameraItems)
            {
                XmlElement viewItemElement = xmlContent.CreateElement("viewItem");
                viewItemElement.SetAttribute("type", "camera");
                viewItemElement.SetAttribute("id", camera.FQID.ObjectId.ToString());
                viewItemElement.SetAttribute("name", camera.Name);

                // Label attributes are always written here, with no overlay or alarm-info check.
                viewItemElement.SetAttribute("labeltext", label);
                viewItemElement.SetAttribute("labelisfds", "true");
                viewItemElement.SetAttribute("labelposx", dispatchRule.LblPosX.ToString());
                viewItemElement.SetAttribute("labelposy", dispatchRule.LblPosY.ToString());
                viewItemElement.SetAttribute("labelfsize", dispatchRule.LblFontSize.ToString("0.00"));
                viewItemElement.SetAttribute("labelftype", dispatchRule.LblFontType);
                viewItemElement.SetAttribute("labelfstyle", dispatchRule.LblFontStyle);
                viewItemElement.SetAttribute("labelfgca", dispatchRule.LblFrontColor.A.ToString());
                viewItemElement.SetAttribute("labelfgcr", dispatchRule.LblFrontColor.R.ToString());
                viewItemElement.SetAttribute("labelfgcg", dispatchRule.LblFrontColor.G.ToString());
                viewItemElement.SetAttribute("labelfgcb", dispatchRule.LblFrontColor.B.ToString());
                viewItemElement.SetAttribute("labelbgca", dispatchRule.LblBackColor.A.ToString());
                viewItemElement.SetAttribute("labelbgcr", dispatchRule.LblBackColor.R.ToString());
                viewItemElement.SetAttribute("labelbgcg", dispatchRule.LblBackColor.G.ToString());
                viewItemElement.SetAttribute("labelbgcb", dispatchRule.LblBackColor.B.ToString());

                normalizeCommandElement.AppendChild(viewItemElement);
            }

            vwbVideoWallCommandElement.AppendChild(normalizeCommandElement);
            return xmlContent;
        }

        /// <summary>
        /// Turns a rectangle into a closed four-point polygon string, corners clockwise from
        /// top-left, each coordinate with four decimals. Example: X 0.1, Y 0.2, width 0.3, height
        /// 0.4 give "[0.1000,0.2000|0.4000,0.2000|0.4000,0.6000|0.1000,0.6000]".
        /// </summary>
        private string convertRectToString(RectangleF rect)
        {
            StringBuilder polygon = new StringBuilder();
            // Points are separated by "|" and the coordinates of a point by ",", with the list
            // wrapped in brackets.
            polygon.Append("[" + rect.X.ToString("0.0000") + "," + rect.Y.ToString("0.0000") + "|");
            polygon.Append((rect.X + rect.Width).ToString("0.0000") + "," + rect.Y.ToString("0.0000") + "|");
            polygon.Append((rect.X + rect.Width).ToString("0.0000") + "," + (rect.Y + rect.Height).ToString("0.0000") + "|");
            polygon.Append(rect.X.ToString("0.0000") + "," + (rect.Y + rect.Height).ToString("0.0000") + "]");
            return polygon.ToString();
        }
       
        /// <summary>
        /// Sends a normalize request to one monitor through the fire-and-forget path; the returned
        /// "OK" or "NOK" only tells whether the sender thread started, not what the client
        /// answered.
        /// </summary>
        internal string sendNormalize(int screenIndex)
        {
            Logging.Logging.getLoggingInstance().printOut("SendNormalizeCommand to " + this.ServerUrl + " monitor " + screenIndex.ToString() ,false);
            // An empty item list is what makes createLiveViewXmlCommand produce a normalize
            // request instead of a live view.
            return this.sendCommandthread(this.ServerUrl, this.createLiveViewXmlCommand("", -1, new List<Object>(), screenIndex, Guid.Empty, "").InnerXml, false);
        }

        /// <summary>
        /// Sends a map view point as a live view, with its name, display seconds, items and custom
        /// layout id; the return value again only reflects starting the sender thread.
        /// </summary>
        internal string sendViewPoint(int screenIndex, MapViewPoint viewPoint)
        {
            Logging.Logging.getLoggingInstance().printOut("SendActivateLiveViewPointCommand " + viewPoint.ViewPointName + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(),false);
            return this.sendCommandthread(this.ServerUrl, this.createLiveViewXmlCommand(viewPoint.ViewPointName, viewPoint.SecondsToShow, viewPoint.ViewPointItems, screenIndex, viewPoint.CustomViewLayout.Id, "").InnerXml, false);
        }
        
        /// <summary>
        /// Shows one preset camera on a monitor through the fire-and-forget path, with the camera's
        /// configured name as view name and -1 as display time.
        /// </summary>
        internal void sendPresetCam(int screenIndex, MapPresetCam mapPresetCamera)
        {
            Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(mapPresetCamera.CameraGuid, Kind.Camera);
            // The lookup only decides whether to send; the preset item itself writes its Guid, not
            // this name, into the view item.
            if (camItem != null)
            {
                this.sendCommandthread(this.ServerUrl, this.createLiveViewXmlCommand(camItem.Name, -1, new List<Object>() { mapPresetCamera }, screenIndex,Guid.Empty, "").InnerXml, false);
                return;
            }

            // Reached only when the camera is not configured; nothing is sent then.
            Logging.Logging.getLoggingInstance().printOut("SendActivateLiveCameraCommand " + mapPresetCamera.CameraGuid.ToString() + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(),false);
           
        }

        /// <summary>
        /// Same normalize request as sendNormalize, but awaited and returning the client's XML
        /// reply or a failure document.
        /// </summary>
        internal async Task<string> sendNormalizeREST(int screenIndex)
        {
            Logging.Logging.getLoggingInstance().printOut("SendNormalizeCommand to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createLiveViewXmlCommand("", -1, new List<Object>(), screenIndex, Guid.Empty, "").InnerXml);
        }

        /// <summary>
        /// Asks the client to select one view item on a monitor and returns the reply XML.
        /// </summary>
        internal async Task<string> sendSelectViewItem(int screenIndex, int viewItemIndex)
        {
            Logging.Logging.getLoggingInstance().printOut("Send Select ViewItem to " + this.ServerUrl + " monitor " + screenIndex.ToString() + " viewitem" + viewItemIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createSelectViewItemXmlCommand(screenIndex, viewItemIndex).InnerXml);
        }

        /// <summary>
        /// Sends the fullscreen value for a view item as a plain integer string; the meaning of the
        /// value is left to the client.
        /// </summary>
        internal async Task<string> sendSetViewItemFullscreen(int screenIndex, int viewItemIndex, int value)
        {
            Logging.Logging.getLoggingInstance().printOut("Send Set ViewItem Fullscreen to " + this.ServerUrl + " monitor " + screenIndex.ToString() + " viewitem " + viewItemIndex.ToString() + " val " + value.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createSetViewItemFullscreenXmlCommand(screenIndex, viewItemIndex, value).InnerXml);
        }

        /// <summary>
        /// Requests the client's view list; this request carries no monitor id.
        /// </summary>
        internal async Task<string> sendGetViewsOfClientREST()
        {
            Logging.Logging.getLoggingInstance().printOut("SendGetViews to " + this.ServerUrl, false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createGetViewsXmlCommand().InnerXml);
        }

        /// <summary>
        /// ignorePresets leaves out ptzposition for every preset camera, and keepCurrentMode adds
        /// keepmode "1" to the request.
        /// </summary>
        internal async Task<string> sendViewPointREST(int screenIndex, MapViewPoint viewPoint, bool ignorePresets = false, bool keepCurrentMode = false)
        {
            Logging.Logging.getLoggingInstance().printOut("SendActivateLiveViewPointCommand " + viewPoint.ViewPointName + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createLiveViewXmlCommand(viewPoint.ViewPointName, viewPoint.SecondsToShow, viewPoint.ViewPointItems, screenIndex, viewPoint.CustomViewLayout.Id, "", ignorePresets, keepCurrentMode).InnerXml);
        }

        /// <summary>
        /// Sends a close request for one monitor and returns the reply.
        /// </summary>
        internal async Task<string> closeViewREST(int screenIndex)
        {
            Logging.Logging.getLoggingInstance().printOut("SendCloseView  to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createCloseViewXmlCommand(screenIndex).InnerXml);
        }

        /// <summary>
        /// Sends one preset camera as a live view and returns the reply; an unknown camera returns
        /// a failure document in the same shape as the transport errors, so callers can check
        /// success the same way.
        /// </summary>
        internal async Task<string> sendPresetCamREST(int screenIndex, MapPresetCam mapPresetCamera, bool ignorePresets = false)
        {
            Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(mapPresetCamera.CameraGuid, Kind.Camera);
            if (camItem != null)
            {
                return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createLiveViewXmlCommand(camItem.Name, -1, new List<Object>() { mapPresetCamera }, screenIndex, Guid.Empty, "", ignorePresets, false).InnerXml);
            }

            // The Guid text is also put into the returned message, escaped so it stays valid
            // inside the XML.
            Logging.Logging.getLoggingInstance().printOut("SendPresetCamFailed to " + this.ServerUrl + " monitor " + screenIndex.ToString() + " failed Camera not found! ", false);
            string errorMessage = "ERROR: Camera " + mapPresetCamera.CameraGuid.ToString() + " not found!";
            Logging.Logging.getLoggingInstance().printOut(errorMessage, false);
            return "<videowallcommand><response success=\"False\">" + System.Security.SecurityElement.Escape(errorMessage) + "</response></videowallcommand>";
        }

        /// <summary>
        /// Inserts the view point's cameras into explicit slots of the current view; passing true
        /// sends storeactualview "2".
        /// </summary>
        internal async Task<string> SendInsertCamerasInViewREST(int screenIndex, MapViewPoint viewPoint)
        {
            Logging.Logging.getLoggingInstance().printOut("SendInsertCamerasInViewCommand " + viewPoint.ViewPointName + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createInsertInLiveViewXmlCommand(viewPoint.ViewPointName, viewPoint.ViewPointItems, screenIndex, "", true).InnerXml);
        }

        /// <summary>
        /// Switches a monitor to a configured view, by id when one is given and otherwise by name.
        /// </summary>
        internal async Task<string> sendViewREST(int screenIndex, string viewName, Guid viewId)
        {
            Logging.Logging.getLoggingInstance().printOut("SendViewCommand " + viewName + " / " + viewId.ToString() + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createSendViewXmlCommand(viewName, viewId, screenIndex, "", true).InnerXml);
        }

        /// <summary>
        /// Sends a bare live-mode request for a monitor.
        /// </summary>
        internal async Task<string> sendLiveCommandREST(int screenIndex)
        {
            Logging.Logging.getLoggingInstance().printOut("sendGoLiveMode to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createGoLiveControlXmlCommand(screenIndex).InnerXml);
        }

        /// <summary>
        /// Sends a playback control request; cmd is passed through unchanged as the function
        /// attribute.
        /// </summary>
        internal async Task<string> sendPlaybackCommandREST(int screenIndex, string cmd, double speed, DateTime playTime)
        {
            Logging.Logging.getLoggingInstance().printOut("sendPlaybackCommand " + cmd + " / " + speed.ToString() + " / " + playTime.ToString() + " to " + this.ServerUrl + " monitor " + screenIndex.ToString(), false);
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, this.createPlaybackControlXmlCommand(screenIndex, cmd, speed, playTime).InnerXml);
        }

        /// <summary>
        /// Builds a playback request for one monitor with type "standard", the command as function
        /// and the speed. The datetime attribute is only added for a real time.
        /// </summary>
        private XmlDocument createPlaybackControlXmlCommand(int screenIndex, string cmd, double speed, DateTime playTime)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            // Invariant culture keeps the version and speed with a dot, so 1.5 is sent as "1.5"
            // even under a comma-decimal culture.
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "play");
            systeminit1.SetAttribute("monitorid", screenIndex.ToString());
            systeminit1.SetAttribute("type", "standard");
            systeminit1.SetAttribute("function", cmd);
            systeminit1.SetAttribute("speed", speed.ToString(CultureInfo.InvariantCulture));
            // DateTime.MinValue means no time was given, so the attribute is left out; otherwise
            // the format gives an eight-digit date, a space and a 24-hour time.
            if (playTime.Ticks != DateTime.MinValue.Ticks)
            {
                systeminit1.SetAttribute("datetime", playTime.ToString("yyyyMMdd HH:mm:ss"));
            }

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// Builds the smallest live request: version, request "live" and monitor id, with no
        /// matrixcommand.
        /// </summary>
        private XmlDocument createGoLiveControlXmlCommand(int screenIndex)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "live");
            systeminit1.SetAttribute("monitorid", screenIndex.ToString());

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// The index selects the view item on that monitor.
        /// </summary>
        private XmlDocument createSelectViewItemXmlCommand(int screenIndex, int viewItemIndex)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "selectviewitem");
            systeminit1.SetAttribute("monitorid", screenIndex.ToString());
            systeminit1.SetAttribute("index", viewItemIndex.ToString());

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// Same shape as the select request, with an added fullscreen attribute.
        /// </summary>
        private XmlDocument createSetViewItemFullscreenXmlCommand(int screenIndex, int viewItemIndex, int value)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "setitemcmd");
            systeminit1.SetAttribute("monitorid", screenIndex.ToString());
            systeminit1.SetAttribute("index", viewItemIndex.ToString());
            systeminit1.SetAttribute("fullscreen", value.ToString());

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// Only version and request are set; the reply is returned unchanged by the REST path.
        /// </summary>
        private XmlDocument createGetViewsXmlCommand()
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "getviews");
            
            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

       
        /// <summary>
        /// Builds either a normalize request or a full live view from a mixed list of view point
        /// items. An empty list gives request "normalize" with an empty normalizecommand and
        /// ignores name, time and layout; otherwise each item becomes one viewItem in list order,
        /// typed by its runtime class, so cell positions follow the list.
        /// </summary>
        private XmlDocument createLiveViewXmlCommand(string name, int secondsToShow, List<Object> viewPointItems,int monitorIndex, Guid layoutId, string sourceReason, bool ignorePresets = false, bool keepCurrentMode = false)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systemInit1 = modePush.CreateElement("systeminit");
            systemInit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systemInit1.SetAttribute("monitorid", monitorIndex.ToString());
            // sourcereason is always written, even as an empty string.
            systemInit1.SetAttribute("sourcereason", sourceReason);

            // The empty-list check happens before anything else is appended, so a normalize
            // request never contains a matrixcommand.
            if (viewPointItems.Count == 0)
            {
                systemInit1.SetAttribute("request", "normalize");
                systemEle1.AppendChild(systemInit1);
                XmlElement normalizeCmd = modePush.CreateElement("normalizecommand");
                systemEle1.AppendChild(normalizeCmd);
            }
            else
            {
                systemInit1.SetAttribute("request", "live");
                // keepmode is only added for live views, never for normalize.
                if (keepCurrentMode)
                {
                    systemInit1.SetAttribute("keepmode", "1");
                }
                systemEle1.AppendChild(systemInit1);

                XmlElement matrixCmd = modePush.CreateElement("matrixcommand");
                matrixCmd.SetAttribute("videolayout", "-1");
                // The empty Guid means no custom layout, and then layoutid is omitted.
                if (!layoutId.Equals(Guid.Empty))
                {
                    matrixCmd.SetAttribute("layoutid", layoutId.ToString());
                }
                matrixCmd.SetAttribute("storeactualview", "1");
                // A null name is sent as an empty viewname; timetoshow is sent as given, -1 from
                // the preset and normalize callers.
                matrixCmd.SetAttribute("viewname", name ?? "");
                matrixCmd.SetAttribute("timetoshow", secondsToShow.ToString());

                // Every item is appended even when no type matches, so unknown entries still
                // occupy a cell.
                foreach (Object item in viewPointItems)
                {
                    XmlElement viewItem = modePush.CreateElement("viewItem");


                    // Items are tried as MapPresetCam, then CarrousselViewItem, then
                    // SpecialViewItem, and anything else becomes an empty camera cell.
                    MapPresetCam maPresetCam = item as MapPresetCam;
                    if (maPresetCam != null)
                    {
                        viewItem.SetAttribute("type", "camera");
                        viewItem.SetAttribute("id", maPresetCam.CameraGuid.ToString());
                        // The camera Guid is used as both id and name; the display name is not
                        // looked up here.
                        viewItem.SetAttribute("name", maPresetCam.CameraGuid.ToString());
                        // An empty preset name or ignorePresets leaves the camera at its current
                        // position.
                        if (!String.IsNullOrEmpty(maPresetCam.PresetName) && !ignorePresets){
                            viewItem.SetAttribute("ptzposition", maPresetCam.PresetName);
                        }

                        if (maPresetCam.IsLiveView)
                        {
                            // A label is only written when ShowLabel is set and the text is not
                            // empty; font type and style are fixed to Arial Bold.
                            if (maPresetCam.ShowLabel && !maPresetCam.LabelText.Equals(string.Empty))
                            {
                                viewItem.SetAttribute("labeltext", maPresetCam.LabelText);
                                viewItem.SetAttribute("labelalignment", maPresetCam.LabelAlignement);
                                viewItem.SetAttribute("labelfsize", maPresetCam.LabelFontSize.ToString());
                                viewItem.SetAttribute("labelftype", "Arial");
                                viewItem.SetAttribute("labelfstyle", "Bold");
                                viewItem.SetAttribute("labelfgca", maPresetCam.LabelTextColor.A.ToString());
                                viewItem.SetAttribute("labelfgcr", maPresetCam.LabelTextColor.R.ToString());
                                viewItem.SetAttribute("labelfgcg", maPresetCam.LabelTextColor.G.ToString());
                                viewItem.SetAttribute("labelfgcb", maPresetCam.LabelTextColor.B.ToString());
                                viewItem.SetAttribute("labelbgca", maPresetCam.LabelBackground.A.ToString());
                                viewItem.SetAttribute("labelbgcr", maPresetCam.LabelBackground.R.ToString());
                                viewItem.SetAttribute("labelbgcg", maPresetCam.LabelBackground.G.ToString());
                                viewItem.SetAttribute("labelbgcb", maPresetCam.LabelBackground.B.ToString());
                            }

                            if (maPresetCam.ShowBorder)
                            {
                                viewItem.SetAttribute("bordersize", maPresetCam.BorderSize.ToString());
                                viewItem.SetAttribute("bordercolora", maPresetCam.BorderColor.A.ToString());
                                viewItem.SetAttribute("bordercolorr", maPresetCam.BorderColor.R.ToString());
                                viewItem.SetAttribute("bordercolorg", maPresetCam.BorderColor.G.ToString());
                                viewItem.SetAttribute("bordercolorb", maPresetCam.BorderColor.B.ToString());
                            }
                        }
                        else
                        {
                            //Handle Playback Camera;
                            try{
                                // Playback cameras must exist in the configuration; when the
                                // lookup returns null the item stays a plain camera item without
                                // playback attributes.
                                Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(maPresetCam.CameraGuid, Kind.Camera);
                                if (camItem != null)
                                {
                                    viewItem.SetAttribute("playback", "True");                                
                                    // MinValue means no stored time, so playback starts at the
                                    // current local time; both cases use the round-trip "o"
                                    // format.
                                    if (maPresetCam.PlaybackTime == DateTime.MinValue)
                                    {
                                        viewItem.SetAttribute("playtime", DateTime.Now.ToString("o"));
                                    }
                                    else
                                    {
                                        viewItem.SetAttribute("playtime", maPresetCam.PlaybackTime.ToString("o"));
                                    }

                                    // The loop length in milliseconds is turned into whole seconds
                                    // and split evenly before and after the time. Example: 30000
                                    // ms gives 30 s and "15,15"; 31000 ms gives 31 s and also
                                    // "15,15", while the text still says 31 sec.
                                    int loopTimeSec =   maPresetCam.PlaybackLoopTime / 1000;
                                    int value = loopTimeSec / 2;
                                    viewItem.SetAttribute("loopsec", String.Format("{0},{1}", value, value));
                                    string label = String.Format("{0} loop {1} sec.", camItem.Name, loopTimeSec);
                                    viewItem.SetAttribute("text", label);
                                }
                            }
                            catch (Exception){}
                        }
                    }
                    else
                    {
                        // A carousel item carries one child element per camera with its display
                        // time in milliseconds and the camera id as name.
                        CarrousselViewItem carroussel = item as CarrousselViewItem;
                        if (carroussel != null)
                        {
                            viewItem.SetAttribute("type", "carroussel");
                            foreach (CarrousselItem carItem in carroussel.CarrousselItems)
                            {
                                XmlElement carItemXmlElement = modePush.CreateElement("carrousselItem");
                                carItemXmlElement.SetAttribute("id", carItem.CamId.ToString());
                                carItemXmlElement.SetAttribute("name", carItem.CamId.ToString());
                                carItemXmlElement.SetAttribute("time", carItem.TimeMsSeconds.ToString());
                                viewItem.AppendChild(carItemXmlElement);
                            }
                        }
                        else
                        {
                            // A special item becomes a styled label when it has no website URL and
                            // an html item when it has one.
                            SpecialViewItem specialCarrousselViewItem = item as SpecialViewItem;
                            if (specialCarrousselViewItem != null)
                            {
                                // The label branch sends position, size, font, colours, border
                                // colour and background image; the html branch sends only the
                                // label text and URL.
                                if (String.IsNullOrEmpty(specialCarrousselViewItem.WebSiteUrl))
                                {
                                    viewItem.SetAttribute("type", "label");
                                    viewItem.SetAttribute("labeltext", specialCarrousselViewItem.Label.LabelText);
                                                                        
                                    viewItem.SetAttribute("labelposx", specialCarrousselViewItem.Label.LabelPosition.X.ToString());
                                    viewItem.SetAttribute("labelposy", specialCarrousselViewItem.Label.LabelPosition.Y.ToString());
                                    viewItem.SetAttribute("labelwidth", specialCarrousselViewItem.Label.LabelSize.Width.ToString());
                                    viewItem.SetAttribute("labelheight", specialCarrousselViewItem.Label.LabelSize.Height.ToString());

                                    viewItem.SetAttribute("labelfsize", specialCarrousselViewItem.Label.FontSize.ToString());
                                    viewItem.SetAttribute("labelftype", specialCarrousselViewItem.Label.FontType.ToString());
                                    viewItem.SetAttribute("labelfstyle", specialCarrousselViewItem.Label.FontStyleString);

                                    viewItem.SetAttribute("labelfgca", specialCarrousselViewItem.Label.Forcolor.A.ToString());
                                    viewItem.SetAttribute("labelfgcr", specialCarrousselViewItem.Label.Forcolor.R.ToString());
                                    viewItem.SetAttribute("labelfgcg", specialCarrousselViewItem.Label.Forcolor.G.ToString());
                                    viewItem.SetAttribute("labelfgcb", specialCarrousselViewItem.Label.Forcolor.B.ToString());

                                    viewItem.SetAttribute("labelbgca", specialCarrousselViewItem.Label.LabelBackcolor.A.ToString());
                                    viewItem.SetAttribute("labelbgcr", specialCarrousselViewItem.Label.LabelBackcolor.R.ToString());
                                    viewItem.SetAttribute("labelbgcg", specialCarrousselViewItem.Label.LabelBackcolor.G.ToString());
                                    viewItem.SetAttribute("labelbgcb", specialCarrousselViewItem.Label.LabelBackcolor.B.ToString());

                                    viewItem.SetAttribute("borderca", specialCarrousselViewItem.Bordercolor.A.ToString());
                                    viewItem.SetAttribute("bordercr", specialCarrousselViewItem.Bordercolor.R.ToString());
                                    viewItem.SetAttribute("bordercg", specialCarrousselViewItem.Bordercolor.G.ToString());
                                    viewItem.SetAttribute("bordercb", specialCarrousselViewItem.Bordercolor.B.ToString());

                                    viewItem.SetAttribute("backimage", specialCarrousselViewItem.BackImageUrl);
                                    viewItem.SetAttribute("backimagelayout", specialCarrousselViewItem.BackImageLayoutString);
                                }
                                else
                                {
                                    viewItem.SetAttribute("type", "html");
                                    viewItem.SetAttribute("labeltext", specialCarrousselViewItem.Label.LabelText);
                                    viewItem.SetAttribute("websiteurl", specialCarrousselViewItem.WebSiteUrl);
                                }
                            }
                            else
                            {
                                // Fallback for unrecognized objects: an empty camera cell with the
                                // empty Guid id.
                                viewItem.SetAttribute("type", "camera");
                                viewItem.SetAttribute("id", Guid.Empty.ToString());
                                viewItem.SetAttribute("name", string.Empty);
                            }
                        }
                    }
                    // Appended after all type branches, including the playback branch whose
                    // exceptions are swallowed, so a failed lookup still yields a camera item.
                    matrixCmd.AppendChild(viewItem);
                }

                systemEle1.AppendChild(matrixCmd);
            }

            return modePush;
        }
        
        /// <summary>
        /// Builds a close request naming only the monitor.
        /// </summary>
        private XmlDocument createCloseViewXmlCommand(int monitorIndex)
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            systeminit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "close");
            systeminit1.SetAttribute("monitorid", monitorIndex.ToString());

            systemEle1.AppendChild(systeminit1);

            return modePush;
        }

        /// <summary>
        /// Builds a live request that places preset cameras into explicit view item indexes of the
        /// current view with replace "1". Items that are not MapPresetCam are still appended, as
        /// empty viewItem elements with no attributes.
        /// </summary>
        private XmlDocument createInsertInLiveViewXmlCommand(string name, List<Object> viewPointItems, int monitorIndex, string sourceReason, bool configuredViewsOnly)
        {

            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systemInit1 = modePush.CreateElement("systeminit");
            systemInit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systemInit1.SetAttribute("monitorid", monitorIndex.ToString());
            systemInit1.SetAttribute("sourcereason", sourceReason);
            systemInit1.SetAttribute("request", "live");
            systemEle1.AppendChild(systemInit1);

            XmlElement matrixCmd = modePush.CreateElement("matrixcommand");
            matrixCmd.SetAttribute("videolayout", "-1");
            // true sends storeactualview "2", false sends "1".
            if (configuredViewsOnly)
            {
                matrixCmd.SetAttribute("storeactualview", "2");
            }
            else
            {
                matrixCmd.SetAttribute("storeactualview", "1");
            }
            matrixCmd.SetAttribute("replace", "1");

            foreach (Object item in viewPointItems)
            {
                XmlElement viewItem = modePush.CreateElement("viewItem");
                MapPresetCam maPresetCam = item as MapPresetCam;
                if (maPresetCam != null)
                {
                    viewItem.SetAttribute("type", "camera");
                    viewItem.SetAttribute("id", maPresetCam.CameraGuid.ToString());
                    viewItem.SetAttribute("name", maPresetCam.CameraGuid.ToString());
                    // The index comes from the preset item, so each camera lands in a chosen cell
                    // instead of following list order.
                    viewItem.SetAttribute("index", maPresetCam.ViewIntemIndex.ToString());
                    if (maPresetCam.PresetName != null && !maPresetCam.PresetName.Equals(string.Empty))
                    {
                        viewItem.SetAttribute("ptzposition", maPresetCam.PresetName);
                    }
                    // Playback attributes are set before the camera lookup; if the lookup returns
                    // null, reading its Name throws, the catch ends the block, and the item keeps
                    // playback, playtime and loopsec but no text.
                    if (!maPresetCam.IsLiveView)
                    {
                        //Handle Playback Camera;
                        try
                        {

                            viewItem.SetAttribute("playback", Boolean.TrueString);                           

                            DateTime time = maPresetCam.PlaybackTime;
                            // playtime here uses DateTime's default ToString format, which follows
                            // the current culture, not the round-trip format of
                            // createLiveViewXmlCommand.
                            if (maPresetCam.PlaybackTime == DateTime.MinValue)
                            {
                                viewItem.SetAttribute("playtime", System.DateTime.Now.ToString());
                            }
                            else
                            {
                                viewItem.SetAttribute("playtime", maPresetCam.PlaybackTime.ToString());
                            }

                            // Same split as the live builder: 20000 ms gives "10,10".
                            viewItem.SetAttribute("loopsec", (maPresetCam.PlaybackLoopTime / 1000 / 2).ToString() + "," + (maPresetCam.PlaybackLoopTime / 1000 / 2).ToString());
                            String label = VideoOS.Platform.Configuration.Instance.GetItem(maPresetCam.CameraGuid, Kind.Camera).Name + " loop " + (maPresetCam.PlaybackLoopTime / 1000).ToString() + " sec.";
                            viewItem.SetAttribute("text", label);
                        }
                        catch (Exception){}
                    }
                }

                matrixCmd.AppendChild(viewItem);
            }

            systemEle1.AppendChild(matrixCmd);
            return modePush;
        }

        /// <summary>
        /// Builds a live request that switches a monitor to a configured view, with resetnewview
        /// "1". A non-empty id is sent as viewitemid and the name is then ignored; otherwise the
        /// name is sent as selectview.
        /// </summary>
        private XmlDocument createSendViewXmlCommand(string viewName, Guid viewId, int monitorIndex, string sourceReason, bool configuredViewsOnly)
        {

            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (this.UseAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systemInit1 = modePush.CreateElement("systeminit");
            systemInit1.SetAttribute("version", this.PROTOCOL_VERSION.ToString(CultureInfo.InvariantCulture));
            systemInit1.SetAttribute("monitorid", monitorIndex.ToString());
            systemInit1.SetAttribute("sourcereason", sourceReason);
            systemInit1.SetAttribute("request", "live");
            systemEle1.AppendChild(systemInit1);

            XmlElement matrixCmd = modePush.CreateElement("matrixcommand");
            matrixCmd.SetAttribute("videolayout", "-1");
            if (configuredViewsOnly)
            {
                matrixCmd.SetAttribute("storeactualview", "2");
            }
            else
            {
                matrixCmd.SetAttribute("storeactualview", "1");
            }
             // resetnewview is always sent, whichever way the view is chosen.
             matrixCmd.SetAttribute("resetnewview", "1");

            // The empty Guid means no id is known.
            if (!viewId.Equals(Guid.Empty))
            {
                matrixCmd.SetAttribute("viewitemid", viewId.ToString());
            }
            else
            {
                matrixCmd.SetAttribute("selectview", viewName);
            }
            
            systemEle1.AppendChild(matrixCmd);
            return modePush;
        }

        /// <summary>
        /// Starts the status observer created in the constructor.
        /// </summary>
        internal void startObserver()
        {
            this.tcpObserverCommunicator.StartMonitorViewObserver();
        }

        /// <summary>
        /// Stops the status observer.
        /// </summary>
        internal void stopObserver()
        {
            this.tcpObserverCommunicator.StopMonitorViewObserver();
        }

        #region Dynamic Command Handling

        /// <summary>
        /// Parsed display status without hidden layout rectangles; replaced as a whole object by
        /// UpdateDisplayStatusFromXml and null before the first successful parse.
        /// </summary>
        public DisplayStatus CurrentDisplayStatus { get; private set; }
        /// <summary>
        /// Same parse with every layout rectangle kept; GetRawMonitorStatus reads from this one.
        /// </summary>
        public DisplayStatus RawDisplayStatus { get; private set; }
        /// <summary>
        /// When set and connected, every send method routes through this session instead of opening
        /// a TCP connection.
        /// </summary>
        public SmartRCTunnelSession ActiveTunnelSession { get; set; }
        /// <summary>
        /// Both a session and its connected state are required; a disconnected session falls back
        /// to direct TCP.
        /// </summary>
        public bool HasActiveTunnel => ActiveTunnelSession != null && ActiveTunnelSession.IsConnected;

        /// <summary>
        /// Sends caller-built XML and returns the reply. Only the tunnel path uses timeoutMs; the
        /// direct path has its own fixed 6-second limit.
        /// </summary>
        public async Task<String> SendRawXmlCommandAsync(String commandXml, int timeoutMs = 10000)
        {
            if (this.HasActiveTunnel)
            {
                return await this.ActiveTunnelSession.SendXmlCommandAsync(commandXml, timeoutMs).ConfigureAwait(false);
            }
            // SendCommandAndGetWrappedXmlAsync checks the tunnel again itself, so a tunnel
            // connecting between the two checks is still used.
            return await this.SendCommandAndGetWrappedXmlAsync(this.ServerUrl, commandXml).ConfigureAwait(false);
        }

        /// <summary>
        /// Parses a displaystatus document into two parallel status trees, one without hidden
        /// rectangles, and records each monitor's raw state in its history. Blank input or another
        /// root element returns without changes; a parse error is logged and the previous statuses
        /// stay in place.
        /// </summary>
        public void UpdateDisplayStatusFromXml(String xmlResponse)
        {
            // Blank input is ignored, so an empty observer reply cannot wipe the last known
            // status.
            if (String.IsNullOrWhiteSpace(xmlResponse)) return;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlResponse);

                // The path is relative to the document, so it matches only when displaystatus is
                // the root element.
                XmlNode displayStatusNode = xmlDoc.SelectSingleNode("displaystatus");
                if (displayStatusNode == null) return;

                // The two trees are built side by side so that both get the same monitor ids,
                // names and view items.
                DisplayStatus parsedStatus = new DisplayStatus();
                DisplayStatus rawParsedStatus = new DisplayStatus();
                
                if (displayStatusNode.Attributes?["screens"] != null)
                {
                    int screens;
                    // A non-numeric value leaves 0 here and in the other TryParse calls below.
                    Int32.TryParse(displayStatusNode.Attributes["screens"].InnerText, out screens);
                    parsedStatus.Screens = screens;
                    rawParsedStatus.Screens = screens;
                }

                foreach (XmlNode monitorNode in displayStatusNode.SelectNodes("monitor"))
                {
                    MonitorStatus monitorStatus = new MonitorStatus();
                    MonitorStatus rawMonitorStatus = new MonitorStatus();
                    
                    if (monitorNode.Attributes?["id"] != null)
                    {
                        int monitorId;
                        Int32.TryParse(monitorNode.Attributes["id"].InnerText, out monitorId);
                        monitorStatus.Id = monitorId;
                        rawMonitorStatus.Id = monitorId;
                    }

                    // Monitors without a matrixcommand still appear, with default name, layout and
                    // empty lists.
                    XmlNode matrixCmdNode = monitorNode.SelectSingleNode("videowallcommand/matrixcommand");
                    if (matrixCmdNode != null)
                    {
                        if (matrixCmdNode.Attributes?["viewname"] != null)
                        {
                            monitorStatus.ViewName = matrixCmdNode.Attributes["viewname"].InnerText;
                            rawMonitorStatus.ViewName = matrixCmdNode.Attributes["viewname"].InnerText;
                        }
                        if (matrixCmdNode.Attributes?["viewid"] != null && Guid.TryParse(matrixCmdNode.Attributes["viewid"].InnerText, out Guid viewId))
                        {
                            monitorStatus.ViewId = viewId;
                            rawMonitorStatus.ViewId = viewId;
                        }
                        if (matrixCmdNode.Attributes?["videolayout"] != null)
                        {
                            int videoLayout;
                            Int32.TryParse(matrixCmdNode.Attributes["videolayout"].InnerText, out videoLayout);
                            monitorStatus.VideoLayout = videoLayout;
                            rawMonitorStatus.VideoLayout = videoLayout;
                        }

                        // Parse Layout Rectangles
                        var layoutRects = matrixCmdNode.SelectNodes("layout/rect");
                        var viewItemNodes = matrixCmdNode.SelectNodes("viewItem");

                        // Each rect is parsed once and the same RectangleInfo object is added to
                        // one or both lists.
                        foreach (XmlNode rectNode in layoutRects)
                        {
                            // A missing attribute passes null to TryParse, which fails and gives
                            // 0.
                            int.TryParse(rectNode.Attributes?["x"]?.InnerText, out int ex);
                            int.TryParse(rectNode.Attributes?["y"]?.InnerText, out int ey);
                            int.TryParse(rectNode.Attributes?["w"]?.InnerText, out int ew);
                            int.TryParse(rectNode.Attributes?["h"]?.InnerText, out int eh);

                            // A rect at x -1, y -1 with width 1 and height 1 counts as hidden: it
                            // goes into the raw list only, so the filtered layout can have fewer
                            // rects than the raw one.
                            bool isHidden = ex == -1 && ey == -1 && ew == 1 && eh == 1;
                            var rect = new RectangleInfo { X = ex, Y = ey, W = ew, H = eh };
                            
                            rawMonitorStatus.LayoutInfo.Add(rect);
                            if (!isHidden)
                            {
                                monitorStatus.LayoutInfo.Add(rect);
                            }
                        }

                        // Parse View Items
                        foreach (XmlNode itemNode in matrixCmdNode.SelectNodes("viewItem"))
                        {
                            var viewItem = new ViewItem();
                            // A missing type attribute is treated as "empty".
                            viewItem.Type = itemNode.Attributes?["type"]?.InnerText ?? "empty";
                            
                            // Only a parseable Guid is stored; otherwise Id keeps its default.
                            if (itemNode.Attributes?["id"] != null && Guid.TryParse(itemNode.Attributes["id"].InnerText, out Guid cam_id))
                            {
                                viewItem.Id = cam_id;
                            }
                            if (itemNode.Attributes?["name"] != null)
                            {
                                viewItem.Name = itemNode.Attributes["name"].InnerText;
                            }

                            // Matching is case-insensitive, but the stored Type keeps the client's
                            // casing unless a branch below replaces it.
                            switch (viewItem.Type.ToLower())
                            {
                                case "camera":
                                    if (viewItem.Id != Guid.Empty)
                                    {
                                        try
                                        {
                                            // Camera names come from the local configuration,
                                            // overriding any name the client sent; an unknown id
                                            // or a failing lookup gives "Unknown Camera".
                                            viewItem.Name = VideoOS.Platform.Configuration.Instance.GetItem(viewItem.Id, Kind.Camera)?.Name ?? "Unknown Camera";
                                        }
                                        catch (Exception)
                                        {
                                            viewItem.Name = "Unknown Camera";
                                        }
                                    }
                                    else
                                    {
                                        viewItem.Name = "Empty Camera Slot";
                                    }
                                    break;

                                case "plugin":
                                    if (string.IsNullOrEmpty(viewItem.Name))
                                    {
                                        viewItem.Name = "MIP Plugin";
                                    }
                                    break;

                                // Unknown items are re-typed by name: "html" becomes html, "alarm"
                                // becomes alarm, "map" or "er smart control room" becomes map,
                                // "text and image" or "text und bild" becomes text, and anything
                                // else stays unknown.
                                case "unknown":
                                    if (string.IsNullOrEmpty(viewItem.Name))
                                    {
                                        viewItem.Name = "MIP Plugin"; // default fallback
                                    }
                                    
                                    // An item without a name was set to "MIP Plugin" just above,
                                    // which matches none of the checks and stays unknown.
                                    string lowerName = viewItem.Name.ToLower();
                                    if (lowerName.Contains("html"))
                                    {
                                        viewItem.Type = "html";
                                    }
                                    else if (lowerName.Contains("alarm"))
                                    {
                                        viewItem.Type = "alarm";
                                    }
                                    else if (lowerName.Contains("map") || lowerName.Contains("er smart control room"))
                                    {
                                        viewItem.Type = "map";
                                    }
                                    else if (lowerName.Contains("text and image") || lowerName.Contains("text und bild"))
                                    {
                                        viewItem.Type = "text";
                                    }
                                    break;

                                case "carroussel":
                                    var carItems = itemNode.SelectNodes("carrousselItem");
                                    // The name counts all carrousselItem elements, including those
                                    // whose id fails to parse and is skipped below.
                                    int count = carItems?.Count ?? 0;
                                    viewItem.Name = $"Carousel ({count} Cameras)";
                                    
                                    if (carItems != null)
                                    {
                                        foreach (XmlNode carNode in carItems)
                                        {
                                            if (Guid.TryParse(carNode.Attributes?["id"]?.InnerText, out Guid cid))
                                            {
                                                int.TryParse(carNode.Attributes?["time"]?.InnerText, out int timeMs);
                                                // A missing, non-numeric or non-positive time
                                                // becomes 5000 ms per camera.
                                                viewItem.CarouselItems.Add(new ViewItem.CarouselEntry { CamId = cid, TimeMs = timeMs > 0 ? timeMs : 5000 });
                                            }
                                        }
                                    }
                                    break;

                                case "html":
                                    string url = itemNode.Attributes?["websiteurl"]?.InnerText;
                                    viewItem.Url = url;
                                    // A missing URL or the word "hidden" in any casing gives a
                                    // generic name instead of showing the URL.
                                    if (string.IsNullOrEmpty(url) || url.ToLower() == "hidden")
                                    {
                                        viewItem.Name = "HTML5 Browser";
                                    }
                                    else
                                    {
                                        viewItem.Name = $"Web: {url}";
                                    }
                                    break;

                                case "specialviewitem":
                                    // The item is re-typed to "playloop", and its camera id is
                                    // read from the "CameraId" attribute rather than "id".
                                    viewItem.Type = "playloop";
                                    viewItem.Name = "Playback Loop";
                                    
                                    if (itemNode.Attributes?["CameraId"] != null && Guid.TryParse(itemNode.Attributes["CameraId"].InnerText, out Guid csid))
                                        viewItem.Id = csid;
                                    
                                    if (itemNode.Attributes?["playtime"] != null && !string.IsNullOrWhiteSpace(itemNode.Attributes["playtime"].InnerText) && DateTime.TryParse(itemNode.Attributes["playtime"].InnerText, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime dt))
                                        viewItem.PlaybackTime = dt;
                                    
                                    int secsBefore, secsAfter;
                                    int.TryParse(itemNode.Attributes?["loopSecondsBefore"]?.InnerText, out secsBefore);
                                    int.TryParse(itemNode.Attributes?["loopSecondsAfter"]?.InnerText, out secsAfter);
                                    // Loop length is the sum of the seconds before and after, in
                                    // milliseconds: 15 and 15 give 30000.
                                    viewItem.LoopTimeMs = (secsBefore + secsAfter) * 1000;
                                    break;

                                case "empty":
                                    viewItem.Name = "Empty";
                                    break;

                                // Any other type keeps the client's name, or uses the type text
                                // when no name was sent.
                                default:
                                    if (string.IsNullOrEmpty(viewItem.Name))
                                    {
                                        viewItem.Name = viewItem.Type;
                                    }
                                    break;
                            }

                            // The same ViewItem object goes into both trees, so a later change to
                            // one item shows in both.
                            rawMonitorStatus.Items.Add(viewItem);
                            monitorStatus.Items.Add(viewItem);
                        }
                    }

                    // Update monitor history BEFORE computing CanGoBack/CanGoForward
                    UpdateMonitorHistory(rawMonitorStatus);

                    // Attach navigation availability to the response objects
                    monitorStatus.CanGoBack = CanNavigateBack(monitorStatus.Id);
                    // Navigation flags are read after UpdateMonitorHistory has run for this
                    // monitor, so they include the state just recorded.
                    monitorStatus.CanGoForward = CanNavigateForward(monitorStatus.Id);
                    rawMonitorStatus.CanGoBack = monitorStatus.CanGoBack;
                    rawMonitorStatus.CanGoForward = monitorStatus.CanGoForward;

                    parsedStatus.Monitors.Add(monitorStatus);
                    rawParsedStatus.Monitors.Add(rawMonitorStatus);
                }

                // Both properties are assigned only after every monitor parsed, so readers never
                // see a partly built status; an exception leaves both on their old values.
                this.CurrentDisplayStatus = parsedStatus;
                this.RawDisplayStatus = rawParsedStatus;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the reply is not kept.
                Logging.Logging.getLoggingInstance().printOut("Failed to parse display status XML: " + ex.Message, false);
            }
        }

        /// <summary>
        /// Returns null before the first successful parse or when the monitor id is not in the last
        /// reply.
        /// </summary>
        public MonitorStatus GetRawMonitorStatus(int monitorId)
        {
            if (this.RawDisplayStatus == null) return null;
            return this.RawDisplayStatus.Monitors.FirstOrDefault(m => m.Id == monitorId);

        }

        /// <summary>
        /// Records a monitor's reported state in its back and forward history. Identical states are
        /// skipped by hash, a pending navigation blocks recording until the client reports the
        /// target state, and a new state cuts off any forward entries before being appended.
        /// </summary>
        private void UpdateMonitorHistory(MonitorStatus incomingStatus)
        {
            lock (_historyLock)
            {
                // The first status from a monitor creates its queue; CanNavigateBack and
                // CanNavigateForward return false before that.
                if (!_monitorHistoryQueues.ContainsKey(incomingStatus.Id))
                {
                    _monitorHistoryQueues[incomingStatus.Id] = new MonitorHistoryQueue();
                }

                var queue = _monitorHistoryQueues[incomingStatus.Id];

                // The item and layout lists are copied into new lists, so later changes to the
                // status lists do not alter the stored snapshot, though the items themselves are
                // shared.
                var newState = new MonitorHistoryState
                {
                    smartRCName = this.Name,
                    monitorIndex = incomingStatus.Id,
                    viewId = incomingStatus.ViewId,
                    viewName = incomingStatus.ViewName,
                    items = new List<ViewItem>(incomingStatus.Items),
                    LayoutInfo = new List<RectangleInfo>(incomingStatus.LayoutInfo)
                };

                // Comparison is by hash of the snapshot only, so two reports that hash the same
                // count as one state.
                string newHash = newState.GetStateHash();

                // While navigating, every report returns here; a report that does not match the
                // target state is dropped and recording stays blocked until a matching one
                // arrives.
                if (queue.IsNavigating)
                {
                    // If we navigated manually, and the client now phones home with the actual state we navigated to, 
                    // we can stop blocking history updates (it means the transition succeeded).
                    if (queue.CurrentIndex >= 0 && queue.CurrentIndex < queue.History.Count)
                    {
                        // The flag is cleared, but the matching report itself is not appended,
                        // since it is already the entry at CurrentIndex.
                        if (queue.History[queue.CurrentIndex].GetStateHash() == newHash)
                        {
                            queue.IsNavigating = false;
                        }
                    }
                    // During the actual navigation, ignore telemetry updates from the client to keep the UI stable
                    return;
                }

                // If it's identical to the current state, do nothing
                if (queue.CurrentIndex >= 0 && queue.History.Count > queue.CurrentIndex && queue.History[queue.CurrentIndex].GetStateHash() == newHash)
                {
                    // Repeated polling of an unchanged monitor therefore does not grow the
                    // history.
                    return;
                }

                // We have a completely new state. Build the linked list (trim any forward branches).
                if (queue.CurrentIndex < queue.History.Count - 1)
                {
                    // Example: history A, B, C with CurrentIndex 0 after going back; a new state E
                    // keeps only A and then appends E, so C and B can no longer be reached
                    // forward.
                    queue.History = queue.History.Take(queue.CurrentIndex + 1).ToList();
                }

                // With CurrentIndex -1 and an empty history, nothing is trimmed, the state is
                // appended and the index becomes 0.
                queue.History.Add(newState);
                // Example with a MaxSize of 3: A, B, C at index 2 plus D gives four entries, A is
                // removed, and index 2 now points at D.
                if (queue.History.Count > queue.MaxSize)
                {
                    // Remove the oldest state if we exceed MaxSize
                    queue.History.RemoveAt(0);
                    // We don't increment CurrentIndex since the history shifted left
                }
                else
                {
                    // The index moves onto the newly added state only when nothing was removed.
                    queue.CurrentIndex++;
                }
            }
        }

        /// <summary>
        /// Moves one step back and returns the stored state to show, or null when there is no queue
        /// or the index is already 0. It does not send any command itself; it sets IsNavigating so
        /// the client's intermediate reports are not recorded.
        /// </summary>
        public MonitorHistoryState NavigateHistoryBack(int monitorIndex)
        {
            lock (_historyLock)
            {
                if (_monitorHistoryQueues.TryGetValue(monitorIndex, out var queue))
                {
                    // Index 0 is the oldest kept state, so going back stops there.
                    if (queue.CurrentIndex > 0)
                    {
                        queue.CurrentIndex--;
                        // Set together with the index move under the same lock, so
                        // UpdateMonitorHistory sees both changes at once.
                        queue.IsNavigating = true;
                        return queue.History[queue.CurrentIndex];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Moves one step forward and returns that state, or null when already at the newest entry
        /// or no queue exists; it also sets IsNavigating.
        /// </summary>
        public MonitorHistoryState NavigateHistoryForward(int monitorIndex)
        {
            lock (_historyLock)
            {
                if (_monitorHistoryQueues.TryGetValue(monitorIndex, out var queue))
                {
                    // Forward is only possible when entries exist after the current one, which is
                    // no longer the case once a new state has trimmed them.
                    if (queue.CurrentIndex < queue.History.Count - 1)
                    {
                        queue.CurrentIndex++;
                        queue.IsNavigating = true;
                        return queue.History[queue.CurrentIndex];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True only when a queue exists for the monitor and it is past its first entry.
        /// </summary>
        public bool CanNavigateBack(int monitorIndex)
        {
            lock (_historyLock)
            {
                return _monitorHistoryQueues.TryGetValue(monitorIndex, out var queue) && queue.CurrentIndex > 0;
            }
        }

        /// <summary>
        /// True only when the queue has entries after the current one.
        /// </summary>
        public bool CanNavigateForward(int monitorIndex)
        {
            lock (_historyLock)
            {
                return _monitorHistoryQueues.TryGetValue(monitorIndex, out var queue) && queue.CurrentIndex < queue.History.Count - 1;
            }
        }
        /// <summary>
        /// Sends the display status request as an observer call, which is skipped while another
        /// command is sending and never sent through a tunnel. The returned text is "OK" or "NOK"
        /// from thread handling, not the status XML.
        /// </summary>
        internal string sendGetDisplayStatusCommand()
        {
            // Observer forces waiting
            return this.sendCommandthread(this.ServerUrl, this.sendGetDisplayStatusRequestXml().InnerXml, true);
        }

        /// <summary>
        /// Builds the display status request, always for monitor id "0", so one request covers all
        /// monitors in the reply.
        /// </summary>
        private XmlDocument sendGetDisplayStatusRequestXml()
        {
            XmlDocument modePush = new XmlDocument();
            XmlNode decl1 = modePush.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            modePush.AppendChild(decl1);
            XmlElement systemEle1 = modePush.CreateElement("videowallcommand");
            if (_useAuthentication)
            {
                systemEle1.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            }
            modePush.AppendChild(systemEle1);

            XmlElement systeminit1 = modePush.CreateElement("systeminit");
            // "6" is already a string, so the culture argument does not change it.
            systeminit1.SetAttribute("version", "6".ToString(CultureInfo.InvariantCulture));
            systeminit1.SetAttribute("request", "displaystatus");
            systeminit1.SetAttribute("monitorid", "0");

            systemEle1.AppendChild(systeminit1);
            
            return modePush;
        }

        /// <summary>
        /// Fire-and-forget sender used by every non-REST command. With a tunnel it queues the send
        /// on the thread pool and returns; otherwise it waits up to 5 seconds for the previous
        /// sender thread, aborts it if still running, and starts a new thread that does the
        /// blocking send. The result is "OK" once the work has been handed off and "NOK" only if
        /// the thread could not be created or started.
        /// </summary>
        private string sendCommandthread(string serverUrl, string commandXml, bool isObserver)
        {
            // The tunnel branch returns before any thread handling, so tunnel sends are not
            // serialized with each other.
            if (this.HasActiveTunnel)
            {
                // Observer polls are not sent through the tunnel at all.
                if (isObserver) return "OK";
                var session = this.ActiveTunnelSession;
                if (session != null)
                {
                    // The task's result and any exception are discarded, and ConnectionOK is not
                    // updated on this path.
                    _ = Task.Run(async () => await session.SendXmlCommandAsync(commandXml, 6000));
                    return "OK";
                }
            }

            // A status poll never waits behind a real command: if the sender thread is running,
            // the poll is skipped and reported as "OK".
            if (isObserver && this.senderThreadStatus != null && this.senderThreadStatus.ThreadState == System.Threading.ThreadState.Running)
            {
                Logging.Logging.getLoggingInstance().printOut("Is currently sending to " + serverUrl + "! Observer needs to wait once as it has lower Priority...",false);
                return "OK";
            }

            // Waiting here is what keeps direct commands in call order, as each send starts only
            // after the previous one ends or is aborted after 5 seconds.
            if (this.senderThreadStatus != null)
            {
                try
                {
                    // Join returns false after 5000 ms if the thread is still running, and only
                    // then is Abort called.
                    if (!this.senderThreadStatus.Join(5000))
                    {
                        this.senderThreadStatus.Abort();
                    }
                }
                catch (Exception) { }
                // Any exception from Join or Abort is swallowed and the field is cleared either
                // way, so a new thread always follows.
                this.senderThreadStatus = null;
            }

            try
            {
                // The closure captures serverUrl, commandXml and the current _isSSL value at
                // thread creation.
                this.senderThreadStatus = new Thread(delegate ()
                {
                    this.sendCommandAsync(serverUrl, commandXml, this._isSSL, isObserver);
                });
                this.senderThreadStatus.Start();
            }
            catch (Exception)
            {
                return "NOK";
            }

            return "OK";
        }

        /// <summary>
        /// Runs synchronously on the sender thread: connects, optionally negotiates TLS, writes the
        /// command plus a newline, reads until the server closes the connection, and turns the
        /// result into a ConnectionOK value. The reply stays local and is not returned to anyone.
        /// </summary>
        private void sendCommandAsync(string serverUrl, string commandXml, bool isSSL, bool isObserver)
        {
            // Observer polls are not logged, which keeps periodic status requests out of the log.
            if (!isObserver)              
                Logging.Logging.getLoggingInstance().printOut(this._useAuthentication ? commandXml.Replace(this.getAuthenticationAttributeValue(), "***") : commandXml ,false);                
            
            String response = "NOK";
            Stream stream = null;
            TcpClient client = null;

            Uri serverAddress;
            // Parsed outside the try, so an unparseable URL throws on the sender thread instead of
            // being caught below.
            serverAddress = new Uri(serverUrl);

            try
            {

                client = new TcpClient();
                // Only the send timeout is set; connect and read use the socket defaults.
                client.SendTimeout = 2000;
                client.Connect(serverAddress.Host, serverAddress.Port);
                if (client.Connected)
                {                    
                    {
                        // The trailing newline is part of every command sent on this path and on
                        // the async path.
                        Byte[] content = Encoding.UTF8.GetBytes(commandXml + "\n");
                        // The host name from the URL is the TLS target name, and
                        // ValidateCertificate rejects any certificate with policy errors, which
                        // makes AuthenticateAsClient throw into the general catch.
                        if (isSSL)
                        {
                            stream = new SslStream(client.GetStream(), false, ValidateCertificate, null);
                            (stream as SslStream).AuthenticateAsClient(serverAddress.Host);
                        }
                        else
                        {
                            stream = client.GetStream();
                        }

                        stream.Write(content, 0, content.Length);
                        stream.Flush();
                        // Replies are accumulated into a fixed 512000-byte buffer; once the write
                        // position would pass its end, CopyTo throws and the general catch marks
                        // the connection as lost.
                        Byte[] responseBytes = new Byte[512000];
                        int i = -1;
                        int offset = 0;
                        // The loop ends only when Read returns 0, that is when the client closes
                        // the connection; a client that keeps it open keeps this thread blocked.
                        while (i != 0)
                        {
                            Byte[] buffer = new Byte[1024];
                            i = stream.Read(buffer, 0, buffer.Length);
                            buffer.CopyTo(responseBytes, offset);
                            offset += i;
                        }
                        // The whole fixed buffer is decoded, so the text also contains the unused
                        // zero bytes after the reply.
                        response = Encoding.UTF8.GetString(responseBytes);

                        // A reply without success="false" in any casing counts as reachable;
                        // ConnectionOK is only assigned when it was false, so repeated successes
                        // raise no events.
                        if (!response.Equals(string.Empty) && !response.ToLower().Contains("success=\"false\""))
                        {
                            if (!ConnectionOK)
                            {                                
                                this.ConnectionOK = true;
                            }
                        }
                        else
                        {
                            // A failure is only logged and assigned when the connection was
                            // considered up, so repeated failures log once.
                            if (this.ConnectionOK)
                            {
                                if (response.ToLower().Contains("success=\"false\""))
                                {
                                    Logging.Logging.getLoggingInstance().printOut("NOK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort + " not established -> "+response, false);
                                }                                
                                else
                                {
                                    Logging.Logging.getLoggingInstance().printOut("NOK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort + " not established -> Response was empty!", false);
                                }
                                this.ConnectionOK = false;
                            }
                        }
                    }

                }
            }

            //catch connection reset exception if server closed the connection
            catch (IOException)
            {
                // I/O errors, such as the client resetting the connection, mark the connection as
                // lost.
                Logging.Logging.getLoggingInstance().printOut("IO Exception... connect to " + this.SmartRCAddress + " on port " + this.SmartRCPort,false);
                this.ConnectionOK = false;
            }
            //catch not possible to connect
            catch (Exception)
            {
                // Any other error, including refused connections and TLS failures, also marks it
                // lost; the appended text stays in the local variable.
                response = response + "\nCouldn't connect to " + this.SmartRCAddress + " on port " + this.SmartRCPort + "!";
                Logging.Logging.getLoggingInstance().printOut("Couldn't connect to " + this.SmartRCAddress + " on port " + this.SmartRCPort,false);
                this.ConnectionOK = false;
            }
            finally
            {
                // Stream and client are closed in every case, so each command uses a fresh
                // connection.
                if(stream != null)
                    stream.Close();
                if(client != null)
                    client.Close();
            }
            
        }

        /// <summary>
        /// Awaited sender used by the REST methods: through the tunnel with a 6-second timeout, or
        /// over a fresh TCP connection with a 6-second limit on writing and reading. It always
        /// returns XML text, either the client's reply or a videowallcommand with a response
        /// success="False" element carrying an escaped error message, and it never changes
        /// ConnectionOK.
        /// </summary>
        private async Task<string> SendCommandAndGetWrappedXmlAsync(string serverUrl, string commandXml)
        {
            // The session is read once into a local, so a concurrent change to ActiveTunnelSession
            // cannot switch paths halfway.
            var tunnel = this.ActiveTunnelSession;
            if (tunnel != null && tunnel.IsConnected)
            {
                // Scenario B: MIP Tunnel
                return await tunnel.SendXmlCommandAsync(commandXml, 6000).ConfigureAwait(false);
            }
            
            // Scenario A: Direct TCP
            Uri serverAddress = new Uri(serverUrl);
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // The connect has no timeout of its own; the 6-second token only starts after
                    // the connection and TLS setup.
                    await client.ConnectAsync(serverAddress.Host, serverAddress.Port);
                    Stream stream = client.GetStream();

                    // The TLS handshake runs synchronously with the same certificate check as the
                    // thread path.
                    if (this._isSSL)
                    {
                        SslStream sslStream = new SslStream(stream, false, ValidateCertificate, null);
                        sslStream.AuthenticateAsClient(serverAddress.Host);
                        stream = sslStream;
                    }

                    using (stream)
                    {
                        // One token covers the write, the flush and every read, so the whole
                        // exchange must finish within 6 seconds of this point.
                        using (System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(6)))
                        {
                            byte[] content = Encoding.UTF8.GetBytes(commandXml + "\n");
                            await stream.WriteAsync(content, 0, content.Length, cts.Token);
                            await stream.FlushAsync(cts.Token);

                            StringBuilder responseBuilder = new StringBuilder();
                            byte[] buffer = new byte[4096];
                            int read = 0;
                            
                            // Reading stops when the client closes the connection or as soon as
                            // the collected text contains the closing root tag, so a client that
                            // keeps the socket open still returns once its reply is complete.
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cts.Token)) > 0)
                            {
                                responseBuilder.Append(Encoding.UTF8.GetString(buffer, 0, read));
                                // The search runs over everything collected so far, so a closing
                                // tag split across two reads is still found.
                                if (responseBuilder.ToString().Contains("</videowallcommand>")) break;
                            }
                            
                            // Text that starts with "<" but not "<span" is returned as is; blank
                            // replies and anything else are wrapped as errors.
                            string rawResponse = responseBuilder.ToString();
                            
                            // Check if the response is actually XML (starts with < and isn't a raw HTML 404/span)
                            if (!string.IsNullOrWhiteSpace(rawResponse) && 
                                rawResponse.TrimStart().StartsWith("<") && 
                                !rawResponse.TrimStart().StartsWith("<span"))
                            {
                                return rawResponse; // Valid XML from Smart Client
                            }
                            else
                            {
                                // Scenario A Failed / Invalid XML: Wrap it in our generic XML error instead
                                string cleanError = rawResponse.Replace("\r", "").Replace("\n", " ").Trim();
                                // Line breaks are removed and the text is escaped, so the wrapped
                                // message stays one well-formed element.
                                return $"<videowallcommand><response success=\"False\">{System.Security.SecurityElement.Escape(cleanError)}</response></videowallcommand>";
                            }
                        }
                    }
                }
            }
            catch (System.OperationCanceledException)
            {
                // Cancellation from the 6-second token ends up here with a fixed message.
                return "<videowallcommand><response success=\"False\">Operation timed out while waiting for the Smart Client to render the view.</response></videowallcommand>";
            }
            catch (Exception ex)
            {
                // Connection, TLS and other errors are returned as text in the same failure shape
                // instead of being thrown to the caller.
                string cleanError = ex.Message.Replace("\r", "").Replace("\n", " ").Trim();
                return $"<videowallcommand><response success=\"False\">{System.Security.SecurityElement.Escape(cleanError)}</response></videowallcommand>";
            }
        }

        /// <summary>
        /// Accepts a server certificate only when TLS validation reported no policy errors at all,
        /// so an untrusted, expired or name-mismatched certificate fails the handshake on both send
        /// paths.
        /// </summary>
        private static Boolean ValidateCertificate(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
    #endregion
}
