/*
 * Connects to one alarm server, given by a ServerId, and passes its alarms, alarm state changes
 * and connection status to subscribers of three events. initializeClient starts a background
 * thread that gets an alarm client, falling back to a second client type when the first cannot be
 * obtained (tracked by isPlatformBug). That thread asks GetAlarmMessages until the answer is
 * non-empty, loads up to maxArchivedEntries alarm lines as the initial list, and then sets
 * isActivated. Meanwhile message-communication filters deliver new-alarm and changed-alarm
 * indications; new alarms are dropped until isActivated is true. Every alarm line and new alarm
 * must pass isManualEvent. All results reach subscribers through Invoke on the view item's
 * AlertContentHolderForm, and the pull paths share client references and initialList under
 * lock(this).
 */
using System.Collections.Generic;
using VideoOS.EventServer.Communication.AlarmClient;
using VideoOS.Platform;
using VideoOS.Platform.Proxy.Alarm;
using VideoOS.Platform.Proxy.AlarmClient;
using System.ServiceModel;
using VideoOS.Platform.Data;
using System;
using System.ComponentModel;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using System.Threading;
using VideoOS.Platform.Messaging;
using BellaLix.MIPPlugin.SmartControlRoom.Logging;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using BellaLix.Plugin.Alert.AlertContentType.AlertHandler;
using BellaLix.MIPPlugin.SmartControlRoom;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertContent
{
    public class SpecificAlarmServerClient {

        /// <summary>
        /// Raised by passAlertData with the initial list (IsInitialPull true) and with later
        /// batches or single live alarms (IsInitialPull false); the other two events carry alarm
        /// state changes and connected/disconnected status.
        /// </summary>
        public event AlertHandler.AlertOccurenceHandler alertOccurenceHandler = null;
        public event AlertHandler.StatusChangedHandler eventStatusChangedHandler = null;
        public event AlertHandler.AlertChangeHandler alertChangeHandler = null;
        /// <summary>
        /// Source of the preferred client; alarmClientManagerList below supplies the fallback
        /// client once isPlatformBug is set.
        /// </summary>
        private AlarmClientManager alarmClientManagerPlatform = new AlarmClientManager();
        private AlarmCommandClientManager alarmClientManagerList = new AlarmCommandClientManager();
        /// <summary>
        /// Alarm name that ConfigureFilter excludes from server queries when camera alarms are not
        /// included.
        /// </summary>
        static private string FILTER_STRING_EXTERNAL_EVENT = "External Event";


        private Timer pullTimer;
        private TimerCallback timerCallbackDelegateEventServer;
        /// <summary>
        /// Milliseconds, since it is passed to Thread.Sleep as the wait between failed contact
        /// attempts.
        /// </summary>
        private int pullInterval;
        private int archivedDaysBefor;
        /// <summary>
        /// Count argument for the initial GetAlarmLines call; later timer pulls ask for a fixed 10
        /// lines instead.
        /// </summary>
        private int maxArchivedEntries;
        /// <summary>
        /// Read in two places: ConfigureFilter adds the name exclusion only when it is false, and
        /// isManualEvent accepts camera sources only when it is true.
        /// </summary>
        private bool includeCameraAlarms;
        /// <summary>
        /// Its AlertContentHolderForm is the Invoke target for every callback, so that form must
        /// exist before results arrive.
        /// </summary>
        private AlertViewItem _viewItem;
        private ServerId _ServerId;
        public ServerId ServerId {
            get {return _ServerId;}
        }

        private VideoOS.Platform.Proxy.AlarmClient.IAlarmClient alarmClientPlatform; //new platform interface
        private VideoOS.EventServer.Communication.AlarmClient.AlarmClient alarmClientEventServer; //old direct event server communication
        /// <summary>
        /// The initial pull replaces this list with a new instance; the timer pull clears and
        /// refills the same instance it handed to subscribers on the previous pull.
        /// </summary>
        private List<AlertOccurenceItem> initialList = new List<AlertOccurenceItem>();
        private AlarmFilter _AlarmFilter = new AlarmFilter(); //new platform AlarmFilter
        /// <summary>
        /// Descending by timestamp, so GetAlarmLines(0, n, filter) yields the newest n matching
        /// lines.
        /// </summary>
        private OrderBy _orderBy = new OrderBy();

        private MessageCommunication _messageCommunication;
        /// <summary>
        /// Handles returned by RegisterCommunicationFilter for the two message filters.
        /// </summary>
        private Object _alarmReceiver;
        private Object _eventRecieverAlarmChanged;
        /// <summary>
        /// Condition of the contact loop in initializeAlarmServerPuller; initializeClient sets it
        /// before the worker thread starts.
        /// </summary>
        private bool isRunning = false;
        /// <summary>
        /// Once true, every later query, lookup and update in this class goes to
        /// alarmClientEventServer; nothing here sets it back to false.
        /// </summary>
        private bool isPlatformBug = false;

        

        /// <summary>
        /// Gate checked by AlarmReceiver; startAlarmPuller sets it at the end of a successful
        /// initial pull.
        /// </summary>
        private bool isActivated = false;

        /// <summary>
        /// Stores the settings and builds the alarm filter only; no server contact happens until
        /// initializeClient is called.
        /// </summary>
        public SpecificAlarmServerClient(AlertViewItem viewItem, int pullInterval,
                            int archivedDaysBefor, int maxArchivedEntries, bool includeCameraAlarms,ServerId serverId) {
            _ServerId = serverId;
            _viewItem = viewItem;
            this.pullInterval = pullInterval;
            this.archivedDaysBefor = archivedDaysBefor;
            this.maxArchivedEntries = maxArchivedEntries;
            this.includeCameraAlarms = includeCameraAlarms;
            // ConfigureFilter writes Conditions and Orders into this instance, so it has to exist
            // before that call.
            _AlarmFilter = new AlarmFilter();
            ConfigureFilter(FILTER_STRING_EXTERNAL_EVENT, includeCameraAlarms);
        }

        //run this as a thread with the server id as parameter otherwise it will hang on to long
        internal void initializeClient() {
            // Must be true before the thread starts, otherwise the contact loop would end at once
            // without trying.
            isRunning = true;
            System.Threading.ParameterizedThreadStart pThreadStart = new ParameterizedThreadStart(initializeAlarmServerPuller);
            Thread pThread = new Thread(pThreadStart);
            // The ServerId travels as the thread argument and is cast back inside
            // initializeAlarmServerPuller.
            pThread.Start(_ServerId);
            MessageCommunicationManager.Start(_ServerId);
            _messageCommunication = MessageCommunicationManager.Get(_ServerId);
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;
            // Changed-alarm indications go to AlarmChangedHandler, which forwards state changes
            // regardless of isActivated.
            _eventRecieverAlarmChanged = _messageCommunication.RegisterCommunicationFilter(new MessageReceiver(AlarmChangedHandler), new CommunicationIdFilter("Server.ChangedAlarmIndication"));
            // New-alarm indications go to AlarmReceiver, which ignores them until the initial pull
            // has set isActivated.
            _alarmReceiver = _messageCommunication.RegisterCommunicationFilter(new MessageReceiver(AlarmReceiver), new CommunicationIdFilter("Server.NewAlarmIndication"));
        }

        /// <summary>
        /// Maps the message connection state to the status event; Invoke blocks this thread until
        /// the form's thread has run statusChanged.
        /// </summary>
        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e) {
            if (_messageCommunication.IsConnected) {
                _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { true, _ServerId });
            } else {
                _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
            }
        }

        //first pulltimer             
        private void initializeAlarmServerPuller(object _info) {
            try {
                lock (this) {
                    try{                        
                        // A throw here, rather than a null result, is what switches to the
                        // fallback client.
                        alarmClientPlatform = alarmClientManagerPlatform.GetAlarmClient((ServerId)(_info));        
                        
                    }
                    catch (Exception) {
                        isPlatformBug = true;
                        alarmClientEventServer = alarmClientManagerList.GetAlarmCommandClient((ServerId)(_info)); //backup plan
                    }
                    
                    // exitNow true means a usable client was found and the contact loop may run;
                    // hasContacted records a non-empty reply.
                    bool exitNow = false;
                    bool hasContacted = false;

                    //check connection to platform first
                    try {
                        // If alarmClientPlatform is null, reading State throws, and the catch
                        // below then checks the fallback client instead.
                        if ((alarmClientPlatform != null && alarmClientPlatform.State == CommunicationState.Opened) || alarmClientPlatform.State == CommunicationState.Created) {
                            exitNow = true;                            
                        }
                    }//client does not exist
                    catch (Exception ) {                        
                        try {
                            // When both checks fail or throw, exitNow stays false and the method
                            // returns without reporting any status.
                            if ((alarmClientEventServer != null && alarmClientEventServer.State == CommunicationState.Opened) || alarmClientEventServer.State == CommunicationState.Created ) {
                                exitNow = true;                                
                            }
                        }
                        catch (Exception ) {                            
                        }
                    }

                if (exitNow) {
                        
                        // Loops until the server returns a non-empty list of alarm messages; an
                        // empty list counts as no contact and is asked again after the pull interval.
                        while (!hasContacted && isRunning ) {
                            try {
                                //test if we actually get a response from the server
                                String[] _alarmTypeNames;
                                if (!isPlatformBug) {
                                    _alarmTypeNames = alarmClientPlatform.GetAlarmMessages();                                
                                } else {
                                    _alarmTypeNames = alarmClientEventServer.GetAlarmMessages();
                                }
                                // A null or zero-length array is treated as no contact, so the
                                // loop sleeps and asks again.
                                if (_alarmTypeNames != null && _alarmTypeNames.Length != 0) {
                                    hasContacted = true;
                                    _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { true, _ServerId });
                                }


                            }//if the server is not running
                            catch (EndpointNotFoundException ) {
                                // Server endpoint not reachable: report disconnected and retry
                                // after the sleep, keeping the current client.
                                hasContacted = false;
                                _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });                                
                            }//if the above interface is corrupted
                            catch (Exception) {
                                // Any other failure switches to the fallback client for this and
                                // all later calls and reports disconnected; the next pass asks the
                                // new client.
                                isPlatformBug = true;
                                alarmClientEventServer = alarmClientManagerList.GetAlarmCommandClient((ServerId)(_info));
                                _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
                            }
                            // Sleeps only after a failed attempt, so a successful reply leaves the
                            // loop at once.
                            if (!hasContacted)
                                Thread.Sleep(pullInterval);
                        }
                        
                        //if we contacted the server, get the alert list as it is
                        if (hasContacted) {
                            AlarmLine[] items;
                            // Index 0 with the descending timestamp order returns the newest
                            // maxArchivedEntries alarms that match _AlarmFilter.
                            if(!isPlatformBug)
                                items = alarmClientPlatform.GetAlarmLines(0, maxArchivedEntries, _AlarmFilter);
                            else
                                items = alarmClientEventServer.GetAlarmLines(0, maxArchivedEntries, _AlarmFilter);

                            initialList = new List<AlertOccurenceItem>();
                            if (items != null) {
                                foreach (AlarmLine alarm in items) {
                                    // Lines whose source isManualEvent rejects are dropped;
                                    // accepted ones are marked as coming from the initial pull.
                                    if (isManualEvent(alarm.SourceId)) {
                                        initialList.Add(new AlertOccurenceItem(alarm.SourceId, alarm.Name, alarm.SourceName, alarm.Timestamp.ToLocalTime(), alarm.Priority.ToString(), alarm.State, alarm.Id, _ServerId, true));
                                    }
                                }
                            }
                            // Subscribers get the list before activation, so the initial list
                            // precedes any live alarm passed on by AlarmReceiver.
                            if (_viewItem.AlertContentHolderForm != null)
                                _viewItem.AlertContentHolderForm.Invoke(new passDataDelegate(passAlertData), new Object[] { initialList, true });
                            // Only sets isActivated; live alarms that arrived before this point
                            // were dropped by AlarmReceiver.
                            startAlarmPuller(pullInterval); 
                        }

                    }
                }
            }
            catch (Exception e) {
                // Any failure, including a failure of the initial GetAlarmLines, is logged and
                // reported as disconnected; the inner try keeps a failing Invoke from escaping the
                // thread.
                Logging.Instance.printOut("SpecificAlarmServerClient: initializeAlarmServerPuller failed: " + e.Message, false);
                try {
                    if (_viewItem.AlertContentHolderForm != null)
                        _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
                } catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets the flag AlarmReceiver checks; nothing else happens here.
        /// </summary>
        public void startAlarmPuller(int pullInterval) {
            isActivated = true;            
        }

        /// <summary>
        /// Stops AlarmReceiver from forwarding new alarms; AlarmChangedHandler does not check this
        /// flag and keeps forwarding state changes.
        /// </summary>
        public void stopAlarmPuller() {
            isActivated = false;
        }

        /// <summary>
        /// Pull callback with the TimerCallback signature: fetches the 10 newest filtered alarm
        /// lines from the active client, forwards the accepted ones with IsInitialPull false and
        /// reports connected. If the active client is null it reruns initialization on this thread
        /// and returns. Any exception is reported as disconnected.
        /// </summary>
        private void alarmServerPullTimer_Elapsed(Object state) {

            try {
                lock (this){
                    // Clears the same list instance that was handed to subscribers on the previous
                    // pull.
                    initialList.Clear();
                    //PlatformAPI bug workaround
                    AlarmLine[] items;
                    if (!isPlatformBug) {
                        if (alarmClientPlatform != null) {
                            items = alarmClientPlatform.GetAlarmLines(0, 10, _AlarmFilter);

                        }
                        else {                            
                            // Returning right after reinitializing avoids sending a second list in
                            // the same callback.
                            initializeAlarmServerPuller(_ServerId);
                            return;
                        }
                    }
                    else {
                        if (alarmClientEventServer != null) {
                            items = alarmClientEventServer.GetAlarmLines(0, 10, _AlarmFilter);
                        }
                        else {
                            initializeAlarmServerPuller(_ServerId);
                            return;
                        }
                            
                    }

                    if (items != null) {
                        foreach (AlarmLine alarm in items) {
                            if (isManualEvent(alarm.SourceId)) {
                                initialList.Add(new AlertOccurenceItem(alarm.SourceId, alarm.Name, alarm.SourceName, alarm.Timestamp.ToLocalTime(), alarm.Priority.ToString(), alarm.State, alarm.Id, _ServerId,false));
                            }
                        }
                    }
                    if (_viewItem.AlertContentHolderForm != null) {
                        // Data is sent before the connected status, and both wait for the form
                        // thread through Invoke.
                        _viewItem.AlertContentHolderForm.Invoke(new passDataDelegate(passAlertData), new Object[] { initialList, false });                        
                        _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { true, _ServerId });                        
                    }   



                }
            }
            catch (System.ServiceModel.ServerTooBusyException) {
                // The server answered but refused the request; it is still shown as disconnected.
                _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
            }
            catch (EndpointNotFoundException ) { 
                try {
                    _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
                } catch (Exception) { }
            }
            catch (System.Exception ) {
                try {
                    _viewItem.AlertContentHolderForm.Invoke(new statusChangedDelegate(statusChanged), new Object[] { false, _ServerId });
                } catch (Exception) { }
            }
        }



        /// <summary>
        /// MessageReceiver callback for new-alarm indications: does nothing until isActivated,
        /// ignores data that is not an Alarm, and wraps an accepted alarm in a one-item list.
        /// </summary>
        private Object AlarmReceiver(Message message, FQID destination, FQID sender) {
            if (isActivated) {
                if (message != null && message.Data is VideoOS.Platform.Data.Alarm) {
                    VideoOS.Platform.Data.Alarm alarm = message.Data as VideoOS.Platform.Data.Alarm;

                    // This local list hides the shared field, so a live alarm never changes the
                    // list the pull paths use.
                    List<AlertOccurenceItem> initialList = new List<AlertOccurenceItem>();

                    // Filters on the event source's object id, the same kind of id the pull paths
                    // pass to isManualEvent as SourceId.
                    if (alarm != null && isManualEvent(alarm.EventHeader.Source.FQID.ObjectId)) {
                        Logging.Instance.printOut("SpecificAlarmServerClient: AlarmReceiver: n:" + alarm.EventHeader.Name + "  src:" + alarm.EventHeader.Source.Name, false);
                        initialList.Add(new AlertOccurenceItem(alarm.EventHeader.Source.FQID.ObjectId, alarm.EventHeader.Name, alarm.EventHeader.Source.Name, alarm.EventHeader.Timestamp.ToLocalTime(), alarm.EventHeader.Priority.ToString(), alarm.State, alarm.EventHeader.ID,_ServerId,false));
                        //update content holder form within event -> will trigger the view layout alert template as well
                            _viewItem.AlertContentHolderForm.Invoke(new passDataDelegate(this.passAlertData), new Object[] { initialList, false });
                    }

                }
            }
            return null; // no reply
        }

        /// <summary>
        /// Looks up the changed alarm by id through the active client and forwards its id and
        /// state. An empty id, an unknown alarm, state 0 or any exception means nothing is
        /// forwarded, and exceptions are swallowed.
        /// </summary>
        private Object AlarmChangedHandler(Message message, FQID dest, FQID source) {

            try {
                if (message.Data is ChangedAlarmData) {
                    Guid newAlarmId = (message.Data as ChangedAlarmData).AlarmId;
                    // An empty id cannot name an alarm, so no lookup is made.
                    if (!newAlarmId.Equals(Guid.Empty)) {
                        VideoOS.Platform.Data.Alarm alarm = null;
                        if (!isPlatformBug) {
                            if (alarmClientPlatform != null)
                                alarm = alarmClientPlatform.Get(newAlarmId);
                        }
                        else {
                            if (alarmClientEventServer != null)
                                alarm = alarmClientEventServer.GetAlarm(newAlarmId);
                        }
                        
                            if (alarm != null && alarm.State != 0) {
                                Logging.Instance.printOut("SpecificAlarmServerClient: AlarmChangedHandler type: " + newAlarmId.ToString() + " state: " + alarm.State + " - " + alarm.StateName, false);
                                _viewItem.AlertContentHolderForm.Invoke(new passChangeDelegate(this.passChangeData), new Object[] { newAlarmId, alarm.State });
                            }
                        }
                    
                }
            } catch (Exception ) {
            }
            return null; // no reply
        }

        /************************************* GET/UPDATE ***********************************************/
        
        public AlarmFilter getFilterAlarm(Guid guid) {
            VideoOS.Platform.Data.Alarm alarm = null;
            if (!isPlatformBug) {
                if (alarmClientPlatform != null)
                    alarm = alarmClientPlatform.Get(guid);
            }
            else {
                if (alarmClientEventServer != null)
                    alarm = alarmClientEventServer.GetAlarm(guid);
            }
            if (alarm != null) {
                AlarmFilter _AlarmFilter = new AlarmFilter();
                List<Condition> filterConditionList = new List<Condition>();
                Condition condition = new Condition();
                condition.Operator = Operator.Equals;
                condition.Target = Target.Timestamp;
                condition.Value = alarm.EventHeader.Timestamp;
                filterConditionList.Add(condition);
                _AlarmFilter.Conditions = filterConditionList.ToArray();
                return _AlarmFilter;
            } else
                return null;
        }


        /// <summary>
        /// Writes a new state and comment for one alarm through the active client, keeping the
        /// alarm's current AssignedTo. It returns false when the client is not Opened or when any
        /// step throws, for example when the alarm lookup returns null and AssignedTo is read. It
        /// returns true otherwise.
        /// </summary>
        public bool updateAlertOnEventServer(Guid alarmId, int alarmState, string text) {
            // Only "" and a single space are replaced; two spaces, for example, are sent as given.
            if (text.Equals("") || text.Equals(" "))
                text = "Handled from Smart Alarm Plugin.";
            //alarmId, state, priority

            //get priority and hand it over or just hand over -1
            //actually -1 is correct, since  state supersedes the assignment of priority 
            int priority = -1;
            if (!isPlatformBug) {
                try {
                    // The client must already be Opened; a Created or Faulted client gives false
                    // without a call to the server.
                    if (alarmClientPlatform.State == CommunicationState.Opened) {
                        VideoOS.Platform.Data.Alarm oldAlarm = alarmClientPlatform.Get(alarmId);
                        alarmClientPlatform.UpdateAlarm(alarmId, text, alarmState, priority, DateTime.Now, oldAlarm.AssignedTo);
                    }
                    else {
                        return false;
                    }
                }
                catch (Exception ) {                    
                    return false;
                }
            }
            else {
                try {
                    if (alarmClientEventServer.State == CommunicationState.Opened) {
                        VideoOS.Platform.Data.Alarm oldAlarm = alarmClientEventServer.GetAlarm(alarmId);
                        alarmClientEventServer.UpdateAlarm(alarmId, text, alarmState, priority, DateTime.Now, oldAlarm.AssignedTo);
                    }
                    else {
                        return false;
                    }
                }
                catch (Exception ) {                    
                    return false;
                }
            }
            return true;
        }
        /***********************************HELPER**********************/

        /******* SAFETY ALERT *******/
        private bool isManualEvent(Guid sourceId) {
            if (EnvironmentManager.Instance.CurrentSite.ServerId.ServerType.Equals("XPCO")) {
                if (Configuration.Instance.GetItem(sourceId, Kind.TriggerEvent) != null)
                    return true;
                if (Configuration.Instance.GetItem(sourceId, Kind.InputEvent) != null) //InputEventFolder
                    return true;
                // A camera source alone is not enough; it also needs includeCameraAlarms.
                if (Configuration.Instance.GetItem(sourceId, Kind.Camera) != null && includeCameraAlarms)
                    return true;
                if (Configuration.Instance.GetItemConfiguration(_ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, SmartControlRoomDefinition.SmartIODeviceInputKind, sourceId) != null)
                    return true;
                if (Configuration.Instance.GetItemConfiguration(_ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, SmartControlRoomDefinition.SmartIODeviceOutputKind, sourceId) != null)
                    return true;
            }
            return false;
        }

        /************************* EVENTS **********************************/
        private delegate void passDataDelegate(List<AlertOccurenceItem> alertData, bool isInitialPull);
        /// <summary>
        /// Runs on the form thread through Invoke. It wraps the list in one AlertOccurenceEvent
        /// that all subscribers share, and it calls each subscriber on its own. A target that is
        /// ISynchronizeInvoke and needs it is marshalled to its thread. A subscriber's exception is
        /// written to the console and the rest still run.
        /// </summary>
        private void passAlertData(List<AlertOccurenceItem> alertData, bool isInitialPull) {

            Logging.Instance.printOut("SpecificAlarmServerClient: passAlertData amount: "+alertData.Count.ToString()+" is initial "+isInitialPull.ToString(), false);
            if (alertOccurenceHandler != null) {
                
                AlertOccurenceEvent eventObject = new AlertOccurenceEvent(alertData, isInitialPull);
                foreach (AlertHandler.AlertOccurenceHandler handler in alertOccurenceHandler.GetInvocationList()) {

                    ISynchronizeInvoke synch = handler.Target as ISynchronizeInvoke;
                    try {
                        if (synch != null && synch.InvokeRequired) {
                            synch.Invoke(handler, new object[] { this, eventObject });
                        } else {
                            handler(this, eventObject);
                        }
                    } catch (Exception e) {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Matches passChangeData so it can be used with the form's Invoke.
        /// </summary>
        private delegate void passChangeDelegate(Guid alertId, int state);
        /// <summary>
        /// Same per-subscriber delivery as passAlertData, carrying the alarm id and the new
        /// non-zero state from AlarmChangedHandler.
        /// </summary>
        private void passChangeData(Guid alertId, int statel) {

            if (alertChangeHandler != null) {

                AlertChangeEvent eventObject = new AlertChangeEvent(alertId, statel);
                foreach (AlertHandler.AlertChangeHandler handler in alertChangeHandler.GetInvocationList()) {
                    ISynchronizeInvoke synch = handler.Target as ISynchronizeInvoke;
                    try {
                        if (synch != null && synch.InvokeRequired) {
                            synch.Invoke(handler, new object[] { this, eventObject });
                        } else {
                            handler(this, eventObject);
                        }
                    } catch (Exception e) {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Matches statusChanged so it can be used with the form's Invoke.
        /// </summary>
        private delegate void statusChangedDelegate(bool isConnected, Object server);
        /// <summary>
        /// Same per-subscriber delivery as passAlertData; every caller in this class passes the
        /// ServerId as server.
        /// </summary>
        private void statusChanged(bool isConnected, Object server) {

            if (eventStatusChangedHandler != null) {

                StatusChangedEvent eventObject = new StatusChangedEvent(isConnected, server);
                foreach (AlertHandler.StatusChangedHandler handler in eventStatusChangedHandler.GetInvocationList()) {
                    ISynchronizeInvoke synch = handler.Target as ISynchronizeInvoke;
                    try {
                        if (synch != null && synch.InvokeRequired) {
                            synch.Invoke(handler, new object[] { this, eventObject });
                        } else {
                            handler(this, eventObject);
                        }
                    } catch (Exception e) {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// With includeCameraAlarms false there is one condition, Name NotEquals messageName, which
        /// drops alarms with that name. With it true, Conditions is an empty array and nothing is
        /// excluded by name. Both cases sort by timestamp, newest first.
        /// </summary>
        private void ConfigureFilter(string messageName, bool includeCameraAlarms) {
            List<Condition> filterConditionList = new List<Condition>();

            if (!includeCameraAlarms) {
                Condition condition = new Condition();
                condition.Operator = Operator.NotEquals;
                condition.Target = Target.Name;
                condition.Value = messageName;
                filterConditionList.Add(condition);
            }

            _AlarmFilter.Conditions = filterConditionList.ToArray();
            _orderBy.Order = Order.Descending;
            _orderBy.Target = Target.Timestamp;
            _AlarmFilter.Orders = new OrderBy[] { _orderBy };
        }
    }
}
