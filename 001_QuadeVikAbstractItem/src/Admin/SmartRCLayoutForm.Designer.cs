namespace QuadeVik.AbstractItem.Admin
{
    partial class SmartRCLayoutForm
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
            this._PanelPreview = new System.Windows.Forms.Panel();
            this._CmbLayoutSelection = new System.Windows.Forms.ComboBox();
            this._TxtLayoutName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._Lbl_C1 = new System.Windows.Forms.Label();
            this._Lbl_C2 = new System.Windows.Forms.Label();
            this._Lbl_C3 = new System.Windows.Forms.Label();
            this._Lbl_C4 = new System.Windows.Forms.Label();
            this._LblLive_C5 = new System.Windows.Forms.Label();
            this._Lbl_C5_Plus = new System.Windows.Forms.Label();
            this._LblEmpty = new System.Windows.Forms.Label();
            this._BtnAbort = new System.Windows.Forms.Button();
            this._BtnSave = new System.Windows.Forms.Button();
            this._NumPreEvent = new System.Windows.Forms.NumericUpDown();
            this._NumAfterEvent = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._NumPreEvent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumAfterEvent)).BeginInit();
            this.SuspendLayout();
            // 
            // _PanelPreview
            // 
            this._PanelPreview.AllowDrop = true;
            this._PanelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._PanelPreview.BackColor = System.Drawing.Color.Black;
            this._PanelPreview.Location = new System.Drawing.Point(189, 86);
            this._PanelPreview.Name = "_PanelPreview";
            this._PanelPreview.Size = new System.Drawing.Size(854, 464);
            this._PanelPreview.TabIndex = 148;
            this._PanelPreview.DragDrop += new System.Windows.Forms.DragEventHandler(this._PanelPreview_DragDrop);
            this._PanelPreview.DragOver += new System.Windows.Forms.DragEventHandler(this._PanelPreview_DragOver);
            this._PanelPreview.Paint += new System.Windows.Forms.PaintEventHandler(this._PanelPreview_Paint);
            // 
            // _CmbLayoutSelection
            // 
            this._CmbLayoutSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbLayoutSelection.FormattingEnabled = true;
            this._CmbLayoutSelection.Location = new System.Drawing.Point(191, 49);
            this._CmbLayoutSelection.Name = "_CmbLayoutSelection";
            this._CmbLayoutSelection.Size = new System.Drawing.Size(219, 21);
            this._CmbLayoutSelection.TabIndex = 147;
            this._CmbLayoutSelection.SelectedIndexChanged += new System.EventHandler(this._CmbLayoutSelection_SelectedIndexChanged);
            // 
            // _TxtLayoutName
            // 
            this._TxtLayoutName.Location = new System.Drawing.Point(191, 16);
            this._TxtLayoutName.Name = "_TxtLayoutName";
            this._TxtLayoutName.Size = new System.Drawing.Size(219, 20);
            this._TxtLayoutName.TabIndex = 149;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(58, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 13);
            this.label1.TabIndex = 150;
            this.label1.Text = "SmartRC Layout Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(101, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 151;
            this.label2.Text = "Select Layout:";
            // 
            // _Lbl_C1
            // 
            this._Lbl_C1.BackColor = System.Drawing.Color.Gold;
            this._Lbl_C1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._Lbl_C1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._Lbl_C1.Location = new System.Drawing.Point(20, 209);
            this._Lbl_C1.Name = "_Lbl_C1";
            this._Lbl_C1.Size = new System.Drawing.Size(145, 37);
            this._Lbl_C1.TabIndex = 152;
            this._Lbl_C1.Tag = "0";
            this._Lbl_C1.Text = "Camera 1";
            this._Lbl_C1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Lbl_C1.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _Lbl_C2
            // 
            this._Lbl_C2.BackColor = System.Drawing.Color.Sienna;
            this._Lbl_C2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._Lbl_C2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._Lbl_C2.Location = new System.Drawing.Point(20, 255);
            this._Lbl_C2.Name = "_Lbl_C2";
            this._Lbl_C2.Size = new System.Drawing.Size(145, 37);
            this._Lbl_C2.TabIndex = 153;
            this._Lbl_C2.Tag = "1";
            this._Lbl_C2.Text = "Camera 2";
            this._Lbl_C2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Lbl_C2.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _Lbl_C3
            // 
            this._Lbl_C3.BackColor = System.Drawing.Color.MediumSeaGreen;
            this._Lbl_C3.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._Lbl_C3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._Lbl_C3.Location = new System.Drawing.Point(20, 301);
            this._Lbl_C3.Name = "_Lbl_C3";
            this._Lbl_C3.Size = new System.Drawing.Size(145, 37);
            this._Lbl_C3.TabIndex = 154;
            this._Lbl_C3.Tag = "2";
            this._Lbl_C3.Text = "Camera 3";
            this._Lbl_C3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Lbl_C3.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _Lbl_C4
            // 
            this._Lbl_C4.BackColor = System.Drawing.Color.Turquoise;
            this._Lbl_C4.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._Lbl_C4.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._Lbl_C4.Location = new System.Drawing.Point(20, 347);
            this._Lbl_C4.Name = "_Lbl_C4";
            this._Lbl_C4.Size = new System.Drawing.Size(145, 37);
            this._Lbl_C4.TabIndex = 155;
            this._Lbl_C4.Tag = "3";
            this._Lbl_C4.Text = "Camera 4";
            this._Lbl_C4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Lbl_C4.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _LblLive_C5
            // 
            this._LblLive_C5.BackColor = System.Drawing.Color.PaleGreen;
            this._LblLive_C5.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblLive_C5.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._LblLive_C5.Location = new System.Drawing.Point(20, 394);
            this._LblLive_C5.Name = "_LblLive_C5";
            this._LblLive_C5.Size = new System.Drawing.Size(145, 37);
            this._LblLive_C5.TabIndex = 156;
            this._LblLive_C5.Tag = "4";
            this._LblLive_C5.Text = "Camera 5";
            this._LblLive_C5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._LblLive_C5.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _Lbl_C5_Plus
            // 
            this._Lbl_C5_Plus.BackColor = System.Drawing.Color.Green;
            this._Lbl_C5_Plus.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._Lbl_C5_Plus.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._Lbl_C5_Plus.Location = new System.Drawing.Point(20, 440);
            this._Lbl_C5_Plus.Name = "_Lbl_C5_Plus";
            this._Lbl_C5_Plus.Size = new System.Drawing.Size(145, 37);
            this._Lbl_C5_Plus.TabIndex = 157;
            this._Lbl_C5_Plus.Tag = "5";
            this._Lbl_C5_Plus.Text = "Camera 6+";
            this._Lbl_C5_Plus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Lbl_C5_Plus.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _LblEmpty
            // 
            this._LblEmpty.BackColor = System.Drawing.Color.Black;
            this._LblEmpty.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblEmpty.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._LblEmpty.Location = new System.Drawing.Point(20, 129);
            this._LblEmpty.Name = "_LblEmpty";
            this._LblEmpty.Size = new System.Drawing.Size(145, 37);
            this._LblEmpty.TabIndex = 158;
            this._LblEmpty.Tag = "-1";
            this._LblEmpty.Text = "Empty";
            this._LblEmpty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._LblEmpty.MouseDown += new System.Windows.Forms.MouseEventHandler(this._LblLive_C1_MouseDown);
            // 
            // _BtnAbort
            // 
            this._BtnAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._BtnAbort.Location = new System.Drawing.Point(887, 570);
            this._BtnAbort.Name = "_BtnAbort";
            this._BtnAbort.Size = new System.Drawing.Size(75, 23);
            this._BtnAbort.TabIndex = 160;
            this._BtnAbort.Text = "Abort";
            this._BtnAbort.UseVisualStyleBackColor = true;
            // 
            // _BtnSave
            // 
            this._BtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._BtnSave.Location = new System.Drawing.Point(968, 570);
            this._BtnSave.Name = "_BtnSave";
            this._BtnSave.Size = new System.Drawing.Size(75, 23);
            this._BtnSave.TabIndex = 161;
            this._BtnSave.Text = "Save";
            this._BtnSave.UseVisualStyleBackColor = true;
            // 
            // _NumPreEvent
            // 
            this._NumPreEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._NumPreEvent.Location = new System.Drawing.Point(731, 50);
            this._NumPreEvent.Name = "_numPreEvent";
            this._NumPreEvent.Size = new System.Drawing.Size(89, 26);
            this._NumPreEvent.TabIndex = 162;
            this._NumPreEvent.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // _NumAfterEvent
            // 
            this._NumAfterEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._NumAfterEvent.Location = new System.Drawing.Point(954, 50);
            this._NumAfterEvent.Name = "_NumAfterEvent";
            this._NumAfterEvent.Size = new System.Drawing.Size(89, 26);
            this._NumAfterEvent.TabIndex = 163;
            this._NumAfterEvent.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(536, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(189, 16);
            this.label3.TabIndex = 164;
            this.label3.Text = "Playback loop pre- Event Sec.";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(842, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(106, 16);
            this.label4.TabIndex = 165;
            this.label4.Text = "After- Event Sec.";
            // 
            // SmartRCLayoutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1055, 619);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._NumAfterEvent);
            this.Controls.Add(this._NumPreEvent);
            this.Controls.Add(this._BtnSave);
            this.Controls.Add(this._BtnAbort);
            this.Controls.Add(this._LblEmpty);
            this.Controls.Add(this._Lbl_C5_Plus);
            this.Controls.Add(this._LblLive_C5);
            this.Controls.Add(this._Lbl_C4);
            this.Controls.Add(this._Lbl_C3);
            this.Controls.Add(this._Lbl_C2);
            this.Controls.Add(this._Lbl_C1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._TxtLayoutName);
            this.Controls.Add(this._PanelPreview);
            this.Controls.Add(this._CmbLayoutSelection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SmartRCLayoutForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Smart RC Layout";
            this.Load += new System.EventHandler(this.SmartRCLayoutForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._NumPreEvent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumAfterEvent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel _PanelPreview;
        private System.Windows.Forms.ComboBox _CmbLayoutSelection;
        private System.Windows.Forms.TextBox _TxtLayoutName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _Lbl_C1;
        private System.Windows.Forms.Label _Lbl_C2;
        private System.Windows.Forms.Label _Lbl_C3;
        private System.Windows.Forms.Label _Lbl_C4;
        private System.Windows.Forms.Label _LblLive_C5;
        private System.Windows.Forms.Label _Lbl_C5_Plus;
        private System.Windows.Forms.Label _LblEmpty;
        private System.Windows.Forms.Button _BtnAbort;
        private System.Windows.Forms.Button _BtnSave;
        private System.Windows.Forms.NumericUpDown _NumPreEvent;
        private System.Windows.Forms.NumericUpDown _NumAfterEvent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
