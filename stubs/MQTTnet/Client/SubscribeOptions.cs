// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System.Collections.Generic;
using MQTTnet.Packets;

namespace MQTTnet.Client
{
    public class MqttClientSubscribeOptions
    {
        public List<MqttTopicFilter> TopicFilters { get; } = new List<MqttTopicFilter>();
    }

    public class MqttClientSubscribeOptionsBuilder
    {
        private readonly MqttClientSubscribeOptions _options = new MqttClientSubscribeOptions();
        public MqttClientSubscribeOptionsBuilder WithTopicFilter(MqttTopicFilter filter) { _options.TopicFilters.Add(filter); return this; }
        public MqttClientSubscribeOptions Build() { return _options; }
    }

    public class MqttClientUnsubscribeOptions
    {
        public List<string> TopicFilters { get; } = new List<string>();
    }

    public class MqttClientUnsubscribeOptionsBuilder
    {
        private readonly MqttClientUnsubscribeOptions _options = new MqttClientUnsubscribeOptions();
        public MqttClientUnsubscribeOptionsBuilder WithTopicFilter(MqttTopicFilter filter) { _options.TopicFilters.Add(filter.Topic); return this; }
        public MqttClientUnsubscribeOptions Build() { return _options; }
    }
}
