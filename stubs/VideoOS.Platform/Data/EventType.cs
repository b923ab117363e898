// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>An event a plug-in declares for the rules: its group, id, message and source kinds.</summary>
    public class EventType
    {
        public Guid GroupID { get; set; }
        public Guid ID { get; set; }
        public string Message { get; set; }
        public Guid DefaultSourceKind { get; set; }
        public List<Guid> SourceKinds { get; set; } = new List<Guid>();
    }
}
