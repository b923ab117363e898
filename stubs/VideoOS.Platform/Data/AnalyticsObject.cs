// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    public class AnalyticsObject
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
