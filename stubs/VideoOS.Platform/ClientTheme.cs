// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Drawing;

namespace VideoOS.Platform
{
    /// <summary>The Smart Client's colours (the dark theme).</summary>
    public class ClientTheme
    {
        public Color BackgroundColor { get; set; } = Color.FromArgb(44, 44, 44);
        public Color TextColor { get; set; } = Color.Gainsboro;
        public Color GradientStopColor { get; set; } = Color.FromArgb(60, 60, 60);
        public Color TitleBarGradientStartColor { get; set; } = Color.FromArgb(30, 30, 30);
        public Color TitleBarGradientStopColor { get; set; } = Color.FromArgb(50, 50, 50);
        public Color TitleBarTextColor { get; set; } = Color.White;
    }
}
