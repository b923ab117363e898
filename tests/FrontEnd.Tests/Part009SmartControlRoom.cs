using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map.Licensing;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using Monitor = BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor;
using BellaLix.Plugin.Map.MapContentType.MapProperties;
using MjpegProcessor;
using SELRANO.Generic.Util.Licensing;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 009, the Smart Control Room plug-in. Its map view item's manager loads as the definition
    /// makes it, but under Mono loading its properties stops where it hooks the sliding scenario
    /// panel, whose form holds a WPF window. So these tests run the classes the map's jobs call,
    /// made as the map makes them: the licence check, the command form and its command, the
    /// viewpoint grid, the IO device lookup and action through the Event Server's map service, and
    /// the monitor preview's MJPEG decoder; and, behind the licence check, the manager itself
    /// (Manager()): the configuration's deploy, reload, export and import, the properties panel, and setup mode.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part009SmartControlRoom
    {
        public Part009SmartControlRoom()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            PluginHost.Program.ProbeWpf();
        }

        [Fact]
        public void MapLicenceIsRefusedWithoutAValidKey()
        {
            // No licence stored for the map product: no key, so no licence and no video-wall monitors.
            SELRANO.Util.ServerService.CustomServerCommandService.WriteCustomSettingsData(ProductDefinition.SmartMapProduct.SmartLicensePluginId, Xml("<smartlic version='1.0'/>"));
            SmartProductLic lic = new SmartProductLic(ProductDefinition.SmartMapProduct);
            Assert.Equal("Unlicensed", lic.LicenseType);
            Assert.Equal(0, lic.LicenseAmount);
            SmartMapLicense map = SmartMapLicense.getSmartMapLicense();
            Assert.True(map.LicenseError);
            Assert.Equal(0, map.TotalVideoWallLicenses);

            // A stored licence whose key does not open it is refused too, as is an activation code made up.
            SELRANO.Util.ServerService.CustomServerCommandService.WriteCustomSettingsData(ProductDefinition.SmartMapProduct.SmartLicensePluginId,
                Xml("<smartlic version='1.0'><licinfo plc='ABCD1234' enc='bm90IGEgbGljZW5jZQ=='/></smartlic>"));
            Assert.Equal("Unlicensed", new SmartProductLic(ProductDefinition.SmartMapProduct).LicenseType);
            using (var form = new ActivationCodeForm(4711, EnvironmentManager.Instance.SystemLicense.SLC, DateTime.Now.AddDays(14).Ticks))
                Assert.False(form.isValidCode("1234-ABCD"));
        }

        [Fact]
        public void CommandMadeInTheFormIsSentOverTcpAndAgainWhenItsTimerElapses()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            MapCMD command = null;
            var map = new MapItem(Guid.NewGuid(), "Ground floor", "", new List<MapCamera>(), new List<MapOutput>(), new List<MapViewPoint>(), new List<MapAlert>(),
                new List<MapOnMap>(), new List<MapEvent>(), 30, new List<MapCMD>(), new List<MapDeviceIOOutput>(), new List<MapAbstractItem>());
            using (var form = new CreateMapCommandForm(map, new MapCMD(), 0.25f, 0.5f))
            {
                form._NewMapCommandHandler += (s, e) => command = (MapCMD)e.MapCommand;
                Set(form, "_TxtName", "Gate");
                ((ComboBox)Field(form, "_CmbProtocol")).SelectedIndex = 1;
                Set(form, "_TxtIP", "127.0.0.1");
                ((NumericUpDown)Field(form, "_NumPort")).Value = port;
                Set(form, "_TxtCommand", "OPEN GATE");
                ((NumericUpDown)Field(form, "_NumTimerTime")).Value = 1;
                Set(form, "_TxtElapsedCommand", "CLOSE GATE");
                form.GetType().GetMethod("applySettings_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form, EventArgs.Empty });
            }
            Assert.NotNull(command);
            Assert.Equal(0.25f, command.PositionX);
            Assert.Equal(new Size(30, 30), command.MapObjectItemSize);

            command.triggerCommand();
            Assert.Equal("OPEN GATE\n", ReadConnection(listener));
            Assert.Equal("CLOSE GATE\n", ReadConnection(listener));
            listener.Stop();
        }

        [Fact]
        public void HttpCommandRequestsItsUrl()
        {
            int port = Part001DeviceRuntime.FreePort();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            var command = new MapCMD(Guid.NewGuid(), "Light", 0, "", 0, "", 0, "", "http://127.0.0.1:" + port + "/light.cgi?on=1", "", 0.5f, 0.5f, new Size(30, 30), "DEFAULT", "DEFAULT");
            var got = http.BeginGetContext(null, null);
            command.triggerCommand();
            Assert.True(got.AsyncWaitHandle.WaitOne(5000));
            var context = http.EndGetContext(got);
            Assert.Equal("/light.cgi?on=1", context.Request.RawUrl);
            context.Response.Close();
            http.Stop();
        }

        [Theory]
        [InlineData(1, 1, 1000, 1000)]
        [InlineData(4, 4, 500, 500)]
        [InlineData(5, 6, 333, 333)]
        public void ViewpointLayoutIsTheSmallestGridForTheCameras(int cameras, int cells, int width, int height)
        {
            Rectangle[] layout = CustomViewLayout.getAutoCalculatedLayout(cameras).Rectangles;
            Assert.Equal(cells, layout.Length);
            Assert.All(layout, r => Assert.Equal(new Size(width, height), r.Size));
            Assert.All(layout, r => Assert.True(r.Bottom <= 1000 && r.Right <= 1000));
        }

        [Fact]
        public void ViewpointLayoutStacksItsSquaredRowsWithoutOverlap()
        {
            // 10 cameras: 4 x 3 tiles of 250 x 250, the rows stacked and centred in the 1000 high grid.
            Rectangle[] layout = CustomViewLayout.getAutoCalculatedLayout(10).Rectangles;
            Assert.Equal(new[] { 124, 374, 624 }, layout.Select(r => r.Y).Distinct());
        }

        [Fact]
        public void IoDeviceOutputIsFoundByIdAndItsActionGoesToTheMapService()
        {
            Item server = Configuration.Instance.GetItem(EnvironmentManager.Instance.MasterSite);
            var output = new Item(new FQID(server.FQID.ServerId, Guid.NewGuid(), Guid.NewGuid(), FolderType.No, SmartControlRoomDefinition.SmartIODeviceOutputKind), "Barrier relay");
            Configuration.Instance.SaveItemConfiguration(SmartControlRoomDefinition.SmartIODevicePluginID, output);
            Assert.Null(SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, output.FQID.ObjectId));
            Item found = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, output.FQID.ObjectId);
            Assert.Equal("Barrier relay", found.Name);

            // The map service hands the action to the item as a trigger command.
            FQID target = null;
            object command = null;
            var got = new ManualResetEventSlim();
            object receiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { target = d; command = m.Data; got.Set(); return null; },
                new MessageIdFilter(MessageId.Control.TriggerCommand));
            try
            {
                EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(found, "ACTIVATEOUTPUT");
                // The map service connects on its own thread; the action is sent once it has.
                for (int i = 0; i < 50 && !got.IsSet; i++)
                {
                    if (!got.Wait(200))
                        EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(found, "ACTIVATEOUTPUT");
                }
            }
            finally
            {
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
            }
            Assert.True(got.IsSet);
            Assert.Equal(output.FQID.ObjectId, target.ObjectId);
            Assert.Equal(SmartControlRoomDefinition.SmartIODeviceOutputKind, target.Kind);
            Assert.Equal("ACTIVATEOUTPUT", command);
        }

        [Fact]
        public void MjpegDecoderReadsTheFramesOfAStream()
        {
            int port = Part001DeviceRuntime.FreePort();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            new Thread(() =>
            {
                var context = http.GetContext();
                context.Response.ContentType = "multipart/x-mixed-replace; boundary=frame";
                using (var s = context.Response.OutputStream)
                    foreach (var color in new[] { Color.Red, Color.Blue })
                    {
                        byte[] jpeg = Part009VideoWall.Jpeg(color);
                        byte[] head = Encoding.ASCII.GetBytes("--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                        s.Write(head, 0, head.Length);
                        s.Write(jpeg, 0, jpeg.Length);
                        s.Write(new byte[] { 13, 10 }, 0, 2);
                        s.Flush();
                    }
            }) { IsBackground = true }.Start();

            var frames = new List<Bitmap>();
            var two = new ManualResetEventSlim();
            var decoder = new MjpegDecoder();
            decoder.FrameReady += (s, e) => { lock (frames) { frames.Add(e.Bitmap); if (frames.Count == 2) two.Set(); } };
            decoder.ParseStream(new Uri("http://127.0.0.1:" + port + "/stream?width=64&heigth=48&framerate=5&screenindex=0"));
            Assert.True(two.Wait(5000));
            decoder.StopStream();
            http.Stop();
            Assert.Equal(new Size(64, 48), frames[0].Size);
            Assert.True(frames[0].GetPixel(32, 24).R > 200);
            Assert.True(frames[1].GetPixel(32, 24).B > 200);
        }

        [Fact]
        public void ViewpointMadeInTheFormHoldsTheCamerasPickedAndWaitsForAPresetOfAPtzCamera()
        {
            MapViewPoint viewpoint = null;
            using (var form = new CreateViewPointForm(Map(), new MapViewPoint(), 0.5f, 0.25f, new Size(30, 30)))
            {
                form._NewViewPointHandler += (s, e) => viewpoint = (MapViewPoint)e.ViewPoint;
                var tree = (TreeView)Field(form, "cameraSelectionTreeView");
                // A camera without presets is added as it is; "Camera Lobby" has presets, so a preset is asked for.
                foreach (TreeNode camera in tree.Nodes[0].Nodes.Cast<TreeNode>().ToList())
                    Invoke(form, "addCameraNodeToViewPoint", camera);
                Set(form, "textBox1", "Entrance area");
                Invoke(form, "applySettings_Click", form, EventArgs.Empty);
            }
            SynchronizationContext.SetSynchronizationContext(null);
            Assert.Equal("Entrance area", viewpoint.ViewPointName);
            Assert.Equal(new[] { "Camera Entrance FIX", "Camera Parking FIX" }, viewpoint.ViewPointItem.Cast<MapPresetCam>()
                .Select(c => Configuration.Instance.GetItem(c.CameraGuid, Kind.Camera).Name + " " + c.PresetName).OrderBy(n => n));
            Assert.Equal(0.25f, viewpoint.PositionY);
        }

        [Fact]
        public void CarouselLeftWithOneCameraOffersNoMove()
        {
            var items = new List<CarrousselItem> { new CarrousselItem(new Guid("20000000-0000-0000-0000-000000000001"), 10000), new CarrousselItem(new Guid("20000000-0000-0000-0000-000000000002"), 10000) };
            using (var form = new CreateCarrousselForm(items))
            {
                form.Show();
                var tree = (TreeView)Field(form, "carrousselTreeView");
                tree.SelectedNode = tree.Nodes[1];
                Assert.True(((Button)Field(form, "button1")).Enabled);
                Invoke(form, "removeSelectedClicked", form, EventArgs.Empty);
                tree.SelectedNode = tree.Nodes[0];
                // Moving the one camera left up or down would insert it out of range.
                Assert.False(((Button)Field(form, "button1")).Enabled);
                Assert.False(((Button)Field(form, "button2")).Enabled);
            }
            SynchronizationContext.SetSynchronizationContext(null);
        }

        [Fact]
        public void SelectingAPlaybackCameraOfAViewpointKeepsItsLoopTime()
        {
            var live = new MapPresetCam(new Guid("20000000-0000-0000-0000-000000000001"), "FIX", 0, Color.Black, true, DateTime.MinValue, 0);
            var playback = new MapPresetCam(new Guid("20000000-0000-0000-0000-000000000002"), "FIX", 0, Color.Black, false, DateTime.MinValue, 30000);
            var viewpoint = new MapViewPoint(Guid.NewGuid(), "Gate", new List<object> { live, playback }, Guid.Empty, null, null, -1, 0.5f, 0.5f, new Size(25, 25), "", "");
            using (var form = new CreateViewPointForm(Map(), viewpoint, 0.5f, 0.5f, new Size(25, 25)))
            {
                form.Show();
                var tree = (TreeView)Field(form, "viewPointTreeView");
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                Assert.Equal(30000, playback.PlaybackLoopTime);
                Assert.Equal(30, ((NumericUpDown)Field(form, "_NumPlaybackLoopTime")).Value);
            }
            SynchronizationContext.SetSynchronizationContext(null);
        }

        [Fact]
        public void SetupTreeOffersTheItemsNotYetOnTheMapByServer()
        {
            // The tree the setup mode drags items from: the map holds "Camera Parking" already.
            var onMap = new List<MapObjectItem> { Map().MapCameras[1] };
            TreeNode server = TreeViewCreator.BuildFlatMapItemTreeByServer(onMap, Kind.Camera, "CAMERAS", "Cameras", 1).Single();
            Assert.Equal("Recording Server 1 - CAMERAS", server.Text);
            Assert.Equal(new[] { "Camera Entrance", "Camera Lobby" }, server.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new Guid("20000000-0000-0000-0000-000000000001"), server.Nodes[0].Nodes[0].Tag);
        }

        [Fact]
        public void ResizeHandleResizesTheMapItemAndReportsIt()
        {
            using (var map = new Form { Size = new Size(400, 300) })
            {
                var camera = new Button { Bounds = new Rectangle(50, 50, 30, 30) };
                map.Controls.Add(camera);
                map.Show();
                var resize = new ControlSizeControl();
                object resized = null;
                resize.SizeChangedEvent += (s, e) => resized = s;
                resize.WireControl(camera, map);
                Invoke(camera, "OnMouseEnter", EventArgs.Empty);
                var grip = map.Controls.OfType<Panel>().Single();
                Assert.Equal(new Point(76, 76), grip.Location);

                Cursor.Position = new Point(100, 100);
                Invoke(resize, "grip_MouseDown", grip, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Cursor.Position = new Point(120, 90);
                Invoke(resize, "grip_MouseMove", grip, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
                Invoke(resize, "grip_MouseUp", grip, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Same(camera, resized);
                Assert.Equal(new Size(50, 20), camera.Size);
            }
            SynchronizationContext.SetSynchronizationContext(null);
        }

        [Fact]
        public void CameraClickShowsTheCameraInTheMonitorsWindow()
        {
            // As showSingleCamera does for the main screen's monitor, whose window the map took from the client's windows.
            var monitor = new Monitor(Monitor.DisplayType.System_Monitor, "Main", Guid.NewGuid(), 0, 0, 0, true);
            monitor.MilestonteWindowFQID = Configuration.Instance.GetItemsByKind(Kind.Window).First(w => w.FQID.ObjectId == Kind.Window).FQID;
            var camera = new MapPresetCam { CameraGuid = new Guid("20000000-0000-0000-0000-000000000002"), PresetName = "FIX" };
            var view = MultiWindowControllerExtension.Instance.CreateDynamicView("Temporary Views", "Control Room Group", "Camera Parking", 0,
                new List<object> { camera }, Guid.Empty, monitor, "Camera", null, false, "");
            monitor.ShowView(view);

            VideoOS.Platform.Client.ViewAndLayoutItem shown = VideoOS.Platform.Client.ClientControl.Instance.GetViewInWindow(monitor.MilestonteWindowFQID);
            Assert.Equal("Camera 0", shown.Name);
            Assert.Equal(camera.CameraGuid.ToString(), shown.GetChildren().Single().Properties["CameraId"]);
            Assert.Equal("Camera 0", monitor.CurrentDisplayedViewName);
        }

        [Fact]
        public void ViewpointClickMovesThePtzCameraToItsPresetAndShowsTheCamerasOnTheMonitorsScreen()
        {
            // A monitor on the second screen: the client opens a window there and answers with it.
            var monitor = new Monitor(Monitor.DisplayType.Secondary, "Wall left", Guid.NewGuid(), 1, 1, 0, true);
            var lobby = new MapPresetCam { CameraGuid = new Guid("20000000-0000-0000-0000-000000000003"), PresetName = "Lobby Door" };
            var entrance = new MapPresetCam { CameraGuid = new Guid("20000000-0000-0000-0000-000000000001"), PresetName = "FIX" };
            var moved = new List<Guid>();
            object receiver = EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { moved.Add(d.ObjectId); return null; },
                new MessageIdFilter(MessageId.Control.TriggerCommand));
            try
            {
                monitor.ShowView(MultiWindowControllerExtension.Instance.CreateDynamicView("Temporary Views", "Control Room Group", "Entrance area", 0,
                    new List<object> { lobby, entrance }, Guid.Empty, monitor, "Viewpoint", null, false, ""));
            }
            finally
            {
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
            }
            Assert.Equal(new[] { new Guid("20000000-0000-0000-0000-000000000031") }, moved);
            VideoOS.Platform.Client.ViewAndLayoutItem shown = VideoOS.Platform.Client.ClientControl.Instance.GetViewInWindow(monitor.MilestonteWindowFQID);
            Assert.Equal("Viewpoint 1", shown.Name);
            Assert.Equal(new[] { lobby.CameraGuid.ToString(), entrance.CameraGuid.ToString() }, shown.GetChildren().Select(c => c.Properties["CameraId"]));
        }

        [Fact]
        public void MapConfigurationIsDeployedReloadedExportedAndImportedThroughTheManager()
        {
            FQID viewItem = new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
            ControlRoomViewItemManager manager = Manager(viewItem);
            string folder = Environment.CurrentDirectory;
            MapItem map = Map();
            manager.MapViewItem.Maps.Add(map);
            manager.MapViewItem.SelectedMap = map.MapIndex;
            manager.SetDeployButtonVisible();
            Invoke(manager.ViewItemUserControl, "_BtnDeploySettings_Click", manager, EventArgs.Empty);
            Assert.False(manager.ViewItemUserControl.IsDeployButtonVisible);

            // Another view item of the same place loads what was deployed; "Discard and Reload" drops a change not deployed.
            ControlRoomViewItemManager second = Manager(viewItem);
            Assert.Equal(new[] { "Ground floor" }, second.MapViewItem.Maps.Select(m => m.MapName));
            second.MapViewItem.Maps[0].MapCameras.RemoveAt(0);
            Invoke(second.ViewItemUserControl, "ReloadConfigPressed");
            Assert.Equal(3, second.MapViewItem.Maps[0].MapCameras.Count);

            // Export to a file, then import it back over an emptied configuration (monitors and scenarios too).
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Answer("Save", file);
            second.MapViewItem.doExportConfiguration();
            second.MapViewItem.Maps.Clear();
            Answer("Open", file);
            Answer("Yes");
            second.MapViewItem.doImportConfiguration();
            SynchronizationContext.SetSynchronizationContext(null);
            // The file dialogs leave the process in the folder of the file chosen.
            Environment.CurrentDirectory = folder;
            Assert.Equal(map.MapIndex, second.MapViewItem.Maps.Single().MapIndex);
            Assert.Equal(map.MapCameras.Select(c => c.CameraId), second.MapViewItem.Maps[0].MapCameras.Select(c => c.CameraId));
        }

        [Fact]
        public void InSetupModeACommandIsPlacedWhereTheMapWasClickedAndACameraDeleted()
        {
            ControlRoomViewItemManager manager = Manager(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty));
            MapItem map = Map();
            manager.MapViewItem.Maps.Add(map);
            manager.MapViewItem.SelectedMap = map.MapIndex;
            ControlRoomViewItemUserControl control = manager.ViewItemUserControl;
            control.Size = new Size(800, 600);
            // The map's bounds are set before they size the sliding scenario panel, whose form holds a WPF window (not under Mono).
            try { control.initMapBounds(0); } catch (TypeLoadException) { }

            // Right-click "Create command" at the map's middle, filled in and applied in the form the manager opens. The
            // manager's handlers of the map's events are called as the events would (under Mono only the first map gets them
            // hooked: hooking ends with the sliding scenario panel's form, which holds a WPF window).
            Point middle = control.getMapLocation() + new Size(control.getMapWidth() / 2, control.getMapHeight() / 2);
            Invoke(manager, "_createCommand", control, new BellaLix.Plugin.Map.MapHandler.CreateNewItemOnLocationEvent(middle.X, middle.Y));
            Application.DoEvents();
            var form = Application.OpenForms.OfType<CreateMapCommandForm>().Single();
            Set(form, "_TxtName", "Gate");
            Set(form, "_TxtCommand", "http://127.0.0.1/gate.cgi");
            Invoke(form, "applySettings_Click", form, EventArgs.Empty);
            form.Close();
            MapCMD command = manager.MapViewItem.Maps[0].MapCommands.Single();
            Assert.Equal(new PointF(0.5f, 0.5f), new PointF((float)Math.Round(command.PositionX, 2), (float)Math.Round(command.PositionY, 2)));
            Assert.True(control.IsDeployButtonVisible);

            // "Delete" in a camera's setup menu takes it off the map.
            Invoke(manager, "_RemoveItemEvent", control, new BellaLix.Plugin.Map.MapHandler.RemoveItemEvent("CAMITEM", map.MapCameras[0].CameraId));
            SynchronizationContext.SetSynchronizationContext(null);
            Assert.Equal(new[] { Map().MapCameras[1].CameraId, Map().MapCameras[2].CameraId }, manager.MapViewItem.Maps[0].MapCameras.Select(c => c.CameraId));
        }

        [Fact]
        public void PropertiesPanelAddsOrdersAndDeletesMapsAndSetsIconSizeLabelsAndStatusInterval()
        {
            ControlRoomViewItemManager manager = Manager(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty));
            var panel = SetupPanel(manager);
            string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(80, 60))
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            for (int i = 0; i < 2; i++)
            {
                Answer("Open", image);
                Invoke(panel, "_AddNewMap", panel, EventArgs.Empty);
            }
            List<Guid> added = manager.MapViewItem.Maps.Select(m => m.MapIndex).ToList();
            Assert.Equal(2, added.Count);
            Assert.Equal(image, manager.MapViewItem.Maps[1].MapDirectory);

            // The second map moves up; the selected map gets the biggest icons.
            var tree = (TreeView)Field(panel, "mapTreeView");
            tree.SelectedNode = tree.Nodes[1];
            Invoke(panel, "_BtnUp_Click", panel, EventArgs.Empty);
            Assert.Equal(new[] { added[1], added[0] }, manager.MapViewItem.Maps.Select(m => m.MapIndex));
            ((TrackBar)Field(panel, "_SliderIconSize")).Value = 4;
            Invoke(panel, "_SliderIconSize_Scroll", panel, EventArgs.Empty);
            Assert.Equal(4, manager.MapViewItem.Maps.Single(m => m.MapIndex == manager.MapViewItem.SelectedMap).MapIconSize);

            // Labels and the status interval (taken on Enter) are stored with the view item.
            ((CheckBox)Field(panel, "_ChkShowItemLabel")).Checked = true;
            Set(panel, "txtStatusInterval", "5000");
            Invoke(panel, "txtStatusInterval_KeyUp", panel, new KeyEventArgs(Keys.Enter));
            Assert.Contains("showitemlabels=\"True\"", manager.GetProperty("ControlRoomSettings"));
            Assert.Equal(5000, manager.MapViewItem.StatusRequestInterval);

            // Deleting asks first; OK removes the map.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Tag.ToString() == added[0].ToString());
            Answer("OK");
            Invoke(panel, "_DeleteMap", panel, EventArgs.Empty);
            SynchronizationContext.SetSynchronizationContext(null);
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
            Assert.Equal(new[] { added[1] }, manager.MapViewItem.Maps.Select(m => m.MapIndex));
        }

        [Fact]
        public void PropertiesPanelShowsTheMapTreeWhenAnAlertsIoDeviceIsGone()
        {
            ControlRoomViewItemManager manager = Manager(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty));
            // An alert on an IO device's input, whose device is no longer configured.
            Item server = Configuration.Instance.GetItem(EnvironmentManager.Instance.MasterSite);
            var input = new Item(new FQID(server.FQID.ServerId, Guid.NewGuid(), Guid.NewGuid(), FolderType.No, SmartControlRoomDefinition.SmartIODeviceInputKind), "Door contact");
            Configuration.Instance.SaveItemConfiguration(SmartControlRoomDefinition.SmartIODevicePluginID, input);
            MapItem map = Map();
            var alert = new MapAlert(input.FQID.ObjectId, 0.5f, 0.5f, new Size(30, 30), 0, "DEFAULT", "DEFAULT");
            alert.DeviceIOInputObject = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, input.FQID.ObjectId);
            map.MapAlerts.Add(alert);
            manager.MapViewItem.Maps.Add(map);
            manager.MapViewItem.addAlertConfigGuid(input.FQID.ObjectId);
            try
            {
                var panel = SetupPanel(manager);
                var tree = (TreeView)Field(panel, "mapTreeView");
                Assert.Equal(new object[] { "ALERTS", "CAMERAS", "OUTPUTS", "EVENTS" }, tree.Nodes.Cast<TreeNode>().Single().Nodes.Cast<TreeNode>().Select(n => n.Tag));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
                EnvironmentManager.Instance.Mode = Mode.ClientLive;
            }
        }

        [Fact]
        public void PropertiesPanelSelectsAMapAddedWhileACameraOfAMapIsSelected()
        {
            ControlRoomViewItemManager manager = Manager(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty));
            manager.MapViewItem.Maps.Add(Map());
            string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(80, 60))
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            try
            {
                var panel = SetupPanel(manager);
                var tree = (TreeView)Field(panel, "mapTreeView");
                // A camera is selected two levels below its map (map, its cameras, the camera), then a map is added.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => "CAMERAS".Equals(n.Tag)).Nodes[0];
                Answer("Open", image);
                Invoke(panel, "_AddNewMap", panel, EventArgs.Empty);
                Assert.Equal(2, tree.Nodes.Count);
                Assert.Same(tree.Nodes[1], tree.SelectedNode);
                Assert.Equal(manager.MapViewItem.Maps[1].MapIndex, manager.MapViewItem.SelectedMap);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
                EnvironmentManager.Instance.Mode = Mode.ClientLive;
            }
        }

        [Fact]
        public void MapConfigurationImportOfAFileThatFailsKeepsTheMaps()
        {
            ControlRoomViewItemManager manager = Manager(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty));
            MapItem map = Map();
            manager.MapViewItem.Maps.Add(map);
            string folder = Environment.CurrentDirectory;
            // Another root element, and a map whose camera id is no guid.
            foreach (string xml in new[] { "<mapconfig><mapinfo/></mapconfig>",
                "<iteminfo><mapinfo mapindex='" + Guid.NewGuid() + "' mapname='Roof' mapdirectory=''><mapcaminfo camid='camera 1' posx='0.5' posy='0.5' orientation='0'/></mapinfo></iteminfo>" })
            {
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                File.WriteAllText(file, xml);
                Answer("Open", file);
                Answer("Yes");
                try
                {
                    manager.MapViewItem.doImportConfiguration();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                    Environment.CurrentDirectory = folder;
                }
                Assert.Equal(new[] { map.MapIndex }, manager.MapViewItem.Maps.Select(m => m.MapIndex));
            }
        }

        [Fact]
        public void MapViewItemMadeAgainTakesOverItsMapAlsoBesideAViewItemNotYetSaved()
        {
            var definition = new SmartControlRoomDefinition();
            definition.Init();
            var plugin = definition.ViewItemPlugins.OfType<ControlRoomViewItemPlugin>().Single();
            FQID place = new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
            var stored = new VideoOS.Platform.Client.ViewItemManager("ControlRoomViewItemManager") { FQID = place };
            stored.SetProperty("ControlRoomSettings", "<iteminfo/>");
            stored.SaveProperties();
            // A view item just placed has no settings stored yet; another is shown, then made again as the host does on a view switch.
            List<ControlRoomViewItemManager> managers = new[] { new FQID(place.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty), place, place }.Select(p =>
            {
                var manager = (ControlRoomViewItemManager)plugin.GenerateViewItemManager();
                manager.FQID = p;
                manager.IsLicenseOkey = true;
                try { manager.PropertiesLoaded(); } catch (Exception e) when (e is TypeLoadException || e is BadImageFormatException) { }
                return manager;
            }).ToList();
            SynchronizationContext.SetSynchronizationContext(null);
            Assert.Same(managers[1].MapViewItem, managers[2].MapViewItem);
            Assert.Equal(new[] { managers[0], managers[2] }, (List<ControlRoomViewItemManager>)Field(plugin, "_managerList"));
        }

        /// <summary>
        /// The properties panel, as the client shows it in its setup mode. The panel saves the monitor size setting; Mono's
        /// settings store writes a setting still at its default as empty, so the monitors' XML setting is set first.
        /// </summary>
        private static ControlRoomViewPropertiesUserControl SetupPanel(ControlRoomViewItemManager manager)
        {
            EnvironmentManager.Instance.Mode = Mode.ClientSetup;
            var settings = BellaLix.MIPPlugin.SmartControlRoom.Properties.Settings.Default;
            settings.MonitorLocalConfig = settings.MonitorLocalConfig;
            return (ControlRoomViewPropertiesUserControl)manager.GeneratePropertiesUserControl();
        }

        /// <summary>
        /// The map view item's manager as the definition's view item plug-in makes it for the view item at that place,
        /// with the licence taken as valid (the check refuses here, see above), and its properties loaded as the host does.
        /// </summary>
        private static ControlRoomViewItemManager Manager(FQID viewItem)
        {
            var definition = new SmartControlRoomDefinition();
            definition.Init();
            var manager = (ControlRoomViewItemManager)definition.ViewItemPlugins.OfType<ControlRoomViewItemPlugin>().Single().GenerateViewItemManager();
            manager.FQID = viewItem;
            Assert.False(manager.IsLicenseOkey);
            manager.IsLicenseOkey = true;
            // Loading ends by hooking the sliding scenario panel, whose form holds a WPF window: that fails under Mono, after the map and its control are made.
            try { manager.PropertiesLoaded(); } catch (Exception e) when (e is TypeLoadException || e is BadImageFormatException) { }
            return manager;
        }

        /// <summary>Answers the next dialog shown: a file dialog gets the file name, then the button of that text is clicked.</summary>
        private static void Answer(string button, string file = null)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Reverse())
                {
                    Button b = Controls(form).OfType<Button>().FirstOrDefault(x => x.Text == button && x.Visible);
                    if (b == null)
                        continue;
                    timer.Stop();
                    if (file != null)
                        Controls(form).OfType<ComboBox>().First(x => x.DropDownStyle != ComboBoxStyle.DropDownList).Text = file;
                    b.PerformClick();
                    return;
                }
            };
            timer.Start();
        }

        private static IEnumerable<Control> Controls(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        private static MapItem Map()
        {
            var cameras = Enumerable.Range(1, 3).Select(i => new MapCamera(new Guid("20000000-0000-0000-0000-00000000000" + i), 0.2f * i, 0.5f, new Size(30, 30), 0, "DEFAULT", "DEFAULT")).ToList();
            return new MapItem(Guid.NewGuid(), "Ground floor", "", cameras, new List<MapOutput>(), new List<MapViewPoint>(), new List<MapAlert>(),
                new List<MapOnMap>(), new List<MapEvent>(), 30, new List<MapCMD>(), new List<MapDeviceIOOutput>(), new List<MapAbstractItem>());
        }

        private static object Invoke(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(o, args);
        }

        private static string ReadConnection(TcpListener listener)
        {
            var accepted = listener.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(5000));
            using (var client = accepted.Result)
            using (var reader = new StreamReader(client.GetStream()))
                return reader.ReadToEnd();
        }

        private static System.Xml.XmlNode Xml(string xml)
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
        }

        private static void Set(object o, string name, string text)
        {
            ((TextBox)Field(o, name)).Text = text;
        }
    }
}
