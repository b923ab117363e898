using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SELRANO.Milestone.SmartXDisplay
{
    /// <summary>
    /// The options of the display: the server login (the password is stored encrypted), the
    /// layout file, streams, multicast, audio and the password protecting the configuration.
    /// OK saves them to the user settings; the caller restarts the program to use them.
    /// </summary>
    public partial class ConfigurationForm : Form
    {
        public ConfigurationForm()
        {
            InitializeComponent();
            loadSettings();
        }

        /// <summary>
        /// The protection password given in the password form, so it stays unless it is changed here.
        /// </summary>
        public string PlainTextPassword
        {
            set
            {
                txtProtectionPassword.Text = value;
                txtProtectionPasswordRepeat.Text = value;
            }
        }

        void loadSettings()
        {
            txtServerUrl.Text = Properties.Settings.Default.ServerUrl;
            txtUserName.Text = Properties.Settings.Default.UserName;
            txtPassword.Text = ConfigHelper.Decrypt(Properties.Settings.Default.Password);
            cmbAuthentication.SelectedItem = Properties.Settings.Default.AuthenticationType.Equals("Basic") ? "Basic" : "Negotiate";
            txtLayoutFile.Text = Properties.Settings.Default.LayoutConfigurationPath;
            chkHardwareAcceleration.Checked = Properties.Settings.Default.UseHardwareAcceleration;
            chkMulticast.Checked = Properties.Settings.Default.UseMulticast;
            chkAudio.Checked = Properties.Settings.Default.GenericAudio;
            chkDualStream.Checked = Properties.Settings.Default.UseDualStream;
            chkOtherStreamForRule.Checked = Properties.Settings.Default.UseOtherStreamForRule;
            numLessCameras.Value = Math.Max(numLessCameras.Minimum, Math.Min(numLessCameras.Maximum, Properties.Settings.Default.UseDefinedStreamWhenLessCamerasThen));
            numWiderThen.Value = Math.Max(numWiderThen.Minimum, Math.Min(numWiderThen.Maximum, Properties.Settings.Default.UseDefinedStreamWhenWiderThen));
            chkPasswordProtection.Checked = Properties.Settings.Default.UsePasswordProtection;
        }

        /// <summary>
        /// Stored like the check in SmartXDisplayForm reads it: the MD5 of the UTF-8 password, as a UTF-8 string.
        /// </summary>
        internal static string hashPassword(string plainText)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] byteArray = md5.ComputeHash(Encoding.UTF8.GetBytes(plainText));
            return Encoding.UTF8.GetString(byteArray);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (chkPasswordProtection.Checked && (txtProtectionPassword.Text.Equals(string.Empty) || !txtProtectionPassword.Text.Equals(txtProtectionPasswordRepeat.Text)))
            {
                MessageBox.Show(this, "The protection passwords are empty or do not match.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Properties.Settings.Default.ServerUrl = txtServerUrl.Text.Trim();
            Properties.Settings.Default.UserName = txtUserName.Text;
            Properties.Settings.Default.Password = ConfigHelper.Encrypt(txtPassword.Text);
            Properties.Settings.Default.Conv = false;
            Properties.Settings.Default.AuthenticationType = cmbAuthentication.SelectedItem.ToString();
            Properties.Settings.Default.LayoutConfigurationPath = txtLayoutFile.Text.Trim();
            Properties.Settings.Default.UseHardwareAcceleration = chkHardwareAcceleration.Checked;
            Properties.Settings.Default.UseMulticast = chkMulticast.Checked;
            Properties.Settings.Default.GenericAudio = chkAudio.Checked;
            Properties.Settings.Default.UseDualStream = chkDualStream.Checked;
            Properties.Settings.Default.UseOtherStreamForRule = chkOtherStreamForRule.Checked;
            Properties.Settings.Default.UseDefinedStreamWhenLessCamerasThen = (int)numLessCameras.Value;
            Properties.Settings.Default.UseDefinedStreamWhenWiderThen = (int)numWiderThen.Value;
            Properties.Settings.Default.UsePasswordProtection = chkPasswordProtection.Checked;
            Properties.Settings.Default.PasswordProtectionHash = chkPasswordProtection.Checked ? hashPassword(txtProtectionPassword.Text) : "";
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnBrowseLayout_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Video layouts (*.xml)|*.xml";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtLayoutFile.Text = dialog.FileName;
                }
            }
        }

        private void chkPasswordProtection_CheckedChanged(object sender, EventArgs e)
        {
            txtProtectionPassword.Enabled = chkPasswordProtection.Checked;
            txtProtectionPasswordRepeat.Enabled = chkPasswordProtection.Checked;
        }

        private void chkDualStream_CheckedChanged(object sender, EventArgs e)
        {
            chkOtherStreamForRule.Enabled = chkDualStream.Checked;
            numLessCameras.Enabled = chkDualStream.Checked;
            numWiderThen.Enabled = chkDualStream.Checked;
        }
    }
}
