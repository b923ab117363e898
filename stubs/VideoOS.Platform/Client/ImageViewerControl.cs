// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>Shows one camera: a plain panel with the camera's name (no video here).</summary>
    public class ImageViewerControl : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.Gainsboro };

        public ImageViewerControl()
        {
            BackColor = Color.Black;
            Controls.Add(_label);
            _label.Click += (s, e) => ClickEvent?.Invoke(this, e);
            _label.DoubleClick += (s, e) => DoubleClickEvent?.Invoke(this, e);
        }

        public FQID CameraFQID { get; set; }
        public FQID PlaybackControllerFQID { get; set; }
        public bool EnableDigitalZoom { get; set; }
        public bool EnableMouseControlledPtz { get; set; }
        public bool EnableMousePtzEmbeddedHandler { get; set; }
        public bool EnableScrollWheel { get; set; }
        public bool Selected { get; set; }
        public bool IsConnected { get; private set; }

        public event EventHandler ClickEvent;
        public event EventHandler DoubleClickEvent;

        public void Initialize()
        {
        }

        public void Connect()
        {
            Item camera = CameraFQID != null ? Configuration.Instance.GetItem(CameraFQID) : null;
            _label.Text = camera != null ? camera.Name : "";
            IsConnected = true;
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public void Close()
        {
            Disconnect();
        }
    }
}
