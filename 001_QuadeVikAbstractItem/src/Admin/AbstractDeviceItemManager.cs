using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.IOItems;

namespace QuadeVik.AbstractItem.Admin
{
    /// <summary>
    /// Serves the abstract items, the children of the abstract item devices: their stored items,
    /// their state for the map and the status, the map commands on them, and ItemsOverview as their
    /// detail control.
    /// </summary>
    public class AbstractDeviceItemManager : ItemManager
    {
        private readonly Guid _kind;
        private AbstractDeviceManager _DeviceManager = null;
        private ItemsOverview _ItemsOverview = null;
        private object _TriggerReceiver = null;

        public AbstractDeviceItemManager(Guid kind)
        {
            _kind = kind;
        }

        /// <summary>
        /// The device manager is handed over after both managers are constructed.
        /// </summary>
        internal void SetDeviceManager(AbstractDeviceManager deviceManager)
        {
            _DeviceManager = deviceManager;
        }

        public override void Init()
        {
            _TriggerReceiver = EnvironmentManager.Instance.RegisterReceiver(TriggerReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_TriggerReceiver);
            _TriggerReceiver = null;
            ReleaseUserControl();
        }

        public override bool IsContextMenuValid(string command)
        {
            return false;
        }

        #region User control

        public override UserControl GenerateDetailUserControl()
        {
            _ItemsOverview = new ItemsOverview("Abstract Items overview and Configuration Cleanup:", _kind, _DeviceManager);
            return _ItemsOverview;
        }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
            if (_ItemsOverview != null)
            {
                _ItemsOverview.SetSelectedItem(item);
            }
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            if (_ItemsOverview != null)
            {
                _ItemsOverview.ClearContent();
            }
        }

        public override void ReleaseUserControl()
        {
            if (_ItemsOverview != null)
            {
                _ItemsOverview.Close();
                _ItemsOverview = null;
            }
        }

        public override bool ValidateAndSaveUserControl()
        {
            // The items are edited in the device configuration dialog, not in the detail control.
            return true;
        }

        #endregion

        #region Items

        public Item CreateItem(Item parentItem, FQID suggestedFQID, string name)
        {
            CurrentItem = new AbstractItem_Item(suggestedFQID, name, parentItem);
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, CurrentItem);
            SecurityAccess.RegisterItem(CurrentItem);
            return CurrentItem;
        }

        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, item);
                SecurityAccess.UnregisterItem(item);
            }
        }

        public override List<Item> GetItems()
        {
            return WithMapState(VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, null, _kind), null);
        }

        public override List<Item> GetItems(Item parentItem)
        {
            return WithMapState(VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, parentItem, _kind), parentItem);
        }

        public override Item GetItem(FQID fqid)
        {
            Item item = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, _kind, fqid.ObjectId);
            if (item == null)
                return null;
            return WithMapState(new List<Item> { item }, null)[0];
        }

        /// <summary>
        /// Each stored item as an AbstractItem_Item under its device, with the map icon and context
        /// menu of its register's current state.
        /// </summary>
        private List<Item> WithMapState(List<Item> items, Item parentItem)
        {
            List<Item> list = new List<Item>();
            foreach (Item stored in items)
            {
                Item parent = parentItem ?? VideoOS.Platform.Configuration.Instance.GetItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, AbstractItemDeviceDefinition.SmartAbstractDeviceKind, stored.FQID.ParentId);
                AbstractItem_Item item = new AbstractItem_Item(stored.FQID, stored.Name, parent);
                foreach (KeyValuePair<string, string> property in stored.Properties)
                {
                    item.Properties[property.Key] = property.Value;
                }
                AbstractItemRegister register = AbstractItemDeviceConfiguration.Instance().getOutputRegisterOfItem(item);
                if (register != null)
                {
                    item.MapIconKey = register.IsActiveState == 1 ? register.GetAvailableActiveIcon() : register.GetAvailableNormalIcon();
                    item.ContextMenu = register.ContectMenu;
                }
                else
                {
                    item.MapIconKey = AbstractItemDeviceDefinition.SmartAbstractItemKind;
                }
                list.Add(item);
            }
            return list;
        }

        #endregion

        #region State

        /// <summary>
        /// Ok while the item's device is connected, Warning while it is not (in the Event Server),
        /// WarningActive when a related alarm definition has open alarms, Disabled for an item
        /// without a register.
        /// </summary>
        public override OperationalState GetOperationalState(Item item)
        {
            AbstractItemRegister register = AbstractItemDeviceConfiguration.Instance().getOutputRegisterOfItem(item);
            if (register == null)
            {
                return OperationalState.Disabled;
            }
            if (register.HasActiveAlarmsForRelatedAlarmDefintion)
            {
                return OperationalState.WarningActive;
            }
            if (HardwareOk(register))
            {
                return OperationalState.Ok;
            }
            return OperationalState.Warning;
        }

        private bool HardwareOk(AbstractItemRegister register)
        {
            foreach (IIODevice device in AbstractItemDeviceConfiguration.Instance().Devices)
            {
                if (device.OutputRegisterList.Contains(register))
                {
                    return device.ConnectionStatus || !AbstractItemDeviceConfiguration.Instance().IsService;
                }
            }
            return false;
        }

        /// <summary>
        /// The details ItemsOverview and the map's status read: "Abstract Item State" (Activated or
        /// Deactivated) and "Abstract Item Device HW state" (Ok or Offline).
        /// </summary>
        public override string GetItemStatusDetails(Item item, string language)
        {
            AbstractItemRegister register = AbstractItemDeviceConfiguration.Instance().getOutputRegisterOfItem(item);
            using (MemoryStream memStream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = new UTF8Encoding(false);
                using (XmlWriter writer = XmlWriter.Create(memStream, settings))
                {
                    writer.WriteStartElement("details");
                    writer.WriteAttributeString("language", "en-US");
                    if (register != null)
                    {
                        writer.WriteStartElement("detail");
                        writer.WriteAttributeString("detailname", "Abstract Item State");
                        writer.WriteElementString("detail_string", register.IsActiveStateString);
                        writer.WriteEndElement();

                        writer.WriteStartElement("detail");
                        writer.WriteAttributeString("detailname", "Abstract Item Device HW state");
                        writer.WriteElementString("detail_string", HardwareOk(register) ? "Ok" : "Offline");
                        writer.WriteEndElement();

                        if (register.IsCounter)
                        {
                            writer.WriteStartElement("detail");
                            writer.WriteAttributeString("detailname", "Counter");
                            writer.WriteElementString("detail_string", register.CounterValue.ToString());
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
                return Encoding.UTF8.GetString(memStream.ToArray());
            }
        }

        #endregion

        #region Map commands

        /// <summary>
        /// The map's context-menu commands on an abstract item, each checked against the security
        /// action of the same name for the sending user: ACTIVATEDEFAULTITEM triggers the item for
        /// its set time, ACTIVATEITEM and DEACTIVATEITEM switch it, RESETCOUNTER resets its counter.
        /// </summary>
        private object TriggerReceiver(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            try
            {
                if (dest != null && dest.Kind == _kind)
                {
                    string userName = string.Empty;
                    if (sender != null && sender.Kind == Kind.User)
                    {
                        userName = sender.ObjectIdString;
                    }
                    string command = message.Data as string;
                    Item item = GetItem(dest);
                    if (command == null || item == null)
                    {
                        return null;
                    }
                    if (string.IsNullOrEmpty(userName))
                    {
                        SecurityAccess.CheckPermission(item, command);
                    }
                    else
                    {
                        SecurityAccess.CheckPermission(item, command, userName);
                    }
                    string user = string.IsNullOrEmpty(userName) ? "map" : userName;
                    if (command == "ACTIVATEDEFAULTITEM")
                    {
                        AbstractItemDeviceConfiguration.Instance().TriggerOutputForSpecifiedTime(item, user);
                    }
                    else if (command == "ACTIVATEITEM")
                    {
                        AbstractItemDeviceConfiguration.Instance().TriggerOutput(item, true, user);
                    }
                    else if (command == "DEACTIVATEITEM")
                    {
                        AbstractItemDeviceConfiguration.Instance().TriggerOutput(item, false, user);
                    }
                    else if (command == "RESETCOUNTER")
                    {
                        AbstractItemDeviceConfiguration.Instance().ResetCounter(item, user);
                    }
                }
            }
            catch (NotAuthorizedMIPException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in map command for Abstract Item: " + ex.Message, false);
            }
            return null;
        }

        #endregion
    }
}
