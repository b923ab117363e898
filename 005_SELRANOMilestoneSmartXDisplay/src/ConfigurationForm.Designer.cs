namespace SELRANO.Milestone.SmartXDisplay
{
    partial class ConfigurationForm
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
            this.grpServer = new System.Windows.Forms.GroupBox();
            this.lblServerUrl = new System.Windows.Forms.Label();
            this.txtServerUrl = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblAuthentication = new System.Windows.Forms.Label();
            this.cmbAuthentication = new System.Windows.Forms.ComboBox();
            this.grpDisplay = new System.Windows.Forms.GroupBox();
            this.lblLayoutFile = new System.Windows.Forms.Label();
            this.txtLayoutFile = new System.Windows.Forms.TextBox();
            this.btnBrowseLayout = new System.Windows.Forms.Button();
            this.chkHardwareAcceleration = new System.Windows.Forms.CheckBox();
            this.chkMulticast = new System.Windows.Forms.CheckBox();
            this.chkAudio = new System.Windows.Forms.CheckBox();
            this.grpStreams = new System.Windows.Forms.GroupBox();
            this.chkDualStream = new System.Windows.Forms.CheckBox();
            this.lblLessCameras = new System.Windows.Forms.Label();
            this.numLessCameras = new System.Windows.Forms.NumericUpDown();
            this.lblWiderThen = new System.Windows.Forms.Label();
            this.numWiderThen = new System.Windows.Forms.NumericUpDown();
            this.chkOtherStreamForRule = new System.Windows.Forms.CheckBox();
            this.grpProtection = new System.Windows.Forms.GroupBox();
            this.chkPasswordProtection = new System.Windows.Forms.CheckBox();
            this.lblProtectionPassword = new System.Windows.Forms.Label();
            this.txtProtectionPassword = new System.Windows.Forms.TextBox();
            this.lblProtectionPasswordRepeat = new System.Windows.Forms.Label();
            this.txtProtectionPasswordRepeat = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpServer.SuspendLayout();
            this.grpDisplay.SuspendLayout();
            this.grpStreams.SuspendLayout();
            this.grpProtection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLessCameras)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWiderThen)).BeginInit();
            this.SuspendLayout();
            // 
            // grpServer
            // 
            this.grpServer.Controls.Add(this.lblServerUrl);
            this.grpServer.Controls.Add(this.txtServerUrl);
            this.grpServer.Controls.Add(this.lblUserName);
            this.grpServer.Controls.Add(this.txtUserName);
            this.grpServer.Controls.Add(this.lblPassword);
            this.grpServer.Controls.Add(this.txtPassword);
            this.grpServer.Controls.Add(this.lblAuthentication);
            this.grpServer.Controls.Add(this.cmbAuthentication);
            this.grpServer.Location = new System.Drawing.Point(12, 12);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new System.Drawing.Size(400, 130);
            this.grpServer.TabIndex = 0;
            this.grpServer.Text = "Server";
            // 
            // lblServerUrl
            // 
            this.lblServerUrl.AutoSize = true;
            this.lblServerUrl.Location = new System.Drawing.Point(10, 24);
            this.lblServerUrl.Name = "lblServerUrl";
            this.lblServerUrl.Size = new System.Drawing.Size(110, 13);
            this.lblServerUrl.TabIndex = 1;
            this.lblServerUrl.Text = "Server address:";
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Location = new System.Drawing.Point(130, 21);
            this.txtServerUrl.Name = "txtServerUrl";
            this.txtServerUrl.Size = new System.Drawing.Size(255, 20);
            this.txtServerUrl.TabIndex = 2;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(10, 50);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(110, 13);
            this.lblUserName.TabIndex = 3;
            this.lblUserName.Text = "User name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(130, 47);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(255, 20);
            this.txtUserName.TabIndex = 4;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(10, 76);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(110, 13);
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(130, 73);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(255, 20);
            this.txtPassword.TabIndex = 6;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblAuthentication
            // 
            this.lblAuthentication.AutoSize = true;
            this.lblAuthentication.Location = new System.Drawing.Point(10, 102);
            this.lblAuthentication.Name = "lblAuthentication";
            this.lblAuthentication.Size = new System.Drawing.Size(110, 13);
            this.lblAuthentication.TabIndex = 7;
            this.lblAuthentication.Text = "Authentication:";
            // 
            // cmbAuthentication
            // 
            this.cmbAuthentication.Location = new System.Drawing.Point(130, 99);
            this.cmbAuthentication.Name = "cmbAuthentication";
            this.cmbAuthentication.Size = new System.Drawing.Size(255, 21);
            this.cmbAuthentication.TabIndex = 8;
            this.cmbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAuthentication.Items.AddRange(new object[] {
            "Negotiate",
            "Basic"});
            // 
            // grpDisplay
            // 
            this.grpDisplay.Controls.Add(this.lblLayoutFile);
            this.grpDisplay.Controls.Add(this.txtLayoutFile);
            this.grpDisplay.Controls.Add(this.btnBrowseLayout);
            this.grpDisplay.Controls.Add(this.chkHardwareAcceleration);
            this.grpDisplay.Controls.Add(this.chkMulticast);
            this.grpDisplay.Controls.Add(this.chkAudio);
            this.grpDisplay.Location = new System.Drawing.Point(12, 148);
            this.grpDisplay.Name = "grpDisplay";
            this.grpDisplay.Size = new System.Drawing.Size(400, 114);
            this.grpDisplay.TabIndex = 9;
            this.grpDisplay.Text = "Display";
            // 
            // lblLayoutFile
            // 
            this.lblLayoutFile.AutoSize = true;
            this.lblLayoutFile.Location = new System.Drawing.Point(10, 24);
            this.lblLayoutFile.Name = "lblLayoutFile";
            this.lblLayoutFile.Size = new System.Drawing.Size(110, 13);
            this.lblLayoutFile.TabIndex = 10;
            this.lblLayoutFile.Text = "Layout file:";
            // 
            // txtLayoutFile
            // 
            this.txtLayoutFile.Location = new System.Drawing.Point(130, 21);
            this.txtLayoutFile.Name = "txtLayoutFile";
            this.txtLayoutFile.Size = new System.Drawing.Size(220, 20);
            this.txtLayoutFile.TabIndex = 11;
            // 
            // btnBrowseLayout
            // 
            this.btnBrowseLayout.Location = new System.Drawing.Point(355, 20);
            this.btnBrowseLayout.Name = "btnBrowseLayout";
            this.btnBrowseLayout.Size = new System.Drawing.Size(30, 22);
            this.btnBrowseLayout.TabIndex = 12;
            this.btnBrowseLayout.Text = "...";
            this.btnBrowseLayout.UseVisualStyleBackColor = true;
            this.btnBrowseLayout.Click += new System.EventHandler(this.btnBrowseLayout_Click);
            // 
            // chkHardwareAcceleration
            // 
            this.chkHardwareAcceleration.AutoSize = true;
            this.chkHardwareAcceleration.Location = new System.Drawing.Point(13, 50);
            this.chkHardwareAcceleration.Name = "chkHardwareAcceleration";
            this.chkHardwareAcceleration.Size = new System.Drawing.Size(250, 17);
            this.chkHardwareAcceleration.TabIndex = 13;
            this.chkHardwareAcceleration.Text = "Use hardware acceleration";
            this.chkHardwareAcceleration.UseVisualStyleBackColor = true;
            // 
            // chkMulticast
            // 
            this.chkMulticast.AutoSize = true;
            this.chkMulticast.Location = new System.Drawing.Point(13, 70);
            this.chkMulticast.Name = "chkMulticast";
            this.chkMulticast.Size = new System.Drawing.Size(250, 17);
            this.chkMulticast.TabIndex = 14;
            this.chkMulticast.Text = "Use multicast";
            this.chkMulticast.UseVisualStyleBackColor = true;
            // 
            // chkAudio
            // 
            this.chkAudio.AutoSize = true;
            this.chkAudio.Location = new System.Drawing.Point(13, 88);
            this.chkAudio.Name = "chkAudio";
            this.chkAudio.Size = new System.Drawing.Size(250, 17);
            this.chkAudio.TabIndex = 15;
            this.chkAudio.Text = "Play audio";
            this.chkAudio.UseVisualStyleBackColor = true;
            // 
            // grpStreams
            // 
            this.grpStreams.Controls.Add(this.chkDualStream);
            this.grpStreams.Controls.Add(this.lblLessCameras);
            this.grpStreams.Controls.Add(this.numLessCameras);
            this.grpStreams.Controls.Add(this.lblWiderThen);
            this.grpStreams.Controls.Add(this.numWiderThen);
            this.grpStreams.Controls.Add(this.chkOtherStreamForRule);
            this.grpStreams.Location = new System.Drawing.Point(12, 268);
            this.grpStreams.Name = "grpStreams";
            this.grpStreams.Size = new System.Drawing.Size(400, 110);
            this.grpStreams.TabIndex = 16;
            this.grpStreams.Text = "Streams";
            // 
            // chkDualStream
            // 
            this.chkDualStream.AutoSize = true;
            this.chkDualStream.Location = new System.Drawing.Point(13, 20);
            this.chkDualStream.Name = "chkDualStream";
            this.chkDualStream.Size = new System.Drawing.Size(370, 17);
            this.chkDualStream.TabIndex = 17;
            this.chkDualStream.Text = "Use dual stream";
            this.chkDualStream.UseVisualStyleBackColor = true;
            this.chkDualStream.CheckedChanged += new System.EventHandler(this.chkDualStream_CheckedChanged);
            // 
            // lblLessCameras
            // 
            this.lblLessCameras.AutoSize = true;
            this.lblLessCameras.Location = new System.Drawing.Point(10, 44);
            this.lblLessCameras.Name = "lblLessCameras";
            this.lblLessCameras.Size = new System.Drawing.Size(290, 13);
            this.lblLessCameras.TabIndex = 18;
            this.lblLessCameras.Text = "Use the defined stream with fewer cameras than:";
            // 
            // numLessCameras
            // 
            this.numLessCameras.Location = new System.Drawing.Point(310, 42);
            this.numLessCameras.Name = "numLessCameras";
            this.numLessCameras.Size = new System.Drawing.Size(75, 20);
            this.numLessCameras.TabIndex = 19;
            this.numLessCameras.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this.numLessCameras.Enabled = false;
            // 
            // lblWiderThen
            // 
            this.lblWiderThen.AutoSize = true;
            this.lblWiderThen.Location = new System.Drawing.Point(10, 68);
            this.lblWiderThen.Name = "lblWiderThen";
            this.lblWiderThen.Size = new System.Drawing.Size(290, 13);
            this.lblWiderThen.TabIndex = 20;
            this.lblWiderThen.Text = "... or for tiles wider than (% of the wall):";
            // 
            // numWiderThen
            // 
            this.numWiderThen.Location = new System.Drawing.Point(310, 66);
            this.numWiderThen.Name = "numWiderThen";
            this.numWiderThen.Size = new System.Drawing.Size(75, 20);
            this.numWiderThen.TabIndex = 21;
            this.numWiderThen.Enabled = false;
            // 
            // chkOtherStreamForRule
            // 
            this.chkOtherStreamForRule.AutoSize = true;
            this.chkOtherStreamForRule.Location = new System.Drawing.Point(13, 89);
            this.chkOtherStreamForRule.Name = "chkOtherStreamForRule";
            this.chkOtherStreamForRule.Size = new System.Drawing.Size(370, 17);
            this.chkOtherStreamForRule.TabIndex = 22;
            this.chkOtherStreamForRule.Text = "Use the other stream when the rule applies";
            this.chkOtherStreamForRule.Enabled = false;
            this.chkOtherStreamForRule.UseVisualStyleBackColor = true;
            // 
            // grpProtection
            // 
            this.grpProtection.Controls.Add(this.chkPasswordProtection);
            this.grpProtection.Controls.Add(this.lblProtectionPassword);
            this.grpProtection.Controls.Add(this.txtProtectionPassword);
            this.grpProtection.Controls.Add(this.lblProtectionPasswordRepeat);
            this.grpProtection.Controls.Add(this.txtProtectionPasswordRepeat);
            this.grpProtection.Location = new System.Drawing.Point(12, 384);
            this.grpProtection.Name = "grpProtection";
            this.grpProtection.Size = new System.Drawing.Size(400, 100);
            this.grpProtection.TabIndex = 23;
            this.grpProtection.Text = "Password protection";
            // 
            // chkPasswordProtection
            // 
            this.chkPasswordProtection.AutoSize = true;
            this.chkPasswordProtection.Location = new System.Drawing.Point(13, 20);
            this.chkPasswordProtection.Name = "chkPasswordProtection";
            this.chkPasswordProtection.Size = new System.Drawing.Size(370, 17);
            this.chkPasswordProtection.TabIndex = 24;
            this.chkPasswordProtection.Text = "Protect the configuration with a password";
            this.chkPasswordProtection.UseVisualStyleBackColor = true;
            this.chkPasswordProtection.CheckedChanged += new System.EventHandler(this.chkPasswordProtection_CheckedChanged);
            // 
            // lblProtectionPassword
            // 
            this.lblProtectionPassword.AutoSize = true;
            this.lblProtectionPassword.Location = new System.Drawing.Point(10, 46);
            this.lblProtectionPassword.Name = "lblProtectionPassword";
            this.lblProtectionPassword.Size = new System.Drawing.Size(110, 13);
            this.lblProtectionPassword.TabIndex = 25;
            this.lblProtectionPassword.Text = "Password:";
            // 
            // txtProtectionPassword
            // 
            this.txtProtectionPassword.Location = new System.Drawing.Point(130, 43);
            this.txtProtectionPassword.Name = "txtProtectionPassword";
            this.txtProtectionPassword.Size = new System.Drawing.Size(255, 20);
            this.txtProtectionPassword.TabIndex = 26;
            this.txtProtectionPassword.Enabled = false;
            this.txtProtectionPassword.UseSystemPasswordChar = true;
            // 
            // lblProtectionPasswordRepeat
            // 
            this.lblProtectionPasswordRepeat.AutoSize = true;
            this.lblProtectionPasswordRepeat.Location = new System.Drawing.Point(10, 72);
            this.lblProtectionPasswordRepeat.Name = "lblProtectionPasswordRepeat";
            this.lblProtectionPasswordRepeat.Size = new System.Drawing.Size(110, 13);
            this.lblProtectionPasswordRepeat.TabIndex = 27;
            this.lblProtectionPasswordRepeat.Text = "Repeat:";
            // 
            // txtProtectionPasswordRepeat
            // 
            this.txtProtectionPasswordRepeat.Location = new System.Drawing.Point(130, 69);
            this.txtProtectionPasswordRepeat.Name = "txtProtectionPasswordRepeat";
            this.txtProtectionPasswordRepeat.Size = new System.Drawing.Size(255, 20);
            this.txtProtectionPasswordRepeat.TabIndex = 28;
            this.txtProtectionPasswordRepeat.Enabled = false;
            this.txtProtectionPasswordRepeat.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(256, 494);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 29;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(337, 494);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ConfigurationForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(424, 529);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpProtection);
            this.Controls.Add(this.grpStreams);
            this.Controls.Add(this.grpDisplay);
            this.Controls.Add(this.grpServer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Smart X-Display - Configuration";
            this.TopMost = true;
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            this.grpDisplay.ResumeLayout(false);
            this.grpDisplay.PerformLayout();
            this.grpStreams.ResumeLayout(false);
            this.grpStreams.PerformLayout();
            this.grpProtection.ResumeLayout(false);
            this.grpProtection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numLessCameras)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWiderThen)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpServer;
        private System.Windows.Forms.Label lblServerUrl;
        private System.Windows.Forms.TextBox txtServerUrl;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblAuthentication;
        private System.Windows.Forms.ComboBox cmbAuthentication;
        private System.Windows.Forms.GroupBox grpDisplay;
        private System.Windows.Forms.Label lblLayoutFile;
        private System.Windows.Forms.TextBox txtLayoutFile;
        private System.Windows.Forms.Button btnBrowseLayout;
        private System.Windows.Forms.CheckBox chkHardwareAcceleration;
        private System.Windows.Forms.CheckBox chkMulticast;
        private System.Windows.Forms.CheckBox chkAudio;
        private System.Windows.Forms.GroupBox grpStreams;
        private System.Windows.Forms.CheckBox chkDualStream;
        private System.Windows.Forms.Label lblLessCameras;
        private System.Windows.Forms.NumericUpDown numLessCameras;
        private System.Windows.Forms.Label lblWiderThen;
        private System.Windows.Forms.NumericUpDown numWiderThen;
        private System.Windows.Forms.CheckBox chkOtherStreamForRule;
        private System.Windows.Forms.GroupBox grpProtection;
        private System.Windows.Forms.CheckBox chkPasswordProtection;
        private System.Windows.Forms.Label lblProtectionPassword;
        private System.Windows.Forms.TextBox txtProtectionPassword;
        private System.Windows.Forms.Label lblProtectionPasswordRepeat;
        private System.Windows.Forms.TextBox txtProtectionPasswordRepeat;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
