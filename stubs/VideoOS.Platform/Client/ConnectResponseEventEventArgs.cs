// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Client
{
    public class ConnectResponseEventEventArgs : EventArgs
    {
        /// <summary>1 when the connection is granted.</summary>
        public int ConnectionGranted { get; set; }
    }
}
