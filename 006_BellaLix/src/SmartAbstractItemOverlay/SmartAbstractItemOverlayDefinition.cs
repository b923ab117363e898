using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

using BellaLix.AbstractItemOverlay.Client;

namespace BellaLix.SmartAbstractItemOverlay
{
    /// <summary>
    /// Plugin entry point for the Smart Client. Init hands the host the background plugin (the
    /// overlay buttons), the options dialog page and the settings panel, all sharing one
    /// SmartAbstractItemOverlayConfigUpdate so a saved setting rebuilds the overlays.
    /// </summary>
    public class SmartAbstractItemOverlayDefinition : PluginDefinition
    {
        /// <summary>
        /// The Plugin GUID must be unique and static.
        /// </summary>
        internal static Guid SmartAbstractItemOverlayPluginId = new Guid("16c6a0e5-620c-48b5-8092-e9bef113cc85");

        /// <summary>
        /// The Options Dialog GUID must be unique and static; the settings panel stores under it too.
        /// </summary>
        internal static Guid AbstractItemOverlayOptionsDialog = new Guid("329f5c04-36ef-4f2a-b2ee-19767b74e86b");

        /// <summary>
        /// The Background Plugin GUID must be unique and static.
        /// </summary>
        internal static Guid AbstractItemOverlayBackgroundPlugin = new Guid("{DB41C6AA-7C90-44B6-BCD0-C215706D689F}");

        /// <summary>
        /// The plugin, kind and config ids of the abstract items (part 001 stores its items under them).
        /// </summary>
        internal static Guid SmartAbstractItemPluginID = new Guid("2b10e712-abcd-4d7e-a912-573edb8a9123");
        internal static Guid SmartAbstractDeviceKind = new Guid("62050d12-abcd-4226-8691-8cc48d8a3123");
        internal static Guid SmartAbstractItemKind = new Guid("62050d12-abcd-6215-6215-8cc48d8a3123");

        /// <summary>
        /// The options are stored per user.
        /// </summary>
        internal static bool UsePrivateSettings = true;

        private static SmartAbstractItemOverlayConfigUpdate _communicationObject;

        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private Collection<SettingsPanelPlugin> _settingsPlugins = new Collection<SettingsPanelPlugin>();

        public SmartAbstractItemOverlayDefinition()
        {
            _communicationObject = new SmartAbstractItemOverlayConfigUpdate();
        }

        public override void Init()
        {
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
            {
                _optionsDialogPlugins.Clear();
                _backgroundPlugins.Clear();
                _settingsPlugins.Clear();

                _optionsDialogPlugins.Add(new SmartAbstractItemOverlayOptionsDialogPlugin(_communicationObject));
                _backgroundPlugins.Add(new Background.AbstractItemOverlayBackgroundPlugin(_communicationObject));
                _settingsPlugins.Add(new SmartAbstractItemOverlaySettingsPanel(_communicationObject));
            }
        }

        public override void Close()
        {
            _optionsDialogPlugins.Clear();
            _backgroundPlugins.Clear();
            _settingsPlugins.Clear();
        }

        public override Guid Id
        {
            get { return SmartAbstractItemOverlayPluginId; }
        }

        public override string Name
        {
            get { return "Smart Abstract Item Overlay"; }
        }

        public override string Manufacturer
        {
            get { return "BrateVik by Northwind Systems"; }
        }

        public override string VersionString
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return _optionsDialogPlugins; }
        }

        public override Collection<SettingsPanelPlugin> SettingsPanelPlugins
        {
            get { return _settingsPlugins; }
        }
    }
}
