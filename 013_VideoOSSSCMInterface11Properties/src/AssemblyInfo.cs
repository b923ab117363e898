namespace VideoOS.SSCM.Interface1_1.Properties {
    internal abstract class AssemblyInfo {
        internal const string AssemblyVersion = "1.0.0.0";
        internal const string Configuration = "Release";
    }
}
