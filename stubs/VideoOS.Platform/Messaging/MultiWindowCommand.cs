// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The window commands of MultiWindowCommandData.</summary>
    public static class MultiWindowCommand
    {
        public const string OpenFullScreenWindow = "OpenFullScreenWindow";
        public const string OpenFloatingWindow = "OpenFloatingWindow";
        public const string SetViewInWindow = "SetViewInWindow";
        public const string CloseSelectedWindow = "CloseSelectedWindow";
        public const string CloseAllWindows = "CloseAllWindows";
    }
}
