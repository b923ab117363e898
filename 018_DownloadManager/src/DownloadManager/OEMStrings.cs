/*
 * Holds fixed names, paths, a culture list and identifiers that the program uses for branding,
 * registry access, library names and cross-process synchronization, so they can be changed in one
 * place.
 */
namespace DownloadManager
{
	internal class OEMStrings
	{
        #region Members
        public const string DefaultCopyright = "Copyright © 2011 Contoso Vision Ltd";
		public const string CompanyName = "Contoso Vision Ltd";

		/// <summary>
		/// Culture names are separated by single spaces, so splitting on spaces gives 26 entries.
		/// The zh-CHS and zh-CHT forms are the older .NET names for the Chinese cultures.
		/// </summary>
		public const string Languages = "ar-SA bg-BG cs-CZ da-DK de-DE en-US es-ES fi-FI fr-FR he-IL hi-IN hu-HU it-IT ja-JP ko-KR nb-NO nl-NL pl-PL pt-BR ru-RU sk-SK sv-SE th-TH tr-TR zh-CHS zh-CHT";

		/// <summary>
		/// Unlike the constants, this field and DefaultProgramPath are mutable static fields, so
		/// code can reassign them at runtime.
		/// </summary>
		public static string RegistryLocation = @"SOFTWARE\VideoOS";

		/// <summary>
		/// The bracketed tokens use Windows Installer property syntax, so an installer expands them
		/// and this class does not.
		/// </summary>
		public static string DefaultProgramPath = @"[ProgramFilesFolder]Contoso\[ProductName]";

		public const string ProductName = "Contoso XProtect Download Manager";

		public const string RegisterProductName = "Contoso XProtect Download Register";

		public const string ProgramName = "Download Manager";

		public const string LibraryName = "SSCM.Interface";

		public const string LibraryRetriever = "SSCM.Interface.Retriever";
		
		public const string LibraryInterface = "SSCM.Interface";

		public const string StringLibrary = "SSCMStringLibrary";

		public const string PluginInstallHelper = "SSCMPluginInstallHelper";

		public const string ProgramMenuFolder = "DOWNLOADMANAGER_PROGRAM_NAME";

		public const string ProgramVersion = "1.1.59602.4";

		/// <summary>
		/// Processes that open a mutex or event by the same name share one kernel object, so this
		/// name and InterfaceEventName must match in every process that coordinates through them.
		/// </summary>
		public const string InterfaceMutexName = "SSCM.Interface.Mutex";

		public const string InterfaceEventName = "SSCM.Interface.Manager.Event";

		public const string HelpFilename = "XPE65.chm";

		public const string CentralAPINameSpace = "milestoneSurveillance";
		public const string SatelliteVersion = "1.0.0.0";
		#endregion
	}
}
