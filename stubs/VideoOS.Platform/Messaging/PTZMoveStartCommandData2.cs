// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of Control.PTZMoveStartCommand: a direction of -1, 0 or 1 and a speed of 0 to 1 for each axis.</summary>
    public class PTZMoveStartCommandData2
    {
        public double Pan { get; set; }
        public double PanSpeed { get; set; }
        public double Tilt { get; set; }
        public double TiltSpeed { get; set; }
        public double Zoom { get; set; }
        public double ZoomSpeed { get; set; }
    }
}
