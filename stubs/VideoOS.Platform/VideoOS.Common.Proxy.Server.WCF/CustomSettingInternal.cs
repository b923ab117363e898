// Stands in for the host SDK (VideoOS.Common.Proxy.Server.WCF); written from the calls the plug-ins make.
namespace VideoOS.Common.Proxy.Server.WCF
{
    public class CustomSettingInternal
    {
        public CustomSettingInternalData CustomSettingData { get; set; }
    }
}
