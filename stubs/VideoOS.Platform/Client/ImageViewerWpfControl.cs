// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    /// <summary>The client's video tile (WPF). The stand-in shows no video: it keeps what it was asked to show and the overlays set on it.</summary>
    public class ImageViewerWpfControl : System.Windows.Controls.UserControl, IDisposable
    {
        private readonly Dictionary<int, Bitmap> _overlays = new Dictionary<int, Bitmap>();

        public ImageViewerWpfControl(WindowInformation windowInformation)
        {
            WindowInformation = windowInformation;
        }

        public WindowInformation WindowInformation { get; private set; }
        public FQID CameraFQID { get; set; }
        public FQID PlaybackControllerFQID { get; set; }
        public bool EnableVisibleHeader { get; set; }
        public bool EnableMouseControlledPtz { get; set; }
        public bool EnableDigitalZoom { get; set; }
        public bool EnableMousePtzEmbeddedHandler { get; set; }
        public bool Selected { get; set; }
        public bool IsConnected { get; private set; }
        public bool IsLive { get; private set; }

        public void Initialize() { }
        public void Connect() { IsConnected = true; }
        public void Disconnect() { IsConnected = false; IsLive = false; }
        public void StartLive() { IsLive = true; }
        public void Close() { Disconnect(); }
        public void Dispose() { Close(); }

        public void SetOverlay(Bitmap bitmap, int layer, bool visible, bool resizable, bool scaleWithImage, double alpha, System.Windows.VerticalAlignment verticalAlignment, System.Windows.HorizontalAlignment horizontalAlignment, double horizontalOffset, double verticalOffset)
        {
            lock (_overlays)
                _overlays[layer] = bitmap;
        }

        public void ClearOverlay(int layer)
        {
            lock (_overlays)
                _overlays.Remove(layer);
        }
    }
}
