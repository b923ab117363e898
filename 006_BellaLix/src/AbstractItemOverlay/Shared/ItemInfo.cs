/*
 * Tracks a platform item with start and last times and an active flag. ToString puts these,
 * together with the item's name, object id and built path, into a ConfigInfo. It serializes that
 * to XML and reparses it through XElement so the result comes back indented.
 */
using ER.RecorderAPI;
using System;
using VideoOS.Platform;

namespace BellaLix.AbstractItemOverlay.Shared
{
    public class ItemInfo
    {
        public Item Item { get; set; }
        public DateTime Start { get; set; }
        public DateTime Last { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// Chaining with defaults leaves Item null and both times at DateTime.MinValue, so Item
        /// must be set before ToString reads its Name.
        /// </summary>
        public ItemInfo() : this(default, default, default, default) { }

        private ItemInfo(Item item, DateTime start, DateTime last, bool active)
        {
            Item = item;
            Start = start;
            Last = last;
            Active = active;
        }

        public override string ToString()
        {
            return System.Xml.Linq.XElement.Parse(
                Util.ToXmlString(
                    new ConfigInfo(Item.Name, Item.FQID.ObjectId,
                                    PathUtility.BuildPath(Item),
                                    Start, Last, Active
                                  )
                )
            ).ToString();
        }
    }
}
