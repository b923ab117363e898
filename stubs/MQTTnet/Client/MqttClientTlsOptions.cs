// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System;
using System.Security.Authentication;

namespace MQTTnet.Client
{
    public class MqttClientTlsOptions
    {
        public bool UseTls { get; set; }
        public bool AllowUntrustedCertificates { get; set; }
        public bool IgnoreCertificateChainErrors { get; set; }
        public bool IgnoreCertificateRevocationErrors { get; set; }
        public SslProtocols SslProtocol { get; set; } = SslProtocols.Tls12;
        public Func<MqttClientCertificateValidationEventArgs, bool> CertificateValidationHandler { get; set; }
        public IMqttClientCertificatesProvider ClientCertificatesProvider { get; set; }
    }
}
