/*
 * Supplies the rule actions for abstract items and carries them out. GetActionDefinitions offers
 * three actions, each limited to items of SmartAbstractItemKind, and ExecuteAction matches the
 * incoming action id against the same three ids. Each match resolves every FQID to a configuration
 * Item and hands it to the AbstractItemDeviceConfiguration singleton. Activate and deactivate call
 * TriggerOutput with true or false, and trigger calls TriggerOutputForSpecifiedTime, each passing
 * "rule". Failures are caught and logged rather than passed back to the caller.
 */
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.RuleAction;

namespace QuadeVik.AbstractItem
{
    public class OutputActionManager : ActionManager
    {
        /// <summary>
        /// Each id ties one definition in GetActionDefinitions to its branch in ExecuteAction, so
        /// both sides use the same field; a rule that refers to an id matching none of them runs no
        /// branch.
        /// </summary>
        private Guid ActivateItemActionId = new Guid("17B53A0B-71A6-43D6-920A-3B1E3CE52ECC");
        private Guid DeactivateItemActionId = new Guid("876C746E-E63D-4D3D-9C65-943A45C760D9");
        private Guid TriggerItemActionId = new Guid("3F41A32C-771C-408A-AB52-654B52971279");
        private List<IIODevice> ioDeviceList = new List<IIODevice>();

        public List<IIODevice> IODeviceList
        {
            set
            {
                this.ioDeviceList = value;
            }
        }
        #region ActionManager Members

        /// <summary>
        /// A new collection is built on every call. ItemKinds restricts the item choice to abstract
        /// items, and {0} in DescriptionText is the placeholder for the chosen item.
        /// </summary>
        public override Collection<ActionDefinition> GetActionDefinitions()
        {
            return new Collection<ActionDefinition>
            {
                new ActionDefinition
                {
                    Id = ActivateItemActionId,
                    Name = "Abstract item to active state",
                    SelectionText = "<Abstract Item> to active state",
                    DescriptionText = "Activate {0}",
                    ActionItemKind = new ActionElement
                    {
                        DefaultText = "Abstract Item",
                        ItemKinds = new Collection<Guid>{AbstractItemDeviceDefinition.SmartAbstractItemKind
                        }
                    }
                },
                new ActionDefinition
                {
                    Id = DeactivateItemActionId,
                    Name = "Abstract item to inactive state",
                    SelectionText = "<Abstract Item> to inactive state",
                    DescriptionText = "Deactivate {0}",
                    ActionItemKind = new ActionElement
                    {
                        DefaultText = "Abstract Item",
                        ItemKinds = new Collection<Guid>{AbstractItemDeviceDefinition.SmartAbstractItemKind
                        }
                    }
                },
                new ActionDefinition
                {
                    Id = TriggerItemActionId,
                    Name = "Abstract item to active state for predefined time",
                    SelectionText = "<Abstract Item> to active state for predefined time",
                    DescriptionText = "Trigger {0} for defined time",
                    ActionItemKind = new ActionElement
                    {
                        DefaultText = "Abstract Item",
                        ItemKinds = new Collection<Guid>{AbstractItemDeviceDefinition.SmartAbstractItemKind
                        }
                    }
                },
            };
        }

        /// <summary>
        /// An action id that matches none of the three does nothing; a null actionItems logs and
        /// returns; an empty collection simply runs no loop iterations.
        /// </summary>
        public override void ExecuteAction(Guid actionId, Collection<FQID> actionItems, BaseEvent sourceEvent)
        {

            if (actionId == ActivateItemActionId)
            {
                // The outer try logs failures raised outside the per-item try, such as while
                // enumerating actionItems, using the exception message.
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action Abstract Item active received!", false);
                    // Null is checked first because foreach over null would throw, and the outer
                    // catch would only log a generic message.
                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during activating of Abstract Item actionItems are empty!", false);
                        return;
                    }
                    foreach (FQID fqid in actionItems)
                    {
                        // The per-item try keeps one failure from stopping the rest: with three
                        // items where the second throws, the first and third are still handled,
                        // and the failing FQID is logged.
                        try
                        {
                            // GetItem resolves the FQID to its configured item; a null result is
                            // skipped without logging.
                            Item item = VideoOS.Platform.Configuration.Instance.GetItem(fqid);
                            if (item != null)
                            {
                                // true requests the active state; the same "rule" string is passed
                                // in all three branches.
                                AbstractItemDeviceConfiguration.Instance().TriggerOutput(item, true, "rule");
                            }
                        }
                        catch (Exception)
                        {
                            Logging.Logging.getLoggingInstance().printOut("Exception during activating of Abstract item with fqid: " + fqid.ToString(), false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Logging.getLoggingInstance().printOut("Exception during activating of Abstract item " + e.Message, false);
                }
            }
            else if (actionId == DeactivateItemActionId)
            {
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action Abstract deactivate received!", false);

                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during deactivating Abstract item actionItems are empty!", false);
                        return;
                    }
                    foreach (FQID fqid in actionItems)
                    {
                        try
                        {
                            Item item = VideoOS.Platform.Configuration.Instance.GetItem(fqid);
                            if (item != null)
                            {
                                // false requests the inactive state; otherwise this branch mirrors
                                // the activate branch step for step.
                                AbstractItemDeviceConfiguration.Instance().TriggerOutput(item, false, "rule");
                            }
                        }
                        catch (Exception)
                        {
                            Logging.Logging.getLoggingInstance().printOut("Exception during deactivating Abstract item with fqid: " + fqid.ToString(), false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Logging.getLoggingInstance().printOut("Exception during deactivating of Abstract item " + e.Message, false);
                }
            }
            else if ((actionId == TriggerItemActionId))
            {
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action Trigger Abstract item received!", false);

                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during Trigger Abstract item actionItems are empty!", false);
                        return;
                    }
                    foreach (FQID fqid in actionItems)
                    {
                        try
                        {
                            Item item = VideoOS.Platform.Configuration.Instance.GetItem(fqid);
                            if (item != null)
                            {
                                AbstractItemDeviceConfiguration.Instance().TriggerOutputForSpecifiedTime(item, "rule");
                            }
                        }
                        catch (Exception)
                        {
                            Logging.Logging.getLoggingInstance().printOut("Exception during deactivating Abstract item with fqid: " + fqid.ToString(), false);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Logging.getLoggingInstance().printOut("Exception during deactivating of Abstract item " + e.Message, false);
                }
            }
        }

        #endregion
    }
}
