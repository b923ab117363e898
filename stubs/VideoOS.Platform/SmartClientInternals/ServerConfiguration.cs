// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>The client's cache of the server configuration: the site's cameras.</summary>
    internal class ServerConfiguration
    {
        public HotspotCamera GetCamera(Guid cameraId)
        {
            Item camera = Platform.Configuration.Instance.GetItem(cameraId, Kind.Camera);
            return camera != null ? new HotspotCamera { DeviceId = camera.FQID.ObjectId } : null;
        }
    }
}
