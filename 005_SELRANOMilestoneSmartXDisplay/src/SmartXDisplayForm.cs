/*
 * Runs a full-window video wall on the VideoOS platform. It logs into a site tree, shows camera,
 * carousel, HTML and empty-label tiles in a custom layout, and reacts to commands that arrive over
 * the network. Monitor_Load reads the persisted settings, builds the layout control and its panel,
 * starts a CommandServer and logs in. It then either replays the view saved on the last run or
 * opens the configuration menu. A live-viewing command replaces _CommandItem and becomes viewers
 * through fireShowCommand, _ShowCamerasEventHandler, showCamerasOnLayout and addViewersToPane, and
 * it is written to file so the next start can restore it. Remote procedure calls and the
 * password-gated menu change the header, border, full-screen, audio and playback state, and each
 * change is saved to application settings.
 */
namespace SELRANO.Milestone.SmartXDisplay
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using SELRANO.Milestone.SmartXDisplay.CommandListener;
    using SELRANO.Milestone.SmartXDisplay.InstallationConfig;
    using SELRANO.Milestone.SmartXDisplay.UI;
    using SELRANO.Milestone.SmartXDisplay.UI.Menu;
    using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
    using VideoOS.Platform;
    using VideoOS.Platform.Client;
    using VideoOS.Platform.Login;
    using VideoOS.Platform.Messaging;
    using VideoOS.Platform.SDK;
    using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
    using SELRANO.Milestone.SmartXDisplay.CurrentDisplayedControl;
    using System.Net.NetworkInformation;
    using SELRANO.Milestone.SmartXDisplay.Carroussel;
    using System.Reflection;
    /// <summary>
    /// SmartXDisplayForm
    /// </summary>
    public partial class SmartXDisplayForm : Form
    {

        #region Variables

        /// <summary>
        /// Layouts read from XML while the configuration loads; getLayoutById searches this list by
        /// ID.
        /// </summary>
        private List<CustomLayout> layoutList;
        /// <summary>
        /// A single layout control reused for every view; addViewersToPane detaches it from
        /// viewerPane, rebuilds its base and attaches it again.
        /// </summary>
        private VideoLayoutControl videoLayoutControl;
        /// <summary>
        /// Listener for external commands; its live-viewing and remote-procedure events are routed
        /// into this form, and Dispose and openOptionsDialog stop it.
        /// </summary>
        private CommandServer _CommandServer;
        private LiveViewingCommandItem _CommandItem = new LiveViewingCommandItem("", -1, new List<Object>(), -1); // empty wall until one is shown
        /// <summary>
        /// The last command with no time limit (TimeToShow zero or less); showTimer_Tick and the
        /// "restore" remote call replay it.
        /// </summary>
        private LiveViewingCommandItem _StoredCommandItem;
        /// <summary>
        /// Created once in Monitor_Load and reused for every opening; showMenuForm only brings it
        /// forward when it is already visible.
        /// </summary>
        private CustomMenuForm contextMenuForm;
        private Panel viewerPane;

        private bool isFullScreen;

        /// <summary>
        /// Image viewer controls in the same order as _CommandItem.ViewItems, so index i of both
        /// lists is the same tile; each control's Tag holds its view item, and many handlers branch
        /// on that Tag's type.
        /// </summary>
        private List<Control> viewerList;

        /// <summary>
        /// Camera items keyed by display name; when two cameras share a name, the first one found
        /// is kept.
        /// </summary>
        private Hashtable cameraNameListHashtable;
        /// <summary>
        /// Camera items keyed by object Guid; getCameraObject tries this table before the name
        /// table.
        /// </summary>
        private Hashtable cameraIdListHashtable;
        /// <summary>
        /// Number of non-null view items in the current command, counted again from zero on each
        /// layout build.
        /// </summary>
        private int activeCameraCount;

        private bool reconnectingTimerRunning;
        private System.Threading.Timer _tryReconnectTimer;
        /// <summary>
        /// Audio player controls keyed by viewer DisplayIndex, so a slot reuses its control instead
        /// of getting a second one; audioList holds the same controls so they can be closed in one
        /// pass.
        /// </summary>
        private Hashtable audioVideoHash;
        private List<AudioPlayerControl> audioList;

        private bool usePasswordProtection;
        /// <summary>
        /// UTF-8 text of an MD5 digest, built the same way openMainConfigurationForm builds the
        /// digest of the entered password so the two can be compared as strings.
        /// </summary>
        private string hashedPassword;

        private object tokenChangedMessageReceiver;

        private bool isMulticast;
        private bool isGenericAudio;

        /// <summary>
        /// True while this form has hidden the cursor; it keeps Cursor.Hide and Cursor.Show paired,
        /// because Windows counts hide and show calls.
        /// </summary>
        private bool hideCursor;
        CredentialCache _credentialCache;

        /// <summary>
        /// The four dual-stream settings are read in loadApplicationConfiguration and handed only
        /// to the VideoLayoutControl constructor.
        /// </summary>
        private bool useDualStream;
        private bool useOtherStreamForRule;
        private int useDualStreamLessThenXCameras;
        private int useDualStreamWiderThenXPercentage;

        private string serverAddress = "";
        private string username = "";
        private string password = "";
        /// <summary>
        /// Only "Basic" or "Negotiate" are produced; every other stored type falls back to
        /// Negotiate.
        /// </summary>
        private string authentificationType = "Negotiate";

        /// <summary>
        /// True from construction until the first view is built or loadLastView ends; while it is
        /// set, bounds are not saved and the splash screen is updated and closed.
        /// </summary>
        private bool isStartup = true;
        private bool isHardwareAccelerationUsed = true;

        /// <summary>
        /// Created when the first timed command arrives; it is a WinForms timer, so its Tick runs
        /// on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer showTimer;

        private bool vJoy;

        /// <summary>
        /// Raised by fireShowCommand; Monitor_Load subscribes _ShowCamerasEventHandler as the
        /// handler that builds the wall.
        /// </summary>
        public event EventHandler _ShowCamerasHandler;
        #endregion

        /// <summary>
        /// SmartXDisplayForm
        /// </summary>
        public SmartXDisplayForm()
        {
            // The settings upgrade runs once. While IsUpdated is false, values from the previous
            // install are pulled in with Upgrade and the flag is set. The stored password is then
            // encrypted and Conv is cleared so loadMilestoneAccessSettings does not encrypt it a
            // second time, and settings of other versions are deleted. Any failure is ignored so
            // the form is still built.
            try
            {
                if (!SmartXDisplay.Properties.Settings.Default.IsUpdated)
                {
                    SmartXDisplay.Properties.Settings.Default.Upgrade();
                    SmartXDisplay.Properties.Settings.Default.Save();
                    SmartXDisplay.Properties.Settings.Default.IsUpdated = true;
                    SmartXDisplay.Properties.Settings.Default.Save();
                    String pass = SmartXDisplay.Properties.Settings.Default.Password;
                    SmartXDisplay.Properties.Settings.Default.Password = ConfigHelper.Encrypt(pass);
                    SmartXDisplay.Properties.Settings.Default.Conv = false;
                    SmartXDisplay.Properties.Settings.Default.Save();
                    ConfigHelper.DeleteOldSettings(Assembly.GetExecutingAssembly().GetName().Version);
                }
            }
            catch (Exception)
            {

            }
            SplashScreen.SetStatus("Loading components...");
            InitializeComponent();
            // Created here so the cursor timer and later handlers can iterate it before any view
            // is shown.
            if (viewerList == null)
            {
                viewerList = new List<Control>();
            }
            // The idle window is five seconds and is checked by timer_MouseHide_Tick, which the
            // designer sets to run every 500 ms; the timer starts here, before Load.
            TimeoutToHide = TimeSpan.FromSeconds(5);
            timer_MouseHide.Start();
        }

        #region Load gui
        public TimeSpan TimeoutToHide { get; private set; }
        /// <summary>
        /// Starts at DateTime.MinValue, so unless a move is recorded first, the first timer tick
        /// already sees more than five idle seconds and hides the cursor.
        /// </summary>
        public DateTime LastMouseMove { get; private set; }
        void Monitor_Load(object sender, EventArgs e)
        {
            audioVideoHash = new Hashtable();
            audioList = new List<AudioPlayerControl>();
            contextMenuForm = new CustomMenuForm();

            SplashScreen.SetStatus("Loading configuration...");
            // Must run first: it fills the credential, multicast, audio, hardware and dual-stream
            // fields used below, and it also positions the window.
            loadApplicationConfiguration();
            // The hardware decoding option is switched off before any image viewer control is
            // generated, so every viewer created later sees it.
            if (!isHardwareAccelerationUsed)
            {
                EnvironmentManager.Instance.EnvironmentOptions["HardwareDecodingMode"] = "Off";
            }
            // Built after the settings load because its constructor takes the dual-stream rules.
            videoLayoutControl = new VideoLayoutControl(useDualStream, useOtherStreamForRule, useDualStreamLessThenXCameras, useDualStreamWiderThenXPercentage);

            videoLayoutControl.Dock = DockStyle.Fill;
            videoLayoutControl.BackColor = Color.Black;

            SplashScreen.SetStatus("Loading Video layouts...");

            // viewerPane fills the client area and hosts the layout control; clicks on the pane,
            // on the form and on the layout control all go to videoLayoutControl_MouseUp.
            viewerPane = new Panel();
            viewerPane.Dock = DockStyle.Fill;

            viewerPane.Size = ClientSize;
            viewerPane.Location = new System.Drawing.Point(0, 0);

            viewerPane.BackColor = Color.Black;
            Controls.Add(viewerPane);
            viewerPane.MouseClick += new System.Windows.Forms.MouseEventHandler(this.videoLayoutControl_MouseUp);

            videoLayoutControl.OnMouseClicked += new MouseEventHandler(this.videoLayoutControl_MouseUp);

            SplashScreen.SetStatus("Starting command server...");
            _CommandServer = new CommandServer();
            // This handler is what turns a command into a displayed wall, so it must be attached
            // before loadLastView fires the first show.
            _ShowCamerasHandler += new EventHandler(_ShowCamerasEventHandler);

            SplashScreen.SetStatus("Loading informations...");
            // Handlers for external commands are attached only after this call, so the camera
            // tables are filled before this form handles a command.
            bool logedIn = LoginToMultiSiteMilestoneServer();
            _CommandServer.liveViewingCommandHandler += new LiveViewingCommandHandler(_CommandServer_commandHandler);
            _CommandServer.remoteProcedureCommandHandler += new RemoteProcedureCommandHandler(_CommandServer_remoteProcedureCommandHandler);

            // Attached after setMonitorBounds has already placed the window;
            // Monitor_LocationChanged still ignores these events until isStartup clears.
            SizeChanged += new EventHandler(Monitor_LocationChanged);
            LocationChanged += new EventHandler(Monitor_LocationChanged);
            // After a failed login no view is loaded; the splash closes and the configuration menu
            // opens, behind the password check when one is set, so the server settings can be
            // corrected.
            if (logedIn)
            {
                loadLastView();
            }
            else
            {
                SplashScreen.SetStatus("Please check your Server connection!");
                SplashScreen.CloseForm();
                openMainConfigurationForm();
            }
        }

        /// <summary>
        /// Logs into the site tree and returns false only when the top site item can't be loaded.
        /// On success every site is registered and the camera tables are rebuilt.
        /// </summary>
        private bool LoginToMultiSiteMilestoneServer()
        {
            SplashScreen.SetStatus("Trying to login...");

            // The returned receiver object is kept so Dispose can unregister it.
            MessageIdFilter LoginTokenFilter = new MessageIdFilter(MessageId.System.LoginTokenChangedIndication);
            tokenChangedMessageReceiver = EnvironmentManager.Instance.RegisterReceiver(tokenExpiredReceiver, LoginTokenFilter);
            if (!(serverAddress.StartsWith("http://")) && !(serverAddress.StartsWith("https://")))
            {
                serverAddress = "http://" + serverAddress;

            }
            string aType = (authentificationType == "Basic" ? "Basic" : "Negotiate");

            Uri uri = new Uri(serverAddress);
            _credentialCache = Util.BuildCredentialCache(uri, username, password, aType);
            // A null site item means the server could not be reached or did not accept the login;
            // Monitor_Load then opens the configuration menu.
            Item parent = VideoOS.Platform.SDK.Environment.LoadSiteItem(uri, _credentialCache);
            if (parent == null)
            {
                return false;
            }
            AddSite(parent, _credentialCache);

            //Every child represent a site so let's loop through them and add them as well
            if (parent.HasChildren == VideoOS.Platform.HasChildren.Yes)
            {
             
                foreach (Item child in parent.GetChildren())
                {
                    AddSite(child, _credentialCache);
                }
            }
            
            // Built only after every site is added, so cameras from all sites end up in the lookup
            // tables.
            updateItemHashtables();
            return true;
        }

        /// <summary>
        /// Registers a site with the SDK environment and then, recursively, every descendant item.
        /// Credentials for each item's server URI are added to the cache before the server is
        /// added.
        /// </summary>
        private void AddSite(Item parent, CredentialCache credentialCache)
        {
           
            SplashScreen.SetStatus(("Adding Site " + parent.Name) + "...");
            AddUriToCache(credentialCache, parent);
            VideoOS.Platform.SDK.Environment.AddServer(parent, credentialCache, false);

            //Check if the child has children which is the case for a Milestone Multisite system
            foreach (Item child in parent.GetChildren())
            {
                AddSite(child, credentialCache);
            }
        }


        /// <summary>
        /// Adds the same user name and password for the server URI of this item and of every
        /// descendant, using the configured authentication type.
        /// </summary>
        private void AddUriToCache(CredentialCache cc, Item item)
        {
            string aType = (authentificationType == "Basic" ? "Basic" : "Negotiate");

            try
            {
                // CredentialCache.Add throws when the URI and scheme pair is already present; the
                // catch skips such items so the recursion continues.
                cc.Add(item.FQID.ServerId.Uri, aType, new NetworkCredential(username, password));
            }
            catch (Exception)
            {
            }
            //Loop through the children to Add the child recursively as well. This is important for Refresh functionality etc.
            foreach (Item child in item.GetChildren())
            {
                AddUriToCache(cc, child);
            }
        }


        #region TokenExpired
        /// <summary>
        /// Called for login token change indications. Off the UI thread it re-invokes itself
        /// through Invoke, where InvokeRequired is false, and so it returns null; nothing else is
        /// done with the message.
        /// </summary>
        private object tokenExpiredReceiver(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            //do all UI things on the owner thread
            if (this.InvokeRequired)
            {
                return this.Invoke(new TokenExpiredReceiverDelegate(tokenExpiredReceiver), new object[] { message, dest, sender });
            }
            else
            {
                return null;
            }
        }

        private delegate object TokenExpiredReceiverDelegate(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender);
        #endregion

        /// <summary>
        /// Rebuilds both lookup tables from every camera in the configuration, so lookups by id or
        /// name reflect the current site tree.
        /// </summary>
        private void updateItemHashtables()
        {
            if (cameraNameListHashtable == null)
            {
                cameraNameListHashtable = new Hashtable();
            }
            if (cameraIdListHashtable == null)
            {
                cameraIdListHashtable = new Hashtable();
            }

            cameraIdListHashtable.Clear();
            cameraNameListHashtable.Clear();
            // Example: a server folder holding cameras A and B, with A also listed in a subfolder,
            // gives [A, B, A] from FindAllCameras and [A, B] after RemoveDuplicates.
            List<Item> camList = RemoveDuplicates(FindAllCameras(Configuration.Instance.GetItemsByKind(Kind.Camera)));
            foreach (Item item in camList)
            {
                if (item.FQID.Kind == Kind.Camera)
                {
                    //Add name to list
                    if (!cameraNameListHashtable.Contains(item.Name))
                    {
                        cameraNameListHashtable.Add(item.Name, item);
                    }

                    //Add ID to list
                    if (!cameraIdListHashtable.Contains(item.FQID.ObjectId))
                    {
                        // The key is stored as a Guid, matching the Guid keys that getCameraObject
                        // builds from CameraId strings.
                        cameraIdListHashtable.Add(new Guid(item.FQID.ObjectId.ToString()), item);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the item tree depth first and keeps the order it meets items in. Items that are
        /// not folders are kept only if they are cameras. Folder-type items of kind Server, Camera
        /// or Folder are descended into, and every other folder-type item is dropped with its
        /// subtree.
        /// </summary>
        public static List<Item> FindAllCameras(List<Item> folders)
        {
            List<Item> ItemList = new List<Item>();
            foreach (Item fc in folders)
            {
                if (fc.FQID.FolderType == FolderType.No)
                {
                    if (fc.FQID.Kind == Kind.Camera)
                    {
                        ItemList.Add(fc);
                    }
                }
                else
                {
                    if (fc.FQID.Kind == Kind.Server || fc.FQID.Kind == Kind.Camera || fc.FQID.Kind == Kind.Folder)
                    {
                        ItemList.AddRange(FindAllCameras(fc.GetChildren()));
                    }
                }

            }
            return ItemList;
        }



        /// <summary>
        /// Keeps the first item seen for each ObjectId and preserves order; for example [A(id1),
        /// B(id2), C(id1)] becomes [A, B].
        /// </summary>
        public static List<Item> RemoveDuplicates(List<Item> list)
        {
            Hashtable filteredList = new Hashtable();
            List<Item> newList = new List<Item>();
            foreach (Item item in list)
            {

                if (filteredList[item.FQID.ObjectId] == null)
                {
                    filteredList[item.FQID.ObjectId] = "AllReadyAdded";
                    newList.Add(item);
                }

            }
            return newList;
        }

        #endregion

        #region Configuration

        void loadApplicationConfiguration()
        {
            loadMilestoneAccessSettings();
            try
            {
                // PlayShiftTemp goes back to -1 at every start; playbackShiftOf overwrites it when
                // a playback offset is requested.
                SmartXDisplay.Properties.Settings.Default.PlayShiftTemp = -1;
                SmartXDisplay.Properties.Settings.Default.Save();
            }
            catch (Exception)
            { }

            isHardwareAccelerationUsed = SmartXDisplay.Properties.Settings.Default.UseHardwareAcceleration;
            isMulticast = SmartXDisplay.Properties.Settings.Default.UseMulticast;
            isGenericAudio = SmartXDisplay.Properties.Settings.Default.GenericAudio;
            // These menu items hold the display state from here on: setHeaderSettings,
            // saveHeaderSettings, switchFullScreen and showMenuForm all read their Checked values.
            // The name, indicator and frame-rate items are enabled only when the header is shown.
            _FullScreenToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.IsFullScreen;
            _ShowHeaderToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.ShowHeader;
            _ShowNameToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.ShowCameraName;
            _ShowNameToolStripMenuItem.Enabled = SmartXDisplay.Properties.Settings.Default.ShowHeader;
            _ShowIndicatorToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.ShowLiveIndicator;
            _ShowIndicatorToolStripMenuItem.Enabled = SmartXDisplay.Properties.Settings.Default.ShowHeader;
            _ShowFramerateToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.ShowFrameRate;
            _ShowFramerateToolStripMenuItem.Enabled = SmartXDisplay.Properties.Settings.Default.ShowHeader;
            _KeepAspectToolStripMenuItem.Checked = SmartXDisplay.Properties.Settings.Default.MaintainAspectRatio;

            getCustomLayouts();
            setBorderSettings(SmartXDisplay.Properties.Settings.Default.BorderType);
            // setMonitorBounds may call switchFullScreen, which reads the full-screen item whose
            // Checked value was set above.
            setMonitorBounds();

            int commandPort = InstallationConfigReaderWriter.getCommandPort();
            // Replaces the "/ " placeholder in the designer text; for example, with port 9000 the
            // title "Smart X-Display / " becomes "Smart X-Display on port: 9000". The tray tooltip
            // is changed the same way below.
            Text = Text.Replace("/ ", "on port: " + commandPort.ToString());

            _NotifyIcon.Text = _NotifyIcon.Text.Replace("/ ", "on port: " + commandPort.ToString());
            usePasswordProtection = SmartXDisplay.Properties.Settings.Default.UsePasswordProtection;
            hashedPassword = SmartXDisplay.Properties.Settings.Default.PasswordProtectionHash;
            // When protection is on but no hash is stored, the hash of a fixed built-in string is
            // used instead, computed the same way as the check in openMainConfigurationForm.
            if (usePasswordProtection && hashedPassword.Equals(string.Empty))
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] byteArray = Encoding.UTF8.GetBytes("12345");
                byteArray = md5.ComputeHash(byteArray);
                hashedPassword = Encoding.UTF8.GetString(byteArray);
            }
            useDualStream = SmartXDisplay.Properties.Settings.Default.UseDualStream;
            useOtherStreamForRule = SmartXDisplay.Properties.Settings.Default.UseOtherStreamForRule;

            useDualStreamLessThenXCameras = SmartXDisplay.Properties.Settings.Default.UseDefinedStreamWhenLessCamerasThen;
            useDualStreamWiderThenXPercentage = SmartXDisplay.Properties.Settings.Default.UseDefinedStreamWhenWiderThen;
        }

        /// <summary>
        /// Reads the user name, password, server URL and authentication type from settings into the
        /// fields that LoginToMultiSiteMilestoneServer and AddUriToCache use.
        /// </summary>
        void loadMilestoneAccessSettings()
        {
            username = SmartXDisplay.Properties.Settings.Default.UserName;

            // Conv true means the stored password is still plain text; it is encrypted and saved,
            // and Conv is cleared so this conversion happens once.
            if (SmartXDisplay.Properties.Settings.Default.Conv == true)
            {
                password = SmartXDisplay.Properties.Settings.Default.Password;
                SmartXDisplay.Properties.Settings.Default.Password = ConfigHelper.Encrypt(password);
                SmartXDisplay.Properties.Settings.Default.Conv = false;
                SmartXDisplay.Properties.Settings.Default.Save();
            }

            // The field holds the decrypted text from here on; it goes into the credential cache
            // and is handed to carousels when they start.
            password = ConfigHelper.Decrypt(SmartXDisplay.Properties.Settings.Default.Password);

            serverAddress = SmartXDisplay.Properties.Settings.Default.ServerUrl;

            authentificationType = "Negotiate";
            if (SmartXDisplay.Properties.Settings.Default.AuthenticationType.ToString().Equals("Basic"))
            {
                authentificationType = "Basic";
            }
        }

        void getCustomLayouts()
        {
             layoutList = LayoutReader.getLayoutsFromXml();
        }

        /// <summary>
        /// Restores the saved window position, size and full-screen state, but only when the saved
        /// top-left point lies on a connected screen.
        /// </summary>
        void setMonitorBounds()
        {
            Point point = new Point(SmartXDisplay.Properties.Settings.Default.LocationX, SmartXDisplay.Properties.Settings.Default.LocationY);
            Int32 nrOfScreens = -1;
            bool isOffScreen = false;
            Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            nrOfScreens = allScreens.Length;
            // The flag is set when the point is inside any screen; the ranges are half-open.
            // Example: with one 1920×1080 screen at (0,0), the point (1920,100) fails the X test,
            // so nothing is restored and full screen stays off.
            for (int i = 0; i < nrOfScreens; i++)
            {
                if (point.X >= allScreens[i].Bounds.X)
                    if (point.X < (allScreens[i].Bounds.X + allScreens[i].Bounds.Width))
                        if (point.Y >= allScreens[i].Bounds.Y)
                            if (point.Y < (allScreens[i].Bounds.Y + allScreens[i].Bounds.Height))
                            {
                                isOffScreen = true;
                                break;
                            }
            }
            // No screen contains the point, so the window keeps its designer size and default
            // start position, and full screen is off.
            if (!isOffScreen)
            {
                isFullScreen = false;
                point.X = 0;
                point.Y = 0;
            }
            else
            {
                // Manual start position is needed for the assigned Location to be used when the
                // form is shown.
                StartPosition = FormStartPosition.Manual;
                Location = point;
                Size = new Size(SmartXDisplay.Properties.Settings.Default.SizeWidth, SmartXDisplay.Properties.Settings.Default.SizeHeight);
                isFullScreen = SmartXDisplay.Properties.Settings.Default.IsFullScreen;
            }
            if (isFullScreen)
            {
                switchFullScreen();
            }
        }

        /// <summary>
        /// Saves bounds only for a normal, windowed form, so a maximized or full-screen size never
        /// replaces the restorable one.
        /// </summary>
        void saveMonitorBounds()
        {
            if (isFullScreen == false && this.WindowState == FormWindowState.Normal)
            {
                SmartXDisplay.Properties.Settings.Default.LocationX = Location.X;
                SmartXDisplay.Properties.Settings.Default.LocationY = Location.Y;
                SmartXDisplay.Properties.Settings.Default.SizeWidth = Size.Width;
                SmartXDisplay.Properties.Settings.Default.SizeHeight = Size.Height;
                SmartXDisplay.Properties.Settings.Default.Save();
            }
        }

        #endregion

        #region Command Handling

        /// <summary>
        /// Restores the command saved on the previous run and then ends the startup phase.
        /// </summary>
        void loadLastView()
        {
            // The command file is written by _ShowCamerasEventHandler; a null or empty result
            // means there is nothing to show.
            _CommandItem = CurrentDisplayedCameras.getCommandItemFromFile();
            if (_CommandItem != null && _CommandItem.ViewItems.Count > 0)
            {
                SplashScreen.SetStatus("Loading last view...");
                fireShowCommand();
            }
            SplashScreen.SetStatus("Initialization done!");
            SplashScreen.CloseForm();
            // Cleared here as well, because an empty or failing view never reaches the point in
            // addViewersToPane that clears it.
            isStartup = false;
        }

        /// <summary>
        /// Linear search that returns the first layout with a matching ID, or null when none
        /// matches.
        /// </summary>
        CustomLayout getLayoutById(int p)
        {
            foreach (CustomLayout customLayout in layoutList)
            {
                if (customLayout.ID == p)
                {
                    return customLayout;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves every camera and carousel item against the current lookup tables and writes the
        /// canonical name, id and FQID back into the view items, which addViewersToPane and
        /// setAudio read later. It returns one single-item list per resolved camera tile and one
        /// list per carousel with at least one resolved camera; empty-label and HTML items add
        /// nothing.
        /// </summary>
        List<List<Item>> getCameraObject(List<object> viewItemlist)
        {
            List<List<Item>> itemListList = new List<List<Item>>();
            try
            {
                foreach (object viewItem in viewItemlist)
                {
                    if (viewItem.GetType() == typeof(CameraViewer))
                    {
                        Guid cameraId;
                        Item cameraItem = null;
                        try
                        {
                            // The Guid lookup comes first; a CameraId that is not a valid Guid
                            // makes the constructor throw, and the name table is used instead.
                            cameraId = new Guid(((CameraViewer)viewItem).CameraId.ToString());
                            cameraItem = cameraIdListHashtable[cameraId] as Item;
                        }
                        catch (Exception)
                        {
                            cameraItem = cameraNameListHashtable[((CameraViewer)viewItem).CameraName.ToString()] as Item;
                        }
                        if (cameraItem != null)
                        {
                            ((CameraViewer)viewItem).CameraName = cameraItem.Name;
                            ((CameraViewer)viewItem).CameraId = cameraItem.FQID.ObjectId.ToString();
                            ((CameraViewer)viewItem).CameraFQID = cameraItem.FQID;
                            List<Item> list = new List<Item>();
                            list.Add(cameraItem);
                            itemListList.Add(list);
                        }
                        else
                        {
                            // An unresolved camera adds no list and keeps its old values; the
                            // tables are rebuilt so later commands see cameras added since login.
                            updateItemHashtables();
                        }
                    }
                    else if (viewItem.GetType() == typeof(CarrousselViewer))
                    {
                        List<Item> list = new List<Item>();
                        foreach (CarrousselItem item in ((CarrousselViewer)viewItem).CarrousselItems)
                        {
                            Guid cameraId;
                            Item cameraItem = null;
                            try
                            {
                                cameraId = new Guid(item.CameraId);
                                cameraItem = cameraIdListHashtable[cameraId] as Item;
                            }
                            catch (Exception)
                            {
                                cameraItem = cameraNameListHashtable[item.CameraName.ToString()] as Item;
                            }
                            if (cameraItem != null)
                            {
                                item.CameraName = cameraItem.Name;
                                item.CameraId = cameraItem.FQID.ObjectId.ToString();
                                item.CameraFQID = cameraItem.FQID;
                                list.Add(cameraItem);

                            }
                        }
                        // The carousel starts on the FQID of its first item, as just written back.
                        if (((CarrousselViewer)viewItem).CarrousselItems[0] != null)
                        {
                            ((CarrousselViewer)viewItem).CurrentCamera = ((CarrousselViewer)viewItem).CarrousselItems[0].CameraFQID;
                        }
                        if (list.Count > 0)
                        {
                            itemListList.Add(list);
                        }
                    }
                }
                // Any exception below returns the lists collected so far; for example, an empty
                // carousel item list throws when index 0 is read.
                return itemListList;
            }
            catch (Exception)
            {
            }

            return itemListList;
        }

        /// <summary>
        /// Adapts the command-server event to the handler that takes the command item, which
        /// showTimer_Tick and "restore" also call directly.
        /// </summary>
        void _CommandServer_commandHandler(object sender, LiveViewingCommandEvent e)
        {
            _CommandServer_CommandHandler(e.CommandItem);
        }

        /// <summary>
        /// Replaces the displayed command. The viewers of the old command are torn down, a
        /// permanent command is kept for later, a timer is armed for a timed one, and the new
        /// command is shown.
        /// </summary>
        void _CommandServer_CommandHandler(LiveViewingCommandItem newLiveItem)
        {
            try
            {
                lock (_CommandItem) // only one external command at the time
                {
                    // Each kind is torn down with its own calls: carousels stop cycling, then
                    // disconnect and dispose; cameras disconnect and dispose; empty labels and
                    // HTML items are only disposed.
                    foreach (object viewItem in _CommandItem.ViewItems)
                    {
                        if (viewItem.GetType() == typeof(CarrousselViewer))
                        {
                            ((CarrousselViewer)viewItem).StopCarroussel();
                            ((CarrousselViewer)viewItem).Disconnect();
                            ((CarrousselViewer)viewItem).dispose();
                        }
                        else if (viewItem.GetType() == typeof(CameraViewer))
                        {
                            ((CameraViewer)viewItem).Disconnect();
                            ((CameraViewer)viewItem).dispose();
                        }
                        else if (viewItem.GetType() == typeof(EmptyLabelViewer))
                        {
                            ((EmptyLabelViewer)viewItem).dispose();
                        }
                        else if (viewItem.GetType() == typeof(HtmlViewer))
                        {
                            try
                            {
                                ((HtmlViewer)viewItem).dispose();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // Example: permanent view P (TimeToShow 0) is shown and timed command T with
                    // TimeToShow 30 arrives. P is stored, a 30-second timer starts and T is shown.
                    // If T2 arrives while T is still up, T has a time limit, so P stays stored and
                    // the timer restarts with T2's time.
                    if (_CommandItem.TimeToShow <= 0) //backup current command to show after timer
                    {
                        _StoredCommandItem = _CommandItem;
                    }
                    if (newLiveItem.TimeToShow > 0)
                    {
                        if (_CommandItem.TimeToShow <= 0) //backup current command to show after timer
                        {
                            _StoredCommandItem = _CommandItem;
                        }
                        // Created on the first timed command and reused afterwards, so only one
                        // Tick handler is ever attached.
                        if (showTimer == null)
                        {
                            showTimer = new System.Windows.Forms.Timer();
                            showTimer.Tick += new EventHandler(showTimer_Tick);
                        }
                        showTimer.Stop();
                        // Seconds become milliseconds, so 30 becomes 30000; the Stop before
                        // setting Interval makes the countdown start fresh.
                        showTimer.Interval = newLiveItem.TimeToShow * 1000;
                        showTimer.Start();
                    }
                    _CommandItem = newLiveItem;
                    fireShowCommand();
                    // A minimized window is brought back through switchFullScreen, which sets
                    // Maximized or Normal from the full-screen menu item.
                    if (WindowState == FormWindowState.Minimized)
                    {
                        switchFullScreen();
                    }
                    this.BringToFront();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Acts as a one-shot timer: it stops itself and replays the stored permanent command,
        /// which has no time limit and so does not restart the timer.
        /// </summary>
        void showTimer_Tick(object sender, EventArgs e)
        {
            showTimer.Stop();
            if (_StoredCommandItem != null)
            {
                _CommandServer_CommandHandler(_StoredCommandItem);
            }
        }

        /// <summary>
        /// Calls each subscriber of _ShowCamerasHandler in turn.
        /// </summary>
        void fireShowCommand()
        {
            if (_ShowCamerasHandler != null)
            {
                EventArgs eventArgs = new EventArgs();
                Delegate[] delegateArray = this._ShowCamerasHandler.GetInvocationList();
                foreach (EventHandler eh in delegateArray)
                {
                    // The form is a Control, which implements ISynchronizeInvoke, so a form
                    // subscriber is run on the UI thread even when the command came in on another
                    // thread.
                    ISynchronizeInvoke obj = eh.Target as ISynchronizeInvoke; //find out who the receiver is on that specific thread
                    try
                    {
                        if (obj != null && obj.InvokeRequired)
                        {
                            obj.Invoke(eh, new object[] { this, eventArgs }); //use the main thread to receive event when not on main thread
                        }
                        else
                        {
                            eh.Invoke(this, eventArgs); //use the current thread to go into event receiver
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing subscriber is only logged to the console; the remaining
                        // subscribers still run.
                        Console.WriteLine(ex.Message);

                    }
                }
            }
        }

        /// <summary>
        /// Builds the wall for _CommandItem and persists it.
        /// </summary>
        void _ShowCamerasEventHandler(object sender, EventArgs e)
        {
            // getCameraObject returns a non-null list on every path; the call resolves names, ids
            // and FQIDs on the view items before the layout is built.
            if (getCameraObject(_CommandItem.ViewItems) != null)
            {
                if (_CommandItem.ViewItems.Count > 0)
                {
                    showCamerasOnLayout();
                }
                else
                {
                    // An empty command during startup closes the splash with a message; the camera
                    // tables are rebuilt either way.
                    if (isStartup)
                    {
                        SplashScreen.SetStatus("Couldn't find cameras to show!");
                        SplashScreen.CloseForm();
                    }
                    updateItemHashtables();
                }
                // Written even when the command is empty, so the next start sees an empty view and
                // loadLastView shows nothing.
                CurrentDisplayedCameras.writeToFile(_CommandItem);
                Refresh();
            }
        }

        #endregion

        #region View Cameras

        /// <summary>
        /// Tears down all current viewers and audio, creates one image viewer per view item and
        /// then lays them out.
        /// </summary>
        void showCamerasOnLayout()
        {
            // Null when the ID is not in layoutList; the value is passed as it is to
            // createControlBase.
            CustomLayout videoLayout = getLayoutById(_CommandItem.VideoLayoutId);

            // Each old viewer is hidden, disconnected, closed and disposed; exceptions from
            // controls that are already disposed are ignored.
            foreach (ImageViewerControl viewer in viewerList)
            {
                try
                {
                    ((Control)viewer).Visible = false;
                    viewer.Disconnect();
                    viewer.Close();
                    ((Component)viewer).Dispose();
                }
                catch (Exception)
                { //if disposed
                }
            }
            // Emptied so that index i of viewerList again matches index i of ViewItems.
            viewerList.Clear();

            foreach (AudioPlayerControl audioViewer in audioList)
            {
                if (audioViewer != null)
                {
                    try
                    {
                        audioViewer.Close();
                        ((Component)audioViewer).Dispose();
                    }
                    catch (Exception)
                    {
                        //if disposed
                    }
                }
            }
            audioList.Clear();
            audioVideoHash.Clear();
            activeCameraCount = 0;
            // With the list emptied above, each index gets a newly created control whose Tag is
            // the view item, or null for a null slot; only non-null slots are counted as active.
            for (int i = 0; i < _CommandItem.ViewItems.Count; i++)
            {
                if (viewerList.Count > i)
                {
                    if (_CommandItem.ViewItems[i] != null)
                    {
                        (viewerList[i] as ImageViewerControl).Tag = _CommandItem.ViewItems[i];
                        activeCameraCount++;
                    }
                    else
                    {
                        (viewerList[i] as ImageViewerControl).Tag = null;
                    }
                }
                else
                {
                    ImageViewerControl imageViewerControl = createViewerControl(i);
                    try
                    {
                        if (_CommandItem.ViewItems[i] != null)
                        {
                            imageViewerControl.Tag = _CommandItem.ViewItems[i];
                            activeCameraCount++;
                        }
                        else
                        {
                            imageViewerControl.Tag = null;
                        }
                        viewerList.Add(imageViewerControl);
                    }
                    catch (Exception)
                    {

                    }
                }
                if (viewerList[i] != null)
                {
                    ((ImageViewerControl)viewerList[i]).Visible = true;
                }
            }
            addViewersToPane(videoLayout);
        }

        /// <summary>
        /// Generates a viewer through ClientControl; the fixed start size gives way to Dock Fill
        /// once the control is parented. Double-click toggles the enlarged single tile.
        /// </summary>
        ImageViewerControl createViewerControl(int number)
        {
            ImageViewerControl newImageViewerControl = ClientControl.Instance.GenerateImageViewerControl();
            newImageViewerControl.Size = new Size(675, 308);
            newImageViewerControl.Location = new Point(0, 0);
            newImageViewerControl.Dock = DockStyle.Fill;
            newImageViewerControl.DoubleClickEvent += new EventHandler(imageViewerControl_DoubleClick);

            newImageViewerControl.RightClickEvent += new EventHandler(imageViewerControl1_onRightClick);

            return newImageViewerControl;
        }

        /// <summary>
        /// Rebuilds the layout, attaches the viewers, applies the header and audio settings, and
        /// then connects each tile to its source.
        /// </summary>
        void addViewersToPane(CustomLayout videoLayout)
        {
            try
            {
                // Detached first, so the rebuilt base is attached to the pane as a fresh child.
                viewerPane.Controls.Remove(videoLayoutControl);
            }
            catch (Exception) { }
            // The base gets as many cells as the command has view items.
            videoLayoutControl.createControlBase(videoLayout, _CommandItem.ViewItems.Count);

            viewerPane.Controls.Add(videoLayoutControl);
            videoLayoutControl.reorderViewers();
            videoLayoutControl.addImageViewerControls(viewerList);
            // Header options and audio need the viewers already in viewerList and attached, so
            // they are applied after addImageViewerControls.
            setHeaderSettings();
            setAudio(this.isGenericAudio);

            for (int i = 0; i < _CommandItem.ViewItems.Count; i++)
            {
                try
                {
                    // A carousel gets the viewer at the same index, plus the plain user name and
                    // password, to start cycling its cameras.
                    if (_CommandItem.ViewItems[i].GetType() == typeof(CarrousselViewer))
                    {
                        (_CommandItem.ViewItems[i] as CarrousselViewer).StartCarroussel(viewerList[i] as ImageViewerControl, username, password);
                    }
                    else if (_CommandItem.ViewItems[i].GetType() == typeof(CameraViewer))
                    {
                        CameraViewer cameraViewer = (_CommandItem.ViewItems[i] as CameraViewer);
                        cameraViewer.setViewerInstanceItem(viewerList[i] as ImageViewerControl);
                        // Binds the camera to its viewer at the same index and then connects,
                        // using multicast when the setting allows it.
                        cameraViewer.DoConnect(isMulticast);
                        Guid cameraGuid = new Guid(cameraViewer.CameraId.ToString());
                        Item cameraItem = Configuration.Instance.GetItem(cameraGuid, Kind.Camera);
                        // For a camera with audio, the control for its DisplayIndex is reused when
                        // setAudio already made one; the first related item of kind Microphone is
                        // connected and played live.
                        if (cameraViewer.HasAudio)
                        {
                            AudioPlayerControl audio = audioVideoHash[cameraViewer.DisplayIndex] as AudioPlayerControl;
                            if (audio == null)
                            {
                                audio = ClientControl.Instance.GenerateAudioPlayerControl();
                                audio.Initialize(); //keep audio separate from image viewer
                                audioVideoHash.Add(cameraViewer.DisplayIndex, audio);
                                audioList.Add(audio);
                            }
                            List<Item> relatedMicrophones = cameraItem.GetRelated();
                            Item selectedMicrophone = null;
                            foreach (Item micorphone in relatedMicrophones)
                            {
                                if (micorphone.FQID.Kind == Kind.Microphone)
                                {
                                    selectedMicrophone = micorphone;
                                    break;
                                }
                            }
                            // ...connect to it
                            audio.MicrophoneFQID = selectedMicrophone.FQID;
                            audio.Connect();
                            //...and start it
                            audio.StartLive();
                        }

                        // Child items of the camera are handed to the viewer as dome cameras.
                        List<Item> domeCameras = cameraItem.GetChildren();

                        if (domeCameras.Count > 0)
                        {
                            cameraViewer.setDomeCameraItems(domeCameras);
                        }
                        // For a camera whose "PTZ" property is "Yes", either vJoy is set up or
                        // digital zoom is switched off and mouse-controlled PTZ is switched on.
                        if (cameraItem.Properties["PTZ"] != null && cameraItem.Properties["PTZ"].Equals("Yes"))
                        {
                            if (vJoy)
                            {
                                cameraViewer.setupVJoy();
                            }
                            else
                            {
                                (viewerList[i] as ImageViewerControl).EnableDigitalZoom = false;
                                (viewerList[i] as ImageViewerControl).EnableMouseControlledPtz = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // The first layout built during startup closes the splash screen and ends the startup
            // phase.
            if (isStartup)
            {
                SplashScreen.SetStatus("Reconnecting Cameras...");
                SplashScreen.SetStatus("Finalizing initialization...");
                SplashScreen.CloseForm();
                isStartup = false;
            }
        }

        /// <summary>
        /// When audio is on, this makes sure every camera tile has an audio control connected to
        /// the first related microphone of its camera. When audio is off, every audio control is
        /// closed and removed. Either way the flag is saved to settings.
        /// </summary>
        void setAudio(bool isAudio)
        {
            try
            {
                if (isAudio)
                {
                    for (int i = 0; i < _CommandItem.ViewItems.Count; i++)
                    {
                        if (_CommandItem.ViewItems[i].GetType() == typeof(CameraViewer))
                        {
                            CameraViewer cameraViewer = (_CommandItem.ViewItems[i] as CameraViewer);
                            Guid cameraGuid = new Guid(cameraViewer.CameraId.ToString());
                            Item cameraItem = Configuration.Instance.GetItem(cameraGuid, Kind.Camera);
                            try
                            {
                                // Looked up by DisplayIndex, so calling this again reuses the
                                // controls already created instead of adding new ones.
                                AudioPlayerControl audio = audioVideoHash[cameraViewer.DisplayIndex] as AudioPlayerControl;
                                if (audio == null)
                                {
                                    audio = ClientControl.Instance.GenerateAudioPlayerControl();
                                    audio.Initialize(); //keep audio separate from image viewer
                                    audioVideoHash.Add(cameraViewer.DisplayIndex, audio);
                                    audioList.Add(audio);
                                }
                                List<Item> relatedMicrophones = cameraItem.GetRelated();
                                Item selectedMicrophone = null;
                                foreach (Item micorphone in relatedMicrophones)
                                {
                                    if (micorphone.FQID.Kind == Kind.Microphone)
                                    {
                                        selectedMicrophone = micorphone;
                                        break;
                                    }
                                }
                                // ...connect to it
                                audio.MicrophoneFQID = selectedMicrophone.FQID;
                                audio.Connect();
                                //...and start it
                                audio.StartLive();
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                else
                {
                    // Turning audio off closes and disposes every control and empties both
                    // collections, so a later turn-on creates them again.
                    foreach (AudioPlayerControl audioViewer in audioList)
                    {
                        if (audioViewer != null)
                        {
                            try
                            {
                                audioViewer.Close();
                                ((Component)audioViewer).Dispose();
                            }
                            catch (Exception)
                            {
                                //if disposed
                            }
                        }
                    }
                    audioList.Clear();
                    audioVideoHash.Clear();
                }
                isGenericAudio = isAudio;
                try
                {
                    SmartXDisplay.Properties.Settings.Default.GenericAudio = isGenericAudio;
                    SmartXDisplay.Properties.Settings.Default.Save();
                }
                catch (Exception) { }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Used by Dispose. It disposes the camera, carousel and HTML view items, then disconnects
        /// every image viewer and empties the list; each step is guarded so one failure does not
        /// stop the rest.
        /// </summary>
        void clearAllViewers()
        {
            foreach (object viewItem in _CommandItem.ViewItems)
            {
                try
                {
                    if (viewItem.GetType() == typeof(CarrousselViewer))
                    {
                        try
                        {
                            ((CarrousselViewer)viewItem).dispose();
                        }
                        catch (Exception) { }
                    }
                    else if (viewItem.GetType() == typeof(CameraViewer))
                    {
                        try
                        {
                            ((CameraViewer)viewItem).dispose();
                        }
                        catch (Exception) { }
                    }
                    else if (viewItem.GetType() == typeof(HtmlViewer))
                    {
                        try
                        {
                            ((HtmlViewer)viewItem).dispose();
                        }
                        catch (Exception) { }
                    }
                }
                catch (Exception)
                {
                }
            }
            foreach (ImageViewerControl viewer in viewerList)
            {
                try
                {
                    if (viewer != null)
                    {
                        viewer.Disconnect();
                    }
                }
                catch (Exception)
                {

                }
            }
            viewerList.Clear();
        }

        #endregion

        #region Header Menu Events And Functions

        /// <summary>
        /// The Dispose override saves the bounds, stops the command server and tears down the
        /// viewers before the base form is disposed.
        /// </summary>
        void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Dispose(); // it is ok to call dispose before the component has window handle
        }

        /// <summary>
        /// Switches between the full layout and one enlarged tile. A parent with Dock None means
        /// the layout is shown: the other tiles are hidden, cameras and carousels are disconnected
        /// and carousels paused, and the clicked tile's parent fills the area in front. Otherwise
        /// the parent is undocked, and the other tiles are shown again and reconnected live with
        /// their carousels resumed.
        /// </summary>
        void imageViewerControl_DoubleClick(object sender, EventArgs e)
        {
            ImageViewerControl clickedViewer = sender as ImageViewerControl;
            // Double-clicks on empty-label tiles are ignored.
            if (clickedViewer.Tag.GetType() != typeof(EmptyLabelViewer))
            {
                if (clickedViewer.Parent.Dock == DockStyle.None)
                {
                    foreach (ImageViewerControl viewer in viewerList)
                    {
                        if (viewer != clickedViewer)
                        {
                            if (viewer.Tag.GetType() == typeof(CameraViewer))
                            {
                                viewer.Disconnect();
                                viewer.Parent.Visible = false;
                            }
                            else if (viewer.Tag.GetType() == typeof(CarrousselViewer))
                            {
                                viewer.Disconnect();
                                viewer.Parent.Visible = false;
                                (viewer.Tag as CarrousselViewer).Pause = true;
                            }
                            else if (viewer.Tag.GetType() == typeof(EmptyLabelViewer))
                            {
                                try
                                {
                                    viewer.Parent.Visible = false;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (viewer.Tag.GetType() == typeof(HtmlViewer))
                            {
                                viewer.Parent.Visible = false;
                            }
                        }
                        clickedViewer.Parent.Dock = DockStyle.Fill;
                        clickedViewer.Parent.BringToFront();
                    }
                }
                else
                {
                    clickedViewer.Parent.Dock = DockStyle.None;
                    foreach (ImageViewerControl viewer in viewerList)
                    {
                        if (viewer != clickedViewer)
                        {
                            if (viewer.Tag.GetType() == typeof(CameraViewer))
                            {
                                viewer.Connect();
                                viewer.StartLive();
                                viewer.Parent.Visible = true;
                            }
                            else if (viewer.Tag.GetType() == typeof(CarrousselViewer))
                            {
                                viewer.Connect();
                                viewer.StartLive();
                                viewer.Parent.Visible = true;
                                (viewer.Tag as CarrousselViewer).Pause = false;
                            }
                            else if (viewer.Tag.GetType() == typeof(EmptyLabelViewer))
                            {
                                try
                                {
                                    viewer.Parent.Visible = true;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (viewer.Tag.GetType() == typeof(HtmlViewer))
                            {
                                viewer.Parent.Visible = true;
                            }
                        }
                    }
                }
            }
        }

        void fullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            switchFullScreen();
        }

        /// <summary>
        /// Applies full screen from the full-screen menu item's Checked value, so callers set that
        /// value first. Full screen removes the border and maximizes the window. Windowed mode
        /// restores the saved border type and Normal state. The result is saved to settings.
        /// </summary>
        void switchFullScreen()
        {
            if (_FullScreenToolStripMenuItem.Checked)
            {
                isFullScreen = true;
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                isFullScreen = false;
                this.setBorderSettings(SmartXDisplay.Properties.Settings.Default.BorderType);
                this.WindowState = FormWindowState.Normal;
            }
            SmartXDisplay.Properties.Settings.Default.IsFullScreen = isFullScreen;
            SmartXDisplay.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// CheckOnClick has already flipped the clicked item before Click is raised, so the new
        /// state is applied to the viewers and then saved.
        /// </summary>
        void _SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            setHeaderSettings();
            saveHeaderSettings();
        }

        /// <summary>
        /// The name, indicator and frame-rate options stay enabled only while the header is shown;
        /// all five check states are then written to settings.
        /// </summary>
        void saveHeaderSettings()
        {
            _ShowIndicatorToolStripMenuItem.Enabled = _ShowHeaderToolStripMenuItem.Checked;
            _ShowNameToolStripMenuItem.Enabled = _ShowHeaderToolStripMenuItem.Checked;
            _ShowFramerateToolStripMenuItem.Enabled = _ShowHeaderToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.ShowHeader = _ShowHeaderToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.ShowHeader = _ShowHeaderToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.ShowLiveIndicator = _ShowIndicatorToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.MaintainAspectRatio = _KeepAspectToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.ShowFrameRate = _ShowFramerateToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.ShowCameraName = _ShowNameToolStripMenuItem.Checked;
            SmartXDisplay.Properties.Settings.Default.Save();
        }

        void saveBorderSettings(string bordertype)
        {
            SmartXDisplay.Properties.Settings.Default.BorderType = bordertype;
            SmartXDisplay.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Recognises only "none", "sizable" and "sizabletool", compared case-sensitively; any
        /// other value leaves the border style as it is.
        /// </summary>
        void setBorderSettings(string bordertype)
        {
            if (bordertype.Equals("none"))
            {
                this.FormBorderStyle = FormBorderStyle.None;
            }
            else if (bordertype.Equals("sizable"))
            {
                this.FormBorderStyle = FormBorderStyle.Sizable;
            }
            else if (bordertype.Equals("sizabletool"))
            {
                this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            }
        }
        /// <summary>
        /// Pushes the menu check states onto every viewer; the timestamp is always shown. Frame
        /// rate is a global environment option ("PlayerDiagnosticLevel" set to "2" or "0") that is
        /// set and announced once per viewer. With no viewers nothing changes, not even the global
        /// option.
        /// </summary>
        void setHeaderSettings()
        {
            foreach (ImageViewerControl viewer in viewerList)
            {
                short showHeader = 0;
                short showFPS = 0;
                short showIndicator = 0;
                short maintainAspectRatio = 0;
                if (_ShowHeaderToolStripMenuItem.Checked)
                {
                    showHeader = 1;
                }
                if (_ShowIndicatorToolStripMenuItem.Checked)
                {
                    showIndicator = 1;
                }
                if (_ShowFramerateToolStripMenuItem.Checked)
                {
                    showFPS = 1;
                }
                if (_KeepAspectToolStripMenuItem.Checked)
                {
                    maintainAspectRatio = 1;
                }
                try
                {
                    viewer.EnableVisibleHeader = (showHeader == 1);
                    viewer.EnableVisibleCameraName = _ShowNameToolStripMenuItem.Checked;
                    viewer.EnableVisibleLiveIndicator = (showIndicator == 1);
                    viewer.EnableVisibleTimeStamp = true;
                    viewer.MaintainImageAspectRatio = (maintainAspectRatio == 1);
                    if (showFPS == 1)
                    {
                        EnvironmentManager.Instance.EnvironmentOptions["PlayerDiagnosticLevel"] = "2";
                        EnvironmentManager.Instance.FireEnvironmentOptionsChangedEvent();

                    }
                    else
                    {
                        EnvironmentManager.Instance.EnvironmentOptions["PlayerDiagnosticLevel"] = "0";
                        EnvironmentManager.Instance.FireEnvironmentOptionsChangedEvent();
                    }
                    ((Control)viewer).Refresh();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }



        void _RestartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            restartApplication();
        }

        void restartApplication()
        {
            Application.Restart();
        }

        void _OptionsMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Open the options configuration dialog
        /// </summary>
        void openOptionsDialog(string passwordPlainText)
        {
            var conf = new ConfigurationForm { PlainTextPassword = passwordPlainText };
            conf.Location = new Point(Location.X + 40, Location.Y + 40);
            if (conf.ShowDialog() == DialogResult.OK)
            {
                loadMilestoneAccessSettings();
                _CommandServer.liveViewingCommandHandler -= new LiveViewingCommandHandler(_CommandServer_commandHandler);
                _CommandServer.stopServerListen();
                _CommandServer = new CommandServer();
                _CommandServer.liveViewingCommandHandler += new LiveViewingCommandHandler(_CommandServer_commandHandler);
                restartApplication();
            }
        }
        #endregion

        #region Menu

        /// <summary>
        /// Images Click
        /// </summary>
        void videoLayoutControl_MouseUp(object sender, MouseEventArgs e)
        {
        }

        void imageViewerControl1_onRightClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raised by the menu form while it is open. Its choices are copied into the menu items,
        /// which hold the state, and then applied and saved. Full screen is switched only when it
        /// differs, because switchFullScreen always applies and saves.
        /// </summary>
        void customMenuUpdateRequest(object sender, EventArgs e)
        {
            _ShowHeaderToolStripMenuItem.Checked = contextMenuForm.ShowHeader;
            _ShowIndicatorToolStripMenuItem.Checked = contextMenuForm.ShowIndicator;
            _ShowNameToolStripMenuItem.Checked = contextMenuForm.ShowCameraName;
            _ShowFramerateToolStripMenuItem.Checked = contextMenuForm.ShowFrameRate;
            _KeepAspectToolStripMenuItem.Checked = contextMenuForm.KeepAspect;
            setHeaderSettings();
            saveHeaderSettings();

            if (_FullScreenToolStripMenuItem.Checked != contextMenuForm.FullScreen)
            {
                _FullScreenToolStripMenuItem.Checked = contextMenuForm.FullScreen;
                this.switchFullScreen();
            }
        }

        /// <summary>
        /// Both the tray icon click and this menu item lead here.
        /// </summary>
        void _ConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openMainConfigurationForm();
        }

        /// <summary>
        /// When protection is on, the entered password is hashed with MD5, the digest is turned
        /// into text as in loadApplicationConfiguration, and it is compared with the stored hash;
        /// Cancel or a mismatch opens nothing. Without protection an empty password is passed on.
        /// </summary>
        void openMainConfigurationForm()
        {
            Boolean accessGranted = false;
            string passwordPlainText = "";
            if (usePasswordProtection)
            {
                PasswordForm passwordForm = new PasswordForm();
                passwordForm.Location = new Point(Location.X + 40, Location.Y + 40);
                if (passwordForm.ShowDialog() == DialogResult.OK)
                {
                    passwordPlainText = passwordForm.getPasswordPlainText();
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    byte[] byteArray = Encoding.UTF8.GetBytes(passwordPlainText);
                    byteArray = md5.ComputeHash(byteArray);
                    if (Encoding.UTF8.GetString(byteArray).Equals(hashedPassword))
                    {
                        accessGranted = true;
                    }
                }
                else
                {
                    accessGranted = false;
                }
            }
            else
            {
                accessGranted = true;
            }
            if (accessGranted)
            {
                showMenuForm(passwordPlainText);
            }
        }

        /// <summary>
        /// Shows the menu form with the current state and acts on its result: restart, exit through
        /// Dispose, or open the options dialog.
        /// </summary>
        void showMenuForm(string plainTextPassword)
        {
            // Already open, so it is only brought forward and no second handler is attached.
            if (!contextMenuForm.Visible)
            {
                contextMenuForm.ShowHeader = _ShowHeaderToolStripMenuItem.Checked;
                contextMenuForm.ShowIndicator = _ShowIndicatorToolStripMenuItem.Checked;
                contextMenuForm.ShowCameraName = _ShowNameToolStripMenuItem.Checked;
                contextMenuForm.ShowFrameRate = _ShowFramerateToolStripMenuItem.Checked;
                contextMenuForm.KeepAspect = _KeepAspectToolStripMenuItem.Checked;
                contextMenuForm.FullScreen = _FullScreenToolStripMenuItem.Checked;
                // Attached only while the dialog is shown and detached once it closes, so repeated
                // openings do not stack handlers.
                contextMenuForm.UpdateRequestEventHandler += customMenuUpdateRequest;
                contextMenuForm.Location = new Point(Location.X + 40, Location.Y + 40);

                if (contextMenuForm.ShowDialog() == DialogResult.OK)
                {
                    if (contextMenuForm.CustomReturnResult == CustomMenuForm.CustomReturn.Restart)
                    {
                        restartApplication();
                    }
                    else if (contextMenuForm.CustomReturnResult == CustomMenuForm.CustomReturn.Exit)
                    {
                        Dispose();
                    }
                    else if (contextMenuForm.CustomReturnResult == CustomMenuForm.CustomReturn.Options)
                    {
                        openOptionsDialog(plainTextPassword);
                    }
                }
                contextMenuForm.UpdateRequestEventHandler -= customMenuUpdateRequest;
            }
            else
            {
                contextMenuForm.BringToFront();
            }
        }

        #endregion

        #region Befriended

        /// <summary>
        /// Ignored while isStartup is true, so moves and resizes during loading do not overwrite
        /// the saved bounds.
        /// </summary>
        void Monitor_LocationChanged(object sender, EventArgs e)
        {
            if (!isStartup)
            {
                saveMonitorBounds();
            }
        }

        /// <summary>
        /// Dispatches by exact, case-sensitive method name, and the value, where one is used, is
        /// Arguments[1]. For the display toggles, fewer than two arguments flips the current state.
        /// Otherwise bool.Parse reads the value, accepting "true" or "false" in any case; other
        /// text throws and leaves the state as it was. Unknown names do nothing.
        /// </summary>
        void _CommandServer_remoteProcedureCommandHandler(object sender, RemoteProcedureCommandEvent e)
        {
            if (e.MethodName.Equals("restart"))
            {
                restartApplication();
            }
            else if (e.MethodName.Equals("fullscreen"))
            {
                if (e.Arguments.Length < 2)
                {
                    _FullScreenToolStripMenuItem.Checked = !_FullScreenToolStripMenuItem.Checked;
                    switchFullScreen();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _FullScreenToolStripMenuItem.Checked = isChecked;
                        switchFullScreen();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("showheader"))
            {
                if (e.Arguments.Length < 2)
                {
                    _ShowHeaderToolStripMenuItem.Checked = !_ShowHeaderToolStripMenuItem.Checked;
                    this.setHeaderSettings();
                    this.saveHeaderSettings();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _ShowHeaderToolStripMenuItem.Checked = isChecked;
                        this.setHeaderSettings();
                        this.saveHeaderSettings();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("showframerate"))
            {
                if (e.Arguments.Length < 2)
                {
                    _ShowFramerateToolStripMenuItem.Checked = !_ShowFramerateToolStripMenuItem.Checked;
                    this.setHeaderSettings();
                    this.saveHeaderSettings();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _ShowFramerateToolStripMenuItem.Checked = isChecked;
                        this.setHeaderSettings();
                        this.saveHeaderSettings();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("showindicator"))
            {
                if (e.Arguments.Length < 2)
                {
                    _ShowIndicatorToolStripMenuItem.Checked = !_ShowIndicatorToolStripMenuItem.Checked;
                    this.setHeaderSettings();
                    this.saveHeaderSettings();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _ShowIndicatorToolStripMenuItem.Checked = isChecked;
                        this.setHeaderSettings();
                        this.saveHeaderSettings();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("keepaspect"))
            {
                if (e.Arguments.Length < 2)
                {
                    _KeepAspectToolStripMenuItem.Checked = !_KeepAspectToolStripMenuItem.Checked;
                    this.setHeaderSettings();
                    this.saveHeaderSettings();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _KeepAspectToolStripMenuItem.Checked = isChecked;
                        this.setHeaderSettings();
                        this.saveHeaderSettings();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("showcameraname"))
            {
                if (e.Arguments.Length < 2)
                {
                    _ShowNameToolStripMenuItem.Checked = !_ShowNameToolStripMenuItem.Checked;
                    this.setHeaderSettings();
                    this.saveHeaderSettings();
                }
                else
                {
                    try
                    {
                        bool isChecked = bool.Parse(e.Arguments[1] as string);
                        _ShowNameToolStripMenuItem.Checked = isChecked;
                        this.setHeaderSettings();
                        this.saveHeaderSettings();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else if (e.MethodName.Equals("formborderstyle"))
            {
                // The value is applied and also saved as given, even when setBorderSettings does
                // not recognise it.
                string bordertype = e.Arguments[1].ToString();
                setBorderSettings(bordertype);
                saveBorderSettings(bordertype);

            }
            else if (e.MethodName.Equals("audio"))
            {
                // "on" or "1" turns audio on, "off" or "0" turns it off; any other value does
                // nothing.
                string status = e.Arguments[1].ToString();
                if (status.Equals("on") || status.Equals("1"))
                {
                    this.setAudio(true);
                }
                else if (status.Equals("off") || status.Equals("0"))
                {
                    this.setAudio(false);
                }
            }
            else if (e.MethodName.Equals("playback"))
            {
                // The argument is a number of seconds back from now; zero or less returns to live.
                playbackShiftOf(int.Parse(e.Arguments[1].ToString()));
            }
            else if (e.MethodName.Equals("live"))
            {
                goToLive();
            }
            else if (e.MethodName.Equals("restore"))
            {
                // Replays the last permanent command, the same way the show timer does when a
                // timed command ends.
                if (_StoredCommandItem != null)
                {
                    _CommandServer_CommandHandler(_StoredCommandItem);
                }

            }

            else if (e.MethodName.Equals("windowstate"))
            {
                // Only "normal", "minimized" and "maximized" are recognised; anything else leaves
                // the window state unchanged.
                string windowState = e.Arguments[1].ToString();
                if (windowState.Equals("normal"))
                {
                    this.WindowState = FormWindowState.Normal;
                }
                else if (windowState.Equals("minimized"))
                {
                    this.WindowState = FormWindowState.Minimized;
                }
                else if (windowState.Equals("maximized"))
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                //No other cases should be necessary
            }
        }

        /// <summary>
        /// Starts playback the given number of seconds in the past, or goes live for zero or less,
        /// and saves the offset.
        /// </summary>
        void playbackShiftOf(int secondsShift)
        {
            if (secondsShift <= 0)
            {
                goToLive();
            }
            else
            {
                // Splits seconds into hours, minutes and seconds; for example 3725 gives 62
                // minutes and 5 seconds, then 1 hour and 2 minutes, so the span is 1:02:05.
                int minutes = secondsShift / 60;
                int seconds = secondsShift - (minutes * 60);
                int hours = minutes / 60;
                minutes = minutes - (hours * 60);
                TimeSpan t = new TimeSpan(hours, minutes, seconds);
                DateTime currentTime = DateTime.Now - t;
                StartPlayback(currentTime);
            }
            try
            {
                // Saved whatever the branch; it reads -1 again after the next start.
                SmartXDisplay.Properties.Settings.Default.PlayShiftTemp = secondsShift;
                SmartXDisplay.Properties.Settings.Default.Save();
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// Stops playback everywhere and returns each camera tile to live, turning multicast back
        /// on for cameras that allow it, since StartPlayback turns it off.
        /// </summary>
        void goToLive()
        {
            stopPlayback();
            foreach (ImageViewerControl viewer in viewerList)
            {
                if (viewer.Tag.GetType() == typeof(CameraViewer))
                {
                    (viewer.Tag as CameraViewer).stopPlayback(viewer);
                    if ((viewer.Tag as CameraViewer).IsMulticastEnabled)
                    {
                        viewer.UsingMulticast = true;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the environment mode to live and broadcasts PlayStop; speed goes to zero and the
        /// viewer header settings are applied again.
        /// </summary>
        void stopPlayback()
        {
            EnvironmentManager.Instance.Mode = VideoOS.Platform.Mode.ClientLive;
            VideoOS.Platform.Messaging.Message message = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand, new PlaybackCommandData { Command = PlaybackCommand.PlayStop });
            EnvironmentManager.Instance.SendMessage(message);
            _speed = 0.0;
            setHeaderSettings();
        }
        double _speed;

        /// <summary>
        /// Switches the environment to playback and moves only the visible camera tiles to
        /// playback, with multicast off. Goto is sent before PlayForward, so forward play at speed
        /// 1 starts from the requested time.
        /// </summary>
        void StartPlayback(DateTime playbackTime)
        {
            _speed = 1.0f;
            EnvironmentManager.Instance.Mode = VideoOS.Platform.Mode.ClientPlayback;
            foreach (ImageViewerControl viewer in this.viewerList)
            {
                if (viewer.Tag.GetType() == typeof(CameraViewer) && viewer.Visible)
                {
                    CameraViewer cameraViewer = viewer.Tag as CameraViewer;
                    if (cameraViewer.IsMulticastEnabled)
                    {
                        viewer.UsingMulticast = false;
                    }

                    cameraViewer.startPlayback(viewer);

                }
            }

            VideoOS.Platform.Messaging.Message message1 = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand, new PlaybackCommandData { Command = PlaybackCommand.Goto, DateTime = playbackTime });
            EnvironmentManager.Instance.SendMessage(message1);

            VideoOS.Platform.Messaging.Message message2 = new VideoOS.Platform.Messaging.Message(MessageId.SmartClient.PlaybackCommand, new PlaybackCommandData { Command = PlaybackCommand.PlayForward, Speed = _speed });
            EnvironmentManager.Instance.SendMessage(message2);

            this.setHeaderSettings();
        }

        /// <summary>
        /// Runs every 500 ms. The cursor position is polled because the form's MouseMove is not
        /// raised while the pointer is over child controls such as the viewers.
        /// </summary>
        void timer_MouseHide_Tick(object sender, EventArgs e)
        {
            if (lastMousePosition != Cursor.Position)
            {
                lastMousePosition = Cursor.Position;
                MouseMoved();
            }

            // Example: the last move was at 10:00:00 and a tick comes at 10:00:05.2; 5.2 seconds
            // is at least 5, so the cursor is hidden once and the camera preset panels are hidden.
            // hideCursor stops later ticks from hiding it again.
            if (DateTime.Now - LastMouseMove >= TimeoutToHide && !hideCursor)
            {
                Cursor.Hide();
                hideCursor = true;
                try
                {
                    foreach (ImageViewerControl viewer in viewerList)
                    {
                        if (viewer.Tag.GetType() == typeof(CameraViewer))
                        {
                            (viewer.Tag as CameraViewer).hidePresetToolPanel();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        void SmartXDisplayForm_MouseMove(object sender, MouseEventArgs e)
        {
            MouseMoved();
        }

        /// <summary>
        /// Records the time of movement and shows the cursor again if this form hid it, keeping the
        /// hide and show calls paired.
        /// </summary>
        void MouseMoved()
        {
            LastMouseMove = DateTime.Now;
            if (hideCursor)
            {
                Cursor.Show();
                hideCursor = false;
            }
        }
        private Point lastMousePosition;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Teardown order: save the bounds, stop listening for commands, wait one second,
            // dispose the viewers, remove every server and unregister the token receiver; only
            // then are the designer components and the base form disposed.
            saveMonitorBounds();
            _CommandServer.stopServerListen();
            Thread.Sleep(1000);
            try
            {
                clearAllViewers();
                VideoOS.Platform.SDK.Environment.RemoveAllServers();
                if (tokenChangedMessageReceiver != null)
                {
                    EnvironmentManager.Instance.UnRegisterReceiver(tokenChangedMessageReceiver);
                }
            }
            catch (Exception)
            {
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
