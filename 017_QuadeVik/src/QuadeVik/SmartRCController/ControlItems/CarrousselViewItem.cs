/*
 * Wraps a list of CarrousselItem entries. The constructor keeps the caller's list reference, so
 * later changes to that list show through CarrousselItems.
 */
using System.Collections.Generic;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class CarrousselViewItem
    {
        private List<CarrousselItem> _CarrousselItems;

        public List<CarrousselItem> CarrousselItems
        {
            get { return _CarrousselItems; }
            set { _CarrousselItems = value; }
        }

        public CarrousselViewItem(List<CarrousselItem> carrousselItems)
        {
            _CarrousselItems = carrousselItems;
        }
    }
}
