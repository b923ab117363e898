using System;

namespace SELRANO.Milestone.SmartXDisplay.UI.Menu
{
    partial class CustomMenuForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomMenuForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkShowCameraName = new System.Windows.Forms.CheckBox();
            this.chkFullScreen = new System.Windows.Forms.CheckBox();
            this.chkShowFramerate = new System.Windows.Forms.CheckBox();
            this.chkShowIndicator = new System.Windows.Forms.CheckBox();
            this.chkShowHeader = new System.Windows.Forms.CheckBox();
            this.chkKeepAspect = new System.Windows.Forms.CheckBox();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnRestart = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkShowCameraName);
            this.groupBox1.Controls.Add(this.chkFullScreen);
            this.groupBox1.Controls.Add(this.chkShowFramerate);
            this.groupBox1.Controls.Add(this.chkShowIndicator);
            this.groupBox1.Controls.Add(this.chkShowHeader);
            this.groupBox1.Controls.Add(this.chkKeepAspect);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(161, 165);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Video GUI Settings:";
            // 
            // chkShowCameraName
            // 
            this.chkShowCameraName.AutoSize = true;
            this.chkShowCameraName.Location = new System.Drawing.Point(34, 138);
            this.chkShowCameraName.Name = "chkShowCameraName";
            this.chkShowCameraName.Size = new System.Drawing.Size(121, 17);
            this.chkShowCameraName.TabIndex = 5;
            this.chkShowCameraName.Text = "Show Camera name";
            this.chkShowCameraName.UseVisualStyleBackColor = true;
            this.chkShowCameraName.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // chkFullScreen
            // 
            this.chkFullScreen.AutoSize = true;
            this.chkFullScreen.Location = new System.Drawing.Point(16, 23);
            this.chkFullScreen.Name = "chkFullScreen";
            this.chkFullScreen.Size = new System.Drawing.Size(79, 17);
            this.chkFullScreen.TabIndex = 0;
            this.chkFullScreen.Text = "Full Screen";
            this.chkFullScreen.UseVisualStyleBackColor = true;
            this.chkFullScreen.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // chkShowFramerate
            // 
            this.chkShowFramerate.AutoSize = true;
            this.chkShowFramerate.Location = new System.Drawing.Point(34, 115);
            this.chkShowFramerate.Name = "chkShowFramerate";
            this.chkShowFramerate.Size = new System.Drawing.Size(103, 17);
            this.chkShowFramerate.TabIndex = 4;
            this.chkShowFramerate.Text = "Show Framerate";
            this.chkShowFramerate.UseVisualStyleBackColor = true;
            this.chkShowFramerate.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // chkShowIndicator
            // 
            this.chkShowIndicator.AutoSize = true;
            this.chkShowIndicator.Location = new System.Drawing.Point(34, 92);
            this.chkShowIndicator.Name = "chkShowIndicator";
            this.chkShowIndicator.Size = new System.Drawing.Size(97, 17);
            this.chkShowIndicator.TabIndex = 3;
            this.chkShowIndicator.Text = "Show Indicator";
            this.chkShowIndicator.UseVisualStyleBackColor = true;
            this.chkShowIndicator.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // chkShowHeader
            // 
            this.chkShowHeader.AutoSize = true;
            this.chkShowHeader.Location = new System.Drawing.Point(16, 69);
            this.chkShowHeader.Name = "chkShowHeader";
            this.chkShowHeader.Size = new System.Drawing.Size(91, 17);
            this.chkShowHeader.TabIndex = 2;
            this.chkShowHeader.Text = "Show Header";
            this.chkShowHeader.UseVisualStyleBackColor = true;
            this.chkShowHeader.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // chkKeepAspect
            // 
            this.chkKeepAspect.AutoSize = true;
            this.chkKeepAspect.Location = new System.Drawing.Point(16, 46);
            this.chkKeepAspect.Name = "chkKeepAspect";
            this.chkKeepAspect.Size = new System.Drawing.Size(86, 17);
            this.chkKeepAspect.TabIndex = 1;
            this.chkKeepAspect.Text = "Keep aspect";
            this.chkKeepAspect.UseVisualStyleBackColor = true;
            this.chkKeepAspect.CheckedChanged += new System.EventHandler(this.item_CheckedChanged);
            // 
            // btnOptions
            // 
            this.btnOptions.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOptions.Location = new System.Drawing.Point(15, 40);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(130, 23);
            this.btnOptions.TabIndex = 9;
            this.btnOptions.Text = "Options";
            this.btnOptions.UseVisualStyleBackColor = false;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnRestart
            // 
            this.btnRestart.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnRestart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRestart.Location = new System.Drawing.Point(15, 103);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(130, 23);
            this.btnRestart.TabIndex = 10;
            this.btnRestart.Text = "Restart Application";
            this.btnRestart.UseVisualStyleBackColor = false;
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.Location = new System.Drawing.Point(15, 132);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(130, 23);
            this.btnExit.TabIndex = 11;
            this.btnExit.Text = "Exit Application";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnExit);
            this.groupBox2.Controls.Add(this.btnRestart);
            this.groupBox2.Controls.Add(this.btnOptions);
            this.groupBox2.Location = new System.Drawing.Point(179, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(160, 165);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Application settings";
            // 
            // btnApply
            // 
            this.btnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.Location = new System.Drawing.Point(279, 183);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(60, 23);
            this.btnApply.TabIndex = 12;
            this.btnApply.Text = "Close";
            this.btnApply.UseVisualStyleBackColor = true;
            // 
            // CustomMenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(346, 212);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CustomMenuForm";
            this.Opacity = 0.9;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Smart X-Display Menu";
            this.TopMost = true;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkFullScreen;
        private System.Windows.Forms.Button btnRestart;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.CheckBox chkShowCameraName;
        private System.Windows.Forms.CheckBox chkShowFramerate;
        private System.Windows.Forms.CheckBox chkShowIndicator;
        private System.Windows.Forms.CheckBox chkShowHeader;
        private System.Windows.Forms.CheckBox chkKeepAspect;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnApply;
    }
}
