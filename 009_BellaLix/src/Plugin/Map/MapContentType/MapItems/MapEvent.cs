/*
 * Map marker for an event. The event's Guid is stored as the base MapItemObjectId and exposed as
 * EventID, and the resolved platform item is held separately in EventObject, which stays null
 * until a caller assigns it.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapEvent : MapObjectItem 
    {
        private VideoOS.Platform.Item eventObject = null;

        public MapEvent(
            Guid eventObject,
            float posX, 
            float posY, 
            Size size, 
            String iconImagePath, 
            String iconImagePath_inactive)
            : base(
                    eventObject, 
                    size, 
                    posX, 
                    posY, 
                    iconImagePath, 
                    iconImagePath_inactive)
        {
        }

        public Guid EventID
        {
            get { return this.MapItemObjectId; }
        }

        public VideoOS.Platform.Item EventObject
        {
            get { return eventObject; }
            set { eventObject = value; }
        }
    }
}
