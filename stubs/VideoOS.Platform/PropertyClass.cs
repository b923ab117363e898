// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The properties are stored per owner id (and per global/user flag) in SiteStore's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform
{
    /// <summary>Named string properties that a plug-in part keeps and the host stores for it.</summary>
    public abstract class PropertyClass
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>The id the properties are stored under.</summary>
        internal virtual Guid PropertiesId
        {
            get { return Guid.Empty; }
        }

        public string GetProperty(string key)
        {
            string value;
            lock (_values) return _values.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            lock (_values) _values[key] = value;
        }

        /// <summary>Reads the stored properties; false when none were stored.</summary>
        public bool LoadProperties(bool global)
        {
            string file = SiteStore.DataFile("Properties", PropertiesId + (global ? ".global" : ".user"));
            if (!File.Exists(file))
                return false;
            lock (_values)
                foreach (XElement p in XElement.Load(file).Elements("property"))
                    _values[(string)p.Attribute("key")] = p.Value;
            return true;
        }

        public void SaveProperties(bool global)
        {
            XElement root;
            lock (_values) root = new XElement("properties", _values.Select(p => new XElement("property", new XAttribute("key", p.Key), p.Value ?? "")));
            root.Save(SiteStore.DataFile("Properties", PropertiesId + (global ? ".global" : ".user")));
        }
    }
}
