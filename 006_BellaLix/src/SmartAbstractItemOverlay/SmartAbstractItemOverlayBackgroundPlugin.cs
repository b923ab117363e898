/*
 * Abstract background plugin that owns one configuration manager and forwards the platform
 * lifecycle to it. Init first initializes logging, then gets a manager from the subclass's
 * CreateConfigurationManager and calls its OnInit. A server configuration change calls the
 * manager's OnStartup, and Close calls its OnClose. Each forwarding call checks for null, so if
 * the subclass returns null, or a call comes before Init, the plugin does nothing.
 */
using ER.Common;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace BellaLix.SmartAbstractItemOverlay
{
    public abstract partial class SmartAbstractItemOverlayBackgroundPlugin : BackgroundPlugin
    {
        #region Private Fields

        private System.Guid _instanceId = System.Guid.Empty;
        private SmartAbstractItemOverlayConfigurationManager _itemOverlayConfigurationManager = null;

        #endregion

        #region Public Methods

        public override void Init()
        {
            ERLogFile.Initialize(Log.LogServer.Instance, EnvironmentManager.Instance.MasterSite.Id, _instanceId, Kind);

            CreateCustomConfigurationManager(ConfigurationItem);
            if (_itemOverlayConfigurationManager != null)
            {
                _itemOverlayConfigurationManager.OnInit();
            }
        }

        public override void Close()
        {
            if (_itemOverlayConfigurationManager != null)
            {
                _itemOverlayConfigurationManager.OnClose();
            }
        }

        /// <summary>
        /// This calls OnStartup rather than OnInit, so in the base manager a server change only
        /// raises ConfigurationUpdate again.
        /// </summary>
        public override void ConfigurationChangedByServer()
        {
            if (_itemOverlayConfigurationManager != null)
            {
                _itemOverlayConfigurationManager.OnStartup();
            }
        }

        #endregion

        #region Protected Methods

        protected abstract SmartAbstractItemOverlayConfigurationManager CreateConfigurationManager(ConfigurationItem config);

        #endregion

        #region Private Methods

        private void CreateCustomConfigurationManager(ConfigurationItem config)
        {
            _itemOverlayConfigurationManager = CreateConfigurationManager(config);
        }
        #endregion
    }
}
