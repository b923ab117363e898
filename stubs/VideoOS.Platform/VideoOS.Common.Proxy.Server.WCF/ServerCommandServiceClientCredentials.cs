// Stands in for the host SDK (VideoOS.Common.Proxy.Server.WCF); written from the calls the plug-ins make.
// The credentials of the stand-in's ServerCommandServiceClient. Mono does not implement
// ServiceCertificate.SslCertificateAuthentication of System.ServiceModel's ClientCredentials, so the
// stand-in keeps what the plug-ins set here; Windows and UserName are System.ServiceModel's own.
using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace VideoOS.Common.Proxy.Server.WCF
{
    public class ServerCommandServiceClientCredentials
    {
        private readonly ClientCredentials _credentials = new ClientCredentials();

        public WindowsClientCredential Windows
        {
            get { return _credentials.Windows; }
        }

        public UserNamePasswordClientCredential UserName
        {
            get { return _credentials.UserName; }
        }

        public ServiceCertificateCredential ServiceCertificate { get; } = new ServiceCertificateCredential();
    }
}
