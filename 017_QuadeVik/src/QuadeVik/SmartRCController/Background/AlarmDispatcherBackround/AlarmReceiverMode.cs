/*
 * Which alarms a receiver takes; ALL is 0 and therefore the default.
 */
namespace QuadeVik.SmartRCController.Background.AlarmDispatcherBackround
{
    public enum AlarmReceiverMode
    {
        ALL,
        ONLY_ASSIGNED_TO_ME
    }
}
