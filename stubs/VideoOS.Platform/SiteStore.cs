// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The site's items come from Site.xml (embedded; VIDEOOS_SITE_XML names another file); what the
// plug-ins save goes to a local folder (VIDEOOS_DATA, else VideoOS.Platform under the local app data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform
{
    internal static class SiteStore
    {
        private static XElement _site;
        private static Item _master;
        private static readonly object _lock = new object();

        internal static XElement Site
        {
            get
            {
                lock (_lock)
                {
                    if (_site == null)
                    {
                        string file = Environment.GetEnvironmentVariable("VIDEOOS_SITE_XML");
                        if (!string.IsNullOrEmpty(file))
                            _site = XElement.Load(file);
                        else
                            using (Stream s = typeof(SiteStore).Assembly.GetManifestResourceStream("VideoOS.Platform.Site.xml"))
                                _site = XElement.Load(s);
                    }
                    return _site;
                }
            }
        }

        /// <summary>The management server item with the whole tree below it.</summary>
        internal static Item MasterItem
        {
            get
            {
                lock (_lock)
                {
                    if (_master == null)
                    {
                        _master = Build(Site.Element("item"), null, null);
                        // A device's related items (its microphone, speaker) are the ids of its related attribute.
                        Func<string, Item> find = id => AllItems(_master).First(i => i.FQID.ObjectId == new Guid(id));
                        foreach (XElement e in Site.Descendants("item").Where(e => e.Attribute("related") != null))
                            find((string)e.Attribute("id")).Related.AddRange(((string)e.Attribute("related")).Split(';').Select(find));
                    }
                    return _master;
                }
            }
        }

        private static Item Build(XElement e, ServerId serverId, Item parent)
        {
            Guid kind = (Guid)typeof(Kind).GetField((string)e.Attribute("kind")).GetValue(null);
            Guid id = new Guid((string)e.Attribute("id"));
            if (kind == Kind.Server)
                serverId = new ServerId((string)e.Attribute("serverType"), (string)e.Attribute("host"), (int)e.Attribute("port"), id);
            FQID fqid = new FQID(serverId, parent != null ? parent.FQID.ObjectId : Guid.Empty, id, FolderType.No, kind);
            if (kind == Kind.Screen)
                fqid.ObjectIdString = id.ToString();
            Item item = kind == Kind.View ? new Client.SCViewAndLayoutItem(fqid, (string)e.Attribute("name"), e)
                : IsDevice(kind) ? new DeviceItem(fqid, (string)e.Attribute("name"))
                : kind == Kind.Server && serverId.ServerType != "XPCO" ? new RecorderItem(fqid, (string)e.Attribute("name")) : new Item(fqid, (string)e.Attribute("name"));
            foreach (XAttribute a in e.Attributes().Where(a => a.Name.LocalName.StartsWith("p.")))
                item.Properties[a.Name.LocalName.Substring(2)] = a.Value;
            foreach (XElement c in e.Elements("item"))
                item.Children.Add(Build(c, serverId, item));
            return item;
        }

        private static bool IsDevice(Guid kind)
        {
            return kind == Kind.Camera || kind == Kind.Microphone || kind == Kind.Speaker || kind == Kind.Metadata || kind == Kind.InputEvent || kind == Kind.Output;
        }

        internal static IEnumerable<Item> AllItems(Item root)
        {
            yield return root;
            foreach (Item c in root.Children)
                foreach (Item i in AllItems(c))
                    yield return i;
        }

        internal static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("VIDEOOS_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VideoOS.Platform");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string DataFile(string area, string name)
        {
            string folder = Path.Combine(DataFolder, area);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name + ".xml");
        }

        /// <summary>The server's custom setting stored under the id, null when none was saved.</summary>
        internal static string ReadCustomSetting(Guid id)
        {
            string file = DataFile("CustomSettings", id.ToString());
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        internal static void WriteCustomSetting(Guid id, string data)
        {
            File.WriteAllText(DataFile("CustomSettings", id.ToString()), data ?? "");
        }
    }
}
