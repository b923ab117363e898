// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
namespace MQTTnet.Protocol
{
    /// <summary>An MQTT 5 property; MQTT 3.1.1 does not send it.</summary>
    public enum MqttPayloadFormatIndicator
    {
        Unspecified = 0,
        CharacterData = 1
    }
}
