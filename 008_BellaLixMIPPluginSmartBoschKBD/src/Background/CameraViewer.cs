/*
 * Holds one camera's viewer data: its name, id, stream id, audio flag, IsFikeCamera flag, a
 * CameraLabel and a display index. Each value has a plain get/set property that stores whatever it
 * is given, with no checks.
 */
namespace BellaLix.MIPPlugin.SmartBoschKBD.Background
{
    public class CameraViewer
    {

        string _name;
        string _id;
        string _StreamId;

        /// <summary>
        /// The constructor does not set this, so Label stays null until a caller assigns it.
        /// </summary>
        CameraLabel _Label;

        bool _isFikeCamera = false;

        bool _hasAudio = false;

        /// <summary>
        /// Starts at -1 and the constructor leaves it there, so DisplayIndex reads -1 until
        /// something sets it.
        /// </summary>
        int displayIndex = -1;
        /// <summary>
        /// Copies the five arguments straight into fields without checking for null or empty
        /// strings. Label and DisplayIndex keep their defaults.
        /// </summary>
        public CameraViewer(string name, string id, bool hasAudio, string streamId, bool isFikeCamera)
        {
            _name = name;
            _id = id;
            _hasAudio = hasAudio;
            _StreamId = streamId;
            _isFikeCamera = isFikeCamera;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public bool HasAudio
        {
            get
            {
                return _hasAudio;
            }
            set
            {
                _hasAudio = value;
            }
        }

        public CameraLabel Label
        {
            get
            {
                return _Label;
            }
            set
            {
                _Label = value;
            }
        }

        public string StreamId
        {
            get
            {
                return _StreamId;
            }

            set
            {
                _StreamId = value;
            }
        }

        public bool IsFikeCamera
        {
            get
            {
                return _isFikeCamera;
            }

            set
            {
                _isFikeCamera = value;
            }
        }
        public int DisplayIndex
        {
            get
            {
                return displayIndex;
            }

            set
            {
                displayIndex = value;
            }
        }
    }
}
