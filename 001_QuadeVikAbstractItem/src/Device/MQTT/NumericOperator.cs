/*
 * Declares the comparison operators Equal, NotEqual, Greater and Less.
 */
namespace QuadeVik.AbstractItem.Device.MQTT
{
    enum NumericOperator
    {
        Equal = 0,
        NotEqual = 1,
        Greater = 2,      // >
        Less = 3        // <
    }
}
