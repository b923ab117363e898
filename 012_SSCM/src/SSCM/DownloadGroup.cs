/*
 * Models a named group that holds several versions. Each version is stored twice: in a dictionary
 * keyed by its version string for lookup, and in a linked list that fixes enumeration and save
 * order. A group is built either empty or from a "group" XML element, and WriteToXmlWriter writes
 * it back in list order. Localized names and descriptions are per-language dictionaries read and
 * written through DownloadEngine helpers. Every add, remove or move must keep the dictionary and
 * list in step. Removing the last version asks the engine to drop the whole group.
 */
using System.Collections.Generic;
using System.Xml;

namespace SSCM
{
    // Represents an item group
    // The same group can have multiple versions
    internal class DownloadGroup : DownloadBase
    {
        /// <summary>
        /// Exposes the live dictionary, so changes made through it do not reach the order list that
        /// AllVersions and WriteToXmlWriter walk.
        /// </summary>
        public IDictionary<string, DownloadGroupVersion> DownloadGroupVersions => m_DownloadGroupVersions;

        public DownloadEngine Engine => DownloadEngine.Engine;

        // Group versions
        private readonly Dictionary<string, DownloadGroupVersion>
            m_DownloadGroupVersions = new Dictionary<string, DownloadGroupVersion>();

        /// <summary>
        /// Throws KeyNotFoundException when no version has this string.
        /// </summary>
        public DownloadGroupVersion this[string index] => m_DownloadGroupVersions[index];

        private string m_Name;
        /// <summary>
        /// Keyed by language code such as "en-US"; the descriptions dictionary below uses the same
        /// keys.
        /// </summary>
        private readonly Dictionary<string, string> m_LocalizedGroupNames = new Dictionary<string, string>();
        private string m_Description;
        private readonly Dictionary<string, string> m_LocalizedGroupDescriptions = new Dictionary<string, string>();

        // internal only slot for ordering the group versions

        private readonly LinkedList<DownloadGroupVersion>
            m_DownloadGroupVersionOrder = new LinkedList<DownloadGroupVersion>();

        public DownloadGroup()
        {
        }

        /// <summary>
        /// Reads the "name" attribute, both localized dictionaries and the nested versions, keeping
        /// the XML order of the versions.
        /// </summary>
        public DownloadGroup(XmlElement node)
        {
            m_Name = node.GetAttribute("name");

            DownloadEngine.ReadLanguageDictionary((XmlElement)node.SelectSingleNode("localizednames"),
                m_LocalizedGroupNames);
            DownloadEngine.ReadLanguageDictionary((XmlElement)node.SelectSingleNode("localizeddescriptions"),
                m_LocalizedGroupDescriptions);

            var versions = node.SelectNodes("versions/version");
            if (versions != null)
                foreach (XmlElement version in versions)
                {
                    var groupVersion = new DownloadGroupVersion(this, version);
                    // A version ends up with no elements when every element's installer file is
                    // missing on disk, and such a version is left out of both collections.
                    if (groupVersion.Elements.Count > 0)
                    {
                        m_DownloadGroupVersionOrder.AddLast(groupVersion);
                        // A repeated version name in the XML makes Add throw ArgumentException,
                        // which aborts this constructor.
                        m_DownloadGroupVersions.Add(groupVersion.Version, groupVersion);
                    }
                }
        }

        /// <summary>
        /// Yields in list order; changing the list while this is being enumerated makes the
        /// LinkedList enumerator throw.
        /// </summary>
        public IEnumerable<DownloadGroupVersion> AllVersions()
        {
            foreach (var groupVersion in m_DownloadGroupVersionOrder)
                yield return groupVersion;
        }

        public string Name
        {
            get => m_Name;
            set => m_Name = value;
        }

        /// <summary>
        /// Falls back from the requested language to "en-US", then to the plain Name; for example,
        /// a "de-DE" request with only "en-US" stored returns the English text.
        /// </summary>
        public string GetName(string language)
        {
            if (m_LocalizedGroupNames.ContainsKey(language)) return m_LocalizedGroupNames[language];
            if (m_LocalizedGroupNames.ContainsKey("en-US")) return m_LocalizedGroupNames["en-US"];
            return m_Name;
        }

        /// <summary>
        /// Merges rather than replaces: a changed value overwrites the stored one, a new key is
        /// added, and stored keys absent from the input stay. A null input does nothing.
        /// </summary>
        public void UpdateLocalizedGroupNames(IDictionary<string, string> LocalizedGroupNames)
        {
            if (LocalizedGroupNames == null) return;
            foreach (var localizedGroupName in LocalizedGroupNames)
                if (m_LocalizedGroupNames.ContainsKey(localizedGroupName.Key))
                {
                    if (localizedGroupName.Value != m_LocalizedGroupNames[localizedGroupName.Key])
                        m_LocalizedGroupNames[localizedGroupName.Key] = localizedGroupName.Value;
                }
                else
                {
                    m_LocalizedGroupNames.Add(localizedGroupName.Key, localizedGroupName.Value);
                }
        }

        /// <summary>
        /// Uses the same merge rule as UpdateLocalizedGroupNames, applied to the descriptions.
        /// </summary>
        public void UpdateLocalizedGroupDescriptions(IDictionary<string, string> LocalizedGroupDescriptions)
        {
            if (LocalizedGroupDescriptions == null) return;
            foreach (var localizedGroupDescription in LocalizedGroupDescriptions)
                if (m_LocalizedGroupDescriptions.ContainsKey(localizedGroupDescription.Key))
                {
                    if (localizedGroupDescription.Value != m_LocalizedGroupDescriptions[localizedGroupDescription.Key])
                        m_LocalizedGroupDescriptions[localizedGroupDescription.Key] = localizedGroupDescription.Value;
                }
                else
                {
                    m_LocalizedGroupDescriptions.Add(localizedGroupDescription.Key, localizedGroupDescription.Value);
                }
        }

        public string Description
        {
            get => m_Description;
            set => m_Description = value;
        }

        /// <summary>
        /// Unlike GetName, the last fallback is an empty string, not the Description property.
        /// </summary>
        public string GetDescription(string language)
        {
            if (m_LocalizedGroupDescriptions.ContainsKey(language)) return m_LocalizedGroupDescriptions[language];
            if (m_LocalizedGroupDescriptions.ContainsKey("en-US")) return m_LocalizedGroupDescriptions["en-US"];
            return string.Empty;
        }

        /// <summary>
        /// A version that is not held makes both Remove calls do nothing. When the order list
        /// empties, the engine is told to remove this group.
        /// </summary>
        public void RemoveGroupVersion(DownloadGroupVersion version)
        {
            m_DownloadGroupVersionOrder.Remove(version);
            m_DownloadGroupVersions.Remove(version.Version);
            if (m_DownloadGroupVersionOrder.Count == 0) Engine.RemoveGroup(this);
        }

        /// <summary>
        /// Returns the existing version or creates one and appends it at the end of the order. In
        /// both cases LocalizedNames is merged into the version's names.
        /// </summary>
        public DownloadGroupVersion GetOrCreateDownloadGroupVersion(string Version,
            IDictionary<string, string> LocalizedNames)
        {
            DownloadGroupVersion groupVersion;
            if (!m_DownloadGroupVersions.ContainsKey(Version))
            {
                groupVersion = new DownloadGroupVersion(this);
                groupVersion.Version = Version;

                m_DownloadGroupVersions.Add(Version, groupVersion);
                m_DownloadGroupVersionOrder.AddLast(groupVersion);
                // set all servers/languages for this new group version as checked


                foreach (var system in Engine.AllSystems())
                    foreach (var language in system.AllLanguages())
                        system.SetGroupVersionChecked(language, groupVersion, true);
            }
            else
            {
                groupVersion = m_DownloadGroupVersions[Version];
            }

            groupVersion.UpdateLocalizedNames(LocalizedNames);

            return groupVersion;
        }

        /// <summary>
        /// Moves a version so that it follows the second one, or to the front when the second is
        /// null. With order A,B,C, moving C after A gives A,C,B, and moving B with null gives
        /// B,A,C.
        /// </summary>
        internal void MoveVersionToAfter(DownloadGroupVersion downloadElement, DownloadGroupVersion downloadElement_2)
        {
            var toMove = m_DownloadGroupVersionOrder.Find(downloadElement);
            if (toMove == null) return;

            var target = downloadElement_2 == null ? null : m_DownloadGroupVersionOrder.Find(downloadElement_2);
            // Does nothing when the target is not in this group or is the version being moved, so
            // the list is never left without the removed node.
            if (downloadElement_2 != null && (target == null || target == toMove)) return;
            m_DownloadGroupVersionOrder.Remove(toMove);
            if (downloadElement_2 == null)
                m_DownloadGroupVersionOrder.AddFirst(downloadElement);
            else
                m_DownloadGroupVersionOrder.AddAfter(target, toMove);
        }

        /// <summary>
        /// Versions are written in linked-list order, so that order, not the dictionary's, is what
        /// a reload restores.
        /// </summary>
        public override void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("group");
            xml.WriteAttributeString("name", Name);
            DownloadEngine.WriteLanguageDictionary(xml, "localizednames", m_LocalizedGroupNames);
            DownloadEngine.WriteLanguageDictionary(xml, "localizeddescriptions", m_LocalizedGroupDescriptions);

            xml.WriteStartElement("versions");
            foreach (var groupVersion in m_DownloadGroupVersionOrder) groupVersion.WriteToXmlWriter(xml);
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        public delegate void NotifyChange(DownloadGroup sender);
    }
}
