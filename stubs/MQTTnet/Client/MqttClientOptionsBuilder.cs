// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using MQTTnet.Formatter;

namespace MQTTnet.Client
{
    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithTcpServer(string server, int port) { _options.Server = server; _options.Port = port; return this; }
        public MqttClientOptionsBuilder WithProtocolVersion(MqttProtocolVersion version) { _options.ProtocolVersion = version; return this; }
        public MqttClientOptionsBuilder WithCredentials(string userName, string password) { _options.UserName = userName; _options.Password = password; return this; }
        public MqttClientOptionsBuilder WithTlsOptions(MqttClientTlsOptions tlsOptions) { _options.TlsOptions = tlsOptions; return this; }
        public MqttClientOptionsBuilder WithCleanSession(bool cleanSession = true) { _options.CleanSession = cleanSession; return this; }
        public MqttClientOptions Build() { return _options; }
    }
}
