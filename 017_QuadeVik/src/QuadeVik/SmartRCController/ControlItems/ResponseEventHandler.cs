/*
 * Signature for handlers receiving a sender and a ResponseEvent argument.
 */
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.ControlItems
{
    public delegate void ResponseEventHandler( object sender, ResponseEvent e );
}
