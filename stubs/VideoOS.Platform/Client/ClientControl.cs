// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>The client side of the SDK: the Smart Client's workspaces and view groups (here: the temporary ones plug-ins create), and the viewers and audio players a stand-alone program makes.</summary>
    public class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000001");
        public static readonly Guid PlaybackBuildInWorkSpaceId = new Guid("0C000000-0000-4000-8000-000000000002");

        private static readonly ClientControl _instance = new ClientControl();
        private readonly List<Item> _groups = new List<Item>();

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

        public List<Item> GetViewGroupItems()
        {
            lock (_groups) return new List<Item>(_groups);
        }

        public delegate void NewImageViewerControlHandler(ImageViewerAddOn imageViewerAddOn);

        /// <summary>Raised for each camera tile the client shows.</summary>
        public event NewImageViewerControlHandler NewImageViewerControlEvent;

        /// <summary>Runs the action on the UI thread: an open form's thread when there is one, else the caller's.</summary>
        public void CallOnUiThread(Action action)
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated);
            if (form != null && form.InvokeRequired)
                form.Invoke(action);
            else
                action();
        }

        /// <summary>The stand-in's theme never changes, so a registered control keeps its own colours.</summary>
        public void RegisterUIControlForAutoTheming(Control control)
        {
        }
    }
}
