/*
 * Supplies a service token by reading the token from login settings cached for the server address
 * given at construction, returning an empty string when none are cached.
 */
using VideoOS.ConfigurationAPI;
using VideoOS.Platform.Login;

namespace QuadeVik.AbstractItem.ConfigApi
{
    public class ClientTokenHelper_Orig : TokenHelper
    {
        private string _serverAddress;

        public ClientTokenHelper_Orig(string serverAddress)
        {
            _serverAddress = serverAddress;
        }

        public override string GetToken()
        {
            LoginSettings ls = LoginSettingsCache.GetLoginSettings(_serverAddress);
            if (ls != null)
                return ls.Token;
            return "";
        }

        public override bool ValidateToken(string token)
        {
            return true;
        }
    }
}
