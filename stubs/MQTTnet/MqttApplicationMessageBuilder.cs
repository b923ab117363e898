// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System.Text;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage _message = new MqttApplicationMessage { Payload = new byte[0] };

        public MqttApplicationMessageBuilder WithTopic(string topic) { _message.Topic = topic; return this; }
        public MqttApplicationMessageBuilder WithPayload(string payload) { _message.Payload = Encoding.UTF8.GetBytes(payload ?? ""); return this; }
        public MqttApplicationMessageBuilder WithPayload(byte[] payload) { _message.Payload = payload ?? new byte[0]; return this; }
        public MqttApplicationMessageBuilder WithContentType(string contentType) { _message.ContentType = contentType; return this; }
        public MqttApplicationMessageBuilder WithRetainFlag(bool retain) { _message.Retain = retain; return this; }
        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qos) { _message.QualityOfServiceLevel = qos; return this; }
        public MqttApplicationMessage Build() { return _message; }
    }
}
