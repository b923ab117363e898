// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Client
{
    /// <summary>Where a view item is shown: its window and its place in the view.</summary>
    public class WindowInformation
    {
        public FQID Window { get; set; }
        public int LayoutIndex { get; set; }
    }
}
