// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    public class AnalyticsEvent : BaseEvent
    {
        public Vendor Vendor { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public ReferenceList ReferenceList { get; set; }
        public AnalyticsObjectList ObjectList { get; set; }
    }
}
