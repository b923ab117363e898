namespace BellaLix.SmartAbstractItemOverlay
{
    /// <summary>
    /// Shared between the options page, the settings panel and the background plugin so a saved
    /// setting reaches the overlays in the same process.
    /// </summary>
    public class SmartAbstractItemOverlayConfigUpdate
    {
        public event SmartAbstractItemOverlayConfigurationUpdateHandler Update;

        public virtual void OnUpdate(SmartAbstractItemOverlayConfigUpdateEventArgs e)
        {
            if (Update != null)
            {
                Update(this, e);
            }
        }

        public void SendUpdateEvent(SmartAbstractItemOverlayConfigUpdateEventArgs Args)
        {
            OnUpdate(Args);
        }
    }
}
