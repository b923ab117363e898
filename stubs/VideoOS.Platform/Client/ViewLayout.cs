// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    /// <summary>A view layout: its name, icon, id and the rectangles of its view items.</summary>
    public abstract class ViewLayout
    {
        public abstract string DisplayName { get; set; }
        public abstract Image Icon { get; set; }
        public abstract Guid Id { get; set; }
        public abstract Rectangle[] Rectangles { get; set; }
    }
}
