// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of SmartClient.PlaybackCommand.</summary>
    public class PlaybackCommandData
    {
        public string Command { get; set; }
        public double Speed { get; set; }
        public DateTime DateTime { get; set; }
    }
}
