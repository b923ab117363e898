// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.Client
{
    /// <summary>One placed view item: its properties and the controls that show it.</summary>
    public class ViewItemManager
    {
        protected readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public ViewItemManager(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }

        public string GetProperty(string key)
        {
            string value;
            return _properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        /// <summary>The view item's properties are kept with the view in the client; nothing else to write.</summary>
        public void SaveProperties()
        {
        }

        public virtual void PropertiesLoaded() { }
        public virtual void Close() { }
        public virtual ViewItemWpfUserControl GenerateViewItemWpfUserControl() { return null; }
        public virtual ViewItemUserControl GenerateViewItemUserControl() { return null; }
        public virtual PropertiesUserControl GeneratePropertiesUserControl() { return null; }
    }
}
