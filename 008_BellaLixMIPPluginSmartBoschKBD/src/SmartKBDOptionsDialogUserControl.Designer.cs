namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    partial class SmartKBDOptionsDialogUserControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._reverseModeCheckBox = new System.Windows.Forms.CheckBox();
            this._useShortCutsCheckBox = new System.Windows.Forms.CheckBox();
            this._eventMappingLabel = new System.Windows.Forms.Label();
            this._eventMappingGrid = new System.Windows.Forms.DataGridView();
            this._numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._triggerColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._eventMappingGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // _reverseModeCheckBox
            // 
            this._reverseModeCheckBox.AutoSize = true;
            this._reverseModeCheckBox.Location = new System.Drawing.Point(12, 12);
            this._reverseModeCheckBox.Name = "_reverseModeCheckBox";
            this._reverseModeCheckBox.Size = new System.Drawing.Size(280, 17);
            this._reverseModeCheckBox.TabIndex = 0;
            this._reverseModeCheckBox.Text = "Reverse mode (keys and joystick as the keyboard sends them)";
            this._reverseModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // _useShortCutsCheckBox
            // 
            this._useShortCutsCheckBox.AutoSize = true;
            this._useShortCutsCheckBox.Location = new System.Drawing.Point(12, 38);
            this._useShortCutsCheckBox.Name = "_useShortCutsCheckBox";
            this._useShortCutsCheckBox.Size = new System.Drawing.Size(280, 17);
            this._useShortCutsCheckBox.TabIndex = 1;
            this._useShortCutsCheckBox.Text = "Use camera shortcuts as camera numbers";
            this._useShortCutsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _eventMappingLabel
            // 
            this._eventMappingLabel.AutoSize = true;
            this._eventMappingLabel.Location = new System.Drawing.Point(9, 72);
            this._eventMappingLabel.Name = "_eventMappingLabel";
            this._eventMappingLabel.Size = new System.Drawing.Size(300, 13);
            this._eventMappingLabel.TabIndex = 2;
            this._eventMappingLabel.Text = "Event mapping: number entered in event mode, output or event to trigger";
            // 
            // _numberColumn
            // 
            this._numberColumn.HeaderText = "Number";
            this._numberColumn.Name = "_numberColumn";
            this._numberColumn.Width = 80;
            // 
            // _triggerColumn
            // 
            this._triggerColumn.HeaderText = "Output / event";
            this._triggerColumn.Name = "_triggerColumn";
            this._triggerColumn.Width = 320;
            // 
            // _eventMappingGrid
            // 
            this._eventMappingGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._eventMappingGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._eventMappingGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._numberColumn,
            this._triggerColumn});
            this._eventMappingGrid.Location = new System.Drawing.Point(12, 92);
            this._eventMappingGrid.Name = "_eventMappingGrid";
            this._eventMappingGrid.Size = new System.Drawing.Size(456, 240);
            this._eventMappingGrid.TabIndex = 3;
            // 
            // SmartKBDOptionsDialogUserControl
            // 
            this.Controls.Add(this._eventMappingGrid);
            this.Controls.Add(this._eventMappingLabel);
            this.Controls.Add(this._useShortCutsCheckBox);
            this.Controls.Add(this._reverseModeCheckBox);
            this.Name = "SmartKBDOptionsDialogUserControl";
            this.Size = new System.Drawing.Size(480, 344);
            ((System.ComponentModel.ISupportInitialize)(this._eventMappingGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox _reverseModeCheckBox;
        private System.Windows.Forms.CheckBox _useShortCutsCheckBox;
        private System.Windows.Forms.Label _eventMappingLabel;
        private System.Windows.Forms.DataGridView _eventMappingGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _numberColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn _triggerColumn;
    }
}
