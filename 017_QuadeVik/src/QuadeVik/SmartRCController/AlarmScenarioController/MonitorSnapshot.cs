using System;
using QuadeVik.SmartRCController.RestServer.Model;

namespace QuadeVik.SmartRCController.AlarmScenarioController
{
    /// <summary>
    /// Represents the saved state of a single monitor div before a scenario was applied.
    /// </summary>
    public class MonitorSnapshot
    {
        /// <summary>
        /// Identifies which controller instance the monitor belongs to, so the saved status can be
        /// restored to the same device.
        /// </summary>
        public Guid RCInstanceId { get; set; }
        public string SmartRCName { get; set; }
        public int MonitorIndex { get; set; }
        public MonitorStatus SavedStatus { get; set; }
    }
}
