/*
 * Stores a URL and a display index, and on every read of the configuration property builds a fresh
 * XML viewitem element whose single weburl property carries the stored URL.
 */
namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Holds a URL and a display index, which is -1 until set.
    /// </summary>
    public class HtmlViewer
    {

        private string _url;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }


        private int displayIndex = -1;
        

        public HtmlViewer(string url)
        {
            _url = url;
        }

        public int DisplayIndex
        {
            get { return displayIndex; }
            set { displayIndex = value; }
        }

        /// <summary>
        /// The view item configuration that shows the URL in the HTML5 view item plugin.
        /// </summary>
        public string SmartHTML5PluginConfigurationString
        {
            get
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement viewItem = doc.CreateElement("viewitem");
                // A new GUID is generated on each read, so two reads return strings that differ in
                // the id attribute.
                viewItem.SetAttribute("id", System.Guid.NewGuid().ToString());
                viewItem.SetAttribute("displayname", "Smart HTML5");
                viewItem.SetAttribute("shortcut", "");
                viewItem.SetAttribute("type", "SmartHTML5ViewItem");
                viewItem.AppendChild(doc.CreateElement("iteminfo"));
                System.Xml.XmlElement properties = doc.CreateElement("properties");
                System.Xml.XmlElement property = doc.CreateElement("property");
                property.SetAttribute("name", "weburl");
                // A null URL is written as an empty value, and the XML writer escapes characters
                // such as ampersands and quotes.
                property.SetAttribute("value", _url ?? "");
                properties.AppendChild(property);
                viewItem.AppendChild(properties);
                // The viewitem element becomes the document root, so OuterXml returns only that
                // element, without an XML declaration.
                doc.AppendChild(viewItem);
                return doc.OuterXml;
            }
        }
    }
}
