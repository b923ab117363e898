/*
 * Publishes three scenario rule actions and routes their execution to the
 * SmartRCControllerConfiguration reached through the background plugin. GetActionDefinitions
 * announces each action under a fixed Guid. ExecuteAction handles the single-list activate and
 * reset actions. ExecuteAction2 handles dynamic activation, which takes cameras as its first item
 * list and scenarios as its second. Each handler resolves FQIDs to configuration Items and skips
 * those that come back null. It logs failures instead of throwing them, so one failing scenario
 * does not stop the remaining ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Logging;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.RuleAction;

namespace QuadeVik.SmartRCController
{
    /// <summary>
    /// Rule Action Manager Class for Smart RC Controller
    /// </summary>
    public class SmartRCControllerActionManager : ActionManager
    {
        /// <summary>
        /// Set once by the constructor and passed to every SmartRCControllerConfiguration.Instance
        /// call in this class.
        /// </summary>
        private QuadeVik.SmartRCController.Background.SmartRCControllerBackgroundPlugin _BackGroundPlugin = null;

        /// <summary>
        /// The Execute methods compare the incoming actionId against these same fields that
        /// GetActionDefinitions publishes, so both sides always agree.
        /// </summary>
        private Guid ActivateScenarioId = new Guid("17286DB2-882A-431A-A5B7-CD76BA830DA5");
        private Guid DeactivateScenarioId = new Guid("29494390-C8C8-4E0A-8331-1BB65FE27BEB");
        /// <summary>
        /// Tested only in ExecuteAction2, matching its definition, which has a second item element.
        /// </summary>
        private Guid ActivateDynamicScenarioId = new Guid("FA286DB2-C8C8-431A-A5B7-CD76BA830DA5");

        public SmartRCControllerActionManager(QuadeVik.SmartRCController.Background.SmartRCControllerBackgroundPlugin backGroundPlugin)
        {
            this._BackGroundPlugin = backGroundPlugin;
        }

        /// <summary>
        /// Each action meta information is defined in the action definition.
        /// </summary>
        /// <returns>list of action definitions supported by this type</returns>
        public override Collection<ActionDefinition> GetActionDefinitions()
        {  
            // Builds a new collection on each call. ItemKinds limits the selectable items to
            // scenarios (SmartRCScenarioKind) or cameras (Kind.Camera). The dynamic action has two
            // elements: cameras first, then the scenario.
            return new Collection<ActionDefinition> { 
            new ActionDefinition { Id = ActivateScenarioId, 
                                   Name = "Activate Scenario",
                                   SelectionText = "Activate <Scenario>",
                                   DescriptionText = "Activate {0}",
                                   ActionItemKind = new ActionElement
                                    { DefaultText = "Scenario", 
                                      ItemKinds = new Collection<Guid>{SmartRCControllerDefinition.SmartRCScenarioKind} //only Scenario are selectable
                                    }
                                  },
            new ActionDefinition { Id = ActivateDynamicScenarioId, 
                                   Name = "Activate dynamic Scenario",
                                   SelectionText = "Activate dynamic <Scenario>",
                                   DescriptionText = "Activate {0} by inserting (max. 4) Cameras into the dynamic Viewpoints of the Scenario {1}",
                                   ActionItemKind = new ActionElement
                                    { DefaultText = "Camera(s)", 
                                      ItemKinds = new Collection<Guid>{Kind.Camera} //only cameras shoud be selectable for dyn viewpoints
                                    },
                                   ActionItemKind2 = new ActionElement
                                    { DefaultText = "Scenario", 
                                      ItemKinds = new Collection<Guid>{SmartRCControllerDefinition.SmartRCScenarioKind} //only Scenario are selectable 
                                    }
                                  },   
            new ActionDefinition { Id = DeactivateScenarioId, 
                                   Name = "Reset Scenario",
                                   SelectionText = "Reset <Scenario>",
                                   DescriptionText = "Reset {0}",
                                   ActionItemKind = new ActionElement
                                    { DefaultText = "Scenario", 
                                      ItemKinds = new Collection<Guid>{SmartRCControllerDefinition.SmartRCScenarioKind}
                                    }
                                  }
                                };
        }

        /// <summary>
        /// Execute a specific action. Action settings are retrieved through the BaseAction.
        /// </summary>
        /// <param name="actionId">unique action ID of the specific action to be executed</param>
        /// <param name="actionItems">target action items to execute the action</param>
        /// <param name="sourceEvent">original event source that triggered the rule logic</param>
        public override void ExecuteAction(Guid actionId, Collection<FQID> actionItems, BaseEvent sourceEvent)
        {
            //Action to activate a Scenario selcted via the Scenario Selector
            if (actionId == ActivateScenarioId)
            {
                // The outer catch covers failures outside the per-item handling, such as the null
                // check or enumerating the list, and logs only the exception message.
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action activate Scenario received!", false);
                    // A null list ends the call after logging. An empty list simply runs no
                    // iterations.
                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during activating the scenario -> ScenarioItems are empty!", false);
                        return;
                    }
                    foreach (FQID item in actionItems)
                    {
                        try
                        {
                            // A null lookup result is skipped without any log entry.
                            VideoOS.Platform.Item scenarioItem = VideoOS.Platform.Configuration.Instance.GetItem(item);
                            // A plain activation passes an empty fourth argument,
                            // default(DateTime) and a null camera list. The dynamic path instead
                            // passes the scenario name, DateTime.Now and the collected camera
                            // Guids.
                            string distributorIp = string.Empty;
                            if (scenarioItem != null)
                                Configuration.SmartRCControllerConfiguration.Instance(this._BackGroundPlugin).ActivateScenario(scenarioItem, SmartRCControllerConfiguration.ScenarioActivator.Rule, string.Empty, distributorIp, default(DateTime), null);
                        }
                        catch (Exception)
                        {
                            // Logs the failing FQID without the exception text and continues with
                            // the next scenario.
                            Logging.Logging.getLoggingInstance().printOut("Exception during activating the scenario -> ScenarioItem with fqid: " + item.ToString(), false);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logging.Logging.getLoggingInstance().printOut("Exception during activating the scenario -> " + exc.Message, false);
                }
            }

            // Action to reset the selected scenarios
            if (actionId == DeactivateScenarioId)
            {
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action reset Scenario received!", false); 
                    // Same null handling as activation: a null list is logged and ends the call.
                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during reset the scenario -> ScenarioItems are empty!", false);
                        return;
                    }
                    foreach (FQID item in actionItems)
                    {
                        try
                        {
                            // Each resolved scenario is reset with the fixed source string "rule".
                            // Unresolved items are skipped silently.
                            VideoOS.Platform.Item scenarioItem = VideoOS.Platform.Configuration.Instance.GetItem(item);
                            if (scenarioItem != null)
                                Configuration.SmartRCControllerConfiguration.Instance(this._BackGroundPlugin).ResetScenario(scenarioItem, "rule");
                        }
                        catch (Exception)
                        {
                            // Logs the failing FQID and moves on, so the other selected scenarios
                            // are still reset.
                            Logging.Logging.getLoggingInstance().printOut("Exception during reset of the scenario -> ScenarioItem with fqid: " + item.ToString(), false);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logging.Logging.getLoggingInstance().printOut("Exception during reset of the scenario -> " + exc.Message, false);
                }
            }
        }


        /// <summary>
        /// Execute a specific action with 2 action items. Action settings are retrieved through the BaseAction.
        /// </summary>
        /// <param name="actionId">unique action ID of the specific action to be executed</param>
        /// <param name="actionItems">target action items to execute the action</param>
        /// <param name="actionItems2">further items to execute the action, e.g. for visual effect with two action items</param>
        /// <param name="sourceEvent">original event source that triggered the rule logic</param>
        public override void ExecuteAction2(Guid actionId, Collection<FQID> actionItems, Collection<FQID> actionItems2, BaseEvent sourceEvent)
        {
            //Action to activate a Scenario via Actions with dynamic Viewpoints
            // actionItems (sequence=1) = 1-4 Cameras
            // actionItems2 (sequence=2) = Scenario
            if (actionId == ActivateDynamicScenarioId)
            {
                try
                {
                    Logging.Logging.getLoggingInstance().printOut("Rule Action activate dynamic Scenario received!", false);
                    // A null camera list ends the call. An empty one leaves cameraIDs empty, and
                    // the scenarios are still activated with that empty list.
                    if (actionItems == null)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Exception during activating the dynamic scenario -> ScenarioItems are empty!", false);
                        return;
                    }
                    // Collects the ObjectId of every camera that resolves; this method does not
                    // check the count. For example, with three cameras selected and one no longer
                    // resolving, two Guids are passed on.
                    List<Guid> cameraIDs = new List<Guid>();

                    foreach (FQID item in actionItems)
                    {
                        // There is no per-camera try here, so an exception while resolving a
                        // camera reaches the outer catch and no scenario is activated.
                        VideoOS.Platform.Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(item);
                        if (camItem != null)
                        {
                            cameraIDs.Add(camItem.FQID.ObjectId);
                        }
                    }

                    // Every scenario in the second list is activated with the same camera list.
                    // For example, two selected scenarios mean two ActivateScenario calls sharing
                    // cameraIDs.
                    foreach (FQID item2 in actionItems2)
                    {
                        try
                        {
                            VideoOS.Platform.Item scenarioItem = VideoOS.Platform.Configuration.Instance.GetItem(item2);
                            if (scenarioItem != null)
                            {
                                // The scenario's own name goes into the fourth argument, and the
                                // current time is passed along with it.
                                string scenarioName = scenarioItem.Name;
                                Configuration.SmartRCControllerConfiguration.Instance(_BackGroundPlugin).ActivateScenario(scenarioItem,
                                    SmartRCControllerConfiguration.ScenarioActivator.Rule, string.Empty, scenarioName, DateTime.Now, cameraIDs);
                            }
                        }
                        catch (Exception)
                        {
                            // Logs the scenario's FQID and continues with the next scenario in the
                            // second list.
                            Logging.Logging.getLoggingInstance().printOut("Exception during activating the scenario -> ScenarioItem with fqid: " + item2.ToString(), false);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Reached for failures outside the scenario loop, including any camera lookup
                    // error, and logs only the message.
                    Logging.Logging.getLoggingInstance().printOut("Exception during activating the scenario -> " + exc.Message, false);
                }
            }
        }


    }
}
