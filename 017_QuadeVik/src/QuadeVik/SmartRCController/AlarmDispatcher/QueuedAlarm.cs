using System;

namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    /// <summary>
    /// This class is used to for priority sorting of the pending alarms.
    /// </summary>
    public class QueuedAlarm
    {
        /// <summary>
        /// Default only. The constructor always sets both priority and id from its arguments.
        /// </summary>
        private int priority = 10000;
        private Guid alarmId = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueuedAlarm"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="prio">The prio.</param>
        public QueuedAlarm(Guid id, int prio)
        {
            // No check is made on the id, so Guid.Empty or a repeated id is stored as given.
            alarmId = id;
            priority = prio;
        }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// Gets or sets the alarm id.
        /// </summary>
        /// <value>
        /// The alarm id.
        /// </value>
        public Guid AlarmId
        {
            get { return alarmId; }
            set { alarmId = value; }
        }
    }
}
