/*
 * Handler signature taking a sender and an ErrorStatusOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void ErrorStatusOnCameraChangedHandler( object sender, ErrorStatusOnCameraChangedEvent e );
}
