// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    /// <summary>The data of Server.ChangedAlarmIndication: which alarm changed.</summary>
    public class ChangedAlarmData
    {
        public Guid AlarmId { get; set; }
    }
}
