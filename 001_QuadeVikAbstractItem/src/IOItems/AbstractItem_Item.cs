/*
 * Represents a platform item whose parent is fixed when it is built: GetParent returns the item
 * given to the constructor and looks nothing up.
 */
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using QuadeVik.AbstractItem.Logging;
using Microsoft.Win32;

namespace QuadeVik.AbstractItem.IOItems
{
    internal class AbstractItem_Item : Item
    {
        private Item _parentItem;

        public AbstractItem_Item(FQID fqid, string name, Item parentItem)
            : base(fqid, name)
        {
            this._parentItem = parentItem;
        }

        public override Item GetParent()
        {
            return this._parentItem;
        }
    }
}
