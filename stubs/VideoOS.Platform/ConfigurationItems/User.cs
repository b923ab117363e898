// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.ConfigurationItems
{
    /// <summary>A user of a role: the site user's name and SID (its property Sid, else its id).</summary>
    public class User
    {
        public string AccountName { get; set; }
        public string Sid { get; set; }
    }
}
