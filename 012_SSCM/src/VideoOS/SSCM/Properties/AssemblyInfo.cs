#pragma warning disable 1591

namespace VideoOS.SSCM.Properties
{
    /// <summary>
    /// Defines constant values for characteristics of an assembly.
    /// </summary>
    internal abstract class AssemblyInfo
    {
        /// <summary>
        /// Defines the value for <see cref="System.Reflection.AssemblyVersionAttribute"/>.
        /// </summary>
        internal const string AssemblyVersion = "1.1.0.0";

        /// <summary>
        /// Defines the value for <see cref="System.Reflection.AssemblyConfigurationAttribute"/>.
        /// </summary>
        internal const string Configuration = "Release";
    }
}
