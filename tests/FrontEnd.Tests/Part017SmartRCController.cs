using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuadeVik.SmartRCController;
using SELRANO.BrateVik.Common.Tunnel;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 017 as the Event Server runs it: the definition's background plug-in reads the stored
    /// configuration and starts the REST server (TLS on a loopback port, HTTP Basic); a SmartRC
    /// client registers over the tunnel route, as part 015's tunnel client does, and answers the
    /// wall commands.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part017SmartRCController : IClassFixture<Part017SmartRCController.Controller>
    {
        private const string Entrance = "20000000-0000-0000-0000-000000000001";
        private const string Parking = "20000000-0000-0000-0000-000000000002";
        private readonly Controller _c;

        public Part017SmartRCController(Controller controller)
        {
            _c = controller;
        }

        [Fact]
        public void Rest_server_authenticates_basic_credentials_of_the_api_accounts()
        {
            Assert.Equal("admin", (string)_c.Json("GET", "/api/me", Controller.Admin)["data"]["role"]);
            Assert.Equal("user", (string)_c.Json("GET", "/api/me", Controller.User)["data"]["role"]);

            Response wrong = _c.Send("GET", "/api/me", new[] { "apiadmin", "wrong" });
            Assert.Equal(401, wrong.Status);
            Assert.Contains("WWW-Authenticate: Basic", wrong.Head);
            Assert.Equal(401, _c.Send("GET", "/api/cameras", null).Status);
            // A page's own fetch gets no browser login prompt.
            Assert.DoesNotContain("WWW-Authenticate", _c.Send("GET", "/api/me", null, null, "X-Requested-With: Fetch\r\n").Head);
            // The start page is served without credentials, a missing file is 404.
            Assert.Contains("SmartRC Controller", _c.Send("GET", "/", null).Body);
            Assert.Equal(404, _c.Send("GET", "/missing.html", null).Status);
        }

        [Fact]
        public void Lists_show_what_the_user_may_read_and_admin_routes_refuse_users()
        {
            JToken instance = _c.Json("GET", "/api/smartrcinstances", Controller.Admin)["serverdata"][0];
            Assert.Equal("Wall1", (string)instance["SmartRCName"]);
            Assert.Equal(2, (int)instance["ScreenCount"]);
            Assert.Contains("Camera Entrance", _c.Send("GET", "/api/cameras", Controller.Admin).Body);
            Assert.Equal(2, _c.Json("GET", "/api/outputs", Controller.Admin)["serverdata"].Count());
            Assert.Equal(2, _c.Json("GET", "/api/events", Controller.Admin)["serverdata"].Count());
            // The internal standard account is no VMS user, so it has no read right on the items.
            Assert.Empty(_c.Json("GET", "/api/outputs", Controller.User)["serverdata"]);
            Assert.Equal(403, _c.Send("GET", "/api/users", Controller.User).Status);
            Assert.Equal(403, _c.Send("POST", "/api/savescenario", Controller.User, "{}").Status);
            Assert.Equal(404, _c.Send("GET", "/api/unknown", Controller.Admin).Status);
        }

        [Fact]
        public void Saved_view_point_and_scenario_come_back_in_their_details_and_run_on_the_wall()
        {
            string viewPoint = (string)_c.Json("POST", "/api/saveviewpoint", Controller.Admin,
                "{\"name\":\"Entrance pair\",\"tiles\":[{\"cellIndex\":0,\"cameraId\":\"" + Entrance + "\",\"isLiveView\":true},{\"cellIndex\":1,\"type\":\"Carousel\",\"carouselItems\":[{\"cameraId\":\"" + Parking + "\",\"timeMsSeconds\":3000}]}]}")["id"];
            string scenario = (string)_c.Json("POST", "/api/savescenario", Controller.Admin,
                "{\"Name\":\"Alarm wall\",\"Monitors\":[{\"SmartRCName\":\"Wall1\",\"MonitorIndex\":0,\"ViewId\":\"" + viewPoint + "\",\"IsViewPoint\":true},{\"SmartRCName\":\"Wall1\",\"MonitorIndex\":1,\"ViewId\":\"60000000-0000-0000-0000-000000000002\"}],"
                + "\"Actions\":[{\"Type\":\"HardwareOutput\",\"TargetId\":\"40000000-0000-0000-0000-000000000002\",\"Command\":\"Activate\"}],\"BorderColor\":\"#00FF00\"}")["id"];

            JToken details = _c.Json("GET", "/api/scenariodetails?id=" + scenario, Controller.Admin)["serverdata"];
            Assert.Equal("Alarm wall", (string)details["name"]);
            Assert.Equal("Lime", (string)details["borderColor"]);
            Assert.Equal("Entrance pair", (string)details["monitors"][0]["viewName"]);
            Assert.Equal("60000000-0000-0000-0000-000000000002", (string)details["monitors"][1]["viewId"]);
            Assert.Equal("HardwareOutput", (string)details["actions"][0]["Type"]);
            JToken tiles = _c.Json("GET", "/api/viewpointdetails?id=" + viewPoint, Controller.Admin)["serverdata"]["tiles"];
            Assert.Equal("Carousel", (string)tiles[1]["type"]);

            using (Outputs outputs = new Outputs())
            {
                _c.Peer.Clear();
                JToken run = _c.Json("POST", "/api/executescenario", Controller.Admin, "{\"IdentifierValue\":\"Alarm wall\",\"IdentifierType\":\"Name\"}");
                Assert.Equal("success", (string)run["serverdata"]["status"]);
                string[] sent = { _c.Peer.Next(), _c.Peer.Next() };
                Assert.Contains(sent, x => x.Contains("viewname=\"Entrance pair\"") && x.Contains("type=\"carroussel\""));
                Assert.Contains(sent, x => x.Contains("monitorid=\"1\"") && x.Contains("viewitemid=\"60000000-0000-0000-0000-000000000002\""));
                Assert.Equal(new Guid("40000000-0000-0000-0000-000000000002"), outputs.Next("Control.OutputActivate").ObjectId);
            }

            // A view point a scenario shows cannot be deleted.
            Assert.Equal(409, _c.Send("POST", "/api/deleteviewpoint", Controller.Admin, "{\"Id\":\"" + viewPoint + "\"}").Status);
            Assert.Equal(200, _c.Send("POST", "/api/deletescenario", Controller.Admin, "{\"Id\":\"" + scenario + "\"}").Status);
            Assert.Equal(200, _c.Send("POST", "/api/deleteviewpoint", Controller.Admin, "{\"Id\":\"" + viewPoint + "\"}").Status);
            Assert.Equal(404, _c.Send("GET", "/api/scenariodetails?id=" + scenario, Controller.Admin).Status);
        }

        [Fact]
        public void Item_commands_reach_the_host_and_unknown_or_unreadable_items_are_404()
        {
            using (Outputs outputs = new Outputs())
            {
                Assert.Equal(200, _c.Send("POST", "/api/outputcommand", Controller.Admin, "{\"TargetId\":\"40000000-0000-0000-0000-000000000001\",\"Command\":\"Deactivate\"}").Status);
                Assert.Equal(new Guid("40000000-0000-0000-0000-000000000001"), outputs.Next("Control.OutputDeactivate").ObjectId);
                Assert.Equal(200, _c.Send("POST", "/api/triggerevent", Controller.Admin, "{\"TargetId\":\"50000000-0000-0000-0000-000000000001\"}").Status);
                Assert.Equal(new Guid("50000000-0000-0000-0000-000000000001"), outputs.Next(MessageId.Control.TriggerCommand).ObjectId);
            }
            Assert.Equal(404, _c.Send("POST", "/api/outputcommand", Controller.Admin, "{\"TargetId\":\"" + Guid.NewGuid() + "\",\"Command\":\"Activate\"}").Status);
            Assert.Equal(404, _c.Send("POST", "/api/outputcommand", Controller.User, "{\"TargetId\":\"40000000-0000-0000-0000-000000000001\",\"Command\":\"Activate\"}").Status);
            Assert.Equal(411, _c.Send("POST", "/api/triggerevent", Controller.Admin, "").Status);
            Assert.Equal(400, _c.Send("POST", "/api/triggerevent", Controller.Admin, "{not json").Status);
        }

        [Fact]
        public void Wall_commands_go_over_the_tunnel_with_cells_counted_as_the_wall_counts_them()
        {
            // Monitor 0 shows three cells, the second one hidden.
            _c.Peer.SendStatus(Status(0, "Three cells", Entrance, "<rect x=\"0\" y=\"0\" w=\"500\" h=\"1000\" /><rect x=\"-1\" y=\"-1\" w=\"1\" h=\"1\" /><rect x=\"500\" y=\"0\" w=\"500\" h=\"1000\" />"));
            _c.WaitFor(() => _c.Send("GET", "/api/livestatus", Controller.Admin).Body.Contains("Three cells"));
            _c.Peer.Clear();

            JToken reply = _c.Json("POST", "/api/selectviewitem", Controller.Admin, "{\"SmartRCName\":\"Wall1\",\"MonitorIndex\":0,\"ViewItemIndex\":1}");
            Assert.Equal("success", (string)reply["data"]["status"]);
            Assert.Contains("request=\"selectviewitem\" monitorid=\"0\" index=\"2\"", _c.Peer.Next());

            // By shortcut number, as playback linked to an alarm.
            _c.Json("POST", "/api/sendcameras", Controller.Admin, "{\"SmartRCName\":\"Wall1\",\"MonitorIndex\":0,\"PlaybackAlarmId\":\"a1\",\"Cameras\":[{\"IdentifierValue\":\"11\",\"IdentifierType\":\"ShortCutNumber\",\"IsPlayback\":true,\"LoopTime\":20000}]}");
            string sent = _c.Peer.Next();
            Assert.Contains("id=\"" + Entrance + "\"", sent);
            Assert.Contains("loopsec=\"10,10\"", sent);
            JToken monitor = _c.Json("GET", "/api/livestatus", Controller.Admin)["data"][0]["CurrentDisplayStatus"]["Monitors"][0];
            Assert.Equal("a1", (string)monitor["AlarmId"]);
            Assert.Equal("Three cells", (string)monitor["PreviousState"]["viewName"]);

            Assert.Equal(404, _c.Send("POST", "/api/resetmonitor", Controller.Admin, "{\"SmartRCName\":\"Nowhere\",\"MonitorIndex\":0}").Status);
            Assert.Contains("<response success=\"True\">done</response>", _c.Send("POST", "/api/xmlcommand?instance=Wall1", Controller.Admin, "<videowallcommand><systeminit request=\"systeminfo\" /></videowallcommand>").Body);
        }

        [Fact]
        public void Screenshot_of_a_screen_comes_from_the_SmartRC_over_the_tunnel()
        {
            Response shot = _c.Send("GET", "/api/smartrc/screenshot?instance=Wall1&width=320&height=180&cursor=false&screenindex=1", Controller.Admin);
            Assert.Contains("Content-Type: image/jpeg", shot.Head);
            Assert.Equal("JPEG of 320|180|False|1", shot.Body);
            Assert.Equal(404, _c.Send("GET", "/api/smartrc/screenshot?instance=Nowhere", Controller.Admin).Status);
        }

        [Fact]
        public void History_back_and_forward_show_the_monitors_earlier_and_later_state_again()
        {
            _c.Peer.SendStatus(Status(1, "First", Entrance, "<rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" />"));
            _c.WaitFor(() => _c.Send("GET", "/api/livestatus", Controller.Admin).Body.Contains("First"));
            _c.Peer.SendStatus(Status(1, "Second", Parking, "<rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" />"));
            _c.WaitFor(() => _c.Send("GET", "/api/livestatus", Controller.Admin).Body.Contains("Second"));
            _c.Peer.Clear();

            _c.Json("POST", "/api/monitorhistoryback", Controller.Admin, "{\"smartRCName\":\"Wall1\",\"monitorIndex\":1}");
            string back = _c.Peer.Next();
            Assert.Contains("monitorid=\"1\"", back);
            Assert.Contains("viewname=\"First\"", back);
            Assert.Contains("id=\"" + Entrance + "\"", back);
            // The wall still reports the state it leaves before it reports the one it goes back to.
            _c.Peer.SendStatus(Status(1, "Second", Parking, "<rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" />"));
            _c.Peer.SendStatus(Status(1, "First again", Entrance, "<rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" />"));
            _c.WaitFor(() => _c.Send("GET", "/api/livestatus", Controller.Admin).Body.Contains("First again"));
            _c.Json("POST", "/api/monitorhistoryforward", Controller.Admin, "{\"smartRCName\":\"Wall1\",\"monitorIndex\":1}");
            Assert.Contains("id=\"" + Parking + "\"", _c.Peer.Next());
            Assert.Equal(409, _c.Send("POST", "/api/monitorhistoryforward", Controller.Admin, "{\"smartRCName\":\"Wall1\",\"monitorIndex\":1}").Status);
        }

        [Fact]
        public void Livestream_sends_an_event_each_time_the_wall_changes()
        {
            string view = "Live " + Guid.NewGuid().ToString("N");
            using (TcpClient client = new TcpClient("127.0.0.1", _c.Port))
            using (SslStream ssl = Controller.Tls(client))
            {
                // The token form the web panel uses for its event source.
                string token = Convert.ToBase64String(Encoding.UTF8.GetBytes("apiuser:userpass"));
                byte[] request = Encoding.ASCII.GetBytes("GET /api/livestream?token=" + token + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                ssl.Write(request, 0, request.Length);
                StreamReader events = new StreamReader(ssl);
                Assert.Contains("200 OK", events.ReadLine());
                Assert.StartsWith("data: ", NextEvent(events));

                _c.Peer.SendStatus(Status(0, view, Parking, "<rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" />"));
                string changed = NextEvent(events);
                while (!changed.Contains(view)) changed = NextEvent(events);
                Assert.Contains("\"ConnectionOK\":true", changed);
            }
        }

        [Fact]
        public void Panels_are_saved_listed_by_role_and_deleted_by_administrators()
        {
            string id = "test-" + Guid.NewGuid().ToString("N");
            Assert.Equal(200, _c.Send("POST", "/api/panelconfig?id=" + id, Controller.Admin, "{\"panelName\":\"Lobby desk\",\"allowedRoles\":[\"90000000-0000-0000-0000-000000000002\"]}").Status);
            Assert.Contains("Lobby desk", _c.Send("GET", "/api/panels", Controller.Admin).Body);
            // The internal standard account holds no role, so the panel is neither listed nor opened.
            Assert.DoesNotContain("Lobby desk", _c.Send("GET", "/api/panels", Controller.User).Body);
            Assert.Equal(403, _c.Send("GET", "/api/panelconfig?id=" + id, Controller.User).Status);
            Assert.Equal(403, _c.Send("POST", "/api/deletepanel?id=" + id, Controller.User).Status);
            Assert.Equal(200, _c.Send("POST", "/api/deletepanel?id=" + id, Controller.Admin).Status);
            Assert.Equal(404, _c.Send("POST", "/api/deletepanel?id=" + id, Controller.Admin).Status);
        }

        [Fact]
        public void Auto_layout_of_twelve_cameras_stacks_its_three_rows_without_overlap()
        {
            System.Drawing.Rectangle[] cells = QuadeVik.SmartRCController.ControlItems.Layout.ViewLayoutsConfiguration.getAutoCalculatedLayout(12).Rectangles;
            Assert.Equal(12, cells.Length);
            for (int i = 4; i < cells.Length; i++)
                Assert.Equal(cells[i - 4].Bottom, cells[i].Y);
            Assert.True(cells[11].Bottom <= 1000);
        }

        private static string Status(int monitor, string view, string camera, string rects)
        {
            return "<displaystatus screens=\"2\"><monitor id=\"" + monitor + "\"><videowallcommand><matrixcommand viewname=\"" + view + "\" viewid=\"" + Guid.NewGuid() + "\" videolayout=\"-1\"><layout>" + rects
                + "</layout><viewItem type=\"camera\" id=\"" + camera + "\" /><viewItem type=\"empty\" /><viewItem type=\"camera\" id=\"" + camera + "\" /></matrixcommand></videowallcommand></monitor></displaystatus>";
        }

        private static string NextEvent(StreamReader events)
        {
            string line;
            while ((line = events.ReadLine()) != null && !line.StartsWith("data: "))
            {
            }
            return line ?? "";
        }

        public class Response
        {
            public int Status;
            public string Head;
            public string Body;
        }

        /// <summary>Takes the host's side for output, event and preset messages and keeps what it gets.</summary>
        private sealed class Outputs : IDisposable
        {
            private readonly BlockingCollection<Tuple<string, FQID>> _got = new BlockingCollection<Tuple<string, FQID>>();
            private readonly object _registration;

            public Outputs()
            {
                _registration = EnvironmentManager.Instance.RegisterReceiver((m, destination, sender) => { _got.Add(Tuple.Create(m.MessageId, destination)); return null; }, null);
            }

            public FQID Next(string messageId)
            {
                Tuple<string, FQID> got;
                while (_got.TryTake(out got, 10000))
                    if (got.Item1 == messageId) return got.Item2;
                throw new TimeoutException("No " + messageId);
            }

            public void Dispose()
            {
                EnvironmentManager.Instance.UnRegisterReceiver(_registration);
            }
        }

        /// <summary>The SmartRC client's side of the tunnel: registers as Wall1 and answers every command with success.</summary>
        public sealed class TunnelPeer : IDisposable
        {
            private readonly TcpClient _client;
            private readonly SslStream _ssl;
            private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
            private readonly CancellationTokenSource _stop = new CancellationTokenSource();
            private string _status = "<displaystatus screens=\"2\" />";
            public readonly BlockingCollection<string> Commands = new BlockingCollection<string>();
            public string RegisterReply;

            public TunnelPeer(int port, Guid wallId)
            {
                _client = new TcpClient("127.0.0.1", port);
                _ssl = Controller.Tls(_client);
                byte[] upgrade = Encoding.ASCII.GetBytes("POST /api/smartrc/tunnel HTTP/1.1\r\nAuthorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("apiadmin:adminpass")) + "\r\nConnection: Upgrade\r\nUpgrade: SmartRCTunnel/1.0\r\n\r\n");
                _ssl.Write(upgrade, 0, upgrade.Length);
                string line = ReadLine();
                if (!line.Contains("200"))
                    throw new IOException("Tunnel refused: " + line);
                while (ReadLine() != "")
                {
                }
                Write(TunnelFrame.FromString(TunnelFrameType.RegisterRequest, Guid.NewGuid(), "<smartrcregister instanceid=\"" + wallId + "\" hostname=\"wall-pc\" ips=\"127.0.0.1\" monitors=\"2\" />"));
                RegisterReply = SmartRCTunnelProtocol.ReadFrameAsync(_ssl, _stop.Token).Result.GetPayloadAsString();
                Task.Run(Answer);
                Task.Run(async () =>
                {
                    while (!_stop.IsCancellationRequested)
                    {
                        await Task.Delay(10000);
                        SendStatus(_status);
                    }
                });
            }

            public void SendStatus(string status)
            {
                _status = status;
                Write(TunnelFrame.FromString(TunnelFrameType.HeartbeatStatus, Guid.NewGuid(), status));
            }

            public void Clear()
            {
                string command;
                while (Commands.TryTake(out command)) { }
            }

            public string Next()
            {
                string command;
                Assert.True(Commands.TryTake(out command, 10000), "no command reached the SmartRC");
                return command;
            }

            private async Task Answer()
            {
                TunnelFrame frame;
                while ((frame = await SmartRCTunnelProtocol.ReadFrameAsync(_ssl, _stop.Token)) != null)
                {
                    if (frame.FrameType == TunnelFrameType.ScreenshotRequest)
                        Write(new TunnelFrame { FrameType = TunnelFrameType.ScreenshotResponse, CorrelationId = frame.CorrelationId, Payload = Encoding.ASCII.GetBytes("JPEG of " + frame.GetPayloadAsString()) });
                    if (frame.FrameType != TunnelFrameType.XmlCommandRequest)
                        continue;
                    Commands.Add(frame.GetPayloadAsString());
                    Write(TunnelFrame.FromString(TunnelFrameType.XmlCommandResponse, frame.CorrelationId, "<videowallcommand><response success=\"True\">done</response></videowallcommand>"));
                }
            }

            private void Write(TunnelFrame frame)
            {
                SmartRCTunnelProtocol.WriteFrameAsync(_ssl, frame, _writeLock, _stop.Token).Wait();
            }

            private string ReadLine()
            {
                StringBuilder line = new StringBuilder();
                int b;
                while ((b = _ssl.ReadByte()) != -1 && b != '\n')
                    if (b != '\r') line.Append((char)b);
                return line.ToString();
            }

            public void Dispose()
            {
                _stop.Cancel();
                _client.Close();
            }
        }

        /// <summary>
        /// The plug-in started as the Event Server starts it, with a configuration stored on the
        /// main controller item (REST API on a free loopback port with a certificate made by
        /// openssl, internal API accounts, one SmartRC instance), and the SmartRC registered.
        /// </summary>
        public class Controller : IDisposable
        {
            public static readonly string[] Admin = { "apiadmin", "adminpass" };
            public static readonly string[] User = { "apiuser", "userpass" };
            private static readonly Guid WallId = new Guid("b0000000-0000-0000-0000-000000000017");
            private readonly string _dir = Path.Combine(Path.GetTempPath(), "part017-" + Guid.NewGuid().ToString("N"));
            private readonly SmartRCControllerDefinition _definition = new SmartRCControllerDefinition();
            private readonly BackgroundPlugin _background;
            public readonly int Port = Part001DeviceRuntime.FreePort();
            public readonly TunnelPeer Peer;

            public Controller() : this("", "", "")
            {
            }

            /// <summary>The same with more configuration: attributes of the root, dispatcher rules of the SmartRC instance, further elements (scenarios).</summary>
            protected Controller(string attributes, string rules, string elements)
            {
                Directory.CreateDirectory(_dir);
                Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(_dir, "data"));
                SynchronizationContext.SetSynchronizationContext(null);
                Openssl("req -x509 -newkey rsa:2048 -sha256 -days 2 -nodes -subj /CN=localhost -keyout k.pem -out c.pem");
                Openssl("pkcs12 -export -inkey k.pem -in c.pem -out server.pfx -passout pass:x -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");

                string config = "<SmartRCControllerPluginConfiguration mainControllerId=\"a0000000-0000-0000-0000-000000000017\" ServerAPI_Enabled=\"True\" ServerAPI_Port=\"" + Port
                    + "\" ServerAPI_CertPath=\"" + Path.Combine(_dir, "server.pfx") + "\" ServerAPI_CertPass=\"x\" ServerAPI_IsIndividualUser=\"True\" ServerAPI_Username=\"apiuser\" ServerAPI_Password=\"userpass\" ServerAPI_AdminUsername=\"apiadmin\" ServerAPI_AdminPassword=\"adminpass\"" + attributes + ">"
                    + "<SmartRCController rcinstanceid=\"" + WallId + "\" name=\"Wall1\" address=\"127.0.0.1\" port=\"" + Part001DeviceRuntime.FreePort() + "\" monitorAmount=\"2\">" + rules + "</SmartRCController>" + elements + "</SmartRCControllerPluginConfiguration>";
                Item main = new Item(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, new Guid("a0000000-0000-0000-0000-000000000017"), FolderType.No, new Guid("3362050d-22DD-4226-8691-8cc48d8425af")), "Smart RC Controller");
                main.Properties["LastConfigTick"] = "1";
                main.Properties["displayControllerDefinition"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(config));
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(new Guid("123b10e7-AADE-4d7e-b750-573edb8d25af"), main);

                // The stand-in keeps one message communication a process, typed by the environment
                // that starts it, and the client tests share it; so it is started as by the
                // Management Client that stored the configuration before the process plays the Event Server.
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
                _definition.Init();
                _background = _definition.BackgroundPlugins[0];
                _background.Init();
                WaitFor(() => Send("GET", "/api/me", Admin).Status == 200);
                Peer = new TunnelPeer(Port, WallId);
            }

            public static SslStream Tls(TcpClient client)
            {
                client.ReceiveTimeout = 15000;
                SslStream ssl = new SslStream(client.GetStream(), false, (s, certificate, chain, errors) => true);
                ssl.AuthenticateAsClient("localhost");
                return ssl;
            }

            /// <summary>One request on its own connection; the server closes it after the answer. Retried while the server restarts after a saved configuration.</summary>
            public Response Send(string method, string path, string[] credentials, string body = null, string header = "")
            {
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        using (TcpClient client = new TcpClient("127.0.0.1", Port))
                        using (SslStream ssl = Tls(client))
                        {
                            byte[] content = Encoding.UTF8.GetBytes(body ?? "");
                            string head = method + " " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n" + header
                                + (credentials != null ? "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials[0] + ":" + credentials[1])) + "\r\n" : "")
                                + (body != null && body.Length > 0 ? "Content-Length: " + content.Length + "\r\n" : "") + "\r\n";
                            byte[] request = Encoding.ASCII.GetBytes(head);
                            ssl.Write(request, 0, request.Length);
                            ssl.Write(content, 0, content.Length);
                            string text = new StreamReader(ssl).ReadToEnd().Replace("\r\n", "\n");
                            int split = text.IndexOf("\n\n", StringComparison.Ordinal);
                            return new Response { Status = int.Parse(text.Split(' ')[1]), Head = text.Substring(0, split), Body = text.Substring(split + 2) };
                        }
                    }
                    catch (Exception ex) when (attempt < 30 && (ex is IOException || ex is SocketException || ex is System.Security.Authentication.AuthenticationException))
                    {
                        Thread.Sleep(500);
                    }
                }
            }

            public JObject Json(string method, string path, string[] credentials, string body = null)
            {
                Response response = Send(method, path, credentials, body);
                Assert.True(response.Status == 200, path + ": " + response.Status + " " + response.Body);
                return JObject.Parse(response.Body);
            }

            public void WaitFor(Func<bool> condition)
            {
                Stopwatch watch = Stopwatch.StartNew();
                while (!condition())
                {
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                    Thread.Sleep(200);
                }
            }

            private void Openssl(string args)
            {
                using (Process p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = _dir, UseShellExecute = false, RedirectStandardError = true }))
                {
                    p.StandardError.ReadToEnd();
                    p.WaitForExit();
                }
            }

            public void Dispose()
            {
                Peer?.Dispose();
                _background.Close();
                _definition.Close();
                try { Directory.Delete(_dir, true); } catch (IOException) { }
            }
        }
    }
}
