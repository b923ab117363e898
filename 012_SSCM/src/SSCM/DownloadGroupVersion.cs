/*
 * Models one version of a group, holding download elements in a linked list for order and in a
 * dictionary keyed by element Name. When a version is loaded from XML, it keeps only elements
 * whose installer file exists on disk and also registers them in the engine's element collection.
 * Removing the last element asks the engine to remove this version, and through
 * DownloadGroup.RemoveGroupVersion that can in turn remove the group. The version serializes back
 * as a "version" element, with its elements in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SSCM
{
    // Represents an item group version
    // A group version has a version identifier
    // A group version can have multiple download items
    internal class DownloadGroupVersion : DownloadBase
    {
        public ICollection<DownloadElement> Elements => m_Elements;

        /// <summary>
        /// The live dictionary; changes made through it bypass the ordered list.
        /// </summary>
        public IDictionary<string, DownloadElement> ElementDictionary => m_ElementDictionary;

        public DownloadEngine Engine => DownloadEngine.Engine;

        private string m_Version;
        private readonly Dictionary<string, string> m_LocalizedNames = new Dictionary<string, string>();

        /// <summary>
        /// Back-reference to the owning group, set by both constructors.
        /// </summary>
        private DownloadGroup m_Group;

        private readonly LinkedList<DownloadElement> m_Elements = new LinkedList<DownloadElement>();
        private readonly Dictionary<string, DownloadElement>
            m_ElementDictionary = new Dictionary<string, DownloadElement>();

        public DownloadGroupVersion(DownloadGroup Group)
        {
            m_Group = Group;
        }

        public DownloadGroupVersion(DownloadGroup Group, XmlElement node)
        {
            m_Group = Group;
            // The version identifier comes from the element's "name" attribute.
            m_Version = node.GetAttribute("name");

            DownloadEngine.ReadLanguageDictionary((XmlElement)node.SelectSingleNode("localizednames"), m_LocalizedNames);

            var elements = node.SelectNodes("elements/element");
            if (elements != null)
                foreach (XmlElement element in elements)
                {
                    var downloadElement = new DownloadElement(this, element);
                    // Elements whose installer file is missing are dropped without any error.
                    if (ValidateDownloadElement(downloadElement))
                    {
                        m_Elements.AddLast(downloadElement);
                        // A duplicate element name throws ArgumentException, after the element has
                        // already been added to the list.
                        m_ElementDictionary.Add(downloadElement.Name, downloadElement);
                        // Only this loading path adds elements to Engine.Elements; AddElement does
                        // not.
                        Engine.Elements.Add(downloadElement);
                    }
                }
        }
        public DownloadElement this[string index] => m_ElementDictionary[index];

        public string Version
        {
            get => m_Version;
            set => m_Version = value;
        }

        public DownloadGroup Group
        {
            get => m_Group;
            set => m_Group = value;
        }

        public IEnumerable<DownloadElement> AllElements()
        {
            foreach (var element in m_Elements)
                yield return element;
        }

        /// <summary>
        /// The dictionary Add runs first, so a duplicate Name throws before the list is changed.
        /// </summary>
        public void AddElement(DownloadElement Element)
        {
            m_ElementDictionary.Add(Element.Name, Element);
            m_Elements.AddLast(Element);
        }

        /// <summary>
        /// When the list empties, the engine is asked to remove this version.
        /// </summary>
        public void RemoveElement(DownloadElement Element)
        {
            m_ElementDictionary.Remove(Element.Name);
            m_Elements.Remove(Element);
            if (m_Elements.Count == 0) Engine.RemoveGroupVersion(this);
        }

        /// <summary>
        /// Same merge rule as the group's: changed values overwrite, new keys are added, absent
        /// keys stay, and null is ignored.
        /// </summary>
        public void UpdateLocalizedNames(IDictionary<string, string> LocalizedNames)
        {
            if (LocalizedNames == null) return;
            foreach (var localizedName in LocalizedNames)
                if (m_LocalizedNames.ContainsKey(localizedName.Key))
                {
                    if (localizedName.Value != m_LocalizedNames[localizedName.Key])
                        m_LocalizedNames[localizedName.Key] = localizedName.Value;
                }
                else
                {
                    m_LocalizedNames.Add(localizedName.Key, localizedName.Value);
                }
        }

        /// <summary>
        /// Same move rule as DownloadGroup.MoveVersionToAfter, applied to the elements: a null
        /// target moves the element to the front, and an unknown or identical target is a no-op.
        /// </summary>
        internal void MoveElementToAfter(DownloadElement downloadElement, DownloadElement downloadElement_2)
        {
            var toMove = m_Elements.Find(downloadElement);
            if (toMove == null) return;

            var target = downloadElement_2 == null ? null : m_Elements.Find(downloadElement_2);
            if (downloadElement_2 != null && (target == null || target == toMove)) return;
            m_Elements.Remove(toMove);
            if (downloadElement_2 == null)
                m_Elements.AddFirst(downloadElement);
            else
                m_Elements.AddAfter(target, toMove);
        }

        /// <summary>
        /// Has no "en-US" step and falls back straight to the version string.
        /// </summary>
        public string GetName(string language)
        {
            return m_LocalizedNames.ContainsKey(language) ? m_LocalizedNames[language] : m_Version;
        }

        private bool ValidateDownloadElement(DownloadElement element)
        {
            // Builds the path from InstalledPath, then group name, version, element name, language
            // and installer path, e.g. InstalledPath/Tools/1.0/Setup/en-US/setup.exe.
            var fpath = Path.Combine(PublicInterface.InstalledPath, element.Group.Name, element.Version.Version, element.Name, element.Language, element.InstallerPath);
            if (!File.Exists(fpath))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Writes the name, the localized names, then each element in list order inside "elements".
        /// </summary>
        public override void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("version");
            xml.WriteAttributeString("name", Version);
            DownloadEngine.WriteLanguageDictionary(xml, "localizednames", m_LocalizedNames);

            xml.WriteStartElement("elements");
            foreach (var element in m_Elements) element.WriteToXmlWriter(xml);
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        public delegate void NotifyChange(DownloadGroupVersion sender);
    }
}
