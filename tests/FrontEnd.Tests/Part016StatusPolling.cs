using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using VideoOS.Platform;
using Xunit;
using Map = BellaLix.Plugin.Map.StatusApi;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Recorder status polling of parts 009 (map icons) and 017 (the controller's live status)
    /// against the recording server's status service stand-in (stubs/RecorderServer/recorder.py),
    /// which answers from a copy of the site file that the tests edit. The map's view item cannot
    /// load under Mono (its manager holds a WPF control), so the 009 tests start the shared status
    /// request with the handlers the manager attaches; 017's runs in its background plug-in.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part016StatusPolling : IDisposable
    {
        internal const string Entrance = "20000000-0000-0000-0000-000000000001";
        internal const string Lobby = "20000000-0000-0000-0000-000000000003";
        internal const string DoorContact = "30000000-0000-0000-0000-000000000001";
        internal const string DoorOpener = "40000000-0000-0000-0000-000000000001";
        private readonly RecorderStandIn _recorder = new RecorderStandIn();
        private readonly ConcurrentQueue<string> _events = new ConcurrentQueue<string>();
        private readonly Map.SystemStatusRequest _request = Map.SystemStatusRequest.getInstance();

        public Part016StatusPolling()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            _request.recordingServerStatusChanged += OnRecorder;
            _request.recordingStatusOnCameraChanged += OnRecording;
            _request.errorStatusOnCameraChanged += OnError;
            _request.motionOnCameraChanged += OnMotion;
            _request.ptzSessionOnCameraChanged += OnPtz;
            _request.outputStatusChanged += OnOutput;
            _request.inputStatusChanged += OnInput;
        }

        private void OnRecorder(object s, Map.StatusEventHandler.RecordingServerStatusChangedEvent e) { _events.Enqueue("recorder " + e.RecordingServer.Name + " error " + e.HasError); }
        private void OnRecording(object s, Map.StatusEventHandler.RecordingStatusOnCameraChangedEvent e) { _events.Enqueue("recording " + e.CameraId + " " + e.RecordingStatus); }
        private void OnError(object s, Map.StatusEventHandler.ErrorStatusOnCameraChangedEvent e) { _events.Enqueue("error " + e.CameraId + " " + e.HasError); }
        private void OnMotion(object s, Map.StatusEventHandler.MotionStatusOnCameraChangedEvent e) { _events.Enqueue("motion " + e.CameraId + " " + e.MotionStarted); }
        private void OnPtz(object s, Map.StatusEventHandler.PTZSessionOnCameraChangedEvent e) { _events.Enqueue("ptz " + e.CameraId + " " + e.PTZSessionStarted); }
        private void OnOutput(object s, Map.StatusEventHandler.OutputStatusChangedEvent e) { _events.Enqueue("output " + e.OutputId + " " + e.IsActivated); }
        private void OnInput(object s, Map.StatusEventHandler.OutputStatusChangedEvent e) { _events.Enqueue("input " + e.OutputId + " " + e.IsActivated); }

        [Fact]
        public void Map_status_request_raises_camera_and_output_changes_and_the_lost_recorder()
        {
            _request.startSystemStatusRequest(200, true);
            Expect("recording " + Entrance + " False");
            Expect("output " + DoorOpener + " False");

            _recorder.Set(Entrance, "recording", "true");
            _recorder.Set(DoorOpener, "state", "Activated");
            Expect("recording " + Entrance + " True");
            Expect("output " + DoorOpener + " True");

            string seen;
            while (_events.TryDequeue(out seen)) { }
            _recorder.Stop();
            Expect("recorder Recording Server 1 error True");
        }

        [Fact]
        public void Map_status_request_takes_motion_ptz_and_input_from_the_recorders_events()
        {
            _request.startSystemStatusRequest(200, true);
            Expect("recording " + Lobby + " False");

            // Motion, PTZ sessions and inputs come as built-in events; the input event says "input", not "output".
            _recorder.Set(Lobby, "motion", "true");
            _recorder.Set(Lobby, "ptz", "true");
            _recorder.Set(DoorContact, "state", "Activated");
            Expect("motion " + Lobby + " True");
            Expect("ptz " + Lobby + " True");
            Expect("input " + DoorContact + " True");
            _recorder.Set(Lobby, "error", "true");
            Expect("error " + Lobby + " True");
        }

        private void Expect(string line)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!_events.Contains(line))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "no \"" + line + "\"");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            _request.closeSystemStatusRequest(true);
            _request.recordingServerStatusChanged -= OnRecorder;
            _request.recordingStatusOnCameraChanged -= OnRecording;
            _request.errorStatusOnCameraChanged -= OnError;
            _request.motionOnCameraChanged -= OnMotion;
            _request.ptzSessionOnCameraChanged -= OnPtz;
            _request.outputStatusChanged -= OnOutput;
            _request.inputStatusChanged -= OnInput;
            _recorder.Dispose();
        }
    }

    /// <summary>017: the background plug-in's status polling fills the states the REST item-status routes serve.</summary>
    [Collection("VideoOS host")]
    public class Part016StatusPollingController : IClassFixture<Part017SmartRCController.Controller>
    {
        private readonly Part017SmartRCController.Controller _c;

        public Part016StatusPollingController(Part017SmartRCController.Controller controller)
        {
            _c = controller;
        }

        [Fact]
        public void Controller_live_status_follows_the_recorder_and_marks_its_cameras_when_it_is_lost()
        {
            using (RecorderStandIn recorder = new RecorderStandIn())
            {
                _c.Json("POST", "/api/itemstatus/subscribe", Part017SmartRCController.Controller.Admin,
                    "{\"ClientId\":\"part016\",\"ItemIds\":[\"" + Part016StatusPolling.Entrance + "\",\"" + Part016StatusPolling.DoorOpener + "\",\"" + Part016StatusPolling.Lobby + "\"]}");
                _c.WaitFor(() => State("Camera_Recording", Part016StatusPolling.Entrance) == 0 && State("Camera_Error", Part016StatusPolling.Entrance) == 1);

                recorder.Set(Part016StatusPolling.Entrance, "recording", "true");
                recorder.Set(Part016StatusPolling.DoorOpener, "state", "Activated");
                _c.WaitFor(() => State("Camera_Recording", Part016StatusPolling.Entrance) == 1 && State("Output", Part016StatusPolling.DoorOpener) == 1);

                // Motion comes as an event; a camera reported stopped is taken to have none.
                recorder.Set(Part016StatusPolling.Lobby, "motion", "true");
                _c.WaitFor(() => State("Camera_Motion", Part016StatusPolling.Lobby) == 1);
                recorder.Set(Part016StatusPolling.Lobby, "started", "false");
                _c.WaitFor(() => State("Camera_Motion", Part016StatusPolling.Lobby) == 0 && State("Camera_Started", Part016StatusPolling.Lobby) == 0);
                // Not licensed counts as an error of the camera.
                recorder.Set(Part016StatusPolling.Lobby, "licensed", "false");
                _c.WaitFor(() => State("Camera_Error", Part016StatusPolling.Lobby) == -1);

                recorder.Stop();
                _c.WaitFor(() => State("Camera_Error", Part016StatusPolling.Entrance) == -1 && State("Camera_Recording", Part016StatusPolling.Entrance) == 0);
            }
        }

        private int? State(string type, string id)
        {
            JToken state = JArray.Parse(_c.Send("GET", "/api/getallstates", Part017SmartRCController.Controller.Admin).Body)
                .FirstOrDefault(s => (string)s["Type"] == type && (string)s["Id"] == id);
            return state == null ? (int?)null : (int)state["Status"];
        }
    }

    /// <summary>
    /// The recording server stand-in on a free loopback port, answering from its own copy of the
    /// site file; while it lives the site's recording server points at it.
    /// </summary>
    internal sealed class RecorderStandIn : IDisposable
    {
        private static readonly Guid RecorderId = new Guid("10000000-0000-0000-0000-000000000002");
        private readonly string _site = Path.Combine(Path.GetTempPath(), "part016-site-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly XDocument _doc;
        private readonly ServerId _server;
        private readonly string _host;
        private readonly int _port;
        private Process _process;

        public RecorderStandIn()
        {
            using (Stream s = typeof(Item).Assembly.GetManifestResourceStream("VideoOS.Platform.Site.xml"))
                _doc = XDocument.Load(s);
            _doc.Save(_site);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string script = Path.Combine(RepoFolder(), "stubs", "RecorderServer", "recorder.py");
            _process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + port + " \"" + _site + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }
            _server = VideoOS.Platform.Configuration.Instance.GetItem(RecorderId, Kind.Server).FQID.ServerId;
            _host = _server.ServerHostname;
            _port = _server.Serverport;
            _server.ServerHostname = "127.0.0.1";
            _server.Serverport = port;
        }

        /// <summary>Sets a status attribute of the site item in the stand-in's site file.</summary>
        public void Set(string id, string attribute, string value)
        {
            _doc.Descendants("item").Single(e => (string)e.Attribute("id") == id).SetAttributeValue(attribute, value);
            _doc.Save(_site);
        }

        public void Stop()
        {
            if (_process != null && !_process.HasExited)
                _process.Kill();
            _process?.WaitForExit();
        }

        private static string RepoFolder()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "RecorderServer")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public void Dispose()
        {
            Stop();
            _process?.Dispose();
            _server.ServerHostname = _host;
            _server.Serverport = _port;
            File.Delete(_site);
        }
    }
}
