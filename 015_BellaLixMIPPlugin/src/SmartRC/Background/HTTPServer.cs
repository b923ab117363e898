/*
 * Serves files from a web directory and accepts TCP connections on a configurable port, handing
 * each accepted socket to an HTTPServerProcessor on its own thread together with this instance and
 * an optional TLS certificate. startListening first obtains that certificate, either from a
 * configured file or by creating or renewing a local root authority and server certificate, then
 * starts a background accept loop. stopListening clears the running flag, closes the listener and
 * drops the certificate; restartListening chains the two. Page, image and video lookups try the
 * main web directory, then the additional one, and run under a lock on this instance. Windows
 * session lock and unlock events can stop and restart listening.
 */
using System;
using System.Web;
using System.IO;
using System.Linq;
using System.Net;
using System.Drawing;
using System.Threading;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Reflection;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Org.BouncyCastle.Crypto;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Microsoft.Win32;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    /// <summary>
    /// Configuration is held in properties that are read when listening starts or a connection is
    /// accepted, so most changes need restartListening to take effect.
    /// </summary>
    public class HTTPServer
    {
        public static Boolean verbose = false;

        /// <summary>
        /// Folder under the common application data directory that holds the generated pfx and cer
        /// files; it is also passed to the certificate helper when obtaining the certificate
        /// password. It ends with a backslash.
        /// </summary>
        public static string SELF_CERT_PATH = Environment.GetFolderPath(
            Environment.SpecialFolder.CommonApplicationData) +
            "\\BrateVik\\BellaLix.MIPPlugin.SmartRC\\";

        /// <summary>
        /// Set to IPv6Any in the constructor; the accept thread turns on DualMode for IPv6 sockets,
        /// so IPv4 clients can connect as well.
        /// </summary>
        private System.Net.IPAddress address;
        private bool useHTTPAuthorization = false;
        private bool useXMLAuthorization = false;

        private string _UserName;
        private string _PassWord;

        private List<String> _AllowedHosts;

        /// <summary>
        /// isEnabled gates startListening, while isRunning is the accept loop's condition and is
        /// cleared by stopListening.
        /// </summary>
        private bool isEnabled = false;
        private bool isRunning = false;

        private SmartRCController _smartRController = null;

        private Thread httpServerThread = null;
        private Socket listenerSocket = null;

        private int _ServerPort = 4040;
        private bool _UseSSL = false;
        private bool _CloseSocketWhenWinSessionLocked = false;

        private bool _AllowAllHosts = true;
        private string _AllowedHostList = "";
        /// <summary>
        /// Template whose "&lt;CONTENT&gt;" marker is replaced by default, error and notice page
        /// bodies. The constructor overwrites it with smart_rc.html; if that read fails, the
        /// replacement yields just the bare body.
        /// </summary>
        private string htmlLayoutString = "<CONTENT>";
        /// <summary>
        /// Paths are built by plain string concatenation, so this must end with a backslash; the
        /// constructor points it to a web folder beside the assembly.
        /// </summary>
        private string webDirectory = "\\web\\";
        private string additionalWebDir = "\\web\\";
        private SmartRCTunnelClient _tunnelClient = null;
        private string certPath = string.Empty;
        private string certPass = string.Empty;
        /// <summary>
        /// Built once by startListening and reused until stopListening clears it. It is passed as
        /// is to every HTTPServerProcessor, and stays null when SSL is off or creating it failed.
        /// </summary>
        X509Certificate2 serverCertificate = null;
        private bool _HttpEnabled = true;
        private bool _XMLEnabled = true;
        private bool _ShowMethodInformationPage = true;

        public SmartRCTunnelClient TunnelClient { get { return _tunnelClient; } }

        /// <summary>
        /// Appends a missing trailing backslash, so "C:\extra" becomes "C:\extra\" and a
        /// concatenated file name lands inside that folder. There is no getter.
        /// </summary>
        public string AdditionalWebSpaceDir
        {
            set
            {
                additionalWebDir = value;
                if (!additionalWebDir.EndsWith("\\"))
                {
                    additionalWebDir += "\\";
                }
            }
        }

        public string WebDirectory
        {
            get { return webDirectory; }
            set { webDirectory = value; }
        }

        public string HtmlLayoutString
        {
            get { return htmlLayoutString; }
            set { htmlLayoutString = value; }
        }

        /// <summary>
        /// Reads index.html from the main web directory. On any failure it returns the layout
        /// filled with either links to the info and sample pages or a disabled notice, depending on
        /// _ShowMethodInformationPage.
        /// </summary>
        public String getDefaultPage()
        {
            lock (this)
            {
                String pageContent = "";
                try
                {
                    FileStream fStream = File.OpenRead(webDirectory + "index.html");
                    StreamReader sReader = new StreamReader(fStream);
                    pageContent = sReader.ReadToEnd();
                    sReader.Close();
                    fStream.Close();
                }
                catch (Exception) {
                    if (_ShowMethodInformationPage)
                    {
                        pageContent = HtmlLayoutString.Replace("<CONTENT>", "<h2>index.html -> Default Page not found!</h2><br><br><a href='info.html'>Method Information Page</a><br/><br/><a href='sample/smart_rc_live.html'>Sample Live Control</a><br/><br/><a href='sample/smart_rc_playback.html'>Sample Playback Control</a><br/><br/><a href='sample/smart_rc_control_panel.html'>Sample Control Panel</a>");
                    }
                    else
                    {
                        pageContent = HtmlLayoutString.Replace("<CONTENT>", "<br/><span class=\"content\"><h3>Accessing Method Information Page is disabled on this Smart RC Instance.<br/><br/>You can enable it in the SmartRC Settings.</h3></span>");
                    }
                }
                return pageContent;
            }

        }

        /// <summary>
        /// Returns a two-element array of status code text and body. For example, "sample/a.html"
        /// maps to webDirectory + "sample\a.html". If that file is missing and the additional
        /// directory exists, the path is switched there. Any exception becomes "404".
        /// </summary>
        public String[] getPage(String pageName)
        {
            lock (this)
            {
                // An empty name or "/" always yields "200", even when index.html is missing and
                // the fallback body is served.
                if (pageName.Equals("") || pageName.Equals("/"))
                {
                    return new String[] { "200", getDefaultPage() };
                }
                String pageContent = "";

                try
                {
                    String pageNameF = webDirectory + pageName.Replace("/", "\\");
                    // The path is swapped only when the additional directory exists; otherwise it
                    // stays on the main path, File.Exists fails and the result is 404.
                    if (!File.Exists(pageNameF) && (!additionalWebDir.Equals(string.Empty) || !additionalWebDir.Equals("\\")))
                    {
                        if (Directory.Exists(additionalWebDir))
                        {
                            pageNameF = additionalWebDir + pageName.Replace("/", "\\");
                        }
                    }
                    // Both checks must pass: the concrete path must exist, and
                    // FileExistsInDirectory must accept the requested name.
                    if (File.Exists(pageNameF) && FileExistsInDirectory(webDirectory, additionalWebDir, pageName))
                    {
                        FileStream fStream = File.OpenRead(pageNameF);
                        // With detectEncoding set to true, a byte order mark in the file decides
                        // the encoding.
                        StreamReader sReader = new StreamReader(fStream, true);
                        pageContent = sReader.ReadToEnd();
                        sReader.Close();
                        fStream.Close();
                        return new String[] { "200", pageContent };
                    }
                    pageContent = HtmlLayoutString.Replace("<CONTENT>", "<h2>404 -> Page not found!<br><br><a href='info.html'>Method Information Page</a>");
                }
                catch (Exception ex)
                {
                    pageContent = HtmlLayoutString.Replace("<CONTENT>", "<h2>404 -> Page not found!<br><br><a href='info.html'>Method Information Page</a>");
                }
                return new String[] { "404", pageContent };
            }
        }

        /// <summary>
        /// Uses the same two-directory lookup as getPage but returns the whole file as bytes in
        /// memory. It returns null for an empty name, a missing file or any exception.
        /// </summary>
        public byte[] getVideoDat(String videoName)
        {
            lock (this)
            {
                if (videoName.Equals("") || videoName.Equals("/"))
                {
                    return null;
                }

                byte[] tmpImage = null;
                try
                {
                    String pageNameF = webDirectory + videoName.Replace("/", "\\");
                    if (!File.Exists(pageNameF) && (!additionalWebDir.Equals(string.Empty) || !additionalWebDir.Equals("\\")))
                    {
                        if (Directory.Exists(additionalWebDir))
                        {
                            pageNameF = additionalWebDir + videoName.Replace("/", "\\");
                        }
                    }
                    if (File.Exists(pageNameF) && FileExistsInDirectory(webDirectory, additionalWebDir, videoName))
                    {
                        tmpImage = File.ReadAllBytes(pageNameF);
                        return tmpImage;
                    }
                }
                catch (Exception ex) { }

                return null;
            }
        }


        /// <summary>
        /// Same lookup, decoded with Image.FromFile, which keeps the file open until the returned
        /// image is disposed. It returns null unless both dimensions are positive, and also when
        /// decoding throws.
        /// </summary>
        public Image getImage(String imageName)
        {
            lock (this)
            {
                if (imageName.Equals("") || imageName.Equals("/"))
                {
                    return null;
                }

                Image tmpImage = null;
                try
                {
                    String pageNameF = webDirectory + imageName.Replace("/", "\\");
                    if (!File.Exists(pageNameF) && (!additionalWebDir.Equals(string.Empty) || !additionalWebDir.Equals("\\")))
                    {
                        if (Directory.Exists(additionalWebDir))
                        {
                            pageNameF = additionalWebDir + imageName.Replace("/", "\\");
                        }
                    }
                    if (File.Exists(pageNameF) && FileExistsInDirectory(webDirectory, additionalWebDir, imageName))
                    {
                        tmpImage = Image.FromFile(pageNameF);
                    }
                }
                catch (Exception ex) { }

                if (tmpImage != null && tmpImage.Width > 0 && tmpImage.Height > 0)
                {
                    return tmpImage;                    
                }
                return null;
            }
        }

        /// <summary>
        /// The parameters shadow the fields of the same names. It refuses blank names and any
        /// containing "..", "*", "?" or ":". Directory.GetFiles would treat * and ? as wildcards.
        /// </summary>
        private bool FileExistsInDirectory(string webDirectory, string additionalWebDir, string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) 
                || fileName.Contains("..") 
                || fileName.Contains("*") 
                || fileName.Contains("?")
                || fileName.Contains(":")
                )
            {
                return false;
            }

            // Only the bare file name is searched, at any depth. "sample/a.html" passes if any
            // a.html exists anywhere under either tree, so the relative path itself is not matched
            // here.
            var searchFile = Path.GetFileName(fileName);
            bool existsFile = false;
            var fileSearch = Directory.GetFiles(webDirectory, searchFile, SearchOption.AllDirectories).FirstOrDefault();
            if (fileSearch != null)
            {
                existsFile = true;
            }
            else
            {
                // The additional tree is searched only when it is neither empty nor a lone
                // backslash, and only if the main tree had no match.
                if (!additionalWebDir.Equals(string.Empty) && !additionalWebDir.Equals("\\"))
                {
                    fileSearch = Directory.GetFiles(additionalWebDir, searchFile, SearchOption.AllDirectories).FirstOrDefault();

                    if (fileSearch != null)
                    {
                        existsFile = true;
                    }
                }
            }

            return existsFile;
        }


        /// <summary>
        /// Read by startListening only while no certificate is cached.
        /// </summary>
        public bool UseSSL
        {
            get { return _UseSSL; }
            set { _UseSSL = value; }
        }

        /// <summary>
        /// Read when the accept thread binds and in log and user messages; a new value applies
        /// after restartListening.
        /// </summary>
        public System.Int32 ServerPort
        {
            get { return _ServerPort; }
            set { _ServerPort = value; }
        }
        public System.Boolean UseHTTPAuthorization
        {
            get { return useHTTPAuthorization; }
            set { useHTTPAuthorization = value; }
        }

        public System.Boolean UseXMLAuthorization
        {
            get { return useXMLAuthorization; }
            set { useXMLAuthorization = value; }
        }
        public System.String PassWord
        {
            get { return _PassWord; }
            set { _PassWord = value; }
        }
        public System.String UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        public System.Boolean IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Set only in the constructor; there is no setter.
        /// </summary>
        public SmartRCController SmartRCController
        {
            get { return _smartRController; }
        }

        /// <summary>
        /// Setting this to false makes the accept loop exit the next time Accept returns or fails.
        /// </summary>
        public System.Boolean IsRunning
        {
            get { return isRunning; }
            set { isRunning = value; }
        }

        public bool AllowAllHosts
        {
            get { return _AllowAllHosts; }
            set { _AllowAllHosts = value; }
        }

        public string AllowedHostList
        {
            get { return _AllowedHostList; }
            set { _AllowedHostList = value; }
        }

        public bool CloseSocketOnWindowsLock
        {
            get { return _CloseSocketWhenWinSessionLocked; }
            set { _CloseSocketWhenWinSessionLocked = value; }
        }

        /// <summary>
        /// Used only while no certificate is cached. When loading it fails, startListening
        /// overwrites it with the generated pfx path, so the configured path is replaced.
        /// </summary>
        public string CertPath
        {
            get { return certPath; }
            set { certPath = value; }
        }

        public string CertPass
        {
            get { return certPass; }
            set { certPass = value; }
        }

        public bool HttpEnabled
        {
            get { return _HttpEnabled; }
            set { _HttpEnabled = value; }
        }

        public bool XMLEnabled
        {
            get { return _XMLEnabled; }
            set { _XMLEnabled = value; }
        }

        public bool ShowMethodInformationPage
        {
            get { return _ShowMethodInformationPage; }
            set { _ShowMethodInformationPage = value; }
        }

        /// <summary>
        /// Subscribes to the static SessionSwitch event, creates the tunnel client, and locates the
        /// web folder beside the assembly. Any exception is only logged. If the assembly lookup
        /// throws, webDirectory keeps "\web\"; if smart_rc.html is missing, the layout keeps
        /// "&lt;CONTENT&gt;".
        /// </summary>
        public HTTPServer(SmartRCController scController)
        {
            try
            {
                SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
                _smartRController = scController;
                _tunnelClient = new SmartRCTunnelClient(this, scController);
                _smartRController = scController;
                address = System.Net.IPAddress.IPv6Any;
                String programDir = Assembly.GetAssembly(typeof(HTTPServer)).Location;
                webDirectory = Path.GetDirectoryName(programDir) + "\\web\\";

                FileStream fStream = File.OpenRead(webDirectory + "smart_rc.html");
                StreamReader sReader = new StreamReader(fStream);
                htmlLayoutString = sReader.ReadToEnd();
                sReader.Close();
                fStream.Close();

            }
            catch (Exception ex)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Exception creating Server: " + ex.Message, false, true);
            }

        }

        /// <summary>
        /// Acts only when CloseSocketOnWindowsLock is set. A lock stops listening and an unlock
        /// calls startListening, which still checks isEnabled. Other reasons are only logged.
        /// </summary>
        void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (_CloseSocketWhenWinSessionLocked)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Session Switch " + e.Reason.ToString(), false, false);
                if (e.Reason == SessionSwitchReason.SessionLock)
                {
                    stopListening();
                }
                else if (e.Reason == SessionSwitchReason.SessionUnlock)
                {
                    startListening();
                }
            }
        }

        internal void startListening()
        {
            // When the server is disabled, or both HTTP and XML are off, listening is stopped
            // instead of started.
            if (isEnabled && (_HttpEnabled || _XMLEnabled))
            {
                if (UseSSL)
                {
                    if (serverCertificate == null)
                    {
                        try
                        {
                            // Any failure here, including an empty or wrong path or password,
                            // leads to the self-signed fallback.
                            serverCertificate = new X509Certificate2(certPath, certPass);
                        }
                        catch (Exception ex)
                        {
                            BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Custom certificate missing or invalid. Falling back to self-signed generator.", false, true);
                            try
                            {
                                if (!Directory.Exists(SELF_CERT_PATH))
                                {
                                    Directory.CreateDirectory(SELF_CERT_PATH);
                                }
                                certPath = Path.Combine(SELF_CERT_PATH, "cert_ws.pfx");
                                string rootPfxPath = Path.Combine(SELF_CERT_PATH, "root_ca.pfx");
                                string rootCertPath = Path.Combine(SELF_CERT_PATH, "root_ca.cer");

                                // One password protects both the root pfx and the server pfx.
                                string currentPass = C509CertificationHelper.GetOrGenerateCertPassword(SELF_CERT_PATH);

                                if (File.Exists(certPath))
                                {
                                    try
                                    {
                                        X509Certificate2 existingRZert = new X509Certificate2(certPath, currentPass);
                                        // A server certificate that expires within 30 days is
                                        // deleted for renewal; for example, NotAfter 20 days ahead
                                        // means deletion. One that cannot be opened with the
                                        // current password is deleted as well.
                                        if (existingRZert.NotAfter < DateTime.Now.AddDays(30))
                                        {
                                            BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Server certificate is expired or expiring soon. Deleting for renewal...", false, true);
                                            File.Delete(certPath);
                                        }
                                    }
                                    catch
                                    {
                                        File.Delete(certPath);
                                    }
                                }

                                // Regeneration runs if the server pfx or root cer is missing, or
                                // the root pfx is missing. For example, with the server pfx
                                // present but root_ca.cer deleted, this branch runs, and because
                                // the reuse branch below needs both root files, a new root is
                                // generated too.
                                if (!(File.Exists(certPath) && File.Exists(rootCertPath)) || !File.Exists(rootPfxPath))
                                {
                                    string serverName = Dns.GetHostName();

                                    string authoritySubject = "CN=SmartRC Client Root CA";
                                    string serverSubject = "CN=" + serverName;

                                    AsymmetricKeyParameter caKeys;

                                    // Reuse the existing root authority when both of its files are present
                                    if (File.Exists(rootPfxPath) && File.Exists(rootCertPath))
                                    {
                                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Root CA found. Renewing Server Certificate...", false, true);
                                        caKeys = C509CertificationHelper.GetPrivateKeyFromPfx(rootPfxPath, currentPass);
                                    }
                                    else
                                    {
                                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Generating new Root CA and Server Certificate for port " + ServerPort + "...", false, true);
                                        // A new 2048-bit root authority is generated. The pfx
                                        // keeps its private key for later renewals, and the cer
                                        // holds the certificate alone.
                                        X509Certificate2 rootCertPfx = C509CertificationHelper.GenerateCACertificate(authoritySubject, out caKeys, 2048);
                                        File.WriteAllBytes(rootPfxPath, rootCertPfx.Export(X509ContentType.Pfx, currentPass));
                                        File.WriteAllBytes(rootCertPath, rootCertPfx.Export(X509ContentType.Cert));
                                    }

                                    // The server certificate's subject is the host name, it names
                                    // the root subject as issuer, and it is signed with the root
                                    // keys.
                                    X509Certificate2 serverCert = C509CertificationHelper.GenerateSelfSignedCertificate(
                                        serverSubject,
                                        authoritySubject,
                                        caKeys,
                                        serverName,
                                        2048);

                                    File.WriteAllBytes(certPath, serverCert.Export(X509ContentType.Pfx, currentPass));
                                }

                                // The certificate is always loaded from disk, whether it was just
                                // written or reused.
                                serverCertificate = new X509Certificate2(certPath, currentPass);
                                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Self-signed WebServer certificate loaded successfully.", false, true);
                            }
                            catch (Exception innerEx)
                            {
                                // On failure serverCertificate stays null and the accept thread
                                // below is still started.
                                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("FATAL: Self-signed certificate generation failed: " + innerEx.Message, true, true);
                            }
                        }
                    }
                }

                // Any earlier accept thread is aborted and replaced, so this instance runs one
                // accept loop at a time.
                if (httpServerThread != null)
                {
                    httpServerThread.Abort();
                    httpServerThread = null;
                }

                try
                {
                    httpServerThread = new Thread(new ThreadStart(this.httpServerProcess));
                    // Set before Start so the new thread's loop condition already holds.
                    isRunning = true;
                    httpServerThread.Start();
                }
                catch (Exception ex)
                {
                    BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Starting Server Socket ex: " + ex.Message, false, true);
                }
            }
            else
            {
                stopListening();
            }
        }

        /// <summary>
        /// Runs on the background thread and creates a fresh listener socket on each start.
        /// </summary>
        private void httpServerProcess()
        {
            System.Net.IPAddress ipAny = address;
            listenerSocket = new Socket(ipAny.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            if (ipAny.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                listenerSocket.DualMode = true;
            }
            IPEndPoint locEndPoint = new IPEndPoint(ipAny, _ServerPort);

            try
            {
                listenerSocket.Bind(locEndPoint);
                listenerSocket.Blocking = true;
                listenerSocket.Listen(-1);
            }
            catch (SocketException ex)
            {
                // A bind failure shows a notice to the user, but the loop below still runs and its
                // Accept calls fail, which are handled by the retry logging.
                sendMessage(ex.Message);
            }

            BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Socket listening on port: " + _ServerPort, false, true);

            // Counts failed accepts so that only every sixtieth is logged. Trace: at 0 it logs,
            // resets to 0, sleeps and increments to 1; the next log comes at 60, roughly once a
            // minute given the one-second sleeps.
            var logRetryCount = 0;
            while (isRunning)
            {
                try
                {
                    // Each client gets its own processor and thread, which receives the
                    // certificate current at accept time.
                    Socket clientSocket = listenerSocket.Accept();
                    HTTPServerProcessor processor = new HTTPServerProcessor(clientSocket, this, serverCertificate);
                    Thread processorThread = new Thread(new ThreadStart(processor.process));
                    processorThread.Start();
                }
                catch (NullReferenceException nullEx)
                {
                    if (logRetryCount % 60 == 0)
                    {
                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Accept failed. Another process might be bound to port or the Socket is shutting down " + _ServerPort, false, true);
                        logRetryCount = 0;
                    }
                    Thread.Sleep(1000);
                    logRetryCount++;
                }
                catch (SocketException socketEx)
                {
                    if (logRetryCount % 60 == 0)
                    {
                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Accept failed. Another process might be bound to port or the Socket is shutting down " + _ServerPort, false, true);
                        logRetryCount = 0;
                    }
                    Thread.Sleep(1000);
                    logRetryCount++;
                }
                catch (Exception ex)
                {
                    if (logRetryCount % 60 == 0)
                    {
                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Accept failed. Another process might be bound to port or the Socket is shutting down " + _ServerPort + " EX: " + ex.Message, false, true);
                        logRetryCount = 0;
                    }
                    Thread.Sleep(1000);
                    logRetryCount++;
                }
            }
        }

        /// <summary>
        /// Closing the listener makes a blocked Accept throw; the loop then sees isRunning false
        /// and ends. Errors are swallowed, so this can be called before anything has started.
        /// </summary>
        internal void stopListening()
        {
            isRunning = false;
            try
            {
                if (listenerSocket != null)
                    listenerSocket.Close();
            }
            catch (Exception) { }

            try
            {
                if (serverCertificate != null)
                {
                    // Dropping the certificate makes the next startListening reload or regenerate
                    // it.
                    serverCertificate.Reset();
                    serverCertificate = null;
                }
            }
            catch (Exception) { }
        }

        internal void restartListening()
        {
            stopListening();
            // Short pause between closing the old listener and binding a new one.
            Thread.Sleep(100);
            startListening();
        }

        /// <summary>
        /// Wraps the text in a port-in-use notice and sends it through the platform's environment
        /// manager as a high-priority closable message with a new id. It returns false if sending
        /// throws.
        /// </summary>
        internal bool sendMessage(String messageText)
        {
            try
            {
                messageText = "SmartRC could not start and will not retrieve commands because the network port " + _ServerPort + " is already in use! Please restart the Application and make sure that no other instance of this Application is running!            Exception: " + messageText;
                SmartClientMessageData messageData = new SmartClientMessageData();
                messageData.Message = messageText;
                messageData.Priority = SmartClientMessageDataPriority.High;
                messageData.IsClosable = true;
                messageData.MessageId = Guid.NewGuid();
                messageData.MessageType = SmartClientMessageDataType.CloseableMessage;

                EnvironmentManager.Instance.SendMessage(new Message("SmartClient.SmartClientMessageCommand", messageData));
            }
            catch (Exception) { return false; }
            return true;
        }
    }
}
