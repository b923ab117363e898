// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// A view: its layout (rectangles in a 1000 x 1000 space) and one view item per rectangle, each
    /// with the properties ViewItemId (which built-in or plug-in item) and its own settings.
    /// </summary>
    public class ViewAndLayoutItem : ConfigItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("0B000000-0000-4000-8000-000000000001");
        public static readonly Guid CarrouselBuiltinId = new Guid("0B000000-0000-4000-8000-000000000002");
        public static readonly Guid HTMLBuiltinId = new Guid("0B000000-0000-4000-8000-000000000003");
        public static readonly Guid EmptyBuiltinId = new Guid("0B000000-0000-4000-8000-000000000004");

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
            Item viewItem = new Item(new FQID(FQID.ServerId, FQID.ObjectId, Guid.NewGuid(), FolderType.No, Guid.Empty), "");
            viewItem.Properties["ViewItemId"] = builtinId.ToString();
            foreach (KeyValuePair<string, string> p in properties)
                viewItem.Properties[p.Key] = p.Value;
            _viewItems.Insert(Math.Min(index, _viewItems.Count), viewItem);
        }

        public override List<Item> GetChildren()
        {
            return new List<Item>(_viewItems);
        }

        public void InsertViewItemPlugin(int index, ViewItemPlugin viewItemPlugin, Dictionary<string, string> properties)
        {
            InsertBuiltinViewItem(index, viewItemPlugin.Id, properties);
        }

        public override void RemoveChild(Item item)
        {
            _viewItems.Remove(item);
        }

        /// <summary>The view item at the index as XML: its properties, ViewItemId among them.</summary>
        public string ViewItemConfigurationString(int index)
        {
            return new XElement("viewitem", _viewItems[index].Properties.Select(p => new XElement("property", new XAttribute("key", p.Key), new XAttribute("value", p.Value ?? "")))).ToString();
        }

        /// <summary>Inserts a view item from the XML ViewItemConfigurationString gives.</summary>
        public void InsertViewItem(int index, string configuration)
        {
            Dictionary<string, string> properties = XElement.Parse(configuration).Elements("property").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
            string id;
            InsertBuiltinViewItem(index, properties.TryGetValue("ViewItemId", out id) ? new Guid(id) : EmptyBuiltinId, properties);
        }

        /// <summary>Stores the view; the stand-in keeps its views in memory, so it is stored as it stands.</summary>
        public void Save()
        {
            Properties["Saved"] = DateTime.Now.ToString("o");
        }
    }
}
