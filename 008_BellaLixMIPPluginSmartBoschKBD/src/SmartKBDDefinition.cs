/*
 * Registers the plugin with the VideoOS platform: its identity, icon and version, and the lists of
 * plugins it contributes. The constructor creates one shared SmartKBDConfigUpdate and the empty
 * lists. Init then fills the lists with an options dialog plugin and a background plugin, and both
 * get that same update object. Close clears the plugin lists again.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using System.Windows.Forms;
using VideoOS.Platform.Client;
using BellaLix.MIPPlugin.SmartBoschKBD.Background;
using VideoOS.Platform.Admin;
using System.Drawing;
using System.Reflection;
using BellaLix.MIPPlugin.BoschKBD.Properties;
using BellaLix.MIPPlugin.BoschKBD;

namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    public class SmartKBDDefinition : PluginDefinition
    {
        /// <summary>
        /// The Plugin GUID must be unique and static.
        /// </summary>
        internal static Guid SmartRCPluginId = new Guid("9BD9A9D2-E179-4990-A5F9-ED32E3A19F34");

		/// <summary>
        /// The Options Dialog GUID must be unique and static.
        /// </summary>
        internal static Guid SmartKBDOptionsDialog = new Guid("9BDDD434-33EE-4479-8935-21EB364DDB2B");
		
		/// <summary>
        /// The Background Plugin GUID must be unique and static.
        /// </summary>
        internal static Guid SmartRCBackgroundPlugin = new Guid("9BD7CFF7-7751-4E96-9522-8C8AB614D621");

        /// <summary>
        /// Static, and replaced each time a definition is constructed. The options dialog and the
        /// background plugin added in Init hold this same instance.
        /// </summary>
        private static SmartKBDConfigUpdate _communicationObject;

        private List<BackgroundPlugin> _backgroundPlugins;
        private List<OptionsDialogPlugin> _optionsDialogPlugins;
        private List<ViewItemPlugin> _viewItemPlugin;
        private List<ItemNode> _itemNodes;
        private List<SidePanelPlugin> _sidePanelPlugins;
        private List<string> _messageIdStrings;
        private List<SecurityAction> _securityActions;

        protected internal static System.Drawing.Image _treeNodeImage;
        protected internal static System.Drawing.Image _topTreeNodeImage;
        

        public SmartKBDDefinition()
		{
			// Must run before Init, which hands this object to both plugins.
			_communicationObject = new SmartKBDConfigUpdate();
			_treeNodeImage = Resources.icon;
			
			_backgroundPlugins = new List<BackgroundPlugin>();
			_optionsDialogPlugins = new List<OptionsDialogPlugin>();
			_viewItemPlugin = new List<ViewItemPlugin>();
			_itemNodes = new List<ItemNode>();
			_sidePanelPlugins = new List<SidePanelPlugin>();
			_messageIdStrings = new List<string>();
			_securityActions = new List<SecurityAction>();
		}

        public override List<BackgroundPlugin> BackgroundPlugins { get { return _backgroundPlugins; } }

        public override System.Drawing.Image Icon { get { return _treeNodeImage; } }

        public override Guid Id { get { return SmartRCPluginId; } }

        /// <summary>
        /// Returns null even though _itemNodes exists, so this definition exposes no item nodes.
        /// </summary>
        public override List<ItemNode> ItemNodes { get { return null; } }

        public override string Manufacturer { get { return @"Northwind Systems"; } }

        
		public override string Name { get { return @"SmartRC"; } }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins { get { return _optionsDialogPlugins; } }

        public override List<string> PluginDefinedMessageIds { get { return _messageIdStrings; } }
		
        /// <summary>
        /// Optionally define a set of security actions controlling access to functionality defined by this PluginDefinition
        /// </summary>
        public override List<SecurityAction> SecurityActions
        {
            get { return _securityActions; }
            // The setter discards the assigned value, so the list built in the constructor is
            // always the one returned.
            set { ; }
        }
		
        /// <summary>
        /// Guid.Empty here means no shared node id is given.
        /// </summary>
        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }
		
		public override List<SidePanelPlugin> SidePanelPlugins { get { return _sidePanelPlugins; } }

        /// <summary>
        /// Image shown in Management Application tree control.
        /// </summary>
        internal static System.Drawing.Image TreeNodeImage { get { return null; } }
		
        public override bool UserControlFillEntirePanel { get { return false; } }

        public override string VersionString
        {
            get
            {
                // Reports the version of the assembly containing this code.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public override List<ViewItemPlugin> ViewItemPlugins { get { return _viewItemPlugin; } }
		
		
        /// <summary>
        /// Clearing lets a later Init add fresh plugin instances without duplicating old ones.
        /// _messageIdStrings and _securityActions are not cleared here.
        /// </summary>
        public override void Close()
        {
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugin.Clear();
            _optionsDialogPlugins.Clear();
			_backgroundPlugins.Clear();
        }
		
        /// <summary>
        /// No main user control is supplied.
        /// </summary>
        public override UserControl GenerateUserControl()
        {
            return null;
        }
		
        /// <summary>
        /// Calling Init twice without a Close in between adds a second pair of plugins.
        /// </summary>
        public override void Init()
        {
            //Options
            _optionsDialogPlugins.Add(new SmartKBDOptionsDialogPlugin(_communicationObject));
			
			//Background Plugins
            _backgroundPlugins.Add(new SmartKBDBackgroundPlugin(_communicationObject));
			
		}
    }
}
