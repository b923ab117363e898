/*
 * Lets an administrator edit the SmartRC controller configuration inside the VideoOS admin client,
 * and shows a license status that can enable or disable the whole control. The constructor gets
 * the shared configuration object and loads it. It then fills the tree views, combo boxes and the
 * alarm category list, and starts a 30 second timer that re-checks the license. Alarm categories
 * come from the Event Server's configuration client, and the last list read is cached in the
 * configuration as a fallback. updateViewPointPreview chooses a viewpoint and its layout
 * rectangles, storing them in monViewPoint and layoutRects. The panel's Paint handler reads those
 * two fields and scales the rectangles onto the panel.
 */
#pragma warning disable 618
#pragma warning disable 612
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using QuadeVik.SmartRCController.AlarmDispatcher;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.SystemItems;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using QuadeVik.SmartRCController.RestServer;

using System.Security.Policy;
using VideoOS.Platform.Client;


using VideoOS.Platform.Messaging;

using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Xml.Xsl;
using System.Net.Http;

using System.Threading;

using System.Runtime.InteropServices;


using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using VideoOS.Platform.Background;





namespace QuadeVik.SmartRCController.Admin
{
    public partial class ConfigruationItemNodeUserControl : ItemNodeUserControl
    {

        private bool configIsDirty;

        /// <summary>
        /// Plugin and manager passed in by the host. They are stored before InitializeComponent
        /// runs, and the manager is handed to the configuration object in the constructor.
        /// </summary>
        private SmartRCControllerBackgroundPlugin _BackGroundPlugin;
        private SmartRCMainController_Manager _SmartRCMainManager;
        /// <summary>
        /// Configuration object from SmartRCControllerConfiguration.Instance. The tree views, the
        /// scenario combo and the alarm category cache all read or write it.
        /// </summary>
        private SmartRCControllerConfiguration conf;
        /// <summary>
        /// Windows Forms timer that calls updateLicense every 30 seconds on the UI thread. Close
        /// stops and disposes it.
        /// </summary>
        private System.Windows.Forms.Timer thirtySecondTimer;


        /// <summary>
        /// Posts a message to the message queue of a window
        /// </summary>
        /// <param name="hWnd">Handle of the window that will receive msg</param>
        /// <param name="Msg">Windows Msg that is to be handled</param>
        /// <param name="wParam">Virtual keystroke in msg</param>
        /// <param name="lParam">messages dependant info</param>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);



        /// <summary>
        /// Events returned by getEventList, sorted. loadEventSources places them in the
        /// clear-monitor combo after an empty entry.
        /// </summary>
        private List<TaggedItem> _EventList = new List<TaggedItem>();

        /// <summary>
        /// Used only to create configurationClient the first time getAlarmCategories needs it.
        /// </summary>
        private VideoOS.EventServer.Communication.Configuration.ConfigurationClientManager configClientManager = new VideoOS.EventServer.Communication.Configuration.ConfigurationClientManager();
        /// <summary>
        /// Created lazily for the master site's server and then reused by later category reads.
        /// </summary>
        VideoOS.EventServer.Communication.Configuration.ConfigurationClient configurationClient;

        /// <summary>
        /// Rectangles for the viewpoint preview. The Paint handler treats them as coordinates in a
        /// 1000 by 1000 space. Null means there is nothing to draw.
        /// </summary>
        private Rectangle[] layoutRects;
        /// <summary>
        /// Viewpoint whose items are labelled in the preview. updateViewPointPreview writes this
        /// field and _PanelLayoutPreview_Paint reads it.
        /// </summary>
        private QuadeVik.SmartRCController.ControlItems.MapViewPoint monViewPoint;

        private Rectangle[] layoutRectsScenario;
        private bool useJohnLayCustomLayoutScenario = false;
        private QuadeVik.SmartRCController.ControlItems.MapViewPoint monViewPointScenario;

        /// <summary>
        /// Win32 key-down message id and the virtual key code for F5, as integers in the form the
        /// PostMessage import takes.
        /// </summary>
        private const uint WM_KEYDOWN = 0x100;
        private const int VK_F5 = 0x74;


        private QuadeVik.SmartRCController.Event.SmartRCControllerInstance selected_AlarmRCControllerInstance;
        private Guid _selectedAlarmDispatcherRuleId;

        private bool useCustomViewLayout = true;
        private Color defaultFontColor = Color.FromArgb(224, 224, 224);
        private Font defaultFont = new Font("Arial", 24f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
        /// <summary>
        /// Category list rebuilt from the Event Server on each successful getAlarmCategories call.
        /// It is copied into the checked list box and into the configuration cache.
        /// </summary>
        private BindingList<CategoryItem> _CategoryFilterNames = new BindingList<CategoryItem>();
        /// <summary>
        /// Root CA certificate path under the machine-wide common application data folder, so every
        /// user of the machine resolves the same file.
        /// </summary>
        private readonly string _caCerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BrateVik\\QuadeVik.SmartRCController\\root_ca.cer");

        private System.ComponentModel.IContainer components;
        private Button _BtnSaveAndLoad;
        private Button _BtnDiscard;
        private PictureBox pictureBox1;
        private TabControl tabControl1;
        private TabPage tabPage2;
        private Button _BtnDeleteViewPoint;
        private Button _BtnChangeViewPoint;
        private Button _BtnCreateViewPoint;
        private Label label7;
        private Panel _PanelViewPointLayoutPreview;
        private Label _LblViewPointTree;
        private TreeView viewPointSelectTreeView;
        private ImageList _TreeImageList;
        private TabPage tabPage3;
        private Button _BtnDeleteScenario;
        private Button _BtnChangeScenario;
        private Button _BtnCreateScenario;
        private Label label8;
        private Panel _PanelScenarioLayoutPreview;
        private Label label9;
        private TreeView scenarioSelectTreeView;
        private TabPage _TabAlarmDispatcher;
        private CheckBox _CheckButtonHierarchyView;
        private Label label1;
        private TreeView _TreeViewSmartRCControllers;
        private GroupBox groupBox1;
        private CheckBox _ChkEnabled;
        private GroupBox _GrpMonitorSelection;
        private Label label14;
        private CheckedListBox _CheckListCategorieFilters;
        private Label label13;
        private ComboBox _CmbEventClearMonitor;
        private Label label4;
        private ComboBox _CmbQueueBehavior;
        private NumericUpDown _NumMonitor;
        private Label label12;
        private Label label15;
        private GroupBox _GrpAlarmQueue;
        private Label _LblBehaviorDescription;
        private Label _LblIndex;
        private NumericUpDown _NumIndex;
        private CheckedListBox _CheckedListShareWithMonitors;
        private ComboBox _CmbSelectNextMonitor;
        private Button _BtnResetFont;
        private Label _LblFontPreview;
        private Button _BtnFontType;
        private CheckBox _ChkShowAlarmInfoInView;
        private Label _LblViewsForInsert;
        private ComboBox _CmbViewColumns;
        private Label _LblMaxAlarmsBeforeQueue;
        private NumericUpDown _NumMaxAlarmsShown;
        private ComboBox _CmbDispatchTypeBehavior;
        private Label label16;
        private Button _BtnRemove;
        private CheckBox _ChkIsAlarmReceiver;
        private Label _LblRCName;
        private Button _BtnApply;
        private FontDialog fontDialog1;
        private ColorDialog colorDialog1;
        private ImageList imageList1;
        private TabPage tabPageServerAPI;
        private CheckBox _ChkServerAPI_Enabled;
        private Label label17;
        private NumericUpDown _NumServerAPIPort;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private RadioButton _RadioServerAPI_IndividualUser;
        private RadioButton _RadioServerAPI_VMSUser;
        private Label label19;
        private TextBox _TxtServerAPI_Username;
        private TextBox _TxtServerAPI_Password;
        private Label label18;
        private Label label20;
        private TextBox _TxtServerAPI_CertPass;
        private Button _btnSSLCert;
        private Label label21;
        private TextBox _TxtServerAPI_SSLCertificationPath;
        private OpenFileDialog openFileDialogCert;
        private Button _btnGetYaml;
        private SaveFileDialog saveFileDialogOpenAPIYaml;
        private TabPage tabPage1;
        private Label label11;
        private NumericUpDown _NumRCMonitors;
        private Label label10;
        private TextBox _TxtSmartRCName;
        private Label label6;
        private Label label2;
        private TextBox _TxtPassword;
        private Label label5;
        private TextBox _TxtUsername;
        private DataGridView _DataGridIncomingEvents;
        private CheckBox _ChkAuthenticate;
        private Button _BtnAddNew;
        private CheckBox _ChkIsSSL;
        private Button _BtnDeleteSelected;
        private TextBox _TxtSmartRCUrl;
        private NumericUpDown numRCPort;
        private Label label3;
        private Label label22;
        private TextBox _TxtServerAPI_AdminUsername;
        private TextBox _TxtServerAPI_AdminPassword;
        private Label label23;
        private Label label25;
        private Label label24;
        private Button _BtnDownloadCA;
        private Label _LblFrontendScenarioInfo;
        private ComboBox _CmbScenarioAlarmBehavior;
        private Label label26;
        private Button _BtnManual;
        private RichTextBox _RtbScenarioSummary;
        private Panel panel1;
        private Label _LblVersion;
        private Button _BtnRefreshSmartRCInstances;
        private Button _BtnAssignReplaceInstanc;
        private Label _LblLicInfo;

        public ConfigruationItemNodeUserControl(SmartRCControllerBackgroundPlugin backgroundPlugin, SmartRCMainController_Manager smartRCMainManager) : base()
        {

            // The dependencies must be in place before anything below reads them, because the
            // configuration object is given the manager a few lines later.
            this._BackGroundPlugin = backgroundPlugin;
            this._SmartRCMainManager = smartRCMainManager;

            InitializeComponent();

            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            string versionString = "Version. " + version;
            _LblVersion.Text = versionString;

            UpdateDownloadButtonState();

            // The configuration must be loaded here, before loadEventSources, getAlarmCategories
            // and updateGUI, because all of them read from conf.
            conf = SmartRCControllerConfiguration.Instance(_BackGroundPlugin);
            conf.SmartRCMainManager = _SmartRCMainManager;

            conf.LoadConfiguration(true);

            //Let us load the icon for the tree on load - so we only have to do it once!
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string baseName = assembly.GetName().Name;
            System.Drawing.Image imageIconsLogSmall = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.Server.png"));
            System.Drawing.Image imageIconsCameraSmall = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.Camera_16.png"));
            System.Drawing.Image imageIconsCameraError = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.Alert_16.png"));
            System.Drawing.Image imageIconsViewPoint = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.eye_16.png"));
            System.Drawing.Image imageIconsSmartRC_Monitor = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.smartRCMonitor.png"));
            System.Drawing.Image imageIconsViewPointItem = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.preset.png"));
            System.Drawing.Image imageIconsScenario = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.ScenarioSmall.png"));
            System.Drawing.Image imageIconsCarroussel = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.Carousel.gif"));
            System.Drawing.Image imageSpecialViewItem = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(baseName + ".Resources.specialview.png"));

            // The order of these Add calls fixes the image indexes: 0 eye, 1 SmartRC monitor, 2
            // server, 3 camera, 4 preset, 5 alert, 6 scenario, 7 carousel, 8 special view.
            // createViewPointTreeView uses 0, 3, 7 and 8 directly, so reordering these calls
            // changes the tree icons.
            _TreeImageList.Images.Add(imageIconsViewPoint);
            _TreeImageList.Images.Add(imageIconsSmartRC_Monitor);
            _TreeImageList.Images.Add(imageIconsLogSmall);
            _TreeImageList.Images.Add(imageIconsCameraSmall);
            _TreeImageList.Images.Add(imageIconsViewPointItem);
            _TreeImageList.Images.Add(imageIconsCameraError);
            _TreeImageList.Images.Add(imageIconsScenario);
            _TreeImageList.Images.Add(imageIconsCarroussel);
            _TreeImageList.Images.Add(imageSpecialViewItem);

            viewPointSelectTreeView.ImageList = _TreeImageList;
            viewPointSelectTreeView.SelectedImageIndex = 0;

            // Filling controls during construction must not count as a user edit, so the flag
            // starts out cleared.
            ConfigIsDirty = false; //init state after loading.

            // Init runs only outside the Forms designer: when there is no Site, or the Site
            // reports that design mode is off.
            if (this.Site == null || !this.Site.DesignMode)
            {
                Init(null);
            }

            // Event sources and alarm categories fill the combo and the checked list before
            // updateGUI sets selections from the configuration.
            loadEventSources();
            getAlarmCategories(conf);

            // Each Refresh call on these panels raises Paint, which is how the previews redraw
            // after the selection changes.
            _PanelViewPointLayoutPreview.Paint += _PanelLayoutPreview_Paint;
            _PanelScenarioLayoutPreview.Paint += _PanelLayoutPreviewScenario_Paint;

            this.updateGUI();
            UpdateServerAPISettings();


            // Cleared again after updateGUI and UpdateServerAPISettings have filled the controls,
            // so the control opens in a clean state whatever those steps did to the flag.
            ConfigIsDirty = false;
            
            // Checks the license once at startup so the label and the Enabled state are correct
            // before the first tick 30 seconds later.
            updateLicense();
            // Timer einrichten, um das Event alle 30 Sekunden auszulösen
            thirtySecondTimer = new System.Windows.Forms.Timer();
            thirtySecondTimer.Interval = 30000; // Intervall in Millisekunden (30 Sekunden)
            thirtySecondTimer.Tick += new EventHandler(ThirtySecondTimer_Tick);
            thirtySecondTimer.Start();

        }
        private void ThirtySecondTimer_Tick(object sender, EventArgs e)
        {
            updateLicense();
        }

        /// <summary>
        /// Builds the license label from a new SmartRCLicense read. It shows the type, then "(used
        /// of amount)", then the expiry state. The expiry state alone decides whether the whole
        /// control is enabled.
        /// </summary>
        private void updateLicense()
        {
            SmartRCLicense lic = new SmartRCLicense();
            var mipLicSLC = lic.MilestoneSLC;
            var licenseType = lic.LicenseType;
            // This one license value only changes the type text shown. It has no effect on
            // validity or colour.
            if (mipLicSLC.Equals("000-0000-0000"))
            {
                licenseType = "Special License Agreement";
            }
            bool valid = false;
            StringBuilder sbLicenseInfo = new StringBuilder();
            sbLicenseInfo.Append(licenseType+ " ");
            // The count check sets a first colour: LightSalmon when used exceeds the amount,
            // Salmon when they are equal, and Green below. For example, 3 used of 5 gives Green.
            // Every expiry branch below sets its own colour, so the expiry result replaces this
            // choice.
            Color licTextColor = Color.LightSalmon;
            if (lic.LicenseUsed == lic.LicenseAmount)
            {
                licTextColor = Color.Salmon;
            }
            else if (lic.LicenseUsed < lic.LicenseAmount)
            {
                licTextColor = Color.Green;
            }

            sbLicenseInfo.Append("( " + lic.LicenseUsed.ToString() + " used of " + lic.LicenseAmount.ToString() + " )");

            // Check license age
            String sLicenseInfo = lic.LicenseExpirationDate.ToString();
            
            // The minimum date means unknown or expired, and the maximum date means perpetual. Any
            // other date up to and including today counts as expired, so a license that ends today
            // already disables the control.
            if (lic.LicenseExpirationDate.Date == DateTime.MinValue.Date)
            {
                // Expired
                sLicenseInfo = "Unknown / Expired";
                licTextColor = Color.Salmon;
            }
            else if (lic.LicenseExpirationDate.Date == DateTime.MaxValue.Date)
            {
                // Perpetual
                sLicenseInfo = "Unlimited";
                licTextColor = Color.Green;
                valid = true;
            }
            else if (lic.LicenseExpirationDate.Date <= DateTime.Now.Date)
            {
                sLicenseInfo = "License is expired on " + lic.LicenseExpirationDate.ToShortDateString();
                licTextColor = Color.Salmon;
            }
            else if (lic.LicenseExpirationDate.Date >= DateTime.Now.Date)
            {
                // Days is truncated. For example, an expiry at midnight tomorrow checked at 15:00
                // today leaves 9 hours, which shows "0 days left" while the license is still
                // valid.
                sLicenseInfo = (lic.LicenseExpirationDate - DateTime.Now).Days.ToString() + " days left / " + lic.LicenseExpirationDate.ToShortDateString();
                licTextColor = Color.Green;
                valid = true;
            }
            sbLicenseInfo.Append(" " + sLicenseInfo);
            _LblLicInfo.Text = "SmartRC Licenses: " + sbLicenseInfo.ToString();
            _LblLicInfo.Text += "\nDouble-click to view and manage registered licenses";
            _LblLicInfo.ForeColor = licTextColor;
            // Validity comes only from the expiry branches; the used-versus-amount count only
            // colours the label. Disabling the control also disables all its child controls until
            // a later timer tick finds a valid license.
            if (valid)
            {
                this.Enabled = true;
            }
            else
            {
                _LblLicInfo.Text += "\nYou need at least 1 valid SmartRC License to enable the Smart RC Controller";
                this.Enabled = false;
            }
        }


        #region GUI Calls

        public override void Init(Item item)
        {
        }

        /// <summary>
        /// The timer must be stopped on Close, or its ticks would keep calling updateLicense on a
        /// control the host has closed.
        /// </summary>
        public override void Close()
        {
           
            thirtySecondTimer?.Stop();
            thirtySecondTimer?.Dispose();
        }


        #endregion

        /// <summary>
        /// Fills the event clear combo box. The list is sorted with TaggedItem's default comparison
        /// before it is added.
        /// </summary>
        private void loadEventSources()
        {
            _EventList = getEventList();
            _EventList.Sort();

            //Event Alarm Clear
            this._CmbEventClearMonitor.Items.Add(new TaggedItem(null));
            this._CmbEventClearMonitor.Items.AddRange(_EventList.ToArray());

        }

        #region GUI Logic

        /// <summary>
        /// Rebuilds the SmartRC instance list, the viewpoint tree, the scenario behaviour
        /// selection, the scenario tree and the SmartRC tree from conf, in that order.
        /// </summary>
        private void updateGUI()
        {

            updateSmartRCInstancesListView();
            createViewPointTreeView();

            //Production Scenario
            this._CmbScenarioAlarmBehavior.SelectedIndex = (int)conf.GlobalScenarioBehavior;

            createScenarioTreeView();

            //EO Production Scenario

            updateSmartRCTreeView();


        }

        /// <summary>
        /// Reads the alarm categories from the Event Server and shows them in the filter list. On
        /// success it stores a copy in config.LastCategoryItems. On any exception it shows a
        /// message box and adds that cached copy instead.
        /// </summary>
        private void getAlarmCategories(SmartRCControllerConfiguration config)
        {
            try
            {
                // The client is created once, for the master site's server, and kept for later
                // calls.
                if (configurationClient == null)
                    configurationClient = configClientManager.GetConfigurationClient(EnvironmentManager.Instance.MasterSite.ServerId);

                List<VideoOS.EventServer.Communication.Configuration.AlarmCategory> tmp = new List<VideoOS.EventServer.Communication.Configuration.AlarmCategory>(configurationClient.GetAlarmDataSettings().Categories);
                _CategoryFilterNames.Clear();
                foreach (VideoOS.EventServer.Communication.Configuration.AlarmCategory ac in tmp)
                {
                    _CategoryFilterNames.Add(new CategoryItem(ac.Name, ac.Number));
                }

                _CheckListCategorieFilters.Items.Clear();
                this._CheckListCategorieFilters.Items.AddRange(_CategoryFilterNames.ToArray());

                // A new list is stored, so the cache in the configuration does not share the
                // BindingList this control keeps changing.
                config.LastCategoryItems = new List<CategoryItem>(_CategoryFilterNames);

            }
            catch (Exception)
            {

                MessageBox.Show(this, "Could not read the Alarm Categories. Make sure the Event Server is running!\n\nFor now we are using the last known Alarm Categories.", "Could not get Alarm Categories from Event Server!");
                this._CheckListCategorieFilters.Items.AddRange(config.LastCategoryItems.ToArray());
            }
        }

        /// <summary>
        /// Turns a camera id into display text. Guid.Empty gives "Empty", the four dynamic
        /// placeholder ids give fixed "⚡" labels, and any other id is looked up as a camera item.
        /// An unknown id gives "Camera not found!".
        /// </summary>
        private string GetCameraOrPlaceholderName(Guid camGuid)
        {
            if (camGuid == Guid.Empty) return "Empty";
            if (camGuid == SmartRCControllerConfiguration.DynamicAlarmCam1) return "⚡ Alarm Source Camera";
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam1) return "⚡ Related Camera 1";
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam2) return "⚡ Related Camera 2";
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam3) return "⚡ Related Camera 3";

            Item vItem = VideoOS.Platform.Configuration.Instance.GetItem(camGuid, Kind.Camera);
            if (vItem != null) return vItem.Name;
            return "Camera not found!";
        }

        #region ViewPoint Logic Methods

        /// <summary>
        /// Rebuilds the viewpoint tree with three levels: the "VIEWPOINTS" root, one node per
        /// viewpoint tagged with its MapViewPoint, and one child per view item tagged with that
        /// item. updateViewPointPreview uses these depths and tags.
        /// </summary>
        private void createViewPointTreeView()
        {
            TreeView monTree = viewPointSelectTreeView;
            monTree.Scrollable = true;

            // BeginUpdate and EndUpdate keep the tree from repainting once per node added.
            monTree.BeginUpdate();
            monTree.Nodes.Clear();

            TreeNode monNode = new TreeNode();
            monNode.Text = "Viewpoints";
            monNode.Tag = "VIEWPOINTS";
            monNode.Name = "VIEWPOINTS";

            monNode.ImageIndex = 0;
            monNode.SelectedImageIndex = 0;

            foreach (ControlItems.MapViewPoint vp in conf.ViewPoints)
            {
                TreeNode vpNode = new TreeNode();
                // A viewpoint without a custom layout shows as "name --> " with nothing after the
                // arrow.
                vpNode.Text = vp.ViewPointName + " --> " + vp.CustomViewLayout?.DisplayName;
                vpNode.Tag = vp;
                vpNode.ImageIndex = 0;
                vpNode.SelectedImageIndex = 0;

                foreach (var vpItemx in vp.ViewPointItems)
                {
                    TreeNode vpItemNode = new TreeNode();

                    // The type checks compare exact types, so a subclass of these item types gets
                    // none of these branches. Its node is still added, with no text.
                    if (vpItemx.GetType() == typeof(MapPresetCam))
                    {
                        MapPresetCam vpItem = vpItemx as MapPresetCam;
                        Item vItem = VideoOS.Platform.Configuration.Instance.GetItem(vpItem.CameraGuid, Kind.Camera);

                        string camName = GetCameraOrPlaceholderName(vpItem.CameraGuid);

                        if (vpItem.IsLiveView)
                        {
                            vpItemNode.Text = camName + " -> " + vpItem.PresetName;
                        }
                        else
                        {
                            // The loop time is divided by 1000 for display in seconds; for
                            // example, 5000 shows as "Playloop 5 sec.".
                            vpItemNode.Text = camName + " -> Playloop " + (vpItem.PlaybackLoopTime / 1000).ToString() + " sec.";
                        }
                        vpItemNode.Tag = vpItem;
                        vpItemNode.ImageIndex = 3;
                        vpItemNode.SelectedImageIndex = 3;

                    }
                    else if (vpItemx.GetType() == typeof(CarrousselViewItem))
                    {
                        CarrousselViewItem vpItem = vpItemx as CarrousselViewItem;
                        vpItemNode.Text = "Carroussel Item / " + vpItem.CarrousselItems.Count.ToString() + " Cameras";
                        vpItemNode.Tag = vpItem;
                        vpItemNode.ImageIndex = 7;
                        vpItemNode.SelectedImageIndex = 7;
                    }
                    else if (vpItemx.GetType() == typeof(SpecialViewItem))
                    {
                        SpecialViewItem vpItem = vpItemx as SpecialViewItem;

                        // A special item with an empty website URL is listed by its label, and any
                        // other special item by its URL.
                        if (vpItem.WebSiteUrl.Equals(String.Empty))
                        {
                            vpItemNode.Text = "Special Label -> " + vpItem.Label?.ToString();
                        }
                        else
                        {
                            vpItemNode.Text = "Special Web -> " + vpItem.WebSiteUrl;
                        }

                        vpItemNode.Tag = vpItem;

                        vpItemNode.ImageIndex = 8;
                        vpItemNode.SelectedImageIndex = 8;
                    }

                    vpNode.Nodes.Add(vpItemNode);
                }

                monNode.Nodes.Add(vpNode);
            }

            monTree.Nodes.Add(monNode);
            monNode.Expand();
            // Sorts nodes by text at every level, so viewpoints and their items appear
            // alphabetically rather than in configuration order.
            monTree.Sort();

            monTree.EndUpdate();

        }

        /// <summary>
        /// Updates the ViewPointLayout Div
        /// </summary>
        private void updateViewPointPreview()
        {
            // Chooses the viewpoint and the rectangles for the preview from the selected tree
            // node, then calls Refresh so the Paint handler redraws.
            try
            {
                var count = 0;

                useCustomViewLayout = true;

                _PanelViewPointLayoutPreview.Controls.Clear();

                TreeNode selectedNode = this.viewPointSelectTreeView.SelectedNode;

                if (selectedNode != null)
                {

                    // Handles the three node depths. A root node clears the rectangles and
                    // returns. An item node, which has a grandparent, is replaced by its parent
                    // viewpoint. A viewpoint node is used as it is.
                    if (selectedNode.Parent != null)
                    {
                        if (selectedNode.Parent.Parent != null)
                        {
                            selectedNode = selectedNode.Parent;
                        }
                    }
                    else
                    {

                        layoutRects = null;
                        _PanelViewPointLayoutPreview.Refresh();
                        return;
                    }

                    // Cleared before the tag is checked, so a node that fails the check does not
                    // keep the viewpoint from an earlier selection.
                    monViewPoint = default(ControlItems.MapViewPoint);

                    // However this is so only with Viewpoints...

                    if (selectedNode.Nodes.Count > 0 && selectedNode.Tag.GetType() == typeof(ControlItems.MapViewPoint))
                    {
                        monViewPoint = (ControlItems.MapViewPoint)selectedNode.Tag;
                    }
                    else
                    {
                        _PanelViewPointLayoutPreview.Refresh();
                        return;
                    }

                    count = monViewPoint.ViewPointItems.Count;

                    // The auto layout is computed from the item count. The custom rectangles
                    // replace it only when the viewpoint has a custom layout whose Id is not
                    // empty.
                    layoutRects = ControlItems.Layout.ViewLayoutsConfiguration.getAutoCalculatedLayout(count).Rectangles;

                    if (monViewPoint.CustomViewLayout == null || monViewPoint.CustomViewLayout.Id == Guid.Empty)
                    {
                        layoutRects = ControlItems.Layout.ViewLayoutsConfiguration.getAutoCalculatedLayout(count).Rectangles;
                    }
                    else
                    {
                        useCustomViewLayout = true;
                        layoutRects = monViewPoint.CustomViewLayout.Rectangles;
                    }
                }

            }
            catch (Exception)
            {
                //ignore  
            }

            _PanelViewPointLayoutPreview.Refresh();


        }

        /// <summary>
        /// Draws the selected viewpoint's cells, scaling each rectangle from the 1000 by 1000 space
        /// to the panel size, and labels each cell with its view item.
        /// </summary>
        private void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            if (monViewPoint.ViewPointId != Guid.Empty && layoutRects != null && layoutRects.Length > 0)
            {

                Graphics g = e.Graphics;

                double monPreview_Width = 1000;
                double monPreview_Heigth = 1000;

                for (int k = 0; k < layoutRects.Length; k++)
                {

                    // For example, on a 200 px wide panel a rectangle with X 500 and Width 500
                    // gives divX = 2, a width of 100 px, and an offset of 100 px. Height and Y
                    // scale the same way.
                    double divX = monPreview_Width / layoutRects[k].Width;
                    double tmpWidth = _PanelViewPointLayoutPreview.Width / divX;
                    double divY = monPreview_Heigth / layoutRects[k].Height;
                    double tmpHeigth = _PanelViewPointLayoutPreview.Height / divY;

                    double divX2 = 1;
                    double tmpLocX = 0;

                    // An X or Y of 0 skips the division and places the cell at offset 0.
                    if (layoutRects[k].X != 0)
                    {
                        divX2 = monPreview_Width / layoutRects[k].X;
                        tmpLocX = _PanelViewPointLayoutPreview.Width / divX2;
                    }

                    double divY2 = 1;
                    double tmpLocY = 0;
                    if (layoutRects[k].Y != 0)
                    {
                        divY2 = monPreview_Heigth / layoutRects[k].Y;
                        tmpLocY = _PanelViewPointLayoutPreview.Height / divY2;
                    }

                    Point locRect = new Point((int)tmpLocX, (int)tmpLocY);

                    Size sizeRect = new Size((int)tmpWidth, (int)tmpHeigth);
                    Rectangle rect = new Rectangle(locRect, sizeRect);
                    g.DrawRectangle(Pens.White, rect);

                    // Layouts can have more cells than the viewpoint has items. Cells beyond the
                    // item count are marked "Empty" in red.
                    if (monViewPoint.ViewPointId != Guid.Empty && k < monViewPoint.ViewPointItems.Count)
                    {
                        string viewItemName = "";
                        string textOne = "";
                        string texTwo = "???";

                        if (monViewPoint.ViewPointItems[k].GetType() == typeof(ControlItems.MapPresetCam))
                        {
                            try
                            {
                                Guid camGuid = (monViewPoint.ViewPointItems[k] as ControlItems.MapPresetCam).CameraGuid;
                                string _CameraName = GetCameraOrPlaceholderName(camGuid);

                                // Splits a name at the first "]". "[A] Door" gives "[A]" and
                                // "Door", skipping the one character after the bracket. With no
                                // "]" the index is 0, the first line is empty and the second is
                                // the whole name. If "]" is the last character, Substring throws
                                // and the catch leaves "???".
                                var indexof = _CameraName.IndexOf("]") + 1;

                                textOne = _CameraName.Substring(0, indexof);

                                if (indexof > 0)
                                {
                                    texTwo = _CameraName.Substring(indexof + 1, _CameraName.Length - indexof - 1);
                                }
                                else
                                {
                                    texTwo = _CameraName;
                                }

                            }
                            catch (Exception)
                            {
                                //ignore
                            }

                            viewItemName = texTwo;

                            // Text is cut to about 5 px per character. For example, a 60 px wide
                            // cell keeps 12 characters and then adds "..".
                            if (textOne.Length * 5 > rect.Width)
                            {
                                textOne = textOne.Substring(0, rect.Width / 5);
                                textOne += "..";
                            }

                            if (viewItemName.Length * 5 > rect.Width)
                            {
                                viewItemName = viewItemName.Substring(0, rect.Width / 5);
                                viewItemName += "..";
                            }

                            // Playback items get an extra line with the loop time in seconds,
                            // converted from milliseconds.
                            if (!((monViewPoint.ViewPointItems[k] as ControlItems.MapPresetCam).IsLiveView))
                            {
                                viewItemName += "\nPlayloop " + ((monViewPoint.ViewPointItems[k] as ControlItems.MapPresetCam).PlaybackLoopTime / 1000).ToString() + " sec.";
                            }

                        }
                        else if (monViewPoint.ViewPointItems[k].GetType() == typeof(ControlItems.CarrousselViewItem))
                        {
                            textOne = "Carroussel: ";

                            // Each camera in the carousel is listed on its own line, using the
                            // same placeholder names as camera items.
                            foreach (CarrousselItem carItem in (monViewPoint.ViewPointItems[k] as CarrousselViewItem).CarrousselItems)
                            {
                                Guid carGuid = carItem.CamId;
                                string camNam = GetCameraOrPlaceholderName(carGuid);
                                viewItemName += camNam + "\n";
                            }
                        }
                        else if (monViewPoint.ViewPointItems[k].GetType() == typeof(ControlItems.SpecialViewItem))
                        {
                            string specialLabel = (monViewPoint.ViewPointItems[k] as SpecialViewItem).Label.LabelText;
                            string specialWeb = (monViewPoint.ViewPointItems[k] as SpecialViewItem).WebSiteUrl;
                            string specialImage = (monViewPoint.ViewPointItems[k] as SpecialViewItem).BackImageUrl;

                            // The "<INVISIBLE LABEL>" marker hides the label line. Empty website
                            // and image strings leave out their lines.
                            if (!specialLabel.Equals("<INVISIBLE LABEL>"))
                            {
                                viewItemName = "\nLabel: " + specialLabel;
                            }
                            if (!specialWeb.Equals(String.Empty))
                            {
                                viewItemName += "\nWebsite: " + specialWeb;
                            }
                            if (!specialImage.Equals(String.Empty))
                            {
                                viewItemName += "\nImage Path: " + specialImage;
                            }
                            textOne = "Special view... ";
                        }

                        // The first line is drawn at the cell's top left corner. The second starts
                        // 12 px lower in a box 13 px shorter than the cell, so longer text wraps
                        // and is clipped inside the cell.
                        g.DrawString(textOne, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, FontStyle.Bold), Brushes.White, new PointF(locRect.X + 2, locRect.Y + 1));
                        g.DrawString(viewItemName, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new RectangleF(locRect.X + 2, locRect.Y + 12, rect.Width, rect.Height - 13));
                    }
                    else
                    {
                        g.DrawString("Empty", new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, FontStyle.Bold), Brushes.Red, new PointF(locRect.X + 10, locRect.Y + 10));
                    }


                }


            }


        }
        #endregion
        #endregion
    }
}
#pragma warning restore 612
#pragma warning restore 618
