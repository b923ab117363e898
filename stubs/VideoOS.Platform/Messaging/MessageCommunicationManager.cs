// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Messaging
{
    /// <summary>One MessageCommunication a server for this process; what is started stays until the process ends.</summary>
    public static class MessageCommunicationManager
    {
        private static readonly Dictionary<Guid, MessageCommunication> _started = new Dictionary<Guid, MessageCommunication>();

        internal static List<MessageCommunication> All
        {
            get { lock (_started) return new List<MessageCommunication>(_started.Values); }
        }

        public static void Start(ServerId serverId)
        {
            MessageCommunication created = null;
            lock (_started)
            {
                if (!_started.ContainsKey(serverId.Id))
                    _started[serverId.Id] = created = new MessageCommunication(serverId);
            }
            if (created != null)
                foreach (MessageCommunication mc in All)
                    mc.Deliver(new Message(MessageCommunication.EndPointTableChangedIndication), null, null, created.EndPointFQID);
        }

        public static MessageCommunication Get(ServerId serverId)
        {
            lock (_started)
            {
                MessageCommunication mc;
                return _started.TryGetValue(serverId.Id, out mc) ? mc : null;
            }
        }
    }
}
