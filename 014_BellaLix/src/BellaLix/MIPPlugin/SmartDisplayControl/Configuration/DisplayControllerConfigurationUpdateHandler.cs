/*
 * Delegate signature for configuration Update events that carry
 * DisplayControllerConfigUpdateEventArgs.
 */
namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{
    public delegate void DisplayControllerConfigurationUpdateHandler(object sender, DisplayControllerConfigUpdateEventArgs e);
}
