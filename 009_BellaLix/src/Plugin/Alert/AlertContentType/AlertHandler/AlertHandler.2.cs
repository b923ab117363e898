using System;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertHandler
{
    /// <summary>
    /// Event data carrying a connection flag and the server it refers to; both properties stay
    /// writable after construction.
    /// </summary>
    public class StatusChangedEvent : EventArgs
    {
        private bool isConnected;
        /// <summary>
        /// The placeholder object is replaced by the constructor argument, so Server ends up null
        /// if null is passed in.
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

    /// <summary>
    /// Handler shapes for status and alert events; each takes the sender and its own event argument
    /// type.
    /// </summary>
    public delegate void StatusChangedHandler(object sender, StatusChangedEvent e);
    public delegate void AlertTypeHandleHandler(object sender, AlertTypeHandleEvent e);
    public delegate void AlertPlayHandler(object sender, AlertPlayEvent e);
    public delegate void AlertHandleHandler(object sender, AlertHandleEvent e);
    public delegate void AlertOccurenceHandler(object sender, AlertOccurenceEvent e);
    public delegate void AlertChangeHandler(object sender, AlertChangeEvent e);
    public delegate void AlertCameraMonitorChangedHandler(object sender, AlertCameraMonitorChangedEvent e);
}
