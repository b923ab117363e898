using System;


namespace QuadeVik.SmartRCController.AlarmDispatcher
{
    /// <summary>
    /// This class is used to manage (sub)views within the sames view index, e.g. two columns of 3x3 views
    /// </summary>
    public class SmartRCAlarmViewStatus
    {
        /// <summary>
        /// One slot per view item. A null slot means the item is free.
        /// </summary>
        AlarmViewStatus[] alarmViewStatus;

        /// <summary>
        /// The slot count follows the column count: 1 column gives 9 slots, 2 columns give 16. Any
        /// other value, including the default 3, keeps 4.
        /// </summary>
        int _MaxViewSize = 4;


        /// <summary>
        /// Initializes a new instance of the <see cref="SmartRCAlarmViewStatus"/> class.
        /// </summary>
        /// <param name="viewColumns">The view columns.</param>
        public SmartRCAlarmViewStatus(int viewColumns)
        {
            if (viewColumns == 1)
                _MaxViewSize = 9;
            else if (viewColumns == 2)
                _MaxViewSize = 16;

            // All slots start null, so the first addAlarmLine calls fill indexes 0, 1, 2 and so on
            // in order.
            alarmViewStatus = new AlarmViewStatus[_MaxViewSize];
        }

        /// <summary>
        /// Adds the alarm line. (Find the next possible oldest dispatched view)
        /// </summary>
        /// <param name="alarmId">The alarm identifier.</param>
        /// <returns></returns>
        public int addAlarmLine(Guid alarmId)
        {
            // Stays 0 only if the array has no slots, so an empty array would fail on the write
            // below.
            int newAlarmLineIndex = 0;
            // Starting at MaxValue makes the first occupied slot always the first candidate for
            // the oldest.
            long oldValue = DateTime.MaxValue.Ticks;

            lock (alarmViewStatus)
            {
                for (int i = 0; i < alarmViewStatus.Length; i++)
                {
                    // The first free slot wins immediately, even if an occupied slot before it is
                    // older. Only when every slot is full is the oldest replaced. Example: with
                    // sends at ticks 50, 20, 30 and 40, slot 1 is reused.
                    if (alarmViewStatus[i] == null)
                    {
                        newAlarmLineIndex = i;
                        break;

                    }
                    else
                    {
                        // Strict less-than, so on equal ticks the lower index is kept.
                        if (alarmViewStatus[i].SentToMonitor < oldValue)
                        {
                            oldValue = alarmViewStatus[i].SentToMonitor;
                            newAlarmLineIndex = i;
                        }
                    }
                }
            }

            // Local DateTime.Now ticks. The replaced alarm's entry is simply overwritten, and its
            // id is not returned.
            alarmViewStatus[newAlarmLineIndex] = new AlarmViewStatus(alarmId, DateTime.Now.Ticks, newAlarmLineIndex);

            return newAlarmLineIndex;
        }
        /// <summary>
        /// Removes the alarm line.
        /// </summary>
        /// <param name="alarmId">The alarm identifier.</param>
        /// <returns></returns>
        public int removeAlarmLine(Guid alarmId)
        {
            // -1 means the alarm id was not found in any slot.
            int result = -1;
            lock (alarmViewStatus)
            {
                for (int i = 0; i < alarmViewStatus.Length; i++)
                {
                    if (alarmViewStatus[i] != null)
                    {
                        if (alarmViewStatus[i].AlarmId.Equals(alarmId))
                        {
                            // Only the first matching slot is cleared. If the same id was added
                            // twice, later copies remain until removed again.
                            result = i;
                            alarmViewStatus[i] = null;
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Stores the swync status of a single alarm to a single view imtem
    /// </summary>
    public class AlarmViewStatus
    {

        private Guid _AlarmId = Guid.Empty;
        /// <summary>
        /// DateTime.MinValue as default makes an entry without a real send time sort as the oldest.
        /// </summary>
        private long _SentToMonitor = DateTime.MinValue.Ticks;
        /// <summary>
        /// -1 means no view item. The constructor always replaces it with the slot index.
        /// </summary>
        private int _ViewIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmViewStatus"/> class.
        /// </summary>
        /// <param name="alarmId">The alarm identifier.</param>
        /// <param name="sentAt">When the alarm was sent/dispatched</param>
        /// <param name="viewIndex">Index of the view item.</param>
        public AlarmViewStatus(Guid alarmId, long sentAt, int viewIndex)
        {
            _AlarmId = alarmId;
            _SentToMonitor = sentAt;
            _ViewIndex = viewIndex;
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
        /// Gets or sets the sent to monitor.
        /// </summary>
        /// <value>
        /// The sent to monitor.
        /// </value>
        public long SentToMonitor
        {
            get { return _SentToMonitor; }
            set { _SentToMonitor = value; }
        }

        /// <summary>
        /// Gets or sets the index of the view.
        /// </summary>
        /// <value>
        /// The index of the view.
        /// </value>
        public int ViewIndex
        {
            get { return _ViewIndex; }
            set { _ViewIndex = value; }
        }
    }
}
