/*
 * Event arguments carrying a scenario view typed only as object, so handlers must cast it; null
 * passes through unchecked.
 */
using System;

namespace SmartXDisplayDriver.Configuration
{
    public class NewScenarioViewEvent : EventArgs
    {
        private object scenarioView;

        public NewScenarioViewEvent( object scenarioView )
        {
            this.scenarioView = scenarioView;
        }

        public object ScenarioView
        {
            get { return scenarioView; }
            set { scenarioView = value; }
        }
    }
}
