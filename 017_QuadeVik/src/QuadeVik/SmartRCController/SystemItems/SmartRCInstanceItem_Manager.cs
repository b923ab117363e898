using QuadeVik.SmartRCController.Admin;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;

namespace QuadeVik.SmartRCController.SystemItems
{
    /// <summary>
    /// Item manager for the SmartRC instance kind; every query it makes against the configuration
    /// store is filtered by the kind Guid passed in, so one class can serve any kind it is built
    /// with.
    /// </summary>
    public class SmartRCInstanceItem_Manager : ItemManager
    {
        readonly Guid _kind;
        private object msgRef;
        private SmartRCControllerBackgroundPlugin _BackGroundPlugin;
        private SmartRCMainController_Manager _DeviceManager;

        public SmartRCInstanceItem_Manager(Guid kind,SmartRCControllerBackgroundPlugin backgroundPlugin)
        {
            _kind = kind;
            this._BackGroundPlugin = backgroundPlugin;
        }
        public override void Init()
        {
            // Register for events sent from the server
            msgRef = EnvironmentManager.Instance.RegisterReceiver(TriggerReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));
        }

        public override bool IsContextMenuValid(string command)
        {
            return false;
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(msgRef);
            // Clearing the handle lets a second Close pass null rather than a handle that has
            // already been unregistered.
            msgRef = null;
        }

        /// <summary>
        /// Generates what "tabs" should be displayed at the bottom of the main window when the item is selected.
        /// </summary>
        /// <remarks>The "tabs" correspond to the dll's with detail display Controls implementing the "IDetailUserControl" interface.
        /// The dll must have the same name as the containing folder and reside in the root of the collection.</remarks>
        /// <returns>The detail "tabs" that should be displayed.</returns>
        public override List<DetailedUserControl> GenerateDetailUserControlList()
        {
            return new List<DetailedUserControl>();
        }

        /// <summary>
        /// Should "tabs" be disabled when there is no item selected.
        /// </summary>
        /// <returns>true if "tabs" should be disabled when there is no item selected; otherwise false.</returns>
        public override bool DisableUserControlWhenNoItemIsSelected
        {
            get { return false; }
        }

        /// <summary>
        /// When an item is selected, this control is placed in the lower part of the configuration window.
        /// </summary>
        public override System.Windows.Forms.UserControl GenerateDetailUserControl()
        {
            return null;
        }

        public override ItemNodeUserControl GenerateOverviewUserControl()
        {
            return null;
        }

        /// <summary>
        /// Called from the environment when there is no item selected in the treeview of the administration plugin
        /// and when new items are added.
        /// </summary>
        /// <remarks>Used in order to clean up and prepare the user interface to allow new items to be added.</remarks>
        public override void ClearUserControl()
        {
            CurrentItem = null;
        }

        /// <summary>
        /// Called from the environment when an item is selected in the treeview of the administration plugin.
        /// </summary>
        /// <remarks>Used in order to present the selected items properties etc.</remarks>
        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
        }

        /// <summary>
        /// Called from the environment when another item is selected and when the administration plugin is closed.
        /// </summary>
        /// <remarks>Implementation is required if the plugin is using threads that should be stopped.</remarks>
        public override void ReleaseUserControl()
        {

        }

        /// <summary>
        /// Called from the environment every time the "Add" or "Save" button in the administration plugin is pressed
        /// and the currently shown items needs to be validated and/or saved.
        /// </summary>
        /// <remarks>
        /// Where the changes should be saved is up to the implementation, but the application
        /// needs to know if changes were valid and if the environment should initiate allowing new items to be added.
        /// </remarks>
        /// <returns>Should return false if there is validation errors with the information in the currently shown items,
        /// so the environment does not allow new items to be added until the errors are corrected.</returns>
        public override bool ValidateAndSaveUserControl()
        {
            return false;
        }

        /// <summary>
        /// Builds the status XML shown for one instance: a details root with one detail element per
        /// field, each holding a detail_string value.
        /// </summary>
        private string SmartRCInstanceItemDetails(Item parent, Item smartRCInstanceItem, string language)
        {
            MemoryStream stream = new MemoryStream(256);
            // A null encoding passed to XmlTextWriter makes it write UTF-8 without an encoding
            // attribute in the declaration, which matches the UTF8 decode at the end.
            XmlTextWriter writer = new XmlTextWriter(stream, null);
            writer.Formatting = Formatting.None;
            writer.WriteStartDocument();

            writer.WriteStartElement("details");
            writer.WriteAttributeString("language", language);
            // A null item still yields a valid but empty details element holding only the language
            // attribute.
            if (smartRCInstanceItem != null)
            {
                var myConfiguration = SmartRCControllerConfiguration.Instance(_BackGroundPlugin);
                var myIns = myConfiguration.GetSmartRCInstanceFromItem(smartRCInstanceItem);

                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", "Smart RC Instance");
                writer.WriteStartElement("detail_string");
                if (parent != null)
                {
                    writer.WriteString(parent.Name);
                }
                else
                {
                    writer.WriteString("Parent not found!");
                }
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", "Name");
                writer.WriteStartElement("detail_string");
                if (myIns != null)
                {
                    writer.WriteString(myIns.Name.ToString());
                }
                else
                {
                    writer.WriteString("SmartRC Item entry not found!");
                }
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", "Connection State");
                if (myIns == null)
                {
                    writer.WriteElementString("detail_string", "SmartRC Item entry not found!");
                }
                else if (myIns.ConnectionOK)
                {
                    writer.WriteElementString("detail_string", "Online");
                }
                else
                {
                    writer.WriteElementString("detail_string", "Offline");
                }
                writer.WriteEndElement();

                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", "Address");
                writer.WriteStartElement("detail_string");
                if (myIns != null)
                {
                    writer.WriteString(myIns.RCInstanceAddress);
                }
                else
                {
                    writer.WriteString("SmartRC Item entry not found!");
                }
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteStartElement("detail");
                writer.WriteAttributeString("detailname", "Screens");
                writer.WriteStartElement("detail_string");
                if (myIns != null)
                {
                    // MonitorAmount is written with ToString, so the count appears in the culture
                    // of the running process.
                    writer.WriteString(myIns.MonitorAmount.ToString());
                }
                else
                {
                    writer.WriteString("SmartRC Item entry not found!");
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndDocument();
            // Close must come before the buffer is read, because it flushes the writer's pending
            // output into the stream.
            writer.Close();
            // ToArray returns only the written bytes (the internal buffer would add zero bytes past
            // them, which no XML reader takes).
            return Encoding.UTF8.GetString(stream.ToArray());
        }
        public override string GetItemStatusDetails(Item item, string language)
        {
            var itemx = item as SmartRCInstance_Item;
            if (itemx != null)
            {
     
                // Both branches make the same call; the cast only decides which GetParent override
                // is used, and for a SmartRCInstance_Item that is the parent stored at
                // construction.
                return SmartRCInstanceItemDetails(itemx.GetParent(), item, language);
            }
            return SmartRCInstanceItemDetails(item.GetParent(), item, language);
         }

        public override OperationalState GetOperationalState(Item item)
        {
            // An item with no parent is reported as Disabled and the configuration is never
            // queried for it.
            if (item.GetParent() != null)
            {
                // The Smart Client always reports Ok without checking the connection, so it never
                // shows an Error state for an instance.
                if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
                {
                    return OperationalState.Ok;
                }

                var myConfiguration = SmartRCControllerConfiguration.Instance(_BackGroundPlugin);
                var myInstance = myConfiguration.GetSmartRCInstanceFromItem(item);
                // An item with no instance in the configuration is reported as Error.
                if (myInstance != null && myInstance.ConnectionOK)
                {
                    return OperationalState.Ok;
                }
                else
                {
                    return OperationalState.Error;
                }
            }

            return OperationalState.Disabled;
        }


        private object TriggerReceiver(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID dest, VideoOS.Platform.FQID sender)
        {

            // Only messages addressed to this manager's kind are handled; every other trigger
            // command is ignored and the method returns null.
            try
            {
                if (dest != null && dest.Kind == _kind)
                {
                    if (sender != null && sender.Kind == Kind.User)
                    {
                        string client_FQID = sender.ObjectIdString;

                    }
                    object data = message.Data;

                    Item item = GetItem(dest);
              
                }
            }
            catch (NotAuthorizedMIPException)
            {
                // We probably got this when using user buttons, just pass it on
                throw;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in SmartRC Action received: " + ex.Message);
            }
            return null;
        }
        internal void SetMainManager(SmartRCMainController_Manager deviceManager)
        {
            this._DeviceManager = deviceManager;
        }

     
        public Item CreateItem(Item parentItem, FQID suggestedFQID, string name)
        {
            // Becomes the current item before it is saved, so a failing save leaves CurrentItem
            // pointing at an unsaved item.
            CurrentItem = new SmartRCInstance_Item(suggestedFQID, name,parentItem);

  
            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, CurrentItem);
            // The item is registered for security only after its configuration has been saved.
            SecurityAccess.RegisterItem(CurrentItem);
           

            return CurrentItem;
        }

        internal Item UpdateItem(Item item, string name)
        {
            // The name is changed on the item before the save is attempted, so the in-memory name
            // stays changed even when the save below fails and is swallowed.
            item.Name = name;
            try
            {
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                SecurityAccess.RegisterItem(item);
                // The refresh message names the main-controller kind, so the tree rebuilds from
                // the controller level down.
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.ApplicationRefreshTreeViewCommand, SmartRCControllerDefinition.SmartRCMainControllerKind));
            }
            catch (Exception) { }

            return item;
        }
        

        public override void DeleteItem(Item item)
        {
            if (item != null)
            {
                // The configuration is deleted before the security registration is removed; a null
                // item is ignored.
                VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                SecurityAccess.UnregisterItem(item);
            }
        }

        public override List<Item> GetItems()
        {
            List<Item> itemList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, null, _kind);
            foreach (Item scanItem in itemList)
            {
                if(scanItem != null)
                {
                    SmartRCControllerInstance smartRCControllerInstance;
                    try
                    {
                        smartRCControllerInstance = SmartRCControllerConfiguration.Instance(_BackGroundPlugin).GetSmartRCInstanceFromItem(scanItem);

                    }
                    catch (Exception ex)
                    {
                        //  we hit that for everything with no config, does not constitute an error....
                    }

                }

            }
            // Sorting by name uses culture-sensitive string.Compare, and a null name sorts before
            // any other name.
            itemList.Sort((Item x, Item y) => { return string.Compare(x.Name, y.Name); });
            return itemList;
        }
        public override List<Item> GetItems(Item parentItem)
        {
            List<Item> itemList = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, parentItem, _kind);
            itemList.Sort((Item x, Item y) => { return string.Compare(x.Name, y.Name); });
            return itemList;
        }

        public override Item GetItem(FQID fqid)
        {
            // No null check on fqid, so a null argument throws here, outside the try block.
            Item configurationItem = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, _kind, fqid.ObjectId);
            try
            {
                if (configurationItem != null)
                {
                    SmartRCControllerInstance smartRCControllerInstance = SmartRCControllerConfiguration.Instance(_BackGroundPlugin).GetSmartRCInstanceFromItem(configurationItem);
                }
            }
            catch (Exception ex)
            {
                // not an error
            }
            return configurationItem;
        }

    }

    internal class SmartRCInstance_Item : Item
    {
        private Item _parentItem;

        public SmartRCInstance_Item(FQID fqid, string name, Item parentItem) : base(fqid, name)
        {
            _parentItem = parentItem;
        }

        public override Item GetParent()
        {
            return _parentItem;
        }
    }
}
