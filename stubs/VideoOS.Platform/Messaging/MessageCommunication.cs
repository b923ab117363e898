// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// Messages pass between the plug-ins loaded in this process; each started communication is one
// endpoint (this machine, the environment's client type).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace VideoOS.Platform.Messaging
{
    public class MessageCommunication
    {
        public const string WhoAreOnlineRequest = "MessageCommunication.WhoAreOnlineRequest";
        public const string WhoAreOnlineResponse = "MessageCommunication.WhoAreOnlineResponse";
        public const string EndPointTableChangedIndication = "MessageCommunication.EndPointTableChangedIndication";

        private readonly List<KeyValuePair<CommunicationIdFilter, MessageReceiver>> _filters = new List<KeyValuePair<CommunicationIdFilter, MessageReceiver>>();

        internal MessageCommunication(ServerId serverId)
        {
            ServerId = serverId;
            Guid id = Guid.NewGuid();
            EndPointFQID = new FQID(new ServerId(EndPointType(EnvironmentManager.Instance.EnvironmentType), Dns.GetHostName(), 0, id), Guid.Empty, id, FolderType.No, Guid.Empty);
        }

        internal ServerId ServerId { get; private set; }

        internal FQID EndPointFQID { get; private set; }

        public bool IsConnected
        {
            get { return MessageCommunicationManager.Get(ServerId) == this; }
        }

        public event EventHandler ConnectionStateChangedEvent;

        public object RegisterCommunicationFilter(MessageReceiver receiver, CommunicationIdFilter filter)
        {
            var entry = new KeyValuePair<CommunicationIdFilter, MessageReceiver>(filter, receiver);
            lock (_filters) _filters.Add(entry);
            return entry;
        }

        public void UnRegisterCommunicationFilter(object registration)
        {
            lock (_filters) _filters.RemoveAll(f => registration != null && f.Equals(registration));
        }

        /// <summary>
        /// Sends to every started endpoint that destinationEndpoint names (all when null). The sender
        /// defaults to this endpoint. A WhoAreOnlineRequest is answered to this endpoint with the endpoint table.
        /// </summary>
        public void TransmitMessage(Message message, FQID destinationEndpoint, FQID destinationObject, FQID sender)
        {
            FQID from = sender ?? EndPointFQID;
            if (message.MessageId == WhoAreOnlineRequest)
            {
                var table = new Collection<EndPointIdentityData>(MessageCommunicationManager.All.Select(m => new EndPointIdentityData { EndPointFQID = m.EndPointFQID }).ToList());
                Task.Run(() => Deliver(new Message(WhoAreOnlineResponse, table), EndPointFQID, null, null));
                return;
            }
            foreach (MessageCommunication mc in MessageCommunicationManager.All)
            {
                if (destinationEndpoint == null || destinationEndpoint.EqualGuids(mc.EndPointFQID))
                    Task.Run(() => mc.Deliver(message, destinationEndpoint, destinationObject, from));
            }
        }

        /// <summary>Hands the message to the filters registered for its id; receivers see the object, else the endpoint, as destination.</summary>
        internal void Deliver(Message message, FQID destinationEndpoint, FQID destinationObject, FQID sender)
        {
            List<MessageReceiver> receivers;
            lock (_filters)
                receivers = _filters.Where(f => f.Key.CommunicationId == message.MessageId).Select(f => f.Value).ToList();
            foreach (MessageReceiver r in receivers)
            {
                try
                {
                    r(message, destinationObject ?? destinationEndpoint, sender);
                }
                catch (Exception ex)
                {
                    EnvironmentManager.Instance.Log(true, "MessageCommunication", message.MessageId + ": " + ex.Message, null);
                }
            }
        }

        private static string EndPointType(EnvironmentType environment)
        {
            switch (environment)
            {
                case EnvironmentType.SmartClient: return "SmartClient";
                case EnvironmentType.Administration: return "ManagementClient";
                case EnvironmentType.Service: return "EventServer";
                default: return "Standalone";
            }
        }
    }
}
