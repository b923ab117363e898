// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform
{
    public class SystemLicense
    {
        /// <summary>The site's software licence code, as the site data (Site.xml) names it.</summary>
        public string SLC { get; set; }
    }
}
