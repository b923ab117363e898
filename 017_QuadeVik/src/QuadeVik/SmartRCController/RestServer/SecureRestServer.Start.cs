using System.Threading;
using System.Threading.Tasks;

namespace QuadeVik.SmartRCController.RestServer
{
    // Secure REST Server Host
    public partial class SecureRestServer
    {
        /// <summary>
        /// Serves until the token is cancelled. Without a server certificate (neither the configured
        /// one nor the self-made fallback could be loaded) no TLS handshake can succeed, so the
        /// listener is not started.
        /// </summary>
        public async Task StartAsync(CancellationToken token)
        {
            if (_ServerCertificate == null)
            {
                Logging.Logging.getLoggingInstance().printOut("REST API - No server certificate, the REST API is not started.", true);
                return;
            }
            await ListenerLoopAsync(token);
        }
    }
}
