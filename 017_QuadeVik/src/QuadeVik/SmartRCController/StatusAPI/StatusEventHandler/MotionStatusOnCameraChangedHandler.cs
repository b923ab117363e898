/*
 * Handler signature taking a sender and a MotionStatusOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void MotionStatusOnCameraChangedHandler( object sender, MotionStatusOnCameraChangedEvent e );
}
