/*
 * Holds one scenario waiting in the priority queue, together with the alarm that triggered it, its
 * priority, and the time it was created.
 */
using System;
using VideoOS.Platform.Data;
using QuadeVik.SmartRCController.ControlItems;

namespace QuadeVik.SmartRCController.AlarmScenarioController
{
    /// <summary>
    /// Represents a scenario waiting to be applied in the priority queue.
    /// </summary>
    public class QueuedScenario
    {
        public ScenarioView Scenario { get; set; }
        public Alarm TriggeringAlarm { get; set; }
        public int Priority { get; set; }
        public long TriggeredAtTicks { get; set; }

        public QueuedScenario(ScenarioView scenario, Alarm alarm, int priority)
        {
            Scenario = scenario;
            TriggeringAlarm = alarm;
            Priority = priority;
            // The creation time is read from the local clock as DateTime ticks, which are
            // 100-nanosecond units, once when the constructor runs.
            TriggeredAtTicks = DateTime.Now.Ticks;
        }
    }
}
