using System;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartRC.Background;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// The Active Image tile (WinForms): the image of the view item with its layout, and the
    /// camera label on top.
    /// </summary>
    public class ActiveImageViewItemUserControl : VideoOS.Platform.Client.ViewItemUserControl
    {
        private readonly ActiveImageViewItemManager _viewItemManager;

        public ActiveImageViewItemUserControl(ActiveImageViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
            BackColor = Color.Black;
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public override void Init()
        {
            _viewItemManager.PropertyChangedEvent += viewItemManager_PropertyChangedEvent;
            showImage();
        }

        public override void Close()
        {
            _viewItemManager.PropertyChangedEvent -= viewItemManager_PropertyChangedEvent;
        }

        private void viewItemManager_PropertyChangedEvent(object sender, EventArgs e)
        {
            showImage();
        }

        private void showImage()
        {
            Image shown = BackgroundImage;
            try
            {
                BackgroundImage = string.IsNullOrEmpty(_viewItemManager.ImagePath) ? null : new Bitmap(_viewItemManager.ImagePath);
                BackgroundImageLayout = _viewItemManager.ImgLayout == null ? ImageLayout.Center : _viewItemManager.ImageLayout;
            }
            catch (Exception ex)
            {
                BackgroundImage = null;
                Logging.Logging.getLoggingInstance().printOut("Active image " + _viewItemManager.ImagePath + ": " + ex.Message);
            }
            shown?.Dispose();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            CameraLabel label = _viewItemManager.CameraLabel;
            if (label == null || string.IsNullOrEmpty(label.LabelText))
                return;
            using (Font font = new Font(label.FontType, label.FontSize, label.FontStyle))
            using (Brush background = new SolidBrush(label.LabelBackColor))
            using (Brush text = new SolidBrush(label.LabelColor))
            {
                // Anchored as in the WPF tile: the position is the offset from the aligned edges.
                SizeF size = e.Graphics.MeasureString(label.LabelText, font);
                string alignment = label.Alignment.ToString();
                float x = alignment.EndsWith("LEFT") ? label.LabelPosition.X : alignment.EndsWith("RIGHT") ? Width - size.Width - label.LabelPosition.X : (Width - size.Width) / 2;
                float y = alignment.StartsWith("TOP") ? label.LabelPosition.Y : Height - size.Height - label.LabelPosition.Y;
                e.Graphics.FillRectangle(background, x, y, size.Width, size.Height);
                e.Graphics.DrawString(label.LabelText, font, text, x, y);
            }
        }
    }
}
