using System;

namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    /// <summary>
    /// This class is used to manage the internal list of alarms while dispatching them to a monitor.
    /// Because the actual implemented dispatcher will sent things over the "SenToMonitor..." api, it needs to know the sequence and status in which "SenToMonitor" was called.
    /// </summary>
    public class DispatchingStatus
    {
        /// <summary>
        /// Guid.Empty marks an entry with no alarm assigned. The constructor always overwrites all
        /// three fields, so these defaults only show if the class is changed to skip them.
        /// </summary>
        private Guid _AlarmId = Guid.Empty;

        /// <summary>
        /// Kept as DateTime ticks so entries compare as plain longs. DateTime.MinValue makes an
        /// unset entry count as the oldest in any "replace the oldest" search.
        /// </summary>
        private long _SentToMonitorAt = DateTime.MinValue.Ticks;

        /// <summary>
        /// int.MaxValue is only a placeholder until the constructor sets the real priority.
        /// </summary>
        private int _AlarmPriority = int.MaxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatchingStatus"/> class.
        /// </summary>
        /// <param name="alarmId">The alarm id.</param>
        /// <param name="sentToMonitor">The sent to monitor.</param>
        /// <param name="alarmPriority">The alarm priority.</param>
        public DispatchingStatus(Guid alarmId, long sentToMonitor, int alarmPriority)
        {
            _AlarmId = alarmId;
            _SentToMonitorAt = sentToMonitor;
            _AlarmPriority = alarmPriority;
        }

        /// <summary>
        /// Gets or sets the alarm id.
        /// </summary>
        /// <value>
        /// The alarm id.
        /// </value>
        public Guid AlarmId
        {
            get { return _AlarmId; }
            set { _AlarmId = value; }
        }

        /// <summary>
        /// Gets or sets the sent to monitor at ticks.
        /// </summary>
        /// <value>
        /// The sent to monitor at ticks.
        /// </value>
        public long SentToMonitorAtTicks
        {
            get { return _SentToMonitorAt; }
            set { _SentToMonitorAt = value; }
        }

        /// <summary>
        /// Gets or sets the alarm priority.
        /// </summary>
        /// <value>
        /// The alarm priority.
        /// </value>
        public int AlarmPriority
        {
            get { return _AlarmPriority; }
            set { _AlarmPriority = value; }
        }
    }
}
