namespace SELRANO.Milestone.SmartXDisplay
{
    partial class SmartXDisplayForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmartXDisplayForm));
            this._NotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this._NotifyIconContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._FullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._KeepAspectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._ShowHeaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._ShowIndicatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._ShowFramerateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._ShowNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._OptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._RestartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this._ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._ConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_MouseHide = new System.Windows.Forms.Timer(this.components);
            this._NotifyIconContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _NotifyIcon
            // 
            this._NotifyIcon.ContextMenuStrip = this._NotifyIconContextMenuStrip;
            this._NotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("_NotifyIcon.Icon")));
            this._NotifyIcon.Text = "Smart X-Display / ";
            this._NotifyIcon.Visible = true;
            this._NotifyIcon.Click += new System.EventHandler(this._ConfigurationToolStripMenuItem_Click);
            // 
            // _NotifyIconContextMenuStrip
            // 
            this._NotifyIconContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._FullScreenToolStripMenuItem,
            this.toolStripSeparator3,
            this._KeepAspectToolStripMenuItem,
            this.toolStripSeparator2,
            this._ShowHeaderToolStripMenuItem,
            this._ShowIndicatorToolStripMenuItem,
            this._ShowFramerateToolStripMenuItem,
            this._ShowNameToolStripMenuItem,
            this.toolStripSeparator1,
            this._OptionsMenuItem,
            this.toolStripSeparator4,
            this._RestartToolStripMenuItem,
            this.toolStripSeparator5,
            this._ExitToolStripMenuItem,
            this._ConfigurationToolStripMenuItem});
            this._NotifyIconContextMenuStrip.Name = "_NotifyIconContextMenuStrip";
            this._NotifyIconContextMenuStrip.Size = new System.Drawing.Size(181, 254);
            // 
            // _FullScreenToolStripMenuItem
            // 
            this._FullScreenToolStripMenuItem.CheckOnClick = true;
            this._FullScreenToolStripMenuItem.Name = "_FullScreenToolStripMenuItem";
            this._FullScreenToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._FullScreenToolStripMenuItem.Text = "Full Screen";
            this._FullScreenToolStripMenuItem.Visible = false;
            this._FullScreenToolStripMenuItem.Click += new System.EventHandler(this.fullScreenToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(177, 6);
            this.toolStripSeparator3.Visible = false;
            // 
            // _KeepAspectToolStripMenuItem
            // 
            this._KeepAspectToolStripMenuItem.Checked = true;
            this._KeepAspectToolStripMenuItem.CheckOnClick = true;
            this._KeepAspectToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._KeepAspectToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._KeepAspectToolStripMenuItem.Name = "_KeepAspectToolStripMenuItem";
            this._KeepAspectToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._KeepAspectToolStripMenuItem.Text = "Keep aspect";
            this._KeepAspectToolStripMenuItem.Visible = false;
            this._KeepAspectToolStripMenuItem.Click += new System.EventHandler(this._SettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // _ShowHeaderToolStripMenuItem
            // 
            this._ShowHeaderToolStripMenuItem.Checked = true;
            this._ShowHeaderToolStripMenuItem.CheckOnClick = true;
            this._ShowHeaderToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ShowHeaderToolStripMenuItem.Name = "_ShowHeaderToolStripMenuItem";
            this._ShowHeaderToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ShowHeaderToolStripMenuItem.Text = "Show header";
            this._ShowHeaderToolStripMenuItem.Visible = false;
            this._ShowHeaderToolStripMenuItem.Click += new System.EventHandler(this._SettingsToolStripMenuItem_Click);
            // 
            // _ShowIndicatorToolStripMenuItem
            // 
            this._ShowIndicatorToolStripMenuItem.Checked = true;
            this._ShowIndicatorToolStripMenuItem.CheckOnClick = true;
            this._ShowIndicatorToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ShowIndicatorToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._ShowIndicatorToolStripMenuItem.Name = "_ShowIndicatorToolStripMenuItem";
            this._ShowIndicatorToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ShowIndicatorToolStripMenuItem.Text = "Show indicator";
            this._ShowIndicatorToolStripMenuItem.Visible = false;
            this._ShowIndicatorToolStripMenuItem.Click += new System.EventHandler(this._SettingsToolStripMenuItem_Click);
            // 
            // _ShowFramerateToolStripMenuItem
            // 
            this._ShowFramerateToolStripMenuItem.Checked = true;
            this._ShowFramerateToolStripMenuItem.CheckOnClick = true;
            this._ShowFramerateToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ShowFramerateToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._ShowFramerateToolStripMenuItem.Name = "_ShowFramerateToolStripMenuItem";
            this._ShowFramerateToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ShowFramerateToolStripMenuItem.Text = "Show Framerate";
            this._ShowFramerateToolStripMenuItem.Visible = false;
            this._ShowFramerateToolStripMenuItem.Click += new System.EventHandler(this._SettingsToolStripMenuItem_Click);
            // 
            // _ShowNameToolStripMenuItem
            // 
            this._ShowNameToolStripMenuItem.Checked = true;
            this._ShowNameToolStripMenuItem.CheckOnClick = true;
            this._ShowNameToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ShowNameToolStripMenuItem.Name = "_ShowNameToolStripMenuItem";
            this._ShowNameToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ShowNameToolStripMenuItem.Text = "Show Camera name";
            this._ShowNameToolStripMenuItem.Visible = false;
            this._ShowNameToolStripMenuItem.Click += new System.EventHandler(this._SettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            this.toolStripSeparator1.Visible = false;
            // 
            // _OptionsMenuItem
            // 
            this._OptionsMenuItem.Name = "_OptionsMenuItem";
            this._OptionsMenuItem.Size = new System.Drawing.Size(180, 22);
            this._OptionsMenuItem.Text = "Options";
            this._OptionsMenuItem.Visible = false;
            this._OptionsMenuItem.Click += new System.EventHandler(this._OptionsMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            this.toolStripSeparator4.Visible = false;
            // 
            // _RestartToolStripMenuItem
            // 
            this._RestartToolStripMenuItem.Name = "_RestartToolStripMenuItem";
            this._RestartToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._RestartToolStripMenuItem.Text = "Restart";
            this._RestartToolStripMenuItem.Visible = false;
            this._RestartToolStripMenuItem.Click += new System.EventHandler(this._RestartToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(177, 6);
            this.toolStripSeparator5.Visible = false;
            // 
            // _ExitToolStripMenuItem
            // 
            this._ExitToolStripMenuItem.Name = "_ExitToolStripMenuItem";
            this._ExitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ExitToolStripMenuItem.Text = "Exit";
            this._ExitToolStripMenuItem.Visible = false;
            this._ExitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // _ConfigurationToolStripMenuItem
            // 
            this._ConfigurationToolStripMenuItem.Name = "_ConfigurationToolStripMenuItem";
            this._ConfigurationToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this._ConfigurationToolStripMenuItem.Text = "Configuration";
            this._ConfigurationToolStripMenuItem.Click += new System.EventHandler(this._ConfigurationToolStripMenuItem_Click);
            // 
            // timer_MouseHide
            // 
            this.timer_MouseHide.Interval = 500;
            this.timer_MouseHide.Tick += new System.EventHandler(this.timer_MouseHide_Tick);
            // 
            // SmartXDisplayForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(1358, 767);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SmartXDisplayForm";
            this.Text = "Smart X-Display /  ";
            this.Load += new System.EventHandler(this.Monitor_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.videoLayoutControl_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SmartXDisplayForm_MouseMove);
            this._NotifyIconContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon _NotifyIcon;
        private System.Windows.Forms.ContextMenuStrip _NotifyIconContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _FullScreenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _ExitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _ShowHeaderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _ShowNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem _ShowIndicatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _KeepAspectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _OptionsMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem _ShowFramerateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _RestartToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem _ConfigurationToolStripMenuItem;
        private System.Windows.Forms.Timer timer_MouseHide;
    }
}
