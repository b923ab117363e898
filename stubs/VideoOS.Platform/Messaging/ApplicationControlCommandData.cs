// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The commands of MessageId.SmartClient.ApplicationControlCommand.</summary>
    public static class ApplicationControlCommandData
    {
        public const string EnterFullScreen = "EnterFullScreen";
        public const string ExitFullScreen = "ExitFullScreen";
        public const string ToggleFullScreenMode = "ToggleFullScreenMode";
        public const string ShowSidePanel = "ShowSidePanel";
        public const string HideSidePanel = "HideSidePanel";
        public const string Maximize = "Maximize";
        public const string Restore = "Restore";
        public const string Close = "Close";
        public const string BringToFront = "BringToFront";
        public const string ApplyPrivacyMask = "ApplyPrivacyMask";
        public const string LiftPrivacyMask = "LiftPrivacyMask";
        public const string TogglePrivacyMask = "TogglePrivacyMask";
    }
}
