using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SSCMStringLibrary;

namespace SSCM.GUI
{
    /// <summary>
    /// Lists every element the download manager holds and removes the checked ones, with their
    /// installed files and published copies. The manager rebuilds its tree when this dialog
    /// closes, and its OK or Apply writes the configuration and pages.
    /// </summary>
    internal class UnInstallForm : Form
    {
        /// <summary>
        /// One line of the list: the element with its group and version names.
        /// </summary>
        class ElementItem
        {
            public readonly DownloadElement element;
            private readonly string text;
            public ElementItem(DownloadElement element, string language)
            {
                this.element = element;
                text = element.Group.GetName(language) + " " + element.Version.GetName(language) + " - " + element.GetName(language) + " (" + element.Language + ")";
            }
            public override string ToString()
            {
                return text;
            }
        }

        private System.Windows.Forms.CheckedListBox ElementList;
        private System.Windows.Forms.Button UninstallButton;
        private System.Windows.Forms.Button CloseDialogButton;

        /// <summary>
        /// The UI language the names are shown in.
        /// </summary>
        public string CurrentLanguage { get; set; }

        public UnInstallForm()
        {
            InitializeComponent();
        }

        private void BuildElementList()
        {
            ElementList.Items.Clear();
            foreach (DownloadGroupVersion version in DownloadEngine.Engine.AllGroupVersions())
            {
                foreach (DownloadElement element in version.AllElements())
                {
                    ElementList.Items.Add(new ElementItem(element, CurrentLanguage));
                }
            }
        }

        private void UnInstallForm_Load(object sender, EventArgs e)
        {
            BuildElementList();
        }

        private void UninstallButton_Click(object sender, EventArgs e)
        {
            List<ElementItem> items = new List<ElementItem>();
            foreach (ElementItem item in ElementList.CheckedItems)
            {
                items.Add(item);
            }
            foreach (ElementItem item in items)
            {
                try
                {
                    DownloadEngine.Engine.RemoveElement(item.element.InstallerPath, item.element.Group.Name, item.element.Version.Version, item.element.Language);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(Properties.Resources.ExceptionOnUninstall, ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            BuildElementList();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ElementList = new System.Windows.Forms.CheckedListBox();
            this.UninstallButton = new System.Windows.Forms.Button();
            this.CloseDialogButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ElementList
            // 
            this.ElementList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ElementList.CheckOnClick = true;
            this.ElementList.Location = new System.Drawing.Point(12, 12);
            this.ElementList.Name = "ElementList";
            this.ElementList.Size = new System.Drawing.Size(410, 214);
            this.ElementList.TabIndex = 0;
            // 
            // UninstallButton
            // 
            this.UninstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.UninstallButton.Location = new System.Drawing.Point(266, 236);
            this.UninstallButton.Name = "UninstallButton";
            this.UninstallButton.Size = new System.Drawing.Size(75, 23);
            this.UninstallButton.TabIndex = 1;
            this.UninstallButton.Text = "Uninstall";
            this.UninstallButton.UseVisualStyleBackColor = true;
            this.UninstallButton.Click += new System.EventHandler(this.UninstallButton_Click);
            // 
            // CloseDialogButton
            // 
            this.CloseDialogButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseDialogButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.CloseDialogButton.Location = new System.Drawing.Point(347, 236);
            this.CloseDialogButton.Name = "CloseDialogButton";
            this.CloseDialogButton.Size = new System.Drawing.Size(75, 23);
            this.CloseDialogButton.TabIndex = 2;
            this.CloseDialogButton.Text = "Close";
            this.CloseDialogButton.UseVisualStyleBackColor = true;
            // 
            // UnInstallForm
            // 
            this.AcceptButton = this.CloseDialogButton;
            this.ClientSize = new System.Drawing.Size(434, 271);
            this.Controls.Add(this.ElementList);
            this.Controls.Add(this.UninstallButton);
            this.Controls.Add(this.CloseDialogButton);
            this.MinimizeBox = false;
            this.Name = "UnInstallForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = OemResources.ProgramName;
            this.Load += new System.EventHandler(this.UnInstallForm_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
