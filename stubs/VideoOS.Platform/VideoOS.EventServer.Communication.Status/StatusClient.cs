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
