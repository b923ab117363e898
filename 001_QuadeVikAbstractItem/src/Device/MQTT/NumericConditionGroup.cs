using System.Collections.Generic;

namespace QuadeVik.AbstractItem.Device.MQTT
{
    /// <summary>
    /// Represents a group of conditions that must all match (AND logic)
    /// </summary>
    class NumericConditionGroup
    {
        /// <summary>
        /// A group with no conditions matches every input. The parser never produces such a group.
        /// </summary>
        public bool Matches(int input)
        {
            foreach (var cond in AndConditions)
            {
                if (!cond.Matches(input))
                    return false;
            }
            return true;
        }
        public List<NumericCondition> AndConditions { get; } = new List<NumericCondition>();
    }
}
