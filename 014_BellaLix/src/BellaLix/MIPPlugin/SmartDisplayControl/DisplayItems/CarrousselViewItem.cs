/*
 * Wraps a list of CarrousselItem entries. The list passed in is kept as the same reference, so
 * later changes to it show here, and null is accepted.
 */
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    public class CarrousselViewItem
    {
        private List<CarrousselItem> _CarrousselItems;

        public List<CarrousselItem> CarrousselItems { get => _CarrousselItems; set => _CarrousselItems = value; }

        public CarrousselViewItem(List<CarrousselItem> carrousselItems)
        {            
            _CarrousselItems = carrousselItems;
        }
    }
}
