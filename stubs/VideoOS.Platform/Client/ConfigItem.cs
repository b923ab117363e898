// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>An item of the Smart Client's view tree (a view group or a view) that can hold children.</summary>
    public class ConfigItem : Item
    {
        internal ConfigItem Parent;

        public ConfigItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        /// <summary>Adds a child of the kind: a view (ViewAndLayoutItem) for Kind.View, else a group.</summary>
        public ConfigItem AddChild(string name, Guid kind, FolderType folderType)
        {
            FQID fqid = new FQID(FQID != null ? FQID.ServerId : null, FQID != null ? FQID.ObjectId : Guid.Empty, Guid.NewGuid(), folderType, kind);
            ConfigItem child = kind == Kind.View ? new ViewAndLayoutItem(fqid, name) : new ConfigItem(fqid, name);
            child.Parent = this;
            lock (Children) Children.Add(child);
            return child;
        }

        public void RemoveChild(Item child)
        {
            lock (Children) Children.Remove(child);
            ConfigItem c = child as ConfigItem;
            if (c != null && c.Parent == this)
                c.Parent = null;
        }

        public Item GetParent()
        {
            return Parent;
        }

        /// <summary>Tells the client that the group changed; the stand-in keeps its tree in memory, so the change is already in place.</summary>
        public void PropertiesModified()
        {
        }
    }
}
