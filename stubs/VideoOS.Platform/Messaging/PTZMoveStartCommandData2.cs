// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    public class PTZMoveStartCommandData2
    {
        public double Pan { get; set; }
        public double PanSpeed { get; set; }
        public double Tilt { get; set; }
        public double TiltSpeed { get; set; }
    }
}
