using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace QuadeVik.AbstractItem.IOItems
{
    /// <summary>
    /// Device item whose children are the items of the plugin's abstract-item kind found under it
    /// in configuration. The constructor copies the source item's properties into this item key by
    /// key.
    /// </summary>
    public class AbstractItemDevice_Item : Item
    {
        /// <summary>
        /// Instantiates a new device item as a copy of the given item.
        /// </summary>
        /// <param name="item"> Item whose identity, name and properties are copied.</param>
        public AbstractItemDevice_Item(Item item) : base(item.FQID, item.Name)
        {
            foreach(string propKey in item.Properties.Keys)
            {
                base.Properties[propKey] = item.Properties[propKey];
            }
        }

        public override List<Item> GetChildren()
        {
            // Children are read from configuration on every call and never cached, so each call
            // reflects the current configuration.
            List<Item> cameras = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, this, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            List<Item> children = new List<Item>();
            children.AddRange(cameras);
            return children;
        }
    }
}
