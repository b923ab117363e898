// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>A view group of the site's configuration.</summary>
    public class ViewGroup
    {
        public string Name { get; set; }
    }
}
