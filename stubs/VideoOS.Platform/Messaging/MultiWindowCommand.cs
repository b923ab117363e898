// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The commands of a MultiWindowCommand message.</summary>
    public static class MultiWindowCommand
    {
        public const string OpenFullScreenWindow = "OpenFullScreenWindow";
        public const string SetViewInWindow = "SetViewInWindow";
        public const string OpenFloatingWindow = "OpenFloatingWindow";
        public const string CloseSelectedWindow = "CloseSelectedWindow";
        public const string CloseAllWindows = "CloseAllWindows";
    }
}
