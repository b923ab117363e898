using BellaLix.MIPPlugin.SmartRC.Logging;
using SELRANO.BrateVik.Common.Tunnel;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Win32;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class SmartRCTunnelClient : IDisposable
    {
        private readonly HTTPServer _httpServer;
        private readonly SmartRCController _rcController;
        private CancellationTokenSource _cts;
        private readonly object _lifecycleLock = new object();

        private bool _isTunnelEnabled = false;
        private string _controllerHost = string.Empty;
        private int _controllerPort = 7911;
        private string _controllerUser = string.Empty;
        private string _controllerPassword = string.Empty;

        private volatile bool _isSessionLocked = false;

        private int _inFlightScreenshotCount = 0;
        private readonly string _idStoragePath = Path.Combine(HTTPServer.SELF_CERT_PATH, "tunnel_instance.id");

        public Guid AssignedInstanceId { get; private set; } = Guid.Empty;
        public bool IsConnected { get; private set; } = false;
        private TcpClient _activeTcpClient;

        public SmartRCTunnelClient(HTTPServer httpServer, SmartRCController rcController)
        {
            _httpServer = httpServer;
            _rcController = rcController;
            LoadPersistedInstanceId();
            SystemEvents.SessionSwitch += OnSessionSwitch;
        }


        public void ApplyConfiguration(bool enabled, string host, int port, string username, string password)
        {
            bool credentialsChanged =
                _isTunnelEnabled != enabled ||
                !string.Equals(_controllerHost, host ?? string.Empty, StringComparison.OrdinalIgnoreCase) ||
                _controllerPort != port ||
                !string.Equals(_controllerUser, username ?? string.Empty, StringComparison.Ordinal) ||
                !string.Equals(_controllerPassword, password ?? string.Empty, StringComparison.Ordinal);

            _isTunnelEnabled = enabled;
            _controllerHost = (host ?? string.Empty).Trim();
            _controllerPort = port > 0 ? port : 7911;
            _controllerUser = username ?? string.Empty;
            _controllerPassword = password ?? string.Empty;

            if (!_isTunnelEnabled || string.IsNullOrWhiteSpace(_controllerHost))
            {
                StopTunnel();
            }
            else if (credentialsChanged || _cts == null || _cts.IsCancellationRequested)
            {
                RestartTunnel();
            }
        }

        public void StartTunnel()
        {
            lock (_lifecycleLock)
            {
                if (!(_isTunnelEnabled && !string.IsNullOrWhiteSpace(_controllerHost)) || _isSessionLocked) return;

                StopTunnelInternal();

                _cts = new CancellationTokenSource();
                CancellationToken token = _cts.Token;
                Task.Run(() => RunTunnelLoopAsync(token));
            }
        }

        public void StopTunnel()
        {
            lock (_lifecycleLock)
            {
                StopTunnelInternal();
            }
        }

        public void RestartTunnel()
        {
            StopTunnel();
            StartTunnel();
        }

        private void StopTunnelInternal()
        {
            IsConnected = false;
            try { _cts?.Cancel(); } catch { }
            try { _activeTcpClient?.Close(); } catch { }
            _activeTcpClient = null;
        }

        private void OnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (_httpServer.CloseSocketOnWindowsLock)
            {
                if (e.Reason == SessionSwitchReason.SessionLock)
                {
                    _isSessionLocked = true;
                    StopTunnel();
                }
                else if (e.Reason == SessionSwitchReason.SessionUnlock)
                {
                    _isSessionLocked = false;
                    StartTunnel();
                }
            }
        }

        private void LoadPersistedInstanceId()
        {
            try
            {
                if (File.Exists(_idStoragePath))
                {
                    string idStr = File.ReadAllText(_idStoragePath).Trim();
                    if (Guid.TryParse(idStr, out Guid parsedId))
                    {
                        AssignedInstanceId = parsedId;
                    }
                }
            }
            catch { }
        }

        private void SavePersistedInstanceId(Guid id)
        {
            try
            {
                AssignedInstanceId = id;
                string dir = Path.GetDirectoryName(_idStoragePath);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(_idStoragePath, id.ToString());
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Failed to save tunnel_instance.id: " + ex.Message, false, true);
            }
        }

        private static readonly string[] KnownInternalIssuers = new[]
        {
            "CN=SmartRC Controller Root CA",
            "CN=SmartRC Root CA",
            "CN=SmartRC",
            "CN=MySslSocketCertificate"
        };

        private static bool ValidateControllerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None) return true;
            if (certificate == null) return false;

            var cert2 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);

            DateTime now = DateTime.Now;
            if (now < cert2.NotBefore || now > cert2.NotAfter) return false;

            if (cert2.PublicKey?.Key == null || cert2.PublicKey.Key.KeySize < 2048) return false;

            string sigAlg = cert2.SignatureAlgorithm?.FriendlyName ?? string.Empty;
            if (sigAlg.IndexOf("md5", StringComparison.OrdinalIgnoreCase) >= 0 || sigAlg.IndexOf("sha1", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }

            string issuer = cert2.Issuer ?? string.Empty;
            foreach (var knownIssuer in KnownInternalIssuers)
            {
                if (issuer.IndexOf(knownIssuer, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        private async Task RunTunnelLoopAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested && !_isSessionLocked)
            {
                TcpClient client = null;
                try
                {
                    client = new TcpClient { NoDelay = true };
                    _activeTcpClient = client;

                    Task connectTask = client.ConnectAsync(_controllerHost, _controllerPort);
                    Task timeoutTask = Task.Delay(5000, token);
                    if (await Task.WhenAny(connectTask, timeoutTask).ConfigureAwait(false) == timeoutTask)
                    {
                        throw new TimeoutException($"Connect to {_controllerHost}:{_controllerPort} timed out.");
                    }
                    await connectTask.ConfigureAwait(false);

                    using (var sslStream = new SslStream(client.GetStream(), false, ValidateControllerCertificate))
                    {
                        var protocols = SslProtocols.Tls12 | SslProtocols.Tls13;
                        await sslStream.AuthenticateAsClientAsync(_controllerHost, null, protocols, checkCertificateRevocation: false).ConfigureAwait(false);

                        string credentials = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_controllerUser + ":" + _controllerPassword));
                        string httpUpgrade = "POST /api/smartrc/tunnel HTTP/1.1\r\n" +
                                             $"Host: {_controllerHost}:{_controllerPort}\r\n" +
                                             "Authorization: Basic " + credentials + "\r\n" +
                                             "Connection: Upgrade\r\n" +
                                             "Upgrade: SmartRCTunnel/1.0\r\n\r\n";

                        byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(httpUpgrade);
                        await sslStream.WriteAsync(headerBytes, 0, headerBytes.Length, token).ConfigureAwait(false);
                        await sslStream.FlushAsync(token).ConfigureAwait(false);

                        string statusLine = await ReadHttpLineAsync(sslStream, token).ConfigureAwait(false);
                        if (statusLine == null || !statusLine.Contains("200"))
                        {
                            Logging.Logging.getLoggingInstance().printOut($"SmartRC Tunnel rejected by Controller ({_controllerHost}:{_controllerPort}): {statusLine}", false, true);
                            await Task.Delay(5000, token).ConfigureAwait(false);
                            continue;
                        }

                        while (!string.IsNullOrWhiteSpace(await ReadHttpLineAsync(sslStream, token).ConfigureAwait(false))) { }

                        var writeLock = new SemaphoreSlim(1, 1);

                        string regXml = BuildRegistrationXml();
                        await SmartRCTunnelProtocol.WriteFrameAsync(sslStream, TunnelFrame.FromString(TunnelFrameType.RegisterRequest, Guid.NewGuid(), regXml), writeLock, token).ConfigureAwait(false);

                        TunnelFrame regResp = await SmartRCTunnelProtocol.ReadFrameAsync(sslStream, token).ConfigureAwait(false);
                        if (regResp == null || regResp.FrameType != TunnelFrameType.RegisterResponse)
                        {
                            throw new IOException("Controller did not return RegisterResponse.");
                        }

                        ParseRegistrationResponse(regResp.GetPayloadAsString());

                        IsConnected = true;
                        Logging.Logging.getLoggingInstance().printOut($"SmartRC Tunnel connected to {_controllerHost}:{_controllerPort} (InstanceId: {AssignedInstanceId})", false, true);

                        using (var sessionCts = CancellationTokenSource.CreateLinkedTokenSource(token))
                        {
                            Task heartbeatTask = PushDisplayStatusHeartbeatsAsync(sslStream, writeLock, sessionCts.Token);
                            Task receiveTask = ReceiveControllerCommandsAsync(sslStream, writeLock, sessionCts.Token);

                            await Task.WhenAny(heartbeatTask, receiveTask).ConfigureAwait(false);
                            sessionCts.Cancel();
                        }
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception ex)
                {
                    if (IsConnected)
                    {
                        Logging.Logging.getLoggingInstance().printOut($"SmartRC Tunnel lost connection to {_controllerHost}:{_controllerPort} ({ex.Message}). Retrying...", false, true);
                    }
                }
                finally
                {
                    IsConnected = false;
                    try { client?.Close(); } catch { }
                }

                if (!token.IsCancellationRequested && !_isSessionLocked)
                {
                    try { await Task.Delay(3000, token).ConfigureAwait(false); } catch { break; }
                }
            }
        }

        private string BuildRegistrationXml()
        {
            string hostName = Dns.GetHostName();
            string ips = string.Empty;
            try
            {
                ips = string.Join(",", Dns.GetHostAddresses(hostName)
                                          .Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                                          .Select(ip => ip.ToString()));
            }
            catch { }

            int screens = System.Windows.Forms.Screen.AllScreens.Length;
            string smartRcVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            var doc = new XmlDocument();
            var root = doc.CreateElement("smartrcregister");
            root.SetAttribute("instanceid", AssignedInstanceId.ToString());
            root.SetAttribute("hostname", hostName);
            root.SetAttribute("ips", ips);
            root.SetAttribute("legacyport", _httpServer.ServerPort.ToString());
            root.SetAttribute("monitors", screens.ToString());
            root.SetAttribute("version", smartRcVersion);

            doc.AppendChild(root);
            return doc.OuterXml;
        }

        private void ParseRegistrationResponse(string xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            XmlNode root = doc.SelectSingleNode("smartrcregisterresponse");
            if (root != null && root.Attributes["assignedid"] != null)
            {
                if (Guid.TryParse(root.Attributes["assignedid"].InnerText, out Guid assignedId))
                {
                    if (assignedId != Guid.Empty && assignedId != AssignedInstanceId)
                    {
                        SavePersistedInstanceId(assignedId);
                    }
                }
            }
        }

        private async Task PushDisplayStatusHeartbeatsAsync(Stream stream, SemaphoreSlim writeLock, CancellationToken token)
        {
            string lastSentXml = string.Empty;
            int ticksSinceLastSend = 0;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    string currentStatusXml = _rcController.getSystemInfo();
                    if (!string.IsNullOrEmpty(currentStatusXml))
                    {
                        if (!string.Equals(currentStatusXml, lastSentXml, StringComparison.Ordinal) || ticksSinceLastSend >= 30)
                        {
                            lastSentXml = currentStatusXml;
                            ticksSinceLastSend = 0;
                            var frame = TunnelFrame.FromString(TunnelFrameType.HeartbeatStatus, AssignedInstanceId, currentStatusXml);
                            await SmartRCTunnelProtocol.WriteFrameAsync(stream, frame, writeLock, token).ConfigureAwait(false);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (IOException)
                {
                    break;
                }
                catch { }

                ticksSinceLastSend++;
                await Task.Delay(500, token).ConfigureAwait(false);
            }
        }

        private async Task ReceiveControllerCommandsAsync(Stream stream, SemaphoreSlim writeLock, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TunnelFrame incoming = await SmartRCTunnelProtocol.ReadFrameAsync(stream, token).ConfigureAwait(false);
                if (incoming == null)
                {
                    break;
                }

                _ = Task.Run(async () =>
                {
                    try
                    {
                        if (incoming.FrameType == TunnelFrameType.XmlCommandRequest)
                        {
                            string cmdXml = incoming.GetPayloadAsString();
                            string respXml = HTTPServerProcessor.ExecuteXmlCommandDirect(_httpServer, cmdXml, false);

                            var replyFrame = TunnelFrame.FromString(TunnelFrameType.XmlCommandResponse, incoming.CorrelationId, respXml);
                            await SmartRCTunnelProtocol.WriteFrameAsync(stream, replyFrame, writeLock, token).ConfigureAwait(false);
                        }
                        else if (incoming.FrameType == TunnelFrameType.ScreenshotRequest)
                        {
                            byte[] jpegBytes = new byte[0];
                            if (Interlocked.Increment(ref _inFlightScreenshotCount) <= 2)
                            {
                                try
                                {
                                    string[] parts = incoming.GetPayloadAsString().Split('|');
                                    int w = (parts.Length > 0 && int.TryParse(parts[0], out int pw) && pw > 0) ? pw : 800;
                                    int h = (parts.Length > 1 && int.TryParse(parts[1], out int ph) && ph > 0) ? ph : 450;
                                    bool cursor = (parts.Length > 2 && bool.TryParse(parts[2], out bool pc)) ? pc : true;
                                    int screenIdx = (parts.Length > 3 && int.TryParse(parts[3], out int ps) && ps >= 0) ? ps : 0;

                                    jpegBytes = Screen.CaptureJpegBytes(w, h, cursor, screenIdx, 65L);
                                }
                                catch (Exception capEx)
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Tunnel screenshot capture error: " + capEx.Message, false, true);
                                }
                            }
                            Interlocked.Decrement(ref _inFlightScreenshotCount);

                            var replyFrame = new TunnelFrame
                            {
                                FrameType = TunnelFrameType.ScreenshotResponse,
                                CorrelationId = incoming.CorrelationId,
                                Payload = jpegBytes ?? new byte[0]
                            };
                            await SmartRCTunnelProtocol.WriteFrameAsync(stream, replyFrame, writeLock, token).ConfigureAwait(false);
                        }
                        else if (incoming.FrameType == TunnelFrameType.Ping)
                        {
                            var pong = new TunnelFrame { FrameType = TunnelFrameType.Pong, CorrelationId = incoming.CorrelationId };
                            await SmartRCTunnelProtocol.WriteFrameAsync(stream, pong, writeLock, token).ConfigureAwait(false);
                        }
                        else if (incoming.FrameType == TunnelFrameType.RegisterResponse)
                        {
                            ParseRegistrationResponse(incoming.GetPayloadAsString());
                            Logging.Logging.getLoggingInstance().printOut($"SmartRC Tunnel InstanceId updated by Controller to: {AssignedInstanceId}", false, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Tunnel command execution error: " + ex.Message, false, true);
                    }
                }, token);
            }
        }

        private static async Task<string> ReadHttpLineAsync(Stream stream, CancellationToken token)
        {
            var bytes = new System.Collections.Generic.List<byte>(128);
            var b = new byte[1];
            while (true)
            {
                int n = await stream.ReadAsync(b, 0, 1, token).ConfigureAwait(false);
                if (n == 0) return bytes.Count == 0 ? null : System.Text.Encoding.UTF8.GetString(bytes.ToArray());
                if (b[0] == 0x0A)
                {
                    if (bytes.Count > 0 && bytes[bytes.Count - 1] == 0x0D) bytes.RemoveAt(bytes.Count - 1);
                    return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
                }
                bytes.Add(b[0]);
                if (bytes.Count > 8192) throw new InvalidDataException("HTTP line too long.");
            }
        }

        public void Dispose()
        {
            SystemEvents.SessionSwitch -= OnSessionSwitch;
            StopTunnel();
        }
    }
}
