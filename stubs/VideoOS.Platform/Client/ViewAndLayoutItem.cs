// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// A view: its layout (tile rectangles on a 1000 x 1000 canvas) and one view item per tile. Each
// view item is an Item whose properties hold "ViewItemId" (the built-in kind or the plug-in id),
// "Index" and the item's own settings; its configuration string is
// <viewitem id displayname type><iteminfo viewitemid/><properties><property name value/>...</properties></viewitem>.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace VideoOS.Platform.Client
{
    public class ViewAndLayoutItem : ConfigItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("0B000000-0000-4000-8000-000000000001");
        public static readonly Guid EmptyBuiltinId = new Guid("0B000000-0000-4000-8000-000000000002");
        public static readonly Guid HTMLBuiltinId = new Guid("0B000000-0000-4000-8000-000000000003");
        public static readonly Guid CarrouselBuiltinId = new Guid("0B000000-0000-4000-8000-000000000004");

        private static readonly Dictionary<Guid, string> BuiltinTypes = new Dictionary<Guid, string>
        {
            { CameraBuiltinId, "Camera" },
            { EmptyBuiltinId, "Empty" },
            { HTMLBuiltinId, "HTML" },
            { CarrouselBuiltinId, "Carrousel" }
        };

        private Rectangle[] _layout = new Rectangle[0];

        public ViewAndLayoutItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        /// <summary>Setting it keeps the view items of the tiles that remain and fills new tiles with empty items.</summary>
        public Rectangle[] Layout
        {
            get { return _layout; }
            set
            {
                _layout = value ?? new Rectangle[0];
                lock (Children)
                {
                    while (Children.Count > _layout.Length)
                        Children.RemoveAt(Children.Count - 1);
                    while (Children.Count < _layout.Length)
                        Children.Add(NewViewItem(Children.Count, EmptyBuiltinId, "Empty", new Dictionary<string, string>()));
                }
            }
        }

        public void InsertBuiltinViewItem(int index, Guid builtinId, Dictionary<string, string> properties)
        {
            string name = BuiltinTypes.ContainsKey(builtinId) ? BuiltinTypes[builtinId] : "View item";
            string cameraId;
            if (builtinId == CameraBuiltinId && properties.TryGetValue("CameraId", out cameraId))
            {
                Item camera = Configuration.Instance.GetItem(new Guid(cameraId), Kind.Camera);
                if (camera != null)
                    name = camera.Name;
                properties = new Dictionary<string, string>(properties);
                properties["CurrentCameraId"] = cameraId;
            }
            Replace(index, NewViewItem(index, builtinId, name, properties));
        }

        public void InsertViewItemPlugin(int index, ViewItemPlugin viewItemPlugin, Dictionary<string, string> properties)
        {
            Replace(index, NewViewItem(index, viewItemPlugin.Id, viewItemPlugin.Name, properties));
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
                foreach (KeyValuePair<Guid, string> builtin in BuiltinTypes)
                    if (type.IndexOf(builtin.Value, StringComparison.OrdinalIgnoreCase) >= 0)
                        viewItemId = builtin.Key;
            }
            Dictionary<string, string> properties = new Dictionary<string, string>();
            foreach (XmlElement property in viewItem.SelectNodes("properties/property"))
                properties[property.GetAttribute("name")] = property.GetAttribute("value");
            Replace(index, NewViewItem(index, viewItemId, viewItem.GetAttribute("displayname"), properties));
        }

        public string ViewItemConfigurationString(int index)
        {
            Item item;
            lock (Children)
                item = Children[index];
            XmlDocument doc = new XmlDocument();
            XmlElement viewItem = doc.CreateElement("viewitem");
            viewItem.SetAttribute("id", item.FQID.ObjectId.ToString());
            viewItem.SetAttribute("displayname", item.Name ?? "");
            viewItem.SetAttribute("shortcut", "");
            Guid viewItemId = new Guid(item.Properties["ViewItemId"]);
            viewItem.SetAttribute("type", BuiltinTypes.ContainsKey(viewItemId) ? BuiltinTypes[viewItemId] : "Plugin");
            XmlElement itemInfo = doc.CreateElement("iteminfo");
            itemInfo.SetAttribute("viewitemid", viewItemId.ToString());
            viewItem.AppendChild(itemInfo);
            XmlElement properties = doc.CreateElement("properties");
            foreach (KeyValuePair<string, string> p in item.Properties.Where(p => p.Key != "ViewItemId" && p.Key != "Index" && p.Key != "CurrentCameraId"))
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
            EnvironmentManager.Instance.Log(false, "SmartClient", "View '" + Name + "' saved with " + _layout.Length + " view items");
        }

        private void Replace(int index, Item viewItem)
        {
            lock (Children)
            {
                if (index < 0 || index >= Children.Count)
                    throw new ArgumentOutOfRangeException("index", "View '" + Name + "' has " + Children.Count + " view items");
                Children[index] = viewItem;
            }
        }

        private Item NewViewItem(int index, Guid viewItemId, string name, Dictionary<string, string> properties)
        {
            Item item = new Item(new FQID(FQID.ServerId, FQID.ObjectId, Guid.NewGuid(), FolderType.No, Guid.Empty), name);
            foreach (KeyValuePair<string, string> p in properties)
                item.Properties[p.Key] = p.Value;
            item.Properties["ViewItemId"] = viewItemId.ToString();
            item.Properties["Index"] = index.ToString();
            return item;
        }
    }
}
