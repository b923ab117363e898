using System;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartRC.Licensing;

namespace QuadeVik.SmartRCController.Admin
{
    /// <summary>
    /// Lists the SmartRC licence as the admin screen's licence label summarises it: type, SLC,
    /// amount and use, expiry, and the licensed SmartRC hosts. Display only.
    /// </summary>
    public class LicenseListForm : Form
    {
        private ListView _ListLicenses;
        private Button _BtnClose;

        public LicenseListForm()
        {
            this.Text = "SmartRC Licenses";
            this.Size = new Size(520, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            _ListLicenses = new ListView { View = View.Details, FullRowSelect = true, Location = new Point(12, 12), Size = new Size(480, 260), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            _ListLicenses.Columns.Add("Property", 180);
            _ListLicenses.Columns.Add("Value", 280);
            _BtnClose = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(417, 284), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            this.Controls.Add(_ListLicenses);
            this.Controls.Add(_BtnClose);
            this.AcceptButton = _BtnClose;

            fillLicenseList();
        }

        private void fillLicenseList()
        {
            SmartRCLicense lic = new SmartRCLicense();
            _ListLicenses.Items.Add(new ListViewItem(new[] { "License type", lic.LicenseType }));
            _ListLicenses.Items.Add(new ListViewItem(new[] { "SLC", lic.MilestoneSLC }));
            _ListLicenses.Items.Add(new ListViewItem(new[] { "SmartRC licenses", lic.LicenseUsed + " used of " + lic.LicenseAmount }));
            _ListLicenses.Items.Add(new ListViewItem(new[] { "Expires", lic.LicenseExpirationDate.ToString() }));
            foreach (String host in lic.LicensedHostnames)
            {
                _ListLicenses.Items.Add(new ListViewItem(new[] { "Licensed SmartRC", host }));
            }
        }
    }
}
