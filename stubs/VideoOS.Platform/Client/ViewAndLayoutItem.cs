// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>A view: its layout (one rectangle a view item, on a 1000x1000 grid) and one child item a view item.</summary>
    public class ViewAndLayoutItem : ConfigItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("0A000000-0000-4000-8000-000000001001");
        public static readonly Guid CarrouselBuiltinId = new Guid("0A000000-0000-4000-8000-000000001002");
        public static readonly Guid HTMLBuiltinId = new Guid("0A000000-0000-4000-8000-000000001003");
        public static readonly Guid EmptyBuiltinId = new Guid("0A000000-0000-4000-8000-000000001000");

        public ViewAndLayoutItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        public Rectangle[] Layout { get; set; }

        public void InsertBuiltinViewItem(int index, Guid builtinId, Dictionary<string, string> properties)
        {
            Insert(index, builtinId, properties);
        }

        public void InsertViewItemPlugin(int index, ViewItemPlugin plugin, Dictionary<string, string> properties)
        {
            Insert(index, plugin.Id, properties);
        }

        /// <summary>The view item at the index as XML: its ViewItemId and properties.</summary>
        public string ViewItemConfigurationString(int index)
        {
            Item child = GetChildren()[index];
            return new XElement("viewitem", child.Properties.Select(p => new XElement("property", new XAttribute("key", p.Key), new XAttribute("value", p.Value)))).ToString();
        }

        /// <summary>Inserts a view item from the XML ViewItemConfigurationString gives.</summary>
        public void InsertViewItem(int index, string configuration)
        {
            Dictionary<string, string> properties = XElement.Parse(configuration).Elements("property").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
            string id;
            properties.TryGetValue("ViewItemId", out id);
            Insert(index, id != null ? new Guid(id) : Guid.Empty, properties);
        }

        /// <summary>Stores the view; the stand-in keeps its views in memory, so it is stored as it stands.</summary>
        public void Save()
        {
            Properties["Saved"] = DateTime.Now.ToString("o");
        }

        private void Insert(int index, Guid viewItemId, Dictionary<string, string> properties)
        {
            Item child = new Item(new FQID(FQID != null ? FQID.ServerId : null, FQID != null ? FQID.ObjectId : Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty), "ViewItem " + index);
            foreach (var p in properties)
                child.Properties[p.Key] = p.Value;
            child.Properties["ViewItemId"] = viewItemId.ToString();
            lock (Children)
                Children.Insert(Math.Min(index, Children.Count), child);
        }
    }
}
