// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    /// <summary>Sent with Server.ChangedAlarmIndication: which alarm changed and what (ChangeHint).</summary>
    public class ChangedAlarmData
    {
        public Guid AlarmId { get; set; }
        public int ChangeHint { get; set; }
    }
}
