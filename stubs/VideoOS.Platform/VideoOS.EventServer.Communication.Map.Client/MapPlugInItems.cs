// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map.Client
{
    public class MapPlugInItems
    {
        public MapPlugInItem[] Items { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
