// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
using System.Collections.Generic;

namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>A view layout of the site (Site.xml: layoutgroup/layout with id, name and a DefinitionXml child).</summary>
    public class Layout : IConfigurationChildItem
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public string Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get { return Name; } }

        public string GetProperty(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }
    }
}
