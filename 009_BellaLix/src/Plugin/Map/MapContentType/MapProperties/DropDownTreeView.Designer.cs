namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    partial class DropDownTreeView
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
            this._TxtAlarmSelection = new System.Windows.Forms.TextBox();
            this._TreeViewAlarms = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _TxtAlarmSelection
            // 
            this._TxtAlarmSelection.Location = new System.Drawing.Point(7, 2);
            this._TxtAlarmSelection.Name = "textBox1";
            this._TxtAlarmSelection.Size = new System.Drawing.Size(198, 20);
            this._TxtAlarmSelection.TabIndex = 0;
            this._TxtAlarmSelection.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioNoAlarmSelected;
            this._TxtAlarmSelection.MouseEnter += new System.EventHandler(this.DropDownTreeView_MouseEnter);
            // 
            // _TreeViewAlarms
            // 
            this._TreeViewAlarms.CheckBoxes = true;
            this._TreeViewAlarms.HideSelection = false;
            this._TreeViewAlarms.Location = new System.Drawing.Point(7, 24);
            this._TreeViewAlarms.Name = "_TreeViewAlarms";
            this._TreeViewAlarms.Size = new System.Drawing.Size(198, 115);
            this._TreeViewAlarms.TabIndex = 2;
            this._TreeViewAlarms.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this._TreeViewAlarms_AfterCheck);
            this._TreeViewAlarms.MouseEnter += new System.EventHandler(this.DropDownTreeView_MouseEnter);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(7, 7);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(197, 132);
            this.panel1.TabIndex = 3;
            this.panel1.MouseEnter += new System.EventHandler(this.DropDownTreeView_MouseEnter);
            // 
            // DropDownTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._TreeViewAlarms);
            this.Controls.Add(this._TxtAlarmSelection);
            this.Controls.Add(this.panel1);
            this.Name = "DropDownTreeView";
            this.Size = new System.Drawing.Size(211, 142);
            this.Load += new System.EventHandler(this.DropDownTreeView_Load);
            this.MouseLeave += new System.EventHandler(this.DropDownTreeView_MouseLeave);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox _TxtAlarmSelection;
        private System.Windows.Forms.TreeView _TreeViewAlarms;
        private System.Windows.Forms.Panel panel1;
    }
}
