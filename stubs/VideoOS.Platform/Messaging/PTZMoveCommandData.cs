// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The directions of MessageId.Control.PTZMoveCommand (sent to a camera).</summary>
    public static class PTZMoveCommandData
    {
        public const string Up = "Up";
        public const string UpRight = "UpRight";
        public const string Right = "Right";
        public const string DownRight = "DownRight";
        public const string Down = "Down";
        public const string DownLeft = "DownLeft";
        public const string Left = "Left";
        public const string UpLeft = "UpLeft";
        public const string ZoomIn = "ZoomIn";
        public const string ZoomOut = "ZoomOut";
    }
}
