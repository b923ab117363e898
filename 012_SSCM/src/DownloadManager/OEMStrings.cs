/*
 * Gathers the fixed text the program relies on: display names, library and helper names, shared
 * synchronization object names, registry and install paths, supported culture tags and related
 * product labels. Nothing here is computed; the values are read directly wherever they are needed.
 */
namespace DownloadManager
{
    internal class OEMStrings
    {
        public const string DefaultCopyright = "Copyright © Northwind Video Ltd. All rights reserved";
        public const string CompanyName = "Northwind Video Ltd";

        /// <summary>
        /// Culture tags separated by single spaces. Splitting on spaces gives 29 entries, and
        /// sr-Latn-RS stays one token despite its three parts.
        /// </summary>
        public const string Languages = "ar-SA bg-BG cs-CZ da-DK de-DE en-US es-ES fi-FI fr-FR he-IL hi-IN hr-HR hu-HU it-IT is-IS ja-JP ko-KR nb-NO nl-NL pl-PL pt-BR ru-RU sk-SK sr-Latn-RS sv-SE th-TH tr-TR zh-CN zh-TW";

        public const string ProductName = "Northwind XProtect Download Manager";
        public const string RegisterProductName = "Northwind XProtect Download Register";
        public const string ProgramName = "Download Manager";

        public const string LibraryName = "SSCM.Interface";
        public const string LibraryRetriever = "SSCM.Interface.Retriever";

        /// <summary>
        /// Holds the same text as LibraryName, so changing one without the other makes them
        /// diverge.
        /// </summary>
        public const string LibraryInterface = "SSCM.Interface";
        public const string StringLibrary = "SSCMStringLibrary";
        public const string PluginInstallHelper = "SSCMPluginInstallHelper";

        public const string ProgramMenuFolder = "DOWNLOADMANAGER_PROGRAM_NAME";
        public const string ProgramVersion = "1.1.789.7";

        /// <summary>
        /// Named cross-process objects match only on identical names, so changing these separates
        /// this program from any process still using the old names.
        /// </summary>
        public const string InterfaceMutexName = "SSCM.Interface.Mutex";
        public const string InterfaceEventName = "SSCM.Interface.Manager.Event";

        public const string HelpFilename = "XPE65.chm";

        public const string CentralAPINameSpace = "milestoneSurveillance";

        /// <summary>
        /// These two are static fields, not constants, so any code may reassign them at runtime.
        /// Const members, by contrast, are compiled into the code that references them.
        /// </summary>
        public static string RegistryLocation = @"SOFTWARE\VideoOS";
        /// <summary>
        /// The bracketed parts are kept as literal text; nothing in this class replaces them.
        /// </summary>
        public static string DefaultProgramPath = @"[ProgramFilesFolder]Northwind\[ProductName]";

        public const string SatelliteVersion = "1.0.0.0";

        /// <summary>
        /// Product labels, several paired as a short form and a longer Full form.
        /// </summary>
        public const string Client = "XProtect Smart Client";
        public const string PluginFramework = "MIP";
        public const string DataCollector = "Data Collector";
        public const string LPRFull = "XProtect License Plate Recognition";
        public const string LPR = "XProtect LPR";
        public const string XPA = "XProtect Analytics Platform";         
        public const string Recorder = "Recording Server";
        public const string RecorderFull = "XProtect Recording Server";
        public const string Map = "Map Server";
        public const string ManagementClient = "Management Client";
        public const string ManagementClientFull = "XProtect Management Client";
        public const string LogServer = "Log Server";
        public const string EventServer = "Event Server";
        public const string VMS = "Northwind XProtect Advanced VMS";
        public const string Transact = "XProtect Transact";
        public const string ServiceChannel = "Service Channel";
        public const string RemoteClient = "Remote Client";
        public const string RemoteClientFull = "XProtect Remote Client";
        public const string MobileServer = "Northwind Mobile Server";
        public const string Mobile = "Northwind Mobile";
        public const string System = "Northwind XProtect Systems";
    }
}
