namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{
    /// <summary>
    /// Raises configuration update events.
    /// </summary>
    public class DisplayControllerConfigUpdate
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayControllerConfigUpdate"/> class.
        /// </summary>
        public DisplayControllerConfigUpdate()
        {

        }

        /// <summary>
        /// Raises the update event.
        /// </summary>
        public virtual void OnUpdate(DisplayControllerConfigUpdateEventArgs e)
        {
            // With no subscribers, raising the event does nothing.
            if (Update != null)
            {
                Update(this, e);
            }
        }

        /// <summary>
        /// The send update event.
        /// </summary>
        public void SendUpdateEvent(DisplayControllerConfigUpdateEventArgs Args)
        {
            // Goes through the virtual OnUpdate, so an override also takes effect for callers of
            // this method.
            OnUpdate(Args);
        }

        /// <summary>
        /// The update.
        /// </summary>
        public event DisplayControllerConfigurationUpdateHandler Update;
    }
}
