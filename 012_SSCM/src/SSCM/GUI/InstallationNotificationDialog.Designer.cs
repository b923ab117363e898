namespace SSCM.GUI
{
    partial class InstallationNotificationDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallationNotificationDialog));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.OkCloseDialogButton = new System.Windows.Forms.Button();
            this.LaunchSSCMManagerButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            // 
            // OkCloseDialogButton
            // 
            resources.ApplyResources(this.OkCloseDialogButton, "OkCloseDialogButton");
            this.OkCloseDialogButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkCloseDialogButton.Name = "OkCloseDialogButton";
            this.OkCloseDialogButton.UseVisualStyleBackColor = true;
            // 
            // LaunchSSCMManagerButton
            // 
            resources.ApplyResources(this.LaunchSSCMManagerButton, "LaunchSSCMManagerButton");
            this.LaunchSSCMManagerButton.Name = "LaunchSSCMManagerButton";
            this.LaunchSSCMManagerButton.UseVisualStyleBackColor = true;
            this.LaunchSSCMManagerButton.Click += new System.EventHandler(this.LaunchSSCMManagerButton_Click);
            // 
            // InstallationNotificationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LaunchSSCMManagerButton);
            this.Controls.Add(this.OkCloseDialogButton);
            this.Controls.Add(this.richTextBox1);
            this.Name = "InstallationNotificationDialog";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Button OkCloseDialogButton;
        private System.Windows.Forms.Button LaunchSSCMManagerButton;
    }
}
