// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Status.Client
{
    /// <summary>One state of a map object (the state's id).</summary>
    public class MapObjectState
    {
        public Guid State { get; set; }
    }
}
