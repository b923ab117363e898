/*
 * Event arguments carrying one CarrousselViewItem, stored by the constructor and replaceable
 * afterwards.
 */
using System;

using QuadeVik.SmartRCController.ControlItems;

namespace SmartXDisplayDriver.Configuration
{
    public class NewCarrousselEvent : EventArgs
    {
        private CarrousselViewItem _CarrousselViewItem;

        public NewCarrousselEvent( CarrousselViewItem carrousselViewItem )
        {
            _CarrousselViewItem = carrousselViewItem;
        }

        public CarrousselViewItem CarrousselViewItem
        {
            get { return _CarrousselViewItem; }
            // One argument object goes to every subscriber, so a replacement here is seen by later
            // handlers.
            set { _CarrousselViewItem = value; }
        }
    }
}
