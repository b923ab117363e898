// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;

namespace VideoOS.Platform.Messaging
{
    /// <summary>Data of "SmartClient.SmartClientMessageCommand": a message the client shows to its user.</summary>
    public class SmartClientMessageData
    {
        public SmartClientMessageDataType MessageType { get; set; }
        public SmartClientMessageDataPriority Priority { get; set; }
        public bool IsClosable { get; set; }
        public Guid MessageId { get; set; }
        public string Message { get; set; }
        public string ButtonText { get; set; }
    }
}
