// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Data
{
    public class EventGroup
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
