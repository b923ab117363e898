/*
 * Defines the argument objects for device status changes that SystemStatusRequest raises. Each
 * pairs one Guid with one boolean, except the recording-server variant, which carries a platform
 * Item. The constructor copies the values in, and read-write properties expose them without
 * checks.
 */
using System;
using VideoOS.Platform;


namespace BellaLix.Plugin.Map.StatusApi.StatusEventHandler
{
    /// <summary>
    /// HasError mirrors CameraDeviceStatus.Error. fireNewCameraEventStatus raises this event for
    /// every camera status it receives, whether or not the value changed.
    /// </summary>
    public class ErrorStatusOnCameraChangedEvent : EventArgs
    {
        
        Guid camera;
        bool hasError;

        public ErrorStatusOnCameraChangedEvent(Guid camera, bool hasError)
        {

            this.camera = camera;
            this.hasError = hasError;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public bool HasError
        {
            get { return hasError; }
            set { hasError = value; }
        }

    }

    /// <summary>
    /// LiveRequested is true for LiveClientFeedRequested events and false for
    /// LiveClientFeedTerminated events.
    /// </summary>
    public class LiveRequestOnCameraChangedEvent : EventArgs
    {
        Guid camera;
        bool isLiveRequested;
        public LiveRequestOnCameraChangedEvent(Guid camera, bool liveRequested)
        {
            this.camera = camera;
            this.isLiveRequested = liveRequested;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public bool LiveRequested
        {
            get { return isLiveRequested; }
            set { isLiveRequested = value; }
        }
    }

    /// <summary>
    /// MotionStarted is true for MotionStarted events and false for MotionStopped events.
    /// </summary>
    public class MotionStatusOnCameraChangedEvent : EventArgs
    {
        Guid camera;
        bool motionStarted;
        public MotionStatusOnCameraChangedEvent(Guid camera, bool motionStarted)
        {
            this.camera = camera;
            this.motionStarted = motionStarted;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public bool MotionStarted
        {
            get { return motionStarted; }
            set { motionStarted = value; }
        }
    }

    /// <summary>
    /// Also used for input devices: inputStatusChanged delivers it with the input's id in OutputId.
    /// IsActivated is true for activation and false otherwise.
    /// </summary>
    public class OutputStatusChangedEvent : EventArgs
    {
        Guid output;
        bool isActivated;
        public OutputStatusChangedEvent(Guid output, bool activated)
        {
            this.output = output;
            this.isActivated = activated;
        }

        public System.Guid OutputId
        {
            get { return output; }
            set { output = value; }
        }

        public bool IsActivated
        {
            get { return isActivated; }
            set { isActivated = value; }
        }
    }

    /// <summary>
    /// PTZSessionStarted is true for a manual PTZ session start event and false for a stop event.
    /// </summary>
    public class PTZSessionOnCameraChangedEvent : EventArgs
    {
        Guid camera;
        bool isPTZSessionStarted;
        public PTZSessionOnCameraChangedEvent(Guid camera, bool isPTZStarted)
        {
            this.camera = camera;
            this.isPTZSessionStarted = isPTZStarted;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public bool PTZSessionStarted
        {
            get { return isPTZSessionStarted; }
            set { isPTZSessionStarted = value; }
        }
    }

    /// <summary>
    /// Identifies the server by its Item rather than by a Guid. The shown code creates it only with
    /// HasError true, when a recorder connection fails.
    /// </summary>
    public class RecordingServerStatusChangedEvent : EventArgs
    {
        Item recorder;
        bool hasError;
        public RecordingServerStatusChangedEvent(Item recorder, bool hasError)
        {
            this.recorder = recorder;
            this.hasError = hasError;
        }

        public VideoOS.Platform.Item RecordingServer
        {
            get { return recorder; }
            set { recorder = value; }
        }

        public bool HasError
        {
            get { return hasError; }
            set { hasError = value; }
        }
    }

    /// <summary>
    /// RecordingStatus mirrors CameraDeviceStatus.Recording for the camera named by CameraId.
    /// </summary>
    public class RecordingStatusOnCameraChangedEvent : EventArgs
    {
        Guid camera;
        bool recording;

        public RecordingStatusOnCameraChangedEvent(Guid camera, bool recording)
        {
            this.camera = camera;
            this.recording = recording;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }

        public bool RecordingStatus
        {
            get { return recording; }
            set { recording = value; }
        }

    }

    /// <summary>
    /// Carries the camera's Started flag from the status poll.
    /// </summary>
    public class StartedStatusOnCameraChangedEvent : EventArgs
    {
        Guid camera;
        bool isStarted;
        public StartedStatusOnCameraChangedEvent(Guid camera, bool started)
        {
            this.camera = camera;
            this.isStarted = started;
        }

        public System.Guid CameraId
        {
            get { return camera; }
            set { camera = value; }
        }


        public bool Started
        {
            get { return isStarted; }
            set { isStarted = value; }
        }
    }
}
