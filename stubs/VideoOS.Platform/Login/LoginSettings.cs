// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Login
{
    public class LoginSettings
    {
        public string UserName { get; set; }
        public string FullyQualifiedUserName { get; set; }
        public bool IsBasicUser { get; set; }
        public System.Net.NetworkCredential NetworkCredential { get; set; }
        public bool IsOAuthConnection { get; set; }
        public IdentityTokenCache IdentityTokenCache { get; set; }
        public string Token { get; set; }

        /// <summary>The management server's address (http://host:port/ of the site's master server).</summary>
        public System.Uri UriCorporate { get; set; }
    }
}
