using System;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display
{
    /// <summary>
    /// Signature for handlers that receive a ResponseEvent.
    /// </summary>
    public delegate void ResponseEventHandler(object sender, ResponseEvent e);

    /// <summary>
    /// A reply (or connection state) that a display sent back, with the id of that display.
    /// </summary>
    public class ResponseEvent : EventArgs
    {
        public ResponseEvent(Guid displayId, string response)
        {
            DisplayId = displayId;
            Response = response;
        }

        public Guid DisplayId { get; private set; }

        public string Response { get; private set; }
    }
}
