using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using QuadeVik.AbstractItem;
using QuadeVik.AbstractItem.Admin;
using QuadeVik.AbstractItem.Background;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.RuleAction;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace FrontEnd.Tests
{
    /// <summary>
    /// Part 001 as the host runs it: the definition's Init hands the item tree, the rule actions and
    /// the background plug-in; the devices are configured through the overview and the configure
    /// dialog and kept in the server's custom settings (the stand-in's store).
    /// </summary>
    [Collection("VideoOS host")]
    public class Part001AbstractItem : IDisposable
    {
        private static readonly Guid AlarmOn = new Guid("50000000-0000-0000-0000-000000000001");
        private readonly AbstractItemDeviceDefinition _definition = new AbstractItemDeviceDefinition();
        private readonly AbstractDeviceManager _devices;
        private readonly AbstractDeviceItemManager _items;

        public Part001AbstractItem()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Path.Combine(Path.GetTempPath(), "frontend-tests-videoos"));
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            _definition.Init();
            _devices = (AbstractDeviceManager)_definition.ItemNodes[0].ItemManager;
            _items = (AbstractDeviceItemManager)_definition.ItemNodes[0].Children[0].ItemManager;
        }

        public void Dispose()
        {
            _definition.Close();
        }

        /// <summary>
        /// The configure dialog as it is shown: Mono's ListView keeps a selection only once its window
        /// exists (the items are filled again by SetNumberOfItems).
        /// </summary>
        private static ImportExportInputs Dialog(AbstractDevice device)
        {
            ImportExportInputs form = new ImportExportInputs(device);
            Assert.NotEqual(IntPtr.Zero, form.Controls.Find("_ListOutput", true)[0].Handle);
            return form;
        }

        /// <summary>A device with two abstract items configured through the dialog and applied by the overview.</summary>
        private AbstractDevice ConfigureDevice(ConfigruationItemNodeUserControl overview, string firstName)
        {
            using (ImportExportInputs form = Dialog(ConfigruationItemNodeUserControl.NewDevice()))
            {
                form.SetNumberOfItems(2);
                form.Controls.Find("_TxtOutputName", true)[0].Text = firstName;
                ((ComboBox)form.Controls.Find("_CmbSetActiveEvent", true)[0]).SelectedItem = ((ComboBox)form.Controls.Find("_CmbSetActiveEvent", true)[0]).Items.OfType<Item>().First(i => i.FQID.ObjectId == AlarmOn);
                form.Controls.Find("_TxtDeviceName", true)[0].Text = firstName + " device";
                form.ApplyDeviceSettings();
                Assert.True(overview.ApplyDevice(form.EditedDevice));
                return form.EditedDevice;
            }
        }

        [Fact]
        public void Init_registers_tree_menus_icons_rule_actions_and_background_plugin()
        {
            ItemNode deviceNode = _definition.ItemNodes.Single();
            ItemNode itemNode = deviceNode.Children.Single();
            Assert.Equal(ItemsAllowed.None, deviceNode.ItemsAllowed);
            Assert.Equal(ItemsAllowed.Many, itemNode.ItemsAllowed);
            Assert.Equal(deviceNode.Kind, itemNode.ParentKind);
            Assert.Equal(5, itemNode.SecurityActions.Count);
            Assert.True(itemNode.MapIconDictionary.ContainsKey(AbstractItemDeviceDefinition.SmartAbstractItemKind) && itemNode.MapIconDictionary.ContainsKey(AbstractItemDeviceDefinition.SmartAbstractItemActiveKind));
            Assert.Equal(new[] { "ACTIVATEDEFAULTITEM", "ACTIVATEITEM", "DEACTIVATEITEM" }, AbstractItemDeviceDefinition.OutputCM_All.Select(m => m.Command));
            Assert.Equal(3, _definition.PluginDefinedMessageIds.Count);
            Assert.Equal(3, _definition.ActionManager.GetActionDefinitions().Count);
            Assert.Equal(EnvironmentType.Service, _definition.BackgroundPlugins.Single().TargetEnvironments.Single());

            _definition.Close();
            Assert.Empty(_definition.ItemNodes);
            Assert.Empty(_definition.BackgroundPlugins);
        }

        [Fact]
        public void Device_items_are_created_renamed_listed_and_deleted_with_events_and_status()
        {
            FQID fqid = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
            Item device = _devices.CreateItem(null, fqid, "Hall");
            _devices.UpdateItem(device, "Hall 2");
            Assert.Equal("Hall 2", _devices.GetItem(fqid).Name);
            Assert.Contains(_devices.GetItems(), i => i.FQID.ObjectId == fqid.ObjectId);

            Assert.Equal("Abstract IO Device", _devices.GetKnownEventGroups(null).Single().Name);
            Assert.Equal(new[] { AbstractItemDeviceDefinition.ID_AbstractItemActive, AbstractItemDeviceDefinition.ID_AbstractItemInactive }, _devices.GetKnownEventTypes(null).Select(t => t.ID));
            XmlDocument details = new XmlDocument();
            details.LoadXml(_devices.GetItemStatusDetails(device, "en-US").TrimStart('\uFEFF'));
            Assert.Equal("Ok", details.SelectSingleNode("details/detail[@detailname='Device state']/detail_string").InnerText);

            _devices.DeleteItem(device);
            Assert.Null(_devices.GetItem(fqid));
        }

        [Fact]
        public void Overview_applies_a_device_from_the_dialog_and_its_items_follow_the_registers()
        {
            using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
            {
                AbstractDevice device = ConfigureDevice(overview, "Door");

                // Read back from the stored configuration.
                AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
                IIODevice stored = AbstractItemDeviceConfiguration.Instance().Devices.Single(d => d.AbstractItemId == device.AbstractItemId);
                Assert.Equal("Door device", stored.DeviceName);
                Assert.Equal(new[] { "Door", "Abstract Item 2" }, stored.OutputRegisterList.Select(r => r.OutputName));
                Assert.Equal(AlarmOn, stored.OutputRegisterList[0].TriggerActive.FQID.ObjectId);
                Item deviceItem = _devices.GetItem(new FQID(null, Guid.Empty, device.AbstractItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
                Assert.Equal(new[] { "Door", "Abstract Item 2" }, _items.GetItems(deviceItem).Select(i => i.Name).OrderBy(n => n.Length));

                // Fewer items: the dropped register's item goes.
                AbstractDevice copy = (AbstractDevice)stored.Clone();
                using (ImportExportInputs form = Dialog(copy))
                {
                    form.SetNumberOfItems(1);
                    Assert.True(overview.ApplyDevice(form.EditedDevice));
                }
                Assert.Equal(new[] { "Door" }, _items.GetItems(deviceItem).Select(i => i.Name));

                Assert.True(overview.DeleteDevice(copy));
                Assert.Empty(_items.GetItems(deviceItem));
                Assert.Null(_devices.GetItem(deviceItem.FQID));
            }
        }

        [Fact]
        public void Dialog_refuses_an_empty_item_name()
        {
            using (ImportExportInputs form = Dialog(ConfigruationItemNodeUserControl.NewDevice()))
            {
                form.SetNumberOfItems(1);
                Control name = form.Controls.Find("_TxtOutputName", true)[0];
                name.Text = "";
                Assert.Equal("Abstract Item 1", form.EditedDevice.OutputRegisterList[0].OutputName);
                Assert.Equal(Color.Orange, name.BackColor);
            }
        }

        [Fact]
        public void Dialog_shows_subscribe_and_publish_as_undecided_for_items_that_differ()
        {
            using (ImportExportInputs form = Dialog(ConfigruationItemNodeUserControl.NewDevice()))
            {
                form.SetNumberOfItems(2);
                CheckBox subscribe = (CheckBox)form.Controls.Find("_ChkSubscribe", true)[0], publish = (CheckBox)form.Controls.Find("_ChkPublish", true)[0];
                subscribe.Checked = publish.Checked = false;
                ((ListView)form.Controls.Find("_ListOutput", true)[0]).Items[1].Selected = true;
                Assert.Equal(new[] { CheckState.Indeterminate, CheckState.Indeterminate }, new[] { subscribe.CheckState, publish.CheckState });
            }
        }

        [Fact]
        public void Rule_actions_events_and_map_commands_switch_the_items_of_a_running_device()
        {
            AbstractDevice device;
            using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
                device = ConfigureDevice(overview, "Gate");
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
            AbstractItemDeviceBackgroundPlugin background = (AbstractItemDeviceBackgroundPlugin)_definition.BackgroundPlugins.Single();
            background.Init();
            _items.Init();
            try
            {
                AbstractItemRegister gate = AbstractItemDeviceConfiguration.Instance().Devices.Single(d => d.AbstractItemId == device.AbstractItemId).OutputRegisterList[0];
                FQID gateFQID = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, device.AbstractItemId, gate.OutputItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                ActionManager actions = _definition.ActionManager;
                Guid activate = actions.GetActionDefinitions()[0].Id, deactivate = actions.GetActionDefinitions()[1].Id;

                actions.ExecuteAction(activate, new Collection<FQID> { gateFQID }, null);
                Assert.Equal("Activated", gate.IsActiveStateString);
                XmlDocument details = new XmlDocument();
                details.LoadXml(_items.GetItemStatusDetails(_items.GetItem(gateFQID), "en-US"));
                Assert.Equal("Activated", details.SelectSingleNode("details/detail[@detailname='Abstract Item State']/detail_string").InnerText);
                Assert.Equal(gate.GetAvailableActiveIcon(), _items.GetItem(gateFQID).MapIconKey);
                actions.ExecuteAction(deactivate, new Collection<FQID> { gateFQID }, null);
                Assert.Equal(0, gate.IsActiveState);

                // The item's "set active" event arrives at the Event Server.
                Item alarmOn = Configuration.Instance.GetItem(AlarmOn, Kind.TriggerEvent);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.NewEventIndication,
                    new AnalyticsEvent { EventHeader = new EventHeader { Source = new EventSource { FQID = alarmOn.FQID, Name = alarmOn.Name } } }));
                Assert.Equal(1, gate.IsActiveState);

                // A map command from the service switches it back; a user without the right is refused.
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, "DEACTIVATEITEM"), gateFQID);
                Assert.Equal(0, gate.IsActiveState);
                FQID user = new FQID(null, Guid.Empty, new Guid("80000000-0000-0000-0000-000000000001"), FolderType.No, Kind.User) { ObjectIdString = "operator" };
                Assert.Throws<NotAuthorizedMIPException>(() => EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, "ACTIVATEITEM"), gateFQID, user));
                Assert.Equal(0, gate.IsActiveState);
            }
            finally
            {
                _items.Close();
                background.Close();
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
                using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
                    overview.DeleteDevice(AbstractItemDeviceConfiguration.Instance().Devices.Single(d => d.AbstractItemId == device.AbstractItemId));
            }
        }

        [Fact]
        public void Backup_leaves_out_passwords_and_restore_brings_devices_and_items_back()
        {
            using (ConfigruationItemNodeUserControl overview = (ConfigruationItemNodeUserControl)_devices.GenerateOverviewUserControl())
            {
                AbstractDevice device = ConfigureDevice(overview, "Vault");
                device.MqttPassword = "secret";
                overview.ApplyDevice(device);
                XmlDocument backup = AbstractItemDeviceConfiguration.Instance().getConfigurationBackup();
                XmlElement stored = (XmlElement)backup.SelectSingleNode("AbstractDeviceConfiguration/device[@deviceitemguid='" + device.AbstractItemId + "']");
                Assert.Equal("", stored.GetAttribute("mqttpassword"));

                overview.DeleteDevice(device);
                Assert.True(overview.RestoreBackup(backup));
                IIODevice restored = AbstractItemDeviceConfiguration.Instance().Devices.Single(d => d.AbstractItemId == device.AbstractItemId);
                Assert.Equal("Vault device", restored.DeviceName);
                Assert.Equal(2, _items.GetItems(_devices.GetItem(new FQID(null, Guid.Empty, device.AbstractItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractDeviceKind))).Count);
                overview.DeleteDevice(restored);
            }
        }

        [Fact]
        public void Icon_library_is_saved_and_read_back_with_its_map_icon_ids()
        {
            Bitmap normal = new Bitmap(8, 8), active = new Bitmap(16, 16);
            var set = new QuadeVik.AbstractItem.IconHelper.IconSet("Lamp", Guid.NewGuid(), normal, Guid.NewGuid(), active);
            IconLibraryConfiguration.Instance.LoadIconConfiguration(false);
            IconLibraryConfiguration.Instance.IconSetList.Add(set);
            Assert.True(IconLibraryConfiguration.Instance.Save(false));

            IconLibraryConfiguration.Instance.LoadIconConfiguration(false);
            var read = IconLibraryConfiguration.Instance.IconSetList.Single(s => s.GuidNormal == set.GuidNormal);
            Assert.Equal(new[] { set.GuidNormal, set.GuidActivated }, read.DictionaryEntries.Select(e => e.Key));
            // The map icons themselves are PNG-in-ICO, which Mono's Icon cannot read: the images are compared.
            Assert.Equal(new[] { normal.Size, active.Size }, new[] { read.ImageNormal.Size, read.ImageActivated.Size });

            IconLibraryConfiguration.Instance.IconSetList.Remove(read);
            IconLibraryConfiguration.Instance.Save(false);
        }

        [Fact]
        public void SmartRC_layout_editor_opens_on_the_sites_layouts_with_the_smallest_selected()
        {
            using (SmartRCLayoutForm form = new SmartRCLayoutForm())
            {
                form.Show();
                ComboBox layouts = (ComboBox)form.Controls.Find("_CmbLayoutSelection", true)[0];
                Assert.Equal(new[] { "1x1", "1x2", "2x2" }, layouts.Items.OfType<QuadeVik.AbstractItem.SmartRC.CustomViewLayout>().Select(l => l.Name));
                Assert.Equal(new Guid("93000000-0000-0000-0000-000000000001"), form.SmartRCLayoutItem.LayoutId);
            }
        }

        [Fact]
        public void SmartRC_layout_editor_keeps_the_layout_of_a_preset_whose_view_layout_is_gone()
        {
            Guid gone = Guid.NewGuid();
            var preset = new QuadeVik.AbstractItem.SmartRC.SmartRCLayout("Wall", Guid.NewGuid(), gone, new[] { new Rectangle(0, 0, 1000, 1000) },
                new[] { new QuadeVik.AbstractItem.SmartRC.ViewItemRepType(0, QuadeVik.AbstractItem.SmartRC.RepTypeMode.live) }, false);
            using (SmartRCLayoutForm form = new SmartRCLayoutForm(preset))
            {
                form.Show();
                form.Controls.Find("_TxtLayoutName", true)[0].Text = "Wall 2";
                Assert.Equal(new object[] { "Wall 2", gone }, new object[] { form.SmartRCLayoutItem.RCLayoutName, form.SmartRCLayoutItem.LayoutId });
            }
        }
    }
}
