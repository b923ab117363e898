using DownloadManager;

namespace SSCMStringLibrary
{
    /// <summary>
    /// The OEM strings the engine reads, taken from this product's DownloadManager.OEMStrings.
    /// </summary>
    internal static class OemResources
    {
        /// <summary>
        /// Culture names separated by single spaces; a download page is generated for each.
        /// </summary>
        public static string Languages
        {
            get { return OEMStrings.Languages; }
        }

        /// <summary>
        /// Shown after a © sign at the foot of every generated download page.
        /// </summary>
        public static string HtmlCopyrightText
        {
            get { return OEMStrings.CompanyName; }
        }

        /// <summary>
        /// Caption of the manager windows and the application name used when none was set.
        /// </summary>
        public static string ProgramName
        {
            get { return OEMStrings.ProgramName; }
        }
    }
}
