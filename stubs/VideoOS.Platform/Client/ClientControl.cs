// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>The client side of the SDK: the Smart Client's workspaces, theme, UI thread and view groups (the site's views and the temporary groups plug-ins create), and the viewers, playback and audio controls a plug-in or stand-alone program makes.</summary>
    public class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000001");
        public static readonly Guid PlaybackBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000002");

        private static readonly ClientControl _instance = new ClientControl();
        private readonly List<Item> _viewGroups = new List<Item>();
        private readonly object _lock = new object();

        public static ClientControl Instance
        {
            get { return _instance; }
        }

        public ClientTheme Theme { get; } = new ClientTheme();

        /// <summary>Raised when the Smart Client closes (the host example raises it before it closes the plug-ins).</summary>
        public event EventHandler ApplicationCloseEvent;

        internal void FireApplicationClose()
        {
            ApplicationCloseEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs the action on the UI thread: on an open form's thread when there is one, else here.</summary>
        public void CallOnUiThread(Action action)
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated);
            if (form != null && form.InvokeRequired)
                form.Invoke(action);
            else
                action();
        }

        /// <summary>The view groups: the site's views (one group) and the temporary groups the plug-ins made.</summary>
        public List<Item> GetViewGroupItems()
        {
            lock (_lock)
            {
                if (_viewGroups.Count == 0)
                {
                    ConfigItem group = new ConfigItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.UserDefined, Kind.View), "Views");
                    foreach (Item view in Configuration.Instance.GetItemsByKind(Kind.View))
                        group.Children.Add(view);
                    _viewGroups.Add(group);
                }
                return new List<Item>(_viewGroups);
            }
        }

        /// <summary>A view group that lasts as long as the client runs.</summary>
        public ConfigItem CreateTemporaryGroupItem(string name)
        {
            GetViewGroupItems();
            ConfigItem group = new ConfigItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.UserDefined, Kind.View), name);
            lock (_lock) _viewGroups.Add(group);
            return group;
        }

        public void RegisterUIControlForAutoTheming(Control control)
        {
            control.BackColor = Theme.BackgroundColor;
            control.ForeColor = Theme.TextColor;
        }

        /// <summary>A new playback controller: its FQID names it in the playback messages.</summary>
        public FQID GeneratePlaybackController()
        {
            return new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
        }

        public void ReleasePlaybackController(FQID playbackControllerFQID)
        {
        }

        public void Init()
        {
        }

        public ImageViewerControl GenerateImageViewerControl()
        {
            return new ImageViewerControl();
        }

        public ImageViewerControl GenerateImageViewerControl(object windowInformation)
        {
            return new ImageViewerControl();
        }

        public AudioPlayerControl GenerateAudioPlayerControl()
        {
            return new AudioPlayerControl();
        }

        public PlaybackUserControl GeneratePlaybackUserControl(object windowInformation)
        {
            return new PlaybackUserControl();
        }
    }
}
