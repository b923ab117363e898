// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    /// <summary>The objects an analytics event found (none for a plain state event).</summary>
    public class AnalyticsObjectList : List<AnalyticsObject>
    {
    }
}
