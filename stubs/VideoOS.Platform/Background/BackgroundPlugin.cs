// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Background
{
    /// <summary>Runs in the environments it names; the host calls Init once and Close on exit.</summary>
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
        public abstract void Init();
        public abstract void Close();

        public virtual void ConfigurationChangedByServer()
        {
        }

        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        /// <summary>Reads the plug-in's stored properties (a file named after its Id under the data folder: property elements with key attribute).</summary>
        public void LoadProperties(bool reload)
        {
            string file = SiteStore.DataFile("BackgroundPluginProperties", Id.ToString());
            lock (_properties)
            {
                _properties.Clear();
                if (System.IO.File.Exists(file))
                    foreach (System.Xml.Linq.XElement p in System.Xml.Linq.XElement.Load(file).Elements("property"))
                        _properties[(string)p.Attribute("key")] = p.Value;
            }
        }

        public string GetProperty(string key)
        {
            lock (_properties)
            {
                string value;
                return _properties.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
