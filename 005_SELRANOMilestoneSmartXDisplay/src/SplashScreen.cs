using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SELRANO.Milestone.SmartXDisplay
{
    /// <summary>
    /// The start-up splash: runs on its own thread, so it keeps painting while the main form
    /// loads, and shows the status line the start-up writes until CloseForm. SetStatus and
    /// CloseForm do nothing when no splash is shown.
    /// </summary>
    public class SplashScreen : Form
    {
        static SplashScreen splashForm;
        static Thread splashThread;

        Label lblStatus;

        SplashScreen(string productName, string productVersion, Point location)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Location = location;
            Size = new Size(480, 270);
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.FromArgb(20, 30, 45);
            BackgroundImage = Properties.Resources.SplashSmartXDisplay;
            BackgroundImageLayout = ImageLayout.Stretch;

            Label lblProduct = new Label();
            lblProduct.Text = productName;
            lblProduct.Font = new Font("Arial", 24F, FontStyle.Bold);
            lblProduct.ForeColor = Color.White;
            lblProduct.BackColor = Color.Transparent;
            lblProduct.SetBounds(20, 70, 440, 45);

            Label lblVersion = new Label();
            lblVersion.Text = "Version " + productVersion;
            lblVersion.ForeColor = Color.LightGray;
            lblVersion.BackColor = Color.Transparent;
            lblVersion.SetBounds(24, 120, 440, 20);

            lblStatus = new Label();
            lblStatus.ForeColor = Color.White;
            lblStatus.BackColor = Color.Transparent;
            lblStatus.SetBounds(24, 235, 440, 20);

            Controls.Add(lblProduct);
            Controls.Add(lblVersion);
            Controls.Add(lblStatus);
        }

        /// <summary>
        /// Shows the splash with its top left corner at location and returns once it is on screen.
        /// </summary>
        public static void ShowSplashScreen(string productName, string productVersion, Point location)
        {
            if (splashForm != null)
            {
                return;
            }
            ManualResetEvent shown = new ManualResetEvent(false);
            splashThread = new Thread(() =>
            {
                splashForm = new SplashScreen(productName, productVersion, location);
                splashForm.Shown += (sender, e) => shown.Set();
                Application.Run(splashForm);
            });
            splashThread.IsBackground = true;
            splashThread.SetApartmentState(ApartmentState.STA);
            splashThread.Start();
            shown.WaitOne(10000);
        }

        public static void SetStatus(string status)
        {
            SplashScreen form = splashForm;
            if (form != null && form.IsHandleCreated)
            {
                form.BeginInvoke(new MethodInvoker(() => form.lblStatus.Text = status));
            }
        }

        public static void CloseForm()
        {
            SplashScreen form = splashForm;
            splashForm = null;
            if (form != null && form.IsHandleCreated)
            {
                form.BeginInvoke(new MethodInvoker(form.Close));
            }
        }
    }
}
