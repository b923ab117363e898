// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using MQTTnet.Formatter;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        public string Server { get; set; }
        public int Port { get; set; } = 1883;
        public string ClientId { get; set; } = System.Guid.NewGuid().ToString("N");
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool CleanSession { get; set; }
        public ushort KeepAliveSeconds { get; set; } = 15;
        public MqttProtocolVersion ProtocolVersion { get; set; } = MqttProtocolVersion.V311;
        public MqttClientTlsOptions TlsOptions { get; set; }
        public string WillTopic { get; set; }
        public byte[] WillPayload { get; set; }
        public MqttQualityOfServiceLevel WillQualityOfServiceLevel { get; set; }
        public bool WillRetain { get; set; }
        /// <summary>MQTT 5 properties; MQTT 3.1.1 does not send them.</summary>
        public uint WillDelayInterval { get; set; }
        public MqttPayloadFormatIndicator WillPayloadFormatIndicator { get; set; }
    }
}
