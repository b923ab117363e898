using System.Drawing;
using System.Windows.Forms;

using VideoOS.Platform;
using VideoOS.Platform.Admin;

using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;

using QuadeVik.SmartRCController.Configuration;

using QuadeVik.SmartRCController.Event;

namespace QuadeVik.SmartRCController.Admin
{
	public partial class ConfigruationItemNodeUserControl : ItemNodeUserControl
	{
		#region Component Designer generated code

		/// <summary>
		/// Lays out the tabs the code behind fills: SmartRC instances, viewpoints, scenarios, the
		/// alarm dispatcher and the server API settings.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new TabControl();
			this.pictureBox1 = new PictureBox();
			this._LblVersion = new Label();
			this._LblLicInfo = new Label();
			this._BtnManual = new Button();
			this._BtnDiscard = new Button();
			this._BtnSaveAndLoad = new Button();
			this.tabPage1 = new TabPage();
			this.label6 = new Label();
			this._TxtSmartRCName = new TextBox();
			this.label2 = new Label();
			this._TxtSmartRCUrl = new TextBox();
			this.label3 = new Label();
			this.numRCPort = new NumericUpDown();
			this.label11 = new Label();
			this._NumRCMonitors = new NumericUpDown();
			this._ChkIsSSL = new CheckBox();
			this._ChkAuthenticate = new CheckBox();
			this.label5 = new Label();
			this._TxtUsername = new TextBox();
			this.label10 = new Label();
			this._TxtPassword = new TextBox();
			this._BtnAddNew = new Button();
			this._BtnDeleteSelected = new Button();
			this._BtnRefreshSmartRCInstances = new Button();
			this._BtnAssignReplaceInstanc = new Button();
			this._DataGridIncomingEvents = new DataGridView();
			this.tabPage2 = new TabPage();
			this._LblViewPointTree = new Label();
			this.viewPointSelectTreeView = new TreeView();
			this.label7 = new Label();
			this._PanelViewPointLayoutPreview = new Panel();
			this._BtnCreateViewPoint = new Button();
			this._BtnChangeViewPoint = new Button();
			this._BtnDeleteViewPoint = new Button();
			this.tabPage3 = new TabPage();
			this.label9 = new Label();
			this.scenarioSelectTreeView = new TreeView();
			this.label8 = new Label();
			this._PanelScenarioLayoutPreview = new Panel();
			this._RtbScenarioSummary = new RichTextBox();
			this.label26 = new Label();
			this._CmbScenarioAlarmBehavior = new ComboBox();
			this._LblFrontendScenarioInfo = new Label();
			this._BtnCreateScenario = new Button();
			this._BtnChangeScenario = new Button();
			this._BtnDeleteScenario = new Button();
			this._TabAlarmDispatcher = new TabPage();
			this.label1 = new Label();
			this._TreeViewSmartRCControllers = new TreeView();
			this._CheckButtonHierarchyView = new CheckBox();
			this._LblRCName = new Label();
			this._ChkIsAlarmReceiver = new CheckBox();
			this._GrpAlarmQueue = new GroupBox();
			this.groupBox1 = new GroupBox();
			this._ChkEnabled = new CheckBox();
			this.label12 = new Label();
			this._NumMonitor = new NumericUpDown();
			this.label4 = new Label();
			this._CmbQueueBehavior = new ComboBox();
			this.label16 = new Label();
			this._CmbDispatchTypeBehavior = new ComboBox();
			this.label13 = new Label();
			this._CmbEventClearMonitor = new ComboBox();
			this._LblBehaviorDescription = new Label();
			this._GrpMonitorSelection = new GroupBox();
			this._CmbSelectNextMonitor = new ComboBox();
			this._CheckedListShareWithMonitors = new CheckedListBox();
			this._LblIndex = new Label();
			this._NumIndex = new NumericUpDown();
			this._LblViewsForInsert = new Label();
			this._CmbViewColumns = new ComboBox();
			this._LblMaxAlarmsBeforeQueue = new Label();
			this._NumMaxAlarmsShown = new NumericUpDown();
			this.label14 = new Label();
			this._CheckListCategorieFilters = new CheckedListBox();
			this.label15 = new Label();
			this._ChkShowAlarmInfoInView = new CheckBox();
			this._LblFontPreview = new Label();
			this._BtnFontType = new Button();
			this._BtnResetFont = new Button();
			this._BtnApply = new Button();
			this._BtnRemove = new Button();
			this.tabPageServerAPI = new TabPage();
			this._ChkServerAPI_Enabled = new CheckBox();
			this.label17 = new Label();
			this._NumServerAPIPort = new NumericUpDown();
			this.groupBox2 = new GroupBox();
			this._RadioServerAPI_VMSUser = new RadioButton();
			this._RadioServerAPI_IndividualUser = new RadioButton();
			this.label19 = new Label();
			this._TxtServerAPI_Username = new TextBox();
			this.label18 = new Label();
			this._TxtServerAPI_Password = new TextBox();
			this.label22 = new Label();
			this._TxtServerAPI_AdminUsername = new TextBox();
			this.label23 = new Label();
			this._TxtServerAPI_AdminPassword = new TextBox();
			this.groupBox3 = new GroupBox();
			this.label21 = new Label();
			this._TxtServerAPI_SSLCertificationPath = new TextBox();
			this._btnSSLCert = new Button();
			this.label20 = new Label();
			this._TxtServerAPI_CertPass = new TextBox();
			this.label24 = new Label();
			this._btnGetYaml = new Button();
			this.label25 = new Label();
			this._BtnDownloadCA = new Button();
			this.panel1 = new Panel();
			this._TreeImageList = new ImageList(this.components);
			this.imageList1 = new ImageList(this.components);
			this.fontDialog1 = new FontDialog();
			this.colorDialog1 = new ColorDialog();
			this.openFileDialogCert = new OpenFileDialog();
			this.saveFileDialogOpenAPIYaml = new SaveFileDialog();
			this.SuspendLayout();
			//
			// tabControl1
			//
			this.tabControl1.Location = new Point(0, 40);
			this.tabControl1.Size = new Size(880, 560);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(this.tabControl1);
			//
			// pictureBox1
			//
			this.pictureBox1.Location = new Point(4, 4);
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.Name = "pictureBox1";
			this.Controls.Add(this.pictureBox1);
			//
			// _LblVersion
			//
			this._LblVersion.Location = new Point(40, 4);
			this._LblVersion.Size = new Size(200, 16);
			this._LblVersion.Name = "_LblVersion";
			this.Controls.Add(this._LblVersion);
			//
			// _LblLicInfo
			//
			this._LblLicInfo.Location = new Point(40, 20);
			this._LblLicInfo.Size = new Size(420, 18);
			this._LblLicInfo.Name = "_LblLicInfo";
			this._LblLicInfo.Cursor = Cursors.Hand;
			this._LblLicInfo.Click += new System.EventHandler(this._LblLicInfo_Click);
			this.Controls.Add(this._LblLicInfo);
			//
			// _BtnManual
			//
			this._BtnManual.Location = new Point(470, 8);
			this._BtnManual.Size = new Size(90, 26);
			this._BtnManual.Name = "_BtnManual";
			this._BtnManual.Text = "Manual";
			this._BtnManual.Click += new System.EventHandler(this._BtnManual_Click);
			this.Controls.Add(this._BtnManual);
			//
			// _BtnDiscard
			//
			this._BtnDiscard.Location = new Point(660, 8);
			this._BtnDiscard.Size = new Size(100, 26);
			this._BtnDiscard.Name = "_BtnDiscard";
			this._BtnDiscard.Text = "Discard";
			this._BtnDiscard.Click += new System.EventHandler(this._BtnDiscard_Click);
			this.Controls.Add(this._BtnDiscard);
			//
			// _BtnSaveAndLoad
			//
			this._BtnSaveAndLoad.Location = new Point(770, 8);
			this._BtnSaveAndLoad.Size = new Size(100, 26);
			this._BtnSaveAndLoad.Name = "_BtnSaveAndLoad";
			this._BtnSaveAndLoad.Text = "Save";
			this._BtnSaveAndLoad.Click += new System.EventHandler(this._BtnSaveAndLoad_Click);
			this.Controls.Add(this._BtnSaveAndLoad);
			//
			// tabPage1
			//
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Text = "SmartRC Instances";
			this.tabControl1.TabPages.Add(this.tabPage1);
			//
			// label6
			//
			this.label6.Location = new Point(10, 12);
			this.label6.Size = new Size(90, 20);
			this.label6.Name = "label6";
			this.label6.Text = "Name";
			this.tabPage1.Controls.Add(this.label6);
			//
			// _TxtSmartRCName
			//
			this._TxtSmartRCName.Location = new Point(110, 10);
			this._TxtSmartRCName.Size = new Size(200, 22);
			this._TxtSmartRCName.Name = "_TxtSmartRCName";
			this.tabPage1.Controls.Add(this._TxtSmartRCName);
			//
			// label2
			//
			this.label2.Location = new Point(10, 40);
			this.label2.Size = new Size(90, 20);
			this.label2.Name = "label2";
			this.label2.Text = "Address";
			this.tabPage1.Controls.Add(this.label2);
			//
			// _TxtSmartRCUrl
			//
			this._TxtSmartRCUrl.Location = new Point(110, 38);
			this._TxtSmartRCUrl.Size = new Size(200, 22);
			this._TxtSmartRCUrl.Name = "_TxtSmartRCUrl";
			this.tabPage1.Controls.Add(this._TxtSmartRCUrl);
			//
			// label3
			//
			this.label3.Location = new Point(320, 40);
			this.label3.Size = new Size(40, 20);
			this.label3.Name = "label3";
			this.label3.Text = "Port";
			this.tabPage1.Controls.Add(this.label3);
			//
			// numRCPort
			//
			this.numRCPort.Location = new Point(365, 38);
			this.numRCPort.Size = new Size(80, 22);
			this.numRCPort.Name = "numRCPort";
			this.numRCPort.Maximum = 65535;
			this.numRCPort.Value = 4040;
			this.tabPage1.Controls.Add(this.numRCPort);
			//
			// label11
			//
			this.label11.Location = new Point(10, 68);
			this.label11.Size = new Size(90, 20);
			this.label11.Name = "label11";
			this.label11.Text = "Monitors";
			this.tabPage1.Controls.Add(this.label11);
			//
			// _NumRCMonitors
			//
			this._NumRCMonitors.Location = new Point(110, 66);
			this._NumRCMonitors.Size = new Size(60, 22);
			this._NumRCMonitors.Name = "_NumRCMonitors";
			this._NumRCMonitors.Minimum = 1;
			this._NumRCMonitors.Maximum = 64;
			this.tabPage1.Controls.Add(this._NumRCMonitors);
			//
			// _ChkIsSSL
			//
			this._ChkIsSSL.Location = new Point(180, 66);
			this._ChkIsSSL.Size = new Size(80, 22);
			this._ChkIsSSL.Name = "_ChkIsSSL";
			this._ChkIsSSL.Text = "SSL";
			this.tabPage1.Controls.Add(this._ChkIsSSL);
			//
			// _ChkAuthenticate
			//
			this._ChkAuthenticate.Location = new Point(10, 94);
			this._ChkAuthenticate.Size = new Size(120, 22);
			this._ChkAuthenticate.Name = "_ChkAuthenticate";
			this._ChkAuthenticate.Text = "Authenticate";
			this.tabPage1.Controls.Add(this._ChkAuthenticate);
			//
			// label5
			//
			this.label5.Location = new Point(140, 96);
			this.label5.Size = new Size(70, 20);
			this.label5.Name = "label5";
			this.label5.Text = "Username";
			this.tabPage1.Controls.Add(this.label5);
			//
			// _TxtUsername
			//
			this._TxtUsername.Location = new Point(215, 94);
			this._TxtUsername.Size = new Size(120, 22);
			this._TxtUsername.Name = "_TxtUsername";
			this.tabPage1.Controls.Add(this._TxtUsername);
			//
			// label10
			//
			this.label10.Location = new Point(345, 96);
			this.label10.Size = new Size(70, 20);
			this.label10.Name = "label10";
			this.label10.Text = "Password";
			this.tabPage1.Controls.Add(this.label10);
			//
			// _TxtPassword
			//
			this._TxtPassword.Location = new Point(420, 94);
			this._TxtPassword.Size = new Size(120, 22);
			this._TxtPassword.Name = "_TxtPassword";
			this._TxtPassword.UseSystemPasswordChar = true;
			this.tabPage1.Controls.Add(this._TxtPassword);
			//
			// _BtnAddNew
			//
			this._BtnAddNew.Location = new Point(560, 10);
			this._BtnAddNew.Size = new Size(140, 26);
			this._BtnAddNew.Name = "_BtnAddNew";
			this._BtnAddNew.Text = "Add Instance";
			this._BtnAddNew.Click += new System.EventHandler(this._BtnAddNew_Click);
			this.tabPage1.Controls.Add(this._BtnAddNew);
			//
			// _BtnDeleteSelected
			//
			this._BtnDeleteSelected.Location = new Point(560, 40);
			this._BtnDeleteSelected.Size = new Size(140, 26);
			this._BtnDeleteSelected.Name = "_BtnDeleteSelected";
			this._BtnDeleteSelected.Text = "Delete Selected";
			this._BtnDeleteSelected.Click += new System.EventHandler(this._BtnDeleteSelected_Click);
			this.tabPage1.Controls.Add(this._BtnDeleteSelected);
			//
			// _BtnRefreshSmartRCInstances
			//
			this._BtnRefreshSmartRCInstances.Location = new Point(710, 10);
			this._BtnRefreshSmartRCInstances.Size = new Size(150, 26);
			this._BtnRefreshSmartRCInstances.Name = "_BtnRefreshSmartRCInstances";
			this._BtnRefreshSmartRCInstances.Text = "Refresh Instances";
			this._BtnRefreshSmartRCInstances.Click += new System.EventHandler(this._BtnRefreshInstances_Click);
			this.tabPage1.Controls.Add(this._BtnRefreshSmartRCInstances);
			//
			// _BtnAssignReplaceInstanc
			//
			this._BtnAssignReplaceInstanc.Location = new Point(710, 40);
			this._BtnAssignReplaceInstanc.Size = new Size(150, 26);
			this._BtnAssignReplaceInstanc.Name = "_BtnAssignReplaceInstanc";
			this._BtnAssignReplaceInstanc.Text = "Assign / Replace";
			this._BtnAssignReplaceInstanc.Click += new System.EventHandler(this._BtnAssignReplaceInstance_Click);
			this.tabPage1.Controls.Add(this._BtnAssignReplaceInstanc);
			//
			// _DataGridIncomingEvents
			//
			this._DataGridIncomingEvents.Location = new Point(10, 126);
			this._DataGridIncomingEvents.Size = new Size(850, 390);
			this._DataGridIncomingEvents.Name = "_DataGridIncomingEvents";
			this._DataGridIncomingEvents.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._DataGridIncomingEvents.AllowUserToAddRows = false;
			this._DataGridIncomingEvents.ReadOnly = true;
			this._DataGridIncomingEvents.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.tabPage1.Controls.Add(this._DataGridIncomingEvents);
			//
			// tabPage2
			//
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Text = "Viewpoints";
			this.tabControl1.TabPages.Add(this.tabPage2);
			//
			// _LblViewPointTree
			//
			this._LblViewPointTree.Location = new Point(10, 8);
			this._LblViewPointTree.Size = new Size(300, 18);
			this._LblViewPointTree.Name = "_LblViewPointTree";
			this._LblViewPointTree.Text = "Viewpoints";
			this.tabPage2.Controls.Add(this._LblViewPointTree);
			//
			// viewPointSelectTreeView
			//
			this.viewPointSelectTreeView.Location = new Point(10, 28);
			this.viewPointSelectTreeView.Size = new Size(380, 450);
			this.viewPointSelectTreeView.Name = "viewPointSelectTreeView";
			this.viewPointSelectTreeView.AfterSelect += (s, e) => this.updateViewPointPreview();
			this.tabPage2.Controls.Add(this.viewPointSelectTreeView);
			//
			// label7
			//
			this.label7.Location = new Point(400, 8);
			this.label7.Size = new Size(300, 18);
			this.label7.Name = "label7";
			this.label7.Text = "Layout preview";
			this.tabPage2.Controls.Add(this.label7);
			//
			// _PanelViewPointLayoutPreview
			//
			this._PanelViewPointLayoutPreview.Location = new Point(400, 28);
			this._PanelViewPointLayoutPreview.Size = new Size(460, 300);
			this._PanelViewPointLayoutPreview.Name = "_PanelViewPointLayoutPreview";
			this._PanelViewPointLayoutPreview.BackColor = Color.Black;
			this.tabPage2.Controls.Add(this._PanelViewPointLayoutPreview);
			//
			// _BtnCreateViewPoint
			//
			this._BtnCreateViewPoint.Location = new Point(10, 485);
			this._BtnCreateViewPoint.Size = new Size(120, 26);
			this._BtnCreateViewPoint.Name = "_BtnCreateViewPoint";
			this._BtnCreateViewPoint.Text = "Create";
			this._BtnCreateViewPoint.Click += new System.EventHandler(this._BtnCreateViewPoint_Click);
			this.tabPage2.Controls.Add(this._BtnCreateViewPoint);
			//
			// _BtnChangeViewPoint
			//
			this._BtnChangeViewPoint.Location = new Point(140, 485);
			this._BtnChangeViewPoint.Size = new Size(120, 26);
			this._BtnChangeViewPoint.Name = "_BtnChangeViewPoint";
			this._BtnChangeViewPoint.Text = "Change";
			this._BtnChangeViewPoint.Click += new System.EventHandler(this._BtnChangeViewPoint_Click);
			this.tabPage2.Controls.Add(this._BtnChangeViewPoint);
			//
			// _BtnDeleteViewPoint
			//
			this._BtnDeleteViewPoint.Location = new Point(270, 485);
			this._BtnDeleteViewPoint.Size = new Size(120, 26);
			this._BtnDeleteViewPoint.Name = "_BtnDeleteViewPoint";
			this._BtnDeleteViewPoint.Text = "Delete";
			this._BtnDeleteViewPoint.Click += new System.EventHandler(this._BtnDeleteViewPoint_Click);
			this.tabPage2.Controls.Add(this._BtnDeleteViewPoint);
			//
			// tabPage3
			//
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Text = "Scenarios";
			this.tabControl1.TabPages.Add(this.tabPage3);
			//
			// label9
			//
			this.label9.Location = new Point(10, 8);
			this.label9.Size = new Size(300, 18);
			this.label9.Name = "label9";
			this.label9.Text = "Scenarios";
			this.tabPage3.Controls.Add(this.label9);
			//
			// scenarioSelectTreeView
			//
			this.scenarioSelectTreeView.Location = new Point(10, 28);
			this.scenarioSelectTreeView.Size = new Size(380, 450);
			this.scenarioSelectTreeView.Name = "scenarioSelectTreeView";
			this.scenarioSelectTreeView.AfterSelect += (s, e) => this.updateScenarioPreview();
			this.tabPage3.Controls.Add(this.scenarioSelectTreeView);
			//
			// label8
			//
			this.label8.Location = new Point(400, 8);
			this.label8.Size = new Size(300, 18);
			this.label8.Name = "label8";
			this.label8.Text = "Monitor preview";
			this.tabPage3.Controls.Add(this.label8);
			//
			// _PanelScenarioLayoutPreview
			//
			this._PanelScenarioLayoutPreview.Location = new Point(400, 28);
			this._PanelScenarioLayoutPreview.Size = new Size(460, 260);
			this._PanelScenarioLayoutPreview.Name = "_PanelScenarioLayoutPreview";
			this._PanelScenarioLayoutPreview.BackColor = Color.Black;
			this.tabPage3.Controls.Add(this._PanelScenarioLayoutPreview);
			//
			// _RtbScenarioSummary
			//
			this._RtbScenarioSummary.Location = new Point(400, 296);
			this._RtbScenarioSummary.Size = new Size(460, 110);
			this._RtbScenarioSummary.Name = "_RtbScenarioSummary";
			this._RtbScenarioSummary.ReadOnly = true;
			this.tabPage3.Controls.Add(this._RtbScenarioSummary);
			//
			// label26
			//
			this.label26.Location = new Point(400, 416);
			this.label26.Size = new Size(200, 18);
			this.label26.Name = "label26";
			this.label26.Text = "Alarm scenario behaviour";
			this.tabPage3.Controls.Add(this.label26);
			//
			// _CmbScenarioAlarmBehavior
			//
			this._CmbScenarioAlarmBehavior.Location = new Point(600, 414);
			this._CmbScenarioAlarmBehavior.Size = new Size(260, 22);
			this._CmbScenarioAlarmBehavior.Name = "_CmbScenarioAlarmBehavior";
			this._CmbScenarioAlarmBehavior.DropDownStyle = ComboBoxStyle.DropDownList;
			this._CmbScenarioAlarmBehavior.Items.AddRange(System.Enum.GetNames(typeof(QuadeVik.SmartRCController.AlarmScenarioController.ScenarioQueueBehavior)));
			this._CmbScenarioAlarmBehavior.SelectedIndexChanged += new System.EventHandler(this._CmbScenarioAlarmBehavior_SelectedIndexChanged);
			this.tabPage3.Controls.Add(this._CmbScenarioAlarmBehavior);
			//
			// _LblFrontendScenarioInfo
			//
			this._LblFrontendScenarioInfo.Location = new Point(400, 442);
			this._LblFrontendScenarioInfo.Size = new Size(460, 36);
			this._LblFrontendScenarioInfo.Name = "_LblFrontendScenarioInfo";
			this._LblFrontendScenarioInfo.Text = "Scenarios can also be run from the web panel and the REST API.";
			this.tabPage3.Controls.Add(this._LblFrontendScenarioInfo);
			//
			// _BtnCreateScenario
			//
			this._BtnCreateScenario.Location = new Point(10, 485);
			this._BtnCreateScenario.Size = new Size(120, 26);
			this._BtnCreateScenario.Name = "_BtnCreateScenario";
			this._BtnCreateScenario.Text = "Create";
			this._BtnCreateScenario.Click += new System.EventHandler(this._BtnCreateScenario_Click);
			this.tabPage3.Controls.Add(this._BtnCreateScenario);
			//
			// _BtnChangeScenario
			//
			this._BtnChangeScenario.Location = new Point(140, 485);
			this._BtnChangeScenario.Size = new Size(120, 26);
			this._BtnChangeScenario.Name = "_BtnChangeScenario";
			this._BtnChangeScenario.Text = "Change";
			this._BtnChangeScenario.Click += new System.EventHandler(this._BtnChangeScenario_Click);
			this.tabPage3.Controls.Add(this._BtnChangeScenario);
			//
			// _BtnDeleteScenario
			//
			this._BtnDeleteScenario.Location = new Point(270, 485);
			this._BtnDeleteScenario.Size = new Size(120, 26);
			this._BtnDeleteScenario.Name = "_BtnDeleteScenario";
			this._BtnDeleteScenario.Text = "Delete";
			this._BtnDeleteScenario.Click += new System.EventHandler(this._BtnDeleteScenario_Click);
			this.tabPage3.Controls.Add(this._BtnDeleteScenario);
			//
			// _TabAlarmDispatcher
			//
			this._TabAlarmDispatcher.Name = "_TabAlarmDispatcher";
			this._TabAlarmDispatcher.Text = "Alarm Dispatcher";
			this.tabControl1.TabPages.Add(this._TabAlarmDispatcher);
			//
			// label1
			//
			this.label1.Location = new Point(10, 8);
			this.label1.Size = new Size(250, 18);
			this.label1.Name = "label1";
			this.label1.Text = "SmartRC instances and monitors";
			this._TabAlarmDispatcher.Controls.Add(this.label1);
			//
			// _TreeViewSmartRCControllers
			//
			this._TreeViewSmartRCControllers.Location = new Point(10, 28);
			this._TreeViewSmartRCControllers.Size = new Size(250, 450);
			this._TreeViewSmartRCControllers.Name = "_TreeViewSmartRCControllers";
			this._TreeViewSmartRCControllers.AfterSelect += new TreeViewEventHandler(this._TreeViewSmartRCControllers_AfterSelect);
			this._TabAlarmDispatcher.Controls.Add(this._TreeViewSmartRCControllers);
			//
			// _CheckButtonHierarchyView
			//
			this._CheckButtonHierarchyView.Location = new Point(10, 485);
			this._CheckButtonHierarchyView.Size = new Size(250, 22);
			this._CheckButtonHierarchyView.Name = "_CheckButtonHierarchyView";
			this._CheckButtonHierarchyView.Text = "Hierarchy view";
			this._TabAlarmDispatcher.Controls.Add(this._CheckButtonHierarchyView);
			//
			// _LblRCName
			//
			this._LblRCName.Location = new Point(270, 8);
			this._LblRCName.Size = new Size(300, 18);
			this._LblRCName.Name = "_LblRCName";
			this._TabAlarmDispatcher.Controls.Add(this._LblRCName);
			//
			// _ChkIsAlarmReceiver
			//
			this._ChkIsAlarmReceiver.Location = new Point(270, 28);
			this._ChkIsAlarmReceiver.Size = new Size(200, 22);
			this._ChkIsAlarmReceiver.Name = "_ChkIsAlarmReceiver";
			this._ChkIsAlarmReceiver.Text = "Monitor receives alarms";
			this._ChkIsAlarmReceiver.CheckedChanged += new System.EventHandler(this._ChkIsAlarmReceiver_CheckedChanged);
			this._TabAlarmDispatcher.Controls.Add(this._ChkIsAlarmReceiver);
			//
			// _GrpAlarmQueue
			//
			this._GrpAlarmQueue.Location = new Point(270, 54);
			this._GrpAlarmQueue.Size = new Size(590, 458);
			this._GrpAlarmQueue.Name = "_GrpAlarmQueue";
			this._GrpAlarmQueue.Text = "Alarm dispatch rule";
			this._TabAlarmDispatcher.Controls.Add(this._GrpAlarmQueue);
			//
			// groupBox1
			//
			this.groupBox1.Location = new Point(8, 18);
			this.groupBox1.Size = new Size(280, 200);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Text = "Rule";
			this._GrpAlarmQueue.Controls.Add(this.groupBox1);
			//
			// _ChkEnabled
			//
			this._ChkEnabled.Location = new Point(8, 18);
			this._ChkEnabled.Size = new Size(120, 22);
			this._ChkEnabled.Name = "_ChkEnabled";
			this._ChkEnabled.Text = "Enabled";
			this.groupBox1.Controls.Add(this._ChkEnabled);
			//
			// label12
			//
			this.label12.Location = new Point(8, 46);
			this.label12.Size = new Size(90, 18);
			this.label12.Name = "label12";
			this.label12.Text = "Monitor";
			this.groupBox1.Controls.Add(this.label12);
			//
			// _NumMonitor
			//
			this._NumMonitor.Location = new Point(110, 44);
			this._NumMonitor.Size = new Size(60, 22);
			this._NumMonitor.Name = "_NumMonitor";
			this._NumMonitor.Minimum = 1;
			this._NumMonitor.ValueChanged += new System.EventHandler(this._NumMonitor_ValueChanged);
			this.groupBox1.Controls.Add(this._NumMonitor);
			//
			// label4
			//
			this.label4.Location = new Point(8, 74);
			this.label4.Size = new Size(100, 18);
			this.label4.Name = "label4";
			this.label4.Text = "Queue";
			this.groupBox1.Controls.Add(this.label4);
			//
			// _CmbQueueBehavior
			//
			this._CmbQueueBehavior.Location = new Point(110, 72);
			this._CmbQueueBehavior.Size = new Size(160, 22);
			this._CmbQueueBehavior.Name = "_CmbQueueBehavior";
			this._CmbQueueBehavior.DropDownStyle = ComboBoxStyle.DropDownList;
			this._CmbQueueBehavior.Items.AddRange(System.Enum.GetNames(typeof(QuadeVik.SmartRCController.AlarmDispatcher.QueueBehavior)));
			this._CmbQueueBehavior.SelectedIndexChanged += new System.EventHandler(this._CmbQueueBehavior_SelectedIndexChanged);
			this.groupBox1.Controls.Add(this._CmbQueueBehavior);
			//
			// label16
			//
			this.label16.Location = new Point(8, 102);
			this.label16.Size = new Size(100, 18);
			this.label16.Name = "label16";
			this.label16.Text = "Dispatch";
			this.groupBox1.Controls.Add(this.label16);
			//
			// _CmbDispatchTypeBehavior
			//
			this._CmbDispatchTypeBehavior.Location = new Point(110, 100);
			this._CmbDispatchTypeBehavior.Size = new Size(160, 22);
			this._CmbDispatchTypeBehavior.Name = "_CmbDispatchTypeBehavior";
			this._CmbDispatchTypeBehavior.DropDownStyle = ComboBoxStyle.DropDownList;
			this._CmbDispatchTypeBehavior.Items.AddRange(System.Enum.GetNames(typeof(QuadeVik.SmartRCController.AlarmDispatcher.DispatchTypeBehavior)));
			this._CmbDispatchTypeBehavior.SelectedIndexChanged += new System.EventHandler(this._CmbQueueBehavior_SelectedIndexChanged);
			this.groupBox1.Controls.Add(this._CmbDispatchTypeBehavior);
			//
			// label13
			//
			this.label13.Location = new Point(8, 130);
			this.label13.Size = new Size(100, 18);
			this.label13.Name = "label13";
			this.label13.Text = "Clear event";
			this.groupBox1.Controls.Add(this.label13);
			//
			// _CmbEventClearMonitor
			//
			this._CmbEventClearMonitor.Location = new Point(110, 128);
			this._CmbEventClearMonitor.Size = new Size(160, 22);
			this._CmbEventClearMonitor.Name = "_CmbEventClearMonitor";
			this._CmbEventClearMonitor.DropDownStyle = ComboBoxStyle.DropDownList;
			this.groupBox1.Controls.Add(this._CmbEventClearMonitor);
			//
			// _LblBehaviorDescription
			//
			this._LblBehaviorDescription.Location = new Point(8, 156);
			this._LblBehaviorDescription.Size = new Size(264, 40);
			this._LblBehaviorDescription.Name = "_LblBehaviorDescription";
			this.groupBox1.Controls.Add(this._LblBehaviorDescription);
			//
			// _GrpMonitorSelection
			//
			this._GrpMonitorSelection.Location = new Point(296, 18);
			this._GrpMonitorSelection.Size = new Size(286, 200);
			this._GrpMonitorSelection.Name = "_GrpMonitorSelection";
			this._GrpMonitorSelection.Text = "Monitors";
			this._GrpAlarmQueue.Controls.Add(this._GrpMonitorSelection);
			//
			// _CmbSelectNextMonitor
			//
			this._CmbSelectNextMonitor.Location = new Point(8, 18);
			this._CmbSelectNextMonitor.Size = new Size(268, 22);
			this._CmbSelectNextMonitor.Name = "_CmbSelectNextMonitor";
			this._CmbSelectNextMonitor.DropDownStyle = ComboBoxStyle.DropDownList;
			this._GrpMonitorSelection.Controls.Add(this._CmbSelectNextMonitor);
			//
			// _CheckedListShareWithMonitors
			//
			this._CheckedListShareWithMonitors.Location = new Point(8, 44);
			this._CheckedListShareWithMonitors.Size = new Size(268, 80);
			this._CheckedListShareWithMonitors.Name = "_CheckedListShareWithMonitors";
			this._GrpMonitorSelection.Controls.Add(this._CheckedListShareWithMonitors);
			//
			// _LblIndex
			//
			this._LblIndex.Location = new Point(8, 130);
			this._LblIndex.Size = new Size(90, 18);
			this._LblIndex.Name = "_LblIndex";
			this._LblIndex.Text = "Index";
			this._GrpMonitorSelection.Controls.Add(this._LblIndex);
			//
			// _NumIndex
			//
			this._NumIndex.Location = new Point(110, 128);
			this._NumIndex.Size = new Size(60, 22);
			this._NumIndex.Name = "_NumIndex";
			this._GrpMonitorSelection.Controls.Add(this._NumIndex);
			//
			// _LblViewsForInsert
			//
			this._LblViewsForInsert.Location = new Point(8, 156);
			this._LblViewsForInsert.Size = new Size(100, 18);
			this._LblViewsForInsert.Name = "_LblViewsForInsert";
			this._LblViewsForInsert.Text = "View columns";
			this._GrpMonitorSelection.Controls.Add(this._LblViewsForInsert);
			//
			// _CmbViewColumns
			//
			this._CmbViewColumns.Location = new Point(110, 154);
			this._CmbViewColumns.Size = new Size(60, 22);
			this._CmbViewColumns.Name = "_CmbViewColumns";
			this._CmbViewColumns.DropDownStyle = ComboBoxStyle.DropDownList;
			this._CmbViewColumns.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6" });
			this._GrpMonitorSelection.Controls.Add(this._CmbViewColumns);
			//
			// _LblMaxAlarmsBeforeQueue
			//
			this._LblMaxAlarmsBeforeQueue.Location = new Point(176, 156);
			this._LblMaxAlarmsBeforeQueue.Size = new Size(60, 18);
			this._LblMaxAlarmsBeforeQueue.Name = "_LblMaxAlarmsBeforeQueue";
			this._LblMaxAlarmsBeforeQueue.Text = "Max";
			this._GrpMonitorSelection.Controls.Add(this._LblMaxAlarmsBeforeQueue);
			//
			// _NumMaxAlarmsShown
			//
			this._NumMaxAlarmsShown.Location = new Point(226, 154);
			this._NumMaxAlarmsShown.Size = new Size(50, 22);
			this._NumMaxAlarmsShown.Name = "_NumMaxAlarmsShown";
			this._NumMaxAlarmsShown.Minimum = 1;
			this._GrpMonitorSelection.Controls.Add(this._NumMaxAlarmsShown);
			//
			// label14
			//
			this.label14.Location = new Point(8, 226);
			this.label14.Size = new Size(200, 18);
			this.label14.Name = "label14";
			this.label14.Text = "Alarm categories";
			this._GrpAlarmQueue.Controls.Add(this.label14);
			//
			// _CheckListCategorieFilters
			//
			this._CheckListCategorieFilters.Location = new Point(8, 246);
			this._CheckListCategorieFilters.Size = new Size(280, 120);
			this._CheckListCategorieFilters.Name = "_CheckListCategorieFilters";
			this._GrpAlarmQueue.Controls.Add(this._CheckListCategorieFilters);
			//
			// label15
			//
			this.label15.Location = new Point(296, 226);
			this.label15.Size = new Size(200, 18);
			this.label15.Name = "label15";
			this.label15.Text = "Alarm info in view";
			this._GrpAlarmQueue.Controls.Add(this.label15);
			//
			// _ChkShowAlarmInfoInView
			//
			this._ChkShowAlarmInfoInView.Location = new Point(296, 246);
			this._ChkShowAlarmInfoInView.Size = new Size(200, 22);
			this._ChkShowAlarmInfoInView.Name = "_ChkShowAlarmInfoInView";
			this._ChkShowAlarmInfoInView.Text = "Show alarm info";
			this._GrpAlarmQueue.Controls.Add(this._ChkShowAlarmInfoInView);
			//
			// _LblFontPreview
			//
			this._LblFontPreview.Location = new Point(296, 272);
			this._LblFontPreview.Size = new Size(280, 40);
			this._LblFontPreview.Name = "_LblFontPreview";
			this._LblFontPreview.Text = "Alarm label";
			this._LblFontPreview.BackColor = Color.Black;
			this._GrpAlarmQueue.Controls.Add(this._LblFontPreview);
			//
			// _BtnFontType
			//
			this._BtnFontType.Location = new Point(296, 318);
			this._BtnFontType.Size = new Size(100, 26);
			this._BtnFontType.Name = "_BtnFontType";
			this._BtnFontType.Text = "Font...";
			this._BtnFontType.Click += new System.EventHandler(this._BtnFontType_Click);
			this._GrpAlarmQueue.Controls.Add(this._BtnFontType);
			//
			// _BtnResetFont
			//
			this._BtnResetFont.Location = new Point(404, 318);
			this._BtnResetFont.Size = new Size(100, 26);
			this._BtnResetFont.Name = "_BtnResetFont";
			this._BtnResetFont.Text = "Reset font";
			this._BtnResetFont.Click += new System.EventHandler(this._BtnResetFont_Click);
			this._GrpAlarmQueue.Controls.Add(this._BtnResetFont);
			//
			// _BtnApply
			//
			this._BtnApply.Location = new Point(8, 420);
			this._BtnApply.Size = new Size(120, 26);
			this._BtnApply.Name = "_BtnApply";
			this._BtnApply.Text = "Apply rule";
			this._BtnApply.Click += new System.EventHandler(this._BtnApplyAlarmDispatchRule_Click);
			this._GrpAlarmQueue.Controls.Add(this._BtnApply);
			//
			// _BtnRemove
			//
			this._BtnRemove.Location = new Point(136, 420);
			this._BtnRemove.Size = new Size(120, 26);
			this._BtnRemove.Name = "_BtnRemove";
			this._BtnRemove.Text = "Remove rule";
			this._BtnRemove.Click += new System.EventHandler(this._BtnRemove_Click);
			this._GrpAlarmQueue.Controls.Add(this._BtnRemove);
			//
			// tabPageServerAPI
			//
			this.tabPageServerAPI.Name = "tabPageServerAPI";
			this.tabPageServerAPI.Text = "Server API";
			this.tabControl1.TabPages.Add(this.tabPageServerAPI);
			//
			// _ChkServerAPI_Enabled
			//
			this._ChkServerAPI_Enabled.Location = new Point(10, 10);
			this._ChkServerAPI_Enabled.Size = new Size(200, 22);
			this._ChkServerAPI_Enabled.Name = "_ChkServerAPI_Enabled";
			this._ChkServerAPI_Enabled.Text = "REST API enabled";
			this._ChkServerAPI_Enabled.CheckedChanged += new System.EventHandler(this._ChkEnableServerAPI_CheckedChanged);
			this.tabPageServerAPI.Controls.Add(this._ChkServerAPI_Enabled);
			//
			// label17
			//
			this.label17.Location = new Point(220, 12);
			this.label17.Size = new Size(50, 18);
			this.label17.Name = "label17";
			this.label17.Text = "Port";
			this.tabPageServerAPI.Controls.Add(this.label17);
			//
			// _NumServerAPIPort
			//
			this._NumServerAPIPort.Location = new Point(270, 10);
			this._NumServerAPIPort.Size = new Size(80, 22);
			this._NumServerAPIPort.Name = "_NumServerAPIPort";
			this._NumServerAPIPort.Maximum = 65535;
			this._NumServerAPIPort.Value = 7911;
			this._NumServerAPIPort.ValueChanged += new System.EventHandler(this._NumPortServerAPI_ValueChanged);
			this.tabPageServerAPI.Controls.Add(this._NumServerAPIPort);
			//
			// groupBox2
			//
			this.groupBox2.Location = new Point(10, 40);
			this.groupBox2.Size = new Size(420, 200);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Text = "Authentication";
			this.tabPageServerAPI.Controls.Add(this.groupBox2);
			//
			// _RadioServerAPI_VMSUser
			//
			this._RadioServerAPI_VMSUser.Location = new Point(8, 18);
			this._RadioServerAPI_VMSUser.Size = new Size(200, 22);
			this._RadioServerAPI_VMSUser.Name = "_RadioServerAPI_VMSUser";
			this._RadioServerAPI_VMSUser.Text = "VMS users";
			this._RadioServerAPI_VMSUser.CheckedChanged += new System.EventHandler(this._RadioServerAPI_VMSUser_CheckedChanged);
			this.groupBox2.Controls.Add(this._RadioServerAPI_VMSUser);
			//
			// _RadioServerAPI_IndividualUser
			//
			this._RadioServerAPI_IndividualUser.Location = new Point(210, 18);
			this._RadioServerAPI_IndividualUser.Size = new Size(200, 22);
			this._RadioServerAPI_IndividualUser.Name = "_RadioServerAPI_IndividualUser";
			this._RadioServerAPI_IndividualUser.Text = "Individual users";
			this._RadioServerAPI_IndividualUser.CheckedChanged += new System.EventHandler(this._RadioServerAPI_IndividualUser_CheckedChanged);
			this.groupBox2.Controls.Add(this._RadioServerAPI_IndividualUser);
			//
			// label19
			//
			this.label19.Location = new Point(8, 52);
			this.label19.Size = new Size(120, 18);
			this.label19.Name = "label19";
			this.label19.Text = "User";
			this.groupBox2.Controls.Add(this.label19);
			//
			// _TxtServerAPI_Username
			//
			this._TxtServerAPI_Username.Location = new Point(130, 50);
			this._TxtServerAPI_Username.Size = new Size(270, 22);
			this._TxtServerAPI_Username.Name = "_TxtServerAPI_Username";
			this._TxtServerAPI_Username.TextChanged += new System.EventHandler(this._UserSettingsTextChanged);
			this.groupBox2.Controls.Add(this._TxtServerAPI_Username);
			//
			// label18
			//
			this.label18.Location = new Point(8, 82);
			this.label18.Size = new Size(120, 18);
			this.label18.Name = "label18";
			this.label18.Text = "Password";
			this.groupBox2.Controls.Add(this.label18);
			//
			// _TxtServerAPI_Password
			//
			this._TxtServerAPI_Password.Location = new Point(130, 80);
			this._TxtServerAPI_Password.Size = new Size(270, 22);
			this._TxtServerAPI_Password.Name = "_TxtServerAPI_Password";
			this._TxtServerAPI_Password.UseSystemPasswordChar = true;
			this._TxtServerAPI_Password.TextChanged += new System.EventHandler(this._UserSettingsTextChanged);
			this.groupBox2.Controls.Add(this._TxtServerAPI_Password);
			//
			// label22
			//
			this.label22.Location = new Point(8, 112);
			this.label22.Size = new Size(120, 18);
			this.label22.Name = "label22";
			this.label22.Text = "Admin user";
			this.groupBox2.Controls.Add(this.label22);
			//
			// _TxtServerAPI_AdminUsername
			//
			this._TxtServerAPI_AdminUsername.Location = new Point(130, 110);
			this._TxtServerAPI_AdminUsername.Size = new Size(270, 22);
			this._TxtServerAPI_AdminUsername.Name = "_TxtServerAPI_AdminUsername";
			this._TxtServerAPI_AdminUsername.TextChanged += new System.EventHandler(this._UserSettingsTextChanged);
			this.groupBox2.Controls.Add(this._TxtServerAPI_AdminUsername);
			//
			// label23
			//
			this.label23.Location = new Point(8, 142);
			this.label23.Size = new Size(120, 18);
			this.label23.Name = "label23";
			this.label23.Text = "Admin password";
			this.groupBox2.Controls.Add(this.label23);
			//
			// _TxtServerAPI_AdminPassword
			//
			this._TxtServerAPI_AdminPassword.Location = new Point(130, 140);
			this._TxtServerAPI_AdminPassword.Size = new Size(270, 22);
			this._TxtServerAPI_AdminPassword.Name = "_TxtServerAPI_AdminPassword";
			this._TxtServerAPI_AdminPassword.UseSystemPasswordChar = true;
			this._TxtServerAPI_AdminPassword.TextChanged += new System.EventHandler(this._UserSettingsTextChanged);
			this.groupBox2.Controls.Add(this._TxtServerAPI_AdminPassword);
			//
			// groupBox3
			//
			this.groupBox3.Location = new Point(440, 40);
			this.groupBox3.Size = new Size(420, 120);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Text = "Certificate";
			this.tabPageServerAPI.Controls.Add(this.groupBox3);
			//
			// label21
			//
			this.label21.Location = new Point(8, 22);
			this.label21.Size = new Size(100, 18);
			this.label21.Name = "label21";
			this.label21.Text = "PFX file";
			this.groupBox3.Controls.Add(this.label21);
			//
			// _TxtServerAPI_SSLCertificationPath
			//
			this._TxtServerAPI_SSLCertificationPath.Location = new Point(110, 20);
			this._TxtServerAPI_SSLCertificationPath.Size = new Size(250, 22);
			this._TxtServerAPI_SSLCertificationPath.Name = "_TxtServerAPI_SSLCertificationPath";
			this._TxtServerAPI_SSLCertificationPath.TextChanged += new System.EventHandler(this._TxtServerAPI_SSLCertificationPath_TextChanged);
			this.groupBox3.Controls.Add(this._TxtServerAPI_SSLCertificationPath);
			//
			// _btnSSLCert
			//
			this._btnSSLCert.Location = new Point(366, 19);
			this._btnSSLCert.Size = new Size(44, 24);
			this._btnSSLCert.Name = "_btnSSLCert";
			this._btnSSLCert.Text = "...";
			this._btnSSLCert.Click += new System.EventHandler(this._btnSSLCert_Click);
			this.groupBox3.Controls.Add(this._btnSSLCert);
			//
			// label20
			//
			this.label20.Location = new Point(8, 52);
			this.label20.Size = new Size(100, 18);
			this.label20.Name = "label20";
			this.label20.Text = "Password";
			this.groupBox3.Controls.Add(this.label20);
			//
			// _TxtServerAPI_CertPass
			//
			this._TxtServerAPI_CertPass.Location = new Point(110, 50);
			this._TxtServerAPI_CertPass.Size = new Size(250, 22);
			this._TxtServerAPI_CertPass.Name = "_TxtServerAPI_CertPass";
			this._TxtServerAPI_CertPass.UseSystemPasswordChar = true;
			this._TxtServerAPI_CertPass.TextChanged += new System.EventHandler(this._TxtServerAPI_CertPass_TextChanged);
			this.groupBox3.Controls.Add(this._TxtServerAPI_CertPass);
			//
			// label24
			//
			this.label24.Location = new Point(440, 170);
			this.label24.Size = new Size(420, 18);
			this.label24.Name = "label24";
			this.label24.Text = "OpenAPI description of the REST API";
			this.tabPageServerAPI.Controls.Add(this.label24);
			//
			// _btnGetYaml
			//
			this._btnGetYaml.Location = new Point(440, 190);
			this._btnGetYaml.Size = new Size(140, 26);
			this._btnGetYaml.Name = "_btnGetYaml";
			this._btnGetYaml.Text = "Get YAML";
			this._btnGetYaml.Click += new System.EventHandler(this._btnGetYaml_Click);
			this.tabPageServerAPI.Controls.Add(this._btnGetYaml);
			//
			// label25
			//
			this.label25.Location = new Point(440, 224);
			this.label25.Size = new Size(420, 18);
			this.label25.Name = "label25";
			this.label25.Text = "Root CA of the REST API certificate";
			this.tabPageServerAPI.Controls.Add(this.label25);
			//
			// _BtnDownloadCA
			//
			this._BtnDownloadCA.Location = new Point(440, 244);
			this._BtnDownloadCA.Size = new Size(140, 26);
			this._BtnDownloadCA.Name = "_BtnDownloadCA";
			this._BtnDownloadCA.Text = "Download root CA";
			this._BtnDownloadCA.Click += new System.EventHandler(this._BtnDownloadCA_Click);
			this.tabPageServerAPI.Controls.Add(this._BtnDownloadCA);
			this.openFileDialogCert.Filter = "Certificate (*.pfx)|*.pfx";
			this.saveFileDialogOpenAPIYaml.Filter = "YAML (*.yaml)|*.yaml";
			this.saveFileDialogOpenAPIYaml.FileName = "SmartRCController_openapi.yaml";
			//
			// ConfigruationItemNodeUserControl
			//
			this.Name = "ConfigruationItemNodeUserControl";
			this.Size = new Size(880, 600);
			this.SizeChanged += new System.EventHandler(this.ConfigruationItemNodeUserControl_SizeChanged);
			this.ResumeLayout(false);
		}

		#endregion

		private class InstanceComboItem
		{
			public SmartRCControllerInstance Instance { get; }

			public InstanceComboItem(SmartRCControllerInstance instance)
			{
				Instance = instance;
			}

			public override string ToString()
			{
				return $"{Instance.Name} ({Instance.SmartRCAddress}:{Instance.SmartRCPort}) - {Instance.MonitorAmount} Monitor(s)";
			}
		}
	}
}
