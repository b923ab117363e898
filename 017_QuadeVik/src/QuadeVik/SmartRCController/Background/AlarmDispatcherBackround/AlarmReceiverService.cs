/*
 * Listens to the event server's message communication and turns incoming alarms and events into
 * monitor commands. The service is a single shared instance: Start registers filters for new
 * alarms, changed alarms, new events and a self-posted heartbeat, and Stop unregisters them. Each
 * handler hands its work to a new thread. New alarms are resolved to an AlarmLine and its cameras,
 * then offered to each dispatcher group and to the shift-to-row and single-view rules. Alarm
 * changes and clear-monitor events reset the rules showing that alarm and pull the next queued
 * alarm. Config must be set before alarms arrive, since every worker reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform;
using System.Threading;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Data;
using VideoOS.Platform.Proxy.Alarm;
using VideoOS.Platform.Util;
using QuadeVik.SmartRCController.AlarmDispatcher;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Event;

namespace QuadeVik.SmartRCController.Background.AlarmDispatcherBackround
{
    public class AlarmReceiverService
    {
        /// <summary>
        /// Raised on the messaging callback before any worker thread starts, so subscribers see
        /// every alarm, including those without an EventHeader.
        /// </summary>
        public event Action<Alarm> OnAlarmTriggered;
        public event Action<ChangedAlarmData> OnAlarmStateChanged;

        /// <summary>
        /// Message id of the heartbeat that RecheckMessageCommunication posts and
        /// CheckCommunicationHandler receives.
        /// </summary>
        internal const string MESSAGE_COM_CHECK = "CHECK_MESSAGE_COMM_DISP";

        private MessageCommunication _messageCommunication;
        /// <summary>
        /// Tokens returned by RegisterCommunicationFilter. Stop needs them to unregister the
        /// filters.
        /// </summary>
        private object _eventReceiverNewAlarm;
        private object _eventReceiverNewEvent;
        private object _eventRecieverAlarmChanged;
        private object _eventCheckMessageCommunication;

        private SmartRCControllerConfiguration config;
        /// <summary>
        /// Held only around the loop over dispatcher groups in dispatchAlarmToMonitors. This keeps
        /// concurrent new-alarm threads from choosing and stamping rules at the same time.
        /// </summary>
        private readonly object dispatchLock = new object();

        private static AlarmReceiverService serverConnectionService = null;
        /// <summary>
        /// The instance is created on the first call, and later calls return the same object.
        /// </summary>
        public static AlarmReceiverService Instance()
        {
            if (serverConnectionService == null)
            {

                serverConnectionService = new AlarmReceiverService();
            }
            return serverConnectionService;
        }

        /// <summary>
        /// Starts at construction time, so a recheck within the first 35 seconds does not force a
        /// restart.
        /// </summary>
        private DateTime lastCheckReceived = DateTime.Now;

        private AlarmReceiverService()
        {
        }

        /// <summary>
        /// MessageCommunicationManager.Start is called only while no communication object has been
        /// obtained, which is the first Start. Restarts reuse the existing connection. Every Start
        /// adds a connection handler and four filters, so each Start must be paired with a Stop
        /// before the next one.
        /// </summary>
        public void Start()
        {
            if (_messageCommunication == null)
            {
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            }
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);

            _messageCommunication.ConnectionStateChangedEvent += new EventHandler(_messageCommunication_ConnectionStateChangedEvent);

            _eventReceiverNewAlarm = _messageCommunication.RegisterCommunicationFilter(NewAlarmHandler, new CommunicationIdFilter("Server.NewAlarmIndication"));
            _eventReceiverNewEvent = _messageCommunication.RegisterCommunicationFilter(NewEventHandler, new CommunicationIdFilter("Server.NewEventIndication"));
            _eventRecieverAlarmChanged = _messageCommunication.RegisterCommunicationFilter(AlarmChangedHandler, new CommunicationIdFilter("Server.ChangedAlarmIndication"));
            _eventCheckMessageCommunication = _messageCommunication.RegisterCommunicationFilter(CheckCommunicationHandler, new CommunicationIdFilter(MESSAGE_COM_CHECK));
        }

        /// <summary>
        /// Handles only events whose source kind string ends with the InputEvent or TriggerEvent
        /// kind. The clear-monitor check runs on its own thread so this callback returns
        /// immediately.
        /// </summary>
        private object NewEventHandler(Message message, FQID destination, FQID sender)
        {
            if (message.Data is BaseEvent)
            {
                BaseEvent baseEvent = message.Data as BaseEvent;
                if (baseEvent.EventHeader != null)
                {
                    if (baseEvent.EventHeader.Source.FQID.Kind.ToString().EndsWith(Kind.InputEvent.ToString()) ||
                        baseEvent.EventHeader.Source.FQID.Kind.ToString().EndsWith(Kind.TriggerEvent.ToString()))
                    {
                        Thread newAlarmThread = new Thread(checkForClearMonitorRules);
                        newAlarmThread.Start(baseEvent.EventHeader.Source.FQID);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The heartbeat sent by RecheckMessageCommunication arrives here, and its arrival time is
        /// what the next recheck compares against.
        /// </summary>
        private object CheckCommunicationHandler(Message message, FQID destination, FQID sender)
        {
            lastCheckReceived = DateTime.Now;

            return null;
        }


        /// <summary>
        /// On disconnect the filters and the handler are dropped and registered again through Stop
        /// and Start.
        /// </summary>
        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (!_messageCommunication.IsConnected)
            {
                Logging.Logging.getLoggingInstance().printOut("WARNING: Message Communication to EventServer for receiving alarms and other Services disconnected!", false);
                this.Stop();
                this.Start();
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("NOTIFICATION: Message Communication to EventServer for receiving alarms and other Services connected!", false);
            }
        }

        /// <summary>
        /// Must be set before any handler runs, because the worker threads read the controller list
        /// and groups from it.
        /// </summary>
        public SmartRCControllerConfiguration Config
        {
            get
            {
                return config;
            }
            set
            {
                config = value;
            }
        }
        /// <summary>
        /// Restarts the connection when no heartbeat has been seen for 35 seconds or the link is
        /// down. Example: a heartbeat last seen at t=0 and a call at t=40 gives 35 &lt; 40, so it
        /// restarts. Each call then posts the heartbeat that the next call checks for.
        /// </summary>
        public void RecheckMessageCommunication()
        {
            if (lastCheckReceived.AddSeconds(35).Ticks < DateTime.Now.Ticks || !_messageCommunication.IsConnected)
            {
                this.Stop();
                this.Start();
                Logging.Logging.getLoggingInstance().printOut("NOTIFICATION: Message Communication is recovered because of missing Heartbeat!", false);
            }

            EnvironmentManager.Instance.PostMessage(new Message(MESSAGE_COM_CHECK), null, null);
        }

        /// <summary>
        /// Requires a previous Start, because it dereferences _messageCommunication. Removing a
        /// freshly built EventHandler works because delegates compare equal by target and method.
        /// </summary>
        public void Stop()
        {
            _messageCommunication.UnRegisterCommunicationFilter(_eventReceiverNewAlarm);
            _messageCommunication.UnRegisterCommunicationFilter(_eventRecieverAlarmChanged);
            _messageCommunication.UnRegisterCommunicationFilter(_eventCheckMessageCommunication);
            _messageCommunication.UnRegisterCommunicationFilter(_eventReceiverNewEvent);
            _messageCommunication.ConnectionStateChangedEvent -= new EventHandler(_messageCommunication_ConnectionStateChangedEvent);
        }

        #region new and change events
        /// <summary>
        /// Alarms without an EventHeader are only raised through OnAlarmTriggered. Dispatch needs
        /// the header's ID to look up the AlarmLine. Exceptions are logged and not rethrown.
        /// </summary>
        private object NewAlarmHandler(Message message, FQID dest, FQID source)
        {
            try
            {
                if (message.Data is Alarm)
                {
                    Alarm alarm = message.Data as Alarm;
                    OnAlarmTriggered?.Invoke(alarm);
                    if (alarm.EventHeader != null)
                    {

                        Thread newAlarmThread = new Thread(SmartRCControllerBackgroundPlugin_NewAlarmEvent);
                        newAlarmThread.Start(alarm);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in NewAlarmHandler: " + ex.Message, false);
            }
            return null;
        }

        /// <summary>
        /// Raises OnAlarmStateChanged, then processes the change on a separate thread. Exceptions
        /// raised here are logged.
        /// </summary>
        private object AlarmChangedHandler(Message message, FQID dest, FQID source)
        {
            try
            {
                if (message.Data is ChangedAlarmData)
                {
                    ChangedAlarmData alarm = message.Data as ChangedAlarmData;
                    OnAlarmStateChanged?.Invoke(alarm);
                    Thread alarmStateChangedThread = new Thread(SmartRCControllerBackgroundPlugin_AlarmStatusChangedEvent);
                    alarmStateChangedThread.Start(alarm);
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in AlarmChangedHandler: " + ex.Message, false);
            }
            return null;
        }

        /// <summary>
        /// For every rule on every controller whose ClearMonitorEvent matches the event's object
        /// id, the rule's status is cleared and its monitor gets a deactivate command. The reset
        /// matches the one used on alarm change. AlarmPriority becomes Int32.MaxValue, so in the
        /// prioritized modes any lower new priority can take the rule. Errors are swallowed
        /// silently, and no queued alarm is pulled here.
        /// </summary>
        private void checkForClearMonitorRules(object sender)
        {
            try
            {
                FQID eventFqid = sender as FQID;

                foreach (SmartRCControllerInstance scr in config.SmartRCControllerDefinitionList)
                {
                    foreach (SmartRCAlarmDispatcherRule rule in scr.AlarmDispatcherRules)
                    {
                        if (rule.ClearMonitorEvent != null)
                        {
                            if (rule.ClearMonitorEvent.FQID.ObjectId.Equals(eventFqid.ObjectId))
                            {
                                try
                                {
                                    if (rule.DispatchingStatus != null)
                                    {
                                        if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors)
                                        {
                                            rule.DispatchingStatus.SentToMonitorAtTicks = DateTime.MinValue.Ticks;
                                        }
                                        rule.DispatchingStatus.AlarmId = Guid.Empty;
                                        rule.DispatchingStatus.AlarmPriority = Int32.MaxValue;
                                    }
                                    else
                                    {
                                        rule.DispatchingStatus = new DispatchingStatus(Guid.Empty, DateTime.MinValue.Ticks, Int32.MaxValue);
                                    }

                                }
                                catch (Exception)
                                {
                                }

                                scr.sendDeactivateAlarmCameraCommand(-1, true, "", null, rule);

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Runs on a worker thread. getAlarmLine may block it for up to about 50 seconds while the
        /// alarm list catches up.
        /// </summary>
        private void SmartRCControllerBackgroundPlugin_NewAlarmEvent(object sender)
        {
            Alarm alarm = sender as Alarm;

            AlarmLine alarmLine = getAlarmLine(alarm.EventHeader.ID);
            dispatchAlarmToMonitors(alarm, alarmLine);
        }

        /// <summary>
        /// Does nothing when no cameras are found; the alarm is not queued in that case either.
        /// Each group may give the alarm to at most one rule, so one alarm can appear once per
        /// group.
        /// </summary>
        private void dispatchAlarmToMonitors(Alarm alarm, AlarmLine alarmLine)
        {
            if (alarmLine != null && alarm != null)
            {

                List<Item> cameras = getAlarmCameraItems(alarmLine, alarm);
                if (cameras.Count > 0)
                {
                    lock (dispatchLock)
                    foreach (SmartRCAlarmDispatcherGroup alarmGroup in config.SmartRCAlarmDispatcherGroups)
                    {
                        // The queue mode always comes from the group's first rule. Every group is
                        // offered the alarm, whatever categories its other rules match.
                        object[] ruleUpdate = alarmGroup.getRuleToSend(alarmLine.Priority, alarmLine.Category, alarmGroup.AlarmDispatcherRulesInGroup.FirstOrDefault().QueueBehavior);
                        SmartRCAlarmDispatcherRule rule = ruleUpdate[0] as SmartRCAlarmDispatcherRule;
                        if (rule != null)
                        {
                            // Outside SimpleQueued, an alarm that is still being shown is pushed
                            // into the group queue before it is overwritten, so it comes back when
                            // a monitor frees up. In SimpleQueued mode the replaced alarm is not
                            // kept.
                            if (alarmGroup.AlarmDispatcherRulesInGroup.FirstOrDefault().QueueBehavior != QueueBehavior.SimpleQueued && rule.DispatchingStatus != null)
                            {
                                if (!rule.DispatchingStatus.AlarmId.Equals(Guid.Empty))
                                {
                                    AlarmLine currentActiveAlarm = getAlarmLine(rule.DispatchingStatus.AlarmId);
                                    alarmGroup.insertAlarmToQueue(currentActiveAlarm);
                                }
                            }

                            SmartRCControllerInstance scCont = config.SmartControllerInstanceById(rule.SmartRCId);
                            // The new status is stamped with the current ticks, which later
                            // earliest-sent comparisons in getRuleToSend use.
                            rule.DispatchingStatus = new DispatchingStatus(alarmLine.Id, DateTime.Now.Ticks, alarmLine.Priority);
                            scCont.sendActivateAlarmCameraCommand(-1, true, alarmLine.Name + " " + alarmLine.SourceName, cameras, rule);

                            Logging.Logging.getLoggingInstance().printOut("New Alarm dispatchted to shared monitor rule: " + alarmLine.Id + " " + alarmLine.Message + " " + alarmLine.SourceName, false);
                        }
                        else if ((bool)ruleUpdate[1])
                        {
                            alarmGroup.insertAlarmToQueue(alarmLine);
                            Logging.Logging.getLoggingInstance().printOut("New Alarm NOT DISPATCHED but inserted into group queue - Rule: " + alarmLine.Id + " " + alarmLine.Message + " " + alarmLine.SourceName, false);
                        }
                        else
                        {
                            Logging.Logging.getLoggingInstance().printOut("New Alarm NOT DISPATCHED to shared monitor all Clients seems to be down - Rule: " + alarmLine.Id + " " + alarmLine.Message + " " + alarmLine.SourceName, false);
                        }
                    }


                    // Shift-to-row and single-view rules are handled per controller, independently
                    // of the groups and outside dispatchLock. Every enabled matching rule receives
                    // the alarm.
                    foreach (SmartRCControllerInstance scr in config.SmartRCControllerDefinitionList)
                    {
                        foreach (SmartRCAlarmDispatcherRule scRule in scr.AlarmDispatcherRules)
                        {
                            bool match = scRule.CheckCategoryMatch(alarmLine.Category);
                            if (scRule.Enabled && scRule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToRow && match)
                            {
                                scr.AddNewAlarmToShiftToRoleQueue(alarmLine, cameras, scRule);
                                Logging.Logging.getLoggingInstance().printOut("New Alarm dispatchted to shift row rule: " + alarmLine.Id + " " + alarmLine.Message + " " + alarmLine.SourceName, false);
                            }
                            else if (scRule.Enabled && scRule.DispatchTypeBehavior == DispatchTypeBehavior.ShareInSingleView && match)
                            {
                                scr.AddNewAlarmToShareInSingleView(alarmLine, cameras, scRule);
                                Logging.Logging.getLoggingInstance().printOut("New Alarm dispatchted to share in view rule: " + alarmLine.Id + " " + alarmLine.Message + " " + alarmLine.SourceName, false);
                            }
                        }
                    }
                }
                else
                {
                    Logging.Logging.getLoggingInstance().printOut("New Alarm not sent as no cameras referenced: " + alarmLine.Message + " " + alarmLine.SourceName, false);
                    return;
                }
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("New Alarm: " + alarm.EventHeader.Message + " " + alarm.EventHeader.Source.Name, false);

            }
        }

        /// <summary>
        /// Only "SingleAlarm" changes with a non-empty id are handled. Any such change, whatever
        /// the new state, is treated as the alarm leaving its monitors. Exceptions from the whole
        /// pass are logged.
        /// </summary>
        private void SmartRCControllerBackgroundPlugin_AlarmStatusChangedEvent(object sender)
        {
            try
            {
                ChangedAlarmData changedAlarm = sender as ChangedAlarmData;
                if (changedAlarm.ChangeHint == "SingleAlarm")
                {
                    if (!changedAlarm.AlarmId.Equals(Guid.Empty))
                    {

                        foreach (SmartRCAlarmDispatcherGroup alarmGroup in config.SmartRCAlarmDispatcherGroups)
                        {
                            SmartRCAlarmDispatcherRule rule = alarmGroup.getRuleToRemove(changedAlarm.AlarmId);
                            if (rule != null)
                            {
                                // Same reset as for a clear-monitor event. Only ShareWithMonitors
                                // rules also get their send time moved to DateTime.MinValue.
                                if (rule.DispatchingStatus != null)
                                {
                                    if (rule.DispatchTypeBehavior == DispatchTypeBehavior.ShareWithMonitors)
                                    {
                                        rule.DispatchingStatus.SentToMonitorAtTicks = DateTime.MinValue.Ticks;
                                    }
                                    rule.DispatchingStatus.AlarmId = Guid.Empty;
                                    rule.DispatchingStatus.AlarmPriority = Int32.MaxValue;
                                }
                                else
                                {
                                    rule.DispatchingStatus = new DispatchingStatus(Guid.Empty, DateTime.MinValue.Ticks, Int32.MaxValue);
                                }


                                config.SmartControllerInstanceById(rule.SmartRCId).sendDeactivateAlarmCameraCommand(-1, true, "", null, rule);
                                Logging.Logging.getLoggingInstance().printOut("Alarm removed from shared monitor rule: " + changedAlarm.AlarmId, false);
                            }
                            // The changed alarm is removed from this group's queue before the head
                            // is read, so it cannot be dispatched again.
                            alarmGroup.removeAlarmFromQueue(changedAlarm.AlarmId);
                            if (alarmGroup.QueuedAlarmList.Count > 0)
                            {
                                // The head entry is removed before dispatch, so it is dropped if
                                // its AlarmLine cannot be fetched. dispatchAlarmToMonitors offers
                                // it to every group again, not only this one.
                                QueuedAlarm newAlarm = alarmGroup.QueuedAlarmList[0];
                                AlarmLine alarmLine = getAlarmLine(newAlarm.AlarmId);
                                Alarm alarm = AlarmListUpdateWatcher.Instance().getAlarm(newAlarm.AlarmId);
                                alarmGroup.removeAlarmFromQueue(newAlarm.AlarmId);
                                if (alarmLine != null)
                                {
                                    dispatchAlarmToMonitors(alarm, alarmLine);
                                }
                            }
                        }



                        // The alarm is removed from every enabled shift-to-row rule without a
                        // category check. Single-view rules are given the AlarmLine fetched again
                        // by id.
                        foreach (SmartRCControllerInstance scr in config.SmartRCControllerDefinitionList)
                        {
                            foreach (SmartRCAlarmDispatcherRule scRule in scr.AlarmDispatcherRules)
                            {
                                if (scRule.Enabled && scRule.DispatchTypeBehavior == DispatchTypeBehavior.ShiftToRow)
                                {
                                    scr.RemoveAlarmFromShiftToRoleQueueQueue(changedAlarm.AlarmId, scRule);

                                    Logging.Logging.getLoggingInstance().printOut("Removed Alarm from dispatchted to shift row rule: " + changedAlarm.AlarmId + " ", false);
                                }
                                else if (scRule.Enabled && scRule.DispatchTypeBehavior == DispatchTypeBehavior.ShareInSingleView)
                                {
                                    AlarmLine alarmLine = getAlarmLine(changedAlarm.AlarmId);
                                    scr.RemoveAlarmToShareInSingleView(alarmLine, scRule);

                                    Logging.Logging.getLoggingInstance().printOut("Removed Alarm from dispatchted to share in view rule: " + changedAlarm.AlarmId + " ", false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Alarm changed ex: " + ex.Message + " ", false);
            }
        }

        /// <summary>
        /// Polls the alarm list up to 100 times with 500 ms pauses, which is about 50 seconds,
        /// blocking the calling thread. It returns null if the line never appears.
        /// </summary>
        private AlarmLine getAlarmLine(Guid id)
        {
            AlarmLine alarmLine = null;
            int count = 0;
            while (alarmLine == null && count < 100)
            {
                alarmLine = AlarmListUpdateWatcher.Instance().getAlarmLineOf(id);
                if (alarmLine == null)
                {
                    System.Threading.Thread.Sleep(500);
                    count++;
                }

            }
            return alarmLine;
        }

        /// <summary>
        /// Looks up the raw alarm for this line and collects its cameras through the overload
        /// below.
        /// </summary>
        public static List<Item> getAlarmCameraItems(AlarmLine alarmLine)
        {
            Alarm rawAlarm = AlarmListUpdateWatcher.Instance().getAlarm(alarmLine.Id);
            return getAlarmCameraItems(alarmLine, rawAlarm);
        }

        /// <summary>
        /// The alarm line's own camera comes first, followed by each referenced camera not already
        /// in the list. Duplicates are detected by FQID guids.
        /// </summary>
        private static List<Item> getAlarmCameraItems(AlarmLine alarmLine, Alarm alarm)
        {
            Guid cameraID = alarmLine.CameraId;
            List<Item> cameras = new List<Item>();
            Item it = getItemOfKindCamera(cameraID);
            if (it != null)
            {
                cameras.Add(it);
            }
            ReferenceList el = alarm.ReferenceList;
            if (el != null)
            {
                foreach (Reference r in el)
                {
                    if (r.FQID.Kind == Kind.Camera)
                    {
                        Item itInner = VideoOS.Platform.Configuration.Instance.GetItem(r.FQID.ObjectId, Kind.Camera);
                        if (itInner != null && !ItemListContainsItem(cameras, itInner))
                        {
                            cameras.Add(itInner);
                        }
                    }
                }
            }
            return cameras;
        }

        private static bool ItemListContainsItem(List<Item> itemList, Item item)
        {
            foreach (Item it in itemList)
            {
                if (it.FQID.EqualGuids(item.FQID))
                {
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Returns the item only when the id resolves to an item of kind Camera; otherwise it
        /// returns null.
        /// </summary>
        public static Item getItemOfKindCamera(Guid cameraId)
        {
            Item item1 = VideoOS.Platform.Configuration.Instance.GetItem(cameraId, Kind.Camera);

            if (item1 != null && item1.FQID.Kind == Kind.Camera)
            {
                return item1;
            }
            return null;
        }
        #endregion
    }
}
