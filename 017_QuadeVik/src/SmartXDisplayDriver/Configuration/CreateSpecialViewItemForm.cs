/*
 * Builds a special view item from a two-tab dialog: one tab sets a label with a background image
 * path, the other a web page address. The constructor fills the text boxes from an existing item.
 * Each tab's Apply creates a fresh item from the boxes, empties the field that belongs to the
 * other tab, and raises the new-item event with it. Cancel on either tab closes the form without
 * raising the event.
 */
using System;
using System.Drawing;

namespace SmartXDisplayDriver.Configuration
{
	/// <summary>
	/// Summary description for CreateSpecialViewItemForm.
	/// </summary>

    public class CreateSpecialViewItemForm : System.Windows.Forms.Form
    {
        #region Class members

        /// <summary>
        /// Holds the item built by the latest Apply; each click replaces it with a new instance
        /// instead of editing the item passed to the constructor.
        /// </summary>
        private QuadeVik.SmartRCController.ControlItems.SpecialViewItem _specialViewItem;

        /// <summary>
        /// Form event handler NewSpecialViewItemHandler - delegate object.
        /// </summary>
        public event NewSpecialViewItemHandler _NewSpecialViewItemHandler;

        #endregion


        /// <summary>
		/// Constructor of CreateSpecialViewItemForm
		/// </summary>
		public CreateSpecialViewItemForm(QuadeVik.SmartRCController.ControlItems.SpecialViewItem specialViewItem)
		{

            // Controls must exist before the boxes below are filled, which overwrites the designer
            // defaults with the item's values.
            InitializeComponent();

            // Reads through Label, so the passed item and its Label must not be null.
            this._TxtLabelText.Text = specialViewItem.Label.LabelText;
            // Color.ToString yields "Color [Black]"; the box is disabled, so this text is only
            // shown and never parsed back.
            this._TxtBackColor.Text = Color.Black.ToString();

            this._TxtImageUrl.Text = specialViewItem.BackImageUrl;
            this._TxtBorderColor.Text = Color.Black.ToString();

            this._TxtWebUrl.Text = specialViewItem.WebSiteUrl;
		}

        /// <summary>
        /// clean memory
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// cancel button click event, close the form
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}


        private void _BtnApplySettingsLabel_Click(object sender, EventArgs e)
        {
            //some configuraion
            this._specialViewItem = new QuadeVik.SmartRCController.ControlItems.SpecialViewItem(this._TxtLabelText.Text);
            // Both colors are fixed to black whatever the disabled boxes show.
            this._specialViewItem.Backcolor = Color.Black;

            this._specialViewItem.BackImageUrl = this._TxtImageUrl.Text;
            this._specialViewItem.Bordercolor = Color.Black;

            // Emptying the web address leaves the item carrying only label and image data.
            this._specialViewItem.WebSiteUrl = "";


            // The event is raised and the form disposed only when a subscriber exists; otherwise
            // the click builds the item and the form stays open.
            if (_NewSpecialViewItemHandler != null)
            {
                _NewSpecialViewItemHandler(this, new NewSpecialViewItemEvent(this._specialViewItem));
                Dispose(true);
            }
        }

        private void _BtnApplySettingsHtmlPage_Click(object sender, EventArgs e)
        {
            //some configuraion
            this._specialViewItem = new QuadeVik.SmartRCController.ControlItems.SpecialViewItem(this._TxtLabelText.Text);
            this._specialViewItem.WebSiteUrl = this._TxtWebUrl.Text;

            // Mirrors the label handler: the web address is kept, the image path emptied, and
            // colors stay as the item's constructor sets them.
            this._specialViewItem.BackImageUrl = "";


            if (_NewSpecialViewItemHandler != null)
            {
                _NewSpecialViewItemHandler(this, new NewSpecialViewItemEvent(this._specialViewItem));
                Dispose(true);
            }
        }


        /// <summary>
        /// Each tab's Apply has its own handler, while both Cancel buttons share
        /// cancelButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabPageControlSPV = new System.Windows.Forms.TabControl();
            this.tab_spvHtmlPage = new System.Windows.Forms.TabPage();
            this.lbl_spvShowHtmlTitel = new System.Windows.Forms.Label();
            this.lbl_spvShowHtmlDescription = new System.Windows.Forms.Label();
            this._BtnApplySettingsHtmlPage = new System.Windows.Forms.Button();
            this._BtnCancelHtml = new System.Windows.Forms.Button();
            this._TxtWebUrl = new System.Windows.Forms.TextBox();
            this.lbl_spvEnterUrl = new System.Windows.Forms.Label();
            this.tab_spvImageAndLabel = new System.Windows.Forms.TabPage();
            this.lbl_spvShowLabelTit = new System.Windows.Forms.Label();
            this.lbl_spvShowLabelDescription = new System.Windows.Forms.Label();
            this.lbl_spvBackgroundImagePath = new System.Windows.Forms.Label();
            this._BtnApplySettings = new System.Windows.Forms.Button();
            this.lbl_spvLabelText = new System.Windows.Forms.Label();
            this._BtnCancel = new System.Windows.Forms.Button();
            this._TxtImageUrl = new System.Windows.Forms.TextBox();
            this._TxtLabelText = new System.Windows.Forms.TextBox();
            this.lbl_spvBorderColor = new System.Windows.Forms.Label();
            this.lbl_spvBackColor = new System.Windows.Forms.Label();
            this._TxtBorderColor = new System.Windows.Forms.TextBox();
            this._TxtBackColor = new System.Windows.Forms.TextBox();
            this.tabPageControlSPV.SuspendLayout();
            this.tab_spvHtmlPage.SuspendLayout();
            this.tab_spvImageAndLabel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageControlSPV
            // 
            this.tabPageControlSPV.Controls.Add(this.tab_spvHtmlPage);
            this.tabPageControlSPV.Controls.Add(this.tab_spvImageAndLabel);
            this.tabPageControlSPV.Location = new System.Drawing.Point(9, 10);
            this.tabPageControlSPV.Name = "tabPageControlSPV";
            this.tabPageControlSPV.SelectedIndex = 0;
            this.tabPageControlSPV.Size = new System.Drawing.Size(371, 443);
            this.tabPageControlSPV.TabIndex = 47;
            // 
            // tab_spvHtmlPage
            // 
            this.tab_spvHtmlPage.Controls.Add(this.lbl_spvShowHtmlTitel);
            this.tab_spvHtmlPage.Controls.Add(this.lbl_spvShowHtmlDescription);
            this.tab_spvHtmlPage.Controls.Add(this._BtnApplySettingsHtmlPage);
            this.tab_spvHtmlPage.Controls.Add(this._BtnCancelHtml);
            this.tab_spvHtmlPage.Controls.Add(this._TxtWebUrl);
            this.tab_spvHtmlPage.Controls.Add(this.lbl_spvEnterUrl);
            this.tab_spvHtmlPage.Location = new System.Drawing.Point(4, 22);
            this.tab_spvHtmlPage.Name = "tab_spvHtmlPage";
            this.tab_spvHtmlPage.Padding = new System.Windows.Forms.Padding(3);
            this.tab_spvHtmlPage.Size = new System.Drawing.Size(363, 417);
            this.tab_spvHtmlPage.TabIndex = 1;
            this.tab_spvHtmlPage.Text = "HTML Page:";
            this.tab_spvHtmlPage.UseVisualStyleBackColor = true;
            // 
            // lbl_spvShowHtmlTitel
            // 
            this.lbl_spvShowHtmlTitel.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvShowHtmlTitel.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_spvShowHtmlTitel.Location = new System.Drawing.Point(15, 22);
            this.lbl_spvShowHtmlTitel.Name = "lbl_spvShowHtmlTitel";
            this.lbl_spvShowHtmlTitel.Size = new System.Drawing.Size(307, 40);
            this.lbl_spvShowHtmlTitel.TabIndex = 49;
            this.lbl_spvShowHtmlTitel.Text = "Show a html webpage:";
            // 
            // lbl_spvShowHtmlDescription
            // 
            this.lbl_spvShowHtmlDescription.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvShowHtmlDescription.Location = new System.Drawing.Point(22, 78);
            this.lbl_spvShowHtmlDescription.Name = "lbl_spvShowHtmlDescription";
            this.lbl_spvShowHtmlDescription.Size = new System.Drawing.Size(307, 63);
            this.lbl_spvShowHtmlDescription.TabIndex = 48;
            this.lbl_spvShowHtmlDescription.Text = "This View item can be used on the \r\nSmart Client 5.5 or above and \r\nXDisplay v.1." +
    "9.5.0 or above";
            // 
            // _BtnApplySettingsHtmlPage
            // 
            this._BtnApplySettingsHtmlPage.BackColor = System.Drawing.SystemColors.Control;
            this._BtnApplySettingsHtmlPage.Location = new System.Drawing.Point(261, 388);
            this._BtnApplySettingsHtmlPage.Name = "_BtnApplySettingsHtmlPage";
            this._BtnApplySettingsHtmlPage.Size = new System.Drawing.Size(96, 23);
            this._BtnApplySettingsHtmlPage.TabIndex = 47;
            this._BtnApplySettingsHtmlPage.Text = "Apply";
            this._BtnApplySettingsHtmlPage.UseVisualStyleBackColor = false;
            this._BtnApplySettingsHtmlPage.Click += new System.EventHandler(this._BtnApplySettingsHtmlPage_Click);
            // 
            // _BtnCancelHtml
            // 
            this._BtnCancelHtml.BackColor = System.Drawing.SystemColors.Control;
            this._BtnCancelHtml.Location = new System.Drawing.Point(159, 388);
            this._BtnCancelHtml.Name = "_BtnCancelHtml";
            this._BtnCancelHtml.Size = new System.Drawing.Size(96, 23);
            this._BtnCancelHtml.TabIndex = 46;
            this._BtnCancelHtml.Text = "Cancel";
            this._BtnCancelHtml.UseVisualStyleBackColor = false;
            this._BtnCancelHtml.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // _TxtWebUrl
            // 
            this._TxtWebUrl.Location = new System.Drawing.Point(25, 206);
            this._TxtWebUrl.Name = "_TxtWebUrl";
            this._TxtWebUrl.Size = new System.Drawing.Size(314, 20);
            this._TxtWebUrl.TabIndex = 44;
            this._TxtWebUrl.Text = "http://www.displayvendor.example";
            // 
            // lbl_spvEnterUrl
            // 
            this.lbl_spvEnterUrl.AutoSize = true;
            this.lbl_spvEnterUrl.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvEnterUrl.Location = new System.Drawing.Point(22, 179);
            this.lbl_spvEnterUrl.Name = "lbl_spvEnterUrl";
            this.lbl_spvEnterUrl.Size = new System.Drawing.Size(165, 13);
            this.lbl_spvEnterUrl.TabIndex = 45;
            this.lbl_spvEnterUrl.Text = "Enter the address of the Website:";
            // 
            // tab_spvImageAndLabel
            // 
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvShowLabelTit);
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvShowLabelDescription);
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvBackgroundImagePath);
            this.tab_spvImageAndLabel.Controls.Add(this._BtnApplySettings);
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvLabelText);
            this.tab_spvImageAndLabel.Controls.Add(this._BtnCancel);
            this.tab_spvImageAndLabel.Controls.Add(this._TxtImageUrl);
            this.tab_spvImageAndLabel.Controls.Add(this._TxtLabelText);
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvBorderColor);
            this.tab_spvImageAndLabel.Controls.Add(this.lbl_spvBackColor);
            this.tab_spvImageAndLabel.Controls.Add(this._TxtBorderColor);
            this.tab_spvImageAndLabel.Controls.Add(this._TxtBackColor);
            this.tab_spvImageAndLabel.Location = new System.Drawing.Point(4, 22);
            this.tab_spvImageAndLabel.Name = "tab_spvImageAndLabel";
            this.tab_spvImageAndLabel.Padding = new System.Windows.Forms.Padding(3);
            this.tab_spvImageAndLabel.Size = new System.Drawing.Size(363, 417);
            this.tab_spvImageAndLabel.TabIndex = 0;
            this.tab_spvImageAndLabel.Text = "Image and Label:";
            this.tab_spvImageAndLabel.UseVisualStyleBackColor = true;
            // 
            // lbl_spvShowLabelTit
            // 
            this.lbl_spvShowLabelTit.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvShowLabelTit.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_spvShowLabelTit.Location = new System.Drawing.Point(22, 20);
            this.lbl_spvShowLabelTit.Name = "lbl_spvShowLabelTit";
            this.lbl_spvShowLabelTit.Size = new System.Drawing.Size(307, 34);
            this.lbl_spvShowLabelTit.TabIndex = 51;
            this.lbl_spvShowLabelTit.Text = "Show a Label and / or an Image:";
            // 
            // lbl_spvShowLabelDescription
            // 
            this.lbl_spvShowLabelDescription.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvShowLabelDescription.Location = new System.Drawing.Point(22, 54);
            this.lbl_spvShowLabelDescription.Name = "lbl_spvShowLabelDescription";
            this.lbl_spvShowLabelDescription.Size = new System.Drawing.Size(307, 79);
            this.lbl_spvShowLabelDescription.TabIndex = 50;
            this.lbl_spvShowLabelDescription.Text = "This View item can be used with the \r\nXDisplay v.1.9.5.0 or above\r\n\r\n(Please Ente" +
    "r the full qualified path for your Image resource. \r\nThe path from the XDisplays" +
    " point of view! )";
            // 
            // lbl_spvBackgroundImagePath
            // 
            this.lbl_spvBackgroundImagePath.AutoSize = true;
            this.lbl_spvBackgroundImagePath.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvBackgroundImagePath.Location = new System.Drawing.Point(15, 247);
            this.lbl_spvBackgroundImagePath.Name = "lbl_spvBackgroundImagePath";
            this.lbl_spvBackgroundImagePath.Size = new System.Drawing.Size(124, 13);
            this.lbl_spvBackgroundImagePath.TabIndex = 42;
            this.lbl_spvBackgroundImagePath.Text = "Background Image path:";
            // 
            // _BtnApplySettings
            // 
            this._BtnApplySettings.BackColor = System.Drawing.SystemColors.Control;
            this._BtnApplySettings.Location = new System.Drawing.Point(261, 388);
            this._BtnApplySettings.Name = "_BtnApplySettings";
            this._BtnApplySettings.Size = new System.Drawing.Size(96, 23);
            this._BtnApplySettings.TabIndex = 10;
            this._BtnApplySettings.Text = "Apply";
            this._BtnApplySettings.UseVisualStyleBackColor = false;
            this._BtnApplySettings.Click += new System.EventHandler(this._BtnApplySettingsLabel_Click);
            // 
            // lbl_spvLabelText
            // 
            this.lbl_spvLabelText.AutoSize = true;
            this.lbl_spvLabelText.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvLabelText.Location = new System.Drawing.Point(15, 159);
            this.lbl_spvLabelText.Name = "lbl_spvLabelText";
            this.lbl_spvLabelText.Size = new System.Drawing.Size(36, 13);
            this.lbl_spvLabelText.TabIndex = 35;
            this.lbl_spvLabelText.Text = "Label:";
            // 
            // _BtnCancel
            // 
            this._BtnCancel.BackColor = System.Drawing.SystemColors.Control;
            this._BtnCancel.Location = new System.Drawing.Point(159, 388);
            this._BtnCancel.Name = "_BtnCancel";
            this._BtnCancel.Size = new System.Drawing.Size(96, 23);
            this._BtnCancel.TabIndex = 9;
            this._BtnCancel.Text = "Cancel";
            this._BtnCancel.UseVisualStyleBackColor = false;
            this._BtnCancel.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // _TxtImageUrl
            // 
            this._TxtImageUrl.Location = new System.Drawing.Point(152, 244);
            this._TxtImageUrl.Name = "_TxtImageUrl";
            this._TxtImageUrl.Size = new System.Drawing.Size(191, 20);
            this._TxtImageUrl.TabIndex = 41;
            this._TxtImageUrl.Text = "xDisplay.png";
            // 
            // _TxtLabelText
            // 
            this._TxtLabelText.Location = new System.Drawing.Point(152, 156);
            this._TxtLabelText.Name = "_TxtLabelText";
            this._TxtLabelText.Size = new System.Drawing.Size(191, 20);
            this._TxtLabelText.TabIndex = 36;
            this._TxtLabelText.Text = "<INVISIBLE LABEL>";
            // 
            // lbl_spvBorderColor
            // 
            this.lbl_spvBorderColor.AutoSize = true;
            this.lbl_spvBorderColor.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvBorderColor.Enabled = false;
            this.lbl_spvBorderColor.Location = new System.Drawing.Point(15, 221);
            this.lbl_spvBorderColor.Name = "lbl_spvBorderColor";
            this.lbl_spvBorderColor.Size = new System.Drawing.Size(68, 13);
            this.lbl_spvBorderColor.TabIndex = 40;
            this.lbl_spvBorderColor.Text = "Border Color:";
            // 
            // lbl_spvBackColor
            // 
            this.lbl_spvBackColor.AutoSize = true;
            this.lbl_spvBackColor.BackColor = System.Drawing.Color.Transparent;
            this.lbl_spvBackColor.Enabled = false;
            this.lbl_spvBackColor.Location = new System.Drawing.Point(15, 195);
            this.lbl_spvBackColor.Name = "lbl_spvBackColor";
            this.lbl_spvBackColor.Size = new System.Drawing.Size(62, 13);
            this.lbl_spvBackColor.TabIndex = 37;
            this.lbl_spvBackColor.Text = "Back Color:";
            // 
            // _TxtBorderColor
            // 
            this._TxtBorderColor.Enabled = false;
            this._TxtBorderColor.Location = new System.Drawing.Point(152, 218);
            this._TxtBorderColor.Name = "_TxtBorderColor";
            this._TxtBorderColor.Size = new System.Drawing.Size(191, 20);
            this._TxtBorderColor.TabIndex = 39;
            // 
            // _TxtBackColor
            // 
            this._TxtBackColor.Enabled = false;
            this._TxtBackColor.Location = new System.Drawing.Point(152, 192);
            this._TxtBackColor.Name = "_TxtBackColor";
            this._TxtBackColor.Size = new System.Drawing.Size(191, 20);
            this._TxtBackColor.TabIndex = 38;
            // 
            // CreateSpecialViewItemForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(389, 462);
            this.Controls.Add(this.tabPageControlSPV);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CreateSpecialViewItemForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CreateSpecialViewItemForm";
            this.TopMost = true;
            this.tabPageControlSPV.ResumeLayout(false);
            this.tab_spvHtmlPage.ResumeLayout(false);
            this.tab_spvHtmlPage.PerformLayout();
            this.tab_spvImageAndLabel.ResumeLayout(false);
            this.tab_spvImageAndLabel.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.TabControl tabPageControlSPV;
        private System.Windows.Forms.TabPage tab_spvHtmlPage;
        private System.Windows.Forms.Label lbl_spvShowHtmlTitel;
        private System.Windows.Forms.Label lbl_spvShowHtmlDescription;
        private System.Windows.Forms.Button _BtnApplySettingsHtmlPage;
        private System.Windows.Forms.Button _BtnCancelHtml;
        private System.Windows.Forms.TextBox _TxtWebUrl;
        private System.Windows.Forms.Label lbl_spvEnterUrl;
        private System.Windows.Forms.TabPage tab_spvImageAndLabel;
        private System.Windows.Forms.Label lbl_spvShowLabelTit;
        private System.Windows.Forms.Label lbl_spvShowLabelDescription;
        private System.Windows.Forms.Label lbl_spvBackgroundImagePath;
        private System.Windows.Forms.Button _BtnApplySettings;
        private System.Windows.Forms.Label lbl_spvLabelText;
        private System.Windows.Forms.Button _BtnCancel;
        private System.Windows.Forms.TextBox _TxtImageUrl;
        private System.Windows.Forms.TextBox _TxtLabelText;
        private System.Windows.Forms.Label lbl_spvBorderColor;
        private System.Windows.Forms.Label lbl_spvBackColor;
        private System.Windows.Forms.TextBox _TxtBorderColor;
        private System.Windows.Forms.TextBox _TxtBackColor;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
