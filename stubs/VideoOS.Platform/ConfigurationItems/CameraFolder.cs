// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    public class CameraFolder
    {
        public List<Camera> Cameras { get; } = new List<Camera>();
    }
}
