// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The form in which the plug-ins' option, settings-panel and background properties are stored.
using System.Collections.Generic;
using System.Xml;

namespace VideoOS.Platform
{
    internal static class PluginProperties
    {
        internal static XmlNode ToXml(Dictionary<string, string> properties)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("properties");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, string> p in properties)
            {
                XmlElement e = doc.CreateElement("property");
                e.SetAttribute("key", p.Key);
                e.SetAttribute("value", p.Value ?? "");
                root.AppendChild(e);
            }
            return root;
        }

        internal static void FromXml(XmlNode node, Dictionary<string, string> properties)
        {
            if (node == null)
                return;
            foreach (XmlNode e in node.SelectNodes("property"))
                properties[e.Attributes["key"].Value] = e.Attributes["value"].Value;
        }
    }
}
