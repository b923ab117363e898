/*
 * Event argument classes and their delegate types for alert notifications.
 * SpecificAlarmServerClient raises AlertOccurenceHandler, AlertChangeHandler and
 * StatusChangedHandler with the matching classes here. The other classes carry handle, keep-open,
 * delete and comment requests, playback requests and camera-monitor changes. Each is a settable
 * wrapper over its constructor values and checks none of them.
 */
using System;
using System.Collections.Generic;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertHandler
{
        /// <summary>
        /// Alert Event Class
        /// </summary>
        public class AlertOccurenceEvent : EventArgs
        {
            /// <summary>
            /// Holds the caller's list by reference; SpecificAlarmServerClient passes in its shared
            /// list, which a later timer pull clears.
            /// </summary>
            List<AlertOccurenceItem> entries;
            bool isInitialPull = false;

            /// <summary>
            /// Leaves IsInitialPull false.
            /// </summary>
            public AlertOccurenceEvent(List<AlertOccurenceItem> values)
            {
                entries = values;
            }

            public AlertOccurenceEvent(List<AlertOccurenceItem> values, bool isInitialPull) {
                this.isInitialPull = isInitialPull;
                entries = values;
            }

            public List<AlertOccurenceItem> Alerts { get { return entries; } set { entries = value; } }
            public bool IsInitialPull { get { return isInitialPull; } set { isInitialPull = value; } }
        }

        public delegate void AlertOccurenceHandler(object sender, AlertOccurenceEvent e);      

        /// <summary>
        /// Batch request for several alert ids; the int type code is meant to be one of the three
        /// constants, but it is stored without any check.
        /// </summary>
        public class AlertTypeHandleEvent : EventArgs {
            public const int TYPE_HANDLE = 0;
            public const int TYPE_KEEPOPEN = 1;
            public const int TYPE_DELETE = 2;

            private List<Guid> alertTypeIds;
            private int handleTyp;

            public AlertTypeHandleEvent(List<Guid> alertIds, int type) {
                this.alertTypeIds = alertIds;
                handleTyp = type;
            }

            public List<Guid> AlertTypeIds {
                get { return alertTypeIds; }
                set { alertTypeIds = value; }
            }

            public int HandleTyp {
                get { return handleTyp; }
                set { handleTyp = value; }
            }
        }

        public delegate void AlertTypeHandleHandler(object sender, AlertTypeHandleEvent e);

        /// <summary>
        /// Request for one alert; type codes 0 to 2 match AlertTypeHandleEvent, 3 adds a comment,
        /// and HandleText carries the text.
        /// </summary>
        public class AlertHandleEvent : EventArgs
        {
            public const int TYPE_HANDLE = 0;
            public const int TYPE_KEEPOPEN = 1;
            public const int TYPE_DELETE = 2;
            public const int TYPE_ADD_COMMENT = 3;

            private AlertOccurenceItem alertItem;
            private int handleTyp;
            private string handleText;

            public AlertHandleEvent(AlertOccurenceItem alert, int type, string handleText) {
                alertItem = alert;
                handleTyp = type;
                this.handleText = handleText;
            }

            public AlertOccurenceItem AlertItem
            {
                get { return alertItem; }
                set { alertItem = value; }
            }

            public int HandleTyp
            {
                get { return handleTyp; }
                set { handleTyp = value; }
            }

            public string HandleText
            {
                get { return handleText; }
                set { handleText = value; }
            }
        }
        public delegate void AlertHandleHandler(object sender, AlertHandleEvent e);


        /// <summary>
        /// IsBrowsePlayback tells which playback mode is asked for this alert.
        /// </summary>
        public class AlertPlayEvent : EventArgs
        {
            private AlertOccurenceItem alertItem;
            private bool isBrowsePlayback;

            public AlertPlayEvent(bool isBrowsePlayback, AlertOccurenceItem alert)
            {
                this.isBrowsePlayback = isBrowsePlayback;
                alertItem = alert;
            }

            public bool IsBrowsePlayback
            {
                get { return isBrowsePlayback; }
                set { isBrowsePlayback = value; }
            }

            public AlertOccurenceItem AlertItem
            {
                get { return alertItem; }
                set { alertItem = value; }
            }
        }

        public delegate void AlertPlayHandler(object sender, AlertPlayEvent e);

        /// <summary>
        /// IsNew and IsChangedFromExternal are stored as given, and neither depends on the other.
        /// </summary>
        public class AlertCameraMonitorChangedEvent : EventArgs
        {
            AlertOccurenceItem alertItem;
            bool isNew;
            bool isChangedFromExternal;

            public AlertCameraMonitorChangedEvent(AlertOccurenceItem alert, bool isNew, bool isChangedFromExternal)
            {
                alertItem = alert;
                this.isNew = isNew;
                this.isChangedFromExternal = isChangedFromExternal;
            }

            public AlertOccurenceItem AlertItem
            {
                get { return alertItem; }
                set { alertItem = value; }
            }

            public bool IsNew { get => isNew; set => isNew = value; }
            public bool IsChangedFromExternal { get => isChangedFromExternal; set => isChangedFromExternal = value; }
        }
        public delegate void AlertCameraMonitorChangedHandler(object sender, AlertCameraMonitorChangedEvent e);

        /// <summary>
        /// Raised from AlarmChangedHandler, which passes the server's alarm id and a state other
        /// than 0.
        /// </summary>
        public class AlertChangeEvent : EventArgs {

            private Guid alarmId;
            private int state;

            public AlertChangeEvent(Guid alarmId, int state) {
                this.alarmId = alarmId;
                this.state = state;
            }

            public Guid AlarmId { get => alarmId; set => alarmId = value; }
            public int State { get => state; set => state = value; }
        }
        public delegate void AlertChangeHandler(object sender, AlertChangeEvent e);

        public class StatusChangedEvent : EventArgs
        {
            private bool isConnected;
            /// <summary>
            /// The new Object() is always replaced by the constructor argument, so Server holds
            /// whatever the caller passed, including null.
            /// </summary>
            private Object server = new Object();

            public StatusChangedEvent(bool isConnected, Object server)
            {
                this.server = server;
                this.isConnected = isConnected;
            }

            public bool IsConnected
            {
                get { return isConnected; }
                set { isConnected = value; }
            }

            public Object Server
            {
                get { return server; }
                set { server = value; }
            }
        }
        public delegate void StatusChangedHandler(object sender, StatusChangedEvent e);
}
