// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The camera shown in the client's hotspot.</summary>
    internal class HotspotCamera
    {
        public Guid DeviceId { get; set; }
    }
}
