namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    partial class ControlRoomViewPropertiesUserControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageFIleDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._BtnUp = new System.Windows.Forms.Button();
            this._BtnDown = new System.Windows.Forms.Button();
            this._LblMonitorIconSize = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._SliderMonitorSize = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.btnConfigureMonitor = new System.Windows.Forms.Button();
            this.chkUseStatusAPI = new System.Windows.Forms.CheckBox();
            this._selectionTreeView = new System.Windows.Forms.TreeView();
            this.lblIconsSize = new System.Windows.Forms.Label();
            this.lblBiggerIconSize = new System.Windows.Forms.Label();
            this._SliderIconSize = new System.Windows.Forms.TrackBar();
            this.btnCreateViewpoints = new System.Windows.Forms.Button();
            this._BtnImportConfig = new System.Windows.Forms.Button();
            this.btnChangeMap = new System.Windows.Forms.Button();
            this.lblMs = new System.Windows.Forms.Label();
            this._BtnExportConfig = new System.Windows.Forms.Button();
            this.lblSmallerIconSize = new System.Windows.Forms.Label();
            this._ChkShowItemLabel = new System.Windows.Forms.CheckBox();
            this.lblStatusRequestInterval = new System.Windows.Forms.Label();
            this.txtStatusInterval = new System.Windows.Forms.TextBox();
            this.mapConfig = new System.Windows.Forms.Label();
            this.btnDelMap = new System.Windows.Forms.Button();
            this.chkUseConnectivity = new System.Windows.Forms.CheckBox();
            this.dragDevicesLabel = new System.Windows.Forms.Label();
            this.mapTreeView = new System.Windows.Forms.TreeView();
            this.btnAddMap = new System.Windows.Forms.Button();
            this.btnCreateScenario = new System.Windows.Forms.Button();
            this.btnToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._SliderMonitorSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._SliderIconSize)).BeginInit();
            this.SuspendLayout();
            // 
            // imageFIleDialog
            // 
            this.imageFIleDialog.Filter = "All Graphics Types|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff|BMP|*.bmp|GIF|*.gif|JPG|*.jpg;*.jpeg|PNG|*.png|TIFF|*.tif;*.tiff";
            this.imageFIleDialog.RestoreDirectory = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this._BtnUp);
            this.groupBox1.Controls.Add(this._BtnDown);
            this.groupBox1.Controls.Add(this._LblMonitorIconSize);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._SliderMonitorSize);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.btnConfigureMonitor);
            this.groupBox1.Controls.Add(this.chkUseStatusAPI);
            this.groupBox1.Controls.Add(this._selectionTreeView);
            this.groupBox1.Controls.Add(this.lblIconsSize);
            this.groupBox1.Controls.Add(this.lblBiggerIconSize);
            this.groupBox1.Controls.Add(this._SliderIconSize);
            this.groupBox1.Controls.Add(this.btnCreateViewpoints);
            this.groupBox1.Controls.Add(this._BtnImportConfig);
            this.groupBox1.Controls.Add(this.btnChangeMap);
            this.groupBox1.Controls.Add(this.lblMs);
            this.groupBox1.Controls.Add(this._BtnExportConfig);
            this.groupBox1.Controls.Add(this.lblSmallerIconSize);
            this.groupBox1.Controls.Add(this._ChkShowItemLabel);
            this.groupBox1.Controls.Add(this.lblStatusRequestInterval);
            this.groupBox1.Controls.Add(this.txtStatusInterval);
            this.groupBox1.Controls.Add(this.mapConfig);
            this.groupBox1.Controls.Add(this.btnDelMap);
            this.groupBox1.Controls.Add(this.chkUseConnectivity);
            this.groupBox1.Controls.Add(this.dragDevicesLabel);
            this.groupBox1.Controls.Add(this.mapTreeView);
            this.groupBox1.Controls.Add(this.btnAddMap);
            this.groupBox1.Controls.Add(this.btnCreateScenario);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(326, 890);
            this.groupBox1.TabIndex = 87;
            this.groupBox1.TabStop = false;
            // 
            // _BtnUp
            // 
            this._BtnUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._BtnUp.Font = new System.Drawing.Font("Wingdings 3", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this._BtnUp.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.arrow_up;
            this._BtnUp.Location = new System.Drawing.Point(32, 108);
            this._BtnUp.Name = "_BtnUp";
            this._BtnUp.Size = new System.Drawing.Size(25, 20);
            this._BtnUp.TabIndex = 91;
            this._BtnUp.UseVisualStyleBackColor = false;
            this._BtnUp.Click += new System.EventHandler(this._BtnUp_Click);
            // 
            // _BtnDown
            // 
            this._BtnDown.Font = new System.Drawing.Font("Wingdings 3", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this._BtnDown.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.arrow_down;
            this._BtnDown.Location = new System.Drawing.Point(4, 108);
            this._BtnDown.Name = "_BtnDown";
            this._BtnDown.Size = new System.Drawing.Size(25, 20);
            this._BtnDown.TabIndex = 90;
            this._BtnDown.UseVisualStyleBackColor = false;
            this._BtnDown.Click += new System.EventHandler(this._BtnDown_Click);
            // 
            // _LblMonitorIconSize
            // 
            this._LblMonitorIconSize.AutoSize = true;
            this._LblMonitorIconSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._LblMonitorIconSize.Location = new System.Drawing.Point(6, 56);
            this._LblMonitorIconSize.Name = "_LblMonitorIconSize";
            this._LblMonitorIconSize.Size = new System.Drawing.Size(127, 13);
            this._LblMonitorIconSize.TabIndex = 87;
            this._LblMonitorIconSize.Text = "Size of the Monitor Icons:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(298, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(21, 24);
            this.label2.TabIndex = 89;
            this.label2.Text = "+";
            // 
            // _SliderMonitorSize
            // 
            this._SliderMonitorSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._SliderMonitorSize.AutoSize = false;
            this._SliderMonitorSize.BackColor = System.Drawing.Color.Azure;
            this._SliderMonitorSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._SliderMonitorSize.Location = new System.Drawing.Point(209, 50);
            this._SliderMonitorSize.Maximum = 25;
            this._SliderMonitorSize.Minimum = 8;
            this._SliderMonitorSize.Name = "_SliderMonitorSize";
            this._SliderMonitorSize.Size = new System.Drawing.Size(86, 25);
            this._SliderMonitorSize.SmallChange = 2;
            this._SliderMonitorSize.TabIndex = 86;
            this._SliderMonitorSize.TickFrequency = 2;
            this._SliderMonitorSize.Value = 12;
            this._SliderMonitorSize.ValueChanged += new System.EventHandler(this._SliderMonitorSize_ValueChanged);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(187, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 24);
            this.label3.TabIndex = 88;
            this.label3.Text = "-";
            // 
            // btnConfigureMonitor
            // 
            this.btnConfigureMonitor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfigureMonitor.BackColor = System.Drawing.Color.Transparent;
            this.btnConfigureMonitor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnConfigureMonitor.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monitor;
            this.btnConfigureMonitor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnConfigureMonitor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnConfigureMonitor.Location = new System.Drawing.Point(3, 19);
            this.btnConfigureMonitor.Name = "btnConfigureMonitor";
            this.btnConfigureMonitor.Size = new System.Drawing.Size(320, 25);
            this.btnConfigureMonitor.TabIndex = 72;
            this.btnConfigureMonitor.Text = "Monitor configuration";
            this.btnConfigureMonitor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnConfigureMonitor.UseVisualStyleBackColor = false;
            this.btnConfigureMonitor.Click += new System.EventHandler(this.btnConfigureMonitor_Click);
            // 
            // chkUseStatusAPI
            // 
            this.chkUseStatusAPI.AutoSize = true;
            this.chkUseStatusAPI.Checked = true;
            this.chkUseStatusAPI.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseStatusAPI.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkUseStatusAPI.Location = new System.Drawing.Point(13, 731);
            this.chkUseStatusAPI.Name = "chkUseStatusAPI";
            this.chkUseStatusAPI.Size = new System.Drawing.Size(227, 17);
            this.chkUseStatusAPI.TabIndex = 78;
            this.chkUseStatusAPI.Text = "Use Status indication on MAP (XPCO only)";
            this.chkUseStatusAPI.UseVisualStyleBackColor = true;
            this.chkUseStatusAPI.Click += new System.EventHandler(this.chkUseStatusAPI_CheckedChanged);
            // 
            // _selectionTreeView
            // 
            this._selectionTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._selectionTreeView.HideSelection = false;
            this._selectionTreeView.Location = new System.Drawing.Point(3, 396);
            this._selectionTreeView.Name = "_selectionTreeView";
            this._selectionTreeView.Size = new System.Drawing.Size(318, 256);
            this._selectionTreeView.TabIndex = 64;
            this._selectionTreeView.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this._selectionTreeView_GiveFeedback);
            this._selectionTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeSelectMouseDown);
            // 
            // lblIconsSize
            // 
            this.lblIconsSize.AutoSize = true;
            this.lblIconsSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblIconsSize.Location = new System.Drawing.Point(7, 315);
            this.lblIconsSize.Name = "lblIconsSize";
            this.lblIconsSize.Size = new System.Drawing.Size(103, 13);
            this.lblIconsSize.TabIndex = 75;
            this.lblIconsSize.Text = "Size of the Monitors:";
            // 
            // lblBiggerIconSize
            // 
            this.lblBiggerIconSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBiggerIconSize.AutoSize = true;
            this.lblBiggerIconSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.lblBiggerIconSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblBiggerIconSize.Location = new System.Drawing.Point(271, 312);
            this.lblBiggerIconSize.Name = "lblBiggerIconSize";
            this.lblBiggerIconSize.Size = new System.Drawing.Size(21, 24);
            this.lblBiggerIconSize.TabIndex = 77;
            this.lblBiggerIconSize.Text = "+";
            // 
            // _SliderIconSize
            // 
            this._SliderIconSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._SliderIconSize.AutoSize = false;
            this._SliderIconSize.BackColor = System.Drawing.Color.Azure;
            this._SliderIconSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._SliderIconSize.LargeChange = 1;
            this._SliderIconSize.Location = new System.Drawing.Point(182, 312);
            this._SliderIconSize.Maximum = 4;
            this._SliderIconSize.Name = "_SliderIconSize";
            this._SliderIconSize.Size = new System.Drawing.Size(86, 25);
            this._SliderIconSize.TabIndex = 74;
            this._SliderIconSize.Value = 2;
            this._SliderIconSize.Scroll += new System.EventHandler(this._SliderIconSize_Scroll);
            // 
            // btnCreateViewpoints
            // 
            this.btnCreateViewpoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateViewpoints.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnCreateViewpoints.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.eye_16;
            this.btnCreateViewpoints.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCreateViewpoints.Location = new System.Drawing.Point(4, 658);
            this.btnCreateViewpoints.Name = "btnCreateViewpoints";
            this.btnCreateViewpoints.Size = new System.Drawing.Size(318, 25);
            this.btnCreateViewpoints.TabIndex = 71;
            this.btnCreateViewpoints.Text = "   Create Viewpoint";
            this.btnCreateViewpoints.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCreateViewpoints.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCreateViewpoints.UseVisualStyleBackColor = true;
            this.btnCreateViewpoints.Click += new System.EventHandler(this.CreateViewpoint_Click);
            // 
            // _BtnImportConfig
            // 
            this._BtnImportConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnImportConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._BtnImportConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnImportConfig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._BtnImportConfig.Location = new System.Drawing.Point(191, 848);
            this._BtnImportConfig.Name = "_BtnImportConfig";
            this._BtnImportConfig.Size = new System.Drawing.Size(116, 25);
            this._BtnImportConfig.TabIndex = 84;
            this._BtnImportConfig.Text = "  Load Config";
            this._BtnImportConfig.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._BtnImportConfig.UseVisualStyleBackColor = true;
            this._BtnImportConfig.Click += new System.EventHandler(this._BtnImportConfig_Click);
            // 
            // btnChangeMap
            // 
            this.btnChangeMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeMap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnChangeMap.BackColor = System.Drawing.Color.Transparent;
            this.btnChangeMap.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnChangeMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F);
            this.btnChangeMap.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.layer_change;
            this.btnChangeMap.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnChangeMap.Location = new System.Drawing.Point(242, 90);
            this.btnChangeMap.Name = "btnChangeMap";
            this.btnChangeMap.Size = new System.Drawing.Size(38, 38);
            this.btnChangeMap.TabIndex = 68;
            this.btnChangeMap.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnChangeMap.UseVisualStyleBackColor = false;
            this.btnChangeMap.Click += new System.EventHandler(this._ChangeMap);
            // 
            // lblMs
            // 
            this.lblMs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMs.AutoSize = true;
            this.lblMs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMs.Location = new System.Drawing.Point(259, 771);
            this.lblMs.Name = "lblMs";
            this.lblMs.Size = new System.Drawing.Size(20, 13);
            this.lblMs.TabIndex = 81;
            this.lblMs.Text = "ms";
            // 
            // _BtnExportConfig
            // 
            this._BtnExportConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._BtnExportConfig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._BtnExportConfig.Location = new System.Drawing.Point(13, 848);
            this._BtnExportConfig.Name = "_BtnExportConfig";
            this._BtnExportConfig.Size = new System.Drawing.Size(116, 25);
            this._BtnExportConfig.TabIndex = 83;
            this._BtnExportConfig.Text = "  Save Config";
            this._BtnExportConfig.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._BtnExportConfig.UseVisualStyleBackColor = false;
            this._BtnExportConfig.Click += new System.EventHandler(this._BtnExportConfig_Click);
            // 
            // lblSmallerIconSize
            // 
            this.lblSmallerIconSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSmallerIconSize.AutoSize = true;
            this.lblSmallerIconSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.lblSmallerIconSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSmallerIconSize.Location = new System.Drawing.Point(160, 310);
            this.lblSmallerIconSize.Name = "lblSmallerIconSize";
            this.lblSmallerIconSize.Size = new System.Drawing.Size(16, 24);
            this.lblSmallerIconSize.TabIndex = 76;
            this.lblSmallerIconSize.Text = "-";
            // 
            // _ChkShowItemLabel
            // 
            this._ChkShowItemLabel.Checked = true;
            this._ChkShowItemLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowItemLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._ChkShowItemLabel.Location = new System.Drawing.Point(10, 339);
            this._ChkShowItemLabel.Name = "_ChkShowItemLabel";
            this._ChkShowItemLabel.Size = new System.Drawing.Size(254, 24);
            this._ChkShowItemLabel.TabIndex = 85;
            this._ChkShowItemLabel.Text = "Show item labels";
            this._ChkShowItemLabel.UseVisualStyleBackColor = true;
            this._ChkShowItemLabel.CheckedChanged += new System.EventHandler(this._ChkShowItemLabel_CheckedChanged);
            // 
            // lblStatusRequestInterval
            // 
            this.lblStatusRequestInterval.AutoSize = true;
            this.lblStatusRequestInterval.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStatusRequestInterval.Location = new System.Drawing.Point(7, 771);
            this.lblStatusRequestInterval.Name = "lblStatusRequestInterval";
            this.lblStatusRequestInterval.Size = new System.Drawing.Size(112, 13);
            this.lblStatusRequestInterval.TabIndex = 80;
            this.lblStatusRequestInterval.Text = "Status request interval";
            // 
            // txtStatusInterval
            // 
            this.txtStatusInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatusInterval.Location = new System.Drawing.Point(205, 768);
            this.txtStatusInterval.Name = "txtStatusInterval";
            this.txtStatusInterval.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtStatusInterval.Size = new System.Drawing.Size(48, 20);
            this.txtStatusInterval.TabIndex = 79;
            this.txtStatusInterval.Text = "3000";
            this.txtStatusInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // mapConfig
            // 
            this.mapConfig.AutoSize = true;
            this.mapConfig.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mapConfig.Location = new System.Drawing.Point(6, 90);
            this.mapConfig.Name = "mapConfig";
            this.mapConfig.Size = new System.Drawing.Size(100, 13);
            this.mapConfig.TabIndex = 70;
            this.mapConfig.Text = "Map configurations:";
            // 
            // btnDelMap
            // 
            this.btnDelMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelMap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDelMap.BackColor = System.Drawing.Color.Transparent;
            this.btnDelMap.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDelMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F);
            this.btnDelMap.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.layer_del;
            this.btnDelMap.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnDelMap.Location = new System.Drawing.Point(284, 90);
            this.btnDelMap.Name = "btnDelMap";
            this.btnDelMap.Size = new System.Drawing.Size(38, 38);
            this.btnDelMap.TabIndex = 66;
            this.btnDelMap.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDelMap.UseVisualStyleBackColor = false;
            this.btnDelMap.Click += new System.EventHandler(this._DeleteMap);
            // 
            // chkUseConnectivity
            // 
            this.chkUseConnectivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkUseConnectivity.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkUseConnectivity.Location = new System.Drawing.Point(13, 796);
            this.chkUseConnectivity.Name = "chkUseConnectivity";
            this.chkUseConnectivity.Size = new System.Drawing.Size(279, 45);
            this.chkUseConnectivity.TabIndex = 82;
            this.chkUseConnectivity.Text = "Use an external Source like Smart Connectivity to control the Alarm video pop up";
            this.chkUseConnectivity.UseVisualStyleBackColor = true;
            this.chkUseConnectivity.Click += new System.EventHandler(this.chkUseConnectivity_CheckedChanged);
            // 
            // dragDevicesLabel
            // 
            this.dragDevicesLabel.AutoSize = true;
            this.dragDevicesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.dragDevicesLabel.Location = new System.Drawing.Point(3, 378);
            this.dragDevicesLabel.Name = "dragDevicesLabel";
            this.dragDevicesLabel.Size = new System.Drawing.Size(200, 13);
            this.dragDevicesLabel.TabIndex = 69;
            this.dragDevicesLabel.Text = "Drag some Devices to the selected Map:";
            // 
            // mapTreeView
            // 
            this.mapTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mapTreeView.HideSelection = false;
            this.mapTreeView.LabelEdit = true;
            this.mapTreeView.Location = new System.Drawing.Point(3, 134);
            this.mapTreeView.Name = "mapTreeView";
            this.mapTreeView.Size = new System.Drawing.Size(318, 172);
            this.mapTreeView.TabIndex = 67;
            this.mapTreeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.MapNodeEditingActivated);
            this.mapTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.MapNodeNameEdited);
            this.mapTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.MapNodeSelectedEvent);
            // 
            // btnAddMap
            // 
            this.btnAddMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddMap.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAddMap.BackColor = System.Drawing.Color.Transparent;
            this.btnAddMap.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddMap.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F);
            this.btnAddMap.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.layer_add;
            this.btnAddMap.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnAddMap.Location = new System.Drawing.Point(200, 90);
            this.btnAddMap.Name = "btnAddMap";
            this.btnAddMap.Size = new System.Drawing.Size(38, 38);
            this.btnAddMap.TabIndex = 65;
            this.btnAddMap.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddMap.UseVisualStyleBackColor = false;
            this.btnAddMap.Click += new System.EventHandler(this._AddNewMap);
            // 
            // btnCreateScenario
            // 
            this.btnCreateScenario.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreateScenario.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnCreateScenario.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.ScenarioSmall;
            this.btnCreateScenario.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCreateScenario.Location = new System.Drawing.Point(3, 689);
            this.btnCreateScenario.Name = "btnCreateScenario";
            this.btnCreateScenario.Size = new System.Drawing.Size(318, 25);
            this.btnCreateScenario.TabIndex = 73;
            this.btnCreateScenario.Text = "   Create scenario";
            this.btnCreateScenario.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCreateScenario.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCreateScenario.UseVisualStyleBackColor = true;
            this.btnCreateScenario.Click += new System.EventHandler(this.btnCreateScenario_Click);
            // 
            // btnToolTip
            // 
            this.btnToolTip.AutoPopDelay = 5000;
            this.btnToolTip.InitialDelay = 200;
            this.btnToolTip.ReshowDelay = 100;
            this.btnToolTip.ShowAlways = true;
            // 
            // ControlRoomViewPropertiesUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBox1);
            this.Name = "ControlRoomViewPropertiesUserControl";
            this.Size = new System.Drawing.Size(326, 890);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._SliderMonitorSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._SliderIconSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog imageFIleDialog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnConfigureMonitor;
        private System.Windows.Forms.CheckBox chkUseStatusAPI;
        private System.Windows.Forms.TreeView _selectionTreeView;
        private System.Windows.Forms.Label lblIconsSize;
        private System.Windows.Forms.Label lblBiggerIconSize;
        private System.Windows.Forms.TrackBar _SliderIconSize;
        private System.Windows.Forms.Button btnCreateViewpoints;
        private System.Windows.Forms.Button _BtnImportConfig;
        private System.Windows.Forms.Button btnChangeMap;
        private System.Windows.Forms.Label lblMs;
        private System.Windows.Forms.Button _BtnExportConfig;
        private System.Windows.Forms.Label lblSmallerIconSize;
        private System.Windows.Forms.CheckBox _ChkShowItemLabel;
        private System.Windows.Forms.Label lblStatusRequestInterval;
        private System.Windows.Forms.TextBox txtStatusInterval;
        private System.Windows.Forms.Label mapConfig;
        private System.Windows.Forms.Button btnDelMap;
        private System.Windows.Forms.CheckBox chkUseConnectivity;
        private System.Windows.Forms.Label dragDevicesLabel;
        private System.Windows.Forms.TreeView mapTreeView;
        private System.Windows.Forms.Button btnAddMap;
        private System.Windows.Forms.Button btnCreateScenario;
        private System.Windows.Forms.ToolTip btnToolTip;
        private System.Windows.Forms.Label _LblMonitorIconSize;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar _SliderMonitorSize;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _BtnUp;
        private System.Windows.Forms.Button _BtnDown;
    }
}
