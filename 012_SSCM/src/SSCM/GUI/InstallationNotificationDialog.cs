/*
 * Shows a list of messages modally in a read-only text box; the launch button opens the manager
 * window and then closes this dialog with the same OK result as the OK button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SSCM.GUI
{
    internal partial class InstallationNotificationDialog : Form
    {
        #region ==================== Methods ====================
        public InstallationNotificationDialog()
        {
            InitializeComponent();
        }

        private void LaunchSSCMManagerButton_Click(object sender, EventArgs e)
        {
            using (ManagerForm managerForm = new ManagerForm())
            {
                managerForm.Icon = this.Icon;
                managerForm.ShowDialog();
                // Setting DialogResult on a modally shown form closes it once the manager window
                // returns.
                this.DialogResult = DialogResult.OK;
            }
        }

        public void ShowMessages(List<string> Messages, string Caption)
        {
            // Clear existing message
            this.richTextBox1.Clear();

            // Create new text
            StringBuilder mBuilder = new StringBuilder();
            // Each message ends up on its own line; an empty list leaves the box blank.
            foreach (string msg in Messages)
                mBuilder.AppendLine(msg);

            // Add the new message
            this.richTextBox1.Text = mBuilder.ToString();

            // Change the caption
            this.Text = Caption;

            // Show and wait
            this.ShowDialog();
        }
        #endregion
    }
}
