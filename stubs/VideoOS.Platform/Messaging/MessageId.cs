// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Messaging
{
    /// <summary>The host's message ids the plug-ins name.</summary>
    public static class MessageId
    {
        public static class System
        {
            public const string ApplicationLoggedOffIndication = "System.ApplicationLoggedOffIndication";
            public const string ApplicationRefreshTreeViewCommand = "System.ApplicationRefreshTreeViewCommand";
            public const string LoginTokenChangedIndication = "System.LoginTokenChangedIndication";
            public const string ModeChangedIndication = "System.ModeChangedIndication";
            public const string ModeChangeCommand = "System.ModeChangeCommand";
            public const string SystemConfigurationChangedIndication = "System.SystemConfigurationChangedIndication";
        }

        public static class SmartClient
        {
            public const string GetCurrentPlaybackTimeRequest = "SmartClient.GetCurrentPlaybackTimeRequest";
            public const string MaximizeSelectedViewItemCommand = "SmartClient.MaximizeSelectedViewItemCommand";
            public const string MultiWindowCommand = "SmartClient.MultiWindowCommand";
            public const string PlaybackCommand = "SmartClient.PlaybackCommand";
            public const string PlaybackCurrentTimeIndication = "SmartClient.PlaybackCurrentTimeIndication";
            public const string SelectedCameraChangedIndication = "SmartClient.SelectedCameraChangedIndication";
            public const string SetCameraInViewCommand = "SmartClient.SetCameraInViewCommand";
            public const string SetSelectedViewItemCommand = "SmartClient.SetSelectedViewItemCommand";
            public const string ThemeChangedIndication = "SmartClient.ThemeChangedIndication";
            public const string ApplicationControlCommand = "SmartClient.ApplicationControlCommand";
            public const string SelectedViewChangedIndication = "SmartClient.SelectedViewChangedIndication";
            public const string SmartClientMessageCommand = "SmartClient.SmartClientMessageCommand";
        }

        public static class Control
        {
            public const string LensCommand = "Control.LensCommand";
            public const string PTZMoveCommand = "Control.PTZMoveCommand";
            public const string PTZMoveStartCommand = "Control.PTZMoveStartCommand";
            public const string PTZMoveStopCommand = "Control.PTZMoveStopCommand";
            public const string StartRecordingCommand = "Control.StartRecordingCommand";
            public const string StopRecordingCommand = "Control.StopRecordingCommand";
            public const string TriggerCommand = "Control.TriggerCommand";
        }

        public static class Server
        {
            public const string NewEventCommand = "Server.NewEventCommand";
            public const string NewEventIndication = "Server.NewEventIndication";
            public const string NewAlarmIndication = "Server.NewAlarmIndication";
            public const string ChangedAlarmIndication = "Server.ChangedAlarmIndication";
        }
    }
}
