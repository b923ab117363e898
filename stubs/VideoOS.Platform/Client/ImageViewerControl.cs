// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// A plain panel in place of the video: it names its camera, draws the header, the live indicator
// and the overlays set on it, and grants a connection to a camera of the site.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    public class ImageViewerControl : UserControl
    {
        private readonly Dictionary<int, Bitmap> _overlays = new Dictionary<int, Bitmap>();
        private bool _connected;
        private bool _live;

        public ImageViewerControl()
        {
            BackColor = Color.FromArgb(24, 24, 24);
            ForeColor = Color.White;
            DoubleBuffered = true;
            EnableVisibleHeader = true;
            EnableVisibleCameraName = true;
            EnableVisibleLiveIndicator = true;
        }

        public event EventHandler<ConnectResponseEventEventArgs> ConnectResponseEvent;
        public event EventHandler<LiveStreamInformationEventArgs> LiveStreamInformationEvent;
        public event EventHandler<RecordedImageReceivedEventArgs> RecordedImageReceivedEvent;
        public event EventHandler ClickEvent;
        public event EventHandler DoubleClickEvent;
        public event EventHandler RightClickEvent;
        public event MouseEventHandler MouseMoveEvent;
        public event EventHandler MouseLeaveEvent;
        public event EventHandler MouseHoverEvent;
        public event MouseEventHandler MouseScrollWheelEvent;

        public FQID CameraFQID { get; set; }
        public FQID PlaybackControllerFQID { get; set; }
        public Guid StreamId { get; set; }
        public bool UsingMulticast { get; set; }
        public bool Selected { get; set; }
        public bool EnableDigitalZoom { get; set; }
        public bool EnableMouseControlledPtz { get; set; }
        public bool EnableMousePtzEmbeddedHandler { get; set; }
        public bool EnableScrollWheel { get; set; }
        public bool EnableVisibleHeader { get; set; }
        public bool EnableVisibleCameraName { get; set; }
        public bool EnableVisibleLiveIndicator { get; set; }
        public bool EnableVisibleTimeStamp { get; set; }
        public bool MaintainImageAspectRatio { get; set; }
        public short ImageQuality { get; private set; }

        public void Initialize()
        {
            _connected = false;
            _live = false;
        }

        /// <summary>Grants the connection (ConnectionGranted 1) when CameraFQID names a camera of the site.</summary>
        public void Connect()
        {
            _connected = CameraFQID != null && Configuration.Instance.GetItem(CameraFQID.ObjectId, Kind.Camera) != null;
            ConnectResponseEvent?.Invoke(this, new ConnectResponseEventEventArgs { ConnectionGranted = _connected ? 1 : 0 });
            Invalidate();
        }

        public void StartLive()
        {
            _live = _connected;
            Invalidate();
        }

        public void Disconnect()
        {
            _connected = false;
            _live = false;
            Invalidate();
        }

        public void Close()
        {
            Disconnect();
        }

        public void SetImageQuality(short quality)
        {
            ImageQuality = quality;
        }

        public void SetOverlay(Bitmap bitmap, int layer, bool visible, bool scaleWithImage, bool scaleToFit, double transparency,
            DockStyle dockHorizontal, DockStyle dockVertical, double positionHorizontal, double positionVertical)
        {
            ClearOverlay(layer);
            if (visible)
                _overlays[layer] = new Bitmap(bitmap);
            Invalidate();
        }

        public void ClearOverlay(int layer)
        {
            Bitmap old;
            if (_overlays.TryGetValue(layer, out old))
            {
                old.Dispose();
                _overlays.Remove(layer);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Item camera = CameraFQID != null ? Configuration.Instance.GetItem(CameraFQID.ObjectId, Kind.Camera) : null;
            string name = camera != null ? camera.Name : "";
            Rectangle image = ClientRectangle;
            if (MaintainImageAspectRatio && Width * 3 > Height * 4)
                image = new Rectangle((Width - Height * 4 / 3) / 2, 0, Height * 4 / 3, Height);
            else if (MaintainImageAspectRatio)
                image = new Rectangle(0, (Height - Width * 3 / 4) / 2, Width, Width * 3 / 4);
            using (Brush b = new SolidBrush(_live ? Color.FromArgb(52, 64, 80) : Color.FromArgb(40, 40, 40)))
                g.FillRectangle(b, image);
            using (Font big = new Font(Font.FontFamily, 14f, FontStyle.Bold))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(name + (camera == null ? "" : _live ? "\nlive" : "\nno connection"), big, Brushes.Gainsboro, image, center);
            if (EnableVisibleHeader)
            {
                g.FillRectangle(Brushes.Black, 0, 0, Width, 20);
                string header = (EnableVisibleCameraName ? name : "") + (EnableVisibleTimeStamp ? "  " + DateTime.Now.ToString("T") : "");
                string level;
                if (EnvironmentManager.Instance.EnvironmentOptions.TryGetValue("PlayerDiagnosticLevel", out level) && level == "2")
                    header += "  " + (_live ? "live stream" : "no stream") + ", quality " + ImageQuality;
                g.DrawString(header, Font, Brushes.White, 22, 3);
                if (EnableVisibleLiveIndicator)
                    g.FillEllipse(_live ? Brushes.LimeGreen : Brushes.Gray, 5, 4, 12, 12);
            }
            foreach (Bitmap overlay in _overlays.Values)
                g.DrawImage(overlay, image.X, image.Y + (EnableVisibleHeader ? 20 : 0));
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ClickEvent?.Invoke(this, e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            DoubleClickEvent?.Invoke(this, e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Right)
                RightClickEvent?.Invoke(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MouseMoveEvent?.Invoke(this, e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            MouseLeaveEvent?.Invoke(this, e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            MouseHoverEvent?.Invoke(this, e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            MouseScrollWheelEvent?.Invoke(this, e);
        }
    }
}
