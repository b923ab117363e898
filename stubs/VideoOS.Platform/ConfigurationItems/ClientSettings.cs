// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>A camera's client settings; Shortcut is the number the operator types to pick the camera.</summary>
    public class ClientSettings
    {
        public int Shortcut { get; set; }
    }
}
