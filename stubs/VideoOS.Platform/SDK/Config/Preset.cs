// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.SDK.Config
{
    public class Preset
    {
        public string Name { get; set; }
    }
}
