// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Map.Client
{
    /// <summary>One action a plug-in item offers on the map (its id, text, and whether it can run now).</summary>
    public class MapPlugInContextMenuItem
    {
        public string ContextMenuID { get; set; }
        public string Text { get; set; }
        public bool Enabled { get; set; }
    }
}
