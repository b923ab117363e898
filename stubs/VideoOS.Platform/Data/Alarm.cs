// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>An alarm of the Event Server's alarm list.</summary>
    public class Alarm : BaseEvent
    {
        public int State { get; set; }
        public string StateName { get; set; }
        public int Category { get; set; }
        public string CategoryName { get; set; }
        public string AssignedTo { get; set; }
        public string Description { get; set; }
        public ReferenceList ReferenceList { get; set; } = new ReferenceList();
    }
}
