/*
 * Makes windows owned by the client's main window: WinForms forms get a Win32 owner set through
 * SetWindowLong, WPF windows through their Owner property. Every failure is swallowed, leaving the
 * window unowned.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace BellaLix.MIPPlugin.SmartDisplayControl
{
    public static class WindowOwnerHelper
    {
        /// <summary>
        /// SetWindowLongPtr is exported only by 64-bit user32, so SetOwner picks between the two
        /// entry points by pointer size.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern int SetWindowLongPtr(HandleRef hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        public static void tryAssignToMainForm(System.Windows.Forms.Form toAssign)
        {
            try
            {
                // Finds the main window through the process's main window handle and its
                // HwndSource; if that handle is not hosted by WPF or its root visual is not a
                // Window, the attempt ends silently.
                System.Windows.Window mainWindow = HwndSource.FromHwnd(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle).RootVisual as System.Windows.Window;
                WindowOwnerHelper.SetOwner(toAssign, mainWindow);
            }
            catch (Exception)
            {
            }
        }

        public static void SetOwnerMainWindow(System.Windows.Window toAssign)
        {
            try
            {
                // Application.Current is null when no WPF application object exists; the resulting
                // exception is caught and the window stays unowned.
                System.Windows.Window mainWindow = System.Windows.Application.Current.MainWindow;
                toAssign.Owner = mainWindow;
            }
            catch (Exception)
            {

            }
        }
        private static void SetOwner(Form form, Window owner)
        {
            try
            {
                WindowInteropHelper helper = new WindowInteropHelper(owner);
                // GWL_HWNDPARENT (-8) passed to SetWindowLong sets a top-level window's owner
                // rather than its parent.
                int GWL_HWNDPARENT = (-8);

                if (System.IntPtr.Size == 4)
                {
                    WindowOwnerHelper.SetWindowLong(new HandleRef(form, form.Handle), GWL_HWNDPARENT, helper.Handle.ToInt32());
                }
                else if (System.IntPtr.Size == 8)
                {
                    WindowOwnerHelper.SetWindowLongPtr(new HandleRef(form, form.Handle), GWL_HWNDPARENT, helper.Handle.ToInt32());
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
