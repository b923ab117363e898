/*
 * Settable holder for one custom alert definition: ids for the alert, its group and its camera,
 * group and alert names, an integer priority, and two flags for showing a pop-up message or
 * camera.
 */
using System;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertItem
{
    public class CustomAlert
    {
        private Guid alertGuid;
        private Guid alertGroupGuid;
        private string alertGroup;
        private Guid alertCameraGuid;
        private string alertName;
        private int alertPriority;

        private bool showPopMessage;
        private bool showPopCamera;

        /// <summary>
        /// The parameter order differs from the field order: alertCameraGuid comes before
        /// alertGroup, and showPopMsg before showPopCam. Positional callers must follow this order.
        /// </summary>
        public CustomAlert(Guid alertguid, Guid alertgroupId, Guid alertCameraGuid, string alertGroup, string alertName, int prio, bool showPopMsg, bool showPopCam)
        {
            alertGuid = alertguid;
            alertGroupGuid = alertgroupId;
            this.alertGroup = alertGroup;
            this.alertCameraGuid = alertCameraGuid;
            this.alertName = alertName;
            this.alertPriority = prio;
            this.showPopCamera = showPopCam;
            this.showPopMessage = showPopMsg;
        }

        public Guid AlertGuid { get { return alertGuid; } set { alertGuid = value; } }

        public Guid AlertGroupGuid { get { return alertGroupGuid; } set { alertGroupGuid = value; } }
        public string AlertGroup { get { return alertGroup; } set { alertGroup = value; } }

        public Guid AlertCameraGuid { get { return alertCameraGuid; } set { alertCameraGuid = value; } }
        public string AlertName { get { return alertName; } set { alertName = value; } }
        /// <summary>
        /// An integer here, unlike AlertOccurenceItem, which keeps priority as the text of the
        /// server value.
        /// </summary>
        public int AlertPriority { get { return alertPriority; } set { alertPriority = value; } }

        /// <summary>
        /// Backed by showPopMessage, set from the constructor's showPopMsg argument.
        /// </summary>
        public bool ShowPopUpMessage { get { return showPopMessage; } set { showPopMessage = value; } }
        public bool ShowPopCamera { get { return showPopCamera; } set { showPopCamera = value; } }

    }
}
