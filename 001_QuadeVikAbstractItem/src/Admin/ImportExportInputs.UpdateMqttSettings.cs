/*
 * Fills the MQTT subscribe and publish controls of the import/export form from one or more
 * selected registers, so that a multi-selection shows only what all items share. Each field is
 * reduced with AllEqual: a shared value is shown as is, while differing values clear text boxes,
 * deselect combo boxes or set check boxes to Indeterminate. The same shared-or-null results then
 * decide which JSON-only controls are visible, how the value labels read and whether Boolean
 * values are locked. The tab layout depends on whether items have no separate publish settings,
 * all have them, or are mixed; only the all-separate case goes on to fill the publish tab.
 */
using QuadeVik.AbstractItem;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.Device.MQTT;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuadeVik.AbstractItem.Admin
{
    public partial class ImportExportInputs : Form
    {
        private void UpdateMqttSettings(System.Collections.Generic.List<QuadeVik.AbstractItem.Device.Event.AbstractItemRegister> selectedItems)
        {
            // An empty or null selection returns at once and leaves every control as it was, so
            // the First() calls below always have an item to read.
            if (selectedItems == null || !selectedItems.Any())
                return;

            // Kept for the publish part at the end, which takes its shared values from the first
            // item's publish settings.
            var first = selectedItems.First();

            // Subscribe
            var subscribeSettingsList = selectedItems.Select(i => i.MqttPacketSettingsSubscribe).ToList();
            // Publish
            var publishSettingsList = selectedItems.Select(i => i.MqttPacketSettingsPublish).ToList();

            // Tri-state mapping: for DoSubscribe values true, true, false the values differ and
            // the box shows Indeterminate; for true, true it shows Checked.
            _ChkSubscribe.CheckState = AllEqual(subscribeSettingsList.Select(s => s.DoSubscribe)) ? (subscribeSettingsList.First().DoSubscribe ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;

           
            // Publish tab
            var publishDoList = selectedItems.Select(i => i.MqttPacketSettingsPublish != null ? i.MqttPacketSettingsPublish.DoPublish : i.MqttPacketSettingsSubscribe.DoPublish);
            // Items without separate publish settings take DoPublish from their subscribe
            // settings, so the publish box reflects the flag each item actually uses.
            _ChkPublish.CheckState = AllEqual(publishDoList) ? (publishDoList.First() ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate;

            // "Use same for subscribe and publish" (if sub and pub are considered equal)
            var allSameSettings = selectedItems.All(i => i.MqttPacketSettingsPublish == null);
            // The tab titles and publish tab set from this flag are provisional. The blocks
            // further down (mixed selection, shared settings) decide the final state.
            _ChkUseSameForSubAndPub.Checked = allSameSettings;

            if (allSameSettings)
            {
                // Remove publish tabpage if exists
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    // Removing the page instead of hiding it leaves the tab control with only the
                    // subscribe page while settings are shared.
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                }

                // Update subscribe tabpage title for user clarity
                tabPageSubscribe.Text = "Subscribe & Publish Settings";
            }
            else
            {
                // Add publish tabpage if not present
                if (!tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                {
                    // The Contains check keeps the page from being added twice when this method
                    // runs again for a new selection.
                    tabControlMqttPaketSettings.TabPages.Add(tabPagePublish);
                }

                // Reset title to Subscribe (normal way)
                tabPageSubscribe.Text = "Subscribe Settings";
            }

            // SUBSCRIBE TOPIC
            var first_sub = subscribeSettingsList.First();
            // Empty text stands for "values differ", so the user does not see one item's topic as
            // if it held for all.
            _MqttTxtTopic_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.Topic)) ? first_sub.Topic : string.Empty;

            // Message Type
            if (AllEqual(subscribeSettingsList.Select(s => s.MsgType)))
            {
                _MqttCmbMsgType_Sub.SelectedItem = first_sub.MsgType;
            }
            else
            {
                // An index of -1 clears the selection, leaving the combo blank rather than showing
                // one item's message type.
                _MqttCmbMsgType_Sub.SelectedIndex = -1;
            }

            // Null here means the message types differ; null never equals JSON, so a mixed
            // selection hides the JSON object box and its label.
            var NSSubMsgType = AllEqual(subscribeSettingsList.Select(s => s.MsgType)) ? (MessageType?)first_sub.MsgType : null;
            _MqttTxtJsonObject_Sub.Visible = _lblMqttJsonObjectSub.Visible = NSSubMsgType == MessageType.JSON;
            
            _MqttTxtJsonObject_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.JsonObjectName)) ? first_sub.JsonObjectName : string.Empty;

            // Identifier Type
            if (AllEqual(subscribeSettingsList.Select(s => s.IdentifierType)))
            {
                _MqttCmbIdentType_Sub.SelectedItem = first_sub.IdentifierType;
            }
            else
            {
                _MqttCmbIdentType_Sub.SelectedIndex = -1;
            }

            // Identifier visibility
            var NSSubIdentType = AllEqual(subscribeSettingsList.Select(s => s.IdentifierType)) ? (AttributeType?)first_sub.IdentifierType : null;
            // The identifier type combo follows the message type alone, while its name and value
            // boxes also depend on the identifier type.
            _MqttCmbIdentType_Sub.Visible = _lblMqttIdentType_Sub.Visible = NSSubMsgType == MessageType.JSON;
            // A null identifier type (mixed) is not equal to None, so with a shared JSON type the
            // name and value boxes stay visible; they hide only when every item has None.
            var showSubIdent = (NSSubMsgType == MessageType.JSON && NSSubIdentType != AttributeType.None);
            _MqttTxtIdentValue_Sub.Visible = _lblMqttIdentValue_Sub.Visible = showSubIdent;

            // Identifier Name/Value
            _MqttTxtIdentName_Sub.Visible = _lblMqttIdentNameSub.Visible = showSubIdent;
            // Name and value are filled even when hidden, so they hold the shared value if the
            // type is later switched to JSON.
            _MqttTxtIdentName_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.IdentifierName)) ? first_sub.IdentifierName : string.Empty;
            _MqttTxtIdentValue_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.IdentifierValue)) ? first_sub.IdentifierValue : string.Empty;

            // Attribute Name
            _MqttTxtAttName_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.AttributeName)) ? first_sub.AttributeName : string.Empty;

            // Attribute Type
            if (AllEqual(subscribeSettingsList.Select(s => s.AttributeType)))
            {
                _MqttCmbAttType_Sub.SelectedItem = first_sub.AttributeType;
            }
            else
            {
                _MqttCmbAttType_Sub.SelectedIndex = -1;
            }

            // Values
            var NSSubAttType = AllEqual(subscribeSettingsList.Select(s => s.AttributeType)) ? (AttributeType?)first_sub.AttributeType : null;
            _MqttTxtAttActiveValue_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.ActiveValue)) ? first_sub.ActiveValue : string.Empty;
            _MqttTxtAttInactiveValue_Sub.Text = AllEqual(subscribeSettingsList.Select(s => s.InActiveValue)) ? first_sub.InActiveValue : string.Empty;

            // Label and visibility for attribute name
            _MqttTxtAttName_Sub.Visible = _lblMqttAttName_Sub.Visible = NSSubMsgType == MessageType.JSON;

            // For JSON the values belong to a named attribute; for any other or mixed message type
            // they are labelled as the whole payload.
            var labelText = NSSubMsgType == MessageType.JSON ? "Attribute" : "Payload";
            _lblMqttAttType_Sub.Text = labelText + " Type:";
            _lblMqttAttActiveValue_Sub.Text = labelText + " Active Value:";
            _lblMqttAttInactiveValue_Sub.Text = labelText + " Inactive Value:";

            // This runs after the value texts above on purpose. A shared Boolean type replaces
            // them with the fixed true/false strings and locks the boxes against editing.
            var isBool = NSSubAttType == AttributeType.Boolean;
            // isBool is false when attribute types differ, so a mixed selection keeps both value
            // boxes editable.
            _MqttTxtAttActiveValue_Sub.Enabled = _MqttTxtAttInactiveValue_Sub.Enabled = !isBool;
            if (isBool)
            {
                _MqttTxtAttActiveValue_Sub.Text = true.ToString();
                _MqttTxtAttInactiveValue_Sub.Text = false.ToString();
            }

            // Is Trigger checkbox, indeterminate state allowed
            if (AllEqual(subscribeSettingsList.Select(s => s.IsTrigger)))
            {
                // Setting Checked also clears any Indeterminate state left from an earlier
                // selection.
                _ChkMQTTIsTrigger_Sub.Checked = first_sub.IsTrigger;
            }
            else
            {
                // Only reached when IsTrigger differs between items, such as true on one and false
                // on another.
                _ChkMQTTIsTrigger_Sub.CheckState = CheckState.Indeterminate;
            }

            // Together with allSameSettings this splits the selection three ways: no item has
            // publish settings, every item has them, or some do and some do not.
            bool allHaveCompletePublish = selectedItems.All(i => i.MqttPacketSettingsPublish != null);

            if (!allSameSettings && !allHaveCompletePublish)
            {
                // Mixed selection: some items share settings, others have separate publish settings
                _ChkUseSameForSubAndPub.CheckState = CheckState.Indeterminate;
                // In a mixed selection neither the shared nor the separate layout fits all items,
                // so the check box goes Indeterminate and only the subscribe page stays.
                tabPageSubscribe.Text = "Subscribe/Publish (mixed selection)";

                // Hide publish tab to prevent weird interference
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                // Returning here leaves the publish controls untouched, because not every item has
                // publish settings to compare.
                return;
            }

            // Overrides the Indeterminate state a previous mixed selection may have left on this
            // check box.
            _ChkUseSameForSubAndPub.Checked = allSameSettings;
            if (allSameSettings)
            {
                // Replaces the provisional title set earlier, marking that the subscribe page also
                // drives publishing.
                tabPageSubscribe.Text = "Subscribe and Publish Settings (Same)";
                tabPageSubscribe.ImageIndex = 0; // lock icon

                // Ensure publish tab is hidden
                if (tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                    tabControlMqttPaketSettings.TabPages.Remove(tabPagePublish);
                // With shared settings the publish fields are not filled, since no item has
                // separate publish values.
                return;
            }

            // Only reached when every selected item has its own publish settings.
            tabPageSubscribe.Text = "Subscribe Settings (Receive)";
            tabPageSubscribe.ImageIndex = 1;

            // Restores the publish page if an earlier shared or mixed selection removed it.
            if (!tabControlMqttPaketSettings.TabPages.Contains(tabPagePublish))
                tabControlMqttPaketSettings.TabPages.Add(tabPagePublish);

            //---------------------------------------------
            // Publish update
            //---------------------------------------------
            var publishSettings = first.MqttPacketSettingsPublish;
            if (publishSettings == null)
                return;

            // Topic
            _MqttTxtTopic_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.Topic)) ? publishSettings.Topic : string.Empty;

            // Message Type
            if (AllEqual(publishSettingsList.Select(p => p?.MsgType)))
                _MqttCmbMsgType_Pub.SelectedItem = publishSettings.MsgType;
            else
                _MqttCmbMsgType_Pub.SelectedIndex = -1;

            // Same rule as the subscribe side: null means the publish message types differ and
            // hides the JSON object controls.
            var NSMsgType = AllEqual(publishSettingsList.Select(p => p?.MsgType)) ? (MessageType?)publishSettings.MsgType : null;
            _MqttTxtJsonObject_Pub.Visible = _lblMqttJsonObjectPub.Visible = NSMsgType == MessageType.JSON;

            _MqttTxtJsonObject_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.JsonObjectName)) ? publishSettings.JsonObjectName : string.Empty;

            // Identifier Type
            if (AllEqual(publishSettingsList.Select(p => p?.IdentifierType)))
                _MqttCmbIdentType_Pub.SelectedItem = publishSettings.IdentifierType;
            else
                _MqttCmbIdentType_Pub.SelectedIndex = -1;

            var NSIdentType = AllEqual(publishSettingsList.Select(p => p?.IdentifierType)) ? (AttributeType?)publishSettings.IdentifierType : null;

            // One chained assignment sets all four visibility flags; as on the subscribe side, a
            // mixed identifier type counts as not None.
            _MqttTxtIdentName_Pub.Visible = _lblMqttIdentNamePub.Visible =
            _MqttTxtIdentValue_Pub.Visible = _lblMqttIdentValue_Pub.Visible = (NSMsgType == MessageType.JSON && NSIdentType != AttributeType.None);
            _MqttTxtIdentName_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.IdentifierName)) ? publishSettings.IdentifierName : string.Empty;
            _MqttTxtIdentValue_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.IdentifierValue)) ? publishSettings.IdentifierValue : string.Empty;

            // Attribute Name
            _MqttTxtAttName_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.AttributeName)) ? publishSettings.AttributeName : string.Empty;

            // Attribute Type
            if (AllEqual(publishSettingsList.Select(p => p?.AttributeType)))
                _MqttCmbAttType_Pub.SelectedItem = publishSettings.AttributeType;
            else
                _MqttCmbAttType_Pub.SelectedIndex = -1;

            var NSAttType = AllEqual(publishSettingsList.Select(p => p?.AttributeType)) ? (AttributeType?)publishSettings.AttributeType : null;

            // Values
            _MqttTxtAttActiveValue_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.ActiveValue)) ? publishSettings.ActiveValue : string.Empty;
            _MqttTxtAttInactiveValue_Pub.Text = AllEqual(publishSettingsList.Select(p => p?.InActiveValue)) ? publishSettings.InActiveValue : string.Empty;

            // Label and visibility for attribute name
            _MqttTxtAttName_Pub.Visible = _lblMqttAttName_Pub.Visible = NSMsgType == MessageType.JSON;

            // Mirrors the subscribe labels so both tabs name the values the same way for the same
            // message type.
            var labelText1 = NSMsgType == MessageType.JSON ? "Attribute" : "Payload";
            _lblMqttAttType_Pub.Text = labelText1 + " Type:";
            _lblMqttAttActiveValue_Pub.Text = labelText1 + " Active Value:";
            _lblMqttAttInactiveValue_Pub.Text = labelText1 + " Inactive Value:";

            // Comes after the value texts above so that a shared Boolean type overwrites
            // them with true/false and disables editing.
            var isBool1 = NSAttType == AttributeType.Boolean;
            // Set after the value texts so a shared Boolean type replaces them with the fixed true
            // and false strings.
            _MqttTxtAttActiveValue_Pub.Enabled = _MqttTxtAttInactiveValue_Pub.Enabled = !isBool1;
            if (isBool1)
            {
                _MqttTxtAttActiveValue_Pub.Text = true.ToString();
                _MqttTxtAttInactiveValue_Pub.Text = false.ToString();
            }

            // Is Trigger for publish, indeterminate state allowed
            if (AllEqual(publishSettingsList.Select(p => p?.IsTrigger)))
                _ChkMQTTIsTrigger_Pub.Checked = publishSettings.IsTrigger;
            else
                _ChkMQTTIsTrigger_Pub.CheckState = CheckState.Indeterminate;
        }
    }
}
