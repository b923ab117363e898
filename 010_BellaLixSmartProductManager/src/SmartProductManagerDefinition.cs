using System.Reflection;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BellaLix.SmartProductManager;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Client;
using VideoOS.Platform.Background;


namespace BellaLix.SmartProductManager
{
    /// <summary>
    /// Plugin entry point; builds the background and settings plugins and wires both to one shared
    /// communication object.
    /// </summary>
    public class SmartProductManagerDefinition : PluginDefinition
    {
        //
        // This plugin configuraion object
        // is used for communication between plugin configuration parts
        // and the stuff running in background
        private static Image _treeNodeImage;
        private static Image _topTreeNodeImage;

        /// <summary>
        /// These ids identify the plugin parts to the environment; changing them makes the client
        /// treat them as new plugins.
        /// </summary>
        internal static Guid SmartProductManagerBackgroundPlugin = new Guid("F0097BCB-6973-4436-B3EE-0258C8B3C07A");
        internal static Guid SmartProductManagerPluginId = new Guid("EDCFED42-E7F5-429D-B16B-A241467C6B5D");
        internal static Guid SmartProductManagerOptionsDialog = new Guid("004F8EEC-7130-416E-9C76-6BB5C9651FDC");

        /// <summary>
        /// Static, so each new definition instance replaces the object seen by later Init calls;
        /// plugins built earlier keep the old one.
        /// </summary>
        private static SmartProductManagerConfigUpdate _communicationObject;
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<ViewItemPlugin> _viewItemPlugin = new List<ViewItemPlugin>();
        private Collection<SettingsPanelPlugin> _settingsPlugins = new Collection<SettingsPanelPlugin>();
        private List<string> _PluginDefinedMessageIds = new List<string>();

        public static string ConfigurationChagedNotifyMessage = "BellaLix.ProductManagerChanged";
        public static string ViewTimerNotifiyMessage = "BellaLix.ProductManagerMessage";

        /// <summary>
        /// The communication object must exist before Init, because Init hands it to both plugin
        /// constructors.
        /// </summary>
        public SmartProductManagerDefinition()
        {
            //
            // Initialise the communication object
            // Used for communication between plugin configuration parts
            // and the stuff running in background

            _communicationObject = new SmartProductManagerConfigUpdate();
        }

        internal static Image TreeNodeImage
        {
            get { return _treeNodeImage; }
        }

        //
        // Called by environment ONLY in the top most process
        public override void Init()
        {
            //
            // Only do the following if environment is the Smart Client
            //
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
            {
                // Lists are cleared first so a repeated Init does not register the background and
                // settings plugins twice.
                _backgroundPlugins.Clear();

                _settingsPlugins.Clear();

                //
                // Add a configuration background plugin
                // This plugin is used to pass configuration change from the configuration part of the plugin to the background
                _backgroundPlugins.Add(new Background.SmartProductManagerBackgroundPlugin(_communicationObject));

                //
                // Add as a options dialog settings panel
                _settingsPlugins.Add(new Client.SmartProductManagerOptionsDialogPlugin(_communicationObject));
            }
        }

        public override void Close()
        {
            // Close drops the plugin instances; the environment reads empty lists afterwards until
            // Init runs again.
            _backgroundPlugins.Clear();

            _settingsPlugins.Clear();
        }


        public override Guid Id
        {
            get { return SmartProductManagerPluginId; }
        }

        public override string Name
        {
            get { return "Smart Product Manager"; }
        }

        public override string Manufacturer
        {
            get { return "BrateVik by Northwind Systems"; }
        }

        public override string VersionString
        {
            get
            {
                //
                // Return the version of this dll (use the version of the execution plugin)
                //
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        //
        // Icon
        //
        public override Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        // Return the background plugins that belong to this plugin definition
        //
        // Called by environment when correct type and only in the top most process
        //
        // Called after Init()
        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get
            {
                //
                // Return list of background plugins that belong to this plugin definition
                //
                return _backgroundPlugins;
            }
        }

        // Return the settings panel plugins that belong to this plugin definition
        //
        // Called by environment when correct type and only in the top most process
        //
        // Called after Init()
        public override Collection<SettingsPanelPlugin> SettingsPanelPlugins
        {
            get
            {
                //
                // Return list of settings plugins that belong to this plugin definition
                //
                return _settingsPlugins;
            }
        }

        // Return the view item plugins that belong to this plugin definition
        //
        // Called by environment when correct type and only in the top most process
        //
        // Called after Init()
        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get
            {
                //
                // Return list of view item plugins that belong to this plugin definition
                //
                return _viewItemPlugin;
            }
        }

        // Return the list of defined messages that this plugin is correctly handling
        //
        // Called by environment ONLY in the top most process
        //
        // Called after Init()
        public override List<string> PluginDefinedMessageIds
        {
            get
            {
                // Rebuilt on every read so repeated reads never accumulate duplicate message ids.
                _PluginDefinedMessageIds.Clear();
                // These ids must match the ids the library sends and receives, or the environment
                // will not route the messages.
                _PluginDefinedMessageIds.Add(SmartProductManagerLib.ProductInfoMessage.ProductVersionGetLatestRequest);
                _PluginDefinedMessageIds.Add(SmartProductManagerLib.ProductInfoMessage.ProductVersionGetLatestResponse);
                _PluginDefinedMessageIds.Add(SmartProductManagerLib.ProductInfoMessage.ProductVersionForceUpdateRequest);
                _PluginDefinedMessageIds.Add(SmartProductManagerLib.ProductInfoMessage.ClientInfoRequest);
                return _PluginDefinedMessageIds;
            }
        }
    }
}
