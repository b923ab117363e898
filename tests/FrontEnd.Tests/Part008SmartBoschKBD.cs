using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BellaLix.MIPPlugin.BoschKBD.Background;
using BellaLix.MIPPlugin.BoschKBD.Client;
using BellaLix.MIPPlugin.SmartBoschKBD;
using BellaLix.MIPPlugin.SmartRC.BoschKeyboardHandler;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 008 as the Smart Client runs it: the definition's options page and background plug-in,
    /// a keyboard on a loopback socket (as a serial-to-network bridge gives it) and the stand-in
    /// client's record of the commands it was sent.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part008SmartBoschKBD : IDisposable
    {
        private readonly TcpListener _keyboardPort = new TcpListener(IPAddress.Loopback, 0);
        private readonly StringBuilder _leds = new StringBuilder();
        private SmartKBDDefinition _definition;
        private BackgroundPlugin _plugin;
        private NetworkStream _keyboard;
        private int _commandsBefore;

        public Part008SmartBoschKBD()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-008-" + Guid.NewGuid()));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
            SmartClientStandIn.Start();
            _keyboardPort.Start();
            Environment.SetEnvironmentVariable("BOSCHKBD_PORT", "127.0.0.1:" + ((IPEndPoint)_keyboardPort.LocalEndpoint).Port);
            _definition = new SmartKBDDefinition();
            _definition.Init();
        }

        public void Dispose()
        {
            if (_plugin != null)
                _plugin.Close();
            _definition.Close();
            _keyboardPort.Stop();
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
        }

        /// <summary>Starts the background plug-in as the host does and takes the keyboard's connection.</summary>
        private void StartKeyboard()
        {
            _plugin = _definition.BackgroundPlugins.Single();
            // No message loop runs on the test thread: a WinForms context left by an earlier control would never deliver.
            SynchronizationContext.SetSynchronizationContext(null);
            _plugin.Init();
            TcpClient client = _keyboardPort.AcceptTcpClient();
            _keyboard = client.GetStream();
            new Thread(() =>
            {
                byte[] buffer = new byte[256];
                int read;
                try
                {
                    while ((read = _keyboard.Read(buffer, 0, buffer.Length)) > 0)
                        lock (_leds) _leds.Append(Encoding.ASCII.GetString(buffer, 0, read));
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // The live-mode LEDs end with the selected monitor key blinking.
            WaitFor(() => Leds.Contains("[L87,2]"));
            _commandsBefore = SmartClientStandIn.Commands.Count;
        }

        private string Leds
        {
            get { lock (_leds) return _leds.ToString(); }
        }

        private void Press(params string[] frames)
        {
            foreach (string frame in frames)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(frame);
                _keyboard.Write(bytes, 0, bytes.Length);
                Thread.Sleep(100);
            }
        }

        private List<string> NewCommands
        {
            get { return SmartClientStandIn.Commands.Skip(_commandsBefore).ToList(); }
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void KeyboardSelectsViewAndCameraAndMovesPtz()
        {
            StartKeyboard();

            // View mode, 1, enter; camera mode, 3, enter; joystick to PTZ, move, centre.
            Press("[K58]", "[K-58]", "[K66]", "[K34]", "[K48]", "[K-48]", "[K64]", "[K34]", "[K62]", "[J+03+02+00]", "[J+00+00+00]");

            WaitFor(() => NewCommands.Count == 4);
            Assert.Equal(new[]
            {
                "SmartClient.MultiWindowCommand MultiWindowCommand=SetViewInWindow Window='Main Window' View='Overview 2x2'",
                "SmartClient.SetCameraInViewCommand Index=0 CameraFQID='Camera Lobby' -> 'Main Window'",
                "Control.PTZMoveStartCommand Pan=-1 PanSpeed=0.428571428571429 Tilt=1 TiltSpeed=0.285714285714286 Zoom=0 ZoomSpeed=0 -> 'Camera Lobby'",
                "Control.PTZMoveStopCommand -> 'Camera Lobby'"
            }, NewCommands);
            Assert.Contains("[L49,2]", Leds);
            Assert.Contains("[L62,2]", Leds);
        }

        [Fact]
        public void SavedOptionsReachTheKeyboard()
        {
            var page = _definition.OptionsDialogPlugins.Single();
            var control = (SmartKBDOptionsDialogUserControl)page.GenerateUserControl();
            control.ReverseMode = false;
            control.UseMilestoneCameraShortCuts = true;
            control.EventBindingDefinitionsAsString = EventBindingDefinition.CreateXmlStringFromList(new List<EventBindingDefinition>
            {
                new EventBindingDefinition { KeyBoardNumber = 5, TriggerEvent = new Guid("40000000-0000-0000-0000-000000000002") },
                new EventBindingDefinition { KeyBoardNumber = 5, TriggerEvent = new Guid("50000000-0000-0000-0000-000000000001") },
                new EventBindingDefinition { KeyBoardNumber = 6, TriggerEvent = new Guid("50000000-0000-0000-0000-000000000002") }
            });
            StartKeyboard();
            Assert.True(page.SaveChanges());

            var stored = Configuration.Instance.GetOptionsConfiguration(page.Id, true);
            Assert.Equal("False", stored.SelectSingleNode("property[@key='ReverseMode']").InnerText);
            Assert.Equal(3, EventBindingDefinition.CreateListFromXmlString(stored.SelectSingleNode("property[@key='EventMapping']").InnerText).Count);

            // Turned round, event mode (31), 5 (55) and enter (34) arrive as 69, 45 and 66;
            // camera mode (48), 1 (66), 1 and enter as 52, 34, 34 and 66: shortcut 11.
            Press("[K69]", "[K-69]", "[K45]", "[K66]", "[K52]", "[K-52]", "[K34]", "[K34]", "[K66]");

            WaitFor(() => NewCommands.Count == 3);
            Assert.Equal(new[]
            {
                "Control.TriggerCommand -> 'Siren'",
                "Control.TriggerCommand -> 'Alarm On'",
                "SmartClient.SetCameraInViewCommand Index=0 CameraFQID='Camera Entrance' -> 'Main Window'"
            }, NewCommands);
            Assert.Contains("[L69,2]", Leds);

            // A new page shows what was stored.
            control = (SmartKBDOptionsDialogUserControl)page.GenerateUserControl();
            Assert.False(control.ReverseMode);
            Assert.True(control.UseMilestoneCameraShortCuts);
            Assert.Equal(3, EventBindingDefinition.CreateListFromXmlString(control.EventBindingDefinitionsAsString).Count);
        }

        [Fact]
        public void WizardShownWhileModeKeyIsHeldSuppliesTheEntry()
        {
            StartKeyboard();

            Press("[K48]");
            WaitFor(() => WizardForm.Instance.getSelectedKey() == "1");
            Press("[D1]", "[K34]", "[K-48]");

            WaitFor(() => NewCommands.Count == 1);
            Assert.Equal("SmartClient.SetCameraInViewCommand Index=0 CameraFQID='Camera Parking' -> 'Main Window'", NewCommands[0]);
            Assert.Equal("", WizardForm.Instance.getSelectedKey());
        }

        [Fact]
        public void EnterWithNothingEnteredEndsTheMode()
        {
            StartKeyboard();

            // View mode, enter: no view; the mode is over, so 1 and enter select view item 1.
            Press("[K58]", "[K-58]", "[K34]", "[K66]", "[K34]");

            WaitFor(() => NewCommands.Count == 1);
            Assert.Equal("SmartClient.SetSelectedViewItemCommand 0 -> 'Main Window'", NewCommands[0]);
            Assert.Contains("[L58,1]", Leds.Substring(Leds.LastIndexOf("[L58,2]")));
        }

        [Fact]
        public void ShuttleAndDialDrivePlayback()
        {
            StartKeyboard();

            Press("[K59]", "[S-10]", "[D2]", "[S0]");

            WaitFor(() => NewCommands.Count == 4);
            Assert.Equal(Mode.ClientPlayback, EnvironmentManager.Instance.Mode);
            Assert.Equal(new[]
            {
                "SmartClient.PlaybackCommand Command=PlayReverse Speed=0.5",
                "SmartClient.PlaybackCommand Command=Next Speed=2",
                "SmartClient.PlaybackCommand Command=Next Speed=2",
                "SmartClient.PlaybackCommand Command=PlayStop Speed=0"
            }, NewCommands);
        }

        [Fact]
        public void FramesSplitOrMalformedKeepTheConnection()
        {
            StartKeyboard();

            // A joystick frame too short to read, noise, and a key frame in two writes.
            Press("[J1]", "noise[K5", "8]", "[K66][K34]");

            WaitFor(() => NewCommands.Count == 1);
            Assert.Equal("SmartClient.MultiWindowCommand MultiWindowCommand=SetViewInWindow Window='Main Window' View='Overview 2x2'", NewCommands[0]);
        }

        [Fact]
        public void KeyNumbersTurnRoundBothWays()
        {
            Assert.Equal(13, KeyMapping.reverseModeKey(87, false));
            Assert.Equal(87, KeyMapping.reverseModeKey(13, false));
            Assert.Equal(69, KeyMapping.reverseModeKey(31, false));
            Assert.Equal(87, KeyMapping.reverseModeKey(87, true));
            Assert.Equal(90, KeyMapping.reverseModeKey(90, false));
            Assert.Equal(5, KeyMapping.reverseModeKey(5, false));
        }
    }
}
