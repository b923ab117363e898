// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of SmartClient.SetCameraInViewCommand: the camera to show in the view item at Index.</summary>
    public class SetCameraInViewCommandData
    {
        public int Index { get; set; }
        public FQID CameraFQID { get; set; }
    }
}
