/*
 * Holds one server system's download setup and publishes it as HTML download pages. The XML
 * constructor loads per-language visibility flags, default versions and page assignments from a
 * "system" element, and WriteToXmlWriter writes the same shape back. Per-language state lives in
 * m_VisibilityTrees; which page carries each group lives in m_DownloadPageGroups, and pages by
 * name in m_DownloadPages. GenerateDownloadPages renders every page in every language, then copies
 * visible content and finally the configuration file into each page's folder, reporting progress
 * to a BackgroundWorker. Groups, versions and elements are resolved through the shared
 * DownloadEngine.Engine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using SSCM.Properties;
using SSCMStringLibrary;

namespace SSCM
{
    internal class DownloadServerSystem : DownloadBase
    {
        /// <summary>
        /// Signature of the OnChange event; the sender is the system that changed.
        /// </summary>
        public delegate void NotifyChange(DownloadServerSystem sender);

        private readonly Dictionary<DownloadGroupVersion, bool> m_DownloadGroupVersionsChecked =
            new Dictionary<DownloadGroupVersion, bool>();

        private readonly Dictionary<DownloadElement, bool> m_DownloadElementsChecked =
            new Dictionary<DownloadElement, bool>();

        private readonly Dictionary<DownloadGroup, DownloadGroupVersion> m_Defaults =
            new Dictionary<DownloadGroup, DownloadGroupVersion>();


        /// <summary>
        /// One visibility tree per language code, holding that language's checked flags for groups,
        /// versions and elements plus its default versions. The Get*Checked methods return false
        /// for a language with no tree, while HasDefault and SetDefault index it directly and throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, LanguageServerSystemVisibilityTree> m_VisibilityTrees =
            new Dictionary<string, LanguageServerSystemVisibilityTree>();

        /// <summary>
        /// Maps each group to the single page it is published on; PublishContent uses this to find
        /// the target folder for a group's files.
        /// </summary>
        private readonly Dictionary<DownloadGroup, DownloadPage> m_DownloadPageGroups =
            new Dictionary<DownloadGroup, DownloadPage>();

        /// <summary>
        /// Page names are compared case-insensitively under the current culture, so "Default" and
        /// "default" count as the same key and a second Add of either throws.
        /// </summary>
        private readonly Dictionary<string, DownloadPage> m_DownloadPages =
            new Dictionary<string, DownloadPage>(StringComparer.CurrentCultureIgnoreCase);

        private string _id;
        private string m_DownloadPagePath;
        private string m_Name;

        /// <summary>
        /// Builds a fresh system with a visible tree for each language in OemResources.Languages,
        /// which is split on spaces with empty entries dropped. For example, "en-US  de-DE" gives
        /// exactly two trees.
        /// </summary>
        public DownloadServerSystem()
        {
            foreach (string lang in OemResources.Languages.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries))
                m_VisibilityTrees.Add(lang, new LanguageServerSystemVisibilityTree(true, this, lang));
        }

        /// <summary>
        /// Loads a system from XML. Malformed input throws rather than being skipped: a missing or
        /// non-boolean "visible" attribute makes bool.Parse throw, and a language, group or version
        /// listed twice within its parent makes the dictionary Add throw ArgumentException.
        /// </summary>
        public DownloadServerSystem(XmlElement node, string SSCMFileVersion)
        {
            m_Name = node.GetAttribute("name");
            _id = node.GetAttribute("id");

            // GetAttribute returns an empty string for a missing attribute, so a system without an
            // id uses its name as the id.
            if (_id == string.Empty)
                _id = m_Name;

            // The downloadpagepath element must be present; otherwise SelectSingleNode returns
            // null and reading InnerText throws.
            m_DownloadPagePath = node.SelectSingleNode("downloadpagepath").InnerText;

            foreach (XmlElement languagenode in node.SelectNodes("visibility/languages/language"))
                m_VisibilityTrees.Add(languagenode.GetAttribute("name"),
                    new LanguageServerSystemVisibilityTree(bool.Parse(languagenode.GetAttribute("visible")), this, languagenode.GetAttribute("name")));

            // Groups and versions not known to the engine are skipped, so entries for removed
            // groups drop out of the configuration. Elements no longer in their version are skipped too.
            foreach (XmlElement languagenode in node.SelectNodes("visibility/languages/language"))
            {
                // Every tree already exists from the first pass, so this lookup cannot miss for a
                // language node.
                var tree = m_VisibilityTrees[languagenode.GetAttribute("name")];

                foreach (XmlElement groupnode in languagenode.SelectNodes("groups/group"))
                    if (Engine.DownloadGroups.ContainsKey(groupnode.GetAttribute("name")))
                    {
                        DownloadGroup downloadGroup = Engine.DownloadGroups[groupnode.GetAttribute("name")];
                        // Only groups that both appear here and are known to the engine get an
                        // entry, and the Get*Checked methods throw for groups without one.
                        tree.m_DownloadGroupsChecked.Add(downloadGroup, bool.Parse(groupnode.GetAttribute("visible")));
                        foreach (XmlElement versionnode in groupnode.SelectNodes("versions/version"))
                            if (downloadGroup.DownloadGroupVersions.ContainsKey(versionnode.GetAttribute("name")))
                            {
                                DownloadGroupVersion downloadGroupVersion =
                                    downloadGroup[versionnode.GetAttribute("name")];
                                tree.m_DownloadGroupVersionsChecked.Add(downloadGroupVersion,
                                    bool.Parse(versionnode.GetAttribute("visible")));

                                // Only a "default" attribute that parses to true sets the default.
                                // If several versions of a group are marked, the last one read
                                // wins, because SetDefault replaces the earlier value.
                                if (versionnode.HasAttribute("default"))
                                    if (bool.Parse(versionnode.GetAttribute("default")))
                                        SetDefault(tree.Language, downloadGroup, downloadGroupVersion);

                                foreach (XmlElement elementnode in versionnode.SelectNodes("elements/element"))
                                {
                                    DownloadElement downloadElement = null;
                                    // Elements are matched by name within the version; if two
                                    // share a name, the later one in AllElements is used.
                                    foreach (DownloadElement e in downloadGroupVersion.AllElements())
                                        if (e.Name == elementnode.GetAttribute("name"))
                                            downloadElement = e;
                                    if (downloadElement == null)
                                        continue;
                                    tree.m_DownloadElementsChecked.Add(downloadElement,
                                        bool.Parse(elementnode.GetAttribute("visible")));
                                }
                            }
                    }
            }

            XmlNodeList pagenodes = node.SelectNodes("pages/page");
            // A file that declares version "1.0" and lists no pages goes to the else branch. Every
            // other file reads its pages as written.
            if (SSCMFileVersion != "1.0" || pagenodes.Count > 0)
            {
                foreach (XmlElement pagenode in node.SelectNodes("pages/page"))
                {
                    DownloadPage downloadPage = new DownloadPage(pagenode);
                    m_DownloadPages.Add(pagenode.GetAttribute("name"), downloadPage);

                    foreach (XmlElement groupnode in pagenode.SelectNodes("groups/group"))
                        if (Engine.DownloadGroups.ContainsKey(groupnode.GetAttribute("name")))
                        {
                            DownloadGroup downloadGroup = Engine.DownloadGroups[groupnode.GetAttribute("name")];

                            // Only the first page that lists a group is recorded for it; later
                            // pages naming the same group do not change the mapping.
                            if (!m_DownloadPageGroups.ContainsKey(downloadGroup))
                                m_DownloadPageGroups.Add(downloadGroup, downloadPage);
                        }
                }
            }
            else
            {
                // Builds a synthetic page named "Default" whose file name is "{0}.htm", with the
                // language filled in later. For "de-DE" this gives "de-DE.htm" under the old
                // downloadpagepath.
                XmlDocument doc = new XmlDocument();
                XmlElement pagenode = doc.CreateElement("page");

                XmlAttribute attribute = doc.CreateAttribute("name");
                attribute.InnerText = "Default";
                pagenode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("filename");
                attribute.InnerText = "{0}.htm";
                pagenode.Attributes.Append(attribute);

                attribute = doc.CreateAttribute("path");
                attribute.InnerText = m_DownloadPagePath;
                pagenode.Attributes.Append(attribute);

                DownloadPage downloadPage = new DownloadPage(pagenode);

                // Every engine-known group mentioned in any language's visibility is put on the
                // synthetic page, once.
                foreach (XmlElement groupnode in node.SelectNodes("visibility/languages/language/groups/group"))
                    if (Engine.DownloadGroups.ContainsKey(groupnode.GetAttribute("name")))
                    {
                        DownloadGroup downloadGroup = Engine.DownloadGroups[groupnode.GetAttribute("name")];

                        if (!m_DownloadPageGroups.ContainsKey(downloadGroup))
                        {
                            m_DownloadPageGroups.Add(downloadGroup, downloadPage);
                            downloadPage.DownloadGroups.Add(downloadGroup.Name, downloadGroup);
                        }
                    }

                m_DownloadPages.Add(pagenode.GetAttribute("name"), downloadPage);
            }
        }

        /// <summary>
        /// All instances share the single DownloadEngine.Engine, so group and element lookups see
        /// the same catalogue.
        /// </summary>
        public DownloadEngine Engine
        {
            get { return DownloadEngine.Engine; }
        }

        public string DownloadPagePath
        {
            get { return m_DownloadPagePath; }
            set { m_DownloadPagePath = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public IDictionary<string, DownloadPage> DownloadPages
        {
            get { return m_DownloadPages; }
        }

        public event NotifyChange OnChange;

        private void FireOnChanged()
        {
            if (OnChange != null) OnChange(this);
        }

        private void OnChangeHandler(object sender)
        {
            FireOnChanged();
        }


        /// <summary>
        /// Re-reads and re-splits OemResources.Languages on each enumeration, in the same way the
        /// default constructor does. Languages loaded from XML may therefore differ from this list.
        /// </summary>
        public IEnumerable<string> AllLanguages()
        {
            foreach (var val in OemResources.Languages.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries))
                yield return val;
        }

        public int numberOfLanguages()
        {
            return OemResources.Languages.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        /// <summary>
        /// Assigns a group to a page. If the group already had a page, it is removed from that
        /// page's group list and its folder, FilePath/groupName, is deleted. This also happens when
        /// the target is the page it was already on; the group is then re-added to that page below.
        /// </summary>
        public void AddOrMoveGroupToPage(DownloadGroup group, DownloadPage page)
        {
            if (!m_DownloadPageGroups.ContainsKey(group))
                m_DownloadPageGroups.Add(group, page);
            else
            {
                m_DownloadPageGroups[group].DownloadGroups.Remove(group.Name);

                string path = Path.Combine(m_DownloadPageGroups[group].FilePath, group.Name);

                if (Directory.Exists(path))
                    DownloadEngine.DeleteDirectory(path);
            }
            m_DownloadPageGroups[group] = page;
            // The page's own list is keyed by group name, so a group is added to it at most once.
            if (!page.DownloadGroups.ContainsKey(group.Name))
                page.DownloadGroups.Add(group.Name, group);
        }

        /// <summary>
        /// Returns null when the group is on no page; PublishContent then skips that group's
        /// elements.
        /// </summary>
        public DownloadPage GetDownloadPageForGroup(DownloadGroup group)
        {
            if (m_DownloadPageGroups.ContainsKey(group))
                return m_DownloadPageGroups[group];
            return null;
        }

        /// <summary>
        /// True only when an entry exists and is non-null. The null check is needed because
        /// IsDefault inserts null placeholders.
        /// </summary>
        public bool HasDefault(string language, DownloadGroup group)
        {
            return m_VisibilityTrees[language].m_Defaults.ContainsKey(group) && m_VisibilityTrees[language].m_Defaults[group] != null;
        }

        /// <summary>
        /// Returns false for an unknown language. For a group with no entry, it records a null
        /// placeholder and returns false, so even a read changes the tree. HasDefault still treats
        /// that placeholder as "no default".
        /// </summary>
        public bool IsDefault(string language, DownloadGroup group, DownloadGroupVersion version)
        {
           if (m_VisibilityTrees.ContainsKey(language)) {
            if (m_VisibilityTrees[language].m_Defaults.ContainsKey(group))
                return m_VisibilityTrees[language].m_Defaults[group] == version;
            
            m_VisibilityTrees[language].m_Defaults.Add(group, null);
            return false;
           }
           return false;
        }

        /// <summary>
        /// Replaces or adds the group's default; passing null leaves an entry that HasDefault
        /// reports as no default.
        /// </summary>
        public void SetDefault(string language, DownloadGroup group, DownloadGroupVersion version)
        {
            if (m_VisibilityTrees[language].m_Defaults.ContainsKey(group))
                m_VisibilityTrees[language].m_Defaults[group] = version;
            else
                m_VisibilityTrees[language].m_Defaults.Add(group, version);
        }

        public bool GetGroupChecked(string language, DownloadGroup group)
        {
            // Returns false for an unknown language, but the dictionary indexer throws
            // KeyNotFoundException if the group has no entry in that language's tree.
            return m_VisibilityTrees.ContainsKey(language) && m_VisibilityTrees[language].m_DownloadGroupsChecked[group];
        }

        public void SetGroupChecked(string language, DownloadGroup group, bool value)
        {
            // Silently ignores unknown languages. For a known language, the indexer set adds a
            // missing group entry.
            if (m_VisibilityTrees.ContainsKey(language))
                m_VisibilityTrees[language].m_DownloadGroupsChecked[group] = value;
        }

        public bool GetGroupVersionChecked(string language, DownloadGroupVersion GroupVersion)
        {
            // Like GetGroupChecked, this throws for a version with no entry in the language's
            // tree.
            return m_VisibilityTrees.ContainsKey(language) && m_VisibilityTrees[language].m_DownloadGroupVersionsChecked[GroupVersion];
        }

        public void SetGroupVersionChecked(string language, DownloadGroupVersion GroupVersion, bool value)
        {
            if (m_VisibilityTrees.ContainsKey(language))
                m_VisibilityTrees[language].m_DownloadGroupVersionsChecked[GroupVersion] = value;
        }

        public bool GetElementChecked(string language, DownloadElement Element)
        {
            // Throws for an element with no entry in the language's tree.
            return m_VisibilityTrees.ContainsKey(language) && m_VisibilityTrees[language].m_DownloadElementsChecked[Element];
        }

        public void SetElementChecked(string language, DownloadElement Element, bool value)
        {
            if (m_VisibilityTrees.ContainsKey(language))
                m_VisibilityTrees[language].m_DownloadElementsChecked[Element] = value;
        }

        /// <summary>
        /// Writes the same structure the XML constructor reads, so a saved system loads back.
        /// Booleans are written with bool.ToString, giving "True" or "False", which bool.Parse
        /// accepts.
        /// </summary>
        public override void WriteToXmlWriter(XmlTextWriter xml)
        {
            xml.WriteStartElement("system");
            xml.WriteAttributeString("name", m_Name);
            xml.WriteAttributeString("id", _id);
            xml.WriteElementString("downloadpagepath", m_DownloadPagePath);

            xml.WriteStartElement("pages");
            foreach (var page in m_DownloadPages.Values)
                page.WriteToXmlWriter(xml);
            xml.WriteEndElement();

            // Visibility
            xml.WriteStartElement("visibility");
            xml.WriteStartElement("languages");
            foreach (KeyValuePair<string, LanguageServerSystemVisibilityTree> lc in m_VisibilityTrees)
            {
                xml.WriteStartElement("language");
                xml.WriteAttributeString("name", lc.Key);
                xml.WriteAttributeString("visible", lc.Value.Visible.ToString());

                Dictionary<DownloadGroup, bool> checkedGroups = lc.Value.m_DownloadGroupsChecked;
                xml.WriteStartElement("groups");
                // Only groups that already have a checked entry in this language and are still
                // known to the engine are written. For each such group, every version and element
                // is written through the getters, which throw for a version or element missing
                // from the tree.
                foreach (KeyValuePair<DownloadGroup, bool> g in checkedGroups)
                    if (Engine.DownloadGroups.ContainsKey(g.Key.Name))
                    {
                        xml.WriteStartElement("group");
                        xml.WriteAttributeString("name", g.Key.Name);
                        xml.WriteAttributeString("visible", g.Value.ToString());

                        xml.WriteStartElement("versions");
                        foreach (DownloadGroupVersion gv in g.Key.AllVersions())
                        {
                            xml.WriteStartElement("version");
                            xml.WriteAttributeString("name", gv.Version);
                            xml.WriteAttributeString("visible", GetGroupVersionChecked(lc.Key, gv).ToString());
                            // Only true defaults get a "default" attribute; when the attribute is
                            // absent, the constructor treats the version as not the default.
                            // IsDefault may add a null placeholder to the tree during the write.
                            if (IsDefault(lc.Key, gv.Group, gv))
                                xml.WriteAttributeString("default", true.ToString());

                            xml.WriteStartElement("elements");
                            foreach (DownloadElement e in gv.AllElements())
                            {
                                xml.WriteStartElement("element");
                                xml.WriteAttributeString("name", e.Name);
                                xml.WriteAttributeString("visible", GetElementChecked(lc.Key, e).ToString());
                                xml.WriteEndElement();
                            }
                            xml.WriteEndElement();
                            xml.WriteEndElement();
                        }

                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }

                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        /// <summary>
        /// Progress runs from 0 to 96 across the page-by-language renders, then rises by 2 after
        /// content and 2 after configuration. With 2 pages and 3 languages there are 6 renders,
        /// reporting 16, 32, 48, 64, 80 and 96, then 98 and 100. With no pages, nothing renders and
        /// progress reports 2 and 4. Doubles are used so the fraction is not truncated by integer
        /// division.
        /// </summary>
        public void GenerateDownloadPages(System.ComponentModel.BackgroundWorker bgWorker)
        {
            Double numberOfPages = DownloadPages.Count;
            Double totalNumberOfPages = numberOfLanguages() * numberOfPages;
            Double currentnumberOfPage = 1;
            int progress = 0;
            int max = 96;

            foreach (DownloadPage page in m_DownloadPages.Values)
                foreach (var language in AllLanguages())
                {
                    GenerateDownloadPage(language, page);
                    if (bgWorker != null)
                    {
                        progress = (int) (max*(currentnumberOfPage/totalNumberOfPages));
                        bgWorker.ReportProgress(progress);
                    }
                    currentnumberOfPage++;
                }

            // max is reused as the fixed step size for the last two stages.
            max = 2;
            PublishContent();
            if (bgWorker != null)
            {
                progress += max;
                bgWorker.ReportProgress(progress);
            }

            PublishConfiguration();
            if (bgWorker != null)
            {
                progress += max;
                bgWorker.ReportProgress(progress);
            }
        }

        /// <summary>
        /// Renders one page in one language into the stream. The language must be a valid culture
        /// name, or the CultureInfo constructor throws. count numbers the groups actually rendered,
        /// in Engine.AllGroups order. Version ids take the form "count_versionIndex", so the second
        /// checked version of the third rendered group becomes "2_1".
        /// </summary>
        public void GenerateDownloadPage(Stream stream, string language, DownloadPage page)
        {
            CultureInfo cultureinfo = new CultureInfo(language);

            StringBuilder groups = new StringBuilder();
            StringBuilder defaultscript = new StringBuilder();
            StringBuilder onloadscript = new StringBuilder();
            
            string header = page.GetHeader(cultureinfo.ToString());

            int count = 0;
            bool availablesomething = false;

            // Membership is tested with Contains on the page's group objects, while iteration
            // follows the engine's group order.
            if (page.DownloadGroups.Count > 0)
                foreach (DownloadGroup group in Engine.AllGroups())
                    if (page.DownloadGroups.Values.Contains(group))
                        if (GetGroupChecked(language, group))
                        {
                            string groupstyleposition;
                            string groupstylevisibility;

                            #region Group

                            // A group with a default gets a version selector, and its version
                            // blocks start hidden and absolutely positioned so only the chosen one
                            // shows. Without a default, every version block is visible and stacked
                            // in normal flow.
                            if (HasDefault(language, group))
                            {
                                groupstyleposition = "absolute; top: 10";
                                groupstylevisibility = "hidden";

                                StringBuilder versionoptions = new StringBuilder();

                                int count2 = 0;
                                int index = -1;

                                // This loop uses the same filter and order as the rendering loop
                                // below, so option id "count_count2" matches the version block
                                // with the same id.
                                foreach (DownloadGroupVersion GroupVersion in group.AllVersions())
                                    if (GetGroupVersionChecked(language, GroupVersion))
                                    {
                                        string defaultversionoptionid = string.Format("{0}_{1}", count, count2);

                                        string format;

                                        if (IsDefault(language, group, GroupVersion))
                                        {
                                            format = PageTemplate.DownloadpageTemplateDefaultVersionOptionSelected;
                                            // index is the default's position among checked
                                            // versions only. It stays -1 if the default version is
                                            // not checked.
                                            index = count2;
                                        }
                                        else
                                            format = PageTemplate.DownloadpageTemplateDefaultVersionOption;

                                        versionoptions.AppendLine(string.Format(format,
                                            defaultversionoptionid, GroupVersion.GetName(language)));
                                        count2++;
                                    }

                                onloadscript.AppendFormat(PageTemplate.DownloadpageTemplateOnLoadScript, count, index);
                                defaultscript.AppendLine(string.Format(PageTemplate.DownloadpageTemplateDefaultVersionScript, count));
                                // The "Version " label is passed as a literal rather than a
                                // resource.
                                groups.AppendLine(string.Format(PageTemplate.DownloadpageTemplateGroupDefault, group.GetName(language), count, versionoptions, "Version "));

                                
                                // A description is emitted only when it is not blank after
                                // trimming.
                                if (group.GetDescription(language).Trim() != string.Empty)
                                    groups.AppendLine( string.Format( PageTemplate.DownloadpageTemplateGroupDescription, group.GetDescription( language ) ) );
                            }
                            else
                            {
                                groupstyleposition = "relative";
                                groupstylevisibility = "visible";

                                groups.AppendLine(string.Format(PageTemplate.DownloadpageTemplateGroup,
                                    group.GetName(language), count));

                                if (group.GetDescription(language).Trim() != string.Empty)
                                    groups.AppendLine(string.Format(PageTemplate.DownloadpageTemplateGroupDescription,
                                        group.GetDescription(language)));
                            }



                            #endregion

                            int versionCount = 0;

                            // Downloadpage Element Rendering
                            foreach (DownloadGroupVersion gv in group.AllVersions())
                                if (GetGroupVersionChecked(language, gv))
                                {
                                    string versionid = string.Format("{0}_{1}", count, versionCount);

                                    StringBuilder elements = new StringBuilder();
                                    foreach (DownloadElement e in gv.AllElements())
                                        if (GetElementChecked(language, e))
                                        {
                                            elements.AppendLine(string.Format(PageTemplate.DownloadpageTemplateElement,
                                                e.GetLink(), e.GetName(language)));

                                            // Set once any element is rendered anywhere on the
                                            // page, not per group.
                                            availablesomething = true;
                                        }

                                    groups.AppendLine(string.Format(PageTemplate.DownloadpageTemplateVersion,
                                            group.GetName(language),
                                            gv.GetName(language), elements,
                                            groupstylevisibility, versionid, groupstyleposition));
                                    versionCount++;
                                }

                            count ++;
                        }

            // If nothing was rendered, the DownloadPageNoFeatures text is appended to the group
            // markup.
            if (!availablesomething)
                groups.AppendLine(Properties.Resources.DownloadPageNoFeatures);

            string languageselection = GenerateHTMLLanguageSelection(language, page, cultureinfo);

            // Disposing a StreamWriter built on a stream also closes that stream, so the caller's
            // stream is closed afterwards.
            using (StreamWriter output = new StreamWriter(stream))
            {
                var copyrightString = string.IsNullOrWhiteSpace( OemResources.HtmlCopyrightText ) ? string.Empty : "© " + OemResources.HtmlCopyrightText;

                // The no-features template is used only when nothing was rendered and the
                // no-features text is empty; otherwise the normal template is used. Both templates
                // receive the same eight arguments in the same order.
                if (!availablesomething && string.IsNullOrEmpty(Properties.Resources.DownloadPageNoFeatures))
                    output.Write(string.Format(PageTemplate.DownloadpageTemplateNoFeaturesAvailable, m_Name, groups,
                        defaultscript, onloadscript, Properties.Resources.DownloadPageHeading, header, languageselection, copyrightString ));
                else
                    output.Write(string.Format(PageTemplate.DownloadpageTemplate, m_Name, groups, defaultscript,
                        onloadscript, Properties.Resources.DownloadPageHeading, header, languageselection, copyrightString ));
            }
        }

        /// <summary>
        /// Builds the language switcher: options are sorted by each language's localized name, each
        /// links to the page's file for that language code, and the current language uses the
        /// selected-option template. Two languages with the same localized name make the dictionary
        /// Add throw.
        /// </summary>
        private string GenerateHTMLLanguageSelection(string language, DownloadPage page, CultureInfo cultureinfo)
        {
            List<string> keys = new List<string>();
            Dictionary<string, string> nativetoamerican = new Dictionary<string, string>();

            foreach (var lang in AllLanguages())
            {
                string key = GetLocalLanguageString(lang);
                nativetoamerican.Add(key, lang);
                keys.Add(key);
            }

            keys.Sort();

            StringBuilder options = new StringBuilder();
            foreach (string key in keys)
            {
                string nativeLang = nativetoamerican[key];
                if (nativeLang == language)
                {
                    string fileName = string.Format(page.FileName, nativeLang);
                    options.AppendFormat(PageTemplate.DownloadpageTemplateLanguageOptionDefault, fileName, key);
                }
                else
                {
                    string fileName = string.Format(page.FileName, nativeLang);
                    options.AppendFormat(PageTemplate.DownloadpageTemplateLanguageOption, fileName, key);
                }
            }

            return string.Format(PageTemplate.DownloadpageTemplateLanguageSelection,
                Properties.Resources.DownloadPageLanguageSelection, options);
        }

        /// <summary>
        /// Writes to FilePath combined with FileName formatted with the language, for example
        /// "{0}.htm" with "en-US" gives "en-US.htm". FileMode.Create overwrites any existing file.
        /// </summary>
        public void GenerateDownloadPage(string language, DownloadPage page)
        {
            using (FileStream stream = new FileStream(Path.Combine(page.FilePath, string.Format(page.FileName, language)),
                FileMode.Create, FileAccess.Write))
            {
                GenerateDownloadPage(stream, language, page);
            }
        }

        /// <summary>
        /// Copies each engine element whose group has a page and which is visible in at least one
        /// language. A language counts as visible only when the group, the version and the element
        /// are all checked. Files go from the installed path to the same relative path under the
        /// page folder.
        /// </summary>
        public void PublishContent()
        {
            foreach (DownloadElement element in Engine.AllElements())
            {
                if (GetDownloadPageForGroup(element.Group) != null)
                {
                    bool visibleInAnyLanguage = false;
                    foreach (var lang in AllLanguages())
                        if (GetGroupChecked(lang, element.Group) && GetGroupVersionChecked(lang, element.Version) &&
                            GetElementChecked(lang, element))
                        {
                            visibleInAnyLanguage = true;
                            break;
                        }

                    if (visibleInAnyLanguage)
                    {
                        string documentRoot = GetDownloadPageForGroup(element.Group).FilePath;
                        string filePath = element.GetPath();
                        if (File.Exists(Path.Combine(PublicInterface.InstalledPath, filePath)))
                        {
                            // The target's parent folder is created first so that File.Copy has
                            // somewhere to write.
                            String directoryPath = Path.GetDirectoryName(Path.Combine(documentRoot, filePath));
                            if (!Directory.Exists(directoryPath))
                                Directory.CreateDirectory(directoryPath);
                            // Clearing attributes, for example read-only, lets the overwriting
                            // File.Copy below succeed.
                            if (File.Exists(Path.Combine(GetDownloadPageForGroup(element.Group).FilePath, filePath)))
                                File.SetAttributes(Path.Combine(documentRoot, filePath), FileAttributes.Normal);

                            if (File.Exists(Path.Combine(documentRoot, filePath)))
                            {
                                long currentServerfilesize;
                                using (
                                    FileStream fileStream =
                                        new FileStream(Path.Combine(documentRoot, filePath), FileMode.Open))
                                {
                                    currentServerfilesize = fileStream.Length;
                                }
                                using (
                                    FileStream fileStream = new FileStream(Path.Combine(PublicInterface.InstalledPath, filePath),
                                        FileMode.Open))
                                {
                                    // continue here moves on to the next element, so a target
                                    // whose size matches the source is treated as up to date, even
                                    // if its content differs.
                                    if (currentServerfilesize == fileStream.Length) continue;
                                }
                            }

                            File.Copy(Path.Combine(PublicInterface.InstalledPath, filePath), Path.Combine(documentRoot, filePath), true);
                        }
                        else
                        {
                            // A path that is not an existing file is copied as a directory. If the
                            // path does not exist at all, the target folder is created and then
                            // Directory.GetFileSystemEntries throws.
                            CopyDirectory(Path.Combine(PublicInterface.InstalledPath, filePath),
                                Path.Combine(documentRoot, filePath));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites dst with src. An existing dst first has its attributes reset to Normal so the
        /// overwrite is allowed. Unless ForceOverWrite is set, the copy is skipped when both files
        /// have the same length.
        /// </summary>
        public static void CopyFile(string src, string dst,bool ForceOverWrite)
        {
            if (File.Exists(dst))
            {
               File.SetAttributes(dst,FileAttributes.Normal);
               if (!ForceOverWrite) {
                        long currentFilesize;
                        using (FileStream fileStream = new FileStream(dst, FileMode.Open))
                        {
                            currentFilesize = fileStream.Length;
                        }

                        using (FileStream fileStream = new FileStream(src, FileMode.Open, FileAccess.Read))
                            if (currentFilesize == fileStream.Length)
                                return; // Skip the copy, because both files have the same size
               }
            }
            
            File.Copy(src, dst, true);
        }

        /// <summary>
        /// Recursively mirrors src into dst, creating folders as needed. Files are never forced, so
        /// same-size files are left in place.
        /// </summary>
        public static void CopyDirectory(string src, string dst)
        {
            if (!Directory.Exists(dst))
                Directory.CreateDirectory(dst);

            foreach (string file in Directory.GetFileSystemEntries(src))
                if (Directory.Exists(file))
                    CopyDirectory(file, Path.Combine(dst, Path.GetFileName(file)));
                else
                    CopyFile(file, Path.Combine(dst, Path.GetFileName(file)),false);
        }

        /// <summary>
        /// Finds the localized name for a language code from the resource named after the code with
        /// hyphens removed, for example "de-DE" becomes "deDE". The lookup is done in that culture,
        /// falling back to the culture's display name and then to the raw code. An invalid code
        /// still throws from the CultureInfo constructor, which runs outside the try.
        /// </summary>
        private string GetLocalLanguageString(string Language)
        {
            CultureInfo cultureinfo = new CultureInfo(Language);
            ResourceManager rm =
                new ResourceManager("SSCM.Properties.Resources", Assembly.GetExecutingAssembly());
            string localLanguageString = rm.GetString(Language.Replace("-", ""), cultureinfo);
            if (string.IsNullOrEmpty(localLanguageString))
            {
                try
                {
                    localLanguageString = cultureinfo.DisplayName;
                }
                catch (ArgumentException)
                {
                    localLanguageString = Language;
                }
            }

            return localLanguageString;
        }

        /// <summary>
        /// Copies the installed sscm.config.new.xml into every page folder as sscm.config.xml,
        /// always overwriting.
        /// </summary>
        private void PublishConfiguration()
        {
            foreach (DownloadPage page in m_DownloadPages.Values)
                CopyFile(Path.Combine(PublicInterface.InstalledPath, "sscm.config.new.xml"), Path.Combine(page.FilePath, "sscm.config.xml"),true);
        }
    }
}
