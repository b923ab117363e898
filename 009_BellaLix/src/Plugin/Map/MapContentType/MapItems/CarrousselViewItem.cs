/*
 * Wraps a list of carousel entries and renders it as an XML fragment with one carousel-item
 * element per entry, each holding a device-id and a show-time in whole seconds.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class CarrousselViewItem
    {
        private List<CarrousselItem> _CarrousselItems;
        public List<CarrousselItem> CarrousselItems
        {
            get
            {
                return this._CarrousselItems;
            }
            set
            {
                this._CarrousselItems = value;
            }
        }
        public CarrousselViewItem(List<CarrousselItem> carrousselItems)
        {
            this._CarrousselItems = carrousselItems;
        }
        /// <summary>
        /// The list must be non-null or the foreach throws. An empty list gives just the empty
        /// carousel-items element, and entries are written in list order.
        /// </summary>
        internal String CarrousselItemsXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<carousel-items>");
            foreach (CarrousselItem item in CarrousselItems)
            {
                xml.Append("<carousel-item>");
                // Integer division truncates, so 2500 ms becomes 2 and anything under 1000 ms
                // becomes 0.
                int sec = (item.TimeMsSeconds / 1000);
                // Guid.Empty is written if reading CamId throws.
                Guid camGuid = Guid.Empty;
                try
                {
                    camGuid = item.CamId;
                }
                catch (Exception)
                {
                }
                xml.Append("<device-id>" + camGuid.ToString() + "</device-id>");
                xml.Append("<show-time>" + sec.ToString() + "</show-time>");
                xml.Append("</carousel-item>");
            }
            xml.Append("</carousel-items>");
            return xml.ToString();
        }
    }
}
