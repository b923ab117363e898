// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map.Client
{
    /// <summary>A batch of plug-in items and the server time it was taken at.</summary>
    public class MapPlugInItems
    {
        public MapPlugInItem[] Items { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
