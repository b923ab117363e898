/*
 * Collects an eight-character code typed into two four-character boxes and checks it with the
 * shared SmartLic. Only a code that passes swaps the code group for the license-file group.
 * Loading a file extracts the line tagged with the short product name and passes it, together with
 * the code, to SmartLic. Success closes the dialog with OK.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;

namespace BellaLix.MIPPlugin.SmartRC.Licensing
{
    public partial class SmartRCLicenseForm : Form
    {
        /// <summary>
        /// Supplied by the caller and used both for the code check and for the final license
        /// import.
        /// </summary>
        private SmartLic _SmartLic = null;

        public SmartRCLicenseForm(SmartLic smartLic)
        {
            this._SmartLic = smartLic;

            this.InitializeComponent();

            // Replaces the designer's placeholder text with the SLC reported by the platform.
            this._LblSlc.Text = VideoOS.Platform.EnvironmentManager.Instance.SystemLicense.SLC;
        }

        private void plc1_TextChanged(object sender, EventArgs e)
        {
            checkPLC(); 
        }

        private void plc2_TextChanged(object sender, EventArgs e)
        {
            checkPLC();
        }
 
        private void checkPLC()
        {
            // Only a full pair of four characters is checked. Any shorter entry, including editing
            // a box after a match, hides the file group again.
            if (this._TxtPLC1.Text.Length == 4 && this._TxtPLC2.Text.Length == 4)
            {
                if (_SmartLic.checkPLC(_TxtPLC1.Text + _TxtPLC2.Text))
                {
                    this._GrpPLC.Visible = false;
                    this._GrpLicenseFile.Visible = true;
                }
                else
                {
                    this._GrpPLC.Visible = true;
                    this._GrpLicenseFile.Visible = false;
                }
            }
            else
            {
                this._GrpPLC.Visible = true;
                this._GrpLicenseFile.Visible = false;
            }
        }

        private void _BtnLoadLicFile_Click(object sender, EventArgs e)
        {
            if (_FileDialogeOpenLicenseFile.ShowDialog() == DialogResult.OK)
            {
                _TxtLicFilePath.Text = _FileDialogeOpenLicenseFile.FileName;
                StreamReader sr = new StreamReader(_FileDialogeOpenLicenseFile.OpenFile());

                string cipherText = "";
                bool licenseLineFound = false;
                while(licenseLineFound == false && ! sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Lines are scanned until the first one that starts with the short product
                    // name.
                    if(line.StartsWith(_SmartLic.ProductNameShort))
                    {
                        // Skips the name plus one separator character. For example, the name "AB"
                        // on the line "AB=xyz" yields "xyz".
                        cipherText = line.Substring(_SmartLic.ProductNameShort.Length + 1);
                        licenseLineFound = true;
                    }
                }

                // If no line matches, or a matching line has nothing after the separator, the
                // warning is shown.
                if (cipherText != string.Empty)
                {
                    if (_SmartLic.setLicenseInformation(_TxtPLC1.Text + _TxtPLC2.Text, cipherText))
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        _LblWarningFile.Visible = true;
                    }
                }
                else
                {
                    _LblWarningFile.Visible = true;
                }
            }
        }
    }
}
