// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
namespace MQTTnet.Client
{
    /// <summary>The CONNACK: 0 accepted, otherwise the broker's refusal code.</summary>
    public class MqttClientConnectResult
    {
        public int ResultCode { get; set; }
        public bool IsSessionPresent { get; set; }
    }

    public class MqttClientSubscribeResult
    {
        public byte[] GrantedQualityOfServiceLevels { get; set; }
    }

    public class MqttClientUnsubscribeResult
    {
    }

    public class MqttClientPublishResult
    {
        public ushort? PacketIdentifier { get; set; }
    }
}
