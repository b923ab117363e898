// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
// The form in which option pages' properties are stored: <properties><property key="…">value</property></properties>.
using System.Collections.Generic;
using System.Xml;

namespace VideoOS.Platform
{
    internal static class OptionsProperties
    {
        internal static Dictionary<string, string> Read(XmlNode node)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            if (node != null)
                foreach (XmlNode p in node.SelectNodes("property"))
                    properties[p.Attributes["key"].Value] = p.InnerText;
            return properties;
        }

        internal static XmlNode Write(Dictionary<string, string> properties)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("properties");
            foreach (KeyValuePair<string, string> p in properties)
            {
                XmlElement e = doc.CreateElement("property");
                e.SetAttribute("key", p.Key);
                e.InnerText = p.Value ?? "";
                root.AppendChild(e);
            }
            doc.AppendChild(root);
            return root;
        }
    }
}
