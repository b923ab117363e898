namespace SSCM.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // StronglyTypedResourceBuilder automatically generated this class
    // with the StronglyTypedResourceBuilder class.
    // To add or remove a member, edit your .ResX file then rerun StronglyTypedResourceBuilder
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SSCM.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New {0} added: {1} v{2}.
        /// </summary>
        internal static string Added {
            get {
                return ResourceManager.GetString("Added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software Download.
        /// </summary>
        internal static string DownloadPageHeading {
            get {
                return ResourceManager.GetString("DownloadPageHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language:.
        /// </summary>
        internal static string DownloadPageLanguageSelection {
            get {
                return ResourceManager.GetString("DownloadPageLanguageSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No features available.
        /// </summary>
        internal static string DownloadPageNoFeatures {
            get {
                return ResourceManager.GetString("DownloadPageNoFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the features you want to download.
        /// </summary>
        internal static string DownloadPageSubHeading {
            get {
                return ResourceManager.GetString("DownloadPageSubHeading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download path does not exists.
        /// </summary>
        internal static string DownloadPathDoesNotExists {
            get {
                return ResourceManager.GetString("DownloadPathDoesNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Element already added..
        /// </summary>
        internal static string ElementAlreadyInstalled {
            get {
                return ResourceManager.GetString("ElementAlreadyInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exception on uninstall: {0}.
        /// </summary>
        internal static string ExceptionOnUninstall {
            get {
                return ResourceManager.GetString("ExceptionOnUninstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to available languages:.
        /// </summary>
        internal static string HomepageLanguageText {
            get {
                return ResourceManager.GetString("HomepageLanguageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to available versions:.
        /// </summary>
        internal static string HomepageVersionText {
            get {
                return ResourceManager.GetString("HomepageVersionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal exception: {0}\r\n\r\n{1}.
        /// </summary>
        internal static string InternalException {
            get {
                return ResourceManager.GetString("InternalException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected status code {0} from uninstall.
        /// </summary>
        internal static string InvalidExitCodeFromUninstall {
            get {
                return ResourceManager.GetString("InvalidExitCodeFromUninstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;{0}&quot; is not a valid name.
        /// </summary>
        internal static string InvalidName {
            get {
                return ResourceManager.GetString("InvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The timeout {0} is not a valid wait time for execution of uninstall.
        /// </summary>
        internal static string InvalidWaitTimeout {
            get {
                return ResourceManager.GetString("InvalidWaitTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you just did an add or removal of a system component please notice that this may need a reboot before you will see the change..
        /// </summary>
        internal static string ManagerOpenActionDone {
            get {
                return ResourceManager.GetString("ManagerOpenActionDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To open the manager please use this link: {0}.
        /// </summary>
        internal static string ManagerOpenShowManager {
            get {
                return ResourceManager.GetString("ManagerOpenShowManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting to add element {0} to {1}.
        /// </summary>
        internal static string ManagerOpenStartAddElement {
            get {
                return ResourceManager.GetString("ManagerOpenStartAddElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting to add system {0}: {1}.
        /// </summary>
        internal static string ManagerOpenStartAddSystem {
            get {
                return ResourceManager.GetString("ManagerOpenStartAddSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting to remove element {0} from {1}.
        /// </summary>
        internal static string ManagerOpenStartRemoveElement {
            get {
                return ResourceManager.GetString("ManagerOpenStartRemoveElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting to remove system {0}: {1}.
        /// </summary>
        internal static string ManagerOpenStartRemoveSystem {
            get {
                return ResourceManager.GetString("ManagerOpenStartRemoveSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to in future this will start the banner suppress part.
        /// </summary>
        internal static string ManagerOpenStartSuppress {
            get {
                return ResourceManager.GetString("ManagerOpenStartSuppress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to move page {0} &gt; {1} to page {2}.
        /// </summary>
        internal static string MoveGroupToPage {
            get {
                return ResourceManager.GetString("MoveGroupToPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal failure during mutex gain.
        /// </summary>
        internal static string MutexTimeout {
            get {
                return ResourceManager.GetString("MutexTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No configuration found.
        /// </summary>
        internal static string NoConfigurationFound {
            get {
                return ResourceManager.GetString("NoConfigurationFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to obtain exclusive operation mode.
        /// </summary>
        internal static string OldOperationPending {
            get {
                return ResourceManager.GetString("OldOperationPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the SCCM_Manager for this computer.
        /// </summary>
        internal static string OpenManagerText {
            get {
                return ResourceManager.GetString("OpenManagerText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many elements {0}, at most 1 is alowed.
        /// </summary>
        internal static string ParseErrorXmlElements {
            get {
                return ResourceManager.GetString("ParseErrorXmlElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} removed: {1} v{2}.
        /// </summary>
        internal static string Removed {
            get {
                return ResourceManager.GetString("Removed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} not found.
        /// </summary>
        internal static string SomethingNotFound {
            get {
                return ResourceManager.GetString("SomethingNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} is not implemented.
        /// </summary>
        internal static string SomethingNotImplemented {
            get {
                return ResourceManager.GetString("SomethingNotImplemented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown {0}: {1}.
        /// </summary>
        internal static string SomethingUnknown {
            get {
                return ResourceManager.GetString("SomethingUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System already exists..
        /// </summary>
        internal static string SystemAlreadyExists {
            get {
                return ResourceManager.GetString("SystemAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many xml elements.
        /// </summary>
        internal static string TooManyXmlElements {
            get {
                return ResourceManager.GetString("TooManyXmlElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to read registry key.
        /// </summary>
        internal static string UnableToReadRegistryKey {
            get {
                return ResourceManager.GetString("UnableToReadRegistryKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There exists references to this download page made by element {0} and page {1}..
        /// </summary>
        internal static string UnableToRemovePage {
            get {
                return ResourceManager.GetString("UnableToRemovePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There exist active elements for: {0}.
        /// </summary>
        internal static string UnableToRemoveSystem {
            get {
                return ResourceManager.GetString("UnableToRemoveSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unhandled exception: {0}\r\n\r\n{1}.
        /// </summary>
        internal static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
    }
}
