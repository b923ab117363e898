/*
 * Starts the application by setting up Windows Forms rendering and initializing the VideoOS
 * platform SDK for client use with ActiveX turned off. It then shows a splash screen at the saved
 * location and runs SmartXDisplayForm as the main form.
 */
using System;
using System.Windows.Forms;
using VideoOS.Platform;

namespace SELRANO.Milestone.SmartXDisplay
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The SDK environment, its UI environment and the client control are initialized
            // before the environment options and mode are set, and before any form is created.
            VideoOS.Platform.SDK.Environment.Initialize();
            VideoOS.Platform.SDK.UI.Environment.Initialize();
            VideoOS.Platform.Client.ClientControl.Instance.Init();
            VideoOS.Platform.EnvironmentManager.Instance.EnvironmentOptions["UseActiveX"] = "No";
            VideoOS.Platform.EnvironmentManager.Instance.Mode = Mode.ClientSetup;
            //Display the cool splash screen!
            System.Drawing.Point splashAtPoint = new System.Drawing.Point(Properties.Settings.Default.LocationX, Properties.Settings.Default.LocationY);
            SplashScreen.ShowSplashScreen(Application.ProductName, Application.ProductVersion, splashAtPoint);

            // Run blocks until the main form closes, and the program ends when it returns.
            Application.Run(new SmartXDisplayForm());
        }
    }
}
