// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using VideoOS.EventServer.Communication.Map.Client;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

namespace VideoOS.EventServer.Communication.Map
{
    /// <summary>
    /// The Event Server's map service for one server, in process: the plug-in items are the item
    /// configurations stored on this site; a long-poll for changes answers with the items stored
    /// or changed since the time asked; an action on an item is handed to the loaded plug-ins as
    /// the message PlugInActionCommand.
    /// </summary>
    public class MapClient
    {
        /// <summary>The message an item action is passed on as; its data is the MapPlugInAction.</summary>
        public const string PlugInActionCommand = "Map.PlugInActionCommand";

        private readonly ServerId _serverId;
        private int _requestId;

        internal MapClient(ServerId serverId)
        {
            _serverId = serverId;
        }

        public delegate void GetPlugInItemChangesHandler(int requestId, MapPlugInItems mapPluginItems);

        public event GetPlugInItemChangesHandler GetPlugInItemChangesEvent;

        public CommunicationState State
        {
            get { return CommunicationState.Opened; }
        }

        public int NextRequestId()
        {
            return Interlocked.Increment(ref _requestId);
        }

        public MapPlugInItems GetPlugInItems()
        {
            return new MapPlugInItems { Items = Items(DateTime.MinValue), Timestamp = DateTime.Now };
        }

        /// <summary>Answers after at most waitMilliseconds with the items changed since the time given (null when none).</summary>
        public void BeginGetPlugInItemChanges(int requestId, DateTime since, int waitMilliseconds)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                DateTime end = DateTime.Now.AddMilliseconds(waitMilliseconds);
                MapPlugInItem[] changed;
                while ((changed = Items(since)).Length == 0 && DateTime.Now < end)
                    Thread.Sleep(200);
                GetPlugInItemChangesEvent?.Invoke(requestId, changed.Length > 0 ? new MapPlugInItems { Items = changed, Timestamp = DateTime.Now } : null);
            });
        }

        /// <summary>The icon bytes of the item's icon id; the stand-in's items have no icons of their own.</summary>
        public byte[] GetIconData(Guid kind, Guid iconId)
        {
            return null;
        }

        public void ActivatePlugInAction(Guid kind, string itemId, string actionId)
        {
            EnvironmentManager.Instance.SendMessage(new Message(PlugInActionCommand, new MapPlugInAction { Kind = kind, ItemId = itemId, ActionId = actionId }));
        }

        private MapPlugInItem[] Items(DateTime since)
        {
            List<MapPlugInItem> items = new List<MapPlugInItem>();
            string folder = Path.GetDirectoryName(SiteStore.DataFile("ItemConfigurations", "x"));
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                if (File.GetLastWriteTime(file) <= since)
                    continue;
                foreach (XElement e in XElement.Load(file).Elements("item"))
                    items.Add(new MapPlugInItem
                    {
                        ID = ((Guid)e.Attribute("objectId")).ToString(),
                        Name = (string)e.Attribute("name"),
                        ItemType = (Guid)e.Attribute("kind"),
                        Icon = Guid.Empty,
                        ContextMenu = new MapPlugInContextMenuItem[0]
                    });
            }
            return items.ToArray();
        }
    }
}
