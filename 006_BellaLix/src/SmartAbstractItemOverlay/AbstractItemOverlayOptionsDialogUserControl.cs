/*
 * Provides a WinForms options page where a user sets the look of one overlay label: its text,
 * font, foreground and background colors with their opacities, and one of six screen positions.
 * The host passes values in through the public properties, with colors as "A|R|G|B" strings and
 * the font as a FontConverter string, and then calls Init. A one-shot timer then copies those
 * stored values into the sliders, radio buttons and preview. User edits through the buttons,
 * sliders and radio buttons write back into the same fields and redraw the preview, and the host
 * reads the results through the same properties. Saving is handed to the plugin's SaveChanges and
 * is skipped while Loading is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VideoOS.Platform.Admin;

using BellaLix.SmartAbstractItemOverlay.Client;
using BellaLix.AbstractItemOverlay.Client;
namespace BellaLix.SmartAbstractItemOverlay
{
  public partial class AbstractItemOverlayOptionsDialogUserControl : VideoOS.Platform.Client.OptionsDialogUserControl
  {
    #region fields

    SmartAbstractItemOverlayConfigUpdate _communicationObject;
    private System.ComponentModel.IContainer components;
    private GroupBox groupBox4;
    
    SmartAbstractItemOverlayConfigUpdate smartCameraNameOverlayConfigUpdate;
   
    private Label _LblVersion;
    SmartAbstractItemOverlayOptionsDialogPlugin smartCameraNameOverlayOptionsDialogPlugin;
    /// <summary>
    /// The label starts at the top-left position until the host assigns another one.
    /// </summary>
    LabelPosition lblPosition_Name = LabelPosition.TOP_LEFT;
    LabelPosition lblPosition_DateTime;
    Label _LblLicenseText;
    GroupBox groupBox2;
    TrackBar _TrackOpacity_Background_Name;
    Label label5;
    TrackBar _TrackOpacity_Text_Name;
    Label label3;
    Button _BtnFont_Name;
    Button _BtnForColor_Name;
    Button _BtnBackColor_Name;

    Panel _PanelPositionName;

    RadioButton _RB_BottomCenter_Name;
    RadioButton _RB_TopCenter_Name;
    RadioButton _RB_BottomRight_Name;
    RadioButton _RB_TopRight_Name;
    RadioButton _RB_BottomLeft_Name;
    RadioButton _RB_TopLeft_Name;
    CheckBox _ChkEnableCameraName;
    Panel panel2;
    DoubleBufferedPanel _PanelPreviewName;
    FontDialog fontDialog1;
    ColorDialog _ColorDialogForground;
    ColorDialog _colorDiagBG;
    Panel panel1;
    TextBox _TxtContextText;





        /// <summary>
        /// The default alpha of 150 matches the designer's starting value of 150 for both opacity
        /// sliders.
        /// </summary>
        Color bgColor_Name = Color.FromArgb(150, 0, 0, 0);
    Color forColor_Name = Color.FromArgb(150, 255, 255, 255);

    Color bgColor_DateTime = Color.FromArgb(150, 0, 0, 0);
    Color forColor_DateTime = Color.FromArgb(150, 255, 255, 255);

    /// <summary>
    /// Holds a FontConverter string rather than a Font, so it can travel through the string
    /// property; the constructor replaces this empty value with a default.
    /// </summary>
    string fontName_Name = "";
   

      #endregion

    #region public
    //--------------
    public LabelPosition LabelPosition_Name
    {
      get 
      {
        return lblPosition_Name;
      }
      set
      {
        lblPosition_Name = value;

      }
    }

    public LabelPosition LabelPosition_DateTime
    {
      get
      {
        return lblPosition_DateTime;
      }
      set
      {
        lblPosition_DateTime = value;

      }
    }

    public string LabelFont_Name
    {
      get
      {
        return fontName_Name;
      }
      set
      {
        fontName_Name = value;

      }
    }

    public string LabelForegroundColor_Name
    {
      get
      {
        Color c = forColor_Name;
        // Serializes as alpha, red, green, blue joined by '|'. For example, the default white at
        // alpha 150 gives "150|255|255|255".
        return c.A.ToString() + "|" + c.R.ToString() + "|" + c.G.ToString() + "|" + c.B.ToString();
      }
      set
      {
        // Needs at least four '|'-separated integers. Fewer parts throw IndexOutOfRangeException,
        // non-numeric parts throw FormatException, and Color.FromArgb throws ArgumentException for
        // any part outside 0–255.
        string[] strs = value.Split('|');

        forColor_Name = Color.FromArgb(
                                        Int32.Parse(strs[0]),
                                        Int32.Parse(strs[1]),
                                        Int32.Parse(strs[2]),
                                        Int32.Parse(strs[3])
                                      );

      }
    }

    public string LabelBackgroundColor_Name
    {
      get
      {
        Color c = bgColor_Name;
        // Uses the same "A|R|G|B" layout as the foreground color. For example, the default black
        // at alpha 150 gives "150|0|0|0".
        return c.A.ToString() + "|" + c.R.ToString() + "|" + c.G.ToString() + "|" + c.B.ToString();
      }
      set
      {
        string[] strs = value.Split('|');

        bgColor_Name = Color.FromArgb(
                                        Int32.Parse(strs[0]),
                                        Int32.Parse(strs[1]),
                                        Int32.Parse(strs[2]),
                                        Int32.Parse(strs[3])
                                      );

      }
    }
   


    bool loading = false;
    bool isLicenseOkey = false;
    Color _LicenseTextColor = Color.LightSalmon;

    /// <summary>
    /// While true, saveAndRestart does not forward changes to the plugin.
    /// </summary>
    public bool Loading
    {
      get
      {
        return loading;
      }
      set
      {
        loading = value;
      }
    }
    /// <summary>
    /// Reads and writes the checkbox directly, so it is only valid after InitializeComponent has
    /// created the controls.
    /// </summary>
    public bool EnableTriggerOverlay
    {
      get
      {
        return _ChkEnableCameraName.Checked;
      }
      set
      {
        _ChkEnableCameraName.Checked = value;
      }
    }

    public string ContextText
    {
      get
      {
        return _TxtContextText.Text;
      }
      set
      {
        _TxtContextText.Text = value;
      }
    }
      #endregion

    /// <summary>
    /// Created once per instance. The tick handler stops and disposes it, so it fires a single
    /// time.
    /// </summary>
    System.Windows.Forms.Timer updateTimer = new System.Windows.Forms.Timer();

    bool isChangingNamePosition = false;
 
    public AbstractItemOverlayOptionsDialogUserControl(SmartAbstractItemOverlayConfigUpdate smartRCConfigUpdate, SmartAbstractItemOverlayOptionsDialogPlugin smartRCOptionsDialogPlugin)
    {
      // Sets the default font to Arial 22 bold, stored as a converter string. The host can later
      // replace it through LabelFont_Name.
      Font f = new Font("Arial", 22, FontStyle.Bold);
      FontConverter fc = new FontConverter();
      fontName_Name = fc.ConvertToString(f);

              _communicationObject = smartRCConfigUpdate;

        // Must run before the version label is written below, because the label is created here.
        InitializeComponent();

        // The assembly version replaces the version text set in the designer.
        string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        string Client_Name = "BrateVik - Smart Event Trigger Overlay";
        _LblVersion.Text = Client_Name + " -  Vers. " + version;

        smartCameraNameOverlayOptionsDialogPlugin = smartRCOptionsDialogPlugin;
        _PanelPositionName.BorderStyle = BorderStyle.Fixed3D;

      setControlToAutoTheming(this);
    }

      /// <summary>
      /// Registers the given control and then each direct child of this control. Controls nested
      /// deeper are not iterated here.
      /// </summary>
      private void setControlToAutoTheming(Control control)
      {

          VideoOS.Platform.Client.ClientControl.Instance.RegisterUIControlForAutoTheming(control);
          // Add all controls in the Form
          foreach (Control c in this.Controls)
              VideoOS.Platform.Client.ClientControl.Instance.RegisterUIControlForAutoTheming(c);

      }

      #region OptionsDialogUserControl




      public override void Close()
      {

          VideoOS.Platform.Client.ClientControl.Instance.CallOnUiThread(new Action(delegate ()
          {}));

      }
      protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    public override void Init()
    {
      // The 500 ms delay means that values assigned through the properties after Init, but before
      // the first tick, are what the controls end up showing.
      updateTimer.Interval = 500;
      updateTimer.Tick += new EventHandler(updateTimer_Tick);
      updateTimer.Start();
    }
    void updateTimer_Tick(object sender, EventArgs e)
    {
      // Stopping and disposing at the start of the tick makes this a one-shot initialization.
      updateTimer.Stop();
      updateTimer.Dispose();
          
          // Setting a slider fires its ValueChanged handler. That handler rebuilds the color with
          // this same alpha and redraws the preview, so the stored color does not change.
          _TrackOpacity_Text_Name.Value = forColor_Name.A;
          _TrackOpacity_Background_Name.Value = bgColor_Name.A;

          _PanelPreviewName.BackColor = BackColor;
          updatePreviewLabelName();

          _PanelPositionName.BorderStyle = BorderStyle.Fixed3D;
          
          // Checking a radio button fires _RB_PositionName_CheckedChanged, which writes the same
          // position back and unchecks the others. A position that matches none of the six checks
          // no button.
          if (lblPosition_Name == LabelPosition.TOP_LEFT)
          {
                _RB_TopLeft_Name.Checked = true;
          }
          else if (lblPosition_Name == LabelPosition.TOP_CENTER)
          {
                _RB_TopCenter_Name.Checked = true;
          }
          else if (lblPosition_Name == LabelPosition.TOP_RIGHT)
          {
                _RB_TopRight_Name.Checked = true;
          }
          else if (lblPosition_Name == LabelPosition.BOTTOM_LEFT)
          {
                _RB_BottomLeft_Name.Checked = true;
          }
          else if (lblPosition_Name == LabelPosition.BOTTOM_CENTER)
          {
                _RB_BottomCenter_Name.Checked = true;
          }
          else if (lblPosition_Name == LabelPosition.BOTTOM_RIGHT)
          {
                _RB_BottomRight_Name.Checked = true;
          }
    }

      /// <summary>
      /// Builds the control tree. Each slider's Value is set to 150 before its ValueChanged handler
      /// is attached, so building the sliders runs no handlers. The sliders range from 0 to 255,
      /// matching a color's alpha byte.
      /// </summary>
      private void InitializeComponent()
      {
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this._TxtContextText = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this._PanelPreviewName = new BellaLix.SmartAbstractItemOverlay.Client.DoubleBufferedPanel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._TrackOpacity_Background_Name = new System.Windows.Forms.TrackBar();
            this.label5 = new System.Windows.Forms.Label();
            this._TrackOpacity_Text_Name = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this._BtnFont_Name = new System.Windows.Forms.Button();
            this._BtnForColor_Name = new System.Windows.Forms.Button();
            this._BtnBackColor_Name = new System.Windows.Forms.Button();
            this._PanelPositionName = new System.Windows.Forms.Panel();
            this._RB_BottomCenter_Name = new System.Windows.Forms.RadioButton();
            this._RB_TopCenter_Name = new System.Windows.Forms.RadioButton();
            this._RB_BottomRight_Name = new System.Windows.Forms.RadioButton();
            this._RB_TopRight_Name = new System.Windows.Forms.RadioButton();
            this._RB_BottomLeft_Name = new System.Windows.Forms.RadioButton();
            this._RB_TopLeft_Name = new System.Windows.Forms.RadioButton();
            this._ChkEnableCameraName = new System.Windows.Forms.CheckBox();
            this._LblVersion = new System.Windows.Forms.Label();
            this._LblLicenseText = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this._ColorDialogForground = new System.Windows.Forms.ColorDialog();
            this._colorDiagBG = new System.Windows.Forms.ColorDialog();
            this.groupBox4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._TrackOpacity_Background_Name)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._TrackOpacity_Text_Name)).BeginInit();
            this._PanelPositionName.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this._TxtContextText);
            this.groupBox4.Controls.Add(this.panel2);
            this.groupBox4.Controls.Add(this.groupBox2);
            this.groupBox4.Controls.Add(this._BtnFont_Name);
            this.groupBox4.Controls.Add(this._BtnForColor_Name);
            this.groupBox4.Controls.Add(this._BtnBackColor_Name);
            this.groupBox4.Controls.Add(this._PanelPositionName);
            this.groupBox4.Controls.Add(this._ChkEnableCameraName);
            this.groupBox4.Location = new System.Drawing.Point(10, 50);
            this.groupBox4.MinimumSize = new System.Drawing.Size(635, 0);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(818, 722);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Smart Event Trigger Overlay Settings: ";
            // 
            // _TxtContextText
            // 
            this._TxtContextText.Location = new System.Drawing.Point(363, 29);
            this._TxtContextText.Name = "_TxtContextText";
            this._TxtContextText.Size = new System.Drawing.Size(259, 22);
            this._TxtContextText.TabIndex = 29;
            this._TxtContextText.Text = "Actions";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.AutoScroll = true;
            this.panel2.Controls.Add(this._PanelPreviewName);
            this.panel2.Location = new System.Drawing.Point(363, 158);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(449, 65);
            this.panel2.TabIndex = 27;
            // 
            // _PanelPreviewName
            // 
            this._PanelPreviewName.BackColor = System.Drawing.SystemColors.Control;
            this._PanelPreviewName.BgColorDraw = System.Drawing.Color.Empty;
            this._PanelPreviewName.FgColorDraw = System.Drawing.Color.Empty;
            this._PanelPreviewName.FontDraw = null;
            this._PanelPreviewName.ForeColor = System.Drawing.Color.White;
            this._PanelPreviewName.Location = new System.Drawing.Point(5, 3);
            this._PanelPreviewName.Name = "_PanelPreviewName";
            this._PanelPreviewName.Size = new System.Drawing.Size(260, 35);
            this._PanelPreviewName.TabIndex = 17;
            this._PanelPreviewName.TextDraw = null;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._TrackOpacity_Background_Name);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this._TrackOpacity_Text_Name);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(363, 73);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(259, 75);
            this.groupBox2.TabIndex = 26;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Opacity ";
            // 
            // _TrackOpacity_Background_Name
            // 
            this._TrackOpacity_Background_Name.AutoSize = false;
            this._TrackOpacity_Background_Name.Location = new System.Drawing.Point(101, 45);
            this._TrackOpacity_Background_Name.Maximum = 255;
            this._TrackOpacity_Background_Name.Name = "_TrackOpacity_Background_Name";
            this._TrackOpacity_Background_Name.Size = new System.Drawing.Size(153, 25);
            this._TrackOpacity_Background_Name.SmallChange = 10;
            this._TrackOpacity_Background_Name.TabIndex = 10;
            this._TrackOpacity_Background_Name.TickFrequency = 10;
            this._TrackOpacity_Background_Name.TickStyle = System.Windows.Forms.TickStyle.None;
            this._TrackOpacity_Background_Name.Value = 150;
            this._TrackOpacity_Background_Name.ValueChanged += new System.EventHandler(this._TrackOpacity_Background_Name_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 16);
            this.label5.TabIndex = 11;
            this.label5.Text = "Background:";
            // 
            // _TrackOpacity_Text_Name
            // 
            this._TrackOpacity_Text_Name.AutoSize = false;
            this._TrackOpacity_Text_Name.Location = new System.Drawing.Point(101, 20);
            this._TrackOpacity_Text_Name.Maximum = 255;
            this._TrackOpacity_Text_Name.Name = "_TrackOpacity_Text_Name";
            this._TrackOpacity_Text_Name.Size = new System.Drawing.Size(153, 25);
            this._TrackOpacity_Text_Name.SmallChange = 10;
            this._TrackOpacity_Text_Name.TabIndex = 7;
            this._TrackOpacity_Text_Name.TickFrequency = 10;
            this._TrackOpacity_Text_Name.TickStyle = System.Windows.Forms.TickStyle.None;
            this._TrackOpacity_Text_Name.Value = 150;
            this._TrackOpacity_Text_Name.ValueChanged += new System.EventHandler(this._TrackOpacity_Text_Name_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(59, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 16);
            this.label3.TabIndex = 9;
            this.label3.Text = "Text:";
            // 
            // _BtnFont_Name
            // 
            this._BtnFont_Name.Location = new System.Drawing.Point(261, 88);
            this._BtnFont_Name.Name = "_BtnFont_Name";
            this._BtnFont_Name.Size = new System.Drawing.Size(90, 29);
            this._BtnFont_Name.TabIndex = 25;
            this._BtnFont_Name.Text = "Font";
            this._BtnFont_Name.UseVisualStyleBackColor = true;
            this._BtnFont_Name.Click += new System.EventHandler(this._BtnFont_Name_Click);
            // 
            // _BtnForColor_Name
            // 
            this._BtnForColor_Name.Location = new System.Drawing.Point(261, 123);
            this._BtnForColor_Name.Name = "_BtnForColor_Name";
            this._BtnForColor_Name.Size = new System.Drawing.Size(90, 29);
            this._BtnForColor_Name.TabIndex = 24;
            this._BtnForColor_Name.Text = "Forground";
            this._BtnForColor_Name.UseVisualStyleBackColor = true;
            this._BtnForColor_Name.Visible = false;
            this._BtnForColor_Name.Click += new System.EventHandler(this._BtnForColor_Name_Click);
            // 
            // _BtnBackColor_Name
            // 
            this._BtnBackColor_Name.Location = new System.Drawing.Point(261, 158);
            this._BtnBackColor_Name.Name = "_BtnBackColor_Name";
            this._BtnBackColor_Name.Size = new System.Drawing.Size(90, 29);
            this._BtnBackColor_Name.TabIndex = 23;
            this._BtnBackColor_Name.Text = "Background";
            this._BtnBackColor_Name.UseVisualStyleBackColor = true;
            this._BtnBackColor_Name.Click += new System.EventHandler(this._BtnBackColor_Name_Click);
            // 
            // _PanelPositionName
            // 
            this._PanelPositionName.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this._PanelPositionName.Controls.Add(this._RB_BottomCenter_Name);
            this._PanelPositionName.Controls.Add(this._RB_TopCenter_Name);
            this._PanelPositionName.Controls.Add(this._RB_BottomRight_Name);
            this._PanelPositionName.Controls.Add(this._RB_TopRight_Name);
            this._PanelPositionName.Controls.Add(this._RB_BottomLeft_Name);
            this._PanelPositionName.Controls.Add(this._RB_TopLeft_Name);
            this._PanelPositionName.Location = new System.Drawing.Point(18, 88);
            this._PanelPositionName.Name = "_PanelPositionName";
            this._PanelPositionName.Size = new System.Drawing.Size(233, 99);
            this._PanelPositionName.TabIndex = 22;
            // 
            // _RB_BottomCenter_Name
            // 
            this._RB_BottomCenter_Name.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._RB_BottomCenter_Name.Location = new System.Drawing.Point(87, 57);
            this._RB_BottomCenter_Name.Name = "_RB_BottomCenter_Name";
            this._RB_BottomCenter_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_BottomCenter_Name.TabIndex = 5;
            this._RB_BottomCenter_Name.TabStop = true;
            this._RB_BottomCenter_Name.Text = "Bottom Center";
            this._RB_BottomCenter_Name.UseVisualStyleBackColor = true;
            this._RB_BottomCenter_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _RB_TopCenter_Name
            // 
            this._RB_TopCenter_Name.Location = new System.Drawing.Point(87, 3);
            this._RB_TopCenter_Name.Name = "_RB_TopCenter_Name";
            this._RB_TopCenter_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_TopCenter_Name.TabIndex = 4;
            this._RB_TopCenter_Name.TabStop = true;
            this._RB_TopCenter_Name.Text = "Top Center";
            this._RB_TopCenter_Name.UseVisualStyleBackColor = true;
            this._RB_TopCenter_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _RB_BottomRight_Name
            // 
            this._RB_BottomRight_Name.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._RB_BottomRight_Name.Location = new System.Drawing.Point(165, 57);
            this._RB_BottomRight_Name.Name = "_RB_BottomRight_Name";
            this._RB_BottomRight_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_BottomRight_Name.TabIndex = 3;
            this._RB_BottomRight_Name.TabStop = true;
            this._RB_BottomRight_Name.Text = "Bottom Right";
            this._RB_BottomRight_Name.UseVisualStyleBackColor = true;
            this._RB_BottomRight_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _RB_TopRight_Name
            // 
            this._RB_TopRight_Name.Location = new System.Drawing.Point(165, 3);
            this._RB_TopRight_Name.Name = "_RB_TopRight_Name";
            this._RB_TopRight_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_TopRight_Name.TabIndex = 2;
            this._RB_TopRight_Name.TabStop = true;
            this._RB_TopRight_Name.Text = "Top Right";
            this._RB_TopRight_Name.UseVisualStyleBackColor = true;
            this._RB_TopRight_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _RB_BottomLeft_Name
            // 
            this._RB_BottomLeft_Name.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._RB_BottomLeft_Name.Location = new System.Drawing.Point(3, 57);
            this._RB_BottomLeft_Name.Name = "_RB_BottomLeft_Name";
            this._RB_BottomLeft_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_BottomLeft_Name.TabIndex = 1;
            this._RB_BottomLeft_Name.TabStop = true;
            this._RB_BottomLeft_Name.Text = "Bottom Left";
            this._RB_BottomLeft_Name.UseVisualStyleBackColor = true;
            this._RB_BottomLeft_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _RB_TopLeft_Name
            // 
            this._RB_TopLeft_Name.Location = new System.Drawing.Point(3, 3);
            this._RB_TopLeft_Name.Name = "_RB_TopLeft_Name";
            this._RB_TopLeft_Name.Size = new System.Drawing.Size(68, 38);
            this._RB_TopLeft_Name.TabIndex = 0;
            this._RB_TopLeft_Name.TabStop = true;
            this._RB_TopLeft_Name.Text = "Top Left";
            this._RB_TopLeft_Name.UseVisualStyleBackColor = true;
            this._RB_TopLeft_Name.CheckedChanged += new System.EventHandler(this._RB_PositionName_CheckedChanged);
            // 
            // _ChkEnableCameraName
            // 
            this._ChkEnableCameraName.AutoSize = true;
            this._ChkEnableCameraName.Location = new System.Drawing.Point(11, 31);
            this._ChkEnableCameraName.Name = "_ChkEnableCameraName";
            this._ChkEnableCameraName.Size = new System.Drawing.Size(332, 20);
            this._ChkEnableCameraName.TabIndex = 2;
            this._ChkEnableCameraName.Text = "Enable Trigger Events over Context Menu with name:";
            this._ChkEnableCameraName.UseVisualStyleBackColor = true;
            // 
            // _LblVersion
            // 
            this._LblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._LblVersion.Font = new System.Drawing.Font("Arial", 6.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblVersion.Location = new System.Drawing.Point(379, 14);
            this._LblVersion.Name = "_LblVersion";
            this._LblVersion.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._LblVersion.Size = new System.Drawing.Size(455, 19);
            this._LblVersion.TabIndex = 6;
            this._LblVersion.Text = "Smart Event Trigger Overlay  Vers. 0.3.0.0 B01";
            // 
            // _LblLicenseText
            // 
            this._LblLicenseText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._LblLicenseText.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._LblLicenseText.ForeColor = System.Drawing.Color.DarkRed;
            this._LblLicenseText.Location = new System.Drawing.Point(7, 12);
            this._LblLicenseText.Name = "_LblLicenseText";
            this._LblLicenseText.Size = new System.Drawing.Size(426, 32);
            this._LblLicenseText.TabIndex = 15;
            this._LblLicenseText.Text = "License Information loading...";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this._LblVersion);
            this.panel1.Controls.Add(this._LblLicenseText);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Location = new System.Drawing.Point(12, 10);
            this.panel1.MinimumSize = new System.Drawing.Size(660, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(843, 797);
            this.panel1.TabIndex = 16;
            // 
            // AbstractItemOverlayOptionsDialogUserControl
            // 
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Arial", 9.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AbstractItemOverlayOptionsDialogUserControl";
            this.Size = new System.Drawing.Size(868, 785);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._TrackOpacity_Background_Name)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._TrackOpacity_Text_Name)).EndInit();
            this._PanelPositionName.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #region event Handlings

        private void saveAndRestart()
    {
      // Skipping the save while loading keeps values being pushed in by the host from triggering
      // saves of half-loaded state.
      if (!loading)//don't save while loading
      {
        smartCameraNameOverlayOptionsDialogPlugin.SaveChanges();

      }

    }

    private void updatePreviewLabelName()
    {
      updatePreviewLabelNamePanel();
      
    }
    private void updatePreviewLabelNamePanel()
    {
      Size size = _PanelPreviewName.Size;
      // One space is added on each side so the drawn background extends past the glyphs.
      string textString = " " + ContextText + " ";
      FontConverter fc = new FontConverter();
      // Also sets the font dialog's current font as a side effect, so the dialog opens on the
      // stored font.
      Font f = fontDialog1.Font = fc.ConvertFromString(fontName_Name) as Font;
      using (Graphics g = CreateGraphics())
      {
        SizeF sizeText = g.MeasureString(textString, f);
        // The measured size is truncated to whole pixels and padded by 10. For example, a
        // measurement of 80.6 x 25.3 gives a panel of 90 x 35. The preview sits in an
        // auto-scrolling panel, so wider text scrolls instead of clipping.
        size = new Size( (int)sizeText.Width + 10, (int)sizeText.Height + 10);
      }

      _PanelPreviewName.TextDraw = textString;
      _PanelPreviewName.BgColorDraw = bgColor_Name;

      _PanelPreviewName.FgColorDraw = forColor_Name;

      _PanelPreviewName.FontDraw = f;

      _PanelPreviewName.Size = size;
      // Refresh forces an immediate repaint with the new text, colors and font.
      _PanelPreviewName.Refresh();
    }

    

    private void _BtnFont_Name_Click(object sender, EventArgs e)
    {
      FontConverter fc = new FontConverter();

      // The previous font string is kept so it can be restored if converting or showing the font
      // fails.
      string oldFontString = fontName_Name;
      try
      {
        fontDialog1.Font = fc.ConvertFromString(fontName_Name) as Font;
        if (fontDialog1.ShowDialog() == DialogResult.OK)
        {
          fontName_Name = fc.ConvertToString(fontDialog1.Font);
          
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, "Select an other Font:\n\n" + ex.Message, "Font is not compatible!");
        // Restores the previous font, so a failed choice leaves the stored font unchanged.
        fontName_Name = oldFontString;
      }
      updatePreviewLabelName();
    }
    private void _BtnForColor_Name_Click(object sender, EventArgs e)
    {
      // The dialog opens on the current color. Cancel keeps the stored color, and OK replaces it
      // wholesale.
      _ColorDialogForground.Color = forColor_Name;
      if (_ColorDialogForground.ShowDialog() == DialogResult.OK)
      {
        forColor_Name = _ColorDialogForground.Color;
      }
      updatePreviewLabelName();
    }

    private void _BtnBackColor_Name_Click(object sender, EventArgs e)
    {
      _colorDiagBG.Color = bgColor_Name;
      if (_colorDiagBG.ShowDialog() == DialogResult.OK)
      {
        bgColor_Name = _colorDiagBG.Color;
      }
      updatePreviewLabelName();
    }

    private void _TrackOpacity_Text_Name_ValueChanged(object sender, EventArgs e)
    {
      // Only the alpha changes, and red, green and blue are kept. For example, white at 150 with
      // the slider moved to 200 becomes (200, 255, 255, 255).
      forColor_Name = Color.FromArgb(_TrackOpacity_Text_Name.Value, forColor_Name.R, forColor_Name.G, forColor_Name.B);
      updatePreviewLabelName();
    }

    private void _TrackOpacity_Background_Name_ValueChanged(object sender, EventArgs e)
    {
      // Replaces only the background alpha, like the text slider does for the text color.
      bgColor_Name = Color.FromArgb(_TrackOpacity_Background_Name.Value, bgColor_Name.R, bgColor_Name.G, bgColor_Name.B);
      updatePreviewLabelName();
    }


    #region RadioButtons
    /// <summary>
    /// All six radio buttons share this handler. It fires both for the button that turns on and for
    /// each one that turns off, and only the button that turns on acts.
    /// </summary>
    private void _RB_PositionName_CheckedChanged(object sender, EventArgs e)
    {

      RadioButton rb = sender as RadioButton;

      if (rb.Checked)
      {
        // Unchecking the other buttons below raises this event again. The flag stops any nested
        // call from re-running the position logic while one is already in progress.
        if (!isChangingNamePosition)
        {
          isChangingNamePosition = true;
          if (rb == _RB_TopLeft_Name)
          {
            lblPosition_Name = LabelPosition.TOP_LEFT;
            _RB_TopCenter_Name.Checked = false;
            _RB_TopRight_Name.Checked = false;
            _RB_BottomCenter_Name.Checked = false;
            _RB_BottomLeft_Name.Checked = false;
            _RB_BottomRight_Name.Checked = false;
          }
          else if (rb == _RB_TopCenter_Name)
          {
            lblPosition_Name = LabelPosition.TOP_CENTER;
            _RB_TopLeft_Name.Checked = false;
            _RB_TopRight_Name.Checked = false;
            _RB_BottomCenter_Name.Checked = false;
            _RB_BottomLeft_Name.Checked = false;
            _RB_BottomRight_Name.Checked = false;
          }
          else if (rb == _RB_TopRight_Name)
          {
            lblPosition_Name = LabelPosition.TOP_RIGHT;
            _RB_TopLeft_Name.Checked = false;
            _RB_TopCenter_Name.Checked = false;
            _RB_BottomCenter_Name.Checked = false;
            _RB_BottomLeft_Name.Checked = false;
            _RB_BottomRight_Name.Checked = false;
          }
          else if (rb == _RB_BottomLeft_Name)
          {
            lblPosition_Name = LabelPosition.BOTTOM_LEFT;
            _RB_TopLeft_Name.Checked = false;
            _RB_TopCenter_Name.Checked = false;
            _RB_TopRight_Name.Checked = false;
            _RB_BottomCenter_Name.Checked = false;
            _RB_BottomRight_Name.Checked = false;
          }
          else if (rb == _RB_BottomCenter_Name)
          {
            lblPosition_Name = LabelPosition.BOTTOM_CENTER;
            _RB_TopLeft_Name.Checked = false;
            _RB_TopCenter_Name.Checked = false;
            _RB_TopRight_Name.Checked = false;
            _RB_BottomLeft_Name.Checked = false;
            _RB_BottomRight_Name.Checked = false;

          }
          else if (rb == _RB_BottomRight_Name)
          {
            lblPosition_Name = LabelPosition.BOTTOM_RIGHT;
            _RB_TopLeft_Name.Checked = false;
            _RB_TopCenter_Name.Checked = false;
            _RB_TopRight_Name.Checked = false;
            _RB_BottomCenter_Name.Checked = false;
            _RB_BottomLeft_Name.Checked = false;
          }
          // Cleared after every branch, including a sender that matches none of the six buttons,
          // so later clicks are still handled.
          isChangingNamePosition = false;
        }
      }
    }

    #endregion
    #endregion

          }
}
