/*
 * Holds the fixed braced identifier string that the background plugin parses into its Guid Id on
 * each read.
 */
using ER.Common;
using VideoOS.Platform;

namespace BellaLix.AbstractItemOverlay.Client
{
    #region PluginDefinition
    public class PluginDefinition
    {
        #region Static Public Methods

        static public string GetBackgroundPluginId()
        {
            return "{DB41C6AA-7C90-44B6-BCD0-C215706D689F}";
        }

        #endregion
    }
    #endregion
}
