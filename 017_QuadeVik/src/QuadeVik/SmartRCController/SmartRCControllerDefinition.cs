using QuadeVik.SmartRCController.Background;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.SystemItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.RuleAction;

namespace QuadeVik.SmartRCController
{
    /// <summary>
    /// Registers the plug-in with the platform. Init builds the admin tree, map icons, context
    /// menus, security actions and the rule action manager around one shared background plug-in.
    /// Each list property returns the same instance that Init fills and Close clears.
    /// </summary>
    public class SmartRCControllerDefinition : PluginDefinition
    {
        #region Static members
        private static System.Drawing.Image _treeNodeImage = QuadeVik.SmartRCController.Properties.Resources.smartdeskplugin_small;
        private static System.Drawing.Image _topTreeNodeImage = QuadeVik.SmartRCController.Properties.Resources.smartdeskplugin_small;
        private static System.Drawing.Image _ScenarioNodeImage = QuadeVik.SmartRCController.Properties.Resources.ScenarioSmall;
        private static System.Drawing.Image _SmartRCInstanceNodeImage = Properties.Resources.smartdeskplugin_small;


        /// <summary>
        /// Returns an Image used for tree node element, small (16x16 pixel) icon.
        /// </summary>
        internal static System.Drawing.Image TreeNodeImage
        {
            get { return _treeNodeImage; }
        }

        /// <summary>
        /// Identification of the plugin
        /// </summary>
        internal static Guid SmartRCControllerPluginID = new Guid("123b10e7-AADE-4d7e-b750-573edb8d25af");


        //  MAIN CONTROLLER_ID
        internal static Guid SmartRCControllerID = new Guid("ab2b10e7-AADE-4d7e-a900-573edb8d25af");

        //  Each SmartRCInstance_Kind
        internal static Guid SmartRCInstance_Kind = new Guid("761B98F0-9C55-487A-8324-CDAD5C2016D9");

        //  Each SmartRCMainController_Kind
        internal static Guid SmartRCMainControllerKind = new Guid("3362050d-22DD-4226-8691-8cc48d8425af");

        //  Each SmartRCScenario_Kind
        internal static Guid SmartRCScenarioKind = new Guid("3362050d-AA12-4226-8691-8cc48d8425aa");
        //  Each SmartRCScenarioActive_Kind
        internal static Guid SmartRCScenarioActiveKind = new Guid("3362050d-AA12-4226-8691-8aa48d8425bb");

        internal static Guid ID_SmartRCInstanceOnline = new Guid("0AA3FCC4-2509-4100-88D4-553BEC6264AF");

        internal static Guid ID_SmartRCInstanceOffline = new Guid("AB7234C6-94E4-4BDE-9A9E-A4DBC46DF413");

        //  CONTROLLER_VIEW_PLUGIN
        internal static Guid SmartRCControllerViewItemPlugin = new Guid("aa5cd523-22DD-4c5f-8580-d852953225af");

        //	CONTROLLER_BACKGORUND_PLUGIN
        internal static Guid SmartRCControllerBackgroundPlugin = new Guid("432a011e-4464-434a-af55-2b4bd9e125af");

        //  SELECTION_BROWSER_PLUGIN
        internal static Guid SmartRCControllerAbstractItemAccessId = new Guid("{CE51FC64-1589-4593-A001-94A07701FD48}");



        internal static Guid SmartAbstractDeviceKind = new Guid("62050d12-abcd-4226-8691-8cc48d8a3123");
        internal static Guid SmartAbstractItemKind = new Guid("62050d12-abcd-6215-6215-8cc48d8a3123");
        internal static Guid SmartAbstractItemPluginID = new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123");

        internal static Guid SmartIODevicePluginID = new Guid("2b10e712-1234-4d7e-a912-573edb8a9123");
        internal static Guid SmartIODeviceKind = new Guid("62050d12-1234-4226-8691-8cc48d8a3123");
        internal static Guid SmartIODeviceInputKind = new Guid("62050d12-1234-4226-6215-8cc48d8a3123");
        internal static Guid SmartIODeviceOutputKind = new Guid("62050d12-4226-6215-6215-8cc48d8a3123");

        /// <summary>
        /// Both collections are rebuilt on every Init. The scenario menu's command ids must match
        /// security action ids in _securityActionsScenarioCtrl.
        /// </summary>
        internal static System.Collections.ObjectModel.Collection<MapAlarmContextMenu> ScenarioCM_ALL;
        internal static System.Collections.ObjectModel.Collection<MapAlarmContextMenu> SmartRCCM_ALL;
        #endregion




        /// <summary>
        /// Constructor, does nothing, but you can see when code is called
        /// </summary>
        public SmartRCControllerDefinition()
        {
        }

        /// <summary>
        /// Init is called when all plugins are loaded in memory.
        /// </summary>
        public override void Init()
        {
            // ConvertToIcon returns null on any conversion failure. Each of these icons, and the
            // menus and map icon dictionaries built from them, may therefore hold null.
            System.Drawing.Icon activeIcon = SystemItems.ImagingHelper.ConvertToIcon(Properties.Resources.scenario_active);
            System.Drawing.Icon offlineIcon = SystemItems.ImagingHelper.ConvertToIcon(Properties.Resources.scenario_active);
            System.Drawing.Icon scenario_status_icon = SystemItems.ImagingHelper.ConvertToIcon(Properties.Resources.smartRCMonitor);

            // ACTIVATE_SCENARIO and RESET_SCENARIO are also security action ids in
            // _securityActionsScenarioCtrl, so rename them in both places together.
            ScenarioCM_ALL = new Collection<MapAlarmContextMenu>() {
                new MapAlarmContextMenu("Activate Scenario", "ACTIVATE_SCENARIO", activeIcon),
                new MapAlarmContextMenu("Reset Scenario", "RESET_SCENARIO", offlineIcon)
            };

            // Left empty, so instance nodes get a context menu with no entries.
            SmartRCCM_ALL = new Collection<MapAlarmContextMenu>()
            {

            };

            // Map icons are keyed by item kind, with one entry for a plain scenario and one for an
            // active scenario.
            var iconDict = new Dictionary<Guid, Icon>()
            {
                {SmartRCScenarioKind, activeIcon },
                {SmartRCScenarioActiveKind, offlineIcon }
            };

            // Every instance item shares this single status icon.
            var smartRCStatusIconDict = new Dictionary<Guid, Icon>()
            {
                {SmartRCInstance_Kind, scenario_status_icon }
            };

            // This one background plug-in instance goes to every manager, the configuration and
            // the action manager. It is also the instance added to BackgroundPlugins at the end,
            // so all of them share the state the platform drives.
            SmartRCControllerBackgroundPlugin scBackPlugin = new SmartRCControllerBackgroundPlugin();

            var smartRCInstanceItem_Manager = new SmartRCInstanceItem_Manager(SmartRCInstance_Kind, scBackPlugin);

            var scenarioItem_Manager = new SmartRCScenario_Manager(SmartRCScenarioKind, scBackPlugin);

            // The main manager takes both child managers in its constructor, so those are created
            // first. They receive the main manager only afterwards, through SetMainManager. Until
            // both calls below have run, the child managers have no main manager.
            var mainController_Manager = new SmartRCMainController_Manager(SmartRCMainControllerKind, scBackPlugin, scenarioItem_Manager, smartRCInstanceItem_Manager);

            scenarioItem_Manager.SetMainManager(mainController_Manager);

            smartRCInstanceItem_Manager.SetMainManager(mainController_Manager);

            //  set main smartRCController manager to the BackgroundPlugin...
            SmartRCControllerConfiguration.Instance(scBackPlugin).SmartRCMainManager = mainController_Manager;



            // ActionManager returns this instance. Close does not reset it.
            _actionManager = new SmartRCControllerActionManager(scBackPlugin);


            // The first string is the action id and the second the display text. The two
            // scenario-specific ids pair with the scenario context menu commands.
            _securityActionsScenarioCtrl = new List<SecurityAction>()
            {
                new SecurityAction("GENERIC_WRITE", "Manage"),
                new SecurityAction("GENERIC_READ", "Read"),
                new SecurityAction("ACTIVATE_SCENARIO", "Activate Scenario"),
                new SecurityAction("RESET_SCENARIO", "Reset Scenario")
            };

            // Instances get only the generic read and manage rights, matching their empty context
            // menu.
            _securityActionsSmartRCInstance = new List<SecurityAction>()
            {
                new SecurityAction("GENERIC_WRITE", "Manage"),
                new SecurityAction("GENERIC_READ", "Read")
            };

            // The top node has no parent kind (Guid.Empty) and ItemsAllowed.None, so it holds no
            // items of its own. It only groups the instance and scenario kinds, whose parent kind
            // is SmartRCMainControllerKind. Each kind is served by its own manager, all three
            // created above.
            var itemNodeSmartRC = new ItemNode(SmartRCMainControllerKind, Guid.Empty, "SmartRC Main Controller", _topTreeNodeImage, "Smart RC Display Controller", _treeNodeImage, Category.Hardware, true, ItemsAllowed.None, mainController_Manager, new List<ItemNode>()
            {
                new ItemNode(SmartRCInstance_Kind, SmartRCMainControllerKind, "Smart RC Instance", _SmartRCInstanceNodeImage, "Smart RC Instances", _SmartRCInstanceNodeImage, Category.Hardware, true, ItemsAllowed.Unlimited, smartRCInstanceItem_Manager, null)
                {
                    // Child nodes get icons, menus and rights assigned after construction via an
                    // object initializer.
                    MapIconDictionary = smartRCStatusIconDict,
                    ContextMenu = SmartRCCM_ALL,
                    SecurityActions = _securityActionsSmartRCInstance
                },
                new ItemNode(SmartRCScenarioKind, SmartRCMainControllerKind, "Scenarios", _ScenarioNodeImage, "Scenario Items", _ScenarioNodeImage, Category.Hardware, true, ItemsAllowed.Unlimited, scenarioItem_Manager, null)
                {
                    MapIconDictionary = iconDict,
                    ContextMenu = ScenarioCM_ALL,
                    SecurityActions = _securityActionsScenarioCtrl
                }
            },
            null);

            itemNodeSmartRC.PlacementHint = PlacementHint.Hardware;
            itemNodeSmartRC.MapIcon = scenario_status_icon;

            // Places the whole section under the server plug-in group of the admin tree.
            AdminPlacementHint = AdminPlacementHint.ServerPluginGroup;
            _itemNodes = new List<ItemNode>();
            _itemNodes.Add(itemNodeSmartRC);

            // The platform runs the background plug-ins in this list, so this must be the same
            // instance the managers were given.
            _backgroundPlugins.Add(scBackPlugin);
        }


        /// <summary>
        /// Close is called when the plugin system are shutting down, it will in almost all cases not be 
        /// necessary to perform cleanup in Close, when you exits a process the process will clean up 
        /// all unmanaged ressources that automatically.
        /// </summary>
        public override void Close()
        {
            // Empties the lists the properties return, so after Close they report no nodes or
            // plug-ins. _actionManager and the static menu collections are kept.
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugin.Clear();
            _optionsDialogPlugins.Clear();
            _backgroundPlugins.Clear();
        }

        /// <summary>
        /// If any message id`s are defined, they are returned here.
        /// </summary>
        public override List<string> PluginDefinedMessageIds
        {
            get { return _messageIdStrings; }
        }

        #region PluginDefinition Members

        /// <summary>
        /// The value returned here must be identical to the one that the plugin returns
        /// </summary>
        public override Guid Id
        {
            // Must equal SmartRCControllerPluginID. Changing either value makes the platform see a
            // different plug-in.
            get { return SmartRCControllerPluginID; }
        }

        /// <summary>
        /// If you want to share tree node with other plugins, return id of it here.
        /// </summary>
        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// The name of the plugin that will be presented to the user
        /// </summary>
        public override string Name
        {
            get { return "Smart RC Display Controller"; }
        }

        /// <summary>
        /// Returns the manufacturer of the plugin.
        /// </summary>
        public override string Manufacturer
        {
            get { return "MELNELIN Security - CH"; }
        }

        /// <summary>
        /// Returns the version of the plugin as a string.
        /// </summary>
        public override string VersionString
        {
            get
            {
                // Read from the assembly version, so changing AssemblyVersion changes what is
                // reported here.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Returns the icon of the plugin. The icon will be presented to the user together with
        /// the <see cref="Name"/>.
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return _topTreeNodeImage; }
        }
        /// <summary>
        /// Return a collection of the main nodes that should be placed as part of the
        /// Management Controls tree.
        /// Normally, the list only contains a single <see cref="ItemNode"/>, but it is
        /// possible to return as many as you need.
        /// The list that is returned is allowed to be empty or null if you do 
        /// not want to add anything special to the standard Management Application
        /// (created as a result of generic plugin attributes)
        /// </summary>
        public override List<VideoOS.Platform.Admin.ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        /// <summary>
        /// Return a user control that will replace all of the Management Controls
        /// user interface.
        /// If the list <see cref="ItemNodes"/> is not empty, this method will not be called.
        /// </summary>
        public override System.Windows.Forms.UserControl GenerateUserControl()
        {
            // Only called when ItemNodes is empty, which never holds after Init.
            return null;
        }

        /// <summary>
        /// If the <see cref="GenerateUserControl"/> method is called, this attribute
        /// will be used to determine if the whole user interface or just a part of it.
        /// </summary>
        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        /// <summary>
        /// A <see cref="VideoOS.Platform.Client.ViewItemPlugin"/> is associated
        /// With a view item in view layout manager in the Surveillance Client.
        /// If you return at least one ViewItemPlugin here, a new item type will 
        /// show up in the view layout manager for your plugin.
        /// For each type of view item you return here, a corresponding number of
        /// tree nodes will show in the Surveillance Client tree.
        /// </summary>
        public override List<VideoOS.Platform.Client.ViewItemPlugin> ViewItemPlugins
        {
            get 
            { 
                return _viewItemPlugin; 
            }
        }

        /// <summary>
        /// Return <see cref="VideoOS.Platform.Client.OptionsDialogPlugin"/> instances
        /// that contribute with user controls to the Surveillance Client
        /// options dialog.
        /// This list can contain as many plugin instances as you wish or it can be 
        /// empty if your plugin handles configuration in some other way.
        /// </summary>
        public override List<VideoOS.Platform.Client.OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return _optionsDialogPlugins; }
        }

        /// <summary>
        /// Return <see cref="VideoOS.Platform.Client.SidePanelPlugin"/> instances
        /// that can contribute with user controls to the Surveillance Client
        /// as side panels.
        /// This list can contain as many plugin instances as you wish or it can be 
        /// empty if your plugin works with views or handles user interface in some 
        /// other way.
        /// </summary>
        public override List<VideoOS.Platform.Client.SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        /// <summary>
        /// Return <see cref="VideoOS.Platform.Background.BackgroundPlugin"/> instances
        /// that handles events and other behaviours that are associated with your plugin.
        /// This list can contain as many plugin instances as you wish or it can be 
        /// empty.
        /// </summary>
        public override List<VideoOS.Platform.Background.BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }            
        }

        /// <summary>
        /// The <see cref="VideoOS.Platform.RuleAction.ActionManager"/> instance that
        /// allows plugins to define business logic triggers used within the
        /// rule based event system.
        /// </summary>
        public override VideoOS.Platform.RuleAction.ActionManager ActionManager
        {
            get { return _actionManager; }
        }

        private List<SecurityAction> _securityActionsScenarioCtrl = new List<SecurityAction>();
        private List<SecurityAction> _securityActionsSmartRCInstance = new List<SecurityAction>();
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private List<ViewItemPlugin> _viewItemPlugin = new List<ViewItemPlugin>();
        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        // The heartbeat the background plug-in posts to itself travels through the message communication.
        private List<string> _messageIdStrings = new List<string>() { Background.AlarmDispatcherBackround.AlarmReceiverService.MESSAGE_COM_CHECK };
        private List<SecurityAction> _securityActions = new List<SecurityAction>();

        private ActionManager _actionManager;
        private UserControl _treeNodeInofUserControl;
        #endregion
    }
}
