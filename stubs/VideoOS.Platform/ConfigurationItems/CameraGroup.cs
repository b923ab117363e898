// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    public class CameraGroup
    {
        public string Name { get; set; }
        public CameraGroupFolder CameraGroupFolder { get; } = new CameraGroupFolder();
        public CameraFolder CameraFolder { get; } = new CameraFolder();
    }
}
