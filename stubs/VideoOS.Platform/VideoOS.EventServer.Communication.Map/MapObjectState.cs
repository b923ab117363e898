// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
using System;

namespace VideoOS.EventServer.Communication.Map
{
    /// <summary>One state of a map object: the state's id (e.g. the Event Server's "running" state).</summary>
    public class MapObjectState
    {
        public Guid State { get; set; }
    }
}
