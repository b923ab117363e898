// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Data
{
    public class Vendor
    {
        public string Name { get; set; }
    }
}
