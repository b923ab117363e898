// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public string ContentType { get; set; }
        public bool Retain { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }
}
