/*
 * Holds a camera Guid and an integer time as a plain mutable pair; the constructor stores both
 * without checks.
 */
using System;

namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    public class CarrousselItem
    {
        private Guid camId;
        private int timeMsSeconds;

        public CarrousselItem(Guid id, int msTime)
        {
            camId = id;
            timeMsSeconds = msTime;
        }

        public Guid CamId { get => camId; set => camId = value; }
        public int TimeMsSeconds { get => timeMsSeconds; set => timeMsSeconds = value; }
    }
}
