using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using BellaLix.MIPPlugin.SmartDisplayControl.Background;
using BellaLix.MIPPlugin.SmartDisplayControl.Configuration;
using BellaLix.MIPPlugin.SmartDisplayControl.Properties;
using SmartDisplayControl.Client;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartDisplayControl
{
    /// <summary>
    /// Plugin entry point for the host client. It supplies the plugin's identity and the
    /// background, settings-panel and workspace-toolbar plugins, all of which Init builds.
    /// </summary>
    public class DisplayControlDefinition : PluginDefinition
    {
        /// <summary>
        /// The host identifies the plugin and its parts by these GUIDs, so changing one makes the
        /// host treat that part as a new, different plugin.
        /// </summary>
        internal static System.Guid DisplayControlPluginId = new Guid("aaaaabbb-f626-45dc-918a-f5f974a0e7f1");
        internal static System.Guid DisplayControlBackgroundPluginId = new Guid("bbbbaaaa-f626-45dc-918a-f5f974a0e7f1");
        internal static System.Guid DisplayControlCustomSettingsId = new Guid("f5f974a0-f612-45dc-918a-f5f974a0e7f1");
        internal static System.Guid DisplayControlOptionsDialog = new System.Guid("f5f974a1-4ac9-4479-8935-21EB364DDB2B");
        internal static System.Guid DisplayControlSettingsPlugin = new System.Guid("f5f974a1-4ac9-4479-8935-21EB364DDBAA");
        /// <summary>
        /// Init passes this one instance to both the background plugin and the settings panel, so
        /// both work on the same update object. Each Init replaces it.
        /// </summary>
        static DisplayControllerConfigUpdate _communicationObject;
        public static String PluginName = @"Smart Display Control";

        #region private members

        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private Collection<SettingsPanelPlugin> _settingsPlugins = new Collection<SettingsPanelPlugin>();
        private List<WorkSpaceToolbarPlugin> _workSpaceToolbarPlugins = new List<WorkSpaceToolbarPlugin>();
        #endregion

        #region PluginDefinition overridden members

        /// <summary>
        /// Initialize the plugin.
        /// </summary>
        public override void Init()
        {
            // The lists are cleared first so that a repeated Init does not register duplicates.
            // _optionsDialogPlugins is never filled here, so OptionsDialogPlugins stays empty.
            _workSpaceToolbarPlugins.Clear();
            _backgroundPlugins.Clear();
            _settingsPlugins.Clear();

            // this global object is used for communication purposes
            _communicationObject = new DisplayControllerConfigUpdate();

            //Create the background plug-in and store in the _backgroundPlugins
            DisplayControlBackgroundPlugin backGroup = new DisplayControlBackgroundPlugin(_communicationObject);
            _backgroundPlugins.Add(backGroup);

            // The panel receives the same background plugin instance that was just added, which is
            // why the background plugin has to be created first.
            _settingsPlugins.Add(new DisplayControlSettingsPanel(_communicationObject, backGroup));

            // Adding a new workspace toolbar to the collection
            _workSpaceToolbarPlugins.Add(new Client.DisplayControlWorkspacePluginInstance());
        }

        /// <summary>
        /// Close the plugin - release resources etc.
        /// </summary>
        public override void Close()
        {
            // Only these two lists are cleared. The settings and toolbar lists keep their entries
            // until the next Init clears them.
            _backgroundPlugins.Clear();
            _optionsDialogPlugins.Clear();
        }

        /// <summary>
        /// Gets an identifier which uniquely identifies this plugin.
        /// </summary>
        public override System.Guid Id
        {
            get { return DisplayControlPluginId; }
        }

        /// <summary>
        /// Gets an identifier which references another plugin id.
        /// </summary>
        public override System.Guid SharedNodeId
        {
            get
            {
                // Empty means this plugin shares no tree node with another plugin.
                return Guid.Empty;
                }
        }

        /// <summary>
        /// Gets the name displayed in the tree for this plugin.
        /// </summary>
        public override string Name
        {
            get { return PluginName; }
        }

        /// <summary>
        /// Gets the name of the plugin manufacturer displayed in the tree for this plugin.
        /// </summary>
        public override string Manufacturer
        {
            get { return "Fabrikam Systems"; }
        }

        /// <summary>
        /// Gets the version of the plugin displayed in the tree for this plugin.
        /// </summary>
        public override string VersionString
        {
            // The text shown in the tree follows the assembly version, so bumping the assembly
            // version changes it.
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Gets the small picture/logo of the plugin displayed in the tree for this plugin.
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        /// <summary>
        /// The collection of configuration items for this plugin.
        /// </summary>
        public override List<ItemNode> ItemNodes
        {
            get
            {
                // Null means the plugin adds no configuration items to the administration tree.
                return null;
            }
        }

        /// <summary>
        /// Generate a type specific user control to be displayed in a administration application on the content panel on the right hand side when the tree node is selected.
        /// When called a new instances must be made - it will not work to return an existing user control.
        /// </summary>
        /// <returns>The user control for administration of the plug-in.</returns>
        public override System.Windows.Forms.UserControl GenerateUserControl()
        {
            // Null means no administration user control is offered.
            return null;
        }

        /// <summary>
        /// The collection of view item plugins of this plugin.
        /// </summary>
        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get
            {
                // Null means the plugin contributes no view items.
                return null;
            }
        }

        /// <summary>
        /// The collection of Options Dialog Plugins of this plugin.
        /// </summary>
        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get
            {
                return _optionsDialogPlugins;
            }
        }

        /// <summary>
        /// The collection of Settings Panel Plugins of this plugin.
        /// </summary>
        public override Collection<SettingsPanelPlugin> SettingsPanelPlugins
        {
            get
            {
                return _settingsPlugins;
            }
        }

        /// <summary>
        /// The collection of WorkSpaceToolbarPlugins of this plugin.
        /// </summary>
        public override List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins
        {
            get
            {
                return _workSpaceToolbarPlugins;
            }
        }

        /// <summary>
        /// The collection of background plugins of this plugin.
        /// </summary>
        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get
            {
                return _backgroundPlugins;
            }
        }

        /// <summary>
        /// Loaded once from the embedded resources, when the type is initialized.
        /// </summary>
        protected internal static Image _treeNodeImage = Resources.icon;
        protected internal static Image _topTreeNodeImage;
        #endregion
    }
}
