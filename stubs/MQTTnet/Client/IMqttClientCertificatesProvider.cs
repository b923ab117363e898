// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System.Security.Cryptography.X509Certificates;

namespace MQTTnet.Client
{
    public interface IMqttClientCertificatesProvider
    {
        X509CertificateCollection GetCertificates();
    }
}
