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
using System.Xml;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.MapContentType.MapProperties;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using Xunit;
using Monitor = BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 009's video-wall monitors: X-Display / SmartRC displays driven over TCP, a view shown on
    /// a local screen, the monitor bar with its hover preview, and the monitor list configuration
    /// behind the video-wall licence. The display is a loopback listener answering as part 005's
    /// command listener (and part 015 for the MJPEG picture) does.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part009VideoWall
    {
        private static readonly Guid Entrance = new Guid("20000000-0000-0000-0000-000000000001");
        private static readonly Guid Parking = new Guid("20000000-0000-0000-0000-000000000002");

        public Part009VideoWall()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            SynchronizationContext.SetSynchronizationContext(null);
            PluginHost.Program.ProbeWpf();
        }

        [Fact]
        public void XDisplayCommandsReachTheDisplayAndItsStatusUpdatesTheMonitor()
        {
            using (var display = new FakeDisplay(StatusXml(Entrance, Parking)))
            {
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "Wall 1", Guid.NewGuid(), 1, 0, 0, true, "127.0.0.1", display.Port, false, false, true, "op", "pw");
                try
                {
                    Assert.Equal("systeminfo", display.Next().GetAttribute("request"));
                    Assert.True(Until(() => wall.Initialized));

                    wall.sendRpcCommand_FullScreen();
                    XmlElement rpc = display.Next();
                    Assert.Equal("rpc fullscreen 1", rpc.GetAttribute("request") + " " + rpc.GetAttribute("cmd") + " " + rpc.GetAttribute("monitorid"));
                    Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("op:pw")), ((XmlElement)rpc.ParentNode).GetAttribute("authorization"));
                    wall.sendRpcCommand_FormBorderStyle(FormBorderStyle.None);
                    Assert.Equal("none", display.Next().GetAttribute("arguments"));

                    // The status observer asks for the wall shown and the reply fills the monitor.
                    Assert.Equal("displaystatus", display.Next(10000).GetAttribute("request"));
                    Assert.True(Until(() => wall.CurrentDisplayedCameras.Count == 2));
                    Assert.Equal(Parking, ((MapPresetCam)wall.CurrentDisplayedCameras[1]).CameraGuid);
                    Assert.Equal("Lobby", wall.CurrentDisplayedViewName);
                    // The preview draws the display's layout 4 from the layouts shipped with the plug-in.
                    Assert.Equal(4, wall.CurrentDisplayedLayout.Rectangles.Length);
                    Assert.True(wall.IsFullScreen);
                }
                finally
                {
                    wall.shutDown();
                }
            }
        }

        [Theory]
        [InlineData("NOK\nunknown request systeminfo", false, false)]
        [InlineData("BLOCKED", true, true)]
        [InlineData("NOK Authentication failed!", true, true)]
        public void DisplayRepliesSetTheMonitorState(string reply, bool initialized, bool notAuthorized)
        {
            using (var display = new FakeDisplay(StatusXml()) { Reply = reply })
            {
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "Wall 2", Guid.NewGuid(), 0, 0, 0, true, "127.0.0.1", display.Port, false, false, false, "", "");
                try
                {
                    display.Next();
                    Thread.Sleep(300);
                    Assert.Equal(initialized, wall.Initialized);
                    Assert.Equal(notAuthorized, wall.IsNotAuthorized);
                }
                finally
                {
                    wall.shutDown();
                }
            }
        }

        [Fact]
        public void LocalMonitorShowsTheViewInAWindowOnItsScreen()
        {
            ClientControl client = ClientControl.Instance;
            ViewAndLayoutItem view = (ViewAndLayoutItem)Configuration.Instance.GetItemsByKind(Kind.View).First();
            var local = new Monitor(Monitor.DisplayType.Secondary, "Screen 2", Guid.NewGuid(), 1, 1, 0, true);
            local.ShowView(view);
            Assert.NotNull(local.MilestonteWindowFQID);
            Assert.Equal(view.Name, client.GetViewInWindow(local.MilestonteWindowFQID).Name);
            Assert.Equal(view.Name, local.CurrentDisplayedViewName);
        }

        [Fact]
        public void StatusObserverFollowsTheWallOfAnXDisplayThatAnswersOnceAConnection()
        {
            using (var display = new FakeDisplay(StatusXml(Entrance, Parking)))
            {
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "Wall 3", Guid.NewGuid(), 0, 0, 0, true, "127.0.0.1", display.Port, false, false, false, "", "");
                try
                {
                    Assert.True(Until(() => wall.CurrentDisplayedCameras.Count == 2, 10000));
                    // The same number of cameras, swapped: the next status must still reach the monitor.
                    display.Status = StatusXml(Parking, Entrance);
                    Assert.True(Until(() => ((MapPresetCam)wall.CurrentDisplayedCameras[0]).CameraGuid == Parking, 10000));
                }
                finally
                {
                    wall.shutDown();
                }
            }
        }

        [Fact]
        public void SmartRcSubscriptionTakesTheLatestWholeStatusBlock()
        {
            using (var display = new FakeDisplay(StatusXml()))
            {
                display.Push = stream =>
                {
                    // Two statuses in one read, then one cut in two.
                    FakeDisplay.Write(stream, "xx" + StatusXml(Entrance) + StatusXml(Entrance, Parking));
                    Thread.Sleep(1500);
                    string third = StatusXml(Parking, Entrance, Parking);
                    FakeDisplay.Write(stream, third.Substring(0, 100));
                    Thread.Sleep(700);
                    FakeDisplay.Write(stream, third.Substring(100));
                    Thread.Sleep(3000);
                };
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "SmartRC 1", Guid.NewGuid(), 2, 0, 0, true, "127.0.0.1", display.Port, true, false, false, "", "");
                try
                {
                    Assert.True(Until(() => wall.CurrentDisplayedCameras.Count == 2, 10000));
                    Assert.True(Until(() => wall.CurrentDisplayedCameras.Count == 3));
                }
                finally
                {
                    wall.shutDown();
                }
            }
        }

        [Fact]
        public void MonitorBarSendsADroppedCameraAndItsMenuCommandsAndPreviewsTheDisplayOnHover()
        {
            using (var display = new FakeDisplay(StatusXml(Entrance)))
            {
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "Wall", Guid.NewGuid(), 0, 0, 0, true, "127.0.0.1", display.Port, true, false, false, "", "");
                var local = new Monitor(Monitor.DisplayType.Secondary, "Screen 2", Guid.NewGuid(), 1, 1, 0, true);
                try
                {
                    Assert.Equal("systeminfo", display.Next().GetAttribute("request"));
                    using (MonitorControlForm bar = MonitorBar())
                    {
                        bar.updateMonitorTable(new List<Monitor> { wall, local }, null);
                        bar.Show();
                        Button[] buttons = Controls(bar).OfType<Button>().Where(b => b.Tag is Monitor).ToArray();
                        Assert.Equal(new[] { "Wall", "Screen 2" }, buttons.Select(b => b.Text));

                        Call(bar, "button_DragDrop", buttons[0], new DragEventArgs(new DataObject(DataFormats.StringFormat, Parking.ToString()), 0, 0, 0, DragDropEffects.All, DragDropEffects.None));
                        XmlElement live = display.Next();
                        Assert.Equal("live", live.GetAttribute("request"));
                        Assert.Equal(Parking.ToString(), live.ParentNode.SelectSingleNode("matrixcommand/viewItem/@id").Value);

                        Call(bar, "monitor_MouseDown", buttons[0], new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                        Call(bar, "monitorToolStripMenuItem_FullScreen_Click", bar, EventArgs.Empty);
                        Assert.Equal("fullscreen", display.Next().GetAttribute("cmd"));

                        // Hover: the bar shows the preview (its first step, bringing the client's WPF
                        // main window forward, cannot run here), and the preview button streams the picture.
                        MonitorToolTipForm preview = wall.ToolTipPreviewForm;
                        preview.updatePreview(10, 10, 320, 200);
                        preview.Visible = true;
                        Call(preview, "_ChkPreview_CheckedChanged", preview, EventArgs.Empty);
                        Assert.True(Until(() => Field(preview, "bgImage") != null));
                        Assert.Equal(new Size(64, 48), ((Image)Field(preview, "bgImage")).Size);
                        preview.Visible = false;
                    }
                }
                finally
                {
                    wall.shutDown();
                }
            }
        }

        [Fact]
        public void MonitorListTakesLocalScreensAndSmartRcDisplaysWithoutAVideoWallLicence()
        {
            NoMapLicence();
            using (var display = new FakeDisplay(StatusXml()))
            using (var viewItem = new ViewItem())
            using (MonitorNewGridConfigurationForm form = MonitorNewGridConfigurationForm.getInstance(viewItem.Map, new List<Monitor>()))
            {
                Call(form, "_BtnSystemScreenSearch_Click", form, EventArgs.Empty);
                // Xvfb has one screen: the search finds the primary one.
                Assert.Equal(Monitor.DisplayType.Primary, form.MonitorList.Single().Type);

                // A SmartRC display needs no video-wall licence. (Its licence record names the view
                // through the view item manager, which holds a WPF control and does not load here.)
                AddDisplay(form, "SmartRC wall", display.Port, true);
                var smartRc = (X_Display)form.MonitorList.Last();
                try
                {
                    Assert.Equal("SmartRC wall", smartRc.Name);
                    Assert.Equal(display.Port, smartRc.MonitorPort);
                    Assert.Equal("0 Free (0 Used / 0)", ((Label)Field(form, "_LblVideoWallLicense")).Text);
                }
                finally
                {
                    smartRc.shutDown();
                }
            }
        }

        [Fact]
        public void VideoWallLicenceRefusesAnXDisplayPastTheLicensedCount()
        {
            NoMapLicence();
            Assert.Equal(0, BellaLix.Plugin.Map.Licensing.SmartMapLicense.getSmartMapLicense().TotalVideoWallLicenses);
            using (var viewItem = new ViewItem())
            using (MonitorNewGridConfigurationForm form = MonitorNewGridConfigurationForm.getInstance(viewItem.Map, new List<Monitor>()))
            {
                var shown = new List<string>();
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        shown.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)));
                        box.Close();
                    }
                };
                closer.Start();
                // The refused display is dropped but keeps trying its address: port 1, where nothing listens.
                AddDisplay(form, "X-Display wall", 1, false);
                closer.Stop();
                Assert.Contains("Max. Licenses reached!", shown);
                Assert.Empty(form.MonitorList);
            }
        }

        [Fact]
        public void DisplayKeepsItsIndicatorAndBorderSwitchFlagsWhenLoadedAndImported()
        {
            using (var viewItem = new ViewItem())
            {
                // An X-Display (port 1, where nothing listens) showing its indicator, with the frame border switch off.
                var wall = new X_Display(Monitor.DisplayType.Smart_X_Display, "Wall", Guid.NewGuid(), 0, 0, 0, true, "127.0.0.1", 1, false, false, false, "", "");
                wall.AllowShowIndcator = true;
                wall.AllowSwitchBorder = false;
                wall.shutDown();
                viewItem.Map.DisplayMonitors.Add(wall);
                string saved = viewItem.Map.SerializeViewItemConfig();
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                Call(viewItem.Map, "writeCurrentConfigToFile", file);

                // Loading the view item's configuration subscribes it once more.
                viewItem.Map.DeserializeViewItemConfig(saved);
                viewItem.Dispose();
                var loaded = (X_Display)viewItem.Map.DisplayMonitors.Single();
                loaded.shutDown();
                Call(viewItem.Map, "readConfigFromFile", file, true);
                var imported = (X_Display)viewItem.Map.DisplayMonitors.Single();
                imported.shutDown();
                foreach (X_Display display in new[] { loaded, imported })
                {
                    Assert.True(display.AllowShowIndcator);
                    Assert.False(display.AllowSwitchBorder);
                }
            }
        }

        /// <summary>
        /// The map view item the monitor list belongs to (without its manager, which does not load
        /// here). It listens to the alarm configurations its constructor subscribes it to until
        /// disposed, so that later tests' alarm messages do not reach it.
        /// </summary>
        private sealed class ViewItem : IDisposable
        {
            public readonly MapViewItem Map = new MapViewItem(null, null);

            public void Dispose()
            {
                BellaLix.MIPPlugin.SmartControlRoom.MapAction.AlertMessages.Instance.incomingAlertConfigHandler -=
                    (BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigHandler)Delegate.CreateDelegate(typeof(BellaLix.Plugin.Map.MapHandler.IncomingAlertConfigHandler), Map, "incomingAlertConfig");
            }
        }

        private static void NoMapLicence()
        {
            SELRANO.Util.ServerService.CustomServerCommandService.WriteCustomSettingsData(SELRANO.Generic.Util.Licensing.ProductDefinition.SmartMapProduct.SmartLicensePluginId,
                new XmlDocument { InnerXml = "<smartlic version='1.0'/>" }.DocumentElement);
        }

        private static void AddDisplay(MonitorNewGridConfigurationForm form, string name, int port, bool smartRc)
        {
            ((CheckBox)Field(form, "_ChkIsSmartRC")).Checked = smartRc;
            ((TextBox)Field(form, "_TxtMonitorName")).Text = name;
            ((TextBox)Field(form, "_TxtJleMonitorIP")).Text = "127.0.0.1";
            ((TextBox)Field(form, "_TxtJleMonitorPort")).Text = port.ToString();
            Call(form, "_BtnAdd_Click", form, EventArgs.Empty);
        }

        [Fact]
        public void MjpegDecoderJoinsFramesWhoseMarkersAreCutAcrossReads()
        {
            byte[] red = Jpeg(Color.Red), blue = Jpeg(Color.Blue);
            byte[] body = Encoding.ASCII.GetBytes("--frame\r\n\r\n").Concat(red).Concat(Encoding.ASCII.GetBytes("\r\n--frame\r\n\r\n")).Concat(blue).Concat(Encoding.ASCII.GetBytes("\r\n")).ToArray();
            int redEnd = 11 + red.Length - 1, blueStart = 11 + red.Length + 13 + 1;
            var frames = new List<Bitmap>();
            var decoder = new MjpegProcessor.MjpegDecoder();
            decoder.FrameReady += (o, e) => { lock (frames) frames.Add(e.Bitmap); };
            // Cut between the bytes of the first frame's end marker and of the second frame's start marker.
            int port = RawHttp(stream =>
            {
                foreach (int[] cut in new[] { new[] { 0, redEnd }, new[] { redEnd, blueStart }, new[] { blueStart, body.Length } })
                {
                    stream.Write(body, cut[0], cut[1] - cut[0]);
                    Thread.Sleep(300);
                }
            }, "200 OK");
            decoder.ParseStream(new Uri("http://127.0.0.1:" + port + "/stream"));
            Assert.True(Until(() => { lock (frames) return frames.Count == 2; }));
            decoder.StopStream();
            Assert.True(frames[0].GetPixel(32, 24).R > 200);
            Assert.True(frames[1].GetPixel(32, 24).B > 200);
        }

        [Fact]
        public void MjpegDecoderReportsAStreamItCannotOpen()
        {
            var decoder = new MjpegProcessor.MjpegDecoder();
            MjpegProcessor.ErrorEventArgs error = null;
            decoder.Error += (o, e) => error = e;
            decoder.ParseStream(new Uri("http://127.0.0.1:" + RawHttp(stream => { }, "404 Not Found") + "/stream"), "op", "pw");
            Assert.True(Until(() => error != null));
            Assert.Equal(404, error.ErrorCode);
        }

        /// <summary>An HTTP server on 127.0.0.1 for one request: the status line, then what write puts.</summary>
        private static int RawHttp(Action<Stream> write, string status)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    FakeDisplay.Write(stream, "HTTP/1.0 " + status + "\r\nContent-Type: multipart/x-mixed-replace; boundary=frame\r\n\r\n");
                    write(stream);
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// The monitor bar made by its own constructor. Its last step fills the "send empty view
        /// layout" menu from the client's view layouts, whose icons are WPF bitmaps, which do not
        /// load under Mono; every step before it has run.
        /// </summary>
        private static MonitorControlForm MonitorBar()
        {
            var bar = (MonitorControlForm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MonitorControlForm));
            Exception wpf = Record.Exception(() => typeof(MonitorControlForm).GetConstructors()[0].Invoke(bar, new object[] { false, false, true, Guid.NewGuid().ToString(), null }));
            Assert.Contains("PresentationCore", wpf.InnerException.Message);
            return bar;
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }

        private static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        private static string StatusXml(params Guid[] cameras)
        {
            return "<videowallcommand><systeminit version=\"2.5\" request=\"live\" /><matrixcommand videolayout=\"4\" viewname=\"Lobby\">"
                + string.Concat(cameras.Select(c => "<viewItem type=\"camera\" id=\"" + c + "\" name=\"\" />"))
                + "</matrixcommand><systemconfig isfullscreen=\"true\" keepaspect=\"false\" showheader=\"true\" showindicator=\"true\" showframerate=\"false\" showcameraname=\"true\" /></videowallcommand>";
        }

        private static bool Until(Func<bool> condition, int ms = 5000)
        {
            for (int i = 0; i < ms / 50 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        /// <summary>
        /// A display on 127.0.0.1 answering one command a connection as part 005 does: OK (or the
        /// Reply set), the wall on show for displaystatus; GET /stream gets a multipart MJPEG picture.
        /// </summary>
        private sealed class FakeDisplay : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public volatile string Status;
            /// <summary>Writes what a SmartRC display pushes to a status subscription (subscribe="Yes").</summary>
            public Action<Stream> Push;
            private readonly System.Collections.Concurrent.BlockingCollection<XmlElement> _requests = new System.Collections.Concurrent.BlockingCollection<XmlElement>();
            public string Reply = "OK";
            public int Streams;

            public FakeDisplay(string status)
            {
                Status = status;
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

            /// <summary>The systeminit element of the next command received.</summary>
            public XmlElement Next(int ms = 5000)
            {
                XmlElement request;
                Assert.True(_requests.TryTake(out request, ms), "no command reached the display");
                return request;
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = _listener.AcceptTcpClient();
                        new Thread(() => Answer(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                }
            }

            private void Answer(TcpClient client)
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    var line = new MemoryStream();
                    int b;
                    // An X-Display command ends with a newline, a SmartRC one with its closing tag.
                    while ((b = stream.ReadByte()) != -1 && b != '\n')
                    {
                        line.WriteByte((byte)b);
                        if (b == '>' && Encoding.UTF8.GetString(line.ToArray()).EndsWith("</videowallcommand>"))
                            break;
                    }
                    string text = Encoding.UTF8.GetString(line.ToArray());
                    if (text.StartsWith("GET /stream"))
                    {
                        Interlocked.Increment(ref Streams);
                        Write(stream, "HTTP/1.0 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=frame\r\n\r\n");
                        byte[] jpeg = Jpeg(Color.Green);
                        Write(stream, "--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                        stream.Write(jpeg, 0, jpeg.Length);
                        Write(stream, "\r\n");
                        Thread.Sleep(2000);
                        return;
                    }
                    var doc = new XmlDocument();
                    doc.LoadXml(text);
                    var systeminit = (XmlElement)doc.SelectSingleNode("videowallcommand/systeminit");
                    _requests.Add(systeminit);
                    if (systeminit.GetAttribute("subscribe") == "Yes" && Push != null)
                        Push(stream);
                    else
                        Write(stream, systeminit.GetAttribute("request") == "displaystatus" ? Status : Reply);
                }
            }

            public static void Write(Stream stream, string text)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }

            public void Dispose()
            {
                _listener.Stop();
            }
        }

        /// <summary>A small JPEG frame of one colour, as an MJPEG stream sends it.</summary>
        internal static byte[] Jpeg(Color color)
        {
            using (var bitmap = new Bitmap(64, 48))
            using (var g = Graphics.FromImage(bitmap))
            using (var ms = new MemoryStream())
            {
                g.Clear(color);
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
