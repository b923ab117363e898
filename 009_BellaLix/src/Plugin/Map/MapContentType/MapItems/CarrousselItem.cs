/*
 * Holds one carousel entry, a camera Guid paired with a display time in milliseconds, which
 * CarrousselViewItem divides by 1000 when it writes the XML.
 */
using System;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
	public class CarrousselItem
	{
        private Guid camId;
        private int timeMsSeconds;

        public CarrousselItem(Guid id, int msTime)
        {
            this.camId = id;
            this.timeMsSeconds = msTime;
        }

        public Guid CamId
        {
            get { return this.camId; }
            set { this.camId = value; }
        }

        public int TimeMsSeconds
        {
            get { return this.timeMsSeconds; }
            set { this.timeMsSeconds = value; }
        }
	}
}
