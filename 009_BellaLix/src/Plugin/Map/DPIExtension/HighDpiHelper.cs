using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.DPIExtension
{
    /// <summary>
    /// Scale of a control's screen against 96 dpi (1 at 100 percent, 1.5 at 150 percent), and the
    /// enlarging of button and picture images by that scale. Below or at 100 percent the images
    /// are left as they are.
    /// </summary>
    public static class HighDpiHelper
    {
        public static float GetDpiScale(Control control, bool horizontal)
        {
            using (Graphics graphics = control.CreateGraphics())
            {
                return (horizontal ? graphics.DpiX : graphics.DpiY) / 96f;
            }
        }

        public static void AdjustControlImagesDpiScale(Control container)
        {
            float scale = GetDpiScale(container, true);
            if (scale <= 1)
            {
                return;
            }
            foreach (Control control in container.Controls)
            {
                if (control is Button)
                {
                    AdjustButtonImageDpiScale((Button)control, scale);
                }
                else if (control is PictureBox && ((PictureBox)control).Image != null)
                {
                    ((PictureBox)control).Image = scaleImage(((PictureBox)control).Image, scale);
                }
                AdjustControlImagesDpiScale(control);
            }
        }

        public static void AdjustButtonImageDpiScale(Button button, float scale)
        {
            if (scale <= 1)
            {
                return;
            }
            if (button.Image != null)
            {
                button.Image = scaleImage(button.Image, scale);
            }
            if (button.BackgroundImage != null)
            {
                button.BackgroundImage = scaleImage(button.BackgroundImage, scale);
            }
        }

        private static Image scaleImage(Image image, float scale)
        {
            return new Bitmap(image, new Size((int)(image.Width * scale), (int)(image.Height * scale)));
        }
    }
}
