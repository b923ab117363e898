// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Client
{
    /// <summary>Where a toolbar plug-in shows: in which workspaces and in which of their states.</summary>
    public class WorkSpaceToolbarPlaceDefinition
    {
        public List<Guid> WorkSpaceIds { get; set; } = new List<Guid>();
        public List<WorkSpaceState> WorkSpaceStates { get; set; } = new List<WorkSpaceState>();
    }
}
