/*
 * Alarm dispatch modes; NONE_SLAVE is 0, the default, so reordering changes numeric values.
 */
namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    public enum DispatchTypeBehavior
    {
        NONE_SLAVE,
        ShiftToMonitor,
        ShiftToRow,
        ShareWithMonitors,
        ShareInSingleView,
        ShareWithMonitorsFixedSequence,
        ShiftToAssetServer
    }
}
