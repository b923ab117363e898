using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BellaLix.MIPPlugin.BoschKBD.Background;
using BellaLix.MIPPlugin.BoschKBD.Client;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    /// <summary>
    /// Carries out the keyboard's commands on the Smart Client with the SDK's messages, each sent
    /// through the client's synchronization context. Per screen it keeps the view the keyboard put
    /// there, the selected view item and the cameras set into view items; a view item that the
    /// keyboard has not changed shows the camera the view defines for it.
    /// Numbers: views and presets count from 1 in the order the site lists them; cameras are
    /// numbered by their shortcut when UseMilestoneCameraShortCuts is set, else from 1 in site
    /// order.
    /// </summary>
    public class SmartKBDController
    {
        /// <summary>
        /// The client's PTZ actions by id, used for cameras without PTZ and in playback (digital
        /// zoom and pan). Joystick pan to the left and tilt up give Left and Up.
        /// </summary>
        private static readonly Dictionary<Guid, PTZMoveCommandData> _ptzActions = new Dictionary<Guid, PTZMoveCommandData>
        {
            { new Guid("D06DDA54-09C8-4330-9EFB-32DBE7E17B24"), PTZMoveCommandData.ZoomIn },
            { new Guid("6A7F1F06-71DD-42b2-B39A-F41DBC0E69BC"), PTZMoveCommandData.ZoomOut },
            { new Guid("A2F2F206-F775-4f55-836F-64A1F1793B5D"), PTZMoveCommandData.Left },
            { new Guid("DE9EB885-DAD3-4d19-A9D4-51AE41B906AF"), PTZMoveCommandData.Right },
            { new Guid("22AF2923-29CF-4338-BFD1-7185C1B8E72E"), PTZMoveCommandData.Up },
            { new Guid("54324578-E13A-4d07-8517-25B3AB4DB9E6"), PTZMoveCommandData.Down },
            { new Guid("6ED12A9F-99FC-46a7-A2A7-369C11B164E8"), PTZMoveCommandData.UpLeft },
            { new Guid("119F5BD3-D31C-4ede-B1D3-3A01070167DF"), PTZMoveCommandData.DownLeft },
            { new Guid("F68E2ED7-FEE9-4056-8740-DAA8FA4DB31C"), PTZMoveCommandData.UpRight },
            { new Guid("F328FA2D-982A-46d7-981D-21D483D5048D"), PTZMoveCommandData.DownRight }
        };

        /// <summary>
        /// The keyboard's playback commands and the client's names for them.
        /// </summary>
        private static readonly Dictionary<string, string> _playbackCommands = new Dictionary<string, string>
        {
            { "play", "PlayForward" },
            { "playreverse", "PlayReverse" },
            { "playstop", "PlayStop" },
            { "next", "Next" },
            { "previous", "Previous" },
            { "nextsequence", "NextSequence" },
            { "previoussequence", "PreviousSequence" }
        };

        private class ScreenView
        {
            public Item View;
            public int SelectedIndex;
            public Dictionary<int, Item> Cameras = new Dictionary<int, Item>();
        }

        private SynchronizationContext _context;
        private readonly Dictionary<int, ScreenView> _screenViews = new Dictionary<int, ScreenView>();
        private int _selectedScreen = 0;

        public SmartKBDController(SynchronizationContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Cameras are entered by their shortcut number instead of their place in the site.
        /// </summary>
        public bool UseMilestoneCameraShortCuts { get; set; }

        #region Screens and views

        public Mode GetActualSelectedScreenMode()
        {
            return EnvironmentManager.Instance.Mode;
        }

        /// <summary>
        /// The screen that the view item, camera and full-screen commands act on.
        /// </summary>
        public void SetSelectedScreen(int screenIndex)
        {
            lock (_screenViews)
            {
                _selectedScreen = screenIndex;
            }
        }

        public List<Item> getConfiguredScreens()
        {
            return Configuration.Instance.GetItemsByKind(Kind.Screen);
        }

        /// <summary>
        /// Shows the view with that index (from 0) on the screen: screen 0 in the main window, any
        /// other in a full-screen window on that screen. storeActualView is taken for the caller's
        /// form; the keyboard keeps no stored views to go back to.
        /// </summary>
        public bool switchToView(int viewIndex, int screenIndex, bool storeActualView)
        {
            List<Item> views = getViews();
            if (viewIndex < 0 || viewIndex >= views.Count)
            {
                return false;
            }
            MultiWindowCommandData data = new MultiWindowCommandData();
            data.View = views[viewIndex].FQID;
            if (screenIndex < 1)
            {
                data.MultiWindowCommand = "SetViewInWindow";
                data.Window = getMainWindowFQID();
            }
            else
            {
                data.MultiWindowCommand = "OpenFullScreenWindow";
                data.Screen = getScreenFQID(screenIndex);
                if (data.Screen == null)
                {
                    return false;
                }
            }
            send(new Message(MessageId.SmartClient.MultiWindowCommand, data), null);
            lock (_screenViews)
            {
                _screenViews[screenIndex] = new ScreenView { View = views[viewIndex] };
            }
            return true;
        }

        public bool closeWindowOnScreenByControllerManager(int screenIndex)
        {
            FQID screenFQID = getScreenFQID(screenIndex);
            if (screenFQID == null)
            {
                return false;
            }
            MultiWindowCommandData data = new MultiWindowCommandData();
            data.MultiWindowCommand = "CloseSelectedWindow";
            data.Screen = screenFQID;
            send(new Message(MessageId.SmartClient.MultiWindowCommand, data), null);
            lock (_screenViews)
            {
                _screenViews.Remove(screenIndex);
            }
            return true;
        }

        /// <summary>
        /// Selects the view item with that index (from 0) in the selected screen's view.
        /// </summary>
        public bool setSelectedViewItemByControllerManager(int viewItemIndex)
        {
            if (viewItemIndex < 0)
            {
                return false;
            }
            send(new Message(MessageId.SmartClient.SetSelectedViewItemCommand, viewItemIndex), getSelectedScreenTarget());
            lock (_screenViews)
            {
                getSelectedScreenView().SelectedIndex = viewItemIndex;
            }
            return true;
        }

        public bool executeSetItemCmd(string fullscreen)
        {
            // Only "fullscreen" and "restore" are known.
            if (!fullscreen.Equals("fullscreen") && !fullscreen.Equals("restore"))
            {
                return false;
            }
            send(new Message(MessageId.SmartClient.MaximizeSelectedViewItemCommand, fullscreen.Equals("fullscreen")), getSelectedScreenTarget());
            return true;
        }

        #endregion

        #region Cameras in view items

        public Item getSelectedCameraItemByControllerManager()
        {
            lock (_screenViews)
            {
                ScreenView screenView = getSelectedScreenView();
                return getCameraIn(screenView, screenView.SelectedIndex);
            }
        }

        /// <summary>
        /// Puts the camera with that number into the selected view item.
        /// </summary>
        public bool setCameraInViewItemByControllerManager(int cameraNumber)
        {
            List<KeyValuePair<string, Item>> cameras = getNumberedCameras();
            foreach (KeyValuePair<string, Item> camera in cameras)
            {
                if (camera.Key.Equals(cameraNumber.ToString()))
                {
                    return setCameraInSelectedViewItem(camera.Value);
                }
            }
            return false;
        }

        public bool setCameraInViewItemNextCameraByControllerManager()
        {
            return stepCameraInSelectedViewItem(1);
        }

        public bool setCameraInViewItemPreviousCameraByControllerManager()
        {
            return stepCameraInSelectedViewItem(-1);
        }

        /// <summary>
        /// Puts back the camera the view defines for the selected view item (none empties it).
        /// </summary>
        public bool setCameraInViewItemBackToDefaultByControllerManager()
        {
            Item defaultCamera;
            lock (_screenViews)
            {
                ScreenView screenView = getSelectedScreenView();
                defaultCamera = getDefaultCamera(screenView.View, screenView.SelectedIndex);
            }
            return setCameraInSelectedViewItem(defaultCamera);
        }

        /// <summary>
        /// Steps through the numbered cameras from the one in the selected view item, wrapping at
        /// either end; an empty view item takes the first (or the last).
        /// </summary>
        private bool stepCameraInSelectedViewItem(int step)
        {
            List<KeyValuePair<string, Item>> cameras = getNumberedCameras();
            if (cameras.Count == 0)
            {
                return false;
            }
            Item current = getSelectedCameraItemByControllerManager();
            int position = cameras.FindIndex(c => current != null && c.Value.FQID.ObjectId == current.FQID.ObjectId);
            if (position < 0)
            {
                position = step > 0 ? -1 : 0;
            }
            position = (position + step + cameras.Count) % cameras.Count;
            return setCameraInSelectedViewItem(cameras[position].Value);
        }

        private bool setCameraInSelectedViewItem(Item camera)
        {
            int index;
            lock (_screenViews)
            {
                index = getSelectedScreenView().SelectedIndex;
            }
            SetCameraInViewCommandData data = new SetCameraInViewCommandData();
            data.Index = index;
            data.CameraFQID = camera != null ? camera.FQID : null;
            send(new Message(MessageId.SmartClient.SetCameraInViewCommand, data), getSelectedScreenTarget());
            lock (_screenViews)
            {
                getSelectedScreenView().Cameras[index] = camera;
            }
            return true;
        }

        #endregion

        #region Playback

        public bool executPlaybackCmdByControllerManager(string cmd)
        {
            return executPlaybackCmdByControllerManager(cmd, DateTime.MinValue, 1);
        }

        /// <summary>
        /// "next" and "previous" step as many frames as the speed's size (at least one); the other
        /// commands play at the speed.
        /// </summary>
        public bool executPlaybackCmdByControllerManager(string cmd, DateTime dateTime, double speed)
        {
            string command;
            if (!_playbackCommands.TryGetValue(cmd, out command))
            {
                return false;
            }
            int times = 1;
            if (cmd.Equals("next") || cmd.Equals("previous"))
            {
                times = Math.Max(1, (int)Math.Abs(speed));
            }
            for (int i = 0; i < times; i++)
            {
                PlaybackCommandData data = new PlaybackCommandData();
                data.Command = command;
                data.Speed = speed;
                data.DateTime = dateTime;
                send(new Message(MessageId.SmartClient.PlaybackCommand, data), null);
            }
            return true;
        }

        public void setPlaybackModeByControllerManager(bool playback)
        {
            EnvironmentManager.Instance.Mode = playback ? Mode.ClientPlayback : Mode.ClientLive;
        }

        #endregion

        #region PTZ and presets

        public bool PTZMoveStartCommand(double pan, double panSpeed, double tilt, double tiltSpeed, double zoom, double zoomSpeed)
        {
            PTZMoveStartCommandData2 data = new PTZMoveStartCommandData2();
            data.Pan = pan;
            data.PanSpeed = panSpeed;
            data.Tilt = tilt;
            data.TiltSpeed = tiltSpeed;
            data.Zoom = zoom;
            data.ZoomSpeed = zoomSpeed;
            return sendToSelectedCamera(new Message(MessageId.Control.PTZMoveStartCommand, data));
        }

        public bool PTZMoveStopCommand()
        {
            return sendToSelectedCamera(new Message(MessageId.Control.PTZMoveStopCommand));
        }

        public bool executePTZCmdAction(Guid actionId)
        {
            PTZMoveCommandData direction;
            if (!_ptzActions.TryGetValue(actionId, out direction))
            {
                return false;
            }
            return sendToSelectedCamera(new Message(MessageId.Control.PTZMoveCommand, direction));
        }

        /// <summary>
        /// Focus and iris: "FocusUp", "FocusDown", "FocusStop", "IrisUp", "IrisDown", "IrisReset".
        /// </summary>
        public bool executePTZLensCommand(string lensCommand)
        {
            return sendToSelectedCamera(new Message(MessageId.Control.LensCommand, lensCommand));
        }

        /// <summary>
        /// Goes to the selected camera's preset with that index (from 0).
        /// </summary>
        public bool executePresetCmd(int presetIndex)
        {
            List<Item> presets = getPresets(getSelectedCameraItemByControllerManager());
            if (presetIndex < 0 || presetIndex >= presets.Count)
            {
                return false;
            }
            send(new Message(MessageId.Control.TriggerCommand), presets[presetIndex].FQID);
            return true;
        }

        private bool sendToSelectedCamera(Message message)
        {
            Item camera = getSelectedCameraItemByControllerManager();
            if (camera == null)
            {
                return false;
            }
            send(message, camera.FQID);
            return true;
        }

        #endregion

        #region Recording, outputs and events

        /// <summary>
        /// Starts ("start") or stops ("stop") recording on every camera of the selected screen's
        /// view.
        /// </summary>
        public bool exectueStartRecordingCurrentView(string startStop)
        {
            string messageId;
            if (startStop.Equals("start"))
            {
                messageId = MessageId.Control.StartRecordingCommand;
            }
            else if (startStop.Equals("stop"))
            {
                messageId = MessageId.Control.StopRecordingCommand;
            }
            else
            {
                return false;
            }
            List<Item> cameras = new List<Item>();
            lock (_screenViews)
            {
                ScreenView screenView = getSelectedScreenView();
                int count = screenView.View != null ? screenView.View.GetChildren().Count : 0;
                foreach (int index in Enumerable.Range(0, count).Union(screenView.Cameras.Keys))
                {
                    Item camera = getCameraIn(screenView, index);
                    if (camera != null && !cameras.Any(c => c.FQID.ObjectId == camera.FQID.ObjectId))
                    {
                        cameras.Add(camera);
                    }
                }
            }
            foreach (Item camera in cameras)
            {
                send(new Message(messageId), camera.FQID);
            }
            return cameras.Count > 0;
        }

        /// <summary>
        /// Triggers the output or user-defined event with that object id.
        /// </summary>
        public bool exectueTriggerOutputOrEvent(Guid triggerEvent)
        {
            Item item = Configuration.Instance.GetItem(triggerEvent, Kind.Output) ?? Configuration.Instance.GetItem(triggerEvent, Kind.TriggerEvent);
            if (item == null)
            {
                return false;
            }
            send(new Message(MessageId.Control.TriggerCommand), item.FQID);
            return true;
        }

        #endregion

        #region Wizard

        /// <summary>
        /// Shows the pick list of the mode: the bindings (event), the selected camera's presets,
        /// the views or the cameras, each with the number to enter.
        /// </summary>
        public void ShowWizard(WIZMODE wizmode, int screenIndex, List<EventBindingDefinition> eventBindingDefinitions)
        {
            List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
            string title = string.Empty;
            if (wizmode == WIZMODE.EVENT)
            {
                title = "Events";
                foreach (EventBindingDefinition binding in eventBindingDefinitions ?? new List<EventBindingDefinition>())
                {
                    Item item = Configuration.Instance.GetItem(binding.TriggerEvent, Kind.Output) ?? Configuration.Instance.GetItem(binding.TriggerEvent, Kind.TriggerEvent);
                    entries.Add(new KeyValuePair<string, string>(binding.KeyBoardNumber.ToString(), item != null ? new TaggedItem(item).ToString() : binding.TriggerEvent.ToString()));
                }
            }
            else if (wizmode == WIZMODE.PRESET)
            {
                title = "Presets";
                entries.AddRange(numberInOrder(getPresets(getSelectedCameraItemByControllerManager())));
            }
            else if (wizmode == WIZMODE.VIEWCHANGE)
            {
                title = "Views for screen " + (screenIndex + 1);
                entries.AddRange(numberInOrder(getViews()));
            }
            else if (wizmode == WIZMODE.CAMERA)
            {
                title = "Cameras";
                entries.AddRange(getNumberedCameras().Select(c => new KeyValuePair<string, string>(c.Key, c.Value.Name)));
            }
            WizardForm.Instance.showWizard(title, entries);
        }

        public void HideWizard()
        {
            WizardForm.Instance.hideWizard();
        }

        private static IEnumerable<KeyValuePair<string, string>> numberInOrder(List<Item> items)
        {
            return items.Select((item, i) => new KeyValuePair<string, string>((i + 1).ToString(), item.Name));
        }

        #endregion

        #region Site

        private void send(Message message, FQID destination)
        {
            _context.Send(state => EnvironmentManager.Instance.SendMessage(message, destination), null);
        }

        private List<Item> getViews()
        {
            return Configuration.Instance.GetItemsByKind(Kind.View);
        }

        private static List<Item> getPresets(Item camera)
        {
            if (camera == null)
            {
                return new List<Item>();
            }
            return camera.GetChildren().Where(i => i.FQID.Kind == Kind.Preset).ToList();
        }

        /// <summary>
        /// The cameras with the numbers they are entered by: their shortcut (cameras without one
        /// are left out, the list is ordered by shortcut) or their place in the site from 1.
        /// </summary>
        private List<KeyValuePair<string, Item>> getNumberedCameras()
        {
            List<Item> cameras = Configuration.Instance.GetItemsByKind(Kind.Camera);
            if (!UseMilestoneCameraShortCuts)
            {
                return cameras.Select((c, i) => new KeyValuePair<string, Item>((i + 1).ToString(), c)).ToList();
            }
            int shortCut;
            List<TaggedShortCutItem> withShortCut = cameras
                .Where(c => c.Properties.ContainsKey("ShortCut") && int.TryParse(c.Properties["ShortCut"], out shortCut))
                .Select(c => new TaggedShortCutItem(c)).ToList();
            withShortCut.Sort();
            return withShortCut.Select(t => new KeyValuePair<string, Item>(int.Parse(t.Item.Properties["ShortCut"]).ToString(), t.Item)).ToList();
        }

        /// <summary>
        /// The camera shown in the view item: the one the keyboard set there, else the view's own.
        /// </summary>
        private static Item getCameraIn(ScreenView screenView, int index)
        {
            Item camera;
            if (screenView.Cameras.TryGetValue(index, out camera))
            {
                return camera;
            }
            return getDefaultCamera(screenView.View, index);
        }

        /// <summary>
        /// The camera the view defines for the view item (its "CameraId"), null when it has none.
        /// </summary>
        private static Item getDefaultCamera(Item view, int index)
        {
            if (view == null)
            {
                return null;
            }
            List<Item> viewItems = view.GetChildren();
            Guid cameraId;
            if (index < 0 || index >= viewItems.Count || !viewItems[index].Properties.ContainsKey("CameraId")
                || !Guid.TryParse(viewItems[index].Properties["CameraId"], out cameraId))
            {
                return null;
            }
            return Configuration.Instance.GetItem(cameraId, Kind.Camera);
        }

        private ScreenView getSelectedScreenView()
        {
            ScreenView screenView;
            if (!_screenViews.TryGetValue(_selectedScreen, out screenView))
            {
                screenView = new ScreenView();
                _screenViews[_selectedScreen] = screenView;
            }
            return screenView;
        }

        /// <summary>
        /// The main window for screen 0, else the screen.
        /// </summary>
        private FQID getSelectedScreenTarget()
        {
            int screenIndex;
            lock (_screenViews)
            {
                screenIndex = _selectedScreen;
            }
            return screenIndex < 1 ? getMainWindowFQID() : getScreenFQID(screenIndex);
        }

        private FQID getMainWindowFQID()
        {
            Item window = Configuration.Instance.GetItemsByKind(Kind.Window).FirstOrDefault();
            return window != null ? window.FQID : null;
        }

        /// <summary>
        /// The screen whose "Id" property is the index, null when there is none.
        /// </summary>
        private FQID getScreenFQID(int screenIndex)
        {
            foreach (Item screen in getConfiguredScreens())
            {
                if (screen.Properties.ContainsKey("Id") && screen.Properties["Id"].Equals(screenIndex.ToString()))
                {
                    return screen.FQID;
                }
            }
            return null;
        }

        #endregion
    }
}
