// Stands in for the host SDK (the Event Server's communication clients); written from the calls the plug-ins make.
// In-process: the plug-in items are the items of the loaded plug-ins' item nodes that carry map
// icons or a context menu; a long poll answers with the items whose icon or status details changed
// since the previous answer; a plug-in action is the TriggerCommand the host sends to the item, with
// the logged-in user as sender.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;

namespace VideoOS.EventServer.Communication.Map.Client
{
    public class MapClient
    {
        private int _requestId;
        private Dictionary<string, string> _lastSeen = new Dictionary<string, string>();

        public CommunicationState State { get; private set; } = CommunicationState.Opened;

        public event GetPlugInItemChangesEventHandler GetPlugInItemChangesEvent;

        public void Close()
        {
            State = CommunicationState.Closed;
        }

        public int NextRequestId()
        {
            return Interlocked.Increment(ref _requestId);
        }

        public MapPlugInItems GetPlugInItems()
        {
            List<MapPlugInItem> items = Snapshot().Select(s => s.Item1).ToList();
            lock (_lastSeen)
                _lastSeen = Snapshot().ToDictionary(s => s.Item1.ID, s => s.Item2);
            return new MapPlugInItems { Items = items.ToArray(), Timestamp = DateTime.Now };
        }

        /// <summary>Answers through GetPlugInItemChangesEvent after the timeout with the items changed since the last answer.</summary>
        public void BeginGetPlugInItemChanges(int requestId, DateTime since, int timeoutMs)
        {
            Task.Delay(timeoutMs).ContinueWith(t =>
            {
                if (State != CommunicationState.Opened)
                    return;
                List<MapPlugInItem> changed = new List<MapPlugInItem>();
                lock (_lastSeen)
                {
                    Dictionary<string, string> now = new Dictionary<string, string>();
                    foreach (Tuple<MapPlugInItem, string> s in Snapshot())
                    {
                        now[s.Item1.ID] = s.Item2;
                        string before;
                        if (!_lastSeen.TryGetValue(s.Item1.ID, out before) || before != s.Item2)
                            changed.Add(s.Item1);
                    }
                    _lastSeen = now;
                }
                GetPlugInItemChangesEvent?.Invoke(requestId, new MapPlugInItems { Items = changed.ToArray(), Timestamp = DateTime.Now });
            });
        }

        public byte[] GetIconData(Guid kind, Guid iconId)
        {
            foreach (ItemNode node in Nodes())
            {
                Icon icon;
                if (node.Kind == kind && node.MapIconDictionary != null && (node.MapIconDictionary.TryGetValue(iconId, out icon) || node.MapIconDictionary.TryGetValue(kind, out icon)) && icon != null)
                    using (MemoryStream ms = new MemoryStream())
                    {
                        icon.Save(ms);
                        return ms.ToArray();
                    }
            }
            return null;
        }

        public void ActivatePlugInAction(Guid kind, string itemId, string actionId)
        {
            Item user = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.User).FirstOrDefault(u => u.Name == VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite).UserName);
            FQID sender = null;
            if (user != null)
                sender = new FQID(user.FQID.ServerId, Guid.Empty, user.FQID.ObjectId, FolderType.No, Kind.User) { ObjectIdString = user.Name };
            FQID destination = new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, new Guid(itemId), FolderType.No, kind);
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, actionId), destination, sender);
        }

        private static IEnumerable<ItemNode> Nodes()
        {
            List<PluginDefinition> definitions;
            lock (EnvironmentManager.Instance.AllPluginDefinitions)
                definitions = new List<PluginDefinition>(EnvironmentManager.Instance.AllPluginDefinitions);
            Stack<ItemNode> stack = new Stack<ItemNode>(definitions.SelectMany(d => d.ItemNodes ?? new List<ItemNode>()));
            while (stack.Count > 0)
            {
                ItemNode node = stack.Pop();
                yield return node;
                foreach (ItemNode child in node.Children)
                    stack.Push(child);
            }
        }

        /// <summary>Each map plug-in item with what tells a change: its icon key and status details.</summary>
        private static List<Tuple<MapPlugInItem, string>> Snapshot()
        {
            List<Tuple<MapPlugInItem, string>> result = new List<Tuple<MapPlugInItem, string>>();
            foreach (ItemNode node in Nodes().Where(n => n.ItemManager != null && (n.MapIconDictionary != null || n.ContextMenu != null)))
            {
                List<Item> items;
                try { items = node.ItemManager.GetItems(); }
                catch (Exception) { continue; }
                foreach (Item item in items ?? new List<Item>())
                {
                    Guid icon = item.MapIconKey != Guid.Empty ? item.MapIconKey : node.Kind;
                    string details;
                    try { details = node.ItemManager.GetItemStatusDetails(item, "en-US"); }
                    catch (Exception) { details = null; }
                    MapPlugInItem mapItem = new MapPlugInItem
                    {
                        ID = item.FQID.ObjectId.ToString(),
                        Name = item.Name,
                        ItemType = node.Kind,
                        Icon = icon,
                        ContextMenu = (node.ContextMenu ?? new System.Collections.ObjectModel.Collection<MapAlarmContextMenu>()).Select(m => new MapPlugInContextMenuItem { ID = m.Command, Text = m.Text }).ToArray()
                    };
                    result.Add(Tuple.Create(mapItem, icon + "|" + details));
                }
            }
            return result;
        }
    }
}
