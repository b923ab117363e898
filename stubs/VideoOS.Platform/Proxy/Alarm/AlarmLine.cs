// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Proxy.Alarm
{
    /// <summary>One line of the Event Server's alarm list.</summary>
    public class AlarmLine
    {
        public Guid Id { get; set; }
        public int LocalId { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public string SourceName { get; set; }
        public Guid SourceId { get; set; }
        public Guid CameraId { get; set; }
        public int Priority { get; set; }
        public string PriorityName { get; set; }
        public int Category { get; set; }
        public string CategoryName { get; set; }
        public int State { get; set; }
        public string StateName { get; set; }
        public DateTime Timestamp { get; set; }
        public string CustomTag { get; set; }
    }
}
