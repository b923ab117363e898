/*
 * Represents a camera placed on the map as a map object. It holds the camera's platform item, an
 * orientation, and flags for connection, recording, live request, PTZ session and motion. The
 * constructor marks the camera connected. Every other flag starts false and the platform item
 * starts null, and callers update them through plain properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    /// <summary>
    /// Summary description for MapCamera.
    /// </summary>
    public class MapCamera : MapObjectItem
    {
        private VideoOS.Platform.Item cameraObject;
        private int orientation;
        private bool connected;
        private bool isRecording = false;
        private bool isLiveRequest = false;
        private bool ptzSessionStarted = false;
        private bool motionStarted = false;
        /// <summary>
        /// Takes position before size, but hands size before position to the base constructor.
        /// </summary>
        public MapCamera(Guid cam, float posX, float posY, Size size, int orient, string iconImagePath, string iconImagePath_inactive) : base(cam, size, posX, posY, iconImagePath, iconImagePath_inactive)
        {
            orientation = orient;
            connected = true;
        }

        /// <summary>
        /// Has no field of its own; it returns MapItemObjectId from the base item.
        /// </summary>
        public Guid CameraId
        {
            get { return MapItemObjectId; }
        }

        public VideoOS.Platform.Item CameraObject
        {
            get { return cameraObject; }
            set { cameraObject = value; }
        }

        public int Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public bool Connected
        {
            get { return connected; }
            set { connected = value; }
        }

        public bool IsRecording
        {
            get => isRecording;
            set => isRecording = value;
        }

        public bool IsLiveRequest
        {
            get => isLiveRequest;
            set => isLiveRequest = value;
        }

        public bool PtzSessionStarted
        {
            get => ptzSessionStarted;
            set => ptzSessionStarted = value;
        }

        public bool MotionStarted
        {
            get => motionStarted;
            set => motionStarted = value;
        }
    }
}
