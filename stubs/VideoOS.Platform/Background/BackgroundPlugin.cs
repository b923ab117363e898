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

        /// <summary>Takes the properties from options the plug-in read (Configuration.GetOptionsConfiguration).</summary>
        public void Deserialize(System.Xml.XmlNode node)
        {
            PluginProperties.FromXml(node, _properties);
        }

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }
    }
}
