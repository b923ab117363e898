// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform
{
    /// <summary>An item the client configures and that holds children: a view group, a view.</summary>
    public class ConfigItem : Item
    {
        public ConfigItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        /// <summary>Adds a folder (ConfigItem) or, for Kind.View without folder, a view (ViewAndLayoutItem).</summary>
        public virtual Item AddChild(string name, Guid kind, FolderType folderType)
        {
            FQID fqid = new FQID(FQID.ServerId, FQID.ObjectId, Guid.NewGuid(), folderType, kind);
            Item child = kind == Kind.View && folderType == FolderType.No ? new Client.SCViewAndLayoutItem(fqid, name) : new ConfigItem(fqid, name);
            lock (Children)
                Children.Add(child);
            return child;
        }

        public virtual void RemoveChild(Item child)
        {
            lock (Children)
                Children.Remove(child);
        }

        /// <summary>Tells the client that the item changed; the stand-in keeps everything in memory, so nothing is to be written.</summary>
        public virtual void PropertiesModified()
        {
        }
    }
}
