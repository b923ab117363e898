using System;
using System.Windows.Forms;

namespace SELRANO.Milestone.SmartXDisplay
{
    /// <summary>
    /// Asks for the password that protects the configuration; the caller checks it.
    /// </summary>
    public partial class PasswordForm : Form
    {
        public PasswordForm()
        {
            InitializeComponent();
        }

        public string getPasswordPlainText()
        {
            return txtPassword.Text;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
