using System.Drawing;
using Point = System.Windows.Point;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    /// <summary>
    /// Converts between WPF's device-independent units (1/96 inch) and the screen's pixels.
    /// </summary>
    public static class MouseUtilities
    {
        /// <summary>Screen pixels per device-independent unit, e.g. 1.5 at 144 dpi.</summary>
        public static double DpiScale
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    return g.DpiX / 96.0;
                }
            }
        }

        /// <summary>A point in device-independent units as screen pixels.</summary>
        public static Point GetScaledPoint(Point point)
        {
            double scale = DpiScale;
            return new Point(point.X * scale, point.Y * scale);
        }

        /// <summary>The cursor position in device-independent units, as Window.Left/Top take it.</summary>
        public static Point GetScaledCursorPos()
        {
            System.Drawing.Point pos = System.Windows.Forms.Cursor.Position;
            double scale = DpiScale;
            return new Point(pos.X / scale, pos.Y / scale);
        }
    }
}
