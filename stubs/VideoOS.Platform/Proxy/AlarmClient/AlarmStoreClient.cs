// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.Alarm;

namespace VideoOS.Platform.Proxy.AlarmClient
{
    /// <summary>
    /// The alarm service of one server, in process: the alarms are kept in memory for the life of
    /// the process (the text of an update goes to the host's log); adding or changing one sends Server.NewAlarmIndication or
    /// Server.ChangedAlarmIndication through the server's message communication.
    /// </summary>
    internal class AlarmStoreClient : IAlarmClient
    {
        private static readonly Dictionary<Guid, List<Data.Alarm>> _alarms = new Dictionary<Guid, List<Data.Alarm>>();
        private readonly ServerId _serverId;

        internal AlarmStoreClient(ServerId serverId)
        {
            _serverId = serverId;
        }

        public CommunicationState State
        {
            get { return CommunicationState.Opened; }
        }

        private List<Data.Alarm> Alarms
        {
            get
            {
                List<Data.Alarm> list;
                if (!_alarms.TryGetValue(_serverId.Id, out list))
                    _alarms[_serverId.Id] = list = new List<Data.Alarm>();
                return list;
            }
        }

        public string[] GetAlarmMessages()
        {
            lock (_alarms) return Alarms.Select(a => a.EventHeader.Message ?? a.EventHeader.Name).Distinct().ToArray();
        }

        /// <summary>The alarms that pass every condition, newest first unless the filter orders them, from..from+maxCount.</summary>
        public AlarmLine[] GetAlarmLines(int from, int maxCount, AlarmFilter filter)
        {
            lock (_alarms)
            {
                IEnumerable<Data.Alarm> list = Alarms.Where(a => filter == null || filter.Conditions == null || filter.Conditions.All(c => Holds(a, c)));
                list = list.OrderByDescending(a => a.EventHeader.Timestamp);
                return list.Skip(from).Take(maxCount).Select(Line).ToArray();
            }
        }

        public Data.Alarm Get(Guid alarmId)
        {
            lock (_alarms) return Alarms.FirstOrDefault(a => a.EventHeader.ID == alarmId);
        }

        public Guid Add(Data.Alarm alarm)
        {
            if (alarm.EventHeader.ID == Guid.Empty)
                alarm.EventHeader.ID = Guid.NewGuid();
            lock (_alarms) Alarms.Add(alarm);
            Send(new Message("Server.NewAlarmIndication", alarm));
            return alarm.EventHeader.ID;
        }

        public void UpdateAlarm(Guid alarmId, string text, int newState, int newPriority, DateTime time, string assignedTo)
        {
            Data.Alarm alarm = Get(alarmId);
            if (alarm == null)
                throw new ArgumentException("No alarm " + alarmId);
            lock (_alarms)
            {
                alarm.State = newState;
                alarm.StateName = StateName(newState);
                if (newPriority >= 0)
                    alarm.EventHeader.Priority = (ushort)newPriority;
                alarm.AssignedTo = assignedTo;
            }
            EnvironmentManager.Instance.Log(false, "Alarm", "Alarm " + alarmId + " (" + alarm.EventHeader.Name + ") set to " + alarm.StateName + ": " + text);
            Send(new Message("Server.ChangedAlarmIndication", new Data.ChangedAlarmData { AlarmId = alarmId, ChangeHint = "SingleAlarm" }));
        }

        private void Send(Message message)
        {
            MessageCommunication mc = MessageCommunicationManager.Get(_serverId);
            if (mc != null)
                mc.TransmitMessage(message, null, null, null);
        }

        private static string StateName(int state)
        {
            switch (state)
            {
                case 1: return "New";
                case 4: return "In progress";
                case 9: return "On hold";
                case 11: return "Closed";
                default: return state.ToString();
            }
        }

        private static AlarmLine Line(Data.Alarm a)
        {
            return new AlarmLine
            {
                Id = a.EventHeader.ID,
                Name = a.EventHeader.Name,
                Message = a.EventHeader.Message,
                SourceId = a.EventHeader.Source != null && a.EventHeader.Source.FQID != null ? a.EventHeader.Source.FQID.ObjectId : Guid.Empty,
                SourceName = a.EventHeader.Source != null ? a.EventHeader.Source.Name : "",
                Timestamp = a.EventHeader.Timestamp,
                Priority = a.EventHeader.Priority,
                State = a.State,
                StateName = a.StateName
            };
        }

        private static bool Holds(Data.Alarm a, Condition c)
        {
            object value;
            switch (c.Target)
            {
                case Target.Timestamp: value = a.EventHeader.Timestamp; break;
                case Target.Priority: value = a.EventHeader.Priority; break;
                case Target.State: value = a.State; break;
                case Target.Message: value = a.EventHeader.Message; break;
                case Target.SourceName: value = a.EventHeader.Source != null ? a.EventHeader.Source.Name : null; break;
                default: value = a.EventHeader.Name; break;
            }
            int cmp = value is IComparable && c.Value != null && value.GetType() == c.Value.GetType() ? ((IComparable)value).CompareTo(c.Value) : string.Compare(Convert.ToString(value), Convert.ToString(c.Value), StringComparison.Ordinal);
            switch (c.Operator)
            {
                case Operator.Equals: return cmp == 0;
                case Operator.NotEquals: return cmp != 0;
                case Operator.LessThan: return cmp < 0;
                case Operator.GreaterThan: return cmp > 0;
                case Operator.Contains: return Convert.ToString(value).Contains(Convert.ToString(c.Value));
                default: return Convert.ToString(value).StartsWith(Convert.ToString(c.Value));
            }
        }
    }
}
