/*
 * Data object for one playback command to a client: cameras to show and to search, the action,
 * seek time, speed, timeline span, a sequence number, and class and color filters. By default it
 * plays at speed 1.0 over 120 minutes with sequence 0, and every list starts empty rather than
 * null.
 */
using System;
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.RestServer
{
    public class PlaybackSessionDirective
    {
        public string ClientId { get; set; }
        public System.Collections.Generic.List<string> CameraIds { get; set; } = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> SearchCameraIds { get; set; } = new System.Collections.Generic.List<string>();
        public string Action { get; set; } = "play";
        public string SeekTimeUtc { get; set; }
        public double Speed { get; set; } = 1.0;
        public int TimelineSpanMinutes { get; set; } = 120;
        public long CommandSeq { get; set; } = 0;

        public System.Collections.Generic.List<string> AllowedClasses { get; set; } = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> AllowedColors { get; set; } = new System.Collections.Generic.List<string>();
    }
}
