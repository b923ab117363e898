namespace DownloadManager
{
    internal class OEMStrings
    {

        public const string DefaultCopyright = "Copyright © 2009 Northwind Video Ltd";

        public const string CompanyName = "Northwind Video Ltd";

        /// <summary>
        /// One string of culture names separated by single spaces, so a reader has to split it on
        /// spaces to get each culture.
        /// </summary>
        public const string Languages = "ar-SA cs-CZ da-DK de-DE en-US es-ES fr-FR it-IT ja-JP ko-KR nl-NL pl-PL ru-RU sv-SE tr-TR zh-CHS zh-CHT";

        public const string ProductName = "Northwind XProtect Download Manager";

        public const string RegisterProductName = "Northwind XProtect Download Register";

        public const string ProgramName = "Download Manager";

        /// <summary>
        /// LibraryName and LibraryInterface hold the same value.
        /// </summary>
        public const string LibraryName = "SSCM.Interface";

        public const string LibraryRetriever = "SSCM.Interface.Retriever";

        public const string LibraryInterface = "SSCM.Interface";

        public const string StringLibrary = "SSCMStringLibrary";

        public const string PluginInstallHelper = "SSCMPluginInstallHelper";

        /// <summary>
        /// Unlike the constants around them, these two are mutable static fields, so code in the
        /// assembly can change them at run time.
        /// </summary>
        public static string RegistryLocation = "SOFTWARE\\VideoOS";

        public static string DefaultProgramPath = "[ProgramFilesFolder]Northwind\\[ProductName]";

        public const string ProgramMenuFolder = "DOWNLOADMANAGER_PROGRAM_NAME";

        /// <summary>
        /// Named mutexes and events are found by name, so every party that shares them must use
        /// exactly these strings.
        /// </summary>
        public const string InterfaceMutexName = "SSCM.Interface.Mutex";

        public const string InterfaceEventName = "SSCM.Interface.Manager.Event";

        public const string HelpFilename = "XPE65.chm";

        public const string CentralAPINameSpace = "milestoneSurveillance";

        public const string SatelliteVersion = "1.0.0.0";
    }
}
