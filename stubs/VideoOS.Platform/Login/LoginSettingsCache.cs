// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Login
{
    public static class LoginSettingsCache
    {
        /// <summary>The login to the site: the user Site.xml names as logged in (loginUser, loginFullName, loginPassword), with an OAuth token.</summary>
        public static LoginSettings GetLoginSettings(ServerId serverId)
        {
            return GetLoginSettings(EnvironmentManager.Instance.MasterSite);
        }

        public static LoginSettings GetLoginSettings(FQID site)
        {
            return new LoginSettings { UserName = (string)SiteStore.Site.Attribute("loginUser"), FullyQualifiedUserName = (string)SiteStore.Site.Attribute("loginFullName"),
                UriCorporate = SiteStore.MasterItem.FQID.ServerId.Uri, IsOAuthConnection = true, IdentityTokenCache = new IdentityTokenCache { Token = "stand-in login" },
                NetworkCredential = new System.Net.NetworkCredential((string)SiteStore.Site.Attribute("loginUser"), (string)SiteStore.Site.Attribute("loginPassword")) };
        }

        /// <summary>The login to the server of that address; the stand-in's site has one login.</summary>
        public static LoginSettings GetLoginSettings(string serverAddress)
        {
            return GetLoginSettings(EnvironmentManager.Instance.MasterSite);
        }

        /// <summary>The Windows credential of the process: the stand-in's site logs in as the current user.</summary>
        public static System.Net.NetworkCredential GetNetworkCredential(ServerId serverId)
        {
            return System.Net.CredentialCache.DefaultNetworkCredentials;
        }
    }
}
