namespace BellaLix.MIPPlugin.SmartBoschKBD
{
    /// <summary>
    /// Handler signature for the settings change raised by SmartKBDConfigUpdate.
    /// </summary>
    public delegate void SmartKBDConfigurationUpdateHandler(object sender, SmartKBDConfigUpdateEventArgs e);

    /// <summary>
    /// Shared between the options page and the background plugin so saved options reach the
    /// background part in the same process.
    /// </summary>
    public class SmartKBDConfigUpdate
    {
        public event SmartKBDConfigurationUpdateHandler Update;

        public virtual void OnUpdate(SmartKBDConfigUpdateEventArgs e)
        {
            if (Update != null)
            {
                Update(this, e);
            }
        }

        public void SendUpdateEvent(SmartKBDConfigUpdateEventArgs Args)
        {
            OnUpdate(Args);
        }
    }
}
