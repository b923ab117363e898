/*
 * Plain data holder for one camera shown in a view. It holds the camera's name and id, stream,
 * audio flag, PTZ position, label and display slot. It also holds playback settings such as play
 * time, loop seconds and play/pause mode. Every property stores and returns its value without
 * checks.
 */
using System;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class CameraViewer
    {
        /// <summary>
        /// Sets every field except Label and DisplayIndex, which stay null and -1 until assigned.
        /// The loopSeconds array is stored by reference, so the caller and this object share it,
        /// and a null argument replaces the two-element default.
        /// </summary>
        public CameraViewer(string name, string id, bool hasAudio, string streamId, string ptzPosition, bool isFikeCamera, bool isIndependantPlayback,
            string loopText, DateTime playTime, int[] loopSeconds, int playPauseMode, string alarmId, bool keepAspectRation)
        {
            _name = name;
            _id = id;
            _hasAudio = hasAudio;
            _StreamId = streamId;
            _isFikeCamera = isFikeCamera;
            _IsIndependantPlayback = isIndependantPlayback;
            _PlayTime = playTime;
            _LoopSeconds = loopSeconds;
            this.loopText = loopText;
            _PlayPauseMode = playPauseMode;
            _AlarmId = alarmId;
            _PtzPosition = ptzPosition;
            _keepAspectRation = keepAspectRation;
        }

        private string _name;
        private string _id;
        private string _StreamId;
        private CameraLabel _Label;
        /// <summary>
        /// Initializers on fields the constructor assigns, such as these flags, _PlayTime and
        /// _PlayPauseMode, are always overwritten by its arguments.
        /// </summary>
        private bool _isFikeCamera = false;
        private bool _hasAudio = false;
        private bool _keepAspectRation = true;

        public string Name { get { return _name; } set { _name = value; } }
        public string Id { get { return _id; } set { _id = value; } }
        public bool HasAudio { get { return _hasAudio; } set { _hasAudio = value; } }
        public CameraLabel Label { get { return _Label;} set { _Label = value;} }
        public string StreamId { get { return _StreamId;} set { _StreamId = value; } }
        public bool IsFikeCamera { get { return _isFikeCamera;} set { _isFikeCamera = value; } }

        private int displayIndex = -1;
        public int DisplayIndex { 
            get { return displayIndex; } 
            set { displayIndex = value; } 
        }

        private bool _IsIndependantPlayback = false;
        public bool IsIndependantPlayback { get => _IsIndependantPlayback; set => _IsIndependantPlayback = value; }

        private DateTime _PlayTime = DateTime.MinValue;
        public DateTime PlayTime { get => _PlayTime; set => _PlayTime = value; }

        private int[] _LoopSeconds = new int[2];
        public int[] LoopSeconds { get => _LoopSeconds; set => _LoopSeconds = value; }

        private string loopText = "";
        public string LoopText { get => loopText; set => loopText = value; }

        private string _PtzPosition = string.Empty;
        public string PtzPosition { get => _PtzPosition; set => _PtzPosition = value; }

        public bool KeepAspectRation { get => _keepAspectRation; set => _keepAspectRation = value; }

        private int _PlayPauseMode = 1;
        public int PlayPauseMode { get => _PlayPauseMode; set => _PlayPauseMode = value; }

        private string _AlarmId = string.Empty;
        public string AlarmId { get => _AlarmId; set => _AlarmId = value; }
    }
}
