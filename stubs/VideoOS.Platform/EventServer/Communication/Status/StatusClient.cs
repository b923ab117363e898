// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using VideoOS.EventServer.Communication.Status.Client;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace VideoOS.EventServer.Communication.Status
{
    /// <summary>
    /// The Event Server's status service, in process: the status of a plug-in item comes from the
    /// item manager of the loaded plug-in whose item node has the item's kind.
    /// </summary>
    public class StatusClient
    {
        /// <summary>The state id of an item that is working.</summary>
        public static readonly Guid StateOk = new Guid("8f889129-4002-49be-9a35-34b4a9afd465");

        private readonly ServerId _serverId;

        internal StatusClient(ServerId serverId)
        {
            _serverId = serverId;
        }

        public delegate void GetStatusDetailsHandler(int requestId, string statusDetails);

        public event GetStatusDetailsHandler GetStatusDetailsEvent;

        public CommunicationState State
        {
            get { return CommunicationState.Opened; }
        }

        public void BeginGetStatusDetails(int requestId, string itemId, Guid kind, string language)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                ItemNode node = Node(kind);
                Item item = node != null ? node.ItemManager.GetItems().FirstOrDefault(i => i.FQID.ObjectId.ToString() == itemId) : null;
                string details = item != null ? node.ItemManager.GetItemStatusDetails(item, language) : null;
                GetStatusDetailsEvent?.Invoke(requestId, details);
            });
        }

        /// <summary>The item's states: Ok when a loaded plug-in knows it, none otherwise.</summary>
        public MapObjectState[] GetStatus(string objectId)
        {
            foreach (PluginDefinition definition in EnvironmentManager.Instance.AllPluginDefinitions.ToList())
                foreach (ItemNode node in Nodes(definition.ItemNodes))
                    if (node.ItemManager != null && node.ItemManager.GetItems().Any(i => i.FQID.ObjectId.ToString() == objectId))
                        return new[] { new MapObjectState { State = StateOk } };
            return new MapObjectState[0];
        }

        private static ItemNode Node(Guid kind)
        {
            return EnvironmentManager.Instance.AllPluginDefinitions.ToList().SelectMany(d => Nodes(d.ItemNodes)).FirstOrDefault(n => n.Kind == kind && n.ItemManager != null);
        }

        private static IEnumerable<ItemNode> Nodes(IEnumerable<ItemNode> nodes)
        {
            foreach (ItemNode node in nodes ?? new List<ItemNode>())
            {
                yield return node;
                foreach (ItemNode child in Nodes(node.Children))
                    yield return child;
            }
        }
    }
}
