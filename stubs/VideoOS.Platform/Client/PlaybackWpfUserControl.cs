// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Client
{
    /// <summary>The client's playback time line (WPF) for a playback controller.</summary>
    public class PlaybackWpfUserControl : System.Windows.Controls.UserControl
    {
        public bool ShowTallUserControl { get; set; }
        public bool ShowSpeedControl { get; set; }
        public bool ShowTimeSpanControl { get; set; }
        public FQID PlaybackControllerFQID { get; private set; }
        public List<FQID> Cameras { get; private set; } = new List<FQID>();
        public DateTime SequenceStart { get; private set; }
        public DateTime SequenceEnd { get; private set; }

        public void Init(FQID playbackControllerFQID) { PlaybackControllerFQID = playbackControllerFQID; }
        public void Close() { }
        public void SetCameras(List<FQID> cameras) { Cameras = new List<FQID>(cameras); }
        public void SetSequence(DateTime start, DateTime end) { SequenceStart = start; SequenceEnd = end; }
    }
}
