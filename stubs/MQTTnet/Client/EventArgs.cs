// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System;
using System.Security.Cryptography.X509Certificates;

namespace MQTTnet.Client
{
    public class MqttClientConnectedEventArgs : EventArgs
    {
        public MqttClientConnectResult ConnectResult { get; set; }
    }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessage ApplicationMessage { get; set; }
    }

    public class MqttClientCertificateValidationEventArgs : EventArgs
    {
        public X509Certificate Certificate { get; set; }
        public X509Chain Chain { get; set; }
        public System.Net.Security.SslPolicyErrors SslPolicyErrors { get; set; }
    }
}
