/*
 * Turns messages from a keyboard handler into VideoOS Smart Client actions and sends key light
 * states back to the keyboard. Each incoming message is routed by its prefix to a key, joystick,
 * shuttle or dial parser. The parsers call SmartKBDController for playback, PTZ, view, camera,
 * recording and event commands, and update the mode flags, the typed digit string and the selected
 * screen kept in fields. Init has to run before keyboard input is handled: it creates the
 * controller, reads the stored options and then subscribes to the handler's events, while
 * configuration updates re-send the lights for the new orientation. Two kinds of System.Timers
 * timer drive timed behaviour: the wizard timer opens the selection wizard if a mode key's
 * negative code does not arrive within one interval, and one-shot timers set a highlighted screen
 * key back to state 1.
 */
#region Using Directives

using BellaLix.MIPPlugin.BoschKBD.Background;
using BellaLix.MIPPlugin.BoschKBD.BoschKeyboardHandler;
using BellaLix.MIPPlugin.BoschKBD.Client;
using BellaLix.MIPPlugin.SmartRC.BoschKeyboardHandler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Background;

#endregion Using Directives

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    public class SmartKBDBackgroundPlugin : BackgroundPlugin
    {
        /// <summary>
        /// Captured in Init and handed to the controller. If Init runs on a thread with no current
        /// context, a plain SynchronizationContext is used instead.
        /// </summary>
        private SynchronizationContext _context;
        /// <summary>
        /// Stays null until Init runs. The configuration update handler can fire before that, which
        /// is why it checks for null.
        /// </summary>
        private SmartKBDController _SmartRCController;
        /// <summary>
        /// Set from the KeyboardHandler singleton in Init and cleared in Close. The key handlers,
        /// the initialization methods and the blink timers all send light messages through it.
        /// </summary>
        private KeyboardHandler _KeyboardHandler;

        /// <summary>
        /// Subscribed in the constructor, so configuration updates can arrive before Init has
        /// created the controller or fetched the keyboard handler.
        /// </summary>
        private SmartKBDConfigUpdate _communicationObject;

        public override Guid Id
        {
            get { return SmartKBDDefinition.SmartRCBackgroundPlugin; }
        }

        public override string Name
        {
            get { return "BellaLix.MIPPlugin.SmartRC"; }
        }

        /// <summary>
        /// Defines the target environment to run the plugin in.
        /// Client is the correct environment for this plugin.
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments
        {
            get
            {
                // A new one-element list is built on each read, so callers cannot change what
                // later reads return.
                List<EnvironmentType> types = new List<EnvironmentType>();
                types.Add(EnvironmentType.SmartClient);
                return types;
            }
        }

        /// <summary>
        /// Passed with every key number to KeyMapping.reverseModeKey, for incoming codes and
        /// outgoing light messages alike. It also decides whether joystick pan and tilt are
        /// negated. updateConfiguration can replace this default of true with false.
        /// </summary>
        private bool reverseMode = true;

        /// <summary>
        /// Copied to the controller whenever it changes, so the controller and this class agree on
        /// the setting.
        /// </summary>
        private bool _UseMilestoneCameraShortCuts = true;
        /// <summary>
        /// The digits typed on the keypad, in typed order. Key 34 consumes them and keys 34 and 36
        /// clear them.
        /// </summary>
        private string actualEnteredValue = "";
        /// <summary>
        /// True lets the joystick move the mouse cursor. False sends joystick input to the camera
        /// instead. Key 62 toggles it.
        /// </summary>
        private bool isMouseControlMode = true;
        /// <summary>
        /// Set by key 31. Pressing 31, 58, 61 or 48 to enter a mode clears the other three flags,
        /// and keys 34 and 36 clear all four.
        /// </summary>
        private bool eventSenderMode = false;
        private bool viewSelectMode = false;
        /// <summary>
        /// Index of the active screen, 0 to 3. Keys 87, 86, 85 and 84 select screens 0, 1, 2 and 3,
        /// and light messages for a screen use key 87 minus this number.
        /// </summary>
        private int selectedScreenNumber = 0;
        private bool presetSelectMode = false;

        /// <summary>
        /// Flipped by each press of key 69 and decides whether the next press sends "start" or
        /// "stop".
        /// </summary>
        private bool isRecordingStarted = false;
        private bool insertCameraMode = false;
        /// <summary>
        /// Started when a mode key turns its mode on and stopped by the matching negative code, by
        /// ShowWizard or by HideWizard. Its Elapsed event calls ShowWizard.
        /// </summary>
        private System.Timers.Timer _wizardTimer;
        /// <summary>
        /// Delay in milliseconds between a mode key press and the wizard opening, applied to the
        /// timer in the constructor.
        /// </summary>
        private int _wizardTime = 1000;
        /// <summary>
        /// Tells ShowWizard which list to show. It is set by the key that started the timer and
        /// reset to NONE once the wizard opens.
        /// </summary>
        private WIZMODE wizmode = WIZMODE.NONE;

        public SmartKBDBackgroundPlugin(SmartKBDConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
            // Subscribing here, and not in Init, means a configuration change is received even
            // before Init has run.
            _communicationObject.Update += new SmartKBDConfigurationUpdateHandler(_communicationObject_Update);
            _wizardTimer = new System.Timers.Timer();
            _wizardTimer.Elapsed += new ElapsedEventHandler(_wizardTimer_Tick);
            // Only the interval is set here. The timer does not run until a mode key starts it.
            _wizardTimer.Interval = _wizardTime;
        }

        /// <summary>
        /// Runs the orientation change first, because that re-sends every light with the new
        /// reverseMode. Then it replaces the event bindings with the list parsed from the update's
        /// XML and copies the shortcut flag to the controller if the controller exists.
        /// </summary>
        private void _communicationObject_Update(object sender, SmartKBDConfigUpdateEventArgs e)
        {
            ChangeSettings(e.ReverseMode);
            _EventBindingDefinition = EventBindingDefinition.CreateListFromXmlString(e.EventMappingXml);

            try
            {
                _UseMilestoneCameraShortCuts = e.UseMilestoneCameraShortCuts;
                if (_SmartRCController != null)
                {
                    _SmartRCController.UseMilestoneCameraShortCuts = _UseMilestoneCameraShortCuts;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exceptions are swallowed here. If an update arrives before Init, changeOrientation has
        /// already stored reverseMode before it reaches the null _KeyboardHandler, so the new
        /// orientation still takes effect once the keyboard is initialized.
        /// </summary>
        public void ChangeSettings(bool ReverseMode)
        {
            try
            {
                changeOrientation(ReverseMode);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method is called when the client/service terminates.
        /// </summary>
        public override void Close()
        {
            EnvironmentManager.Instance.Log(false, "BellaLix.MIPPlugin.SmartKBD", "Stopping background Thread!");
            // StopKeyboardHandler is called on the type, not on the _KeyboardHandler field, so it
            // still runs if the field is already null.
            KeyboardHandler.StopKeyboardHandler();

            _KeyboardHandler = null;
        }

        /// <summary>
        /// This method is called when the client/service starts.
        /// </summary>
        public override void Init()
        {
            EnvironmentManager.Instance.Log(false, "BellaLix.MIPPlugin.SmartKBD", "Initializing Background Thread!");
            // Whatever context is current on the thread calling Init is what the controller
            // receives.
            _context = SynchronizationContext.Current;
            if (_context == null)
            {
                _context = new SynchronizationContext();
            }

            // The controller has to exist before updateConfiguration, because that method writes
            // UseMilestoneCameraShortCuts straight to it without a null check.
            _SmartRCController = new SmartKBDController(_context);
            updateConfiguration();
            _KeyboardHandler = KeyboardHandler.Instance;
            // The handlers are attached last, so keyboard messages are only processed once the
            // controller and configuration are in place.
            _KeyboardHandler.KeyboardDataReceived += new EventHandler(_KeyboardHandler_KeyboardDataReceived);
            _KeyboardHandler.KeyboardInitialized += new EventHandler(_KeyboardHandler_KeyboardInitialized);
        }

        private void updateConfiguration()
        {
            // If no options node is returned, the fields keep their initializers (reverseMode
            // true, shortcuts true, empty bindings) and the controller's shortcut setting is left
            // as it is.
            System.Xml.XmlNode MyNode = Configuration.Instance.GetOptionsConfiguration(SmartKBDDefinition.SmartKBDOptionsDialog, true);

            if (MyNode != null)
            {
                Deserialize(MyNode);
                bool tmpReverse = false;
                // Boolean.TryParse sets the out value to false when the text is missing or not
                // "true"/"false". So a stored node without ReverseMode switches off the default
                // reverse mode.
                Boolean.TryParse(GetProperty("ReverseMode"), out tmpReverse);
                reverseMode = tmpReverse;

                bool tmpUseMilestoneCameraShortCuts = false;
                // Follows the same TryParse rule: a missing or unparsable value turns the
                // shortcuts off.
                Boolean.TryParse(GetProperty("UseMilestoneCameraShortCuts"), out tmpUseMilestoneCameraShortCuts);
                _UseMilestoneCameraShortCuts = tmpUseMilestoneCameraShortCuts;
                _SmartRCController.UseMilestoneCameraShortCuts = _UseMilestoneCameraShortCuts;

                // The binding list is replaced only when an EventMapping entry exists. Otherwise
                // the empty list from the field initializer stays.
                if (_properties.ContainsKey("EventMapping"))
                {
                    _EventBindingDefinition = EventBindingDefinition.CreateListFromXmlString(GetProperty("EventMapping"));
                }
            }
        }

        /// <summary>
        /// Each keyboard initialization starts on screen 0 and sends the lights for whichever mode
        /// the controller reports. In any other mode, no lights are sent.
        /// </summary>
        private void _KeyboardHandler_KeyboardInitialized(object sender, EventArgs e)
        {
            selectedScreenNumber = 0;
            if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientLive)
            {
                initializeLiveMode();
            }
            else if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback)
            {
                initializePlaybackMode();
            }
        }

        /// <summary>
        /// Puts keys 68, 32 and 13 to 17 in state 0 in live mode. updateScreens then redraws the
        /// screen keys, and the selected screen's key goes to state 2.
        /// </summary>
        private void initializeLiveMode()
        {
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(68, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(32, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(13, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(17, reverseMode).ToString(), 0);
            updateScreens();
            // The controller is told the screen number before its key is highlighted, so later
            // view and camera commands target the same screen.
            _SmartRCController.SetSelectedScreen(selectedScreenNumber);
            if (selectedScreenNumber == 0)
            {
                // Screen 0 uses key 87 and each higher screen the next lower key (86, 85, 84). The
                // blink timer sets the key back to state 1 after monitorBlinkingTime, which is
                // 3000 ms.
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(87, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(87, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 1)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(86, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(86, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 2)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(85, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(85, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 3)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(84, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(84, monitorBlinkingTime);
            }
        }

        /// <summary>
        /// Same as initializeLiveMode except that keys 13 to 17 get state 1, not state 0. These are
        /// the keys parseKey treats as playback commands.
        /// </summary>
        private void initializePlaybackMode()
        {
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(68, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(32, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(13, reverseMode).ToString(), 1);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 1);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(17, reverseMode).ToString(), 1);
            updateScreens();
            _SmartRCController.SetSelectedScreen(selectedScreenNumber);
            if (selectedScreenNumber == 0)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(87, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(87, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 1)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(86, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(86, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 2)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(85, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(85, monitorBlinkingTime);
            }
            else if (selectedScreenNumber == 3)
            {
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(84, reverseMode).ToString(), 2);
                addKeyToBlinkingTimer(84, monitorBlinkingTime);
            }
        }

        /// <summary>
        /// Sets keys 87 to 84 to state 0, then sets to state 1 the key for each configured screen,
        /// and returns the number of screens.
        /// </summary>
        private int updateScreens()
        {
            List<Item> screens = _SmartRCController.getConfiguredScreens();

            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(87, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(86, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(85, reverseMode).ToString(), 0);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(84, reverseMode).ToString(), 0);

            // A screen's key is 87 minus its Id. With screens of Id 0 and 1, keys 87 and 86 get
            // state 1 and the method returns 2.
            int currentLed = 87;
            foreach (Item screen in screens)
            {
                // The Id property must parse as an integer. Otherwise int.Parse throws out of this
                // method and stops the caller's remaining steps.
                int screenId = int.Parse(screen.Properties["Id"]);
                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(currentLed - screenId, reverseMode).ToString(), 1);
            }
            // parseKey compares this count with the screen index to decide whether keys 86, 85 and
            // 84 may select their screen.
            return screens.Count;
        }

        private void _KeyboardHandler_KeyboardDataReceived(object sender, EventArgs e)
        {
            // The sender's ToString is the raw message. Its second character selects the parser,
            // and messages with any other prefix are ignored.
            string keyBoardValue = sender.ToString();
            if (keyBoardValue.StartsWith("[K"))
            {
                // Replace removes every occurrence of the letter and both brackets, so "[K-52]"
                // becomes "-52" and "[S30]" becomes "30".
                parseKey(keyBoardValue.Replace("K", "").Replace("[", "").Replace("]", ""));
            }
            else if (keyBoardValue.StartsWith("[J"))
            {
                parseJoystick(keyBoardValue.Replace("J", "").Replace("[", "").Replace("]", ""));
            }
            else if (keyBoardValue.StartsWith("[S"))
            {
                parseShuttle(keyBoardValue.Replace("S", "").Replace("[", "").Replace("]", ""));
            }
            else if (keyBoardValue.StartsWith("[D"))
            {
                parseDial(keyBoardValue.Replace("D", "").Replace("[", "").Replace("]", ""));
            }
        }

        /// <summary>
        /// Each dial step is one signed integer. With the wizard open it scrolls the wizard list;
        /// otherwise it steps playback, and only in ClientPlayback.
        /// </summary>
        private void parseDial(string v)
        {
            try
            {
                int value = int.Parse(v);
                if (isWizardShown)
                {
                    // While the wizard is shown the dial only scrolls it, so the dial never moves
                    // playback behind an open wizard.
                    WizardForm.Instance.doScroll(value);
                }
                else if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback)
                {
                    // A positive value steps forward. Zero and negative values both send
                    // "previous", with the raw value passed along as the amount.
                    if (value > 0)
                    {
                        _SmartRCController.executPlaybackCmdByControllerManager("next", DateTime.MinValue, value);
                        // After a step, keys 14 and 16 go to state 1 and key 15 to state 2, the
                        // same pattern that key 15 ("playstop") sets.
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);
                    }
                    else
                    {
                        _SmartRCController.executPlaybackCmdByControllerManager("previous", DateTime.MinValue, value);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only in ClientPlayback. Zero stops playback, positive values play forward and
        /// negative values play in reverse, at a speed that doubles every 10 shuttle units.
        /// </summary>
        private void parseShuttle(string v)
        {
            try
            {
                // The parsed integer is stored in a double so that value / 10 below is real
                // division: 15 gives 1.5, not 1.
                double value = int.Parse(v);
                if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback)
                {
                    // Centre position. Playback is stopped and key 15 goes to state 2 while 14 and
                    // 16 go to state 1.
                    if (value == 0)
                    {
                        _SmartRCController.executPlaybackCmdByControllerManager("playstop", DateTime.MinValue, value);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);
                    }
                    else if (value > 0)
                    {
                        // Speed is 2^(value/10)/4. For example, 10 gives 0.5, 20 gives 1 and 30
                        // gives 2.
                        value = (Math.Pow(2, value / 10)) / 4;

                        _SmartRCController.executPlaybackCmdByControllerManager("play", DateTime.MinValue, value);
                        // Forward play puts key 14 in state 2, key 16 (reverse) in state 1 and key
                        // 15 (stop) in state 1.
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 2);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 1);
                    }
                    else
                    {
                        // Uses the magnitude, so -20 gives 2^2/4 = 1 and -30 gives 2, and the
                        // direction is expressed by the "playreverse" command.
                        value = (Math.Pow(2, value / 10 * (-1))) / 4;
                        _SmartRCController.executPlaybackCmdByControllerManager("playreverse", DateTime.MinValue, value);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 2);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 1);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The payload is three fixed three-character signed fields, pan then tilt then zoom. For
        /// example, "005-03000" gives pan 5, tilt -3 and zoom 0.
        /// </summary>
        private void parseJoystick(string v)
        {
            int pan = int.Parse(v.Substring(0, 3));
            int tilt = int.Parse(v.Substring(3, 3));
            int zoom = int.Parse(v.Substring(6, 3));
            // Without reverse mode, pan and tilt swap sign and zoom is left as received.
            if (!reverseMode)
            {
                pan = pan * (-1);
                tilt = tilt * (-1);
            }
            joysticMove(pan, tilt, zoom);
        }

        /// <summary>
        /// In mouse control mode the values drive the cursor thread. Otherwise they become a
        /// continuous PTZ move for a live PTZ camera, or one discrete PTZ action per message for
        /// any other case.
        /// </summary>
        private void joysticMove(int pan, int tilt, int zoom)
        {
            if (isMouseControlMode)
            {
                try
                {
                    // cursorRunning is read by the cursor thread on each pass. Setting it false
                    // when both axes are centred ends the loop after the thread's current 20 ms
                    // sleep.
                    if (pan == 0 && tilt == 0)
                    {
                        cursorRunning = false;
                    }
                    else
                    {
                        cursorRunning = true;
                    }

                    // The cursor thread reads these fields on each pass, so later joystick
                    // messages change speed and direction without starting a new thread.
                    this.pan = pan;
                    this.tilt = tilt;
                    this.zoom = zoom;

                    // A new thread starts only if none is alive and the stick is off centre.
                    // Messages received while it runs just update the fields above.
                    if ((cursorThread == null || !cursorThread.IsAlive) && cursorRunning)
                    {
                        //Create the ThreadStart delegate and point it towards the method we want to run asynchronously
                        ThreadStart startMethodRunner = new ThreadStart(cursorMove);
                        //Create a new thread
                        cursorThread = new Thread(startMethodRunner);
                        //Start the thread
                        cursorThread.Start();
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // A camera counts as PTZ only if its "PTZ" property is exactly "Yes". No selected
                // camera, or no such property, means not PTZ.
                Item selectedCameraItem = _SmartRCController.getSelectedCameraItemByControllerManager();
                bool camIsPTZ = false;
                if (selectedCameraItem != null)
                {
                    if (selectedCameraItem.Properties.ContainsKey("PTZ"))
                    {
                        camIsPTZ = selectedCameraItem.Properties["PTZ"].Equals("Yes");
                    }
                }

                // Continuous moves are sent only in ClientLive and only for a PTZ camera.
                if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientLive && camIsPTZ)
                {
                    // With all three axes centred, a stop command is sent in place of a zero-speed
                    // move.
                    if (pan == 0 && tilt == 0 && zoom == 0)
                    {
                        _SmartRCController.PTZMoveStopCommand();
                    }
                    else
                    {
                        // Each axis becomes a direction of -1, 0 or 1 and a speed equal to the
                        // magnitude divided by 7. Pan 7 gives direction -1 at speed 1.0, and tilt
                        // -3 gives direction -1 at about 0.43.
                        double panLeft = 0;
                        double panLeftSpeed = 0;
                        if (pan > 0)
                        {
                            // Positive pan maps to direction -1, while positive tilt and zoom map
                            // to +1.
                            panLeft = -1;
                            panLeftSpeed = pan / 7d;
                        }
                        else if (pan < 0)
                        {
                            panLeft = 1;
                            panLeftSpeed = pan / 7d * -1;
                        }

                        double panUp = 0;
                        double panUpSpeed = 0;
                        if (tilt > 0)
                        {
                            panUp = 1;
                            panUpSpeed = tilt / 7d;
                        }
                        else if (tilt < 0)
                        {
                            panUp = -1;
                            panUpSpeed = tilt / 7d * -1;
                        }

                        double zoomIn = 0;
                        double zoomInSpeed = 0;
                        if (zoom > 0)
                        {
                            zoomIn = 1;
                            zoomInSpeed = zoom / 7d;
                        }
                        else if (zoom < 0)
                        {
                            zoomIn = -1;
                            zoomInSpeed = zoom / 7d * -1;
                        }

                        // All six values are sent in one call, so diagonal moves with zoom go out
                        // as a single command.
                        _SmartRCController.PTZMoveStartCommand(panLeft, panLeftSpeed, panUp, panUpSpeed, zoomIn, zoomInSpeed);
                    }
                }
                else if ((_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback) || camIsPTZ == false)
                {
                    // Zoom sign alone picks one of two actions. A centred zoom sends none.
                    if (zoom > 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("D06DDA54-09C8-4330-9EFB-32DBE7E17B24"));
                    }
                    else if (zoom < 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("6A7F1F06-71DD-42b2-B39A-F41DBC0E69BC"));
                    }

                    // The signs of pan and tilt pick one of eight direction actions, four straight
                    // and four diagonal. With both centred, nothing is sent.
                    if (pan > 0 && tilt == 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("A2F2F206-F775-4f55-836F-64A1F1793B5D"));
                    }
                    else if (pan < 0 && tilt == 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("DE9EB885-DAD3-4d19-A9D4-51AE41B906AF"));
                    }
                    else if (tilt > 0 && pan == 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("22AF2923-29CF-4338-BFD1-7185C1B8E72E"));
                    }
                    else if (tilt < 0 && pan == 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("54324578-E13A-4d07-8517-25B3AB4DB9E6"));
                    }
                    else if (pan > 0 && tilt > 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("6ED12A9F-99FC-46a7-A2A7-369C11B164E8"));
                    }
                    else if (pan > 0 && tilt < 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("119F5BD3-D31C-4ede-B1D3-3A01070167DF"));
                    }
                    else if (pan < 0 && tilt > 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("F68E2ED7-FEE9-4056-8740-DAA8FA4DB31C"));
                    }
                    else if (pan < 0 && tilt < 0)
                    {
                        _SmartRCController.executePTZCmdAction(new Guid("F328FA2D-982A-46d7-981D-21D483D5048D"));
                    }
                }
            }
        }

        /// <summary>
        /// Written by the keyboard event thread and read by the cursor thread without locking, and
        /// it is the only stop signal for cursorMove.
        /// </summary>
        bool cursorRunning = false;

        /// <summary>
        /// Last joystick values. In mouse control mode the cursor thread reads pan and tilt on each
        /// pass.
        /// </summary>
        int pan = 0;
        int tilt = 0;
        int zoom = 0;

        /// <summary>
        /// Holds the single cursor thread. joysticMove checks IsAlive before starting a new one.
        /// </summary>
        Thread cursorThread = null;

        /// <summary>
        /// Moves the cursor every 20 ms by -pan pixels horizontally and tilt pixels vertically
        /// until cursorRunning is cleared. Pan 5 therefore moves it 5 pixels left each pass, about
        /// 250 pixels per second.
        /// </summary>
        void cursorMove()
        {
            while (this.cursorRunning)
            {
                Cursor.Position = new Point(Cursor.Position.X + pan * -1, Cursor.Position.Y + tilt);
                //Sleep this thread for the amount of milliseconds specified
                Thread.Sleep(20);
            }
        }

        private void changeOrientation(bool isReverseMode)
        {
            // reverseMode is stored before any light message is sent, so the messages below and
            // all later key parsing use the new orientation.
            reverseMode = isReverseMode;
            // The mode comes from EnvironmentManager, not from the controller, and any mode other
            // than ClientLive gets the playback lights.
            if (EnvironmentManager.Instance.Mode == Mode.ClientLive)
            {
                initializeLiveMode();
            }
            else
            {
                initializePlaybackMode();
            }
            updateScreens();
        }

        /// <summary>
        /// Runs on a System.Timers thread once _wizardTimer elapses after a mode key press.
        /// ShowWizard stops the timer, so it fires only once per press.
        /// </summary>
        private void _wizardTimer_Tick(object sender, EventArgs e)
        {
            ShowWizard();
        }

        /// <summary>
        /// Maps each running one-shot timer to the key number it should set back to state 1.
        /// Entries are added in addKeyToBlinkingTimer and removed in blinkingTimer_Tick.
        /// </summary>
        System.Collections.Hashtable blinkingTimerHashtable = new Hashtable();
        int monitorBlinkingTime = 3000; //3 Sekunden

        /// <summary>
        /// Starts empty and is replaced from the EventMapping option or by each configuration
        /// update. triggerItemsByPressedKey searches it by keyboard number.
        /// </summary>
        List<EventBindingDefinition> _EventBindingDefinition = new List<EventBindingDefinition>();

        /// <summary>
        /// Set when the wizard is shown and cleared by HideWizard. The dial, key 34, key 36 and the
        /// mode keys check it.
        /// </summary>
        bool isWizardShown = false;

        /// <summary>
        /// Stops the timer first so it cannot fire again. EVENT mode passes the event bindings,
        /// while preset, view-change and camera modes pass null. Keys 36 and 34 then get state 2.
        /// </summary>
        private void ShowWizard()
        {
            _wizardTimer.Enabled = false;
            _wizardTimer.Stop();
            if (wizmode == WIZMODE.EVENT)
            {
                _SmartRCController.ShowWizard(wizmode, selectedScreenNumber, _EventBindingDefinition);
            }
            else if (wizmode == WIZMODE.PRESET || wizmode == WIZMODE.VIEWCHANGE || wizmode == WIZMODE.CAMERA)
            {
                _SmartRCController.ShowWizard(wizmode, selectedScreenNumber, null);
            }
            isWizardShown = true;
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 2);
            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 2);

            // Resetting to NONE means a later timer tick without a new mode key opens no wizard
            // list.
            wizmode = WIZMODE.NONE;
        }

        /// <summary>
        /// Stops any pending wizard timer as well, so cancelling a mode before the delay also
        /// prevents the wizard from opening.
        /// </summary>
        private void HideWizard()
        {
            _wizardTimer.Enabled = false;
            _wizardTimer.Stop();
            _SmartRCController.HideWizard();
            isWizardShown = false;
        }

        /// <summary>
        /// Remembers the last light state sent for a key. Only key 62 uses it, to toggle between
        /// states 1 and 2.
        /// </summary>
        private Hashtable ledValues = new Hashtable();

        /// <summary>
        /// The code is mapped through KeyMapping.reverseModeKey with the current orientation,
        /// keeping its sign. Negative codes run the stop actions, and positive codes run commands,
        /// toggle modes, select screens or collect digits. Any exception, such as a non-numeric
        /// entry, is swallowed.
        /// </summary>
        private void parseKey(string v)
        {
            try
            {
                int keyValue = int.Parse(v);
                if (keyValue < 0)
                {
                    // The mapping is applied to the magnitude and the sign put back, so -52 maps
                    // the same key as 52 and stays negative.
                    keyValue = KeyMapping.reverseModeKey((keyValue * -1), reverseMode) * -1;
                }
                else
                {
                    keyValue = KeyMapping.reverseModeKey(keyValue, reverseMode);
                }

                if (keyValue < 0)
                {
                    switch (keyValue)
                    {
                        // Negative codes of the focus keys 51/52 stop focus, and those of the iris
                        // keys 41/42 reset the iris, ending what the positive codes started.
                        case -52:
                        case -51:
                            _SmartRCController.executePTZLensCommand("FocusStop");
                            break;

                        case -42:
                        case -41:
                            _SmartRCController.executePTZLensCommand("IrisReset");
                            break;
                    }
                    // The negative code of a mode key (61, 58, 31, 48) arriving before
                    // _wizardTimer elapses stops the timer, so the mode stays on but the wizard
                    // does not open.
                    if (keyValue == -61 || keyValue == -58 || keyValue == -31 || keyValue == -48)
                    {
                        _wizardTimer.Stop();
                    }
                }
                else if (keyValue > 0)
                {
                    switch (keyValue)
                    {
                        // Keys 13 to 17 send playback commands and then set keys 14, 15 and 16 to
                        // show which of forward, stop or reverse is active. Key 15 goes to state 2
                        // for the sequence steps.
                        case 13:
                            _SmartRCController.executPlaybackCmdByControllerManager("nextsequence");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);

                            break;

                        case 14:
                            _SmartRCController.executPlaybackCmdByControllerManager("play");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 2);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 1);

                            break;

                        case 15:
                            _SmartRCController.executPlaybackCmdByControllerManager("playstop");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);

                            break;

                        case 16:
                            _SmartRCController.executPlaybackCmdByControllerManager("playreverse");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 2);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 1);

                            break;

                        case 17:
                            _SmartRCController.executPlaybackCmdByControllerManager("previoussequence");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(14, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(16, reverseMode).ToString(), 1);
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(15, reverseMode).ToString(), 2);

                            break;

                        // Toggles event mode. Turning it on starts the wizard timer in EVENT mode,
                        // sets key 31 to state 2 and clears the other three modes. Turning it off
                        // sets key 31 back to state 1 and closes an open wizard.
                        case 31:
                            eventSenderMode = !eventSenderMode;
                            if (eventSenderMode)
                            {
                                _wizardTimer.Enabled = true;
                                _wizardTimer.Start();
                                wizmode = WIZMODE.EVENT;
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 2);
                                // With lights enabled, the confirm, cancel and camera-mode keys go
                                // to state 1 while event mode waits for input.
                                if (_KeyboardHandler.LightEnabled)
                                {
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 1);
                                }
                                viewSelectMode = false;
                                presetSelectMode = false;
                                insertCameraMode = false;
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                if (isWizardShown)
                                {
                                    HideWizard();
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                }
                            }
                            break;

                        case 38:
                            // Keys 38 and 39 both report through key 38's light: state 1 after
                            // restore and state 2 after fullscreen.
                            _SmartRCController.executeSetItemCmd("restore");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(38, reverseMode).ToString(), 1);
                            break;

                        case 39:
                            _SmartRCController.executeSetItemCmd("fullscreen");
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(38, reverseMode).ToString(), 2);
                            break;

                        // Focus and iris keep running until the key's negative code arrives and
                        // the stop or reset case above is handled.
                        case 51:
                            _SmartRCController.executePTZLensCommand("FocusDown");
                            break;

                        case 52:
                            _SmartRCController.executePTZLensCommand("FocusUp");
                            break;

                        case 41:
                            _SmartRCController.executePTZLensCommand("IrisUp");
                            break;

                        case 42:
                            _SmartRCController.executePTZLensCommand("IrisDown");
                            break;

                        // Each press flips isRecordingStarted and sends "start" or "stop" for the
                        // current view. The key's own light shows state 2 while recording.
                        case 69:
                            if (isRecordingStarted)
                            {
                                isRecordingStarted = false;
                                _SmartRCController.exectueStartRecordingCurrentView("stop");
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                            }
                            else
                            {
                                isRecordingStarted = true;
                                _SmartRCController.exectueStartRecordingCurrentView("start");
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                            }

                            break;

                        // Key 68 has no action here, but the initialization methods still set its
                        // light to state 0.
                        case 68:
                            break;

                        // Same toggle pattern as key 31, in VIEWCHANGE mode. A number typed
                        // afterwards and confirmed with key 34 selects a view for the current
                        // screen.
                        case 58:
                            viewSelectMode = !viewSelectMode;
                            if (viewSelectMode)
                            {
                                _wizardTimer.Enabled = true;
                                _wizardTimer.Start();
                                wizmode = WIZMODE.VIEWCHANGE;
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                if (_KeyboardHandler.LightEnabled)
                                {
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 1);
                                }
                                insertCameraMode = false;
                                presetSelectMode = false;
                                eventSenderMode = false;
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                                if (isWizardShown)
                                {
                                    HideWizard();
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                }
                            }
                            break;

                        // Switches the controller between live and playback mode and then sends
                        // the lights for the new mode. Key 59 shows state 2 while in playback.
                        case 59:
                            if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientLive)
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                _SmartRCController.setPlaybackModeByControllerManager(true);
                                initializePlaybackMode();
                            }
                            else if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback)
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                                _SmartRCController.setPlaybackModeByControllerManager(false);
                                initializeLiveMode();
                            }
                            break;

                        // Preset mode can only be turned on or off in ClientLive. In any other
                        // mode the key does nothing.
                        case 61:
                            if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientLive)
                            {
                                presetSelectMode = !presetSelectMode;
                                if (presetSelectMode)
                                {
                                    wizmode = WIZMODE.PRESET;
                                    _wizardTimer.Enabled = true;
                                    _wizardTimer.Start();
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                    if (_KeyboardHandler.LightEnabled)
                                    {
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 1);
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 1);
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                    }
                                    viewSelectMode = false;
                                    eventSenderMode = false;
                                    insertCameraMode = false;
                                }
                                else
                                {
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                                    if (isWizardShown)
                                    {
                                        HideWizard();
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                    }
                                }
                            }
                            break;

                        // Same toggle pattern in CAMERA mode. A number confirmed with key 34 puts
                        // that camera into the selected view item.
                        case 48:
                            insertCameraMode = !insertCameraMode;
                            if (insertCameraMode)
                            {
                                wizmode = WIZMODE.CAMERA;
                                _wizardTimer.Enabled = true;
                                _wizardTimer.Start();
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                viewSelectMode = false;
                                eventSenderMode = false;
                                presetSelectMode = false;
                                if (_KeyboardHandler.LightEnabled)
                                {
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 1);
                                }
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                                if (isWizardShown)
                                {
                                    HideWizard();
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                }
                            }

                            break;

                        case 49:
                            // Puts the default camera back in the view item and sets key 49 to
                            // state 1. Keys 34 and 36 set it to state 2 when they swap cameras.
                            _SmartRCController.setCameraInViewItemBackToDefaultByControllerManager();
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                            break;

                        case 62:
                            // The first press finds no entry, treats the key as state 1 and so
                            // switches to state 2 and joystick PTZ control. Each later press flips
                            // between the two.
                            int ledStatus = 1;
                            if (ledValues.ContainsKey(keyValue))
                            {
                                ledStatus = (int)ledValues[keyValue];
                            }
                            else
                            {
                                ledValues.Add(keyValue, ledStatus);
                            }

                            if (ledStatus == 1)
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                ledValues[keyValue] = 2;
                                isMouseControlMode = false;
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 1);
                                ledValues[keyValue] = 1;
                                isMouseControlMode = true;
                            }

                            break;

                        // Cancel. It clears the typed digits and closes any wizard. With no
                        // preset, camera or view mode active and no wizard shown, it steps back to
                        // the previous camera. It then resets the six mode and confirm lights and
                        // clears every mode flag.
                        case 36:
                            actualEnteredValue = string.Empty;
                            if (!presetSelectMode && !insertCameraMode && !viewSelectMode && !isWizardShown)
                            {
                                _SmartRCController.setCameraInViewItemPreviousCameraByControllerManager();
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(49, reverseMode).ToString(), 2);
                            }
                            HideWizard();
                            // With lights enabled these keys rest at state 1, otherwise at state
                            // 0.
                            if (_KeyboardHandler.LightEnabled)
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 1);
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 0);
                            }
                            insertCameraMode = false;
                            viewSelectMode = false;
                            presetSelectMode = false;
                            eventSenderMode = false;
                            break;

                        // Confirm. It acts on the typed digits, or on the key selected in an open
                        // wizard, in whichever mode is active, then clears the digits, resets the
                        // lights and clears every mode flag.
                        case 34:

                            if (isWizardShown)
                            {
                                // A wizard selection replaces anything typed on the keypad. The
                                // wizard is closed only if something was actually selected.
                                actualEnteredValue = WizardForm.Instance.getSelectedKey();
                                if (!actualEnteredValue.Equals(string.Empty))
                                {
                                    HideWizard();
                                }
                            }

                            // Only one mode flag can be set at a time, because entering any mode
                            // clears the others. At most one of the branches below is taken. An
                            // empty entry in a mode confirms nothing; the reset below still runs.
                            if (actualEnteredValue.Equals(string.Empty) && (viewSelectMode || presetSelectMode || insertCameraMode || eventSenderMode))
                            {
                            }
                            else if (viewSelectMode)
                            {
                                // The typed number is one-based: "3" switches the selected screen
                                // to view index 2.
                                if (!actualEnteredValue.Equals("0"))
                                {
                                    _SmartRCController.switchToView(int.Parse(actualEnteredValue) - 1, selectedScreenNumber, false);
                                }
                                else
                                {
                                    // Typing 0 in view mode closes the current screen's window and
                                    // moves to the screen below it, for example from 2 to 1. On
                                    // screen 0 nothing happens.
                                    if (selectedScreenNumber != 0) // lösche bestehendes 0-screen
                                    {
                                        _SmartRCController.closeWindowOnScreenByControllerManager(selectedScreenNumber);
                                        selectedScreenNumber -= 1;
                                        _SmartRCController.SetSelectedScreen(selectedScreenNumber);
                                        updateScreens();
                                        _SmartRCController.setSelectedViewItemByControllerManager(0);
                                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(87, reverseMode).ToString(), 2);
                                        addKeyToBlinkingTimer(87, monitorBlinkingTime);
                                    }
                                }
                            }
                            else if (presetSelectMode)
                            {
                                // Presets are also one-based: "1" runs preset index 0.
                                _SmartRCController.executePresetCmd(int.Parse(actualEnteredValue) - 1);
                            }
                            else if (insertCameraMode)
                            {
                                // The camera number is passed unchanged, not reduced by one like
                                // views and presets.
                                _SmartRCController.setCameraInViewItemByControllerManager(int.Parse(actualEnteredValue));
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(49, reverseMode).ToString(), 2);
                            }
                            else if (eventSenderMode)
                            {
                                // Fires every binding whose keyboard number equals the typed
                                // number.
                                triggerItemsByPressedKey(int.Parse(actualEnteredValue));
                            }

                            else if (!isMouseControlMode || ((isMouseControlMode && !actualEnteredValue.Equals(string.Empty))))
                            {
                                _SmartRCController.setSelectedViewItemByControllerManager(int.Parse(actualEnteredValue) - 1);
                            }
                            else
                            {
                                _SmartRCController.setCameraInViewItemNextCameraByControllerManager();
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(49, reverseMode).ToString(), 2);
                            }

                            // Cleared even when no branch used the digits, so a cancelled entry
                            // does not carry over into the next number.
                            actualEnteredValue = string.Empty;
                            if (_KeyboardHandler.LightEnabled)
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 1);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 1);
                            }
                            else
                            {
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(31, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(58, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(61, reverseMode).ToString(), 0);
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(48, reverseMode).ToString(), 0);
                            }
                            insertCameraMode = false;
                            viewSelectMode = false;
                            presetSelectMode = false;
                            eventSenderMode = false;
                            break;

                        // Screen 0 can always be selected. updateScreens runs first so the other
                        // screen keys show only configured screens before key 87 goes to state 2
                        // and starts blinking back.
                        case 87:
                            updateScreens();
                            selectedScreenNumber = 0;
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                            _SmartRCController.SetSelectedScreen(selectedScreenNumber);
                            addKeyToBlinkingTimer(keyValue, monitorBlinkingTime);
                            break;

                        case 86:
                            // A screen is selectable only if enough screens are configured: key 86
                            // needs at least 2, key 85 at least 3 and key 84 at least 4. Otherwise
                            // the selection is unchanged.
                            if (updateScreens() > 1)
                            {
                                selectedScreenNumber = 1;
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                _SmartRCController.SetSelectedScreen(selectedScreenNumber);
                                addKeyToBlinkingTimer(keyValue, monitorBlinkingTime);
                            }
                            break;

                        case 85:
                            if (updateScreens() > 2)
                            {
                                selectedScreenNumber = 2;
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                _SmartRCController.SetSelectedScreen(selectedScreenNumber);
                                addKeyToBlinkingTimer(keyValue, monitorBlinkingTime);
                            }
                            break;

                        case 84:
                            if (updateScreens() > 3)
                            {
                                selectedScreenNumber = 3;
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(keyValue, reverseMode).ToString(), 2);
                                _SmartRCController.SetSelectedScreen(selectedScreenNumber);
                                addKeyToBlinkingTimer(keyValue, monitorBlinkingTime);
                            }
                            break;

                        case 83:
                            // Toggles the keyboard's light setting, which decides whether the mode
                            // keys rest at state 1 or state 0 after cancel and confirm.
                            _KeyboardHandler.LightEnabled = !_KeyboardHandler.LightEnabled;
                            break;

                        default:
                            break;
                    }
                    // After any screen key, even one refused for lack of screens, the full light
                    // set for the current mode is sent again. That re-highlights the selected
                    // screen and starts another blink timer for it.
                    if (keyValue == 87 || keyValue == 86 || keyValue == 85 || keyValue == 84)
                    {
                        if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientLive)
                        {
                            if (_KeyboardHandler.LightEnabled)
                            {
                                // In live mode, key 59 is set to state 1 only when lights are
                                // enabled. Playback always sets it to state 2.
                                _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(59, reverseMode).ToString(), 1);
                            }
                            initializeLiveMode();
                        }
                        else if (_SmartRCController.GetActualSelectedScreenMode() == Mode.ClientPlayback)
                        {
                            _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(59, reverseMode).ToString(), 2);
                            initializePlaybackMode();
                        }
                    }
                    // The ten keypad keys map to the digits 0 to 9. The digit is appended to the
                    // entry and keys 36 and 34 go to state 2 to show that input is pending.
                    if (keyValue == 64 || keyValue == 65 || keyValue == 66 ||
                        keyValue == 54 || keyValue == 55 || keyValue == 56 ||
                        keyValue == 44 || keyValue == 45 || keyValue == 46 || keyValue == 35)
                    {
                        int actValue = 0;
                        switch (keyValue)
                        {
                            case 64:
                                actValue = 3;
                                break;

                            case 65:
                                actValue = 2;
                                break;

                            case 66:
                                actValue = 1;
                                break;

                            case 54:
                                actValue = 6;
                                break;

                            case 55:
                                actValue = 5;
                                break;

                            case 56:
                                actValue = 4;
                                break;

                            case 44:
                                actValue = 9;
                                break;

                            case 45:
                                actValue = 8;
                                break;

                            case 46:
                                actValue = 7;
                                break;

                            case 35:
                                actValue = 0;
                                break;
                        }
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(36, reverseMode).ToString(), 2);
                        _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(34, reverseMode).ToString(), 2);
                        // Digits append as text. Pressing 66 then 64 gives "13", which key 34
                        // later parses as 13.
                        actualEnteredValue += actValue.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each call creates its own timer, which fires once: the key's LED is set to state 1
        /// after interval ms and the entry is then removed.
        /// </summary>
        private void addKeyToBlinkingTimer(int key, int interval)
        {
            // Timers are keyed by instance, so several blinks for the same key can run at once,
            // each sending its own state-1 message.
            System.Timers.Timer monitorBlinkingTimer = new System.Timers.Timer();
            // With AutoReset off, the Elapsed event is raised once, so each call yields exactly
            // one light message.
            monitorBlinkingTimer.AutoReset = false;
            monitorBlinkingTimer.Elapsed += new ElapsedEventHandler(blinkingTimer_Tick);
            monitorBlinkingTimer.Interval = interval;
            blinkingTimerHashtable.Add(monitorBlinkingTimer, key);
            monitorBlinkingTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread. It reads reverseMode at tick time, so an orientation change
        /// during the delay maps the key with the new setting.
        /// </summary>
        private void blinkingTimer_Tick(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Only timers registered by addKeyToBlinkingTimer are acted on, and each is
                // removed after its message so it cannot send twice.
                if (blinkingTimerHashtable.ContainsKey(sender))
                {
                    int key = (int)blinkingTimerHashtable[sender];
                    _KeyboardHandler.SendMessage(KeyMapping.reverseModeKey(key, reverseMode).ToString(), 1);
                    blinkingTimerHashtable.Remove(sender);
                }
                sender = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks every binding, so several bindings with the same keyboard number all fire in list
        /// order, and a number with no binding does nothing.
        /// </summary>
        private void triggerItemsByPressedKey(int pressedValue)
        {
            foreach (EventBindingDefinition evBinDef in _EventBindingDefinition)
            {
                if (evBinDef.KeyBoardNumber == pressedValue)
                {
                    _SmartRCController.exectueTriggerOutputOrEvent(evBinDef.TriggerEvent);
                }
            }
        }
    }
}
