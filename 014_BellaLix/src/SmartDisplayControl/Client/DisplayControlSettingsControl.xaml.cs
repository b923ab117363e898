/*
 * Provides a WPF settings control that edits the global controller connection (IP, port, user,
 * password) and a grid of monitor tiles, then loads them from and saves them to a
 * DisplayControllerConfiguration. The tiles live in _MonitorList, kept sorted by row and then
 * column, with _SelectedMonitor marking the one being edited. Every add, change, move or delete
 * ends by re-rendering through _DisplayPreview.updatePreview. Tiles come from the form, from the
 * local system screens, or from an HTTPS query of the controller whose instance names and screen
 * counts are cached in _fetchedInstanceScreens and can be turned into proxied tiles in bulk. Edits
 * set IsDirtyConfiguration. Save writes the form back and copies the global connection into every
 * proxied SmartRC tile, and Reload discards edits by re-reading the stored configuration.
 */
using System;
using System.Windows;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Controls;
using BellaLix.MIPPlugin.SmartDisplayControl;
using BellaLix.MIPPlugin.SmartDisplayControl.Display;
using BellaLix.MIPPlugin.SmartDisplayControl.Background;
using BellaLix.MIPPlugin.SmartDisplayControl.Configuration;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using Bitmap = System.Drawing.Bitmap;
using Graphics = System.Drawing.Graphics;
using SizeF = System.Drawing.SizeF;

namespace SmartDisplayControl.Client
{
    /// <summary>
    /// Interaction logic for DisplayControlSettingsControl.xaml
    /// </summary>
    public partial class DisplayControlSettingsControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Cached preview scale. The DisplayScale getter recomputes it from the slider, but several
        /// handlers pass this field straight to updatePreview, so they use whatever value was
        /// cached last; that value is 0 until DisplayScale is read or set.
        /// </summary>
        private float scaleFactor;
        private DisplayControllerConfigUpdate _communicationObject;
        private DisplayControlSettingsPanel _smartDisplayControllerOptionsDialogPlugin;
        private bool _isDirtyConfiguration;
        /// <summary>
        /// Set only while the Loaded handler fills the controls, so that handlers checking Loading
        /// do not mark the configuration dirty for values the code itself writes.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Working copy of every tile shown in the preview. It is created in the Loaded handler and
        /// in Reload, and add, change and move replace it with a new BindingList sorted by row and
        /// then column, so it stays null until Loaded has run.
        /// </summary>
        private BindingList<Monitor> _MonitorList;
        /// <summary>
        /// Tile currently edited in the form. It is set by preview clicks, by adds and by moves,
        /// and may be null, which monitorSelectionChanged tolerates.
        /// </summary>
        private Monitor _SelectedMonitor;
        /// <summary>
        /// Maps each controller instance name to its screen count as reported by the last
        /// successful fetch. Names compare case-insensitively, so instances differing only in case
        /// share one entry.
        /// </summary>
        private readonly Dictionary<string, int> _fetchedInstanceScreens = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private DisplayControlBackgroundPlugin _bgPlugin;

        // -----------------------------

        // Controller configuration

        // -----------------------------

        private DisplayControllerConfiguration configuration;

        /// <summary>
        /// Stores the collaborators, builds the XAML tree, shows the assembly version in the
        /// version label and obtains the configuration object through
        /// DisplayControllerConfiguration.Instance using the background plugin. Nothing is loaded
        /// here; reading the configuration waits for the Loaded event.
        /// </summary>
        public DisplayControlSettingsControl(
            DisplayControllerConfigUpdate smartViewLayoutConfigUpdate,
            DisplayControlSettingsPanel displayControlSettingsPanel,
            DisplayControlBackgroundPlugin bgPlugin)
        {
            _bgPlugin = bgPlugin;
            _communicationObject = smartViewLayoutConfigUpdate;
            // Makes this control the binding source, so XAML bindings resolve against properties
            // declared here.
            this.DataContext = this;
            _smartDisplayControllerOptionsDialogPlugin = displayControlSettingsPanel;
            // Must run before any named element such as _LblVersion is touched, because those
            // fields are assigned inside InitializeComponent.
            InitializeComponent();
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string sMarkName = "Smart RC Display Controller";
            _LblVersion.Content = sMarkName + " -  Vers. " + assemblyVersion;

            configuration = DisplayControllerConfiguration.Instance(_bgPlugin);
        }

        public Boolean Loading
        {
            get { return loading; }
            set { loading = value; }
        }

        internal void Close()
        {
        }

        /// <summary>
        /// Runs each time WPF raises Loaded for the control. It wires the checkbox, slider and
        /// preview events, reads the configuration, rebuilds the tile list and resets the per-tile
        /// form to SmartRC defaults. The Loading flag stays set for the whole run so that values
        /// written here do not count as user edits.
        /// </summary>
        private void userControl_loadedEvent(object sender, RoutedEventArgs e)
        {
            loading = true;
            // Each handler is removed before it is added. Loaded can fire more than once, and
            // without the removal every reload of the control would add another subscription, so
            // one click would run a handler several times.
            _Chk_Authorization.Checked -= _Chk_AuthorizationChanged;
            _Chk_Authorization.Unchecked -= _Chk_AuthorizationChanged;
            _Chk_IsSmartRC.Checked -= _ChkIsSmartRC_CheckedChanged;
            _Chk_IsSmartRC.Unchecked -= _ChkIsSmartRC_CheckedChanged;
            _Chk_Authorization.Checked += _Chk_AuthorizationChanged;
            _Chk_Authorization.Unchecked += _Chk_AuthorizationChanged;
            _Chk_IsSmartRC.Checked += _ChkIsSmartRC_CheckedChanged;
            _Chk_IsSmartRC.Unchecked += _ChkIsSmartRC_CheckedChanged;
            _trackSize.ValueChanged -= _trackSize_ValueChanged;
            _trackSize.ValueChanged += _trackSize_ValueChanged;
            _DisplayPreview.MonitorIndexChanged -= _DisplayPreview_MonitorIndexChanged;
            _DisplayPreview.MonitorIndexChanged += _DisplayPreview_MonitorIndexChanged;
            _DisplayPreview.MonitorSelectionChanged -= _DisplayPreview_MonitorSelectionChanged;
            _DisplayPreview.MonitorSelectionChanged += _DisplayPreview_MonitorSelectionChanged;
            _DisplayPreview.MonitorDeletedEvent -= _DisplayPreview_MonitorDeletedEvent;
            _DisplayPreview.MonitorDeletedEvent += _DisplayPreview_MonitorDeletedEvent;
            //---------------------------------------
            // read the config
            configuration.Load(IsLocalMachineConfig);
            // Null settings become empty text, and a port of zero or less falls back to 7911, the
            // same default used wherever the controller port is read in this class.
            _TxtControllerIp.Text = configuration.ControllerIp ?? "";
            _NumControllerPort.Value = configuration.ControllerPort > 0 ? configuration.ControllerPort : 7911;
            _TxtControllerUser.Text = configuration.ControllerUser ?? "";
            _TxtControllerPass.Password = configuration.ControllerPass ?? "";
            // The second OrderBy re-sorts the whole sequence by row, and because LINQ ordering is
            // stable, tiles end up ordered by row and then by column within each row. For example,
            // (row 1, col 0), (row 0, col 2), (row 0, col 1) becomes (0,1), (0,2), (1,0).
            List<Monitor> list = configuration.MonitorInstances.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList();
            _MonitorList = new BindingList<Monitor>(list);
            // Seeds the target-instance combo with every distinct instance name already stored on
            // tiles, so proxied tiles can be edited before any fetch from the controller.
            foreach (var xd in _MonitorList.OfType<X_Display>())
	        {
                if (!string.IsNullOrWhiteSpace(xd.TargetControllerInstance) && !_CmbTargetRCInstance.Items.Contains(xd.TargetControllerInstance))
                    _CmbTargetRCInstance.Items.Add(xd.TargetControllerInstance);
	        }
            // Sets the form to SmartRC defaults. Checking the box can raise its Checked event,
            // which is already wired above and adjusts field visibility.
            _Chk_IsSmartRC.IsChecked = true;
            _TxtMonitorPort.Value = 4040;
            _Chk_IsSSL.Visibility = Visibility.Visible;
            _Chk_Authorization.IsChecked = false;
            UpdateProxyUiVisibility();
            // Passes the cached scaleFactor field rather than DisplayScale, so the slider is not
            // consulted here.
            _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, scaleFactor);
            loading = false;
        }

        /// <summary>
        /// Change handler for the global controller fields. It marks the configuration dirty only
        /// outside the Loaded handler's fill phase.
        /// </summary>
        private void GlobalControllerSetting_Changed(object sender, RoutedEventArgs e)
        {
            if (!Loading)
            {
                IsDirtyConfiguration = true;
            }
        }

        private void _Chk_UseControllerProxy_Changed(object sender, RoutedEventArgs e)
        {
            UpdateProxyUiVisibility();
        }

        /// <summary>
        /// Switches the form between proxy mode, where a tile is reached through the controller and
        /// picks a target instance, and direct mode, where the tile has its own address, port and
        /// credentials. The null checks let it run even when some named elements have not been
        /// created yet.
        /// </summary>
        private void UpdateProxyUiVisibility()
        {
            // Proxy mode requires both boxes to be checked; an unchecked or indeterminate box
            // counts as not checked.
            bool showFetchMode = _Chk_IsSmartRC.IsChecked == true && _Chk_UseControllerProxy.IsChecked == true;

            if (_PnlControllerTarget != null)
                _PnlControllerTarget.Visibility = showFetchMode ? Visibility.Visible : Visibility.Collapsed;

            if (_PnlDirectConnection != null)
                _PnlDirectConnection.Visibility = showFetchMode ? Visibility.Collapsed : Visibility.Visible;

            if (_LblMonitorPort != null)
                _LblMonitorPort.Visibility = showFetchMode ? Visibility.Collapsed : Visibility.Visible;
            if (_TxtMonitorPort != null)
                _TxtMonitorPort.Visibility = showFetchMode ? Visibility.Collapsed : Visibility.Visible;

            // Authentication parameters hide in Proxy mode
            if (_PnlDirectAuth != null)
            {
                // Direct credentials appear only for a SmartRC tile that is not proxied; in proxy
                // mode the controller's global credentials apply instead.
                _PnlDirectAuth.Visibility = (_Chk_IsSmartRC.IsChecked == true && !showFetchMode) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Suggests a tile name from the chosen instance, but only while the name box is empty, so
        /// a name the user typed is never overwritten.
        /// </summary>
        private void _CmbTargetRCInstance_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectedRC = _CmbTargetRCInstance.SelectedItem as string;
            if (selectedRC != null && !string.IsNullOrWhiteSpace(selectedRC))
            {
                if (string.IsNullOrWhiteSpace(_TxtMonitorName.Text))
                {
                    // For example, instance "Lobby" with monitor id 2 gives "Lobby - M2".
                    _TxtMonitorName.Text = string.Format("{0} - M{1}", selectedRC, _Num_MonitorId.Value);
                }
            }
        }

        /// <summary>
        /// Queries the controller over HTTPS for its registered SmartRC instances and refills both
        /// the target combo and _fetchedInstanceScreens from the response. On success it selects
        /// the first instance and switches the form to SmartRC proxy mode. Every failure, including
        /// a missing IP, a timeout or an HTTP error status, ends in a message box rather than an
        /// exception.
        /// </summary>
        private void _BtnFetchRCInstances_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string ip = _TxtControllerIp.Text.Trim();
                // Uses the same port fallback as the Loaded handler: a value of zero or less
                // becomes 7911.
                int port = _NumControllerPort.Value > 0 ? _NumControllerPort.Value : 7911;
                string user = _TxtControllerUser.Text.Trim();
                string pass = _TxtControllerPass.Password.Trim();

                // Stops before any network call when no controller address has been entered.
                if (string.IsNullOrEmpty(ip))
                {
                    MessageBox.Show("Please enter the Controller IP / Hostname in the top box first.", "Missing Controller IP", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // Allow TLS 1.2 and TLS 1.3
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13 | System.Net.SecurityProtocolType.Tls12;

                // Register the controller certificate validator
                System.Net.ServicePointManager.ServerCertificateValidationCallback += SmartRCTlsValidator.ValidateServerCertificate;

                // The protocol and certificate-callback settings above are process-wide
                // ServicePointManager state, so they also apply to other HttpWebRequest traffic in
                // the same process.
                var request = (HttpWebRequest)WebRequest.Create(string.Format("https://{0}:{1}/api/smartrcinstances", ip, port));
                request.Method = "GET";
                // The timeout is in milliseconds, so the call gives up after five seconds and
                // lands in the catch block.
                request.Timeout = 5000;

                // Builds standard Basic authentication: Base64 of the UTF-8 bytes of "user:pass".
                // A user "op" with password "x" becomes "Basic b3A6eA==".
                string authHeader = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + pass));
                request.Headers["Authorization"] = "Basic " + authHeader;

                // GetResponse throws for non-success HTTP statuses, so only a successful reply
                // reaches the parsing below.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string json = reader.ReadToEnd();

                    // Manually parse JSON array of SmartRC instances to avoid external assembly dependency issues
                    var matches = Regex.Matches(json, @"\{[^{}]*""SmartRCName""\s*:\s*""([^""]+)""[^{}]*\}", RegexOptions.IgnoreCase);

                    // The regex above matches only brace-delimited objects that contain no nested
                    // braces and carry a SmartRCName string, capturing that name. Both the combo
                    // and the cache are cleared before refilling, so each fetch replaces the
                    // previous result rather than merging with it.
                    _CmbTargetRCInstance.Items.Clear();
                    _fetchedInstanceScreens.Clear();

                    foreach (Match m in matches)
                    {
                        string rcName = m.Groups[1].Value;

                        // Dynamically extract ScreenCount from detailed JSON if present
                        int screenCount = 1;
                        // Looks for ScreenCount only inside the matched object, so a count
                        // belonging to a different instance is never picked up.
                        var screenCountMatch = Regex.Match(m.Value, @"""ScreenCount""\s*:\s*(\d+)", RegexOptions.IgnoreCase);
                        if (screenCountMatch.Success)
                        {
                            int parsedCount;
                            // Only a positive value that fits in an int replaces the default of 1.
                            // Zero, or a number too large for int.TryParse, leaves the instance
                            // with one screen.
                            if (int.TryParse(screenCountMatch.Groups[1].Value, out parsedCount) && parsedCount > 0)
                            {
                                screenCount = parsedCount;
                            }
                        }

                        // The indexer overwrites, so if the same name appears twice, the count
                        // from the later object wins.
                        _fetchedInstanceScreens[rcName] = screenCount;
                        _CmbTargetRCInstance.Items.Add(rcName);
                    }

                    // Proxy mode is switched on only when at least one instance came back; an
                    // empty list leaves the form as it was.
                    if (_CmbTargetRCInstance.Items.Count > 0)
                    {
                        _CmbTargetRCInstance.SelectedIndex = 0;
                        // Set global configuration settings for the Controller connectivity
                        _Chk_IsSmartRC.IsChecked = true;
                        _Chk_UseControllerProxy.IsChecked = true;

                        MessageBox.Show(string.Format("Successfully connected to SmartRC Controller!\nFound {0} SmartRC instance(s).\n\n", _CmbTargetRCInstance.Items.Count) +
                                        "Tip: Click '2. Add All to Grid' to automatically create monitor tiles for all fetched displays, or add individual monitors below.",
                                        "Controller Connected", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("Connected to Controller, but no SmartRC instances are registered yet.", "No Instances", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports the raw text of the IP box and port control, not the trimmed or
                // defaulted values used for the request.
                MessageBox.Show(string.Format("Could not connect to SmartRC Controller at https://{0}:{1}\n\nError: {2}",
                                _TxtControllerIp.Text, _NumControllerPort.Value, ex.Message), "Connection Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Creates one proxied tile for every screen of every fetched instance, placing them in row
        /// 0 from the column after the current tile count onward. If nothing has been fetched yet,
        /// it runs the fetch first and gives up quietly when that still yields no instances,
        /// because the fetch has already shown its own message.
        /// </summary>
        private void _BtnAutoAddControllerMonitors_Click(object sender, RoutedEventArgs e)
        {
            if (_fetchedInstanceScreens.Count == 0)
            {
                _BtnFetchRCInstances_Click(sender, e);
                if (_fetchedInstanceScreens.Count == 0) return;
            }

            string ip = _TxtControllerIp.Text.Trim();
            int port = _NumControllerPort.Value > 0 ? _NumControllerPort.Value : 7911;
            string user = _TxtControllerUser.Text.Trim();
            string pass = _TxtControllerPass.Password.Trim();

            int addedCount = 0;
            int row = 0;
            // Tiles are placed starting at column = current tile count, which is the first free
            // column when row 0 is packed from 0; if a cell is taken anyway, insertMonitorInList
            // shifts the occupant right.
            int column = _MonitorList.Count;

            foreach (var instance in _fetchedInstanceScreens)
            {
                string rcName = instance.Key;
                int screens = instance.Value;

                for (int scIdx = 0; scIdx < screens; scIdx++)
                {
                    // Check if already added to avoid duplicates
                    bool exists = _MonitorList.OfType<X_Display>().Any(x => x.UseControllerProxy && string.Equals(x.TargetControllerInstance, rcName, StringComparison.OrdinalIgnoreCase) && x.SystemScreenIndex == scIdx);
                    // A tile counts as already present when it is proxied, targets the same
                    // instance name (ignoring case) and uses the same screen index. Direct-mode
                    // tiles never block an add.
                    if (exists) continue;

                    // Multi-screen instances get one numbered tile per screen: "Hall" with 3
                    // screens yields "Hall (M1)", "Hall (M2)" and "Hall (M3)" with screen indices
                    // 0, 1 and 2, while a single-screen instance keeps the plain name.
                    string monitorName = screens > 1 ? string.Format("{0} (M{1})", rcName, scIdx + 1) : rcName;

                    // Built with the global controller address, port and credentials, with
                    // SmartRC, SSL and authentication all enabled, matching what Save later
                    // enforces for proxied tiles.
                    var xd = new X_Display(
                        Monitor.DisplayType.Smart_X_Display,
                        monitorName,
                        Guid.NewGuid(),
                        scIdx,
                        column,
                        row,
                        true,
                        ip,
                        port,
                        true,
                        true,
                        true,
                        user,
                        pass
                    );
                    xd.UseControllerProxy = true;
                    xd.TargetControllerInstance = rcName;

                    // Turn on standard tile permission settings
                    xd.AllowSwitchFullScreen = true;
                    xd.AllowChangeViews = true;
                    xd.AllowSendEmptyView = true;
                    xd.AllowRemoteControl = true;

                    // Inserting can push existing tiles to the right, but the local column counter
                    // still advances by exactly one per new tile.
                    insertMonitorInList(xd, _MonitorList);
                    _SelectedMonitor = xd;
                    column++;
                    addedCount++;
                }
            }

            if (addedCount > 0)
            {
                // The list is re-sorted and the preview redrawn only when something was added;
                // otherwise the user is told that nothing changed.
                _MonitorList = new BindingList<Monitor>(_MonitorList.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList());
                _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, scaleFactor);
                IsDirtyConfiguration = true;
            }
            else
            {
                MessageBox.Show("All fetched Controller displays are already in the grid.", "Already Added", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Raised by the preview with the deleted tile as sender. The deleted tile stays in
        /// _SelectedMonitor after removal and is passed to the preview as the selection.
        /// </summary>
        private void _DisplayPreview_MonitorDeletedEvent(object sender, EventArgs e)
        {
            _SelectedMonitor = sender as Monitor;
            _MonitorList.Remove(_SelectedMonitor);
            _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, DisplayScale);
            IsDirtyConfiguration = true;
        }

        /// <summary>
        /// Raised by the preview with the clicked tile as sender, which may be null.
        /// </summary>
        private void _DisplayPreview_MonitorSelectionChanged(object sender, EventArgs e)
        {
            _SelectedMonitor = sender as Monitor;
            monitorSelectionChanged();
        }

        /// <summary>
        /// Redraws through DisplayScale, which also refreshes the cached scaleFactor from the new
        /// slider value.
        /// </summary>
        private void _trackSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, DisplayScale);
            if (!Loading)
            {
                IsDirtyConfiguration = true;
            }
        }

        /// <summary>
        /// Wraps the checkbox directly: an unchecked or indeterminate box reads as false.
        /// </summary>
        public Boolean DisplayControllerEnabled
        {
            get { return _ChkDisplayControllerEnabled.IsChecked == true; }
            set { _ChkDisplayControllerEnabled.IsChecked = value; }
        }

        /// <summary>
        /// Also decides which configuration store Load and Save use throughout this class.
        /// </summary>
        public Boolean IsLocalMachineConfig
        {
            get { return _ChkLocalMachineConfig.IsChecked == true; }
            set { _ChkLocalMachineConfig.IsChecked = value; }
        }

        // ---------------------------------
        // Smart Client SettingsPanel Logic
        // ---------------------------------
        private void EnableCheckedChangedEvent(object sender, EventArgs e)
        {
            // These handlers only raise IsHavingChanges and leave IsDirtyConfiguration untouched.
            IsHavingChanges = true;
        }

        private void HideUnauthorizedChangedEvent(object sender, EventArgs e)
        {
            IsHavingChanges = true;
        }

        /// <summary>
        /// Copies the selected tile into the form and shows only the fields that apply to it.
        /// X_Display tiles fill every connection and permission field, with SmartRC tiles showing
        /// the screen id and SSL and non-SmartRC tiles hiding the remote-view permissions. Other
        /// tile types, such as system screens, keep only name, row and column. Nothing happens when
        /// no tile is selected.
        /// </summary>
        private void monitorSelectionChanged()
        {
            if (_SelectedMonitor != null)
            {
                if (_SelectedMonitor.Type == Monitor.DisplayType.Smart_X_Display)
                {
                    X_Display xd = _SelectedMonitor as X_Display;

                    // The proxy box is offered only on SmartRC tiles, since proxy mode requires
                    // SmartRC.
                    _Chk_UseControllerProxy.Visibility = xd.IsSmartRC ? Visibility.Visible : Visibility.Collapsed;

                    _LblMonitorId.Visibility = Visibility.Visible;
                    _Num_MonitorId.Visibility = Visibility.Visible;
                    _ChkSwitchFullScreen.Visibility = Visibility.Visible;
                    _ChkAllowChangeViews.Visibility = Visibility.Visible;
                    _ChkAllowSendEmptyViews.Visibility = Visibility.Visible;
                    _ChkAllowRemoteControl.Visibility = Visibility.Visible;
                    
                    _LblPlaybackLast.Visibility = Visibility.Visible;
                    _TxtPlaybackSeconds.Visibility = Visibility.Visible;
                    _LblPlaybackLast_2.Visibility = Visibility.Visible;

                    _Ln_1.Visibility = Visibility.Visible;
                    _Ln_3.Visibility = Visibility.Visible;
                    _Ln_4.Visibility = Visibility.Visible;
                    _Ln_5.Visibility = Visibility.Visible;

                    // Setting these boxes can raise their change handlers, which recompute
                    // visibility before the remaining fields are filled.
                    _Chk_IsSmartRC.IsChecked = xd.IsSmartRC;
                    _Chk_UseControllerProxy.IsChecked = xd.UseControllerProxy;
                    _CmbTargetRCInstance.Text = xd.TargetControllerInstance ?? "";

                    _TxtMonitorName.Text = _SelectedMonitor.Name;
                    _NumColumn.Value = xd.MonitorIndexColumn;
                    _NumRow.Value = xd.MonitorIndexRow;

                    // For a non-SmartRC tile the screen id is shown as 0 and proxy mode is forced
                    // off in the form.
                    if (xd.IsSmartRC)
                    {
                        _Num_MonitorId.Value = xd.SystemScreenIndex;
                        _ChkAudioOnOff.Visibility = Visibility.Collapsed;
                        _Chk_IsSSL.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _Num_MonitorId.Value = 0;
                        _Chk_UseControllerProxy.IsChecked = false;

                        _Chk_Authorization.IsChecked = false;
                        _TxtUsername.Text = string.Empty;
                        _TxtPassword.Password = string.Empty;

                        _ChkAllowChangeViews.Visibility = Visibility.Collapsed;
                        _ChkAllowSendEmptyViews.Visibility = Visibility.Collapsed;
                        _ChkAllowRemoteControl.Visibility = Visibility.Collapsed;
                        _Chk_IsSSL.Visibility = Visibility.Collapsed;
                    }

                    // These values come from the tile in both branches above, so the form always
                    // reflects the stored SSL flag and credentials.
                    _Chk_IsSSL.IsChecked = xd.IsSSL;
                    _Chk_Authorization.IsChecked = xd.UseAuthentication;
                    _TxtUsername.Text = xd.User;
                    _TxtPassword.Password = xd.Password;

                    if (xd.UseAuthentication)
                    {
                        _LblUsername.Visibility = Visibility.Visible;
                        _TxtUsername.Visibility = Visibility.Visible;
                        _LblPassword.Visibility = Visibility.Visible;
                        _TxtPassword.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        _LblUsername.Visibility = Visibility.Collapsed;
                        _TxtUsername.Visibility = Visibility.Collapsed;
                        _LblPassword.Visibility = Visibility.Collapsed;
                        _TxtPassword.Visibility = Visibility.Collapsed;
                    }

                    _TxtMonitorAddress.Text = xd.MonitorIp;
                    // A stored port of zero or less is shown as the 4040 default.
                    _TxtMonitorPort.Value = xd.MonitorPort > 0 ? xd.MonitorPort : 4040;

                    _ChkShowHeader.IsChecked = xd.AllowShowHeader;
                    _ChkShowIndicator.IsChecked = xd.AllowShowIndcator;
                    _ChkShowCamName.IsChecked = xd.AllowShowCameraName;
                    _ChkShowFPS.IsChecked = xd.AllowShowFramerate;
                    _ChkSwitchFullScreen.IsChecked = xd.AllowSwitchFullScreen;
                    _ChkSwitchFrameBorder.IsChecked = xd.AllowSwitchBorder;
                    _ChkSwitchKeepAspect.IsChecked = xd.AllowSwitchKeepAspect;
                    _ChkAudioOnOff.IsChecked = xd.AllowAudioOnOff;
                    _TxtPlaybackSeconds.Value = xd.PlaybackShiftDefault;
                    _ChkAllowChangeViews.IsChecked = xd.AllowChangeViews;
                    _ChkAllowSendEmptyViews.IsChecked = xd.AllowSendEmptyView;
                    _ChkAllowRemoteControl.IsChecked = xd.AllowRemoteControl;

                    _BtnAdd.Visibility = Visibility.Visible;
                    _BtnChange.Visibility = Visibility.Visible;

                    // Runs last, so proxy and direct panels match the checkbox states just loaded
                    // from the tile.
                    UpdateProxyUiVisibility();
                }
                else
                {
                    // Resets the address fields first, then shows only name, row and column,
                    // because system screens carry no network or view settings here.
                    cleanUpTextElements();
                    _TxtMonitorName.Text = _SelectedMonitor.Name;
                    _NumColumn.Value = _SelectedMonitor.MonitorIndexColumn;
                    _NumRow.Value = _SelectedMonitor.MonitorIndexRow;

                    _Chk_IsSmartRC.Visibility = Visibility.Collapsed;
                    _Chk_UseControllerProxy.Visibility = Visibility.Collapsed;

                    _PnlControllerTarget.Visibility = Visibility.Collapsed;
                    _PnlDirectConnection.Visibility = Visibility.Collapsed;

                    _PnlDirectAuth.Visibility = Visibility.Collapsed;
                    _TxtMonitorPort.Visibility = Visibility.Collapsed;
                    _LblMonitorPort.Visibility = Visibility.Collapsed;
                    _LblMonitorId.Visibility = Visibility.Collapsed;
                    _Num_MonitorId.Visibility = Visibility.Collapsed;
                    _ChkAudioOnOff.Visibility = Visibility.Collapsed;
                    _ChkSwitchFullScreen.Visibility = Visibility.Collapsed;
                    _ChkShowHeader.Visibility = Visibility.Collapsed;
                    _ChkShowIndicator.Visibility = Visibility.Collapsed;
                    _ChkShowFPS.Visibility = Visibility.Collapsed;
                    _ChkShowCamName.Visibility = Visibility.Collapsed;
                    _ChkSwitchFrameBorder.Visibility = Visibility.Collapsed;
                    _ChkSwitchKeepAspect.Visibility = Visibility.Collapsed;
                    _LblPlaybackLast.Visibility = Visibility.Collapsed;
                    _TxtPlaybackSeconds.Visibility = Visibility.Collapsed;
                    _LblPlaybackLast_2.Visibility = Visibility.Collapsed;
                    _ChkAllowChangeViews.Visibility = Visibility.Collapsed;
                    _ChkAllowSendEmptyViews.Visibility = Visibility.Collapsed;
                    _ChkAllowRemoteControl.Visibility = Visibility.Collapsed;
                    _Ln_1.Visibility = Visibility.Collapsed;
                    _Ln_3.Visibility = Visibility.Collapsed;
                    _Ln_4.Visibility = Visibility.Collapsed;
                    _Ln_5.Visibility = Visibility.Collapsed;
                    // Hidden keeps the button's layout space, unlike Collapsed; Change stays
                    // available so these tiles can still be renamed or moved.
                    _BtnAdd.Visibility = Visibility.Hidden;
                }
                // Redraws with DisplayScale, which refreshes the cached scale from the slider.
                _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, DisplayScale);
            }
        }

        /// <summary>
        /// Clears the per-tile fields and proposes the next column after the current tiles in row 0
        /// as the place for a new tile.
        /// </summary>
        private void cleanUpTextElements()
        {
            _TxtMonitorName.Text = "";
            _NumColumn.Value = _MonitorList.Count;
            _NumRow.Value = 0;
            _TxtMonitorAddress.Text = "";
            _TxtMonitorPort.Value = 4040;            
        }

        /// <summary>
        /// Shows the direct-mode credential fields only while authentication is checked; the stored
        /// values are not changed.
        /// </summary>
        private void _Chk_AuthorizationChanged(object sender, RoutedEventArgs e)
        {
            if (_Chk_Authorization.IsChecked == true)
            {
                _LblUsername.Visibility = Visibility.Visible;
                _TxtUsername.Visibility = Visibility.Visible;
                _LblPassword.Visibility = Visibility.Visible;
                _TxtPassword.Visibility = Visibility.Visible;
            }
            else
            {
                _LblUsername.Visibility = Visibility.Collapsed;
                _TxtUsername.Visibility = Visibility.Collapsed;
                _LblPassword.Visibility = Visibility.Collapsed;
                _TxtPassword.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies SmartRC layout rules to the form: screen id, SSL and the remote-view permissions
        /// are shown, the local display options are hidden, and the proxy box is made available.
        /// </summary>
        private void _ChkIsSmartRC_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_Chk_UseControllerProxy != null)
                _Chk_UseControllerProxy.Visibility = Visibility.Visible; // User must be able to toggle proxy mode

            _Num_MonitorId.Visibility = Visibility.Visible;
            _LblMonitorId.Visibility = Visibility.Visible;

            _Chk_IsSSL.Visibility = Visibility.Visible;
            _ChkShowHeader.Visibility = Visibility.Collapsed;
            _ChkShowIndicator.Visibility = Visibility.Collapsed;
            _ChkShowFPS.Visibility = Visibility.Collapsed;
            _ChkAudioOnOff.Visibility = Visibility.Collapsed;
            _ChkShowCamName.Visibility = Visibility.Collapsed;
            _ChkSwitchFrameBorder.Visibility = Visibility.Collapsed;
            _ChkSwitchKeepAspect.Visibility = Visibility.Collapsed;

            _ChkAllowChangeViews.Visibility = Visibility.Visible;
            _ChkAllowSendEmptyViews.Visibility = Visibility.Visible;
            _ChkAllowRemoteControl.Visibility = Visibility.Visible;

            _Grp_XDisplayProperties.Visibility = Visibility.Collapsed;

            // A port of 19770 is replaced with the 4040 default used elsewhere for monitor ports;
            // any other value is kept.
            if (_TxtMonitorPort.Value == 19770)
            {
                _TxtMonitorPort.Value = 4040;
            }

            UpdateProxyUiVisibility();
        }

        /// <summary>
        /// Builds a new X_Display from the form and inserts it at the chosen row and column,
        /// shifting any occupant right. In proxy mode the connection comes from the global
        /// controller fields, with SSL and authentication forced on; in direct mode it comes from
        /// the per-tile fields. Any exception is only written to the console, yet the name is still
        /// cleared and the column still advanced afterwards.
        /// </summary>
        private void _BtnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                bool isSmartRC = _Chk_IsSmartRC.IsChecked == true;
                // Proxy mode needs both SmartRC and the proxy box; a non-SmartRC tile is always
                // direct.
                bool useProxy = isSmartRC && _Chk_UseControllerProxy.IsChecked == true;

                string monitorIp = useProxy ? _TxtControllerIp.Text.Trim() : _TxtMonitorAddress.Text.Trim();
                int monitorPort = useProxy ? (_NumControllerPort.Value > 0 ? _NumControllerPort.Value : 7911) : (_TxtMonitorPort.Value > 0 ? _TxtMonitorPort.Value : 4040);

                // Proxied tiles always use SSL and authentication, matching what Save enforces
                // later.
                bool isSSL = useProxy ? true : (_Chk_IsSSL.IsChecked == true);
                bool hasAuth = useProxy ? true : (_Chk_Authorization.IsChecked == true);
                string username = useProxy ? _TxtControllerUser.Text.Trim() : _TxtUsername.Text.Trim();
                string password = useProxy ? _TxtControllerPass.Password.Trim() : _TxtPassword.Password.Trim();
                string targetRC = useProxy ? _CmbTargetRCInstance.Text.Trim() : "";

                string friendlyName = _TxtMonitorName.Text.Trim();
                // An empty name gets a default only in proxy mode with a target chosen, for
                // example "Lobby" and monitor id 1 give "Lobby (M1)". Direct tiles can be saved
                // with an empty name.
                if (string.IsNullOrEmpty(friendlyName) && useProxy && !string.IsNullOrEmpty(targetRC))
                {
                    friendlyName = string.Format("{0} (M{1})", targetRC, _Num_MonitorId.Value);
                }

                // Arguments follow the same order as in the auto-add handler: type, name, new id,
                // screen index, column, row, then address, port, SmartRC, SSL, authentication and
                // credentials.
                X_Display xDisplay = new X_Display(Monitor.DisplayType.Smart_X_Display,
                    friendlyName, Guid.NewGuid(),
                    _Num_MonitorId.Value, _NumColumn.Value, _NumRow.Value,
                    true,
                    monitorIp, monitorPort, isSmartRC, isSSL, hasAuth, username, password);

                xDisplay.UseControllerProxy = useProxy;
                xDisplay.TargetControllerInstance = targetRC;

                xDisplay.AllowShowHeader = _ChkShowHeader.IsChecked == true;
                xDisplay.AllowShowCameraName = _ChkShowCamName.IsChecked == true;
                xDisplay.AllowShowFramerate = _ChkShowFPS.IsChecked == true;
                xDisplay.AllowShowIndcator = _ChkShowIndicator.IsChecked == true;
                xDisplay.AllowSwitchFullScreen = _ChkSwitchFullScreen.IsChecked == true;
                xDisplay.AllowSwitchKeepAspect = _ChkSwitchKeepAspect.IsChecked == true;
                xDisplay.AllowSwitchBorder = _ChkSwitchFrameBorder.IsChecked == true;
                xDisplay.AllowAudioOnOff = _ChkAudioOnOff.IsChecked == true;
                xDisplay.AllowChangeViews = _ChkAllowChangeViews.IsChecked == true;
                xDisplay.AllowSendEmptyView = _ChkAllowSendEmptyViews.IsChecked == true;
                xDisplay.AllowRemoteControl = _ChkAllowRemoteControl.IsChecked == true;

                // Any exception from reading or assigning the playback value is swallowed, leaving
                // the tile's default in place.
                try
                {
                    xDisplay.PlaybackShiftDefault = _TxtPlaybackSeconds.Value;
                }
                catch {}

                // Insert first, then rebuild sorted, so a shifted occupant ends up in the correct
                // order.
                insertMonitorInList(xDisplay, _MonitorList);
                _MonitorList = new BindingList<Monitor>(_MonitorList.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList());
                _SelectedMonitor = xDisplay;
                _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, scaleFactor);
                IsDirtyConfiguration = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Readies the form for the next add: empty name and column one to the right.
            _TxtMonitorName.Text = "";
            updateExtendedMonitorElements();
        }

        /// <summary>
        /// Places a tile at its own row and column. If a tile already sits there, the new one takes
        /// its list slot and the old one moves one column right and is placed again recursively;
        /// the cascade stops at the first free cell, where the last displaced tile is appended. For
        /// example, with row 0 at columns 0, 1 and 2, inserting at column 1 moves 1 to 2 and 2 to
        /// 3, and the old column-2 tile is appended. The list is not sorted afterwards.
        /// </summary>
        private static void insertMonitorInList(Monitor monitor, BindingList<Monitor> monitorList)
        {
            int column = monitor.MonitorIndexColumn;
            int row = monitor.MonitorIndexRow;
            Monitor oldMonitor = null;
            for (int i = 0; i < monitorList.Count; i++)
            {
                Monitor m = monitorList[i];
                if (m.MonitorIndexRow == row &&
                    m.MonitorIndexColumn == column)
                {
                    oldMonitor = m;
                    // The displaced tile's column is changed in place, so the cascade mutates
                    // existing Monitor objects.
                    oldMonitor.MonitorIndexColumn = oldMonitor.MonitorIndexColumn + 1;
                    monitorList.RemoveAt(i);
                    monitorList.Insert(i, monitor);
                    break;
                }
            }
            if (oldMonitor != null)
            {
                // Recurses with the displaced tile, so each further collision in the same row
                // pushes another tile right.
                insertMonitorInList(oldMonitor, monitorList);
            }
            else
            {
                // Reached only when the cell is free, which makes this the one point where the
                // list grows.
                monitorList.Add(monitor);
            }
        }

        /// <summary>
        /// Bumps the column control so consecutive adds land in adjacent cells.
        /// </summary>
        private void updateExtendedMonitorElements()
        {
            _NumColumn.Value++;
        }

        /// <summary>
        /// Writes the form back into the selected tile. For an X_Display it applies the same proxy
        /// and direct rules as Add, then removes and re-inserts the tile so a new row or column
        /// pushes any occupant right. Other tile types only take name, row and column, without
        /// collision handling. Any exception is silently ignored.
        /// </summary>
        private void _BtnChange_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_SelectedMonitor != null)
            {
                try
                {
                    if (_SelectedMonitor.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        // Looks the tile up by reference in the current list; the lookup yields
                        // the same object as _SelectedMonitor.
                        X_Display xDisplay = _MonitorList[_MonitorList.IndexOf(_SelectedMonitor)] as X_Display;
                        
                        bool isSmartRC = _Chk_IsSmartRC.IsChecked == true;
                        bool useProxy = isSmartRC && _Chk_UseControllerProxy.IsChecked == true;
                        
                        xDisplay.IsSmartRC = isSmartRC;
                        xDisplay.UseControllerProxy = useProxy;
                        // Leaving proxy mode clears the target instance, so a stale target is not
                        // kept on a direct tile.
                        xDisplay.TargetControllerInstance = useProxy ? _CmbTargetRCInstance.Text.Trim() : "";

                        xDisplay.IsSSL = useProxy ? true : (_Chk_IsSSL.IsChecked == true);
                        xDisplay.UseAuthentication = useProxy ? true : (_Chk_Authorization.IsChecked == true);
                        xDisplay.User = useProxy ? _TxtControllerUser.Text.Trim() : _TxtUsername.Text.Trim();
                        xDisplay.Password = useProxy ? _TxtControllerPass.Password.Trim() : _TxtPassword.Password.Trim();
                        xDisplay.MonitorIp = useProxy ? _TxtControllerIp.Text.Trim() : _TxtMonitorAddress.Text.Trim();
                        xDisplay.MonitorPort = useProxy ? (_NumControllerPort.Value > 0 ? _NumControllerPort.Value : 7911) : (_TxtMonitorPort.Value > 0 ? _TxtMonitorPort.Value : 4040);

                        xDisplay.Name = _TxtMonitorName.Text;
                        xDisplay.MonitorIndexColumn = _NumColumn.Value;
                        xDisplay.MonitorIndexRow = _NumRow.Value;
                        xDisplay.SystemScreenIndex = _Num_MonitorId.Value;
                        xDisplay.AllowShowHeader = _ChkShowHeader.IsChecked == true;
                        xDisplay.AllowShowCameraName = _ChkShowCamName.IsChecked == true;
                        xDisplay.AllowShowFramerate = _ChkShowFPS.IsChecked == true;
                        xDisplay.AllowShowIndcator = _ChkShowIndicator.IsChecked == true;
                        xDisplay.AllowSwitchFullScreen = _ChkSwitchFullScreen.IsChecked == true;
                        xDisplay.AllowSwitchKeepAspect = _ChkSwitchKeepAspect.IsChecked == true;
                        xDisplay.AllowSwitchBorder = _ChkSwitchFrameBorder.IsChecked == true;
                        xDisplay.AllowAudioOnOff = _ChkAudioOnOff.IsChecked == true;
                        xDisplay.AllowSendEmptyView = _ChkAllowSendEmptyViews.IsChecked == true;
                        xDisplay.AllowChangeViews = _ChkAllowChangeViews.IsChecked == true;
                        xDisplay.AllowRemoteControl = _ChkAllowRemoteControl.IsChecked == true;

                        try
                        {
                            xDisplay.PlaybackShiftDefault = _TxtPlaybackSeconds.Value;
                        }
                        catch {}

                        // Removal comes first so the tile cannot collide with itself at its old
                        // cell while being placed again.
                        _MonitorList.Remove(xDisplay);
                        insertMonitorInList(xDisplay, _MonitorList);
                    }
                    else
                    {
                        // These fields are changed in place without re-inserting, so two tiles can
                        // end up sharing a cell.
                        _SelectedMonitor.Name = _TxtMonitorName.Text;
                        _SelectedMonitor.MonitorIndexRow = _NumRow.Value;
                        _SelectedMonitor.MonitorIndexColumn = _NumColumn.Value;
                    }
                    // Rebuilds the list sorted by row and then column for display and for saving.
                    _MonitorList = new BindingList<Monitor>(_MonitorList.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList());

                    _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, scaleFactor);
                    IsDirtyConfiguration = true;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Raised by the preview after a tile was moved, with that tile as sender. Removing and
        /// re-inserting it applies the usual collision shift at its new cell.
        /// </summary>
        private void _DisplayPreview_MonitorIndexChanged(object sender, EventArgs e)
        {
            Monitor monitor = sender as Monitor;
            _MonitorList.Remove(monitor);
            insertMonitorInList(monitor, _MonitorList);
            _MonitorList = new BindingList<Monitor>(_MonitorList.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList());
            _SelectedMonitor = monitor;
            _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, scaleFactor);
            IsDirtyConfiguration = true;
        }

        /// <summary>
        /// Adds every local screen whose id is not yet in the grid, appending it at column =
        /// current count and selecting it. The preview is redrawn and the configuration marked
        /// dirty once for each added screen.
        /// </summary>
        private void SearchSystemScreens_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            List<Monitor> systemMonitors = getSystemMonitors();
            foreach (Monitor monitor in systemMonitors)
            {
                    bool isNewMonitor = true;
                    for (int i = 0; i < _MonitorList.Count; i++)
                    {
                        // Ids are compared through their string form, so a system screen already
                        // saved in the configuration is found again by its generated Guid.
                        if (monitor.Id.ToString().Equals(_MonitorList[i].Id.ToString()))
                        {
                            isNewMonitor = false;
                            break;
                        }
                    }
                    if (isNewMonitor)
                    {
                        // New screens are appended without collision handling, taking the column
                        // equal to the count before the add.
                        monitor.MonitorIndexColumn = _MonitorList.Count;
                        _MonitorList.Add(monitor);
                        _SelectedMonitor = monitor;
                        _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, DisplayScale);
                        IsDirtyConfiguration = true;
                    }
            }
        }

        //-----------------------------------

        //System Monitor Information
        //-----------------------------------
        private List<Monitor> getSystemMonitors()
        {
            // Lists the primary screen first and then each secondary screen, as reported by
            // ControllerManagerExtension. Each gets a running id from 0 upward, a Guid built from
            // a fixed prefix followed by that id, and row 0.
            List<Monitor> systemMonitors = new List<Monitor>();
            int id = 0;
            int index = 0;
            // The id is passed twice in a row, and the row argument stays 0 for every screen.
            systemMonitors.Add(new Monitor(Monitor.DisplayType.Primary,
                                ControllerManagerExtension.Instance.getPrimaryScreenName(),
                                new Guid("00000000-0000-0000-0000-00000000000" + id.ToString()),
                                id, id, index, true));
            // Secondary screens are numbered from 1, so their ids follow the primary's 0.
            List<string> secondaryNames = ControllerManagerExtension.Instance.getSecondaryScreenNames();
            for (int i = 0; i < secondaryNames.Count; i++)
            {
                id = i + 1;
                systemMonitors.Add(new Monitor(Monitor.DisplayType.Secondary, secondaryNames[i],
                                               new Guid("00000000-0000-0000-0000-00000000000" + id.ToString()),
                                               id, id, index, true));
            }
            return systemMonitors;
        }

        private void Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Save();
        }

        private void Reload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Reload();
        }

        /// <summary>
        /// Tracks edits not yet written by Save.
        /// </summary>
        public Boolean IsDirtyConfiguration
        {
            get
            {
                return _isDirtyConfiguration;
            }
            set
            {
                // Marking the configuration dirty also raises IsHavingChanges, but clearing it
                // leaves IsHavingChanges as it was; only Reload resets both.
                if (value == true)
                {
                    IsHavingChanges = true;
                }
                _isDirtyConfiguration = value;
            }
        }

        /// <summary>
        /// Set by any recorded change and cleared only by Reload; Save does not reset it.
        /// </summary>
        public Boolean IsHavingChanges
        {
            get;
            set;
        }

        public Boolean HideUnauthorizedDisplays
        {
            get { return _ChkHideUnauthorized.IsChecked == true; }
            set { _ChkHideUnauthorized.IsChecked = value; }
        }

        /// <summary>
        /// Maps the slider value to a preview scale. The getter divides by 10, so a slider at 15
        /// gives 1.5, and it also stores the result in scaleFactor.
        /// </summary>
        public float DisplayScale
        {
            get
            {
                scaleFactor = (float)(_trackSize.Value) / 10;
                return scaleFactor;
            }
            set
            {
                scaleFactor = value;
                // The setter reverses the mapping and truncates: 1.25 becomes slider value 12.
                _trackSize.Value = (int)(scaleFactor * 10);
            }
        }

        /// <summary>
        /// Returns a snapshot list, so later edits to _MonitorList do not alter what was handed to
        /// the configuration.
        /// </summary>
        private List<Monitor> getNewMonitorList()
        {
            return _MonitorList.ToList();
        }

        /// <summary>
        /// Copies the global controller fields into the configuration, applies them to every
        /// proxied SmartRC tile, stores the tile list and writes it to the store chosen by
        /// IsLocalMachineConfig. The order matters: tiles must receive the global values before the
        /// list is snapshotted and saved.
        /// </summary>
        public void Save()
        {
            configuration.ControllerIp = _TxtControllerIp.Text.Trim();
            configuration.ControllerPort = _NumControllerPort.Value > 0 ? _NumControllerPort.Value : 7911;
            configuration.ControllerUser = _TxtControllerUser.Text.Trim();
            configuration.ControllerPass = _TxtControllerPass.Password.Trim();

            // Propagate global connection values down to all proxied tiles to keep serialization clean
            foreach (var xd in _MonitorList.OfType<X_Display>())
            {
                // Only tiles that are both proxied and SmartRC are overwritten; direct tiles keep
                // their own address and credentials.
                if (xd.UseControllerProxy && xd.IsSmartRC)
                {
                    xd.IsSSL = true;
                    xd.UseAuthentication = true;
                    xd.MonitorIp = configuration.ControllerIp;
                    xd.MonitorPort = configuration.ControllerPort;
                    xd.User = configuration.ControllerUser;
                    xd.Password = configuration.ControllerPass;
                }
            }

            // Stores a snapshot of the current tiles, including any changes made by the loop
            // above.
            configuration.MonitorInstances = getNewMonitorList();
            configuration.Save(IsLocalMachineConfig);
            // Clears only the dirty flag; IsHavingChanges stays as it was.
            IsDirtyConfiguration = false;
        }

        /// <summary>
        /// Discards unsaved edits by reading the configuration again and rebuilding the sorted tile
        /// list and global fields. The per-tile form and the target combo are not refreshed.
        /// </summary>
        public void Reload()
        {
            configuration.Load(IsLocalMachineConfig);

            _TxtControllerIp.Text = configuration.ControllerIp ?? "";
            _NumControllerPort.Value = configuration.ControllerPort > 0 ? configuration.ControllerPort : 7911;
            _TxtControllerUser.Text = configuration.ControllerUser ?? "";
            _TxtControllerPass.Password = configuration.ControllerPass ?? "";

            List<Monitor> list = configuration.MonitorInstances.OrderBy(x => x.MonitorIndexColumn).OrderBy(x => x.MonitorIndexRow).ToList();
            _MonitorList = new BindingList<Monitor>(list);
            _DisplayPreview.updatePreview(_MonitorList, _SelectedMonitor, DisplayScale);
            IsDirtyConfiguration = false;
            // Both flags are cleared because the form now matches the stored configuration.
            IsHavingChanges = false;
        }
    }
}
