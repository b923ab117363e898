using System.IO;

namespace SSCMStringLibrary
{
    /// <summary>
    /// Finds a file of the OEM resources folder, the Resources folder beside this assembly.
    /// </summary>
    internal class ResourcesFolderLocator
    {
        private readonly string m_FileName;

        public ResourcesFolderLocator(string fileName)
        {
            m_FileName = fileName;
        }

        public string GetResourceFilePath
        {
            get { return Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(ResourcesFolderLocator).Assembly.Location), "Resources"), m_FileName); }
        }
    }
}
