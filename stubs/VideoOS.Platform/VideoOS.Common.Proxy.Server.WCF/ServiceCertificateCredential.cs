// Stands in for the host SDK (VideoOS.Common.Proxy.Server.WCF); written from the calls the plug-ins make.
// How the stand-in's ServerCommandServiceClient would check the server's certificate (see ServerCommandServiceClientCredentials).
using System.ServiceModel.Security;

namespace VideoOS.Common.Proxy.Server.WCF
{
    public class ServiceCertificateCredential
    {
        public X509ServiceCertificateAuthentication SslCertificateAuthentication { get; set; }
    }
}
