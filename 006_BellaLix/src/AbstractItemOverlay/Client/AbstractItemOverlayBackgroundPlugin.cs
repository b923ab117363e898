/*
 * Concrete background plugin that takes its Id from PluginDefinition and supplies an
 * AbstractItemOverlayConfigurationManager to the base class. The base Init calls
 * CreateConfigurationManager and then drives that manager's OnInit, OnStartup and OnClose hooks.
 */
using ER.Common;
using ER.RecorderAPI;
using BellaLix.AbstractItemOverlay.Shared;
using BellaLix.SmartAbstractItemOverlay;
using System;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace BellaLix.AbstractItemOverlay.Client
{
    /// <summary>
    /// Background plugin that manages items on the server side.
    /// </summary>
    public class AbstractItemOverlayBackgroundPlugin : SmartAbstractItemOverlayBackgroundPlugin
    {
        private static readonly string LOG_SOURCE = typeof(AbstractItemOverlayBackgroundPlugin).Name;

        /// <summary>
        /// A new Guid is parsed from the fixed braced string on each read, so every access yields
        /// an equal value.
        /// </summary>
        public override Guid Id => new Guid(PluginDefinition.GetBackgroundPluginId());

        protected override SmartAbstractItemOverlayConfigurationManager CreateConfigurationManager(ConfigurationItem config)
        {
            var configurationManager = new AbstractItemOverlayConfigurationManager(config);

            ERLogFile.Log(LOG_SOURCE, ERLogFile.INFO, $"Configuration Manager created for {Id}.");

            return configurationManager;
        }
    }
}
