// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System;
using System.Collections.Generic;
using System.Xml;

namespace VideoOS.Platform.Background
{
    /// <summary>Runs in the environments it names; the host calls Init once and Close on exit.</summary>
    public abstract class BackgroundPlugin : PropertyClass
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<EnvironmentType> TargetEnvironments { get; }
        public abstract void Init();
        public abstract void Close();

        internal override Guid PropertiesId
        {
            get { return Id; }
        }

        public virtual void ConfigurationChangedByServer()
        {
        }

        /// <summary>The properties read by Deserialize.</summary>
        protected Dictionary<string, string> _properties = new Dictionary<string, string>();

        /// <summary>Reads the properties of a stored options node (as OptionsDialogPlugin.SaveProperties writes it).</summary>
        public void Deserialize(XmlNode node)
        {
            _properties = OptionsProperties.Read(node);
        }

        /// <summary>The property's value, null when it is not there.</summary>
        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }
    }
}
