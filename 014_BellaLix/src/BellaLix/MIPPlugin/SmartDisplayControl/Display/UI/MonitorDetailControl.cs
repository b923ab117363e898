using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems;
using VideoOS.Platform;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    /// <summary>
    /// The preview shown over a tile: the display's status and the layout it shows, one box per
    /// view item with the camera (or item) in it. Layouts come in the displays' 1000 x 1000 space.
    /// A double click on a box of an X-Display switches that item to full screen and back.
    /// </summary>
    public class MonitorDetailControl : UserControl
    {
        private const double PreviewWidth = 320;
        private const double PreviewHeight = 180;

        private readonly Canvas _layout = new Canvas { Width = PreviewWidth, Height = PreviewHeight, Background = Brushes.Black, ClipToBounds = true };
        private readonly TextBlock _status = new TextBlock { Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) };
        private readonly DispatcherTimer _refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public MonitorDetailControl(Monitor monitor)
        {
            Monitor = monitor;
            Width = PreviewWidth + 8;
            Height = PreviewHeight + 48;
            AllowDrop = true;
            StackPanel panel = new StackPanel { Background = new SolidColorBrush(Color.FromRgb(40, 40, 40)) };
            panel.Children.Add(_status);
            panel.Children.Add(new Border { Margin = new Thickness(4), Child = _layout });
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel };
            _refreshTimer.Tick += (s, e) => updatePreview();
            _layout.MouseLeftButtonDown += Layout_MouseLeftButtonDown;
        }

        public Monitor Monitor { get; private set; }

        /// <summary>Asks for one longer grace period before the preview is hidden.</summary>
        public bool ExtendTimer { get; set; }

        /// <summary>True while something is dragged over the preview.</summary>
        public bool IsMouseDragOver { get; set; }

        public void Start()
        {
            updatePreview();
            _refreshTimer.Start();
        }

        public void Stop()
        {
            _refreshTimer.Stop();
        }

        public void updatePreview()
        {
            string view = string.IsNullOrEmpty(Monitor.CurrentDisplayedViewName) ? "" : "\n" + Monitor.CurrentDisplayedViewName;
            _status.Text = (string.IsNullOrEmpty(Monitor.StatusMessage) ? Monitor.Name : Monitor.StatusMessage) + view;

            _layout.Children.Clear();
            List<System.Drawing.Rectangle> rects = LayoutRectangles();
            List<object> items = Monitor.CurrentDisplayedCameras;
            for (int i = 0; i < rects.Count; i++)
            {
                Rect r = ToPreview(rects[i]);
                Rectangle box = new Rectangle { Width = Math.Max(1, r.Width - 2), Height = Math.Max(1, r.Height - 2), Stroke = Brushes.Gray, Fill = new SolidColorBrush(Color.FromRgb(25, 25, 25)) };
                Canvas.SetLeft(box, r.X + 1);
                Canvas.SetTop(box, r.Y + 1);
                _layout.Children.Add(box);
                TextBlock text = new TextBlock { Text = i < items.Count ? ItemText(items[i]) : "", Foreground = Brushes.White, FontSize = 9, TextWrapping = TextWrapping.Wrap, Width = Math.Max(1, r.Width - 6), IsHitTestVisible = false };
                Canvas.SetLeft(text, r.X + 3);
                Canvas.SetTop(text, r.Y + 3);
                _layout.Children.Add(text);
            }
        }

        /// <summary>
        /// The index of the layout box under a point given in screen pixels relative to this
        /// control, or -1 when the point is on no box.
        /// </summary>
        public int getScreenIndexOfPointInLayout(Point point)
        {
            double scale = MouseUtilities.DpiScale;
            Point onLayout = TranslatePoint(new Point(point.X / scale, point.Y / scale), _layout);
            List<System.Drawing.Rectangle> rects = LayoutRectangles();
            for (int i = 0; i < rects.Count; i++)
            {
                if (ToPreview(rects[i]).Contains(onLayout))
                    return i;
            }
            return -1;
        }

        /// <summary>The shown layout; the client's own screens show their view's layout.</summary>
        private List<System.Drawing.Rectangle> LayoutRectangles()
        {
            X_Display xDisplay = Monitor as X_Display;
            if (xDisplay != null)
                return new List<System.Drawing.Rectangle>(xDisplay.CurrentLayoutRectangles);
            if (Monitor.CurrentDisplayedSystemMonitorView != null && Monitor.CurrentDisplayedSystemMonitorView.Layout != null)
                return new List<System.Drawing.Rectangle>(Monitor.CurrentDisplayedSystemMonitorView.Layout);
            return new List<System.Drawing.Rectangle>();
        }

        private static Rect ToPreview(System.Drawing.Rectangle r)
        {
            return new Rect(r.X * PreviewWidth / 1000, r.Y * PreviewHeight / 1000, r.Width * PreviewWidth / 1000, r.Height * PreviewHeight / 1000);
        }

        private static string ItemText(object item)
        {
            PresetCam cam = item as PresetCam;
            if (cam != null)
            {
                Item camera = VideoOS.Platform.Configuration.Instance.GetItem(cam.CameraGuid, Kind.Camera);
                return camera != null ? camera.Name : cam.CameraGuid.ToString();
            }
            if (item is CarrousselViewItem)
                return "Carroussel";
            SpecialViewItem special = item as SpecialViewItem;
            if (special != null)
                return string.IsNullOrEmpty(special.Label.LabelText) ? special.WebSiteUrl : special.Label.LabelText;
            return item != null ? item.ToString() : "";
        }

        private void Layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            X_Display xDisplay = Monitor as X_Display;
            if (e.ClickCount != 2 || xDisplay == null)
                return;
            int index = getScreenIndexOfPointInLayout(MouseUtilities.GetScaledPoint(e.GetPosition(this)));
            if (index >= 0)
                xDisplay.sendRpcCommandToggleFullscreenItem(index);
        }
    }
}
