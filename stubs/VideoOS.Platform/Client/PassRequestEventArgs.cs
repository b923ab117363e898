// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    /// <summary>A viewer's request to start or stop live; a handler may refuse it.</summary>
    public class PassRequestEventArgs : EventArgs
    {
        public bool Pass { get; set; } = true;
    }
}
