using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace AlneNexUpdateApplication
{
    /// <summary>
    /// Closes the dialog boxes (window class "#32770") that a process opens, for a given time, so
    /// a silent uninstaller does not wait for a click.
    /// </summary>
    public static class ProcessDialogCloser
    {
        private const uint WM_CLOSE = 0x0010;

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public static void AutoCloseDialogs(int processId, int milliseconds)
        {
            Task.Run(async () =>
            {
                DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
                while (DateTime.Now < end)
                {
                    EnumWindows((hWnd, lParam) =>
                    {
                        uint pid;
                        GetWindowThreadProcessId(hWnd, out pid);
                        StringBuilder className = new StringBuilder(256);
                        GetClassName(hWnd, className, className.Capacity);
                        if (pid == processId && IsWindowVisible(hWnd) && className.ToString() == "#32770")
                            PostMessage(hWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                        return true;
                    }, IntPtr.Zero);
                    await Task.Delay(500);
                }
            });
        }
    }
}
