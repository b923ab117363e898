// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Proxy.Alarm
{
    /// <summary>One condition of an alarm filter: the alarm's target value compared with Value.</summary>
    public class Condition
    {
        public Operator Operator { get; set; }
        public Target Target { get; set; }
        public object Value { get; set; }
    }
}
