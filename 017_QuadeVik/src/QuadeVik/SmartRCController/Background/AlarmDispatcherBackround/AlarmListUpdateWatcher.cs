using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.Alarm;
using VideoOS.Platform.Proxy.AlarmClient;
using QuadeVik.SmartRCController.Logging;

namespace QuadeVik.SmartRCController.Background.AlarmDispatcherBackround
{
    /// <summary>
    /// Keeps the Event Server's alarm list: read from the Event Server's alarm service at start and
    /// kept as the Event Server announces it (new alarms and alarm changes through the message
    /// communication), so the dispatcher, the alarm scenarios and the REST alarm routes can look
    /// alarms up by id without asking the server each time. State changes and comments made here
    /// go to the alarm service, which announces the changed alarm.
    /// </summary>
    public class AlarmListUpdateWatcher
    {
        /// <summary>The state numbers of the alarm list: 1 new, 4 in progress, 9 on hold, 11 closed.</summary>
        private const int ALARM_STATE_NEW = 1;

        private static AlarmListUpdateWatcher instance;
        private static readonly object instanceLock = new object();

        private readonly Dictionary<Guid, Alarm> _alarms = new Dictionary<Guid, Alarm>();
        private readonly List<Action<Alarm>> _newAlarmListeners = new List<Action<Alarm>>();
        private readonly List<Action<ChangedAlarmData>> _changedAlarmListeners = new List<Action<ChangedAlarmData>>();
        private MessageCommunication _messageCommunication;
        private IAlarmClient _alarmClient;

        private AlarmListUpdateWatcher()
        {
            try
            {
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
                _messageCommunication.RegisterCommunicationFilter(NewAlarmReceiver, new CommunicationIdFilter("Server.NewAlarmIndication"));
                _messageCommunication.RegisterCommunicationFilter(ChangedAlarmReceiver, new CommunicationIdFilter("Server.ChangedAlarmIndication"));
                _alarmClient = new AlarmClientManager().GetAlarmClient(EnvironmentManager.Instance.MasterSite.ServerId);
                foreach (AlarmLine line in _alarmClient.GetAlarmLines(0, 1000, null))
                {
                    getAlarm(line.Id);
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("AlarmListUpdateWatcher - cannot listen for alarms: " + ex.Message);
            }
        }

        public static AlarmListUpdateWatcher Instance()
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new AlarmListUpdateWatcher();
                }
                return instance;
            }
        }

        private object NewAlarmReceiver(Message message, FQID destination, FQID sender)
        {
            Alarm alarm = message.Data as Alarm;
            if (alarm != null && alarm.EventHeader != null)
            {
                lock (_alarms)
                {
                    _alarms[alarm.EventHeader.ID] = alarm;
                }
                foreach (Action<Alarm> listener in Listeners(_newAlarmListeners))
                {
                    listener(alarm);
                }
            }
            return null;
        }

        private object ChangedAlarmReceiver(Message message, FQID destination, FQID sender)
        {
            ChangedAlarmData changed = message.Data as ChangedAlarmData;
            if (changed != null)
            {
                Alarm alarm = _alarmClient != null ? _alarmClient.Get(changed.AlarmId) : null;
                if (alarm != null)
                {
                    lock (_alarms) _alarms[changed.AlarmId] = alarm;
                }
                foreach (Action<ChangedAlarmData> listener in Listeners(_changedAlarmListeners))
                {
                    listener(changed);
                }
            }
            return null;
        }

        private static List<T> Listeners<T>(List<T> listeners)
        {
            lock (listeners)
            {
                return new List<T>(listeners);
            }
        }

        public void registerAlarmNewListener(Action<Alarm> listener)
        {
            lock (_newAlarmListeners) _newAlarmListeners.Add(listener);
        }

        public void registerAlarmChanged(Action<ChangedAlarmData> listener)
        {
            lock (_changedAlarmListeners) _changedAlarmListeners.Add(listener);
        }

        /// <summary>The alarm with that id, asked from the alarm service when not yet announced; null when unknown.</summary>
        public Alarm getAlarm(Guid alarmId)
        {
            Alarm alarm;
            lock (_alarms)
            {
                if (_alarms.TryGetValue(alarmId, out alarm))
                    return alarm;
            }
            alarm = _alarmClient != null ? _alarmClient.Get(alarmId) : null;
            if (alarm != null && alarm.EventHeader != null)
            {
                lock (_alarms) _alarms[alarmId] = alarm;
            }
            return alarm;
        }

        /// <summary>The alarm list line of the alarm: its header, source, first related camera, category and state.</summary>
        public AlarmLine getAlarmLineOf(Guid alarmId)
        {
            Alarm alarm = getAlarm(alarmId);
            if (alarm == null)
                return null;
            EventHeader header = alarm.EventHeader;
            Guid cameraId = Guid.Empty;
            if (header.Source != null && header.Source.FQID != null && header.Source.FQID.Kind == Kind.Camera)
                cameraId = header.Source.FQID.ObjectId;
            else
                Guid.TryParse(ExtractRelatedCameraIds(alarm).FirstOrDefault(), out cameraId);
            return new AlarmLine
            {
                Id = header.ID,
                Name = header.Name,
                Message = header.Message,
                SourceName = header.Source != null ? header.Source.Name : null,
                SourceId = header.Source != null && header.Source.FQID != null ? header.Source.FQID.ObjectId : Guid.Empty,
                CameraId = cameraId,
                Priority = header.Priority,
                PriorityName = header.PriorityName,
                Category = alarm.Category,
                CategoryName = alarm.CategoryName,
                State = alarm.State,
                StateName = alarm.StateName,
                Timestamp = header.Timestamp
            };
        }

        /// <summary>The ids of the cameras the alarm refers to: its source when a camera, then its references.</summary>
        public string[] ExtractRelatedCameraIds(Alarm alarm)
        {
            List<string> ids = new List<string>();
            if (alarm == null)
                return ids.ToArray();
            if (alarm.EventHeader != null && alarm.EventHeader.Source != null && alarm.EventHeader.Source.FQID != null && alarm.EventHeader.Source.FQID.Kind == Kind.Camera)
                ids.Add(alarm.EventHeader.Source.FQID.ObjectId.ToString());
            if (alarm.ReferenceList != null)
            {
                foreach (Reference r in alarm.ReferenceList)
                {
                    if (r.FQID != null && r.FQID.Kind == Kind.Camera && !ids.Contains(r.FQID.ObjectId.ToString()))
                        ids.Add(r.FQID.ObjectId.ToString());
                }
            }
            return ids.ToArray();
        }

        /// <summary>The open alarms still in state new, newest first.</summary>
        public List<AlarmLine> GetNewAlarms()
        {
            return AllLines().Where(l => l.State == ALARM_STATE_NEW).OrderByDescending(l => l.Timestamp).ToList();
        }

        /// <summary>
        /// One page of the alarm list in the given state (0 for any), sorted by "time",
        /// "priority", "name" or "state", "asc" or "desc".
        /// </summary>
        public List<AlarmLine> GetAlarmHistory(int offset, int limit, int state, string sort, string dir)
        {
            IEnumerable<AlarmLine> lines = AllLines().Where(l => state == 0 || l.State == state);
            Func<AlarmLine, object> key;
            switch ((sort ?? "time").ToLowerInvariant())
            {
                case "priority": key = l => l.Priority; break;
                case "name": key = l => l.Name; break;
                case "state": key = l => l.State; break;
                default: key = l => l.Timestamp; break;
            }
            lines = string.Equals(dir, "asc", StringComparison.OrdinalIgnoreCase) ? lines.OrderBy(key) : lines.OrderByDescending(key);
            return lines.Skip(Math.Max(0, offset)).Take(Math.Max(0, limit)).ToList();
        }

        private List<AlarmLine> AllLines()
        {
            List<Guid> ids;
            lock (_alarms) ids = _alarms.Keys.ToList();
            return ids.Select(getAlarmLineOf).Where(l => l != null).ToList();
        }

        /// <summary>Sets the alarm's state through the alarm service; false for an unknown alarm.</summary>
        public bool UpdateAlarmState(Guid alarmId, int state)
        {
            return UpdateAlarm(alarmId, "", state);
        }

        /// <summary>Adds the comment to the alarm's history through the alarm service, state kept; false for an unknown alarm or an empty comment.</summary>
        public bool AddAlarmComment(Guid alarmId, string comment)
        {
            Alarm alarm = getAlarm(alarmId);
            return !string.IsNullOrWhiteSpace(comment) && alarm != null && UpdateAlarm(alarmId, comment, alarm.State);
        }

        private bool UpdateAlarm(Guid alarmId, string text, int state)
        {
            Alarm alarm = getAlarm(alarmId);
            if (alarm == null)
                return false;
            _alarmClient.UpdateAlarm(alarmId, text, state, alarm.EventHeader.Priority, DateTime.UtcNow, alarm.AssignedTo);
            return true;
        }

        /// <summary>
        /// The live JPEG of the alarm's first camera at the given width, from its recording
        /// server; null when the alarm has no camera or no image can be had.
        /// </summary>
        public byte[] GetAlarmImageBytes(Guid alarmId, int dimension)
        {
            AlarmLine line = getAlarmLineOf(alarmId);
            if (line == null || line.CameraId == Guid.Empty)
                return null;
            Item camera = VideoOS.Platform.Configuration.Instance.GetItem(line.CameraId, Kind.Camera);
            if (camera == null)
                return null;
            try
            {
                using (var rc = new VideoOS.Platform.SDK.Proxy.RecorderServices.RecorderCommandService())
                {
                    rc.Url = camera.FQID.ServerId.Uri.ToString() + "recordercommandservice/recordercommandservice.asmx";
                    rc.Timeout = 2500;
                    var token = VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite).Token;
                    var image = rc.JPEGGetLive(token, line.CameraId, dimension, dimension);
                    return image != null ? image.Data : null;
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("AlarmListUpdateWatcher - no alarm image: " + ex.Message);
                return null;
            }
        }
    }
}
