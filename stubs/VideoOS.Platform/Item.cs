// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform
{
    public class Item
    {
        internal List<Item> Children = new List<Item>();
        internal List<Item> Related = new List<Item>();

        public Item()
        {
            Properties = new Dictionary<string, string>();
        }

        public Item(FQID fqid, string name) : this()
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        /// <summary>The map icon the item shows: a key of its node's MapIconDictionary.</summary>
        public System.Guid MapIconKey { get; set; }

        /// <summary>The map context menu the item shows.</summary>
        public System.Collections.ObjectModel.Collection<VideoOS.Platform.Admin.MapAlarmContextMenu> ContextMenu { get; set; }

        public void SetChildren(List<Item> children)
        {
            Children = new List<Item>(children);
        }

        /// <summary>The item its FQID names as parent (site item or stored plug-in item), null when none.</summary>
        public virtual Item GetParent()
        {
            if (FQID == null || FQID.ParentId == System.Guid.Empty)
                return null;
            return Configuration.Instance.GetItem(FQID.ParentId, System.Guid.Empty);
        }

        public virtual HasChildren HasChildren
        {
            get { return GetChildren().Count > 0 ? HasChildren.Yes : HasChildren.No; }
        }

        public virtual List<Item> GetChildren()
        {
            return new List<Item>(Children);
        }

        public virtual List<Item> GetRelated()
        {
            return new List<Item>(Related);
        }

        public virtual HasRelated HasRelated
        {
            get { return Related.Count > 0 ? HasRelated.Yes : HasRelated.No; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
