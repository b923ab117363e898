// Stands in for the host SDK (VideoOS.Platform); written from the calls the plug-ins make.
namespace VideoOS.Platform.Util
{
    /// <summary>Gives the login token that TokenServiceBehavior puts on each call.</summary>
    public abstract class TokenHelper
    {
        public abstract string GetToken();
        public abstract bool ValidateToken(string token);
    }
}
