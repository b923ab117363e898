/*
 * Handler signature taking a sender and a StartedStatusOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void StartedStatusOnCameraChangedHandler( object sender, StartedStatusOnCameraChangedEvent e );
}
