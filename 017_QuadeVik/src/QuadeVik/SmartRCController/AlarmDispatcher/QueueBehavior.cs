/*
 * Alarm queueing modes; Override is 0, so unset fields default to it.
 */
namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    public enum QueueBehavior
    {
        Override,
        PrioritizedQueued,
        PrioritizedQueueOverride,
        SimpleQueued,
        LIFOQueue
    }
}
