// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    public class RecordedImageReceivedEventArgs : EventArgs
    {
        public DateTime DateTime { get; set; }
    }
}
