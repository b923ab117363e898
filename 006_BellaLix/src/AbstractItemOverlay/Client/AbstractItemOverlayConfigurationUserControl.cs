/*
 * Client configuration control whose grid content, enabling and empty Save all come from the base
 * control; its parameterless constructor only chains to the base.
 */
using BellaLix.AbstractItemOverlay.Shared.Models;
using VideoOS.Platform.UI;

namespace BellaLix.AbstractItemOverlay.Client
{
    public partial class AbstractItemOverlayConfigurationUserControl : BellaLix.SmartAbstractItemOverlay.SmartAbstractItemOverlayConfigurationUserControl
    {
        #region Constructor

        public AbstractItemOverlayConfigurationUserControl() : base() { }
        #endregion

        #region Public Methods

        public void AssignData(object data)
        {
        }

        #endregion
    }
}
