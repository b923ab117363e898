// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
// In-process: an item's status details are what the loaded plug-in that serves its kind answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace VideoOS.EventServer.Communication.Status
{
    public class StatusClient
    {
        public CommunicationState State { get; private set; } = CommunicationState.Opened;

        public void Close()
        {
            State = CommunicationState.Closed;
        }

        public event VideoOS.EventServer.Communication.Status.Client.GetStatusDetailsEventHandler GetStatusDetailsEvent;

        /// <summary>Answers through GetStatusDetailsEvent, on another thread, with the item's status details.</summary>
        public void BeginGetStatusDetails(int requestId, string itemId, Guid kind, string language)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                string details = GetStatusDetails(itemId, kind, string.IsNullOrEmpty(language) ? "en-US" : language);
                GetStatusDetailsEvent?.Invoke(requestId, details);
            });
        }

        /// <summary>The map states of the item: the Event Server's running state for an item a loaded plug-in serves, none otherwise.</summary>
        public VideoOS.EventServer.Communication.Map.MapObjectState[] GetStatus(string itemId)
        {
            Guid id;
            if (!Guid.TryParse(itemId, out id) || Configuration.Instance.GetItem(id, Guid.Empty) == null)
                return new VideoOS.EventServer.Communication.Map.MapObjectState[0];
            return new[] { new VideoOS.EventServer.Communication.Map.MapObjectState { State = new Guid("8f889129-4002-49be-9a35-34b4a9afd465") } };
        }

        /// <summary>The status details XML of the item, null when no loaded plug-in serves its kind or the item is unknown.</summary>
        public string GetStatusDetails(string itemId, Guid kind, string language)
        {
            List<PluginDefinition> definitions;
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                definitions = new List<PluginDefinition>(EnvironmentManager.Instance.AllPluginDefinitions);
            Stack<ItemNode> stack = new Stack<ItemNode>(definitions.SelectMany(d => d.ItemNodes ?? new List<ItemNode>()));
            while (stack.Count > 0)
            {
                ItemNode node = stack.Pop();
                foreach (ItemNode child in node.Children)
                    stack.Push(child);
                if (node.Kind != kind || node.ItemManager == null)
                    continue;
                Item item = node.ItemManager.GetItem(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, new Guid(itemId), FolderType.No, kind));
                if (item != null)
                    return node.ItemManager.GetItemStatusDetails(item, language);
            }
            return null;
        }
    }
}
