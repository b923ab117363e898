/*
 * Keeps an in-memory catalog of downloadable installers and saves it as XML. Groups hold versions,
 * and versions hold elements; server systems own download pages and per-language check states.
 * DownloadEngine is a single, lazily created instance through which callers add systems, pages,
 * groups and elements, and each new item is checked in every language of every existing system.
 * ReadFromXmlDom clears the catalog and rebuilds it from an sscm document. WriteConfig writes the
 * catalog to a new config file, regenerates each system's pages under a named semaphore and event,
 * then swaps the new file into place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Text;
using System.Threading;
using System.ComponentModel;

namespace SSCM
{
    /// <summary>
    /// Common base for catalog items that can serialize themselves as a child element of an already
    /// open XmlTextWriter.
    /// </summary>
    abstract class DownloadBase 
    {
        /// <summary>
        /// Implementations write one complete element; the caller owns the writer and any
        /// surrounding start and end tags.
        /// </summary>
        public abstract void WriteToXmlWriter(XmlTextWriter xml);
    }

    /// <summary>
    /// One installer inside a group version for a single language, with a display name, optional
    /// per-language names and an uninstall command.
    /// </summary>
    class DownloadElement : DownloadBase
    {
        private string m_Name;
        private string m_InstallerPath;
        private string m_UnInstallerPath;
        private string m_Language;
        /// <summary>
        /// Group and Version are set only by the constructors and have no setters, so an element
        /// stays tied to the version it was created for.
        /// </summary>
        private DownloadGroup m_Group;
        private DownloadGroupVersion m_Version;
        
        public DownloadGroup Group
        {
            get{return m_Group;}
        }

        public DownloadGroupVersion Version
        {
            get{return m_Version;}
        }

        /// <summary>
        /// Detaches the element from its version only; the engine's element list is left as it is,
        /// whereas DownloadEngine.RemoveElement does both.
        /// </summary>
        public void Remove()
        {
            m_Version.RemoveElement(this);
        }


        public string UnInstallerPath
        {
            get { return m_UnInstallerPath; }
            set { m_UnInstallerPath = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set 
            {
                m_Name = value;
            }
        }

        public string Language
        {
            get { return m_Language; }
            set
            {
                m_Language = value;
            }
        }

        /// <summary>
        /// Maps culture names such as de-DE to translated display names; filled by the constructors
        /// and by UpdateLocalizedNames.
        /// </summary>
        private Dictionary<string, string> m_LocalizedNames = new Dictionary<string, string>();

        /// <summary>
        /// Falls back in three steps: the requested language, then en-US, then the plain Name. With
        /// entries only for en-US, asking for fr-FR returns the en-US text; with no entries at all
        /// it returns Name.
        /// </summary>
        public string GetName(string language)
        {
            if (m_LocalizedNames.ContainsKey(language))
            {
                return m_LocalizedNames[language];
            }
            else if (m_LocalizedNames.ContainsKey("en-US"))
            {
                return m_LocalizedNames["en-US"];
            }
            return m_Name;
        }

        public string InstallerPath
        {
            get { return m_InstallerPath; }
            set
            {
                m_InstallerPath = value;
            }
        }

        /// <summary>
        /// Builds the relative folder path group, version, name, language with the platform
        /// separator, e.g. group Client, version 1.0, name Setup, language de-DE gives
        /// Client\1.0\Setup\de-DE on Windows.
        /// </summary>
        public string GetPath()
        {
            return Path.Combine(Path.Combine(Path.Combine(Group.Name, Version.Version), Name), Language);
        }

        /// <summary>
        /// Same four parts as GetPath but always joined with forward slashes and followed by the
        /// installer file, e.g. Client/1.0/Setup/de-DE/setup.exe.
        /// </summary>
        public string GetLink()
        {
            return Group.Name + "/" + Version.Version + "/" + Name + "/" + Language + "/" + InstallerPath;
        }

        /// <summary>
        /// Merges rather than replaces: keys in the argument overwrite or add entries, keys absent
        /// from the argument keep their current text, and a null argument changes nothing.
        /// </summary>
        public void UpdateLocalizedNames(IDictionary<string, string> LocalizedNames)
        {
            if (LocalizedNames == null)
            {
                return;
            }
            foreach (KeyValuePair<string,string> p in LocalizedNames)
            {
                if (m_LocalizedNames.ContainsKey(p.Key))
                {
                    if (p.Value != m_LocalizedNames[p.Key])
                    {
                        m_LocalizedNames[p.Key] = p.Value;
                    }
                }
                else
                {
                    m_LocalizedNames.Add(p.Key, p.Value);
                }
            }
        }

        /// <summary>
        /// Builds an element from values supplied in code; the localized names are merged into an
        /// empty dictionary, so a null LocalizedNames leaves it empty.
        /// </summary>
        public DownloadElement(string DisplayName, IDictionary<string, string> LocalizedNames, DownloadGroup group, DownloadGroupVersion version, string installerPath, string unInstallerPath, string Language)
        {
            Name = DisplayName;
            UpdateLocalizedNames(LocalizedNames);
            m_Group = group;
            m_Version = version;
            m_InstallerPath = installerPath;
            m_UnInstallerPath = unInstallerPath;
            m_Language = Language;
        }

        /// <summary>
        /// Builds an element from a node in the form written by WriteToXmlWriter; the group is
        /// taken from the version, and the attribute names read here must match the ones written
        /// there, including uninstallcommand for the uninstaller path.
        /// </summary>
        public DownloadElement(DownloadGroupVersion Version, XmlElement node)
        {
            m_Version = Version;
            m_Group = Version.Group;
            Name = node.GetAttribute("name");
            InstallerPath = node.GetAttribute("installerpath");
            UnInstallerPath = node.GetAttribute("uninstallcommand");
            Language = node.GetAttribute("language");
            // A missing localizednames child passes null, which ReadLanguageDictionary treats as
            // nothing to read.
            DownloadEngine.ReadLanguageDictionary((XmlElement)node.SelectSingleNode("localizednames"), m_LocalizedNames);

        }


        /// <summary>
        /// Writes name, installerpath, language and uninstallcommand attributes and a
        /// localizednames child holding the translated names as CDATA.
        /// </summary>
        public override void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("element");
            xml.WriteAttributeString("name", Name);
            xml.WriteAttributeString("installerpath", InstallerPath);
            xml.WriteAttributeString("language", Language);
            xml.WriteAttributeString("uninstallcommand",m_UnInstallerPath);
            DownloadEngine.WriteLanguageDictionary(xml, "localizednames", m_LocalizedNames);
            xml.WriteEndElement();
        }
    }

    /// <summary>
    /// Central store for systems, groups and elements, reached through the static Engine property;
    /// additions and removals go through its methods so the lookup dictionaries, the ordered group
    /// list and each system's check states stay in step.
    /// </summary>
    class DownloadEngine
    {
        /// <summary>
        /// Created on the first read of Engine and then reused for the life of the process.
        /// </summary>
        private static DownloadEngine m_Engine = null;
        /// <summary>
        /// Systems keyed by their Name, not by their ID.
        /// </summary>
        private Dictionary<string, DownloadServerSystem> m_Systems = new Dictionary<string, DownloadServerSystem>();
        /// <summary>
        /// Groups keyed by name for lookup; m_DownloadGroupOrder holds the same groups in display
        /// and save order, and the two are always changed together.
        /// </summary>
        private Dictionary<string, DownloadGroup> m_DownloadGroups = new Dictionary<string, DownloadGroup>();
        private LinkedList<DownloadGroup> m_DownloadGroupOrder = new LinkedList<DownloadGroup>();
        /// <summary>
        /// Flat list of elements across all groups and versions, searched by RemoveElement when
        /// matching on installer path, group, version and language.
        /// </summary>
        private List<DownloadElement> m_Elements = new List<DownloadElement>();

        /// <summary>
        /// Fixed list of culture names filled by the constructor with en-US first; ClearEngine does
        /// not touch it.
        /// </summary>
        private LinkedList<string> m_LanguageOrder = new LinkedList<string>();

        private Dictionary<string, List<string>> m_GroupsOnPage = new Dictionary<string, List<string>>();

        /// <summary>
        /// The live dictionary is returned, so callers can change it without going through the
        /// engine's methods.
        /// </summary>
        public IDictionary<string, DownloadServerSystem> Systems { 
            get { return m_Systems; } 
        }
        public IDictionary<string, DownloadGroup> DownloadGroups { 
            get { return m_DownloadGroups; } 
        }
        public ICollection<DownloadElement> Elements
        {
            get{return m_Elements;}
        }

        public string SSCMVersion 
        {
            get 
            {
                Version v = this.GetType().Assembly.GetName().Version;
                return string.Format("{0}.{1}", v.Major, v.Minor);
            }
        }
        /// <summary>
        /// Only systems and groups are counted; elements are not looked at.
        /// </summary>
        public bool IsEmpty
        {
            get { return m_Systems.Count == 0 && m_DownloadGroups.Count == 0; }
        }

        /// <summary>
        /// Lazily creates the single instance; the private constructor keeps other code from making
        /// a second one.
        /// </summary>
        public static DownloadEngine Engine
        {
            get
            {
                if (m_Engine == null)
                {
                    m_Engine = new DownloadEngine();
                }
                return m_Engine;
            }
        }
        
        /// <summary>
        /// Fills the language order with 31 culture names, en-US first and the rest sorted by code;
        /// this order is what AllLanguages yields.
        /// </summary>
        private DownloadEngine()
        {
            m_LanguageOrder.AddLast("en-US");
            m_LanguageOrder.AddLast("ar-SA");
            m_LanguageOrder.AddLast("bg-BG");
            m_LanguageOrder.AddLast("cs-CZ");
            m_LanguageOrder.AddLast("da-DK");
            m_LanguageOrder.AddLast("de-DE");
            m_LanguageOrder.AddLast("es-ES");
            m_LanguageOrder.AddLast("fa-IR");
            m_LanguageOrder.AddLast("fi-FI");
            m_LanguageOrder.AddLast("fr-FR");
            m_LanguageOrder.AddLast("he-IL");
            m_LanguageOrder.AddLast("hi-IN");
            m_LanguageOrder.AddLast("hr-HR");
            m_LanguageOrder.AddLast("hu-HU");
            m_LanguageOrder.AddLast("is-IS");
            m_LanguageOrder.AddLast("it-IT");
            m_LanguageOrder.AddLast("ja-JP");
            m_LanguageOrder.AddLast("ko-KR");
            m_LanguageOrder.AddLast("nb-NO");
            m_LanguageOrder.AddLast("nl-NL");
            m_LanguageOrder.AddLast("pl-PL");
            m_LanguageOrder.AddLast("pt-BR");
            m_LanguageOrder.AddLast("ru-RU");
            m_LanguageOrder.AddLast("sk-SK");
            m_LanguageOrder.AddLast("sr-Latn-RS");
            m_LanguageOrder.AddLast("sv-SE");
            m_LanguageOrder.AddLast("th-TH");
            m_LanguageOrder.AddLast("tr-TR");
            m_LanguageOrder.AddLast("uk-UA");
            m_LanguageOrder.AddLast("zh-CN");
            m_LanguageOrder.AddLast("zh-TW");
        }

        /// <summary>
        /// Yields groups in display order, the order changed by MoveGroupToAfter and used when
        /// saving; changing the list while a caller is still iterating makes the enumerator throw.
        /// </summary>
        public IEnumerable<DownloadGroup> AllGroups()
        {
            foreach (DownloadGroup g in m_DownloadGroupOrder)
            {
                yield return g;
            }
        }

        public IEnumerable<string> AllLanguages()
        {
            foreach (string g in m_LanguageOrder)
            {
                yield return g;
            }
        }

        /// <summary>
        /// Order follows the dictionary's enumeration, not any user-chosen order.
        /// </summary>
        public IEnumerable<DownloadServerSystem> AllSystems()
        {
            foreach (DownloadServerSystem g in m_Systems.Values)
            {
                yield return g;
            }
        }
        
        /// <summary>
        /// Walks groups in display order and, inside each, the versions returned by that group's
        /// AllVersions.
        /// </summary>
        public IEnumerable<DownloadGroupVersion> AllGroupVersions()
        {
            foreach (DownloadGroup m in m_DownloadGroupOrder)
            {
                foreach (DownloadGroupVersion v in m.AllVersions())
                {
                    yield return v;
                }
            }
        }

        public IEnumerable<DownloadElement> AllElements()
        {
            foreach (DownloadElement g in m_Elements)
            {
                yield return g;
            }
        }
        /// <summary>
        /// Returns the existing group of that name, or creates one at the end of the display order.
        /// A new group is checked for every language of every existing system, so it starts out
        /// visible everywhere. In both cases the given localized names and descriptions are passed
        /// to the group's update methods.
        /// </summary>
        public DownloadGroup GetOrCreateDownloadGroup(string GroupName,IDictionary<string,string> LocalizedGroupNames, IDictionary<string,string> LocalizedGroupDescriptions)
        {
            DownloadGroup group;
            if (!m_DownloadGroups.ContainsKey(GroupName))
            {
                group = new DownloadGroup();
                group.Name = GroupName;
                m_DownloadGroups.Add(GroupName, group);
                m_DownloadGroupOrder.AddLast(group);

                foreach (DownloadServerSystem system in AllSystems())
                {
                    foreach (string lang in system.AllLanguages())
                    {
                        system.SetGroupChecked(lang, group, true);
                    }
                }
            }
            else
            {
                group = m_DownloadGroups[GroupName];
            }
            group.UpdateLocalizedGroupNames(LocalizedGroupNames);
            group.UpdateLocalizedGroupDescriptions(LocalizedGroupDescriptions);

            return group;
        }

        /// <summary>
        /// Moves MovingGroup to just after PositionGroup, or to the front when PositionGroup is
        /// null. The node removed above is re-linked, which LinkedList allows since it no longer
        /// belongs to a list. If PositionGroup is not in the list or is MovingGroup, nothing
        /// moves.
        /// </summary>
        internal void MoveGroupToAfter(DownloadGroup MovingGroup, DownloadGroup PositionGroup)
        {
            var node = m_DownloadGroupOrder.Find(MovingGroup);
            if (node == null) return;
            var target = PositionGroup == null ? null : m_DownloadGroupOrder.Find(PositionGroup);
            if (PositionGroup != null && (target == null || target == node)) return;
            m_DownloadGroupOrder.Remove(node);
            if (PositionGroup == null)
            {
                m_DownloadGroupOrder.AddFirst(MovingGroup);
            }
            else
            {
                m_DownloadGroupOrder?.AddAfter(target, node);
            } 
        }

        /// <summary>
        /// Adds a page to one system only; nothing happens if the system is unknown or already has
        /// a page of that name.
        /// </summary>
        public void AddPage(string systemName, string pageName, string fileName, string pagePath, IDictionary<string,string> localizedHeaders, string localizedPageName)
        {
            if (!m_Systems.ContainsKey(systemName))
            {
                return;
            }

            if (m_Systems[systemName].DownloadPages.ContainsKey(pageName))
            {
                return;
            }
            DownloadPage page = new DownloadPage(pageName, fileName, pagePath, localizedHeaders, localizedPageName);
            // A page with the same name on another system lends its groups to the new page, so
            // same-named pages across systems start with the same groups; a group name already
            // copied from an earlier system is skipped.
            foreach (DownloadServerSystem nextsystem in AllSystems())
            {
                foreach (KeyValuePair<string, DownloadPage> p in nextsystem.DownloadPages)
                {
                    if (p.Value.Name == pageName)
                    {
                        foreach (KeyValuePair<string, DownloadGroup> g in p.Value.DownloadGroups)
                        {
                            if (!page.DownloadGroups.ContainsKey(g.Value.Name))
                                page.DownloadGroups.Add(g.Key, g.Value);
                        }
                    }
                }
            }
            // The page joins its system only after the copy loop, so the loop never sees the new
            // page itself.
            m_Systems[systemName].DownloadPages.Add(pageName, page);
        }

        /// <summary>
        /// Unknown systems and unknown page names are ignored; the page's groups and their elements
        /// stay in the engine.
        /// </summary>
        public void RemovePage(string systemName, string name)
        {
            if (!Systems.ContainsKey(systemName))
            {
                return;
            }
            if (Systems[systemName].DownloadPages.ContainsKey(name))
            {
                m_Systems[systemName].DownloadPages.Remove(name);
            }
        }
        
        /// <summary>
        /// The system is keyed by Name, and a duplicate Name is ignored even when Id differs.
        /// </summary>
        public void AddSystem(string Id, string DownloadPagePath, string Name)
        {
            if (m_Systems.ContainsKey(Name))
            {
                return;
            }
            DownloadServerSystem newsystem = new DownloadServerSystem();
            newsystem.DownloadPagePath = DownloadPagePath;
            newsystem.Name = Name;
            newsystem.ID = Id;
            newsystem.OnChange += OnServerSystemChangeHandler;
            // Runs before the system is stored, checking every existing group, version and element
            // in each of its languages.
            EnableAllDownloads(newsystem);
            
            m_Systems.Add(Name, newsystem);
        }

        /// <summary>
        /// Removes only the dictionary entry; groups and elements are shared by all systems and
        /// remain.
        /// </summary>
        public void RemoveSystem(string Name)
        {
            if (m_Systems.ContainsKey(Name))
            {
                m_Systems.Remove(Name);
            }
        }

        /// <summary>
        /// Adds an installer, creating its group and version on demand and placing the group on a
        /// page in each system that does not yet show it. If the version already holds an element
        /// with the same DisplayName, only that element's check states are refreshed; its paths and
        /// names stay as they were.
        /// </summary>
        public void AddElement(string DisplayName, IDictionary<string,string> LocalizedNames, string InstallerPath, string PageName, string GroupName, IDictionary<string, string> LocalizedGroupNames, IDictionary<string,string> LocalizedGroupDescriptions, string VersionName, IDictionary<string,string> LocalizedVersionNames, string UnInstallerPath, bool ShowAllLanguages, string Language)
        {
            DownloadGroup group = GetOrCreateDownloadGroup(GroupName,LocalizedGroupNames,LocalizedGroupDescriptions);

            // A system where some page already lists the group is left alone, so a group placed
            // earlier keeps its page.
            foreach (DownloadServerSystem system in AllSystems())
            {
                bool haspage=false;
                foreach (KeyValuePair<string,DownloadPage> p in system.DownloadPages)
                {
                    if (p.Value.DownloadGroups.ContainsKey(group.Name))
                    {
                        haspage = true;
                        break;
                    }
                }
                if (!haspage)
                {
                    // PageName may list several pages separated by commas, semicolons or spaces,
                    // e.g. "Main, Extra" gives Main and Extra; the group goes to the first listed
                    // page that exists in this system, and a system with none of them gets no page
                    // for the group.
                    string[] pagenames = PageName.Split(new char[]{',',';',' '}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string pagename in pagenames)
                    {
                        if (system.DownloadPages.ContainsKey(pagename))
                        {
                            if (!system.DownloadPages[pagename].DownloadGroups.ContainsKey(group.Name))
                            {
                                haspage = true;
                                system.AddOrMoveGroupToPage(group, system.DownloadPages[pagename]);
                                break;
                            }
                        }
                    }
                }
            }
            // The version comes from the group itself, so versions are looked up per group rather
            // than across the catalog.
            DownloadGroupVersion version = group.GetOrCreateDownloadGroupVersion(VersionName, LocalizedVersionNames);
                foreach (DownloadElement q in version.Elements)
                {
                    // Elements are matched by display name only, so two installers with the same
                    // name but different languages in one version count as one here.
                    if (q.Name == DisplayName)
                    {
                        foreach (DownloadServerSystem system in AllSystems())
                        {
                            foreach (string lang in system.AllLanguages())
                            {
                                // An element is checked in a language when ShowAllLanguages is set
                                // or the language matches, e.g. Language de-DE without
                                // ShowAllLanguages is checked only under de-DE in every system.
                                system.SetElementChecked(lang, q, ShowAllLanguages || lang == Language);
                            }
                        }
                        return;
                    }
                }

            // The new element is checked for each system language before it joins its version and
            // the flat list.
            DownloadElement element = new DownloadElement(DisplayName, LocalizedNames,group, version, InstallerPath, UnInstallerPath,Language);
            foreach (DownloadServerSystem system in AllSystems())
            {
                foreach (string lang in system.AllLanguages())
                {
                    system.SetElementChecked(lang, element, ShowAllLanguages || lang == Language);
                }
            }
            version.AddElement(element);
            m_Elements.Add(element);
        }

        /// <summary>
        /// Finds the first element matching all four keys; if none matches, nothing happens.
        /// Otherwise it deletes the element's folders, tidies their parent folders, and finally
        /// drops the element from its version and from the engine.
        /// </summary>
        public void RemoveElement(string installerPath, string groupName, string version, string language)
        {
            DownloadElement selectedElement = null;
            foreach (DownloadElement Element in m_Elements)
            {
                if (Element.InstallerPath == installerPath &&
                    Element.Group.Name == groupName && Element.Language == language && Element.Version.Version == version)
                {
                    selectedElement = Element;
                    break;
                }
            }

            if (selectedElement != null)
            {
                // The installed copy lives at InstalledPath, group, version, name, one level above
                // the language folder used by GetPath, so every language of that name is deleted
                // together.
                string SelectedInstalledPath = Path.Combine(
                    Path.Combine(
                    Path.Combine(PublicInterface.InstalledPath, selectedElement.Group.Name), selectedElement.Version.Version), selectedElement.Name);
                if (Directory.Exists(SelectedInstalledPath))
                {
                    DeleteDirectory(SelectedInstalledPath);
                }

                string SelectedInstalledGroupPath = Path.Combine(PublicInterface.InstalledPath, selectedElement.Group.Name);
                if (Directory.Exists(SelectedInstalledGroupPath))
                {
                    // Only subfolders are counted, so a folder holding just files counts as empty
                    // and is deleted along with its files.
                    if (Directory.GetDirectories(SelectedInstalledGroupPath).Length == 0)
                    {
                        DeleteDirectory(SelectedInstalledGroupPath);
                    }
                }
                string SelectedInstalledGroupVersionPath = Path.Combine(Path.Combine(PublicInterface.InstalledPath, selectedElement.Group.Name), selectedElement.Version.Version);
                if (Directory.Exists(SelectedInstalledGroupVersionPath))
                {
                    if (Directory.GetDirectories(SelectedInstalledGroupVersionPath).Length == 0)
                    {
                        DeleteDirectory(SelectedInstalledGroupVersionPath);
                    }
                }
                // The page comes from the first system that holds the group; if none does, this
                // returns null and only the element itself is removed.
                DownloadPage SelectedDownloadPage = GetDownloadPageForGroup(selectedElement.Group);
                if (SelectedDownloadPage == null)
                {
                    RemoveElement(selectedElement);
                    return;
                }
                // The published copy under the page's FilePath uses the same group, version, name
                // layout and is removed the same way.
                string SelectedFilePath = Path.Combine(
                    Path.Combine(
                    Path.Combine(SelectedDownloadPage.FilePath, selectedElement.Group.Name), selectedElement.Version.Version),selectedElement.Name);
                if (Directory.Exists(SelectedFilePath))
                {
                    DeleteDirectory(SelectedFilePath);
                }
                string SelectedGroupPath = Path.Combine(SelectedDownloadPage.FilePath, selectedElement.Group.Name);
                string SelectedGroupVersionPath =  Path.Combine(Path.Combine(SelectedDownloadPage.FilePath, selectedElement.Group.Name), selectedElement.Version.Version);
                // Parents are tidied innermost first here: the version folder, then the group
                // folder, each only when no subfolders are left.
                if (Directory.Exists(SelectedGroupVersionPath))
                {
                    if (Directory.GetDirectories(SelectedGroupVersionPath).Length == 0)
                    {
                        DeleteDirectory(SelectedGroupVersionPath);
                    }
                }
                if (Directory.Exists(SelectedGroupPath))
                {
                    if (Directory.GetDirectories(SelectedGroupPath).Length == 0)
                    {
                        DeleteDirectory(SelectedGroupPath);
                    }
                }

                selectedElement.Version.RemoveElement(selectedElement);
                RemoveElement(selectedElement);
            }
        }

        public void RemoveGroupElements(string groupName)
        {
            // Iterates over a copy because each removal changes m_Elements, and changing a List
            // while enumerating it throws.
            foreach (DownloadElement Element in new List<DownloadElement>(m_Elements))
            {
                if (Element.Group.Name == groupName)
                {
                    RemoveElement(Element.InstallerPath, Element.Group.Name, Element.Version.Version, Element.Language);
                }
            }
        }

        /// <summary>
        /// Asks each system in turn and returns the first page found, fetched by name from that
        /// system's own DownloadPages.
        /// </summary>
        public DownloadPage GetDownloadPageForGroup(DownloadGroup group)
        {
            foreach (DownloadServerSystem system in Engine.Systems.Values)
            {
                DownloadPage page = system.GetDownloadPageForGroup(group);
                if (page != null)
                {
                    return system.DownloadPages[page.Name];
                }
            }
            return null;
        }

        /// <summary>
        /// Drops the element from its version and the flat list without touching any folders on
        /// disk.
        /// </summary>
        public void RemoveElement(DownloadElement element)
        {
            element.Version.RemoveElement(element);
            m_Elements.Remove(element);
        }

        /// <summary>
        /// Delegates to the owning group; elements of that version stay in m_Elements.
        /// </summary>
        public void RemoveGroupVersion(DownloadGroupVersion version)
        {
            version.Group.RemoveGroupVersion(version);
        }

        /// <summary>
        /// Removes the group from the first page that holds it, from the lookup dictionary and from
        /// the display order; its elements and folders are not touched here, RemoveGroupElements
        /// handles those.
        /// </summary>
        public void RemoveGroup(DownloadGroup group)
        {
            DownloadPage page = GetDownloadPageForGroup(group);
            if (page != null)
            {
                page.DownloadGroups.Remove(group.Name);
            }
            m_DownloadGroups.Remove(group.Name);
            m_DownloadGroupOrder.Remove(group);
        }

        /// <summary>
        /// Marks every group, version and element as checked in each language of the given system,
        /// so a newly added system shows the whole catalog.
        /// </summary>
        private void EnableAllDownloads(DownloadServerSystem system)
        {
            foreach (string l in system.AllLanguages())
            {
                foreach (DownloadGroup g in AllGroups())
                {
                    system.SetGroupChecked(l, g, true);
                }
                foreach (DownloadGroupVersion v in AllGroupVersions())
                {
                    system.SetGroupVersionChecked(l, v, true);
                }
                foreach (DownloadElement e in AllElements())
                {
                    system.SetElementChecked(l, e, true);
                }
            }
        }

        /// <summary>
        /// Deletes a folder tree depth first: the path gets a trailing separator, each subfolder is
        /// removed by recursion, each file is deleted, and finally the folder itself is deleted. An
        /// empty path returns at once.
        /// </summary>
        internal static void DeleteDirectory(string path)
        {
            if (path == "") return;

            if (path[path.Length - 1] != Path.DirectorySeparatorChar)
                path += Path.DirectorySeparatorChar;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string[] files =
                Directory.GetFileSystemEntries(path);
            foreach (string file in files)
            {
                if (Directory.Exists(file))
                {
                    DeleteDirectory(file);
                }
                else
                {
                    // File.Delete fails on read-only files, so attributes are reset to Normal
                    // first.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
            }
            Directory.Delete(path);
        }

        private static void OnServerSystemChangeHandler(DownloadServerSystem sender)
        {
        }

        /// <summary>
        /// Writes an indented UTF-8 document whose root sscm element carries the version attribute
        /// and holds systems followed by groups.
        /// </summary>
        public void WriteXMLToStream(Stream stream)
        {
            using (XmlTextWriter xml = new XmlTextWriter(stream, Encoding.UTF8))
            {
                xml.Formatting = Formatting.Indented;
                xml.WriteStartDocument();
                xml.WriteStartElement("sscm");
                xml.WriteAttributeString("version", Engine.SSCMVersion);
                WriteToXmlWriter(xml);
                xml.WriteEndElement();
                xml.WriteEndDocument();
            }
            
        }

        /// <summary>
        /// Groups are written in display order, so reading the file back restores the same
        /// ordering.
        /// </summary>
        private void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("systems");
            foreach (DownloadServerSystem s in m_Systems.Values)
            {
                s.WriteToXmlWriter(xml);
            }
            xml.WriteEndElement();
            xml.WriteStartElement("groups");
            foreach (DownloadGroup g in m_DownloadGroupOrder)
            {
                g.WriteToXmlWriter(xml);
            }
            xml.WriteEndElement();
        }
        /// <summary>
        /// Replaces the collections with new empty ones; the language order and the single instance
        /// are kept.
        /// </summary>
        public void ClearEngine()
        {
            m_Systems = new Dictionary<string, DownloadServerSystem>();
            m_DownloadGroups = new Dictionary<string, DownloadGroup>();
            m_DownloadGroupOrder = new LinkedList<DownloadGroup>();
            m_Elements = new List<DownloadElement>();
        }

        /// <summary>
        /// Clears the catalog and rebuilds it: groups first, in document order so the display order
        /// survives, then systems, each built from its node and the given file version. Duplicate
        /// group or system names make Dictionary.Add throw.
        /// </summary>
        public void ReadFromXmlDom(XmlElement node, string version)
        {
            ClearEngine();

            foreach (XmlElement groupNode in node.SelectNodes("groups/group"))
            {
                DownloadGroup group = new DownloadGroup(groupNode);

                m_DownloadGroups.Add(group.Name, group);
                m_DownloadGroupOrder.AddLast(group);
            }

            foreach (XmlElement systemNode in node.SelectNodes("systems/system"))
            {
                DownloadServerSystem system = new DownloadServerSystem(systemNode, version);
                m_Systems.Add(system.Name, system);
            }
        }

        /// <summary>
        /// Saves without progress reporting by passing a null worker.
        /// </summary>
        public void WriteConfig()
        {
            WriteConfig(null);
        }

        /// <summary>
        /// Saves in stages: the catalog goes to sscm.config.new.xml under the installed path read
        /// from the 64-bit HKLM registry view; a named manual-reset event is set; the single-slot
        /// named semaphore is held while each system regenerates its pages; the event is reset even
        /// on failure; and finally the new file replaces sscm.config.xml.
        /// </summary>
        public void WriteConfig(BackgroundWorker bgWorker)
        {
            String SemaphoreName = "ServerSideClientInstallerDownloadSemaphore";
            String path = string.Empty;

            using (RegistryKey environment_key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey rk = environment_key.OpenSubKey(@"SOFTWARE\VideoOS\SSCM"))
                {
                    path = rk?.GetValue("InstalledPath").ToString();
                }
            }

            // Writing to a separate file first leaves the current config as it is if serialization
            // or page generation throws.
            string oldpath = Path.Combine(path, "sscm.config.new.xml");
            using (FileStream stream1 = new FileStream(oldpath, FileMode.Create))
            {
                WriteXMLToStream(stream1);
            }
            using (EventWaitHandle writeEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "ServerSideClientInstallerDownloadEvent"))
            {
                // The event stays signaled until the finally block resets it, which spans the
                // whole page generation.
                writeEvent.Set();
                try
                {
                    using (Semaphore Semaphore = OpenSemaphore(SemaphoreName))
                    {
                        // Blocks until the single slot is free, so only one holder generates pages
                        // at a time; the finally releases it even if generation throws.
                        Semaphore.WaitOne();
                        try
                        {
                            foreach (DownloadServerSystem system in AllSystems())
                            {
                                // bgWorker is null when called through the parameterless overload.
                                system.GenerateDownloadPages(bgWorker);
                            }
                        }
                        finally
                        {
                            Semaphore.Release();
                        }
                    }
                }
                finally
                {
                    writeEvent.Reset();
                }
            }

            string newpath = Path.Combine(path, "sscm.config.xml");
            // File.Move does not overwrite, so an existing config has its attributes reset and is
            // deleted first.
            if (File.Exists(newpath))
            {
                File.SetAttributes(newpath, FileAttributes.Normal);
                File.Delete(newpath);
            }
            File.Move(oldpath, newpath);
        }

        /// <summary>
        /// Creates or opens the named single-slot semaphore. The constructor opens an existing
        /// semaphore of that name and throws UnauthorizedAccessException when its security denies
        /// access; then the current user's deny rule for Modify and Synchronize is removed, an
        /// allow rule is added, and the semaphore is opened again with those rights.
        /// </summary>
        private Semaphore OpenSemaphore(string SemaphoreName)
        {
            try
            {
                return new Semaphore(1, 1, SemaphoreName);
            }
            catch (UnauthorizedAccessException)
            {
                using (Semaphore Semaphore = Semaphore.OpenExisting(SemaphoreName, System.Security.AccessControl.SemaphoreRights.ReadPermissions | System.Security.AccessControl.SemaphoreRights.ChangePermissions))
                {
                    System.Security.AccessControl.SemaphoreSecurity ss = Semaphore.GetAccessControl();
                    // Rules apply to the domain-qualified name of the current user.
                    String accessuser = Environment.UserDomainName + @"\" + Environment.UserName;
                    System.Security.AccessControl.SemaphoreAccessRule rule = new System.Security.AccessControl.SemaphoreAccessRule(
                        accessuser,
                        (System.Security.AccessControl.SemaphoreRights.Modify | System.Security.AccessControl.SemaphoreRights.Synchronize),
                        System.Security.AccessControl.AccessControlType.Deny);
                    ss.RemoveAccessRule(rule);
                    rule = new System.Security.AccessControl.SemaphoreAccessRule(
                        accessuser,
                        (System.Security.AccessControl.SemaphoreRights.Modify | System.Security.AccessControl.SemaphoreRights.Synchronize),
                        System.Security.AccessControl.AccessControlType.Allow);
                    ss.AddAccessRule(rule);
                    Semaphore.SetAccessControl(ss);
                }

                // ReDo and return if succesful; assume we will always have access to the semaphore
                return Semaphore.OpenExisting(SemaphoreName, System.Security.AccessControl.SemaphoreRights.Modify | System.Security.AccessControl.SemaphoreRights.Synchronize);
            }
        }
        #region 
        /// <summary>
        /// Writes a wrapper element named by the caller with one localizedstring child per entry:
        /// the culture in a language attribute and the text as CDATA, so markup characters in the
        /// text need no escaping.
        /// </summary>
        internal static void WriteLanguageDictionary(XmlTextWriter xml, string elementname, Dictionary<string,string> dictionary)
        {
            xml.WriteStartElement(elementname);
            foreach (KeyValuePair<string,string> d in dictionary)
            {
                xml.WriteStartElement("localizedstring");
                xml.WriteAttributeString("language", d.Key);
                xml.WriteCData(d.Value);
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }


        /// <summary>
        /// DOM counterpart of the writer above, building the same structure and appending the
        /// wrapper to parent.
        /// </summary>
        internal static void WriteLanguageDictionary(XmlDocument xml, XmlElement parent, string elementname, IDictionary<string, string> dictionary)
        {
            var xmlnode = xml.CreateElement(elementname);
            foreach (KeyValuePair<string, string> d in dictionary)
            {
                var n = xml.CreateElement("localizedstring");

                XmlAttribute attribute = xml.CreateAttribute("language");
                attribute.InnerText = d.Key;
                n.Attributes.Append(attribute);

                var cdata = xml.CreateNode(XmlNodeType.CDATA, "localizedstring", "");
                cdata.Value = d.Value;
                n.AppendChild(cdata);
                xmlnode.AppendChild(n);
            }

            parent.AppendChild(xmlnode);
        }

        /// <summary>
        /// Reads both forms of localizedstring: a string attribute, or CDATA as the first child as
        /// WriteLanguageDictionary writes it. Entries with neither are skipped, a repeated language
        /// throws from Dictionary.Add, and a null node or dictionary means nothing to read.
        /// </summary>
        internal static void ReadLanguageDictionary(XmlElement node, Dictionary<string, string> dictionary)
        {
            if (node == null || dictionary == null) return;

            foreach (XmlElement Element in node.SelectNodes("localizedstring"))
            {
                if (Element.HasAttribute("string"))
                {
                    dictionary.Add(Element.GetAttribute("language"), Element.GetAttribute("string"));
                }
                else
                {
                    if (Element.FirstChild != null && Element.FirstChild.NodeType == XmlNodeType.CDATA)
                    {
                        dictionary.Add(Element.GetAttribute("language"), Element.FirstChild.InnerText);
                    }
                }
            }
        }

        #endregion
    }
}
