// Stands in for the MQTTnet 4.x client API (MQTTnet is served here only for net8+): real MQTT 3.1.1 over TCP or TLS, written from the calls part 001 makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    /// <summary>
    /// An MQTT 3.1.1 client: CONNECT with credentials and last will, SUBSCRIBE, UNSUBSCRIBE,
    /// PUBLISH with QoS 0, 1 and 2 both ways, PINGREQ as keep-alive, DISCONNECT on Dispose. A read
    /// thread hands received messages to ApplicationMessageReceivedAsync and reports a lost
    /// connection through DisconnectedAsync.
    /// </summary>
    public class MqttClient : IMqttClient
    {
        private TcpClient _tcp;
        private Stream _stream;
        private readonly object _writeLock = new object();
        private readonly Dictionary<ushort, TaskCompletionSource<byte[]>> _pending = new Dictionary<ushort, TaskCompletionSource<byte[]>>();
        private int _packetId;
        private Timer _keepAlive;
        private volatile bool _connected;
        private volatile bool _disposed;

        public bool IsConnected { get { return _connected; } }

        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;

        public async Task<MqttClientConnectResult> ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken)
        {
            _tcp = new TcpClient();
            await _tcp.ConnectAsync(options.Server, options.Port);
            Stream stream = _tcp.GetStream();
            if (options.TlsOptions != null && options.TlsOptions.UseTls)
            {
                MqttClientTlsOptions tls = options.TlsOptions;
                SslStream ssl = new SslStream(stream, false, (s, certificate, chain, errors) =>
                    errors == SslPolicyErrors.None || tls.AllowUntrustedCertificates
                    || (tls.CertificateValidationHandler != null && tls.CertificateValidationHandler(new MqttClientCertificateValidationEventArgs { Certificate = certificate, Chain = chain, SslPolicyErrors = errors })));
                X509CertificateCollection certificates = tls.ClientCertificatesProvider != null ? tls.ClientCertificatesProvider.GetCertificates() : new X509CertificateCollection();
                await ssl.AuthenticateAsClientAsync(options.Server, certificates, tls.SslProtocol, !tls.IgnoreCertificateRevocationErrors);
                stream = ssl;
            }
            _stream = stream;

            List<byte> body = new List<byte>();
            AddString(body, "MQTT");
            body.Add(4);
            byte flags = 0;
            if (options.CleanSession) flags |= 0x02;
            bool will = !string.IsNullOrEmpty(options.WillTopic);
            if (will) flags |= (byte)(0x04 | ((int)options.WillQualityOfServiceLevel << 3) | (options.WillRetain ? 0x20 : 0));
            if (!string.IsNullOrEmpty(options.UserName)) flags |= 0x80;
            if (options.Password != null && !string.IsNullOrEmpty(options.UserName)) flags |= 0x40;
            body.Add(flags);
            body.Add((byte)(options.KeepAliveSeconds >> 8));
            body.Add((byte)options.KeepAliveSeconds);
            AddString(body, options.ClientId ?? "");
            if (will)
            {
                AddString(body, options.WillTopic);
                AddBytes(body, options.WillPayload ?? new byte[0]);
            }
            if (!string.IsNullOrEmpty(options.UserName))
            {
                AddString(body, options.UserName);
                if (options.Password != null)
                    AddString(body, options.Password);
            }
            Send(0x10, body);

            byte[] connack = ReadPacket(out byte type);
            if ((type >> 4) != 2 || connack.Length < 2)
                throw new IOException("No CONNACK from the broker");
            MqttClientConnectResult result = new MqttClientConnectResult { IsSessionPresent = (connack[0] & 1) == 1, ResultCode = connack[1] };
            if (result.ResultCode != 0)
            {
                _tcp.Close();
                throw new IOException("The broker refused the connection (code " + result.ResultCode + ")");
            }
            _connected = true;
            new Thread(ReadLoop) { IsBackground = true, Name = "MQTT read" }.Start();
            if (options.KeepAliveSeconds > 0)
                _keepAlive = new Timer(s => { try { Send(0xC0, new List<byte>()); } catch (Exception) { } }, null, options.KeepAliveSeconds * 500, options.KeepAliveSeconds * 500);
            Func<MqttClientConnectedEventArgs, Task> connected = ConnectedAsync;
            if (connected != null)
                await connected(new MqttClientConnectedEventArgs { ConnectResult = result });
            return result;
        }

        public async Task<MqttClientSubscribeResult> SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken)
        {
            ushort id = NextId();
            List<byte> body = new List<byte> { (byte)(id >> 8), (byte)id };
            foreach (Packets.MqttTopicFilter filter in options.TopicFilters)
            {
                AddString(body, filter.Topic);
                body.Add((byte)filter.QualityOfServiceLevel);
            }
            byte[] suback = await SendAndWait(0x82, body, id);
            return new MqttClientSubscribeResult { GrantedQualityOfServiceLevels = Slice(suback, 2) };
        }

        public async Task<MqttClientUnsubscribeResult> UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken)
        {
            ushort id = NextId();
            List<byte> body = new List<byte> { (byte)(id >> 8), (byte)id };
            foreach (string topic in options.TopicFilters)
                AddString(body, topic);
            await SendAndWait(0xA2, body, id);
            return new MqttClientUnsubscribeResult();
        }

        public async Task<MqttClientPublishResult> PublishAsync(MqttApplicationMessage message, CancellationToken cancellationToken)
        {
            List<byte> body = new List<byte>();
            AddString(body, message.Topic);
            int qos = (int)message.QualityOfServiceLevel;
            byte header = (byte)(0x30 | (qos << 1) | (message.Retain ? 1 : 0));
            if (qos == 0)
            {
                body.AddRange(message.Payload ?? new byte[0]);
                Send(header, body);
                return new MqttClientPublishResult();
            }
            ushort id = NextId();
            body.Add((byte)(id >> 8));
            body.Add((byte)id);
            body.AddRange(message.Payload ?? new byte[0]);
            // QoS 1 ends with PUBACK; QoS 2 with PUBCOMP after the read loop answered PUBREC with PUBREL.
            await SendAndWait(header, body, id);
            return new MqttClientPublishResult { PacketIdentifier = id };
        }

        public Task PingAsync(CancellationToken cancellationToken)
        {
            if (_connected)
                Send(0xC0, new List<byte>());
            return Task.FromResult(0);
        }

        public void Dispose()
        {
            _disposed = true;
            if (_keepAlive != null)
                _keepAlive.Dispose();
            try
            {
                if (_connected)
                    Send(0xE0, new List<byte>());
            }
            catch (Exception)
            {
            }
            _connected = false;
            if (_tcp != null)
                _tcp.Close();
        }

        private void ReadLoop()
        {
            Exception error = null;
            try
            {
                while (!_disposed)
                {
                    byte[] body = ReadPacket(out byte header);
                    int type = header >> 4;
                    if (type == 3)
                        Received(header, body);
                    else if (type == 5)
                        Send(0x62, new List<byte> { body[0], body[1] });
                    else if (type == 6)
                        Send(0x70, new List<byte> { body[0], body[1] });
                    else if (type == 4 || type == 7 || type == 9 || type == 11)
                        Complete((ushort)((body[0] << 8) | body[1]), body);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            _connected = false;
            lock (_pending)
            {
                foreach (TaskCompletionSource<byte[]> waiting in _pending.Values)
                    waiting.TrySetException(new IOException("MQTT connection lost"));
                _pending.Clear();
            }
            Func<MqttClientDisconnectedEventArgs, Task> disconnected = DisconnectedAsync;
            if (!_disposed && disconnected != null)
                Task.Run(() => disconnected(new MqttClientDisconnectedEventArgs { Exception = error }));
        }

        private void Received(byte header, byte[] body)
        {
            int topicLength = (body[0] << 8) | body[1];
            string topic = Encoding.UTF8.GetString(body, 2, topicLength);
            int qos = (header >> 1) & 3;
            int offset = 2 + topicLength;
            if (qos > 0)
            {
                byte[] id = { body[offset], body[offset + 1] };
                offset += 2;
                Send(qos == 1 ? (byte)0x40 : (byte)0x50, new List<byte>(id));
            }
            MqttApplicationMessage message = new MqttApplicationMessage { Topic = topic, Payload = Slice(body, offset), QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos, Retain = (header & 1) == 1 };
            Func<MqttApplicationMessageReceivedEventArgs, Task> handler = ApplicationMessageReceivedAsync;
            if (handler != null)
                Task.Run(() => handler(new MqttApplicationMessageReceivedEventArgs { ApplicationMessage = message }));
        }

        private ushort NextId()
        {
            int id = Interlocked.Increment(ref _packetId) % 65535;
            return (ushort)(id == 0 ? 1 : id);
        }

        private async Task<byte[]> SendAndWait(byte header, List<byte> body, ushort id)
        {
            TaskCompletionSource<byte[]> done = new TaskCompletionSource<byte[]>();
            lock (_pending)
                _pending[id] = done;
            Send(header, body);
            if (await Task.WhenAny(done.Task, Task.Delay(10000)) != done.Task)
            {
                lock (_pending)
                    _pending.Remove(id);
                throw new TimeoutException("No answer from the MQTT broker");
            }
            return await done.Task;
        }

        private void Complete(ushort id, byte[] body)
        {
            TaskCompletionSource<byte[]> done;
            lock (_pending)
            {
                if (!_pending.TryGetValue(id, out done))
                    return;
                _pending.Remove(id);
            }
            done.TrySetResult(body);
        }

        private void Send(byte header, List<byte> body)
        {
            List<byte> packet = new List<byte> { header };
            int length = body.Count;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                if (length > 0) digit |= 0x80;
                packet.Add(digit);
            } while (length > 0);
            packet.AddRange(body);
            lock (_writeLock)
            {
                _stream.Write(packet.ToArray(), 0, packet.Count);
                _stream.Flush();
            }
        }

        private byte[] ReadPacket(out byte header)
        {
            header = ReadByte();
            int length = 0, multiplier = 1;
            byte digit;
            do
            {
                digit = ReadByte();
                length += (digit & 127) * multiplier;
                multiplier *= 128;
            } while ((digit & 128) != 0);
            byte[] body = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = _stream.Read(body, read, length - read);
                if (n <= 0)
                    throw new IOException("MQTT connection closed");
                read += n;
            }
            return body;
        }

        private byte ReadByte()
        {
            int b = _stream.ReadByte();
            if (b < 0)
                throw new IOException("MQTT connection closed");
            return (byte)b;
        }

        private static void AddString(List<byte> body, string text)
        {
            AddBytes(body, Encoding.UTF8.GetBytes(text));
        }

        private static void AddBytes(List<byte> body, byte[] bytes)
        {
            body.Add((byte)(bytes.Length >> 8));
            body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private static byte[] Slice(byte[] bytes, int offset)
        {
            byte[] rest = new byte[Math.Max(0, bytes.Length - offset)];
            Array.Copy(bytes, offset, rest, 0, rest.Length);
            return rest;
        }
    }
}
