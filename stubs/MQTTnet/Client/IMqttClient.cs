// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MQTTnet.Client
{
    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken);
        Task<MqttClientSubscribeResult> SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken);
        Task<MqttClientUnsubscribeResult> UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken);
        Task<MqttClientPublishResult> PublishAsync(MqttApplicationMessage message, CancellationToken cancellationToken);
        Task PingAsync(CancellationToken cancellationToken);
    }
}
