// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    /// <summary>The host's item class for a recording server of the site.</summary>
    internal class RecorderItem : Item
    {
        internal RecorderItem(FQID fqid, string name) : base(fqid, name)
        {
        }
    }
}
