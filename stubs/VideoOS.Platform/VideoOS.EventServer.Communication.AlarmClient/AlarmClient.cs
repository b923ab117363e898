// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.ServiceModel;
using VideoOS.Platform.Proxy.Alarm;
using VideoOS.Platform.Proxy.AlarmClient;

namespace VideoOS.EventServer.Communication.AlarmClient
{
    /// <summary>The Event Server's older alarm command client: the same alarms as IAlarmClient.</summary>
    public class AlarmClient
    {
        private readonly IAlarmClient _client;

        internal AlarmClient(IAlarmClient client)
        {
            _client = client;
        }

        public CommunicationState State
        {
            get { return _client.State; }
        }

        public string[] GetAlarmMessages()
        {
            return _client.GetAlarmMessages();
        }

        public AlarmLine[] GetAlarmLines(int from, int maxCount, AlarmFilter filter)
        {
            return _client.GetAlarmLines(from, maxCount, filter);
        }

        public VideoOS.Platform.Data.Alarm GetAlarm(Guid alarmId)
        {
            return _client.Get(alarmId);
        }

        public void UpdateAlarm(Guid alarmId, string text, int newState, int newPriority, DateTime time, string assignedTo)
        {
            _client.UpdateAlarm(alarmId, text, newState, newPriority, time, assignedTo);
        }
    }
}
