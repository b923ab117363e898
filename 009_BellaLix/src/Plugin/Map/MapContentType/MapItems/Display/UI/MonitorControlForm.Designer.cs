namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI
{
    partial class MonitorControlForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableMonitors = new System.Windows.Forms.TableLayoutPanel();
            this._monitorContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.monitorToolStripMenuItem_SendEmptyView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeperatorAfterSendView = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_RestoreView = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_SaveView = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_ResetView = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_CloseView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorBeforeViewItems = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_Refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_Restart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorBeforeFullScreen = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_FullScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_BorderStyle = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorBeforeKeepAspect = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_KeepAspect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorBeforeAudio = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_Audio = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_Playback = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorBeforeShowHeader = new System.Windows.Forms.ToolStripSeparator();
            this.monitorToolStripMenuItem_ShowHeader = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_ShowCameraName = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_ShowIndicator = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem_ShowFramerate = new System.Windows.Forms.ToolStripMenuItem();
            this.headerPictureLeft = new System.Windows.Forms.PictureBox();
            this.sidePanel = new System.Windows.Forms.Panel();
            this.topPanel = new System.Windows.Forms.Panel();
            this.pictureBoxPin = new System.Windows.Forms.PictureBox();
            this._monitorContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureLeft)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPin)).BeginInit();
            this.SuspendLayout();
            // 
            // tableMonitors
            // 
            this.tableMonitors.AutoSize = true;
            this.tableMonitors.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableMonitors.BackColor = System.Drawing.Color.Transparent;
            this.tableMonitors.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.tableMonitors.ColumnCount = 20;
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableMonitors.Location = new System.Drawing.Point(21, 17);
            this.tableMonitors.Name = "tableMonitors";
            this.tableMonitors.RowCount = 20;
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 5F));
            this.tableMonitors.Size = new System.Drawing.Size(638, 98);
            this.tableMonitors.TabIndex = 27;
            // 
            // _monitorContextMenu
            // 
            this._monitorContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.monitorToolStripMenuItem_SendEmptyView,
            this.toolStripSeperatorAfterSendView,
            this.monitorToolStripMenuItem_RestoreView,
            this.monitorToolStripMenuItem_SaveView,
            this.monitorToolStripMenuItem_ResetView,
            this.monitorToolStripMenuItem_CloseView,
            this.toolStripSeparatorBeforeViewItems,
            this.monitorToolStripMenuItem_Refresh,
            this.monitorToolStripMenuItem_Restart,
            this.toolStripSeparatorBeforeFullScreen,
            this.monitorToolStripMenuItem_FullScreen,
            this.monitorToolStripMenuItem_BorderStyle,
            this.toolStripSeparatorBeforeKeepAspect,
            this.monitorToolStripMenuItem_KeepAspect,
            this.toolStripSeparatorBeforeAudio,
            this.monitorToolStripMenuItem_Audio,
            this.monitorToolStripMenuItem_Playback,
            this.toolStripSeparatorBeforeShowHeader,
            this.monitorToolStripMenuItem_ShowHeader,
            this.monitorToolStripMenuItem_ShowCameraName,
            this.monitorToolStripMenuItem_ShowIndicator,
            this.monitorToolStripMenuItem_ShowFramerate});
            this._monitorContextMenu.Name = "monitorContextMenu";
            this._monitorContextMenu.Size = new System.Drawing.Size(208, 392);
            // 
            // monitorToolStripMenuItem_SendEmptyView
            // 
            this.monitorToolStripMenuItem_SendEmptyView.Name = "monitorToolStripMenuItem_SendEmptyView";
            this.monitorToolStripMenuItem_SendEmptyView.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_SendEmptyView.Text = "Send empty View Layout";
            // 
            // toolStripSeperatorAfterSendView
            // 
            this.toolStripSeperatorAfterSendView.Name = "toolStripSeperatorAfterSendView";
            this.toolStripSeperatorAfterSendView.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_RestoreView
            // 
            this.monitorToolStripMenuItem_RestoreView.Name = "monitorToolStripMenuItem_RestoreView";
            this.monitorToolStripMenuItem_RestoreView.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_RestoreView.Text = "Go back to previous View";
            this.monitorToolStripMenuItem_RestoreView.Click += new System.EventHandler(this.monitorToolStripMenuItem_RestoreView_Click);
            // 
            // monitorToolStripMenuItem_SaveView
            // 
            this.monitorToolStripMenuItem_SaveView.Name = "monitorToolStripMenuItem_SaveView";
            this.monitorToolStripMenuItem_SaveView.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_SaveView.Text = "Save current View";
            this.monitorToolStripMenuItem_SaveView.Click += new System.EventHandler(this.monitorToolStripMenuItem_SaveView_Click);
            // 
            // monitorToolStripMenuItem_ResetView
            // 
            this.monitorToolStripMenuItem_ResetView.Name = "monitorToolStripMenuItem_ResetView";
            this.monitorToolStripMenuItem_ResetView.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_ResetView.Text = "Reset current View";
            this.monitorToolStripMenuItem_ResetView.Click += new System.EventHandler(this.monitorToolStripMenuItem_ResetView_Click);
            // 
            // monitorToolStripMenuItem_CloseView
            // 
            this.monitorToolStripMenuItem_CloseView.Name = "monitorToolStripMenuItem_CloseView";
            this.monitorToolStripMenuItem_CloseView.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_CloseView.Text = "Close View";
            this.monitorToolStripMenuItem_CloseView.Click += new System.EventHandler(this.monitorToolStripMenuItem_CloseView_Click);
            // 
            // toolStripSeparatorBeforeViewItems
            // 
            this.toolStripSeparatorBeforeViewItems.Name = "toolStripSeparatorBeforeViewItems";
            this.toolStripSeparatorBeforeViewItems.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_Refresh
            // 
            this.monitorToolStripMenuItem_Refresh.Name = "monitorToolStripMenuItem_Refresh";
            this.monitorToolStripMenuItem_Refresh.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_Refresh.Text = "Refresh connection";
            this.monitorToolStripMenuItem_Refresh.Click += new System.EventHandler(this.monitorToolStripMenuItem_Refresh_Click);
            // 
            // monitorToolStripMenuItem_Restart
            // 
            this.monitorToolStripMenuItem_Restart.Name = "monitorToolStripMenuItem_Restart";
            this.monitorToolStripMenuItem_Restart.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_Restart.Text = "Restart Display";
            this.monitorToolStripMenuItem_Restart.Click += new System.EventHandler(this.monitorToolStripMenuItem_Restart_Click);
            // 
            // toolStripSeparatorBeforeFullScreen
            // 
            this.toolStripSeparatorBeforeFullScreen.Name = "toolStripSeparatorBeforeFullScreen";
            this.toolStripSeparatorBeforeFullScreen.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_FullScreen
            // 
            this.monitorToolStripMenuItem_FullScreen.Name = "monitorToolStripMenuItem_FullScreen";
            this.monitorToolStripMenuItem_FullScreen.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_FullScreen.Text = "Full Screen";
            this.monitorToolStripMenuItem_FullScreen.Click += new System.EventHandler(this.monitorToolStripMenuItem_FullScreen_Click);
            // 
            // monitorToolStripMenuItem_BorderStyle
            // 
            this.monitorToolStripMenuItem_BorderStyle.Name = "monitorToolStripMenuItem_BorderStyle";
            this.monitorToolStripMenuItem_BorderStyle.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_BorderStyle.Text = "Form Border";
            this.monitorToolStripMenuItem_BorderStyle.Visible = false;
            this.monitorToolStripMenuItem_BorderStyle.Click += new System.EventHandler(this.monitorToolStripMenuItem_BorderStyle_Click);
            // 
            // toolStripSeparatorBeforeKeepAspect
            // 
            this.toolStripSeparatorBeforeKeepAspect.Name = "toolStripSeparatorBeforeKeepAspect";
            this.toolStripSeparatorBeforeKeepAspect.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_KeepAspect
            // 
            this.monitorToolStripMenuItem_KeepAspect.Name = "monitorToolStripMenuItem_KeepAspect";
            this.monitorToolStripMenuItem_KeepAspect.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_KeepAspect.Text = "Keep Aspect";
            this.monitorToolStripMenuItem_KeepAspect.Click += new System.EventHandler(this.monitorToolStripMenuItem_KeepAspect_Click);
            // 
            // toolStripSeparatorBeforeAudio
            // 
            this.toolStripSeparatorBeforeAudio.Name = "toolStripSeparatorBeforeAudio";
            this.toolStripSeparatorBeforeAudio.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_Audio
            // 
            this.monitorToolStripMenuItem_Audio.Name = "monitorToolStripMenuItem_Audio";
            this.monitorToolStripMenuItem_Audio.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_Audio.Text = "Audio";
            this.monitorToolStripMenuItem_Audio.Visible = false;
            this.monitorToolStripMenuItem_Audio.Click += new System.EventHandler(this.monitorToolStripMenuItem_Audio_Click);
            // 
            // monitorToolStripMenuItem_Playback
            // 
            this.monitorToolStripMenuItem_Playback.Name = "monitorToolStripMenuItem_Playback";
            this.monitorToolStripMenuItem_Playback.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_Playback.Text = "Playback last 0 sec.";
            this.monitorToolStripMenuItem_Playback.Visible = false;
            this.monitorToolStripMenuItem_Playback.Click += new System.EventHandler(this.monitorToolStripMenuItem_Playback_Click);
            // 
            // toolStripSeparatorBeforeShowHeader
            // 
            this.toolStripSeparatorBeforeShowHeader.Name = "toolStripSeparatorBeforeShowHeader";
            this.toolStripSeparatorBeforeShowHeader.Size = new System.Drawing.Size(204, 6);
            // 
            // monitorToolStripMenuItem_ShowHeader
            // 
            this.monitorToolStripMenuItem_ShowHeader.Name = "monitorToolStripMenuItem_ShowHeader";
            this.monitorToolStripMenuItem_ShowHeader.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_ShowHeader.Text = "Show Header";
            this.monitorToolStripMenuItem_ShowHeader.Click += new System.EventHandler(this.monitorToolStripMenuItem_ShowHeader_Click);
            // 
            // monitorToolStripMenuItem_ShowCameraName
            // 
            this.monitorToolStripMenuItem_ShowCameraName.Name = "monitorToolStripMenuItem_ShowCameraName";
            this.monitorToolStripMenuItem_ShowCameraName.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_ShowCameraName.Text = "Show Camera Name";
            this.monitorToolStripMenuItem_ShowCameraName.Click += new System.EventHandler(this.monitorToolStripMenuItem_ShowCameraName_Click);
            // 
            // monitorToolStripMenuItem_ShowIndicator
            // 
            this.monitorToolStripMenuItem_ShowIndicator.Name = "monitorToolStripMenuItem_ShowIndicator";
            this.monitorToolStripMenuItem_ShowIndicator.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_ShowIndicator.Text = "Show Indicator";
            this.monitorToolStripMenuItem_ShowIndicator.Click += new System.EventHandler(this.monitorToolStripMenuItem_ShowIndicator_Click);
            // 
            // monitorToolStripMenuItem_ShowFramerate
            // 
            this.monitorToolStripMenuItem_ShowFramerate.Name = "monitorToolStripMenuItem_ShowFramerate";
            this.monitorToolStripMenuItem_ShowFramerate.Size = new System.Drawing.Size(207, 22);
            this.monitorToolStripMenuItem_ShowFramerate.Text = "Show Framerate";
            this.monitorToolStripMenuItem_ShowFramerate.Click += new System.EventHandler(this.monitorToolStripMenuItem_ShowFramerate_Click);
            // 
            // headerPictureLeft
            // 
            this.headerPictureLeft.BackColor = System.Drawing.Color.Transparent;
            this.headerPictureLeft.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.position_inactive;
            this.headerPictureLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.headerPictureLeft.Location = new System.Drawing.Point(0, 0);
            this.headerPictureLeft.MaximumSize = new System.Drawing.Size(100, 30);
            this.headerPictureLeft.Name = "headerPictureLeft";
            this.headerPictureLeft.Size = new System.Drawing.Size(21, 17);
            this.headerPictureLeft.TabIndex = 28;
            this.headerPictureLeft.TabStop = false;
            this.headerPictureLeft.Visible = false;
            this.headerPictureLeft.DoubleClick += new System.EventHandler(this.pictureBoxPin_DoubleClick);
            this.headerPictureLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseDown);
            this.headerPictureLeft.MouseEnter += new System.EventHandler(this.headerPictureLeft_MouseEnter);
            this.headerPictureLeft.MouseLeave += new System.EventHandler(this.headerPictureLeft_MouseLeave);
            this.headerPictureLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseMove);
            this.headerPictureLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseUp);
            // 
            // sidePanel
            // 
            this.sidePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.sidePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sidePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.sidePanel.Location = new System.Drawing.Point(0, 17);
            this.sidePanel.Margin = new System.Windows.Forms.Padding(3, 3, 25, 3);
            this.sidePanel.Name = "sidePanel";
            this.sidePanel.Size = new System.Drawing.Size(21, 98);
            this.sidePanel.TabIndex = 30;
            this.sidePanel.DoubleClick += new System.EventHandler(this.pictureBoxPin_DoubleClick);
            this.sidePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseDown);
            this.sidePanel.MouseEnter += new System.EventHandler(this.sidePanel_MouseEnter);
            this.sidePanel.MouseLeave += new System.EventHandler(this.sidePanel_MouseLeave);
            this.sidePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseMove);
            this.sidePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseUp);
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.topPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.topPanel.Controls.Add(this.pictureBoxPin);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(659, 17);
            this.topPanel.TabIndex = 29;
            this.topPanel.DoubleClick += new System.EventHandler(this.pictureBoxPin_DoubleClick);
            this.topPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseDown);
            this.topPanel.MouseEnter += new System.EventHandler(this.topPanel_MouseEnter);
            this.topPanel.MouseLeave += new System.EventHandler(this.topPanel_MouseLeave);
            this.topPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseMove);
            this.topPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.headerPictureLeft_MouseUp);
            // 
            // pictureBoxPin
            // 
            this.pictureBoxPin.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxPin.BackgroundImage = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.position_inactive;
            this.pictureBoxPin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxPin.Location = new System.Drawing.Point(638, 0);
            this.pictureBoxPin.MaximumSize = new System.Drawing.Size(100, 30);
            this.pictureBoxPin.Name = "pictureBoxPin";
            this.pictureBoxPin.Size = new System.Drawing.Size(21, 17);
            this.pictureBoxPin.TabIndex = 31;
            this.pictureBoxPin.TabStop = false;
            this.pictureBoxPin.Visible = false;
            this.pictureBoxPin.DoubleClick += new System.EventHandler(this.pictureBoxPin_DoubleClick);
            // 
            // MonitorControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this.ClientSize = new System.Drawing.Size(659, 115);
            this.ControlBox = false;
            this.Controls.Add(this.tableMonitors);
            this.Controls.Add(this.headerPictureLeft);
            this.Controls.Add(this.sidePanel);
            this.Controls.Add(this.topPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MonitorControlForm";
            this.Opacity = 0.8D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            this._monitorContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.headerPictureLeft)).EndInit();
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableMonitors;
        private System.Windows.Forms.PictureBox headerPictureLeft;
        private System.Windows.Forms.ContextMenuStrip _monitorContextMenu;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_Refresh;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_Restart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorBeforeFullScreen;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_FullScreen;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_BorderStyle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorBeforeKeepAspect;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_KeepAspect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorBeforeAudio;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_Audio;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_Playback;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorBeforeShowHeader;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_ShowHeader;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_ShowCameraName;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_ShowIndicator;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_ShowFramerate;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Panel sidePanel;
        private System.Windows.Forms.PictureBox pictureBoxPin;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorBeforeViewItems;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_ResetView;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_SaveView;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_SendEmptyView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeperatorAfterSendView;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_RestoreView;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem_CloseView;
    }
}
