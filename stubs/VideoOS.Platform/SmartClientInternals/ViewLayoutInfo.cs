// Stands in for the Smart Client's internal controllers, which plug-ins reach by reflection (not SDK); members as named by their callers.
using System;
using System.Drawing;

namespace VideoOS.Platform.SmartClientInternals
{
    /// <summary>A view layout the client offers: its id, name, rectangles and icon.</summary>
    internal class ViewLayoutInfo
    {
        internal Guid CustomId { get; set; }
        internal string DisplayName { get; set; }
        internal Rectangle[] ViewLayoutArray { get; set; }
        internal Image Icon { get; set; }
    }
}
