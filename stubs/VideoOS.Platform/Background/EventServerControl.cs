// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Background
{
    /// <summary>
    /// The Event Server's side for plug-in items: a plug-in tells it that an item's status or map
    /// context menu changed. The stand-in keeps the latest copy of each changed item; the map
    /// service reads items from the plug-ins themselves.
    /// </summary>
    public class EventServerControl
    {
        private static readonly EventServerControl _instance = new EventServerControl();
        private readonly Dictionary<Guid, Item> _changed = new Dictionary<Guid, Item>();

        public static EventServerControl Instance
        {
            get { return _instance; }
        }

        public void ItemStatusChanged(Item item)
        {
            Remember(item);
        }

        public void ItemContextMenuChanged(Item item)
        {
            Remember(item);
        }

        /// <summary>The last copy of the item handed to ItemStatusChanged or ItemContextMenuChanged, null when none.</summary>
        internal Item LastChanged(Guid objectId)
        {
            lock (_changed)
            {
                Item item;
                return _changed.TryGetValue(objectId, out item) ? item : null;
            }
        }

        private void Remember(Item item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            lock (_changed)
                _changed[item.FQID.ObjectId] = item;
        }
    }
}
