/*
 * Backs a WPF options page with form controls, most exposed as typed properties that the owning
 * SmartRCOptionsSettingsPanel reads and writes, and reacts to user input on those controls. After
 * InitializeComponent, the constructor fills the version label, notification sound, info text,
 * allowed-host grid, license labels and section visibility in that order. Toggling the enable
 * checkbox registers or removes this host and port in the license store and then asks the panel to
 * save, but that save is skipped while Loading is true. Port edits stay in the text box until
 * Enter or focus loss commits them, and the host grid edits a BindingList that LimitedHostList
 * converts to and from a pipe-separated string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Text;
using BellaLix.MIPPlugin.SmartRC.HostSecurity;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using BellaLix.MIPPlugin.SmartRC.PanelCreator;
using BellaLix.MIPPlugin.SmartRC.Properties;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
	/// <summary>
	/// Interaction logic for SmartRCOptionsSettingsUserControl.xaml
	/// </summary>
	public partial class SmartRCOptionsSettingsgUserControl : UserControl
	{
		#region Local memory.
		/// <summary>
		/// The port.
		/// </summary>
		private int port = 4040;
		/// <summary>
		/// Owning panel; saveCurrentSettings and saveAndRestart call its TrySaveChanges and discard
		/// the error text it returns.
		/// </summary>
		private SmartRCOptionsSettingsPanel _smartRCOptionsSettingsPanel;
		private SmartRCConfigUpdate _communicationObject;
		/// <summary>
		/// AllowedHostRange List
		/// </summary>
		private BindingList<AllowedHostRange> _allowedHostRangeList;
		/// <summary>
		/// This flag indicates it the data for the fields are still beeing loaded.
		/// If it is loading some data into the fields, we don't want it to trigger any
		/// notification events until we have finished loading all the data into the fields.
		/// </summary>
		private bool loading;
		#endregion

		#region Loading
		/// <summary>
		/// Get / Set the loading flag.
		/// </summary>
		public bool Loading
		{
			// Callers set this while pushing stored values into the controls, so checkbox events
			// raised by those assignments do not trigger a save through saveAndRestart.
			get { return this.loading; }
			set { this.loading = value; }
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="SmartRCOptionsSettingsgUserControl"/> class.
		/// </summary>
		public SmartRCOptionsSettingsgUserControl(SmartRCConfigUpdate smartRCConfigUpdate, SmartRCOptionsSettingsPanel smartRCOptionsDialogPlugin)
		{
			_communicationObject = smartRCConfigUpdate;
			_smartRCOptionsSettingsPanel = smartRCOptionsDialogPlugin;

			// Created before InitializeComponent so the list exists when the constructor later
			// binds it to the grid.
			_allowedHostRangeList = new BindingList<AllowedHostRange>();

			this.InitializeComponent();
			// The version label shows the executing assembly's four-part version, for example
			// 1.2.0.0.
			Assembly assembly = Assembly.GetExecutingAssembly();
			string vers = assembly.GetName().Version.ToString();
			string me = "Northwind Systems - Smart RC";
			this._LblVersion.Text = me + " -  Vers. " + vers;
			string content = Settings.Default.NotificationSound;
			// An empty stored sound path is replaced by the Windows notify.wav and written back to
			// the settings at once, so later reads find a real path.
			if (content.Equals(string.Empty))
			{
				string fallbackPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Media\notify.wav";
				Settings.Default.NotificationSound = fallbackPath;
				Settings.Default.Save(); // Force save immediately if needed
				content = fallbackPath;
			}
			this._TxtNotificationSound.Text = content;

			// These run after InitializeComponent because each one touches named controls that
			// exist only after it.
			this._TxtInfo.Text = createInfoText();
			updateAllowedHostGrid();
			updateLicense();
			UpdateLocalServerSectionsState();
		}
		#endregion
		#region updateLicense
		/// <summary>
		/// update License on Display
		/// </summary>
		private void updateLicense()
		{
			// Every label below is rebuilt from a fresh license object, so calling this again
			// after any license change refreshes the whole block.
			SmartRCLicense license = new SmartRCLicense();
			string milestoneSlc = license.MilestoneSLC;
			string licenseType = license.LicenseType;
			if(milestoneSlc.Equals("000-0000-0000"))
			{
				milestoneSlc = "ANY";
				licenseType = "Special License Agreement";
			}
			this._LblLicenseSLC.Text = milestoneSlc;
			// Splits the product key after its fourth character for display, for example ABCD1234
			// becomes "ABCD - 1234"; the key needs at least four characters or Insert throws.
			this._LblLicensePLC.Text = license.ProductKey.Insert(4," - ");
			// Used count equal to the allowed amount means no slot is left, so the count is tinted
			// salmon; otherwise it takes the same color as the license type label.
			if(license.LicenseUsed == license.LicenseAmount)
			{
				this._LblLicenseAmount.Foreground = Brushes.LightSalmon;
			}
			else
			{
				this._LblLicenseAmount.Foreground = this._LblLicType.Foreground;
			}
			this._LblLicenseAmount.Text = "( " + license.LicenseUsed + " used of " + license.LicenseAmount + " )";
			this._LblLicType.Text =  licenseType;
			string exDate = license.LicenseExpirationDate.ToString();
			// Only the date part is compared, so an expiration stored as DateTime.MinValue at any
			// time of day counts as unknown or expired.
			if (license.LicenseExpirationDate.Date.Ticks == DateTime.MinValue.Date.Ticks)
			{
				exDate = "Unknown / Expired";
				this._LblExpiration.Foreground = Brushes.LightSalmon;
			}
			// Unlimited License
			else if(license.LicenseExpirationDate.Date.Ticks==DateTime.MaxValue.Date.Ticks)
			{
				exDate = "Unlimited";
				this._LblExpiration.Foreground = Brushes.LightGreen;
			}
			else // Expiration Date
			{
				// Expiring today already counts as expired because the check is less-than-or-equal
				// on whole days.
				if (license.LicenseExpirationDate.Date.Ticks <= DateTime.Now.Date.Ticks)
				{
					exDate = "License is expired on " + license.LicenseExpirationDate.ToShortDateString();
					this._LblExpiration.Foreground = Brushes.LightSalmon;
				}
				else
				{
					if (license.LicenseExpirationDate.Date.Ticks >= DateTime.Now.Date.Ticks)
					{
						// Days is truncated from a TimeSpan measured from the current time, so an
						// expiration tomorrow at midnight seen at 15:00 today gives 0.375 days and
						// shows 0 days left.
						exDate = (license.LicenseExpirationDate - DateTime.Now).Days + " days left / " + license.LicenseExpirationDate.ToShortDateString();
						this._LblExpiration.Foreground = Brushes.LightGreen;
					}
				}
			}
			this._LblExpiration.Text = exDate;
			// Sets the host grid text to white; updateAllowedGridEnabledStatus is the other place
			// that sets this color, to gray when the grid is locked.
			this._DataGridViewAllowedHosts.Foreground=Brushes.White;
		}
		#endregion
		#region MachineDependendSettings
		/// <summary>
		/// Is Machine dependend settings (Settings in file system on none-roaming profile?)
		/// </summary>
		public bool MachineDependendSettings
		{
			get { return (this._ChkMachineSettings.IsChecked == true); }
			set { this._ChkMachineSettings.IsChecked = value; }
		}
		#endregion
		#region Enable
		/// <summary>
		/// Get / Set local variable for Enable.
		/// </summary>
		public bool Enable
		{
			get { return (this._enabledCheckBox.IsChecked == true); }
			// Setting Enable, HTTPEnabled or XMLEnabled refreshes section visibility, because
			// UpdateLocalServerSectionsState needs the enable checkbox and at least one API
			// checkbox.
			set { this._enabledCheckBox.IsChecked = value; UpdateLocalServerSectionsState(); }
		}
		#endregion
		#region HTTPEnabled
		/// <summary>
		/// Get / Set local variable for HTTPEnabled.
		/// </summary>
		public bool HTTPEnabled
		{
			get { return (this._ChkEnableHTTP.IsChecked == true); }
			set { this._ChkEnableHTTP.IsChecked = value; UpdateLocalServerSectionsState(); }
		}
		#endregion
		#region XMLEnabled
		/// <summary>
		/// Get / Set local variable for XMLEnabled.
		/// </summary>
		public bool XMLEnabled
		{
			get { return (this._ChkEnableXML.IsChecked == true); }
			set { this._ChkEnableXML.IsChecked = value; UpdateLocalServerSectionsState(); }
		}
		#endregion
		#region ShowMethodInformationPage
		/// <summary>
		/// Get / Set local variable for ShowMethodInformationPage.
		/// </summary>
		public bool ShowMethodInformationPage
		{
			get { return (this._ChkShowMethodInformation.IsChecked == true); }
			set { this._ChkShowMethodInformation.IsChecked = value; }
		}
		#endregion
		#region UseSSL
		/// <summary>
		/// Get / Set local variable for UseSSL.
		/// </summary>
		public bool UseSSL
		{
			get { return (this._ChkUseSSL.IsChecked == true); }
			// The info text embeds the scheme, so switching SSL rewrites it at once.
			set { this._ChkUseSSL.IsChecked = value; this._TxtInfo.Text = createInfoText(); }
		}
		#endregion
		#region Port
		/// <summary>
		/// Get / Set local variable for Port.
		/// </summary>
		public int Port
		{
			// Returns the committed port field, not the text box, so digits typed but not yet
			// committed by Enter or focus loss are not seen here.
			get { return this.port; }
			// Writing the text box also fires _portTextBox_TextChanged, which colors the border
			// for the new value.
			set { this.port = value; _portTextBox.Text = this.port.ToString(); this._TxtInfo.Text = createInfoText(); }
		}
        #endregion
        #region CloseSocketWhenWindowsSessionIsLocked
        /// <summary>
        /// Get / Set local variable for CloseSocketWhenWindowsSessionIsLocked.
        /// </summary>
        public bool CloseSocketWhenWindowsSessionIsLocked
        {
            get { return (this._ChkCloseSocketWhenSessionLocked.IsChecked == true); }
            set { this._ChkCloseSocketWhenSessionLocked.IsChecked = value; }
        }
        #endregion
        #region AdditionalWebSpaceDir
        /// <summary>
        /// Get / Set local variable for AdditionalWebSpaceDir,
        /// </summary>
        public string AdditionalWebSpaceDir
		{
			get { return this._TxtWebDir.Text; }
			set { this._TxtWebDir.Text = value; }
		}
		#endregion
		#region UseHTTPAuthorization
		/// <summary>
		/// Get / Set local variable for UseAuthorization.
		/// </summary>
		public bool UseHTTPAuthorization
		{
			get { return (this._useHTTPAuthenticationCheckBox.IsChecked == true); }
			set { this._useHTTPAuthenticationCheckBox.IsChecked = value; }
		}
		#endregion
		#region UseXMLAuthorization
		/// <summary>
		/// Get / Set local variable for UseAuthorization.
		/// </summary>
		public bool UseXMLAuthorization
		{
			get { return (this._UseXMLAuthentication.IsChecked == true); }
			set { this._UseXMLAuthentication.IsChecked = value; }
		}
		#endregion
		#region Username
		/// <summary>
		/// Get / Set local variable for Username.
		/// </summary>
		public string Username
		{
			get { return this._usernameTextBox.Text; }
			set { this._usernameTextBox.Text = value; }
		}
		#endregion
		#region Password
		/// <summary>
		/// Get / Set local variable for Password.
		/// </summary>
		public string Password
		{
			get { return this._passwordTextBox.Password; }
			set { this._passwordTextBox.Password = value; }
		}
		#endregion
		#region NotificationSound
		/// <summary>
		/// Get local variable for NotificationSound.
		/// </summary>
		public string NotificationSound
		{
			get { return this._TxtNotificationSound.Text; }
		}
		#endregion
		#region getBaseUrl
		/// <summary>
		/// Get the configured Base URL
		/// </summary>
		private String getBaseUrl()
		{
			if (_ChkUseSSL.IsChecked == true)
			{
				return "https://localhost:" + Port + "/";
			}
			else
			{
				return "http://localhost:" + Port + "/";
			}
		}
		#endregion
		#region _ChkUseSSL_CheckedChanged
		/// <summary>
		/// CheckBox for Using SSL for the HTTP Server
		/// </summary>
		private void _ChkUseSSL_CheckedChanged(object sender, RoutedEventArgs e)
		{
			// Checkbox events can fire during InitializeComponent before the info text box is
			// assigned, hence the null check.
			if(this._TxtInfo!=null) this._TxtInfo.Text = createInfoText();
		}
		#endregion
		#region createInfoText
		/// <summary>
		/// Create Display info on configuration changes
		/// </summary>
		private String createInfoText()
		{
			// Reads the port field, so the text always shows the committed port, with one line for
			// the default address and one for the /info method page.
			StringBuilder sb = new StringBuilder();
			if(_ChkUseSSL.IsChecked == true)
			{
				sb.AppendLine();
				sb.AppendLine("   https://localhost:" + port + "            -> Http default");
				sb.AppendLine();
				sb.AppendLine("   https://localhost:" + port + "/info          -> Method information HTML");
			}
			else
			{
				sb.AppendLine();
				sb.AppendLine("   http://localhost:" + port + "            -> Http default");
				sb.AppendLine();
				sb.AppendLine("   http://localhost:" + port + "/info          -> Method information HTML");
			}
			return sb.ToString();
		}
		#endregion
		#region AllowAllHosts
		/// <summary>
		/// Returns the state of chkBoxLimitHostRights; when it is checked,
		/// updateAllowedGridEnabledStatus locks the host grid and disables adding hosts.
		/// </summary>
		public bool AllowAllHosts
		{
			get { return (this.chkBoxLimitHostRights.IsChecked == true); }
			set { this.chkBoxLimitHostRights.IsChecked = value; }
		}
		#endregion
		#region LimitedHostList
		public string LimitedHostList
		{
			get {
				// Commits any cell or row still in edit first, otherwise the value being typed
				// would be missing from the bound list.
				ForceCommitDataGrid();
				StringBuilder sb = new StringBuilder();
				foreach(AllowedHostRange ahr in _allowedHostRangeList)
				{
					// An entry with no host name, or with the USEIPRANGE marker, is written as a
					// start-end address range; any other entry is written as its host name
					// prefixed by HN:.
					if (ahr.HostEntry.Equals(string.Empty) || ahr.HostEntry.Equals(AllowedHostRange.USEIPRANGE))
					{
						sb.Append(ahr.StartIpAddress?.ToString() + "-" + ahr.EndIPAddress?.ToString());
						sb.Append("|");
					}
					else
					{
						sb.Append("HN:" + ahr.HostEntry);
						sb.Append("|");
					}
				}
				if(sb.ToString().Length > 0)
				{
					return sb.ToString().Substring(0,sb.ToString().Length - 1);
				}
				else
				{
					return string.Empty;
				}
			}
			set {
				// An empty string or the bare USEIPRANGE marker yields an empty list; anything
				// else is parsed by AllowedHostRange.getHostRangesFromConfiguration.
				if (value.Equals(string.Empty) || value.Equals(AllowedHostRange.USEIPRANGE))
				{
					_allowedHostRangeList = new BindingList<AllowedHostRange>();
				}
				else
				{
					_allowedHostRangeList = new BindingList<AllowedHostRange>(AllowedHostRange.getHostRangesFromConfiguration(value));
				}
				// The list object is replaced, so the grid must be rebound or it would keep
				// showing the old list.
				updateAllowedHostGrid();
			}
		}

        /// <summary>
        /// Cell is committed before row because a row commit alone can leave the current cell's
        /// edited value uncommitted.
        /// </summary>
        private void ForceCommitDataGrid()
        {
            // Forciere WPF-DataGrid, die aktuelle Zelle und die Zeile sofort zu committen
            this._DataGridViewAllowedHosts.CommitEdit(DataGridEditingUnit.Cell, true);
            this._DataGridViewAllowedHosts.CommitEdit(DataGridEditingUnit.Row, true);
        }
        #endregion
        #region SelfSigned Certificate
        public string CertPath
		{
			get {
				// The display text for the built-in certificate maps to an empty path, and the
				// setter maps an empty path back to that text, so the two directions round-trip.
				if (_TxtCertPath.Text.Equals("Self signed certificate")) // Special
				{
					return string.Empty;
				}
				else
				{ 
					return this._TxtCertPath.Text;
				}
			}
			set
			{
				if (value.Equals(string.Empty)) // Special
				{
					_TxtCertPath.Text = "Self signed certificate";
				}
				else
				{
					this._TxtCertPath.Text = value;
				}
			}
		}

		public string CertPass
		{
			get { return this._TxtCertPass.Text; }
			set { this._TxtCertPass.Text = value; }
		}
		#endregion
        #region Controller Tunnel
        /// <summary>
        /// Whether the controller tunnel is used.
        /// </summary>
        public bool UseControllerTunnel
        {
            get { return this._ChkUseControllerTunnel.IsChecked == true; }
            set { this._ChkUseControllerTunnel.IsChecked = value; }
        }

        /// <summary>
        /// Controller host name or IP address to connect to.
        /// </summary>
        public string ControllerHost
        {
            // Null text becomes empty and surrounding spaces are removed, so callers never receive
            // null.
            get { return this._TxtControllerHost.Text?.Trim() ?? string.Empty; }
            set { this._TxtControllerHost.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Controller port. Defaults to 7911.
        /// </summary>
        public int ControllerPort
        {
            get
            {
                int port = 7911;
                // Non-numeric or out-of-range text falls back to 7911; for example "70000" or
                // "abc" both read back as 7911.
                if (!int.TryParse(this._TxtControllerPort.Text, out port) || port < 1 || port > 65535)
                {
                    port = 7911;
                }
                return port;
            }
            // Zero or negative values are shown as 7911; values above 65535 are written as given
            // but read back as 7911 by the getter.
            set { this._TxtControllerPort.Text = (value > 0 ? value : 7911).ToString(); }
        }

        /// <summary>
        /// Username used for authentication with the controller.
        /// </summary>
        public string ControllerUsername
        {
            get { return this._TxtControllerUsername.Text?.Trim() ?? string.Empty; }
            set { this._TxtControllerUsername.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Password used for authentication with the controller.
        /// </summary>
        public string ControllerPassword
        {
            get { return this._TxtControllerPasswordBox.Password ?? string.Empty; }
            set { this._TxtControllerPasswordBox.Password = value ?? string.Empty; }
        }
        #endregion        

        #region _BtnDeleteLicense_Click
        /// <summary>
        /// Event- Clear all License Infos
        /// </summary>
        private void _BtnDeleteLicense_Click(object sender, RoutedEventArgs e)
		{
			SmartRCLicense info =  new SmartRCLicense();
			// Clears the stored license data, then redraws the labels so they show the reset
			// state.
			info.resetAllLicenses();
			updateLicense();
		}
		#endregion
		#region _BtnChangeLicense_Click
		private void _BtnChangeLicense_Click(object sender, RoutedEventArgs e)
		{
			SmartRCLicense license = new SmartRCLicense();
			// Cancelling the license form forces the server off.
			if (!license.openAddLicenseForm())
			{
				this._enabledCheckBox.IsChecked = false;
			}
			else // Cause Enabled = true
			{
				// Flipping the checkbox and setting it back raises its checked-state events twice,
				// so any handler bound to them runs again and ends with the original state
				// restored.
				bool state =  this._enabledCheckBox.IsChecked == true;
				this._enabledCheckBox.IsChecked = !state;
				this._enabledCheckBox.IsChecked = state;
			}
			updateLicense();
		}
		#endregion

		#region _BtnAddWebDirectory_Click
		private void _BtnAddWebDirectory_Click(object sender, RoutedEventArgs e)
		{
            // No WPF Handling thus we have to use the System.Windows.Forms Browser
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            // The chosen folder is saved through the panel immediately rather than waiting for the
            // page's own save.
            if(fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this._TxtWebDir.Text = fbd.SelectedPath;
				this.saveCurrentSettings();
			}
		}
		#endregion
		#region chkBoxLimitHostRights_CheckedChanged
		/// <summary>
		/// Checkbox Check for Limit Hosts 
		/// </summary>
		private void chkBoxLimitHostRights_CheckedChanged(object sender, RoutedEventArgs e)
		{
			// Null check covers events raised during InitializeComponent before the grid is
			// assigned; any exception from updating the grid state is ignored.
			if (this._DataGridViewAllowedHosts != null)
			{
				try
				{
					updateAllowedGridEnabledStatus();
				}
				catch (Exception) { }
			}
		}
		#endregion
		#region _BtnAddNewHost_Click
		private void _BtnAddNewHost_Click(object sender, RoutedEventArgs e)
		{
			_allowedHostRangeList.Add(new AllowedHostRange(string.Empty, IPAddress.Any, IPAddress.Any));
			this.updateAllowedHostGrid();
		}
		#endregion

		#region updateAllowedGridEnabledStatus
		private void updateAllowedGridEnabledStatus()
		{
			// When the limit checkbox is checked, the grid and add button are locked; when
			// unchecked they are editable again, and in both cases selection is cleared.
			bool check = chkBoxLimitHostRights.IsChecked == true;
			if(check)
			{
				this._DataGridViewAllowedHosts.UnselectAll();
				this._DataGridViewAllowedHosts.IsEnabled = false; 
				this._DataGridViewAllowedHosts.Foreground = Brushes.Gray; 
				this._DataGridViewAllowedHosts.IsReadOnly = true;
				this._BtnAddNewHost.IsEnabled = false;
			}
			else
			{
				this._DataGridViewAllowedHosts.UnselectAll();
				this._DataGridViewAllowedHosts.IsEnabled = true;
				this._DataGridViewAllowedHosts.Foreground = Brushes.White;
				this._DataGridViewAllowedHosts.IsReadOnly = false; 
				this._BtnAddNewHost.IsEnabled = true;
			}
        }
		#endregion
		#region updateAllowedHostGrid
        private void updateAllowedHostGrid()
        {
            // Clearing ItemsSource first forces the grid to rebind and redraw even when the same
            // list instance is assigned again.
            this._DataGridViewAllowedHosts.ItemsSource = null;
            this._DataGridViewAllowedHosts.ItemsSource = _allowedHostRangeList;
            updateAllowedGridEnabledStatus();
        }
		#endregion
		#region _BtnBrowse_Click
		private void _BtnBrowse_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.Filter = "Wave Audio Files|*.wav";
			// The dialog opens on the folder and file of the current path so the user sees the
			// existing choice.
			dialog.InitialDirectory = System.IO.Path.GetDirectoryName(this._TxtNotificationSound.Text);
			dialog.FileName = System.IO.Path.GetFileName(this._TxtNotificationSound.Text);
			if (dialog.ShowDialog() == true)
			{
				this._TxtNotificationSound.Text = dialog.FileName;
			}
		}
		#endregion
		#region playTest_Click
		/// <summary>
		/// Event- Play Notification Sound
		/// </summary>
		private void playTest_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Any failure, such as a missing file or a file that is not wave audio, is ignored
				// and nothing plays.
				using (SoundPlayer sound = new SoundPlayer(this._TxtNotificationSound.Text))
				{
					sound.Play();
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#region _BtnSelectCertificate_Click
		/// <summary>
		/// Select Self Signed Certificate
		/// </summary>
		private void _BtnSelectCertificate_Click(object sender, RoutedEventArgs e)
		{
			// Only the path is taken; the certificate password is entered separately in CertPass.
			Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
			dialog.Filter = "pfx files (*.pfx)|*.pfx";
			if (dialog.ShowDialog() == true)
			{
				this._TxtCertPath.Text = dialog.FileName;
			}
		}
		#endregion
		#region _BtnPageCreator_Click
		/// <summary>
		/// Open the Web Page Creator
		/// </summary>
		private void _BtnPageCreator_Click(object sender, RoutedEventArgs e)
		{
			// Pages are stored in the additional web directory, so the creator cannot open without
			// one.
			if(this._TxtWebDir.Text.Equals(string.Empty))
			{
				MessageBox.Show("Set additional Web Directory first,\nwhere the System can store the created Web page!", "Set additional Web Directory", MessageBoxButton.OK, MessageBoxImage.Warning);
			}
			else
			{
				String pageRoot = this._TxtWebDir.Text;
				List<PanelPage> panelList = new List<PanelPage>();
				if (System.IO.Directory.Exists(pageRoot))
				{
					// Only files directly in the folder are scanned, and only names ending in
					// .rcw, compared case-sensitively, are offered as existing pages.
					string[] files = Directory.GetFiles(pageRoot);
					foreach (string file in files)
					{
						if (file.EndsWith(".rcw"))
						{
							// The page name is the part after the last backslash, for example
							// C:\web\main.rcw gives main.rcw.
							PanelPage pp = new PanelPage(pageRoot, file.Substring(file.LastIndexOf(@"\")+1));
							panelList.Add(pp);
						}
					}
				}
				PanelPage selectedPage = null;
				if(panelList.Count>0)
				{
					MainPageSelectionWindow msp = new MainPageSelectionWindow(panelList);
					// Closing the selection dialog without confirming aborts the whole action;
					// confirming with no page selected means a new page is wanted.
					bool? dialogResult = msp.ShowDialog();
					if (dialogResult == true)
					{
						selectedPage = msp.SelectedPanelPage;
						if(selectedPage == null) // New Page
						{
							selectedPage = new PanelPage(pageRoot,string.Empty);
						}
					}
					else
					{
						return;
					}
				}
				else
				{
					// With no existing pages the selection dialog is skipped and a new unnamed
					// page is started.
					selectedPage = new PanelPage(pageRoot,string.Empty);
				}
				if (selectedPage != null)
				{
					// The creator receives the same base URL and HTTP credentials the local server
					// uses, and opens modeless so this page stays usable.
					PageCreatorWindow pageCreatorWindow = new PageCreatorWindow(selectedPage,this.getBaseUrl(),this.Username,this.Password,UseHTTPAuthorization);
					pageCreatorWindow.Show();
				}
			}
		}
		#endregion
		#region saveCurrentSettings
		private void saveCurrentSettings()
		{
			string tmpError = string.Empty;
			// The error text from the panel is discarded, so a failed save is not reported here.
			_smartRCOptionsSettingsPanel.TrySaveChanges(out tmpError);
		}
		#endregion
		#region Close
		public void Close()
		{
		}
		#endregion

		#region _enabledCheckBox_CheckedChanged
		/// <summary>
		/// Enabled Check changed
		/// </summary>
		private void _enabledCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
		{
			SmartRCLicense info = new SmartRCLicense();
			bool newState = (_enabledCheckBox.IsChecked == true);
			// License slots are keyed by host name and port, for example "WS01:4040", so the same
			// host on another port needs its own slot.
			string clientLicensed=SmartRCLicense.getLocalIPHostEntry().HostName+ ":" + this.Port;
			// Only an enable for a host and port not yet registered goes through licensing; an
			// enable that is already registered falls to the else branch and only saves.
			if (newState && !info.getCurrentClientLicensed(clientLicensed)) // Enebling Configuration and Server Startup possible
			{
				// Without any stored license the user is asked to add one first; cancelling
				// reverts the checkbox and stops.
				if(!info.hasLicenseInfo())
				{
					if(!info.openAddLicenseForm())
					{
						this._enabledCheckBox.IsChecked=false;
                        UpdateLocalServerSectionsState();
                        return;
					}
				}
				// Registration fails when no slot is free, in which case the server stays off and
				// the labels show the current usage.
				if(!info.addCurrentClient(SmartRCLicense.getLocalIPHostEntry().HostName + ":" + this.Port)) // Client Registration with Current Port possible
				{
					this._enabledCheckBox.IsChecked = false;
					updateLicense();
                    UpdateLocalServerSectionsState();
                }
                else
				{
					updateLicense();
					this.saveAndRestart();
                    UpdateLocalServerSectionsState();
                }
			}
			else // Disabling Configuration and Server Shutdown
			{
				// A disable frees this host and port's slot only when it is registered and license
				// data exists.
				if(!newState && info.getCurrentClientLicensed(clientLicensed) ) // Remove Registration Port entry if disable enabling
				{
					if (info.hasLicenseInfo())
					{
						info.removeCurrentClient(SmartRCLicense.getLocalIPHostEntry().HostName + ":" + this.Port);
						updateLicense();
					}
				}
				// Both disabling and re-enabling an already registered client end with a save,
				// which the panel uses to restart or stop the server.
				this.saveAndRestart();
				updateAllowedGridEnabledStatus();
                UpdateLocalServerSectionsState();
            }
		}
		#endregion
		#region saveAndRestart()
		/// <summary>
		/// For different checkbox changing values
		/// </summary>
		private void saveAndRestart()
		{
			// Skipped while fields are being loaded, so assigning stored values does not cause
			// saves or restarts.
			if (this.loading == false)
			{
				string appliedErrors = string.Empty;
				// just to trigger for restart of the webserver.
				this._smartRCOptionsSettingsPanel.TrySaveChanges(out appliedErrors);
				this._TxtInfo.Text = createInfoText();
			}
		}
		#endregion
		#region _portTextBox_PreviewTextInput
		/// <summary>
		/// The event is marked handled as soon as one non-digit character is found, so input with
		/// any non-digit is blocked entirely while pure digits pass.
		/// </summary>
		private void _portTextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
		{
			// Get Text in TextBox
			String stringValue = e.Text;
			// Validate all chars
			for (int i = 0; i < stringValue.Length; i++)
			{
				// Get indiividual character
				char charValue = stringValue[i];
				// Check for char
				if (!Char.IsDigit(charValue))
				{
					// Got one so mark as handled and exit
					e.Handled = true;
					// One non-digit is enough to reject the whole input, so checking further
					// characters is unnecessary.
					break;
				}
			}
		}
		#endregion
		#region _portTextBox_Pasting
		private void _portTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
		{
			// Non-text data is always refused; text is kept only when it parses as a 32-bit
			// integer, and the 1 to 65535 range is checked later by TextChanged and
			// CommitPortChange.
			if (e.DataObject.GetDataPresent(typeof(String)))
			{
				String stringValue = (String)e.DataObject.GetData(typeof(String));
				if (!Int32.TryParse(stringValue, out int intVal))
				{
					e.CancelCommand();
				}
			}
			else
			{
				e.CancelCommand();
			}
		}
        #endregion
        #region _portTextBox_TextChanged, _portTextBox_LostFocus, _portTextBox_KeyDown
        /// <summary>
        /// Real-time validation for critical URIs and Ports
        /// </summary>
        private void _portTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_portTextBox == null) return;
            
            // Directly validate on change so user sees red immediately
            int p;
            // Only colors the border; the port field changes only in CommitPortChange, so red text
            // never reaches Port.
            if (int.TryParse(_portTextBox.Text, out p) && p >= 1 && p <= 65535)
            {
                _TxtPortTextBorder.BorderBrush = Brushes.Transparent;
            }
            else
            {
                _TxtPortTextBorder.BorderBrush = Brushes.Red;
            }
        }

        private void _portTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitPortChange();
        }

        /// <summary>
        /// Enter commits the port the same way as leaving the field.
        /// </summary>
        private void _portTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                CommitPortChange();
                e.Handled = true;
            }

            // Debug override for logs (Secret Ctrl+L in Port field)
            if (e.Key == System.Windows.Input.Key.L && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
            {
                // Ctrl+L in the port field turns on debug mode in the logging singleton until the
                // client restarts and shows the log folder.
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().DebugMode = true;
                System.Windows.MessageBox.Show("Logs temporary enabled till restart of the Client Application!\nThe logfile path is\n\n" + BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().LogDirectory + "\n", 
                    "Logs Temporary activated!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                e.Handled = true;
            }
        }

        private void CommitPortChange()
        {
            int p;
            // Invalid or out-of-range text is silently ignored, leaving the previous port in
            // effect.
            if (int.TryParse(_portTextBox.Text, out p) && p >= 1 && p <= 65535)
            {
                if (this.port != p)
                {
                    // If the server was on, it is switched off and on around the change so license
                    // registration and the server move to the new port.
                    bool wasEnabled = this._enabledCheckBox.IsChecked == true;
                    if (wasEnabled)
                    {
                        // Trigger removal of old port from license and restart at new port
                        this._enabledCheckBox.IsChecked = false;
                        // The port is changed only between the two toggles, so a handler reading
                        // Port sees the old port while unchecking and the new one while checking.
                        this.port = p;
                        this._enabledCheckBox.IsChecked = true;
                    }
                    else
                    {
                        this.port = p;
                    }
                    this._TxtInfo.Text = createInfoText();
                }
            }
        }
		#endregion
		#region _DataGridViewAllowedHosts_CellEditEnding
		private void _DataGridViewAllowedHosts_CellEditEnding(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
		{
		}
		#endregion
        #region _TxtCertPath_TextChanged, _BtnExportCA_Click
        /// <summary>
        /// Auto-validates the custom certificate path in real-time
        /// </summary>
        private void _TxtCertPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null check covers the TextChanged event that can fire during InitializeComponent
            // before these elements are assigned.
            if (_BtnExportCA == null || _TxtCertPath == null) return;

            string path = _TxtCertPath.Text.Trim();
            // The built-in certificate text is matched ignoring case and surrounding spaces, and
            // turns the button into a CA download; any other text turns it into a revert button.
            bool isSelfSigned = string.Equals(path, "Self signed certificate", StringComparison.OrdinalIgnoreCase);
            
            if (isSelfSigned)
            {
                _BtnExportCA.Content = "Download Root CA (for Clients)";
                _BtnExportCA.ToolTip = "Save the trusted root certificate so you can install it on client computers.";
                _TxtCertPathBorder.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
            else
            {
                _BtnExportCA.Content = "Use Built-in Certificate";
                _BtnExportCA.ToolTip = "Discard custom certificate and let the system generate its own secure certificate.";
                
                // A custom path is marked valid only by its .pfx extension; file existence is not
                // checked.
                bool valid = path.EndsWith(".pfx", StringComparison.OrdinalIgnoreCase);
                _TxtCertPathBorder.BorderBrush = valid ? System.Windows.Media.Brushes.Transparent : System.Windows.Media.Brushes.Red;
            }
        }

        private void _BtnExportCA_Click(object sender, RoutedEventArgs e)
        {
            // The button does two jobs depending on the path text: revert a custom certificate, or
            // export the root CA of the built-in one.
            if (!_TxtCertPath.Text.Equals("Self signed certificate", StringComparison.OrdinalIgnoreCase))
            {
                _TxtCertPath.Text = "Self signed certificate";
                // Both password controls are cleared so no password from the custom certificate is
                // left behind.
                _TxtCertPassBox.Password = string.Empty;
                _TxtCertPass.Text = string.Empty;
                System.Windows.MessageBox.Show("Reverted to internal self-signed certificate.\n\nThe plugin will automatically rebuild the secure chain if needed.",
                    "Certificate Reverted", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else
            {
                // The root CA file exists only after the HTTP server has created its own
                // certificate chain, hence the existence check below.
                string caPath = System.IO.Path.Combine(BellaLix.MIPPlugin.SmartRC.Background.HTTPServer.SELF_CERT_PATH, "root_ca.cer");
                if (!System.IO.File.Exists(caPath))
                {
                    System.Windows.MessageBox.Show("The Root CA certificate does not exist yet. Please ensure the plugin is enabled and running to generate it.",
                        "CA Not Found", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    return;
                }

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Title = "Export SmartRC Root CA";
                dlg.FileName = "SmartRC_Root_CA.cer";
                dlg.Filter = "Certificate Files (*.cer)|*.cer|All Files (*.*)|*.*";
                dlg.DefaultExt = ".cer";

                if (dlg.ShowDialog() == true)
                {
                    try
                    {
                        // An existing file at the chosen target is overwritten; copy failures are
                        // reported with their message.
                        System.IO.File.Copy(caPath, dlg.FileName, true);
                        System.Windows.MessageBox.Show("Root CA exported successfully.\n\nInstall this file on client machines in the 'Trusted Root Certification Authorities' store to prevent security warnings.",
                            "Export Successful", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show("Failed to export Root CA: " + ex.Message, "Export Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
            }
        }
        #endregion

        private void LocalApiCheckChanged(object sender, RoutedEventArgs e)
        {
            UpdateLocalServerSectionsState();
        }

        /// <summary>
        /// Update visibility of local server sections based on whether any API type is enabled.
        /// </summary>
        public void UpdateLocalServerSectionsState()
        {
            // Port, authentication and panel creator sections are shown only when the server is
            // enabled and at least one of HTTP or XML is on.
            bool anyEnabled = this._enabledCheckBox.IsChecked == true && (this._ChkEnableHTTP.IsChecked == true || this._ChkEnableXML.IsChecked == true);
            
            // Each group is checked for null because this can run from checkbox events raised
            // during InitializeComponent.
            if (_GrpPortProperties != null)
            {
                _GrpPortProperties.IsEnabled = anyEnabled;
                _GrpPortProperties.Visibility = anyEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
            
            if (_GrpAuthentication != null)
            {
                _GrpAuthentication.IsEnabled = anyEnabled;
                _GrpAuthentication.Visibility = anyEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
            
            if (_GrpPanelCreator != null)
            {
                _GrpPanelCreator.IsEnabled = anyEnabled;
                _GrpPanelCreator.Visibility = anyEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
