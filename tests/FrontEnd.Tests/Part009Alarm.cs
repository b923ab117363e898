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
using BellaLix.MIPPlugin.SmartControlRoom;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Proxy.AlarmClient;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 009's alarm view item, as the host makes it: the definition's view item plug-in gives
    /// the manager, which reads its stored settings, builds the WinForms alarm list (its WPF host
    /// is not made here) and, with a licence, starts the shared alarm puller. Alarms come from the host stand-in's
    /// alarm service of the management server. Without a licence the manager disables the list and pulls nothing;
    /// these tests start the puller behind that check and act on the list's menu and the pop-up the manager wires.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part009Alarm : IDisposable
    {
        private static readonly ServerId Site = EnvironmentManager.Instance.MasterSite.ServerId;
        private readonly IAlarmClient _alarms = new AlarmClientManager().GetAlarmClient(Site);
        private readonly List<AlertOccurenceEvent> _batches = new List<AlertOccurenceEvent>();
        private ControlRoomAlertViewItemUserControl _list;
        private ControlRoomAlertViewItemManager _manager;

        public Part009Alarm()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            PluginHost.Program.ProbeWpf();
        }

        public void Dispose()
        {
            if (_manager != null) _manager.Close();
            if (PopUp() != null) Get<List<AlertOccurenceItem>>(PopUp(), "actualAlerts").Clear();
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
        private static bool Pump(Func<bool> done, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end && !done(); Thread.Sleep(20))
                Application.DoEvents();
            return done();
        }

        private List<AlertOccurenceItem> Fed(Guid alarmId)
        {
            return _batches.SelectMany(b => b.Alerts).Where(a => a.AlarmIdOnEventServer == alarmId).ToList();
        }

        /// <summary>As the host makes the view item: the definition's plug-in gives the manager, which reads its stored settings.</summary>
        private void StartManager(bool allowSuspend)
        {
            var stored = new ViewItemManager("ControlRoomAlertViewItemManager");
            stored.SetProperty("ControlRoomAlertSettings", "<iteminfo eventserverconnection='True' pullinterval='200' includecameraalarms='False' mapplugin='0' alertscreenindex='0' maxarchivedbefor='100' archiveddaysbefor='1' allowsuspend='" + (allowSuspend ? 1 : 0) + "'/>");
            stored.SaveProperties();
            AlertPullerMultiServer.Instance = null;
            var definition = new SmartControlRoomDefinition();
            definition.Init();
            _manager = (ControlRoomAlertViewItemManager)definition.ViewItemPlugins.Single(v => v.Name == "SELRANO Smart Control Room Alarm").GenerateViewItemManager();
            _manager.PropertiesLoaded();
            _list = _manager.ViewItemUserControl;
        }

        /// <summary>Behind the licence check: the one puller for all servers, as the manager starts it with a licence.</summary>
        private void StartPulling()
        {
            AlertViewItem v = _manager.AlertViewItem;
            AlertPullerMultiServer.Instance.setEventServerAlertPuller(v, v.PullInterval, v.ArchivedDaysBefor, v.MaxArchivedEntries, v.IncludeCameraAlarms);
        }

        private ListViewItem Row(Guid alarmId)
        {
            return _list.AlertDataList.Items.Cast<ListViewItem>().FirstOrDefault(i => (Guid)i.SubItems[0].Tag == alarmId);
        }

        private static AlertNotificationForm PopUp()
        {
            return (AlertNotificationForm)typeof(AlertNotificationForm).GetField("alertNotificationForm", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        }

        [Fact]
        public void ManagerListsTheAlarmsNewestFirstAndPopsUpANewOneInAListDisabledWithoutALicence()
        {
            DateTime now = DateTime.UtcNow;
            Guid early = Raise("Door forced", "Door Contact", 2, now.AddMinutes(-30));
            Guid late = Raise("Manual alarm", "Alarm On", 1, now.AddMinutes(-10));
            Guid middle = Raise("Door forced", "Door Contact", 3, now.AddMinutes(-20));
            Guid camera = Raise("Motion", "Camera Entrance", 1, now.AddMinutes(-5));
            StartManager(false);
            Assert.False(_list.Enabled);
            Assert.Equal("No Control Room Alarm Licenses was found!", _manager.LicenseText);
            Assert.False(Pump(() => Row(early) != null, 2));
            Assert.True(PopUp() == null || Get<List<AlertOccurenceItem>>(PopUp(), "actualAlerts").Count == 0);

            StartPulling();
            Assert.True(Pump(() => Row(early) != null));
            var mine = new[] { early, late, middle, camera };
            Assert.Equal(new[] { late, middle, early }, _list.AlertDataList.Items.Cast<ListViewItem>().Select(i => (Guid)i.SubItems[0].Tag).Where(mine.Contains));
            Assert.Equal("Unhandled / New", Row(middle).SubItems[4].Text);

            Guid fresh = Raise("Manual alarm", "Alarm On", 1, DateTime.UtcNow);
            Assert.True(Pump(() => Row(fresh) != null));
            Assert.Same(Row(fresh), _list.AlertDataList.Items[0]);
            Assert.True(PopUp().Visible);
            Assert.Contains(Get<List<AlertOccurenceItem>>(PopUp(), "actualAlerts"), a => a.AlarmIdOnEventServer == fresh);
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
        public void CommentFromTheMenuThenHandleInThePopUpWritesStateAndCommentToTheAlarm()
        {
            Guid alarm = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow.AddMinutes(-1));
            StartManager(false);
            StartPulling();
            Assert.True(Pump(() => Row(alarm) != null));
            Row(alarm).Selected = true;
            Get<ToolStripMenuItem>(_list, "addCommentItem").PerformClick();
            Assert.True(PopUp().Visible);
            Assert.Equal("Door Contact", Get<Label>(PopUp(), "alertNameText").Text);

            Get<RichTextBox>(PopUp(), "_TxtComment").Text = "Guard sent";
            string log = Logged(() => Get<Button>(PopUp(), "handleButton").PerformClick());
            Assert.Equal(11, _alarms.Get(alarm).State);
            Assert.Contains("(Door forced) set to Closed: Guard sent", log);
            Assert.Equal("Handled / closed", Row(alarm).SubItems[4].Text);
        }

        [Fact]
        public void HandledFromTheMenuWithoutACommentWritesTheDefaultText()
        {
            Guid alarm = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow.AddMinutes(-1));
            StartManager(false);
            StartPulling();
            Assert.True(Pump(() => Row(alarm) != null));
            Row(alarm).Selected = true;
            string log = Logged(() => Get<ToolStripMenuItem>(_list, "handledStateItem").PerformClick());
            Assert.Equal(11, _alarms.Get(alarm).State);
            Assert.Contains("set to Closed: Handled from Smart Alarm Plugin.", log);
        }

        [Fact]
        public void UnhandleAllOfATypeSetsEveryAlarmOfThatSourceInProgress()
        {
            DateTime now = DateTime.UtcNow;
            Guid first = Raise("Door forced", "Door Contact", 2, now.AddMinutes(-3));
            Guid second = Raise("Door forced", "Door Contact", 3, now.AddMinutes(-2));
            Guid other = Raise("Manual alarm", "Alarm On", 1, now.AddMinutes(-1));
            StartManager(false);
            StartPulling();
            Assert.True(Pump(() => Row(first) != null && Row(other) != null));
            Row(first).Selected = true;
            typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(_list.AlertDataList, new object[] { new KeyEventArgs(Keys.U | Keys.Shift | Keys.Control) });
            Assert.True(Pump(() => _alarms.Get(second).State == 4));
            Assert.Equal(4, _alarms.Get(first).State);
            Assert.Equal(1, _alarms.Get(other).State);
            Assert.Equal("Unhandled / In Progress...", Row(second).SubItems[4].Text);
        }

        [Fact]
        public void HandleAllOfSeveralTypesTellsTheMapThatEachTypeIsHandled()
        {
            DateTime now = DateTime.UtcNow;
            Guid door = Raise("Door forced", "Door Contact", 2, now.AddMinutes(-2));
            Guid manual = Raise("Manual alarm", "Alarm On", 1, now.AddMinutes(-1));
            StartManager(false);
            _manager.AlertViewItem.MapPluginEnabled = true;
            StartPulling();
            Assert.True(Pump(() => Row(door) != null && Row(manual) != null));
            Guid[] types = { (Guid)Row(door).Tag, (Guid)Row(manual).Tag };
            var handledAll = new List<Guid>();
            BellaLix.Plugin.Map.MapHandler.IncomingAlertHandler onMap = (s, e) => { if (e.State == 0) handledAll.Add(e.AlertTyp); };
            BellaLix.MIPPlugin.SmartControlRoom.MapAction.AlertMessages.Instance.incomingAlertHandler += onMap;
            try
            {
                Row(door).Selected = true;
                Row(manual).Selected = true;
                typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(_list.AlertDataList, new object[] { new KeyEventArgs(Keys.H | Keys.Shift | Keys.Control) });
                Assert.True(Pump(() => _alarms.Get(door).State == 11 && _alarms.Get(manual).State == 11));
                Assert.Equal(types.OrderBy(t => t), handledAll.Distinct().OrderBy(t => t));
            }
            finally
            {
                BellaLix.MIPPlugin.SmartControlRoom.MapAction.AlertMessages.Instance.incomingAlertHandler -= onMap;
            }
        }

        [Fact]
        public void CloseDownUnregistersTheListsReceiversAndClosesASettingsPanelMadeAfterIt()
        {
            StartManager(false);
            _manager.CloseDown();
            Assert.DoesNotContain(Get<List<KeyValuePair<VideoOS.Platform.Messaging.MessageIdFilter, VideoOS.Platform.Messaging.MessageReceiver>>>(EnvironmentManager.Instance, "_receivers"), r => r.Value.Target == _manager);
            _manager.GeneratePropertiesUserControl();
            _manager.CloseDown();
        }

        [Fact]
        public void SuspendFromTheMenuHoldsNewAlarmsBackUntilTheSuspendBoxResumes()
        {
            StartManager(true);
            StartPulling();
            Guid live = Raise("Manual alarm", "Alarm On", 1, DateTime.UtcNow);
            Assert.True(Pump(() => Row(live) != null));
            Get<ToolStripMenuItem>(_list, "suspendToolStripMenuItem").PerformClick();
            AlertSuspendForm box = AlertSuspendForm.getInstance(new System.Drawing.Point(25, 25));
            Assert.True(box.Visible);
            Guid held = Raise("Manual alarm", "Alarm On", 1, DateTime.UtcNow);
            Thread.Sleep(300);
            Application.DoEvents();
            Assert.Null(Row(held));

            Get<Button>(box, "_BtnResume").PerformClick();
            Assert.False(box.Visible);
            Guid after = Raise("Manual alarm", "Alarm On", 1, DateTime.UtcNow);
            Assert.True(Pump(() => Row(after) != null));
        }

        [Fact]
        public void PropertiesPanelShowsTheStoredSettingsAndSavesAChange()
        {
            StartManager(false);
            var panel = (ControlRoomAlertPropertiesUserControl)_manager.GeneratePropertiesUserControl();
            Assert.Equal(100, panel.ArchivedMaxEntries);
            Assert.False(panel.AllowSuspendMode);
            Assert.False(panel.IncludeCameraAlarms);
            Get<ComboBox>(panel, "archiveMaxEntriesCombo").SelectedItem = "500";
            Get<CheckBox>(panel, "chkAllowSuspend").Checked = true;
            string stored = new ViewItemManager("ControlRoomAlertViewItemManager").GetProperty("ControlRoomAlertSettings");
            Assert.Contains("maxarchivedbefor=\"500\"", stored);
            Assert.Contains("allowsuspend=\"1\"", stored);
            panel.Dispose();
        }

        [Fact]
        public void SelectingAnAlarmThenItsGroupKeepsEachAlarmsOwnPopUpSettings()
        {
            using (var panel = new ControlRoomAlertPropertiesUserControl(null))
            {
                Guid source = Guid.NewGuid();
                var shown = new CustomAlert(Guid.NewGuid(), source, source, "Door Contact", "Door forced", 5, true, true);
                var quiet = new CustomAlert(Guid.NewGuid(), source, source, "Door Contact", "Door held", 5, false, false);
                var group = new TreeNode("Door Contact") { Tag = new TaggedItemShared(source.ToString(), null), Checked = true };
                foreach (CustomAlert alert in new[] { shown, quiet })
                    group.Nodes.Add(new TreeNode(alert.AlertName) { Tag = new TaggedItemShared(alert.AlertGuid.ToString(), alert), Checked = true });
                panel.AlertTreeView.Nodes.Add(new TreeNode("Events", new[] { group }));
                Assert.NotEqual(IntPtr.Zero, panel.AlertTreeView.Handle);

                panel.AlertTreeView.SelectedNode = group.Nodes[1];
                panel.AlertTreeView.SelectedNode = group;
                Assert.Equal(CheckState.Indeterminate, Get<CheckBox>(panel, "chkMsgPop").CheckState);
                Assert.False(quiet.ShowPopUpMessage);
                Assert.False(quiet.ShowPopCamera);
                Assert.True(shown.ShowPopUpMessage);
            }
        }

        [Fact]
        public void AnotherInstanceOfTheSameServerFindsItsAlarmClient()
        {
            Guid alarm = Raise("Door forced", "Door Contact", 2, DateTime.UtcNow);
            StartFeed(false);
            Assert.True(Pump(() => Fed(alarm).Count > 0));
            Assert.True(AlertPullerMultiServer.Instance.updateAlertOnEventServer(alarm, new ServerId(Site.ServerType, Site.ServerHostname, Site.Serverport, Site.Id), 4, "Checked on site"));
            Assert.Equal(4, _alarms.Get(alarm).State);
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
