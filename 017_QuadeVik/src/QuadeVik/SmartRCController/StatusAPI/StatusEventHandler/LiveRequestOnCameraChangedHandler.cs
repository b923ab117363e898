/*
 * Handler signature taking a sender and a LiveRequestOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void LiveRequestOnCameraChangedHandler( object sender, LiveRequestOnCameraChangedEvent e );
}
