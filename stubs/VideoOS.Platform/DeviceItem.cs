// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    /// <summary>The host's item class for a device of the site (camera, microphone, speaker, input, output).</summary>
    internal class DeviceItem : Item
    {
        internal DeviceItem(FQID fqid, string name) : base(fqid, name)
        {
        }
    }
}
