/*
 * Scenario queueing modes numbered from 0; ImmediateOverride is the default value.
 */
namespace QuadeVik.SmartRCController.AlarmScenarioController
{
    public enum ScenarioQueueBehavior
    {
        ImmediateOverride,
        OverrideIfHigherPriority,
        StrictPriorityQueue,
        SimpleQueue
    }
}
