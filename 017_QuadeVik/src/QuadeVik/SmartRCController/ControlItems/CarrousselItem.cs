/*
 * Holds one carousel entry: a camera Guid and an integer time value. The constructor sets both,
 * either can be replaced later through its property, and neither value is checked.
 */
using System;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class CarrousselItem
    {
        private System.Guid camId;
        private int timeMsSeconds;

        public CarrousselItem(System.Guid id, int msTime)
        {
            camId = id;
            timeMsSeconds = msTime;
        }

        public Guid CamId
        {
            get
            {
                return camId;
            }

            set
            {
                camId = value;
            }
        }

        public int TimeMsSeconds
        {
            get
            {
                return timeMsSeconds;
            }

            set
            {
                timeMsSeconds = value;
            }
        }
    }
}
