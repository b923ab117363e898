/*
 * Event data carrying a monitor Guid and a response string. TCPCommunicatorStatusSubscription
 * raises it once for each complete status or configuration XML packet, passing the controller
 * instance's ID as MonitorId.
 */
using System;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class ResponseEvent : System.EventArgs
    {
        private System.Guid _MonitorId;
        private String _Response;

        public ResponseEvent(System.Guid monitorId, String response)
        {
            _MonitorId = monitorId;
            _Response = response;
        }

        public System.Guid MonitorId
        {
            get { return _MonitorId; }
            set { _MonitorId = value; }
        }
        public String Response
        {
            get { return _Response; }
            set { _Response = value; }
        }
    }
}
