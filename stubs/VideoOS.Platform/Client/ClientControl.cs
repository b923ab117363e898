// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The Smart Client's side of the host: its view groups (the site's views, group "Shared", and the
// temporary groups plug-ins create), its windows (the main window, whose id is Kind.Window, and the
// windows opened on screens), and the commands the client takes as messages: window commands,
// application commands, playback, view item selection, PTZ and presets, user messages.
// What the client does is written to the log.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform.Client
{
    /// <summary>The client side of the SDK: the Smart Client's workspaces and view groups (here: the temporary ones plug-ins create), and the viewers and audio players a stand-alone program makes.</summary>
    public class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000001");
        public static readonly Guid PlaybackBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000002");

        private static readonly ClientControl _instance = new ClientControl();
        private readonly List<Item> _groups = new List<Item>();
        private ConfigItem _shared;

        public static ClientControl Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
        }

        public ImageViewerControl GenerateImageViewerControl()
        {
            return new ImageViewerControl();
        }

        public AudioPlayerControl GenerateAudioPlayerControl()
        {
            return new AudioPlayerControl();
        }

        /// <summary>A view group that lasts as long as the client runs.</summary>
        public ConfigItem CreateTemporaryGroupItem(string name)
        {
            ConfigItem group = new ConfigItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.UserDefined, Kind.View), name);
            lock (_groups) _groups.Add(group);
            return group;
        }

        /// <summary>The group "Shared" with the site's views, then the temporary groups.</summary>
        public List<Item> GetViewGroupItems()
        {
            lock (_groups)
            {
                if (_shared == null)
                {
                    _shared = new ConfigItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, new Guid("0C000000-0000-4000-8000-000000000003"), FolderType.UserDefined, Kind.View), "Shared");
                    _shared.SetChildren(Configuration.Instance.GetItemsByKind(Kind.View));
                }
                return new List<Item> { _shared }.Concat(_groups).ToList();
            }
        }

        public delegate void NewImageViewerControlHandler(ImageViewerAddOn imageViewerAddOn);

        /// <summary>Raised for each camera tile the client shows.</summary>
        public event NewImageViewerControlHandler NewImageViewerControlEvent;

        private readonly object _lock = new object();
        private readonly List<Item> _windows = new List<Item>();
        private readonly Dictionary<Guid, ViewAndLayoutItem> _windowViews = new Dictionary<Guid, ViewAndLayoutItem>();
        private readonly Dictionary<Guid, int> _selectedViewItems = new Dictionary<Guid, int>();
        private DateTime _playbackTime = DateTime.Now;
        private DateTime _playbackTimeSetAt = DateTime.Now;
        private double _playbackSpeed = 0.0;

        private ClientControl()
        {
            _windows.Add(new Item(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Kind.Window, FolderType.No, Kind.Window), "Main Window"));
            WindowState = "Normal";
            SidePanelVisible = true;
            PrivacyMasksApplied = true;
            ShownMessages = new List<SmartClientMessageData>();
            EnvironmentManager em = EnvironmentManager.Instance;
            em.RegisterReceiver(MultiWindowCommandHandler, new MessageIdFilter(MessageId.SmartClient.MultiWindowCommand));
            em.RegisterReceiver(ApplicationControlCommandHandler, new MessageIdFilter(MessageId.SmartClient.ApplicationControlCommand));
            em.RegisterReceiver(PlaybackCommandHandler, new MessageIdFilter(MessageId.SmartClient.PlaybackCommand));
            em.RegisterReceiver((m, d, s) => PlaybackTime, new MessageIdFilter(MessageId.SmartClient.GetCurrentPlaybackTimeRequest));
            em.RegisterReceiver(SetSelectedViewItemHandler, new MessageIdFilter(MessageId.SmartClient.SetSelectedViewItemCommand));
            em.RegisterReceiver(ViewItemFullscreenHandler, new MessageIdFilter(MessageId.SmartClient.MaximizeSelectedViewItemCommand));
            em.RegisterReceiver(PTZMoveCommandHandler, new MessageIdFilter(MessageId.Control.PTZMoveCommand));
            em.RegisterReceiver(TriggerCommandHandler, new MessageIdFilter(MessageId.Control.TriggerCommand));
            em.RegisterReceiver(SmartClientMessageHandler, new MessageIdFilter(MessageId.SmartClient.SmartClientMessageCommand));
        }

        #region State

        public bool FullScreen { get; private set; }
        public bool SidePanelVisible { get; private set; }
        public string WindowState { get; private set; }
        public bool PrivacyMasksApplied { get; private set; }
        public bool ViewItemMaximized { get; private set; }
        public List<SmartClientMessageData> ShownMessages { get; private set; }

        /// <summary>Where playback stands now (it moves on while playing).</summary>
        public DateTime PlaybackTime
        {
            get
            {
                lock (_lock)
                    return _playbackTime.AddSeconds((DateTime.Now - _playbackTimeSetAt).TotalSeconds * _playbackSpeed);
            }
        }

        internal List<Item> Windows
        {
            get { lock (_lock) return new List<Item>(_windows); }
        }

        /// <summary>The view shown in the window, null when none.</summary>
        public ViewAndLayoutItem GetViewInWindow(FQID window)
        {
            lock (_lock)
            {
                ViewAndLayoutItem view;
                return window != null && _windowViews.TryGetValue(window.ObjectId, out view) ? view : null;
            }
        }

        #endregion

        #region Views

        private ViewAndLayoutItem FindView(Guid viewId)
        {
            foreach (Item group in GetViewGroupItems())
                foreach (Item view in AllBelow(group))
                    if (view is ViewAndLayoutItem && view.FQID.ObjectId == viewId)
                        return (ViewAndLayoutItem)view;
            return null;
        }

        private static IEnumerable<Item> AllBelow(Item item)
        {
            foreach (Item child in item.GetChildren())
            {
                yield return child;
                if (!(child is ViewAndLayoutItem))
                    foreach (Item below in AllBelow(child))
                        yield return below;
            }
        }

        #endregion

        #region Theme, closing, themed and playback controls

        /// <summary>The Smart Client's colours (the dark theme).</summary>
        public ClientTheme Theme { get; } = new ClientTheme();

        /// <summary>Raised when the Smart Client closes.</summary>
        public event EventHandler ApplicationCloseEvent;

        internal void FireApplicationClose()
        {
            ApplicationCloseEvent?.Invoke(this, EventArgs.Empty);
        }

        public void RegisterUIControlForAutoTheming(System.Windows.Forms.Control control)
        {
            control.BackColor = Theme.BackgroundColor;
            control.ForeColor = Theme.TextColor;
        }

        public ImageViewerControl GenerateImageViewerControl(WindowInformation windowInformation)
        {
            return new ImageViewerControl();
        }

        public PlaybackUserControl GeneratePlaybackUserControl(WindowInformation windowInformation)
        {
            return new PlaybackUserControl();
        }

        #endregion

        #region Threads and playback controllers

        /// <summary>The stand-in has no UI thread of its own: the action runs on the caller's thread.</summary>
        public void CallOnUiThread(Action action)
        {
            action();
        }

        public FQID GeneratePlaybackController()
        {
            return new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
        }

        public void ReleasePlaybackController(FQID playbackController)
        {
        }

        #endregion

        #region Commands

        private object MultiWindowCommandHandler(Message message, FQID destination, FQID sender)
        {
            MultiWindowCommandData data = message.Data as MultiWindowCommandData;
            if (data == null)
                return null;
            switch (data.MultiWindowCommand)
            {
                case MultiWindowCommand.OpenFullScreenWindow:
                case MultiWindowCommand.OpenFloatingWindow:
                    {
                        Guid id = data.Window != null && data.Window.ObjectId != Guid.Empty ? data.Window.ObjectId : Guid.NewGuid();
                        Item screen = Configuration.Instance.GetItem(data.Screen);
                        Item window = new Item(new FQID(new ServerId("SC", "localhost", 0, Guid.Empty), data.Screen != null ? data.Screen.ObjectId : Guid.Empty, id, FolderType.No, Kind.Window),
                            "Window on " + (screen != null ? screen.Name : "screen"));
                        lock (_lock)
                            _windows.Add(window);
                        EnvironmentManager.Instance.Log(false, "SmartClient", "Opened " + window.Name);
                        ShowView(window, data.View);
                        // The sender is answered with the new window, so it can set its next views there.
                        return window.FQID;
                        break;
                    }
                case MultiWindowCommand.SetViewInWindow:
                    {
                        Item window = Windows.FirstOrDefault(w => data.Window != null && w.FQID.ObjectId == data.Window.ObjectId);
                        if (window != null)
                            ShowView(window, data.View);
                        break;
                    }
                case MultiWindowCommand.CloseSelectedWindow:
                    lock (_lock)
                    {
                        int removed = _windows.RemoveAll(w => data.Window != null && w.FQID.ObjectId == data.Window.ObjectId && w.FQID.ObjectId != Kind.Window);
                        if (removed > 0)
                        {
                            _windowViews.Remove(data.Window.ObjectId);
                            EnvironmentManager.Instance.Log(false, "SmartClient", "Closed window " + data.Window.ObjectId);
                        }
                    }
                    break;
                case MultiWindowCommand.CloseAllWindows:
                    lock (_lock)
                        _windows.RemoveAll(w => w.FQID.ObjectId != Kind.Window);
                    break;
            }
            return null;
        }

        /// <summary>Shows the view in the window, tells the plug-ins (SelectedViewChangedIndication from the window) and raises a new image viewer per camera tile.</summary>
        private void ShowView(Item window, FQID viewFQID)
        {
            ViewAndLayoutItem view = viewFQID != null ? FindView(viewFQID.ObjectId) : null;
            if (view == null)
                return;
            lock (_lock)
            {
                _windowViews[window.FQID.ObjectId] = view;
                _selectedViewItems[window.FQID.ObjectId] = -1;
            }
            EnvironmentManager.Instance.Log(false, "SmartClient", window.Name + " shows view '" + view.Name + "'");
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.SelectedViewChangedIndication, view), null, window.FQID);
            // The tiles are built after the view is shown, on the client's own time.
            List<Item> viewItems = view.GetChildren();
            System.Threading.Tasks.Task.Delay(200).ContinueWith(t =>
            {
                for (int i = 0; i < viewItems.Count; i++)
                {
                    string cameraId;
                    NewImageViewerControlHandler handler = NewImageViewerControlEvent;
                    if (viewItems[i].Properties.TryGetValue("CameraId", out cameraId) && handler != null)
                    {
                        Item camera = Configuration.Instance.GetItem(new Guid(cameraId), Kind.Camera);
                        if (camera != null)
                            handler(new ImageViewerAddOn(camera.FQID, window.FQID, i, new Size(1920, 1080)));
                    }
                }
            });
        }

        private object ApplicationControlCommandHandler(Message message, FQID destination, FQID sender)
        {
            switch (message.Data as string)
            {
                case ApplicationControlCommandData.EnterFullScreen: FullScreen = true; break;
                case ApplicationControlCommandData.ExitFullScreen: FullScreen = false; break;
                case ApplicationControlCommandData.ToggleFullScreenMode: FullScreen = !FullScreen; break;
                case ApplicationControlCommandData.ShowSidePanel: SidePanelVisible = true; break;
                case ApplicationControlCommandData.HideSidePanel: SidePanelVisible = false; break;
                case ApplicationControlCommandData.Maximize: WindowState = "Maximized"; break;
                case ApplicationControlCommandData.Restore: WindowState = "Normal"; break;
                case ApplicationControlCommandData.Close: WindowState = "Closed"; break;
                case ApplicationControlCommandData.ApplyPrivacyMask: PrivacyMasksApplied = true; break;
                case ApplicationControlCommandData.LiftPrivacyMask: PrivacyMasksApplied = false; break;
                case ApplicationControlCommandData.TogglePrivacyMask: PrivacyMasksApplied = !PrivacyMasksApplied; break;
                case ApplicationControlCommandData.BringToFront: break;
                default: return null;
            }
            EnvironmentManager.Instance.Log(false, "SmartClient", "Application command " + message.Data + ": full screen " + FullScreen + ", side panel " + SidePanelVisible + ", window " + WindowState + ", privacy masks " + PrivacyMasksApplied);
            return null;
        }

        /// <summary>The stand-in's recordings cover the last 24 hours; a frame is 1 s and a sequence 1 min.</summary>
        private object PlaybackCommandHandler(Message message, FQID destination, FQID sender)
        {
            PlaybackCommandData data = message.Data as PlaybackCommandData;
            if (data == null)
                return null;
            DateTime now = PlaybackTime;
            DateTime begin = DateTime.Now.AddHours(-24);
            double speed = _playbackSpeed;
            switch (data.Command)
            {
                case PlaybackCommand.Begin: now = begin; break;
                case PlaybackCommand.End: now = DateTime.Now; speed = 0; break;
                case PlaybackCommand.Next: now = now.AddSeconds(1); speed = 0; break;
                case PlaybackCommand.Previous: now = now.AddSeconds(-1); speed = 0; break;
                case PlaybackCommand.NextSequence: now = now.AddMinutes(1); break;
                case PlaybackCommand.PreviousSequence: now = now.AddMinutes(-1); break;
                case PlaybackCommand.PlayForward: case "Play": speed = data.Speed > 0 ? data.Speed : 1.0; break;
                case PlaybackCommand.PlayReverse: speed = -(data.Speed > 0 ? data.Speed : 1.0); break;
                case PlaybackCommand.PlayStop: speed = 0; break;
                case PlaybackCommand.Goto: now = data.DateTime; break;
                default: return null;
            }
            if (now < begin) now = begin;
            if (now > DateTime.Now) now = DateTime.Now;
            lock (_lock)
            {
                _playbackTime = now;
                _playbackTimeSetAt = DateTime.Now;
                _playbackSpeed = speed;
            }
            EnvironmentManager.Instance.Log(false, "SmartClient", "Playback " + data.Command + ": " + now.ToString("yyyy-MM-dd HH:mm:ss") + ", speed " + speed);
            return null;
        }

        private object SetSelectedViewItemHandler(Message message, FQID destination, FQID sender)
        {
            Item window = Windows.FirstOrDefault(w => destination != null && w.FQID.ObjectId == destination.ObjectId);
            ViewAndLayoutItem view = GetViewInWindow(destination);
            if (!(message.Data is int) || window == null || view == null)
                return null;
            int layoutIndex = (int)message.Data;
            lock (_lock)
                _selectedViewItems[window.FQID.ObjectId] = layoutIndex;
            List<Item> viewItems = view.GetChildren();
            string cameraId;
            if (layoutIndex >= 0 && layoutIndex < viewItems.Count && viewItems[layoutIndex].Properties.TryGetValue("CameraId", out cameraId))
            {
                Item camera = Configuration.Instance.GetItem(new Guid(cameraId), Kind.Camera);
                EnvironmentManager.Instance.Log(false, "SmartClient", "Selected view item " + layoutIndex + " (" + (camera != null ? camera.Name : cameraId) + ") in " + window.Name);
                if (camera != null)
                    EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.SelectedCameraChangedIndication, camera.FQID), null, camera.FQID);
            }
            else
            {
                EnvironmentManager.Instance.Log(false, "SmartClient", "Selected view item " + layoutIndex + " in " + window.Name);
            }
            return null;
        }

        private object ViewItemFullscreenHandler(Message message, FQID destination, FQID sender)
        {
            if (message.Data is bool)
            {
                ViewItemMaximized = (bool)message.Data;
                EnvironmentManager.Instance.Log(false, "SmartClient", "Selected view item " + (ViewItemMaximized ? "maximized" : "restored"));
            }
            return null;
        }

        private object PTZMoveCommandHandler(Message message, FQID destination, FQID sender)
        {
            Item camera = Configuration.Instance.GetItem(destination);
            EnvironmentManager.Instance.Log(false, "SmartClient", "PTZ " + message.Data + " on " + (camera != null ? camera.Name : "unknown camera"));
            return null;
        }

        private object TriggerCommandHandler(Message message, FQID destination, FQID sender)
        {
            Item preset = Configuration.Instance.GetItem(destination);
            if (preset != null && preset.FQID.Kind == Kind.Preset)
            {
                Item camera = Configuration.Instance.GetItem(preset.FQID.ParentId, Kind.Camera);
                EnvironmentManager.Instance.Log(false, "SmartClient", (camera != null ? camera.Name : "Camera") + " moved to preset " + preset.Name);
            }
            return null;
        }

        private object SmartClientMessageHandler(Message message, FQID destination, FQID sender)
        {
            SmartClientMessageData data = message.Data as SmartClientMessageData;
            if (data != null)
            {
                lock (_lock)
                    ShownMessages.Add(data);
                EnvironmentManager.Instance.Log(false, "SmartClient", "Message shown (" + data.Priority + "): " + data.Message);
            }
            return null;
        }

        #endregion
    }
}
