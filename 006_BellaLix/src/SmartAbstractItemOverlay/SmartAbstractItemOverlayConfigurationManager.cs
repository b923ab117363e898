/*
 * Base for configuration managers: it rejects a null ConfigurationItem and keeps it for
 * subclasses. It also exposes lifecycle hooks for the background plugin to call. Only OnStartup
 * does anything by default, raising ConfigurationUpdate, so an override that skips the base call
 * leaves subscribers unnotified.
 */
using System;
using VideoOS.Platform;

namespace BellaLix.SmartAbstractItemOverlay
{
    public abstract class SmartAbstractItemOverlayConfigurationManager
    {
        protected ConfigurationItem _configurationItem;

        public SmartAbstractItemOverlayConfigurationManager(ConfigurationItem configurationItem)
        {
            _configurationItem = configurationItem ?? throw new ArgumentNullException(nameof(configurationItem));
        }

        public event SmartAbstractItemOverlayConfigurationUpdateHandler ConfigurationUpdate;

        protected void OnConfigurationUpdate(SmartAbstractItemOverlayConfigUpdateEventArgs e)
        {
            // The null-conditional invoke makes raising the event with no subscribers a no-op.
            ConfigurationUpdate?.Invoke(this, e);
        }

        public virtual void OnInit()
        {
        }

        public virtual void OnPlay(Item item)
        {
        }

        public virtual void OnStartup()
        {
            OnConfigurationUpdate(new SmartAbstractItemOverlayConfigUpdateEventArgs());
        }

        public virtual void OnClose()
        {
        }
    }
}
