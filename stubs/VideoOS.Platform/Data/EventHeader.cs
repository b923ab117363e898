// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    /// <summary>What every event and alarm carries: id, name, time, priority, source and message.</summary>
    public class EventHeader
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public DateTime Timestamp { get; set; }
        public int Priority { get; set; }
        public EventSource Source { get; set; }
    }
}
