/*
 * Manages one control room view item: it turns the XML held under the "ControlRoomSettings"
 * property into a MapViewItem, builds the WinForms view control that the WPF host control wraps
 * for display, and builds a separate properties control for setup. UpdatePropertiesFromBaseClass
 * runs once per manager and must run before any control is built, because every later step reads
 * _mapViewItem. When no settings are stored, it offers to import a legacy map view item, which it
 * finds by reflection. Events from the properties control change the MapViewItem in place.
 * DoSaveProperties serializes the MapViewItem back into the property and refreshes both controls.
 * Close and CloseDown detach the event handlers before they close the controls.
 */
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using BellaLix.Plugin.Map.MapContentType.MapContent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.ConfigurationItems;
using TreeNode = System.Windows.Forms.TreeNode;
using TreeView = System.Windows.Forms.TreeView;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// Control room View item manager is used for View item Plugin handling and access to the underlying ViewItemsControlRoom Map component.
    /// </summary>
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        /// <summary>
        /// The plugin's XML configuration string
        /// </summary>
        private string _ControlRoomSettingsXmlString;

        #region Private fields

        /// <summary>
        /// View item user element
        /// </summary>
        private ControlRoomViewItemUserControl viewItemUserControl;

        /// <summary>
        /// Properties UC element
        /// </summary>
        private ControlRoomViewPropertiesUserControl viewPropertiesUserControl;       

        /// <summary>
        /// Map item for this plugin instance
        /// </summary>
        private MapViewItem _mapViewItem = null;
        private object _selectedViewChanged = null;
        private object _viewGroupModified = null;
        private object _ApplicationModeChanged = null;
        private object _ApplicationModeChanging = null;
        private object _ApplicationClosed = null;
        private object _logedOutEventChanged = null;
        private object _ThemeChanged = null;
        private global::System.Drawing.Size mapOnMapSize = default;
        private global::System.Drawing.Size camIconSize = default;
        private global::System.Drawing.Size outputIconSize = default;
        private global::System.Drawing.Size eventIconSize = default;
        private global::System.Drawing.Size cmdIconSize = default;
        private global::System.Drawing.Size viewPointIconSize = default;
        private global::System.Drawing.Size alertIconSize = default;
        private BellaLix.Plugin.Map.StatusApi.SystemStatusRequest systemStatusRequest = null;
        private ViewGroup _tempViewGroup;
        private ConfigItem groupItem = null;
        private ConfigItem tempGroupItem = null;
        #endregion
        /// <summary>
        /// Public access property to the Map item
        /// </summary>
        public MapViewItem MapViewItem
        {
            get { return _mapViewItem; }
            // Replacing the instance here does not move handlers: the properties control's
            // updateForm subscription made in registerAllPropertiesEvents stays on the previous
            // MapViewItem.
            set { _mapViewItem = value; }
        }

        #region License Mapping
        /// <summary>
        /// Written only by updateLicenseInformation, which resets it to false first and sets it to
        /// true only for an unlimited licence or one that expires after today.
        /// </summary>
        private bool _IsLicenseOkey = false;
        public bool IsLicenseOkey
        {
            get { return _IsLicenseOkey; }
            set { _IsLicenseOkey = value; }
        }

        /// <summary>
        /// Both flags start true, and updateLicenseInformation overwrites them on every path,
        /// including the path where no licence key is found.
        /// </summary>
        public bool _IsTrial = true;
        public bool _TrialElapsed = true;

        /// <summary>
        /// updateLicenseInformation sets this colour on every path, so this initial value only
        /// holds until the constructor has run.
        /// </summary>
        private Color _LicenseTextColor = Color.LightSalmon;
        public Color LicenseTextColor
        {
            get { return _LicenseTextColor; }
            set { _LicenseTextColor = value; }
        }

        /// <summary>
        /// Filled by updateLicenseInformation on every path: either the licence type with its
        /// status text, or the "no licence" message.
        /// </summary>
        private string _LicenseText = "";
        public string LicenseText
        {
            get { return _LicenseText; }
            set { _LicenseText = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The order here is fixed: the plugin reference is stored, then the two companion plugins
        /// are looked up, then the licence state is computed. No properties are loaded yet; that
        /// happens later through PropertiesLoaded or GenerateViewItemWpfUserControl.
        /// </summary>
        public ControlRoomViewItemManager(ControlRoomViewItemPlugin controlRoomViewItemPlugin) : base("ControlRoomViewItemManager")
        {
            viewItemPlugin = controlRoomViewItemPlugin;
            getAdditionaCustomPlugins();
            updateLicenseInformation();
        }

        /// <summary>
        /// Scans every registered plugin definition for two companion view item plugins by their
        /// fixed ids and stores them in specialPlayViewItemPlugin and smartHtml5ViewItemPlugin. If
        /// several plugins match the same id, the last one scanned wins. An exception from one
        /// definition is swallowed, so the scan goes on with the next definition.
        /// </summary>
        private void getAdditionaCustomPlugins()
        {
            List<PluginDefinition> pdl = EnvironmentManager.Instance.AllPluginDefinitions;

            bool _foundPlugin = false;
            foreach (PluginDefinition pd in pdl)
            {
                try
                {
                    if (pd.ViewItemPlugins != null)
                    {
                        foreach (ViewItemPlugin vpi in pd.ViewItemPlugins)
                        {
                            // The id is upper-cased and compared with an upper-case literal, and
                            // the second check lower-cases it against a lower-case literal, so
                            // both matches ignore case.
                            if (vpi.Id.ToString().ToUpper().Equals("1BADD434-1234-7856-8935-21EB364DDB2B"))
                            {
                                specialPlayViewItemPlugin = vpi;
                                _foundPlugin = true;
                            }
                            else
                            {
                                if (vpi.Id.ToString().ToLower().Equals("1cb95994-bc11-4709-1172-4a0adcdc6cb7"))
                                {
                                    smartHtml5ViewItemPlugin = vpi;
                                    _foundPlugin = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Delegates to UpdatePropertiesFromBaseClass, whose propertiesAreLoaded guard turns repeat
        /// calls into no-ops.
        /// </summary>
        public override void PropertiesLoaded()
        {
            UpdatePropertiesFromBaseClass();
        }
        /// <summary>
        /// Forced UC to reload properties again if external editing of settings have occurred
        /// </summary>
        public void ReloadProperties()
        {
            try
            {
                // Unlike UpdatePropertiesFromBaseClass, this always builds a fresh MapViewItem
                // from the stored XML, discarding any unsaved in-memory changes to the current
                // one.
                _ControlRoomSettingsXmlString = _properties["ControlRoomSettings"].ToString();

                _mapViewItem = new MapViewItem(this, _ControlRoomSettingsXmlString);

                // updateForm runs before the deploy button is hidden. If viewItemUserControl is
                // null, the next line throws and the catch below swallows it, after updateForm has
                // already run.
                updateForm();
                // The display now matches the stored settings, so there is nothing left to deploy.
                viewItemUserControl.IsDeployButtonVisible = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns plugin's XML configuration string
        /// </summary>
        public string ControlRoomSettingsXmlString
        {
            get { return _ControlRoomSettingsXmlString; }
        }

        /// <summary>
        /// Returns view item user element
        /// </summary>
        public ControlRoomViewItemUserControl ViewItemUserControl
        {
            get { return viewItemUserControl; }
            set { viewItemUserControl = value; }
        }

        /// <summary>
        /// Called when view item is instantiated , ensuring newest version of properties was loaded before use
        /// </summary>
        public void UpdatePropertiesFromBaseClass()
        {
            // Runs the body only on the first call. The flag is set at the end even when a step
            // inside failed, so a later call never retries the load.
            if (!propertiesAreLoaded)
            {
                try
                {
                    // If reading the property or CheckIfExists throws, the catch leaves
                    // _ControlRoomSettingsXmlString unchanged, which is null on the first call;
                    // that sends the flow into the legacy search below.
                    _ControlRoomSettingsXmlString = _properties["ControlRoomSettings"].ToString();
                    viewItemPlugin.CheckIfExists(this, _ControlRoomSettingsXmlString);
                }
                catch (Exception ex)
                {
                }

                // The legacy import is offered only when there is no stored setting at all. An
                // existing but invalid string still goes straight to the MapViewItem constructor.
                bool haveLegacy = false;
                if (String.IsNullOrEmpty(_ControlRoomSettingsXmlString))
                {
                    haveLegacy = SearchForLegacyConfigurations();
                }

                // There are three cases. With no legacy import and no item yet, the item is built
                // from the stored string. With a legacy import, SearchForLegacyConfigurations has
                // already set _mapViewItem, and it is persisted. Otherwise an item already exists,
                // and the existing view control is wired up. createViewItemControl follows in
                // every case.
                if (!haveLegacy && _mapViewItem == null)
                {
                    _mapViewItem = new MapViewItem(this, _ControlRoomSettingsXmlString);
                }
                else
                {
                    if (haveLegacy)
                    {
                        // Writing the imported XML into the property means the next load finds a
                        // stored setting and does not show the legacy prompt again.
                        DoSaveProperties(true);
                    }
                    else
                    {
                        // This branch assumes viewItemUserControl was already created, because
                        // _mapViewItem was set before properties were loaded.
                        viewItemUserControl.initHandlers();

                        registerAllContentHolderEvents();

                        viewItemUserControl.UseStatusAPI = _mapViewItem.UseStatusAPI;

                        isCorporate = true;

                        // The -= works with a freshly built delegate because delegates compare
                        // equal when their target and method match, so repeated runs leave exactly
                        // one subscription.
                        MapAction.AlertMessages.Instance.incomingAlertHandler -= new BellaLix.Plugin.Map.MapHandler.IncomingAlertHandler(incomingAlertNotification);
                        MapAction.AlertMessages.Instance.incomingAlertHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertHandler(incomingAlertNotification);

                        // added event for quick playback of connected live view item
                        MapAction.AlertMessages.Instance.incomingAlertPlaybackHandler -= new BellaLix.Plugin.Map.MapHandler.IncomingAlertPlaybackHandler(incomingAlertPlayback);
                        MapAction.AlertMessages.Instance.incomingAlertPlaybackHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertPlaybackHandler(incomingAlertPlayback);

                        initSystemStatusRequest();

                        // Stored so that GenerateViewItemWpfUserControl can add it to
                        // STATIC_CONTROL_LIST.
                        alertPlaybackForm = BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.AlertPlaybackForm2.getInstance();
                    }
                }
                // Runs on every path through the first load, so a view control exists when
                // GenerateViewItemWpfUserControl builds the host.
                createViewItemControl();
            }
            propertiesAreLoaded = true;
        }

        /// <summary>
        /// Searches for legacy configurations and imports them for use by the plugin
        /// Only works for saved configurations in the ViewItems
        /// </summary>
        private bool SearchForLegacyConfigurations()
        {
            // Walks the old view items by reflection, reading ViewItems and DisplayName by
            // property name. It inspects only the unknown-item wrappers whose serialize type
            // string names the legacy map view item. It returns true at the first one the user
            // accepts, after setting _mapViewItem from that item's stored XML. If the user
            // declines, it moves on to the next candidate.
            try
            {
                IList viewItems = ControllerManagerExtension.Instance.GetAllOldViewItems();

                foreach (var currentView in viewItems)
                {
                    var viewItemsPropertyInfo = currentView.GetType().GetProperty("ViewItems");
                    var viewItems2 = viewItemsPropertyInfo?.GetValue(currentView) as IEnumerable;

                    var viewDisplayNamePropertyInfo = currentView.GetType().GetProperty("DisplayName");
                    var displayName = viewDisplayNamePropertyInfo?.GetValue(currentView) as string;

                    foreach (var viewItem in viewItems2)
                    {
                        Type propertiesFromConfiguredViewItem = viewItem.GetType();

                        // Matching is done on the full type name string, so only items the client
                        // wraps as unknown view items are considered.
                        if (propertiesFromConfiguredViewItem.FullName == "VideoOS.RemoteClient.Application.Data.Configuration.UnknownViewItem")
                        {
                            var serializeTypeStringPropertyInfo = propertiesFromConfiguredViewItem.GetProperty("SerializeTypeString");
                            string serializeTypeStringValue = serializeTypeStringPropertyInfo?.GetValue(viewItem) as string;

                            if (serializeTypeStringValue == "BellaLix.Plugin.Map.MapContentType.MapViewItem, BellaLix.Plugin.Map")
                            {
                                try
                                {
                                    // Access the private _node field directly
                                    var fieldInfo = propertiesFromConfiguredViewItem.GetField("_node", BindingFlags.NonPublic | BindingFlags.Instance);
                                    var node = fieldInfo?.GetValue(viewItem) as XmlNode;

                                    string xmlContent = string.Empty;
                                    if (node != null)
                                    {
                                        // Only the iteminfo child's outer XML is imported. If that
                                        // child is missing, the text is empty and the user is
                                        // still asked.
                                        xmlContent = node.SelectSingleNode("iteminfo")?.OuterXml ?? "";
                                    }

                                    DialogResult result = MessageBox.Show(this.viewItemUserControl, "Legacy Map Plugin ViewItem found in View:\n\n" + displayName + "\n\nDo you want to import this configuration into the new Control Room View item?\n", "SELRANO Map Item configuration found", MessageBoxButtons.YesNo);
                                    if (result == DialogResult.Yes)
                                    {
                                        // Accepting returns at once, so later views are not
                                        // searched. An empty xmlContent is still passed to the
                                        // MapViewItem constructor.
                                        _mapViewItem = new MapViewItem(this, xmlContent);
                                        return true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Reached when nothing matched, every candidate was declined, or the walk threw.
            return false;
        }

        /// <summary>
        /// update the license information
        /// </summary>
        public void updateLicenseInformation()
        {
            // Cleared first, so the no-licence branch below leaves it false without setting it.
            _IsLicenseOkey = false;
            BellaLix.Plugin.Map.Licensing.SmartProductLic licInfo = new BellaLix.Plugin.Map.Licensing.SmartProductLic(SELRANO.Generic.Util.Licensing.ProductDefinition.SmartMapProduct);
            // Both conditions must hold: the product key must not be the literal "Unknown", and
            // checkPLC must accept it. Otherwise the else branch reports that no licence was
            // found.
            if (!licInfo.ProductKey.Equals("Unknown") && licInfo.SmartLic.checkPLC(licInfo.ProductKey))
            {
                string _Text = licInfo.LicenseExpirationDate.ToString();
                // Dates are compared as day ticks, so the time of day is ignored.
                // DateTime.MinValue means unknown or expired, and DateTime.MaxValue means
                // unlimited. For any other date, expiry on or before today counts as expired; for
                // example, a licence ending today gives equal ticks, so the <= branch reports it
                // as expired.
                if (licInfo.LicenseExpirationDate.Date.Ticks == DateTime.MinValue.Date.Ticks)
                {
                    _Text = "Unknown / Expired";
                    _LicenseTextColor = Color.LightGreen;
                    _IsLicenseOkey = false;
                    _IsTrial = true;
                    _TrialElapsed = true;
                }
                else if (licInfo.LicenseExpirationDate.Date.Ticks == DateTime.MaxValue.Date.Ticks)
                {
                    _Text = "Unlimited";
                    _LicenseTextColor = Color.LightGreen;
                    _IsLicenseOkey = true;
                    _IsTrial = false;
                    _TrialElapsed = false;
                }
                else if (licInfo.LicenseExpirationDate.Date.Ticks <= DateTime.Now.Date.Ticks)
                {
                    _Text = "License has expired on " + licInfo.LicenseExpirationDate.ToShortDateString();
                    _LicenseTextColor = Color.LightSalmon;
                    _IsLicenseOkey = false;
                    _IsTrial = true;
                    _TrialElapsed = true;
                }
                else
                {
                    if (licInfo.LicenseExpirationDate.Date.Ticks >= DateTime.Now.Date.Ticks)
                    {
                        // This prefixes the full DateTime.ToString() value set above, including
                        // the time, whereas the expired branch shows only the short date.
                        _Text = "Licensed till " + _Text;
                        _LicenseTextColor = Color.DarkGreen;
                        _IsLicenseOkey = true;
                        _IsTrial = true;
                        _TrialElapsed = false;
                    }
                }
                // The final text combines the licence type with the status text chosen above, for
                // example "Control Room Client License: <type> -  Unlimited".
                _LicenseText = "Control Room Client License: " + licInfo.LicenseType + " -  " + _Text;
            }
            else
            {
                // _IsLicenseOkey keeps the false value it was reset to, and both trial flags
                // become false.
                _LicenseText = "No Control Room Client Licenses was found!";
                _LicenseTextColor = Color.LightSalmon;
                _IsTrial = false;
                _TrialElapsed = false;
            }
        }

        /// <summary>
        /// Create the UC instance of the view item. This is the main UC for interacting with the view item
        /// </summary>
        /// <returns></returns>
        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            // The first call does the full load, which also creates the view control. Later calls
            // only recreate or reattach the view control through createViewItemControl.
            if (!propertiesAreLoaded)
            {
                UpdatePropertiesFromBaseClass();
            }
            else
            {
                createViewItemControl();
            }
            // The WPF host is built once per manager and returned on every later call, so
            // STATIC_CONTROL_LIST is filled only on this first creation.
            if (wpfViewItemHostControl == null)
            {
                wpfViewItemHostControl = new ControlRoomViewItemWpfUserControl(this);

                STATIC_CONTROL_LIST.Add(wpfViewItemHostControl);
                STATIC_CONTROL_LIST.Add(viewItemUserControl);
                STATIC_CONTROL_LIST.Add(alertPlaybackForm);
                // The monitor control and its tooltip preview forms are recorded only when they
                // exist at the moment the host is first built.
                if ((viewItemUserControl != null) && (viewItemUserControl.MonitorControl != null))
                {
                    STATIC_CONTROL_LIST.Add(viewItemUserControl.MonitorControl);
                    STATIC_CONTROL_LIST.AddRange(viewItemUserControl.MonitorControl.GetToolTipPreviewForms());
                }
            }

            return wpfViewItemHostControl;
        }

        private void createViewItemControl()
        {
            // Called on every entry, including the calls that reuse an existing view control.
            ControllerManagerExtension.Instance.ReInitialize();
            // A new view control is built only when none exists or the previous one was disposed.
            // Otherwise the existing control is reused and only the steps after this block run.
            if (viewItemUserControl == null || viewItemUserControl.IsDisposed)
            {
                viewItemUserControl = new ControlRoomViewItemUserControl(this);

                viewItemUserControl.initHandlers();

                registerAllContentHolderEvents();

                // This requires _mapViewItem to be set already, which
                // UpdatePropertiesFromBaseClass guarantees before it calls this method.
                viewItemUserControl.UseStatusAPI = _mapViewItem.UseStatusAPI;

                isCorporate = true;

                // As in UpdatePropertiesFromBaseClass, removing before adding keeps one
                // subscription however often a new control is created.
                MapAction.AlertMessages.Instance.incomingAlertHandler -= new BellaLix.Plugin.Map.MapHandler.IncomingAlertHandler(incomingAlertNotification);
                MapAction.AlertMessages.Instance.incomingAlertHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertHandler(incomingAlertNotification);

                // added event for quick playback of connected live view item
                MapAction.AlertMessages.Instance.incomingAlertPlaybackHandler -= new BellaLix.Plugin.Map.MapHandler.IncomingAlertPlaybackHandler(incomingAlertPlayback);
                MapAction.AlertMessages.Instance.incomingAlertPlaybackHandler += new BellaLix.Plugin.Map.MapHandler.IncomingAlertPlaybackHandler(incomingAlertPlayback);

                initSystemStatusRequest();

                alertPlaybackForm = BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.AlertPlaybackForm2.getInstance();
            }

            // Unless the monitor is always shown, the dirty flag makes updateMonitors redraw the
            // monitor display.
            if (!_mapViewItem.IsMonitorAlwaysShown)
            {
                _mapViewItem.DisplayMonitorIsDirty = true;
            }

            // Whatever form held the map content before is closed, and then the current view
            // control becomes the holder.
            if (_mapViewItem.MapContentHolderForm != null)
            {
                _mapViewItem.MapContentHolderForm.Close();
            }
            _mapViewItem.MapContentHolderForm = viewItemUserControl;

            // The item is marked uninitialised again, and finishedInit is hooked to the control's
            // Paint event.
            _mapViewItem.IsInit = false;

            viewItemUserControl.Paint += new PaintEventHandler(finishedInit);

            updateMonitors();
        }

        /// <summary>
        /// Create the UC instance using for administrator configuration and properties for the view item
        /// </summary>
        /// <returns></returns>
        public override PropertiesUserControl GeneratePropertiesUserControl()
        {
            // A new properties control is created on each call. Its handlers are wired first, and
            // then it is filled with a forced setup of the map tree.
            viewPropertiesUserControl = new ControlRoomViewPropertiesUserControl(this);
            registerAllPropertiesEvents();
            UpdateMapControls(true);
            return viewPropertiesUserControl;
        }

        #endregion

        #region Public ViewManager Functions

        /// <summary>
        /// Closes the Client Control
        /// </summary>
        public void CloseDown()
        {
            // This is the full teardown. The properties control is detached, closed, disposed and
            // nulled, holder events are unregistered unconditionally, and the view control is
            // closed with STATIC_CONTROL_LIST cleared.
            if (viewPropertiesUserControl != null)
            {
                try
                {
                    unregisterAllPropertiesEvents();
                    viewPropertiesUserControl.Close();
                    viewPropertiesUserControl.Dispose();
                    viewPropertiesUserControl = null;
                }
                catch (Exception ex)
                {
                }
            }
            // Unlike Close, this runs even when no view control exists.
            unregisterAllHolderEvents();

            if (viewItemUserControl != null)
            {
                try
                {
                    viewItemUserControl.Close();

                    // STATIC_CONTROL_LIST is cleared only after the view control's Close has
                    // succeeded, because an exception skips this line.
                    STATIC_CONTROL_LIST.Clear();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Closes the Client Control
        /// </summary>
        public override void Close()
        {
            // This is a lighter shutdown than CloseDown. The properties control is closed but
            // neither disposed nor nulled, holder events are unregistered only when a view control
            // exists, and STATIC_CONTROL_LIST is kept.
            if (viewPropertiesUserControl != null)
            {
                try
                {
                    unregisterAllPropertiesEvents();
                    viewPropertiesUserControl.Close();
                }
                catch (Exception ex)
                {
                }
            }

            if (viewItemUserControl != null)
            {
                try
                {
                    unregisterAllHolderEvents();
                    viewItemUserControl.Close();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Sets Deploy button to be visible in the control
        /// </summary>
        public void SetDeployButtonVisible()
        {
            // This requires viewItemUserControl to exist; DoSaveProperties and ReloadProperties
            // hide the button again.
            viewItemUserControl.IsDeployButtonVisible = true;
        }        

        /// <summary>
        /// Serializes the plugins configuration and ask PropertySettings to store the configuration in the view system
        /// </summary>
        /// <param name="withFormUpdate"></param>
        public void DoSaveProperties(bool withFormUpdate)
        {
            // Save all plugins and the map item information in an XML string
            SetProperty("ControlRoomSettings", _mapViewItem.SerializeViewItemConfig());

            // Store the properties in the View item
            this.SaveProperties();

            // Update display
            if (viewItemUserControl != null)
            {
                // When true, updateForm does a full rebuild of the display; when false, the
                // control is only repainted with its current state.
                if (withFormUpdate)
                {
                    updateForm();
                }
                else
                {
                    viewItemUserControl.Invalidate();
                }
            }
            if (viewPropertiesUserControl != null)
            {
                // Refreshes the properties control's settings and trees without a forced setup, so
                // they reflect the saved item.
                UpdateMapControls(false);
            }
            if (viewItemUserControl != null)
            {
                // The saved state now matches the display, so the deploy button is hidden.
                viewItemUserControl.IsDeployButtonVisible = false;
            }
        }
        #endregion

        #region Property Control Event handling
        private void registerAllPropertiesEvents()
        {
            // Handlers are attached to the properties control created in
            // GeneratePropertiesUserControl, and updateForm on the current _mapViewItem is
            // subscribed at the end.
            viewPropertiesUserControl.SettingsChangedEventHandler += new BellaLix.Plugin.Map.MapHandler.MapSettingsChangedHandler(MapPropertiesControl_SettingsChangedEvent);

            viewPropertiesUserControl.MapChangedHandler += new BellaLix.Plugin.Map.MapHandler.MapChangedHandler(MapPropertiesControl_MapChangedEvent);

            viewPropertiesUserControl.CreateViewpoint += _createViewpoint;
            viewPropertiesUserControl.CreateScenario += _createScenario;

            viewPropertiesUserControl.MonitorSizeChangedHandler += new EventHandler(_MonitorSizeChanged);

            viewPropertiesUserControl.StatusSettingsChangedEventHandler += new BellaLix.Plugin.Map.MapHandler.StatusSettingsChangedHandler(MapPropertiesControl_StatusSettingsChangedEventHandler);
            viewPropertiesUserControl.ConnectivitySettingsChangedEventHandler += new BellaLix.Plugin.Map.MapHandler.ConnectivitySettingsChangedHandler(MapPropertiesControl_ConnectivitySettingsChangedEventHandler);
            viewPropertiesUserControl.ShowItemLabelSettingsChangedEventHandler += new BellaLix.Plugin.Map.MapHandler.ShowItemLabelSettingsChangedHandler(MapPropertiesControl_ShowItemLabelSettingsChangedEventHandler);

            viewPropertiesUserControl.LoadMonitorConfiguratorEventHandler += new EventHandler(_loadMonitorConfigurator);

            viewPropertiesUserControl.ImportConfigurationEventHandler += new EventHandler(_importConfig);
            viewPropertiesUserControl.ExportConfigurationEventHandler += new EventHandler(_exportConfig);

            // This subscription is tied to the current MapViewItem instance, and
            // unregisterAllPropertiesEvents can remove it only while that same instance is still
            // held.
            _mapViewItem.updateForm += new EventHandler(updatePropertiesMapEvent);
        }

        /// <summary>
        /// Unregisters the PropertyUC's event handles
        /// </summary>
        private void unregisterAllPropertiesEvents()
        {
            // This mirrors registerAllPropertiesEvents. Method-group removal matches the delegates
            // added there because they share target and method.
            viewPropertiesUserControl.SettingsChangedEventHandler -= MapPropertiesControl_SettingsChangedEvent;

            viewPropertiesUserControl.MapChangedHandler -= MapPropertiesControl_MapChangedEvent;

            viewPropertiesUserControl.CreateViewpoint -= _createViewpoint;
            viewPropertiesUserControl.CreateScenario -= _createScenario;

            // Removing a new EventHandler works for the same reason: equality depends only on the
            // target and the method.
            viewPropertiesUserControl.MonitorSizeChangedHandler -= new EventHandler(_MonitorSizeChanged);

            viewPropertiesUserControl.StatusSettingsChangedEventHandler -= MapPropertiesControl_StatusSettingsChangedEventHandler;
            viewPropertiesUserControl.ConnectivitySettingsChangedEventHandler -= MapPropertiesControl_ConnectivitySettingsChangedEventHandler;
            viewPropertiesUserControl.ShowItemLabelSettingsChangedEventHandler -= MapPropertiesControl_ShowItemLabelSettingsChangedEventHandler;

            viewPropertiesUserControl.LoadMonitorConfiguratorEventHandler -= _loadMonitorConfigurator;

            viewPropertiesUserControl.ImportConfigurationEventHandler -= _importConfig;
            viewPropertiesUserControl.ExportConfigurationEventHandler -= _exportConfig;

            _mapViewItem.updateForm -= updatePropertiesMapEvent;
        }

        /// <summary>
        /// An event executed when the application should check if monitors should be write enabled or not
        /// </summary>
        private void _MonitorSizeChanged(object sender, EventArgs e)
        {
            // The display is marked dirty before updateMonitors runs, so the monitors are redrawn
            // even when IsMonitorAlwaysShown is set.
            _mapViewItem.DisplayMonitorIsDirty = true;
            updateMonitors();
        }

        private void MapPropertiesControl_StatusSettingsChangedEventHandler(object sender, BellaLix.Plugin.Map.MapHandler.StatusSettingsChangedEvent e)
        {
            // These values are held only in the map item. In this class they reach the stored
            // property only when DoSaveProperties serializes the item.
            _mapViewItem.UseStatusAPI = e.UseStatusAPI;
            _mapViewItem.StatusRequestInterval = e.StatusRequestInterval;
        }

        private void MapPropertiesControl_ConnectivitySettingsChangedEventHandler(object sender, BellaLix.Plugin.Map.MapHandler.ConnectivitySettingsChangedEvent e)
        {
            _mapViewItem.UseConnectivity = e.UseConnectivity;
        }

        private void MapPropertiesControl_ShowItemLabelSettingsChangedEventHandler(object sender, BellaLix.Plugin.Map.MapHandler.ShowItemLabelSettingsChangedEvent e)
        {
            _mapViewItem.ShowItemLabels = e.ShowItemLabel;
        }

        private void updatePropertiesMapEvent(object sender, EventArgs e)
        {
            UpdateMapControls(false);
        }

        /// <summary>
        /// Called when the user changed map selection
        /// </summary>
        private void MapPropertiesControl_MapChangedEvent(object sender, BellaLix.Plugin.Map.MapHandler.MapChangedEvent e)
        {
            // Indexes are compared by their string forms. An unchanged selection leaves
            // SelectedMap untouched, so its setter is not called.
            if (!e.MapIndex.ToString().Equals(_mapViewItem.SelectedMap.ToString()))
            {
                _mapViewItem.SelectedMap = e.MapIndex;
            }
        }

        /// <summary>
        /// Changes the settings to the a new one value
        /// </summary>
        private void MapPropertiesControl_SettingsChangedEvent(object sender, BellaLix.Plugin.Map.MapHandler.MapSettingsEvent e)
        {
            // ADDMAP builds a new map with the given index, name, directory and icon size, and
            // empty lists for every kind of map item. It then appends the map and selects it.
            if (e.ActionType.Equals(viewPropertiesUserControl.ADDMAP))
            {
                List<BellaLix.Plugin.Map.MapContentType.MapItems.MapItem> maps = _mapViewItem.Maps;
                BellaLix.Plugin.Map.MapContentType.MapItems.MapItem newMap = new BellaLix.Plugin.Map.MapContentType.MapItems.MapItem(e.MapIndex, e.MapName, e.MapDirectory, new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapCamera>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapOutput>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapViewPoint>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapAlert>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapOnMap>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapEvent>(), e.MapIconSize, new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapCMD>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapDeviceIOOutput>(), new List<BellaLix.Plugin.Map.MapContentType.MapItems.MapAbstractItem>());
                maps.Add(newMap);
                _mapViewItem.SelectedMap = e.MapIndex;
                // The list was modified in place above and is then assigned back through the Maps
                // setter.
                _mapViewItem.Maps = maps;
            }
            // DELMAP removes the map with this index after the user confirms, then selects its
            // predecessor or, failing that, the new first map. For example, deleting B from A, B,
            // C selects A. Deleting A selects B, which is now at index 0. Deleting the only map
            // selects InitGUID.
            if (e.ActionType.Equals(viewPropertiesUserControl.DELMAP))
            {
                for (int i = 0; i < _mapViewItem.Maps.Count; i++)
                {
                    if (_mapViewItem.Maps[i].MapIndex.ToString().Equals(e.MapIndex.ToString()))
                    {
                        string _txt = MapContentControlResources.RemoveMapConfiguration;// "Are you sure you want to remove this configuration? Map <mN>";
                        _txt = _txt.Replace("<mN>", e.MapName.ToString());

                        // Both sides turn into the string "OK", so this is true exactly when the
                        // user pressed OK.
                        if (MessageBox.Show(viewPropertiesUserControl, _txt, MapContentControlResources.TitRemoveMapConfiguration, MessageBoxButtons.OKCancel).ToString().Equals(MessageBoxButtons.OK.ToString()))
                        {
                            _mapViewItem.Maps.RemoveAt(i);
                            if (i != 0)
                            {
                                _mapViewItem.SelectedMap = _mapViewItem.Maps[i - 1].MapIndex;
                            }
                            else
                            {
                                if (_mapViewItem.Maps.Count > 0)
                                {
                                    _mapViewItem.SelectedMap = _mapViewItem.Maps[0].MapIndex;
                                }
                                else
                                {
                                    _mapViewItem.SelectedMap = _mapViewItem.InitGUID;
                                }
                            }
                        }
                    }
                }
            }
            // CHANGEMAP rebuilds the matching map with the new name, directory and icon size but
            // keeps all of its existing item lists. It puts the rebuilt map back at the same
            // position and selects it.
            if (e.ActionType.Equals(viewPropertiesUserControl.CHANGEMAP))
            {
                for (int i = 0; i < _mapViewItem.Maps.Count; i++)
                {
                    if (_mapViewItem.Maps[i].MapIndex.ToString().Equals(e.MapIndex.ToString()))
                    {
                        BellaLix.Plugin.Map.MapContentType.MapItems.MapItem _mapItem = new BellaLix.Plugin.Map.MapContentType.MapItems.MapItem(e.MapIndex, e.MapName, e.MapDirectory, _mapViewItem.Maps[i].MapCameras, _mapViewItem.Maps[i].MapOutputs, _mapViewItem.Maps[i].MapViewPoints, _mapViewItem.Maps[i].MapAlerts, _mapViewItem.Maps[i].MapsOnMap, _mapViewItem.Maps[i].MapEvents, e.MapIconSize, _mapViewItem.Maps[i].MapCommands, _mapViewItem.Maps[i].MapDeviceIOOutputs, _mapViewItem.Maps[i].MapAbstractItems);
                        _mapViewItem.Maps.RemoveAt(i);
                        _mapViewItem.Maps.Insert(i, _mapItem);
                        _mapViewItem.SelectedMap = e.MapIndex;
                    }
                }
            }
        }

        /// <summary>
        /// The properties UC called for a function that should update all selection trees
        /// </summary>
        protected void UpdateMapControls(bool forceSetup)
        {
            // This pushes the status, connectivity and label flags into the properties control
            // before rebuilding the selection and map trees. forceSetup affects only
            // UpdateMapTree. viewPropertiesUserControl must not be null.
            viewPropertiesUserControl.setCanUseStatusAPI(true, _mapViewItem.UseStatusAPI, _mapViewItem.StatusRequestInterval);
            viewPropertiesUserControl.setUseConnectivity(_mapViewItem.UseConnectivity);
            viewPropertiesUserControl.setShowItemLabel(_mapViewItem.ShowItemLabels);

            UpdateSelectionTree();

            UpdateMapTree(forceSetup);
        }
        #endregion

        #region Default Special Play/Smart HTML5 plugin definition from Management
        /// <summary>
        /// Set by the constructor's plugin scan, and null when no installed plugin has the matching
        /// id.
        /// </summary>
        private ViewItemPlugin specialPlayViewItemPlugin = null;
        private ViewItemPlugin smartHtml5ViewItemPlugin = null;
        #endregion

        #region Standard View Item methods and actions
        private ViewAndLayoutItem _LastSelectedView = null;
        private List<Guid> windowGuids = new List<Guid>();

        private bool isCorporate = false;
        private bool _isBrowseViewFromAlertSelected = false;

        private System.Windows.Forms.Timer restoreTimer = new System.Windows.Forms.Timer();
        private global::System.Threading.SynchronizationContext context = new System.Threading.SynchronizationContext();
        #endregion

        #region Update map item display with online/offline states
        Guid oldMapGuid = new System.Guid("CDADD434-7294-5678-8935-21EB364DDB2B");
        #endregion

        #region Setup Mode
        bool _IsSetupMode = false;
        #endregion

        #region View Saving and Restoring
        int currentSaveNumber = -1;
        bool isClosing = false;
        Guid mapToStore = Guid.Empty;

        #endregion

        #region Temporary Group Mapping
        private ViewAndLayoutItem _storedPreBrowseView = null;
        #endregion

        #region AlertPlaybackForm
        private BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback.AlertPlaybackForm2 alertPlaybackForm = null;
        #endregion

        /// <summary>
        /// Set once in the constructor, and used to call CheckIfExists during the first property
        /// load.
        /// </summary>
        private ControlRoomViewItemPlugin viewItemPlugin;
        /// <summary>
        /// Built once by GenerateViewItemWpfUserControl and returned on every later call.
        /// </summary>
        private ControlRoomViewItemWpfUserControl wpfViewItemHostControl;
        private string layoutGroupName = "Control Room Group";
        private string tempGroupName = "Temporary Views";

        private static System.Timers.Timer _debounceTimer = null;
        private const int RefreshDebounceDelay = 200;

        /// <summary>
        /// Guards UpdatePropertiesFromBaseClass, and decides whether GenerateViewItemWpfUserControl
        /// does a full load or only calls createViewItemControl.
        /// </summary>
        private bool propertiesAreLoaded = false;
    }
}
