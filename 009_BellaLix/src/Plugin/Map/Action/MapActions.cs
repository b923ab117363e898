/*
 * Groups string constants into two value-free structs. The first holds readable view-type labels.
 * The second holds short codes for map item kinds, label clicks and drag-and-drop outcomes.
 */
using System;

namespace BellaLix.Plugin.Map.Action
{
    /// <summary>
    /// Only const strings live here. Callers in other assemblies compile these values in, so
    /// changing one means rebuilding every assembly that reads it.
    /// </summary>
    public struct MapActions
    {
        public const string VIEWTYPE_MAPVIEW = "Map Camera live view";
        public const string VIEWTYPE_VIEWPOINT = "Multi Camera live view";
        public const string VIEWTYPE_ALERTVIEW = "Alarm Camera live view";
        public const string VIEWTYPE_SCENARIOVIEW = "Scenario Multi Camera live view";
        public const string VIEWTYPE_ALERTPLAYBACKVIEW = "Alert Multi Playback view";
    }

    /// <summary>
    /// Every value in this struct is distinct, so a code maps back to exactly one constant; keep it
    /// that way when adding codes. Most item kinds come as a pair: a code ending in ADD and one
    /// ending in LCH.
    /// </summary>
    public struct MapDragActionsDefinition
    {
        public const string ADDCAMONDROP = "CAMADD";
        public const string CAMLOCATIONCHANGEDDROP = "CAMLCH";
        public const string CMDLOCATIONCHANGEDDROP = "CMDLCH";

        public const string ADDOUTPUTONDROP = "OUTADD";
        public const string OUTLOCATIONCHANGEDDROP = "OUTLCH";

        public const string ADDEVENTONDROP = "EVENTADD";
        public const string EVENTLOCATIONCHANGEDDROP = "EVENTLCH";

        public const string VIEWLOCATIONCHANGEDDROP = "VIPLCH";
        public const string ADDVIEWONDROP = "VIPADD";
        public const string ADDALERTONDROP = "ALERTADD";

        public const string ADD_DEVICEIOONDROP = "DEVICEIO_ADD";
        public const string DEVICEIO_LOCATIONCHANGEDDROP = "DEVICEIO_LCH";

        public const string ADD_ABSTRACTITEM_ITEMONDROP = "ABSTRACTITEM_ITEM_ADD";
        public const string ABSTRACTITEM_ITEM_LOCATIONCHANGEDDROP = "ABSTRACTITEM_ITEMO_LCH";

        public const string ALERTLOCATIONCHANGEDDROP = "ALERTLCH";

        /// <summary>
        /// the user clicks on the camera name label to play live view in a new window
        /// </summary>
        public const string CAMVIEW = "CAMVIEW";
        /// <summary>
        /// Like CAMVIEW, these values spell their own constant names.
        /// </summary>
        public const string LASSOVIEW = "LASSOVIEW";
        public const string POINTVIEW = "POINTVIEW";
        public const string SCENARIOVIEW = "SCENARIOVIEW";
        /// <summary>
        /// NOPRESETS holds a short code, while NOPRESETSTXT holds display text with a numbered
        /// prefix.
        /// </summary>
        public const string NOPRESETS = "FIX";
        public const string NOPRESETSTXT = "1. No Movement";
        /// <summary>
        /// From here to SCENARIOITEM, each value spells its constant's name exactly.
        /// </summary>
        public const string CAMITEM = "CAMITEM";
        public const string OUTITEM = "OUTITEM";
        public const string EVENTITEM = "EVENTITEM";
        public const string DEVICEIOITEM = "DEVICEIOITEM";
        public const string ABSTRACTITEM_ITEM = "ABSTRACTITEM_ITEM";
        public const string MAPCMDITEM = "MAPCMDITEM";
        public const string ALERTITEM = "ALERTITEM";
        public const string VIEWITEM = "VIEWITEM";
        public const string SCENARIOITEM = "SCENARIOITEM";

        /// <summary>
        /// Map entries follow the same pattern: an item code, an ADD code and an LCH code.
        /// </summary>
        public const string MAPITEM = "MAPITEM";
        public const string ADDMAPONDROP = "MAPADD";
        public const string MAPITEMLOCATIONCHANGEDDROP = "MAPLCH";
    }
}
