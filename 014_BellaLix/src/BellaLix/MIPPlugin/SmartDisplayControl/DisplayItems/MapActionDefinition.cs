namespace BellaLix.MIPPlugin.SmartDisplayControl.DisplayItems
{
    /// <summary>
    /// Defines possible actions concerning the InteractiveMap.
    /// </summary>
    internal struct MapActionDefinition
    {
        /// <summary>Camera add on drop</summary>
        public const string ADDCAMONDROP = "CAMADD";

        /// <summary>Camera location changed add on drop</summary>
        public const string CAMLOCATIONCHANGEDDROP = "CAMLCH";

        /// <summary>Map command location changed on drop</summary>
        public const string CMDLOCATIONCHANGEDDROP = "CMDLCH";

        /// <summary>Output add on drop</summary>
        public const string ADDOUTPUTONDROP = "OUTADD";

        /// <summary>Output location changed add on drop</summary>
        public const string OUTLOCATIONCHANGEDDROP = "OUTLCH";

        /// <summary>Event add on drop</summary>
        public const string ADDEVENTONDROP = "EVENTADD";

        /// <summary>Event location changed add on drop</summary>
        public const string EVENTLOCATIONCHANGEDDROP = "EVENTLCH";

        /// <summary>
        /// View location changed on drop.
        /// </summary>
        public const string VIEWLOCATIONCHANGEDDROP = "VIPLCH";

        /// <summary>
        /// View add on drop.
        /// </summary>
        public const string ADDVIEWONDROP = "VIPADD";
        /// <summary>Alert add on drop</summary>
        public const string ADDALERTONDROP = "ALERTADD";

        /// <summary>Alert location changed add on drop</summary>
        public const string ALERTLOCATIONCHANGEDDROP = "ALERTLCH";

        #region Psionic.Map drop actions, those only relevant here in SmartDisplayControl
        /// <summary>Camera view</summary>
        public const string CAMVIEW = "CAMVIEW";

        /// <summary>Point view</summary>
        public const string POINTVIEW = "POINTVIEW";

        /// <summary>Scenario view</summary>
        public const string SCENARIOVIEW = "SCENARIOVIEW";

        /// <summary>No presets</summary>
        public const string NOPRESETS = "FIX";

        /// <summary>No presets txt</summary>
        public const string NOPRESETSTXT = "1. No Movement";
        #endregion

        #region MapControl specific drop actions
        /// <summary>Camera item</summary>
        public const string CAMITEM = "CAMITEM";

        /// <summary>Output item</summary>
        public const string OUTITEM = "OUTITEM";

        /// <summary>Event item</summary>
        public const string EVENTITEM = "EVENTITEM";

        /// <summary>Map command item</summary>
        public const string MAPCMDITEM = "MAPCMDITEM";

        /// <summary>Alert item</summary>
        public const string ALERTITEM = "ALERTITEM";

        /// <summary>View automatic item</summary>
        public const string VIEWITEM = "VIEWITEM";

        /// <summary>Scenario item</summary>
        public const string SCENARIOITEM = "SCENARIOITEM";

        /// <summary>Map item</summary>
        public const string MAPITEM = "MAPITEM";

        /// <summary>Map add on drop</summary>
        public const string ADDMAPONDROP = "MAPADD";

        /// <summary>Map item location changed on drop</summary>
        public const string MAPITEMLOCATIONCHANGEDDROP = "MAPLCH";

        /// <summary>
        /// Public view type labels for temporary live views and multi-camera live views.
        /// </summary>
        public const string VIEWTYPE_TEMPLIVE = "Temporary live view";
        public const string VIEWTYPE_VIEWPOINT = "Multi Camera live view";
        /// <summary>
        /// The alert, scenario and alert playback view type labels are private, so they cannot be
        /// read outside this struct.
        /// </summary>
        private const string VIEWTYPE_ALERTVIEW = "Alarm Camera live view";
        private const string VIEWTYPE_SCENARIOVIEW = "Scenario Multi Camera live view";

        private const string VIEWTYPE_ALERTPLAYBACKVIEW = "Alert Multi Playback view";

        #endregion MapControl specific drop actions
    }
}
