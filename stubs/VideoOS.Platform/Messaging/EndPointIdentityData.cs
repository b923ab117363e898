// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    public class EndPointIdentityData
    {
        public FQID EndPointFQID { get; set; }
    }
}
