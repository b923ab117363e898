namespace QuadeVik.AbstractItem.Admin {
    partial class ImportExportInputs {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportExportInputs));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this._BtnApply = new System.Windows.Forms.Button();
            this._BtnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this._GrpMQTTSettings = new System.Windows.Forms.GroupBox();
            this._ChkUseSameForSubAndPub = new System.Windows.Forms.CheckBox();
            this._ChkPublish = new System.Windows.Forms.CheckBox();
            this._ChkSubscribe = new System.Windows.Forms.CheckBox();
            this.tabControlMqttPaketSettings = new System.Windows.Forms.TabControl();
            this.tabPageSubscribe = new System.Windows.Forms.TabPage();
            this._RichValueDescrSub = new System.Windows.Forms.RichTextBox();
            this._ChkMQTTIsTrigger_Sub = new System.Windows.Forms.CheckBox();
            this._MqttTxtTopic_Sub = new System.Windows.Forms.TextBox();
            this._MqttCmbIdentType_Sub = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this._lblMqttIdentType_Sub = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this._MqttCmbAttType_Sub = new System.Windows.Forms.ComboBox();
            this._MqttCmbMsgType_Sub = new System.Windows.Forms.ComboBox();
            this._lblMqttAttType_Sub = new System.Windows.Forms.Label();
            this._lblMqttJsonObjectSub = new System.Windows.Forms.Label();
            this._MqttTxtAttInactiveValue_Sub = new System.Windows.Forms.TextBox();
            this._MqttTxtJsonObject_Sub = new System.Windows.Forms.TextBox();
            this._lblMqttAttInactiveValue_Sub = new System.Windows.Forms.Label();
            this._lblMqttIdentNameSub = new System.Windows.Forms.Label();
            this._MqttTxtAttActiveValue_Sub = new System.Windows.Forms.TextBox();
            this._MqttTxtIdentName_Sub = new System.Windows.Forms.TextBox();
            this._lblMqttAttActiveValue_Sub = new System.Windows.Forms.Label();
            this._lblMqttIdentValue_Sub = new System.Windows.Forms.Label();
            this._MqttTxtAttName_Sub = new System.Windows.Forms.TextBox();
            this._MqttTxtIdentValue_Sub = new System.Windows.Forms.TextBox();
            this._lblMqttAttName_Sub = new System.Windows.Forms.Label();
            this.tabPagePublish = new System.Windows.Forms.TabPage();
            this._RichValueDescrPub = new System.Windows.Forms.RichTextBox();
            this._ChkMQTTIsTrigger_Pub = new System.Windows.Forms.CheckBox();
            this._MqttTxtTopic_Pub = new System.Windows.Forms.TextBox();
            this._MqttCmbIdentType_Pub = new System.Windows.Forms.ComboBox();
            this._MqttCmbAttType_Pub = new System.Windows.Forms.ComboBox();
            this._MqttCmbMsgType_Pub = new System.Windows.Forms.ComboBox();
            this._MqttTxtAttInactiveValue_Pub = new System.Windows.Forms.TextBox();
            this._MqttTxtJsonObject_Pub = new System.Windows.Forms.TextBox();
            this._MqttTxtAttActiveValue_Pub = new System.Windows.Forms.TextBox();
            this._MqttTxtIdentName_Pub = new System.Windows.Forms.TextBox();
            this._MqttTxtAttName_Pub = new System.Windows.Forms.TextBox();
            this._MqttTxtIdentValue_Pub = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this._lblMqttIdentType_Pub = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this._lblMqttAttType_Pub = new System.Windows.Forms.Label();
            this._lblMqttJsonObjectPub = new System.Windows.Forms.Label();
            this._lblMqttAttInactiveValue_Pub = new System.Windows.Forms.Label();
            this._lblMqttIdentNamePub = new System.Windows.Forms.Label();
            this._lblMqttAttActiveValue_Pub = new System.Windows.Forms.Label();
            this._lblMqttIdentValue_Pub = new System.Windows.Forms.Label();
            this._lblMqttAttName_Pub = new System.Windows.Forms.Label();
            this._ImageListmqttPaket = new System.Windows.Forms.ImageList(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._LblEvidenceLockRetDays = new System.Windows.Forms.Label();
            this._LblEvidenceLockRet = new System.Windows.Forms.Label();
            this._NumEvidenceRetentionDays = new System.Windows.Forms.NumericUpDown();
            this._chkSetEvidenceLock = new System.Windows.Forms.CheckBox();
            this._BtnRelatedAlarmDefintions = new System.Windows.Forms.Button();
            this.label24 = new System.Windows.Forms.Label();
            this._BtnRelatedRules = new System.Windows.Forms.Button();
            this.label23 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this._PicIcon = new System.Windows.Forms.PictureBox();
            this.label16 = new System.Windows.Forms.Label();
            this._NumTriggerTime = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this._BtnReferencedCameras = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this._NumAutoClose = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this._CmbMenuItems = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this._CmbIconSet = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this._CmbTriggerActiveForTime = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._CmbSetInactive = new System.Windows.Forms.ComboBox();
            this._LblTriggerActive = new System.Windows.Forms.Label();
            this._CmbSetActiveEvent = new System.Windows.Forms.ComboBox();
            this._TxtOutputDescription = new System.Windows.Forms.TextBox();
            this._LblDescription = new System.Windows.Forms.Label();
            this._TxtChannel = new System.Windows.Forms.TextBox();
            this._LblChannel = new System.Windows.Forms.Label();
            this._TxtOutputName = new System.Windows.Forms.TextBox();
            this._LblName = new System.Windows.Forms.Label();
            this._ListOutput = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._NumDefaultTriggerTime = new System.Windows.Forms.NumericUpDown();
            this._BtnMenuRightsSetAll = new System.Windows.Forms.Button();
            this._BtnTimeSetAll = new System.Windows.Forms.Button();
            this._CmbOutputMenuRights = new System.Windows.Forms.ComboBox();
            this._BtnSearchDeviceForModules1 = new System.Windows.Forms.Button();
            this._TxtMQTTBrokerPort = new System.Windows.Forms.TextBox();
            this._LblPort = new System.Windows.Forms.Label();
            this._TxtDeviceName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this._TxtMQTTBrokerAddress = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this._CmbReconnectedEvent = new System.Windows.Forms.ComboBox();
            this._CmbDisconnectEvent = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._GrpVirtualWebServer = new System.Windows.Forms.GroupBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._TxtCertPass = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._TxtSSLCertificationPath = new System.Windows.Forms.TextBox();
            this._btnSSLCert = new System.Windows.Forms.Button();
            this._NumWebServerPort = new System.Windows.Forms.NumericUpDown();
            this._ChkWebEnabled = new System.Windows.Forms.CheckBox();
            this.openFileDialogCert = new System.Windows.Forms.OpenFileDialog();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._Chk_MQTT_ValidateCertificate = new System.Windows.Forms.CheckBox();
            this.label28 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this._chkSend_LWT_MetaTopic = new System.Windows.Forms.CheckBox();
            this._TxtLWTConnectPayload = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this._TxtLWTPayload = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this._NumLWTKeepAlive = new System.Windows.Forms.NumericUpDown();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this._CmbMqttLWTQos = new System.Windows.Forms.ComboBox();
            this._ChkLWTRetain = new System.Windows.Forms.CheckBox();
            this.label30 = new System.Windows.Forms.Label();
            this._Txt_LWTTopic = new System.Windows.Forms.TextBox();
            this._TxtClientID = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this._TxtMqttPassword = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this._TxtMqttUsername = new System.Windows.Forms.TextBox();
            this._ChkMQTT_UseCredentials = new System.Windows.Forms.CheckBox();
            this._TxtMqttCACertPass = new System.Windows.Forms.TextBox();
            this._TxtMqttCACertificationPath = new System.Windows.Forms.TextBox();
            this._BtnMqttCACert = new System.Windows.Forms.Button();
            this._TxtMqttClientCertPass = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this._TxtMqttClientCertificationPath = new System.Windows.Forms.TextBox();
            this._BtnMqttClientCert = new System.Windows.Forms.Button();
            this._ChkMqttUseTLS = new System.Windows.Forms.CheckBox();
            this._ChkEnableMQTT = new System.Windows.Forms.CheckBox();
            this.label20 = new System.Windows.Forms.Label();
            this._CmbMQTT_Qos = new System.Windows.Forms.ComboBox();
            this._ChkMQTT_Retain = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this._GrpMQTTSettings.SuspendLayout();
            this.tabControlMqttPaketSettings.SuspendLayout();
            this.tabPageSubscribe.SuspendLayout();
            this.tabPagePublish.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumEvidenceRetentionDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._PicIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumTriggerTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumAutoClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumDefaultTriggerTime)).BeginInit();
            this.groupBox1.SuspendLayout();
            this._GrpVirtualWebServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumWebServerPort)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumLWTKeepAlive)).BeginInit();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "etc_io_config.xml";
            this.openFileDialog1.Filter = "XML File|*.xml";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "etc_io_config.xml";
            this.saveFileDialog1.Filter = "XML File|*.xml";
            // 
            // _BtnApply
            // 
            this._BtnApply.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._BtnApply.Location = new System.Drawing.Point(1160, 950);
            this._BtnApply.Name = "_BtnApply";
            this._BtnApply.Size = new System.Drawing.Size(75, 23);
            this._BtnApply.TabIndex = 34;
            this._BtnApply.Text = "Apply";
            this._BtnApply.UseVisualStyleBackColor = true;
            // 
            // _BtnCancel
            // 
            this._BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this._BtnCancel.Location = new System.Drawing.Point(1079, 950);
            this._BtnCancel.Name = "_BtnCancel";
            this._BtnCancel.Size = new System.Drawing.Size(75, 23);
            this._BtnCancel.TabIndex = 35;
            this._BtnCancel.Text = "Cancel";
            this._BtnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(6, 354);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1227, 594);
            this.tabControl1.TabIndex = 74;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this._GrpMQTTSettings);
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Controls.Add(this._ListOutput);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this._NumDefaultTriggerTime);
            this.tabPage2.Controls.Add(this._BtnMenuRightsSetAll);
            this.tabPage2.Controls.Add(this._BtnTimeSetAll);
            this.tabPage2.Controls.Add(this._CmbOutputMenuRights);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1219, 568);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Abstract items";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // _GrpMQTTSettings
            // 
            this._GrpMQTTSettings.BackColor = System.Drawing.Color.White;
            this._GrpMQTTSettings.Controls.Add(this._ChkUseSameForSubAndPub);
            this._GrpMQTTSettings.Controls.Add(this._ChkPublish);
            this._GrpMQTTSettings.Controls.Add(this._ChkSubscribe);
            this._GrpMQTTSettings.Controls.Add(this.tabControlMqttPaketSettings);
            this._GrpMQTTSettings.Location = new System.Drawing.Point(711, 8);
            this._GrpMQTTSettings.Name = "_GrpMQTTSettings";
            this._GrpMQTTSettings.Size = new System.Drawing.Size(500, 517);
            this._GrpMQTTSettings.TabIndex = 87;
            this._GrpMQTTSettings.TabStop = false;
            this._GrpMQTTSettings.Text = "MQTT Paket Settings";
            // 
            // _ChkUseSameForSubAndPub
            // 
            this._ChkUseSameForSubAndPub.AutoSize = true;
            this._ChkUseSameForSubAndPub.Location = new System.Drawing.Point(30, 42);
            this._ChkUseSameForSubAndPub.Name = "_ChkUseSameForSubAndPub";
            this._ChkUseSameForSubAndPub.Size = new System.Drawing.Size(253, 17);
            this._ChkUseSameForSubAndPub.TabIndex = 105;
            this._ChkUseSameForSubAndPub.Text = "Use the same settings for Subscribe and Publish";
            this._ChkUseSameForSubAndPub.UseVisualStyleBackColor = true;
            this._ChkUseSameForSubAndPub.CheckedChanged += new System.EventHandler(this._ChkUseSameForSubAndPub_CheckedChanged);
            // 
            // _ChkPublish
            // 
            this._ChkPublish.AutoSize = true;
            this._ChkPublish.Location = new System.Drawing.Point(202, 19);
            this._ChkPublish.Name = "_ChkPublish";
            this._ChkPublish.Size = new System.Drawing.Size(135, 17);
            this._ChkPublish.TabIndex = 1;
            this._ChkPublish.Text = "Publish - Send (Output)";
            this._ChkPublish.UseVisualStyleBackColor = true;
            this._ChkPublish.CheckedChanged += new System.EventHandler(this._ChkPublish_CheckedChanged);
            // 
            // _ChkSubscribe
            // 
            this._ChkSubscribe.AutoSize = true;
            this._ChkSubscribe.Location = new System.Drawing.Point(30, 19);
            this._ChkSubscribe.Name = "_ChkSubscribe";
            this._ChkSubscribe.Size = new System.Drawing.Size(155, 17);
            this._ChkSubscribe.TabIndex = 0;
            this._ChkSubscribe.Text = "Subscribe - Receive (Input)";
            this._ChkSubscribe.UseVisualStyleBackColor = true;
            this._ChkSubscribe.CheckedChanged += new System.EventHandler(this._ChkSubscribe_CheckedChanged);
            // 
            // tabControlMqttPaketSettings
            // 
            this.tabControlMqttPaketSettings.Controls.Add(this.tabPageSubscribe);
            this.tabControlMqttPaketSettings.Controls.Add(this.tabPagePublish);
            this.tabControlMqttPaketSettings.ImageList = this._ImageListmqttPaket;
            this.tabControlMqttPaketSettings.ItemSize = new System.Drawing.Size(149, 22);
            this.tabControlMqttPaketSettings.Location = new System.Drawing.Point(6, 69);
            this.tabControlMqttPaketSettings.Name = "tabControlMqttPaketSettings";
            this.tabControlMqttPaketSettings.SelectedIndex = 0;
            this.tabControlMqttPaketSettings.Size = new System.Drawing.Size(488, 442);
            this.tabControlMqttPaketSettings.TabIndex = 104;
            // 
            // tabPageSubscribe
            // 
            this.tabPageSubscribe.Controls.Add(this._RichValueDescrSub);
            this.tabPageSubscribe.Controls.Add(this._ChkMQTTIsTrigger_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtTopic_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttCmbIdentType_Sub);
            this.tabPageSubscribe.Controls.Add(this.label18);
            this.tabPageSubscribe.Controls.Add(this._lblMqttIdentType_Sub);
            this.tabPageSubscribe.Controls.Add(this.label19);
            this.tabPageSubscribe.Controls.Add(this._MqttCmbAttType_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttCmbMsgType_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttAttType_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttJsonObjectSub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtAttInactiveValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtJsonObject_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttAttInactiveValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttIdentNameSub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtAttActiveValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtIdentName_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttAttActiveValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttIdentValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtAttName_Sub);
            this.tabPageSubscribe.Controls.Add(this._MqttTxtIdentValue_Sub);
            this.tabPageSubscribe.Controls.Add(this._lblMqttAttName_Sub);
            this.tabPageSubscribe.ImageIndex = 0;
            this.tabPageSubscribe.Location = new System.Drawing.Point(4, 26);
            this.tabPageSubscribe.Name = "tabPageSubscribe";
            this.tabPageSubscribe.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSubscribe.Size = new System.Drawing.Size(480, 412);
            this.tabPageSubscribe.TabIndex = 0;
            this.tabPageSubscribe.Text = "Subscribe Settings (Receive)";
            this.tabPageSubscribe.UseVisualStyleBackColor = true;
            // 
            // _RichValueDescrSub
            // 
            this._RichValueDescrSub.BackColor = System.Drawing.SystemColors.Info;
            this._RichValueDescrSub.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._RichValueDescrSub.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this._RichValueDescrSub.Location = new System.Drawing.Point(22, 331);
            this._RichValueDescrSub.Name = "_RichValueDescrSub";
            this._RichValueDescrSub.ReadOnly = true;
            this._RichValueDescrSub.Size = new System.Drawing.Size(445, 76);
            this._RichValueDescrSub.TabIndex = 113;
            this._RichValueDescrSub.Text = "Setting multiple values:\nStrings: ON,OFF or [\"ON\",\"ACTIVE\"] \nDezimal: 0,1 or 1;2" +
    " \nDezimmal operators: >5 & <10, !=5 where \",\" acts as OR\nNote: The first value " +
    "is used for publishing";
            // 
            // _ChkMQTTIsTrigger_Sub
            // 
            this._ChkMQTTIsTrigger_Sub.AutoSize = true;
            this._ChkMQTTIsTrigger_Sub.Location = new System.Drawing.Point(152, 310);
            this._ChkMQTTIsTrigger_Sub.Name = "_ChkMQTTIsTrigger_Sub";
            this._ChkMQTTIsTrigger_Sub.Size = new System.Drawing.Size(146, 17);
            this._ChkMQTTIsTrigger_Sub.TabIndex = 103;
            this._ChkMQTTIsTrigger_Sub.Text = "Activation acts as Trigger";
            this._ChkMQTTIsTrigger_Sub.UseVisualStyleBackColor = true;
            this._ChkMQTTIsTrigger_Sub.CheckedChanged += new System.EventHandler(this._ChkMQTTIsTriggerSub_CheckedChanged);
            // 
            // _MqttTxtTopic_Sub
            // 
            this._MqttTxtTopic_Sub.Location = new System.Drawing.Point(152, 15);
            this._MqttTxtTopic_Sub.Name = "_MqttTxtTopic_Sub";
            this._MqttTxtTopic_Sub.Size = new System.Drawing.Size(267, 20);
            this._MqttTxtTopic_Sub.TabIndex = 2;
            this._MqttTxtTopic_Sub.Text = "AI";
            this._MqttTxtTopic_Sub.TextChanged += new System.EventHandler(this._MqttTxtTopicSub_TextChanged);
            // 
            // _MqttCmbIdentType_Sub
            // 
            this._MqttCmbIdentType_Sub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbIdentType_Sub.FormattingEnabled = true;
            this._MqttCmbIdentType_Sub.Location = new System.Drawing.Point(152, 112);
            this._MqttCmbIdentType_Sub.Name = "_MqttCmbIdentType_Sub";
            this._MqttCmbIdentType_Sub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbIdentType_Sub.TabIndex = 20;
            this._MqttCmbIdentType_Sub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbIdentTypeSub_SelectedIndexChanged);
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(19, 15);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(119, 19);
            this.label18.TabIndex = 85;
            this.label18.Text = "Topic:";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentType_Sub
            // 
            this._lblMqttIdentType_Sub.Location = new System.Drawing.Point(19, 112);
            this._lblMqttIdentType_Sub.Name = "_lblMqttIdentType_Sub";
            this._lblMqttIdentType_Sub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentType_Sub.TabIndex = 102;
            this._lblMqttIdentType_Sub.Text = "Item Identifier Type:";
            this._lblMqttIdentType_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(19, 48);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(119, 19);
            this.label19.TabIndex = 86;
            this.label19.Text = "Message Type:";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _MqttCmbAttType_Sub
            // 
            this._MqttCmbAttType_Sub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbAttType_Sub.FormattingEnabled = true;
            this._MqttCmbAttType_Sub.Location = new System.Drawing.Point(152, 205);
            this._MqttCmbAttType_Sub.Name = "_MqttCmbAttType_Sub";
            this._MqttCmbAttType_Sub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbAttType_Sub.TabIndex = 30;
            this._MqttCmbAttType_Sub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbAttTypeSub_SelectedIndexChanged);
            // 
            // _MqttCmbMsgType_Sub
            // 
            this._MqttCmbMsgType_Sub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbMsgType_Sub.FormattingEnabled = true;
            this._MqttCmbMsgType_Sub.Location = new System.Drawing.Point(152, 48);
            this._MqttCmbMsgType_Sub.Name = "_MqttCmbMsgType_Sub";
            this._MqttCmbMsgType_Sub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbMsgType_Sub.TabIndex = 10;
            this._MqttCmbMsgType_Sub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbMsgTypeSub_SelectedIndexChanged);
            // 
            // _lblMqttAttType_Sub
            // 
            this._lblMqttAttType_Sub.Location = new System.Drawing.Point(19, 205);
            this._lblMqttAttType_Sub.Name = "_lblMqttAttType_Sub";
            this._lblMqttAttType_Sub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttType_Sub.TabIndex = 100;
            this._lblMqttAttType_Sub.Text = "Attribute Type:";
            this._lblMqttAttType_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttJsonObjectSub
            // 
            this._lblMqttJsonObjectSub.Location = new System.Drawing.Point(19, 75);
            this._lblMqttJsonObjectSub.Name = "_lblMqttJsonObjectSub";
            this._lblMqttJsonObjectSub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttJsonObjectSub.TabIndex = 88;
            this._lblMqttJsonObjectSub.Text = "JSON Object Name:";
            this._lblMqttJsonObjectSub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _MqttTxtAttInactiveValue_Sub
            // 
            this._MqttTxtAttInactiveValue_Sub.Location = new System.Drawing.Point(152, 284);
            this._MqttTxtAttInactiveValue_Sub.Name = "_MqttTxtAttInactiveValue_Sub";
            this._MqttTxtAttInactiveValue_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttInactiveValue_Sub.TabIndex = 33;
            this._MqttTxtAttInactiveValue_Sub.TextChanged += new System.EventHandler(this._MqttTxtAttInactiveValueSub_TextChanged);
            // 
            // _MqttTxtJsonObject_Sub
            // 
            this._MqttTxtJsonObject_Sub.Location = new System.Drawing.Point(152, 75);
            this._MqttTxtJsonObject_Sub.Name = "_MqttTxtJsonObject_Sub";
            this._MqttTxtJsonObject_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtJsonObject_Sub.TabIndex = 11;
            this._MqttTxtJsonObject_Sub.Text = "data";
            this._MqttTxtJsonObject_Sub.TextChanged += new System.EventHandler(this._MqttTxtJsonObjectSub_TextChanged);
            // 
            // _lblMqttAttInactiveValue_Sub
            // 
            this._lblMqttAttInactiveValue_Sub.Location = new System.Drawing.Point(6, 284);
            this._lblMqttAttInactiveValue_Sub.Name = "_lblMqttAttInactiveValue_Sub";
            this._lblMqttAttInactiveValue_Sub.Size = new System.Drawing.Size(135, 19);
            this._lblMqttAttInactiveValue_Sub.TabIndex = 98;
            this._lblMqttAttInactiveValue_Sub.Text = "Attribute Inactive Value:";
            this._lblMqttAttInactiveValue_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentNameSub
            // 
            this._lblMqttIdentNameSub.Location = new System.Drawing.Point(19, 139);
            this._lblMqttIdentNameSub.Name = "_lblMqttIdentNameSub";
            this._lblMqttIdentNameSub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentNameSub.TabIndex = 90;
            this._lblMqttIdentNameSub.Text = "Item Identifier Name:";
            this._lblMqttIdentNameSub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _MqttTxtAttActiveValue_Sub
            // 
            this._MqttTxtAttActiveValue_Sub.Location = new System.Drawing.Point(152, 258);
            this._MqttTxtAttActiveValue_Sub.Name = "_MqttTxtAttActiveValue_Sub";
            this._MqttTxtAttActiveValue_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttActiveValue_Sub.TabIndex = 32;
            this._MqttTxtAttActiveValue_Sub.TextChanged += new System.EventHandler(this._MqttTxtAttActiveValueSub_TextChanged);
            // 
            // _MqttTxtIdentName_Sub
            // 
            this._MqttTxtIdentName_Sub.Location = new System.Drawing.Point(152, 139);
            this._MqttTxtIdentName_Sub.Name = "_MqttTxtIdentName_Sub";
            this._MqttTxtIdentName_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtIdentName_Sub.TabIndex = 21;
            this._MqttTxtIdentName_Sub.Text = "item";
            this._MqttTxtIdentName_Sub.TextChanged += new System.EventHandler(this._MqttTxtIdentNameSub_TextChanged);
            // 
            // _lblMqttAttActiveValue_Sub
            // 
            this._lblMqttAttActiveValue_Sub.Location = new System.Drawing.Point(19, 257);
            this._lblMqttAttActiveValue_Sub.Name = "_lblMqttAttActiveValue_Sub";
            this._lblMqttAttActiveValue_Sub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttActiveValue_Sub.TabIndex = 96;
            this._lblMqttAttActiveValue_Sub.Text = "Attribute Active Value:";
            this._lblMqttAttActiveValue_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentValue_Sub
            // 
            this._lblMqttIdentValue_Sub.Location = new System.Drawing.Point(19, 165);
            this._lblMqttIdentValue_Sub.Name = "_lblMqttIdentValue_Sub";
            this._lblMqttIdentValue_Sub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentValue_Sub.TabIndex = 92;
            this._lblMqttIdentValue_Sub.Text = "Item Identifier Value:";
            this._lblMqttIdentValue_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _MqttTxtAttName_Sub
            // 
            this._MqttTxtAttName_Sub.Location = new System.Drawing.Point(152, 232);
            this._MqttTxtAttName_Sub.Name = "_MqttTxtAttName_Sub";
            this._MqttTxtAttName_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttName_Sub.TabIndex = 31;
            this._MqttTxtAttName_Sub.Text = "value";
            this._MqttTxtAttName_Sub.TextChanged += new System.EventHandler(this._MqttTxtAttNameSub_TextChanged);
            // 
            // _MqttTxtIdentValue_Sub
            // 
            this._MqttTxtIdentValue_Sub.Location = new System.Drawing.Point(152, 165);
            this._MqttTxtIdentValue_Sub.Name = "_MqttTxtIdentValue_Sub";
            this._MqttTxtIdentValue_Sub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtIdentValue_Sub.TabIndex = 22;
            this._MqttTxtIdentValue_Sub.Text = "0";
            this._MqttTxtIdentValue_Sub.TextChanged += new System.EventHandler(this._MqttTxtIdentValueSub_TextChanged);
            // 
            // _lblMqttAttName_Sub
            // 
            this._lblMqttAttName_Sub.Location = new System.Drawing.Point(19, 232);
            this._lblMqttAttName_Sub.Name = "_lblMqttAttName_Sub";
            this._lblMqttAttName_Sub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttName_Sub.TabIndex = 94;
            this._lblMqttAttName_Sub.Text = "Attribute Name:";
            this._lblMqttAttName_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabPagePublish
            // 
            this.tabPagePublish.Controls.Add(this._RichValueDescrPub);
            this.tabPagePublish.Controls.Add(this._ChkMQTTIsTrigger_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtTopic_Pub);
            this.tabPagePublish.Controls.Add(this._MqttCmbIdentType_Pub);
            this.tabPagePublish.Controls.Add(this._MqttCmbAttType_Pub);
            this.tabPagePublish.Controls.Add(this._MqttCmbMsgType_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtAttInactiveValue_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtJsonObject_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtAttActiveValue_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtIdentName_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtAttName_Pub);
            this.tabPagePublish.Controls.Add(this._MqttTxtIdentValue_Pub);
            this.tabPagePublish.Controls.Add(this.label27);
            this.tabPagePublish.Controls.Add(this._lblMqttIdentType_Pub);
            this.tabPagePublish.Controls.Add(this.label29);
            this.tabPagePublish.Controls.Add(this._lblMqttAttType_Pub);
            this.tabPagePublish.Controls.Add(this._lblMqttJsonObjectPub);
            this.tabPagePublish.Controls.Add(this._lblMqttAttInactiveValue_Pub);
            this.tabPagePublish.Controls.Add(this._lblMqttIdentNamePub);
            this.tabPagePublish.Controls.Add(this._lblMqttAttActiveValue_Pub);
            this.tabPagePublish.Controls.Add(this._lblMqttIdentValue_Pub);
            this.tabPagePublish.Controls.Add(this._lblMqttAttName_Pub);
            this.tabPagePublish.ImageIndex = 2;
            this.tabPagePublish.Location = new System.Drawing.Point(4, 26);
            this.tabPagePublish.Name = "tabPagePublish";
            this.tabPagePublish.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePublish.Size = new System.Drawing.Size(480, 412);
            this.tabPagePublish.TabIndex = 1;
            this.tabPagePublish.Text = "Publish Settings (Send)";
            this.tabPagePublish.UseVisualStyleBackColor = true;
            // 
            // _RichValueDescrPub
            // 
            this._RichValueDescrPub.BackColor = System.Drawing.SystemColors.Info;
            this._RichValueDescrPub.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._RichValueDescrPub.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this._RichValueDescrPub.Location = new System.Drawing.Point(22, 331);
            this._RichValueDescrPub.Name = "_RichValueDescrPub";
            this._RichValueDescrPub.ReadOnly = true;
            this._RichValueDescrPub.Size = new System.Drawing.Size(445, 76);
            this._RichValueDescrPub.TabIndex = 124;
            this._RichValueDescrPub.Text = "Setting multiple values:\nStrings: ON,OFF or [\"ON\",\"ACTIVE\"] \nDezimal: 0,1 or 1;2" +
    " \nDezimmal operators: >5 & <10, !=5 where \",\" acts as OR\nNote: The first value " +
    "is used for publishing";
            // 
            // _ChkMQTTIsTrigger_Pub
            // 
            this._ChkMQTTIsTrigger_Pub.AutoSize = true;
            this._ChkMQTTIsTrigger_Pub.Location = new System.Drawing.Point(152, 310);
            this._ChkMQTTIsTrigger_Pub.Name = "_ChkMQTTIsTrigger_Pub";
            this._ChkMQTTIsTrigger_Pub.Size = new System.Drawing.Size(146, 17);
            this._ChkMQTTIsTrigger_Pub.TabIndex = 123;
            this._ChkMQTTIsTrigger_Pub.Text = "Activation acts as Trigger";
            this._ChkMQTTIsTrigger_Pub.UseVisualStyleBackColor = true;
            this._ChkMQTTIsTrigger_Pub.CheckedChanged += new System.EventHandler(this._ChkMQTTIsTriggerPub_CheckedChanged);
            // 
            // _MqttTxtTopic_Pub
            // 
            this._MqttTxtTopic_Pub.Location = new System.Drawing.Point(152, 15);
            this._MqttTxtTopic_Pub.Name = "_MqttTxtTopic_Pub";
            this._MqttTxtTopic_Pub.Size = new System.Drawing.Size(267, 20);
            this._MqttTxtTopic_Pub.TabIndex = 113;
            this._MqttTxtTopic_Pub.Text = "AI";
            this._MqttTxtTopic_Pub.TextChanged += new System.EventHandler(this._MqttTxtTopicPub_TextChanged);
            // 
            // _MqttCmbIdentType_Pub
            // 
            this._MqttCmbIdentType_Pub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbIdentType_Pub.FormattingEnabled = true;
            this._MqttCmbIdentType_Pub.Location = new System.Drawing.Point(152, 112);
            this._MqttCmbIdentType_Pub.Name = "_MqttCmbIdentType_Pub";
            this._MqttCmbIdentType_Pub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbIdentType_Pub.TabIndex = 116;
            this._MqttCmbIdentType_Pub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbIdentTypePub_SelectedIndexChanged);
            // 
            // _MqttCmbAttType_Pub
            // 
            this._MqttCmbAttType_Pub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbAttType_Pub.FormattingEnabled = true;
            this._MqttCmbAttType_Pub.Location = new System.Drawing.Point(152, 205);
            this._MqttCmbAttType_Pub.Name = "_MqttCmbAttType_Pub";
            this._MqttCmbAttType_Pub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbAttType_Pub.TabIndex = 119;
            this._MqttCmbAttType_Pub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbAttTypePub_SelectedIndexChanged);
            // 
            // _MqttCmbMsgType_Pub
            // 
            this._MqttCmbMsgType_Pub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._MqttCmbMsgType_Pub.FormattingEnabled = true;
            this._MqttCmbMsgType_Pub.Location = new System.Drawing.Point(152, 48);
            this._MqttCmbMsgType_Pub.Name = "_MqttCmbMsgType_Pub";
            this._MqttCmbMsgType_Pub.Size = new System.Drawing.Size(117, 21);
            this._MqttCmbMsgType_Pub.TabIndex = 114;
            this._MqttCmbMsgType_Pub.SelectedIndexChanged += new System.EventHandler(this._MqttCmbMsgTypePub_SelectedIndexChanged);
            // 
            // _MqttTxtAttInactiveValue_Pub
            // 
            this._MqttTxtAttInactiveValue_Pub.Location = new System.Drawing.Point(152, 284);
            this._MqttTxtAttInactiveValue_Pub.Name = "_MqttTxtAttInactiveValue_Pub";
            this._MqttTxtAttInactiveValue_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttInactiveValue_Pub.TabIndex = 122;
            this._MqttTxtAttInactiveValue_Pub.TextChanged += new System.EventHandler(this._MqttTxtAttInactiveValuePub_TextChanged);
            // 
            // _MqttTxtJsonObject_Pub
            // 
            this._MqttTxtJsonObject_Pub.Location = new System.Drawing.Point(152, 75);
            this._MqttTxtJsonObject_Pub.Name = "_MqttTxtJsonObject_Pub";
            this._MqttTxtJsonObject_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtJsonObject_Pub.TabIndex = 115;
            this._MqttTxtJsonObject_Pub.Text = "data";
            this._MqttTxtJsonObject_Pub.TextChanged += new System.EventHandler(this._MqttTxtJsonObjectPub_TextChanged);
            // 
            // _MqttTxtAttActiveValue_Pub
            // 
            this._MqttTxtAttActiveValue_Pub.Location = new System.Drawing.Point(152, 258);
            this._MqttTxtAttActiveValue_Pub.Name = "_MqttTxtAttActiveValue_Pub";
            this._MqttTxtAttActiveValue_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttActiveValue_Pub.TabIndex = 121;
            this._MqttTxtAttActiveValue_Pub.TextChanged += new System.EventHandler(this._MqttTxtAttActiveValuePub_TextChanged);
            // 
            // _MqttTxtIdentName_Pub
            // 
            this._MqttTxtIdentName_Pub.Location = new System.Drawing.Point(152, 139);
            this._MqttTxtIdentName_Pub.Name = "_MqttTxtIdentName_Pub";
            this._MqttTxtIdentName_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtIdentName_Pub.TabIndex = 117;
            this._MqttTxtIdentName_Pub.Text = "item";
            this._MqttTxtIdentName_Pub.TextChanged += new System.EventHandler(this._MqttTxtIdentNamePub_TextChanged);
            // 
            // _MqttTxtAttName_Pub
            // 
            this._MqttTxtAttName_Pub.Location = new System.Drawing.Point(152, 232);
            this._MqttTxtAttName_Pub.Name = "_MqttTxtAttName_Pub";
            this._MqttTxtAttName_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtAttName_Pub.TabIndex = 120;
            this._MqttTxtAttName_Pub.Text = "value";
            this._MqttTxtAttName_Pub.TextChanged += new System.EventHandler(this._MqttTxtAttNamePub_TextChanged);
            // 
            // _MqttTxtIdentValue_Pub
            // 
            this._MqttTxtIdentValue_Pub.Location = new System.Drawing.Point(152, 165);
            this._MqttTxtIdentValue_Pub.Name = "_MqttTxtIdentValue_Pub";
            this._MqttTxtIdentValue_Pub.Size = new System.Drawing.Size(315, 20);
            this._MqttTxtIdentValue_Pub.TabIndex = 118;
            this._MqttTxtIdentValue_Pub.Text = "0";
            this._MqttTxtIdentValue_Pub.TextChanged += new System.EventHandler(this._MqttTxtIdentValuePub_TextChanged);
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(19, 15);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(119, 19);
            this.label27.TabIndex = 103;
            this.label27.Text = "Topic:";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentType_Pub
            // 
            this._lblMqttIdentType_Pub.Location = new System.Drawing.Point(19, 112);
            this._lblMqttIdentType_Pub.Name = "_lblMqttIdentType_Pub";
            this._lblMqttIdentType_Pub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentType_Pub.TabIndex = 112;
            this._lblMqttIdentType_Pub.Text = "Item Identifier Type:";
            this._lblMqttIdentType_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(19, 48);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(119, 19);
            this.label29.TabIndex = 104;
            this.label29.Text = "Message Type:";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttAttType_Pub
            // 
            this._lblMqttAttType_Pub.Location = new System.Drawing.Point(19, 205);
            this._lblMqttAttType_Pub.Name = "_lblMqttAttType_Pub";
            this._lblMqttAttType_Pub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttType_Pub.TabIndex = 111;
            this._lblMqttAttType_Pub.Text = "Attribute Type:";
            this._lblMqttAttType_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttJsonObjectPub
            // 
            this._lblMqttJsonObjectPub.Location = new System.Drawing.Point(19, 75);
            this._lblMqttJsonObjectPub.Name = "_lblMqttJsonObjectPub";
            this._lblMqttJsonObjectPub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttJsonObjectPub.TabIndex = 105;
            this._lblMqttJsonObjectPub.Text = "JSON Object Name:";
            this._lblMqttJsonObjectPub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttAttInactiveValue_Pub
            // 
            this._lblMqttAttInactiveValue_Pub.Location = new System.Drawing.Point(6, 284);
            this._lblMqttAttInactiveValue_Pub.Name = "_lblMqttAttInactiveValue_Pub";
            this._lblMqttAttInactiveValue_Pub.Size = new System.Drawing.Size(135, 19);
            this._lblMqttAttInactiveValue_Pub.TabIndex = 110;
            this._lblMqttAttInactiveValue_Pub.Text = "Attribute Inactive Value:";
            this._lblMqttAttInactiveValue_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentNamePub
            // 
            this._lblMqttIdentNamePub.Location = new System.Drawing.Point(19, 139);
            this._lblMqttIdentNamePub.Name = "_lblMqttIdentNamePub";
            this._lblMqttIdentNamePub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentNamePub.TabIndex = 106;
            this._lblMqttIdentNamePub.Text = "Item Identifier Name:";
            this._lblMqttIdentNamePub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttAttActiveValue_Pub
            // 
            this._lblMqttAttActiveValue_Pub.Location = new System.Drawing.Point(19, 257);
            this._lblMqttAttActiveValue_Pub.Name = "_lblMqttAttActiveValue_Pub";
            this._lblMqttAttActiveValue_Pub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttActiveValue_Pub.TabIndex = 109;
            this._lblMqttAttActiveValue_Pub.Text = "Attribute Active Value:";
            this._lblMqttAttActiveValue_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttIdentValue_Pub
            // 
            this._lblMqttIdentValue_Pub.Location = new System.Drawing.Point(19, 165);
            this._lblMqttIdentValue_Pub.Name = "_lblMqttIdentValue_Pub";
            this._lblMqttIdentValue_Pub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttIdentValue_Pub.TabIndex = 107;
            this._lblMqttIdentValue_Pub.Text = "Item Identifier Value:";
            this._lblMqttIdentValue_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblMqttAttName_Pub
            // 
            this._lblMqttAttName_Pub.Location = new System.Drawing.Point(19, 232);
            this._lblMqttAttName_Pub.Name = "_lblMqttAttName_Pub";
            this._lblMqttAttName_Pub.Size = new System.Drawing.Size(119, 19);
            this._lblMqttAttName_Pub.TabIndex = 108;
            this._lblMqttAttName_Pub.Text = "Attribute Name:";
            this._lblMqttAttName_Pub.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _ImageListmqttPaket
            // 
            this._ImageListmqttPaket.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ImageListmqttPaket.ImageStream")));
            this._ImageListmqttPaket.TransparentColor = System.Drawing.Color.Transparent;
            this._ImageListmqttPaket.Images.SetKeyName(0, "in_out_icon.png");
            this._ImageListmqttPaket.Images.SetKeyName(1, "in_icon.png");
            this._ImageListmqttPaket.Images.SetKeyName(2, "out_icon.png");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._LblEvidenceLockRetDays);
            this.groupBox3.Controls.Add(this._LblEvidenceLockRet);
            this.groupBox3.Controls.Add(this._NumEvidenceRetentionDays);
            this.groupBox3.Controls.Add(this._chkSetEvidenceLock);
            this.groupBox3.Controls.Add(this._BtnRelatedAlarmDefintions);
            this.groupBox3.Controls.Add(this.label24);
            this.groupBox3.Controls.Add(this._BtnRelatedRules);
            this.groupBox3.Controls.Add(this.label23);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this._PicIcon);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this._NumTriggerTime);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this._BtnReferencedCameras);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this._NumAutoClose);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this._CmbMenuItems);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this._CmbIconSet);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this._CmbTriggerActiveForTime);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this._CmbSetInactive);
            this.groupBox3.Controls.Add(this._LblTriggerActive);
            this.groupBox3.Controls.Add(this._CmbSetActiveEvent);
            this.groupBox3.Controls.Add(this._TxtOutputDescription);
            this.groupBox3.Controls.Add(this._LblDescription);
            this.groupBox3.Controls.Add(this._TxtChannel);
            this.groupBox3.Controls.Add(this._LblChannel);
            this.groupBox3.Controls.Add(this._TxtOutputName);
            this.groupBox3.Controls.Add(this._LblName);
            this.groupBox3.Location = new System.Drawing.Point(257, 8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(445, 517);
            this.groupBox3.TabIndex = 86;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Output Settings:";
            // 
            // _LblEvidenceLockRetDays
            // 
            this._LblEvidenceLockRetDays.AutoSize = true;
            this._LblEvidenceLockRetDays.Location = new System.Drawing.Point(405, 465);
            this._LblEvidenceLockRetDays.Name = "_LblEvidenceLockRetDays";
            this._LblEvidenceLockRetDays.Size = new System.Drawing.Size(31, 13);
            this._LblEvidenceLockRetDays.TabIndex = 117;
            this._LblEvidenceLockRetDays.Text = "Days";
            this._LblEvidenceLockRetDays.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _LblEvidenceLockRet
            // 
            this._LblEvidenceLockRet.AutoSize = true;
            this._LblEvidenceLockRet.Location = new System.Drawing.Point(161, 465);
            this._LblEvidenceLockRet.Name = "_LblEvidenceLockRet";
            this._LblEvidenceLockRet.Size = new System.Drawing.Size(186, 13);
            this._LblEvidenceLockRet.TabIndex = 116;
            this._LblEvidenceLockRet.Text = "Evidence lock retention (-1 Indefinite):";
            this._LblEvidenceLockRet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumEvidenceRetentionDays
            // 
            this._NumEvidenceRetentionDays.Location = new System.Drawing.Point(353, 463);
            this._NumEvidenceRetentionDays.Maximum = new decimal(new int[] {
            3650,
            0,
            0,
            0});
            this._NumEvidenceRetentionDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this._NumEvidenceRetentionDays.Name = "_NumEvidenceRetentionDays";
            this._NumEvidenceRetentionDays.Size = new System.Drawing.Size(46, 20);
            this._NumEvidenceRetentionDays.TabIndex = 115;
            this._NumEvidenceRetentionDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this._NumEvidenceRetentionDays.ValueChanged += new System.EventHandler(this._NumEvidenceRetentionDays_ValueChanged);
            // 
            // _chkSetEvidenceLock
            // 
            this._chkSetEvidenceLock.AutoSize = true;
            this._chkSetEvidenceLock.Location = new System.Drawing.Point(145, 440);
            this._chkSetEvidenceLock.Name = "_chkSetEvidenceLock";
            this._chkSetEvidenceLock.Size = new System.Drawing.Size(187, 17);
            this._chkSetEvidenceLock.TabIndex = 114;
            this._chkSetEvidenceLock.Text = "Set Evidence lock while activated";
            this._chkSetEvidenceLock.UseVisualStyleBackColor = true;
            this._chkSetEvidenceLock.CheckedChanged += new System.EventHandler(this._chkSetEvidenceLock_CheckedChanged);
            // 
            // _BtnRelatedAlarmDefintions
            // 
            this._BtnRelatedAlarmDefintions.Location = new System.Drawing.Point(144, 398);
            this._BtnRelatedAlarmDefintions.Name = "_BtnRelatedAlarmDefintions";
            this._BtnRelatedAlarmDefintions.Size = new System.Drawing.Size(292, 23);
            this._BtnRelatedAlarmDefintions.TabIndex = 113;
            this._BtnRelatedAlarmDefintions.Text = "0 - Related Alarm Definitions";
            this._BtnRelatedAlarmDefintions.UseVisualStyleBackColor = true;
            this._BtnRelatedAlarmDefintions.Click += new System.EventHandler(this._BtnRelatedAlarmDefintions_Click);
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(-10, 400);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(142, 19);
            this.label24.TabIndex = 112;
            this.label24.Text = "Related Alarm Definitions:";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _BtnRelatedRules
            // 
            this._BtnRelatedRules.Location = new System.Drawing.Point(144, 368);
            this._BtnRelatedRules.Name = "_BtnRelatedRules";
            this._BtnRelatedRules.Size = new System.Drawing.Size(292, 23);
            this._BtnRelatedRules.TabIndex = 111;
            this._BtnRelatedRules.Text = "0 - Related Rules";
            this._BtnRelatedRules.UseVisualStyleBackColor = true;
            this._BtnRelatedRules.Click += new System.EventHandler(this._BtnRelatedRules_Click);
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(13, 370);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(119, 19);
            this.label23.TabIndex = 110;
            this.label23.Text = "Related Rules:";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(225, 55);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(202, 19);
            this.label17.TabIndex = 109;
            this.label17.Text = "Can not be changed!";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _PicIcon
            // 
            this._PicIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._PicIcon.Location = new System.Drawing.Point(373, 197);
            this._PicIcon.Name = "_PicIcon";
            this._PicIcon.Size = new System.Drawing.Size(64, 64);
            this._PicIcon.TabIndex = 108;
            this._PicIcon.TabStop = false;
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(225, 214);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(136, 19);
            this.label16.TabIndex = 107;
            this.label16.Text = "ms";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumTriggerTime
            // 
            this._NumTriggerTime.Location = new System.Drawing.Point(145, 213);
            this._NumTriggerTime.Maximum = new decimal(new int[] {
            300000,
            0,
            0,
            0});
            this._NumTriggerTime.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this._NumTriggerTime.Name = "_NumTriggerTime";
            this._NumTriggerTime.Size = new System.Drawing.Size(71, 20);
            this._NumTriggerTime.TabIndex = 10;
            this._NumTriggerTime.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this._NumTriggerTime.ValueChanged += new System.EventHandler(this._NumTriggerTime_ValueChanged);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(13, 214);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(119, 19);
            this.label15.TabIndex = 105;
            this.label15.Text = "Trigger Time:";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _BtnReferencedCameras
            // 
            this._BtnReferencedCameras.Location = new System.Drawing.Point(145, 327);
            this._BtnReferencedCameras.Name = "_BtnReferencedCameras";
            this._BtnReferencedCameras.Size = new System.Drawing.Size(292, 23);
            this._BtnReferencedCameras.TabIndex = 15;
            this._BtnReferencedCameras.Text = "0 - Referenced Cameras";
            this._BtnReferencedCameras.UseVisualStyleBackColor = true;
            this._BtnReferencedCameras.Click += new System.EventHandler(this._BtnReferencedCameras_Click);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(13, 329);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(119, 19);
            this.label12.TabIndex = 103;
            this.label12.Text = "Referenced Cameras:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(234, 298);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(202, 19);
            this.label11.TabIndex = 102;
            this.label11.Text = "Seconds (-1 for no Auto close of Alarms)";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumAutoClose
            // 
            this._NumAutoClose.Location = new System.Drawing.Point(145, 299);
            this._NumAutoClose.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this._NumAutoClose.Name = "_NumAutoClose";
            this._NumAutoClose.Size = new System.Drawing.Size(71, 20);
            this._NumAutoClose.TabIndex = 13;
            this._NumAutoClose.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this._NumAutoClose.ValueChanged += new System.EventHandler(this._NumAutoClose_ValueChanged);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(13, 300);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(119, 19);
            this.label10.TabIndex = 100;
            this.label10.Text = "Alarm Auto Close Timer:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(13, 267);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(119, 19);
            this.label9.TabIndex = 99;
            this.label9.Text = "Map Menu Items:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _CmbMenuItems
            // 
            this._CmbMenuItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbMenuItems.FormattingEnabled = true;
            this._CmbMenuItems.Location = new System.Drawing.Point(145, 267);
            this._CmbMenuItems.Name = "_CmbMenuItems";
            this._CmbMenuItems.Size = new System.Drawing.Size(291, 21);
            this._CmbMenuItems.TabIndex = 12;
            this._CmbMenuItems.SelectedIndexChanged += new System.EventHandler(this._CmbMenuItems_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(13, 240);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(119, 19);
            this.label8.TabIndex = 97;
            this.label8.Text = "Icon on Map:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _CmbIconSet
            // 
            this._CmbIconSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbIconSet.FormattingEnabled = true;
            this._CmbIconSet.Location = new System.Drawing.Point(145, 240);
            this._CmbIconSet.Name = "_CmbIconSet";
            this._CmbIconSet.Size = new System.Drawing.Size(216, 21);
            this._CmbIconSet.TabIndex = 11;
            this._CmbIconSet.SelectedIndexChanged += new System.EventHandler(this._CmbIconSet_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(13, 173);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(119, 19);
            this.label6.TabIndex = 95;
            this.label6.Text = "Trigger active (time):";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _CmbTriggerActiveForTime
            // 
            this._CmbTriggerActiveForTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbTriggerActiveForTime.FormattingEnabled = true;
            this._CmbTriggerActiveForTime.Location = new System.Drawing.Point(145, 173);
            this._CmbTriggerActiveForTime.Name = "_CmbTriggerActiveForTime";
            this._CmbTriggerActiveForTime.Size = new System.Drawing.Size(291, 21);
            this._CmbTriggerActiveForTime.TabIndex = 7;
            this._CmbTriggerActiveForTime.SelectedIndexChanged += new System.EventHandler(this._CmbTriggerEvent_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(13, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(119, 19);
            this.label4.TabIndex = 93;
            this.label4.Text = "Set inactive state:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _CmbSetInactive
            // 
            this._CmbSetInactive.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbSetInactive.FormattingEnabled = true;
            this._CmbSetInactive.Location = new System.Drawing.Point(145, 146);
            this._CmbSetInactive.Name = "_CmbSetInactive";
            this._CmbSetInactive.Size = new System.Drawing.Size(291, 21);
            this._CmbSetInactive.TabIndex = 6;
            this._CmbSetInactive.SelectedIndexChanged += new System.EventHandler(this._CmbSetInactive_SelectedIndexChanged);
            // 
            // _LblTriggerActive
            // 
            this._LblTriggerActive.Location = new System.Drawing.Point(13, 119);
            this._LblTriggerActive.Name = "_LblTriggerActive";
            this._LblTriggerActive.Size = new System.Drawing.Size(119, 19);
            this._LblTriggerActive.TabIndex = 91;
            this._LblTriggerActive.Text = "Set active state:";
            this._LblTriggerActive.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _CmbSetActiveEvent
            // 
            this._CmbSetActiveEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbSetActiveEvent.FormattingEnabled = true;
            this._CmbSetActiveEvent.Location = new System.Drawing.Point(145, 119);
            this._CmbSetActiveEvent.Name = "_CmbSetActiveEvent";
            this._CmbSetActiveEvent.Size = new System.Drawing.Size(291, 21);
            this._CmbSetActiveEvent.TabIndex = 5;
            this._CmbSetActiveEvent.SelectedIndexChanged += new System.EventHandler(this._CmbSetActiveEvent_SelectedIndexChanged);
            // 
            // _TxtOutputDescription
            // 
            this._TxtOutputDescription.Location = new System.Drawing.Point(146, 80);
            this._TxtOutputDescription.Multiline = true;
            this._TxtOutputDescription.Name = "_TxtOutputDescription";
            this._TxtOutputDescription.Size = new System.Drawing.Size(291, 33);
            this._TxtOutputDescription.TabIndex = 3;
            this._TxtOutputDescription.TextChanged += new System.EventHandler(this._TxtOutputDescription_TextChanged);
            // 
            // _LblDescription
            // 
            this._LblDescription.Location = new System.Drawing.Point(13, 81);
            this._LblDescription.Name = "_LblDescription";
            this._LblDescription.Size = new System.Drawing.Size(119, 19);
            this._LblDescription.TabIndex = 88;
            this._LblDescription.Text = "Description:";
            this._LblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _TxtChannel
            // 
            this._TxtChannel.Location = new System.Drawing.Point(145, 54);
            this._TxtChannel.Name = "_TxtChannel";
            this._TxtChannel.ReadOnly = true;
            this._TxtChannel.Size = new System.Drawing.Size(71, 20);
            this._TxtChannel.TabIndex = 2;
            // 
            // _LblChannel
            // 
            this._LblChannel.Location = new System.Drawing.Point(13, 55);
            this._LblChannel.Name = "_LblChannel";
            this._LblChannel.Size = new System.Drawing.Size(119, 19);
            this._LblChannel.TabIndex = 86;
            this._LblChannel.Text = "Channel:";
            this._LblChannel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _TxtOutputName
            // 
            this._TxtOutputName.Location = new System.Drawing.Point(145, 28);
            this._TxtOutputName.Name = "_TxtOutputName";
            this._TxtOutputName.Size = new System.Drawing.Size(291, 20);
            this._TxtOutputName.TabIndex = 1;
            this._TxtOutputName.TextChanged += new System.EventHandler(this._TxtOutputName_TextChanged);
            // 
            // _LblName
            // 
            this._LblName.Location = new System.Drawing.Point(13, 29);
            this._LblName.Name = "_LblName";
            this._LblName.Size = new System.Drawing.Size(119, 19);
            this._LblName.TabIndex = 84;
            this._LblName.Text = "Name:";
            this._LblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _ListOutput
            // 
            this._ListOutput.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this._ListOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._ListOutput.FullRowSelect = true;
            this._ListOutput.HideSelection = false;
            this._ListOutput.Location = new System.Drawing.Point(13, 8);
            this._ListOutput.Name = "_ListOutput";
            this._ListOutput.ShowGroups = false;
            this._ListOutput.Size = new System.Drawing.Size(238, 516);
            this._ListOutput.TabIndex = 83;
            this._ListOutput.UseCompatibleStateImageBehavior = false;
            this._ListOutput.View = System.Windows.Forms.View.Details;
            this._ListOutput.SelectedIndexChanged += new System.EventHandler(this._ListOutput_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Abstract Items";
            this.columnHeader1.Width = 222;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 545);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(155, 13);
            this.label1.TabIndex = 76;
            this.label1.Text = "Default Output trigger time (ms):";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(324, 546);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 13);
            this.label2.TabIndex = 82;
            this.label2.Text = "Default Map context Menu:";
            // 
            // _NumDefaultTriggerTime
            // 
            this._NumDefaultTriggerTime.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._NumDefaultTriggerTime.Location = new System.Drawing.Point(163, 542);
            this._NumDefaultTriggerTime.Maximum = new decimal(new int[] {
            600000,
            0,
            0,
            0});
            this._NumDefaultTriggerTime.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this._NumDefaultTriggerTime.Name = "_NumDefaultTriggerTime";
            this._NumDefaultTriggerTime.Size = new System.Drawing.Size(59, 20);
            this._NumDefaultTriggerTime.TabIndex = 75;
            this._NumDefaultTriggerTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._NumDefaultTriggerTime.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            // 
            // _BtnMenuRightsSetAll
            // 
            this._BtnMenuRightsSetAll.Location = new System.Drawing.Point(609, 541);
            this._BtnMenuRightsSetAll.Name = "_BtnMenuRightsSetAll";
            this._BtnMenuRightsSetAll.Size = new System.Drawing.Size(65, 21);
            this._BtnMenuRightsSetAll.TabIndex = 82;
            this._BtnMenuRightsSetAll.Text = "Set to all";
            this._BtnMenuRightsSetAll.UseVisualStyleBackColor = true;
            this._BtnMenuRightsSetAll.Click += new System.EventHandler(this._BtnMenuRightsSetAll_Click);
            // 
            // _BtnTimeSetAll
            // 
            this._BtnTimeSetAll.Location = new System.Drawing.Point(228, 541);
            this._BtnTimeSetAll.Name = "_BtnTimeSetAll";
            this._BtnTimeSetAll.Size = new System.Drawing.Size(65, 21);
            this._BtnTimeSetAll.TabIndex = 74;
            this._BtnTimeSetAll.Text = "Set to all";
            this._BtnTimeSetAll.UseVisualStyleBackColor = true;
            this._BtnTimeSetAll.Click += new System.EventHandler(this._BtnTimeSetAll_Click);
            // 
            // _CmbOutputMenuRights
            // 
            this._CmbOutputMenuRights.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbOutputMenuRights.FormattingEnabled = true;
            this._CmbOutputMenuRights.Location = new System.Drawing.Point(466, 541);
            this._CmbOutputMenuRights.Name = "_CmbOutputMenuRights";
            this._CmbOutputMenuRights.Size = new System.Drawing.Size(139, 21);
            this._CmbOutputMenuRights.TabIndex = 82;
            // 
            // _BtnSearchDeviceForModules1
            // 
            this._BtnSearchDeviceForModules1.Location = new System.Drawing.Point(240, 22);
            this._BtnSearchDeviceForModules1.Name = "_BtnSearchDeviceForModules1";
            this._BtnSearchDeviceForModules1.Size = new System.Drawing.Size(237, 23);
            this._BtnSearchDeviceForModules1.TabIndex = 3;
            this._BtnSearchDeviceForModules1.Text = "Configure number of Abstract Items";
            this._BtnSearchDeviceForModules1.UseVisualStyleBackColor = true;
            this._BtnSearchDeviceForModules1.Click += new System.EventHandler(this._BtnSearchDeviceForModules1_Click);
            // 
            // _TxtMQTTBrokerPort
            // 
            this._TxtMQTTBrokerPort.Location = new System.Drawing.Point(450, 31);
            this._TxtMQTTBrokerPort.Name = "_TxtMQTTBrokerPort";
            this._TxtMQTTBrokerPort.Size = new System.Drawing.Size(74, 20);
            this._TxtMQTTBrokerPort.TabIndex = 2;
            this._TxtMQTTBrokerPort.Text = "1883";
            // 
            // _LblPort
            // 
            this._LblPort.AutoSize = true;
            this._LblPort.Location = new System.Drawing.Point(415, 34);
            this._LblPort.Name = "_LblPort";
            this._LblPort.Size = new System.Drawing.Size(29, 13);
            this._LblPort.TabIndex = 50;
            this._LblPort.Text = "Port:";
            // 
            // _TxtDeviceName
            // 
            this._TxtDeviceName.Location = new System.Drawing.Point(93, 24);
            this._TxtDeviceName.Name = "_TxtDeviceName";
            this._TxtDeviceName.Size = new System.Drawing.Size(127, 20);
            this._TxtDeviceName.TabIndex = 4;
            this._TxtDeviceName.Text = "Abstract Item Device";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 27);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(75, 13);
            this.label7.TabIndex = 53;
            this.label7.Text = "Device Name:";
            // 
            // _TxtMQTTBrokerAddress
            // 
            this._TxtMQTTBrokerAddress.Location = new System.Drawing.Point(213, 31);
            this._TxtMQTTBrokerAddress.Name = "_TxtMQTTBrokerAddress";
            this._TxtMQTTBrokerAddress.Size = new System.Drawing.Size(196, 20);
            this._TxtMQTTBrokerAddress.TabIndex = 1;
            this._TxtMQTTBrokerAddress.Text = "127.0.0.1";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(901, 27);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(104, 13);
            this.label14.TabIndex = 72;
            this.label14.Text = "Event on reconnect:";
            // 
            // _CmbReconnectedEvent
            // 
            this._CmbReconnectedEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbReconnectedEvent.FormattingEnabled = true;
            this._CmbReconnectedEvent.Location = new System.Drawing.Point(1011, 24);
            this._CmbReconnectedEvent.Name = "_CmbReconnectedEvent";
            this._CmbReconnectedEvent.Size = new System.Drawing.Size(207, 21);
            this._CmbReconnectedEvent.TabIndex = 8;
            // 
            // _CmbDisconnectEvent
            // 
            this._CmbDisconnectEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbDisconnectEvent.FormattingEnabled = true;
            this._CmbDisconnectEvent.Location = new System.Drawing.Point(688, 24);
            this._CmbDisconnectEvent.Name = "_CmbDisconnectEvent";
            this._CmbDisconnectEvent.Size = new System.Drawing.Size(207, 21);
            this._CmbDisconnectEvent.TabIndex = 7;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(545, 27);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(137, 13);
            this.label13.TabIndex = 70;
            this.label13.Text = "Event on connection failed:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._BtnSearchDeviceForModules1);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this._CmbDisconnectEvent);
            this.groupBox1.Controls.Add(this._CmbReconnectedEvent);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this._TxtDeviceName);
            this.groupBox1.Location = new System.Drawing.Point(6, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1227, 60);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Device Configuration: ";
            // 
            // _GrpVirtualWebServer
            // 
            this._GrpVirtualWebServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._GrpVirtualWebServer.Controls.Add(this.label22);
            this._GrpVirtualWebServer.Controls.Add(this.label3);
            this._GrpVirtualWebServer.Controls.Add(this._TxtCertPass);
            this._GrpVirtualWebServer.Controls.Add(this.label5);
            this._GrpVirtualWebServer.Controls.Add(this._TxtSSLCertificationPath);
            this._GrpVirtualWebServer.Controls.Add(this._btnSSLCert);
            this._GrpVirtualWebServer.Controls.Add(this._NumWebServerPort);
            this._GrpVirtualWebServer.Controls.Add(this._ChkWebEnabled);
            this._GrpVirtualWebServer.Location = new System.Drawing.Point(6, 75);
            this._GrpVirtualWebServer.Name = "_GrpVirtualWebServer";
            this._GrpVirtualWebServer.Size = new System.Drawing.Size(1227, 70);
            this._GrpVirtualWebServer.TabIndex = 84;
            this._GrpVirtualWebServer.TabStop = false;
            this._GrpVirtualWebServer.Text = "Web Server / HTTP Connection: ";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(279, 35);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(295, 13);
            this.label22.TabIndex = 8;
            this.label22.Text = "ATTENTION: Must be unique for each Abstract Item Device!";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(731, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(266, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Auto generated self signed certificate if empty or invalid";
            // 
            // _TxtCertPass
            // 
            this._TxtCertPass.Location = new System.Drawing.Point(1062, 43);
            this._TxtCertPass.Name = "_TxtCertPass";
            this._TxtCertPass.PasswordChar = '*';
            this._TxtCertPass.Size = new System.Drawing.Size(153, 20);
            this._TxtCertPass.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(1059, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(156, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "SSL Certification File Password:";
            // 
            // _TxtSSLCertificationPath
            // 
            this._TxtSSLCertificationPath.Location = new System.Drawing.Point(734, 42);
            this._TxtSSLCertificationPath.Name = "_TxtSSLCertificationPath";
            this._TxtSSLCertificationPath.Size = new System.Drawing.Size(321, 20);
            this._TxtSSLCertificationPath.TabIndex = 4;
            // 
            // _btnSSLCert
            // 
            this._btnSSLCert.Location = new System.Drawing.Point(585, 41);
            this._btnSSLCert.Name = "_btnSSLCert";
            this._btnSSLCert.Size = new System.Drawing.Size(143, 23);
            this._btnSSLCert.TabIndex = 2;
            this._btnSSLCert.Text = "SSL Certification File (pfx)";
            this._btnSSLCert.UseVisualStyleBackColor = true;
            this._btnSSLCert.Click += new System.EventHandler(this._btnSSLCert_Click);
            // 
            // _NumWebServerPort
            // 
            this._NumWebServerPort.Enabled = false;
            this._NumWebServerPort.Location = new System.Drawing.Point(213, 33);
            this._NumWebServerPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._NumWebServerPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._NumWebServerPort.Name = "_NumWebServerPort";
            this._NumWebServerPort.Size = new System.Drawing.Size(60, 20);
            this._NumWebServerPort.TabIndex = 1;
            this._NumWebServerPort.Value = new decimal(new int[] {
            8580,
            0,
            0,
            0});
            this._NumWebServerPort.ValueChanged += new System.EventHandler(this._NumWebServerPort_ValueChanged);
            // 
            // _ChkWebEnabled
            // 
            this._ChkWebEnabled.AutoSize = true;
            this._ChkWebEnabled.Location = new System.Drawing.Point(47, 33);
            this._ChkWebEnabled.Name = "_ChkWebEnabled";
            this._ChkWebEnabled.Size = new System.Drawing.Size(159, 17);
            this._ChkWebEnabled.TabIndex = 0;
            this._ChkWebEnabled.Text = "Enable Web Server on Port:";
            this._ChkWebEnabled.UseVisualStyleBackColor = true;
            this._ChkWebEnabled.CheckedChanged += new System.EventHandler(this._ChkWebEnabled_CheckedChanged);
            // 
            // openFileDialogCert
            // 
            this.openFileDialogCert.FileName = "Cert.pfx";
            this.openFileDialogCert.Filter = "pfx files (*.pfx)|*.pfx";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.label20);
            this.groupBox2.Controls.Add(this._CmbMQTT_Qos);
            this.groupBox2.Controls.Add(this._ChkMQTT_Retain);
            this.groupBox2.Controls.Add(this._Chk_MQTT_ValidateCertificate);
            this.groupBox2.Controls.Add(this.label28);
            this.groupBox2.Controls.Add(this.groupBox4);
            this.groupBox2.Controls.Add(this._TxtClientID);
            this.groupBox2.Controls.Add(this.label26);
            this.groupBox2.Controls.Add(this._TxtMqttPassword);
            this.groupBox2.Controls.Add(this.label25);
            this.groupBox2.Controls.Add(this._TxtMqttUsername);
            this.groupBox2.Controls.Add(this._ChkMQTT_UseCredentials);
            this.groupBox2.Controls.Add(this._TxtMqttCACertPass);
            this.groupBox2.Controls.Add(this._TxtMqttCACertificationPath);
            this.groupBox2.Controls.Add(this._BtnMqttCACert);
            this.groupBox2.Controls.Add(this._TxtMqttClientCertPass);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this._TxtMqttClientCertificationPath);
            this.groupBox2.Controls.Add(this._BtnMqttClientCert);
            this.groupBox2.Controls.Add(this._ChkMqttUseTLS);
            this.groupBox2.Controls.Add(this._ChkEnableMQTT);
            this.groupBox2.Controls.Add(this._TxtMQTTBrokerPort);
            this.groupBox2.Controls.Add(this._LblPort);
            this.groupBox2.Controls.Add(this._TxtMQTTBrokerAddress);
            this.groupBox2.Location = new System.Drawing.Point(6, 151);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1227, 197);
            this.groupBox2.TabIndex = 85;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "MQTT Broker Connection: ";
            // 
            // _Chk_MQTT_ValidateCertificate
            // 
            this._Chk_MQTT_ValidateCertificate.AutoSize = true;
            this._Chk_MQTT_ValidateCertificate.Location = new System.Drawing.Point(533, 8);
            this._Chk_MQTT_ValidateCertificate.Name = "_Chk_MQTT_ValidateCertificate";
            this._Chk_MQTT_ValidateCertificate.Size = new System.Drawing.Size(114, 17);
            this._Chk_MQTT_ValidateCertificate.TabIndex = 98;
            this._Chk_MQTT_ValidateCertificate.Text = "Validate Certificate";
            this._Chk_MQTT_ValidateCertificate.UseVisualStyleBackColor = true;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(661, 89);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(84, 13);
            this.label28.TabIndex = 95;
            this.label28.Text = "MQTT Client ID:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this._chkSend_LWT_MetaTopic);
            this.groupBox4.Controls.Add(this._TxtLWTConnectPayload);
            this.groupBox4.Controls.Add(this.label34);
            this.groupBox4.Controls.Add(this._TxtLWTPayload);
            this.groupBox4.Controls.Add(this.label33);
            this.groupBox4.Controls.Add(this._NumLWTKeepAlive);
            this.groupBox4.Controls.Add(this.label32);
            this.groupBox4.Controls.Add(this.label31);
            this.groupBox4.Controls.Add(this._CmbMqttLWTQos);
            this.groupBox4.Controls.Add(this._ChkLWTRetain);
            this.groupBox4.Controls.Add(this.label30);
            this.groupBox4.Controls.Add(this._Txt_LWTTopic);
            this.groupBox4.Location = new System.Drawing.Point(61, 118);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(1154, 69);
            this.groupBox4.TabIndex = 96;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "MQTT LWT";
            // 
            // _chkSend_LWT_MetaTopic
            // 
            this._chkSend_LWT_MetaTopic.AutoSize = true;
            this._chkSend_LWT_MetaTopic.Location = new System.Drawing.Point(69, 48);
            this._chkSend_LWT_MetaTopic.Name = "_chkSend_LWT_MetaTopic";
            this._chkSend_LWT_MetaTopic.Size = new System.Drawing.Size(305, 17);
            this._chkSend_LWT_MetaTopic.TabIndex = 108;
            this._chkSend_LWT_MetaTopic.Text = "Send optional meta topic with the  last will topic as payload ";
            this._chkSend_LWT_MetaTopic.UseVisualStyleBackColor = true;
            // 
            // _TxtLWTConnectPayload
            // 
            this._TxtLWTConnectPayload.Location = new System.Drawing.Point(1060, 22);
            this._TxtLWTConnectPayload.Name = "_TxtLWTConnectPayload";
            this._TxtLWTConnectPayload.Size = new System.Drawing.Size(77, 20);
            this._TxtLWTConnectPayload.TabIndex = 107;
            this._TxtLWTConnectPayload.Text = "ONLINE";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(989, 25);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(65, 13);
            this.label34.TabIndex = 106;
            this.label34.Text = "on Connect:";
            // 
            // _TxtLWTPayload
            // 
            this._TxtLWTPayload.Location = new System.Drawing.Point(906, 22);
            this._TxtLWTPayload.Name = "_TxtLWTPayload";
            this._TxtLWTPayload.Size = new System.Drawing.Size(77, 20);
            this._TxtLWTPayload.TabIndex = 105;
            this._TxtLWTPayload.Text = "OFFLINE";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(852, 25);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(48, 13);
            this.label33.TabIndex = 104;
            this.label33.Text = "Payload:";
            // 
            // _NumLWTKeepAlive
            // 
            this._NumLWTKeepAlive.Location = new System.Drawing.Point(800, 22);
            this._NumLWTKeepAlive.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this._NumLWTKeepAlive.Name = "_NumLWTKeepAlive";
            this._NumLWTKeepAlive.Size = new System.Drawing.Size(46, 20);
            this._NumLWTKeepAlive.TabIndex = 103;
            this._NumLWTKeepAlive.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(702, 24);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(92, 13);
            this.label32.TabIndex = 102;
            this.label32.Text = "Keep Alive (Sec.):";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(450, 25);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(31, 13);
            this.label31.TabIndex = 101;
            this.label31.Text = "QoS:";
            // 
            // _CmbMqttLWTQos
            // 
            this._CmbMqttLWTQos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbMqttLWTQos.FormattingEnabled = true;
            this._CmbMqttLWTQos.Items.AddRange(new object[] {
            "QoS 0 - At most once",
            "QoS 1 - At least once",
            "QoS 2 - Exactly once"});
            this._CmbMqttLWTQos.Location = new System.Drawing.Point(489, 22);
            this._CmbMqttLWTQos.Name = "_CmbMqttLWTQos";
            this._CmbMqttLWTQos.Size = new System.Drawing.Size(141, 21);
            this._CmbMqttLWTQos.TabIndex = 100;
            // 
            // _ChkLWTRetain
            // 
            this._ChkLWTRetain.AutoSize = true;
            this._ChkLWTRetain.Location = new System.Drawing.Point(639, 23);
            this._ChkLWTRetain.Name = "_ChkLWTRetain";
            this._ChkLWTRetain.Size = new System.Drawing.Size(57, 17);
            this._ChkLWTRetain.TabIndex = 99;
            this._ChkLWTRetain.Text = "Retain";
            this._ChkLWTRetain.UseVisualStyleBackColor = true;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(26, 25);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(37, 13);
            this.label30.TabIndex = 97;
            this.label30.Text = "Topic:";
            // 
            // _Txt_LWTTopic
            // 
            this._Txt_LWTTopic.Location = new System.Drawing.Point(69, 22);
            this._Txt_LWTTopic.Name = "_Txt_LWTTopic";
            this._Txt_LWTTopic.Size = new System.Drawing.Size(364, 20);
            this._Txt_LWTTopic.TabIndex = 96;
            this._Txt_LWTTopic.Text = " ";
            // 
            // _TxtClientID
            // 
            this._TxtClientID.Location = new System.Drawing.Point(754, 86);
            this._TxtClientID.Name = "_TxtClientID";
            this._TxtClientID.Size = new System.Drawing.Size(461, 20);
            this._TxtClientID.TabIndex = 94;
            this._TxtClientID.Text = " ";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(412, 63);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(33, 13);
            this.label26.TabIndex = 95;
            this.label26.Text = "Pass:";
            // 
            // _TxtMqttPassword
            // 
            this._TxtMqttPassword.Location = new System.Drawing.Point(450, 60);
            this._TxtMqttPassword.Name = "_TxtMqttPassword";
            this._TxtMqttPassword.PasswordChar = '*';
            this._TxtMqttPassword.Size = new System.Drawing.Size(124, 20);
            this._TxtMqttPassword.TabIndex = 94;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(258, 63);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(32, 13);
            this.label25.TabIndex = 93;
            this.label25.Text = "User:";
            // 
            // _TxtMqttUsername
            // 
            this._TxtMqttUsername.Location = new System.Drawing.Point(296, 60);
            this._TxtMqttUsername.Name = "_TxtMqttUsername";
            this._TxtMqttUsername.Size = new System.Drawing.Size(113, 20);
            this._TxtMqttUsername.TabIndex = 92;
            this._TxtMqttUsername.Text = " ";
            // 
            // _ChkMQTT_UseCredentials
            // 
            this._ChkMQTT_UseCredentials.AutoSize = true;
            this._ChkMQTT_UseCredentials.Location = new System.Drawing.Point(122, 62);
            this._ChkMQTT_UseCredentials.Name = "_ChkMQTT_UseCredentials";
            this._ChkMQTT_UseCredentials.Size = new System.Drawing.Size(116, 17);
            this._ChkMQTT_UseCredentials.TabIndex = 91;
            this._ChkMQTT_UseCredentials.Text = "Use Authentication";
            this._ChkMQTT_UseCredentials.UseVisualStyleBackColor = true;
            this._ChkMQTT_UseCredentials.CheckedChanged += new System.EventHandler(this._ChkMQTT_UseCredentials_CheckedChanged);
            // 
            // _TxtMqttCACertPass
            // 
            this._TxtMqttCACertPass.Location = new System.Drawing.Point(1062, 60);
            this._TxtMqttCACertPass.Name = "_TxtMqttCACertPass";
            this._TxtMqttCACertPass.PasswordChar = '*';
            this._TxtMqttCACertPass.Size = new System.Drawing.Size(153, 20);
            this._TxtMqttCACertPass.TabIndex = 90;
            // 
            // _TxtMqttCACertificationPath
            // 
            this._TxtMqttCACertificationPath.Location = new System.Drawing.Point(754, 60);
            this._TxtMqttCACertificationPath.Name = "_TxtMqttCACertificationPath";
            this._TxtMqttCACertificationPath.Size = new System.Drawing.Size(301, 20);
            this._TxtMqttCACertificationPath.TabIndex = 89;
            // 
            // _BtnMqttCACert
            // 
            this._BtnMqttCACert.Location = new System.Drawing.Point(605, 58);
            this._BtnMqttCACert.Name = "_BtnMqttCACert";
            this._BtnMqttCACert.Size = new System.Drawing.Size(143, 23);
            this._BtnMqttCACert.TabIndex = 88;
            this._BtnMqttCACert.Text = "CA - Root Cert. File (pfx)";
            this._BtnMqttCACert.UseVisualStyleBackColor = true;
            this._BtnMqttCACert.Click += new System.EventHandler(this._BtnMqttCACert_Click);
            // 
            // _TxtMqttClientCertPass
            // 
            this._TxtMqttClientCertPass.Location = new System.Drawing.Point(1062, 31);
            this._TxtMqttClientCertPass.Name = "_TxtMqttClientCertPass";
            this._TxtMqttClientCertPass.PasswordChar = '*';
            this._TxtMqttClientCertPass.Size = new System.Drawing.Size(153, 20);
            this._TxtMqttClientCertPass.TabIndex = 86;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(1059, 12);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(156, 13);
            this.label21.TabIndex = 85;
            this.label21.Text = "SSL Certification File Password:";
            // 
            // _TxtMqttClientCertificationPath
            // 
            this._TxtMqttClientCertificationPath.Location = new System.Drawing.Point(754, 31);
            this._TxtMqttClientCertificationPath.Name = "_TxtMqttClientCertificationPath";
            this._TxtMqttClientCertificationPath.Size = new System.Drawing.Size(301, 20);
            this._TxtMqttClientCertificationPath.TabIndex = 84;
            // 
            // _BtnMqttClientCert
            // 
            this._BtnMqttClientCert.Location = new System.Drawing.Point(605, 29);
            this._BtnMqttClientCert.Name = "_BtnMqttClientCert";
            this._BtnMqttClientCert.Size = new System.Drawing.Size(143, 23);
            this._BtnMqttClientCert.TabIndex = 83;
            this._BtnMqttClientCert.Text = "Client Cert. File (pfx)";
            this._BtnMqttClientCert.UseVisualStyleBackColor = true;
            this._BtnMqttClientCert.Click += new System.EventHandler(this._BtnMqttClientCert_Click);
            // 
            // _ChkMqttUseTLS
            // 
            this._ChkMqttUseTLS.AutoSize = true;
            this._ChkMqttUseTLS.Location = new System.Drawing.Point(533, 33);
            this._ChkMqttUseTLS.Name = "_ChkMqttUseTLS";
            this._ChkMqttUseTLS.Size = new System.Drawing.Size(66, 17);
            this._ChkMqttUseTLS.TabIndex = 82;
            this._ChkMqttUseTLS.Text = "use TLS";
            this._ChkMqttUseTLS.UseVisualStyleBackColor = true;
            // 
            // _ChkEnableMQTT
            // 
            this._ChkEnableMQTT.AutoSize = true;
            this._ChkEnableMQTT.Location = new System.Drawing.Point(47, 33);
            this._ChkEnableMQTT.Name = "_ChkEnableMQTT";
            this._ChkEnableMQTT.Size = new System.Drawing.Size(145, 17);
            this._ChkEnableMQTT.TabIndex = 81;
            this._ChkEnableMQTT.Text = "Enable MQTT on Broker:";
            this._ChkEnableMQTT.UseVisualStyleBackColor = true;
            this._ChkEnableMQTT.CheckedChanged += new System.EventHandler(this._ChkEnableMQTT_CheckedChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(255, 89);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(31, 13);
            this.label20.TabIndex = 104;
            this.label20.Text = "QoS:";
            // 
            // _CmbMQTT_Qos
            // 
            this._CmbMQTT_Qos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbMQTT_Qos.FormattingEnabled = true;
            this._CmbMQTT_Qos.Items.AddRange(new object[] {
            "QoS 0 - At most once",
            "QoS 1 - At least once",
            "QoS 2 - Exactly once"});
            this._CmbMQTT_Qos.Location = new System.Drawing.Point(294, 86);
            this._CmbMQTT_Qos.Name = "_CmbMQTT_Qos";
            this._CmbMQTT_Qos.Size = new System.Drawing.Size(141, 21);
            this._CmbMQTT_Qos.TabIndex = 103;
            // 
            // _ChkMQTT_Retain
            // 
            this._ChkMQTT_Retain.AutoSize = true;
            this._ChkMQTT_Retain.Location = new System.Drawing.Point(450, 88);
            this._ChkMQTT_Retain.Name = "_ChkMQTT_Retain";
            this._ChkMQTT_Retain.Size = new System.Drawing.Size(80, 17);
            this._ChkMQTT_Retain.TabIndex = 102;
            this._ChkMQTT_Retain.Text = "Retain Flag";
            this._ChkMQTT_Retain.UseVisualStyleBackColor = true;
            // 
            // ImportExportInputs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1264, 985);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._GrpVirtualWebServer);
            this.Controls.Add(this._BtnCancel);
            this.Controls.Add(this._BtnApply);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tabControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1280, 1024);
            this.MinimumSize = new System.Drawing.Size(1280, 720);
            this.Name = "ImportExportInputs";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configure abstract device";
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this._GrpMQTTSettings.ResumeLayout(false);
            this._GrpMQTTSettings.PerformLayout();
            this.tabControlMqttPaketSettings.ResumeLayout(false);
            this.tabPageSubscribe.ResumeLayout(false);
            this.tabPageSubscribe.PerformLayout();
            this.tabPagePublish.ResumeLayout(false);
            this.tabPagePublish.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumEvidenceRetentionDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._PicIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumTriggerTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumAutoClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumDefaultTriggerTime)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._GrpVirtualWebServer.ResumeLayout(false);
            this._GrpVirtualWebServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumWebServerPort)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumLWTKeepAlive)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
