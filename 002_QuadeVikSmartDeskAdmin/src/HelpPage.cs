/*
 * A license and help page for an admin item node: it shows the running assembly's version and the
 * state of a product license, and has buttons to reset licenses, load licenses or open a PDF
 * manual. Init writes the version label and then calls updateLicense, which builds a new
 * SmartProductLicense and fills the SLC, key, count, type and expiration labels from it. Each
 * license button builds its own license object, acts on it, and then calls updateLicense so the
 * labels show the result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;

namespace QuadeVik.SmartDesk.Admin
{
	public class HelpPage : VideoOS.Platform.Admin.ItemNodeUserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private TextBox textBox1;
		private GroupBox _GrpLicense;
		private Button _BtnDeleteLicenses;
		private Button _BtnChangeLicense;
		/// <summary>
		/// The underscore-prefixed labels are the value labels that updateLicense rewrites; the
		/// numbered labels hold only fixed captions set in InitializeComponent.
		/// </summary>
		private Label _LblExpiration;
		private Label label6;
		private Label _LblLicType;
		private Label label8;
		private Label _LblLicenseAmount;
		private Label label9;
		private Label _LblLicensePLC;
		private Label label10;
		private Label label11;
		private Label _LblLicenseSLC;
		private PictureBox pictureBox1;
		private Label _LblVersion;
        private Button _BtnOpenManual;

        public HelpPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Will be called when the node is loaded. Item has the configuration object.
        /// </summary>
        /// <param name="item">Configuration object to work on.</param>
        public override void Init(Item item)
        {
            try
            {
                // Exceptions from reading the assembly version are caught, so the label keeps its
                // designer text "Version:" and Init still goes on to fill the license labels.
                _LblVersion.Text = "Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }catch(Exception){}

            updateLicense();

        }

        /// <summary>
        /// Nothing is held open by this page, so there is nothing to release when the node closes.
        /// </summary>
        public override void Close()
        {

        }

        // license

        private void updateLicense()
        {
            SELRANO.Generic.Util.Licensing.SmartProductLicense license = new SELRANO.Generic.Util.Licensing.SmartProductLicense(SmartDeskDefinition.AlarmDeskProductDefinition);

            bool update = false;
            // A failed checkPLC only sets a flag here; it is acted on later, in the expiration
            // branch, together with hasLicenseInfo.
            if (!license.checkPLC())
            {
                update = true;
            }

            string slc = license.MilestoneSLC;
            string licenseType = license.LicenseType;

            // This all-zero SLC value is shown as "ANY", and the license type from the object is
            // replaced with a fixed text.
            if (slc.Equals("000-0000-0000"))
            {
                slc = "ANY";
                licenseType = "Special License Agreement";
            }


            _LblLicenseSLC.Text = slc;
            // Puts a separator after the fourth character, so a key such as "ABCD1234" shows as
            // "ABCD - 1234". For "Unknown" this gives "Unkn - own", which the next check replaces
            // with the plain text.
            _LblLicensePLC.Text = license.ProductKey.Insert(4," - ");

            if (license.ProductKey.Equals("Unknown"))
            {
                _LblLicensePLC.Text = license.ProductKey;
            }

            // The count is tinted when used equals the total. The label text shows only the total,
            // not the used count.
            if (license.LicenseUsed == license.LicenseAmount)
            {
                _LblLicenseAmount.ForeColor = Color.LightSalmon;
            }
            else
            {
                _LblLicenseAmount.ForeColor = _LblLicType.ForeColor;
            }

            _LblLicenseAmount.Text = "(Total of " + license.LicenseAmount.ToString() + " )";

            _LblLicType.Text = licenseType;

            string expDate = license.LicenseExpirationDate.ToString();

            // Grace branch: each refresh that takes this branch passes now plus 30 days to
            // UpdateExpirationDate, then reads LicenseExpirationDate back for the label.
            if (update && license.hasLicenseInfo())
            {
                license.UpdateExpirationDate(DateTime.Now.AddDays(30));

                expDate = "License Upgrade needed \nGrace period till: " + license.LicenseExpirationDate.ToShortDateString();
                _LblExpiration.ForeColor = System.Drawing.Color.DarkRed;
            }
            else
            {
                // Both DateTime.MinValue and DateTime.MaxValue mean no expiry. Comparing short
                // date strings looks only at the date and ignores the time.
                if (license.LicenseExpirationDate.ToShortDateString().Equals(DateTime.MinValue.ToShortDateString()))
                {
                    expDate = "Unlimited";
                    _LblExpiration.ForeColor = System.Drawing.Color.LightGreen;
                }
                else
                {

                    if (license.LicenseExpirationDate.ToShortDateString().Equals(DateTime.MaxValue.ToShortDateString()))
                    {
                        expDate = "Unlimited";
                        _LblExpiration.ForeColor = System.Drawing.Color.LightGreen;
                    }
                    else
                    {
                        if (license.LicenseExpirationDate.Ticks < DateTime.Now.Ticks)
                        {
                            expDate = "License has expired the " + license.LicenseExpirationDate.ToShortDateString();
                            _LblExpiration.ForeColor = Color.LightSalmon;
                        }
                        else if (license.LicenseExpirationDate.Ticks >= DateTime.Now.Ticks)
                        {
                            _LblExpiration.ForeColor = System.Drawing.Color.LightGreen;
                            // TimeSpan.Days drops any part day, so the +1 counts the current day;
                            // an expiry 36 hours away gives Days 1 and shows "2 days left".
                            expDate = ((license.LicenseExpirationDate - DateTime.Now).Days + 1).ToString() + " days left / " + license.LicenseExpirationDate.ToShortDateString();
                        }
                    }
                }
            }
            _LblExpiration.Text = expDate;
        }

        private void _BtnDeleteLicenses_Click(object sender, EventArgs e)
        {
            try
            {
                SELRANO.Generic.Util.Licensing.SmartProductLicense license = new SELRANO.Generic.Util.Licensing.SmartProductLicense(SmartDeskDefinition.AlarmDeskProductDefinition);

                // After the reset, updateLicense builds a new license object, so the labels show
                // the state after the reset.
                license.resetAllLicenses();

                updateLicense();
            }
            catch (Exception) { }
        }

        private void _BtnChangeLicense_Click(object sender, EventArgs e)
        {
            try
            {
                SELRANO.Generic.Util.Licensing.SmartProductLicense license = new SELRANO.Generic.Util.Licensing.SmartProductLicense(SmartDeskDefinition.AlarmDeskProductDefinition);
                
                // updateLicense runs once openAddLicenseForm returns, so any licenses added
                // through the form show up at once.
                license.openAddLicenseForm();
                   
                updateLicense();
            }
            catch (Exception) { }
        }

        private void _BtnOpenManual_Click(object sender, EventArgs e)
        {
            // The manual is looked up in a Manual folder next to this assembly, and Process.Start
            // opens it with the file's associated program.
            System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Manual\\SmartAlarmDesk_Manual.pdf");
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._GrpLicense = new System.Windows.Forms.GroupBox();
            this._BtnDeleteLicenses = new System.Windows.Forms.Button();
            this._BtnChangeLicense = new System.Windows.Forms.Button();
            this._LblExpiration = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._LblLicType = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this._LblLicenseAmount = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this._LblLicensePLC = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this._LblLicenseSLC = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._LblVersion = new System.Windows.Forms.Label();
            this._BtnOpenManual = new System.Windows.Forms.Button();
            this._GrpLicense.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(17, 85);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(225, 52);
            this.textBox1.TabIndex = 2;
            this.textBox1.Text = "Smart Alarm Desk Edition - License Configuration";
            // 
            // _GrpLicense
            // 
            this._GrpLicense.Controls.Add(this._BtnDeleteLicenses);
            this._GrpLicense.Controls.Add(this._BtnChangeLicense);
            this._GrpLicense.Controls.Add(this._LblExpiration);
            this._GrpLicense.Controls.Add(this.label6);
            this._GrpLicense.Controls.Add(this._LblLicType);
            this._GrpLicense.Controls.Add(this.label8);
            this._GrpLicense.Controls.Add(this._LblLicenseAmount);
            this._GrpLicense.Controls.Add(this.label9);
            this._GrpLicense.Controls.Add(this._LblLicensePLC);
            this._GrpLicense.Controls.Add(this.label10);
            this._GrpLicense.Controls.Add(this.label11);
            this._GrpLicense.Controls.Add(this._LblLicenseSLC);
            this._GrpLicense.Location = new System.Drawing.Point(17, 143);
            this._GrpLicense.Name = "_GrpLicense";
            this._GrpLicense.Size = new System.Drawing.Size(530, 207);
            this._GrpLicense.TabIndex = 26;
            this._GrpLicense.TabStop = false;
            this._GrpLicense.Text = "License information:";
            // 
            // _BtnDeleteLicenses
            // 
            this._BtnDeleteLicenses.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._BtnDeleteLicenses.Location = new System.Drawing.Point(42, 162);
            this._BtnDeleteLicenses.Name = "_BtnDeleteLicenses";
            this._BtnDeleteLicenses.Size = new System.Drawing.Size(93, 23);
            this._BtnDeleteLicenses.TabIndex = 14;
            this._BtnDeleteLicenses.Text = "Delete Licenses";
            this._BtnDeleteLicenses.UseVisualStyleBackColor = true;
            this._BtnDeleteLicenses.Click += new System.EventHandler(this._BtnDeleteLicenses_Click);
            // 
            // _BtnChangeLicense
            // 
            this._BtnChangeLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnChangeLicense.Location = new System.Drawing.Point(407, 162);
            this._BtnChangeLicense.Name = "_BtnChangeLicense";
            this._BtnChangeLicense.Size = new System.Drawing.Size(93, 23);
            this._BtnChangeLicense.TabIndex = 13;
            this._BtnChangeLicense.Text = "Load Licenses";
            this._BtnChangeLicense.UseVisualStyleBackColor = true;
            this._BtnChangeLicense.Click += new System.EventHandler(this._BtnChangeLicense_Click);
            // 
            // _LblExpiration
            // 
            this._LblExpiration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblExpiration.AutoSize = true;
            this._LblExpiration.Location = new System.Drawing.Point(325, 106);
            this._LblExpiration.Name = "_LblExpiration";
            this._LblExpiration.Size = new System.Drawing.Size(50, 13);
            this._LblExpiration.TabIndex = 12;
            this._LblExpiration.Text = "Unlimited";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(44, 106);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Expiration date:";
            // 
            // _LblLicType
            // 
            this._LblLicType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblLicType.AutoSize = true;
            this._LblLicType.Location = new System.Drawing.Point(325, 87);
            this._LblLicType.Name = "_LblLicType";
            this._LblLicType.Size = new System.Drawing.Size(39, 13);
            this._LblLicType.TabIndex = 10;
            this._LblLicType.Text = "DEMO";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(44, 87);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(73, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Licesens Info:";
            // 
            // _LblLicenseAmount
            // 
            this._LblLicenseAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblLicenseAmount.AutoSize = true;
            this._LblLicenseAmount.Location = new System.Drawing.Point(325, 68);
            this._LblLicenseAmount.Name = "_LblLicenseAmount";
            this._LblLicenseAmount.Size = new System.Drawing.Size(82, 13);
            this._LblLicenseAmount.TabIndex = 7;
            this._LblLicenseAmount.Text = "(used / amount)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(44, 68);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Licenses:";
            // 
            // _LblLicensePLC
            // 
            this._LblLicensePLC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblLicensePLC.AutoSize = true;
            this._LblLicensePLC.Location = new System.Drawing.Point(325, 49);
            this._LblLicensePLC.Name = "_LblLicensePLC";
            this._LblLicensePLC.Size = new System.Drawing.Size(27, 13);
            this._LblLicensePLC.TabIndex = 5;
            this._LblLicensePLC.Text = "PLC";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(44, 49);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(138, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Smart Product License Key:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(44, 30);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(91, 13);
            this.label11.TabIndex = 2;
            this.label11.Text = "Licensed for SLC:";
            // 
            // _LblLicenseSLC
            // 
            this._LblLicenseSLC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblLicenseSLC.AutoSize = true;
            this._LblLicenseSLC.Location = new System.Drawing.Point(325, 30);
            this._LblLicenseSLC.Name = "_LblLicenseSLC";
            this._LblLicenseSLC.Size = new System.Drawing.Size(27, 13);
            this._LblLicenseSLC.TabIndex = 1;
            this._LblLicenseSLC.Text = "SLC";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::QuadeVik.SmartAlarmDeskEdition.Properties.Resources.mid_BrateVik;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(17, 21);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(275, 43);
            this.pictureBox1.TabIndex = 27;
            this.pictureBox1.TabStop = false;
            // 
            // _LblVersion
            // 
            this._LblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblVersion.Location = new System.Drawing.Point(420, 87);
            this._LblVersion.Name = "_LblVersion";
            this._LblVersion.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._LblVersion.Size = new System.Drawing.Size(126, 19);
            this._LblVersion.TabIndex = 31;
            this._LblVersion.Text = "Version:";
            this._LblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _BtnOpenManual
            // 
            this._BtnOpenManual.Location = new System.Drawing.Point(59, 361);
            this._BtnOpenManual.Name = "_BtnOpenManual";
            this._BtnOpenManual.Size = new System.Drawing.Size(93, 23);
            this._BtnOpenManual.TabIndex = 32;
            this._BtnOpenManual.Text = "Help";
            this._BtnOpenManual.UseVisualStyleBackColor = true;
            this._BtnOpenManual.Click += new System.EventHandler(this._BtnOpenManual_Click);
            // 
            // HelpPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._BtnOpenManual);
            this.Controls.Add(this._LblVersion);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._GrpLicense);
            this.Controls.Add(this.textBox1);
            this.Name = "HelpPage";
            this.Size = new System.Drawing.Size(567, 433);
            this._GrpLicense.ResumeLayout(false);
            this._GrpLicense.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }

}
