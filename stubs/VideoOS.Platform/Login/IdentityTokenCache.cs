// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Login
{
    /// <summary>The token of an OAuth login.</summary>
    public class IdentityTokenCache
    {
        public string Token { get; set; }
    }
}
