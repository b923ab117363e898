using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using BellaLix.MIPPlugin.SmartDisplayControl;
using BellaLix.MIPPlugin.SmartDisplayControl.Client;
using BellaLix.MIPPlugin.SmartDisplayControl.Configuration;
using BellaLix.MIPPlugin.SmartDisplayControl.Display;
using BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using Xunit;
using Monitor = BellaLix.MIPPlugin.SmartDisplayControl.Monitor;

namespace FrontEnd.Tests
{
    /// <summary>
    /// 014 as the Smart Client runs it. Its background plug-in and settings control hold WPF types,
    /// which do not load under Mono, so the configuration, the displays and their observers are used
    /// as the background plug-in's Init uses them (machine-dependent settings), and the peers (an
    /// X-Display or SmartRC on its port, the controller's REST API) are loopback listeners that record
    /// what 014 sends and answer in the form its code parses. They keep machine-wide state (the
    /// machine settings file and its DPAPI key), so they run in the collection of the other tests
    /// that do.
    /// </summary>
    [Collection("registry")]
    public class Part014SmartDisplayControl : IDisposable
    {
        private static readonly Guid Overview = new Guid("60000000-0000-0000-0000-000000000001");
        private static readonly Guid Entrance = new Guid("20000000-0000-0000-0000-000000000001");
        private static readonly Guid Parking = new Guid("20000000-0000-0000-0000-000000000002");
        private readonly List<X_Display> _displays = new List<X_Display>();

        /// <summary>A display's status reply: the 2x2 view with three cameras and its display options.</summary>
        private const string StatusReply =
            "<videowallcommand><systeminit version=\"6.0\" request=\"displaystatus\" monitorid=\"1\" />" +
            "<matrixcommand videolayout=\"4\" viewname=\"Overview 2x2\" viewid=\"60000000-0000-0000-0000-000000000001\">" +
            "<layout><rect x=\"0\" y=\"0\" w=\"500\" h=\"500\" /><rect x=\"500\" y=\"0\" w=\"500\" h=\"500\" /><rect x=\"0\" y=\"500\" w=\"500\" h=\"500\" /><rect x=\"500\" y=\"500\" w=\"500\" h=\"500\" /></layout>" +
            "<viewItem type=\"camera\" id=\"20000000-0000-0000-0000-000000000001\" /><viewItem type=\"camera\" id=\"20000000-0000-0000-0000-000000000002\" />" +
            "<viewItem type=\"camera\" id=\"20000000-0000-0000-0000-000000000003\" /><viewItem type=\"empty\" /></matrixcommand>" +
            "<systemconfig isfullscreen=\"true\" keepaspect=\"false\" showheader=\"true\" showindicator=\"false\" showframerate=\"false\" showcameraname=\"true\" " +
            "protocolversion=\"2.5\" formborderstyle=\"none\" audio=\"true\" playback=\"-1\" /></videowallcommand>";

        public Part014SmartDisplayControl()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
        }

        public void Dispose()
        {
            foreach (X_Display d in _displays)
                d.shutDown();
            DisplayControllerConfiguration.Close();
            LocalSettings.Instance.MachineDependent = false;
            LocalSettings.Instance.SaveLocalSettings();
        }

        private X_Display Display(string name, int port, bool smartRC, bool useAuth = false, string user = "", string pass = "")
        {
            X_Display d = new X_Display(Monitor.DisplayType.Smart_X_Display, name, Guid.NewGuid(), 1, 0, 0, true, "127.0.0.1", port, smartRC, false, useAuth, user, pass);
            _displays.Add(d);
            return d;
        }

        private static XmlElement Xml(string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(request.Substring(request.IndexOf("<videowallcommand", StringComparison.Ordinal)));
            return doc.DocumentElement;
        }

        private static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < ms)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void SettingsSaveStoresTheDisplayListThatTheMonitorWindowLoads()
        {
            DisplayControllerConfiguration config = DisplayControllerConfiguration.Instance(null);
            config.ControllerIp = "127.0.0.1";
            config.ControllerPort = 0;
            config.ControllerUser = "op";
            config.ControllerPass = "pw";
            X_Display direct = Display("Wall A", 4040, true, true, "admin", "secret");
            X_Display proxied = Display("Hall (M1)", 4040, true);
            proxied.UseControllerProxy = true;
            proxied.TargetControllerInstance = "Hall";
            config.MonitorInstances = new List<Monitor> { direct, proxied, new Monitor(Monitor.DisplayType.Primary, "Primary", Guid.NewGuid(), 0, 2, 1, false) };
            config.Save(true);

            DisplayControllerConfiguration.Close();
            config = DisplayControllerConfiguration.Instance(null);
            config.Load(true);

            Assert.Equal(new[] { "Wall A", "Hall (M1)", "Primary" }, config.MonitorInstances.Select(m => m.Name));
            X_Display a = (X_Display)config.MonitorInstances[0];
            X_Display hall = (X_Display)config.MonitorInstances[1];
            Assert.Equal(new object[] { 4040, false, true, "admin", "secret", false }, new object[] { a.MonitorPort, a.IsSSL, a.UseAuthentication, a.User, a.Password, a.UseControllerProxy });
            // A proxied tile goes to the controller: its port (0 stored as 7911), TLS and its credentials.
            Assert.Equal(new object[] { "127.0.0.1", 7911, true, true, "op", "pw", "Hall" }, new object[] { hall.MonitorIp, hall.MonitorPort, hall.IsSSL, hall.UseAuthentication, hall.User, hall.Password, hall.TargetControllerInstance });
            Monitor screen = config.MonitorInstances[2];
            Assert.Equal(new object[] { Monitor.DisplayType.Primary, 2, 1, false }, new object[] { screen.Type, screen.MonitorIndexColumn, screen.MonitorIndexRow, screen.MonitorVisible });
            // The machine copy is encrypted for this machine.
            Assert.DoesNotContain("Wall A", LocalSettings.Instance.DisplayInstancesConfiguration);
        }

        [Fact]
        public void SettingsSaveKeepsTheFramerateIndicatorAndKeepAspectOptions()
        {
            DisplayControllerConfiguration config = DisplayControllerConfiguration.Instance(null);
            X_Display wall = Display("Wall A", 4040, true);
            wall.AllowShowFramerate = false;
            wall.AllowShowIndcator = false;
            wall.AllowSwitchKeepAspect = false;
            config.MonitorInstances = new List<Monitor> { wall };
            config.Save(true);

            DisplayControllerConfiguration.Close();
            config = DisplayControllerConfiguration.Instance(null);
            config.Load(true);

            X_Display a = (X_Display)Assert.Single(config.MonitorInstances);
            Assert.Equal(new[] { false, false, false, true }, new[] { a.AllowShowFramerate, a.AllowShowIndcator, a.AllowSwitchKeepAspect, a.AllowShowHeader });
        }

        [Fact]
        public void AStoredConfigurationThatCannotBeReadGivesNoDisplays()
        {
            LocalSettings.Instance.MachineDependent = true;
            LocalSettings.Instance.DisplayInstancesConfiguration = "not encrypted";
            LocalSettings.Instance.SaveLocalSettings();
            DisplayControllerConfiguration config = DisplayControllerConfiguration.Instance(null);
            config.MonitorInstances.Add(new Monitor(Monitor.DisplayType.Primary, "old", Guid.NewGuid(), 0, 0, 0, true));

            config.Load(true);

            Assert.Empty(config.MonitorInstances);
        }

        [Fact]
        public void TheObserverInitializesTheDisplayAndPollsItsStatus()
        {
            using (Peer display = Peer.Raw(r => r.Contains("\"displaystatus\"") ? StatusReply : "OK"))
            {
                X_Display d = Display("Wall A", display.Port, false);
                d.InitializeObserver(true);

                Assert.Equal("systeminfo", Xml(display.Next()).SelectSingleNode("systeminit").Attributes["request"].Value);
                XmlElement poll = Xml(display.Next());
                Assert.Equal(new[] { "displaystatus", "Yes", "1" }, new[] { "request", "subscribe", "monitorid" }.Select(a => poll.SelectSingleNode("systeminit").Attributes[a].Value));
                // The status is taken in one reply but set field by field: wait for its last fields too.
                WaitFor(() => d.CurrentDisplayedCameras.Count == 4 && d.ProtocolVersion == 2.5f && d.CurrentGenericAudioStatus);
                Assert.Equal(new object[] { Entrance, Parking }, d.CurrentDisplayedCameras.Take(2).Select(c => (object)((PresetCam)c).CameraGuid));
                Assert.Equal("Empty", d.CurrentDisplayedCameras[3]);
                Assert.Equal(new object[] { true, "Overview 2x2", Overview, 4, true, 2.5f, System.Windows.Forms.FormBorderStyle.None, true },
                    new object[] { d.Initialized, d.CurrentDisplayedViewName, d.CurrentViewId, d.CurrentLayoutRectangles.Count, d.IsFullScreen, d.ProtocolVersion, d.CurrentFormBorderStyle, d.CurrentGenericAudioStatus });
                Assert.StartsWith("Connected to http://127.0.0.1:" + display.Port, d.StatusMessage);
            }
        }

        [Fact]
        public void TheStatusSubscriptionKeepsEveryFrameOfAReadAndReconnectsWhenTheDisplayCloses()
        {
            // Two status frames in one reply, then the display closes the connection.
            string later = StatusReply.Replace("Overview 2x2", "Overview later");
            using (Peer display = Peer.Raw(r => r.Contains("\"displaystatus\"") ? StatusReply + later : "OK"))
            {
                X_Display d = Display("Wall A", display.Port, false);
                d.InitializeObserver(true);

                display.Next(r => r.Contains("\"displaystatus\""));
                WaitFor(() => d.CurrentDisplayedViewName == "Overview later");
                display.Next(r => r.Contains("\"displaystatus\""));
            }
        }

        [Fact]
        public void AViewOrCamerasDroppedOnATileAreSentToTheDisplay()
        {
            using (Peer display = Peer.Raw(r => "OK"))
            {
                X_Display d = Display("Wall A", display.Port, true, true, "admin", "secret");
                Item view = VideoOS.Platform.Configuration.Instance.GetItem(Overview, Kind.View);
                d.sendActivateLiveViewCommand(view, "Multi Camera live view", string.Empty);

                XmlElement cmd = Xml(display.Next());
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:secret")), cmd.GetAttribute("authorization"));
                Assert.Equal("live", cmd.SelectSingleNode("systeminit/@request").Value);
                Assert.Equal(Overview.ToString(), cmd.SelectSingleNode("matrixcommand/@viewitemid").Value);
                Assert.Equal(new[] { "camera", "camera", "camera", "html" }, cmd.SelectNodes("matrixcommand/viewItem").Cast<XmlElement>().Select(e => e.GetAttribute("type")));
                Assert.Equal("http://127.0.0.1/status.html", cmd.SelectSingleNode("matrixcommand/viewItem[4]/@websiteurl").Value);
                WaitFor(() => d.Initialized);
                Assert.Equal("Connected to http://127.0.0.1:" + display.Port + " / M: 1", d.StatusMessage);

                d.sendActivateLiveCameraCommand("Camera Entrance", -1, new List<object> { new PresetCam(Entrance, "", 100, System.Drawing.Color.Black) }, "-1", "Temporary live view", Guid.Empty, string.Empty);
                Assert.Equal(Entrance.ToString(), Xml(display.Next()).SelectSingleNode("matrixcommand/viewItem[@type='camera']/@id").Value);

                // An empty list to a SmartRC is a normalize request, not an empty live view.
                d.sendActivateLiveCameraCommand("", -1, new List<object>(), "-1", "Temporary live view", Guid.Empty, string.Empty);
                XmlElement empty = Xml(display.Next());
                Assert.Equal("normalize", empty.SelectSingleNode("systeminit/@request").Value);
                Assert.Null(empty.SelectSingleNode("matrixcommand"));
            }
        }

        [Fact]
        public void AViewDroppedOnALocalScreenIsShownThere()
        {
            MultiWindowCommandData shown = null;
            object registration = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { shown = (MultiWindowCommandData)m.Data; return null; },
                new MessageIdFilter(MessageId.SmartClient.MultiWindowCommand));
            try
            {
                Monitor screen = new Monitor(Monitor.DisplayType.Secondary, "Screen 1", Guid.NewGuid(), 0, 0, 0, true);
                screen.ShowView((ViewAndLayoutItem)VideoOS.Platform.Configuration.Instance.GetItem(Overview, Kind.View));

                Assert.Equal(MultiWindowCommand.OpenFullScreenWindow, shown.MultiWindowCommand);
                Assert.Equal(Overview, shown.View.ObjectId);
                Assert.Equal(new Guid("70000000-0000-0000-0000-000000000001"), shown.Screen.ObjectId);
                Assert.Equal("Overview 2x2", screen.CurrentDisplayedViewName);
            }
            finally
            {
                EnvironmentManager.Instance.UnRegisterReceiver(registration);
            }
        }

        [Fact]
        public void TheTileMenuCommandsAreXmlCommandsToTheDisplay()
        {
            using (Peer display = Peer.Raw(r => "OK"))
            {
                X_Display d = Display("Wall A", display.Port, true);
                Guid layout = Guid.NewGuid();
                var sent = new List<KeyValuePair<Func<string>, string>>
                {
                    new KeyValuePair<Func<string>, string>(d.sendRpcCommand_Restart, "rpc restart "),
                    new KeyValuePair<Func<string>, string>(d.sendRpcCommand_FullScreen, "rpc fullscreen "),
                    new KeyValuePair<Func<string>, string>(() => d.sendRpcCommand_FormBorderStyle(System.Windows.Forms.FormBorderStyle.None), "rpc formborderstyle none"),
                    new KeyValuePair<Func<string>, string>(() => d.sendRpcCommand_GenericAudio(true), "rpc audio on"),
                    new KeyValuePair<Func<string>, string>(() => d.sendRpcCommand_PlaybackShift(20), "rpc playback 20"),
                    new KeyValuePair<Func<string>, string>(d.sendRpcCommand_ShowHeader, "rpc showheader "),
                    new KeyValuePair<Func<string>, string>(d.sendCloseViewCommand, "close  "),
                    new KeyValuePair<Func<string>, string>(d.sendSaveActualViewCommand, "saveview  "),
                    new KeyValuePair<Func<string>, string>(d.sendResetActualViewCommand, "resetview  "),
                    new KeyValuePair<Func<string>, string>(d.sendDisplayReconnectCamerasCommand, "displayinfo  "),
                    new KeyValuePair<Func<string>, string>(() => d.sendCreateViewToInsertCommand(layout), "setlayout  "),
                };
                foreach (var command in sent)
                {
                    Assert.Equal("OK", command.Key());
                    XmlNode init = Xml(display.Next()).SelectSingleNode("systeminit");
                    Assert.Equal(command.Value, init.Attributes["request"].Value + " " + init.Attributes["cmd"]?.Value + " " + init.Attributes["arguments"]?.Value);
                    Assert.Equal("1", init.Attributes["monitorid"].Value);
                }
                Assert.Equal(new object[] { true, System.Windows.Forms.FormBorderStyle.None, 20 }, new object[] { d.IsFullScreen, d.CurrentFormBorderStyle, d.CurrentPlaybackShiftValue });
            }
        }

        [Fact]
        public void RestoreAfterCloseShowsTheViewTheDisplayShowedBefore()
        {
            using (Peer display = Peer.Raw(r => r.Contains("\"displaystatus\"") ? StatusReply : "OK"))
            {
                X_Display d = Display("Wall A", display.Port, true);
                d.sendGetDisplayStatusCommand();
                display.Next();
                WaitFor(() => d.CurrentViewId == Overview);

                d.sendCloseViewCommand();
                Assert.Equal("close", Xml(display.Next()).SelectSingleNode("systeminit/@request").Value);
                d.sendRestoreViewCommand();

                XmlElement restore = Xml(display.Next());
                Assert.Equal("live", restore.SelectSingleNode("systeminit/@request").Value);
                Assert.Equal(Overview.ToString(), restore.SelectSingleNode("matrixcommand/@viewitemid").Value);
            }
        }

        [Fact]
        public void ProxyModeReadsTheControllerStreamAndPostsCommandsThere()
        {
            string livestream = "{\"data\":[{\"Id\":\"7a0c\",\"Name\":\"Hall\",\"IsConnected\":true,\"Monitors\":[{\"Id\":1,\"ViewName\":\"Lobby\",\"VideoLayout\":2," +
                "\"Items\":[{\"Type\":\"Camera\",\"Id\":\"20000000-0000-0000-0000-000000000002\",\"Name\":\"Camera Parking\"},{\"Type\":\"Html\",\"Url\":\"http://127.0.0.1/a\"}]," +
                "\"LayoutInfo\":[{\"X\":0,\"Y\":0,\"W\":500,\"H\":1000},{\"X\":500,\"Y\":0,\"W\":500,\"H\":1000}]}]}]}";
            string auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("op:pw"));
            using (Peer controller = Peer.Https(r =>
                !r.Contains("Authorization: " + auth + "\r\n") ? "HTTP/1.1 401 Unauthorized\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"
                : r.StartsWith("GET /api/livestream ") ? "HTTP/1.1 200 OK\r\nContent-Type: text/event-stream\r\nConnection: close\r\n\r\nevent: status\ndata: " + livestream + "\n\n"
                : "HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: 24\r\nConnection: close\r\n\r\n<result success=\"True\"/>"))
            {
                X_Display d = Display("Hall (M2)", controller.Port, true, true, "op", "pw");
                d.UseControllerProxy = true;
                d.TargetControllerInstance = "Hall";
                d.InitializeObserver(true);

                string sse = controller.Next();
                Assert.StartsWith("GET /api/livestream HTTP/1.1", sse);
                Assert.Contains("Accept: text/event-stream", sse);
                WaitFor(() => d.CurrentDisplayedCameras.Count == 2);
                Assert.Equal(Parking, ((PresetCam)d.CurrentDisplayedCameras[0]).CameraGuid);
                Assert.Equal("http://127.0.0.1/a", ((SpecialViewItem)d.CurrentDisplayedCameras[1]).WebSiteUrl);
                Assert.Equal(new object[] { "Lobby", 2, true }, new object[] { d.CurrentDisplayedViewName, d.CurrentLayoutRectangles.Count, d.Initialized });

                d.sendRpcCommand_Restart();
                string post = controller.Next(r => r.StartsWith("POST"));
                Assert.StartsWith("POST /api/xmlcommand?instance=Hall HTTP/1.1", post);
                Assert.Contains("X-SmartRC-Instance: Hall", post);
                Assert.Equal("restart", Xml(post).SelectSingleNode("systeminit/@cmd").Value);

                // Wrong credentials: the controller refuses and the tile reports it.
                X_Display wrong = Display("Hall (M1)", controller.Port, true, true, "op", "wrong");
                wrong.UseControllerProxy = true;
                wrong.TargetControllerInstance = "Hall";
                wrong.sendRpcCommand_Restart();
                WaitFor(() => wrong.IsNotAuthorized);
                Assert.Equal("Unauthorized!", wrong.StatusMessage);
            }
        }

        [Fact]
        public void OnlySmartRCCertificatesAreTrustedDespitePolicyErrors()
        {
            using (X509Certificate2 smartRC = Peer.Certificate("SmartRC Root CA"))
            using (X509Certificate2 other = Peer.Certificate("Other CA"))
            {
                Assert.True(SmartRCTlsValidator.ValidateServerCertificate(null, smartRC, null, SslPolicyErrors.RemoteCertificateChainErrors));
                Assert.False(SmartRCTlsValidator.ValidateServerCertificate(null, other, null, SslPolicyErrors.RemoteCertificateChainErrors));
                Assert.True(SmartRCTlsValidator.ValidateServerCertificate(null, other, null, SslPolicyErrors.None));
            }
        }

        [Fact]
        public void TheToolbarButtonShowsInTheLiveAndPlaybackWorkspaces()
        {
            DisplayControlWorkspacePluginInstance toolbar = new DisplayControlWorkspacePluginInstance();
            toolbar.Init();

            Assert.Equal(new[] { ClientControl.LiveBuildInWorkSpaceId, ClientControl.PlaybackBuildInWorkSpaceId }, toolbar.WorkSpaceToolbarPlaceDefinition.WorkSpaceIds);
            Assert.Equal(WorkSpaceState.Normal, Assert.Single(toolbar.WorkSpaceToolbarPlaceDefinition.WorkSpaceStates));
            Assert.IsType<DisplayControlToolbarPluginInstance>(toolbar.GenerateWorkSpaceToolbarPluginInstance());
        }

        /// <summary>
        /// A loopback peer on 127.0.0.1: records each request 014 sends (a display's XML command, or an
        /// HTTP request over TLS) and answers with what the reply function gives, then closes.
        /// </summary>
        private sealed class Peer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly BlockingCollection<string> _requests = new BlockingCollection<string>();
            private readonly Func<string, string> _reply;
            private readonly X509Certificate2 _certificate;

            private Peer(Func<string, string> reply, X509Certificate2 certificate)
            {
                _reply = reply;
                _certificate = certificate;
                _listener.Start();
                new Thread(Accept) { IsBackground = true }.Start();
            }

            public static Peer Raw(Func<string, string> reply)
            {
                return new Peer(reply, null);
            }

            public static Peer Https(Func<string, string> reply)
            {
                return new Peer(reply, Certificate("SmartRC Controller Root CA"));
            }

            public int Port
            {
                get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
            }

            public string Next(int ms = 10000)
            {
                string request;
                Assert.True(_requests.TryTake(out request, ms), "no request");
                return request;
            }

            public string Next(Func<string, bool> which)
            {
                string request;
                do request = Next(); while (!which(request));
                return request;
            }

            /// <summary>A self-signed 2048-bit certificate with its key, made by openssl.</summary>
            public static X509Certificate2 Certificate(string cn)
            {
                string dir = Path.Combine(Path.GetTempPath(), "part014-" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                try
                {
                    Run(dir, "req -x509 -newkey rsa:2048 -sha256 -days 2 -nodes -subj \"/CN=" + cn + "\" -keyout k.pem -out c.pem");
                    Run(dir, "pkcs12 -export -inkey k.pem -in c.pem -out c.pfx -passout pass:x -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                    return new X509Certificate2(Path.Combine(dir, "c.pfx"), "x");
                }
                finally
                {
                    Directory.Delete(dir, true);
                }
            }

            private static void Run(string dir, string args)
            {
                using (Process p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
                {
                    p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    Assert.Equal(0, p.ExitCode);
                }
            }

            private void Accept()
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = _listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }

            private void Serve(TcpClient client)
            {
                try
                {
                    using (client)
                    {
                        Stream stream = client.GetStream();
                        if (_certificate != null)
                        {
                            SslStream ssl = new SslStream(stream);
                            ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                            stream = ssl;
                        }
                        string request = _certificate != null ? ReadHttp(stream) : ReadCommand(stream);
                        _requests.Add(request);
                        byte[] reply = Encoding.UTF8.GetBytes(_reply(request));
                        stream.Write(reply, 0, reply.Length);
                        stream.Flush();
                    }
                }
                catch (IOException) { }
            }

            private static string ReadCommand(Stream stream)
            {
                StringBuilder text = new StringBuilder();
                byte[] buffer = new byte[4096];
                int n;
                while (!text.ToString().Contains("</videowallcommand>") && (n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    text.Append(Encoding.UTF8.GetString(buffer, 0, n));
                return text.ToString();
            }

            private static string ReadHttp(Stream stream)
            {
                List<byte> head = new List<byte>();
                while (head.Count < 4 || Encoding.ASCII.GetString(head.Skip(head.Count - 4).ToArray()) != "\r\n\r\n")
                {
                    int b = stream.ReadByte();
                    if (b < 0) break;
                    head.Add((byte)b);
                }
                string headers = Encoding.ASCII.GetString(head.ToArray());
                string length = headers.Split(new[] { "\r\n" }, StringSplitOptions.None).FirstOrDefault(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
                byte[] body = new byte[length != null ? int.Parse(length.Substring(15).Trim()) : 0];
                for (int read = 0; read < body.Length;)
                    read += stream.Read(body, read, body.Length - read);
                return headers + Encoding.UTF8.GetString(body);
            }

            public void Dispose()
            {
                _listener.Stop();
                if (_certificate != null)
                    _certificate.Dispose();
            }
        }
    }
}
