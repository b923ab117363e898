/*
 * Declares the attribute value types String, Dezimal, Boolean and None.
 */
using System;

namespace QuadeVik.AbstractItem.Device.MQTT
{
    public enum AttributeType
    {
        String = 0,
        Dezimal = 1,
        Boolean = 2,
        None = 3
    }
}
