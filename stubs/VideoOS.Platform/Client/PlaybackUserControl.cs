// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>The playback time line: a time span with a from/to selection over the cameras set.</summary>
    public class PlaybackUserControl : UserControl
    {
        private List<FQID> _cameras = new List<FQID>();

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan TimeSpan { get; set; }
        public DateTime SelectionFromTime { get; set; }
        public DateTime SelectionToTime { get; set; }
        public bool ShowTallUserControl { get; set; }
        public bool ShowTimeSpanControl { get; set; }

        public void Init(FQID playbackControllerFQID)
        {
            PlaybackControllerFQID = playbackControllerFQID;
        }

        public FQID PlaybackControllerFQID { get; private set; }

        public void SetCameras(List<FQID> cameras)
        {
            _cameras = new List<FQID>(cameras ?? new List<FQID>());
        }

        public void Close()
        {
        }
    }
}
