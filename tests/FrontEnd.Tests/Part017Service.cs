using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuadeVik.SmartRCController;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.RestServer.Model;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 017 as the Event Server runs it without its REST server: the instances' status
    /// subscriptions to SmartRC clients on loopback (one answering, one not), their online/offline
    /// events and operational state, scenarios run by rule actions and by map commands.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part017Service : IClassFixture<Part017Service.Service>
    {
        private const string Entrance = "20000000-0000-0000-0000-000000000001";
        private const string Parking = "20000000-0000-0000-0000-000000000002";
        private readonly Service _s;

        public Part017Service(Service service)
        {
            _s = service;
        }

        [Fact]
        public void Service_subscribes_to_each_SmartRC_sends_its_heartbeat_and_fires_online_and_offline_as_the_connection_goes_and_comes()
        {
            Assert.Contains("request=\"displaystatus\"", _s.Wall.Subscriptions.First());
            // The heartbeat the service posts to itself comes back through the message communication.
            Service.WaitFor(() => _s.Heartbeats > 0);
            Service.WaitFor(() => _s.Events(Service.Wall1, "SmartRC Online").Count > 0);
            Service.WaitFor(() => _s.Events(Service.Wall2, "SmartRC Offline").Count > 0);
            Assert.Equal(OperationalState.Ok, _s.InstanceManager.GetOperationalState(_s.Item(Service.Wall1)));
            Assert.Equal(OperationalState.Error, _s.InstanceManager.GetOperationalState(_s.Item(Service.Wall2)));
            System.Xml.Linq.XElement details = System.Xml.Linq.XElement.Parse(_s.InstanceManager.GetItemStatusDetails(_s.Item(Service.Wall2), "en-US"));
            Assert.Equal("Offline", details.Elements("detail").First(d => (string)d.Attribute("detailname") == "Connection State").Value);

            int online = _s.Events(Service.Wall1, "SmartRC Online").Count;
            _s.Wall.DropSubscriptions();
            Service.WaitFor(() => _s.Events(Service.Wall1, "SmartRC Offline").Count > 0);
            // The observer subscribes again and the instance is back online.
            Service.WaitFor(() => _s.Events(Service.Wall1, "SmartRC Online").Count > online);
            Assert.Equal(OperationalState.Ok, _s.InstanceManager.GetOperationalState(_s.Item(Service.Wall1)));
        }

        [Fact]
        public void Instance_item_missing_from_the_configuration_shows_not_found_details_and_an_error_state()
        {
            Item wall1 = _s.Item(Service.Wall1);
            Item missing = new Item(new FQID(wall1.FQID.ServerId, wall1.FQID.ParentId, Guid.NewGuid(), FolderType.No, wall1.FQID.Kind), "Wall3");
            System.Xml.Linq.XElement details = System.Xml.Linq.XElement.Parse(_s.InstanceManager.GetItemStatusDetails(missing, "en-US"));
            Assert.Equal("SmartRC Item entry not found!", details.Elements("detail").First(d => (string)d.Attribute("detailname") == "Connection State").Value);
            Assert.Equal(OperationalState.Error, _s.InstanceManager.GetOperationalState(missing));
        }

        [Fact]
        public void Dynamic_scenario_rule_action_shows_the_camera_in_the_placeholder_moves_the_preset_and_runs_the_scenario_actions()
        {
            _s.Wall.Clear();
            while (_s.Triggers.TryDequeue(out _)) { }
            _s.Definition.ActionManager.ExecuteAction2(_s.Action("Activate dynamic Scenario"),
                new Collection<FQID> { VideoOS.Platform.Configuration.Instance.GetItem(new Guid(Parking), Kind.Camera).FQID },
                new Collection<FQID> { _s.Item(Service.Scenario).FQID }, null);

            string view = _s.Wall.WaitFor(c => c.Contains("Alarm pair"));
            Assert.Contains("monitorid=\"0\"", view);
            Assert.Contains("id=\"" + Parking + "\"", view);
            Assert.DoesNotContain(SmartRCControllerConfiguration.DynamicAlarmCam1.ToString(), view);
            string http = _s.Http.Next();
            Assert.StartsWith("POST /hook HTTP/1.1", http);
            Assert.EndsWith("{\"scenario\":\"lobby\"}", http);
            Assert.Equal("LOBBY ALARM\r\n", _s.Tcp.Next());
            _s.Trigger(d => d.ObjectId == new Guid("50000000-0000-0000-0000-000000000001"));
            // The PTZ camera the second monitor shows at one preset moves to the scenario's own preset: one move a camera, the last set wins.
            _s.Trigger(d => d.Kind == Kind.Preset && d.ObjectIdString == "20000000-0000-0000-0000-000000000031");
            Assert.DoesNotContain(_s.Triggers, t => t.Item2 != null && t.Item2.ObjectIdString == "20000000-0000-0000-0000-000000000032");
            Tuple<Message, FQID, FQID> gate = _s.Trigger(d => d.ObjectId == Service.Gate);
            Assert.Equal("ACTIVATEDEFAULTITEM", gate.Item1.Data);
            Assert.Equal(Kind.User, gate.Item3.Kind);

            // The scenario's second monitor shows the PTZ camera.
            Assert.Contains("id=\"20000000-0000-0000-0000-000000000003\"", _s.Wall.WaitFor(c => c.Contains("monitorid=\"1\"")));

            _s.Wall.Clear();
            _s.Definition.ActionManager.ExecuteAction(_s.Action("Reset Scenario"), new Collection<FQID> { _s.Item(Service.Scenario).FQID }, null);
            _s.Wall.WaitFor(c => c.Contains("normalize") && c.Contains("monitorid=\"0\""));
            _s.Wall.WaitFor(c => c.Contains("normalize") && c.Contains("monitorid=\"1\""));
        }

        [Fact]
        public void Scenario_rule_action_without_cameras_sends_the_stored_view_point()
        {
            _s.Wall.Clear();
            _s.Definition.ActionManager.ExecuteAction(_s.Action("Activate Scenario"), new Collection<FQID> { _s.Item(Service.Scenario).FQID }, null);
            string view = _s.Wall.WaitFor(c => c.Contains("Alarm pair"));
            Assert.Contains("id=\"" + Entrance + "\"", view);
            // The placeholder has no camera to show.
            Assert.Contains(SmartRCControllerConfiguration.DynamicAlarmCam1.ToString(), view);
        }

        [Fact]
        public void Map_command_activates_a_scenario_only_for_a_user_with_the_right()
        {
            Message command = new Message(MessageId.Control.TriggerCommand) { Data = "ACTIVATE_SCENARIO" };
            FQID scenario = _s.Item(Service.Scenario).FQID;
            _s.Wall.Clear();
            Assert.Throws<NotAuthorizedMIPException>(() => EnvironmentManager.Instance.SendMessage(command, scenario, User("operator")));
            Assert.Throws<NotAuthorizedMIPException>(() => EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand) { Data = "RESET_SCENARIO" }, scenario, User("operator")));
            Assert.DoesNotContain(_s.Wall.Commands, c => c.Contains("Alarm pair") || c.Contains("normalize"));
            EnvironmentManager.Instance.SendMessage(command, scenario, User("administrator"));
            Assert.Contains("Alarm pair", _s.Wall.WaitFor(c => c.Contains("Alarm pair")));
        }

        private static FQID User(string name)
        {
            Item user = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.User).First(u => u.Name == name);
            return new FQID(user.FQID.ServerId, Guid.Empty, name, FolderType.No, Kind.User);
        }

        /// <summary>A SmartRC client's XML port on loopback: answers commands and keeps status subscriptions open, pushing its status.</summary>
        public sealed class WallPeer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly List<TcpClient> _subscriptions = new List<TcpClient>();
            public readonly ConcurrentQueue<string> Commands = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> Subscriptions = new ConcurrentQueue<string>();
            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public WallPeer()
            {
                _listener.Start();
                Task.Run(() =>
                {
                    try
                    {
                        while (true)
                        {
                            TcpClient client = _listener.AcceptTcpClient();
                            Task.Run(() => Serve(client));
                        }
                    }
                    catch (Exception) { }
                });
            }

            private void Serve(TcpClient client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string line = new StreamReader(stream, Encoding.UTF8).ReadLine();
                    if (line.Contains("subscribe=\"Yes\""))
                    {
                        Subscriptions.Enqueue(line);
                        lock (_subscriptions) _subscriptions.Add(client);
                        byte[] status = Encoding.UTF8.GetBytes("<displaystatus screens=\"2\"></displaystatus>");
                        while (true)
                        {
                            stream.Write(status, 0, status.Length);
                            Thread.Sleep(3000);
                        }
                    }
                    Commands.Enqueue(line);
                    byte[] answer = Encoding.UTF8.GetBytes("<videowallcommand><response success=\"True\">OK</response></videowallcommand>");
                    stream.Write(answer, 0, answer.Length);
                    client.Close();
                }
                catch (Exception) { }
            }

            public void DropSubscriptions()
            {
                lock (_subscriptions)
                {
                    _subscriptions.ForEach(c => c.Close());
                    _subscriptions.Clear();
                }
            }

            public void Clear()
            {
                string command;
                while (Commands.TryDequeue(out command)) { }
            }

            /// <summary>A command received since the last Clear that matches.</summary>
            public string WaitFor(Func<string, bool> match)
            {
                Service.WaitFor(() => Commands.Any(match));
                return Commands.First(match);
            }

            public void Dispose()
            {
                _listener.Stop();
                DropSubscriptions();
            }
        }

        /// <summary>A loopback target of scenario actions: keeps what each connection sends (an HTTP request is answered 200).</summary>
        public sealed class Target : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly BlockingCollection<string> _got = new BlockingCollection<string>();
            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public Target()
            {
                _listener.Start();
                Task.Run(() =>
                {
                    try
                    {
                        while (true)
                        {
                            using (TcpClient client = _listener.AcceptTcpClient())
                            {
                                NetworkStream stream = client.GetStream();
                                StringBuilder text = new StringBuilder();
                                byte[] buffer = new byte[4096];
                                int read;
                                while (!Complete(text.ToString()) && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                                    text.Append(Encoding.UTF8.GetString(buffer, 0, read));
                                if (text.ToString().Contains("HTTP/1.1"))
                                {
                                    byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                                    stream.Write(ok, 0, ok.Length);
                                }
                                _got.Add(text.ToString());
                            }
                        }
                    }
                    catch (Exception) { }
                });
            }

            private static bool Complete(string text)
            {
                int head = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (!text.Contains("HTTP/1.1") || head < 0)
                    return false;
                System.Text.RegularExpressions.Match length = System.Text.RegularExpressions.Regex.Match(text, "Content-Length: (\\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                return !length.Success || Encoding.UTF8.GetByteCount(text.Substring(head + 4)) >= int.Parse(length.Groups[1].Value);
            }

            public string Next()
            {
                string got;
                Assert.True(_got.TryTake(out got, 15000), "nothing reached the target");
                return got;
            }

            public void Dispose()
            {
                _listener.Stop();
            }
        }

        /// <summary>
        /// The plug-in started as the Event Server starts it (its item managers initialised by the
        /// host), with a stored configuration and the instance and scenario items the Management
        /// Client made: Wall1 answers on loopback, Wall2's port is closed; the scenario shows a
        /// view point with the alarm camera placeholder and posts to loopback targets.
        /// </summary>
        public sealed class Service : IDisposable
        {
            public static readonly Guid Wall1 = new Guid("b1000000-0000-0000-0000-000000000017");
            public static readonly Guid Wall2 = new Guid("b2000000-0000-0000-0000-000000000017");
            public static readonly Guid Scenario = new Guid("c1000000-0000-0000-0000-000000000017");
            public static readonly Guid Gate = new Guid("e1000000-0000-0000-0000-000000000017");
            private static readonly Guid Main = new Guid("a1000000-0000-0000-0000-000000000017");
            private static readonly Guid PluginId = new Guid("123b10e7-AADE-4d7e-b750-573edb8d25af");
            private readonly string _dir = Path.Combine(Path.GetTempPath(), "part017s-" + Guid.NewGuid().ToString("N"));
            private readonly ConcurrentQueue<AnalyticsEvent> _events = new ConcurrentQueue<AnalyticsEvent>();
            private readonly object _eventReceiver;
            private readonly object _heartbeat;
            private readonly object _triggerReceiver;
            public readonly ConcurrentQueue<Tuple<Message, FQID, FQID>> Triggers = new ConcurrentQueue<Tuple<Message, FQID, FQID>>();
            private readonly BackgroundPlugin _background;
            private readonly List<ItemManager> _managers;
            public readonly SmartRCControllerDefinition Definition = new SmartRCControllerDefinition();
            public readonly WallPeer Wall = new WallPeer();
            public readonly Target Http = new Target();
            public readonly Target Tcp = new Target();
            public int Heartbeats;
            public ItemManager InstanceManager => Definition.ItemNodes[0].Children[0].ItemManager;

            public Service()
            {
                Directory.CreateDirectory(_dir);
                Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(_dir, "data"));
                SynchronizationContext.SetSynchronizationContext(null);
                int closed = Part001DeviceRuntime.FreePort();
                string viewPoint = "d1000000-0000-0000-0000-000000000017";
                string config = "<SmartRCControllerPluginConfiguration mainControllerId=\"" + Main + "\" ServerAPI_Enabled=\"False\" ServerAPI_Port=\"0\" ServerAPI_CertPath=\"\" ServerAPI_CertPass=\"\" ServerAPI_IsIndividualUser=\"False\" ServerAPI_Username=\"\" ServerAPI_Password=\"\">"
                    + "<SmartRCController rcinstanceid=\"" + Wall1 + "\" name=\"Wall1\" address=\"127.0.0.1\" port=\"" + Wall.Port + "\" monitorAmount=\"2\" />"
                    + "<SmartRCController rcinstanceid=\"" + Wall2 + "\" name=\"Wall2\" address=\"127.0.0.1\" port=\"" + closed + "\" monitorAmount=\"1\" />"
                    + "<viewpoints><viewpointinfo viewpointname=\"Alarm pair\" viewpointid=\"" + viewPoint + "\" secondstoshow=\"-1\">"
                    + "<viewpointpresetcamera cameraguid=\"" + SmartRCControllerConfiguration.DynamicAlarmCam1 + "\" presetname=\"\" isLive=\"True\" playlooptime=\"0\" />"
                    + "<viewpointpresetcamera cameraguid=\"" + Entrance + "\" presetname=\"\" isLive=\"True\" playlooptime=\"0\" /></viewpointinfo></viewpoints>"
                    + "<scenarios><scenarioinfo scenarioname=\"Lobby alarm\" scenariodesc=\"\" scenarioid=\"" + Scenario + "\">"
                    + "<scenarioaction actiontype=\"HTTP\" actiontargetid=\"" + Guid.Empty + "\" targetname=\"hook\" command=\"http://127.0.0.1:" + Http.Port + "/hook\" payload=\"{&quot;scenario&quot;:&quot;lobby&quot;}\" />"
                    + "<scenarioaction actiontype=\"TCP\" actiontargetid=\"" + Guid.Empty + "\" targetname=\"panel\" command=\"127.0.0.1:" + Tcp.Port + "\" payload=\"LOBBY ALARM\" />"
                    + "<scenarioaction actiontype=\"TriggerEvent\" actiontargetid=\"50000000-0000-0000-0000-000000000001\" targetname=\"Alarm On\" command=\"\" payload=\"\" />"
                    + "<scenarioaction actiontype=\"AbstractItem\" actiontargetid=\"" + Gate + "\" targetname=\"Gate\" command=\"Trigger\" payload=\"\" />"
                    + "<scenariopreset cameraguid=\"20000000-0000-0000-0000-000000000003\" presetguid=\"20000000-0000-0000-0000-000000000031\" />"
                    + "<scenariomonitorinfo scenariomonitorid=\"" + Wall1 + "\" scenariomonitornumber=\"1\" scenariopresetcamid=\"20000000-0000-0000-0000-000000000003\" scenariopresetguid=\"20000000-0000-0000-0000-000000000032\" scenarioviewpointid=\"" + Guid.Empty + "\" />"
                    + "<scenariomonitorinfo scenariomonitorid=\"" + Wall1 + "\" scenariomonitornumber=\"0\" scenarioviewpointid=\"" + viewPoint + "\" /></scenarioinfo></scenarios>"
                    + "</SmartRCControllerPluginConfiguration>";
                ServerId server = EnvironmentManager.Instance.MasterSite.ServerId;
                Store(Main, config, "1");
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(server, Main, Wall1, FolderType.No, new Guid("761B98F0-9C55-487A-8324-CDAD5C2016D9")), "Wall1"));
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(server, Main, Wall2, FolderType.No, new Guid("761B98F0-9C55-487A-8324-CDAD5C2016D9")), "Wall2"));
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(server, Main, Scenario, FolderType.No, new Guid("3362050d-AA12-4226-8691-8cc48d8425aa")), "Lobby alarm"));

                // An abstract item of part 001 (its plug-in id and item kind), the target of a scenario action.
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123"), new Item(new FQID(server, Guid.Empty, Gate, FolderType.No, new Guid("62050d12-abcd-6215-6215-8cc48d8a3123")), "Gate"));
                _triggerReceiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { Triggers.Enqueue(Tuple.Create(m, d, s)); return null; }, new MessageIdFilter(MessageId.Control.TriggerCommand));
                _eventReceiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { if (m.Data is AnalyticsEvent e) _events.Enqueue(e); return null; }, new MessageIdFilter("Server.NewEventCommand"));
                // As in the REST tests: the process's message communication is started as by the Management Client.
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
                MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
                _heartbeat = MessageCommunicationManager.Get(server).RegisterCommunicationFilter((m, d, s) => { Interlocked.Increment(ref Heartbeats); return null; }, new CommunicationIdFilter("CHECK_MESSAGE_COMM_DISP"));
                // As the host does, the loaded plug-in is known to the environment.
                lock (EnvironmentManager.Instance.AllPluginDefinitions) EnvironmentManager.Instance.AllPluginDefinitions.Add(Definition);
                Definition.Init();
                // The item managers (the scenario manager takes the scenario commands) as PluginHost initialises them.
                _managers = PluginHost.Program.InitItemManagers(new[] { Definition });
                _background = Definition.BackgroundPlugins[0];
                _background.Init();
                // The service is up once it has subscribed to the SmartRC's status.
                WaitFor(() => Wall.Subscriptions.Count > 0);
            }

            /// <summary>The configuration as the Management Client stores it on the main controller item.</summary>
            public static void Store(Guid main, string config, string tick)
            {
                Item item = new Item(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, main, FolderType.No, new Guid("3362050d-22DD-4226-8691-8cc48d8425af")), "Smart RC Controller");
                item.Properties["LastConfigTick"] = tick;
                item.Properties["displayControllerDefinition"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(config));
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(PluginId, item);
            }

            /// <summary>A trigger command sent to a destination that matches.</summary>
            public Tuple<Message, FQID, FQID> Trigger(Func<FQID, bool> destination)
            {
                WaitFor(() => Triggers.Any(t => t.Item2 != null && destination(t.Item2)));
                return Triggers.First(t => t.Item2 != null && destination(t.Item2));
            }

            public Item Item(Guid id)
            {
                return VideoOS.Platform.Configuration.Instance.GetItem(id, Guid.Empty);
            }

            public Guid Action(string name)
            {
                return Definition.ActionManager.GetActionDefinitions().First(a => a.Name == name).Id;
            }

            public List<AnalyticsEvent> Events(Guid source, string message)
            {
                return _events.Where(e => e.EventHeader.Source.FQID.ObjectId == source && e.EventHeader.Message == message).ToList();
            }

            public static void WaitFor(Func<bool> condition)
            {
                System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
                while (!condition())
                {
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(45), "timed out");
                    Thread.Sleep(200);
                }
            }

            public void Dispose()
            {
                EnvironmentManager.Instance.UnRegisterReceiver(_eventReceiver);
                EnvironmentManager.Instance.UnRegisterReceiver(_triggerReceiver);
                MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).UnRegisterCommunicationFilter(_heartbeat);
                _background.Close();
                _managers.ForEach(m => m.Close());
                Definition.Close();
                lock (EnvironmentManager.Instance.AllPluginDefinitions) EnvironmentManager.Instance.AllPluginDefinitions.Remove(Definition);
                Wall.Dispose();
                Http.Dispose();
                Tcp.Dispose();
                try { Directory.Delete(_dir, true); } catch (IOException) { }
            }
        }
    }
    /// <summary>
    /// Part 017 in the Management Client: the overview control of the main node, locked without a
    /// SmartRC licence; behind the lock its buttons and the scenario dialog's save create, rename
    /// and delete the instance and scenario items.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part017ServiceAdmin
    {
        private static readonly Guid PluginId = new Guid("123b10e7-AADE-4d7e-b750-573edb8d25af");
        private static readonly Guid InstanceKind = new Guid("761B98F0-9C55-487A-8324-CDAD5C2016D9");
        private static readonly Guid ScenarioKind = new Guid("3362050d-AA12-4226-8691-8cc48d8425aa");

        [Fact]
        public void Admin_screen_is_locked_without_licence_and_behind_it_saves_instances_and_scenarios_as_items()
        {
            string dir = StoreMainController("");
            EnvironmentType environment = EnvironmentManager.Instance.EnvironmentType;
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            SmartRCControllerDefinition definition = new SmartRCControllerDefinition();
            try
            {
                definition.Init();
                ItemManager manager = definition.ItemNodes[0].ItemManager;
                ItemNodeUserControl control = manager.GenerateOverviewUserControl();
                SynchronizationContext.SetSynchronizationContext(null);
                Assert.False(control.Enabled);
                Assert.Contains("valid SmartRC License", Field<System.Windows.Forms.Label>(control, "_LblLicInfo").Text);

                Field<System.Windows.Forms.TextBox>(control, "_TxtSmartRCName").Text = "Wall2";
                Field<System.Windows.Forms.TextBox>(control, "_TxtSmartRCUrl").Text = "127.0.0.1";
                Click(control, "_BtnAddNew_Click");
                Click(control, "_BtnSaveAndLoad_Click");
                Assert.Equal(new[] { "Wall1", "Wall2" }, Names(manager, InstanceKind));
                Assert.Equal(2, Field<System.Windows.Forms.DataGridView>(control, "_DataGridIncomingEvents").Rows.Count);

                SmartRCControllerConfiguration conf = SmartRCControllerConfiguration.Instance((SmartRCControllerBackgroundPlugin)definition.BackgroundPlugins[0]);

                // An alarm dispatch rule for Wall1's second monitor, with the label font of the preview.
                Field<System.Windows.Forms.TabControl>(control, "tabControl1").SelectedIndex = 3;
                control.CreateControl();
                System.Windows.Forms.TreeView walls = Field<System.Windows.Forms.TreeView>(control, "_TreeViewSmartRCControllers");
                walls.SelectedNode = walls.Nodes[0].Nodes[1];
                Field<System.Windows.Forms.CheckBox>(control, "_ChkIsAlarmReceiver").Checked = true;
                Field<System.Windows.Forms.Label>(control, "_LblFontPreview").Font = new System.Drawing.Font("DejaVu Sans", 30f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                Click(control, "_BtnApplyAlarmDispatchRule_Click");
                Click(control, "_BtnSaveAndLoad_Click");
                // As stored in the vault of the main controller item.
                bool migrate;
                string stored = ConfigCrypto.DecryptVault(manager.GetItems()[0].Properties["displayControllerDefinition"], out migrate);
                Assert.Contains("monitorindex=\"1\"", stored);
                Assert.Contains("fontstyle=\"Bold|Italic\" fontfamily=\"DejaVu Sans\"", stored);
                Guid scenario = Guid.NewGuid();
                conf.AddOrUpdateScenario(new ScenarioView(scenario, "Entrance watch", true, Guid.Empty, Guid.Empty, "", false, "",
                    new List<ScenarioViewMonitor> { new ScenarioViewMonitor(conf.SmartRCDisplays[0], default(MapViewPoint), new MapPresetCam(new Guid(Entrance), ""), Guid.Empty) },
                    Guid.Empty, new List<ScenarioAction>(), new List<MapPresetCam>(), false, false));
                Assert.Equal(new[] { "Entrance watch" }, Names(manager, ScenarioKind));
                Click(control, "_BtnDiscard_Click");
                System.Windows.Forms.TreeView scenarios = Field<System.Windows.Forms.TreeView>(control, "scenarioSelectTreeView");
                Assert.Equal("Entrance watch", scenarios.Nodes[0].Nodes[0].Text);
                Assert.Equal("Wall1 -> M:0 -> Camera Entrance", scenarios.Nodes[0].Nodes[0].Nodes[0].Text);
                Field<System.Windows.Forms.TabControl>(control, "tabControl1").SelectedIndex = 2;
                control.CreateControl();
                scenarios.SelectedNode = scenarios.Nodes[0].Nodes[0].Nodes[0];
                Assert.EndsWith("1 monitor(s), 0 action(s)", Field<System.Windows.Forms.RichTextBox>(control, "_RtbScenarioSummary").Text);
                // The Change button opens the dialog on the selected scenario (read and closed as soon as it shows).
                string shown = null;
                System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 200 };
                close.Tick += (sender, e) =>
                {
                    SmartXDisplayDriver.Configuration.CreateScenarioViewForm dialog = System.Windows.Forms.Application.OpenForms.OfType<SmartXDisplayDriver.Configuration.CreateScenarioViewForm>().FirstOrDefault();
                    if (dialog == null) return;
                    close.Stop();
                    shown = dialog.ScenarioName + "|" + dialog.ScenarioViewGuid;
                    dialog.Close();
                };
                close.Start();
                Click(control, "_BtnChangeScenario_Click");
                SynchronizationContext.SetSynchronizationContext(null);
                Assert.Equal("Entrance watch|" + scenario, shown);

                conf.SmartRCControllerDefinitionList.First(i => i.Name == "Wall2").Name = "Lobby wall";
                Click(control, "_BtnSaveAndLoad_Click");
                Assert.Equal(new[] { "Lobby wall", "Wall1" }, Names(manager, InstanceKind));
                conf.SmartRCControllerDefinitionList.RemoveAll(i => i.Name == "Wall1");
                conf.DeleteScenario(scenario);
                Click(control, "_BtnSaveAndLoad_Click");
                Assert.Equal(new[] { "Lobby wall" }, Names(manager, InstanceKind));
                Assert.Empty(Names(manager, ScenarioKind));
                control.Close();
            }
            finally
            {
                definition.Close();
                EnvironmentManager.Instance.EnvironmentType = environment;
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void Alarm_rule_form_keeps_the_rule_clear_event_on_apply_and_takes_a_behaviour_with_no_monitor_selected()
        {
            Guid alarmOff = new Guid("50000000-0000-0000-0000-000000000002");
            string dir = StoreMainController("<DispatcherRules><rule ruleId=\"" + Guid.NewGuid() + "\" enabled=\"true\" monitorindex=\"0\" behavior=\"1\" dispatchbehavior=\"0\" categoryfilter=\"7;\" clearmonitoreventid=\"" + alarmOff + "\" /></DispatcherRules>");
            EnvironmentType environment = EnvironmentManager.Instance.EnvironmentType;
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            SmartRCControllerDefinition definition = new SmartRCControllerDefinition();
            try
            {
                definition.Init();
                ItemNodeUserControl control = definition.ItemNodes[0].ItemManager.GenerateOverviewUserControl();
                SynchronizationContext.SetSynchronizationContext(null);
                Field<System.Windows.Forms.TabControl>(control, "tabControl1").SelectedIndex = 3;
                control.CreateControl();
                // No monitor is selected in the tree yet: each behaviour shows its description.
                System.Windows.Forms.ComboBox behaviour = Field<System.Windows.Forms.ComboBox>(control, "_CmbDispatchTypeBehavior");
                System.Windows.Forms.Label description = Field<System.Windows.Forms.Label>(control, "_LblBehaviorDescription");
                foreach (int index in new[] { 2, 3, 4 })
                {
                    behaviour.SelectedIndex = index;
                    Assert.False(string.IsNullOrEmpty(description.Text));
                }
                // The saved rule of monitor 1 shows its clear event and keeps it on Apply.
                System.Windows.Forms.TreeView walls = Field<System.Windows.Forms.TreeView>(control, "_TreeViewSmartRCControllers");
                walls.SelectedNode = walls.Nodes[0].Nodes[0];
                Assert.Equal("Alarm Off", Field<System.Windows.Forms.ComboBox>(control, "_CmbEventClearMonitor").Text);
                QuadeVik.SmartRCController.AlarmDispatcher.SmartRCAlarmDispatcherRule rule = Field<List<QuadeVik.SmartRCController.AlarmDispatcher.SmartRCAlarmDispatcherRule>>(SmartRCControllerConfiguration.Instance((SmartRCControllerBackgroundPlugin)definition.BackgroundPlugins[0]).SmartRCControllerDefinitionList[0], "_AlarmDispatcherRules").Single();
                Click(control, "_BtnApplyAlarmDispatchRule_Click");
                Assert.Equal(alarmOff, rule.ClearMonitorEvent.FQID.ObjectId);
                // With no clear event selected, Apply stores none, as for a new rule.
                Field<System.Windows.Forms.ComboBox>(control, "_CmbEventClearMonitor").SelectedIndex = -1;
                Field<System.Windows.Forms.NumericUpDown>(control, "_NumMaxAlarmsShown").Value = 3;
                Click(control, "_BtnApplyAlarmDispatchRule_Click");
                Assert.Null(rule.ClearMonitorEvent);
                Assert.Equal(3, rule.MaxAlarmsToShow);
                control.Close();
            }
            finally
            {
                definition.Close();
                EnvironmentManager.Instance.EnvironmentType = environment;
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void Carousel_entry_left_alone_after_a_remove_is_not_moved_up()
        {
            List<CarrousselItem> items = new List<CarrousselItem> { new CarrousselItem(new Guid(Entrance), 10000), new CarrousselItem(new Guid(Entrance), 20000) };
            using (SmartXDisplayDriver.Configuration.CreateCarrousselForm form = new SmartXDisplayDriver.Configuration.CreateCarrousselForm(items))
            {
                form.Show();
                System.Windows.Forms.TreeView carousel = Field<System.Windows.Forms.TreeView>(form, "carrousselTreeView");
                carousel.SelectedNode = carousel.Nodes[1];
                Field<System.Windows.Forms.Button>(form, "removeSelected").PerformClick();
                carousel.SelectedNode = carousel.Nodes[0];
                Field<System.Windows.Forms.Button>(form, "button1").PerformClick();
                Assert.Equal(10000, items.Single().TimeMsSeconds);
            }
        }

        [Fact]
        public void Playback_loop_time_set_in_the_view_point_form_is_kept_in_the_camera()
        {
            MapPresetCam live = new MapPresetCam(new Guid(Entrance), "FIX");
            MapPresetCam playback = new MapPresetCam(new Guid(Entrance), "FIX") { IsLiveView = false, PlaybackLoopTime = 20000 };
            using (SmartXDisplayDriver.Configuration.CreateViewPointForm form = new SmartXDisplayDriver.Configuration.CreateViewPointForm(new MapViewPoint(Guid.Empty, "", new List<object> { live, playback }, null, -1)))
            {
                form.Show();
                System.Windows.Forms.TreeView tree = Field<System.Windows.Forms.TreeView>(form, "viewPointTreeView");
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Assert.Equal(20000, playback.PlaybackLoopTime);
                Field<System.Windows.Forms.NumericUpDown>(form, "_NumPlaybackLoopTime").Value = 45;
                Assert.Equal(45000, playback.PlaybackLoopTime);
                Assert.EndsWith("Playloop 45 sec.", tree.Nodes[0].Nodes[1].Text);
                Assert.True(live.IsLiveView);
            }
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private const string Entrance = "20000000-0000-0000-0000-000000000001";

        /// <summary>
        /// Points the host stand-in at a new data folder (returned) and stores there the main controller item whose
        /// configuration holds one instance, Wall1 with two monitors, with that inner XML.
        /// </summary>
        private static string StoreMainController(string instanceXml)
        {
            string dir = Path.Combine(Path.GetTempPath(), "part017a-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", dir);
            Guid main = Guid.NewGuid();
            string config = "<SmartRCControllerPluginConfiguration mainControllerId=\"" + main + "\"><SmartRCController rcinstanceid=\"" + Guid.NewGuid() + "\" name=\"Wall1\" address=\"127.0.0.1\" port=\"4040\" monitorAmount=\"2\">"
                + instanceXml + "</SmartRCController></SmartRCControllerPluginConfiguration>";
            Item mainItem = new Item(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, main, FolderType.No, new Guid("3362050d-22DD-4226-8691-8cc48d8425af")), "Smart RC Controller");
            mainItem.Properties["LastConfigTick"] = "1";
            mainItem.Properties["displayControllerDefinition"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(config));
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(PluginId, mainItem);
            return dir;
        }

        /// <summary>The children of that kind under the main node, as the admin tree lists them.</summary>
        private static string[] Names(ItemManager main, Guid kind)
        {
            return main.GetItems()[0].GetChildren().Where(i => i.FQID.Kind == kind).Select(i => i.Name).OrderBy(n => n).ToArray();
        }

        private static T Field<T>(object control, string name)
        {
            return (T)control.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
        }

        /// <summary>What a click on the button does (the locked control takes no clicks).</summary>
        private static void Click(object control, string handler)
        {
            control.GetType().GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { null, EventArgs.Empty });
        }
    }
    /// <summary>
    /// The Event Server started before any SmartRC instance was configured: the configuration the
    /// Management Client saves later is reloaded after the 15 s debounce and its instance observed.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part017ServiceReload
    {
        [Fact]
        public void Configuration_saved_later_is_reloaded_and_its_new_instance_observed()
        {
            string dir = Path.Combine(Path.GetTempPath(), "part017r-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", dir);
            SynchronizationContext.SetSynchronizationContext(null);
            Guid main = Guid.NewGuid();
            string empty = "<SmartRCControllerPluginConfiguration mainControllerId=\"" + main + "\" ServerAPI_Enabled=\"False\" ServerAPI_Port=\"0\" ServerAPI_CertPath=\"\" ServerAPI_CertPass=\"\" ServerAPI_IsIndividualUser=\"False\" ServerAPI_Username=\"\" ServerAPI_Password=\"\">";
            Part017Service.Service.Store(main, empty + "</SmartRCControllerPluginConfiguration>", "1");
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
            SmartRCControllerDefinition definition = new SmartRCControllerDefinition();
            definition.Init();
            BackgroundPlugin background = definition.BackgroundPlugins[0];
            using (Part017Service.WallPeer wall = new Part017Service.WallPeer())
            {
                try
                {
                    background.Init();
                    Part017Service.Service.WaitFor(() => ((SmartRCControllerBackgroundPlugin)background).SecurityManager != null);
                    Part017Service.Service.Store(main, empty + "<SmartRCController rcinstanceid=\"" + Guid.NewGuid() + "\" name=\"Wall3\" address=\"127.0.0.1\" port=\"" + wall.Port + "\" monitorAmount=\"1\" /></SmartRCControllerPluginConfiguration>", "2");
                    ConfigurationChangedMessage.Instance.sendConfigurationChangedMessage();
                    Thread.Sleep(10000);
                    Assert.Empty(wall.Subscriptions);
                    Part017Service.Service.WaitFor(() => wall.Subscriptions.Count > 0);
                }
                finally
                {
                    background.Close();
                    definition.Close();
                    try { Directory.Delete(dir, true); } catch (IOException) { }
                }
            }
        }
    }
}
