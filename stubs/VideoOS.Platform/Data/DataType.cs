// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    public class DataType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
