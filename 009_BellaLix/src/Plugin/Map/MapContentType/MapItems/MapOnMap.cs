/*
 * Map marker that links to another map. The target map's Guid is the base MapItemObjectId, exposed
 * as MapOnMapId, and the resolved MapItem is stored separately. Because MapItem is a struct,
 * MapOnMapObject holds a copy that stays default(MapItem) until it is assigned.
 */
using System;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapOnMap : MapObjectItem 
    {
        private MapItem mapitem;
        public MapOnMap(
            Guid map,
            float posX, 
            float posY, 
            Size size, 
            String iconImagePath, 
            String iconImagePath_inactive)
            : base(
                    map, 
                    size, 
                    posX, 
                    posY, 
                    iconImagePath, 
                    iconImagePath_inactive)
        {  
        }

        public Guid MapOnMapId
        {
            get { return this.MapItemObjectId; }
        }

        public MapItem MapOnMapObject
        {
            get { return this.mapitem; }
            set { this.mapitem = value; }
        }

    }
}
