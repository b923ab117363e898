/*
 * Signature for callbacks that take the sender and a ResponseEvent.
 */
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display
{
    public delegate void ResponseEventHandler(object sender, ResponseEvent e);
}
