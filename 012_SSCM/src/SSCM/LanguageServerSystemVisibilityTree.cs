/*
 * Holds the state for one language on one server system: a fixed visible flag, system and language
 * set in the constructor, plus public dictionaries of checked flags for systems, groups, versions
 * and elements. A last dictionary maps each group to one of its versions. The dictionaries are
 * readonly fields, so each reference is fixed, but any caller can change their contents.
 */
using System.Collections.Generic;

namespace SSCM
{
    internal class LanguageServerSystemVisibilityTree
    {
        private readonly bool m_Visible;
        public bool Visible => m_Visible;
        private readonly DownloadServerSystem m_ServerSystem;
        internal DownloadServerSystem ServerSystem => m_ServerSystem;
        private readonly string m_Language;
        public string Language => m_Language;

        /// <summary>
        /// A key that is absent from these dictionaries has no stored flag, so readers must check
        /// for the key before reading it.
        /// </summary>
        public readonly Dictionary<DownloadServerSystem, bool>
            m_DownloadServerSystemsChecked = new Dictionary<DownloadServerSystem, bool>();

        public readonly Dictionary<DownloadGroup, bool> m_DownloadGroupsChecked =
            new Dictionary<DownloadGroup, bool>();

        public readonly Dictionary<DownloadGroupVersion, bool>
            m_DownloadGroupVersionsChecked = new Dictionary<DownloadGroupVersion, bool>();

        public readonly Dictionary<DownloadElement, bool> m_DownloadElementsChecked =
            new Dictionary<DownloadElement, bool>();

        public readonly Dictionary<DownloadGroup, DownloadGroupVersion>
            m_Defaults = new Dictionary<DownloadGroup, DownloadGroupVersion>();

        public LanguageServerSystemVisibilityTree(bool Visible, DownloadServerSystem System, string Language)
        {
            m_Visible = Visible;
            m_ServerSystem = System;
            m_Language = Language;
        }
    }
}
