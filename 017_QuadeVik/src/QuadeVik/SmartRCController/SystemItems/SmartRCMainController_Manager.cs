/*
 * Manages the top-level SmartRC controller items in the platform's item configuration store. It
 * creates, renames, deletes and lists them, and wraps each stored item in
 * SmartRCMainController_Item so that its children are the scenario and instance items stored
 * beneath it. Create, rename and delete each save or remove the configuration, register or
 * unregister the item with SecurityAccess, and send a tree-view refresh message. It also publishes
 * one event group with two event types, SmartRC Offline and Online, whose source is the instance
 * kind. It holds the scenario and instance managers only so that other code can reach them through
 * its properties.
 */
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;
using QuadeVik.SmartRCController.Admin;
using System.Text;

namespace QuadeVik.SmartRCController.SystemItems
{
    public class SmartRCMainController_Manager : ItemManager
    {
        /// <summary>
        /// Kind given by the caller, and used to filter every configuration lookup in this class.
        /// </summary>
        readonly Guid _kind;
        /// <summary>
        /// The event types below point to this group through GroupID, so changing it breaks that
        /// link.
        /// </summary>
        internal static Guid EventGroupId = new Guid("D1B0EA93-98AB-CD6A-B567-55966AF28C1A");
        internal EventGroup eventGroup = new VideoOS.Platform.Data.EventGroup
        {
            ID = EventGroupId,
            Name = "SmartRC Instance"
        };
        /// <summary>
        /// Null until GenerateOverviewUserControl runs, and afterwards always the most recently
        /// created control.
        /// </summary>
        private ConfigruationItemNodeUserControl configItemNodeUserControl;
        private SmartRCControllerBackgroundPlugin _BackGroundPlugin;
        private SmartRCScenario_Manager _scenarioManger;
        public SmartRCScenario_Manager ScenarioManger
        {
            get { return _scenarioManger; }
            set { _scenarioManger = value; }
        }

        private SmartRCInstanceItem_Manager _smartRCInstanceManager;
        public SmartRCInstanceItem_Manager SmartRCInstanceManager
        {
            get { return _smartRCInstanceManager; }
            set { _smartRCInstanceManager = value; }
        }

        public SmartRCMainController_Manager(Guid kind, SmartRCControllerBackgroundPlugin backgroundPlugin, SmartRCScenario_Manager scenarioManger, SmartRCInstanceItem_Manager smartRCInstanceManager)
        {
            _kind = kind;
            this._BackGroundPlugin = backgroundPlugin;
            _scenarioManger = scenarioManger;
            _smartRCInstanceManager = smartRCInstanceManager;
        }

        public override void Init()
        {
            EnvironmentManager.Instance.EnableConfigurationChangedService = true;
        }

        public override bool IsContextMenuValid(string command)
        {
            return false;
        }

        /// <summary>
        /// Any exception from closing the control is swallowed, so Close does not throw from here.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (configItemNodeUserControl != null)
                {
                    configItemNodeUserControl.Close();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The name is set before the save so that the stored configuration gets it. If the save,
        /// registration or refresh throws, the error is swallowed and the item keeps its new name
        /// in memory anyway.
        /// </summary>
        public Item UpdateItem(Item item, string name)
        {
            item.Name = name;
            try
            {
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                SecurityAccess.RegisterItem(item);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, SmartRCControllerDefinition.SmartRCMainControllerKind));
            }
            catch (Exception ex) { }

            return item;
           
        }
        /// <summary>
        /// Stores a plain Item rather than the wrapper. GetItems and GetItem wrap it when it is
        /// read back.
        /// </summary>
        public Item CreateItem(Item parentItem, FQID suggestedFQID, string name)
        {
            CurrentItem = new Item(suggestedFQID, name);
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, CurrentItem);
            SecurityAccess.RegisterItem(CurrentItem);

            EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, SmartRCControllerDefinition.SmartRCMainControllerKind));

            return CurrentItem;
        }

        /// <summary>
        /// A null item does nothing: no delete, no unregister and no refresh message.
        /// </summary>
        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                SecurityAccess.UnregisterItem(item);

                EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, SmartRCControllerDefinition.SmartRCMainControllerKind));
            }
        }

        /// <summary>
        /// Items come back wrapped and in the store's order, without sorting, so the GetChildren
        /// override applies to each one.
        /// </summary>
        public override List<Item> GetItems()
        {
            List<Item> itemList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, null, _kind);
            List<Item> outList = new List<Item>();
            foreach (Item item in itemList)
            {
                outList.Add(new SmartRCMainController_Item(item));
            }
            return outList;
        }

        /// <summary>
        /// Same as GetItems(), except the store is filtered by the given parent.
        /// </summary>
        public override List<Item> GetItems(Item parentItem)
        {
            List<Item> itemList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, parentItem, _kind);
            List<Item> outList = new List<Item>();
            foreach (Item item in itemList)
            {
                outList.Add(new SmartRCMainController_Item(item));
            }
            return outList;
        }

        /// <summary>
        /// If the lookup throws, including when fqid is null, the result is null. If the wrapper
        /// constructor throws after a successful lookup, the raw stored item is returned unwrapped.
        /// </summary>
        public override Item GetItem(FQID fqid)
        {
            Item item = null;
            try
            {
                item = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, _kind, fqid.ObjectId);
                if (item != null)
                {
                    return new SmartRCMainController_Item(item);
                }
                
            }
            catch (Exception)
            {
                
            }
            return item;
        }
        public override bool DisableUserControlWhenNoItemIsSelected
        {
            get { return false; }
        }

        public override System.Windows.Forms.UserControl GenerateDetailUserControl()
        {
            return null;
        }

        /// <summary>
        /// Each call builds a new control and replaces the stored reference, so Close only reaches
        /// the latest one.
        /// </summary>
        public override ItemNodeUserControl GenerateOverviewUserControl()
        {
            configItemNodeUserControl = new ConfigruationItemNodeUserControl(_BackGroundPlugin, this);
            return configItemNodeUserControl;
        }

        public override Collection<EventGroup> GetKnownEventGroups(System.Globalization.CultureInfo culture)
        {
            Collection<EventGroup> evenCollection = new Collection<EventGroup>
            {
                eventGroup
            };
            return evenCollection;
        }
        /// <summary>
        /// Both types use the instance kind as their source, so these events are tied to SmartRC
        /// instance items, not to controller items.
        /// </summary>
        public override Collection<EventType> GetKnownEventTypes(System.Globalization.CultureInfo culture)
        {
            Collection<EventType> evenCollection = new Collection<EventType>();

            evenCollection.Add(new VideoOS.Platform.Data.EventType { GroupID = EventGroupId, ID = SmartRCControllerDefinition.ID_SmartRCInstanceOffline, DefaultSourceKind = SmartRCControllerDefinition.SmartRCInstance_Kind, Message = "SmartRC Offline", SourceKinds = new List<Guid> { SmartRCControllerDefinition.SmartRCInstance_Kind } });
            evenCollection.Add(new VideoOS.Platform.Data.EventType { GroupID = EventGroupId, ID = SmartRCControllerDefinition.ID_SmartRCInstanceOnline, DefaultSourceKind = SmartRCControllerDefinition.SmartRCInstance_Kind, Message = "SmartRC Online", SourceKinds = new List<Guid> { SmartRCControllerDefinition.SmartRCInstance_Kind } });

            return evenCollection;
        }

        /// <summary>
        /// Reports Ok for every item, including null.
        /// </summary>
        public override OperationalState GetOperationalState(Item item)
        {
            return OperationalState.Ok;
        }

        /// <summary>
        /// Writes a details document with a single detail whose text is GetOperationalState(item).
        /// That method always returns Ok, so the detail is always "Ok".
        /// </summary>
        public override string GetItemStatusDetails(Item item, string language)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // Encoding.UTF8 writes a byte-order mark before the XML declaration. The
                // StreamReader below recognises it and leaves it out, so the returned string
                // starts with the declaration.
                settings.Encoding = Encoding.UTF8;
                settings.OmitXmlDeclaration = false;
                using (XmlWriter writer = XmlWriter.Create(memoryStream, settings))
                {
                    writer.WriteStartElement("details");
                    writer.WriteAttributeString("language", "en-US");

                    writer.WriteStartElement("detail");
                    writer.WriteAttributeString("detailname", "Smart RC Controller state");
                    writer.WriteElementString("detail_string", this.GetOperationalState(item).ToString());
                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    // Flush pushes the writer's buffered output into the stream before it is
                    // rewound and read, while the writer is still open. Without it the read could
                    // return incomplete XML.
                    writer.Flush();
                    memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                    return new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd();
                }
            }
        }
    }

    /// <summary>
    /// Copies the FQID, the name and every property of the stored item, so the wrapper carries the
    /// same configuration.
    /// </summary>
    internal class SmartRCMainController_Item : Item
    {
        public SmartRCMainController_Item(Item item) : base(item.FQID, item.Name)
        {
            foreach (string key in item.Properties.Keys)
            {
                Properties[key] = item.Properties[key];
            }
        }

        /// <summary>
        /// Runs two separate store queries with this item as the parent. The result lists scenario
        /// items first and instance items after them, each in store order and unsorted.
        /// </summary>
        public override List<Item> GetChildren()
        {
            List<Item>  mySmartRCScenarioList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, this, SmartRCControllerDefinition.SmartRCScenarioKind);
            List<Item> mySmartRCInstanceList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, this, SmartRCControllerDefinition.SmartRCInstance_Kind);

            List<Item> combinedList = new List<Item>();
            combinedList.AddRange(mySmartRCScenarioList);
            combinedList.AddRange(mySmartRCInstanceList);
            return combinedList;
        }
    }
}
