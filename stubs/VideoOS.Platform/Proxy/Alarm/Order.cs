// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Proxy.Alarm
{
    public enum Order
    {
        Ascending,
        Descending
    }
}
