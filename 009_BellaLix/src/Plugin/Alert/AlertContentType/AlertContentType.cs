namespace BellaLix.Plugin.Alert.AlertContentType
{
    /// <summary>
    /// What the alarm list, the pop-up and the alarm view item's manager pass as the handle type
    /// of an alarm: 0 handle, 1 keep open (in progress), 2 delete, 3 comment.
    /// </summary>
    public static class AlertContentType
    {
        public const int HANDLED_EVENT = 0;
        public const int IN_PROGRESS_EVENT = 1;
        public const int DELETE_EVENT = 2;
        public const int ALERT_COMMENT_EVENT = 3;
    }
}
