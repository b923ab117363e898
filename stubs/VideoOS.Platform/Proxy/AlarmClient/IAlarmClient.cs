// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.ServiceModel;
using VideoOS.Platform.Proxy.Alarm;

namespace VideoOS.Platform.Proxy.AlarmClient
{
    /// <summary>The Event Server's alarm service.</summary>
    public interface IAlarmClient
    {
        CommunicationState State { get; }
        string[] GetAlarmMessages();
        AlarmLine[] GetAlarmLines(int from, int maxCount, AlarmFilter filter);
        Data.Alarm Get(Guid alarmId);
        Guid Add(Data.Alarm alarm);
        void UpdateAlarm(Guid alarmId, string text, int newState, int newPriority, DateTime time, string assignedTo);
    }
}
