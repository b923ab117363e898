/*
 * Creates and lays out the form's controls, wires their events to the handlers in the main part of
 * the class, and provides updateCulture to swap display texts for localized resources.
 */
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.Client;

namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    partial class MonitorNewGridConfigurationForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the component container, which owns the grid's context menu, before the base
        /// form.
        /// </summary>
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
        /// Builds every control, so the constructor must call it before touching any control field.
        /// The defaults it sets matter: Add starts disabled until a valid IP is typed, the port box
        /// starts at 19770, and the Smart RC box starts unticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._TxtMonitorName = new System.Windows.Forms.TextBox();
            this._LblMonitorName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._TxtIndex = new System.Windows.Forms.TextBox();
            this._BtnAdd = new System.Windows.Forms.Button();
            this._BtnCancel = new System.Windows.Forms.Button();
            this._BtnChange = new System.Windows.Forms.Button();
            this._LblVideoWallLicense = new System.Windows.Forms.Label();
            this._LblLicenseText = new System.Windows.Forms.Label();
            this._TxtJleMonitorPort = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this._TxtJleMonitorIP = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this._BtnOk = new System.Windows.Forms.Button();
            this._DataGridMonitors = new System.Windows.Forms.DataGridView();
            this._ContextMenuDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._BtnSystemScreenSearch = new System.Windows.Forms.Button();
            this._ChkHideUnauthorized = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._ChkEnableRemotePreview = new System.Windows.Forms.CheckBox();
            this._ChkEnableMouseControl = new System.Windows.Forms.CheckBox();
            this._ChkAuth = new System.Windows.Forms.CheckBox();
            this._TxtUser = new System.Windows.Forms.TextBox();
            this._LblUser = new System.Windows.Forms.Label();
            this._TxtPassword = new System.Windows.Forms.TextBox();
            this._LblPassword = new System.Windows.Forms.Label();
            this._chk_isSsl = new System.Windows.Forms.CheckBox();
            this._LblMonitorNbr = new System.Windows.Forms.Label();
            this._ChkIsSmartRC = new System.Windows.Forms.CheckBox();
            this._NumMonId = new System.Windows.Forms.NumericUpDown();
            this._TxtIndexRow = new System.Windows.Forms.TextBox();
            this._LblColumn = new System.Windows.Forms.Label();
            this._LblRow = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._LblPlaybackLast = new System.Windows.Forms.Label();
            this._TxtPlaybackSeconds = new System.Windows.Forms.TextBox();
            this._ChkAudioOnOff = new System.Windows.Forms.CheckBox();
            this._ChkSwitchKeepAspect = new System.Windows.Forms.CheckBox();
            this._ChkShowFPS = new System.Windows.Forms.CheckBox();
            this._ChkSwitchFrameBorder = new System.Windows.Forms.CheckBox();
            this._ChkShowIndicator = new System.Windows.Forms.CheckBox();
            this._ChkSwitchFullScreen = new System.Windows.Forms.CheckBox();
            this._ChkShowCamName = new System.Windows.Forms.CheckBox();
            this._ChkShowHeader = new System.Windows.Forms.CheckBox();
            this._ChkAllowRelocation = new System.Windows.Forms.CheckBox();
            this._ChkShowMonitorsAlways = new System.Windows.Forms.CheckBox();
            this._BtnActivateLicense = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._DataGridMonitors)).BeginInit();
            this._ContextMenuDataGrid.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumMonId)).BeginInit();
            this.SuspendLayout();
            // 
            // _TxtMonitorName
            // 
            this._TxtMonitorName.Location = new System.Drawing.Point(77, 46);
            this._TxtMonitorName.Name = "_TxtMonitorName";
            this._TxtMonitorName.Size = new System.Drawing.Size(107, 20);
            this._TxtMonitorName.TabIndex = 2;
            // 
            // _LblMonitorName
            // 
            this._LblMonitorName.BackColor = System.Drawing.Color.Transparent;
            this._LblMonitorName.Location = new System.Drawing.Point(16, 50);
            this._LblMonitorName.Name = "_LblMonitorName";
            this._LblMonitorName.Size = new System.Drawing.Size(55, 14);
            this._LblMonitorName.TabIndex = 5;
            this._LblMonitorName.Text = "Name:";
            this._LblMonitorName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(683, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Index:";
            // 
            // _TxtIndex
            // 
            this._TxtIndex.Location = new System.Drawing.Point(772, 45);
            this._TxtIndex.Name = "_TxtIndex";
            this._TxtIndex.Size = new System.Drawing.Size(36, 20);
            this._TxtIndex.TabIndex = 7;
            // 
            // _BtnAdd
            // 
            this._BtnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnAdd.Enabled = false;
            this._BtnAdd.Location = new System.Drawing.Point(620, 211);
            this._BtnAdd.Name = "_BtnAdd";
            this._BtnAdd.Size = new System.Drawing.Size(191, 25);
            this._BtnAdd.TabIndex = 9;
            this._BtnAdd.Text = "Add new Monitor";
            this._BtnAdd.UseVisualStyleBackColor = true;
            this._BtnAdd.Click += new System.EventHandler(this._BtnAdd_Click);
            // 
            // _BtnCancel
            // 
            this._BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._BtnCancel.Location = new System.Drawing.Point(677, 578);
            this._BtnCancel.Name = "_BtnCancel";
            this._BtnCancel.Size = new System.Drawing.Size(75, 23);
            this._BtnCancel.TabIndex = 12;
            this._BtnCancel.Text = "Cancel";
            this._BtnCancel.UseVisualStyleBackColor = true;
            this._BtnCancel.Click += new System.EventHandler(this._BtnCancel_Click);
            // 
            // _BtnChange
            // 
            this._BtnChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnChange.Location = new System.Drawing.Point(423, 211);
            this._BtnChange.Name = "_BtnChange";
            this._BtnChange.Size = new System.Drawing.Size(191, 25);
            this._BtnChange.TabIndex = 8;
            this._BtnChange.Text = "Change selected";
            this._BtnChange.UseVisualStyleBackColor = true;
            this._BtnChange.Click += new System.EventHandler(this._BtnChange_Click);
            // 
            // _LblVideoWallLicense
            // 
            this._LblVideoWallLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LblVideoWallLicense.AutoSize = true;
            this._LblVideoWallLicense.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblVideoWallLicense.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this._LblVideoWallLicense.Location = new System.Drawing.Point(205, 583);
            this._LblVideoWallLicense.Name = "_LblVideoWallLicense";
            this._LblVideoWallLicense.Size = new System.Drawing.Size(111, 13);
            this._LblVideoWallLicense.TabIndex = 24;
            this._LblVideoWallLicense.Text = "0 free (0 used / 0)";
            // 
            // _LblLicenseText
            // 
            this._LblLicenseText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LblLicenseText.AutoSize = true;
            this._LblLicenseText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblLicenseText.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this._LblLicenseText.Location = new System.Drawing.Point(12, 583);
            this._LblLicenseText.Name = "_LblLicenseText";
            this._LblLicenseText.Size = new System.Drawing.Size(158, 13);
            this._LblLicenseText.TabIndex = 23;
            this._LblLicenseText.Text = "Smart X-Display Licenses: ";
            // 
            // _TxtJleMonitorPort
            // 
            this._TxtJleMonitorPort.Location = new System.Drawing.Point(479, 44);
            this._TxtJleMonitorPort.Name = "_TxtJleMonitorPort";
            this._TxtJleMonitorPort.Size = new System.Drawing.Size(48, 20);
            this._TxtJleMonitorPort.TabIndex = 4;
            this._TxtJleMonitorPort.Text = "19770";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(406, 43);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(67, 21);
            this.label11.TabIndex = 2;
            this.label11.Text = "Port / Id:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _TxtJleMonitorIP
            // 
            this._TxtJleMonitorIP.Location = new System.Drawing.Point(309, 44);
            this._TxtJleMonitorIP.Name = "_TxtJleMonitorIP";
            this._TxtJleMonitorIP.Size = new System.Drawing.Size(91, 20);
            this._TxtJleMonitorIP.TabIndex = 3;
            this._TxtJleMonitorIP.TextChanged += new System.EventHandler(this._TxtJleMonitorIP_TextChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(190, 48);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(113, 15);
            this.label12.TabIndex = 0;
            this.label12.Text = "Smart Display IP:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _BtnOk
            // 
            this._BtnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._BtnOk.Location = new System.Drawing.Point(758, 578);
            this._BtnOk.Name = "_BtnOk";
            this._BtnOk.Size = new System.Drawing.Size(75, 23);
            this._BtnOk.TabIndex = 14;
            this._BtnOk.Text = "OK";
            this._BtnOk.UseVisualStyleBackColor = true;
            this._BtnOk.Click += new System.EventHandler(this._BtnOk_Click);
            // 
            // _DataGridMonitors
            // 
            this._DataGridMonitors.AllowUserToDeleteRows = false;
            this._DataGridMonitors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._DataGridMonitors.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._DataGridMonitors.BackgroundColor = System.Drawing.Color.LightGray;
            this._DataGridMonitors.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._DataGridMonitors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._DataGridMonitors.ContextMenuStrip = this._ContextMenuDataGrid;
            this._DataGridMonitors.GridColor = System.Drawing.Color.LightGray;
            this._DataGridMonitors.Location = new System.Drawing.Point(12, 12);
            this._DataGridMonitors.MultiSelect = false;
            this._DataGridMonitors.Name = "_DataGridMonitors";
            this._DataGridMonitors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._DataGridMonitors.Size = new System.Drawing.Size(820, 254);
            this._DataGridMonitors.TabIndex = 15;
            this._DataGridMonitors.SelectionChanged += new System.EventHandler(this._DataGridMonitors_SelectionChanged);
            this._DataGridMonitors.KeyUp += new System.Windows.Forms.KeyEventHandler(this._DataGridMonitors_KeyUp);
            // 
            // _ContextMenuDataGrid
            // 
            this._ContextMenuDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this._ContextMenuDataGrid.Name = "_ContextMenuDataGrid";
            this._ContextMenuDataGrid.Size = new System.Drawing.Size(108, 26);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // _BtnSystemScreenSearch
            // 
            this._BtnSystemScreenSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnSystemScreenSearch.Location = new System.Drawing.Point(659, 272);
            this._BtnSystemScreenSearch.Name = "_BtnSystemScreenSearch";
            this._BtnSystemScreenSearch.Size = new System.Drawing.Size(172, 23);
            this._BtnSystemScreenSearch.TabIndex = 16;
            this._BtnSystemScreenSearch.Text = "Search System Screens";
            this._BtnSystemScreenSearch.UseVisualStyleBackColor = true;
            this._BtnSystemScreenSearch.Click += new System.EventHandler(this._BtnSystemScreenSearch_Click);
            // 
            // _ChkHideUnauthorized
            // 
            this._ChkHideUnauthorized.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkHideUnauthorized.BackColor = System.Drawing.Color.Transparent;
            this._ChkHideUnauthorized.Location = new System.Drawing.Point(26, 275);
            this._ChkHideUnauthorized.Name = "_ChkHideUnauthorized";
            this._ChkHideUnauthorized.Size = new System.Drawing.Size(262, 19);
            this._ChkHideUnauthorized.TabIndex = 17;
            this._ChkHideUnauthorized.Text = "Hide unauthorized Monitors";
            this._ChkHideUnauthorized.UseVisualStyleBackColor = false;
            this._ChkHideUnauthorized.CheckedChanged += new System.EventHandler(this._ChkHideUnauthorized_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this._ChkEnableRemotePreview);
            this.groupBox1.Controls.Add(this._ChkEnableMouseControl);
            this.groupBox1.Controls.Add(this._ChkAuth);
            this.groupBox1.Controls.Add(this._TxtUser);
            this.groupBox1.Controls.Add(this._LblUser);
            this.groupBox1.Controls.Add(this._TxtPassword);
            this.groupBox1.Controls.Add(this._LblPassword);
            this.groupBox1.Controls.Add(this._chk_isSsl);
            this.groupBox1.Controls.Add(this._LblMonitorNbr);
            this.groupBox1.Controls.Add(this._ChkIsSmartRC);
            this.groupBox1.Controls.Add(this._NumMonId);
            this.groupBox1.Controls.Add(this._TxtIndexRow);
            this.groupBox1.Controls.Add(this._TxtIndex);
            this.groupBox1.Controls.Add(this._LblColumn);
            this.groupBox1.Controls.Add(this._LblRow);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._LblPlaybackLast);
            this.groupBox1.Controls.Add(this._TxtPlaybackSeconds);
            this.groupBox1.Controls.Add(this._ChkAudioOnOff);
            this.groupBox1.Controls.Add(this._ChkSwitchKeepAspect);
            this.groupBox1.Controls.Add(this._ChkShowFPS);
            this.groupBox1.Controls.Add(this._ChkSwitchFrameBorder);
            this.groupBox1.Controls.Add(this._ChkShowIndicator);
            this.groupBox1.Controls.Add(this._ChkSwitchFullScreen);
            this.groupBox1.Controls.Add(this._ChkShowCamName);
            this.groupBox1.Controls.Add(this._ChkShowHeader);
            this.groupBox1.Controls.Add(this._TxtJleMonitorPort);
            this.groupBox1.Controls.Add(this._TxtMonitorName);
            this.groupBox1.Controls.Add(this._BtnChange);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this._LblMonitorName);
            this.groupBox1.Controls.Add(this._BtnAdd);
            this.groupBox1.Controls.Add(this._TxtJleMonitorIP);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Location = new System.Drawing.Point(10, 325);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(821, 247);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Smart RC  /  Smart X-Display: ";
            // 
            // _ChkEnableRemotePreview
            // 
            this._ChkEnableRemotePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkEnableRemotePreview.BackColor = System.Drawing.Color.Transparent;
            this._ChkEnableRemotePreview.Checked = true;
            this._ChkEnableRemotePreview.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkEnableRemotePreview.Location = new System.Drawing.Point(16, 175);
            this._ChkEnableRemotePreview.Name = "_ChkEnableRemotePreview";
            this._ChkEnableRemotePreview.Size = new System.Drawing.Size(210, 17);
            this._ChkEnableRemotePreview.TabIndex = 58;
            this._ChkEnableRemotePreview.Text = "Enable Remote Preview";
            this._ChkEnableRemotePreview.UseVisualStyleBackColor = false;
            this._ChkEnableRemotePreview.Visible = false;
            // 
            // _ChkEnableMouseControl
            // 
            this._ChkEnableMouseControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkEnableMouseControl.BackColor = System.Drawing.Color.Transparent;
            this._ChkEnableMouseControl.Checked = true;
            this._ChkEnableMouseControl.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkEnableMouseControl.Location = new System.Drawing.Point(16, 152);
            this._ChkEnableMouseControl.Name = "_ChkEnableMouseControl";
            this._ChkEnableMouseControl.Size = new System.Drawing.Size(210, 17);
            this._ChkEnableMouseControl.TabIndex = 57;
            this._ChkEnableMouseControl.Text = "Enable Mouse/Keyboard Control";
            this._ChkEnableMouseControl.UseVisualStyleBackColor = false;
            this._ChkEnableMouseControl.Visible = false;
            // 
            // _ChkAuth
            // 
            this._ChkAuth.BackColor = System.Drawing.Color.Transparent;
            this._ChkAuth.Location = new System.Drawing.Point(77, 72);
            this._ChkAuth.Name = "_ChkAuth";
            this._ChkAuth.Size = new System.Drawing.Size(127, 20);
            this._ChkAuth.TabIndex = 56;
            this._ChkAuth.Text = "Authorization";
            this._ChkAuth.UseVisualStyleBackColor = false;
            // 
            // _TxtUser
            // 
            this._TxtUser.Location = new System.Drawing.Point(309, 70);
            this._TxtUser.Name = "_TxtUser";
            this._TxtUser.Size = new System.Drawing.Size(91, 20);
            this._TxtUser.TabIndex = 53;
            // 
            // _LblUser
            // 
            this._LblUser.AutoSize = true;
            this._LblUser.BackColor = System.Drawing.Color.Transparent;
            this._LblUser.Location = new System.Drawing.Point(239, 74);
            this._LblUser.Name = "_LblUser";
            this._LblUser.Size = new System.Drawing.Size(63, 13);
            this._LblUser.TabIndex = 55;
            this._LblUser.Text = "User Name:";
            // 
            // _TxtPassword
            // 
            this._TxtPassword.Location = new System.Drawing.Point(479, 70);
            this._TxtPassword.Name = "_TxtPassword";
            this._TxtPassword.PasswordChar = '*';
            this._TxtPassword.Size = new System.Drawing.Size(96, 20);
            this._TxtPassword.TabIndex = 54;
            // 
            // _LblPassword
            // 
            this._LblPassword.AutoSize = true;
            this._LblPassword.Location = new System.Drawing.Point(417, 74);
            this._LblPassword.Name = "_LblPassword";
            this._LblPassword.Size = new System.Drawing.Size(56, 13);
            this._LblPassword.TabIndex = 52;
            this._LblPassword.Text = "Password:";
            // 
            // _chk_isSsl
            // 
            this._chk_isSsl.BackColor = System.Drawing.Color.Transparent;
            this._chk_isSsl.Location = new System.Drawing.Point(309, 19);
            this._chk_isSsl.Name = "_chk_isSsl";
            this._chk_isSsl.Size = new System.Drawing.Size(209, 16);
            this._chk_isSsl.TabIndex = 46;
            this._chk_isSsl.Text = "use SSL";
            this._chk_isSsl.UseVisualStyleBackColor = false;
            // 
            // _LblMonitorNbr
            // 
            this._LblMonitorNbr.BackColor = System.Drawing.Color.Transparent;
            this._LblMonitorNbr.Location = new System.Drawing.Point(533, 45);
            this._LblMonitorNbr.Name = "_LblMonitorNbr";
            this._LblMonitorNbr.Size = new System.Drawing.Size(90, 19);
            this._LblMonitorNbr.TabIndex = 45;
            this._LblMonitorNbr.Text = "Monitor Nbr:";
            this._LblMonitorNbr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _ChkIsSmartRC
            // 
            this._ChkIsSmartRC.BackColor = System.Drawing.Color.Transparent;
            this._ChkIsSmartRC.Location = new System.Drawing.Point(16, 19);
            this._ChkIsSmartRC.Name = "_ChkIsSmartRC";
            this._ChkIsSmartRC.Size = new System.Drawing.Size(287, 16);
            this._ChkIsSmartRC.TabIndex = 44;
            this._ChkIsSmartRC.Text = "Is Smart RC / not Smart X-Display";
            this._ChkIsSmartRC.UseVisualStyleBackColor = false;
            this._ChkIsSmartRC.CheckedChanged += new System.EventHandler(this._ChkIsSmartRC_CheckedChanged);
            // 
            // _NumMonId
            // 
            this._NumMonId.Location = new System.Drawing.Point(632, 45);
            this._NumMonId.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._NumMonId.Name = "_NumMonId";
            this._NumMonId.Size = new System.Drawing.Size(35, 20);
            this._NumMonId.TabIndex = 5;
            // 
            // _TxtIndexRow
            // 
            this._TxtIndexRow.Location = new System.Drawing.Point(725, 45);
            this._TxtIndexRow.Name = "_TxtIndexRow";
            this._TxtIndexRow.Size = new System.Drawing.Size(36, 20);
            this._TxtIndexRow.TabIndex = 6;
            // 
            // _LblColumn
            // 
            this._LblColumn.BackColor = System.Drawing.Color.Transparent;
            this._LblColumn.Location = new System.Drawing.Point(766, 29);
            this._LblColumn.Name = "_LblColumn";
            this._LblColumn.Size = new System.Drawing.Size(49, 13);
            this._LblColumn.TabIndex = 43;
            this._LblColumn.Text = "Column";
            // 
            // _LblRow
            // 
            this._LblRow.BackColor = System.Drawing.Color.Transparent;
            this._LblRow.Location = new System.Drawing.Point(721, 29);
            this._LblRow.Name = "_LblRow";
            this._LblRow.Size = new System.Drawing.Size(39, 13);
            this._LblRow.TabIndex = 42;
            this._LblRow.Text = "Row";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(617, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 13);
            this.label3.TabIndex = 40;
            this.label3.Text = "sec. [0 = disabled]";
            // 
            // _LblPlaybackLast
            // 
            this._LblPlaybackLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LblPlaybackLast.BackColor = System.Drawing.Color.Transparent;
            this._LblPlaybackLast.Location = new System.Drawing.Point(430, 130);
            this._LblPlaybackLast.Name = "_LblPlaybackLast";
            this._LblPlaybackLast.Size = new System.Drawing.Size(129, 16);
            this._LblPlaybackLast.TabIndex = 39;
            this._LblPlaybackLast.Text = "Playback last ";
            this._LblPlaybackLast.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _TxtPlaybackSeconds
            // 
            this._TxtPlaybackSeconds.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._TxtPlaybackSeconds.Location = new System.Drawing.Point(565, 127);
            this._TxtPlaybackSeconds.Name = "_TxtPlaybackSeconds";
            this._TxtPlaybackSeconds.Size = new System.Drawing.Size(36, 20);
            this._TxtPlaybackSeconds.TabIndex = 38;
            this._TxtPlaybackSeconds.Text = "0";
            // 
            // _ChkAudioOnOff
            // 
            this._ChkAudioOnOff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkAudioOnOff.BackColor = System.Drawing.Color.Transparent;
            this._ChkAudioOnOff.Location = new System.Drawing.Point(486, 152);
            this._ChkAudioOnOff.Name = "_ChkAudioOnOff";
            this._ChkAudioOnOff.Size = new System.Drawing.Size(226, 17);
            this._ChkAudioOnOff.TabIndex = 37;
            this._ChkAudioOnOff.Text = "Audio On/Off";
            this._ChkAudioOnOff.UseVisualStyleBackColor = false;
            // 
            // _ChkSwitchKeepAspect
            // 
            this._ChkSwitchKeepAspect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkSwitchKeepAspect.BackColor = System.Drawing.Color.Transparent;
            this._ChkSwitchKeepAspect.Checked = true;
            this._ChkSwitchKeepAspect.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkSwitchKeepAspect.Location = new System.Drawing.Point(16, 174);
            this._ChkSwitchKeepAspect.Name = "_ChkSwitchKeepAspect";
            this._ChkSwitchKeepAspect.Size = new System.Drawing.Size(210, 17);
            this._ChkSwitchKeepAspect.TabIndex = 36;
            this._ChkSwitchKeepAspect.Text = "Keep Aspect";
            this._ChkSwitchKeepAspect.UseVisualStyleBackColor = false;
            // 
            // _ChkShowFPS
            // 
            this._ChkShowFPS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkShowFPS.BackColor = System.Drawing.Color.Transparent;
            this._ChkShowFPS.Checked = true;
            this._ChkShowFPS.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowFPS.Location = new System.Drawing.Point(242, 198);
            this._ChkShowFPS.Name = "_ChkShowFPS";
            this._ChkShowFPS.Size = new System.Drawing.Size(170, 17);
            this._ChkShowFPS.TabIndex = 35;
            this._ChkShowFPS.Text = "Show FPS";
            this._ChkShowFPS.UseVisualStyleBackColor = false;
            // 
            // _ChkSwitchFrameBorder
            // 
            this._ChkSwitchFrameBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkSwitchFrameBorder.BackColor = System.Drawing.Color.Transparent;
            this._ChkSwitchFrameBorder.Checked = true;
            this._ChkSwitchFrameBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkSwitchFrameBorder.Location = new System.Drawing.Point(16, 152);
            this._ChkSwitchFrameBorder.Name = "_ChkSwitchFrameBorder";
            this._ChkSwitchFrameBorder.Size = new System.Drawing.Size(210, 17);
            this._ChkSwitchFrameBorder.TabIndex = 34;
            this._ChkSwitchFrameBorder.Text = "Switch Application Border";
            this._ChkSwitchFrameBorder.UseVisualStyleBackColor = false;
            // 
            // _ChkShowIndicator
            // 
            this._ChkShowIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkShowIndicator.BackColor = System.Drawing.Color.Transparent;
            this._ChkShowIndicator.Checked = true;
            this._ChkShowIndicator.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowIndicator.Location = new System.Drawing.Point(242, 175);
            this._ChkShowIndicator.Name = "_ChkShowIndicator";
            this._ChkShowIndicator.Size = new System.Drawing.Size(210, 17);
            this._ChkShowIndicator.TabIndex = 33;
            this._ChkShowIndicator.Text = "Show Indicator";
            this._ChkShowIndicator.UseVisualStyleBackColor = false;
            // 
            // _ChkSwitchFullScreen
            // 
            this._ChkSwitchFullScreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkSwitchFullScreen.BackColor = System.Drawing.Color.Transparent;
            this._ChkSwitchFullScreen.Checked = true;
            this._ChkSwitchFullScreen.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkSwitchFullScreen.Location = new System.Drawing.Point(16, 129);
            this._ChkSwitchFullScreen.Name = "_ChkSwitchFullScreen";
            this._ChkSwitchFullScreen.Size = new System.Drawing.Size(210, 17);
            this._ChkSwitchFullScreen.TabIndex = 32;
            this._ChkSwitchFullScreen.Text = "Switch Full Screen";
            this._ChkSwitchFullScreen.UseVisualStyleBackColor = false;
            // 
            // _ChkShowCamName
            // 
            this._ChkShowCamName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkShowCamName.BackColor = System.Drawing.Color.Transparent;
            this._ChkShowCamName.Checked = true;
            this._ChkShowCamName.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowCamName.Location = new System.Drawing.Point(242, 152);
            this._ChkShowCamName.Name = "_ChkShowCamName";
            this._ChkShowCamName.Size = new System.Drawing.Size(210, 17);
            this._ChkShowCamName.TabIndex = 31;
            this._ChkShowCamName.Text = "Show Camera Name";
            this._ChkShowCamName.UseVisualStyleBackColor = false;
            // 
            // _ChkShowHeader
            // 
            this._ChkShowHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkShowHeader.BackColor = System.Drawing.Color.Transparent;
            this._ChkShowHeader.Checked = true;
            this._ChkShowHeader.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowHeader.Location = new System.Drawing.Point(242, 129);
            this._ChkShowHeader.Name = "_ChkShowHeader";
            this._ChkShowHeader.Size = new System.Drawing.Size(210, 17);
            this._ChkShowHeader.TabIndex = 26;
            this._ChkShowHeader.Text = "Show Header";
            this._ChkShowHeader.UseVisualStyleBackColor = false;
            // 
            // _ChkAllowRelocation
            // 
            this._ChkAllowRelocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkAllowRelocation.BackColor = System.Drawing.Color.Transparent;
            this._ChkAllowRelocation.Checked = true;
            this._ChkAllowRelocation.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkAllowRelocation.Location = new System.Drawing.Point(310, 275);
            this._ChkAllowRelocation.Name = "_ChkAllowRelocation";
            this._ChkAllowRelocation.Size = new System.Drawing.Size(301, 19);
            this._ChkAllowRelocation.TabIndex = 26;
            this._ChkAllowRelocation.Text = "Allow Window relocation";
            this._ChkAllowRelocation.UseVisualStyleBackColor = false;
            this._ChkAllowRelocation.CheckedChanged += new System.EventHandler(this._ChkAllowRelocation_CheckedChanged);
            // 
            // _ChkShowMonitorsAlways
            // 
            this._ChkShowMonitorsAlways.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkShowMonitorsAlways.BackColor = System.Drawing.Color.Transparent;
            this._ChkShowMonitorsAlways.Checked = true;
            this._ChkShowMonitorsAlways.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkShowMonitorsAlways.Location = new System.Drawing.Point(310, 300);
            this._ChkShowMonitorsAlways.Name = "_ChkShowMonitorsAlways";
            this._ChkShowMonitorsAlways.Size = new System.Drawing.Size(301, 19);
            this._ChkShowMonitorsAlways.TabIndex = 27;
            this._ChkShowMonitorsAlways.Text = "Show Monitors always on top";
            this._ChkShowMonitorsAlways.UseVisualStyleBackColor = false;
            // 
            // _BtnActivateLicense
            // 
            this._BtnActivateLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._BtnActivateLicense.Location = new System.Drawing.Point(402, 578);
            this._BtnActivateLicense.Name = "_BtnActivateLicense";
            this._BtnActivateLicense.Size = new System.Drawing.Size(101, 23);
            this._BtnActivateLicense.TabIndex = 28;
            this._BtnActivateLicense.Text = "Activate License";
            this._BtnActivateLicense.UseVisualStyleBackColor = true;
            this._BtnActivateLicense.Visible = false;
            this._BtnActivateLicense.Click += new System.EventHandler(this._BtnActivateLicense_Click);
            // 
            // MonitorNewGridConfigurationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(845, 613);
            this.Controls.Add(this._BtnActivateLicense);
            this.Controls.Add(this._ChkShowMonitorsAlways);
            this.Controls.Add(this._ChkAllowRelocation);
            this.Controls.Add(this._BtnOk);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._LblVideoWallLicense);
            this.Controls.Add(this._LblLicenseText);
            this.Controls.Add(this._DataGridMonitors);
            this.Controls.Add(this._BtnSystemScreenSearch);
            this.Controls.Add(this._ChkHideUnauthorized);
            this.Controls.Add(this._BtnCancel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorNewGridConfigurationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Monitor Configuration";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.VisibleChanged += new System.EventHandler(this.MontiorNewGridConfigurationForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this._DataGridMonitors)).EndInit();
            this._ContextMenuDataGrid.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumMonId)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Replaces the designer texts with resource strings; the constructor calls it after
        /// InitializeComponent. The IP label text set here is later edited by Replace in the Smart
        /// RC handler.
        /// </summary>
        private void updateCulture()
        {
            this.Text = MapContentControlResources.ConfigureMonitors;
            _LblMonitorName.Text = MapContentControlResources.MonitorConfName;
            label1.Text = MapContentControlResources.MonitorConfIndex;
            _ChkHideUnauthorized.Text = MapContentControlResources.MonitorConfHideUnauthorized;
            _BtnSystemScreenSearch.Text = MapContentControlResources.MonitorConfSearchSystemScreens;
            _LblLicenseText.Text = MapContentControlResources.MonitorConfJLELicenses;
            label11.Text = MapContentControlResources.MonitorConfJLEPort;
            label12.Text = MapContentControlResources.MonitorConfJLEIp;
            _BtnOk.Text = MapContentControlResources.gOk;
            deleteToolStripMenuItem.Text = MapContentControlResources.gDelete;
            _BtnAdd.Text = MapContentControlResources.MonitorConfAddNewMonitor;
            _BtnCancel.Text = MapContentControlResources.gCancel;
            _BtnChange.Text = MapContentControlResources.MonitorConfChangeSelectedMonitor;
            _ChkAllowRelocation.Text = MapContentControlResources.MonitorConfAllowRelocation;
            _ChkShowMonitorsAlways.Text = MapContentControlResources.MonitorConfShowAllways;
            _ChkIsSmartRC.Text = MapContentControlResources.MonitorConfIsSmartRC;
            _chk_isSsl.Text = MapContentControlResources.MonitorConfIsSSL;
            _LblPlaybackLast.Text = MapContentControlResources.MonitorPlayback;
            _LblRow.Text = MapContentControlResources.MonitorConfRow;
            _LblColumn.Text = MapContentControlResources.MonitorConfColumn;
            _LblMonitorNbr.Text = MapContentControlResources.MonitorNumber;
            _ChkSwitchFullScreen.Text = MapContentControlResources.MonitorFullScreen;
        }
    }
}
