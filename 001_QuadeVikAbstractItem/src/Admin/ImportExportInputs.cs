/*
 * Lets the user edit one device and its abstract items in a single dialog. The constructor fills
 * the choice lists, copies the device-level settings into the controls and then lists the items.
 * Selecting rows rebuilds _SelectedItems, and UpdateSelection shows the values those items share.
 * Each item edit goes through ForSelected straight into the selected register objects.
 * Device-level controls are written to _Device only by ApplyDeviceSettings, which runs when the
 * form closes with OK. The shared _Filling flag is raised around every programmatic fill so that
 * change handlers do not write shown values back.
 */
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using QuadeVik.AbstractItem.ConfigApi;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.IconHelper;
using QuadeVik.AbstractItem.SmartRC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace QuadeVik.AbstractItem.Admin
{
    /// <summary>
    /// "Configure abstract device": the device's name and events, its web server and MQTT broker
    /// connection, and its abstract items with their output and MQTT packet settings. Changes to
    /// the items apply to every selected item; Apply hands the edited device back to the caller,
    /// which saves it through the configuration.
    /// </summary>
    public partial class ImportExportInputs : Form
    {
        #region Fields

        /// <summary>
        /// Designer container for non-control components; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button _BtnApply;
        private System.Windows.Forms.Button _BtnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox _GrpMQTTSettings;
        private System.Windows.Forms.CheckBox _ChkUseSameForSubAndPub;
        private System.Windows.Forms.CheckBox _ChkPublish;
        private System.Windows.Forms.CheckBox _ChkSubscribe;
        private System.Windows.Forms.TabControl tabControlMqttPaketSettings;
        private System.Windows.Forms.TabPage tabPageSubscribe;
        private System.Windows.Forms.RichTextBox _RichValueDescrSub;
        private System.Windows.Forms.CheckBox _ChkMQTTIsTrigger_Sub;
        private System.Windows.Forms.TextBox _MqttTxtTopic_Sub;
        private System.Windows.Forms.ComboBox _MqttCmbIdentType_Sub;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label _lblMqttIdentType_Sub;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox _MqttCmbAttType_Sub;
        private System.Windows.Forms.ComboBox _MqttCmbMsgType_Sub;
        private System.Windows.Forms.Label _lblMqttAttType_Sub;
        private System.Windows.Forms.Label _lblMqttJsonObjectSub;
        private System.Windows.Forms.TextBox _MqttTxtAttInactiveValue_Sub;
        private System.Windows.Forms.TextBox _MqttTxtJsonObject_Sub;
        private System.Windows.Forms.Label _lblMqttAttInactiveValue_Sub;
        private System.Windows.Forms.Label _lblMqttIdentNameSub;
        private System.Windows.Forms.TextBox _MqttTxtAttActiveValue_Sub;
        private System.Windows.Forms.TextBox _MqttTxtIdentName_Sub;
        private System.Windows.Forms.Label _lblMqttAttActiveValue_Sub;
        private System.Windows.Forms.Label _lblMqttIdentValue_Sub;
        private System.Windows.Forms.TextBox _MqttTxtAttName_Sub;
        private System.Windows.Forms.TextBox _MqttTxtIdentValue_Sub;
        private System.Windows.Forms.Label _lblMqttAttName_Sub;
        private System.Windows.Forms.TabPage tabPagePublish;
        private System.Windows.Forms.RichTextBox _RichValueDescrPub;
        private System.Windows.Forms.CheckBox _ChkMQTTIsTrigger_Pub;
        private System.Windows.Forms.TextBox _MqttTxtTopic_Pub;
        private System.Windows.Forms.ComboBox _MqttCmbIdentType_Pub;
        private System.Windows.Forms.ComboBox _MqttCmbAttType_Pub;
        private System.Windows.Forms.ComboBox _MqttCmbMsgType_Pub;
        private System.Windows.Forms.TextBox _MqttTxtAttInactiveValue_Pub;
        private System.Windows.Forms.TextBox _MqttTxtJsonObject_Pub;
        private System.Windows.Forms.TextBox _MqttTxtAttActiveValue_Pub;
        private System.Windows.Forms.TextBox _MqttTxtIdentName_Pub;
        private System.Windows.Forms.TextBox _MqttTxtAttName_Pub;
        private System.Windows.Forms.TextBox _MqttTxtIdentValue_Pub;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label _lblMqttIdentType_Pub;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label _lblMqttAttType_Pub;
        private System.Windows.Forms.Label _lblMqttJsonObjectPub;
        private System.Windows.Forms.Label _lblMqttAttInactiveValue_Pub;
        private System.Windows.Forms.Label _lblMqttIdentNamePub;
        private System.Windows.Forms.Label _lblMqttAttActiveValue_Pub;
        private System.Windows.Forms.Label _lblMqttIdentValue_Pub;
        private System.Windows.Forms.Label _lblMqttAttName_Pub;
        private System.Windows.Forms.ImageList _ImageListmqttPaket;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label _LblEvidenceLockRetDays;
        private System.Windows.Forms.Label _LblEvidenceLockRet;
        private System.Windows.Forms.NumericUpDown _NumEvidenceRetentionDays;
        private System.Windows.Forms.CheckBox _chkSetEvidenceLock;
        private System.Windows.Forms.Button _BtnRelatedAlarmDefintions;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Button _BtnRelatedRules;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.PictureBox _PicIcon;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown _NumTriggerTime;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button _BtnReferencedCameras;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown _NumAutoClose;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox _CmbMenuItems;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox _CmbIconSet;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox _CmbTriggerActiveForTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox _CmbSetInactive;
        private System.Windows.Forms.Label _LblTriggerActive;
        private System.Windows.Forms.ComboBox _CmbSetActiveEvent;
        private System.Windows.Forms.TextBox _TxtOutputDescription;
        private System.Windows.Forms.Label _LblDescription;
        private System.Windows.Forms.TextBox _TxtChannel;
        private System.Windows.Forms.Label _LblChannel;
        private System.Windows.Forms.TextBox _TxtOutputName;
        private System.Windows.Forms.Label _LblName;
        private System.Windows.Forms.ListView _ListOutput;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown _NumDefaultTriggerTime;
        private System.Windows.Forms.Button _BtnMenuRightsSetAll;
        private System.Windows.Forms.Button _BtnTimeSetAll;
        private System.Windows.Forms.ComboBox _CmbOutputMenuRights;
        private System.Windows.Forms.Button _BtnSearchDeviceForModules1;
        private System.Windows.Forms.TextBox _TxtMQTTBrokerPort;
        private System.Windows.Forms.Label _LblPort;
        private System.Windows.Forms.TextBox _TxtDeviceName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox _TxtMQTTBrokerAddress;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox _CmbReconnectedEvent;
        private System.Windows.Forms.ComboBox _CmbDisconnectEvent;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox _GrpVirtualWebServer;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _TxtCertPass;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _TxtSSLCertificationPath;
        private System.Windows.Forms.Button _btnSSLCert;
        private System.Windows.Forms.NumericUpDown _NumWebServerPort;
        private System.Windows.Forms.CheckBox _ChkWebEnabled;
        private System.Windows.Forms.OpenFileDialog openFileDialogCert;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox _Chk_MQTT_ValidateCertificate;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox _chkSend_LWT_MetaTopic;
        private System.Windows.Forms.TextBox _TxtLWTConnectPayload;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox _TxtLWTPayload;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.NumericUpDown _NumLWTKeepAlive;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.ComboBox _CmbMqttLWTQos;
        private System.Windows.Forms.CheckBox _ChkLWTRetain;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox _Txt_LWTTopic;
        private System.Windows.Forms.TextBox _TxtClientID;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox _TxtMqttPassword;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TextBox _TxtMqttUsername;
        private System.Windows.Forms.CheckBox _ChkMQTT_UseCredentials;
        private System.Windows.Forms.TextBox _TxtMqttCACertPass;
        private System.Windows.Forms.TextBox _TxtMqttCACertificationPath;
        private System.Windows.Forms.Button _BtnMqttCACert;
        private System.Windows.Forms.TextBox _TxtMqttClientCertPass;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox _TxtMqttClientCertificationPath;
        private System.Windows.Forms.Button _BtnMqttClientCert;
        private System.Windows.Forms.CheckBox _ChkMqttUseTLS;
        private System.Windows.Forms.CheckBox _ChkEnableMQTT;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.ComboBox _CmbMQTT_Qos;
        private System.Windows.Forms.CheckBox _ChkMQTT_Retain;
        /// <summary>
        /// The device this dialog edits; the caller hands in a copy and takes it back on Apply.
        /// </summary>
        private AbstractDevice _Device;
        /// <summary>
        /// Register objects taken from the Tag of the selected list rows, in selection order. They
        /// are the same instances held in _Device.OutputRegisterList, so every write through
        /// ForSelected changes the device directly. The list is rebuilt on each selection change.
        /// </summary>
        private List<AbstractItemRegister> _SelectedItems = new List<AbstractItemRegister>();
        /// <summary>
        /// Set while the controls are filled from the selection, so their change handlers do not
        /// write the shown values back.
        /// </summary>
        private bool _Filling = false;
        /// <summary>
        /// Placeholder put first in each event combo. SelectedEvent's "as Item" turns it into null,
        /// so picking it clears the event on the device or item.
        /// </summary>
        private static readonly object NoEvent = "(none)";

        #endregion

        #region Constructor

        public ImportExportInputs(AbstractDevice device)
        {
            // Stored before InitializeComponent so that _Device is already set whenever a
            // designer-wired handler reads it.
            _Device = device;
            InitializeComponent();

            // Raised for the whole initial fill. Setting Checked, SelectedItem and Text below
            // raises change handlers, and they must not write into items; FillItemList manages the
            // flag itself afterwards.
            _Filling = true;
            // All trigger events known to the configuration. The same list feeds the three item
            // event combos and the two device connection event combos.
            List<Item> events = AbstractItemDeviceConfiguration.FindAllItemsOfKind(VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.TriggerEvent), Kind.TriggerEvent);
            foreach (ComboBox combo in new[] { _CmbSetActiveEvent, _CmbSetInactive, _CmbTriggerActiveForTime, _CmbDisconnectEvent, _CmbReconnectedEvent })
            {
                // The placeholder goes in first, so index 0 of every event combo means "no event".
                combo.Items.Add(NoEvent);
                combo.Items.AddRange(events.ToArray());
            }
            foreach (ComboBox combo in new[] { _CmbMenuItems, _CmbOutputMenuRights })
            {
                // Both menu combos offer the same four CONTEXT_MENU values. The item combo edits
                // the selection; the other one is the default for new items and the source for
                // "set all".
                combo.Items.AddRange(new object[] { AbstractItemRegister.ALL, AbstractItemRegister.NOTHING, AbstractItemRegister.TRIGGER, AbstractItemRegister.ACTIVATE });
            }
            // ALL is preselected so that SetNumberOfItems has a menu even if the user never
            // touches this combo.
            _CmbOutputMenuRights.SelectedItem = AbstractItemRegister.ALL;
            // The default set is listed first. UpdateSelection selects it for items whose
            // IconIdNormal is Guid.Empty, and choosing it clears the item icon ids.
            _CmbIconSet.Items.Add(IconSet.DefaultOutputIconSet);
            _CmbIconSet.Items.AddRange(IconLibraryConfiguration.Instance.IconSetList.ToArray());
            foreach (ComboBox combo in new[] { _MqttCmbMsgType_Sub, _MqttCmbMsgType_Pub })
            {
                combo.Items.AddRange(new object[] { MessageType.JSON, MessageType.PayloadMsg });
            }
            foreach (ComboBox combo in new[] { _MqttCmbIdentType_Sub, _MqttCmbIdentType_Pub, _MqttCmbAttType_Sub, _MqttCmbAttType_Pub })
            {
                // The same four AttributeType values serve both the identifier type and the
                // attribute/payload type on both the subscribe and publish tabs.
                combo.Items.AddRange(new object[] { AttributeType.String, AttributeType.Dezimal, AttributeType.Boolean, AttributeType.None });
            }

            _TxtDeviceName.Text = _Device.DeviceName;
            // Selection is matched by event ObjectId; a null or unknown event shows "(none)".
            SelectEvent(_CmbDisconnectEvent, _Device.DisconnectEvent);
            SelectEvent(_CmbReconnectedEvent, _Device.ReconnectEvent);
            _ChkWebEnabled.Checked = _Device.WebServerEnabled;
            // Clamped to the control's range because assigning a NumericUpDown Value outside
            // Minimum..Maximum throws ArgumentOutOfRangeException. For example, a stored port
            // below Minimum shows as Minimum, and Apply then saves that clamped value.
            _NumWebServerPort.Value = Math.Max(_NumWebServerPort.Minimum, Math.Min(_NumWebServerPort.Maximum, _Device.WebServerPort));
            // Set explicitly because CheckedChanged only fires when the value changes. A device
            // with the web server off would otherwise leave the port box in its designer state.
            _NumWebServerPort.Enabled = _Device.WebServerEnabled;
            _TxtSSLCertificationPath.Text = _Device.WebServerCertificationPath;
            _TxtCertPass.Text = _Device.WebServerCertificationPass;
            _ChkEnableMQTT.Checked = _Device.MQTTEnabled;
            _TxtMQTTBrokerAddress.Text = _Device.MQTTBrokerAddress;
            _TxtMQTTBrokerPort.Text = _Device.MQTTBrokerPort.ToString();
            _ChkMqttUseTLS.Checked = _Device.MQTTBrokerUseTLS;
            _Chk_MQTT_ValidateCertificate.Checked = _Device.MQTT_ValidateCertificate;
            _TxtMqttClientCertificationPath.Text = _Device.MqttClientCertPath;
            _TxtMqttClientCertPass.Text = _Device.MqttClientCertPass;
            _TxtMqttCACertificationPath.Text = _Device.MqttCACertPath;
            _TxtMqttCACertPass.Text = _Device.MqttCACertPass;
            _ChkMQTT_UseCredentials.Checked = _Device.MqttUseCredentials;
            _TxtMqttUsername.Text = _Device.MqttUserName;
            _TxtMqttPassword.Text = _Device.MqttPassword;
            // Same reason as the web port: the credential boxes must follow the flag even when
            // assigning Checked raised no event.
            _TxtMqttUsername.Enabled = _TxtMqttPassword.Enabled = _Device.MqttUseCredentials;
            _TxtClientID.Text = _Device.Mqtt_ClientId;
            _ChkMQTT_Retain.Checked = _Device.MQTT_Retain;
            // Stored QoS is clamped to index 0..2, the three MQTT QoS levels, so for example 5
            // shows as 2 and -1 as 0. Apply writes the index back as the level.
            _CmbMQTT_Qos.SelectedIndex = Math.Max(0, Math.Min(2, _Device.MQTT_QoS));
            _Txt_LWTTopic.Text = _Device.Mqtt_LWT_Topic;
            _CmbMqttLWTQos.SelectedIndex = Math.Max(0, Math.Min(2, _Device.Mqtt_LWT_QOS));
            _ChkLWTRetain.Checked = _Device.Mqtt_LWT_Retain;
            // Clamped for the same reason as the web server port.
            _NumLWTKeepAlive.Value = Math.Max(_NumLWTKeepAlive.Minimum, Math.Min(_NumLWTKeepAlive.Maximum, _Device.Mqtt_LWT_KeepAlive));
            _TxtLWTPayload.Text = _Device.Mqtt_LWT_Payload;
            _TxtLWTConnectPayload.Text = _Device.Mqtt_LWT_ConnnectPayload;
            _chkSend_LWT_MetaTopic.Checked = _Device.MQTT_LWT_SendMetaTopic;
            // Lowered before FillItemList because UpdateSelection raises and lowers the flag on
            // its own.
            _Filling = false;

            // Lists the items and selects the first one, which fills the item and MQTT packet
            // controls.
            FillItemList();
            // Subscribed last so that Apply only ever sees a fully initialised form.
            FormClosing += ImportExportInputs_FormClosing;
        }

        /// <summary>
        /// The edited device, with the device settings of the dialog written back on Apply.
        /// </summary>
        public AbstractDevice EditedDevice
        {
            // Returns the same instance passed to the constructor. Item edits are in it from the
            // moment they are made; device-level settings arrive only after an OK close.
            get { return _Device; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// True when the sequence holds no two different values (an empty one counts as equal).
        /// </summary>
        private static bool AllEqual<T>(IEnumerable<T> values)
        {
            // Distinct uses default equality, so nulls count as one value. Examples: ["a","a"]
            // gives 1 distinct and true; ["a","b"] gives 2 and false; an empty sequence gives 0
            // and true. Callers then read First(), so they rely on a non-empty selection.
            return values.Distinct().Count() <= 1;
        }

        private static void SelectEvent(ComboBox combo, Item selected)
        {
            // Starts from "(none)" so that a null event, or one no longer in the list, leaves the
            // placeholder selected.
            combo.SelectedItem = NoEvent;
            if (selected != null)
            {
                foreach (object entry in combo.Items)
                {
                    Item item = entry as Item;
                    // Compares FQID.ObjectId rather than references, so an event stored on a
                    // register finds its combo entry even when it is a different Item object.
                    if (item != null && item.FQID.ObjectId == selected.FQID.ObjectId)
                    {
                        combo.SelectedItem = entry;
                        break;
                    }
                }
            }
        }

        private void FillItemList()
        {
            // Clearing the rows drops the selection; the loop below rebuilds one row per register,
            // in list order.
            _ListOutput.Items.Clear();
            foreach (AbstractItemRegister register in _Device.OutputRegisterList)
            {
                // The row's Tag carries the register itself; UpdateSelection reads it back from
                // there.
                _ListOutput.Items.Add(new ListViewItem(register.OutputName) { Tag = register });
            }
            if (_ListOutput.Items.Count > 0)
            {
                // Selecting the first row raises SelectedIndexChanged, which already calls
                // UpdateSelection.
                _ListOutput.Items[0].Selected = true;
            }
            // Still needed for an empty device: with no rows no selection event fires, and this
            // call disables both item group boxes.
            UpdateSelection();
        }

        /// <summary>
        /// Shows the settings of the selected items; a field the items do not agree on stays empty.
        /// </summary>
        private void UpdateSelection()
        {
            // Casting Tag assumes every row was created by FillItemList with a register as its
            // Tag.
            _SelectedItems = _ListOutput.SelectedItems.Cast<ListViewItem>().Select(i => (AbstractItemRegister)i.Tag).ToList();
            bool any = _SelectedItems.Count > 0;
            // With nothing selected both groups are disabled and the method returns, leaving the
            // old values visible but not editable.
            groupBox3.Enabled = _GrpMQTTSettings.Enabled = any;
            if (!any)
                return;
            // Raised so that every assignment below only shows values and never writes them into
            // the selected items.
            _Filling = true;
            AbstractItemRegister first = _SelectedItems.First();
            // A name shows only when all selected items agree. With two items named "Door" and
            // "Gate" the box stays empty, and _Filling keeps that empty text from reaching the
            // items.
            _TxtOutputName.Text = AllEqual(_SelectedItems.Select(i => i.OutputName)) ? first.OutputName : string.Empty;
            // Clears a leftover orange mark from an earlier empty name.
            _TxtOutputName.BackColor = Color.White;
            // Each item has its own channel number, so the channel is shown only when exactly one
            // item is selected.
            _TxtChannel.Text = _SelectedItems.Count == 1 ? first.OutputAddress.ToString() : string.Empty;
            _TxtOutputDescription.Text = AllEqual(_SelectedItems.Select(i => i.Description)) ? first.Description : string.Empty;
            // The null-conditional makes items without an event compare equal to each other. When
            // the items differ, null is passed and the combo shows "(none)".
            SelectEvent(_CmbSetActiveEvent, AllEqual(_SelectedItems.Select(i => i.TriggerActive?.FQID.ObjectId)) ? first.TriggerActive : null);
            SelectEvent(_CmbSetInactive, AllEqual(_SelectedItems.Select(i => i.TriggerInactive?.FQID.ObjectId)) ? first.TriggerInactive : null);
            SelectEvent(_CmbTriggerActiveForTime, AllEqual(_SelectedItems.Select(i => i.TriggerActiveForTime?.FQID.ObjectId)) ? first.TriggerActiveForTime : null);
            // Shows the first item's trigger time, clamped to the control range.
            _NumTriggerTime.Value = Math.Max(_NumTriggerTime.Minimum, Math.Min(_NumTriggerTime.Maximum, first.TriggerTimeMs));
            // Cleared first so that, when no set matches or the items differ, nothing is selected;
            // the icon set handler then returns on null.
            _CmbIconSet.SelectedItem = null;
            foreach (IconSet iconSet in _CmbIconSet.Items)
            {
                // A set matches when all items share IconIdNormal and the set's GuidNormal equals
                // it, or when the shared id is Guid.Empty and the set is the default one. The loop
                // does not break, so a later match wins.
                if (AllEqual(_SelectedItems.Select(i => i.IconIdNormal)) && (iconSet.GuidNormal == first.IconIdNormal || (first.IconIdNormal == Guid.Empty && iconSet == IconSet.DefaultOutputIconSet)))
                {
                    _CmbIconSet.SelectedItem = iconSet;
                }
            }
            // The preview always comes from the first item's own icon set, even when the items
            // differ.
            _PicIcon.BackgroundImage = first.IconSet.ImageNormal;
            // Matched by Id because the stored menu may be a different object from the combo
            // entry. First requires the stored Id to be one of the four entries added in the
            // constructor.
            _CmbMenuItems.SelectedItem = AllEqual(_SelectedItems.Select(i => i.ContextMenuIndex.Id)) ? _CmbMenuItems.Items.Cast<CONTEXT_MENU>().First(c => c.Id == first.ContextMenuIndex.Id) : null;
            _NumAutoClose.Value = Math.Max(_NumAutoClose.Minimum, Math.Min(_NumAutoClose.Maximum, first.AutoCloseTimeSeconds));
            _chkSetEvidenceLock.Checked = first.SetEvidenceLockWhenActivated;
            _NumEvidenceRetentionDays.Value = Math.Max(_NumEvidenceRetentionDays.Minimum, Math.Min(_NumEvidenceRetentionDays.Maximum, first.EvidenceLockRetentionDays));
            // Enabled state follows the first item, just like the check box above.
            _NumEvidenceRetentionDays.Enabled = first.SetEvidenceLockWhenActivated;
            UpdateReferenceButtons();
            // Runs inside the same _Filling scope, so the MQTT controls set there do not write
            // back either.
            UpdateMqttSettings(_SelectedItems);
            _Filling = false;
        }

        /// <summary>
        /// Counts come from the first selected item only; with no selection each button shows 0.
        /// </summary>
        private void UpdateReferenceButtons()
        {
            AbstractItemRegister first = _SelectedItems.FirstOrDefault();
            _BtnReferencedCameras.Text = (first != null ? first.CameraItems.Count : 0) + " - Referenced Cameras";
            _BtnRelatedRules.Text = (first != null ? first.RuleBaseConfigItems.Count : 0) + " - Related Rules";
            _BtnRelatedAlarmDefintions.Text = (first != null ? first.AlarmDefinitionBaseConfigItems.Count : 0) + " - Related Alarm Definitions";
        }

        /// <summary>
        /// Writes a value to every selected item, unless the controls are being filled.
        /// </summary>
        private void ForSelected(Action<AbstractItemRegister> change)
        {
            // This single guard is what keeps every item handler from writing while
            // UpdateSelection or the constructor fills controls.
            if (_Filling)
                return;
            foreach (AbstractItemRegister register in _SelectedItems)
            {
                change(register);
            }
        }

        private void ForSelectedSubscribe(Action<MQTTPacketSettings> change)
        {
            // Every register is expected to have subscribe settings; they are written for each
            // selected item.
            ForSelected(r => change(r.MqttPacketSettingsSubscribe));
        }

        private void ForSelectedPublish(Action<MQTTPacketSettings> change)
        {
            // Items whose publish settings are null publish with their subscribe settings.
            // Publish-tab edits skip them, so shared settings are changed only from the subscribe
            // tab.
            ForSelected(r => { if (r.MqttPacketSettingsPublish != null) change(r.MqttPacketSettingsPublish); });
        }

        /// <summary>
        /// Shows the MQTT settings again after a change of a type that decides which fields show.
        /// </summary>
        private void RefreshMqttSettings()
        {
            // Prevents re-entry. The update sets combo selections whose handlers call back here,
            // and with _Filling raised they return at once.
            if (_Filling)
                return;
            _Filling = true;
            UpdateMqttSettings(_SelectedItems);
            _Filling = false;
        }

        private static Item SelectedEvent(ComboBox combo)
        {
            // The "(none)" placeholder is not an Item, so it yields null.
            return combo.SelectedItem as Item;
        }

        private static MQTTPacketSettings CopyOf(MQTTPacketSettings s)
        {
            // Builds a separate object from all thirteen values, so later edits to the publish
            // settings do not change the subscribe settings they came from.
            return new MQTTPacketSettings(s.Topic, s.MsgType, s.DoSubscribe, s.DoPublish, s.JsonObjectName, s.IdentifierType, s.IdentifierName, s.IdentifierValue, s.AttributeType, s.AttributeName, s.ActiveValue, s.InActiveValue, s.IsTrigger);
        }

        /// <summary>
        /// Lets the user tick entries of a list; returns the ticked ones, or null on Cancel.
        /// </summary>
        private List<T> SelectFrom<T>(string title, List<T> all, Func<T, bool> isSelected)
        {
            // The using block disposes the temporary dialog and its controls after ShowDialog
            // returns.
            using (Form form = new Form { Text = title, Width = 420, Height = 480, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (T entry in all)
                {
                    // Each entry starts ticked when the predicate says it is already referenced.
                    list.Items.Add(entry, isSelected(entry));
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Closing with the window button returns Cancel and gives null. Callers can then
                // tell "cancelled" apart from an empty list, which clears the references.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return null;
                // Checked entries are returned in list order; an OK with nothing ticked gives an
                // empty list.
                return list.CheckedItems.Cast<T>().ToList();
            }
        }

        private string BrowseCertificate(string current)
        {
            openFileDialogCert.FileName = current;
            // A cancelled file dialog returns the current path unchanged.
            return openFileDialogCert.ShowDialog(this) == DialogResult.OK ? openFileDialogCert.FileName : current;
        }

        /// <summary>
        /// Apply writes the device settings of the dialog into the edited device.
        /// </summary>
        private void ImportExportInputs_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close copies the device-level controls. Item edits were already written
            // to the registers and are not undone on Cancel.
            if (DialogResult == DialogResult.OK)
            {
                ApplyDeviceSettings();
            }
        }

        internal void ApplyDeviceSettings()
        {
            // A blank or whitespace-only name keeps the previous device name.
            if (!_TxtDeviceName.Text.Trim().Equals(string.Empty))
            {
                _Device.DeviceName = _TxtDeviceName.Text.Trim();
            }
            _Device.DisconnectEvent = SelectedEvent(_CmbDisconnectEvent);
            _Device.ReconnectEvent = SelectedEvent(_CmbReconnectedEvent);
            _Device.WebServerEnabled = _ChkWebEnabled.Checked;
            _Device.WebServerPort = (int)_NumWebServerPort.Value;
            _Device.WebServerCertificationPath = _TxtSSLCertificationPath.Text;
            _Device.WebServerCertificationPass = _TxtCertPass.Text;
            _Device.MQTTEnabled = _ChkEnableMQTT.Checked;
            _Device.MQTTBrokerAddress = _TxtMQTTBrokerAddress.Text.Trim();
            int port;
            // Text that is not an integer, such as "18a3", leaves the stored broker port as it
            // was.
            if (int.TryParse(_TxtMQTTBrokerPort.Text, out port))
            {
                _Device.MQTTBrokerPort = port;
            }
            _Device.MQTTBrokerUseTLS = _ChkMqttUseTLS.Checked;
            _Device.MQTT_ValidateCertificate = _Chk_MQTT_ValidateCertificate.Checked;
            _Device.MqttClientCertPath = _TxtMqttClientCertificationPath.Text;
            _Device.MqttClientCertPass = _TxtMqttClientCertPass.Text;
            _Device.MqttCACertPath = _TxtMqttCACertificationPath.Text;
            _Device.MqttCACertPass = _TxtMqttCACertPass.Text;
            _Device.MqttUseCredentials = _ChkMQTT_UseCredentials.Checked;
            _Device.MqttUserName = _TxtMqttUsername.Text.Trim();
            _Device.MqttPassword = _TxtMqttPassword.Text;
            _Device.Mqtt_ClientId = _TxtClientID.Text.Trim();
            _Device.MQTT_Retain = _ChkMQTT_Retain.Checked;
            // SelectedIndex is -1 when nothing is selected; Max turns that into QoS 0, as it does
            // for the LWT QoS below.
            _Device.MQTT_QoS = Math.Max(0, _CmbMQTT_Qos.SelectedIndex);
            _Device.Mqtt_LWT_Topic = _Txt_LWTTopic.Text.Trim();
            _Device.Mqtt_LWT_QOS = Math.Max(0, _CmbMqttLWTQos.SelectedIndex);
            _Device.Mqtt_LWT_Retain = _ChkLWTRetain.Checked;
            _Device.Mqtt_LWT_KeepAlive = (int)_NumLWTKeepAlive.Value;
            _Device.Mqtt_LWT_Payload = _TxtLWTPayload.Text;
            _Device.Mqtt_LWT_ConnnectPayload = _TxtLWTConnectPayload.Text;
            _Device.MQTT_LWT_SendMetaTopic = _chkSend_LWT_MetaTopic.Checked;
            // Runs after the name is set, so every register carries the current device name,
            // including one just renamed.
            foreach (AbstractItemRegister register in _Device.OutputRegisterList)
            {
                register.ModuleName = _Device.DeviceName;
            }
        }

        /// <summary>
        /// Makes the device hold the given number of abstract items: new ones get the next channel
        /// numbers (from 1), the default trigger time and map menu, and removing drops the items with
        /// the highest channels.
        /// </summary>
        internal void SetNumberOfItems(int count)
        {
            List<AbstractItemRegister> registers = _Device.OutputRegisterList;
            // Trims first, one register at a time, always the one with the highest OutputAddress.
            // With addresses 1, 2, 5 and a count of 2, address 5 is removed.
            while (registers.Count > count)
            {
                registers.Remove(registers.OrderBy(r => r.OutputAddress).Last());
            }
            while (registers.Count < count)
            {
                // New channels continue after the highest existing one, so gaps are not refilled.
                // Addresses 1, 2, 5 grow to 1, 2, 5, 6, and an empty device starts at 1.
                int address = registers.Count == 0 ? 1 : registers.Max(r => r.OutputAddress) + 1;
                // Falls back to ALL when the default menu combo has no selection.
                CONTEXT_MENU menu = _CmbOutputMenuRights.SelectedItem as CONTEXT_MENU ?? AbstractItemRegister.ALL;
                // The register gets a new Guid and the name "Abstract Item " plus its channel. Its
                // MQTT packet settings are built from the channel number as text; it has no
                // publish settings of its own and empty camera, rule, alarm definition and command
                // lists.
                registers.Add(new AbstractItemRegister(Guid.NewGuid(), address, "Abstract Item " + address, string.Empty, (int)_NumDefaultTriggerTime.Value, null, false, null, null,
                    Guid.Empty, Guid.Empty, menu, string.Empty, -1, false, -1, new List<Item>(), new MQTTPacketSettings(address.ToString()), null,
                    new List<RuleBaseConfigItem>(), new List<AlarmDefintionBaseConfigItem>(), false, new List<SmartRCCommands>()) { ModuleName = _Device.DeviceName });
            }
            // Rebuilding the list reselects the first row and refreshes all item controls.
            FillItemList();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases only the designer components; base.Dispose disposes the controls
            // themselves.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Event handlers: items

        private void _ListOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ctrl- or Shift-selection of several rows switches all item edits to multi-item mode.
            UpdateSelection();
        }

        /// <summary>
        /// An item needs a name: an empty name is marked and not taken over.
        /// </summary>
        private void _TxtOutputName_TextChanged(object sender, EventArgs e)
        {
            if (_Filling)
                return;
            string name = _TxtOutputName.Text.Trim();
            if (name.Equals(string.Empty))
            {
                // The orange mark flags the missing name, and nothing is written, so the items
                // keep their last non-empty name.
                _TxtOutputName.BackColor = Color.Orange;
                return;
            }
            _TxtOutputName.BackColor = Color.White;
            // The trimmed name goes to every selected item, so with several rows selected they all
            // end up with the same name.
            ForSelected(r => r.OutputName = name);
            foreach (ListViewItem row in _ListOutput.SelectedItems)
            {
                // Row captions follow at once, without waiting for FillItemList.
                row.Text = name;
            }
        }

        private void _TxtOutputDescription_TextChanged(object sender, EventArgs e)
        {
            // The description is stored as typed, without trimming.
            ForSelected(r => r.Description = _TxtOutputDescription.Text);
        }

        private void _CmbSetActiveEvent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking "(none)" stores null, which clears the event on every selected item.
            ForSelected(r => r.TriggerActive = SelectedEvent(_CmbSetActiveEvent));
        }

        private void _CmbSetInactive_SelectedIndexChanged(object sender, EventArgs e)
        {
            ForSelected(r => r.TriggerInactive = SelectedEvent(_CmbSetInactive));
        }

        private void _CmbTriggerEvent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen event is stored as TriggerActiveForTime on each selected item.
            ForSelected(r => r.TriggerActiveForTime = SelectedEvent(_CmbTriggerActiveForTime));
        }

        private void _NumTriggerTime_ValueChanged(object sender, EventArgs e)
        {
            // NumericUpDown holds a decimal, so the value is cast to whole milliseconds.
            ForSelected(r => r.TriggerTimeMs = (int)_NumTriggerTime.Value);
        }

        private void _CmbIconSet_SelectedIndexChanged(object sender, EventArgs e)
        {
            IconSet iconSet = _CmbIconSet.SelectedItem as IconSet;
            // Null occurs when UpdateSelection cleared the combo because no set matched; nothing
            // is written then.
            if (iconSet == null)
                return;
            // The preview changes even during a fill; only the write into items is guarded.
            _PicIcon.BackgroundImage = iconSet.ImageNormal;
            // The default set stands for "no icon set": the items keep the empty icon ids.
            ForSelected(r =>
            {
                if (iconSet == IconSet.DefaultOutputIconSet)
                {
                    r.IconIdNormal = Guid.Empty;
                    r.IconIdActivated = Guid.Empty;
                }
                else
                {
                    // For any other set the object is stored on the item; the empty-id path above
                    // is kept for the default set.
                    r.IconSet = iconSet;
                }
            });
        }

        private void _CmbMenuItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            CONTEXT_MENU menu = _CmbMenuItems.SelectedItem as CONTEXT_MENU;
            // A null selection, as shown for differing menus, writes nothing.
            if (menu != null)
                ForSelected(r => r.ContextMenuIndex = menu);
        }

        private void _NumAutoClose_ValueChanged(object sender, EventArgs e)
        {
            ForSelected(r => r.AutoCloseTimeSeconds = (int)_NumAutoClose.Value);
        }

        private void _chkSetEvidenceLock_CheckedChanged(object sender, EventArgs e)
        {
            // The enabled state is updated even during a fill, so the days box tracks the shown
            // check box.
            _NumEvidenceRetentionDays.Enabled = _chkSetEvidenceLock.Checked;
            ForSelected(r => r.SetEvidenceLockWhenActivated = _chkSetEvidenceLock.Checked);
        }

        private void _NumEvidenceRetentionDays_ValueChanged(object sender, EventArgs e)
        {
            ForSelected(r => r.EvidenceLockRetentionDays = (int)_NumEvidenceRetentionDays.Value);
        }

        private void _BtnReferencedCameras_Click(object sender, EventArgs e)
        {
            // The reference buttons act only on a selection; the dialog is pre-ticked from the
            // first selected item.
            if (_SelectedItems.Count == 0)
                return;
            // All cameras in the configuration are offered, not only those already referenced.
            List<Item> cameras = AbstractItemDeviceConfiguration.FindAllCameras(VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Camera));
            List<Item> selected = SelectFrom("Referenced Cameras", cameras, c => _SelectedItems.First().CameraItems.Any(i => i.FQID.ObjectId == c.FQID.ObjectId));
            if (selected != null)
            {
                // Each item gets its own new list, so a later change to one item's list does not
                // show up in another's.
                ForSelected(r => r.CameraItems = new List<Item>(selected));
                // Button captions show the new counts, taken from the first item.
                UpdateReferenceButtons();
            }
        }

        private void _BtnRelatedRules_Click(object sender, EventArgs e)
        {
            if (_SelectedItems.Count == 0)
                return;
            try
            {
                // Reading the rules can throw; the catch below shows a warning and leaves the
                // items unchanged.
                List<RuleBaseConfigItem> rules = ConfigurationApiClient_Safe.Instance.getAllRules(false);
                // Rules are matched by RuleId, so stored entries tick the corresponding freshly
                // read rule.
                List<RuleBaseConfigItem> selected = SelectFrom("Related Rules", rules, rule => _SelectedItems.First().RuleBaseConfigItems.Any(i => i.RuleId == rule.RuleId));
                if (selected != null)
                {
                    ForSelected(r => r.RuleBaseConfigItems = new List<RuleBaseConfigItem>(selected));
                    UpdateReferenceButtons();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The rules could not be read: " + ex.Message, "Related Rules", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void _BtnRelatedAlarmDefintions_Click(object sender, EventArgs e)
        {
            if (_SelectedItems.Count == 0)
                return;
            try
            {
                // Same pattern as the rules: a failure shows a warning and changes nothing.
                List<AlarmDefintionBaseConfigItem> definitions = ConfigurationApiClient_Safe.Instance.getAllAlarmDefinitions(false);
                List<AlarmDefintionBaseConfigItem> selected = SelectFrom("Related Alarm Definitions", definitions, d => _SelectedItems.First().AlarmDefinitionBaseConfigItems.Any(i => i.AlarmDefinitionId == d.AlarmDefinitionId));
                if (selected != null)
                {
                    ForSelected(r => r.AlarmDefinitionBaseConfigItems = new List<AlarmDefintionBaseConfigItem>(selected));
                    UpdateReferenceButtons();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The alarm definitions could not be read: " + ex.Message, "Related Alarm Definitions", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void _BtnMenuRightsSetAll_Click(object sender, EventArgs e)
        {
            // A missing selection makes the button do nothing.
            CONTEXT_MENU menu = _CmbOutputMenuRights.SelectedItem as CONTEXT_MENU;
            if (menu == null)
                return;
            // Applies to every item of the device, not only the selected ones.
            foreach (AbstractItemRegister register in _Device.OutputRegisterList)
            {
                register.ContextMenuIndex = menu;
            }
            // Shows the new value for the current selection.
            UpdateSelection();
        }

        private void _BtnTimeSetAll_Click(object sender, EventArgs e)
        {
            foreach (AbstractItemRegister register in _Device.OutputRegisterList)
            {
                // Sets every item's trigger time to the default box value, whatever is currently
                // selected.
                register.TriggerTimeMs = (int)_NumDefaultTriggerTime.Value;
            }
            UpdateSelection();
        }

        private void _BtnSearchDeviceForModules1_Click(object sender, EventArgs e)
        {
            using (Form form = new Form { Text = "Number of Abstract Items", Width = 300, Height = 130, StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                // The count box is limited to 0.._MaxCountOfItems and starts at the current number
                // of items.
                NumericUpDown number = new NumericUpDown { Minimum = 0, Maximum = _MaxCountOfItems, Value = _Device.OutputRegisterList.Count, Location = new Point(12, 12), Width = 260 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(197, 50) };
                form.Controls.Add(number);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Cancel or the window button leaves the item list as it is.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    SetNumberOfItems((int)number.Value);
                }
            }
        }

        /// <summary>
        /// The device's state file holds 2000 channels.
        /// </summary>
        private const int _MaxCountOfItems = 2000;

        #endregion

        #region Event handlers: MQTT packet settings

        private void _ChkSubscribe_CheckedChanged(object sender, EventArgs e)
        {
            // With mixed flags the box is indeterminate; clicking it makes it checked or
            // unchecked, and that value then goes to every selected item.
            ForSelectedSubscribe(s => s.DoSubscribe = _ChkSubscribe.Checked);
        }

        /// <summary>
        /// The publish flag lives in the publish settings, or in the subscribe settings of an item
        /// that uses them for both.
        /// </summary>
        private void _ChkPublish_CheckedChanged(object sender, EventArgs e)
        {
            ForSelected(r => (r.MqttPacketSettingsPublish ?? r.MqttPacketSettingsSubscribe).DoPublish = _ChkPublish.Checked);
        }

        /// <summary>
        /// Checked: the items publish with their subscribe settings (no publish settings).
        /// Unchecked: each item gets publish settings of its own, a copy of its subscribe settings.
        /// </summary>
        private void _ChkUseSameForSubAndPub_CheckedChanged(object sender, EventArgs e)
        {
            // The indeterminate state means the selected items differ and is never written. The
            // _Filling check keeps a fill from changing the item structure.
            if (_Filling || _ChkUseSameForSubAndPub.CheckState == CheckState.Indeterminate)
                return;
            bool same = _ChkUseSameForSubAndPub.Checked;
            // Checked drops the publish settings, so an item publishes with its subscribe
            // settings. Unchecked keeps existing publish settings, or else creates a copy of the
            // subscribe settings; an item already split is left untouched.
            ForSelected(r => r.MqttPacketSettingsPublish = same ? null : (r.MqttPacketSettingsPublish ?? CopyOf(r.MqttPacketSettingsSubscribe)));
            // Adds or removes the publish tab and refills its fields to match the new structure.
            RefreshMqttSettings();
        }

        private void _ChkMQTTIsTriggerSub_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped while indeterminate so that items that differ keep their own trigger flags.
            if (_ChkMQTT_IsTriggerKnown(_ChkMQTTIsTrigger_Sub))
                ForSelectedSubscribe(s => s.IsTrigger = _ChkMQTTIsTrigger_Sub.Checked);
        }

        private void _MqttTxtTopicSub_TextChanged(object sender, EventArgs e)
        {
            // The topic is stored trimmed, as are all the MQTT text fields below.
            ForSelectedSubscribe(s => s.Topic = _MqttTxtTopic_Sub.Text.Trim());
        }

        private void _MqttCmbMsgTypeSub_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The type test skips SelectedIndex -1, which a fill sets when the items' message
            // types differ.
            if (_MqttCmbMsgType_Sub.SelectedItem is MessageType)
            {
                ForSelectedSubscribe(s => s.MsgType = (MessageType)_MqttCmbMsgType_Sub.SelectedItem);
                // Message type decides which JSON fields and labels show, so the tab is refilled.
                RefreshMqttSettings();
            }
        }

        private void _MqttCmbIdentTypeSub_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_MqttCmbIdentType_Sub.SelectedItem is AttributeType)
            {
                ForSelectedSubscribe(s => s.IdentifierType = (AttributeType)_MqttCmbIdentType_Sub.SelectedItem);
                // The identifier type decides whether the identifier name and value fields show.
                RefreshMqttSettings();
            }
        }

        private void _MqttCmbAttTypeSub_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_MqttCmbAttType_Sub.SelectedItem is AttributeType)
            {
                ForSelectedSubscribe(s => s.AttributeType = (AttributeType)_MqttCmbAttType_Sub.SelectedItem);
                // The attribute type decides whether the active and inactive values are fixed to
                // True and False.
                RefreshMqttSettings();
            }
        }

        private void _MqttTxtJsonObjectSub_TextChanged(object sender, EventArgs e)
        {
            // Only reaches the subscribe settings, which items without their own publish settings
            // also use for sending.
            ForSelectedSubscribe(s => s.JsonObjectName = _MqttTxtJsonObject_Sub.Text.Trim());
        }

        private void _MqttTxtIdentNameSub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedSubscribe(s => s.IdentifierName = _MqttTxtIdentName_Sub.Text.Trim());
        }

        private void _MqttTxtIdentValueSub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedSubscribe(s => s.IdentifierValue = _MqttTxtIdentValue_Sub.Text.Trim());
        }

        private void _MqttTxtAttNameSub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedSubscribe(s => s.AttributeName = _MqttTxtAttName_Sub.Text.Trim());
        }

        private void _MqttTxtAttActiveValueSub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedSubscribe(s => s.ActiveValue = _MqttTxtAttActiveValue_Sub.Text.Trim());
        }

        private void _MqttTxtAttInactiveValueSub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedSubscribe(s => s.InActiveValue = _MqttTxtAttInactiveValue_Sub.Text.Trim());
        }

        private void _ChkMQTTIsTriggerPub_CheckedChanged(object sender, EventArgs e)
        {
            // Items without their own publish settings are skipped by ForSelectedPublish, as are
            // all publish edits.
            if (_ChkMQTT_IsTriggerKnown(_ChkMQTTIsTrigger_Pub))
                ForSelectedPublish(s => s.IsTrigger = _ChkMQTTIsTrigger_Pub.Checked);
        }

        private void _MqttTxtTopicPub_TextChanged(object sender, EventArgs e)
        {
            // Publish-tab text edits reach only the selected items that have separate publish
            // settings.
            ForSelectedPublish(s => s.Topic = _MqttTxtTopic_Pub.Text.Trim());
        }

        private void _MqttCmbMsgTypePub_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_MqttCmbMsgType_Pub.SelectedItem is MessageType)
            {
                // The type is written into publish settings only; the refresh then updates the
                // field visibility.
                ForSelectedPublish(s => s.MsgType = (MessageType)_MqttCmbMsgType_Pub.SelectedItem);
                RefreshMqttSettings();
            }
        }

        private void _MqttCmbIdentTypePub_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_MqttCmbIdentType_Pub.SelectedItem is AttributeType)
            {
                ForSelectedPublish(s => s.IdentifierType = (AttributeType)_MqttCmbIdentType_Pub.SelectedItem);
                RefreshMqttSettings();
            }
        }

        private void _MqttCmbAttTypePub_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_MqttCmbAttType_Pub.SelectedItem is AttributeType)
            {
                ForSelectedPublish(s => s.AttributeType = (AttributeType)_MqttCmbAttType_Pub.SelectedItem);
                RefreshMqttSettings();
            }
        }

        private void _MqttTxtJsonObjectPub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.JsonObjectName = _MqttTxtJsonObject_Pub.Text.Trim());
        }

        private void _MqttTxtIdentNamePub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.IdentifierName = _MqttTxtIdentName_Pub.Text.Trim());
        }

        private void _MqttTxtIdentValuePub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.IdentifierValue = _MqttTxtIdentValue_Pub.Text.Trim());
        }

        private void _MqttTxtAttNamePub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.AttributeName = _MqttTxtAttName_Pub.Text.Trim());
        }

        private void _MqttTxtAttActiveValuePub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.ActiveValue = _MqttTxtAttActiveValue_Pub.Text.Trim());
        }

        private void _MqttTxtAttInactiveValuePub_TextChanged(object sender, EventArgs e)
        {
            ForSelectedPublish(s => s.InActiveValue = _MqttTxtAttInactiveValue_Pub.Text.Trim());
        }

        /// <summary>
        /// An indeterminate box stands for items that differ, so it changes nothing.
        /// </summary>
        private static bool _ChkMQTT_IsTriggerKnown(CheckBox box)
        {
            return box.CheckState != CheckState.Indeterminate;
        }

        #endregion

        #region Event handlers: device

        private void _ChkWebEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Enabling only; the port value itself is taken on Apply.
            _NumWebServerPort.Enabled = _ChkWebEnabled.Checked;
        }

        private void _NumWebServerPort_ValueChanged(object sender, EventArgs e)
        {
            // Taken over on Apply.
        }

        private void _btnSSLCert_Click(object sender, EventArgs e)
        {
            // Only the path text changes; the device receives it on Apply.
            _TxtSSLCertificationPath.Text = BrowseCertificate(_TxtSSLCertificationPath.Text);
        }

        private void _ChkEnableMQTT_CheckedChanged(object sender, EventArgs e)
        {
            // Enabling only; address, port and flag are copied on Apply.
            _TxtMQTTBrokerAddress.Enabled = _TxtMQTTBrokerPort.Enabled = _ChkEnableMQTT.Checked;
        }

        private void _ChkMQTT_UseCredentials_CheckedChanged(object sender, EventArgs e)
        {
            // The values stay in the boxes while disabled and are still copied on Apply.
            _TxtMqttUsername.Enabled = _TxtMqttPassword.Enabled = _ChkMQTT_UseCredentials.Checked;
        }

        private void _BtnMqttClientCert_Click(object sender, EventArgs e)
        {
            // Cancel keeps the path already shown.
            _TxtMqttClientCertificationPath.Text = BrowseCertificate(_TxtMqttClientCertificationPath.Text);
        }

        private void _BtnMqttCACert_Click(object sender, EventArgs e)
        {
            _TxtMqttCACertificationPath.Text = BrowseCertificate(_TxtMqttCACertificationPath.Text);
        }

        #endregion

        /// <summary>
        /// Fills the MQTT packet controls from the given registers. Each field shows the value all
        /// items share or stays empty or indeterminate, visibility and labels follow the shared
        /// message and attribute types, and the publish tab is shown or hidden.
        /// </summary>
        private void UpdateMqttSettingsOld(List<AbstractItemRegister> selectedItems)
        {
            // First requires a non-empty list; the first item also decides whether the publish tab
            // is shown.
            var currentDevice = selectedItems.First();

            var Mqtt_Subscribe = selectedItems.Select(i => i.MqttPacketSettingsSubscribe).ToList();
            var Mqtt_Publish = selectedItems.Select(i => i.MqttPacketSettingsPublish).ToList();

            // Differing flags set the box to Indeterminate, which the handlers treat as "no
            // change".
            if (AllEqual(Mqtt_Subscribe.Select(s => s.DoSubscribe)))
            {
                _ChkSubscribe.Checked = Mqtt_Subscribe.First().DoSubscribe;
            }
            else
            {
                _ChkSubscribe.CheckState = CheckState.Indeterminate;
            }

            // The shown publish flag comes from the subscribe settings, even for items that have
            // their own publish settings.
            if (AllEqual(Mqtt_Subscribe.Select(s => s.DoPublish)))
            {
                _ChkPublish.Checked = Mqtt_Subscribe.First().DoPublish;
            }
            else
            {
                _ChkPublish.CheckState = CheckState.Indeterminate;
            }

            _MqttTxtTopic_Sub.Text = AllEqual(Mqtt_Subscribe.Select(s => s.Topic)) ? Mqtt_Subscribe.First().Topic : string.Empty;

            if (AllEqual(Mqtt_Subscribe.Select(s => s.MsgType)))
            {
                _MqttCmbMsgType_Sub.SelectedItem = Mqtt_Subscribe.First().MsgType;
            }
            else
            {
                // Index -1 shows differing message types as no choice; the handlers ignore that
                // state.
                _MqttCmbMsgType_Sub.SelectedIndex = -1;
            }

            // A null message type means mixed types. JSON-only fields then hide, because null
            // never equals JSON.
            MessageType? MsgType = AllEqual(Mqtt_Subscribe.Select(s => s.MsgType)) ? Mqtt_Subscribe.First().MsgType : default(MessageType?);
            _MqttTxtJsonObject_Sub.Visible = _lblMqttJsonObjectSub.Visible = MsgType == MessageType.JSON;

            _MqttTxtJsonObject_Sub.Text = AllEqual(Mqtt_Subscribe.Select(s => s.JsonObjectName)) ? Mqtt_Subscribe.First().JsonObjectName : string.Empty;

            if (AllEqual(Mqtt_Subscribe.Select(s => s.IdentifierName)))
            {
                _MqttTxtIdentName_Sub.Text = Mqtt_Subscribe.First().IdentifierName;
            }
            else
            {
                _MqttTxtIdentName_Sub.Text = string.Empty;
            }

            if (AllEqual(Mqtt_Subscribe.Select(s => s.IdentifierValue)))
            {
                _MqttTxtIdentValue_Sub.Text = Mqtt_Subscribe.First().IdentifierValue;
            }
            else
            {
                _MqttTxtIdentValue_Sub.Text = string.Empty;
            }

            if (AllEqual(Mqtt_Subscribe.Select(s => s.IdentifierType)))
            {
                _MqttCmbIdentType_Sub.SelectedItem = Mqtt_Subscribe.First().IdentifierType;
            }
            else
            {
                _MqttCmbIdentType_Sub.SelectedIndex = -1;
            }

            AttributeType? IdentifierType = AllEqual(Mqtt_Subscribe.Select(s => s.IdentifierType)) ? Mqtt_Subscribe.First().IdentifierType : default(AttributeType?);
            _MqttCmbIdentType_Sub.Visible = MsgType == MessageType.JSON;
            _lblMqttIdentType_Sub.Visible = MsgType == MessageType.JSON;
            // Identifier fields show only for JSON whose identifier type is not None. A null
            // (mixed) type is not equal to None, so JSON items with differing identifier types
            // still show the fields.
            _MqttTxtIdentName_Sub.Visible = _lblMqttIdentNameSub.Visible = _MqttTxtIdentValue_Sub.Visible = _lblMqttIdentValue_Sub.Visible = (MsgType == MessageType.JSON && IdentifierType != AttributeType.None);

            _MqttTxtAttName_Sub.Text = AllEqual(Mqtt_Subscribe.Select(s => s.AttributeName)) ? Mqtt_Subscribe.First().AttributeName : string.Empty;

            if (AllEqual(Mqtt_Subscribe.Select(s => s.AttributeType)))
            {
                _MqttCmbAttType_Sub.SelectedItem = Mqtt_Subscribe.First().AttributeType;
            }
            else
            {
                _MqttCmbAttType_Sub.SelectedIndex = -1;
            }

            AttributeType? attributeType = AllEqual(Mqtt_Subscribe.Select(s => s.AttributeType)) ? Mqtt_Subscribe.First().AttributeType : default(AttributeType?);

            _MqttTxtAttActiveValue_Sub.Text = AllEqual(Mqtt_Subscribe.Select(s => s.ActiveValue)) ? Mqtt_Subscribe.First().ActiveValue : string.Empty;
            _MqttTxtAttInactiveValue_Sub.Text = AllEqual(Mqtt_Subscribe.Select(s => s.InActiveValue)) ? Mqtt_Subscribe.First().InActiveValue : string.Empty;


            _MqttTxtAttName_Sub.Visible = _lblMqttAttName_Sub.Visible = MsgType == MessageType.JSON;
            // The same three controls label JSON attribute values or raw payload values, depending
            // on the message type.
            if (MsgType == MessageType.JSON)
            {
                _lblMqttAttType_Sub.Text = "Attribute Type:";
                _lblMqttAttActiveValue_Sub.Text = "Attribute Active Value:";
                _lblMqttAttInactiveValue_Sub.Text = "Attribute Inactive Value:";
            }
            else
            {
                _lblMqttAttType_Sub.Text = "Payload Type:";
                _lblMqttAttActiveValue_Sub.Text = "Payload Active Value:";
                _lblMqttAttInactiveValue_Sub.Text = "Payload Inactive Value:";
            }

            var IsAttributeBool = attributeType == Device.MQTT.AttributeType.Boolean;

            _MqttTxtAttActiveValue_Sub.Enabled = !IsAttributeBool;
            _MqttTxtAttInactiveValue_Sub.Enabled = !IsAttributeBool;
            // A Boolean type fixes the values to bool.ToString(), which gives "True" and "False",
            // and locks the boxes. This happens under _Filling, so the text is not written into
            // the items.
            if (IsAttributeBool)
            {
                _MqttTxtAttActiveValue_Sub.Text = true.ToString();
                _MqttTxtAttInactiveValue_Sub.Text = false.ToString();
            }

            if (AllEqual(Mqtt_Subscribe.Select(s => s.IsTrigger)))
            {
                _ChkMQTTIsTrigger_Sub.Checked = Mqtt_Subscribe.First().IsTrigger;
            }
            else
            {
                _ChkMQTTIsTrigger_Sub.CheckState = CheckState.Indeterminate;
            }


            // Only when several items are selected and only some have their own publish settings.
            // The box goes indeterminate, the publish tab is removed and the publish fields are
            // left as they were.
            if (!AllEqual(Mqtt_Publish.Select(p => p == null)) && selectedItems.Count() > 1)
            {
                _ChkUseSameForSubAndPub.CheckState = CheckState.Indeterminate;

                tabPageSubscribe.Text = "Subscribe/Publish (mixed)";
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                }
                return;
            }
            // The first item's publish settings, or its subscribe settings when it shares them,
            // give the value shown for each agreeing publish field.
            var refItem = currentDevice.MqttPacketSettingsPublish ?? currentDevice.MqttPacketSettingsSubscribe;

            var useSpcPub = currentDevice.MqttPacketSettingsPublish == null;
            _ChkUseSameForSubAndPub.CheckState = CheckState.Checked;
            // The box ends checked when the first item has no publish settings of its own, and
            // unchecked otherwise.
            _ChkUseSameForSubAndPub.Checked = useSpcPub;

            //set tabControl text for easy editing
            if (useSpcPub)
            {
                // With shared settings one tab edits both directions, so the separate publish tab
                // is removed.
                tabPageSubscribe.Text = "Subscribe and Publish Settings (Receive and Send)";
                tabPageSubscribe.ImageIndex = 0;
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                }
            }
            else
            {
                tabPageSubscribe.Text = "Subscribe Settings (Receive)";
                tabPageSubscribe.ImageIndex = 1;
                // The publish tab is added back only if missing, so repeated fills do not add it
                // twice.
                if (!tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    tabControlMqttPaketSettings.TabPages.Add(tabPagePublish);
                }
            }

            // When every item shares its settings, each publish entry is null and AllEqual holds.
            // The publish fields then mirror the subscribe values taken from refItem.
            _MqttTxtTopic_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.Topic)) ? refItem.Topic : string.Empty;

            if (AllEqual(Mqtt_Publish.Select(p => p?.MsgType)))
            {
                _MqttCmbMsgType_Pub.SelectedItem = refItem.MsgType;
            }
            else
            {
                _MqttCmbMsgType_Pub.SelectedIndex = -1;
            }

            // Reuses the same variable for the publish side; mixed types again hide the JSON-only
            // fields.
            MsgType = AllEqual(Mqtt_Publish.Select(p => p?.MsgType)) ? refItem.MsgType : default(MessageType?);
            _MqttTxtJsonObject_Pub.Visible = _lblMqttJsonObjectPub.Visible = MsgType == MessageType.JSON;

            _MqttTxtJsonObject_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.JsonObjectName)) ? refItem.JsonObjectName : string.Empty;

            if (AllEqual(Mqtt_Publish.Select(p => p?.IdentifierName)))
            {
                _MqttTxtIdentName_Pub.Text = refItem.IdentifierName;
            }
            else
            {
                _MqttTxtIdentName_Pub.Text = string.Empty;
            }

            if (AllEqual(Mqtt_Publish.Select(p => p?.IdentifierValue)))
            {
                _MqttTxtIdentValue_Pub.Text = refItem.IdentifierValue;
            }
            else
            {
                _MqttTxtIdentValue_Pub.Text = string.Empty;
            }

            if (AllEqual(Mqtt_Publish.Select(p => p?.IdentifierType)))
            {
                _MqttCmbIdentType_Pub.SelectedItem = refItem.IdentifierType;
            }
            else
            {
                _MqttCmbIdentType_Pub.SelectedIndex = -1;
            }

            IdentifierType = AllEqual(Mqtt_Publish.Select(p => p?.IdentifierType)) ? refItem.IdentifierType : default(AttributeType?);
            // Same rule as on the subscribe side: JSON with an identifier type other than None, a
            // mixed type counting as not None.
            _MqttTxtIdentName_Pub.Visible = _lblMqttIdentNamePub.Visible = _MqttTxtIdentValue_Pub.Visible = _lblMqttIdentValue_Pub.Visible = (MsgType == MessageType.JSON && IdentifierType != AttributeType.None);

            _MqttTxtAttName_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.AttributeName)) ? refItem.AttributeName : string.Empty;

            if (AllEqual(Mqtt_Publish.Select(p => p?.AttributeType)))
            {
                _MqttCmbAttType_Pub.SelectedItem = refItem.AttributeType;
            }
            else
            {
                _MqttCmbAttType_Pub.SelectedIndex = -1;
            }

            attributeType = AllEqual(Mqtt_Publish.Select(p => p?.AttributeType)) ? refItem.AttributeType : default(AttributeType?);

            _MqttTxtAttActiveValue_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.ActiveValue)) ? refItem.ActiveValue : string.Empty;
            _MqttTxtAttInactiveValue_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.InActiveValue)) ? refItem.InActiveValue : string.Empty;

            _MqttTxtAttName_Pub.Visible = _lblMqttAttName_Pub.Visible = MsgType == MessageType.JSON;
            if (MsgType == MessageType.JSON)
            {
                _lblMqttAttType_Pub.Text = "Attribute Type:";
                _lblMqttAttActiveValue_Pub.Text = "Attribute Active Value:";
                _lblMqttAttInactiveValue_Pub.Text = "Attribute Inactive Value:";
            }
            else
            {
                _lblMqttAttType_Pub.Text = "Payload Type:";
                _lblMqttAttActiveValue_Pub.Text = "Payload Active Value:";
                _lblMqttAttInactiveValue_Pub.Text = "Payload Inactive Value:";
            }

            // Boolean publish attributes get the fixed True and False values, with the boxes
            // disabled.
            IsAttributeBool = attributeType == Device.MQTT.AttributeType.Boolean;

            _MqttTxtAttActiveValue_Pub.Enabled = !IsAttributeBool;
            _MqttTxtAttInactiveValue_Pub.Enabled = !IsAttributeBool;
            if (IsAttributeBool)
            {
                _MqttTxtAttActiveValue_Pub.Text = true.ToString();
                _MqttTxtAttInactiveValue_Pub.Text = false.ToString();
            }

            // Differing trigger flags leave the publish box indeterminate, so the handler writes
            // nothing.
            if (AllEqual(Mqtt_Publish.Select(p => p?.IsTrigger)))
            {
                _ChkMQTTIsTrigger_Pub.Checked = refItem.IsTrigger;
            }
            else
            {
                _ChkMQTTIsTrigger_Pub.CheckState = CheckState.Indeterminate;
            }
        }

    }
}
