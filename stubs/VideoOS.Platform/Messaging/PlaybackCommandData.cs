// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of "SmartClient.PlaybackCommand": go to a time, play or stop, at a speed.</summary>
    public class PlaybackCommandData
    {
        public string Command { get; set; }
        public DateTime DateTime { get; set; }
        public double Speed { get; set; }
    }
}
