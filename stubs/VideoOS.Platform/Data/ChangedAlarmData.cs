// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    /// <summary>Sent with Server.ChangedAlarmIndication: which alarm changed and what (ChangeHint, e.g. "SingleAlarm": one alarm changed, read it again).</summary>
    public class ChangedAlarmData
    {
        public Guid AlarmId { get; set; }
        public string ChangeHint { get; set; }
    }
}
