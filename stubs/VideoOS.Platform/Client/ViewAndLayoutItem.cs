// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// A view: its layout (rectangles in a 1000 x 1000 space) and one view item per rectangle, each
    /// with the properties ViewItemId (which built-in or plug-in item) and its own settings.
    /// Inserting at a place replaces its view item; places without one hold an empty view item. A
    /// view item's configuration string is
    /// &lt;viewitem id displayname type&gt;&lt;iteminfo viewitemid/&gt;&lt;properties&gt;&lt;property name value/&gt;…&lt;/properties&gt;&lt;/viewitem&gt;.
    /// </summary>
    public class ViewAndLayoutItem : ConfigItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("0B000000-0000-4000-8000-000000000001");
        public static readonly Guid CarrouselBuiltinId = new Guid("0B000000-0000-4000-8000-000000000002");
        public static readonly Guid HTMLBuiltinId = new Guid("0B000000-0000-4000-8000-000000000003");
        public static readonly Guid EmptyBuiltinId = new Guid("0B000000-0000-4000-8000-000000000004");

        private static readonly string[] BuiltinNames = { "Camera", "Carrousel", "HTML", "Empty" };

        private readonly List<Item> _viewItems = new List<Item>();

        public ViewAndLayoutItem(FQID fqid, string name) : base(fqid, name)
        {
            Layout = new Rectangle[0];
        }

        /// <summary>A view of Site.xml: layout="x,y,w,h;..." and viewitem children (builtin="Camera", p.* properties).</summary>
        internal ViewAndLayoutItem(FQID fqid, string name, XElement e) : this(fqid, name)
        {
            Layout = ((string)e.Attribute("layout") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split(',').Select(int.Parse).ToArray()).Select(r => new Rectangle(r[0], r[1], r[2], r[3])).ToArray();
            foreach (XElement v in e.Elements("viewitem"))
                InsertBuiltinViewItem(_viewItems.Count, (Guid)typeof(ViewAndLayoutItem).GetField((string)v.Attribute("builtin") + "BuiltinId").GetValue(null),
                    v.Attributes().Where(a => a.Name.LocalName.StartsWith("p.")).ToDictionary(a => a.Name.LocalName.Substring(2), a => a.Value));
        }

        public Rectangle[] Layout { get; set; }

        public void InsertBuiltinViewItem(int index, Guid builtinId, Dictionary<string, string> properties)
        {
            Item viewItem = NewViewItem(builtinId, "", properties);
            if (builtinId == CameraBuiltinId && properties.ContainsKey("CameraId"))
                viewItem.Properties["CurrentCameraId"] = properties["CameraId"];
            Put(index, viewItem);
        }

        public void InsertViewItemPlugin(int index, ViewItemPlugin viewItemPlugin, Dictionary<string, string> properties)
        {
            Put(index, NewViewItem(viewItemPlugin.Id, viewItemPlugin.Name, properties));
        }

        /// <summary>Inserts a view item from its configuration string (ViewItemConfigurationString).</summary>
        public void InsertViewItem(int index, string configuration)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(configuration);
            XmlElement viewItem = (XmlElement)doc.SelectSingleNode("viewitem");
            XmlElement itemInfo = (XmlElement)viewItem.SelectSingleNode("iteminfo");
            Guid viewItemId = Guid.Empty;
            if (itemInfo == null || !Guid.TryParse(itemInfo.GetAttribute("viewitemid"), out viewItemId))
            {
                string type = viewItem.GetAttribute("type");
                foreach (string builtin in BuiltinNames)
                    if (type.IndexOf(builtin, StringComparison.OrdinalIgnoreCase) >= 0)
                        viewItemId = BuiltinId(builtin);
            }
            Dictionary<string, string> properties = new Dictionary<string, string>();
            foreach (XmlElement property in viewItem.SelectNodes("properties/property"))
                properties[property.GetAttribute("name")] = property.GetAttribute("value");
            Put(index, NewViewItem(viewItemId, viewItem.GetAttribute("displayname"), properties));
        }

        public string ViewItemConfigurationString(int index)
        {
            Item item = GetChildren()[index];
            Guid viewItemId = new Guid(item.Properties["ViewItemId"]);
            XmlDocument doc = new XmlDocument();
            XmlElement viewItem = doc.CreateElement("viewitem");
            viewItem.SetAttribute("id", item.FQID.ObjectId.ToString());
            viewItem.SetAttribute("displayname", item.Name ?? "");
            viewItem.SetAttribute("shortcut", "");
            viewItem.SetAttribute("type", BuiltinNames.FirstOrDefault(b => BuiltinId(b) == viewItemId) ?? "Plugin");
            XmlElement itemInfo = doc.CreateElement("iteminfo");
            itemInfo.SetAttribute("viewitemid", viewItemId.ToString());
            viewItem.AppendChild(itemInfo);
            XmlElement properties = doc.CreateElement("properties");
            foreach (KeyValuePair<string, string> p in item.Properties.Where(p => p.Key != "ViewItemId" && p.Key != "CurrentCameraId"))
            {
                XmlElement property = doc.CreateElement("property");
                property.SetAttribute("name", p.Key);
                property.SetAttribute("value", p.Value ?? "");
                properties.AppendChild(property);
            }
            viewItem.AppendChild(properties);
            doc.AppendChild(viewItem);
            return doc.OuterXml;
        }

        /// <summary>Saves the view in the client (the stand-in keeps views in memory).</summary>
        public void Save()
        {
            EnvironmentManager.Instance.Log(false, "SmartClient", "View '" + Name + "' saved with " + Layout.Length + " view items");
        }

        public override List<Item> GetChildren()
        {
            lock (_viewItems)
            {
                while (_viewItems.Count < Layout.Length)
                    _viewItems.Add(EmptyViewItem(_viewItems.Count));
                return new List<Item>(_viewItems);
            }
        }

        /// <summary>Replaces the view item at the place; a place past the last view item is reached through empty ones.</summary>
        private void Put(int index, Item viewItem)
        {
            if (index < 0 || (Layout.Length > 0 && index >= Layout.Length))
                throw new ArgumentOutOfRangeException("index", "View '" + Name + "' has " + Layout.Length + " view items");
            lock (_viewItems)
            {
                while (_viewItems.Count < index)
                    _viewItems.Add(EmptyViewItem(_viewItems.Count));
                if (index < _viewItems.Count)
                    _viewItems[index] = viewItem;
                else
                    _viewItems.Add(viewItem);
                viewItem.Properties["Index"] = index.ToString();
            }
        }

        private Item NewViewItem(Guid viewItemId, string name, Dictionary<string, string> properties)
        {
            Item viewItem = new Item(new FQID(FQID.ServerId, FQID.ObjectId, Guid.NewGuid(), FolderType.No, Guid.Empty), name);
            viewItem.Properties["ViewItemId"] = viewItemId.ToString();
            foreach (KeyValuePair<string, string> p in properties)
                viewItem.Properties[p.Key] = p.Value;
            return viewItem;
        }

        private Item EmptyViewItem(int index)
        {
            Item viewItem = NewViewItem(EmptyBuiltinId, "", new Dictionary<string, string>());
            viewItem.Properties["Index"] = index.ToString();
            return viewItem;
        }

        private static Guid BuiltinId(string name)
        {
            return (Guid)typeof(ViewAndLayoutItem).GetField(name + "BuiltinId").GetValue(null);
        }
    }
}
