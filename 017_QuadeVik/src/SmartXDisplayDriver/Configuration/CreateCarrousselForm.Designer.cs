namespace SmartXDisplayDriver.Configuration
{
    partial class CreateCarrousselForm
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
            this._upDownCameraTime = new System.Windows.Forms.DomainUpDown();
            this._upDownDefaultTime = new System.Windows.Forms.DomainUpDown();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.applySettings = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.removeSelected = new System.Windows.Forms.Button();
            this.addSelected = new System.Windows.Forms.Button();
            this.carrousselTreeView = new System.Windows.Forms.TreeView();
            this.cameraTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // _upDownCameraTime
            // 
            this._upDownCameraTime.Enabled = false;
            this._upDownCameraTime.Items.Add("120");
            this._upDownCameraTime.Items.Add("110");
            this._upDownCameraTime.Items.Add("100");
            this._upDownCameraTime.Items.Add("95");
            this._upDownCameraTime.Items.Add("90");
            this._upDownCameraTime.Items.Add("85");
            this._upDownCameraTime.Items.Add("80");
            this._upDownCameraTime.Items.Add("75");
            this._upDownCameraTime.Items.Add("70");
            this._upDownCameraTime.Items.Add("65");
            this._upDownCameraTime.Items.Add("60");
            this._upDownCameraTime.Items.Add("55");
            this._upDownCameraTime.Items.Add("50");
            this._upDownCameraTime.Items.Add("45");
            this._upDownCameraTime.Items.Add("40");
            this._upDownCameraTime.Items.Add("35");
            this._upDownCameraTime.Items.Add("30");
            this._upDownCameraTime.Items.Add("25");
            this._upDownCameraTime.Items.Add("20");
            this._upDownCameraTime.Items.Add("19");
            this._upDownCameraTime.Items.Add("18");
            this._upDownCameraTime.Items.Add("17");
            this._upDownCameraTime.Items.Add("16");
            this._upDownCameraTime.Items.Add("15");
            this._upDownCameraTime.Items.Add("14");
            this._upDownCameraTime.Items.Add("13");
            this._upDownCameraTime.Items.Add("12");
            this._upDownCameraTime.Items.Add("10");
            this._upDownCameraTime.Items.Add("9");
            this._upDownCameraTime.Items.Add("8");
            this._upDownCameraTime.Items.Add("7");
            this._upDownCameraTime.Items.Add("6");
            this._upDownCameraTime.Items.Add("5");
            this._upDownCameraTime.Location = new System.Drawing.Point(394, 351);
            this._upDownCameraTime.Name = "_upDownCameraTime";
            this._upDownCameraTime.Size = new System.Drawing.Size(50, 20);
            this._upDownCameraTime.TabIndex = 52;
            this._upDownCameraTime.Text = "10";
            this._upDownCameraTime.TextChanged += new System.EventHandler(this._upDownCameraTime_TextChanged);
            // 
            // _upDownDefaultTime
            // 
            this._upDownDefaultTime.Enabled = false;
            this._upDownDefaultTime.Items.Add("120");
            this._upDownDefaultTime.Items.Add("110");
            this._upDownDefaultTime.Items.Add("100");
            this._upDownDefaultTime.Items.Add("95");
            this._upDownDefaultTime.Items.Add("90");
            this._upDownDefaultTime.Items.Add("85");
            this._upDownDefaultTime.Items.Add("80");
            this._upDownDefaultTime.Items.Add("75");
            this._upDownDefaultTime.Items.Add("70");
            this._upDownDefaultTime.Items.Add("65");
            this._upDownDefaultTime.Items.Add("60");
            this._upDownDefaultTime.Items.Add("55");
            this._upDownDefaultTime.Items.Add("50");
            this._upDownDefaultTime.Items.Add("45");
            this._upDownDefaultTime.Items.Add("40");
            this._upDownDefaultTime.Items.Add("35");
            this._upDownDefaultTime.Items.Add("30");
            this._upDownDefaultTime.Items.Add("25");
            this._upDownDefaultTime.Items.Add("20");
            this._upDownDefaultTime.Items.Add("19");
            this._upDownDefaultTime.Items.Add("18");
            this._upDownDefaultTime.Items.Add("17");
            this._upDownDefaultTime.Items.Add("16");
            this._upDownDefaultTime.Items.Add("15");
            this._upDownDefaultTime.Items.Add("14");
            this._upDownDefaultTime.Items.Add("13");
            this._upDownDefaultTime.Items.Add("12");
            this._upDownDefaultTime.Items.Add("10");
            this._upDownDefaultTime.Items.Add("9");
            this._upDownDefaultTime.Items.Add("8");
            this._upDownDefaultTime.Items.Add("7");
            this._upDownDefaultTime.Items.Add("6");
            this._upDownDefaultTime.Items.Add("5");
            this._upDownDefaultTime.Location = new System.Drawing.Point(111, 351);
            this._upDownDefaultTime.Name = "_upDownDefaultTime";
            this._upDownDefaultTime.Size = new System.Drawing.Size(50, 20);
            this._upDownDefaultTime.TabIndex = 51;
            this._upDownDefaultTime.Text = "10";
            this._upDownDefaultTime.TextChanged += new System.EventHandler(this._upDownDefaultTime_TextChanged);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.SystemColors.Control;
            this.button2.Enabled = false;
            this.button2.Location = new System.Drawing.Point(588, 349);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(47, 23);
            this.button2.TabIndex = 50;
            this.button2.Text = "Down";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.OnDown);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(539, 349);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(47, 23);
            this.button1.TabIndex = 49;
            this.button1.Text = "Up";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.OnUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(336, 354);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(52, 13);
            this.label2.TabIndex = 48;
            this.label2.Text = "Seconds:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(17, 354);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "Default seconds:";
            // 
            // applySettings
            // 
            this.applySettings.BackColor = System.Drawing.SystemColors.Control;
            this.applySettings.Location = new System.Drawing.Point(539, 395);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(96, 23);
            this.applySettings.TabIndex = 46;
            this.applySettings.Text = "Apply";
            this.applySettings.UseVisualStyleBackColor = false;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.Location = new System.Drawing.Point(437, 395);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(96, 23);
            this.cancelButton.TabIndex = 45;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // removeSelected
            // 
            this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
            this.removeSelected.Enabled = false;
            this.removeSelected.Location = new System.Drawing.Point(283, 144);
            this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(47, 23);
            this.removeSelected.TabIndex = 44;
            this.removeSelected.Text = "<<";
            this.removeSelected.UseVisualStyleBackColor = false;
            this.removeSelected.Click += new System.EventHandler(this.removeSelectedClicked);
            // 
            // addSelected
            // 
            this.addSelected.BackColor = System.Drawing.SystemColors.Control;
            this.addSelected.Enabled = false;
            this.addSelected.Location = new System.Drawing.Point(283, 115);
            this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(47, 23);
            this.addSelected.TabIndex = 43;
            this.addSelected.Text = ">>";
            this.addSelected.UseVisualStyleBackColor = false;
            this.addSelected.Click += new System.EventHandler(this.addSelectedClicked);
            // 
            // carrousselTreeView
            // 
            this.carrousselTreeView.HideSelection = false;
            this.carrousselTreeView.Location = new System.Drawing.Point(339, 12);
            this.carrousselTreeView.Name = "carrousselTreeView";
            this.carrousselTreeView.Size = new System.Drawing.Size(296, 331);
            this.carrousselTreeView.TabIndex = 42;
            this.carrousselTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
            // 
            // cameraTreeView
            // 
            this.cameraTreeView.HideSelection = false;
            this.cameraTreeView.Location = new System.Drawing.Point(20, 12);
            this.cameraTreeView.Name = "cameraTreeView";
            this.cameraTreeView.Size = new System.Drawing.Size(253, 331);
            this.cameraTreeView.TabIndex = 41;
            this.cameraTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeMouseClick);
            // 
            // CreateCarrousselForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(659, 428);
            this.Controls.Add(this._upDownCameraTime);
            this.Controls.Add(this._upDownDefaultTime);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.removeSelected);
            this.Controls.Add(this.addSelected);
            this.Controls.Add(this.carrousselTreeView);
            this.Controls.Add(this.cameraTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CreateCarrousselForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CreateCarrousselForm";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DomainUpDown _upDownCameraTime;
        private System.Windows.Forms.DomainUpDown _upDownDefaultTime;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button applySettings;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button removeSelected;
        private System.Windows.Forms.Button addSelected;
        private System.Windows.Forms.TreeView carrousselTreeView;
        private System.Windows.Forms.TreeView cameraTreeView;
    }
}
