// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>An event or alarm as the Event Server passes it on.</summary>
    public class BaseEvent
    {
        public EventHeader EventHeader { get; set; }
    }
}
