namespace BellaLix.SmartAbstractItemOverlay.Client
{
    /// <summary>
    /// Overlay button whose actions sit in its context menu.
    /// </summary>
    public class ButtonContextMenu : System.Windows.Controls.Button
    {
    }
}
