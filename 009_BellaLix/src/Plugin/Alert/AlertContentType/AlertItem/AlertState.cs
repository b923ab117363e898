namespace BellaLix.Plugin.Alert.AlertContentType.AlertItem
{
    /// <summary>
    /// The state the alarm list asks for; the value is the handle type it passes on (see
    /// AlertContentType).
    /// </summary>
    public enum AlertState
    {
        Handled = 0,
        Unhandled = 1,
        Removed = 2
    }
}
