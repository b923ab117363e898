// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    /// <summary>The host's item class for devices (cameras, microphones, speakers, inputs, outputs); plug-ins tell devices by it.</summary>
    internal class DeviceItem : Item
    {
        internal DeviceItem(FQID fqid, string name) : base(fqid, name)
        {
        }
    }
}
