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

    }
}
