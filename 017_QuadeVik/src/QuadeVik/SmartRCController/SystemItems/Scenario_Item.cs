/*
 * A configuration item that keeps the parent item handed to its constructor and returns that same
 * reference from GetParent, without looking the parent up anywhere else.
 */
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Util;
using VideoOS.Platform.Messaging;
using System.Windows.Forms;
using QuadeVik.SmartRCController.Admin;
using QuadeVik.SmartRCController.Configuration;

namespace QuadeVik.SmartRCController.SystemItems
{
    internal class Scenario_Item : Item
    {
        /// <summary>
        /// Set only by the constructor, and may be null.
        /// </summary>
        private Item _parentItem;

        public Scenario_Item(FQID fqid, string name, Item parentItem) : base(fqid, name)
        {
            _parentItem = parentItem;
        }

        public override Item GetParent()
        {
            return _parentItem;
        }
    }
}
