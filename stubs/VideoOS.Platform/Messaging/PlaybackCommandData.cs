// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of MessageId.SmartClient.PlaybackCommand; Command is one of PlaybackData's values.</summary>
    public class PlaybackCommandData
    {
        public string Command { get; set; }
        public DateTime DateTime { get; set; }
        public double Speed { get; set; }
    }
}
