// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
namespace MQTTnet.Formatter
{
    /// <summary>The protocol the options ask for; the stand-in speaks 3.1.1 whatever is asked.</summary>
    public enum MqttProtocolVersion
    {
        Unknown = 0,
        V310 = 3,
        V311 = 4,
        V500 = 5
    }
}
