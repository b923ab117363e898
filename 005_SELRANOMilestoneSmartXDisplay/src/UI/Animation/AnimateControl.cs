using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VideoOS.Platform.Client;

namespace SELRANO.Milestone.SmartXDisplay.UI.Animation
{
    /// <summary>
    /// Fades tool panels and viewers in and out with the Windows AnimateWindow call; elsewhere the
    /// control is only shown or hidden.
    /// </summary>
    public static class AnimateControl
    {
        private const int AW_HIDE = 0x00010000;
        private const int AW_ACTIVATE = 0x00020000;
        private const int ANIMATION_TIME = 200;

        [DllImport("user32.dll")]
        private static extern bool AnimateWindow(IntPtr hWnd, int dwTime, int dwFlags);

        /// <summary>
        /// Shows a hidden panel and hides a shown one.
        /// </summary>
        public static void AnimateToolPanel(Control control)
        {
            animate(control, !control.Visible);
        }

        /// <summary>
        /// Fades a viewer in.
        /// </summary>
        public static void AnimateImageViewer(ImageViewerControl imageViewer)
        {
            animate(imageViewer, true);
        }

        private static void animate(Control control, bool show)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                AnimateWindow(control.Handle, ANIMATION_TIME, (int)AnimateWindowStyle.AW_BLEND | (show ? AW_ACTIVATE : AW_HIDE));
            }
            control.Visible = show;
        }
    }
}
