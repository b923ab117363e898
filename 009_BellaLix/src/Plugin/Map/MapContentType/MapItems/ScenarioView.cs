/*
 * Describes a scenario: an id, a name, a description, a manual flag, an alarm Guid, the map it
 * belongs to, and a list of monitors, each paired with a view point and a camera preset. Every
 * value is stored as given, and the monitor list is shared by reference with the caller.
 */
using System;
using System.Collections.Generic;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class ScenarioView 
    {
        private String _scenarioName;
        private Guid _scenarioViewId;
        private Guid _mapId;
        private List<ScenarioViewMonitor> _ScenarioViewMonitors;
        private String _scenarioDescription;
        private bool _manualScenario;
        private Guid _alarmGuid;

        /// <summary>
        /// The parameter order differs from the field order: scenarioViewId comes first and mapId
        /// last. No argument is checked, so nulls are stored as they are.
        /// </summary>
        public ScenarioView(
            Guid scenarioViewId,
            String scenarioName,
            bool manualScenario,
            Guid alarmGuid,
            String scenarioDescription,
            List<ScenarioViewMonitor> scenarioViewMonitors,
            Guid mapId)
        {
            this._scenarioDescription = scenarioDescription;
            this._scenarioName = scenarioName;
            this._manualScenario = manualScenario;
            this._alarmGuid = alarmGuid;
            this._scenarioViewId = scenarioViewId;
            this._ScenarioViewMonitors = scenarioViewMonitors;
            this._mapId = mapId;
        }

        public bool IsManualScenario
        {
            get { return this._manualScenario; }
            set { this._manualScenario = value; }
        }

        public Guid AlarmGuid
        {
            get { return this._alarmGuid; }
            set { this._alarmGuid = value; }
        }

        public String ScenarioDescription
        {
            get { return this._scenarioDescription; }
            set { this._scenarioDescription = value; }
        }

        public String ScenarioName
        {
            get { return this._scenarioName; }
            set { this._scenarioName = value; }
        }

        public Guid ScenarioViewId
        {
            get { return this._scenarioViewId; }
            set { this._scenarioViewId = value; }
        }

        /// <summary>
        /// The setter replaces the list reference and does not copy its entries.
        /// </summary>
        public List<ScenarioViewMonitor> ScenarioViewMonitors
        {
            get { return this._ScenarioViewMonitors; }
            set { this._ScenarioViewMonitors = value; }
        }

        public Guid MapId
        {
            get { return this._mapId; }
            set { this._mapId = value; }
        }

    }
}
