// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    /// <summary>An item the client keeps in its own configuration, e.g. a view group and its views.</summary>
    public class ConfigItem : Item
    {
        private ConfigItem _parent;

        public ConfigItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        /// <summary>The group the item was added to (null for a top group or a site view).</summary>
        public Item GetParent()
        {
            return _parent;
        }

        /// <summary>Adds a child: a view (kind View, no folder) or a group of views (a folder).</summary>
        public ConfigItem AddChild(string name, Guid kind, FolderType folderType)
        {
            FQID fqid = new FQID(FQID.ServerId, FQID.ObjectId, Guid.NewGuid(), folderType, kind);
            ConfigItem child = kind == Kind.View && folderType == FolderType.No
                ? new Client.ViewAndLayoutItem(fqid, name)
                : new ConfigItem(fqid, name);
            child._parent = this;
            Children.Add(child);
            return child;
        }

        public virtual void RemoveChild(Item item)
        {
            Children.Remove(item);
            if (item is ConfigItem && ((ConfigItem)item)._parent == this)
                ((ConfigItem)item)._parent = null;
        }

        /// <summary>Tells the client that the item changed; the stand-in keeps everything in memory, so nothing is to be written.</summary>
        public virtual void PropertiesModified()
        {
        }
    }
}
