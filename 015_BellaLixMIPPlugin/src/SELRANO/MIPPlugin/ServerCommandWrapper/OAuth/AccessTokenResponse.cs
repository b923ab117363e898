/*
 * Holds an access token string and its Expires_In value from an OAuth token reply.
 */
namespace SELRANO.MIPPlugin.ServerCommandWrapper.OAuth
{
    public class AccessTokenResponse
    {
        public string Access_Token { get; set; }

        public long Expires_In { get; set; }
    }


}
