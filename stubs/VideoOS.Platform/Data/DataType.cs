// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>A stream a device offers; Properties["Default"] is "Yes" for its default stream.</summary>
    public class DataType
    {
        public DataType(Guid id, string name)
        {
            Id = id;
            Name = name;
            Properties = new Dictionary<string, string>();
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public Dictionary<string, string> Properties { get; private set; }
    }
}
