/*
 * Handler signature taking a sender and a RecordingServerStatusChangedEvent argument.
 */
namespace QuadeVik.SmartRCController.StatusAPI.StatusEventHandler
{
    public delegate void RecordingServerStatusChangedHandler( object sender, RecordingServerStatusChangedEvent e );
}
