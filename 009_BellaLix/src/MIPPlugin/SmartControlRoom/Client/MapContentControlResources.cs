/*
 * Maps fixed resource keys to localized UI strings for the Smart Control Room client by reading
 * them from one embedded resource set through a shared ResourceManager. The static rm property
 * builds that manager lazily on its first read and at the same moment records the UI culture.
 * Every string property then calls rm.GetString with that recorded culture. Because rm is
 * evaluated before the culture argument in each call, the culture field is already set whenever a
 * lookup uses it. Properties hold no strings themselves, so each read performs a fresh lookup
 * against the manager's cached resource sets.
 */
namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    using System.Resources;
    using System.Globalization;

    /// <summary>
    /// Holds only static state and keeps no per-instance data, so lookups work the same whether or
    /// not an instance was ever created.
    /// </summary>
    internal class MapContentControlResources
    {
        /// <summary>
        /// Set to the CurrentUICulture at the moment rm is first read, and null until then. It is
        /// never refreshed, so a UI culture change made after the first lookup does not change
        /// which language these properties return.
        /// </summary>
        private static CultureInfo culture;
        /// <summary>
        /// Created on demand by rm and then reused for every lookup; it is null only before the
        /// first access.
        /// </summary>
        private static ResourceManager resmanager;

        /// <summary>
        /// Empty constructor: an instance carries nothing, because every member of the class is
        /// static.
        /// </summary>
        internal MapContentControlResources()
        {
        }

        /// <summary>
        /// Single path to the resource manager. Every string property below reads it first, and
        /// that first read is what initializes both static fields.
        /// </summary>
        internal static ResourceManager rm
        {
            get
            {
                // The null check means the manager and the culture are set up on the first read,
                // and later reads return the same manager.
                if (resmanager == null)
                {
                    // The culture comes from the thread that makes the first lookup. For example,
                    // if that thread's UI culture is de-DE, later reads on any thread still ask
                    // for de-DE strings.
                    culture = CultureInfo.CurrentUICulture;
                    // The base name must match the full name of the embedded resource in this
                    // assembly. The manager looks for culture-specific versions in satellite
                    // assemblies and falls back to the neutral resources when a culture has none.
                    resmanager =
                        new ResourceManager(
                            "BellaLix.MIPPlugin.SmartControlRoom.Properties.ControlRoomRes",
                            typeof(MapContentControlResources).Assembly);
                }
                return resmanager;
            }
        }

        /// <summary>
        /// Keys carry prefixes such as lbl, btn, msg, menu and mnuItem that the property names
        /// mostly drop, so search by key, not by property name, when editing the resource file.
        /// </summary>
        internal static string PropsMapConfig
        {
            get
            {
                // The receiver rm is evaluated before the culture argument, so on the very first
                // call the culture is recorded before it is passed. GetString returns null when
                // the key is missing from that culture and from all its fallbacks.
                return rm.GetString("lblPropsMapConfig", culture);
            }
        }

        internal static string DragSome
        {
            get { return rm.GetString("lblDragSome", culture); }
        }

        internal static string CreateViewpoint
        {
            get { return rm.GetString("btnCreateViewpoint", culture); }
        }

        internal static string AddMap
        {
            get { return rm.GetString("btnAddMap", culture); }
        }

        /// <summary>
        /// Reads key btnChMap; the property name is the key without its btn prefix.
        /// </summary>
        internal static string ChMap
        {
            get { return rm.GetString("btnChMap", culture); }
        }

        internal static string DelMap
        {
            get { return rm.GetString("btnDelMap", culture); }
        }

        /// <summary>
        /// Tree item keys put a treeItem prefix before the category. For example, AlertsTreeItem
        /// reads the singular treeItemAlert, while CamsTreeItem reads treeItemCams.
        /// </summary>
        internal static string AlertsTreeItem
        {
            get { return rm.GetString("treeItemAlert", culture); }
        }

        internal static string CamsTreeItem
        {
            get { return rm.GetString("treeItemCams", culture); }
        }

        internal static string OutputsTreeItem
        {
            get { return rm.GetString("treeItemOutputs", culture); }
        }

        internal static string EventsTreeItem
        {
            get { return rm.GetString("treeItemEvents", culture); }
        }

        /// <summary>
        /// Strings come in pairs: a property starting with Tit reads the key with msgTit, and its
        /// partner reads the same key with only msg. Adding a new pair therefore means adding both
        /// keys to the resources.
        /// </summary>
        internal static string TitViewpointNoCamOrPresSelected
        {
            get { return rm.GetString("msgTitViewpointNoCamOrPresSelected", culture); }
        }

        internal static string ViewpointNoCamOrPresSelected
        {
            get { return rm.GetString("msgViewpointNoCamOrPresSelected", culture); }
        }

        internal static string TitViewpointMorePresets
        {
            get { return rm.GetString("msgTitViewpointMorePresets", culture); }
        }

        internal static string ViewpointMorePresets
        {
            get { return rm.GetString("msgViewpointMorePresets", culture); }
        }

        internal static string TitViewpointRootSelected
        {
            get { return rm.GetString("msgTitViewpointRootSelected", culture); }
        }

        internal static string ViewpointRootSelected
        {
            get { return rm.GetString("msgViewpointRootSelected", culture); }
        }

        internal static string TitScenarioOnlyOnePerMonitor
        {
            get { return rm.GetString("msgTitScenarioOnlyOnePerMonitor", culture); }
        }

        internal static string ScenarioOnlyOnePerMonitor
        {
            get { return rm.GetString("msgScenarioOnlyOnePerMonitor", culture); }
        }

        /// <summary>
        /// Same lookup pattern written on one line; the difference is layout only, not behavior.
        /// </summary>
        internal static string ViewpointFormSelectedMap { get { return rm.GetString("lblViewpointFormSelectedMap", culture); } }
        internal static string ViewpointFormTitel { get { return rm.GetString("lblViewpointFormTitel", culture); } }
        internal static string ViewpointFormVPName { get { return rm.GetString("lblViewpointFormVPName", culture); } }

        /// <summary>
        /// The keys gApply and gCancel match their property names exactly, with no prefix dropped.
        /// </summary>
        internal static string gApply { get { return rm.GetString("gApply", culture); } }
        internal static string gCancel { get { return rm.GetString("gCancel", culture); } }
        internal static string AlertViewFormAlertName { get { return rm.GetString("lblAlertViewFormAlertName", culture); } }
        internal static string AlertViewFormShowMap { get { return rm.GetString("lblAlertViewFormShowMap", culture); } }
        internal static string AlertViewFormSelectAlertmonitor { get { return rm.GetString("lblAlertViewFormSelectAlertmonitor", culture); } }
        internal static string AlertViewFormTitle { get { return rm.GetString("lblAlertViewFormTitle", culture); } }
        internal static string AlertViewExistingView { get { return rm.GetString("msgAlertViewExistingView", culture); } }
        internal static string TitAlertViewExistingView { get { return rm.GetString("msgTitAlertViewExistingView", culture); } }

        /// <summary>
        /// Here the property names are longer than the keys: RemoveMapConfiguration reads
        /// msgRemoveMap and TitRemoveMapConfiguration reads msgTitRemoveMap.
        /// </summary>
        internal static string RemoveMapConfiguration { get { return rm.GetString("msgRemoveMap", culture); } }
        internal static string TitRemoveMapConfiguration { get { return rm.GetString("msgTitRemoveMap", culture); } }

        /// <summary>
        /// Property names end in Text while the keys start with menu. For example,
        /// ChangeIconInactiveText reads menuChangeItemIconInactive.
        /// </summary>
        internal static string ModifyItemText { get { return rm.GetString("menuModifyItem", culture); } }
        internal static string DeleteItemText { get { return rm.GetString("menuDeleteItem", culture); } }
        internal static string ChangeIconText { get { return rm.GetString("menuChangeItemIcon", culture); } }
        internal static string ChangeIconInactiveText { get { return rm.GetString("menuChangeItemIconInactive", culture); } }

        /// <summary>
        /// The three icon size labels read keys identical to their property names apart from the
        /// case of the first letter.
        /// </summary>
        internal static string LblIconSize { get { return rm.GetString("lblIconSize", culture); } }
        internal static string LblBiggerIconSize { get { return rm.GetString("lblBiggerIconSize", culture); } }
        internal static string LblSmallerIconSize { get { return rm.GetString("lblSmallerIconSize", culture); } }

        internal static string ConfigureMonitors { get { return rm.GetString("btnConfigureMonitors", culture); } }
        internal static string CreateScenario { get { return rm.GetString("btnCreateScenario", culture); } }

        /// <summary>
        /// Keys in this group use the mnuItem prefix, unlike the menu prefix used in the group
        /// above.
        /// </summary>
        internal static string CopyItemText { get { return rm.GetString("mnuItemCopy", culture); } }
        internal static string PasteItemText { get { return rm.GetString("mnuItemPaste", culture); } }
        internal static string SendToMenuItemText { get { return rm.GetString("mnuItemSendTo", culture); } }
        internal static string StartRecordingForDefault { get { return rm.GetString("mnuItemStartRecordingDefault", culture); } }
        /// <summary>
        /// StopRecordingForDefault reads mnuItemStopRecording, a key without the Default part that
        /// its counterpart mnuItemStartRecordingDefault has.
        /// </summary>
        internal static string StopRecordingForDefault { get { return rm.GetString("mnuItemStopRecording", culture); } }
        internal static string Minutes { get { return rm.GetString("minutes", culture); } }
        internal static string MonitorControlFormName { get { return rm.GetString("monitorControlFormName", culture); } }
        /// <summary>
        /// The singular property Scenario reads the plural key scenarios.
        /// </summary>
        internal static string Scenario { get { return rm.GetString("scenarios", culture); } }
        internal static string GoToPreset { get { return rm.GetString("mnuItemGoToPreset", culture); } }

        /// <summary>
        /// From here on, most monitor keys equal the property name with a lowercase first letter,
        /// e.g. MonitorFullScreen reads monitorFullScreen.
        /// </summary>
        internal static string MonitorRefreshConnection { get { return rm.GetString("monitorRefreshConnection", culture); } }
        internal static string MonitorRestart { get { return rm.GetString("monitorRestart", culture); } }
        internal static string MonitorFullScreen { get { return rm.GetString("monitorFullScreen", culture); } }
        internal static string MonitorKeepAspect { get { return rm.GetString("monitorKeepAspect", culture); } }
        internal static string MonitorShowHeader { get { return rm.GetString("monitorShowHeader", culture); } }
        internal static string MonitorShowIndicator { get { return rm.GetString("monitorShowIndicator", culture); } }
        internal static string MonitorShowFramerate { get { return rm.GetString("monitorShowFramerate", culture); } }
        internal static string MonitorShowCameraName { get { return rm.GetString("monitorShowCameraName", culture); } }
        /// <summary>
        /// Declared public while the class is internal, so its effective accessibility is still
        /// limited to this assembly. Public and internal members here behave the same for callers.
        /// </summary>
        public static string MonitorAudio { get { return rm.GetString("monitorAudio", culture); } }
        public static string MonitorBorderStyle { get { return rm.GetString("monitorBorderStyle", culture); } }
        public static string MonitorCloseView { get { return rm.GetString("monitorCloseView", culture); } }
        public static string MonitorPlayback { get { return rm.GetString("monitorPlayback", culture); } }
        public static string MonitorResetView { get { return rm.GetString("monitorResetView", culture); } }
        public static string MonitorRestoreGoBackView { get { return rm.GetString("monitorRestoreGoBackView", culture); } }
        public static string MonitorSaveView { get { return rm.GetString("monitorSaveView", culture); } }
        public static string MonitorSendEmptyView { get { return rm.GetString("monitorSendEmptyView", culture); } }

        /// <summary>
        /// One title key and two message keys for the same case. The Ext variant is a separate
        /// entry, so each caller chooses which message text it shows.
        /// </summary>
        internal static string TitMsgNoCamerasForPlayback { get { return rm.GetString("titMsgNoCamerasForPlayback", culture); } }
        internal static string MsgNoCamerasForPlayback { get { return rm.GetString("msgNoCamerasForPlayback", culture); } }
        internal static string MsgNoCamerasForPlaybackExt { get { return rm.GetString("msgNoCamerasForPlaybackExt", culture); } }

        /// <summary>
        /// Each preview status text is its own key, so the wording for one connection state can
        /// change without touching the others.
        /// </summary>
        internal static string MonitorPrevLblConnectingTo { get { return rm.GetString("monitorPrevLblConnectingTo", culture); } }
        internal static string MonitorPrevLblConnectedTo { get { return rm.GetString("monitorPrevLblConnectedTo", culture); } }
        internal static string MonitorPrevLblFailedToConnect { get { return rm.GetString("monitorPrevLblFailedToConnect", culture); } }
        internal static string MonitorPrevLblPressRefreshToRetry { get { return rm.GetString("monitorPrevLblPressRefreshToRetry", culture); } }
        internal static string MonitorPrevLblNotAuthorized { get { return rm.GetString("monitorPrevLblNotAuthorized", culture); } }
        internal static string MonitorPrevLblConfigurationDependent { get { return rm.GetString("monitorPrevLblConfigurationDependent", culture); } }
        internal static string MonitorPrevLblNotConnected { get { return rm.GetString("monitorPrevLblNotConnected", culture); } }
        internal static string MonitorPrevLblSendCameraToRefreshConnection { get { return rm.GetString("monitorPrevLblSendCameraToRefreshConnection", culture); } }
        internal static string MonitorPrevLblNoCamerasToShow { get { return rm.GetString("monitorPrevLblNoCamerasToShow", culture); } }

        /// <summary>
        /// Returns the text stored under the key empty, which is a resource value and not
        /// String.Empty. It is null if that key is missing.
        /// </summary>
        internal static string Empty { get { return rm.GetString("empty", culture); } }

        /// <summary>
        /// Viewpoint keys follow the same rule as the monitor keys: the property name with a
        /// lowercase first letter.
        /// </summary>
        internal static string ViewpointShowAllInTree { get { return rm.GetString("viewpointShowAllInTree", culture); } }
        internal static string ViewpointLayoutAutoCalc { get { return rm.GetString("viewpointLayoutAutoCalc", culture); } }
        internal static string ViewpointLayoutAsConfigured { get { return rm.GetString("viewpointLayoutAsConfigured", culture); } }
        internal static string ViewpointLayoutSelect { get { return rm.GetString("viewpointLayoutSelect", culture); } }
        internal static string ViewpointMonitorType { get { return rm.GetString("viewpointMonitorType", culture); } }
        internal static string ViewpointMonitorScreenIndex { get { return rm.GetString("viewpointMonitorScreenIndex", culture); } }
        internal static string ViewpointMonitorLayoutPreview { get { return rm.GetString("viewpointMonitorLayoutPreview", culture); } }
        internal static string ViewpointLayout { get { return rm.GetString("viewpointLayout", culture); } }
        /// <summary>
        /// One string per monitor type; the key suffix matches the property suffix, e.g.
        /// MonitorTypeGXD reads monitorTypeGXD.
        /// </summary>
        internal static string MonitorTypeSystem { get { return rm.GetString("monitorTypeSystem", culture); } }
        internal static string MonitorTypeMatrix { get { return rm.GetString("monitorTypeMatrix", culture); } }
        internal static string MonitorTypeXDisplay { get { return rm.GetString("monitorTypeXDisplay", culture); } }
        internal static string MonitorTypeGXD { get { return rm.GetString("monitorTypeGXD", culture); } }

        internal static string ScenarioViewScenarioName { get { return rm.GetString("scenarioViewScenarioName", culture); } }
        internal static string ScenarioIsManualExecuted { get { return rm.GetString("scenarioIsManualExecuted", culture); } }
        internal static string ScenarioNoAlarmSelected { get { return rm.GetString("scenarioNoAlarmSelected", culture); } }
        internal static string ScenarioDescription { get { return rm.GetString("scenarioDescription", culture); } }
        /// <summary>
        /// gDelete and gOk use the same unprefixed g key style as gApply and gCancel.
        /// </summary>
        internal static string gDelete { get { return rm.GetString("gDelete", culture); } }
        internal static string gOk { get { return rm.GetString("gOk", culture); } }

        /// <summary>
        /// Monitor configuration labels. Except for MonitorConfGlobalVisible, each key is the
        /// property name with a lowercase first letter.
        /// </summary>
        internal static string MonitorConfChangeSelectedMonitor { get { return rm.GetString("monitorConfChangeSelectedMonitor", culture); } }
        internal static string MonitorConfAddNewMonitor { get { return rm.GetString("monitorConfAddNewMonitor", culture); } }
        internal static string MonitorConfJLEIp { get { return rm.GetString("monitorConfJLEIp", culture); } }
        internal static string MonitorConfJLEPort { get { return rm.GetString("monitorConfJLEPort", culture); } }
        internal static string MonitorConfJLELicenses { get { return rm.GetString("monitorConfJLELicenses", culture); } }
        internal static string MonitorConfUsed { get { return rm.GetString("monitorConfUsed", culture); } }
        internal static string MonitorConfFree { get { return rm.GetString("monitorConfFree", culture); } }
        internal static string MonitorConfSearchSystemScreens { get { return rm.GetString("monitorConfSearchSystemScreens", culture); } }
        internal static string MonitorConfHideUnauthorized { get { return rm.GetString("monitorConfHideUnauthorized", culture); } }
        /// <summary>
        /// MonitorConfGlobalVisible reads monitorConfVisible; the Global part appears only in the
        /// property name.
        /// </summary>
        internal static string MonitorConfGlobalVisible { get { return rm.GetString("monitorConfVisible", culture); } }
        internal static string MonitorConfLocalActivated { get { return rm.GetString("monitorConfLocalActivated", culture); } }
        internal static string MonitorConfIndex { get { return rm.GetString("monitorConfIndex", culture); } }
        internal static string MonitorConfType { get { return rm.GetString("monitorConfType", culture); } }
        internal static string MonitorConfName { get { return rm.GetString("monitorConfName", culture); } }

        /// <summary>
        /// Both keys begin with statusAPI and differ from their property names, e.g. UseStatusAPI
        /// reads statusAPIChkUseIt and LblStatusAPIInterval reads statusAPILblInterval.
        /// </summary>
        internal static string UseStatusAPI { get { return rm.GetString("statusAPIChkUseIt", culture); } }
        internal static string LblStatusAPIInterval { get { return rm.GetString("statusAPILblInterval", culture); } }

        /// <summary>
        /// Property names capitalize the first letter of the key and keep the underscore, e.g.
        /// Lbl_spvBackColor reads lbl_spvBackColor. Every entry from here to the end is public.
        /// </summary>
        public static string Lbl_spvBackColor { get { return rm.GetString("lbl_spvBackColor", culture); } }
        public static string Lbl_spvBackgroundImagePath { get { return rm.GetString("lbl_spvBackgroundImagePath", culture); } }
        public static string Lbl_spvBorderColor { get { return rm.GetString("lbl_spvBorderColor", culture); } }
        public static string Lbl_spvEnterUrl { get { return rm.GetString("lbl_spvEnterUrl", culture); } }
        public static string Lbl_spvLabelText { get { return rm.GetString("lbl_spvLabelText", culture); } }
        public static string Lbl_spvShowHtmlDescription { get { return rm.GetString("lbl_spvShowHtmlDescription", culture); } }
        public static string Lbl_spvShowHtmlTitel { get { return rm.GetString("lbl_spvShowHtmlTitel", culture); } }
        public static string Lbl_spvShowLabelDescription { get { return rm.GetString("lbl_spvShowLabelDescription", culture); } }
        public static string Lbl_spvShowLabelTit { get { return rm.GetString("lbl_spvShowLabelTit", culture); } }
        public static string Tab_spvHtmlPage { get { return rm.GetString("tab_spvHtmlPage", culture); } }
        public static string Tab_spvImageAndLabel { get { return rm.GetString("tab_spvImageAndLabel", culture); } }
        public static string SpecialViewFormTitel { get { return rm.GetString("specialViewFormTitel", culture); } }
        public static string ChkShowLables { get { return rm.GetString("chkShowLables", culture); } }
        public static string ChkUse3rdPartyToControlAlarms { get { return rm.GetString("chkUse3rdPartyToControlAlarms", culture); } }
        /// <summary>
        /// Keys are matched by exact string, so renaming a resource entry needs the same change
        /// here. A mismatch only shows at run time, as a null result.
        /// </summary>
        public static string MonitorConfAllowRelocation { get { return rm.GetString("monitorConfAllowRelocation", culture); } }
        public static string MonitorConfShowAllways { get { return rm.GetString("monitorConfShowAllways", culture); } }
        public static string MonitorConfIsSmartRC { get { return rm.GetString("monitorConfIsSmartRC", culture); } }
        public static string MonitorConfIsSSL { get { return rm.GetString("monitorConfIsSSL", culture); } }
        public static string MonitorConfRow { get { return rm.GetString("monitorConfRow", culture); } }
        public static string MonitorConfColumn { get { return rm.GetString("monitorConfColumn", culture); } }

        /// <summary>
        /// Like the rest, it returns null rather than throwing when monitorNumber is absent from
        /// every culture the manager checks, provided the base resources themselves can be found.
        /// </summary>
        public static string MonitorNumber { get { return rm.GetString("monitorNumber", culture); } }
    }
}
