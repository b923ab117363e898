/*
 * Runs a TCP listener on a background thread, on all local interfaces at the given port, and hands
 * each accepted socket to its own HTTPRequestServerProcessor thread along with the SSL flag,
 * server certificate and device. startWebServer first loads the device's configured certificate,
 * or else a PFX under the common application data folder, generating it with
 * C509CertificationHelper when the file is absent, and then replaces any running accept thread.
 * stopWebRequestServer clears isRunning and closes the listener to end the accept loop, and drops
 * the certificate. The listener, isRunning and serverCertificate are shared between the caller's
 * thread and the accept thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Description;
using QuadeVik.AbstractItem.Logging;
using Org.BouncyCastle.Crypto;
using System.IO;

namespace QuadeVik.AbstractItem.Device.VirtualDeviceServer {
    public class HTTPRequestServer
    {
        /// <summary>
        /// Accept-loop thread; startWebServer aborts and replaces it, so at most one is tracked per
        /// instance.
        /// </summary>
        private Thread threadWebRequestServer = null;
        private Socket listener;
        private int port;
        private IPAddress address;
        /// <summary>
        /// Loop flag for the accept thread, set true just before that thread starts and false by
        /// stopWebRequestServer, and read across threads without locking.
        /// </summary>
        private bool isRunning = false;
        public static bool verbose = false;
        private bool useSSL = false;
        /// <summary>
        /// Loaded only when null, and cleared on stop or on a failed bind, so the next start after
        /// either reloads it from disk.
        /// </summary>
        private X509Certificate2 serverCertificate = null;
        private AbstractDevice _Device = null;
        private bool isNotEventServerEnvironment = true;
        private string SELF_CERT_PATH = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\QuadeVik.AbstractItem\AbstractDevice\";

        public HTTPRequestServer(int port, bool isSSL, bool isNotEventServerEnvironment, AbstractDevice device)
        {
            this.isNotEventServerEnvironment = isNotEventServerEnvironment;
            this.port = port;
            this.address = IPAddress.Any;
            this.useSSL = isSSL;
            _Device = device;
        }

        /// <summary>
        /// Start webserver, restarting it if it is running already
        /// </summary>
        public void startWebServer()
        {
            if (serverCertificate == null)
            {
                // The configured PFX is tried first; any failure to load it, such as a missing
                // file or a wrong password, falls through to the generated certificate.
                string certpath = _Device.WebServerCertificationPath;
                string certpass = _Device.WebServerCertificationPass;
                try
                {
                    serverCertificate = new X509Certificate2(certpath, certpass);
                    Logging.Logging.getLoggingInstance().printOut("Using certificate for WebServer: " + _Device.WebServerCertificationPath, false);
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("Using self signed certificate for WebServer because of: " + ex.Message, false);
                    //Use Self Signed Cert
                    try
                    {
                        // The generated file is protected with the same configured password, so
                        // the load below reuses it; a file written under another password fails to
                        // load, is only logged, and leaves the certificate null.
                        certpath = Path.Combine(SELF_CERT_PATH, "cert_ws.pfx");
                        if (!File.Exists(certpath))
                        {
                            // The returned CA private key only signs the server certificate; the
                            // server's own RSA key pair comes back inside the exported PFX.
                            AsymmetricKeyParameter rootKeyParameters = C509CertificationHelper.GenerateCACertificate("CN=" + Dns.GetHostName(), 2048);
                            var certificate = C509CertificationHelper.GenerateSelfSignedCertificate("CN=" + Dns.GetHostName(), @"CN=Abstract Item Device WS", rootKeyParameters, 2048);
                            File.WriteAllBytes(certpath, certificate.Export(X509ContentType.Pfx, certpass));
                        }

                        serverCertificate = new X509Certificate2(certpath, certpass);
                    }
                    catch (Exception exp)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Using self signed certificate for WebServer failed because: " + exp.Message, false);
                    }
                }
            }

            // A running accept thread is aborted and its listener closed before a new one is
            // created, so only one listener thread is tracked at a time and the port is free again.
            if (threadWebRequestServer != null)
            {
                threadWebRequestServer.Abort();
                threadWebRequestServer = null;
                try
                {
                    this.listener.Close();
                }
                catch (Exception)
                {
                }
            }

            try
            {
                this.threadWebRequestServer = new Thread(new ThreadStart(this.webRequestServer));
                // Set before the thread starts so the accept loop's first check already sees true.
                isRunning = true;
                this.threadWebRequestServer.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stop webserver
        /// </summary>
        public void stopWebRequestServer()
        {
            isRunning = false;

            try
            {
                // Closing the socket interrupts a blocked Accept; the loop logs the resulting
                // exception, then sees isRunning false and exits.
                this.listener.Close();
            }
            catch (Exception)
            {

            }

            try
            {
                // Releases the certificate's resources; nulling it makes the next startWebServer
                // load it again.
                serverCertificate.Reset();
                serverCertificate = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Server logic for Webrequests
        /// </summary>
        public void webRequestServer()
        {
            //Server start
            this.listener = new Socket(SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endPoint = new IPEndPoint(this.address, port);
            try
            {
                this.listener.Bind(endPoint);
                this.listener.Blocking = true;
                this.listener.Listen(-1);
            }
            catch (SocketException ex)
            {
                Logging.Logging.getLoggingInstance().printOut("Could not start Abstract Item Device Webserver: " + ex.Message, false);
                try
                {
                    // Same release as on stop, so a later start retries loading the certificate as
                    // well as the bind.
                    serverCertificate.Reset();
                    serverCertificate = null;
                }
                catch (Exception)
                {
                }

                // A failed bind, for example when the port is already in use, leaves this
                // device's server off; the hosting process and the device's other work go on.
                return;
            }

            Logging.Logging.getLoggingInstance().printOut("Abstract Item Device Webserver started and listening on port: " + port.ToString(), false);

            while (isRunning)
            {
                try
                {
                    // Accept blocks until a client connects; each connection is handled on its own
                    // thread, and serverCertificate is passed even if it is null because both
                    // loads failed.
                    Thread thread = new Thread(new HTTPRequestServerProcessor(this.listener.Accept(), useSSL, serverCertificate, isNotEventServerEnvironment, _Device).process);
                    thread.Start();
                }
                catch (NullReferenceException)
                {
                    Logging.Logging.getLoggingInstance().printOut("Accept failed.  Another process might be bound to port " + port.ToString(), false);
                }
                catch (SocketException ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("In SSL Accecpt: " + ex.Message, false);
                }
                catch (Exception ex)
                {
                    // Every other failure is logged and the loop continues, so only isRunning ends
                    // it.
                    Logging.Logging.getLoggingInstance().printOut("In Accept: " + ex.Message, false);
                }
            }
        }
    }
}
