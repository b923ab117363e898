// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>An item an event or alarm refers to (e.g. a related camera).</summary>
    public class Reference
    {
        public FQID FQID { get; set; }
    }
}
