/*
 * Handler signature taking a sender and a RecordingStatusOnCameraChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void RecordingStatusOnCameraChangedHandler( object sender, RecordingStatusOnCameraChangedEvent e );
}
