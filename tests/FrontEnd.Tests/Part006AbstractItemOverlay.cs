using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using BellaLix.AbstractItemOverlay.Client;
using BellaLix.AbstractItemOverlay.Configuration;
using BellaLix.AbstractItemOverlay.Configuration.StatusAPI;
using BellaLix.SmartAbstractItemOverlay;
using QuadeVik.AbstractItem;
using SELRANO.Util.ServerService;
using VideoOS.Platform;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The site for 006: part 001's items (a device with "Door Lock" and "Yard Light") and its
    /// custom-settings blob linking them to cameras, stored before anything reads them; part 001 runs
    /// as the Event Server runs it (definition, item manager, background plug-in), so the stand-in's
    /// map and status services answer from it.
    /// </summary>
    public class Part006Site : IDisposable
    {
        internal static readonly Guid PluginId = new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123");
        internal static readonly Guid ItemKind = new Guid("62050d12-abcd-6215-6215-8cc48d8a3123");
        internal static readonly Guid ConfigId = new Guid("2b10e712-abcd-4d7e-a900-573edb8a9123");
        internal static readonly Guid Entrance = new Guid("20000000-0000-0000-0000-000000000001");
        internal static readonly Guid Parking = new Guid("20000000-0000-0000-0000-000000000002");
        internal static readonly Guid Lobby = new Guid("20000000-0000-0000-0000-000000000003");

        internal readonly string Data = Path.Combine(Path.GetTempPath(), "frontend-tests-006-" + Guid.NewGuid());
        internal readonly Guid Door = Guid.NewGuid(), Light = Guid.NewGuid();
        internal readonly AbstractItemDeviceDefinition Part001 = new AbstractItemDeviceDefinition();

        public Part006Site()
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", Data);
            ServerId site = EnvironmentManager.Instance.MasterSite.ServerId;
            Guid device = Guid.NewGuid();
            Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(site, Guid.Empty, device, FolderType.No, new Guid("62050d12-abcd-4226-8691-8cc48d8a3123")), "Virtual Device"));
            Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(site, device, Door, FolderType.No, ItemKind), "Door Lock"));
            Configuration.Instance.SaveItemConfiguration(PluginId, new Item(new FQID(site, device, Light, FolderType.No, ItemKind), "Yard Light"));
            // Registers without an item id or with an unknown item, and an unknown camera, link nothing.
            XmlDocument blob = new XmlDocument();
            blob.LoadXml("<AbstractDeviceConfiguration><device devicetype='5' devicename='Virtual Device' deviceitemguid='" + device + "'>" +
                "<outputregister outputitemid='" + Door + "' regadd='1' name='Door Lock' descr='' contextmenu='3'><camera id='" + Entrance + "'/></outputregister>" +
                "<outputregister outputitemid='" + Light + "' regadd='2' name='Yard Light' descr='' contextmenu='0'><camera id='" + Entrance + "'/><camera id='" + Parking + "'/><camera id='" + Guid.NewGuid() + "'/></outputregister>" +
                "<outputregister regadd='3' name='No Id' descr=''><camera id='" + Lobby + "'/></outputregister>" +
                "<outputregister outputitemid='" + Guid.NewGuid() + "' regadd='4' name='Gone' descr=''><camera id='" + Lobby + "'/></outputregister>" +
                "</device></AbstractDeviceConfiguration>");
            CustomServerCommandService.WriteCustomSettingsData(ConfigId, blob.DocumentElement);
            // Part 001 keeps the device's registers in a database of its own: the door starts off.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuadeVik.AbstractItem", "AbstractDevice", "Virtual_Device.sqlite"));

            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                EnvironmentManager.Instance.AllPluginDefinitions.Add(Part001);
            Part001.Init();
            Part001.ItemNodes[0].Children[0].ItemManager.Init();
            QuadeVik.AbstractItem.Configuration.AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
            Part001.BackgroundPlugins[0].Init();
        }

        public void Dispose()
        {
            EventServerMapServiceMultiServer.Instance.Close();
            Part001.BackgroundPlugins[0].Close();
            Part001.ItemNodes[0].Children[0].ItemManager.Close();
            Part001.Close();
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                EnvironmentManager.Instance.AllPluginDefinitions.Remove(Part001);
            // Part 001's configuration is left empty and not in service mode, as its own tests expect.
            XmlDocument empty = new XmlDocument();
            empty.LoadXml("<AbstractDeviceConfiguration/>");
            CustomServerCommandService.WriteCustomSettingsData(ConfigId, empty.DocumentElement);
            QuadeVik.AbstractItem.Configuration.AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
            QuadeVik.AbstractItem.Configuration.AbstractItemDeviceConfiguration.Instance().IsService = false;
        }
    }

    /// <summary>
    /// Part 006 as the Smart Client runs it. The definition's Init cannot run under Mono (the overlay
    /// and the settings panel hold WPF elements), so the options page is made as Init makes it, and
    /// the overlay's non-WPF parts (items per camera, map menu, actions, changes) are called directly.
    /// </summary>
    [Collection("VideoOS host")]
    public class Part006AbstractItemOverlay : IClassFixture<Part006Site>
    {
        public Part006AbstractItemOverlay(Part006Site site)
        {
            Environment.SetEnvironmentVariable("VIDEOOS_DATA", site.Data);
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private static Item Camera(Guid id)
        {
            return Configuration.Instance.GetItem(id, Kind.Camera);
        }

        [Fact]
        public void Options_page_saves_its_settings_and_sends_the_update()
        {
            var update = new SmartAbstractItemOverlayConfigUpdate();
            var received = new List<SmartAbstractItemOverlayConfigUpdateEventArgs>();
            update.Update += (s, e) => received.Add(e);
            var page = new SmartAbstractItemOverlayOptionsDialogPlugin(update);

            var control = (AbstractItemOverlayOptionsDialogUserControl)page.GenerateUserControl();
            Assert.False(control.EnableTriggerOverlay);
            Assert.Equal("Actions", control.ContextText);
            control.EnableTriggerOverlay = true;
            control.LabelPosition_Name = LabelPosition.BOTTOM_RIGHT;
            control.ContextText = "Door actions";
            control.LabelBackgroundColor_Name = "220|0|0|0";
            Assert.True(page.SaveChanges());

            var e1 = Assert.Single(received);
            Assert.True(e1.EnableEventTriggerOverlay);
            Assert.Equal(LabelPosition.BOTTOM_RIGHT, e1.LabelPosition_Name);
            var again = (AbstractItemOverlayOptionsDialogUserControl)page.GenerateUserControl();
            Assert.True(again.EnableTriggerOverlay);
            Assert.Equal(LabelPosition.BOTTOM_RIGHT, again.LabelPosition_Name);
            Assert.Equal("Door actions", again.ContextText);
            Assert.Equal("220|0|0|0", again.LabelBackgroundColor_Name);
        }

        [Fact]
        public void Items_for_a_camera_come_from_the_stored_blob()
        {
            var configuration = AbstractItemDeviceConfiguration.Instance();

            Assert.Equal(new[] { "Door Lock", "Yard Light" }, configuration.GetItemsForCamera(Camera(Part006Site.Entrance)).Select(i => i.Name));
            Assert.Equal(new[] { "Yard Light" }, configuration.GetItemsForCamera(Camera(Part006Site.Parking)).Select(i => i.Name));
            Assert.Null(configuration.GetItemsForCamera(Camera(Part006Site.Lobby)));
            Assert.Equal(2, configuration._AbstractItemsWithCameras.Count);
        }

        [Fact]
        public void Item_action_reaches_part_001_and_its_change_comes_back()
        {
            Item door = AbstractItemDeviceConfiguration.Instance().GetItemsForCamera(Camera(Part006Site.Entrance)).First(i => i.Name == "Door Lock");
            var map = EventServerMapServiceMultiServer.Instance;
            Item user = Configuration.Instance.GetItemsByKind(Kind.User).First(u => u.Name == "operator");
            var changed = new List<string>();
            EventHandler onChanged = (s, e) => { lock (changed) changed.Add(s as string); };
            map.AbstractItemChanged += onChanged;
            try
            {
                // Part 001 reads its registers from its database before it takes actions.
                Assert.True(SpinWait.SpinUntil(() => QuadeVik.AbstractItem.Configuration.AbstractItemDeviceConfiguration.Instance().Devices.SelectMany(d => d.OutputRegisterList).All(r => r.IsInitialized), 10000));
                Assert.True(SpinWait.SpinUntil(() => map.GetContextMenuOf(door).Length > 0 && map.getItemActivationStatusOf(door) == 0, 10000));
                Assert.Equal(new[] { "Activate", "Deactivate" }, map.GetContextMenuOf(door).Select(m => m.Text));

                user.Properties["Rights"] = "ACTIVATEITEM;DEACTIVATEITEM";
                lock (changed) changed.Clear();
                map.doActivatePlugInAction(door, "ACTIVATEITEM");
                Assert.True(SpinWait.SpinUntil(() => map.getItemActivationStatusOf(door) == 1, 15000));
                lock (changed) Assert.Contains(door.FQID.ObjectId.ToString(), changed);
            }
            finally
            {
                map.AbstractItemChanged -= onChanged;
                user.Properties.Remove("Rights");
            }

            // An item of a server without a map client has no menu and no status.
            Item elsewhere = new Item(new FQID(new ServerId("XPCO", "elsewhere", 80, Guid.NewGuid()), Guid.Empty, door.FQID.ObjectId, FolderType.No, Part006Site.ItemKind), "Door Lock");
            Assert.Empty(map.GetContextMenuOf(elsewhere));
            Assert.Equal(-1, map.getItemActivationStatusOf(elsewhere));
        }
    }
}
