/*
 * Event arguments carrying one SpecialViewItem; the constructor stores it as given, null included,
 * and the public setter lets handlers replace it.
 */
using System;

using QuadeVik.SmartRCController.ControlItems;

namespace SmartXDisplayDriver.Configuration
{
    public class NewSpecialViewItemEvent : EventArgs
    {
        private SpecialViewItem _SpecialViewItem;

        public NewSpecialViewItemEvent( SpecialViewItem specialViewItem )
        {
            _SpecialViewItem = specialViewItem;
        }

        public SpecialViewItem SpecialViewItem
        {
            get { return _SpecialViewItem; }
            set { _SpecialViewItem = value; }
        }
    }
}
