/*
 * Registers the abstract item plugin with the VideoOS platform. Static fields hold its ids, kinds,
 * images and map context menus, and Init builds everything the platform later reads through the
 * overridden properties. Init registers three message ids, creates the rule action manager and the
 * security actions, and links an item manager and a device manager to each other. It then builds a
 * two-level node tree in which a device node holds abstract item nodes, whose map icons come from
 * the two switch icons plus two entries from each loaded icon set. Close empties the plugin lists,
 * so those properties return empty lists until Init fills them again.
 */
using QuadeVik.AbstractItem.Admin;
using QuadeVik.AbstractItem.Background;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.IconHelper;
using QuadeVik.AbstractItem.Logging;
using SELRANO.Generic.Util.Licensing;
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

namespace QuadeVik.AbstractItem
{
    /// <summary>
    /// The node, background plugin and action manager properties are empty, or null for
    /// ActionManager, until Init has run.
    /// </summary>
    public class AbstractItemDeviceDefinition : PluginDefinition
    {
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private List<ViewItemPlugin> _viewItemPlugin = new List<ViewItemPlugin>();
        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        private List<string> _messageIdStrings = new List<string>();
        private List<SecurityAction> _securityActions = new List<SecurityAction>();
        private List<SecurityAction> _securityActionsCtrl = new List<SecurityAction>();
        public static string AnalyticsEventName = "Abstract Item Event";

        private UserControl _treeNodeInofUserControl;
        public static ProductDefinition IoLogikDeviceProduct = new ProductDefinition("Smart Abstract Item", true, "3fSmart Connectivity", "smartconnectivity", "abstractlic", String.Empty, new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19FAA"));
        public static ProductDefinition SmartRCProduct = new ProductDefinition("Smart RC", true, "3fSmart RC", "smartrc", "rclic", String.Empty, new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19F7C"));

        /// <summary>
        /// Set once by the static constructor from embedded resources and shared by every instance;
        /// the tree node and top node images come from the same resource.
        /// </summary>
        private static Image _treeNodeEvent;
        private static Image _topTreeNodePlugin;
        private static Image _IODeviceOutputImage;

        private ActionManager _actionManager;
        public static bool doLog = true;


        /// <summary>
        /// Fixed ids that tell this plugin and its item kinds apart; OutputActionManager restricts
        /// its actions to SmartAbstractItemKind, and SmartAbstractItemKind and
        /// SmartAbstractItemActiveKind key the inactive and active map icons.
        /// </summary>
        internal static Guid SmartAbstractItemPluginID = new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123");
        internal static Guid SmartAbstractItemConfigID = new Guid("2b10e712-abcd-4d7e-a900-573edb8a9123");
        internal static Guid SmartIOAbstractItemConfigResetFlagID = new Guid("1a10e712-abcd-4d7e-a900-573edb8a9123");
        internal static Guid SmartAbstractDeviceKind = new Guid("62050d12-abcd-4226-8691-8cc48d8a3123");
        internal static Guid SmartAbstractItemKind = new Guid("62050d12-abcd-6215-6215-8cc48d8a3123");
        internal static Guid SmartAbstractItemActiveKind = new Guid("12050d12-abcd-6215-6215-8cc48d8a3123");
        /// <summary>
        /// The four menu variants are built in Init and are null before it runs; their entries
        /// share the same Icon objects, and the item node starts with the empty variant.
        /// </summary>
        internal static Collection<MapAlarmContextMenu> OutputCM_JustTrigger;
        internal static Collection<MapAlarmContextMenu> OutputCM_Activate;
        internal static Collection<MapAlarmContextMenu> OutputCM_All;
        internal static Collection<MapAlarmContextMenu> OutputCM_Nothing;
        internal static Guid SmartIODeviceBackgroundPlugin = new Guid("01011e12-abcd-434a-af55-2b4bd9ea8123");

        internal static Guid ID_AbstractItemActive = new Guid("E8A7055B-6DC7-abcd-A5F6-1FEADB418BAB");
        internal static Guid ID_AbstractItemInactive = new Guid("E8A7055B-6DC7-abcd-B5F6-1FEADB418BCD");
        internal static Guid AbstractItemActionKind = new Guid("ABC50d12-3124-abcd-B691-8cc48d8a3123");
        internal static Guid SmartAbstractItemIconConfigurationID = new Guid("ABC50d12-abcd-bd7e-a900-80ED9B12CBA5");
        internal static MapAlarmContextMenu MapAlarmResetMenuEntry;

        /// <summary>
        /// Runs once before the type is first used, so the images are in place before Init, Icon or
        /// TreeNodeImage read them.
        /// </summary>
        static AbstractItemDeviceDefinition()
        {
            string assemblyString = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            _treeNodeEvent = QuadeVik.AbstractItem.Properties.Resources.smarteventsmall;
            _topTreeNodePlugin = QuadeVik.AbstractItem.Properties.Resources.smarteventsmall;
            _IODeviceOutputImage = QuadeVik.AbstractItem.Properties.Resources._switch;
        }

        public override void Init()
        {
            // The platform reads these ids through PluginDefinedMessageIds.
            _messageIdStrings.Add(ConfigurationChangedMessage.ConfigurationChagedNotifyMessage);
            _messageIdStrings.Add(ConfigurationChangedMessage.IconConfigurationChagedNotifyMessage);
            _messageIdStrings.Add(ConfigurationChangedMessage.AbstractItemChangeStatusMessage);

            _actionManager = new OutputActionManager();
            // The keys match the command keys of the map menu entries below (ACTIVATEDEFAULTITEM,
            // ACTIVATEITEM, DEACTIVATEITEM), so each menu command lines up with a permission of
            // the same key.
            _securityActionsCtrl = new List<SecurityAction>
            {
                new SecurityAction("GENERIC_WRITE", "Manage"),
                new SecurityAction("GENERIC_READ", "Read"),
                new SecurityAction("ACTIVATEDEFAULTITEM", "Trigger Item"),
                new SecurityAction("ACTIVATEITEM", "Activate Item"),
                new SecurityAction("DEACTIVATEITEM", "Deactivate Item"),
            };

            // The two managers refer to each other: the device manager takes the item manager in
            // its constructor, and SetDeviceManager adds the back link afterwards, so that link
            // exists only from this call on.
            AbstractDeviceItemManager nodeManager = new AbstractDeviceItemManager(SmartAbstractItemKind);
            AbstractDeviceManager smartRCDeviceManager = new AbstractDeviceManager(SmartAbstractDeviceKind, nodeManager);
            nodeManager.SetDeviceManager(smartRCDeviceManager);

            AdminPlacementHint = AdminPlacementHint.SingleDevicePlacement;

            // Each resource bitmap is converted because MapAlarmContextMenu entries and
            // MapIconDictionary values take Icon objects here.
            System.Drawing.Icon abstractIcon = QuadeVik.SmartRCController.SystemItems.ImagingHelper.ConvertToIcon(QuadeVik.AbstractItem.Properties.Resources.abstractdevice_icon);
            System.Drawing.Icon IOViewItemActive = QuadeVik.SmartRCController.SystemItems.ImagingHelper.ConvertToIcon(QuadeVik.AbstractItem.Properties.Resources.switch_on);
            System.Drawing.Icon IOViewItemInactive = QuadeVik.SmartRCController.SystemItems.ImagingHelper.ConvertToIcon(QuadeVik.AbstractItem.Properties.Resources.switch_off);
            System.Drawing.Icon resetIconI = QuadeVik.SmartRCController.SystemItems.ImagingHelper.ConvertToIcon(QuadeVik.AbstractItem.Properties.Resources.reset);
            // Kept in its own static field, apart from the four menu collections built below.
            MapAlarmResetMenuEntry = new MapAlarmContextMenu("Reset Counter", "RESETCOUNTER", resetIconI);
            
            
            // All offers trigger, activate and deactivate; Activate drops trigger; JustTrigger
            // keeps only trigger; Nothing has no entries. Trigger and Activate use the on icon,
            // Deactivate the off icon.
            OutputCM_All = new Collection<MapAlarmContextMenu>()
            {
                new MapAlarmContextMenu("Trigger", "ACTIVATEDEFAULTITEM", IOViewItemActive),
                new MapAlarmContextMenu("Activate", "ACTIVATEITEM", IOViewItemActive),
                new MapAlarmContextMenu("Deactivate", "DEACTIVATEITEM", IOViewItemInactive),
            };
            OutputCM_Activate = new Collection<MapAlarmContextMenu>()
            {
                new MapAlarmContextMenu("Activate", "ACTIVATEITEM", IOViewItemActive),
                new MapAlarmContextMenu("Deactivate", "DEACTIVATEITEM", IOViewItemInactive),
            };
            OutputCM_JustTrigger = new Collection<MapAlarmContextMenu>()
            {
                new MapAlarmContextMenu("Trigger", "ACTIVATEDEFAULTITEM", IOViewItemActive),
            };
            OutputCM_Nothing = new Collection<MapAlarmContextMenu>()
            {
            };

            // The argument is true only in a standalone environment; IconSetList is read after
            // this load, so it reflects that choice.
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Standalone)
                IconLibraryConfiguration.Instance.LoadIconConfiguration(true);
            else
                IconLibraryConfiguration.Instance.LoadIconConfiguration(false);
            List<IconSet> sensor_States = IconLibraryConfiguration.Instance.IconSetList;

            // Dictionary.Add throws on a repeated key, so the two item kinds and the first two
            // keys of every icon set must all be distinct, or Init fails here.
            Dictionary<Guid, System.Drawing.Icon> dict = new Dictionary<Guid, System.Drawing.Icon>();
            dict.Add(SmartAbstractItemKind, IOViewItemInactive);
            dict.Add(SmartAbstractItemActiveKind, IOViewItemActive);
            foreach (IconSet iconSet in sensor_States)
            {
                // Only entries 0 and 1 of each set are used, so every set needs at least two
                // entries or the index access throws; with three sets the dictionary ends with 2 +
                // 3 × 2 = 8 icons.
                dict.Add(iconSet.DictionaryEntries[0].Key, iconSet.DictionaryEntries[0].Value);
                dict.Add(iconSet.DictionaryEntries[1].Key, iconSet.DictionaryEntries[1].Value);
            }

            // Child kind, many of which are allowed under a device node; it carries the map icon
            // dictionary, no context menu entries and the security actions built above.
            ItemNode smartRCDeviceChild = new ItemNode(SmartAbstractItemKind, SmartAbstractDeviceKind, "Abstract Item", _IODeviceOutputImage, "Abstract Items", _IODeviceOutputImage, Category.Device, true, ItemsAllowed.Many, nodeManager)
    {MapIconDictionary = dict, ContextMenu = OutputCM_Nothing, SecurityActions = _securityActionsCtrl};
            // Top kind with no parent kind (Guid.Empty) and ItemsAllowed.None; it is placed on the
            // server and lists the child node as its only child type.
            ItemNode smartRCDeviceNode = new ItemNode(SmartAbstractDeviceKind, Guid.Empty, "Abstract Item", _topTreeNodePlugin, "Abstract Item Devices", _treeNodeEvent, Category.Device, true, ItemsAllowed.None, smartRCDeviceManager, new List<ItemNode>() { smartRCDeviceChild })
            {PlacementHint = PlacementHint.Server, MapIcon = abstractIcon };

            // A new list on each Init, so the tree holds exactly this one top node.
            _itemNodes = new List<ItemNode>();
            _itemNodes.Add(smartRCDeviceNode);
            // The background plugin gets the same device manager instance the node tree uses.
            _backgroundPlugins.Add(new AbstractItemDeviceBackgroundPlugin(smartRCDeviceManager));
        }

        /// <summary>
        /// Only the plugin lists are emptied; static fields such as the context menus and images
        /// keep their values.
        /// </summary>
        public override void Close()
        {
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugin.Clear();
            _optionsDialogPlugins.Clear();
            _backgroundPlugins.Clear();
        }

        public override System.Collections.Generic.List<string> PluginDefinedMessageIds
        {
            get { return _messageIdStrings; }
        }

        public override System.Guid Id
        {
            get
            { return SmartAbstractItemPluginID; }
        }

        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }
        public override string Name
        {
            get { return "Abstract Item Device"; }
        }

        public override string Manufacturer
        {
            get { return "Example Vendor"; }
        }

        /// <summary>
        /// The reported version is this assembly's version number.
        /// </summary>
        public override string VersionString
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override Image Icon
        {
            get { return _topTreeNodePlugin; }
        }

        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        /// <summary>
        /// No top-level user control is supplied; the platform receives null.
        /// </summary>
        public override UserControl GenerateUserControl()
        {
            return null;
        }

        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugin; }
        }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return _optionsDialogPlugins; }
        }

        public override List<SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }

        #region Action plugin properties
        public override ActionManager ActionManager
        {
            get { return _actionManager; }
        }
        #endregion

        internal static Image TreeNodeImage
        {
            get { return _treeNodeEvent; }
        }
    }
}
