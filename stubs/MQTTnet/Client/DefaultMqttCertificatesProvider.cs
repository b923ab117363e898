// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace MQTTnet.Client
{
    /// <summary>Hands the TLS handshake the client certificates it was given.</summary>
    public class DefaultMqttCertificatesProvider : IMqttClientCertificatesProvider
    {
        private readonly List<X509Certificate> _certificates;

        public DefaultMqttCertificatesProvider(IEnumerable<X509Certificate> certificates)
        {
            _certificates = certificates.Where(c => c != null).ToList();
        }

        public X509CertificateCollection GetCertificates()
        {
            return new X509CertificateCollection(_certificates.ToArray());
        }
    }
}
