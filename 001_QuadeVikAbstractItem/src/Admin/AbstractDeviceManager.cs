/*
 * Manages the plugin's stored configuration items of one kind. It creates, renames, deletes and
 * looks them up through the platform configuration store, and wraps each item it reads in
 * AbstractItemDevice_Item. After each create, rename or delete of an item, it updates the item's
 * security registration and sends a tree-view refresh message so the admin tree reloads. It also
 * declares one event group with an active and an inactive event type. It reports an item's
 * operational state from its matching IO device and renders that state as a small XML details
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;
using QuadeVik.AbstractItem;
using QuadeVik.AbstractItem.IOItems;
using VideoOS.Platform.Util;
using QuadeVik.AbstractItem.Configuration;

namespace QuadeVik.AbstractItem.Admin
{
    public class AbstractDeviceManager : ItemManager
    {
        /// <summary>
        /// The event group and both event types in GetKnownEventTypes use this ID, so changing it
        /// in one place alone would separate the types from their group.
        /// </summary>
        internal static Guid EventGroupId = new Guid("D1B0EF93-98AB-1234-4321-55966AF28C04");
        /// <summary>
        /// Set once in the constructor; GetItems and GetItem return only stored items of this kind.
        /// </summary>
        private readonly Guid _kind;
        /// <summary>
        /// Null until GenerateOverviewUserControl runs, and each later call replaces it. Close
        /// checks for null before closing it.
        /// </summary>
        private ConfigruationItemNodeUserControl configItemNodeUserControl;

        AbstractDeviceItemManager _outputManager = null;
        public AbstractDeviceItemManager OutputManager
        {
            get
            {
                return _outputManager;
            }
            set
            {
                _outputManager = value;
            }
        }

        /// <summary>
        /// GetKnownEventGroups returns this same instance on every call.
        /// </summary>
        internal EventGroup eventGroup = new EventGroup() { ID = EventGroupId, Name = "Abstract IO Device" };

        public AbstractDeviceManager(Guid kind, AbstractDeviceItemManager outputManager)
        {
            _kind = kind;
            _outputManager = outputManager;
        }

        public override void Init()
        {
            EnvironmentManager.Instance.EnableConfigurationChangedService = true;
        }

        public override bool IsContextMenuValid(string command)
        {
            // Offers no context menu commands: every command string is rejected.
            return false;
        }

        public override void Close()
        {
            // Exceptions from closing the control are swallowed, so a failing control cannot stop
            // shutdown.
            try
            {
                if (configItemNodeUserControl != null)
                {
                    configItemNodeUserControl.Close();
                }
            }
            catch (Exception) { }
        }

        public Item UpdateItem(Item item, string name)
        {
            item.Name = name;
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, item);
            SecurityAccess.RegisterItem(item);
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
            return item;
        }

        public Item CreateItem(Item parentItem, FQID suggestedFQID, string name)
        {
            // The new item is also kept in the inherited CurrentItem. Its identity comes from the
            // caller's suggested FQID.
            CurrentItem = new Item(suggestedFQID, name);
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, CurrentItem);
            SecurityAccess.RegisterItem(CurrentItem);
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
            return CurrentItem;
        }

        public override void DeleteItem(Item item)
        {
            // A null item does nothing: no delete, no unregister and no refresh.
            if (item != null)
            {
                VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, item);
                SecurityAccess.UnregisterItem(item);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, AbstractItemDeviceDefinition.SmartAbstractDeviceKind));
            }
        }

        public override List<Item> GetItems()
        {
            // A null parent lists items of this manager's kind without restricting them to a
            // parent.
            var itemConfigurations = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, null, _kind);
            List<Item> list = new List<Item>();
            foreach (Item itemConfiguration in itemConfigurations)
            {
                list.Add(new AbstractItemDevice_Item(itemConfiguration));
            }
            return list;
        }

        public override List<Item> GetItems(Item parentItem)
        {
            // Same as GetItems(), but only items stored under the given parent are listed.
            var itemConfigurations = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, parentItem, _kind);
            var list = new List<Item>();
            foreach (var itemConfiguration in itemConfigurations)
            {
                list.Add(new AbstractItemDevice_Item(itemConfiguration));
            }

            return list;
        }

        public override Item GetItem(FQID fqid)
        {
            Item item = null;
            // fqid.ObjectId is read inside the try, so a null fqid is also caught and yields null.
            try
            {
                // first check if the item is actually available
                item = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID,
                                                                   _kind, fqid.ObjectId);
                if (item != null)
                {
                    // A stored item is returned wrapped. A missing item or any failed lookup falls
                    // through and returns null.
                    return new AbstractItemDevice_Item(item);
                }
            }
            catch (Exception)
            {
                // item is not found, gets returned below
            }

            return item;
        }

        public override bool DisableUserControlWhenNoItemIsSelected
        {
            // Keeps the user control enabled even when no item is selected.
            get { return false; }
        }

        public override UserControl GenerateDetailUserControl()
        {
            // No detail control is supplied.
            return null;
        }

        public override ItemNodeUserControl GenerateOverviewUserControl()
        {
            return configItemNodeUserControl = new ConfigruationItemNodeUserControl(this);
        }

        public override Collection<EventGroup> GetKnownEventGroups(CultureInfo culture)
        {
            return new Collection<EventGroup>
            {
                eventGroup
            };
        }

        public override Collection<EventType> GetKnownEventTypes(CultureInfo culture)
        {
            return new Collection<EventType>
            {
                new EventType
                {
                    // Both event types share the group ID, and each accepts only the abstract item
                    // kind as its source.
                    GroupID = EventGroupId,
                    ID = AbstractItemDeviceDefinition.ID_AbstractItemActive,
                    DefaultSourceKind = AbstractItemDeviceDefinition.SmartAbstractItemKind,
                    Message = "Abstract Item active",
                    SourceKinds = new List<Guid> { AbstractItemDeviceDefinition.SmartAbstractItemKind }
                },
                new EventType
                {
                    GroupID = EventGroupId,
                    ID = AbstractItemDeviceDefinition.ID_AbstractItemInactive,
                    DefaultSourceKind = AbstractItemDeviceDefinition.SmartAbstractItemKind,
                    Message = "Abstract Item inactive",
                    SourceKinds = new List<Guid> { AbstractItemDeviceDefinition.SmartAbstractItemKind }
                }
            };
        }

        private object TriggerReceiver(Message message, FQID dest, FQID sender)
        {
            return null;
        }

        public override OperationalState GetOperationalState(Item item)
        {
            // No matching device gives Ok. A connected device gives Ok. A disconnected device also
            // gives Ok unless the configuration reports running as a service. Only a disconnected
            // device while running as a service gives WarningActive.
            Device.IIODevice d = Configuration.AbstractItemDeviceConfiguration.Instance().getIODeviceOfItem(item);
            if (d != null)
            {
                if (d.ConnectionStatus || !Configuration.AbstractItemDeviceConfiguration.Instance().IsService)
                {
                    return OperationalState.Ok;
                }

                return OperationalState.WarningActive;
            }

            return OperationalState.Ok;
        }

        public override string GetItemStatusDetails(Item item, string language)
        {
            // The document is written to memory and read back as a string. For a device in the Ok
            // state the result is details(language=en-US) > detail(detailname="Device state") >
            // detail_string "Ok".
            using (MemoryStream memStream = new MemoryStream())
            {
                XmlWriterSettings stringWriterSettings = new XmlWriterSettings();
                stringWriterSettings.Encoding = Encoding.UTF8;
                stringWriterSettings.OmitXmlDeclaration = false;

                using (XmlWriter writer = XmlWriter.Create(memStream, stringWriterSettings))
                {
                    writer.WriteStartElement("details");
                    // The language attribute is fixed at en-US whatever the language argument
                    // holds.
                    writer.WriteAttributeString("language", "en-US");

                    {
                        writer.WriteStartElement("detail");
                        writer.WriteAttributeString("detailname", "Device state");
                        // The text is the name of the enum value from GetOperationalState, so it
                        // follows the same device and service rules.
                        writer.WriteElementString("detail_string", GetOperationalState(item).ToString());
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    // The writer buffers its output, so without this flush the stream could be
                    // empty or cut short when it is read.
                    writer.Flush();
                    // Writing leaves the position at the end of the stream, so reading without
                    // rewinding would return an empty string.
                    memStream.Seek(0, SeekOrigin.Begin);
                    // The reader decodes with the same UTF-8 encoding the writer used.
                    StreamReader reader = new StreamReader(memStream, Encoding.UTF8);
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
