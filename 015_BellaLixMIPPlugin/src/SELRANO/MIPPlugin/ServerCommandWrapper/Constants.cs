/*
 * Supplies a fixed manufacturer name and an instance id formed from the machine name's hash code,
 * written as an invariant-culture decimal string.
 */
using System;
using System.Globalization;

namespace SELRANO.MIPPlugin.ServerCommandWrapper
{
    public static class Constants
    {
        public const string ManufacturerName = "Sample Manufacturer";

        public static readonly string InstanceId = Environment.MachineName.GetHashCode().ToString(CultureInfo.InvariantCulture);
    }
}
