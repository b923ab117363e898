/*
 * Models a page that lists groups. The page refers to groups only by name and shares the group
 * objects owned by the engine. It is built either from explicit values or from a "page" XML
 * element; group names that the engine does not know are skipped. The page is saved with its
 * attributes, its localized headers under "header", and one name-only reference per group.
 */
using System.Collections.Generic;
using System.Xml;

namespace SSCM
{
    // This class represents a page on the disc
    // A page contains a list of groups. Groups can be represented
    // on multiple pages

    internal class DownloadPage : DownloadBase
    {
        private string _fileName;
        private string _filePath;
        private string _header;
        private string _name;
        private string _localizedName;

        /// <summary>
        /// Keyed by language code.
        /// </summary>
        private readonly Dictionary<string, string> _localizedPageHeaders = new Dictionary<string, string>(); //Add Language to page Header

        /// <summary>
        /// Keyed by group name. The values are the same objects found in
        /// DownloadEngine.Engine.DownloadGroups.
        /// </summary>
        private readonly Dictionary<string, DownloadGroup> _downloadGroups = new Dictionary<string, DownloadGroup>();

        public DownloadPage()
        {
        }

        public DownloadPage(string name, string fileName, string filePath, 
            IDictionary<string, string> LocalizedHeaders,
            string localizedName)
        {
            _name = name;
            _localizedName = localizedName;
            _fileName = fileName;
            _filePath = filePath;

            // A null LocalizedHeaders leaves the header dictionary empty.
            UpdateLocalizedsHeaders(LocalizedHeaders);
        }

        public DownloadPage(XmlElement node)
        {
            _name = node.GetAttribute("name");
            _fileName = node.GetAttribute("filename");
            _filePath = node.GetAttribute("path");
            _localizedName = node.GetAttribute("localizedname");

            // Headers sit one level down, under "header/localizedheaders". _header itself is not
            // read here and stays null until it is set.
            DownloadEngine.ReadLanguageDictionary((XmlElement)node.SelectSingleNode("header/localizedheaders"), _localizedPageHeaders);

            var groups = node.SelectNodes("groups/group");
            if (groups != null)
                foreach (XmlElement group in groups)
                {
                    var groupName = group.GetAttribute("name");
                    // A name missing from the engine is dropped, and a name repeated in the XML
                    // makes Add throw.
                    if (DownloadEngine.Engine.DownloadGroups.TryGetValue(groupName, out var dGroup))
                        _downloadGroups.Add(dGroup.Name, dGroup);
                }
        }

        public override void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("page");
            xml.WriteAttributeString("name", _name);
            xml.WriteAttributeString("localizedname", _localizedName);
            xml.WriteAttributeString("filename", _fileName);
            xml.WriteAttributeString("path", _filePath);

            xml.WriteStartElement("header");
            DownloadEngine.WriteLanguageDictionary(xml, "localizedheaders", _localizedPageHeaders);
            xml.WriteEndElement();

            WriteGroupReferences(xml, _downloadGroups);

            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes only each group's name, not its versions or localized text.
        /// </summary>
        public static void WriteGroupReferences(XmlTextWriter xml, Dictionary<string, DownloadGroup> groups)
        {
            xml.WriteStartElement("groups");
            foreach (var group in groups.Values)
            {
                xml.WriteStartElement("group");
                xml.WriteAttributeString("name", group.Name);
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }

        public IDictionary<string, DownloadGroup> DownloadGroups => _downloadGroups;

        /// <summary>
        ///     Page name (in default language)
        /// </summary>
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string LocalizedName
        {
            get => _localizedName;
            set => _localizedName = value;
        }

        public string FileName
        {
            get => _fileName;
            set => _fileName = value;
        }

        public string Header
        {
            get => _header;
            set => _header = value;
        }

        public string FilePath
        {
            get => _filePath;
            set => _filePath = value;
        }

        /// <summary>
        /// Falls back from the requested language to "en-US" and then to the Header property.
        /// </summary>
        public string GetHeader(string language)
        {
            if (_localizedPageHeaders.ContainsKey(language))
                    return _localizedPageHeaders[language];

            if (_localizedPageHeaders.ContainsKey("en-US"))
                        return _localizedPageHeaders["en-US"];

            return _header;
        }

        /// <summary>
        /// Has no "en-US" step and falls back straight to the Header property.
        /// </summary>
        public string GetLocalizedHeader(string language)
        {
            return _localizedPageHeaders.ContainsKey(language) ? _localizedPageHeaders[language] : _header;
        }

        /// <summary>
        /// Merges into the existing headers: changed values overwrite, new keys are added, absent
        /// keys stay, and null is ignored.
        /// </summary>
        public void UpdateLocalizedsHeaders(IDictionary<string, string> LocalizedHeaders)
        {
            if (LocalizedHeaders == null) return;
            foreach (var localized in LocalizedHeaders)
                if (_localizedPageHeaders.ContainsKey(localized.Key))
                {
                    if (localized.Value != _localizedPageHeaders[localized.Key])
                        _localizedPageHeaders[localized.Key] = localized.Value;
                }
                else
                {
                    _localizedPageHeaders.Add(localized.Key, localized.Value);
                }
        }

        public delegate void NotifyChange(DownloadPage sender);
    }
}
