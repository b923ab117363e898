// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    /// <summary>A kind of view item the Smart Client offers; each placed view item gets its own ViewItemManager.</summary>
    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract Image Icon { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemManager GenerateViewItemManager();
    }
}
