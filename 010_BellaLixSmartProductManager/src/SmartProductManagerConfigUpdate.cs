/*
 * Relays auto-update settings between plugin parts: one instance is shared by the options dialog,
 * which sends, and the background plugin, which subscribes. SendUpdateEvent runs subscribed
 * handlers synchronously and does nothing when there are none.
 */
using BellaLix.SmartProductManager;


namespace BellaLix.SmartProductManager
{
    public delegate void SmartViewTimerConfigurationUpdateHandler(object sender, SmartProductManagerConfigUpdateEventArgs e);

    public class SmartProductManagerConfigUpdate
    {
        public SmartProductManagerConfigUpdate()
        {
        }

        public event SmartViewTimerConfigurationUpdateHandler Update;

        public virtual void OnUpdate(SmartProductManagerConfigUpdateEventArgs e)
        {
            if (Update != null)
            {
                Update(this, e);
            }
        }

        public void SendUpdateEvent(SmartProductManagerConfigUpdateEventArgs Args)
        {
            OnUpdate(Args);
        }

    }
}
