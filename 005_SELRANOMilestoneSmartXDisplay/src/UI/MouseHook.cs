using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SELRANO.Milestone.SmartXDisplay.UI
{
    /// <summary>
    /// Global low-level mouse hook (Windows WH_MOUSE_LL) raising MouseLeftDown and MouseLeftUp for
    /// the left button anywhere on the desktop. Start installs it once, stop removes it. Where there
    /// is no Windows hook (Mono on Linux) Start does nothing.
    /// </summary>
    public static class MouseHook
    {
        public static event EventHandler MouseLeftDown;
        public static event EventHandler MouseLeftUp;

        private const int WH_MOUSE_LL = 14;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;

        private delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        // Kept in a field so the garbage collector leaves the callback alive while hooked.
        private static LowLevelMouseProc _proc = HookCallback;
        private static IntPtr _hookID = IntPtr.Zero;

        public static void Start()
        {
            if (_hookID != IntPtr.Zero || Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            using (ProcessModule module = Process.GetCurrentProcess().MainModule)
            {
                _hookID = SetWindowsHookEx(WH_MOUSE_LL, _proc, GetModuleHandle(module.ModuleName), 0);
            }
        }

        public static void stop()
        {
            if (_hookID != IntPtr.Zero)
            {
                UnhookWindowsHookEx(_hookID);
                _hookID = IntPtr.Zero;
            }
        }

        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                if ((int)wParam == WM_LBUTTONDOWN && MouseLeftDown != null)
                {
                    MouseLeftDown(null, EventArgs.Empty);
                }
                else if ((int)wParam == WM_LBUTTONUP && MouseLeftUp != null)
                {
                    MouseLeftUp(null, EventArgs.Empty);
                }
            }
            return CallNextHookEx(_hookID, nCode, wParam, lParam);
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
    }
}
