// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Proxy.Alarm
{
    /// <summary>Which alarms to list (all conditions must hold) and in what order.</summary>
    public class AlarmFilter
    {
        public Condition[] Conditions { get; set; }
        public OrderBy[] Orders { get; set; }
    }
}
