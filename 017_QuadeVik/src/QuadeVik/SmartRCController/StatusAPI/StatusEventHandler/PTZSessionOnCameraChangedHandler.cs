/*
 * Handler signature taking a sender and a PTZSessionOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void PTZSessionOnCameraChangedHandler( object sender, PTZSessionOnCameraChangedEvent e );
}
