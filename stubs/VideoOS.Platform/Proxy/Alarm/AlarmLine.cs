// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Proxy.Alarm
{
    /// <summary>An alarm as the alarm list shows it.</summary>
    public class AlarmLine
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public Guid SourceId { get; set; }
        public string SourceName { get; set; }
        public DateTime Timestamp { get; set; }
        public int Priority { get; set; }
        public int State { get; set; }
        public string StateName { get; set; }
    }
}
