using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper;

namespace SELRANO.BrateVik.Common.Tunnel
{
    /// <summary>
    /// Screen capture for the screenshot, stream and tunnel screenshot commands. Internal, so it
    /// never hides the WinForms Screen for another assembly.
    /// </summary>
    internal static class Screen
    {
        /// <summary>
        /// Captures the screen (index as SystemScreens orders them; an unknown index gives the
        /// primary screen), optionally with the mouse pointer, scaled to fit width x height with
        /// the aspect kept, as JPEG of the given quality (0-100).
        /// </summary>
        internal static byte[] CaptureJpegBytes(int width, int height, bool cursor, int screenIndex, long quality)
        {
            Rectangle bounds = SystemScreens.getScreenByIndex(screenIndex).Bounds;
            using (Bitmap capture = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(capture))
                {
                    g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                    if (cursor)
                    {
                        try
                        {
                            Point position = System.Windows.Forms.Cursor.Position;
                            if (bounds.Contains(position))
                            {
                                Rectangle cursorBounds = new Rectangle(new Point(position.X - bounds.X, position.Y - bounds.Y), System.Windows.Forms.Cursors.Default.Size);
                                System.Windows.Forms.Cursors.Default.Draw(g, cursorBounds);
                            }
                        }
                        catch (Exception)
                        {
                            // no pointer where the system offers none
                        }
                    }
                }

                double scale = Math.Min((double)Math.Max(1, width) / bounds.Width, (double)Math.Max(1, height) / bounds.Height);
                int w = Math.Max(1, (int)(bounds.Width * scale));
                int h = Math.Max(1, (int)(bounds.Height * scale));
                using (Bitmap scaled = new Bitmap(w, h, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(scaled))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g.DrawImage(capture, 0, 0, w, h);
                    }
                    ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (EncoderParameters parameters = new EncoderParameters(1))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, Math.Max(0L, Math.Min(100L, quality)));
                        scaled.Save(ms, jpeg, parameters);
                        return ms.ToArray();
                    }
                }
            }
        }
    }
}
