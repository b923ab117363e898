using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using BellaLix.Plugin.Alert.AlertContentType.AlertContent;
using BellaLix.Plugin.Alert.AlertContentType.AlertHandler;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.Export;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Proxy.AlarmClient;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 009's alarm view item. Its manager holds its WPF host in a field and does not load
    /// under Mono; once it has been tried, nothing that holds it loads either. So these tests make
    /// what the manager makes (the alarm settings, the alarm list control, the shared alarm
    /// puller, the pop-up, the quick playback form) and never touch the manager. Alarms come from
    /// the host stand-in's alarm service of the management server.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part009Alarm : IDisposable
    {
        private static readonly ServerId Site = EnvironmentManager.Instance.MasterSite.ServerId;
        private readonly IAlarmClient _alarms = new AlarmClientManager().GetAlarmClient(Site);
        private readonly List<AlertOccurenceEvent> _batches = new List<AlertOccurenceEvent>();
        private readonly List<AlertChangeEvent> _changes = new List<AlertChangeEvent>();
        private ControlRoomAlertViewItemUserControl _list;

        public Part009Alarm()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            PluginHost.Program.ProbeWpf();
        }

        public void Dispose()
        {
            if (_list != null) _list.Dispose();
            SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>As the manager starts the live feed: settings, list control, then the one puller for all servers.</summary>
        private AlertViewItem StartFeed(bool includeCameraAlarms)
        {
            var viewItem = new AlertViewItem(null, null);
            _list = new ControlRoomAlertViewItemUserControl(null);
            _list.CreateControl();
            viewItem.AlertContentHolderForm = _list;
            viewItem.IsEventServerVersion = true;
            AlertPullerMultiServer.Instance = null;
            AlertPullerMultiServer.Instance.alertOccurenceHandler += (s, e) => _batches.Add(e);
            AlertPullerMultiServer.Instance.alertChangeHandler += (s, e) => _changes.Add(e);
            AlertPullerMultiServer.Instance.setEventServerAlertPuller(viewItem, 200, viewItem.ArchivedDaysBefor, viewItem.MaxArchivedEntries, includeCameraAlarms);
            return viewItem;
        }

        private Guid Raise(string name, string source, int priority, DateTime time)
        {
            Item item = Configuration.Instance.GetItemsByKind(Kind.Server, ItemHierarchy.SystemDefined).SelectMany(Flatten).FirstOrDefault(i => i.Name == source);
            var id = item != null ? item.FQID.ObjectId : Guid.NewGuid();
            return _alarms.Add(new Alarm
            {
                State = 1,
                EventHeader = new EventHeader { Name = name, Message = name, Priority = (ushort)priority, Timestamp = time, Source = new EventSource { Name = source, FQID = new FQID(Site, Guid.Empty, id, FolderType.No, Kind.TriggerEvent) } }
            });
        }

        private static IEnumerable<Item> Flatten(Item item)
        {
            return new[] { item }.Concat(item.GetChildren().SelectMany(Flatten));
        }

        /// <summary>The feed calls back on the list control's thread (this one): pump until the condition holds.</summary>
        private static bool Pump(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end && !done(); Thread.Sleep(20))
                Application.DoEvents();
            return done();
        }

        private List<AlertOccurenceItem> Fed(Guid alarmId)
        {
            return _batches.SelectMany(b => b.Alerts).Where(a => a.AlarmIdOnEventServer == alarmId).ToList();
        }

        [Fact]
        public void FeedLoadsTheAlarmsOnceThenTakesNewOnesFromTheHostsMessages()
        {
            Guid archived = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow.AddMinutes(-5));
            StartFeed(false);
            Assert.True(Pump(() => Fed(archived).Count > 0));
            Assert.True(Fed(archived)[0].IsInitialPull);

            Guid manual = Raise("Manual alarm", "Alarm On", 1, DateTime.UtcNow);
            Guid camera = Raise("Motion", "Camera Entrance", 1, DateTime.UtcNow);
            Assert.True(Pump(() => Fed(manual).Count > 0));
            AlertOccurenceItem alert = Fed(manual).Single();
            Assert.False(alert.IsInitialPull);
            Assert.Equal("Manual alarm", alert.AlertGroup);
            Assert.Equal("Alarm On", alert.AlertName);
            Assert.Equal(Site, alert.AlertServerSource);
            Thread.Sleep(300);
            Application.DoEvents();
            Assert.Empty(Fed(camera));
        }

        [Fact]
        public void WithCameraAlarmsCameraSourcesPassButOtherDevicesDoNot()
        {
            StartFeed(true);
            Guid camera = Raise("Motion", "Camera Entrance", 3, DateTime.UtcNow);
            Guid siren = Raise("Siren on", "Siren", 3, DateTime.UtcNow);
            Assert.True(Pump(() => Fed(camera).Count > 0));
            Thread.Sleep(300);
            Application.DoEvents();
            Assert.Empty(Fed(siren));
        }

        [Fact]
        public void HandlingWritesTheStateAndCommentBackToTheAlarm()
        {
            Guid alarm = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow);
            StartFeed(false);
            Assert.True(Pump(() => Fed(alarm).Count > 0));

            // The list's row keeps the server it came from; another instance of the same server matches too.
            string log = Logged(() => Assert.True(AlertPullerMultiServer.Instance.updateAlertOnEventServer(alarm, new ServerId(Site.ServerType, Site.ServerHostname, Site.Serverport, Site.Id), 11, "Checked on site")));
            Assert.Equal(11, _alarms.Get(alarm).State);
            Assert.Contains("Door forced) set to Closed: Checked on site", log);
            Assert.True(Pump(() => _changes.Any(c => c.AlarmId == alarm && c.State == 11)));
        }

        [Fact]
        public void AnEmptyCommentBecomesTheDefaultText()
        {
            Guid alarm = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow);
            StartFeed(false);
            Assert.True(Pump(() => Fed(alarm).Count > 0));
            string log = Logged(() => AlertPullerMultiServer.Instance.updateAlertOnEventServer(alarm, Site, 4, ""));
            Assert.Equal(4, _alarms.Get(alarm).State);
            Assert.Contains("set to In progress: Handled from Smart Alarm Plugin.", log);
        }

        private static string Logged(Action action)
        {
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try { action(); }
            finally { Console.SetError(error); }
            return log.ToString();
        }

        [Fact]
        public void AlarmListSortsByTimeNotByText()
        {
            _list = new ControlRoomAlertViewItemUserControl(null);
            Assert.NotEqual(IntPtr.Zero, _list.AlertDataList.Handle);
            DateTime day = new DateTime(2026, 12, 13);
            foreach (var hour in new[] { 9, 10, 8 })
                _list.AlertDataList.Items.Add(new ListViewItem(new[] { "Group", "1", "Alarm " + hour, day.AddHours(hour).ToString(), "Unhandled / New" }));
            _list.SortByDate();
            Assert.Equal(new[] { "Alarm 10", "Alarm 9", "Alarm 8" }, _list.AlertDataList.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
        }

        [Fact]
        public void PopUpQueuesByPriorityThenTimeAndHandleSendsTheShownAlarmWithItsComment()
        {
            var viewItem = new AlertViewItem(null, null) { IsEventServerVersion = true };
            AlertNotificationForm popUp = AlertNotificationForm.getInstance(viewItem);
            var handled = new List<AlertHandleEvent>();
            popUp.alertHandleHandler += (s, e) => handled.Add(e);
            DateTime now = DateTime.Now;
            foreach (var a in new[] { Pop("Low", "10", now), Pop("Early", "2", now.AddMinutes(-2)), Pop("Late", "2", now) })
                popUp.setMessageBox(a, true);
            popUp.Show();
            Application.DoEvents();
            Assert.Equal("Late", Get<Label>(popUp, "alertNameText").Text);
            Assert.Equal("Alarm 1 of 3", Get<ToolStripStatusLabel>(popUp, "alertOfLabel").Text);

            Get<RichTextBox>(popUp, "_TxtComment").Text = "Guard sent";
            Get<Button>(popUp, "handleButton").PerformClick();
            Assert.Equal(AlertHandleEvent.TYPE_HANDLE, handled.Single().HandleTyp);
            Assert.Equal("Late", handled.Single().AlertItem.AlertName);
            Assert.Equal("Guard sent", handled.Single().HandleText);
            Assert.Equal("Early", Get<Label>(popUp, "alertNameText").Text);
            foreach (var left in new[] { "Early", "Low" })
                popUp.removeMessageBox(IdOf(left));
            Assert.False(popUp.Visible);
        }

        private static readonly Dictionary<string, Guid> Ids = new Dictionary<string, Guid>();

        private static AlertOccurenceItem Pop(string name, string priority, DateTime time)
        {
            Ids[name] = Guid.NewGuid();
            return new AlertOccurenceItem(Guid.NewGuid(), "Pop-up test", name, time, priority, 1, Ids[name], Site, false);
        }

        private static Guid IdOf(string name)
        {
            return Ids[name];
        }

        private static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void QuickPlaybackExportIsQueuedAndItsFileNamesTheCameras()
        {
            DateTime time = new DateTime(2026, 12, 13, 15, 15, 0);
            var alert = new BellaLix.Plugin.Map.MapContentType.MapItems.AlertOccurenceItem(Guid.NewGuid(), "Door forced", "Door Contact", time, "2");
            AlertPlaybackForm2 form = AlertPlaybackForm2.getInstance();
            form.setPlaybackParameters(new List<Guid> { new Guid("20000000-0000-0000-0000-000000000001"), new Guid("20000000-0000-0000-0000-000000000003") }, alert, "Unhandled / New", 120, 60);
            form.showControls();
            form.Show();
            Get<Button>(form, "exportBtn").PerformClick();

            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Smart Alarm Export", "2026-12-13_15.15_A_Door Contact", "export.xml");
            try
            {
                Assert.True(Pump(() => Get<ProgressBar>(form, "progressBar").Value == 100 && File.Exists(file)));
                var export = System.Xml.Linq.XElement.Load(file);
                Assert.Equal(new[] { "Camera Entrance", "Camera Lobby" }, export.Elements("camera").Select(c => (string)c.Attribute("name")));
                Assert.Equal(time.AddSeconds(-120), DateTime.Parse((string)export.Attribute("start")));
                Assert.Equal(time.AddSeconds(60), DateTime.Parse((string)export.Attribute("end")));
            }
            finally
            {
                ExportBackgroundPlugin.Instance().Close();
                form.Close();
                if (File.Exists(file)) Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }
    }
}
