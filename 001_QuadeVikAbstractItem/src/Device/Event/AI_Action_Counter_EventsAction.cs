namespace QuadeVik.AbstractItem.Device.Event
{
    /// <summary>
    /// The counter action of an abstract item: the counter steps on each activation and the item
    /// follows the counter through one of these rules.
    /// </summary>
    public class AI_Action_Counter_EventsAction
    {
        /// <summary>
        /// The numbers are the ones the counter rule string stores and AbstractDeviceConnector tests.
        /// </summary>
        public enum TriggerRuleTypes
        {
            Equals = 0,
            NotEqual = 1,
            GreaterThenOrEqual = 2,
            LessThanOrEqual = 3
        }
    }
}
