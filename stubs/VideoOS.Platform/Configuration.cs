// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// Site items come from SiteStore (Site.xml); plug-in item and option configurations are files in
// SiteStore's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace VideoOS.Platform
{
    public class Configuration
    {
        private static readonly Configuration _instance = new Configuration();
        private readonly object _lock = new object();

        public static Configuration Instance
        {
            get { return _instance; }
        }

        #region Site items

        public Item GetItem(FQID fqid)
        {
            if (fqid == null)
                return null;
            return GetItem(fqid.ObjectId, fqid.Kind);
        }

        /// <summary>The site item or plug-in item with this id; kind Guid.Empty matches any kind.</summary>
        public Item GetItem(Guid objectId, Guid kind)
        {
            Item found = SiteStore.AllItems(SiteStore.MasterItem).FirstOrDefault(i => i.FQID.ObjectId == objectId && (kind == Guid.Empty || i.FQID.Kind == kind));
            if (found == null && (kind == Kind.Window || kind == Guid.Empty))
                found = Client.ClientControl.Instance.Windows.FirstOrDefault(i => i.FQID.ObjectId == objectId);
            if (found != null)
                return found;
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(SiteStore.DataFile("ItemConfigurations", "x")), "*.xml"))
            {
                found = ReadItems(new Guid(Path.GetFileNameWithoutExtension(file))).FirstOrDefault(i => i.FQID.ObjectId == objectId && (kind == Guid.Empty || i.FQID.Kind == kind));
                if (found != null)
                    return found;
            }
            return null;
        }

        public List<Item> GetItems()
        {
            return new List<Item> { SiteStore.MasterItem };
        }

        public List<Item> GetItemsByKind(Guid kind)
        {
            List<Item> items = SiteStore.AllItems(SiteStore.MasterItem).Where(i => i.FQID.Kind == kind).ToList();
            if (kind == Kind.Window)
                items.AddRange(Client.ClientControl.Instance.Windows);
            return items;
        }

        /// <summary>The site items whose name contains the text (case-insensitive), at most maxCount.</summary>
        public List<Item> GetItemsBySearch(string searchText, int maxCount, int timeoutSeconds, out SearchResult result)
        {
            List<Item> found = SiteStore.AllItems(SiteStore.MasterItem).Where(i => i.Name != null && i.Name.IndexOf(searchText ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            result = found.Count == 0 ? SearchResult.NotFound : found.Count == 1 ? SearchResult.FoundOne : found.Count > maxCount ? SearchResult.TooMany : SearchResult.OK;
            return found.Take(maxCount).ToList();
        }

        public List<Item> GetItemsByKind(Guid kind, ItemHierarchy hierarchy)
        {
            // The system-defined tree of a device or event kind: a folder per server holding that server's items of the kind (servers and windows stay a plain list).
            if (hierarchy != ItemHierarchy.UserDefined && kind != Kind.Server && kind != Kind.Window)
                return SiteStore.AllItems(SiteStore.MasterItem).Where(s => s.FQID.Kind == Kind.Server && s.Children.Any(c => c.FQID.Kind == kind)).Select(s =>
                {
                    Item folder = new Item(new FQID(s.FQID.ServerId, Guid.Empty, s.FQID.ObjectId, FolderType.SystemDefined, kind), s.Name);
                    folder.SetChildren(s.Children.Where(c => c.FQID.Kind == kind).ToList());
                    return folder;
                }).ToList();
            return GetItemsByKind(kind);
        }

        #endregion

        #region Plug-in item configurations

        /// <summary>Drops what is cached for the kind, so the next read comes from the store (this store caches nothing).</summary>
        public void RefreshConfiguration(Guid kind)
        {
        }

        public List<Item> GetItemConfigurations(Guid pluginId, Item parentItem, Guid kind)
        {
            Guid parentId = parentItem != null ? parentItem.FQID.ObjectId : Guid.Empty;
            return ReadItems(pluginId).Where(i => i.FQID.Kind == kind && i.FQID.ParentId == parentId).ToList();
        }

        public List<Item> GetItemConfigurations(ServerId serverId, Guid pluginId, Item parentItem, Guid kind)
        {
            return GetItemConfigurations(pluginId, parentItem, kind);
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            return ReadItems(pluginId).FirstOrDefault(i => i.FQID.Kind == kind && i.FQID.ObjectId == objectId);
        }

        public Item GetItemConfiguration(ServerId serverId, Guid pluginId, Guid kind, Guid objectId)
        {
            return GetItemConfiguration(pluginId, kind, objectId);
        }

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                List<Item> items = ReadItems(pluginId);
                items.RemoveAll(i => i.FQID.ObjectId == item.FQID.ObjectId);
                items.Add(item);
                WriteItems(pluginId, items);
            }
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            lock (_lock)
            {
                List<Item> items = ReadItems(pluginId);
                items.RemoveAll(i => i.FQID.ObjectId == item.FQID.ObjectId);
                WriteItems(pluginId, items);
            }
        }

        private List<Item> ReadItems(Guid pluginId)
        {
            string file = SiteStore.DataFile("ItemConfigurations", pluginId.ToString());
            List<Item> items = new List<Item>();
            if (!File.Exists(file))
                return items;
            foreach (XElement e in XElement.Load(file).Elements("item"))
            {
                ServerId serverId = new ServerId((string)e.Attribute("serverType"), (string)e.Attribute("host"), (int)e.Attribute("port"), (Guid)e.Attribute("serverId"));
                FQID fqid = new FQID(serverId, (Guid)e.Attribute("parentId"), (Guid)e.Attribute("objectId"), (FolderType)Enum.Parse(typeof(FolderType), (string)e.Attribute("folderType")), (Guid)e.Attribute("kind"));
                fqid.ObjectIdString = (string)e.Attribute("objectIdString");
                Item item = new Item(fqid, (string)e.Attribute("name"));
                foreach (XElement p in e.Elements("property"))
                    item.Properties[(string)p.Attribute("key")] = p.Value;
                items.Add(item);
            }
            return items;
        }

        private void WriteItems(Guid pluginId, List<Item> items)
        {
            XElement root = new XElement("items");
            foreach (Item item in items)
            {
                ServerId s = item.FQID.ServerId ?? EnvironmentManager.Instance.MasterSite.ServerId;
                root.Add(new XElement("item",
                    new XAttribute("name", item.Name ?? ""),
                    new XAttribute("objectId", item.FQID.ObjectId),
                    item.FQID.ObjectIdString != null ? new XAttribute("objectIdString", item.FQID.ObjectIdString) : null,
                    new XAttribute("parentId", item.FQID.ParentId),
                    new XAttribute("kind", item.FQID.Kind),
                    new XAttribute("folderType", item.FQID.FolderType),
                    new XAttribute("serverType", s.ServerType ?? ""),
                    new XAttribute("host", s.ServerHostname ?? ""),
                    new XAttribute("port", s.Serverport),
                    new XAttribute("serverId", s.Id),
                    item.Properties.Select(p => new XElement("property", new XAttribute("key", p.Key), p.Value))));
            }
            root.Save(SiteStore.DataFile("ItemConfigurations", pluginId.ToString()));
        }

        #endregion

        #region Options configurations

        /// <summary>The options saved under the id (per user when privateSetting), null when none were saved.</summary>
        public XmlNode GetOptionsConfiguration(Guid id, bool privateSetting)
        {
            string file = SiteStore.DataFile("Options", id + (privateSetting ? ".private" : ".global"));
            if (!File.Exists(file))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.DocumentElement;
        }

        public void SaveOptionsConfiguration(Guid id, bool privateSetting, XmlNode options)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.ImportNode(options, true));
            doc.Save(SiteStore.DataFile("Options", id + (privateSetting ? ".private" : ".global")));
        }

        #endregion
    }
}
