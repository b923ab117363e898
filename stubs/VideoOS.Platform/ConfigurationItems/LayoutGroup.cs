// Stands in for the host SDK (VideoOS.Platform.ConfigurationItems); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    public class LayoutGroup
    {
        public string Name { get; set; }
        public LayoutGroupItemFolder LayoutFolder { get; } = new LayoutGroupItemFolder();

        /// <summary>The layouts of one layout group.</summary>
        public class LayoutGroupItemFolder : LayoutFolder
        {
        }
    }
}
