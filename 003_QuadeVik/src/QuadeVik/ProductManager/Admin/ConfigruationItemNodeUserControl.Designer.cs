namespace QuadeVik.ProductManager.Admin
{
    partial class ConfigruationItemNodeUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridLicenses = new System.Windows.Forms.DataGridView();
            this._BtnLoadLicenseFile = new System.Windows.Forms.Button();
            this._BtnDeleteLicenses = new System.Windows.Forms.Button();
            this._FileDialogeOpenLicenseFile = new System.Windows.Forms.OpenFileDialog();
            this._TxtLogOutput = new System.Windows.Forms.RichTextBox();
            this._BtnGetPluginVersions = new System.Windows.Forms.Button();
            this._TabBrateVik = new System.Windows.Forms.TabControl();
            this._TabLicenses = new System.Windows.Forms.TabPage();
            this._LblDragNDrop = new System.Windows.Forms.Label();
            this._TabVersions = new System.Windows.Forms.TabPage();
            this._BtnOpenDownloadManagerApp = new System.Windows.Forms.Button();
            this._LblClientsOnlineCount = new System.Windows.Forms.Label();
            this._LblClientsOnline = new System.Windows.Forms.Label();
            this._DataGridVersions = new System.Windows.Forms.DataGridView();
            this.Manage = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Uninstall = new System.Windows.Forms.DataGridViewButtonColumn();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.versionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rVersionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.urlDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.productInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._LblVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLicenses)).BeginInit();
            this._TabBrateVik.SuspendLayout();
            this._TabLicenses.SuspendLayout();
            this._TabVersions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._DataGridVersions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.productInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridLicenses
            // 
            this.dataGridLicenses.AllowDrop = true;
            this.dataGridLicenses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridLicenses.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridLicenses.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridLicenses.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridLicenses.Location = new System.Drawing.Point(9, 51);
            this.dataGridLicenses.MultiSelect = false;
            this.dataGridLicenses.Name = "dataGridLicenses";
            this.dataGridLicenses.ReadOnly = true;
            this.dataGridLicenses.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridLicenses.Size = new System.Drawing.Size(942, 421);
            this.dataGridLicenses.TabIndex = 72;
            this.dataGridLicenses.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridLicenses_DragDrop);
            this.dataGridLicenses.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridLicenses_DragEnter);
            this.dataGridLicenses.DragOver += new System.Windows.Forms.DragEventHandler(this.ConfigruationItemNodeUserControl_DragOver);
            // 
            // _BtnLoadLicenseFile
            // 
            this._BtnLoadLicenseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnLoadLicenseFile.Location = new System.Drawing.Point(1147, 12);
            this._BtnLoadLicenseFile.Name = "_BtnLoadLicenseFile";
            this._BtnLoadLicenseFile.Size = new System.Drawing.Size(169, 30);
            this._BtnLoadLicenseFile.TabIndex = 73;
            this._BtnLoadLicenseFile.Text = "Load License File";
            this._BtnLoadLicenseFile.UseVisualStyleBackColor = true;
            this._BtnLoadLicenseFile.Click += new System.EventHandler(this._BtnLoadLicenseFile_Click);
            // 
            // _BtnDeleteLicenses
            // 
            this._BtnDeleteLicenses.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnDeleteLicenses.Location = new System.Drawing.Point(972, 12);
            this._BtnDeleteLicenses.Name = "_BtnDeleteLicenses";
            this._BtnDeleteLicenses.Size = new System.Drawing.Size(169, 30);
            this._BtnDeleteLicenses.TabIndex = 15;
            this._BtnDeleteLicenses.Text = "Delete Licenses";
            this._BtnDeleteLicenses.UseVisualStyleBackColor = true;
            this._BtnDeleteLicenses.Click += new System.EventHandler(this._BtnDeleteLicenses_Click);
            // 
            // _FileDialogeOpenLicenseFile
            // 
            this._FileDialogeOpenLicenseFile.DefaultExt = "*.lic";
            this._FileDialogeOpenLicenseFile.Filter = "License file (*.lic)|*.lic";
            this._FileDialogeOpenLicenseFile.Title = "Load License File";
            // 
            // _TxtLogOutput
            // 
            this._TxtLogOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._TxtLogOutput.Location = new System.Drawing.Point(972, 51);
            this._TxtLogOutput.Name = "_TxtLogOutput";
            this._TxtLogOutput.ReadOnly = true;
            this._TxtLogOutput.Size = new System.Drawing.Size(344, 421);
            this._TxtLogOutput.TabIndex = 74;
            this._TxtLogOutput.Text = "";
            // 
            // _BtnGetPluginVersions
            // 
            this._BtnGetPluginVersions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnGetPluginVersions.Location = new System.Drawing.Point(1141, 12);
            this._BtnGetPluginVersions.Name = "_BtnGetPluginVersions";
            this._BtnGetPluginVersions.Size = new System.Drawing.Size(169, 30);
            this._BtnGetPluginVersions.TabIndex = 75;
            this._BtnGetPluginVersions.Text = "Refresh Plugin Versions";
            this._BtnGetPluginVersions.UseVisualStyleBackColor = true;
            this._BtnGetPluginVersions.Click += new System.EventHandler(this._BtnGetPluginVersions_Click);
            // 
            // _TabBrateVik
            // 
            this._TabBrateVik.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._TabBrateVik.Controls.Add(this._TabLicenses);
            this._TabBrateVik.Controls.Add(this._TabVersions);
            this._TabBrateVik.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._TabBrateVik.Location = new System.Drawing.Point(24, 98);
            this._TabBrateVik.Name = "_TabBrateVik";
            this._TabBrateVik.SelectedIndex = 0;
            this._TabBrateVik.Size = new System.Drawing.Size(1333, 517);
            this._TabBrateVik.TabIndex = 76;
            // 
            // _TabLicenses
            // 
            this._TabLicenses.Controls.Add(this._LblDragNDrop);
            this._TabLicenses.Controls.Add(this._TxtLogOutput);
            this._TabLicenses.Controls.Add(this.dataGridLicenses);
            this._TabLicenses.Controls.Add(this._BtnLoadLicenseFile);
            this._TabLicenses.Controls.Add(this._BtnDeleteLicenses);
            this._TabLicenses.Location = new System.Drawing.Point(4, 25);
            this._TabLicenses.Name = "_TabLicenses";
            this._TabLicenses.Padding = new System.Windows.Forms.Padding(3);
            this._TabLicenses.Size = new System.Drawing.Size(1325, 488);
            this._TabLicenses.TabIndex = 0;
            this._TabLicenses.Text = " Licenses: ";
            this._TabLicenses.UseVisualStyleBackColor = true;
            // 
            // _LblDragNDrop
            // 
            this._LblDragNDrop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._LblDragNDrop.AutoSize = true;
            this._LblDragNDrop.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblDragNDrop.ForeColor = System.Drawing.SystemColors.GrayText;
            this._LblDragNDrop.Location = new System.Drawing.Point(545, 18);
            this._LblDragNDrop.Name = "_LblDragNDrop";
            this._LblDragNDrop.Size = new System.Drawing.Size(406, 24);
            this._LblDragNDrop.TabIndex = 75;
            this._LblDragNDrop.Text = "Drag && drop the license file here to update";
            // 
            // _TabVersions
            // 
            this._TabVersions.Controls.Add(this._BtnOpenDownloadManagerApp);
            this._TabVersions.Controls.Add(this._LblClientsOnlineCount);
            this._TabVersions.Controls.Add(this._LblClientsOnline);
            this._TabVersions.Controls.Add(this._DataGridVersions);
            this._TabVersions.Controls.Add(this._BtnGetPluginVersions);
            this._TabVersions.Location = new System.Drawing.Point(4, 25);
            this._TabVersions.Name = "_TabVersions";
            this._TabVersions.Padding = new System.Windows.Forms.Padding(3);
            this._TabVersions.Size = new System.Drawing.Size(1325, 488);
            this._TabVersions.TabIndex = 1;
            this._TabVersions.Text = "Product Installation Manager:";
            this._TabVersions.UseVisualStyleBackColor = true;
            // 
            // _BtnOpenDownloadManagerApp
            // 
            this._BtnOpenDownloadManagerApp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnOpenDownloadManagerApp.Location = new System.Drawing.Point(938, 12);
            this._BtnOpenDownloadManagerApp.Name = "_BtnOpenDownloadManagerApp";
            this._BtnOpenDownloadManagerApp.Size = new System.Drawing.Size(197, 30);
            this._BtnOpenDownloadManagerApp.TabIndex = 78;
            this._BtnOpenDownloadManagerApp.Text = "Manage Download Manager";
            this._BtnOpenDownloadManagerApp.UseVisualStyleBackColor = true;
            this._BtnOpenDownloadManagerApp.Click += new System.EventHandler(this._BtnOpenDownloadManagerApp_Click);
            // 
            // _LblClientsOnlineCount
            // 
            this._LblClientsOnlineCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblClientsOnlineCount.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this._LblClientsOnlineCount.Location = new System.Drawing.Point(15, 16);
            this._LblClientsOnlineCount.Name = "_LblClientsOnlineCount";
            this._LblClientsOnlineCount.Size = new System.Drawing.Size(55, 20);
            this._LblClientsOnlineCount.TabIndex = 77;
            this._LblClientsOnlineCount.Text = "0";
            this._LblClientsOnlineCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _LblClientsOnline
            // 
            this._LblClientsOnline.AutoSize = true;
            this._LblClientsOnline.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblClientsOnline.ForeColor = System.Drawing.SystemColors.GrayText;
            this._LblClientsOnline.Location = new System.Drawing.Point(67, 16);
            this._LblClientsOnline.Name = "_LblClientsOnline";
            this._LblClientsOnline.Size = new System.Drawing.Size(534, 20);
            this._LblClientsOnline.TabIndex = 76;
            this._LblClientsOnline.Text = "Running Clients with BrateVik Product Manager responding";
            // 
            // _DataGridVersions
            // 
            this._DataGridVersions.AllowDrop = true;
            this._DataGridVersions.AllowUserToAddRows = false;
            this._DataGridVersions.AllowUserToDeleteRows = false;
            this._DataGridVersions.AllowUserToResizeColumns = false;
            this._DataGridVersions.AllowUserToResizeRows = false;
            this._DataGridVersions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._DataGridVersions.AutoGenerateColumns = false;
            this._DataGridVersions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._DataGridVersions.BackgroundColor = System.Drawing.SystemColors.Control;
            this._DataGridVersions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._DataGridVersions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.versionDataGridViewTextBoxColumn,
            this.rVersionDataGridViewTextBoxColumn,
            this.urlDataGridViewTextBoxColumn,
            this.Manage,
            this.Uninstall});
            this._DataGridVersions.DataSource = this.productInfoBindingSource;
            this._DataGridVersions.Location = new System.Drawing.Point(15, 50);
            this._DataGridVersions.MultiSelect = false;
            this._DataGridVersions.Name = "_DataGridVersions";
            this._DataGridVersions.ReadOnly = true;
            this._DataGridVersions.RowHeadersVisible = false;
            this._DataGridVersions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._DataGridVersions.Size = new System.Drawing.Size(1295, 420);
            this._DataGridVersions.TabIndex = 73;
            this._DataGridVersions.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._DataGridVersions_CellContentClick);
            this._DataGridVersions.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this._DataGridVersions_CellFormatting);
            // 
            // Manage
            // 
            this.Manage.FillWeight = 3F;
            this.Manage.HeaderText = "Install";
            this.Manage.Name = "Manage";
            this.Manage.ReadOnly = true;
            this.Manage.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Manage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Manage.Text = "Install";
            this.Manage.UseColumnTextForButtonValue = true;
            // 
            // Uninstall
            // 
            this.Uninstall.FillWeight = 3F;
            this.Uninstall.HeaderText = "Uninstall";
            this.Uninstall.Name = "Uninstall";
            this.Uninstall.ReadOnly = true;
            this.Uninstall.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Uninstall.Text = "Uninstall";
            this.Uninstall.UseColumnTextForButtonValue = true;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = global::QuadeVik.SmartProductManager.Properties.Resources.mid_BrateVik;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox2.Location = new System.Drawing.Point(24, 37);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(275, 43);
            this.pictureBox2.TabIndex = 71;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = global::QuadeVik.SmartProductManager.Properties.Resources.smart_lic_big;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Location = new System.Drawing.Point(1263, 21);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(87, 80);
            this.pictureBox1.TabIndex = 77;
            this.pictureBox1.TabStop = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "Software Package";
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.FillWeight = 5F;
            this.nameDataGridViewTextBoxColumn.HeaderText = "Product Name:";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // versionDataGridViewTextBoxColumn
            // 
            this.versionDataGridViewTextBoxColumn.DataPropertyName = "Version";
            this.versionDataGridViewTextBoxColumn.FillWeight = 3F;
            this.versionDataGridViewTextBoxColumn.HeaderText = "Version:";
            this.versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
            this.versionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // rVersionDataGridViewTextBoxColumn
            // 
            this.rVersionDataGridViewTextBoxColumn.DataPropertyName = "RVersion";
            this.rVersionDataGridViewTextBoxColumn.FillWeight = 3F;
            this.rVersionDataGridViewTextBoxColumn.HeaderText = "Release:";
            this.rVersionDataGridViewTextBoxColumn.Name = "rVersionDataGridViewTextBoxColumn";
            this.rVersionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // urlDataGridViewTextBoxColumn
            // 
            this.urlDataGridViewTextBoxColumn.DataPropertyName = "Url";
            this.urlDataGridViewTextBoxColumn.FillWeight = 25F;
            this.urlDataGridViewTextBoxColumn.HeaderText = "Link on Download Manager Page:";
            this.urlDataGridViewTextBoxColumn.Name = "urlDataGridViewTextBoxColumn";
            this.urlDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // productInfoBindingSource
            // 
            this.productInfoBindingSource.DataSource = typeof(DalvoLia.ProductInfo);
            // 
            // _LblVersion
            // 
            this._LblVersion.AutoSize = true;
            this._LblVersion.Location = new System.Drawing.Point(21, 12);
            this._LblVersion.Name = "_LblVersion";
            this._LblVersion.Size = new System.Drawing.Size(81, 13);
            this._LblVersion.TabIndex = 78;
            this._LblVersion.Text = "Version: 1.6.0.1";
            // 
            // ConfigruationItemNodeUserControl
            // 
            this.AllowDrop = true;
            this.Controls.Add(this._LblVersion);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._TabBrateVik);
            this.Controls.Add(this.pictureBox2);
            this.Name = "ConfigruationItemNodeUserControl";
            this.Size = new System.Drawing.Size(1371, 631);
            this.VisibleChanged += new System.EventHandler(this.ConfigruationItemNodeUserControl_VisibleChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridLicenses_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridLicenses_DragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.ConfigruationItemNodeUserControl_DragOver);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLicenses)).EndInit();
            this._TabBrateVik.ResumeLayout(false);
            this._TabLicenses.ResumeLayout(false);
            this._TabLicenses.PerformLayout();
            this._TabVersions.ResumeLayout(false);
            this._TabVersions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._DataGridVersions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.productInfoBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.ImageList _TreeImageList;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.DataGridView dataGridLicenses;
        private System.Windows.Forms.Button _BtnLoadLicenseFile;
        private System.Windows.Forms.Button _BtnDeleteLicenses;
        private System.Windows.Forms.OpenFileDialog _FileDialogeOpenLicenseFile;
        private System.Windows.Forms.RichTextBox _TxtLogOutput;
        private System.Windows.Forms.Button _BtnGetPluginVersions;
        private System.Windows.Forms.TabControl _TabBrateVik;
        private System.Windows.Forms.TabPage _TabVersions;
        private System.Windows.Forms.DataGridView _DataGridVersions;
        private System.Windows.Forms.TabPage _TabLicenses;
        private System.Windows.Forms.BindingSource productInfoBindingSource;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label _LblDragNDrop;
        private System.Windows.Forms.Label _LblClientsOnline;
        private System.Windows.Forms.Label _LblClientsOnlineCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn rVersionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn urlDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewButtonColumn Manage;
        private System.Windows.Forms.DataGridViewButtonColumn Uninstall;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button _BtnOpenDownloadManagerApp;
        private System.Windows.Forms.Label _LblVersion;
    }
}
