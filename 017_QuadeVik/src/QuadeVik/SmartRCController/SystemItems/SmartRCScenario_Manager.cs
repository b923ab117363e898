/*
 * Serves scenario items of one configured kind from this plugin's stored item configuration to the
 * VideoOS.Platform item tree, and runs scenarios when trigger commands arrive. Init registers
 * TriggerReceiver for control trigger messages. The receiver keeps only messages addressed to this
 * kind, checks the sender's permission, and then has the shared SmartRCControllerConfiguration
 * activate or reset the scenario. CreateItem, UpdateItem and DeleteItem save or remove
 * configuration and keep SecurityAccess registration in step with it. GetItems and GetItem read
 * configuration and copy each scenario's icon onto the item, and GetItemStatusDetails renders
 * parent, state, name and description as an XML string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.Background;
using System.Text;
using System.IO;
using System.Security.Principal;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.Configuration;

namespace QuadeVik.SmartRCController.SystemItems
{
    public class SmartRCScenario_Manager : ItemManager
    {
        /// <summary>
        /// Kind of item this manager owns. It filters incoming triggers and keys every
        /// configuration lookup, save and read.
        /// </summary>
        private readonly Guid _kind;
        /// <summary>
        /// Registration handle returned by Init; Close hands it back to UnRegisterReceiver and
        /// clears it.
        /// </summary>
        private object msgRef = null;
        /// <summary>
        /// Passed to SmartRCControllerConfiguration.Instance on every call here, so scenario
        /// lookups, activation and reset all go through the same configuration object.
        /// </summary>
        private SmartRCControllerBackgroundPlugin _BackGroundPlugin;

        public SmartRCScenario_Manager(Guid kind, SmartRCControllerBackgroundPlugin backgroundPlugin)
            : base()
        {
            _kind = kind;
            _BackGroundPlugin = backgroundPlugin;
        }

        public override void Init()
        {
            // Only TriggerCommand messages reach TriggerReceiver; the destination kind is checked
            // inside the receiver, not by this filter.
            msgRef = EnvironmentManager.Instance.RegisterReceiver(TriggerReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));
        }

        public override bool IsContextMenuValid(string command)
        {
            // No context menu command is offered for scenario items.
            return false;
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(msgRef);
            msgRef = null;
        }

        public override List<DetailedUserControl> GenerateDetailUserControlList()
        {
            return new List<DetailedUserControl>();
        }

        public override bool DisableUserControlWhenNoItemIsSelected
        {
            get { return false; }
        }

        public override UserControl GenerateDetailUserControl()
        {
            return null;
        }

        public override ItemNodeUserControl GenerateOverviewUserControl()
        {
            return null;
        }

        public override void ClearUserControl()
        {
            // No detail control is generated (both Generate methods return null), so these only
            // track CurrentItem.
            CurrentItem = null;
        }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
        }

        public override void ReleaseUserControl()
        {
        }

        public override bool ValidateAndSaveUserControl()
        {
            // Nothing is validated or saved here; persistence goes through CreateItem and
            // UpdateItem instead.
            return false;
        }

        /// <summary>
        /// Generate item status details stream
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="scenario"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        private string ScenarioItemDetails(Item parent, Item scenario, string language)
        {
            // Generate detailed xml
            MemoryStream ms = new System.IO.MemoryStream(256);
            // With a null encoding the writer emits UTF-8 into the memory stream, which is what
            // the decode on the return line expects.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(ms, null);
            // No indentation or line breaks, so the whole document comes back as a single line.
            xmlTextWriter.Formatting = Formatting.None;

            xmlTextWriter.WriteStartDocument();
            // Root element carries the requested language; with a null scenario it is returned
            // with no detail children.
            xmlTextWriter.WriteStartElement("details");
            xmlTextWriter.WriteAttributeString("language", language);

            if (scenario != null)
            {
                // May be null when the configuration holds no entry for this item; the name and
                // description details then fall back to a placeholder text instead of failing.
                ScenarioView scenarioView = SmartRCControllerConfiguration.Instance(_BackGroundPlugin).GetScenarioViewFromItem(scenario);

                xmlTextWriter.WriteStartElement("detail");
                xmlTextWriter.WriteAttributeString("detailname", "Smart RC Main Controller");
                xmlTextWriter.WriteStartElement("detail_string");
                if (parent != null)
                {
                    xmlTextWriter.WriteString(parent.Name);
                }
                else
                {
                    xmlTextWriter.WriteString("Parent not found!");
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();

                // The state detail is written only when a parent exists; GetOperationalState
                // checks the same parent, so through GetItemStatusDetails this reads Ok.
                if (parent != null)
                {
                    xmlTextWriter.WriteStartElement("detail");
                    xmlTextWriter.WriteAttributeString("detailname", "Smart RC Main Controller State");
                    xmlTextWriter.WriteElementString("detail_string", GetOperationalState(scenario).ToString());
                    xmlTextWriter.WriteEndElement(); // end detail
                }

                xmlTextWriter.WriteStartElement("detail");
                xmlTextWriter.WriteAttributeString("detailname", "Scenario Name");
                xmlTextWriter.WriteStartElement("detail_string");
                if (scenarioView != null)
                {
                    xmlTextWriter.WriteString(scenarioView.ScenarioName.ToString());
                }
                else
                {
                    xmlTextWriter.WriteString("Scenario Item entry not found!");
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();

                xmlTextWriter.WriteStartElement("detail");
                xmlTextWriter.WriteAttributeString("detailname", "Description");
                xmlTextWriter.WriteStartElement("detail_string");
                if (scenarioView != null)
                {
                    xmlTextWriter.WriteString(scenarioView.ScenarioDescription.ToString());
                }
                else
                {
                    xmlTextWriter.WriteString("Scenario Item entry not found!");
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            // Close flushes the writer, so ms.ToArray below sees every byte of the document.
            xmlTextWriter.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public override string GetItemStatusDetails(Item item, string language)
        {
            // Either way the item's parent and the item itself are rendered; the cast only decides
            // whether Scenario_Item's GetParent is the one called.
            Scenario_Item relay_Item = item as Scenario_Item;
            if (relay_Item != null)
            {

                return ScenarioItemDetails(relay_Item.GetParent(), item, language);
            }
            return ScenarioItemDetails(item.GetParent(), item, language);
        }

        public override OperationalState GetOperationalState(Item item)
        {
            // A scenario with a parent is Ok; one whose parent lookup returns null is reported
            // Disabled.
            if (item.GetParent() != null)
            {
                return OperationalState.Ok;
            }
            else
            {
                return OperationalState.Disabled;
            }
        }


        /// <summary>
        /// Function to receive trigger events to trigger scenario
        /// </summary>
        /// <param name="message"></param>
        /// <param name="dest"></param>
        /// <param name="sender"></param>
        /// <returns></returns>
        private object TriggerReceiver(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            try
            {
                // Messages with no destination or aimed at another kind are ignored, and the
                // receiver returns null.
                if (dest != null && dest.Kind == _kind)
                {
                    string userName = "";
                    string userID = "";

                    // Get originating user if exists
                    if ((sender != null) && (sender.Kind == Kind.User))
                    {
                        userName = sender.ObjectIdString;
                        userID = userName;
                    }

                    // Data that is not a string becomes null and the message is dropped by the
                    // check below.
                    string command = message.Data as string;
                    // GetItem also refreshes the item's MapIconKey as a side effect.
                    Item scenario_item = GetItem(dest);


                    // Veriy if valid (item and command)
                    if (command != null && scenario_item != null)
                    {
                        // Only these two command strings act; any other string is ignored without
                        // logging.
                        if (command == "ACTIVATE_SCENARIO")
                        {
                            // With no user name the check runs without one; with a user name the
                            // sending user's rights are checked. A refused check throws
                            // NotAuthorizedMIPException, which is rethrown below, so the action
                            // that follows is skipped.
                            if (string.IsNullOrEmpty(userName))
                            {
                                SecurityAccess.CheckPermission(scenario_item, command);
                            }
                            else
                            {
                                SecurityAccess.CheckPermission(scenario_item, command, userName);
                            }

                            // Records the activation as coming from the map, with the sender's ID,
                            // or an empty string when no user was found.
                            SmartRCControllerConfiguration.Instance(_BackGroundPlugin).ActivateScenario(scenario_item, SmartRCControllerConfiguration.ScenarioActivator.Map, userID, String.Empty);
                        }
                        if (command == "RESET_SCENARIO")
                        {
                            if (string.IsNullOrEmpty(userName))
                            {
                                SecurityAccess.CheckPermission(scenario_item, command);
                            }
                            else
                            {
                                SecurityAccess.CheckPermission(scenario_item, command, userName);
                            }

                            SmartRCControllerConfiguration.Instance(_BackGroundPlugin).ResetScenario(scenario_item, userID);

                        }
                    }
                }
            }
            catch (NotAuthorizedMIPException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in Activate Scenario received: " + ex.Message);
            }

            return null;
        }
        /// <summary>
        /// Main controller manager handed over through SetMainManager.
        /// </summary>
        SmartRCMainController_Manager _DeviceManager = null;

        /// <summary>
        /// Save DeviceManager object (from MainPlugin)
        /// </summary>
        /// <param name="deviceManager"></param>
        internal void SetMainManager(SmartRCMainController_Manager deviceManager)
        {
            this._DeviceManager = deviceManager;
        }

        /// <summary>
        /// Create a scenario for the configuration and update the configuration
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="suggestedFQID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Item CreateItem(Item parentItem, FQID suggestedFQID, string name)
        {
            // The new item becomes CurrentItem, is stored under the plugin ID and then registered
            // with SecurityAccess so permissions can apply to it.
            CurrentItem = new Scenario_Item(suggestedFQID, name, parentItem);


            VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, CurrentItem);
            VideoOS.Platform.Util.SecurityAccess.RegisterItem(CurrentItem);

            return CurrentItem;
        }

        /// <summary>
        /// Update the saved configuration
        /// </summary>
        /// <param name="item"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        internal Item UpdateItem(Item item, string name)
        {
            item.Name = name;
            // Permissions are rebuilt for the ACTIVATE_SCENARIO command only, and outside the try,
            // so a failure here escapes to the caller.
            SecurityAccess.BuildPermissionList(new List<Item>() { item }, "ACTIVATE_SCENARIO");

            // A failure while saving, registering or refreshing is swallowed; the item is still
            // returned carrying the new name.
            try
            {
                VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                VideoOS.Platform.Util.SecurityAccess.RegisterItem(item);

                // Asks clients to refresh the tree for the main controller kind so the renamed
                // scenario shows up there.
                EnvironmentManager.Instance.SendMessage(
                    new VideoOS.Platform.Messaging.Message(MessageId.System.ApplicationRefreshTreeViewCommand)
                    {
                        Data = SmartRCControllerDefinition.SmartRCMainControllerKind
                    });
            }
            catch (Exception) { }

            return item;
        }

        /// <summary>
        /// Delete item and remove it from configuration
        /// </summary>
        /// <param name="item"></param>
        public override void DeleteItem(Item item)
        {
            // A null item is ignored; otherwise configuration removal and security unregistration
            // happen together.
            if (item != null)
            {
                VideoOS.Platform.Configuration.Instance.DeleteItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, item);
                VideoOS.Platform.Util.SecurityAccess.UnregisterItem(item);
            }
        }

        /// <summary>
        /// Returns a list of items based on the set config
        /// </summary>
        /// <returns></returns>
        public override List<Item> GetItems()
        {
            // A null parent asks for every stored item of this kind, whatever its parent.
            List<Item> list = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, null, _kind);
            foreach (Item item in list)
            {
                if (item != null)
                {
                    // An exception for one item leaves that item's icon as it was and moves on to
                    // the next.
                    try
                    {
                        ScenarioView sv = SmartRCControllerConfiguration.Instance(_BackGroundPlugin).GetScenarioViewFromItem(item);
                        if (sv != null)
                        {
                            item.MapIconKey = sv.GetAvailableNormalIcon();
                        }
                    }
                    catch (Exception) { }
                }
            }
            // Sorts by name with culture-aware string.Compare, for example "Alarm" before
            // "Backup"; null names sort first.
            list.Sort(delegate (Item x, Item y) { return string.Compare(x.Name, y.Name); });

            return list;
        }

        /// <summary>
        /// Returns a list of items based from set config depending on given parrent item
        /// </summary>
        /// <param name="parentItem"></param>
        /// <returns></returns>
        public override List<Item> GetItems(Item parentItem)
        {
            // Unlike the parameterless overload, this one leaves MapIconKey as stored.
            List<Item> list = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SmartRCControllerDefinition.SmartRCControllerPluginID, parentItem, _kind);
            list.Sort(delegate (Item x, Item y) { return string.Compare(x.Name, y.Name); });

            return list;
        }

        /// <summary>
        /// Get scenario item depending on FQID
        /// </summary>
        /// <param name="fqid"></param>
        /// <returns></returns>
        public override Item GetItem(FQID fqid)
        {
            // Looked up by ObjectId within this kind; fqid is used before the try, so a null fqid
            // throws to the caller.
            Item fndItem = VideoOS.Platform.Configuration.Instance.GetItemConfiguration(SmartRCControllerDefinition.SmartRCControllerPluginID, _kind, fqid.ObjectId);
            try
            {
                if (fndItem != null)
                {
                    ScenarioView sv = SmartRCControllerConfiguration.Instance(_BackGroundPlugin).GetScenarioViewFromItem(fndItem);
                    if (sv != null)
                    {
                        // Failure to resolve the scenario view or its icon is swallowed, and the
                        // item is returned with its stored icon.
                        fndItem.MapIconKey = sv.GetAvailableNormalIcon();
                    }
                }
            }
            catch (Exception) { }
            return fndItem;
        }


    }
}
