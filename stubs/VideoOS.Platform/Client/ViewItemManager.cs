// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform.Client
{
    /// <summary>
    /// One placed view item: its properties and the controls that show it. SaveProperties stores
    /// the properties in the data folder under the view item's FQID (else its type); a manager of
    /// the same view item finds them there on first use.
    /// </summary>
    public class ViewItemManager
    {
        private Dictionary<string, string> _loadedProperties;

        public ViewItemManager(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }

        /// <summary>The id of the view item plug-in that made this manager (set by the host).</summary>
        public Guid Id { get; set; }

        /// <summary>This view item within its view (set by the host).</summary>
        public FQID FQID { get; set; }

        /// <summary>Raised when the host changes the view item's properties.</summary>
        public event EventHandler PropertyChangedEvent;

        protected Dictionary<string, string> _properties
        {
            get
            {
                if (_loadedProperties == null)
                {
                    _loadedProperties = new Dictionary<string, string>();
                    string file = PropertiesFile;
                    if (File.Exists(file))
                        foreach (XElement p in XElement.Load(file).Elements("property"))
                            _loadedProperties[(string)p.Attribute("key")] = p.Value;
                }
                return _loadedProperties;
            }
        }

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public void SaveProperties()
        {
            new XElement("properties", _properties.Select(p => new XElement("property", new XAttribute("key", p.Key), p.Value))).Save(PropertiesFile);
        }

        private string PropertiesFile
        {
            get { return SiteStore.DataFile("ViewItemProperties", FQID != null ? FQID.ObjectId.ToString() : Type); }
        }

        public virtual void PropertiesLoaded() { }
        public virtual void Close() { }
        public virtual ViewItemWpfUserControl GenerateViewItemWpfUserControl() { return null; }
        public virtual ViewItemUserControl GenerateViewItemUserControl() { return null; }
        public virtual PropertiesUserControl GeneratePropertiesUserControl() { return null; }
    }
}
