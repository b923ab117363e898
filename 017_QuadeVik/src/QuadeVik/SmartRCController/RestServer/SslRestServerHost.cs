/*
 * Owns one SecureRestServer and runs it on a background task that can be started and stopped.
 * Start builds a fresh cancellation source and runs the server's StartAsync on the thread pool.
 * Stop cancels that source, blocks until the task ends, then disposes the source and clears both
 * fields so Start can run again.
 */
namespace QuadeVik.SmartRCController.RestServer
{
    using System;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Authentication.ExtendedProtection;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using QuadeVik.SmartRCController.Background;
    using QuadeVik.SmartRCController.RestAPIServer;
    using VideoOS.Platform;
    using static QuadeVik.SmartRCController.RestAPIServer.SmartRCControllerSecurityManager;

    public class SslRestServerHost
    {
        private readonly SecureRestServer _server;
        private System.Threading.CancellationTokenSource _cts;
        private Task _serverTask;

        /// <summary>
        /// server constructor with ssl certificate and authentication
        /// </summary>
        /// <param name="port">server port</param>
        /// <param name="certpath">certificate path</param>
        /// <param name="certPass">certificate password</param>
        /// <param name="useDedicatedAuth">true for dedicated authentication using dedicated username and passwords</param>
        /// <param name="username">dedicated username</param>
        /// <param name="password">dedicated username password</param>
        /// <param name="adminUser">dedicated administrator username</param>
        /// <param name="adminPassword">dedicated administrator username password</param>
        public SslRestServerHost(SmartRCControllerBackgroundPlugin smartRCControllerBackgroundPlugin, int port, string certpath, string certPass, bool useDedicatedAuth, string username, string password, string adminUser, string adminPassword)
        {
            _server = new SecureRestServer(smartRCControllerBackgroundPlugin, port, certpath, certPass, useDedicatedAuth, username, password, adminUser, adminPassword);
        }

        public void Start()
        {
            // A still-running task means the server is up, so a second Start is ignored; a
            // completed task, such as after StartAsync returns for lack of a certificate, allows a
            // restart.
            if (_serverTask != null && !_serverTask.IsCompleted)
            {
                return;
            }
            _cts = new System.Threading.CancellationTokenSource();
            _serverTask = Task.Run(() => _server.StartAsync(_cts.Token));
            Console.WriteLine("Server started.");
        }

        public void Stop()
        {
            // With no source, the server was never started or is already stopped, so Stop does
            // nothing.
            if (_cts != null)
            {
                _cts.Cancel();
                // Cancel comes first because the listener serves until its token is cancelled, so
                // Wait would otherwise block. Exceptions from the ended task arrive wrapped in
                // AggregateException and are dropped.
                try { _serverTask?.Wait(); } catch (AggregateException) { }
                _cts.Dispose();
                _cts = null;
                _serverTask = null;
                Console.WriteLine("Server stopped.");
            }
        }
    }
}
