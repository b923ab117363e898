// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    public class PtzPreset
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
