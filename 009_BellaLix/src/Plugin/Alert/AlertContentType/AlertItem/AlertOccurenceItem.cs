/*
 * Holds one alarm line as it is passed to subscribers: source id, alarm name, source name, local
 * time, priority text, state, server alarm id and origin server. The constructor sets every field.
 * Only AlertState and AlertServerSource can be changed afterwards, so a state update changes the
 * existing item in place.
 */
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using System;
using System.Runtime.InteropServices;
using VideoOS.Platform;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertItem
{
    /// <summary>
    /// Binary serialization requires every field type to be serializable too, including ServerId.
    /// </summary>
    [Serializable]
    public class AlertOccurenceItem
    {
        /// <summary>
        /// The states a whole type of alarms is set to (the handle and keep-open types).
        /// </summary>
        public const int HANDLED = 0;
        public const int UNHANDLED = 1;

        
        private ServerId alertServerSource;
		private Guid alertId;
        /// <summary>
        /// SpecificAlarmServerClient stores the alarm's name here, while alertName gets the source
        /// name and alertId the source id.
        /// </summary>
        private string alertGroup;

        private string alertName;
        private DateTime alertTime;
        private string alertPriority;

        /// <summary>
        /// True only for items built during the initial pull.
        /// </summary>
        private bool isInitialPull;

        private int alertState;
        /// <summary>
        /// The server's own alarm id, separate from alertId, which identifies the alarm source.
        /// </summary>
        private Guid alarmIdOnEventServer;
        
        public Guid AlarmIdOnEventServer { get { return alarmIdOnEventServer; } }
        public int AlertState { get { return alertState; } set { alertState = value; } }

        public Guid AlertId { get { return alertId; } }
        public string AlertGroup { get { return alertGroup; } }
        public string AlertName { get { return alertName; } }
        public DateTime AlertTime { get { return alertTime; } }
        public string AlertPriority { get { return alertPriority; } }
		
		public bool IsInitialPull{ get { return isInitialPull;}}

        public ServerId AlertServerSource {
            get => alertServerSource;
            set => alertServerSource = value;
        }

        //here: we just take the states as they come, the senders decide which ones to ignore
        public AlertOccurenceItem(Guid alertId, string alertGroup, string alertName, DateTime alertTime, string alertPriority, int state, Guid alarmIdOnEventServer, ServerId alarmServerSource, bool isInitialPull) {
            alertServerSource = alarmServerSource;
            this.alarmIdOnEventServer = alarmIdOnEventServer;
            this.alertState = state;
            this.alertId = alertId;
            this.alertGroup = alertGroup;
            this.alertName = alertName;
            this.alertTime = alertTime;
            this.alertPriority = alertPriority;
            this.isInitialPull = isInitialPull;
        }

    }
}
