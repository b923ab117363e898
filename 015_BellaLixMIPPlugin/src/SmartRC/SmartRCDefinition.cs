using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Admin;
using BellaLix.MIPPlugin.SmartRC.Background;
using BellaLix.MIPPlugin.SmartRC.Client;
using BellaLix.MIPPlugin.SmartRC.Properties;

namespace BellaLix.MIPPlugin.SmartRC
{
    /// <summary>
    /// Plugin entry point. Init registers the background plugin (the remote-control server), the
    /// older options page, the settings panel and the view items; the first three get the same
    /// SmartRCConfigUpdate so saved settings reach the running server.
    /// </summary>
    public class SmartRCDefinition : PluginDefinition
    {
        /// <summary>
        /// The Plugin GUID must be unique and static; it is also the entropy of the locally
        /// protected passwords.
        /// </summary>
        internal static Guid SmartRCPluginId = new Guid("46B2D8DD-3E82-482F-873B-F9854AFBBE0B");

        /// <summary>
        /// The Background Plugin GUID must be unique and static.
        /// </summary>
        internal static Guid SmartRCBackgroundPlugin = new Guid("3A91D463-D339-4A3C-BEA2-D9695C65AA2A");

        /// <summary>
        /// The Options Dialog GUID; the background plugin reads the shared settings stored under it.
        /// </summary>
        internal static Guid SmartRCOptionsDialog = new Guid("A274D69E-3289-4D6B-A7A0-2B25F01AE467");

        /// <summary>
        /// The settings panel saves under its Id, so it shares the options dialog's store: the
        /// background plugin then reads what the panel saved.
        /// </summary>
        internal static Guid SmartRCOptionSettings = SmartRCOptionsDialog;

        /// <summary>
        /// The Active Image view item; saved views refer to it.
        /// </summary>
        internal static Guid SmartRCViewItemId = new Guid("1E04056C-ADAB-484D-82D6-1B34CF1B5AA6");

        /// <summary>
        /// The special play view item; saved views refer to it.
        /// </summary>
        internal static Guid SmartRCSpecialPlayViewItemId = new Guid("C6008AFF-A65F-4107-87A9-8BDE555A97AF");

        /// <summary>
        /// The licence record of the product "3fSmart RC" in the server's custom settings.
        /// </summary>
        internal static Guid SmartRCLicensePluginId = new Guid("00B9A9D2-E179-4990-A5F9-ED32E3A19F7C");

        private static SmartRCConfigUpdate _communicationObject;

        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private Collection<SettingsPanelPlugin> _settingsPanelPlugins = new Collection<SettingsPanelPlugin>();
        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();

        protected internal static System.Drawing.Image _treeNodeImage;

        public SmartRCDefinition()
        {
            _treeNodeImage = Resources.icon;
        }

        public override Guid Id { get { return SmartRCPluginId; } }

        public override string Name { get { return @"Smart RC"; } }

        public override string Manufacturer { get { return @"Northwind Systems"; } }

        public override string VersionString
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override System.Drawing.Image Icon { get { return _treeNodeImage; } }

        public override List<ItemNode> ItemNodes { get { return null; } }

        public override List<BackgroundPlugin> BackgroundPlugins { get { return _backgroundPlugins; } }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins { get { return _optionsDialogPlugins; } }

        public override Collection<SettingsPanelPlugin> SettingsPanelPlugins { get { return _settingsPanelPlugins; } }

        public override List<ViewItemPlugin> ViewItemPlugins { get { return _viewItemPlugins; } }

        public override void Init()
        {
            _communicationObject = new SmartRCConfigUpdate();

            _backgroundPlugins.Add(new Background.SmartRCBackgroundPlugin(_communicationObject));
            _optionsDialogPlugins.Add(new SmartRCOptionsDialogPlugin(_communicationObject));
            _settingsPanelPlugins.Add(new SmartRCOptionsSettingsPanel(_communicationObject));
            _viewItemPlugins.Add(new ActiveImageViewItemPlugin());
            _viewItemPlugins.Add(new SpecialPlayViewItemPlugin());
        }

        public override void Close()
        {
            _backgroundPlugins.Clear();
            _optionsDialogPlugins.Clear();
            _settingsPanelPlugins.Clear();
            _viewItemPlugins.Clear();
        }
    }
}
