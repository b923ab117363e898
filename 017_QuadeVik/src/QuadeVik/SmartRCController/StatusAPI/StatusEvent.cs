using System;
using VideoOS.Platform;

namespace QuadeVik.SmartRCController.StatusAPI
{
    namespace StatusEventHandler
    {
        /// <summary>
        /// This class is responsible for dispathing the recording severs state change event.
        /// </summary>
        public class RecordingServerStatusChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire recording severs' state
            /// </summary>
            /// <param name="recorder">The recorder service item the state belongs to</param>
            /// <param name="hasError">Reports whether the recorder service encountered an error</param>
            public RecordingServerStatusChangedEvent(Item recorder, bool hasError)
            {
                // Null when fireServerConnectionFailedEventStatus is called without a recorder.
                this.recorder = recorder;
                // SystemStatusRequest raises this with true when a recorder connection fails.
                this.hasError = hasError;
            }

            private Item recorder;
            private bool hasError;

            /// <summary>
            /// to fetch current recorder service.
            /// </summary>
            public Item RecordingServer
            {
                // Setters are public, and every subscriber of one raise gets the same instance. A
                // handler that sets a property therefore changes what later handlers read. The
                // same holds for every event class in this file.
                get { return recorder; }
                set { recorder = value; }
            }
            /// <summary>
            /// Report whether error message available
            /// </summary>
            public bool HasError
            {
                get { return hasError; }
                set { hasError = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the cameras state change event 
        /// regarding error indication.
        /// </summary>
        public class ErrorStatusOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera gets an error or not
            /// </summary>
            /// <param name="camera">To send the camera GUID for event call</param>
            /// <param name="hasError">Report whether the camera connection successful or not</param>
            public ErrorStatusOnCameraChangedEvent(Guid camera, bool hasError)
            {
                this.camera = camera;
                // True when the status report had Error, ErrorNoConnection or ErrorNotLicensed
                // set, or when the camera's recording server lost its connection.
                this.hasError = hasError;
            }

            private Guid camera;
            private bool hasError;

            /// <summary>
            /// To fetch current camera GUID
            /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }
            /// <summary>
            /// Gets the status of camera connection. 
            /// True -> When camera not connected with the Server or not had a valid license attached to perform.
            /// False -> Camera connection success and able to perform all operations.
            /// </summary>
            public bool HasError
            {
                get { return hasError; }
                set { hasError = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the cameras state change event regarding
        /// recording 
        /// </summary>
        public class RecordingStatusOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera gets recording or not
            /// </summary>
            /// <param name="camera"> To send the camera GUID for event call</param>
            /// <param name="recording">Carry the information of camera recording or not</param>
            public RecordingStatusOnCameraChangedEvent(Guid camera, bool recording)
            {
                this.camera = camera;
                // Taken from the status report's Recording flag, and forced to false when the
                // recording server connection fails.
                this.recording = recording;
            }

            private Guid camera;
            private bool recording;
            /// <summary>
            ///  To fetch current camera GUID
            /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }
            /// <summary>
            /// Gets or sets whether the camera is recording.
            /// </summary>
            public bool RecordingStatus
            {
                get { return recording; }
                set { recording = value; }
            }
        }

        /// <summary>
        /// Camera Live and show status 
        /// </summary>
        public class LiveRequestOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera gets show or live
            /// </summary>
            /// <param name="camera"> To send the camera GUID for event call</param>
            /// <param name="liveRequested">Carry the information of camera Live or not</param>
            public LiveRequestOnCameraChangedEvent(Guid camera, bool liveRequested)
            {
                this.camera = camera;
                // True on LiveClientFeedRequested and false on LiveClientFeedTerminated. It is
                // also false when a cached request is cleared because the camera goes into error,
                // stops or loses its recorder.
                this.isLiveRequested = liveRequested;
            }

            private Guid camera;
            private bool isLiveRequested;
            /// <summary>
            ///  To fetch current camera GUID
            /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }
            /// <summary>
            /// Gets or sets the camera live request status.
            /// True -> Live
            /// False -> No Live request on the camera
            /// </summary>
            public bool LiveRequested
            {
                get { return isLiveRequested; }
                set { isLiveRequested = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the cameras state change event regarding
        /// live/Show feature 
        /// </summary>
        public class StartedStatusOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera gets show (started is true) or not (started is false)
            /// </summary>
            /// <param name="camera">To get the camera GUID</param>
            /// <param name="started">Gets to report whether the camera started to display the live 
            /// contents or not</param>
            public StartedStatusOnCameraChangedEvent(Guid camera, bool started)
            {
                this.camera = camera;
                // This carries the camera's Started flag from status reports, and false when its
                // recorder connection fails. Live-feed requests use LiveRequestOnCameraChangedEvent.
                this.isStarted = started;
            }

            private Guid camera;
            private bool isStarted;
            /// <summary>
            /// To fetch camera GUID
            /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }
            /// <summary>
            /// Gets status of the camera either at show or not.
            /// </summary>
            public bool Started
            {
                get { return isStarted; }
                set { isStarted = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the cameras PTZ session change event 
        /// regarding PTZ sessions
        /// </summary>
        public class PTZSessionOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera PTz Session either at start or stop
            /// </summary>
            /// <param name="camera">To get the camera GUID</param>
            /// <param name="isPTZStarted">To report at which status the PTZ event get</param>
            public PTZSessionOnCameraChangedEvent(Guid camera, bool isPTZStarted)
            {
                this.camera = camera;
                // True on PTZManualSessionStarted. False on PTZManualSessionStopped, or when the
                // recorder connection fails while a session was cached.
                this.isPTZSessionStarted = isPTZStarted;
            }

            private Guid camera;
            private bool isPTZSessionStarted;
           /// <summary>
           /// To fetch camera GUIF
           /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }
            /// <summary>
            /// Gets the status of the camera at PTZ session
            /// </summary>
            public bool PTZSessionStarted
            {
                get { return isPTZSessionStarted; }
                set { isPTZSessionStarted = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the cameras state change event regarding camera motion.
        /// </summary>
        public class MotionStatusOnCameraChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire camera motion status
            /// </summary>
            /// <param name="camera">To get the camera GUID</param>
            /// <param name="motionStarted">To report the camera motion status</param>
            public MotionStatusOnCameraChangedEvent(Guid camera, bool motionStarted)
            {
                this.camera = camera;
                // True on MotionStarted. False on MotionStopped, on error or stop, and on recorder
                // connection loss while motion was cached.
                this.motionStarted = motionStarted;
            }

            private Guid camera;
            private bool motionStarted;

            /// <summary>
            ///  To fetch camera GUID
            /// </summary>
            public Guid CameraId
            {
                get { return camera; }
                set { camera = value; }
            }

            /// <summary>
            /// Gets the motion status of the camera
            /// </summary>
            public bool MotionStarted
            {
                get { return motionStarted; }
                set { motionStarted = value; }
            }
        }

        /// <summary>
        /// This class is responsible for dispathing the output state change event.
        /// </summary>
        public class OutputStatusChangedEvent : EventArgs
        {
            /// <summary>
            /// Raised a event which to fire output change status either active or deacive
            /// </summary>
            /// <param name="camera">To get the output GUID</param>
            /// <param name="activated">To get the status of output</param>
            public OutputStatusChangedEvent(Guid camera, bool activated)
            {
                // Also used for inputs, so the camera parameter holds the input or output device
                // id, exposed as OutputId.
                this.camera = camera;
                // From status reports this is true only for IOState.Activated. From events it
                // follows the Activated and Deactivated event ids.
                this.isActivated = activated;
            }

            private Guid camera;
            private bool isActivated;
            /// <summary>
            /// To fetch output GUID
            /// </summary>
            public Guid OutputId
            {
                get { return camera; }
                set { camera = value; }
            }

            /// <summary>
            /// Gets the status of output response
            /// True -> Definded path activated with a specific command
            /// False -> Output path deactivted
            /// </summary>
            public bool IsActivated
            {
                get { return isActivated; }
                set { isActivated = value; }
            }
        }
    }
}
