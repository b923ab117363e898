namespace QuadeVik.AbstractItem.Admin
{
    partial class IconLibraryConfigurationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox _TxtIconSetName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openPNGFile;
        private System.Windows.Forms.Button _BtnLoadNormal;
        private System.Windows.Forms.Button _BtnLoadActive;
        private System.Windows.Forms.Button _BtnAddIconSet;
        private System.Windows.Forms.DataGridView _DataGridIconSets;
        private System.Windows.Forms.Button _BtnOK;
        private System.Windows.Forms.Button _BtnAbort;
        private System.Windows.Forms.Button _BtnImport;
        private System.Windows.Forms.Button _BtnExport;
        private System.Windows.Forms.OpenFileDialog openImportFile;
        private System.Windows.Forms.SaveFileDialog saveExportFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox _ChkHigherResolution;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconLibraryConfigurationForm));
            this._TxtIconSetName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._ChkHigherResolution = new System.Windows.Forms.CheckBox();
            this._BtnAddIconSet = new System.Windows.Forms.Button();
            this._BtnLoadNormal = new System.Windows.Forms.Button();
            this._BtnLoadActive = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.openPNGFile = new System.Windows.Forms.OpenFileDialog();
            this._DataGridIconSets = new System.Windows.Forms.DataGridView();
            this._BtnOK = new System.Windows.Forms.Button();
            this._BtnAbort = new System.Windows.Forms.Button();
            this._BtnImport = new System.Windows.Forms.Button();
            this._BtnExport = new System.Windows.Forms.Button();
            this.openImportFile = new System.Windows.Forms.OpenFileDialog();
            this.saveExportFile = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._DataGridIconSets)).BeginInit();
            this.SuspendLayout();
            // 
            // _TxtIconSetName
            // 
            this._TxtIconSetName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._TxtIconSetName.Location = new System.Drawing.Point(238, 36);
            this._TxtIconSetName.Name = "_TxtIconSetName";
            this._TxtIconSetName.Size = new System.Drawing.Size(273, 20);
            this._TxtIconSetName.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._ChkHigherResolution);
            this.groupBox1.Controls.Add(this._BtnAddIconSet);
            this.groupBox1.Controls.Add(this._BtnLoadNormal);
            this.groupBox1.Controls.Add(this._BtnLoadActive);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._TxtIconSetName);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(517, 140);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Add new Icon set:   ";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(409, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "(Webpage use only)";
            // 
            // _ChkHigherResolution
            // 
            this._ChkHigherResolution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ChkHigherResolution.AutoSize = true;
            this._ChkHigherResolution.Location = new System.Drawing.Point(331, 62);
            this._ChkHigherResolution.Name = "_ChkHigherResolution";
            this._ChkHigherResolution.Size = new System.Drawing.Size(180, 17);
            this._ChkHigherResolution.TabIndex = 7;
            this._ChkHigherResolution.Text = "Higher resolution for external use";
            this._ChkHigherResolution.UseVisualStyleBackColor = true;
            // 
            // _BtnAddIconSet
            // 
            this._BtnAddIconSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnAddIconSet.Location = new System.Drawing.Point(398, 111);
            this._BtnAddIconSet.Name = "_BtnAddIconSet";
            this._BtnAddIconSet.Size = new System.Drawing.Size(113, 23);
            this._BtnAddIconSet.TabIndex = 6;
            this._BtnAddIconSet.Text = "Add icon to library";
            this._BtnAddIconSet.UseVisualStyleBackColor = true;
            this._BtnAddIconSet.Click += new System.EventHandler(this._BtnAddIconSet_Click);
            // 
            // _BtnLoadNormal
            // 
            this._BtnLoadNormal.BackColor = System.Drawing.SystemColors.Info;
            this._BtnLoadNormal.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._BtnLoadNormal.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this._BtnLoadNormal.Location = new System.Drawing.Point(34, 20);
            this._BtnLoadNormal.Name = "_BtnLoadNormal";
            this._BtnLoadNormal.Size = new System.Drawing.Size(86, 86);
            this._BtnLoadNormal.TabIndex = 5;
            this._BtnLoadNormal.Text = "Click to load normal icon";
            this._BtnLoadNormal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnLoadNormal.UseVisualStyleBackColor = false;
            this._BtnLoadNormal.Click += new System.EventHandler(this._BtnLoadNormal_Click);
            // 
            // _BtnLoadActive
            // 
            this._BtnLoadActive.BackColor = System.Drawing.SystemColors.Info;
            this._BtnLoadActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._BtnLoadActive.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this._BtnLoadActive.Location = new System.Drawing.Point(126, 20);
            this._BtnLoadActive.Name = "_BtnLoadActive";
            this._BtnLoadActive.Size = new System.Drawing.Size(86, 86);
            this._BtnLoadActive.TabIndex = 4;
            this._BtnLoadActive.Text = "Click to load activated icon";
            this._BtnLoadActive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnLoadActive.UseVisualStyleBackColor = false;
            this._BtnLoadActive.Click += new System.EventHandler(this._BtnLoadActive_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(235, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Icon set name:";
            // 
            // openPNGFile
            // 
            this.openPNGFile.FileName = "icon.png";
            this.openPNGFile.Filter = "PNG Images|*.png";
            // 
            // _DataGridIconSets
            // 
            this._DataGridIconSets.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._DataGridIconSets.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._DataGridIconSets.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this._DataGridIconSets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._DataGridIconSets.ColumnHeadersVisible = false;
            this._DataGridIconSets.Location = new System.Drawing.Point(13, 158);
            this._DataGridIconSets.MultiSelect = false;
            this._DataGridIconSets.Name = "_DataGridIconSets";
            this._DataGridIconSets.RowHeadersVisible = false;
            this._DataGridIconSets.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._DataGridIconSets.Size = new System.Drawing.Size(517, 371);
            this._DataGridIconSets.TabIndex = 2;
            this._DataGridIconSets.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this._DataGridIconSets_CellMouseDown);
            this._DataGridIconSets.SelectionChanged += new System.EventHandler(this._DataGridIconSets_SelectionChanged);
            // 
            // _BtnOK
            // 
            this._BtnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._BtnOK.Location = new System.Drawing.Point(456, 536);
            this._BtnOK.Name = "_BtnOK";
            this._BtnOK.Size = new System.Drawing.Size(75, 23);
            this._BtnOK.TabIndex = 3;
            this._BtnOK.Text = "OK";
            this._BtnOK.UseVisualStyleBackColor = true;
            // 
            // _BtnAbort
            // 
            this._BtnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._BtnAbort.Location = new System.Drawing.Point(375, 536);
            this._BtnAbort.Name = "_BtnAbort";
            this._BtnAbort.Size = new System.Drawing.Size(75, 23);
            this._BtnAbort.TabIndex = 4;
            this._BtnAbort.Text = "Abort";
            this._BtnAbort.UseVisualStyleBackColor = true;
            // 
            // _BtnImport
            // 
            this._BtnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._BtnImport.Location = new System.Drawing.Point(12, 536);
            this._BtnImport.Name = "_BtnImport";
            this._BtnImport.Size = new System.Drawing.Size(113, 23);
            this._BtnImport.TabIndex = 7;
            this._BtnImport.Text = "Import icon library";
            this._BtnImport.UseVisualStyleBackColor = true;
            this._BtnImport.Click += new System.EventHandler(this._BtnImport_Click);
            // 
            // _BtnExport
            // 
            this._BtnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._BtnExport.Location = new System.Drawing.Point(131, 536);
            this._BtnExport.Name = "_BtnExport";
            this._BtnExport.Size = new System.Drawing.Size(113, 23);
            this._BtnExport.TabIndex = 8;
            this._BtnExport.Text = "Export icon library";
            this._BtnExport.UseVisualStyleBackColor = true;
            this._BtnExport.Click += new System.EventHandler(this._BtnExport_Click);
            // 
            // openImportFile
            // 
            this.openImportFile.FileName = "DefaultIconSet.xml";
            this.openImportFile.Filter = "XML Icon library|*.xml";
            this.openImportFile.InitialDirectory = "IconSets";
            this.openImportFile.RestoreDirectory = true;
            // 
            // saveExportFile
            // 
            this.saveExportFile.FileName = "IconSet.xml";
            this.saveExportFile.Filter = "XML Icon library|*.xml";
            // 
            // IconLibraryConfigurationForm
            // 
            this.AcceptButton = this._BtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._BtnAbort;
            this.ClientSize = new System.Drawing.Size(542, 571);
            this.Controls.Add(this._BtnExport);
            this.Controls.Add(this._BtnImport);
            this.Controls.Add(this._BtnAbort);
            this.Controls.Add(this._BtnOK);
            this.Controls.Add(this._DataGridIconSets);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(450, 500);
            this.Name = "IconLibraryConfigurationForm";
            this.Text = "Icon Library Configuration";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._DataGridIconSets)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
