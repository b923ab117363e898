/*
 * A two-step dialog that imports a product license into a SmartLic object. The code group shows
 * the SLC and takes an eight-character code in two four-character boxes; once SmartLic accepts the
 * code, the file group replaces it. Loading a file picks the line for the product's short name and
 * passes its text, with the code, to setLicenseInformation. Success sets DialogResult to OK and
 * failure shows the warning label. Back returns to the code step, and Abort closes with
 * DialogResult.Abort.
 */
using SELRANO.Generic.Util.DomainHelp;
using SELRANO.Util.ServerService;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SELRANO.Generic.Util.Licensing
{
    public class SmartLicenseForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared with the caller, so checkPLC on it also changes that object's SLC field.
        /// </summary>
        SmartLic _SmartLic;


        private System.Windows.Forms.GroupBox _GrpLicenseFile;
        private System.Windows.Forms.Label _LblWarningFile;
        private System.Windows.Forms.TextBox _TxtLicFilePath;
        private System.Windows.Forms.Button _BtnLoadLicFile;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox _GrpPLC;
        private System.Windows.Forms.Label _LblSlc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _TxtPLC2;
        private System.Windows.Forms.TextBox _TxtPLC1;
        private System.Windows.Forms.Button _BtnCancel;
        private System.Windows.Forms.OpenFileDialog _FileDialogeOpenLicenseFile;
        private System.Windows.Forms.Button _BtnBack;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SmartLicenseForm(SmartLic smartLic)
        {
            _SmartLic = smartLic;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            _LblSlc.Text = smartLic.MilestoneSLC;
            // A stored code is split across the two boxes, which needs at least four characters.
            // Setting the text raises TextChanged, so a valid eight-character stored code moves
            // straight to the file step.
            if (!smartLic.ProductKey.Equals("Unknown"))
            {
                _TxtPLC1.Text = smartLic.ProductKey.Substring(0, 4);
                _TxtPLC2.Text = smartLic.ProductKey.Substring(4);
            }
        }

        private void plc1_TextChanged(object sender, System.EventArgs e)
        {
            checkPLC();
        }
        private void plc2_TextChanged(object sender, System.EventArgs e)
        {
            checkPLC();
        }
        private void checkPLC()
        {
            // Both boxes must hold exactly four characters, their MaxLength, before the code is
            // checked; anything shorter keeps the code step visible.
            if (_TxtPLC1.Text.Length == 4 && _TxtPLC2.Text.Length == 4)
            {
                if (_SmartLic.checkPLC(_TxtPLC1.Text + _TxtPLC2.Text))
                {
                    _GrpPLC.Visible = false;
                    _GrpLicenseFile.Visible = true;
                }
                else
                {
                    _GrpPLC.Visible = true;
                    _GrpLicenseFile.Visible = false;
                }
            }
            else
            {
                _GrpPLC.Visible = true;
                _GrpLicenseFile.Visible = false;
            }
        }

        private void _BtnBack_Click(object sender, EventArgs e)
        {
            _GrpPLC.Visible = true;
            _GrpLicenseFile.Visible = false;
        }

        private void _BtnLoadLicFile_Click(object sender, EventArgs e)
        {
            if (_FileDialogeOpenLicenseFile.ShowDialog() == DialogResult.OK)
            {
                _TxtLicFilePath.Text = _FileDialogeOpenLicenseFile.FileName;
                string encryptedLicense = "";
                StreamReader sr = new StreamReader(_FileDialogeOpenLicenseFile.OpenFile());
                bool found = false;
                while (!found && !sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // The first line that starts with the short name wins, so products that share
                    // a short name read the same line.
                    if (line.StartsWith(_SmartLic.ProductDefintion.SmartPluginNameShort))
                    {
                        // Skips the name and one separator character. For example, the short name
                        // "smartmap" and the line "smartmap:XYZ" give "XYZ".
                        encryptedLicense = line.Substring(_SmartLic.ProductDefintion.SmartPluginNameShort.Length + 1);
                        found = true;
                    }
                }
                // An empty result means no matching line was found. The typed code is sent again,
                // and setLicenseInformation checks it once more before storing.
                if (encryptedLicense.Equals(string.Empty) || !_SmartLic.setLicenseInformation(_TxtPLC1.Text + _TxtPLC2.Text, encryptedLicense, false))
                {
                    _LblWarningFile.Visible = true;
                }
                else
                {
                    // Setting DialogResult closes the dialog when it is shown modally.
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._GrpLicenseFile = new System.Windows.Forms.GroupBox();
            this._LblWarningFile = new System.Windows.Forms.Label();
            this._TxtLicFilePath = new System.Windows.Forms.TextBox();
            this._BtnLoadLicFile = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._GrpPLC = new System.Windows.Forms.GroupBox();
            this._LblSlc = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._TxtPLC2 = new System.Windows.Forms.TextBox();
            this._TxtPLC1 = new System.Windows.Forms.TextBox();
            this._BtnCancel = new System.Windows.Forms.Button();
            this._FileDialogeOpenLicenseFile = new System.Windows.Forms.OpenFileDialog();
            this._BtnBack = new System.Windows.Forms.Button();
            this._GrpLicenseFile.SuspendLayout();
            this._GrpPLC.SuspendLayout();
            this.SuspendLayout();
            // 
            // _GrpLicenseFile
            // 
            this._GrpLicenseFile.Controls.Add(this._LblWarningFile);
            this._GrpLicenseFile.Controls.Add(this._TxtLicFilePath);
            this._GrpLicenseFile.Controls.Add(this._BtnLoadLicFile);
            this._GrpLicenseFile.Controls.Add(this.label4);
            this._GrpLicenseFile.Location = new System.Drawing.Point(18, 15);
            this._GrpLicenseFile.Name = "_GrpLicenseFile";
            this._GrpLicenseFile.Size = new System.Drawing.Size(371, 132);
            this._GrpLicenseFile.TabIndex = 6;
            this._GrpLicenseFile.TabStop = false;
            this._GrpLicenseFile.Text = "BrateVik License file:";
            this._GrpLicenseFile.Visible = false;
            // 
            // _LblWarningFile
            // 
            this._LblWarningFile.AutoSize = true;
            this._LblWarningFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblWarningFile.ForeColor = System.Drawing.Color.Red;
            this._LblWarningFile.Location = new System.Drawing.Point(20, 96);
            this._LblWarningFile.Name = "_LblWarningFile";
            this._LblWarningFile.Size = new System.Drawing.Size(219, 16);
            this._LblWarningFile.TabIndex = 6;
            this._LblWarningFile.Text = "Not a valid Smart License File!";
            this._LblWarningFile.Visible = false;
            // 
            // _TxtLicFilePath
            // 
            this._TxtLicFilePath.Location = new System.Drawing.Point(23, 59);
            this._TxtLicFilePath.Name = "_TxtLicFilePath";
            this._TxtLicFilePath.Size = new System.Drawing.Size(340, 20);
            this._TxtLicFilePath.TabIndex = 5;
            // 
            // _BtnLoadLicFile
            // 
            this._BtnLoadLicFile.Location = new System.Drawing.Point(277, 93);
            this._BtnLoadLicFile.Name = "_BtnLoadLicFile";
            this._BtnLoadLicFile.Size = new System.Drawing.Size(86, 23);
            this._BtnLoadLicFile.TabIndex = 4;
            this._BtnLoadLicFile.Text = "Search";
            this._BtnLoadLicFile.UseVisualStyleBackColor = true;
            this._BtnLoadLicFile.Click += new System.EventHandler(this._BtnLoadLicFile_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 33);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(186, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Load the BrateVik License File:";
            // 
            // _GrpPLC
            // 
            this._GrpPLC.Controls.Add(this._LblSlc);
            this._GrpPLC.Controls.Add(this.label2);
            this._GrpPLC.Controls.Add(this.label1);
            this._GrpPLC.Controls.Add(this._TxtPLC2);
            this._GrpPLC.Controls.Add(this._TxtPLC1);
            this._GrpPLC.Location = new System.Drawing.Point(18, 15);
            this._GrpPLC.Name = "_GrpPLC";
            this._GrpPLC.Size = new System.Drawing.Size(371, 132);
            this._GrpPLC.TabIndex = 5;
            this._GrpPLC.TabStop = false;
            this._GrpPLC.Text = "BrateVik License Code:";
            // 
            // _LblSlc
            // 
            this._LblSlc.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblSlc.Location = new System.Drawing.Point(42, 59);
            this._LblSlc.Name = "_LblSlc";
            this._LblSlc.Size = new System.Drawing.Size(297, 20);
            this._LblSlc.TabIndex = 4;
            this._LblSlc.Text = "7A2-0000-0000";
            this._LblSlc.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(39, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Enter the BrateVik License Code for the Milestone SLC:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(184, 99);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "-";
            // 
            // _TxtPLC2
            // 
            this._TxtPLC2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._TxtPLC2.Location = new System.Drawing.Point(201, 91);
            this._TxtPLC2.MaxLength = 4;
            this._TxtPLC2.Name = "_TxtPLC2";
            this._TxtPLC2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._TxtPLC2.Size = new System.Drawing.Size(60, 26);
            this._TxtPLC2.TabIndex = 1;
            this._TxtPLC2.TextChanged += new System.EventHandler(this.plc2_TextChanged);
            // 
            // _TxtPLC1
            // 
            this._TxtPLC1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._TxtPLC1.Location = new System.Drawing.Point(119, 91);
            this._TxtPLC1.MaxLength = 4;
            this._TxtPLC1.Name = "_TxtPLC1";
            this._TxtPLC1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._TxtPLC1.Size = new System.Drawing.Size(60, 26);
            this._TxtPLC1.TabIndex = 0;
            this._TxtPLC1.TextChanged += new System.EventHandler(this.plc1_TextChanged);
            // 
            // _BtnCancel
            // 
            this._BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._BtnCancel.Location = new System.Drawing.Point(294, 160);
            this._BtnCancel.Name = "_BtnCancel";
            this._BtnCancel.Size = new System.Drawing.Size(86, 23);
            this._BtnCancel.TabIndex = 4;
            this._BtnCancel.Text = "Abort";
            this._BtnCancel.UseVisualStyleBackColor = true;
            // 
            // _FileDialogeOpenLicenseFile
            // 
            this._FileDialogeOpenLicenseFile.DefaultExt = "*.lic";
            this._FileDialogeOpenLicenseFile.Filter = "License file (*.lic)|*.lic";
            this._FileDialogeOpenLicenseFile.Title = "Load License File";
            // 
            // _BtnBack
            // 
            this._BtnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnBack.Location = new System.Drawing.Point(18, 160);
            this._BtnBack.Name = "_BtnBack";
            this._BtnBack.Size = new System.Drawing.Size(86, 23);
            this._BtnBack.TabIndex = 7;
            this._BtnBack.Text = "Back";
            this._BtnBack.UseVisualStyleBackColor = true;
            this._BtnBack.Click += new System.EventHandler(this._BtnBack_Click);
            // 
            // SmartLicenseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 199);
            this.Controls.Add(this._BtnBack);
            this.Controls.Add(this._BtnCancel);
            this.Controls.Add(this._GrpPLC);
            this.Controls.Add(this._GrpLicenseFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SmartLicenseForm";
            this.Text = "BrateVik License Import";
            this._GrpLicenseFile.ResumeLayout(false);
            this._GrpLicenseFile.PerformLayout();
            this._GrpPLC.ResumeLayout(false);
            this._GrpPLC.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
