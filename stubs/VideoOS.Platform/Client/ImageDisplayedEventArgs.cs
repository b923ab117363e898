// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    /// <summary>An image a viewer has shown: its time.</summary>
    public class ImageDisplayedEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }
}
