/*
 * Value type that groups one map's id, name, directory and icon size with the lists of every kind
 * of marker placed on it: cameras, outputs, view points, alerts, nested maps, events, IO outputs,
 * abstract items and commands. Because it is a struct, assignment copies the fields, but each list
 * is a reference, so copies share the same list objects and see each other's additions. MapOnMap
 * stores a copy, so later changes to a map's name or icon size are not seen through it.
 */
using System;
using System.Collections.Generic;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    /// <summary>
    /// default(MapItem) has Guid.Empty, null strings, icon size 0 and null lists.
    /// </summary>
    public struct MapItem
    {
        private Guid _mapIndex;
        private string _MapName;
        private string _MapDirectory;
        private int _MapIconSize;
        /// <summary>
        /// Lists are stored as given and may be null, because no empty list is created here.
        /// </summary>
        private List<MapCamera> _MapCameras;
        private List<MapOutput> _MapOutputs;
        private List<MapViewPoint> _MapViewPoints;
        private List<MapAlert> _MapAlerts;
        private List<MapOnMap> _MapsOnMap;
        private List<MapEvent> _MapEvents;
        private List<MapDeviceIOOutput> _MapDeviceIOOutputs;
        private List<MapAbstractItem> _MapAbstractItems;
        private List<MapCMD> _MapCommands;

      
        /// <summary>
        /// Stores every argument as given with no copying or null checks. The parameter order
        /// differs from the field order: mapIconSize comes after mapEvents, and mapCommands comes
        /// before mapDeviceIOOutputs, so positional callers must follow the signature.
        /// </summary>
        public MapItem(Guid mapIndex, string name, string dir, List<MapCamera> cameras, List<MapOutput> outputs, List<MapViewPoint> viewpoints, List<MapAlert> mapalerts, List<MapOnMap> mapsOnMap, List<MapEvent> mapEvents, int mapIconSize, List<MapCMD> mapCommands, List<MapDeviceIOOutput> mapDeviceIOOutputs, List<MapAbstractItem> mapAbstractItems)
        {
            this._mapIndex = mapIndex;
            this._MapName = name;
            this._MapDirectory = dir;
            this._MapCameras = cameras;
            this._MapOutputs = outputs;
            this._MapViewPoints = viewpoints;
            this._MapAlerts = mapalerts;
            this._MapEvents = mapEvents;
            this._MapIconSize = mapIconSize; 
            this._MapsOnMap = mapsOnMap;
            this._MapCommands = mapCommands;
            this._MapDeviceIOOutputs = mapDeviceIOOutputs;
            this._MapAbstractItems = mapAbstractItems;
        }

        #region get set

        /// <summary>
        /// Setters on a struct change only the copy they are called on, so a MapItem read from a
        /// property or list and then modified must be stored back.
        /// </summary>
        public Guid MapIndex
        {
            get
            {
                return this._mapIndex;
            }
            set
            {
                this._mapIndex = value;
            }
        }

        public string MapName
        {
            get
            {
                return this._MapName;
            }
            set
            {
                this._MapName = value;
            }
        }

        public string MapDirectory
        {
            get
            {
                return this._MapDirectory;
            }
            set
            {
                this._MapDirectory = value;
            }
        }

        public int MapIconSize
        {
            get
            {
                return this._MapIconSize;
            }
            set
            {
                this._MapIconSize = value;
            }
        }

        /// <summary>
        /// Assigning a new list replaces the reference in this copy only, while mutating the
        /// existing list is visible through every copy that shares it.
        /// </summary>
        public List<MapCamera> MapCameras
        {
            get
            {
                return this._MapCameras;
            }
            set
            {
                this._MapCameras = value;
            }
        }

        public List<MapOutput> MapOutputs
        {
            get
            {
                return this._MapOutputs;
            }
            set
            {
                this._MapOutputs = value;
            }
        }

        public List<MapViewPoint> MapViewPoints
        {
            get
            {
                return this._MapViewPoints;
            }
            set
            {
                this._MapViewPoints = value;
            }
        }

        public List<MapAlert> MapAlerts
        {
            get
            {
                return this._MapAlerts;
            }
            set
            {
                this._MapAlerts = value;
            }
        }

        public List<MapOnMap> MapsOnMap
        {
            get
            {
                return this._MapsOnMap;
            }
            set
            {
                this._MapsOnMap = value;
            }
        }

        public List<MapEvent> MapEvents
        {
            get
            {
                return this._MapEvents;
            }
            set
            {
                this._MapEvents = value;
            }
        }

        public List<MapDeviceIOOutput> MapDeviceIOOutputs
        {
            get
            {
                return this._MapDeviceIOOutputs;
            }
            set
            {
                this._MapDeviceIOOutputs = value;
            }
        }

        public List<MapAbstractItem> MapAbstractItems
        {
            get
            {
                return this._MapAbstractItems;
            }
            set
            {
                this._MapAbstractItems = value;
            }
        }

        public List<MapCMD> MapCommands
        {
            get
            {
                return this._MapCommands;
            }
            set
            {
                this._MapCommands = value;
            }
        }

        #endregion
    }
}
