// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>The item an event or alarm came from.</summary>
    public class EventSource
    {
        public FQID FQID { get; set; }
        public string Name { get; set; }
    }
}
