using BellaLix.MIPPlugin.SmartDisplayControl.Display.DisplayItems;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display
{
    /// <summary>
    /// Signature for handlers that receive a ResponseEvent.
    /// </summary>
    public delegate void ResponseEventHandler(object sender, ResponseEvent e);
}
