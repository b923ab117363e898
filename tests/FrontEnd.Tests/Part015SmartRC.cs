using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using BellaLix.MIPPlugin.SmartRC;
using BellaLix.MIPPlugin.SmartRC.Background;
using BellaLix.MIPPlugin.SmartRC.HostSecurity;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using SELRANO.BrateVik.Common.Tunnel;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 015, the Smart RC plug-in. The definition's Init cannot run under Mono (its settings
    /// panel holds a WPF control), so the background plug-in is made as Init makes it. No licence
    /// can be had, so the plug-in keeps its server and tunnel off; the server tests begin behind that check
    /// with the controller and server the plug-in creates once licensed.
    /// </summary>
    [Collection("registry")]
    public class Part015SmartRC : IDisposable
    {
        private readonly List<HTTPServer> _servers = new List<HTTPServer>();

        public Part015SmartRC()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
        }

        public void Dispose()
        {
            foreach (HTTPServer server in _servers)
            {
                server.TunnelClient.Dispose();
                server.stopListening();
                server.SmartRCController.StopInfoUpdate();
            }
        }

        #region helpers

        private HTTPServer Start(Action<HTTPServer> configure = null)
        {
            HTTPServer server = new HTTPServer(new SmartRCController(new SynchronizationContext(), true));
            // A port the system hands out now: a fixed one may still hold connections of a run before.
            server.ServerPort = Part001DeviceRuntime.FreePort();
            server.IsEnabled = true;
            configure?.Invoke(server);
            server.startListening();
            _servers.Add(server);
            for (int i = 0; i < 50; i++)
            {
                try { using (new TcpClient("127.0.0.1", server.ServerPort)) return server; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            return server;
        }

        private static string Send(HTTPServer server, string request)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", server.ServerPort))
            {
                client.ReceiveTimeout = 15000;
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }

        private static string Get(HTTPServer server, string path, string user = null, string password = null)
        {
            string authorization = user == null ? "" : "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)) + "\r\n";
            return Send(server, "GET /" + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n" + authorization + "Connection: close\r\n\r\n");
        }

        private static string Body(string response)
        {
            return response.Substring(response.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4);
        }

        private static string Xml(HTTPServer server, string request, int monitor = 0, string body = "", string extra = "", string authorization = null)
        {
            return Send(server, "<?xml version=\"1.0\"?><videowallcommand" + (authorization != null ? " authorization=\"" + authorization + "\"" : "")
                + "><systeminit version=\"6.0\" request=\"" + request + "\" monitorid=\"" + monitor + "\" " + extra + "/>" + body + "</videowallcommand>");
        }

        private static string Camera(string id, int index = -1)
        {
            return "<viewItem type=\"camera\" id=\"" + id + "\" name=\"\"" + (index >= 0 ? " index=\"" + index + "\"" : "") + " />";
        }

        private const string Entrance = "20000000-0000-0000-0000-000000000001";
        private const string Parking = "20000000-0000-0000-0000-000000000002";
        private const string Lobby = "20000000-0000-0000-0000-000000000003";

        #endregion

        [Fact]
        public void Plugin_without_licence_keeps_the_server_and_the_tunnel_off_and_says_why()
        {
            // The server is enabled in the options the background plug-in reads (the options dialog's store).
            SmartRCConfigUpdate update = new SmartRCConfigUpdate();
            SmartRCOptionsDialogPlugin dialog = new SmartRCOptionsDialogPlugin(update);
            dialog.SetProperty("Enable", "True");
            dialog.SetProperty("Port", "47098");
            // And the tunnel to a controller, here a listener on loopback, reopened on a session unlock.
            TcpListener controller = new TcpListener(IPAddress.Loopback, 0);
            controller.Start();
            dialog.SetProperty("UseControllerTunnel", "True");
            dialog.SetProperty("ControllerHost", "127.0.0.1");
            dialog.SetProperty("ControllerPort", ((IPEndPoint)controller.LocalEndpoint).Port.ToString());
            dialog.SetProperty("CloseSocketOnWinLock", "True");
            dialog.SaveProperties(true);

            SmartRCBackgroundPlugin plugin = new SmartRCBackgroundPlugin(update);
            int shown = ClientControl.Instance.ShownMessages.Count;
            plugin.Init();
            try
            {
                HTTPServer server = (HTTPServer)typeof(SmartRCBackgroundPlugin).GetField("_httpServer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
                Assert.Equal(47098, server.ServerPort);
                Assert.False(server.IsEnabled);
                Assert.False(server.IsRunning);
                Assert.Contains(ClientControl.Instance.ShownMessages.Skip(shown), m => m.Message.Contains("Trial License has expired"));
                typeof(SmartRCTunnelClient).GetMethod("OnSessionSwitch", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(server.TunnelClient, new object[] { null, new Microsoft.Win32.SessionSwitchEventArgs(Microsoft.Win32.SessionSwitchReason.SessionUnlock) });
                Thread.Sleep(1000);
                Assert.False(controller.Pending());

                // A saved change that enables the server is refused the same way; the rest applies.
                update.SendUpdateEvent(new SmartRCConfigUpdateEventArgs(true, 47099, false, true, true, true, false, false, "", "", "", true, "", false, "", ""));
                Assert.Equal(47099, server.ServerPort);
                Assert.False(server.IsEnabled);

                SmartRCLicense licence = new SmartRCLicense();
                Assert.True(licence.TrialExpired);
                Assert.False(licence.getCurrentClientLicensed(SmartRCLicense.getLocalIPHostEntry().HostName + ":47098"));
            }
            finally
            {
                plugin.Close();
                controller.Stop();
            }
        }

        [Fact]
        public void Command_list_and_pages_are_served()
        {
            HTTPServer server = Start();
            XmlDocument list = new XmlDocument();
            list.LoadXml(Body(Get(server, "groupedinfo.xml")));
            List<XmlNode> commands = list.SelectNodes("smartrc/rccmd").Cast<XmlNode>().ToList();
            Assert.Equal("group", commands[0].Attributes["cmdtype"].Value);
            Assert.Contains(commands, c => c.Attributes["cmd"].Value == "selectview?name=Shared.Overview 2x2&playsound=false");
            Assert.Contains(commands, c => c.Attributes["cmd"].Value == "ptzcmd?pres&camera=Camera Lobby&preset=Lobby Door");
            Assert.Contains(commands, c => c.Attributes["cmd"].Value == "sendviewto?name=Shared.Single Entrance&screen=Screen 2&playsound=false");

            Assert.Contains("sample/smart_rc_live.html", Get(server, ""));
            Assert.Contains("selectview?name=", Get(server, "info.html"));
            Assert.StartsWith("HTTP/1.1 404", Get(server, "../../web/index.html"));
            server.ShowMethodInformationPage = false;
            Assert.Contains("is disabled", Get(server, "info.html"));
        }

        [Fact]
        public void Views_are_selected_sent_and_closed()
        {
            HTTPServer server = Start();
            Assert.Equal("OK", Body(Get(server, "selectview?name=Shared.Overview%202x2&playsound=false")));
            string shown = Xml(server, "displayinfo", 0);
            Assert.Contains("name=\"Overview 2x2\"", shown);
            Assert.Contains("name=\"Camera Parking\" id=\"" + Parking + "\" index=\"1\"", shown);
            Assert.Equal("NOK", Body(Get(server, "selectview?name=Shared.Nothing")));

            Assert.Equal("OK", Body(Get(server, "sendviewto?name=Shared.Single%20Entrance&screen=Screen%202&playsound=false")));
            Assert.Contains("name=\"Single Entrance\"", Xml(server, "displayinfo", 1));
            Func<int> windowsOnScreen2 = () => Configuration.Instance.GetItemsByKind(Kind.Window).Count(w => w.Name == "Window on Screen 2");
            int open = windowsOnScreen2();
            Assert.Equal("OK", Body(Get(server, "closescreenwindow?screen=Screen%202")));
            Assert.Equal(open - 1, windowsOnScreen2());
        }

        [Fact]
        public void Live_requests_build_insert_reset_and_normalize_views()
        {
            HTTPServer server = Start();
            Get(server, "selectview?name=Shared.Overview%202x2&playsound=false");
            Assert.Equal("OK", Xml(server, "live", 0, "<matrixcommand videolayout=\"-1\" replace=\"1\">" + Camera(Lobby, 3) + "</matrixcommand>"));
            Assert.Contains("id=\"" + Lobby + "\" index=\"3\"", Xml(server, "displayinfo", 0));
            Assert.Equal("OK", Xml(server, "resetview", 0));
            Assert.Contains("id=\"" + Guid.Empty + "\" index=\"3\"", Xml(server, "displayinfo", 0));
            Assert.StartsWith("NOK Set item in index 9", Xml(server, "live", 0, "<matrixcommand videolayout=\"-1\" replace=\"1\">" + Camera(Lobby, 9) + "</matrixcommand>"));

            // A dynamic view on screen 1, shown for a while, then the view before it again.
            Assert.Equal("OK", Xml(server, "live", 1, "<matrixcommand videolayout=\"-1\" storeactualview=\"1\">" + Camera(Parking) + Camera(Lobby) + "</matrixcommand>"));
            string status = Xml(server, "systeminfo", 1);
            Assert.Contains("viewname=\"SmartRC Dynamic View\"", status);
            Assert.Contains("<viewItem type=\"camera\" id=\"" + Parking + "\"", status);
            Assert.Equal(2, Xml(server, "displayinfo", 1).Split(new[] { "type=\"camera\"" }, StringSplitOptions.None).Length - 1);
            Assert.Equal("OK", Xml(server, "normalize", 1, "<normalizecommand/>"));
        }

        [Fact]
        public void A_carousel_reports_its_show_times_in_milliseconds_as_it_was_given()
        {
            HTTPServer server = Start();
            Assert.Equal("OK", Xml(server, "live", 1, "<matrixcommand videolayout=\"-1\"><viewItem type=\"carroussel\"><carrousselItem id=\"" + Parking + "\" time=\"5000\"/></viewItem></matrixcommand>"));
            Assert.Contains("<carrousselItem id=\"" + Parking + "\" time=\"5000\" />", Xml(server, "systeminfo", 1));
        }

        [Fact]
        public void A_log_line_that_cannot_be_written_is_given_up_after_one_retry()
        {
            // The log folder is missing: the write is retried once and then dropped, instead of
            // recursing until the stack overflows.
            BellaLix.MIPPlugin.SmartRC.Logging.Logging log = BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance();
            log.printOut("log set up");
            FieldInfo folder = typeof(BellaLix.MIPPlugin.SmartRC.Logging.Logging).GetField("logDirectory", BindingFlags.Instance | BindingFlags.NonPublic);
            object logDirectory = folder.GetValue(log);
            folder.SetValue(log, Path.Combine(Path.GetTempPath(), "frontend-tests-no-such-folder", "logs") + Path.DirectorySeparatorChar);
            try
            {
                log.printOut("door alarm");
            }
            finally
            {
                folder.SetValue(log, logDirectory);
            }
        }

        [Fact]
        public void A_source_reason_repeated_within_seconds_is_not_executed_again()
        {
            HTTPServer server = Start();
            string live = "<matrixcommand videolayout=\"-1\">{0}</matrixcommand>";
            Assert.Equal("OK", Xml(server, "live", 1, string.Format(live, Camera(Entrance)), "sourcereason=\"door alarm\""));
            Assert.Equal("OK", Xml(server, "live", 1, string.Format(live, Camera(Parking)), "sourcereason=\"door alarm\""));
            string shown = Xml(server, "displayinfo", 1);
            Assert.Contains(Entrance, shown);
            Assert.DoesNotContain(Parking, shown);
        }

        [Fact]
        public void Playback_ptz_messages_and_application_commands_reach_the_client()
        {
            HTTPServer server = Start();
            string hourAgo = DateTimeUtil.ConvertDateTimeToString(DateTime.Now.AddHours(-1));
            Assert.Equal("OK " + hourAgo, Body(Get(server, "playbackcmd?goto&datetime=" + Uri.EscapeDataString(hourAgo))));
            Assert.Equal(hourAgo, DateTimeUtil.ConvertDateTimeToString(ClientControl.Instance.PlaybackTime));
            Assert.Equal("NOK", Body(Get(server, "playbackcmd?fastforward")));

            Get(server, "selectview?name=Shared.Overview%202x2&playsound=false");
            Assert.Equal("OK", Body(Get(server, "selectitem?cameraname=Camera%20Entrance")));
            Assert.Equal("OK", Body(Get(server, "ptzcmd?ptz&direction=up")));
            Assert.Equal("NOK", Body(Get(server, "ptzcmd?ptz&direction=sideways")));
            Assert.Equal("OK", Body(Get(server, "ptzcmd?pres&camera=Camera%20Lobby&preset=Lobby%20Door")));
            Assert.Equal("NOK", Body(Get(server, "ptzcmd?pres&camera=Camera%20Lobby&preset=Roof")));

            bool fullScreen = ClientControl.Instance.FullScreen;
            Assert.Equal("OK", Body(Get(server, "appcmd?togglefullscreen")));
            Assert.Equal(!fullScreen, ClientControl.Instance.FullScreen);
            Assert.Equal("NOK", Body(Get(server, "appcmd?dance")));
            Assert.Equal("OK", Body(Get(server, "sendmsg?msg=Shift%20change&priority=1")));
            Assert.Equal("Shift change", ClientControl.Instance.ShownMessages.Last().Message);
        }

        [Fact]
        public void Export_is_queued_and_reports_until_done()
        {
            HTTPServer server = Start();
            string folder = Path.Combine(Path.GetTempPath(), "frontend-tests-export");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            string answer = Body(Get(server, "export?type=DB&cameras=Camera%20Lobby;&starttime=60&endtime=now&path=" + Uri.EscapeDataString(folder) + "&filename=Proj"));
            Assert.Contains("100% Export finished, Project Created", answer);
            Assert.Contains("Camera Lobby", File.ReadAllText(Path.Combine(folder, "Proj", "export.xml")));
            Assert.Equal("NOK export was not queued", Body(Get(server, "export?type=DB&cameras=current&starttime=60&endtime=now&path=/&filename=Proj")).Trim());
        }

        [Fact]
        public void Basic_and_xml_authorization_guard_the_commands()
        {
            HTTPServer server = Start(s => { s.UseHTTPAuthorization = true; s.UseXMLAuthorization = true; s.UserName = "rc"; s.PassWord = "secret"; });
            string refused = Get(server, "groupedinfo.xml");
            Assert.StartsWith("HTTP/1.1 401", refused);
            Assert.Contains("WWW-Authenticate: Basic", refused);
            Assert.StartsWith("HTTP/1.1 401", Get(server, "groupedinfo.xml", "rc", "wrong"));
            Assert.StartsWith("HTTP/1.1 200", Get(server, "groupedinfo.xml", "rc", "secret"));

            Assert.Equal("NOK Authentication failed!", Xml(server, "systeminfo"));
            Assert.StartsWith("<videowallcommand", Xml(server, "systeminfo", authorization: Convert.ToBase64String(Encoding.UTF8.GetBytes("rc:secret"))));
        }

        [Fact]
        public void Hosts_outside_the_allowed_list_are_blocked()
        {
            HTTPServer blocked = Start(s => { s.AllowAllHosts = false; s.AllowedHostList = "10.0.0.1-10.0.0.9|HN:host.invalid"; });
            Assert.StartsWith("HTTP/1.1 403", Get(blocked, "groupedinfo.xml"));
            Assert.Equal("BLOCKED", Xml(blocked, "systeminfo"));
            HTTPServer allowed = Start(s => { s.AllowAllHosts = false; s.AllowedHostList = "127.0.0.1-127.0.0.3"; });
            Assert.StartsWith("HTTP/1.1 200", Get(allowed, "groupedinfo.xml"));

            Assert.Equal(HostCredentials.fullAccess, AllowedHostRange.CheckCredentialsOfIP(IPAddress.Parse("::ffff:10.0.0.5"), "10.0.0.1-10.0.0.9"));
            Assert.Equal(HostCredentials.blocked, AllowedHostRange.CheckCredentialsOfIP(IPAddress.Parse("10.0.0.10"), "10.0.0.1-10.0.0.9"));
            Assert.Equal(HostCredentials.blocked, AllowedHostRange.CheckCredentialsOfIP(IPAddress.Loopback, ""));
        }

        [Fact]
        public void Wrong_protocol_disabled_interfaces_and_bad_requests_are_answered()
        {
            HTTPServer server = Start();
            Assert.StartsWith("NOK PROTOCOL ERROR", Send(server, "<videowallcommand><systeminit request="));
            Assert.Equal("NOK PROTOCOL ERROR: no videowallcommand", Send(server, "<hello/>"));
            Assert.Equal("NOK Unknown request bogus", Xml(server, "bogus"));
            Assert.Equal("NOK Layout not found", Xml(server, "setlayout"));
            server.XMLEnabled = false;
            Assert.Equal("NOK XML interface is disabled", Xml(server, "systeminfo"));
            server.HttpEnabled = false;
            Assert.StartsWith("HTTP/1.1 403", Get(server, "groupedinfo.xml"));

            // SSL on: plain text is answered in plain text.
            HTTPServer tls = Start(s => s.UseSSL = true);
            Assert.StartsWith("NOK PROTOCOL ERROR", Xml(tls, "systeminfo"));
        }

        [Fact]
        public void Display_status_subscription_pushes_each_change()
        {
            HTTPServer server = Start();
            using (TcpClient client = new TcpClient("127.0.0.1", server.ServerPort))
            {
                client.ReceiveTimeout = 15000;
                NetworkStream stream = client.GetStream();
                byte[] request = Encoding.UTF8.GetBytes("<videowallcommand><systeminit request=\"displaystatus\" monitorid=\"1\" subscribe=\"Yes\"/></videowallcommand>");
                stream.Write(request, 0, request.Length);
                StringBuilder received = new StringBuilder();
                byte[] buffer = new byte[65536];
                received.Append(Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                Assert.DoesNotContain(Lobby, received.ToString());
                Assert.Equal("OK", Xml(server, "live", 1, "<matrixcommand videolayout=\"-1\">" + Camera(Lobby) + "</matrixcommand>"));
                while (!received.ToString().Contains("<viewItem type=\"camera\" id=\"" + Lobby + "\""))
                    received.Append(Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
            }
        }

        [Fact]
        public void Session_lock_closes_and_unlock_reopens_the_listener_when_set()
        {
            HTTPServer server = Start(s => s.CloseSocketOnWindowsLock = true);
            MethodInfo sessionSwitch = typeof(HTTPServer).GetMethod("SystemEvents_SessionSwitch", BindingFlags.Instance | BindingFlags.NonPublic);
            sessionSwitch.Invoke(server, new object[] { null, new Microsoft.Win32.SessionSwitchEventArgs(Microsoft.Win32.SessionSwitchReason.SessionLock) });
            Assert.False(server.IsRunning);
            Thread.Sleep(200);
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", server.ServerPort).Close());
            sessionSwitch.Invoke(server, new object[] { null, new Microsoft.Win32.SessionSwitchEventArgs(Microsoft.Win32.SessionSwitchReason.SessionUnlock) });
            Assert.True(server.IsRunning);
        }

        [Fact]
        public void Tunnel_registers_and_answers_the_controller()
        {
            // The tunnel reads the screens through WinForms on pool threads; under Mono WinForms must
            // first be set up on a test thread, or the later WinForms tests lose their message loop.
            Assert.NotEmpty(System.Windows.Forms.Screen.AllScreens);
            using (X509Certificate2 certificate = ControllerCertificate())
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                HTTPServer server = Start();
                server.TunnelClient.ApplyConfiguration(true, "127.0.0.1", port, "rc", "secret");
                var accepted = listener.AcceptTcpClientAsync();
                Assert.True(accepted.Wait(15000));
                using (TcpClient client = accepted.Result)
                using (SslStream ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                    string head = "";
                    while (!head.EndsWith("\r\n\r\n"))
                        head += (char)ssl.ReadByte();
                    Assert.StartsWith("POST /api/smartrc/tunnel HTTP/1.1", head);
                    Assert.Contains("Upgrade: SmartRCTunnel/1.0", head);
                    Assert.Contains("Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("rc:secret")), head);
                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nUpgrade: SmartRCTunnel/1.0\r\n\r\n");
                    ssl.Write(ok, 0, ok.Length);

                    SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
                    TunnelFrame register = SmartRCTunnelProtocol.ReadFrameAsync(ssl, CancellationToken.None).Result;
                    Assert.Equal(TunnelFrameType.RegisterRequest, register.FrameType);
                    Assert.Contains("legacyport=\"" + server.ServerPort + "\"", register.GetPayloadAsString());
                    Guid assigned = Guid.NewGuid();
                    SmartRCTunnelProtocol.WriteFrameAsync(ssl, TunnelFrame.FromString(TunnelFrameType.RegisterResponse, register.CorrelationId, "<smartrcregisterresponse assignedid=\"" + assigned + "\"/>"), writeLock, CancellationToken.None).Wait();

                    Guid command = Guid.NewGuid(), ping = Guid.NewGuid(), screenshot = Guid.NewGuid();
                    SmartRCTunnelProtocol.WriteFrameAsync(ssl, TunnelFrame.FromString(TunnelFrameType.XmlCommandRequest, command, "<videowallcommand><systeminit request=\"displayinfo\" monitorid=\"0\"/></videowallcommand>"), writeLock, CancellationToken.None).Wait();
                    SmartRCTunnelProtocol.WriteFrameAsync(ssl, new TunnelFrame { FrameType = TunnelFrameType.Ping, CorrelationId = ping }, writeLock, CancellationToken.None).Wait();
                    SmartRCTunnelProtocol.WriteFrameAsync(ssl, TunnelFrame.FromString(TunnelFrameType.ScreenshotRequest, screenshot, "320|180|false|0"), writeLock, CancellationToken.None).Wait();

                    Dictionary<TunnelFrameType, TunnelFrame> answers = new Dictionary<TunnelFrameType, TunnelFrame>();
                    while (answers.Count < 4)
                    {
                        TunnelFrame frame = SmartRCTunnelProtocol.ReadFrameAsync(ssl, CancellationToken.None).Result;
                        answers[frame.FrameType] = frame;
                    }
                    Assert.Equal(command, answers[TunnelFrameType.XmlCommandResponse].CorrelationId);
                    Assert.StartsWith("<cameralist", answers[TunnelFrameType.XmlCommandResponse].GetPayloadAsString());
                    Assert.Equal(ping, answers[TunnelFrameType.Pong].CorrelationId);
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, answers[TunnelFrameType.ScreenshotResponse].Payload.Take(2).ToArray());
                    Assert.StartsWith("<displaystatus", answers[TunnelFrameType.HeartbeatStatus].GetPayloadAsString());
                    Assert.Equal(assigned, server.TunnelClient.AssignedInstanceId);
                    Assert.True(server.TunnelClient.IsConnected);
                }
                listener.Stop();
            }
        }

        /// <summary>A self-signed controller certificate of the issuer the tunnel client trusts (made with BouncyCastle: Mono cannot make one).</summary>
        private static X509Certificate2 ControllerCertificate()
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var keys = Org.BouncyCastle.Security.GeneratorUtilities.GetKeyPairGenerator("RSA");
            keys.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, 2048));
            var pair = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            var name = new Org.BouncyCastle.Asn1.X509.X509Name("CN=SmartRC Controller Root CA");
            generator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(pair.Public);
            var certificate = generator.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WithRSA", pair.Private, random));
            var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("controller", new Org.BouncyCastle.Pkcs.AsymmetricKeyEntry(pair.Private), new[] { new Org.BouncyCastle.Pkcs.X509CertificateEntry(certificate) });
            using (MemoryStream pfx = new MemoryStream())
            {
                store.Save(pfx, "pw".ToCharArray(), random);
                return new X509Certificate2(pfx.ToArray(), "pw", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
