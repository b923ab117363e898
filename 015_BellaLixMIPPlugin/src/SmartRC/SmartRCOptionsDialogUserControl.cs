using System;
using System.Windows.Forms;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC
{
    /// <summary>
    /// The controls of the older options page: the server settings without the tunnel. The
    /// plugin fills the properties with Loading set and reads them back when it saves.
    /// </summary>
    public class SmartRCOptionsDialogUserControl : OptionsDialogUserControl
    {
        private readonly SmartRCConfigUpdate _communicationObject;
        private readonly SmartRCOptionsDialogPlugin _plugin;

        private readonly CheckBox _ChkEnable = new CheckBox { Text = "Enable Smart RC server", AutoSize = true };
        private readonly CheckBox _ChkMachineDependend = new CheckBox { Text = "Settings for this machine only", AutoSize = true };
        private readonly NumericUpDown _NumPort = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 4040 };
        private readonly CheckBox _ChkHttp = new CheckBox { Text = "HTTP interface", AutoSize = true };
        private readonly CheckBox _ChkXml = new CheckBox { Text = "XML interface", AutoSize = true };
        private readonly CheckBox _ChkInfo = new CheckBox { Text = "Show method information page", AutoSize = true };
        private readonly CheckBox _ChkSSL = new CheckBox { Text = "Use SSL/TLS", AutoSize = true };
        private readonly TextBox _TxtCertPath = new TextBox { Width = 300 };
        private readonly TextBox _TxtCertPass = new TextBox { Width = 300, UseSystemPasswordChar = true };
        private readonly CheckBox _ChkHttpAuth = new CheckBox { Text = "HTTP Basic authorization", AutoSize = true };
        private readonly CheckBox _ChkXmlAuth = new CheckBox { Text = "XML authorization", AutoSize = true };
        private readonly TextBox _TxtUsername = new TextBox { Width = 300 };
        private readonly TextBox _TxtPassword = new TextBox { Width = 300, UseSystemPasswordChar = true };
        private readonly TextBox _TxtWebDir = new TextBox { Width = 300 };
        private readonly CheckBox _ChkAllHosts = new CheckBox { Text = "Allow all hosts", AutoSize = true };
        private readonly TextBox _TxtHostList = new TextBox { Width = 300 };
        private readonly CheckBox _ChkCloseOnLock = new CheckBox { Text = "Close the server while the session is locked", AutoSize = true };
        private readonly TextBox _TxtNotificationSound = new TextBox { Width = 300 };

        public SmartRCOptionsDialogUserControl(SmartRCConfigUpdate communicationObject, SmartRCOptionsDialogPlugin plugin)
        {
            _communicationObject = communicationObject;
            _plugin = plugin;

            AutoScroll = true;
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            addRow(table, null, _ChkEnable);
            addRow(table, null, _ChkMachineDependend);
            addRow(table, "Port:", _NumPort);
            addRow(table, null, _ChkHttp);
            addRow(table, null, _ChkXml);
            addRow(table, null, _ChkInfo);
            addRow(table, null, _ChkSSL);
            addRow(table, "Certificate (PFX):", _TxtCertPath);
            addRow(table, "Certificate password:", _TxtCertPass);
            addRow(table, null, _ChkHttpAuth);
            addRow(table, null, _ChkXmlAuth);
            addRow(table, "Username:", _TxtUsername);
            addRow(table, "Password:", _TxtPassword);
            addRow(table, "Additional web directory:", _TxtWebDir);
            addRow(table, null, _ChkAllHosts);
            addRow(table, "Allowed hosts (from-to|HN:name):", _TxtHostList);
            addRow(table, null, _ChkCloseOnLock);
            addRow(table, "Notification sound:", _TxtNotificationSound);
            Controls.Add(table);

            _ChkAllHosts.CheckedChanged += (s, e) => _TxtHostList.Enabled = !_ChkAllHosts.Checked;
            _ChkSSL.CheckedChanged += (s, e) => _TxtCertPath.Enabled = _TxtCertPass.Enabled = _ChkSSL.Checked;
            _TxtNotificationSound.Text = Properties.Settings.Default.NotificationSound;
        }

        private static void addRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new Label { Text = label ?? string.Empty, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        /// <summary>
        /// Set while the plugin fills the controls.
        /// </summary>
        public bool Loading { get; set; }

        public bool Enable { get { return _ChkEnable.Checked; } set { _ChkEnable.Checked = value; } }
        public bool MachineDependendSettings { get { return _ChkMachineDependend.Checked; } set { _ChkMachineDependend.Checked = value; } }
        public int Port { get { return (int)_NumPort.Value; } set { _NumPort.Value = Math.Max(_NumPort.Minimum, Math.Min(_NumPort.Maximum, value)); } }
        public bool HTTPEnabled { get { return _ChkHttp.Checked; } set { _ChkHttp.Checked = value; } }
        public bool XMLEnabled { get { return _ChkXml.Checked; } set { _ChkXml.Checked = value; } }
        public bool ShowMethodInformationPage { get { return _ChkInfo.Checked; } set { _ChkInfo.Checked = value; } }
        public bool UseSSL { get { return _ChkSSL.Checked; } set { _ChkSSL.Checked = value; } }
        public string CertPath { get { return _TxtCertPath.Text; } set { _TxtCertPath.Text = value ?? string.Empty; } }
        public string CertPass { get { return _TxtCertPass.Text; } set { _TxtCertPass.Text = value ?? string.Empty; } }
        public bool UseHTTPAuthorization { get { return _ChkHttpAuth.Checked; } set { _ChkHttpAuth.Checked = value; } }
        public bool UseXMLAuthorization { get { return _ChkXmlAuth.Checked; } set { _ChkXmlAuth.Checked = value; } }
        public string Username { get { return _TxtUsername.Text; } set { _TxtUsername.Text = value ?? string.Empty; } }
        public string Password { get { return _TxtPassword.Text; } set { _TxtPassword.Text = value ?? string.Empty; } }
        public string AdditionalWebSpaceDir { get { return _TxtWebDir.Text; } set { _TxtWebDir.Text = value ?? string.Empty; } }
        public bool AllowAllHosts { get { return _ChkAllHosts.Checked; } set { _ChkAllHosts.Checked = value; } }
        public string LimitedHostList { get { return _TxtHostList.Text; } set { _TxtHostList.Text = value ?? string.Empty; } }
        public bool CloseSocketWhenWindowsSessionIsLocked { get { return _ChkCloseOnLock.Checked; } set { _ChkCloseOnLock.Checked = value; } }
        public string NotificationSound { get { return _TxtNotificationSound.Text; } set { _TxtNotificationSound.Text = value ?? string.Empty; } }
    }
}
