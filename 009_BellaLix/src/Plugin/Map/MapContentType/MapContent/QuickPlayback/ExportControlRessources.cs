/*
 * Gives export UI labels and export status messages as localized strings. Each static property
 * looks up one fixed key in a single ResourceManager that is created on first use. That first
 * access also captures the UI culture, and every later lookup uses that captured culture.
 */
namespace BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback {
	using System.Resources;
	using System.Reflection;
	using System.Globalization;


	internal class ExportControlRessources {
		/// <summary>
		/// Set only once, together with resmanager, so a change to CurrentUICulture after the first
		/// lookup has no effect on returned strings.
		/// </summary>
		static CultureInfo culture;
		static ResourceManager resmanager;

		/// <summary>
		/// Only the constructor is instance-level, and every string comes from a static property.
		/// </summary>
		internal ExportControlRessources() {
		}

		/// <summary>
		/// Creates the manager and captures the culture on first access, and returns the same
		/// manager afterwards.
		/// </summary>
		internal static ResourceManager rm {
			get {
				if ( resmanager == null ) {
					culture = CultureInfo.CurrentUICulture;
					// Looks up the named resource set in this class's own assembly.
					// ResourceManager.GetString returns null for a key that neither the culture
					// nor its fallbacks contain.
					resmanager = new ResourceManager(
						"BellaLix.MIPPlugin.SmartControlRoom.Properties.ControlRoomRes",
						 typeof( ExportControlRessources ).Assembly );
				}
				return resmanager;
			}
		}

		/// <summary>
		/// The ExportError properties read keys spelled exactly like their own names.
		/// </summary>
		internal static string ExportErrorAxError {
			get { return rm.GetString( "ExportErrorAxError", culture ); }
		}

		internal static string ExportErrorEndAfterDatabase{
			get { return rm.GetString( "ExportErrorEndAfterDatabase", culture ); }
		}  
		  
		internal static string ExportErrorEndBeforeDatabase{
			get { return rm.GetString( "ExportErrorEndBeforeDatabase", culture ); }
		}  

		internal static string ExportErrorMessageBoxTitle {
			get { return rm.GetString( "ExportErrorMessageBoxTitle", culture ); }
		}

		internal static string ExportErrorServerConnectionLost{
			get { return rm.GetString( "ExportErrorServerConnectionLost", culture ); }
		}  
		  
		internal static string ExportErrorStartAfterDatabase{
			get { return rm.GetString( "ExportErrorStartAfterDatabase", culture ); }
		} 

		internal static string ExportErrorStartAfterEnd {
			get { return rm.GetString( "ExportErrorStartAfterEnd", culture ); }
		} 

		internal static string ExportErrorStartBeforeDatabase {
			get { return rm.GetString( "ExportErrorStartBeforeDatabase", culture ); }
		} 
		  
		internal static string ExportErrorUnableToConnectToCamera {
			get { return rm.GetString( "ExportErrorUnableToConnectToCamera", culture ); }
		}

		internal static string ExportFormTitle {
			get { return rm.GetString( "ExportFormTitle", culture ); }
		}

		internal static string ExportFromAllSources {
			get { return rm.GetString( "ExportFromAllSources", culture ); }
		}

		internal static string ExportLongTimespanWarningText {
			get { return rm.GetString( "ExportLongTimespanWarningText", culture ); }
		}

		internal static string ExportLongTimespanWarningTitle {
			get { return rm.GetString( "ExportLongTimespanWarningTitle", culture ); }
		}

		internal static string ExportProgressComplete {
			get { return rm.GetString( "ExportProgressComplete", culture ); }
		}

		internal static string ExportProgressConnectingToServer {
			get { return rm.GetString( "ExportProgressConnectingToServer", culture ); }
		}

		internal static string ExportProgressReady {
			get { return rm.GetString( "ExportProgressReady", culture ); }
		}

		internal static string ExportProgressRetrievingInfoFromServer {
			get { return rm.GetString( "ExportProgressRetrievingInfoFromServer", culture ); }
		}

		internal static string NoExportSourcesInView {
			get { return rm.GetString( "NoExportSourcesInView", culture ); }
		}

		/// <summary>
		/// These form properties drop the control prefix of their key. ExportState reads
		/// "grpExportState", ExportStart reads "lblExportStart", and ExportExport reads
		/// "btnExportExport".
		/// </summary>
		internal static string ExportState {
			get { return rm.GetString( "grpExportState", culture ); }
		}

		internal static string ExportStart {
			get { return rm.GetString( "lblExportStart", culture ); }
		}

		internal static string ExportEnd {
			get { return rm.GetString( "lblExportEnd", culture ); }
		}

		internal static string ExportSource {
			get { return rm.GetString( "lblExportSource", culture ); }
		}

		internal static string ExportTyp {
			get { return rm.GetString( "grpExportTyp", culture ); }
		}

		internal static string ExportFormat {
			get { return rm.GetString( "lblExportFormat", culture ); }
		}

		internal static string ExportTimestamp {
			get { return rm.GetString( "lblExportTimestamp", culture ); }
		}

		internal static string ExportFramerate {
			get { return rm.GetString( "lblExportFramerate", culture ); }
		}

		internal static string ExportDigitalZoom {
			get { return rm.GetString( "lblExportDigitalZoom", culture ); }
		}

		internal static string ExportCodec {
			get { return rm.GetString( "lblExportCodec", culture ); }
		}

		internal static string ExportSave {
			get { return rm.GetString( "grpExportSave", culture ); }
		}

		internal static string ExportDesktop {
			get { return rm.GetString( "lblExportDesktop", culture ); }
		}

		internal static string ExportPath {
			get { return rm.GetString( "lblExportPath", culture ); }
		}

		internal static string ExportFilename {
			get { return rm.GetString( "lblExportFilename", culture ); }
		}

		internal static string ExportCloseAfter {
			get { return rm.GetString( "lblExportCloseAfter", culture ); }
		}

		internal static string ExportExport {
			get { return rm.GetString( "btnExportExport", culture ); }
		}

		internal static string ExportClose {
			get { return rm.GetString( "btnExportClose", culture ); }
		}

		internal static string ExportFramerateFull {
			get { return rm.GetString( "lblExportFramerateFull", culture ); }
		}

		internal static string ExportFramerateHalf {
			get { return rm.GetString( "lblExportFramerateHalf", culture ); }
		}

		internal static string gYes {
			get { return rm.GetString( "gYes", culture ); }
		}

		internal static string gNo {
			get { return rm.GetString( "gNo", culture ); }
		}

		internal static string nExportStatus{
			get { return rm.GetString( "nExportStatus", culture ); }
		}

		/// <summary>
		/// The key read is "nExportInitiaize", not the property name. The worker sends this text as
		/// its first status for each job.
		/// </summary>
		internal static string nExportInitiazing{
			get { return rm.GetString( "nExportInitiaize", culture ); }
		}

		internal static string nExportExporting {
			get { return rm.GetString("nExportExporting", culture); }
		}

		/// <summary>
		/// Reads the key "nExportCompletedErrors".
		/// </summary>
		internal static string nExportCompletedWithErrors{
			get { return rm.GetString( "nExportCompletedErrors", culture ); }
		}

		/// <summary>
		/// Typed object although it returns a string. Callers join it with + into text.
		/// </summary>
		internal static object nExportMovieCreated {
			get { return rm.GetString("nExportMovieCreated", culture); }
		}

		/// <summary>
		/// Declared public, but the containing class is internal, so access outside the assembly is
		/// still not possible.
		/// </summary>
		public static string nExportFinished {
			get {
				return rm.GetString("nExportFinished", culture);
			}
		}

		public static string nExportProjectCreated {
			get {
				return rm.GetString("nExportProjectCreated", culture);
			}
		}
	}
}
