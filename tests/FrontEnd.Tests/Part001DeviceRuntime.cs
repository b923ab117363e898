using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using MQTTnet;
using MQTTnet.Client;
using QuadeVik.AbstractItem;
using QuadeVik.AbstractItem.Admin;
using QuadeVik.AbstractItem.Background;
using QuadeVik.AbstractItem.ConfigApi;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using QuadeVik.AbstractItem.Device.VirtualDeviceServer;
using QuadeVik.AbstractItem.SmartRC;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 001's device runtime as the Event Server runs it: a device configured through the
    /// overview is started by the background plug-in, keeps its states in its SQLite file, is
    /// switched by MQTT (Debian's mosquitto on loopback: MQTT_BROKER_PORT, else one started here),
    /// by its HTTPS server and by events, and drives SmartRC displays (a loopback peer here).
    /// </summary>
    [Collection("VideoOS host")]
    public class Part001DeviceRuntime : IDisposable
    {
        private static readonly Guid AlarmOn = new Guid("50000000-0000-0000-0000-000000000001");
        private static readonly Guid AlarmOff = new Guid("50000000-0000-0000-0000-000000000002");
        private static readonly Guid RecordEntrance = new Guid("91000000-0000-0000-0000-000000000001");
        private static readonly Guid DoorAlarm = new Guid("92000000-0000-0000-0000-000000000001");
        private readonly AbstractItemDeviceDefinition _definition = new AbstractItemDeviceDefinition();
        private readonly AbstractDeviceManager _devices;
        private readonly AbstractItemDeviceBackgroundPlugin _background;
        private readonly string _name = "Hall " + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly List<string> _received = new List<string>();
        private Process _broker;
        private AbstractDevice _device;

        public Part001DeviceRuntime()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            SynchronizationContext.SetSynchronizationContext(null);
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            _definition.Init();
            _devices = (AbstractDeviceManager)_definition.ItemNodes[0].ItemManager;
            _background = (AbstractItemDeviceBackgroundPlugin)_definition.BackgroundPlugins.Single();
        }

        public void Dispose()
        {
            _background.Close();
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
            {
                AbstractItemDeviceConfiguration.Instance().SmartRCInstances.Clear();
                if (_device != null)
                    overview.DeleteDevice(Running);
            }
            _definition.Close();
            File.Delete(StateFile);
            if (_broker != null)
                _broker.Kill();
        }

        private string StateFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadeVik.AbstractItem", "AbstractDevice", _name.Replace(' ', '_') + ".sqlite"); }
        }

        /// <summary>A loopback port the system hands out now.</summary>
        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private int BrokerPort()
        {
            string port = Environment.GetEnvironmentVariable("MQTT_BROKER_PORT");
            if (!string.IsNullOrEmpty(port))
                return int.Parse(port);
            int free = FreePort();
            string conf = Path.Combine(Path.GetTempPath(), "mosquitto-" + free + ".conf");
            File.WriteAllText(conf, "listener " + free + " 127.0.0.1\nallow_anonymous true\n");
            _broker = Process.Start(new ProcessStartInfo("mosquitto", "-c " + conf) { UseShellExecute = false });
            Thread.Sleep(500);
            return free;
        }

        /// <summary>
        /// A page of the device's HTTPS server, fetched as the user ("name:password"); an HTTP error gives its status code.
        /// </summary>
        private static string HttpsGet(int webPort, string user, string page)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + webPort + "/" + page);
            request.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user));
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return ((HttpWebResponse)ex.Response).StatusCode.ToString();
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 15000)
                Thread.Sleep(50);
            Assert.True(condition(), "waited 15 s");
        }

        private static AbstractItemRegister Register(int address, string name, MQTTPacketSettings subscribe, MQTTPacketSettings publish, string counterRule, List<Item> cameras, List<SmartRCCommands> smartRC)
        {
            return new AbstractItemRegister(Guid.NewGuid(), address, name, string.Empty, 300, null, false, null, null, Guid.Empty, Guid.Empty, AbstractItemRegister.ALL,
                counterRule, -1, false, -1, cameras, subscribe, publish, new List<RuleBaseConfigItem>(), new List<AlarmDefintionBaseConfigItem>(), false, smartRC);
        }

        /// <summary>
        /// "Door": JSON {"data":{"id":"door","on":…}} on hall/door/set, its state published on hall/door/state;
        /// "Level": raw decimal payloads on hall/level, active for >5&amp;&lt;9 or ==0, inactive for &lt;6;
        /// "Visitors": a counter, +1 on "Alarm On", active at 3 or more, reset to 1 by "Alarm Off",
        /// enabling the rule "Record entrance" and the alarm definition "Door alarm" while active.
        /// </summary>
        private void StartDevice(int mqttPort, int webPort, List<Item> cameras, List<SmartRCCommands> smartRC, Action<AbstractDevice> configure = null)
        {
            string topic = _name.Replace(' ', '/');
            List<AbstractItemRegister> registers = new List<AbstractItemRegister>
            {
                Register(1, "Door", new MQTTPacketSettings(topic + "/door/set", MessageType.JSON, true, false, "data", AttributeType.String, "id", "door", AttributeType.Boolean, "on", "", "", false),
                    new MQTTPacketSettings(topic + "/door/state", MessageType.JSON, false, true, "data", AttributeType.String, "id", "door", AttributeType.Boolean, "on", "", "", false), "", cameras, smartRC),
                Register(2, "Level", new MQTTPacketSettings(topic + "/level", MessageType.PayloadMsg, true, false, "", AttributeType.None, "", "", AttributeType.Dezimal, "", ">5&<9,==0", "<6", false), null, "", null, new List<SmartRCCommands>()),
                Register(3, "Visitors", new MQTTPacketSettings("3") { DoSubscribe = false, DoPublish = false }, null, "2;3;0;10;1;" + AlarmOff, null, new List<SmartRCCommands>())
            };
            registers[2].TriggerActive = Configuration.Instance.GetItem(AlarmOn, Kind.TriggerEvent);
            registers[2].RuleBaseConfigItems.Add(new RuleBaseConfigItem(RecordEntrance));
            registers[2].AlarmDefinitionBaseConfigItems.Add(new AlarmDefintionBaseConfigItem(DoorAlarm));
            _device = new AbstractDevice(Guid.NewGuid(), "127.0.0.1", mqttPort, false, "", "", false, false, "", "", "", "", _name, null, null, registers,
                webPort > 0, webPort, "", "", mqttPort > 0, "", false, 1, topic + "/status", 1, true, 30, "offline", "online", false);
            if (configure != null)
                configure(_device);
            using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
            {
                Assert.True(overview.ApplyDevice(_device));
            }
            // The Event Server's threads have no WinForms context (the overview left one behind).
            SynchronizationContext.SetSynchronizationContext(null);
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
            _background.Init();
            WaitFor(() => Running.ConnectionStatus && Running.OutputRegisterList.All(r => r.IsInitialized));
        }

        private IIODevice Running
        {
            get { return AbstractItemDeviceConfiguration.Instance().Devices.Single(d => d.AbstractItemId == _device.AbstractItemId); }
        }

        private AbstractItemRegister Item(int address)
        {
            return Running.OutputRegisterList.Single(r => r.OutputAddress == address);
        }

        private IMqttClient Peer(int port, MqttClientTlsOptions tls = null, string user = null, string password = null)
        {
            IMqttClient client = new MqttFactory().CreateMqttClient();
            client.ApplicationMessageReceivedAsync += e =>
            {
                lock (_received) _received.Add(e.ApplicationMessage.Topic + " " + Encoding.UTF8.GetString(e.ApplicationMessage.Payload));
                return System.Threading.Tasks.Task.FromResult(0);
            };
            client.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", port).WithTlsOptions(tls).WithCredentials(user, password).Build(), CancellationToken.None).Wait();
            client.SubscribeAsync(new MqttFactory().CreateSubscribeOptionsBuilder().WithTopicFilter(new MQTTnet.Packets.MqttTopicFilter { Topic = _name.Replace(' ', '/') + "/#" }).Build(), CancellationToken.None).Wait();
            return client;
        }

        private static void Publish(IMqttClient client, string topic, string payload)
        {
            client.PublishAsync(new MqttFactory().CreateApplicationMessageBuilder().WithTopic(topic).WithPayload(payload).Build(), CancellationToken.None).Wait();
        }

        private bool Received(string message)
        {
            lock (_received) return _received.Contains(message);
        }

        [Fact]
        public void Mqtt_packets_switch_the_items_the_state_is_published_and_kept_in_the_SQLite_file_over_a_restart()
        {
            int port = BrokerPort();
            using (IMqttClient peer = Peer(port))
            {
                StartDevice(port, 0, null, new List<SmartRCCommands>());
                string topic = _name.Replace(' ', '/');
                WaitFor(() => Received(topic + "/status online") && Received(topic + "/door/state {\"data\":{\"id\":\"door\",\"on\":false}}"));

                Publish(peer, topic + "/door/set", "{\"data\":{\"id\":\"window\",\"on\":true}}");
                Publish(peer, topic + "/door/set", "{\"data\":{\"id\":\"door\",\"on\":true}}");
                WaitFor(() => Received(topic + "/door/state {\"data\":{\"id\":\"door\",\"on\":true}}"));
                Assert.Equal(1, Item(1).IsActiveState);

                // Decimal conditions ">5&<9,==0" switch on, "<6" off, anything else leaves the item.
                foreach (string payload in new[] { "7", "12", "3", "0" })
                {
                    Publish(peer, topic + "/level", payload + "\r\n");
                    Thread.Sleep(300);
                }
                Assert.Equal(1, Item(2).IsActiveState);
                Publish(peer, topic + "/level", "4");
                WaitFor(() => Item(2).IsActiveState == 0);

                // A restart with the configuration read again takes the states from the device's SQLite file.
                _background.Close();
                AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
                _background.Init();
                WaitFor(() => Running.ConnectionStatus && Item(1).IsInitialized);
                Assert.Equal(new[] { 1, 0 }, new[] { Item(1).IsActiveState, Item(2).IsActiveState });
            }
        }

        private static void Run(string folder, string program, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(program, arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true });
            process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

        [Fact]
        public void Mqtt_over_tls_with_a_client_certificate_and_credentials()
        {
            // A broker of its own: TLS with a CA of this test, client certificates required, a password file
            // (read as root: the test's temporary folder is closed to the user mosquitto drops to).
            string folder = Path.Combine(Path.GetTempPath(), "mqtt-tls-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Run(folder, "openssl", "req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -subj /CN=TestCA -days 2");
            foreach (string name in new[] { "server", "client" })
            {
                Run(folder, "openssl", "req -newkey rsa:2048 -nodes -keyout " + name + ".key -out " + name + ".csr -subj /CN=" + name);
                Run(folder, "openssl", "x509 -req -in " + name + ".csr -CA ca.crt -CAkey ca.key -CAcreateserial -out " + name + ".crt -days 2");
            }
            Run(folder, "openssl", "pkcs12 -export -in client.crt -inkey client.key -out client.pfx -passout pass:pfx-pw -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            Run(folder, "mosquitto_passwd", "-b -c passwd hall hall-pw");
            int port = FreePort();
            File.WriteAllText(Path.Combine(folder, "mosquitto.conf"), "listener " + port + " 127.0.0.1\ncafile " + folder + "/ca.crt\ncertfile " + folder + "/server.crt\nkeyfile " + folder + "/server.key\n"
                + "require_certificate true\npassword_file " + folder + "/passwd\nallow_anonymous false\nuser root\n");
            _broker = Process.Start(new ProcessStartInfo("mosquitto", "-c " + folder + "/mosquitto.conf") { UseShellExecute = false });
            Thread.Sleep(500);

            string pfx = Path.Combine(folder, "client.pfx");
            MqttClientTlsOptions tls = new MqttClientTlsOptions { UseTls = true, AllowUntrustedCertificates = true,
                ClientCertificatesProvider = new DefaultMqttCertificatesProvider(new[] { new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx, "pfx-pw") }) };
            using (IMqttClient peer = Peer(port, tls, "hall", "hall-pw"))
            {
                StartDevice(port, 0, null, new List<SmartRCCommands>(), d =>
                {
                    d.MQTTBrokerUseTLS = true;
                    d.MQTT_ValidateCertificate = false;
                    d.MqttClientCertPath = pfx;
                    d.MqttClientCertPass = "pfx-pw";
                    d.MqttUseCredentials = true;
                    d.MqttUserName = "hall";
                    d.MqttPassword = "hall-pw";
                });
                string topic = _name.Replace(' ', '/');
                WaitFor(() => Received(topic + "/status online"));
                Publish(peer, topic + "/door/set", "{\"data\":{\"id\":\"door\",\"on\":true}}");
                WaitFor(() => Received(topic + "/door/state {\"data\":{\"id\":\"door\",\"on\":true}}"));
            }
        }

        [Fact]
        public void Mqtt_publishes_the_state_of_an_inverted_item_when_it_changes()
        {
            int port = BrokerPort();
            using (IMqttClient peer = Peer(port))
            {
                StartDevice(port, 0, null, new List<SmartRCCommands>(), d => d.OutputRegisterList[0].IsInverted = true);
                string topic = _name.Replace(' ', '/');
                // The stored 0 shows as active on the inverted item; "on":false stores 1 and shows it inactive.
                WaitFor(() => Received(topic + "/door/state {\"data\":{\"id\":\"door\",\"on\":true}}"));
                Publish(peer, topic + "/door/set", "{\"data\":{\"id\":\"door\",\"on\":false}}");
                WaitFor(() => Received(topic + "/door/state {\"data\":{\"id\":\"door\",\"on\":false}}"));
                Assert.Equal(0, Item(1).IsActiveState);
            }
        }

        [Fact]
        public void Https_server_switches_items_for_users_with_the_right_and_refuses_others()
        {
            int webPort = FreePort();
            StartDevice(0, webPort, null, new List<SmartRCCommands>());
            Func<string, string> body = html => html.Substring(html.IndexOf("<body>") + 6, html.IndexOf("</body>") - html.IndexOf("<body>") - 6).Trim();
            Func<string, string, string> get = (user, page) => HttpsGet(webPort, user, page);
            WaitFor(() => get("administrator:admin-pw", "info?out=1").Contains("name=\"Door\""));

            Assert.Equal("OK", body(get("administrator:admin-pw", "activate?out=1")));
            Assert.Equal(1, Item(1).IsActiveState);
            XmlDocument status = new XmlDocument();
            status.LoadXml(get("administrator:admin-pw", "getstatus?output=-1&random=4711"));
            Assert.Equal("Activated", status.SelectSingleNode("OutputList/output[@id='1']/@activestring").Value);
            Assert.Equal("NOK Restricted access", body(get("operator:operator-pw", "deactivate?out=1")));
            Assert.Equal("Unauthorized", get("administrator:wrong", "deactivate?out=1"));
            Assert.Equal(1, Item(1).IsActiveState);
            Assert.Contains("Virtual Output Device:  " + _name, get("administrator:admin-pw", ""));
            Assert.Contains("function doEvent", get("administrator:admin-pw", "script.js"));
        }

        [Fact]
        public void Https_server_started_again_while_running_answers_on_its_port()
        {
            StartDevice(0, 0, null, new List<SmartRCCommands>());
            int webPort = FreePort();
            Func<bool> answers = () =>
            {
                try
                {
                    return HttpsGet(webPort, "administrator:admin-pw", "script.js").Contains("function doEvent");
                }
                catch (WebException)
                {
                    return false;
                }
            };
            HTTPRequestServer server = new HTTPRequestServer(webPort, true, false, (AbstractDevice)Running);
            server.startWebServer();
            WaitFor(answers);
            server.startWebServer();
            WaitFor(answers);
            server.stopWebRequestServer();
        }

        [Fact]
        public void Https_server_on_a_port_in_use_stays_off_and_the_process_runs_on_until_it_is_started_on_the_free_port()
        {
            StartDevice(0, 0, null, new List<SmartRCCommands>());
            TcpListener holder = new TcpListener(IPAddress.Any, 0);
            holder.Start();
            int webPort = ((IPEndPoint)holder.LocalEndpoint).Port;
            HTTPRequestServer server = new HTTPRequestServer(webPort, true, false, (AbstractDevice)Running);
            // The bind fails on the server's thread (a failed bind used to end this process with exit code 0).
            server.startWebServer();
            Thread.Sleep(1000);
            holder.Stop();
            server.startWebServer();
            WaitFor(() =>
            {
                try
                {
                    return HttpsGet(webPort, "administrator:admin-pw", "script.js").Contains("function doEvent");
                }
                catch (WebException)
                {
                    return false;
                }
            });
            server.stopWebRequestServer();
        }

        [Fact]
        public void Items_above_the_2000_seeded_rows_keep_their_state_in_a_new_and_in_a_grown_SQLite_file()
        {
            Func<int, AbstractDevice> device = count => new AbstractDevice(Guid.NewGuid(), "127.0.0.1", 0, false, "", "", false, false, "", "", "", "", _name, null, null,
                Enumerable.Range(1, count).Select(a => Register(a, "Item " + a, new MQTTPacketSettings(a.ToString()) { DoSubscribe = false, DoPublish = false }, null, "", null, new List<SmartRCCommands>())).ToList(),
                false, 0, "", "", false, "", false, 1, "", 1, true, 30, "offline", "online", false);
            // 2001 items on a new file, then the device grown to 2002 items on that file: the last item is switched on and read back.
            foreach (int count in new[] { 2001, 2002 })
            {
                AbstractDevice running = device(count);
                AbstractDeviceConnector connector = new AbstractDeviceConnector(running);
                connector.Connect();
                connector.readOutputs(running.OutputRegisterList);
                connector.TriggerOutput(running.OutputRegisterList[count - 1], 1, "test");
                connector.readOutputs(running.OutputRegisterList);

                AbstractDevice restarted = device(count);
                AbstractDeviceConnector reopened = new AbstractDeviceConnector(restarted);
                reopened.Connect();
                reopened.readOutputs(restarted.OutputRegisterList);
                Assert.Equal(1, restarted.OutputRegisterList[count - 1].IsActiveState);
            }
        }

        [Fact]
        public void Counter_steps_and_a_reset_queued_before_one_flush_all_reach_the_SQLite_file()
        {
            // A counter (+1 on 1, reset to 1, limits 0 and 10) and a plain item, whose counter counts activations.
            Func<AbstractDevice> device = () => new AbstractDevice(Guid.NewGuid(), "127.0.0.1", 0, false, "", "", false, false, "", "", "", "", _name, null, null,
                new List<AbstractItemRegister> { Register(1, "Visitors", new MQTTPacketSettings("1") { DoSubscribe = false, DoPublish = false }, null, "2;3;0;10;1;" + AlarmOff, null, new List<SmartRCCommands>()),
                    Register(2, "Door", new MQTTPacketSettings("2") { DoSubscribe = false, DoPublish = false }, null, "", null, new List<SmartRCCommands>()) },
                false, 0, "", "", false, "", false, 1, "", 1, true, 30, "offline", "online", false);
            Func<int[]> stored = () =>
            {
                AbstractDevice reopened = device();
                AbstractDeviceConnector reader = new AbstractDeviceConnector(reopened);
                reader.Connect();
                reader.readOutputs(reopened.OutputRegisterList);
                return reopened.OutputRegisterList.Select(r => r.CounterValue).ToArray();
            };
            AbstractDevice running = device();
            AbstractDeviceConnector connector = new AbstractDeviceConnector(running);
            connector.Connect();
            connector.readOutputs(running.OutputRegisterList);
            AbstractItemRegister visitors = running.OutputRegisterList[0], door = running.OutputRegisterList[1];

            // Each group of changes below comes before one flush (readOutputs).
            connector.TriggerOutput(visitors, 1, "test");
            connector.TriggerOutput(visitors, 1, "test");
            connector.TriggerOutput(door, 1, "test");
            connector.TriggerOutput(door, 0, "test");
            connector.TriggerOutput(door, 1, "test");
            connector.readOutputs(running.OutputRegisterList);
            Assert.Equal(new[] { 2, 2 }, stored());

            connector.ResetCounter(visitors, "test");
            connector.TriggerOutput(visitors, 1, "test");
            connector.TriggerOutput(visitors, 1, "test");
            connector.readOutputs(running.OutputRegisterList);
            Assert.Equal(new[] { 3, 1 }, new[] { stored()[0], visitors.IsActiveState });
        }

        [Fact]
        public void Events_count_up_a_counter_item_which_sends_its_event_and_switches_its_rule_and_alarm_definition()
        {
            List<AnalyticsEvent> sent = new List<AnalyticsEvent>();
            object receiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { lock (sent) sent.Add((AnalyticsEvent)m.Data); return null; }, new MessageIdFilter(MessageId.Server.NewEventCommand));
            StartDevice(0, 0, null, new List<SmartRCCommands>());
            Func<bool> ruleEnabled = () => ConfigurationApiClient_Safe.Instance.getRuleItem(RecordEntrance).EnableProperty.Enabled;
            Func<bool> alarmEnabled = () => ConfigurationApiClient_Safe.Instance.getAlarmDefinitionItem(DoorAlarm).EnableProperty.Enabled;
            Item alarmOn = Configuration.Instance.GetItem(AlarmOn, Kind.TriggerEvent), alarmOff = Configuration.Instance.GetItem(AlarmOff, Kind.TriggerEvent);
            Action<Item> raise = source => EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.NewEventIndication,
                new AnalyticsEvent { EventHeader = new EventHeader { Source = new EventSource { FQID = source.FQID, Name = source.Name } } }));

            raise(alarmOn);
            raise(alarmOn);
            Assert.Equal(new[] { 2, 0 }, new[] { Item(3).CounterValue, Item(3).IsActiveState });
            Assert.False(ruleEnabled() || alarmEnabled());
            raise(alarmOn);
            Assert.Equal(new[] { 3, 1 }, new[] { Item(3).CounterValue, Item(3).IsActiveState });
            Assert.True(ruleEnabled() && alarmEnabled());
            lock (sent) Assert.Equal("Visitors activated ", sent.Single(e => e.EventHeader.Message == "Abstract item active").Description);
            raise(alarmOff);
            Assert.Equal(new[] { 1, 0 }, new[] { Item(3).CounterValue, Item(3).IsActiveState });
            Assert.False(ruleEnabled() || alarmEnabled());
            EnvironmentManager.Instance.UnRegisterReceiver(receiver);
        }

        [Fact]
        public void SmartRC_display_is_observed_and_gets_the_cameras_of_an_activated_item()
        {
            TcpListener display = new TcpListener(IPAddress.Loopback, 0);
            display.Start();
            List<string> commands = new List<string>();
            Thread peer = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = display.AcceptTcpClient())
                        {
                            StreamReader reader = new StreamReader(client.GetStream());
                            string command = reader.ReadLine();
                            lock (commands) commands.Add(command);
                            byte[] answer = Encoding.UTF8.GetBytes("<videowallresponse status=\"OK\" />");
                            client.GetStream().Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true };
            peer.Start();
            Guid reconnected = Guid.Empty;
            object receiver = EnvironmentManager.Instance.RegisterReceiver((m, dest, s) => { reconnected = dest.ObjectId; return null; }, new MessageIdFilter(MessageId.Control.TriggerCommand));
            try
            {
                SmartRCInstance smartRC = new SmartRCInstance(Guid.NewGuid(), "Wall", "127.0.0.1", ((IPEndPoint)display.LocalEndpoint).Port, false, true, "op", "pw",
                    Configuration.Instance.GetItem(AlarmOff, Kind.TriggerEvent), Configuration.Instance.GetItem(AlarmOn, Kind.TriggerEvent));
                AbstractItemDeviceConfiguration.Instance().SmartRCInstances.Add(smartRC);
                Assert.True(AbstractItemDeviceConfiguration.Instance().Save());
                List<Item> cameras = Configuration.Instance.GetItemsByKind(Kind.Camera).Take(2).ToList();
                StartDevice(0, 0, cameras, new List<SmartRCCommands> { new SmartRCCommands(smartRC.SmartRCInstanceId, 1, Guid.Empty, true) });

                WaitFor(() => { lock (commands) return commands.Any(c => c.Contains("request=\"displaystatus\"")); });
                WaitFor(() => reconnected == AlarmOn);
                Running.TriggerOutput(Item(1), null, true, "test");
                WaitFor(() => { lock (commands) return commands.Any(c => c.Contains("request=\"live\"")); });
                // The item started inactive, which already restored the cameras once.
                Running.TriggerOutput(Item(1), null, false, "test");
                WaitFor(() => { lock (commands) return commands.Count(c => c.Contains("request=\"normalize\"")) == 2; });

                XmlDocument live = new XmlDocument();
                lock (commands) live.LoadXml(commands.First(c => c.Contains("request=\"live\"")));
                Assert.Equal("1", live.SelectSingleNode("videowallcommand/systeminit/@monitorid").Value);
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("op:pw")), live.SelectSingleNode("videowallcommand/@authorization").Value);
                Assert.Equal(cameras.Select(c => c.FQID.ObjectId.ToString()), live.SelectNodes("videowallcommand/matrixcommand/viewItem/@id").Cast<XmlNode>().Select(n => n.Value));
            }
            finally
            {
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
                display.Stop();
            }
        }
    }
}
