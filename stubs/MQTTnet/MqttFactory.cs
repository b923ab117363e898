// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using MQTTnet.Client;

namespace MQTTnet
{
    public class MqttFactory
    {
        public IMqttClient CreateMqttClient() { return new MqttClient(); }
        public MqttClientSubscribeOptionsBuilder CreateSubscribeOptionsBuilder() { return new MqttClientSubscribeOptionsBuilder(); }
        public MqttClientUnsubscribeOptionsBuilder CreateUnsubscribeOptionsBuilder() { return new MqttClientUnsubscribeOptionsBuilder(); }
        public MqttApplicationMessageBuilder CreateApplicationMessageBuilder() { return new MqttApplicationMessageBuilder(); }
    }
}
