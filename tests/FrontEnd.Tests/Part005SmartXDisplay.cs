using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay;
using SELRANO.Milestone.SmartXDisplay.UI;
using SELRANO.Milestone.SmartXDisplay.UI.Menu;
using VideoOS.Platform.Client;
using Xunit;
using Settings = SELRANO.Milestone.SmartXDisplay.Properties.Settings;

namespace FrontEnd.Tests
{
    /// <summary>
    /// 005 as it starts: Program.Main on a UI thread of its own, logging in to the host stand-in's
    /// site (user operator, password operator). A timer on that thread answers the dialogs and,
    /// once the main form is up, runs the test's steps, then closes the program.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part005SmartXDisplay
    {
        const string Entrance = "20000000-0000-0000-0000-000000000001";
        const string Parking = "20000000-0000-0000-0000-000000000002";

        public Part005SmartXDisplay()
        {
            Settings s = Settings.Default;
            s.IsUpdated = true;
            s.ServerUrl = "127.0.0.1";
            s.AuthenticationType = "Basic";
            s.UserName = "operator";
            s.Password = ConfigHelper.Encrypt("operator");
            s.LayoutConfigurationPath = Path.Combine(Environment.CurrentDirectory, "Configuration", "VideoLayouts.xml");
            // The last wall: layout 2 (two tiles side by side), listed right tile first.
            s.CurrentDisplayed = "<videowallcommand><systeminit request=\"live\" /><matrixcommand videolayout=\"2\" viewname=\"last\">" +
                "<viewItem type=\"camera\" id=\"" + Parking + "\" name=\"Camera Parking\" index=\"1\" />" +
                "<viewItem type=\"camera\" id=\"" + Entrance + "\" name=\"Camera Entrance\" index=\"0\" />" +
                "</matrixcommand></videowallcommand>";
            s.UsePasswordProtection = false;
            s.PasswordProtectionHash = "";
            s.ShowHeader = s.ShowCameraName = s.ShowLiveIndicator = true;
            s.IsFullScreen = false;
            s.Save();
        }

        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        internal static List<Panel> Tiles(SmartXDisplayForm form)
        {
            return Field<List<Panel>>(Field<VideoLayoutControl>(form, "videoLayoutControl"), "tiles");
        }

        internal static ImageViewerControl ViewerIn(Panel tile)
        {
            return tile.Controls.OfType<ImageViewerControl>().Single();
        }

        /// <summary>The tray icon's click, as the icon calls it.</summary>
        static void ClickTray(SmartXDisplayForm form)
        {
            form.BeginInvoke(new MethodInvoker(() => Call(form, "_ConfigurationToolStripMenuItem_Click", form, EventArgs.Empty)));
        }

        /// <summary>A step's client (a loopback peer on a thread of its own) is waited for before the next step.</summary>
        internal static Task Client;

        internal static void RunMain(Action<Form> onDialog, params Action<SmartXDisplayForm>[] steps)
        {
            Client = null;
            Exception error = null;
            SmartXDisplayForm shown = null;
            var thread = new Thread(() =>
            {
                // Mono starts a timer only on a thread that already has a message queue.
                new Control().CreateControl();
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                int idle = 0, step = 0;
                timer.Tick += (sender, e) =>
                {
                    try
                    {
                        Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
                        Form dialog = open.FirstOrDefault(f => f is CustomMenuForm || f is PasswordForm || f is ConfigurationForm);
                        SmartXDisplayForm main = open.OfType<SmartXDisplayForm>().FirstOrDefault();
                        if (dialog != null)
                        {
                            idle = 0;
                            onDialog(dialog);
                        }
                        else if (main != null && (Client == null || Client.IsCompleted) && ++idle > 2)
                        {
                            shown = main;
                            idle = 0;
                            if (step < steps.Length)
                                steps[step++](main);
                            else
                            {
                                timer.Stop();
                                main.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        timer.Stop();
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                            f.Dispose();
                    }
                };
                timer.Start();
                typeof(SmartXDisplayForm).Assembly.EntryPoint.Invoke(null, null);
                // Mono leaves the tray icon out of the form's components; gone now, it is not finalized later.
                if (shown != null)
                    Field<NotifyIcon>(shown, "_NotifyIcon").Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000), "the program did not end");
            if (error != null)
                throw new Exception("step failed", error);
        }

        [Theory]
        [InlineData("127.0.0.1", "Basic", "operator", true)]
        [InlineData("https://127.0.0.1:80", "Negotiate", "operator", true)]
        [InlineData("127.0.0.1", "Basic", "wrong", false)]
        public void StartupLogsInAndRestoresTheLastWallElseOpensTheConfigurationPath(string url, string authentication, string password, bool loggedIn)
        {
            Settings.Default.ServerUrl = url;
            Settings.Default.AuthenticationType = authentication;
            Settings.Default.Password = ConfigHelper.Encrypt(password);
            Settings.Default.Save();
            var dialogs = new List<string>();
            string title = null;
            List<string> cameras = null;
            bool leftToRight = false;

            RunMain(dialog =>
            {
                dialogs.Add(dialog.GetType().Name);
                if (dialog is CustomMenuForm)
                    Field<Button>(dialog, "btnOptions").PerformClick();
                else
                    Field<Button>(dialog, "btnCancel").PerformClick();
            }, form =>
            {
                title = form.Text;
                List<Panel> tiles = Tiles(form);
                cameras = tiles.Select(t => t.Controls.OfType<ImageViewerControl>().Select(v => v.CameraFQID.ObjectId.ToString()).SingleOrDefault()).ToList();
                leftToRight = tiles.Count == 2 && tiles[0].Right <= tiles[1].Left;
            });

            Assert.StartsWith("Smart X-Display on port: ", title);
            if (loggedIn)
            {
                Assert.Empty(dialogs);
                Assert.Equal(new[] { Entrance, Parking }, cameras);
                Assert.True(leftToRight);
                Assert.Contains(Parking, Settings.Default.CurrentDisplayed);
            }
            else
            {
                // The menu opens; its Options button leads to the configuration form.
                Assert.Equal(new[] { "CustomMenuForm", "ConfigurationForm" }, dialogs);
                Assert.Empty(cameras);
            }
        }

        [Fact]
        public void TrayMenuBehindThePasswordSetsTheViewersAndTheSettings()
        {
            // Protection on without a stored hash: the password is 12345.
            Settings.Default.UsePasswordProtection = true;
            Settings.Default.Save();
            var typed = new Queue<string>(new[] { "1234", "12345" });
            int menus = 0;
            bool indicator = true, cameraName = false;

            RunMain(dialog =>
            {
                if (dialog is PasswordForm)
                {
                    Field<TextBox>(dialog, "txtPassword").Text = typed.Dequeue();
                    Field<Button>(dialog, "btnOK").PerformClick();
                }
                else
                {
                    menus++;
                    ((CustomMenuForm)dialog).ShowIndicator = false;
                    dialog.Close();
                }
            },
            ClickTray,
            form => Assert.Equal(0, menus),
            ClickTray,
            form =>
            {
                ImageViewerControl viewer = ViewerIn(Tiles(form)[0]);
                indicator = viewer.EnableVisibleLiveIndicator;
                cameraName = viewer.EnableVisibleCameraName;
            });

            Assert.Equal(1, menus);
            Assert.False(indicator);
            Assert.True(cameraName);
            Assert.False(Settings.Default.ShowLiveIndicator);
            Assert.True(Settings.Default.ShowCameraName);
        }

        [Fact]
        public void ConfigurationFormStoresThePasswordEncryptedAndTheProtectionHash()
        {
            using (var form = new ConfigurationForm { PlainTextPassword = "secret" })
            {
                Field<TextBox>(form, "txtUserName").Text = "administrator";
                Field<TextBox>(form, "txtPassword").Text = "pa55";
                Field<CheckBox>(form, "chkPasswordProtection").Checked = true;
                form.Show();
                Field<Button>(form, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.Equal("administrator", Settings.Default.UserName);
            Assert.NotEqual("pa55", Settings.Default.Password);
            Assert.Equal("pa55", ConfigHelper.Decrypt(Settings.Default.Password));
            Assert.True(Settings.Default.UsePasswordProtection);
            // The form that asks for the password compares against the hash in this form.
            byte[] md5 = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes("secret"));
            Assert.Equal(Encoding.UTF8.GetString(md5), Settings.Default.PasswordProtectionHash);
        }

        [Fact]
        public void DoubleClickMaximisesATileAndRestoresItAndTheWindowBoundsAreSaved()
        {
            MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
            Panel left = null, right = null;
            System.Drawing.Rectangle before = System.Drawing.Rectangle.Empty;
            bool maximised = false, otherHidden = false;

            RunMain(dialog => dialog.Close(), form =>
            {
                left = Tiles(form)[0];
                right = Tiles(form)[1];
                before = left.Bounds;
                doubleClick.Invoke(ViewerIn(left), new object[] { EventArgs.Empty });
                maximised = left.Dock == DockStyle.Fill;
                otherHidden = !right.Visible;
                doubleClick.Invoke(ViewerIn(left), new object[] { EventArgs.Empty });
                form.Location = new System.Drawing.Point(30, 20);
            }, form =>
            {
                Assert.Equal(DockStyle.None, left.Dock);
                Assert.Equal(before, left.Bounds);
                Assert.True(right.Visible);
            });

            Assert.True(maximised);
            Assert.True(otherHidden);
            Assert.Equal(30, Settings.Default.LocationX);
            Assert.Equal(20, Settings.Default.LocationY);
        }
    }
}
