using QuadeVik.SmartAlarmDeskEdition.Properties;
using QuadeVik.SmartDesk.Admin;
using SELRANO.Generic.Util.Licensing;
using SELRANO.SmartDesk.Alarm.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace QuadeVik.SmartDesk
{
    /// <summary>
    /// Admin side of the Smart Alarm Desk Edition: one node lists the registered Smart Desk
    /// clients, one shows the license and the help.
    /// </summary>
    public class SmartDeskDefinition : PluginDefinition
    {
        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private List<ViewItemPlugin> _viewItemPlugin = new List<ViewItemPlugin>();
        private List<ItemNode> _itemNodes = new List<ItemNode>();
        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        private List<string> _messageIdStrings = new List<string>();

        /// <summary>
        /// The license of the Smart Alarm Desk: its entry in the product list of the licensing, which
        /// the Product Manager shows as well.
        /// </summary>
        public static ProductDefinition AlarmDeskProductDefinition = ProductDefinition.defintions.Find(p => p.SmartPluginNameShort == "smartdesk");

        internal static Guid SmartDeskPluginId = new Guid("5d3a7c21-4e1b-4a52-9c0e-2f6b8d41a7e3");
        internal static Guid SmartDeskClientsKind = new Guid("5d3a7c21-deaa-4a52-8691-8cc48d84a7e3");
        internal static Guid SmartDeskHelpKind = new Guid("5d3a7c21-deab-4a52-8691-8cc48d84a7e3");

        static SmartDeskDefinition()
        {
            _treeNodeImage = Resources.big_SmartAlarm;
        }
        static Image _treeNodeImage;

        public override void Init()
        {
            AdminPlacementHint = AdminPlacementHint.TopLeft;
            _itemNodes.Add(new ItemNode(SmartDeskClientsKind, Guid.Empty,
                                        "Smart Alarm Desk Clients", _treeNodeImage,
                                        "Smart Alarm Desk Clients", _treeNodeImage,
                                        Category.Text, false, ItemsAllowed.None,
                                        new SmartDeskClientsItemManager(), null));
            _itemNodes.Add(new ItemNode(SmartDeskHelpKind, Guid.Empty,
                                        "Smart Alarm Desk Help", _treeNodeImage,
                                        "Smart Alarm Desk Help", _treeNodeImage,
                                        Category.Text, false, ItemsAllowed.None,
                                        new HelpPageItemManager(), null));
        }

        public override void Close()
        {
            _itemNodes.Clear();
        }

        public override List<string> PluginDefinedMessageIds
        {
            get
            {
                _messageIdStrings.Clear();
                _messageIdStrings.Add(SmartDeskMessaging.RegistrationResponseMessage);
                return _messageIdStrings;
            }
        }

        public override Guid Id
        {
            get { return SmartDeskPluginId; }
        }

        public override string Name
        {
            get { return "Smart Alarm Desk Edition"; }
        }

        public override string Manufacturer
        {
            get { return "MELNELIN Security - CH"; }
        }

        public override string VersionString
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override Image Icon
        {
            get { return _treeNodeImage; }
        }

        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        public override UserControl GenerateUserControl()
        {
            return null;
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
    }
}
