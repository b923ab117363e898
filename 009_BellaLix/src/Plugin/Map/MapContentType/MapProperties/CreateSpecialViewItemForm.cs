/*
 * A dialog that builds a SpecialViewItem from what the user types on one of two tabs and passes it
 * to subscribers through an event. The constructor creates the controls, then sets their localized
 * text and theme colours, then fills the text boxes from the item it is given. Each tab's Apply
 * handler builds a new item from that tab's fields, raises the event and disposes the form. Both
 * Cancel buttons share one handler that only closes the form.
 */
using System;
using System.Windows.Forms;

using BellaLix.Plugin.Map.MapHandler;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using BellaLix.MIPPlugin.SmartControlRoom.Client;

using VideoOS.Platform;
using VideoOS.Platform.Client;
using System.Drawing;



namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
	public class CreateSpecialViewItemForm : Form
	{
		/// <summary>
		/// Raised by either Apply handler. With no subscriber, Apply builds an item but raises
		/// nothing and leaves the form open.
		/// </summary>
		public event NewSpecialViewItemHandler _NewSpecialViewItemHandler;
		/// <summary>
		/// Replaced by a new instance on every Apply click.
		/// </summary>
		private SpecialViewItem _specialViewItem = null;

		private Button _BtnCancel;
		private Button _BtnApplySettings;
		private Label lbl_spvLabelText;
		private TextBox _TxtLabelText;
		private Label lbl_spvBackColor;
		private TextBox _TxtBackColor;
		private TextBox _TxtBorderColor;
		private Label lbl_spvBorderColor;
		private Label lbl_spvBackgroundImagePath;
		private TextBox _TxtImageUrl;
		private Label lbl_spvEnterUrl;
		private TextBox _TxtWebUrl;
		private ColorDialog _ColorDialogBorder;
		private ColorDialog _ColorDialogBackground;
		private TabControl tabPageControlSPV;
		private TabPage tab_spvImageAndLabel;
		private TabPage tab_spvHtmlPage;
		private Label lbl_spvShowHtmlDescription;
		private Button _BtnApplySettingsHtmlPage;
		private Button _BtnCancelHtml;
		private Label lbl_spvShowHtmlTitel;
		private Label lbl_spvShowLabelTit;
		private Label lbl_spvShowLabelDescription;
		private System.ComponentModel.IContainer components = null;

		

		/// <summary>
		/// The specialViewItem argument must not be null, since its Label.LabelText is read. The
		/// two colour boxes show Color.Black's text ("Color [Black]") rather than the item's own
		/// colours.
		/// </summary>
		public CreateSpecialViewItemForm(SpecialViewItem specialViewItem)
		{
			InitializeComponent();
			
			updateCulture();
			
			updateFormTheme();

			_TxtLabelText.Text = specialViewItem.Label.LabelText;
			_TxtBackColor.Text = Color.Black.ToString();
			_TxtImageUrl.Text = specialViewItem.BackImageUrl;
			_TxtBorderColor.Text = Color.Black.ToString();
			_TxtWebUrl.Text = specialViewItem.WebSiteUrl;

		}

		/// <summary>
		/// Button text is set to black because InitializeComponent gives the buttons the system
		/// Control back colour, whatever the theme's colours are.
		/// </summary>
		private void updateFormTheme() {
			this.BackColor = ClientControl.Instance.Theme.BackgroundColor;
			this.ForeColor = ClientControl.Instance.Theme.TextColor;
			tab_spvHtmlPage.BackColor = ClientControl.Instance.Theme.BackgroundColor;
			tab_spvImageAndLabel.BackColor = ClientControl.Instance.Theme.BackgroundColor;
			_BtnApplySettings.ForeColor = Color.Black;
			_BtnCancel.ForeColor = Color.Black;
			_BtnApplySettingsHtmlPage.ForeColor = Color.Black;
			_BtnCancelHtml.ForeColor = Color.Black;
		}

		/// <summary>
		/// Localized strings replace the designer's default English text, so this must run after
		/// InitializeComponent.
		/// </summary>
		private void updateCulture()
		{
			this.Text = MapContentControlResources.SpecialViewFormTitel;
			
			lbl_spvBackColor.Text = MapContentControlResources.Lbl_spvBackColor;
			lbl_spvBackgroundImagePath.Text = MapContentControlResources.Lbl_spvBackgroundImagePath;
			lbl_spvBorderColor.Text = MapContentControlResources.Lbl_spvBorderColor;
			lbl_spvEnterUrl.Text = MapContentControlResources.Lbl_spvEnterUrl;
			lbl_spvLabelText.Text = MapContentControlResources.Lbl_spvLabelText;
			lbl_spvShowHtmlDescription.Text = MapContentControlResources.Lbl_spvShowHtmlDescription;
			lbl_spvShowHtmlTitel.Text = MapContentControlResources.Lbl_spvShowHtmlTitel;
			lbl_spvShowLabelDescription.Text = MapContentControlResources.Lbl_spvShowLabelDescription;
			lbl_spvShowLabelTit.Text = MapContentControlResources.Lbl_spvShowLabelTit;
			tab_spvHtmlPage.Text = MapContentControlResources.Tab_spvHtmlPage;
			tab_spvImageAndLabel.Text = MapContentControlResources.Tab_spvImageAndLabel;
			_BtnApplySettings.Text = MapContentControlResources.gApply;
			_BtnCancel.Text = MapContentControlResources.gCancel;
		}

		private void dispose(object sender, EventArgs e)
		{
			Dispose(true);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The label-and-image variant always gets black colours and an empty web URL.
		/// </summary>
		private void _BtnApplySettingsLabel_Click(object sender, EventArgs e)
		{
			_specialViewItem = new SpecialViewItem(_TxtLabelText.Text);
			_specialViewItem.Backcolor = Color.Black;
			_specialViewItem.BackImageUrl = _TxtImageUrl.Text;
			_specialViewItem.Bordercolor = Color.Black;
			_specialViewItem.WebSiteUrl = "";

			if (null != _NewSpecialViewItemHandler)
			{
				_NewSpecialViewItemHandler(this, new NewSpecialViewItemEvent(_specialViewItem));
				// Disposal happens only after the handlers return, so subscribers can still read
				// the form during the call.
				Dispose(true);
			}
		}

		/// <summary>
		/// The label text comes from the other tab's text box. The image URL is cleared, and the
		/// colours are left as the SpecialViewItem constructor sets them.
		/// </summary>
		private void _BtnApplySettingsHtmlPage_Click(object sender, EventArgs e) {
			_specialViewItem = new SpecialViewItem(_TxtLabelText.Text);
			_specialViewItem.WebSiteUrl = _TxtWebUrl.Text;
			_specialViewItem.BackImageUrl = "";

			if (null != _NewSpecialViewItemHandler)
			{
				_NewSpecialViewItemHandler(this, new NewSpecialViewItemEvent(_specialViewItem));
				Dispose(true);
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The HTML tab is added to the tab control first, so with SelectedIndex 0 it is the tab
		/// shown when the form opens.
		/// </summary>
		private void InitializeComponent()
		{
			this._BtnCancel = new System.Windows.Forms.Button();
			this._BtnApplySettings = new System.Windows.Forms.Button();
			this.lbl_spvLabelText = new System.Windows.Forms.Label();
			this._TxtLabelText = new System.Windows.Forms.TextBox();
			this.lbl_spvBackColor = new System.Windows.Forms.Label();
			this._TxtBackColor = new System.Windows.Forms.TextBox();
			this._TxtBorderColor = new System.Windows.Forms.TextBox();
			this.lbl_spvBorderColor = new System.Windows.Forms.Label();
			this.lbl_spvBackgroundImagePath = new System.Windows.Forms.Label();
			this._TxtImageUrl = new System.Windows.Forms.TextBox();
			this.lbl_spvEnterUrl = new System.Windows.Forms.Label();
			this._TxtWebUrl = new System.Windows.Forms.TextBox();
			this._ColorDialogBorder = new System.Windows.Forms.ColorDialog();
			this._ColorDialogBackground = new System.Windows.Forms.ColorDialog();
			this.tabPageControlSPV = new System.Windows.Forms.TabControl();
			this.tab_spvHtmlPage = new System.Windows.Forms.TabPage();
			this.lbl_spvShowHtmlTitel = new System.Windows.Forms.Label();
			this.lbl_spvShowHtmlDescription = new System.Windows.Forms.Label();
			this._BtnApplySettingsHtmlPage = new System.Windows.Forms.Button();
			this._BtnCancelHtml = new System.Windows.Forms.Button();
			this.tab_spvImageAndLabel = new System.Windows.Forms.TabPage();
			this.lbl_spvShowLabelTit = new System.Windows.Forms.Label();
			this.lbl_spvShowLabelDescription = new System.Windows.Forms.Label();
			this.tabPageControlSPV.SuspendLayout();
			this.tab_spvHtmlPage.SuspendLayout();
			this.tab_spvImageAndLabel.SuspendLayout();
			this.SuspendLayout();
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
			// _TxtLabelText
			// 
			this._TxtLabelText.Location = new System.Drawing.Point(152, 156);
			this._TxtLabelText.Name = "_TxtLabelText";
			this._TxtLabelText.Size = new System.Drawing.Size(191, 20);
			this._TxtLabelText.TabIndex = 36;
			this._TxtLabelText.Text = "<INVISIBLE LABEL>";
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
			// _TxtBackColor
			// 
			this._TxtBackColor.Enabled = false;
			this._TxtBackColor.Location = new System.Drawing.Point(152, 192);
			this._TxtBackColor.Name = "_TxtBackColor";
			this._TxtBackColor.Size = new System.Drawing.Size(191, 20);
			this._TxtBackColor.TabIndex = 38;
			// 
			// _TxtBorderColor
			// 
			this._TxtBorderColor.Enabled = false;
			this._TxtBorderColor.Location = new System.Drawing.Point(152, 218);
			this._TxtBorderColor.Name = "_TxtBorderColor";
			this._TxtBorderColor.Size = new System.Drawing.Size(191, 20);
			this._TxtBorderColor.TabIndex = 39;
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
			// _TxtImageUrl
			// 
			this._TxtImageUrl.Location = new System.Drawing.Point(152, 244);
			this._TxtImageUrl.Name = "_TxtImageUrl";
			this._TxtImageUrl.Size = new System.Drawing.Size(191, 20);
			this._TxtImageUrl.TabIndex = 41;
			this._TxtImageUrl.Text = "xDisplay.png";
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
			// _TxtWebUrl
			// 
			this._TxtWebUrl.Location = new System.Drawing.Point(25, 206);
			this._TxtWebUrl.Name = "_TxtWebUrl";
			this._TxtWebUrl.Size = new System.Drawing.Size(314, 20);
			this._TxtWebUrl.TabIndex = 44;
			this._TxtWebUrl.Text = "http://display.example";
			// 
			// tabPageControlSPV
			// 
			this.tabPageControlSPV.Controls.Add(this.tab_spvHtmlPage);
			this.tabPageControlSPV.Controls.Add(this.tab_spvImageAndLabel);
			this.tabPageControlSPV.Location = new System.Drawing.Point(12, 12);
			this.tabPageControlSPV.Name = "tabPageControlSPV";
			this.tabPageControlSPV.SelectedIndex = 0;
			this.tabPageControlSPV.Size = new System.Drawing.Size(371, 443);
			this.tabPageControlSPV.TabIndex = 46;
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
			this.lbl_spvShowHtmlDescription.Text = "This View item can be used on the \r\nSmart Client 5.5 or above and \r\nXDisplay v.1.9" +
    ".5.0 or above";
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
			this.lbl_spvShowLabelDescription.Text = "This View item can be used with the \r\nXDisplay v.1.9.5.0 or above\r\n\r\n(Please Enter" +
    " the full qualified path for your Image resource. \r\nThe path from the XDisplays" +
    " point of view! )";
			// 
			// CreateSpecialViewItemForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(395, 468);
			this.Controls.Add(this.tabPageControlSPV);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateSpecialViewItemForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Create Special View item";
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.Magenta;
			this.tabPageControlSPV.ResumeLayout(false);
			this.tab_spvHtmlPage.ResumeLayout(false);
			this.tab_spvHtmlPage.PerformLayout();
			this.tab_spvImageAndLabel.ResumeLayout(false);
			this.tab_spvImageAndLabel.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
