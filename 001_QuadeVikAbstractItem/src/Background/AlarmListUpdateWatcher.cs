using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.Alarm;

namespace QuadeVik.AbstractItem.Background
{
    /// <summary>
    /// Keeps the open alarms the Event Server announces (NewAlarmIndication), so an abstract item
    /// can close the alarm its activation raised and tell whether its alarm definitions have open
    /// alarms.
    /// </summary>
    public class AlarmListUpdateWatcher
    {
        /// <summary>
        /// The state number of a closed alarm.
        /// </summary>
        private const int ALARM_STATE_CLOSED = 11;

        private static AlarmListUpdateWatcher instance;
        private static readonly object instanceLock = new object();
        private readonly List<AlarmLine> _AlarmLines = new List<AlarmLine>();
        private object _NewAlarmReceiver;

        private AlarmListUpdateWatcher()
        {
            _NewAlarmReceiver = EnvironmentManager.Instance.RegisterReceiver(NewAlarmReceiver, new MessageIdFilter(MessageId.Server.NewAlarmIndication));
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
                lock (_AlarmLines)
                {
                    _AlarmLines.Add(new AlarmLine
                    {
                        Id = alarm.EventHeader.ID,
                        Name = alarm.EventHeader.Name,
                        Message = alarm.EventHeader.Message,
                        SourceName = alarm.EventHeader.Source != null ? alarm.EventHeader.Source.Name : null,
                        SourceId = alarm.EventHeader.Source != null && alarm.EventHeader.Source.FQID != null ? alarm.EventHeader.Source.FQID.ObjectId : Guid.Empty,
                        State = alarm.State,
                        StateName = alarm.StateName,
                        Timestamp = alarm.EventHeader.Timestamp,
                        CustomTag = alarm.EventHeader.CustomTag
                    });
                }
            }
            return null;
        }

        /// <summary>
        /// The open alarms raised by the event whose header carried this id as custom tag, null when
        /// there are none.
        /// </summary>
        public AlarmLine[] getAlarmLineWithHeaderIdOf(Guid headerId)
        {
            lock (_AlarmLines)
            {
                AlarmLine[] lines = _AlarmLines.Where(l => l.State != ALARM_STATE_CLOSED && string.Equals(l.CustomTag, headerId.ToString(), StringComparison.OrdinalIgnoreCase)).ToArray();
                return lines.Length > 0 ? lines : null;
            }
        }

        /// <summary>
        /// Closes the alarm and tells the Event Server (ChangedAlarmIndication); false when the alarm
        /// is not open.
        /// </summary>
        public bool CloseAlarmByAlarmLine(AlarmLine line, string comment)
        {
            lock (_AlarmLines)
            {
                AlarmLine open = _AlarmLines.FirstOrDefault(l => l.Id == line.Id && l.State != ALARM_STATE_CLOSED);
                if (open == null)
                    return false;
                open.State = ALARM_STATE_CLOSED;
                open.StateName = "Closed";
            }
            Logging.Logging.getLoggingInstance().printOut("Alarm " + line.Id + " closed: " + comment, false);
            EnvironmentManager.Instance.PostMessage(new Message(MessageId.Server.ChangedAlarmIndication, new ChangedAlarmData { AlarmId = line.Id, ChangeHint = ALARM_STATE_CLOSED }), null, null);
            return true;
        }

        /// <summary>
        /// Whether an open alarm carries the name of this alarm definition.
        /// </summary>
        public bool HasAlarmsFromDefintion(string alarmDefinitionName)
        {
            lock (_AlarmLines)
            {
                return _AlarmLines.Any(l => l.State != ALARM_STATE_CLOSED && l.Name == alarmDefinitionName);
            }
        }
    }
}
