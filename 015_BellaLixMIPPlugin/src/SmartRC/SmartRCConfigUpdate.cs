namespace BellaLix.MIPPlugin.SmartRC
{
    /// <summary>
    /// Signature for the configuration update event raised by SmartRCConfigUpdate.
    /// </summary>
    public delegate void SmartRCConfigurationUpdateHandler(object sender, SmartRCConfigUpdateEventArgs e);

    /// <summary>
    /// One object shared by the definition, the background plugin, the options dialog and the
    /// settings panel: a saved setting is sent through it to the running server.
    /// </summary>
    public class SmartRCConfigUpdate
    {
        public SmartRCConfigUpdate()
        {
        }

        /// <summary>
        /// Raises the update event; with no subscribers it does nothing.
        /// </summary>
        public virtual void OnUpdate(SmartRCConfigUpdateEventArgs e)
        {
            if (Update != null)
            {
                Update(this, e);
            }
        }

        public void SendUpdateEvent(SmartRCConfigUpdateEventArgs Args)
        {
            OnUpdate(Args);
        }

        public event SmartRCConfigurationUpdateHandler Update;
    }
}
