// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map.Client
{
    /// <summary>A plug-in item the Event Server's map service knows: its id, kind, icon and actions.</summary>
    public class MapPlugInItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public Guid ItemType { get; set; }
        public Guid Icon { get; set; }
        public MapPlugInContextMenuItem[] ContextMenu { get; set; }
    }
}
