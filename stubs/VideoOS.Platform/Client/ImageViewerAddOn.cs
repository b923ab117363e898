// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// The client's handle on one camera tile: which camera, in which window and place, and the
    /// overlays plug-ins put on it. The stand-in's tile shows a plain frame with the camera's name.
    /// </summary>
    public class ImageViewerAddOn
    {
        private readonly Dictionary<int, Bitmap> _overlays = new Dictionary<int, Bitmap>();
        private readonly Dictionary<Guid, object> _activeElements = new Dictionary<Guid, object>();

        internal ImageViewerAddOn(FQID cameraFQID, FQID windowFQID, int layoutIndex, Size size)
        {
            CameraFQID = cameraFQID;
            WindowFQID = windowFQID;
            LayoutIndex = layoutIndex;
            Size = size;
        }

        public FQID CameraFQID { get; private set; }
        public FQID WindowFQID { get; private set; }
        public int LayoutIndex { get; private set; }
        public Size Size { get; private set; }

        /// <summary>The overlay layers set so far.</summary>
        public IEnumerable<int> OverlayLayers
        {
            get { lock (_overlays) return new List<int>(_overlays.Keys); }
        }

        public Bitmap GetCurrentDisplayedImageAsBitmap()
        {
            Item camera = Configuration.Instance.GetItem(CameraFQID);
            Bitmap frame = new Bitmap(Size.Width, Size.Height);
            using (Graphics g = Graphics.FromImage(frame))
            using (Font font = new Font(FontFamily.GenericSansSerif, 24f))
            {
                g.Clear(Color.DimGray);
                g.DrawString(camera != null ? camera.Name : "", font, Brushes.White, 20f, 20f);
            }
            return frame;
        }

        public void SetOverlay(Bitmap bitmap, int layer, bool visible, bool resizable, bool scaleWithImage, double alpha, System.Windows.Forms.DockStyle horizontalDock, System.Windows.Forms.DockStyle verticalDock, double horizontalOffset, double verticalOffset)
        {
            lock (_overlays)
                _overlays[layer] = new Bitmap(bitmap);
            Item camera = Configuration.Instance.GetItem(CameraFQID);
            EnvironmentManager.Instance.Log(false, "SmartClient", "Overlay layer " + layer + " (" + bitmap.Width + "x" + bitmap.Height + ") set on " + (camera != null ? camera.Name : "camera") + " at view item " + LayoutIndex);
        }

        public Guid ActiveElementsOverlayAdd(List<System.Windows.FrameworkElement> elements, ActiveElementsOverlayRenderParameters renderParameters)
        {
            Guid id = Guid.NewGuid();
            lock (_activeElements)
                _activeElements[id] = elements;
            return id;
        }
    }
}
