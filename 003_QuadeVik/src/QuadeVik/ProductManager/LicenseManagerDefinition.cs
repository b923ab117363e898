/*
 * Registers the product manager with the platform host. It supplies the plugin's identity, icon
 * and version, and the lists of nodes and plugins the host reads. Init fills the item node list
 * with one top-level node backed by a SmartProductManagerManager and adds a
 * LicenseManagerBackgroundPlugin, whose Id is one of the GUIDs declared here. The defined message
 * ids are taken from ProductInfoMessage each time that property is read. Close empties the plugin
 * and node lists but leaves the message id and security action lists.
 */
using QuadeVik.ProductManager.Admin;
using QuadeVik.ProductManager.Background;
using QuadeVik.SmartProductManager.Properties;
using DalvoLia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace QuadeVik.ProductManager
{
    public class LicenseManagerDefinition : PluginDefinition
    {
        /// <summary>
        /// The host gets these lists by reference through the properties below. Init fills only the
        /// item node and background plugin lists; the others stay empty.
        /// </summary>
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private List<ViewItemPlugin> _viewItemPlugin = new List<ViewItemPlugin>();
        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        private List<string> _messageIdStrings = new List<string>();
        private List<SecurityAction> _securityActions = new List<SecurityAction>();

        /// <summary>
        /// These fixed values are the identities that this class and others refer to: Id returns
        /// SmartProductManagerPluginId, the node uses LicenseManagerKind, and the background plugin
        /// returns EventServerLicenseManagerBackgroundPlugin.
        /// </summary>
        internal static Guid SmartProductManagerPluginId = new Guid("A9a258a1-1284-6B7c-a900-672edb8d9ecb");
        internal static Guid LicenseManagerKind = new Guid("a9a258a1-deaa-6B7c-8691-8cc48d8439ca");
        internal static Guid EventServerLicenseManagerBackgroundPlugin = new Guid("a9a258a1-a16d-6B7c-af55-2b4bd9e18c52");
        internal static Guid LicenseManagerServiceId = new Guid("a9a258a1-3BF5-6B7c-88B8-313F115537E2");

        /// <summary>
        /// Runs once before first use of the type, so both images are loaded from resources a
        /// single time and shared by all instances.
        /// </summary>
        static LicenseManagerDefinition()
        {
            string pluginName = Assembly.GetExecutingAssembly().GetName().Name;

            _treeNodeImage = Resources.smart_lic_round;
            _topTreeNodeImage = Resources.smart_lic_round;
        }
        static Image _treeNodeImage;
        static Image _topTreeNodeImage;
        /// <summary>
        /// Exposes the tree node image to other classes in the assembly.
        /// </summary>
        internal static Image TreeNodeImage => _treeNodeImage;
        private UserControl _treeNodeInofUserControl = null;

        public override void Init()
        {
            AdminPlacementHint = AdminPlacementHint.TopLeft;
            // Turns off function-call tracing for the whole environment.
            EnvironmentManager.Instance.TraceFunctionCalls = false;
            // The node's items are handled by a new SmartProductManagerManager, and the same image
            // serves as both of the node's images.
            ItemNode pluginNode = new ItemNode(LicenseManagerKind,
                                               Guid.Empty,
                                               "BrateVik Product Manager",
                                               _treeNodeImage,
                                               "BrateVik Product Manager",
                                               _treeNodeImage,
                                               Category.Properties,
                                               true,
                                               VideoOS.Platform.Admin.ItemsAllowed.None,
                                               new SmartProductManagerManager(),
                                               null);
            _itemNodes.Add(pluginNode);
            pluginNode.PlacementHint = PlacementHint.Bottom;
            // The background plugin's Init is what starts the version polling loop.
            _backgroundPlugins.Add(new LicenseManagerBackgroundPlugin());


        }

        public override List<string> PluginDefinedMessageIds
        {
            get
            {
                // The list is cleared and refilled on every read, so it always holds exactly these
                // four ids, and every caller gets the same list object.
                _messageIdStrings.Clear();
                _messageIdStrings.Add(ProductInfoMessage.ProductVersionGetLatestRequest);
                _messageIdStrings.Add(ProductInfoMessage.ProductVersionGetLatestResponse);
                _messageIdStrings.Add(ProductInfoMessage.ProductVersionForceUpdateRequest);
                _messageIdStrings.Add(ProductInfoMessage.ClientInfoRequest);
                return _messageIdStrings;
            }
        }

        /// <summary>
        /// The setter discards what it is given, so the property always returns the empty list
        /// created with the field.
        /// </summary>
        public override List<SecurityAction> SecurityActions { get => _securityActions; set { } }


        public override void Close()
        {
            // Clearing the lists drops this definition's references to the node and the background
            // plugin.
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugin.Clear();
            _optionsDialogPlugins.Clear();
            _backgroundPlugins.Clear();

        }
        public override Guid Id
        {
            get { return SmartProductManagerPluginId; }
        }

        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }

        /// <summary>Name of the plugin</summary>
        public override string Name
        {
            get { return "Smart Product Manager"; }
        }

        /// <summary>Who made the plugin</summary>
        public override string Manufacturer
        {
            get { return "MELNELIN Security - CH"; }
        }

        /// <summary>Version of the plugin</summary>
        public override string VersionString
        {
            // The version string comes from the executing assembly's version, for example 1.2.0.0.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>The icon used by the top level entry for the plugin in the Admin plugin tree</summary>
        public override Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        /// <summary>Expose the list of ItemNodes</summary>
        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        /// <summary>
        /// Returning null means the plugin supplies no user control of its own.
        /// </summary>
        public override UserControl GenerateUserControl()
        {
            return null;
        }

        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        /// <summary>Exposes the ViewItemPlugin list</summary>
        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugin; }
        }

        /// <summary>Exposes the OptionsDialogPlugin list</summary>
        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return _optionsDialogPlugins; }
        }

        /// <summary>
        /// Exposes the <see cref="SidePanelPlugin" /> list.
        /// </summary>
        public override List<SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        /// <summary>
        /// Exposes the BackgroundPlugin list.
        /// </summary>
        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }


    }
}
