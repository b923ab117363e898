/*
 * Declares eight status-change callback signatures. Each takes the sender and a dedicated event
 * object, covering camera errors, live requests, motion, PTZ sessions, recording and start state,
 * outputs and recording servers.
 */
namespace BellaLix.Plugin.Map.StatusApi.StatusEventHandler
{
    public delegate void ErrorStatusOnCameraChangedHandler(object sender, ErrorStatusOnCameraChangedEvent e);
    public delegate void LiveRequestOnCameraChangedHandler(object sender, LiveRequestOnCameraChangedEvent e);
    public delegate void MotionStatusOnCameraChangedHandler(object sender, MotionStatusOnCameraChangedEvent e);
    /// <summary>
    /// This delegate and the recording-server one below are named for something other than a
    /// camera.
    /// </summary>
    public delegate void OutputStatusChangedHandler(object sender, OutputStatusChangedEvent e);
    public delegate void PTZSessionOnCameraChangedHandler(object sender, PTZSessionOnCameraChangedEvent e);
    public delegate void RecordingServerStatusChangedHandler(object sender, RecordingServerStatusChangedEvent e);
    public delegate void RecordingStatusOnCameraChangedHandler(object sender, RecordingStatusOnCameraChangedEvent e);
    public delegate void StartedStatusOnCameraChangedHandler(object sender, StartedStatusOnCameraChangedEvent e);
}
