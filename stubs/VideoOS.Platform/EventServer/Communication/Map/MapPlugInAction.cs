// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map
{
    /// <summary>An action asked for on a plug-in item of the map: the data of MapClient.PlugInActionCommand.</summary>
    public class MapPlugInAction
    {
        public Guid Kind { get; set; }
        public string ItemId { get; set; }
        public string ActionId { get; set; }
    }
}
