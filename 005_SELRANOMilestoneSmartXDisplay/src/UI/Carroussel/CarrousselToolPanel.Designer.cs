namespace SELRANO.Milestone.SmartXDisplay.UI.Carroussel
{
    partial class CarrousselToolPanel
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
            this._BtnPrevious = new System.Windows.Forms.Button();
            this._BtnNext = new System.Windows.Forms.Button();
            this._ChkBtnPause = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _BtnPrevious
            // 
            this._BtnPrevious.BackColor = System.Drawing.Color.Transparent;
            this._BtnPrevious.FlatAppearance.BorderSize = 0;
            this._BtnPrevious.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this._BtnPrevious.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this._BtnPrevious.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._BtnPrevious.Image = global::SELRANO.Milestone.SmartXDisplay.Properties.Resources.rev;
            this._BtnPrevious.Location = new System.Drawing.Point(0, 0);
            this._BtnPrevious.Name = "_BtnPrevious";
            this._BtnPrevious.Size = new System.Drawing.Size(33, 33);
            this._BtnPrevious.TabIndex = 0;
            this._BtnPrevious.UseVisualStyleBackColor = false;
            this._BtnPrevious.Click += new System.EventHandler(this._BtnPrevious_Click);
            this._BtnPrevious.MouseEnter += new System.EventHandler(this._BtnPrevious_MouseEnter);
            // 
            // _BtnNext
            // 
            this._BtnNext.BackColor = System.Drawing.Color.Transparent;
            this._BtnNext.FlatAppearance.BorderSize = 0;
            this._BtnNext.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this._BtnNext.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this._BtnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._BtnNext.Image = global::SELRANO.Milestone.SmartXDisplay.Properties.Resources.fwd;
            this._BtnNext.Location = new System.Drawing.Point(66, 0);
            this._BtnNext.Name = "_BtnNext";
            this._BtnNext.Size = new System.Drawing.Size(33, 33);
            this._BtnNext.TabIndex = 1;
            this._BtnNext.UseVisualStyleBackColor = false;
            this._BtnNext.Click += new System.EventHandler(this._BtnNext_Click);
            this._BtnNext.MouseEnter += new System.EventHandler(this._BtnPrevious_MouseEnter);
            // 
            // _ChkBtnPause
            // 
            this._ChkBtnPause.Appearance = System.Windows.Forms.Appearance.Button;
            this._ChkBtnPause.BackColor = System.Drawing.Color.Transparent;
            this._ChkBtnPause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._ChkBtnPause.FlatAppearance.BorderSize = 0;
            this._ChkBtnPause.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this._ChkBtnPause.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this._ChkBtnPause.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this._ChkBtnPause.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._ChkBtnPause.Image = global::SELRANO.Milestone.SmartXDisplay.Properties.Resources.pause;
            this._ChkBtnPause.Location = new System.Drawing.Point(33, 0);
            this._ChkBtnPause.Name = "_ChkBtnPause";
            this._ChkBtnPause.Size = new System.Drawing.Size(33, 33);
            this._ChkBtnPause.TabIndex = 2;
            this._ChkBtnPause.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._ChkBtnPause.UseVisualStyleBackColor = false;
            this._ChkBtnPause.CheckedChanged += new System.EventHandler(this._ChkBtnPause_CheckedChanged);
            this._ChkBtnPause.MouseEnter += new System.EventHandler(this._BtnPrevious_MouseEnter);
            // 
            // CarrousselToolPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._ChkBtnPause);
            this.Controls.Add(this._BtnPrevious);
            this.Controls.Add(this._BtnNext);
            this.Location = new System.Drawing.Point(2, 19);
            this.Name = "CarrousselToolPanel";
            this.Size = new System.Drawing.Size(100, 34);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _ChkBtnPause;
        private System.Windows.Forms.Button _BtnPrevious;
        private System.Windows.Forms.Button _BtnNext;
    }
}
