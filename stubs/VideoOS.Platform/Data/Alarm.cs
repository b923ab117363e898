// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    /// <summary>An alarm: its event header, state (0 new, 1 in progress, 11 closed …), and whom it is assigned to.</summary>
    public class Alarm
    {
        public EventHeader EventHeader { get; set; }
        public int State { get; set; }
        public string StateName { get; set; }
        public string AssignedTo { get; set; }
        public string Comment { get; set; }
    }
}
