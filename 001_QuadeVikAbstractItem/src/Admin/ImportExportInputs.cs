using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using QuadeVik.AbstractItem.Device.USB;
using QuadeVik.AbstractItem.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace QuadeVik.AbstractItem.Admin
{
    public partial class ImportExportInputs : Form
    {
        /// <summary>
        /// Fills the MQTT panel from the selected items: a field shows a value only when every item
        /// agrees, otherwise checkboxes go indeterminate, combos go to no selection and text boxes
        /// go empty. Precondition: at least one item, because First() throws on an empty list.
        /// </summary>
        private void UpdateMqttSettingsOld(List<AbstractItemRegister> selectedItems)
        {
            var currentDevice = selectedItems.First();

            // Subscribe settings are dereferenced without a null check, so every selected item
            // must have them. Publish settings may be null, meaning the item reuses its subscribe
            // settings.
            var Mqtt_Subscribe = selectedItems.Select(i => i.MqttPacketSettingsSubscribe).ToList();
            var Mqtt_Publish = selectedItems.Select(i => i.MqttPacketSettingsPublish).ToList();

            if (AllEqual(Mqtt_Subscribe.Select(s => s.DoSubscribe)))
            {
                _ChkSubscribe.Checked = Mqtt_Subscribe.First().DoSubscribe;
            }
            else
            {
                _ChkSubscribe.CheckState = CheckState.Indeterminate;
            }

            if (AllEqual(Mqtt_Subscribe.Select(s => s.DoPublish)))
            {
                // The publish checkbox is read from the subscribe settings, not the publish
                // settings.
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
                _MqttCmbMsgType_Sub.SelectedIndex = -1;
            }

            // A null MsgType stands for "mixed", so it never equals JSON and the JSON-only fields
            // stay hidden whenever the selection disagrees.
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
            // Identifier name and value show only for JSON with a known identifier type. A mixed
            // identifier type is null, which is not None, so they stay visible in that case.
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

            // Mixed attribute types give null here, so the value boxes stay editable and keep
            // their agreed or empty text.
            var IsAttributeBool = attributeType == Device.MQTT.AttributeType.Boolean;

            _MqttTxtAttActiveValue_Sub.Enabled = !IsAttributeBool;
            _MqttTxtAttInactiveValue_Sub.Enabled = !IsAttributeBool;
            // For a Boolean attribute the values are fixed, so the boxes are disabled and
            // overwritten with the culture-independent "True" and "False", replacing any stored
            // values.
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


            // Fires only when some selected items have their own publish settings and others do
            // not. Then no single publish tab can represent them, so the shared tab is marked
            // mixed, the publish tab is dropped, and the publish fields are left as they were.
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
            // Past the check above, either every item has null publish settings or none do. With
            // all null, the first item's subscribe settings fill the publish fields.
            var refItem = currentDevice.MqttPacketSettingsPublish ?? currentDevice.MqttPacketSettingsSubscribe;

            var useSpcPub = currentDevice.MqttPacketSettingsPublish == null;
            // Checked is set after CheckState so that a leftover indeterminate state is cleared
            // before the real value is applied.
            _ChkUseSameForSubAndPub.CheckState = CheckState.Checked;
            // A null publish object means "use the same settings for subscribe and publish".
            _ChkUseSameForSubAndPub.Checked = useSpcPub;

            //set tabControl text for easy editing
            if (useSpcPub)
            {
                tabPageSubscribe.Text = "Subscribe and Publish Settings (Receive and Send)";
                tabPageSubscribe.ImageIndex = 0;
                // The tab is removed only if present and added only if absent, so repeated calls
                // never duplicate or fail on the publish tab.
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                }
            }
            else
            {
                tabPageSubscribe.Text = "Subscribe Settings (Receive)";
                tabPageSubscribe.ImageIndex = 1;
                if (!tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    tabControlMqttPaketSettings.TabPages.Add(tabPagePublish);
                }
            }

            // The null-conditional comparisons treat all-null publish lists as equal, so an
            // all-shared selection takes refItem's values. For example, three items with null
            // publish settings compare as null, null, null and are equal, so refItem (subscribe)
            // values are shown, even though the subscribe values may differ between items.
            _MqttTxtTopic_Pub.Text = AllEqual(Mqtt_Publish.Select(p => p?.Topic)) ? refItem.Topic : string.Empty;

            if (AllEqual(Mqtt_Publish.Select(p => p?.MsgType)))
            {
                _MqttCmbMsgType_Pub.SelectedItem = refItem.MsgType;
            }
            else
            {
                _MqttCmbMsgType_Pub.SelectedIndex = -1;
            }

            // MsgType and IdentifierType are reused from the subscribe section and overwritten
            // here, so the subscribe visibility must already be applied before this point.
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

            IsAttributeBool = attributeType == Device.MQTT.AttributeType.Boolean;

            _MqttTxtAttActiveValue_Pub.Enabled = !IsAttributeBool;
            _MqttTxtAttInactiveValue_Pub.Enabled = !IsAttributeBool;
            // This mirrors the subscribe Boolean handling: fixed "True" and "False" values and
            // disabled boxes.
            if (IsAttributeBool)
            {
                _MqttTxtAttActiveValue_Pub.Text = true.ToString();
                _MqttTxtAttInactiveValue_Pub.Text = false.ToString();
            }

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
