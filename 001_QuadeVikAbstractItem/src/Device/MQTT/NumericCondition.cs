/*
 * Holds one operator and integer operand parsed by MQTTPacketSettings from an active or inactive
 * value string. Matches compares an input against it, and ToString writes it back in the syntax
 * that parser reads, with equality as a bare number.
 */
namespace QuadeVik.AbstractItem.Device.MQTT
{
    /// <summary>
    /// Represents a single numeric condition (e.g., >5, ==10, <0)
    /// </summary>
    class NumericCondition
    {
        public NumericOperator Operator { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// Example: Greater with Value 5 matches 6 but not 5. An operator outside the four cases
        /// never matches.
        /// </summary>
        public bool Matches(int input)
        {
            switch (Operator)
            {
                case NumericOperator.Equal:
                    return input == Value;
                case NumericOperator.NotEqual:
                    return input != Value;
                case NumericOperator.Greater:
                    return input > Value;
                case NumericOperator.Less:
                    return input < Value;
                default:
                    return false;
            }
        }

        public override string ToString()
        {
            switch (Operator)
            {
                case NumericOperator.Equal:
                    return $"{Value}";
                case NumericOperator.NotEqual:
                    return $"!={Value}";
                case NumericOperator.Greater:
                    return $">{Value}";
                case NumericOperator.Less:
                    return $"<{Value}";
                default:
                    return Value.ToString();
            }
        }

    }
}
