using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using SELRANO.Milestone.SmartXDisplay;
using SELRANO.Milestone.SmartXDisplay.Carroussel;
using SELRANO.Milestone.SmartXDisplay.CommandListener;
using SELRANO.Milestone.SmartXDisplay.UI.Menu;
using VideoOS.Platform.Client;
using Xunit;
using static FrontEnd.Tests.Part005SmartXDisplay;
using Settings = SELRANO.Milestone.SmartXDisplay.Properties.Settings;

namespace FrontEnd.Tests
{
    /// <summary>
    /// 005's command port as the senders use it: Program.Main runs (see Part005SmartXDisplay) and a
    /// loopback client on a thread of its own sends videowallcommand XML and reads the answer.
    /// The command port comes from Configuration/ beside the test host: port 0, any free port.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part005Commands
    {
        const string Entrance = "20000000-0000-0000-0000-000000000001";
        const string Parking = "20000000-0000-0000-0000-000000000002";
        const string Lobby = "20000000-0000-0000-0000-000000000003";

        public Part005Commands()
        {
            new Part005SmartXDisplay(); // its settings: logged in, a last wall of two cameras
            string folder = Path.Combine(Application.StartupPath, "Configuration");
            string file = Path.Combine(folder, "installerconfiguration.xml");
            string config = "<videowall><installerconfiguration><instanceconfiguration port=\"0\" /></installerconfiguration></videowall>";
            if (!File.Exists(file) || File.ReadAllText(file) != config)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(file, config);
            }
        }

        static string Send(SmartXDisplayForm form, string xml)
        {
            TcpListener listener = Field<TcpListener>(Field<CommandServer>(form, "_CommandServer"), "_Listener");
            using (var client = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                client.ReceiveTimeout = 20000;
                byte[] request = Encoding.UTF8.GetBytes(xml + "\n");
                client.GetStream().Write(request, 0, request.Length);
                return new StreamReader(client.GetStream(), Encoding.UTF8).ReadToEnd();
            }
        }

        static T OnUi<T>(Form form, Func<T> read)
        {
            return (T)form.Invoke(read);
        }

        static string Rpc(string cmd, string arguments = null)
        {
            return "<videowallcommand><systeminit version=\"6.8\" request=\"rpc\" cmd=\"" + cmd + "\"" +
                (arguments == null ? "" : " arguments=\"" + arguments + "\"") + " /></videowallcommand>";
        }

        static string Live(int layout, int timeToShow, string items)
        {
            return "<?xml version=\"1.0\"?><videowallcommand><systeminit version=\"6.8\" request=\"live\" />" +
                "<matrixcommand videolayout=\"" + layout + "\" viewname=\"v" + layout + "\" timetoshow=\"" + timeToShow + "\">" + items + "</matrixcommand></videowallcommand>";
        }

        static string Camera(string id)
        {
            return "<viewItem type=\"camera\" id=\"" + id + "\" name=\"\" />";
        }

        static List<string> Cameras(SmartXDisplayForm form)
        {
            return OnUi(form, () => Tiles(form).Select(t => t.Controls.OfType<ImageViewerControl>().Where(v => v.Visible)
                .Select(v => v.CameraFQID == null ? "-" : v.CameraFQID.ObjectId.ToString()).SingleOrDefault()).ToList());
        }

        /// <summary>Main with one client that runs to its end; its failures fail the test.</summary>
        static void RunClient(Action<Form> onDialog, Action<SmartXDisplayForm> client)
        {
            RunMain(onDialog, form => Client = Task.Run(() => client(form)));
            Client.GetAwaiter().GetResult();
        }

        [Fact]
        public void LiveCommandsBuildTheWallStoreItAndATimedWallGivesThePreviousBack()
        {
            RunClient(dialog => dialog.Close(), form =>
            {
                Assert.Equal("OK", Send(form, Live(4, -1, Camera(Entrance) + Camera(Parking) + Camera(Lobby) + Camera(Entrance))));
                Assert.Equal(new[] { Entrance, Parking, Lobby, Entrance }, Cameras(form));
                Assert.Contains("videolayout=\"4\"", Settings.Default.CurrentDisplayed);

                // A label tile (no back image) and a web page for one second, in a layout of two tiles.
                string label = "<viewItem type=\"label\" labeltext=\"Drill at 14:00\" backca=\"255\" backcr=\"0\" backcg=\"0\" backcb=\"90\" />";
                Assert.Equal("OK", Send(form, Live(2, 1, label + "<viewItem type=\"html\" websiteurl=\"127.0.0.1/status.html\" />")));
                Assert.Equal("Drill at 14:00", OnUi(form, () => Tiles(form)[0].Controls.OfType<Panel>().Single().Controls.OfType<Label>().Single().Text));
                Assert.Equal(2, OnUi(form, () => Tiles(form).Count));
                Assert.Contains("type=\"label\"", Settings.Default.CurrentDisplayed);
                Assert.Contains("127.0.0.1/status.html\"", Send(form, "<videowallcommand><systeminit version=\"2.5\" request=\"displaystatus\" /></videowallcommand>"));

                Thread.Sleep(2500);
                Assert.Equal(new[] { Entrance, Parking, Lobby, Entrance }, Cameras(form));
                Assert.Contains("videolayout=\"4\"", Settings.Default.CurrentDisplayed);
            });
        }

        [Fact]
        public void RemoteProcedureCommandsSwitchTheWindowAndTheViewersAndBadCommandsAreRefused()
        {
            RunClient(dialog => dialog.Close(), form =>
            {
                Assert.Equal("OK", Send(form, Rpc("showcameraname", "false")));
                Assert.False(OnUi(form, () => ViewerIn(Tiles(form)[0]).EnableVisibleCameraName));
                Assert.False(Settings.Default.ShowCameraName);

                Assert.Equal("OK", Send(form, Rpc("fullscreen", "true")));
                Assert.Equal(FormBorderStyle.None, OnUi(form, () => form.FormBorderStyle));
                Assert.True(Settings.Default.IsFullScreen); // maximised needs a window manager
                Assert.Equal("OK", Send(form, Rpc("fullscreen", "false")));
                Assert.Equal(FormBorderStyle.Sizable, OnUi(form, () => form.FormBorderStyle));
                Assert.Equal(FormWindowState.Normal, OnUi(form, () => form.WindowState));
                Assert.False(Settings.Default.IsFullScreen);

                // A missing or wrong argument, broken XML, a missing matrixcommand, an unknown request.
                Assert.StartsWith("NOK", Send(form, Rpc("formborderstyle")));
                Assert.StartsWith("NOK", Send(form, Rpc("playback", "soon")));
                Assert.StartsWith("NOK", Send(form, "<videowallcommand><systeminit request=\"live\"><matrixcommand></videowallcommand>"));
                Assert.StartsWith("NOK", Send(form, "<videowallcommand><systeminit request=\"live\" /></videowallcommand>"));
                Assert.StartsWith("NOK", Send(form, "<videowallcommand><systeminit request=\"saveview\" /></videowallcommand>"));

                // The legacy format: no systeminit, plain camera nodes; answered in kind.
                Assert.Equal("OK", Send(form, "<videowallcommand><matrixcommand videolayout=\"2\"><camera id=\"" + Lobby + "\" name=\"\" /><camera id=\"" + Parking + "\" name=\"\" /></matrixcommand></videowallcommand>"));
                Assert.Equal(new[] { Lobby, Parking }, Cameras(form));
                Assert.Contains("<camera id=\"" + Lobby + "\"", Send(form, "<videowallcommand><systeminit request=\"displaystatus\" /></videowallcommand>"));
                Assert.StartsWith("<VideoWallLayouts>", Send(form, "<videowallcommand><systeminit request=\"layout\" /></videowallcommand>"));
            });
        }

        [Fact]
        public void The014DisplaySenderShowsAViewAndReadsTheAnswer()
        {
            RunClient(dialog => dialog.Close(), form =>
            {
                TcpListener listener = Field<TcpListener>(Field<CommandServer>(form, "_CommandServer"), "_Listener");
                var sender = new BellaLix.MIPPlugin.SmartDisplayControl.Display.X_Display(BellaLix.MIPPlugin.SmartDisplayControl.Monitor.DisplayType.Smart_X_Display,
                    "Wall", Guid.NewGuid(), 1, 0, 0, true, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, false, false, false, "", "");
                try
                {
                    sender.sendActivateLiveViewCommand(VideoOS.Platform.Configuration.Instance.GetItem(new Guid("60000000-0000-0000-0000-000000000001"), VideoOS.Platform.Kind.View), "Multi Camera live view", "");
                    for (int i = 0; i < 100 && !sender.Initialized; i++)
                        Thread.Sleep(100);
                    Assert.True(sender.Initialized);
                    Assert.Equal(new[] { Entrance, Parking, Lobby, null }, Cameras(form)); // the fourth: a web page
                }
                finally
                {
                    sender.shutDown();
                }
            });
        }

        [Fact]
        public void TheSendingHostsAccessRightsFromTheRegistryAreApplied()
        {
            Registry.CurrentUser.CreateSubKey("Software").Close();
            var answers = new List<string>();
            try
            {
                RunClient(dialog => dialog.Close(), form =>
                {
                    foreach (string rights in new[] { "rpcAccess", "videoAccess", "blocked", "all" })
                    {
                        RegistryAccess.SetStringRegistryValue("127.0.0.1", rights);
                        answers.Add(rights + ": " + Send(form, Live(1, -1, Camera(Lobby))) + " " + Send(form, Rpc("showheader", "true")));
                    }
                });
            }
            finally
            {
                Registry.CurrentUser.OpenSubKey(@"Software\Northwind Imaging\MELNELIN X-Display", true).DeleteValue("127.0.0.1");
            }

            Assert.Equal(new[] { "rpcAccess: BLOCKED OK", "videoAccess: OK BLOCKED", "blocked: BLOCKED BLOCKED", "all: BLOCKED BLOCKED" }, answers);
        }

        [Fact]
        public void CommandsAfterAFailedLoginStillChangeTheWall()
        {
            Settings.Default.Password = ConfigHelper.Encrypt("wrong");
            Settings.Default.Save();

            RunClient(dialog => dialog.Close(), form =>
            {
                Assert.Equal("OK", Send(form, Live(1, -1, "<viewItem type=\"label\" labeltext=\"No server\" />")));
                Assert.Equal("No server", OnUi(form, () => Tiles(form)[0].Controls.OfType<Panel>().Single().Controls.OfType<Label>().Single().Text));
            });
        }

        [Fact]
        public void ACarrousselTimeOfZeroTakesTheDefaultTime()
        {
            var items = new List<CarrousselItem> { new CarrousselItem(Entrance, "Camera Entrance", 0), new CarrousselItem(Parking, "Camera Parking", 2000) };
            new CarrousselViewer(items);
            Assert.Equal(new[] { 5000, 2000 }, items.Select(i => i.MsTimeToShow));
        }
    }
}
