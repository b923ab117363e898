using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper;
using BellaLix.MIPPlugin.SmartRC.Client;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Core of the controller: its state, the construction and the commands the other parts call.
    /// Everything that changes the client is sent as a message to the host or runs on the
    /// synchronization context handed in by the background plugin.
    /// </summary>
    public partial class SmartRCController
    {
        #region fields

        private SynchronizationContext _synchronizationContext;
        private bool _IsBackgroundPlugin = false;

        // window id -> views shown in it (previous and current) and the screen it is on
        private Dictionary<Guid, ViewTrackerData> viewTrackingDictionary = new Dictionary<Guid, ViewTrackerData>();
        // screen ObjectIdString -> window opened on that screen
        private ConcurrentDictionary<string, FQID> windowScreenHashtable = new ConcurrentDictionary<string, FQID>();
        // screen index -> one-shot timer that restores the stored view
        private Hashtable resetTimerList = new Hashtable();
        // source reason -> time it was last seen
        private Hashtable sourceReasonsList = new Hashtable();
        // a repeated source reason within this many seconds is not executed again
        private int secondsToWait = 5;

        private bool changeOK = false;
        private string changeFaultMessage = string.Empty;
        private bool viewAlterOK = false;
        // view FQID -> configuration strings of its items before the first change
        private Hashtable changedViewHashtable = new Hashtable();
        // screen index -> view (Item) or dynamic layout snapshot (object[]) to return to
        private object[] lastViewAndLayoutItemArray = new object[16];
        // label key -> label to draw on the camera shown at that place
        private Dictionary<string, CameraLabel> cameraLableList = new Dictionary<string, CameraLabel>();
        private List<CarrousselViewer> newCarrouselItemsList = new List<CarrousselViewer>();
        // image viewer -> { label, overlay handle }
        private Hashtable carrouselLabelList = new Hashtable();
        private int overlayId = 10;

        private ViewAndLayoutItem currentView = null;
        private List<Item> currentViewItemsList = new List<Item>();

        // the temporary group holding the dynamic views and the one shown last
        private ConfigItem smartRCTemporaryGroup = null;
        private ViewAndLayoutItem smartRCDynamicLayout = null;
        private const string DynamicViewName = "SmartRC Dynamic View";

        private ViewItemPlugin specialPlayViewItemPlugin = null;
        private ViewItemPlugin smartHtml5ViewItemPlugin = null;
        private ViewItemPlugin smartRDPViewItemPlugin = null;
        private ViewItemPlugin fikeViewItemPlugin = null;

        private FQID selectedCameraFQID = null;
        private List<object> messageRegistrations = new List<object>();

        // status cache of the screens, -1 holds all screens
        private ConcurrentDictionary<int, string> displayInformationDict = new ConcurrentDictionary<int, string>();
        private Task updateInfoTask = null;
        private readonly object taskLock = new object();
        private CancellationTokenSource displayInfoCancellationTokenSource = null;
        private readonly object _debounceLock = new object();
        private CancellationTokenSource _debounceUpdateCts = null;
        private readonly SemaphoreSlim _forceUpdateSignal = new SemaphoreSlim(0, 1);
        private DateTime lastDisplayInfoAccessTime = DateTime.Now;
        // the status loop stops after this many seconds without a read
        private int idleTimeLimit = 60;
        private TimeSpan updateInterval = TimeSpan.FromSeconds(2);

        #endregion

        /// <summary>
        /// The background plugin's instance (isBackgroundPlugin) follows the client's view changes
        /// and keeps the status cache; other instances only build the command list.
        /// </summary>
        public SmartRCController(SynchronizationContext synchronizationContext, bool isBackgroundPlugin)
        {
            _synchronizationContext = synchronizationContext ?? new SynchronizationContext();
            _IsBackgroundPlugin = isBackgroundPlugin;

            specialPlayViewItemPlugin = new SpecialPlayViewItemPlugin();
            smartHtml5ViewItemPlugin = findViewItemPlugin("HTML5");
            smartRDPViewItemPlugin = findViewItemPlugin("RDP");
            fikeViewItemPlugin = findViewItemPlugin("Fike");

            if (_IsBackgroundPlugin)
            {
                messageRegistrations.Add(EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ViewChangedHandler), new MessageIdFilter(MessageId.SmartClient.SelectedViewChangedIndication)));
                messageRegistrations.Add(EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(SelectedCameraChangedHandler), new MessageIdFilter(MessageId.SmartClient.SelectedCameraChangedIndication)));
                ClientControl.Instance.NewImageViewerControlEvent += new ClientControl.NewImageViewerControlHandler(NewImageViewerControlHandler);
            }
        }

        /// <summary>
        /// A view item plugin another loaded plugin offers, found by a part of its name.
        /// </summary>
        private ViewItemPlugin findViewItemPlugin(string namePart)
        {
            try
            {
                lock (EnvironmentManager.Instance.AllPluginDefinitions)
                {
                    foreach (PluginDefinition definition in EnvironmentManager.Instance.AllPluginDefinitions)
                    {
                        foreach (ViewItemPlugin plugin in definition.ViewItemPlugins ?? new List<ViewItemPlugin>())
                        {
                            if (plugin.Name.IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0)
                                return plugin;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private object SelectedCameraChangedHandler(Message message, FQID destination, FQID sender)
        {
            selectedCameraFQID = sender ?? message.Data as FQID;
            return null;
        }

        /// <summary>
        /// Draws the label stored for the camera now shown at this place of this screen.
        /// </summary>
        private void NewImageViewerControlHandler(ImageViewerAddOn imageViewerAddOn)
        {
            try
            {
                Item camera = Configuration.Instance.GetItem(imageViewerAddOn.CameraFQID);
                Item window = Configuration.Instance.GetItem(imageViewerAddOn.WindowFQID);
                if (camera == null || window == null)
                    return;
                // Labels are kept by display index, which does not count a visible hidden item.
                int itemIndex = imageViewerAddOn.LayoutIndex;
                lock (viewTrackingDictionary)
                {
                    if (viewTrackingDictionary.ContainsKey(window.FQID.ObjectId) && isHidenViewItemVisible(viewTrackingDictionary[window.FQID.ObjectId].ViewItems.LastOrDefault()))
                        itemIndex--;
                }
                string labelkeystring = "<name>" + camera.Name + "</name><mon>" + getScreenOfFullScreenWindow(window).ToString() + "</mon><itemindex>" + itemIndex.ToString() + "</itemindex>";
                CameraLabel label = null;
                lock (cameraLableList)
                {
                    if (cameraLableList.ContainsKey(labelkeystring))
                        label = cameraLableList[labelkeystring];
                }
                if (label != null)
                {
                    carrouselLabelList[imageViewerAddOn] = new object[] { label, null };
                    drawOverlay(new object[] { imageViewerAddOn, label, new Rectangle(Point.Empty, imageViewerAddOn.Size), false });
                }
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("New image viewer: " + ex.Message);
            }
        }

        #region messages and sound

        /// <summary>
        /// Shows a closable message in the client.
        /// </summary>
        internal bool sendMessage(string messageText)
        {
            return sendMessage(messageText, (int)SmartClientMessageDataPriority.High);
        }

        internal bool sendMessage(string messageText, int priority)
        {
            try
            {
                SmartClientMessageData messageData = new SmartClientMessageData();
                messageData.Message = messageText;
                messageData.Priority = Enum.IsDefined(typeof(SmartClientMessageDataPriority), priority) ? (SmartClientMessageDataPriority)priority : SmartClientMessageDataPriority.High;
                messageData.IsClosable = true;
                messageData.MessageId = Guid.NewGuid();
                messageData.MessageType = SmartClientMessageDataType.CloseableMessage;
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.SmartClientMessageCommand, messageData));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Plays the sound file, or the notification sound of the settings when the name is empty.
        /// </summary>
        internal bool playSound(string soundFile)
        {
            try
            {
                CustomAudioPlayer.Instance.PlaySound(soundFile ?? string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Playing sound failed: " + ex.Message);
                return false;
            }
        }

        internal bool stopSound()
        {
            try
            {
                CustomAudioPlayer.Instance.StopSound();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stops the status loop and no longer follows the client.
        /// </summary>
        internal void StopInfoUpdate()
        {
            lock (taskLock)
            {
                if (displayInfoCancellationTokenSource != null)
                    displayInfoCancellationTokenSource.Cancel();
            }
            foreach (object registration in messageRegistrations)
                EnvironmentManager.Instance.UnRegisterReceiver(registration);
            messageRegistrations.Clear();
            if (_IsBackgroundPlugin)
                ClientControl.Instance.NewImageViewerControlEvent -= NewImageViewerControlHandler;
            foreach (object timer in resetTimerList.Values)
                (timer as Timer)?.Dispose();
        }

        #endregion

        #region application

        /// <summary>
        /// The appcmd commands: window state, side panel, privacy masks, mode and sound.
        /// </summary>
        internal bool executeAppCmd(string cmd, string parameter)
        {
            switch (cmd.ToLower())
            {
                case "enterfullscreen": return sendApplicationControl(ApplicationControlCommandData.EnterFullScreen);
                case "exitfullscreen": return sendApplicationControl(ApplicationControlCommandData.ExitFullScreen);
                case "togglefullscreen": return sendApplicationControl(ApplicationControlCommandData.ToggleFullScreenMode);
                case "showsidepanel": return sendApplicationControl(ApplicationControlCommandData.ShowSidePanel);
                case "hidesidepanel": return sendApplicationControl(ApplicationControlCommandData.HideSidePanel);
                case "maximize": return sendApplicationControl(ApplicationControlCommandData.Maximize);
                case "restore": return sendApplicationControl(ApplicationControlCommandData.Restore);
                case "close": return sendApplicationControl(ApplicationControlCommandData.Close);
                case "applyprivacymask": return sendApplicationControl(ApplicationControlCommandData.ApplyPrivacyMask);
                case "liftprivacymask": return sendApplicationControl(ApplicationControlCommandData.LiftPrivacyMask);
                case "toggleprivacymask": return sendApplicationControl(ApplicationControlCommandData.TogglePrivacyMask);
                case "live": return changeMode(Mode.ClientLive);
                case "playback": return changeMode(Mode.ClientPlayback);
                case "setup": return changeMode(Mode.ClientSetup);
                case "playsound": return playSound(parameter ?? string.Empty);
                case "stopsound": return stopSound();
                default: return false;
            }
        }

        private bool sendApplicationControl(string command)
        {
            try
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.ApplicationControlCommand, command));
                return true;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Application command " + command + " failed: " + ex.Message);
                return false;
            }
        }

        private bool changeMode(Mode mode)
        {
            try
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ModeChangeCommand, mode));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region windows and views

        /// <summary>
        /// Sends a window command (open, set view, close) to the client and reports whether the
        /// client took it.
        /// </summary>
        internal bool setMultiWindowCommand(string command, FQID screen, FQID window, FQID view, int x, int y, int width, int height)
        {
            CommandParameterObject cpo = new CommandParameterObject
            {
                MultiWindowCommand = command,
                Screen = screen,
                Window = window,
                View = view,
                X = x,
                Y = y,
                Width = width,
                Height = height
            };
            _synchronizationContext.Send(executeMultiWindowCommand, cpo);
            return cpo.Executed;
        }

        private void executeMultiWindowCommand(object state)
        {
            CommandParameterObject cpo = state as CommandParameterObject;
            try
            {
                MultiWindowCommandData data = new MultiWindowCommandData
                {
                    MultiWindowCommand = cpo.MultiWindowCommand,
                    Screen = cpo.Screen,
                    Window = cpo.Window,
                    View = cpo.View,
                    X = cpo.X,
                    Y = cpo.Y,
                    Width = cpo.Width,
                    Height = cpo.Height
                };
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.MultiWindowCommand, data));
                cpo.Executed = true;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Window command " + cpo.MultiWindowCommand + " failed: " + ex.Message);
                cpo.Executed = false;
            }
        }

        /// <summary>
        /// Brings the main window to the front.
        /// </summary>
        internal void setMainWindowSelectedCommand()
        {
            sendApplicationControl(ApplicationControlCommandData.BringToFront);
        }

        /// <summary>
        /// The view shown on the screen, as the client last reported it; null when nothing was
        /// reported for that screen.
        /// </summary>
        internal ViewAndLayoutItem getMonitorInfo(int screenIndex)
        {
            lock (viewTrackingDictionary)
            {
                foreach (ViewTrackerData trackerData in viewTrackingDictionary.Values)
                {
                    if (trackerData.ScreenIndex == screenIndex && trackerData.ViewItems.Count > 0)
                    {
                        return trackerData.ViewItems[trackerData.ViewItems.Count - 1];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A view of the client's view groups by its id, null when there is none.
        /// </summary>
        internal Item getViewItemById(Guid viewId)
        {
            foreach (TaggedItem view in getViewList())
            {
                if (view.Item.FQID.ObjectId.Equals(viewId))
                    return view.Item;
            }
            return null;
        }

        /// <summary>
        /// The screen index of a window: 0 for the main window, else the screen it was opened on,
        /// -1 when unknown.
        /// </summary>
        internal int getScreenOfFullScreenWindow(Item windowItem)
        {
            if (windowItem.FQID.ObjectId.Equals(Kind.Window))
                return 0;
            foreach (Item screen in Configuration.Instance.GetItemsByKind(Kind.Screen))
            {
                FQID windowOnScreen;
                bool opened = screen.FQID.ObjectIdString != null && windowScreenHashtable.TryGetValue(screen.FQID.ObjectIdString, out windowOnScreen) && windowOnScreen.ObjectId.Equals(windowItem.FQID.ObjectId);
                if (opened || screen.FQID.ObjectId.Equals(windowItem.FQID.ParentId))
                {
                    int screenIndex;
                    if (int.TryParse(screen.Properties.ContainsKey("Id") ? screen.Properties["Id"] : null, out screenIndex))
                        return screenIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// The screen's bounds and the windows open on it, as XML.
        /// </summary>
        internal string getScreenAndWindowsInfoString(int screenIndex)
        {
            StringBuilder sb = new StringBuilder();
            FQID screenFQID = getScreenFQIDOfIndex(screenIndex);
            Item screen = Configuration.Instance.GetItem(screenFQID);
            Rectangle bounds = Rectangle.Empty;
            try
            {
                bounds = SystemScreens.ScreenBoundsOf(screenIndex);
            }
            catch (Exception)
            {
            }
            sb.Append("<screeninfo index=\"" + screenIndex + "\" name=\"" + System.Security.SecurityElement.Escape(screen != null ? screen.Name : "") + "\" x=\"" + bounds.X + "\" y=\"" + bounds.Y + "\" w=\"" + bounds.Width + "\" h=\"" + bounds.Height + "\">");
            foreach (Item window in Configuration.Instance.GetItemsByKind(Kind.Window))
            {
                if (getScreenOfFullScreenWindow(window) != screenIndex)
                    continue;
                ViewAndLayoutItem view = null;
                lock (viewTrackingDictionary)
                {
                    if (viewTrackingDictionary.ContainsKey(window.FQID.ObjectId) && viewTrackingDictionary[window.FQID.ObjectId].ViewItems.Count > 0)
                        view = viewTrackingDictionary[window.FQID.ObjectId].ViewItems.Last();
                }
                sb.Append("<window id=\"" + window.FQID.ObjectId + "\" name=\"" + System.Security.SecurityElement.Escape(window.Name ?? "") + "\" main=\"" + window.FQID.ObjectId.Equals(Kind.Window) + "\" view=\"" + System.Security.SecurityElement.Escape(view != null ? view.Name : "") + "\" />");
            }
            sb.Append("</screeninfo>");
            return sb.ToString();
        }

        #endregion

        #region view items

        /// <summary>
        /// Selects the view item at the layout index in the window on the screen; -1 deselects.
        /// </summary>
        internal bool setSelectedViewItemByIndex(int index, int screenIndex)
        {
            CommandParameterObject cpo = new CommandParameterObject { ScreenIndex = screenIndex, ViewItemLayoutIndex = index };
            _synchronizationContext.Send(executeSelectViewItem, cpo);
            return cpo.Executed;
        }

        private void executeSelectViewItem(object state)
        {
            CommandParameterObject cpo = state as CommandParameterObject;
            try
            {
                FQID windowFQID = getWindowOfScreen(cpo.ScreenIndex);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.SetSelectedViewItemCommand, cpo.ViewItemLayoutIndex), windowFQID);
                cpo.Executed = true;
            }
            catch (Exception)
            {
                cpo.Executed = false;
            }
        }

        /// <summary>
        /// Selects the first view item of the main window's view that shows the camera.
        /// </summary>
        internal bool selectViewItemOfCamera(string cameraName)
        {
            Item camera = getCameraByName(cameraName);
            ViewAndLayoutItem view = getMonitorInfo(0);
            if (camera == null || view == null)
                return false;
            List<Item> viewItems = view.GetChildren();
            for (int i = 0; i < viewItems.Count; i++)
            {
                if (viewItems[i].Properties.ContainsKey("CameraId") && viewItems[i].Properties["CameraId"].Equals(camera.FQID.ObjectId.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return setSelectedViewItemByIndex(i, 0);
                }
            }
            return false;
        }

        private void setSelectedViewItemFullScreen(object state)
        {
            setSelectedViewItemMaximized(state as CommandParameterObject, true);
        }

        private void setSelectedViewItemRestore(object state)
        {
            setSelectedViewItemMaximized(state as CommandParameterObject, false);
        }

        private void setSelectedViewItemMaximized(CommandParameterObject cpo, bool maximized)
        {
            try
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.MaximizeSelectedViewItemCommand, maximized));
                cpo.Executed = true;
            }
            catch (Exception)
            {
                cpo.Executed = false;
            }
        }

        /// <summary>
        /// The main window for screen 0, else the window opened on the screen.
        /// </summary>
        private FQID getWindowOfScreen(int screenIndex)
        {
            FQID windowFQID = new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Kind.Window, FolderType.No, Kind.Window);
            if (screenIndex > 0)
            {
                FQID screenFQID = getScreenFQIDOfIndex(screenIndex);
                FQID opened;
                if (screenFQID.ObjectIdString != null && windowScreenHashtable.TryGetValue(screenFQID.ObjectIdString, out opened))
                    windowFQID = opened;
            }
            return windowFQID;
        }

        #endregion

        #region playback and ptz

        /// <summary>
        /// Runs a playback command on the client and reads back where playback now stands.
        /// </summary>
        private async Task executePlaybackCmd(CommandParameterObject cpo)
        {
            PlaybackCommandData data = new PlaybackCommandData { Speed = cpo.Speed > 0 ? cpo.Speed : 1.0 };
            switch (cpo.Cmd.ToLower())
            {
                case "begin": data.Command = PlaybackCommand.Begin; break;
                case "end": data.Command = PlaybackCommand.End; break;
                case "next": data.Command = PlaybackCommand.Next; break;
                case "previous": data.Command = PlaybackCommand.Previous; break;
                case "nextsequence": data.Command = PlaybackCommand.NextSequence; break;
                case "previoussequence": data.Command = PlaybackCommand.PreviousSequence; break;
                case "play": data.Command = PlaybackCommand.PlayForward; break;
                case "playreverse": data.Command = PlaybackCommand.PlayReverse; break;
                case "playstop": data.Command = PlaybackCommand.PlayStop; break;
                case "goto":
                    data.Command = PlaybackCommand.Goto;
                    data.DateTime = cpo.DateTime;
                    break;
                default:
                    cpo.Executed = false;
                    return;
            }
            await Task.Run(() =>
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.PlaybackCommand, data));
                foreach (object answer in EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.GetCurrentPlaybackTimeRequest)))
                {
                    if (answer is DateTime)
                        cpo.DateTime = (DateTime)answer;
                }
            }).ConfigureAwait(false);
            cpo.Executed = true;
        }

        /// <summary>
        /// Moves or zooms the selected camera; Cmd is the direction (up, upright, ... zoomin,
        /// zoomout).
        /// </summary>
        private void executePTZCmd(object state)
        {
            CommandParameterObject cpo = state as CommandParameterObject;
            cpo.Executed = false;
            PTZMoveCommandData command;
            switch (cpo.Cmd.ToLower())
            {
                case "up": command = PTZMoveCommandData.Up; break;
                case "upright": command = PTZMoveCommandData.UpRight; break;
                case "right": command = PTZMoveCommandData.Right; break;
                case "downright": command = PTZMoveCommandData.DownRight; break;
                case "down": command = PTZMoveCommandData.Down; break;
                case "downleft": command = PTZMoveCommandData.DownLeft; break;
                case "left": command = PTZMoveCommandData.Left; break;
                case "upleft": command = PTZMoveCommandData.UpLeft; break;
                case "zoomin": command = PTZMoveCommandData.ZoomIn; break;
                case "zoomout": command = PTZMoveCommandData.ZoomOut; break;
                default: return;
            }
            if (selectedCameraFQID == null)
                return;
            try
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.PTZMoveCommand, command), selectedCameraFQID);
                cpo.Executed = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves a camera to a preset; Cmd is "camera$_$preset", the camera by name or id.
        /// </summary>
        private void executePresetCmd(object state)
        {
            CommandParameterObject cpo = state as CommandParameterObject;
            cpo.Executed = false;
            string[] parts = cpo.Cmd.Split(new string[] { "$_$" }, StringSplitOptions.None);
            if (parts.Length != 2)
                return;
            Guid cameraId;
            Item preset = Guid.TryParse(parts[0], out cameraId) ? getPresetOfCamera(cameraId, parts[1]) : getPresetOfCamera(parts[0], parts[1]);
            if (preset == null)
                return;
            try
            {
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), preset.FQID);
                cpo.Executed = true;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region dynamic views

        /// <summary>
        /// Builds a new view with the layout (a hidden slot at index 0 first) in the temporary
        /// group and fills it with the viewers. state = { List&lt;Object&gt; viewers, CustomViewLayout }.
        /// </summary>
        private void createDynamicView(object state)
        {
            List<Object> cameraViewers = (state as Object[])[0] as List<Object>;
            CustomViewLayout layoutItem = (state as Object[])[1] as CustomViewLayout;
            List<Rectangle> rectangles = new List<Rectangle> { new Rectangle(-1, -1, 1, 1) };
            rectangles.AddRange(layoutItem.Rectangles);
            ViewAndLayoutItem view = newDynamicView(rectangles.ToArray());
            // changeViewItems saves the view, as its hidden slot is visible
            changeViewItems(new Object[] { cameraViewers, view });
        }

        /// <summary>
        /// Rebuilds a stored dynamic view. state = { Rectangle[] layout, List&lt;String&gt; item
        /// configurations }.
        /// </summary>
        private void changeDynamicView(object state)
        {
            Rectangle[] layout = (state as Object[])[0] as Rectangle[];
            List<String> configurations = (state as Object[])[1] as List<String>;
            ViewAndLayoutItem view = newDynamicView(layout);
            for (int x = 0; x < configurations.Count && x < layout.Length; x++)
            {
                view.InsertViewItem(x, configurations[x]);
            }
            view.Save();
        }

        private ViewAndLayoutItem newDynamicView(Rectangle[] layout)
        {
            if (smartRCTemporaryGroup == null)
                smartRCTemporaryGroup = ClientControl.Instance.CreateTemporaryGroupItem("SmartRC");
            ViewAndLayoutItem view = smartRCTemporaryGroup.AddChild(DynamicViewName, Kind.View, FolderType.No) as ViewAndLayoutItem;
            view.Layout = layout;
            smartRCTemporaryGroup.PropertiesModified();
            smartRCDynamicLayout = view;
            return view;
        }

        /// <summary>
        /// Removes the dynamic views that are no longer the latest one.
        /// </summary>
        private void cleanUpTemporaryViews(object state)
        {
            if (smartRCTemporaryGroup == null)
                return;
            foreach (Item view in smartRCTemporaryGroup.GetChildren())
            {
                if (!ReferenceEquals(view, smartRCDynamicLayout))
                    smartRCTemporaryGroup.RemoveChild(view);
            }
        }

        #endregion
    }
}
