// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Proxy.Alarm
{
    public class OrderBy
    {
        public Order Order { get; set; }
        public Target Target { get; set; }
    }
}
