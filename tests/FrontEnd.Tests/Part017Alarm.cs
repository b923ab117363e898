using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using QuadeVik.SmartRCController.Background.AlarmDispatcherBackround;
using QuadeVik.SmartRCController.Background.AlarmScenarioBackground;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Proxy.AlarmClient;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 017's alarm side as the Event Server runs it: alarms added to the host's alarm service
    /// are dispatched to the SmartRC (registered over the tunnel) by a dispatcher rule on monitor 0
    /// (prioritized queue, category 7, cleared by the event "Alarm Off") and share monitor 1's 4x4
    /// view (category 8); "Pop-up" alarms of Camera Lobby run a scenario on monitor 1 (strict
    /// priority queue); the alarm routes answer over REST.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part017Alarm : IClassFixture<Part017Alarm.AlarmController>
    {
        private static readonly Guid Entrance = new Guid("20000000-0000-0000-0000-000000000001");
        private static readonly Guid Parking = new Guid("20000000-0000-0000-0000-000000000002");
        private static readonly Guid Lobby = new Guid("20000000-0000-0000-0000-000000000003");
        private static readonly Guid DoorContact = new Guid("30000000-0000-0000-0000-000000000001");
        private readonly AlarmController _c;

        public Part017Alarm(AlarmController controller)
        {
            _c = controller;
            _c.Peer.Clear();
        }

        [Fact]
        public void Alarm_goes_to_the_SmartRC_monitor_a_second_waits_and_is_shown_when_the_first_closes()
        {
            Guid first = Raise("Dispatch", Entrance, Kind.Camera, 1, 7);
            Assert.Contains("id=\"" + Entrance + "\"", Sent("request=\"live\" monitorid=\"0\""));
            Guid second = Raise("Dispatch", Parking, Kind.Camera, 2, 7);
            _c.WaitFor(() => Queued(second));

            Close(first);
            Sent("request=\"setlayout\" monitorid=\"0\" layout=\"1\"");
            Assert.Contains("id=\"" + Parking + "\"", Sent("request=\"live\" monitorid=\"0\""));
            Close(second);
            Sent("request=\"setlayout\" monitorid=\"0\" layout=\"1\"");
        }

        [Fact]
        public void Dispatcher_displaces_a_less_urgent_alarm_queues_by_priority_and_ignores_other_categories()
        {
            Guid shown = Raise("Dispatch", Parking, Kind.Camera, 5, 7);
            Sent("id=\"" + Parking + "\"");
            Guid later = Raise("Dispatch", Lobby, Kind.Camera, 9, 7);
            _c.WaitFor(() => Queued(later));
            Raise("Dispatch", Lobby, Kind.Camera, 1, 3);
            Guid urgent = Raise("Dispatch", Entrance, Kind.Camera, 1, 7);
            Assert.Contains("id=\"" + Entrance + "\"", Sent("request=\"live\" monitorid=\"0\""));

            // The displaced alarm waits before the less urgent one and comes back first.
            Close(urgent);
            Assert.Contains("id=\"" + Parking + "\"", Sent("request=\"live\" monitorid=\"0\""));
            Close(shown);
            Assert.Contains("id=\"" + Lobby + "\"", Sent("request=\"live\" monitorid=\"0\""));

            // The clear event releases the monitor while the alarm stays open.
            SendEvent(new Guid("50000000-0000-0000-0000-000000000002"), Kind.TriggerEvent);
            Sent("request=\"setlayout\" monitorid=\"0\" layout=\"1\"");
            Close(later);
        }

        [Fact]
        public void Alarm_closed_while_it_waits_is_not_shown_on_the_freed_monitor()
        {
            Guid shown = Raise("Dispatch", Parking, Kind.Camera, 5, 7);
            Sent("id=\"" + Parking + "\"");
            Guid waiting = Raise("Dispatch", Lobby, Kind.Camera, 9, 7);
            _c.WaitFor(() => Queued(waiting));
            SendEvent(new Guid("50000000-0000-0000-0000-000000000002"), Kind.TriggerEvent);
            Sent("request=\"setlayout\" monitorid=\"0\" layout=\"1\"");

            Close(waiting);
            _c.WaitFor(() => !Queued(waiting));
            Guid next = Raise("Dispatch", Entrance, Kind.Camera, 5, 7);
            Assert.Contains("id=\"" + Entrance + "\"", Sent("request=\"live\" monitorid=\"0\""));
            Close(next);
            Sent("request=\"setlayout\" monitorid=\"0\" layout=\"1\"");
            Close(shown);
        }

        [Fact]
        public void Alarm_scenario_runs_on_the_wall_and_the_monitor_is_restored_when_the_alarm_closes()
        {
            _c.Peer.SendStatus("<displaystatus screens=\"2\"><monitor id=\"1\"><videowallcommand><matrixcommand viewname=\"Before alarm\" viewid=\"" + Guid.NewGuid() + "\" videolayout=\"-1\"><layout><rect x=\"0\" y=\"0\" w=\"1000\" h=\"1000\" /></layout><viewItem type=\"camera\" id=\"" + Parking + "\" /></matrixcommand></videowallcommand></monitor></displaystatus>");
            _c.WaitFor(() => _c.Send("GET", "/api/livestatus", Part017SmartRCController.Controller.Admin).Body.Contains("Before alarm"));

            Guid alarm = Raise("Pop-up", Lobby, Kind.Camera, 4, 0);
            Assert.Contains("viewitemid=\"60000000-0000-0000-0000-000000000002\"", Sent("monitorid=\"1\""));
            Assert.Equal(0, ScenarioAlarmManager.Instance.GetQueuePosition(alarm));

            Close(alarm);
            Assert.Contains("id=\"" + Parking + "\"", Sent("viewname=\"Before alarm\""));
            Assert.Equal(-1, ScenarioAlarmManager.Instance.GetQueuePosition(alarm));
        }

        [Fact]
        public void Scenarios_wait_by_priority_behind_the_playing_one()
        {
            Guid playing = Raise("Pop-up", Lobby, Kind.Camera, 5, 0);
            _c.WaitFor(() => ScenarioAlarmManager.Instance.GetQueuePosition(playing) == 0);
            Guid low = Raise("Pop-up", Lobby, Kind.Camera, 9, 0);
            _c.WaitFor(() => ScenarioAlarmManager.Instance.GetQueuePosition(low) > 0);
            Guid high = Raise("Pop-up", Lobby, Kind.Camera, 3, 0);
            _c.WaitFor(() => ScenarioAlarmManager.Instance.GetQueuePosition(high) > 0);
            Assert.Equal(new[] { 0, 2, 3 }, new[] { playing, high, low }.Select(ScenarioAlarmManager.Instance.GetQueuePosition));

            Close(playing);
            _c.WaitFor(() => ScenarioAlarmManager.Instance.GetQueuePosition(high) == 0);
            Assert.Equal(2, ScenarioAlarmManager.Instance.GetQueuePosition(low));
            Close(high);
            Close(low);
        }

        [Fact]
        public void Alarms_shared_in_a_four_by_four_view_fill_a_cell_each()
        {
            Guid[] alarms = new Guid[5];
            for (int i = 0; i < alarms.Length; i++)
            {
                alarms[i] = Raise("Share", Entrance, Kind.Camera, 3, 8);
                Assert.Contains("index=\"" + i + "\"", Sent("monitorid=\"1\""));
            }
            foreach (Guid alarm in alarms)
            {
                // Each close empties its cell: a layout and a live command.
                Close(alarm);
                Sent("monitorid=\"1\"");
                Sent("monitorid=\"1\"");
            }
        }

        [Fact]
        public void Alarm_routes_list_page_update_and_comment_the_host_alarms()
        {
            Guid other = Raise("List", DoorContact, Kind.InputEvent, 2, 0);
            Guid alarm = Raise("List", DoorContact, Kind.InputEvent, 2, 0);
            _c.WaitFor(() => _c.Send("GET", "/api/alarms", Part017SmartRCController.Controller.Admin).Body.Contains(alarm.ToString()));
            JObject page = _c.Json("GET", "/api/alarmlist?limit=2&state=0", Part017SmartRCController.Controller.Admin);
            Assert.Equal(2, page["data"].Count());
            Assert.Equal(500, (int)_c.Json("GET", "/api/alarmlist?limit=600", Part017SmartRCController.Controller.Admin)["meta"]["limit"]);

            Assert.Equal(200, _c.Send("POST", "/api/alarmcomment", Part017SmartRCController.Controller.Admin, "{\"id\":\"" + alarm + "\",\"comment\":\"Guard sent\"}").Status);
            Assert.Equal(200, _c.Send("POST", "/api/updatealarmstate", Part017SmartRCController.Controller.User, "{\"id\":\"" + alarm + "\",\"state\":4}").Status);
            Assert.Equal("In progress", Alarms.Get(alarm).StateName);
            Assert.Equal(400, _c.Send("POST", "/api/updatealarmstate", Part017SmartRCController.Controller.Admin, "{\"id\":\"" + Guid.NewGuid() + "\",\"state\":11}").Status);
            Assert.Equal(400, _c.Send("POST", "/api/alarmcomment", Part017SmartRCController.Controller.Admin, "{\"id\":\"" + alarm + "\",\"comment\":\" \"}").Status);
            // An alarm without a camera has no image.
            Assert.Equal(404, _c.Send("GET", "/api/alarmimage?id=" + alarm, Part017SmartRCController.Controller.Admin).Status);
            Close(alarm);
            Close(other);
        }

        [Fact]
        public void Alarm_history_filters_by_state_sorts_and_pages()
        {
            Guid[] alarms = { Raise("List", DoorContact, Kind.InputEvent, 60001, 0), Raise("List", DoorContact, Kind.InputEvent, 60002, 0), Raise("List", DoorContact, Kind.InputEvent, 60003, 0) };
            AlarmListUpdateWatcher watcher = AlarmListUpdateWatcher.Instance();
            _c.WaitFor(() => watcher.GetAlarmHistory(0, 3, 1, "priority", "desc").Select(l => l.Id).SequenceEqual(new[] { alarms[2], alarms[1], alarms[0] }));
            Assert.Equal(alarms[1], watcher.GetAlarmHistory(1, 1, 1, "priority", "desc").Single().Id);

            Assert.True(watcher.UpdateAlarmState(alarms[1], 11));
            Assert.Equal(new[] { alarms[2], alarms[0] }, watcher.GetAlarmHistory(0, 2, 1, "priority", "desc").Select(l => l.Id));
            Assert.Contains(alarms[1], watcher.GetAlarmHistory(0, 500, 11, "time", "asc").Select(l => l.Id));
            Assert.DoesNotContain(alarms[1], watcher.GetNewAlarms().Select(l => l.Id));
            Close(alarms[0]);
            Close(alarms[2]);
        }

        [Fact]
        public void Alarm_stream_sends_new_and_closed_alarms_with_their_scenario_queue_position()
        {
            using (TcpClient client = new TcpClient("127.0.0.1", _c.Port))
            using (SslStream ssl = Part017SmartRCController.Controller.Tls(client))
            {
                byte[] request = Encoding.ASCII.GetBytes("GET /api/alarmstream HTTP/1.1\r\nHost: 127.0.0.1\r\nAuthorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("apiuser:userpass")) + "\r\n\r\n");
                ssl.Write(request, 0, request.Length);
                StreamReader events = new StreamReader(ssl);
                Assert.Contains("200 OK", events.ReadLine());
                // The stream listens once its head is sent.
                while (events.ReadLine() != "")
                {
                }
                System.Threading.Thread.Sleep(500);

                Guid alarm = Raise("Pop-up", Lobby, Kind.Camera, 4, 0);
                JObject added = NextEvent(events, alarm);
                Assert.Equal("new", (string)added["type"]);
                Assert.Equal(0, (int)added["data"]["liveRequestPosition"]);
                Assert.Equal(Lobby.ToString(), (string)added["data"]["cameraIds"][0]);
                Close(alarm);
                JObject closed = NextEvent(events, alarm);
                Assert.Equal("closed", (string)closed["type"]);
                Assert.Equal(-1, (int)closed["data"]["liveRequestPosition"]);
            }
        }

        private static JObject NextEvent(StreamReader events, Guid alarm)
        {
            string line;
            while ((line = events.ReadLine()) != null)
                if (line.StartsWith("data: ") && line.Contains(alarm.ToString()))
                    return JObject.Parse(line.Substring(6));
            throw new IOException("stream ended");
        }

        /// <summary>Whether the alarm waits in the dispatcher group's queue (the dispatcher's threads change it unguarded, so tests wait for it before the next change).</summary>
        private static bool Queued(Guid alarm)
        {
            return AlarmReceiverService.Instance().Config.SmartRCAlarmDispatcherGroups.Single().QueuedAlarmList.ToArray().Any(q => q.AlarmId == alarm);
        }

        private static IAlarmClient Alarms
        {
            get { return new AlarmClientManager().GetAlarmClient(EnvironmentManager.Instance.MasterSite.ServerId); }
        }

        /// <summary>Adds a new alarm of the item (named "Pop-up" for the scenario) to the host's alarm service, as an alarm definition would.</summary>
        private static Guid Raise(string name, Guid source, Guid kind, ushort priority, int category)
        {
            Item item = VideoOS.Platform.Configuration.Instance.GetItem(source, kind);
            return Alarms.Add(new Alarm
            {
                State = 1,
                StateName = "New",
                Category = category,
                EventHeader = new EventHeader { Name = name, Message = item.Name, Priority = priority, Timestamp = DateTime.UtcNow, Source = new EventSource { FQID = item.FQID, Name = item.Name } }
            });
        }

        private static void Close(Guid alarm)
        {
            Alarms.UpdateAlarm(alarm, "done", 11, -1, DateTime.UtcNow, null);
        }

        private static void SendEvent(Guid source, Guid kind)
        {
            Item item = VideoOS.Platform.Configuration.Instance.GetItem(source, kind);
            MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId).TransmitMessage(new Message(MessageId.Server.NewEventIndication, new BaseEvent { EventHeader = new EventHeader { ID = Guid.NewGuid(), Timestamp = DateTime.UtcNow, Source = new EventSource { FQID = item.FQID, Name = item.Name } } }), null, null, null);
        }

        /// <summary>The next command the SmartRC got that holds the text.</summary>
        private string Sent(string part)
        {
            string command;
            while (!(command = _c.Peer.Next()).Contains(part))
            {
            }
            return command;
        }

        public sealed class AlarmController : Part017SmartRCController.Controller
        {
            public AlarmController() : base(" Scenario_Alarm_Behavior=\"StrictPriorityQueue\"",
                "<DispatcherRules><rule ruleId=\"c0000000-0000-0000-0000-000000000017\" enabled=\"true\" monitorindex=\"0\" behavior=\"1\" dispatchbehavior=\"3\" categoryfilter=\"7;\" clearmonitoreventid=\"50000000-0000-0000-0000-000000000002\" />"
                + "<rule ruleId=\"c0000000-0000-0000-0000-000000000018\" enabled=\"true\" monitorindex=\"1\" behavior=\"0\" dispatchbehavior=\"4\" viewcolumns=\"2\" categoryfilter=\"8;\" /></DispatcherRules>",
                "<scenarios><scenarioinfo scenarioname=\"Lobby alarm\" scenariodesc=\"\" scenarioid=\"d0000000-0000-0000-0000-000000000017\" alarmid=\"" + Lobby + "\" alarmfiltertext=\"Pop-up\" alarmpopupenabled=\"true\">"
                + "<scenariomonitorinfo scenariomonitorid=\"b0000000-0000-0000-0000-000000000017\" scenariomonitornumber=\"1\" scenarioviewpointid=\"" + Guid.Empty + "\" scenariosystemviewid=\"60000000-0000-0000-0000-000000000002\" /></scenarioinfo></scenarios>")
            {
            }
        }
    }
}
