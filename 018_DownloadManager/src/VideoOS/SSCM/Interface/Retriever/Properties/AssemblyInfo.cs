namespace VideoOS.SSCM.Interface.Retriever.Properties
{
    abstract class AssemblyInfo
    {
        internal const string AssemblyVersion = "1.1.0.0";
        internal const string Configuration = "Release";
        protected AssemblyInfo()
        {
        }
    }
}
