/*
 * Handler signature for ConfigurationUpdate, which receives the raising manager as sender.
 */
namespace BellaLix.SmartAbstractItemOverlay
{
    public delegate void SmartAbstractItemOverlayConfigurationUpdateHandler(object sender, SmartAbstractItemOverlayConfigUpdateEventArgs e);
}
