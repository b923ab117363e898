// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
namespace VideoOS.EventServer.Communication.Map.Client
{
    public class MapPlugInContextMenuItem
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }
}
