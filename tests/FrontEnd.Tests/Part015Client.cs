using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartRC;
using BellaLix.MIPPlugin.SmartRC.Background;
using BellaLix.MIPPlugin.SmartRC.Background.Export;
using BellaLix.MIPPlugin.SmartRC.Client;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using BellaLix.MIPPlugin.SmartRC.LocalSettings;
using BellaLix.MIPPlugin.SmartRC.PanelCreator;
using VideoOS.Platform;
using Xunit;
using LocalSettingsFile = BellaLix.MIPPlugin.SmartRC.LocalSettings.LocalSettings;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 015's client side: settings storage, the options dialog, the view items, the page
    /// creator's pages and the export queue. The definition's Init cannot run under Mono (the
    /// settings panel holds a WPF control), so the plug-ins are made as Init makes them; no licence
    /// can be had, so what the licence guards begins behind the check.
    /// </summary>
    [Collection("registry")]
    public class Part015Client : IDisposable
    {
        private readonly string _localFile;
        private readonly string _localBefore;
        private readonly List<SmartRCBackgroundPlugin> _plugins = new List<SmartRCBackgroundPlugin>();
        private readonly List<HTTPServer> _servers = new List<HTTPServer>();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "frontend-tests-015-" + Guid.NewGuid());

        public Part015Client()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            Directory.CreateDirectory(_folder);
            // The machine's local settings file is shared by every Smart RC test: kept and put back.
            _localFile = (string)typeof(LocalSettingsFile).GetField("configDirectory", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) + "localconfig.xml";
            _localBefore = File.Exists(_localFile) ? File.ReadAllText(_localFile) : null;
            File.Delete(_localFile);
            // As the host does first: the view item managers override a WPF-typed method.
            PluginHost.Program.ProbeWpf();
        }

        public void Dispose()
        {
            foreach (SmartRCBackgroundPlugin plugin in _plugins)
                plugin.Close();
            foreach (HTTPServer server in _servers)
            {
                server.stopListening();
                server.SmartRCController.StopInfoUpdate();
            }
            if (_localBefore != null)
                File.WriteAllText(_localFile, _localBefore);
            else
                File.Delete(_localFile);
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private HTTPServer StartPlugin(SmartRCConfigUpdate update)
        {
            SmartRCBackgroundPlugin plugin = new SmartRCBackgroundPlugin(update);
            plugin.Init();
            _plugins.Add(plugin);
            return (HTTPServer)typeof(SmartRCBackgroundPlugin).GetField("_httpServer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private string Picture(string name, int width, int height)
        {
            string file = Path.Combine(_folder, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.SteelBlue);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void Machine_settings_keep_their_passwords_protected_and_the_plugin_reads_them()
        {
            // Stored as the settings panel stores them in per-machine mode.
            LocalSettingsFile settings = new LocalSettingsFile
            {
                MachineDependent = true, Port = 47131, HTTPEnabled = true, UseBasicAuthorization = true, Username = "rc",
                Password = SecureThings.EncryptString(SecureThings.ToSecureString("s3cret")), AllowAllHosts = false, Hostlist = "127.0.0.1-127.0.0.9",
                ControllerHost = "127.0.0.1", ControllerPassword = SecureThings.EncryptString(SecureThings.ToSecureString("tunnel-pw"))
            };
            LocalSettingsFile.SaveLocalSettings(settings);
            string stored = File.ReadAllText(_localFile);
            Assert.DoesNotContain("s3cret", stored);
            Assert.DoesNotContain("tunnel-pw", stored);

            HTTPServer server = StartPlugin(new SmartRCConfigUpdate());
            Assert.Equal(47131, server.ServerPort);
            Assert.Equal("s3cret", server.PassWord);
            Assert.True(server.UseHTTPAuthorization);
            Assert.Equal("127.0.0.1-127.0.0.9", server.AllowedHostList);
            Assert.False(server.IsEnabled);

            // A value protected elsewhere, or none, reads as an empty password.
            Assert.Equal("", SecureThings.ToInsecureString(SecureThings.DecryptString(Convert.ToBase64String(Encoding.UTF8.GetBytes("s3cret")))));
            Assert.Equal("", SecureThings.ToInsecureString(SecureThings.DecryptString(null)));
        }

        [Fact]
        public void Licence_form_refuses_a_made_up_product_key()
        {
            SmartLic smartLic = Field<SmartLic>(new SmartRCLicense(), "smartLic");
            using (SmartRCLicenseForm form = new SmartRCLicenseForm(smartLic))
            {
                form.Show();
                Field<TextBox>(form, "_TxtPLC1").Text = "ABCD";
                Field<TextBox>(form, "_TxtPLC2").Text = "1234";
                Application.DoEvents();
                Assert.True(Field<GroupBox>(form, "_GrpPLC").Visible);
                Assert.False(Field<GroupBox>(form, "_GrpLicenseFile").Visible);
                form.Close();
            }
            Assert.False(new SmartRCLicense().hasLicenseInfo());
        }

        [Fact]
        public void Options_dialog_saves_settings_that_the_running_plugin_applies()
        {
            SmartRCConfigUpdate update = new SmartRCConfigUpdate();
            HTTPServer server = StartPlugin(update);
            SmartRCOptionsDialogPlugin dialog = new SmartRCOptionsDialogPlugin(update);
            SmartRCOptionsDialogUserControl control = (SmartRCOptionsDialogUserControl)dialog.GenerateUserControl();
            control.Enable = true;
            control.Port = 47132;
            control.UseXMLAuthorization = true;
            control.Username = "rc";
            control.Password = "pw";
            control.AllowAllHosts = false;
            control.LimitedHostList = "127.0.0.1-127.0.0.2";
            Assert.True(dialog.SaveChanges());

            Assert.Equal(47132, server.ServerPort);
            Assert.True(server.UseXMLAuthorization);
            Assert.Equal("pw", server.PassWord);
            Assert.Equal("127.0.0.1-127.0.0.2", server.AllowedHostList);
            // Switching on needs a licence: refused.
            Assert.False(server.IsEnabled);

            SmartRCOptionsDialogUserControl reopened = (SmartRCOptionsDialogUserControl)new SmartRCOptionsDialogPlugin(update).GenerateUserControl();
            Assert.Equal(47132, reopened.Port);
            Assert.False(reopened.AllowAllHosts);
            Assert.Equal("127.0.0.1-127.0.0.2", reopened.LimitedHostList);
            Assert.True(reopened.Enable);
        }

        [Fact]
        public void Shared_settings_without_this_machines_host_filter_leave_all_hosts_allowed()
        {
            // Shared settings saved on another client: no allowAllHosts_/hostlist_ keys for this machine.
            SmartRCConfigUpdate update = new SmartRCConfigUpdate();
            SmartRCOptionsDialogPlugin dialog = new SmartRCOptionsDialogPlugin(update);
            dialog.SetProperty("Port", "47135");
            dialog.SetProperty("allowAllHosts_other-client", "False");
            dialog.SaveProperties(true);

            HTTPServer server = StartPlugin(update);
            Assert.Equal(47135, server.ServerPort);
            Assert.True(server.AllowAllHosts);
        }

        [Fact]
        public void Options_dialog_switches_between_machine_and_shared_settings()
        {
            SmartRCConfigUpdate update = new SmartRCConfigUpdate();
            SmartRCOptionsDialogPlugin dialog = new SmartRCOptionsDialogPlugin(update);
            SmartRCOptionsDialogUserControl control = (SmartRCOptionsDialogUserControl)dialog.GenerateUserControl();
            dialog.SaveChanges();
            Assert.Null(LocalSettingsFile.LoadLocalSettings());

            control.MachineDependendSettings = true;
            control.Port = 47134;
            control.CertPass = "pfx-pw";
            dialog.SaveChanges();
            Assert.Equal(47134, LocalSettingsFile.LoadLocalSettings().Port);
            Assert.DoesNotContain("pfx-pw", File.ReadAllText(_localFile));
            SmartRCOptionsDialogPlugin machineDialog = new SmartRCOptionsDialogPlugin(update);
            SmartRCOptionsDialogUserControl machine = (SmartRCOptionsDialogUserControl)machineDialog.GenerateUserControl();
            Assert.True(machine.MachineDependendSettings);
            Assert.Equal("pfx-pw", machine.CertPass);

            // Back to shared settings: the choice sticks.
            machine.MachineDependendSettings = false;
            machineDialog.SaveChanges();
            Assert.False(LocalSettingsFile.LoadLocalSettings().MachineDependent);
            Assert.False(((SmartRCOptionsDialogUserControl)new SmartRCOptionsDialogPlugin(update).GenerateUserControl()).MachineDependendSettings);
        }

        /// <summary>Sends a live request for screen 0 of a running server (behind the licence check) and returns the answer.</summary>
        private HTTPServer Live(string viewItems)
        {
            HTTPServer server = new HTTPServer(new SmartRCController(new SynchronizationContext(), true));
            server.ServerPort = Part001DeviceRuntime.FreePort();
            server.IsEnabled = true;
            server.startListening();
            _servers.Add(server);
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", server.ServerPort).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            // A dynamic view of its own, so the site's views stay as they are for other tests.
            using (TcpClient client = new TcpClient("127.0.0.1", server.ServerPort))
            {
                byte[] bytes = Encoding.UTF8.GetBytes("<videowallcommand><systeminit version=\"6.0\" request=\"live\" monitorid=\"0\"/><matrixcommand videolayout=\"-1\">"
                    + viewItems + "</matrixcommand></videowallcommand>");
                client.GetStream().Write(bytes, 0, bytes.Length);
                Assert.Equal("OK", new StreamReader(client.GetStream()).ReadToEnd());
            }
            return server;
        }

        /// <summary>The manager of the plug-in's view item on screen 0, with the properties the server gave it (as the host hands them over).</summary>
        private static T Manager<T>(HTTPServer server, VideoOS.Platform.Client.ViewItemPlugin plugin) where T : VideoOS.Platform.Client.ViewItemManager
        {
            Item tile = server.SmartRCController.getMonitorInfo(0).GetChildren().Single(i => i.Properties["ViewItemId"] == plugin.Id.ToString());
            T manager = (T)plugin.GenerateViewItemManager();
            manager.FQID = new FQID(null, Guid.Empty, Guid.NewGuid(), FolderType.No, Kind.View);
            foreach (KeyValuePair<string, string> property in tile.Properties)
                manager.SetProperty(property.Key, property.Value);
            return manager;
        }

        [Fact]
        public void Active_image_tile_shows_the_image_and_label_the_server_set()
        {
            HTTPServer server = Live("<viewItem type=\"label\" backimage=\"" + Picture("plan.png", 64, 48) + "\" backimagelayout=\"Zoom\" labeltext=\"Gate 3\" labelalignment=\"BOTTOM_RIGHT\"/>");
            ActiveImageViewItemManager manager = Manager<ActiveImageViewItemManager>(server, new ActiveImageViewItemPlugin());
            manager.PropertiesLoaded();
            Assert.Equal("Gate 3", manager.CameraLabel.LabelText);
            Assert.Equal(LabelPosition.BOTTOM_RIGHT, manager.CameraLabel.Alignment);
            ActiveImageViewItemUserControl tile = (ActiveImageViewItemUserControl)manager.GenerateViewItemUserControl();
            tile.Init();
            Assert.Equal(new Size(64, 48), tile.BackgroundImage.Size);
            Assert.Equal(ImageLayout.Zoom, tile.BackgroundImageLayout);

            // The properties control sets another image and layout; the tile follows.
            VideoOS.Platform.Client.PropertiesUserControl properties = manager.GeneratePropertiesUserControl();
            properties.Init();
            properties.Controls.OfType<TextBox>().Single().Text = Picture("door.png", 32, 32);
            properties.Controls.OfType<ComboBox>().Single().SelectedItem = "Stretch";
            properties.Close();
            Assert.Equal(new Size(32, 32), tile.BackgroundImage.Size);
            Assert.Equal(ImageLayout.Stretch, tile.BackgroundImageLayout);
            Assert.Equal("Stretch", manager.GetProperty("imagelayout"));

            // A file that is not there shows no image.
            manager.ImagePath = Path.Combine(_folder, "missing.png");
            Assert.Null(tile.BackgroundImage);
            tile.Close();
        }

        [Fact]
        public void Playback_request_inserts_a_special_play_tile_that_its_manager_reads()
        {
            HTTPServer server = Live("<viewItem type=\"camera\" id=\"20000000-0000-0000-0000-000000000003\" playback=\"true\" loopsec=\"5,8\" playtime=\"13.12.2026 20:15:00\" text=\"Door alarm\"/>");
            SpecialPlayViewItemPlugin plugin = new SpecialPlayViewItemPlugin();
            SpecialPlayViewItemManager manager = Manager<SpecialPlayViewItemManager>(server, plugin);
            bool ready = false;
            manager.PropertiesReady += (s, e) => ready = true;
            manager.PropertiesLoaded();
            Assert.True(ready);
            Assert.Equal(new Guid("20000000-0000-0000-0000-000000000003"), manager.CameraId);
            Assert.Equal(PreviewType.playloop, manager.PreviewType);
            Assert.Equal(new DateTime(2026, 12, 13, 20, 15, 0), manager.PlayTime);
            Assert.Equal(5, manager.LoopSecondsBefore);
            Assert.Equal(8, manager.LoopSecondsAfter);
            Assert.Equal("Door alarm", manager.LoopText);

            // A tile without settings shows the live video of no camera.
            SpecialPlayViewItemManager empty = (SpecialPlayViewItemManager)plugin.GenerateViewItemManager();
            empty.FQID = new FQID(null, Guid.Empty, Guid.NewGuid(), FolderType.No, Kind.View);
            empty.PropertiesLoaded();
            Assert.Equal(PreviewType.live, empty.PreviewType);
            Assert.Equal(Guid.Empty, empty.CameraId);
        }

        [Fact]
        public void Panel_pages_are_read_from_rcw_files_with_their_commands()
        {
            List<string> commands = new List<string> { "selectview?name=Shared.Overview 2x2", @"export?type=DB&path=C:\Export\&filename=Tür" };
            HTMLButton button = new HTMLButton("Overview", commands.Select(c => PanelPage.Base64Encode(c.Replace("\\", "\\\\"))).ToList());
            HTMLPage page = new HTMLPage("Control Room", new List<HTMLPanelGrid> { new HTMLPanelGrid("responseframe_1", "Views", new List<HTMLButton> { button }, 2) });
            File.WriteAllText(Path.Combine(_folder, "control_room.rcw"), new XmlSerializationTask<HTMLPage>().SerializeObjectToString(page));

            PanelPage read = new PanelPage(_folder, "control_room.rcw");
            Assert.Equal("Control Room", read.PageTitle);
            Assert.Equal("control_room.html", read.Page.PageUrl);
            HTMLPanelGrid grid = read.Page.HTMLPanelGrids.Single();
            Assert.Equal(2, grid.Columns);
            // Decoded as the button dialog shows them.
            Assert.Equal(commands, grid.ButtonList.Single().URL.Select(u => PanelPage.Base64Decode(u).Replace("\\\\", "\\")).ToList());

            Assert.Equal("", new PanelPage(_folder, string.Empty).PageTitle);
            Assert.Throws<FileNotFoundException>(() => new PanelPage(_folder, "gone.rcw"));
        }

        [Fact]
        public void Exports_run_one_at_a_time_in_queue_order()
        {
            List<Item> cameras = Configuration.Instance.GetItemsByKind(Kind.Camera);
            MemoryStream buffer = new MemoryStream();
            Stream log = Stream.Synchronized(buffer);
            ResponseWriter first = new ResponseWriter(log), second = new ResponseWriter(log);
            ExportJob job = new ExportJob { Items = cameras.Take(1).ToList(), StartTime = DateTime.Now.AddMinutes(-2), EndTime = DateTime.Now, Path = _folder, FileName = "First", ResponseWriter = first };
            ExportBackgroundPlugin.Instance().AddJob(job);
            while (first.LastStatus == "")
                Thread.Sleep(50);
            ExportBackgroundPlugin.Instance().AddJob(new ExportJob { Items = cameras.Skip(1).Take(1).ToList(), StartTime = job.StartTime, EndTime = job.EndTime, Path = _folder, FileName = "Second", ResponseWriter = second });
            Assert.True(first.WaitFinished(TimeSpan.FromSeconds(60)));
            Assert.True(second.WaitFinished(TimeSpan.FromSeconds(60)));

            string statuses = Encoding.UTF8.GetString(buffer.ToArray());
            Assert.Contains("0% Export job Waiting in queue: Second", statuses);
            Assert.True(statuses.IndexOf("Export finished, Project Created " + _folder + "First") < statuses.IndexOf("Initializing Export: Second"));
            Assert.Contains("100% Export finished, Project Created " + _folder + "Second", statuses);
            Assert.True(Directory.Exists(Path.Combine(_folder, "Second")));
        }
    }
}
