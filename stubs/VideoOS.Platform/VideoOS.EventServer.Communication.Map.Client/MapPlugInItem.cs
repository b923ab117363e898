// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map.Client
{
    /// <summary>A plug-in item as the map service shows it: id, kind, icon id and context menu.</summary>
    public class MapPlugInItem
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public Guid ItemType { get; set; }
        public Guid Icon { get; set; }
        public MapPlugInContextMenuItem[] ContextMenu { get; set; }
    }
}
