/*
 * Handler signature taking a sender and an OutputStatusChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void OutputStatusChangedHandler( object sender, OutputStatusChangedEvent e );
}
