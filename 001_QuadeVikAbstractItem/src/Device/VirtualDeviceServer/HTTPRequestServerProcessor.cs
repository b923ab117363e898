/*
 * Runs one accepted socket connection as a small HTTP server for a virtual output device. process
 * wraps the socket in a plain or TLS stream. handleCommandCommunication then reads one request
 * header, checks Basic credentials, and routes the GET path to one of four kinds of work: an
 * output action, a long-poll status request, a generated page, or a file from the webresources
 * folder. Actions and page tables first resolve the user's SID through a cache held on the shared
 * configuration object, then check per-item permissions with the platform's SecurityAccess before
 * they change or show an output. Status polling keeps a per-session snapshot in the device's
 * OutputRegisterDictionaries and answers with XML once a value changes, or about every 30 seconds.
 * After one request the writer, stream and socket are closed.
 */
using QuadeVik.AbstractItem.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;

namespace QuadeVik.AbstractItem.Device.VirtualDeviceServer
{
    /// <summary>
    /// Each instance serves one socket. The constructor only stores its arguments, and process does
    /// all the I/O, so process must be called exactly once per instance.
    /// </summary>
    public class HTTPRequestServerProcessor
    {
        #region Private fields

        public static Int32 MaxAmount = 10;
        /// <summary>
        /// Static, so it counts the connections being served by every instance at once. process
        /// changes it with Interlocked; the overload checks in process and parseRequest read it
        /// directly.
        /// </summary>
        private static Int32 threads = 0;            // Number of threads currently processing
        /// <summary>
        /// Chooses between an SslStream with a TLS handshake and a plain NetworkStream in process,
        /// and between the chunked decoder loop and a single Receive call when the header is read.
        /// </summary>
        private Boolean isSSL = true;
        /// <summary>
        /// Loop condition for process. handleCommandCommunication clears it in its finally block,
        /// so the do-while loop in process makes one pass per connection.
        /// </summary>
        private Boolean communicate = true;                         // Swither to stop communication
        private Boolean isNotEventServerEnvironment = true;

        //Network connection variables
        private Socket mySocket;                                    // Data socket reference
        /// <summary>
        /// Created together with networkStream. It is only written to when a request fails inside
        /// handleCommandCommunication, and it is closed in that method's finally block.
        /// </summary>
        private StreamWriter swriter;
        // Stream writer
        private X509Certificate2 serverCertificate = null;
        // Stream for SSL certificate
        private Stream networkStream;

        //HttpProcessor connection paramaters
        private Boolean keepAlive;                                  // HTTP Keep Alive is used for making only one connection because more threads try to connect
        /// <summary>
        /// Incremented on every parseRequest call and not reset, so it counts calls for this
        /// instance.
        /// </summary>
        private Int32 numRequests;											// Counter for requests
        /// <summary>
        /// Filled from the Basic credentials by isAuthorizationGranted, even when the login is then
        /// rejected. It keys the shared SID cache, is shown on generated pages and is passed to the
        /// device as the acting user.
        /// </summary>
        private String _UserName = "";                               // Name of user sent in the header of the request
        /// <summary>
        /// Supplies the output list, output lookup by number, the polling session dictionary and
        /// the trigger, reset and counter actions used throughout.
        /// </summary>
        private AbstractDevice virtualDevice=null;                  // The virtual device object
        /// <summary>
        /// Holds the last decoded user name and password pair, built before the login check is
        /// made.
        /// </summary>
        private System.Net.NetworkCredential current_credentials = null;  // User:Password

        #endregion Private fields

        #region Private constructors

        /// <summary>
        /// Constructor method from http processor
        /// </summary>
        public HTTPRequestServerProcessor(Socket s,
            bool isSSL,
            X509Certificate2 cert,
            bool isNotEventServerEnvironment,
            AbstractDevice device)
        {
            // No I/O here; the socket is only wrapped into a stream later, in process.
            this.isNotEventServerEnvironment = isNotEventServerEnvironment;
            this.serverCertificate = cert;
            this.isSSL = isSSL;
            this.mySocket = s;
            this.virtualDevice = device;
        }
        #endregion Private constructors

        #region Private methods : Communication

        /// <summary>
        /// Needs networkStream to already be an SslStream, as process sets it just before the call.
        /// Otherwise the cast yields null and the call throws, which process catches as a failed
        /// connection. Only TLS 1.2 and 1.3 are offered, clients are not asked for a certificate,
        /// and revocation is not checked.
        /// </summary>
        private void ServerSideHandshake()
        {
            bool clientCertificateRequired = false;
            SslProtocols enabledSslProtocols = SslProtocols.Tls12 | SslProtocols.Tls13;
            bool checkCertificateRevocation = false;
            (this.networkStream as SslStream).AuthenticateAsServer(this.serverCertificate, clientCertificateRequired,
                enabledSslProtocols, checkCertificateRevocation);
        }


        /// <summary>
        /// The following method is invoked by the RemoteCertificateValidationDelegate.
        /// </summary>
        private bool ValidateClientCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a client certificate only when the TLS layer reports no policy errors.
            // Because the handshake does not require a client certificate, this decides only for
            // clients that send one anyway.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Entry point for one connection. It counts itself in threads, builds the stream (TLS or
        /// plain), and hands the request to handleCommandCommunication. Its finally block always
        /// undoes the count and closes the socket, whether the handshake failed, a request was
        /// served or an exception escaped.
        /// </summary>
        public void process()

        {
            try
            {
                // The increment happens inside the try, so the decrement in finally balances it on
                // every exit path, including the early return after a failed handshake.
                System.Threading.Interlocked.Increment(ref threads);

                {
                    if (isSSL)
                    {
                        try
                        {
                            // The false argument makes the SslStream own the inner NetworkStream,
                            // so closing networkStream later also closes the raw network stream.
                            // ValidateClientCertificate is the callback that judges any client
                            // certificate.
                            networkStream = new SslStream(new NetworkStream(mySocket),
                                false, new RemoteCertificateValidationCallback(ValidateClientCertificate));
                            // The handshake must finish before the StreamWriter is created,
                            // because every write after this point goes through the encrypted
                            // stream.
                            ServerSideHandshake();

                            swriter = new StreamWriter(networkStream);
                        }
                        catch (Exception ex)
                        {
                            // A failed TLS handshake ends the connection silently; the finally
                            // block still decrements threads and closes the socket.
                            return; //Giving up, no connection...
                        }
                    }
                    else
                    {
                        // Plain HTTP path: responses go to the raw NetworkStream, while the header
                        // is read straight from the socket in handleCommandCommunication.
                        networkStream = new NetworkStream(mySocket);
                        swriter = new StreamWriter(networkStream);

                    }
                }
                do
                {
                    // With 100 or fewer active connections keepAlive is set. Above that it keeps
                    // its previous value, which is false on the first pass, so the connection is
                    // shut down right after the request is handled.
                    if (threads <= 100)
                    {
                        keepAlive = true;
                    }

                    //Handle command request
                    this.handleCommandCommunication();

                    // This branch closes the stream and shuts the socket down in both directions.
                    // A failing Shutdown, for example on a socket already closed by
                    // handleCommandCommunication, is ignored.
                    if (!keepAlive)
                    {
                        networkStream.Close();
                        try
                        {
                            mySocket.Shutdown(SocketShutdown.Both);
                        }
                        catch (Exception)
                        {
                        }
                        // Leaves the loop at once. Otherwise the loop ends when
                        // handleCommandCommunication clears communicate.
                        break;
                    }
                } while (communicate);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Runs on every exit. It pairs with the increment above so the shared counter
                // stays accurate, then releases the socket even if handleCommandCommunication
                // already closed it.
                System.Threading.Interlocked.Decrement(ref threads);
                if (mySocket != null)
                    mySocket.Close();
            }
        }

        /// <summary>
        /// Counts the call, and reports false (with a console message) when more than 100
        /// connections are active. It reads threads without locking, so the result is a snapshot.
        /// </summary>
        public bool parseRequest()
        {
            numRequests++;

            // Check if server is overloaded
            if (threads > 100)
            {
                Console.WriteLine("Server temporarily overloaded");
                return false;
            }
            return true;
        }

        private string getRemoteAddress()
        {
            // Returned unchanged when RemoteEndPoint is not an IPEndPoint, for example when the
            // socket has no remote end.
            string result = "Remote IP: [unknown]";
            IPEndPoint clientEndPoint = mySocket.RemoteEndPoint as IPEndPoint;

            if (clientEndPoint != null)
            {
                string remoteIP = clientEndPoint.Address.ToString();
                if (clientEndPoint.Address.IsIPv4MappedToIPv6)
                {
                    //Conver to IPv4
                    remoteIP = IPAddress.Parse(clientEndPoint.Address.MapToIPv4().ToString()).ToString();
                }
                result = $"Remote IP:[{remoteIP}] Port:[{clientEndPoint.Port}]";
            }
            return result;
        }

        /// <summary>
        /// Parses the raw header text for an Authorization: Basic line, decodes it, and asks
        /// ServerCommandServiceLoginCheck.isAuthorized for the user. A non-null answer means
        /// granted. Every outcome is logged with the remote address, user name and requested path.
        /// Missing header, malformed Base64, no colon and a failed login all end in the rejection
        /// log and false.
        /// </summary>
        private bool isAuthorizationGranted(string connectionString, string commandString)
        {
            string encodedCredentialsString = "";
            // A cheap case-insensitive test before splitting the header into lines. Headers
            // without the word skip straight to rejection.
            if (connectionString.IndexOf("Authorization:", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Splitting on both CR and LF with empty entries removed yields one entry per
                // header line, whether lines end in CRLF or LF.
                foreach (var line in connectionString.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.StartsWith("Authorization: Basic", StringComparison.OrdinalIgnoreCase))
                    {
                        // Skips the 21 characters of the prefix: "Authorization: Basic" is 20,
                        // plus the following space. Trim removes any further spaces or a trailing
                        // CR, leaving only the Base64 token.
                        encodedCredentialsString = line.Substring(21).Trim();


                        try
                        {
                            // The Base64 is decoded as UTF-8 and split at the first colon only, so
                            // a password may itself contain colons. For example user1:pa:ss gives
                            // user user1 and password pa:ss. A token with no colon gives one part
                            // and is rejected.
                            string[] decodedCredentials = Encoding.UTF8.GetString(Convert.FromBase64String(encodedCredentialsString)).Split(new[] { ':' }, 2);
                            if (decodedCredentials.Length == 2)
                            {
                                _UserName = decodedCredentials[0];
                                string pw = decodedCredentials[1];
                                current_credentials = new NetworkCredential(_UserName, pw);
                                // The login check decides on the decoded credentials; any non-null
                                // result counts as success.
                                if (ServerCommandServiceLoginCheck.isAuthorized(current_credentials) != null)
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Virtual Device Server: Access GRANTED " + getRemoteAddress() + " \t USER:[" + _UserName + "] request for: " + commandString, false);
                                    return true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Only the first Basic Authorization line is examined; after it the loop
                        // stops whether the login succeeded or not.
                        break;
                    }
                }
            }
            // Reached on every failure path. _UserName may hold a name decoded from a rejected
            // attempt, or stay empty when none was decoded.
            Logging.Logging.getLoggingInstance().printOut("Virtual Device Server: Access REJECTED " + getRemoteAddress() + " \t USER:[" + _UserName + "] request for: " + commandString, false);
            return false;
        }

        /// <summary>
        /// Finds the SID for _UserName by walking every role on the master site's management server
        /// and the users in each role. It compares account names case-insensitively and returns the
        /// first match. It returns an empty string when no role lists the user.
        /// </summary>
        private string getSIDOfCurrentUser()
        {
            // We assume that we can ask the Master managementServer for the roles
            ManagementServer ms = new ManagementServer(EnvironmentManager.Instance.MasterSite.ServerId);

            foreach (Role r in ms.RoleFolder.Roles)
            {
                foreach (User u in r.UserFolder.Users)
                {
                    // Both sides are lower-cased, so ADMIN and admin match; the first role that
                    // contains the user wins.
                    if (u.AccountName.ToLower().Equals(_UserName.ToLower()))
                    {
                        return u.Sid;
                    }
                }
            }
            return string.Empty;

        }

        /// <summary>
        /// Reads one request header, then answers it with exactly one response through an
        /// HTTPStreamWriter on networkStream. Only GET requests are answered; any other method gets
        /// no response. Errors while handling are logged and reported on swriter, and the finally
        /// block always closes the writer, stream and socket and clears communicate, so each
        /// connection serves one request.
        /// </summary>
        private void handleCommandCommunication()
        {
            try
            {
                // A socket that is no longer connected skips straight to the finally cleanup, with
                // no response written.
                if (mySocket.Connected)
                {
                    try
                    {
                        #region Read header
                        String requestMessage = "";
                        // Upper limit for the TLS header read: reading stops once 48,000 bytes
                        // have arrived, even if the blank line that ends the header has not been
                        // seen.
                        Int32 size = 48000;   // Accapt only messages 64kb  - 48kb

                        if (isSSL)
                        {
                            bool moreDataCome = true;
                            // A single Decoder is kept across chunks so a multi-byte UTF-8
                            // character split between two 1024-byte reads is still decoded
                            // correctly.
                            Decoder decoder = Encoding.UTF8.GetDecoder();
                            byte[] bytes = new byte[1024];
                            StringBuilder message1Builder = new StringBuilder();
                            int k = 0;
                            while (moreDataCome)
                            {
                                // Read the stream into the bytes buffer.
                                int numBytes = networkStream.Read(bytes, 0, bytes.Length);
                                // Zero bytes means the peer closed its side. Whatever has arrived
                                // so far is used as the request.
                                if (numBytes == 0)
                                {
                                    break;
                                }
                                k += numBytes;
                                char[] chars = new char[decoder.GetCharCount(bytes, 0, numBytes)];
                                decoder.GetChars(bytes, 0, numBytes, chars, 0);

                                message1Builder.Append(chars);

                                // The header ends at the first empty line (CRLF CRLF). The whole
                                // builder is searched each time, so a terminator split across two
                                // reads is still found.
                                if (message1Builder.ToString().Contains("\r\n\r\n") || k >= size)
                                {
                                    //*data transfer stop
                                    moreDataCome = false;
                                }
                            }
                            requestMessage = message1Builder.ToString();
                        }
                        else
                        {
                            byte[] bytes = new byte[1024];
                            // The plain HTTP path makes a single Receive of at most 1024 bytes, so
                            // only what arrives in that one read is treated as the request.
                            int k = mySocket.Receive(bytes, bytes.Length, SocketFlags.None);
                            requestMessage = Encoding.UTF8.GetString(bytes, 0, k);
                        }
                        #endregion Read header
                            // Only GET requests are handled; other methods leave the branch with
                            // no response, and the connection is closed in finally.
                            if (requestMessage.StartsWith("GET"))
                            {
                                //Extract the requested page name
                                int start = requestMessage.IndexOf("/") + 1;
                                // The path runs from just after the first slash to the space
                                // before "HTTP". For "GET /info?out=3 HTTP/1.1" start is 5 and
                                // IndexOf("HTTP") is 16, so the length is 16-1-5=10, giving
                                // info?out=3. Only %20 and %27 are then decoded, to a space and an
                                // apostrophe.
                                int length = requestMessage.IndexOf("HTTP") - 1 - start;
                                var pageName = requestMessage.Substring(start, length)
                                                    .Replace("%20", " ").Replace("%27","'");

                                //Check authorization
                                if (!isAuthorizationGranted(requestMessage, pageName))
                                {
                                    using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                                    {
                                        hsw.WriteHTMLAuthenticationNeededHeader();
                                        hsw.Write("Authentication failed!");
                                    }
                                }
                                else
                                {
                                    // The eight action prefixes are distinct, so at most one of
                                    // the following handlers runs. Each needs the trailing
                                    // question mark, so a bare "activate" falls through to the
                                    // file handler.
                                    if (pageName.StartsWith("activate?") ||
                                        pageName.StartsWith("deactivate?") ||
                                        pageName.StartsWith("trigger?") ||
                                        pageName.StartsWith("reset?") ||
                                        pageName.StartsWith("info?") ||
                                        pageName.StartsWith("output?") ||
                                        pageName.StartsWith("output_big_control?") ||
                                        pageName.StartsWith("output_big_show?")
                                        )
                                    {
                                        int outPut = -1;
                                        var parameters = HttpUtility.ParseQueryString(pageName.Substring(pageName.IndexOf("?") + 1));
                                        // The channel number is taken from out, then channel, then
                                        // output, whichever comes first. If none is present or it
                                        // is not a number, TryParse sets outPut to 0, not -1.
                                        int.TryParse(parameters["out"] ?? parameters["channel"] ?? parameters["output"], out outPut);

                                        // This is normal request from the web page
                                        if (pageName.StartsWith("activate?"))
                                        {
                                            sendBackOKToReceiver(activateOutput(outPut));
                                        }
                                        if (pageName.StartsWith("deactivate?"))
                                        {
                                            sendBackOKToReceiver(deactivateOutput(outPut));
                                        }
                                        if (pageName.StartsWith("trigger?"))
                                        {
                                            sendBackOKToReceiver(triggerOutput(outPut));
                                        }
                                        if (pageName.StartsWith("reset?"))
                                        {
                                            sendBackOKToReceiver(resetOutput(outPut));
                                        }

                                        if (pageName.StartsWith("info?"))
                                        {
                                            getInfoOfOutput(outPut);
                                        }

                                        if (pageName.StartsWith("output?"))
                                        {
                                            getPageOfOutput(outPut);
                                        }

                                        if (pageName.StartsWith("output_big_control?"))
                                        {
                                            getPage2OfOutput(outPut, true);
                                        }

                                        if (pageName.StartsWith("output_big_show?"))
                                        {
                                            getPage2OfOutput(outPut,false);
                                        }
                                    }
                                    else if (pageName.StartsWith("getstatus?") ||
                                        pageName.StartsWith("getfullstatus?"))
                                    {
                                        #region Wait for update

                                        // Long-poll status request. getfullstatus differs from
                                        // getstatus only in adding icon markup to each output in
                                        // the XML.
                                        int outPut = -1;
                                        int random = 10000;
                                        var parameters = HttpUtility.ParseQueryString(pageName.Substring(pageName.IndexOf("?") + 1));
                                        int.TryParse(parameters["output"], out outPut);
                                        // random is the client's session key into the device's
                                        // polling dictionary. A missing or non-numeric value
                                        // parses to 0, so such clients share key 0.
                                        int.TryParse(parameters["random"], out random);

                                        //Wait for actual data, and write it with encryption.
                                        waitForUpdate(random, pageName.StartsWith("getfullstatus?"));

                                        #endregion Wait for update
                                    }
                                    else if (pageName.EndsWith("mobile"))
                                    {
                                        // Any path ending in "mobile" gets the mobile page,
                                        // whatever comes before it.
                                        getMobilePage();
                                    }
                                    else if (pageName.EndsWith("?") || string.IsNullOrWhiteSpace(pageName))
                                    {
                                        // The root request "GET / HTTP/1.1" yields an empty path
                                        // and gets the main page, as does any path ending in a
                                        // question mark.
                                        getMainPage();
                                    }
                                    else
                                    {
                                        // This is a request for a page
                                        getPageAsHttp(pageName);        // start webserver
                                    }
                                }
                            }
                    }
                    catch (Exception e)
                    {
                        // Written through swriter, which is flushed when it is closed in the
                        // finally block below. The log line adds the exception message.
                        swriter.Write("CONNECTION PROCESS ABORTED BY SERVER!");
                        Logging.Logging.getLoggingInstance().printOut("CONNECTION PROCESS ABORTED BY SERVER!" + e.Message, false);
                    }
                }
                return;

            }
            catch (Exception e)
            {
                Logging.Logging.getLoggingInstance().printOut("Connection error or end of listening: " + e.Message, false);
                // Failures outside the inner try, such as reading Connected on a disposed socket,
                // stop the connection loop in process.
                this.communicate = false;
                return;
            }
            finally
            {
                // Cleanup order: the writer first, so its buffered text is flushed, then the
                // stream, then the socket. Because this runs after every request, the loop in
                // process cannot serve a second request on the same connection.
                if (swriter != null)
                    swriter.Close();
                if (networkStream != null)
                    networkStream.Close();
                if (mySocket != null)
                    mySocket.Close();
                // Always cleared, so process leaves its do-while loop after this single call.
                this.communicate = false;

            }
        }

        /// <summary>
        /// Makes a page session key from four cryptographically random bytes. The Int32 remainder
        /// modulo 90000 lies in -89999..89999, its absolute value in 0..89999, and adding 10000
        /// gives 10000..99999. For example -12345 becomes 12345 and then 22345. Math.Abs cannot
        /// overflow, because the remainder can never be Int32.MinValue.
        /// </summary>
        private int GenerateSecureRandom()
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] _UInt32 = new byte[4];
                rng.GetBytes(_UInt32);
                return System.Math.Abs(BitConverter.ToInt32(_UInt32, 0) % 90000) + 10000;   // This will make the random length from 10 000 - 99 999
            }
        }

        /// <summary>
        /// Answers info? with XML naming the device, its channel count and, if the output exists,
        /// its channel and name. Any failure while writing is swallowed, so the client may receive
        /// a partial or empty response.
        /// </summary>
        private void getInfoOfOutput(int output)
        {
            try
            {
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteXmlHeader();
                    hsw.Write(getOutputInfoXml(output));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resets the counter of one output when the user has GENERIC_READ on its configuration
        /// item. It returns false when the output number is unknown, the item is missing or
        /// permission is denied. The result only picks OK or NOK in the reply.
        /// </summary>
        private bool resetOutput(int output)
        {
            // Are we allowed to see this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                // Caches the SID per user name in a dictionary on the configuration instance,
                // shared by all connections. Whatever getSIDOfCurrentUser returns, including an
                // empty string when nothing matched, is stored and reused on later requests.
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

            // Looks the output up by its channel number; an unknown number ends here with false.
            Event.AbstractItemRegister aiValue = virtualDevice.GetOutputByNumber(output);
            if (aiValue == null)
            {
                return false;
            }

            // Finds the configuration item that carries the permissions for this output, by its
            // item id and the abstract item kind.
            Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(aiValue.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            if (aiItem != null)
            {
                try
                {
                    // CheckPermission signals denial by throwing, so the catch is the deny path.
                    VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                }
                catch
                {
                    return false;
                }
                // Performed as the authenticated user, whose name is passed to the device along
                // with the output number.
                virtualDevice.ResetCounter(output, this._UserName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Switches an output on. The user needs GENERIC_READ and then ACTIVATEITEM on the output's
        /// item; if either check throws, the result is false and nothing happens. The second right
        /// is asked only after the first succeeds.
        /// </summary>
        private bool activateOutput(int output)
        {
            // Are we allowed to trigger this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];
           
            // The output's item id comes from this register, and the item found with it is what
            // both permission checks run against.
            Event.AbstractItemRegister aiValue = virtualDevice.GetOutputByNumber(output);

            Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(aiValue.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            bool generic_access = false;
            bool user_access = false;
            if (aiItem != null)
            {
                try
                {
                    VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                    generic_access = true;
                }
                catch
                {
                }
                if (generic_access)
                {
                    try
                    {
                        // Separate right for switching an output on, distinct from
                        // ACTIVATEDEFAULTITEM used by triggerOutput.
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEITEM", userSID);
                        user_access = true;
                    }
                    catch
                    {
                    }
                    if (user_access)
                    {
                        // true selects the on state, and the user name is passed to the device
                        // with the change.
                        virtualDevice.TriggerOutput(output, true, this._UserName);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of activateOutput for switching an output off: GENERIC_READ first, then
        /// DEACTIVATEITEM, then the device is told to set the output to false.
        /// </summary>
        private bool deactivateOutput(int output)
        {
            // Are we allowed to trigger this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

            Event.AbstractItemRegister aiValue = virtualDevice.GetOutputByNumber(output);

            Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(aiValue.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            bool generic_access = false;
            bool user_access = false;
            if (aiItem != null)
            {
                try
                {
                    VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                    generic_access = true;
                }
                catch
                {
                }
                if (generic_access)
                {
                    try
                    {
                        // Only deactivation rights are checked here; holding ACTIVATEITEM is not
                        // enough.
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "DEACTIVATEITEM", userSID);
                        user_access = true;
                    }
                    catch
                    {
                    }
                    if (user_access)
                    {
                        virtualDevice.TriggerOutput(output, false, this._UserName);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pulses an output instead of latching it. The user needs GENERIC_READ and then
        /// ACTIVATEDEFAULTITEM; when both pass, the device triggers the output for its configured
        /// time.
        /// </summary>
        private bool triggerOutput(int output)
        {
            // Are we allowed to trigger this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

            Event.AbstractItemRegister aiValue = virtualDevice.GetOutputByNumber(output);

            Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(aiValue.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
            bool generic_access = false;
            bool user_access = false;
            if (aiItem != null)
            {
                try
                {
                    VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                    generic_access = true;
                }
                catch
                {
                }
                if (generic_access)
                {
                    try
                    {
                        // The same right decides in createMobileTable whether an inactive icon is
                        // clickable to send trigger?.
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEDEFAULTITEM", userSID);
                        user_access = true;
                    }
                    catch
                    {
                    }
                    if (user_access)
                    {
                        // The length of the pulse is not passed here, so it comes from the
                        // device's own settings for this output.
                        virtualDevice.TriggerOutputForSpecifiedTime(output, this._UserName);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Find and read asked webpage
        /// </summary>
        /// <param name="pageName">Requested page name.</param>
        private void getPageAsHttp(string pageName)
        {
            // Serves a static file from the webresources folder, with headers chosen by extension.
            // Images are loaded as System.Drawing images and re-encoded by the writer. css, js and
            // anything else are read as text and sent with the matching header. A missing text
            // file sends the header with an empty body.
            try
            {
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    try
                    {
                        // Only these three lower-case extensions count as images; for example .PNG
                        // would be treated as a page and sent as text.
                        if (pageName.EndsWith(".jpg") || pageName.EndsWith(".png") || pageName.EndsWith(".gif"))
                        {
                            //*get image
                            System.Drawing.Image image = getImage(pageName);
                            if (image != null)
                            {
                                // When the image is missing or cannot be loaded nothing is written
                                // before the writer is disposed. The format name is the text after
                                // the first dot, so logo.png gives png.
                                hsw.WriteSingleImage(image, pageName.Substring(pageName.IndexOf(".") + 1));
                            }
                        }
                        else if (pageName.EndsWith(".css"))
                        {
                            //*stylesheet request
                            hsw.WriteStyleSheetHeader();

                            hsw.Write(getPage(pageName));
                        }
                        else if (pageName.EndsWith(".js"))
                        {
                            //*javascript request
                            hsw.WriteJavaScriptHeader();

                            hsw.Write(getPage(pageName));
                        }
                        else
                        {
                            hsw.WriteHTMLHeader();
                            hsw.Write(getPage(pageName));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message becomes the response body, after whatever header
                        // had already been written.
                        hsw.Write(ex.Message);
                    }
                }
            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// Maps a request path to a file under the webresources folder beside this assembly.
        /// Slashes become backslashes and leading backslashes are removed, so Combine does not
        /// treat the path as rooted. GetFullPath then resolves any .. segments. The result is
        /// returned only if it still starts with the base folder (ignoring case) and the file
        /// exists. For instance ../x.dll resolves outside the folder and gives null.
        /// </summary>
        private string SafeGetFilePath(string requestedFile)
        {
            // Base directory of the web resources
            string baseDirectory = System.IO.Path.GetFullPath(
                System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(HTTPRequestServerProcessor)).Location),
                    "webresources"));

            // Normalize the requested path
            string combinedPath = System.IO.Path.GetFullPath(
                System.IO.Path.Combine(baseDirectory, requestedFile.Replace("/", "\\").TrimStart('\\')));

            // Security check: the path must still be inside baseDirectory
            if (combinedPath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase)
                && System.IO.File.Exists(combinedPath))
            {
                // A full, normalized path that exists on disk, ready for File.OpenRead or
                // File.ReadAllBytes.
                return combinedPath;
            }

            // Callers treat null as not found: getImage returns null, while getPage and
            // getBaseHtmlFromResource return an empty string.
            return null; // outside or missing - deny access
        }

        public System.Drawing.Image getImage(string imageName)
        {
            // Locks on this instance, which only serializes calls on the same processor, not
            // across connections.
            lock (this)
            {
                // security, deny access to rool /
                if (string.IsNullOrWhiteSpace(imageName) || imageName == "/")
                    return null;
                try
                {
                    // An empty path or a lone slash was rejected just above, so the folder root
                    // itself is never opened as an image.
                    string safePath = SafeGetFilePath(imageName);
                    if (safePath != null)
                    {
                        // The stream must stay open for the lifetime of the image
                        System.IO.MemoryStream ms = new System.IO.MemoryStream(File.ReadAllBytes(safePath));
                        return System.Drawing.Image.FromStream(ms);
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the text of a file under webresources, or an empty string when the path is
        /// outside the folder, missing or unreadable. The reader detects the encoding from a
        /// byte-order mark and otherwise uses UTF-8.
        /// </summary>
        public string getPage(string pageName)
        {
            lock (this)
            {
                try
                {
                    string safePath = SafeGetFilePath(pageName);
                    if (safePath != null)
                    {
                        using (FileStream fs = File.OpenRead(safePath))
                        {
                            using (StreamReader sr = new StreamReader(fs, true))
                            {
                                return sr.ReadToEnd();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Empty rather than null, so callers can write or replace with it directly.
                return string.Empty;
            }
        }

        #endregion Private methods : Find webpage

        #region Private methods : Communication Tools

        /// <summary>
        /// Wait for changes of the outputs and send them as xml
        /// </summary>
        /// <param name="random">Client session key.</param>
        /// <param name="isFullStatus">Include the icons.</param>
        private void waitForUpdate(int random, bool isFullStatus)
        {
            // Long-poll handler. It answers either at once with full data for a new or resized
            // session, or with only the outputs whose value or counter changed since this session
            // last saw them. It also answers with the full snapshot after about 30 seconds without
            // change. It writes nothing if the socket drops, the writer disconnects or the device
            // stops reading first.
            using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
            {
                List<Event.AbstractItemRegister> localOutputList = new List<Event.AbstractItemRegister>();
                // OutputRegisterDictionaries maps a session key to an object array: index 0 holds
                // the session's snapshot list and index 1 the ticks of its last poll.
                if (virtualDevice.OutputRegisterDictionaries.ContainsKey(random))
                {
                    localOutputList = virtualDevice.OutputRegisterDictionaries[random][0] as List<Event.AbstractItemRegister>;
                }
                else
                {
                    // A new session starts with an empty snapshot, which forces the full-data
                    // branch below on its first request.
                    virtualDevice.OutputRegisterDictionaries.Add(random, new object[] { localOutputList, DateTime.Now.Ticks });
                }
                try
                {
                    XmlDocument resultDoc = null;

                    // FIRST TIME INIT WITH FULL DATA
                    if (localOutputList.Count == 0 || localOutputList.Count != virtualDevice.OutputRegisterList.Count)
                    {
                        // The snapshot is rebuilt from clones whenever it is empty or its length
                        // differs from the device list. This keeps the index-by-index comparison
                        // below aligned with OutputRegisterList.
                        localOutputList.Clear();
                        foreach (Event.AbstractItemRegister ai in virtualDevice.OutputRegisterList)
                        {
                            // FullClone detaches the snapshot from the live registers, so later
                            // changes on the device show up as differences instead of changing the
                            // snapshot too.
                            localOutputList.Add(ai.FullClone());
                        }
                        resultDoc = createNewData(localOutputList, isFullStatus);
                    }

                    // After init; now FILTER ONLY FOR CHANGES IN INITIAL FIELDS
                    int waitCounter = 0;
                    // Loops until there is something to send, and also stops when the socket or
                    // the writer disconnects or the device is no longer reading. In that case
                    // resultDoc stays null and no response is written.
                    while (
                        resultDoc == null && mySocket.Connected && hsw.IsConnected && virtualDevice.IsReading
                        )
                    {
                        List<Event.AbstractItemRegister> changedList = new List<Event.AbstractItemRegister>();
                        for (int i = 0; i < localOutputList.Count; i++)
                        {
                            // The actual value is compared first. A change there records the
                            // output and updates only that field of the snapshot; a counter change
                            // is checked only when the value matched.
                            if (localOutputList[i].ActualValue != virtualDevice.OutputRegisterList[i].ActualValue)
                            {
                                changedList.Add(virtualDevice.OutputRegisterList[i]);
                                localOutputList[i].ActualValue = virtualDevice.OutputRegisterList[i].ActualValue;
                            }
                            else if (localOutputList[i].CounterValue != virtualDevice.OutputRegisterList[i].CounterValue)
                            {
                                // The live register, not the snapshot, is put into changedList, so
                                // the XML shows the device's current state.
                                changedList.Add(virtualDevice.OutputRegisterList[i]);
                                localOutputList[i].CounterValue = virtualDevice.OutputRegisterList[i].CounterValue;
                            }
                        }
                        if (changedList.Count == 0)
                        {
                            System.Threading.Thread.Sleep(500);
                            waitCounter = waitCounter + 1;
                            // Each idle pass sleeps 500 ms. After 61 idle passes, about 30.5
                            // seconds, the full snapshot is sent as a keep-alive and the counter
                            // restarts.
                            if (waitCounter > 60)
                            {
                                // keep alive every 30 sec
                                resultDoc = createNewData(localOutputList, isFullStatus);
                                changedList.Clear();
                                waitCounter = 0;
                            }
                        }
                        else
                        {
                            // Sending only the changed outputs keeps each reply small; the client
                            // receives one XML document per poll.
                            resultDoc = createNewData(changedList, isFullStatus);
                            changedList.Clear();
                        }
                        // Updates the session's last-seen ticks on every pass, even while waiting,
                        // so the entry shows the session as recently polled.
                        virtualDevice.OutputRegisterDictionaries[random][1] = DateTime.Now.Ticks;
                    }

                    // Null when the loop ended because of a disconnect or the device stopped
                    // reading; nothing is written then.
                    if (resultDoc != null)
                    {
                        hsw.WriteXmlHeader();

                        //*output xml
                        hsw.Write(resultDoc);
                        resultDoc = null;
                    }
                    return;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds the XML for info?: an info root with device and channels attributes, and one item
        /// child carrying channel and name when the output number is known. An unknown number gives
        /// the root element alone.
        /// </summary>
        private XmlDocument getOutputInfoXml(int outputNr)
        {
            Event.AbstractItemRegister changedInputOutput = virtualDevice.GetOutputByNumber(outputNr);
            //*xml builder
            XmlDocument xmlDoc = new XmlDocument();

            // channels counts the entries in OutputRegisterList, not ChannelCount, which the HTML
            // pages show.
            XmlElement rootElement = xmlDoc.CreateElement("info");
            rootElement.SetAttribute("device", virtualDevice.DeviceName);
            rootElement.SetAttribute("channels", virtualDevice.OutputRegisterList.Count.ToString());

            //*input xml
            if (changedInputOutput != null)
            {
                // Present only for a known output, so clients can tell a known channel from an
                // unknown one by whether item is there.
                XmlElement CvElement = xmlDoc.CreateElement("item");
                CvElement.SetAttribute("channel", changedInputOutput.OutputAddress.ToString());
                CvElement.SetAttribute("name", changedInputOutput.OutputName.ToString());
                rootElement.AppendChild(CvElement);
            }
            xmlDoc.AppendChild(rootElement);
            return xmlDoc;
        }

        /// <summary>
        /// Create a xml document with the status of the outputs
        /// </summary>
        /// <param name="changedList">Outputs to include</param>
        /// <param name="includeImage">Include the icon of each output</param>
        /// <returns>XML document with the up to date information; status, nr of outPuts and the actual status</returns>
        private XmlDocument createNewData(List<Event.AbstractItemRegister> changedList, bool includeImage)
        {
            //*xml builder
            XmlDocument xmlDoc = new XmlDocument();

            // One output element per register in the list, in list order; an empty list gives an
            // empty OutputList root.
            XmlElement rootElement = xmlDoc.CreateElement("OutputList");

            foreach (Event.AbstractItemRegister changedInputOutput in changedList)
            {
                XmlElement CvElement = xmlDoc.CreateElement("output");
                CvElement.SetAttribute("id", changedInputOutput.OutputAddress.ToString());
                CvElement.SetAttribute("channel", "CH: " + changedInputOutput.OutputAddress.ToString());
                CvElement.SetAttribute("name", changedInputOutput.OutputName.ToString());
                if (includeImage)
                {
                    // The icon attribute carries ready-made img markup with the PNG as a base64
                    // data URI. The activated image is chosen when IsActiveState is 1 and the
                    // normal one otherwise. Only included for getfullstatus.
                    string imagestate = (changedInputOutput.IsActiveState == 1
                        ? "<img src=\"data:image/png;base64," + changedInputOutput.IconSet.ImageActivatedBase64 + "\"/> "
                        : "<img src=\"data:image/png;base64," + changedInputOutput.IconSet.ImageNormalBase64 + "\"/> "
                        );
                    CvElement.SetAttribute("icon", imagestate);
                }
                CvElement.SetAttribute("activestring", changedInputOutput.IsActiveStateString);
                CvElement.SetAttribute("activestate", changedInputOutput.IsActiveState.ToString());
                CvElement.SetAttribute("iscounter", (changedInputOutput.IsCounter) ? "1" : "0");
                if (changedInputOutput.IsCounter)
                {
                    CvElement.SetAttribute("countervalue", changedInputOutput.CounterValue.ToString());

                    // Builds the counter's activation rule as text. For example rule
                    // GreaterThenOrEqual with Triggervalue 5 gives "Active when >= 5". A rule
                    // matching none of the four cases gives "Active when " followed directly by
                    // the value.
                    string ruleString = "Active when ";
                    if (changedInputOutput.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.Equals)
                    {
                        ruleString += "==";
                    }
                    else if (changedInputOutput.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual)
                    {
                        ruleString += "!=";
                    }
                    else if (changedInputOutput.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.GreaterThenOrEqual)
                    {
                        ruleString += ">=";
                    }
                    else if (changedInputOutput.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.LessThanOrEqual)
                    {
                        ruleString += "<=";
                    }
                    CvElement.SetAttribute("rulestring", ruleString + " " + changedInputOutput.CounterRuleObject.Triggervalue.ToString());
                }
                else
                {
                    // Non-counters still get empty countervalue and rulestring attributes, so
                    // every output element has the same set of attributes (apart from icon).
                    CvElement.SetAttribute("countervalue", "");
                    CvElement.SetAttribute("rulestring", "");
                }

                rootElement.AppendChild(CvElement);
            }

            xmlDoc.AppendChild(rootElement);
            return xmlDoc;
        }

        /// <summary>
        /// Will send back ok to caller
        /// </summary>
        /// <param name="isAllowed">Whether the action was allowed</param>
        private void sendBackOKToReceiver(bool isAllowed)
        {
            // Action replies are a tiny HTML document whose body is only OK or NOK Restricted
            // access. The caller's boolean is the only input, so a missing output and a denied
            // permission look the same to the client.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head></head>");
            sb.AppendLine("<body>");
            if (isAllowed)
            {
                // Append with no newline, so the text is followed directly by the closing body tag
                // on the same line.
                sb.Append("OK");
            }
            else
            {
                sb.Append("NOK Restricted access");
            }
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");


            try
            {
                // Write failures are swallowed; the connection is closed afterwards in
                // handleCommandCommunication either way.
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteHTMLHeader();
                    hsw.Write(sb.ToString());
                }
            }
            catch (Exception)
            {
            }

            return;
        }

        #endregion Private methods : Communication Webpage Tools

        #region Private methods : Mobile webpage

        /// <summary>
        /// Open the mobile page
        /// </summary>
        private void getMobilePage()
        {
            // Writes an HTML header and the mobile page. Any exception while writing is swallowed,
            // leaving a partial or empty response.
            try
            {
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteHTMLHeader();
                    hsw.Write(this.createMobilePage());
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Private methods : Mobile webpage

        #region Private methods : Main webpage

        private void getMainPage()
        {
            try
            {
                // Same pattern as getMobilePage, for the main page that lists every output the
                // user may see.
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteHTMLHeader();
                    hsw.Write(this.createMainPage());
                }
            }
            catch (Exception)
            {
            }
        }

        private void getPageOfOutput(int output)
        {
            try
            {
                // Page for one channel, reached from the channel links of the main table via
                // output?channel=N.
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteHTMLHeader();
                    hsw.Write(this.createOutputPage(output));
                }
            }
            catch (Exception)
            {
            }
        }

        private void getPage2OfOutput(int output,bool useControl)
        {
            try
            {
                // Large single-output view. useControl is true for output_big_control? and false
                // for output_big_show?, which hides the buttons with CSS.
                using (HTTPStreamWriter hsw = new HTTPStreamWriter(networkStream))
                {
                    hsw.WriteHTMLHeader();
                    hsw.Write(this.createOutputPage2(output,useControl));
                }
            }
            catch (Exception)
            {
            }
        }

        private string createMobilePage()
        {
            // Templates mark the place for generated content with the literal placeholder
            // </CONTENT/>. The body is built first, and the table HTML is then put in its place.
            return createMobileBody(0).Replace("</CONTENT/>", createMobileContent());
        }

        private string createMainPage()
        {
            // Same assembly as the mobile page, using the smart_web.html template and the main
            // table.
            return createMainBody(0).Replace("</CONTENT/>", createMainContent());
        }

        private string createOutputPage(int output)
        {
            return createOutputBody(0, output).Replace("</CONTENT/>", createOutputContent(output));
        }

        private string createOutputPage2(int output, bool useControl)
        {
            // The body's extra CSS and the table's control div work together: the div#control rule
            // in the head hides the div that createOutputTable2 wraps around the buttons.
            return createOutputBody2(0, output, useControl).Replace("</CONTENT/>", createOutputContent2(output));
        }

        /// <summary>
        /// Reads a template from webresources through SafeGetFilePath. A missing or unreadable file
        /// yields an empty string, so the placeholder replacements that follow run on empty text
        /// and the page is blank.
        /// </summary>
        private string getBaseHtmlFromResource(string filename)
        {
            string str = "";
            try
            {
                string safePath = SafeGetFilePath(filename);
                if (safePath != null)
                {
                    using (FileStream fs = File.OpenRead(safePath))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            str = sr.ReadToEnd();
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            return str;
        }

        private string createMobileBody(Int32 refresh)
        {
            // Fills the template placeholders: the user name (HTML-encoded), -1 for the output
            // address, and a fresh session key from GenerateSecureRandom. The getstatus handlers
            // read a parameter named random as the session key for polling.
            string str = getBaseHtmlFromResource("smart_mobile.html")
                .Replace("</USER/>", HttpUtility.HtmlEncode("User: \r\n" + _UserName))
                .Replace("</OUTPUTADDRESS/>", "-1")
                .Replace("</RANDOM/>", GenerateSecureRandom().ToString());

            StringBuilder head = new StringBuilder();

            //*Refresh the page
            if (refresh > 0)
            {
                // Adds a meta refresh only when refresh is positive. All callers pass 0, so no
                // refresh tag is added.
                head.AppendLine(string.Format("<meta http-equiv=\"refresh\" content=\"{0}\">", refresh));
            }

            // The menu, title and search bar placeholders are always emptied, and the header
            // section gets only the optional refresh tag.
            return str.Replace("</HEADERSECTION/>", head.ToString())
                        .Replace("</MENUITEMS/>", "")
                        .Replace("</TITLE/>", "")
                        .Replace("</SEARCHBAR/>", "");
        }

        private string createMainBody(Int32 refresh)
        {
            // Same steps as createMobileBody with the smart_web.html template, so main and output
            // pages share one layout and each load gets a new session key.
            string str = getBaseHtmlFromResource("smart_web.html")
                .Replace("</USER/>", HttpUtility.HtmlEncode("User: \r\n" + _UserName))
                .Replace("</OUTPUTADDRESS/>", "-1")
                .Replace("</RANDOM/>", GenerateSecureRandom().ToString());

            StringBuilder head = new StringBuilder();

            //*Refresh the page
            if (refresh > 0)
            {
                head.AppendLine(string.Format("<meta http-equiv=\"refresh\" content=\"{0}\">", refresh));
            }

            return str.Replace("</HEADERSECTION/>", head.ToString())
                        .Replace("</MENUITEMS/>", "")
                        .Replace("</TITLE/>", "")
                        .Replace("</SEARCHBAR/>", "");
        }

        private string createOutputBody(Int32 refresh, Int32 output)
        {
            // Built like createMainBody: the output address placeholder is filled with -1 here as
            // well.
            string str = getBaseHtmlFromResource("smart_web.html")
                .Replace("</USER/>", HttpUtility.HtmlEncode("User: \r\n" + _UserName))
                .Replace("</OUTPUTADDRESS/>", "-1")
                .Replace("</RANDOM/>", GenerateSecureRandom().ToString());

            StringBuilder head = new StringBuilder();

            //*Refresh the page
            if (refresh > 0)
            {
                head.AppendLine(string.Format("<meta http-equiv=\"refresh\" content=\"{0}\">", refresh));
            }

            return str.Replace("</HEADERSECTION/>", head.ToString())
                        .Replace("</MENUITEMS/>", "")
                        .Replace("</TITLE/>", "")
                        .Replace("</SEARCHBAR/>", "");
        }

        private string createOutputBody2(Int32 refresh, Int32 output, bool useControl)
        {
            // Same base as createOutputBody; the extra head styles below turn it into the large
            // single-output view.
            string str = getBaseHtmlFromResource("smart_web.html")
                .Replace("</USER/>", HttpUtility.HtmlEncode("User: \r\n" + _UserName))
                .Replace("</OUTPUTADDRESS/>", "-1")
                .Replace("</RANDOM/>", GenerateSecureRandom().ToString());

            StringBuilder head = new StringBuilder();

            //*Refresh the page
            if (refresh > 0)
            {
                head.AppendLine(string.Format("<meta http-equiv=\"refresh\" content=\"{0}\">", refresh));
            }

            // Hides the template's header and footer elements so the view shows only the output.
            head.Append("<style type=\"text/css\" >");
            head.Append("header#header { display: none; }");
            head.Append("footer#footer { display: none; }");
            // In show mode the control div is hidden too, so the buttons are still in the HTML but
            // not displayed.
            if (!useControl)
            {
                head.Append("div#control { display: none; }");
            }
            head.Append("</style>");


            return str.Replace("</HEADERSECTION/>", head.ToString())
                        .Replace("</MENUITEMS/>", "")
                        .Replace("</TITLE/>", "")
                        .Replace("</SEARCHBAR/>", "");
        }

        /// <summary>
        /// Create the content
        /// </summary>
        /// <returns>
        /// Mobile content table
        /// </returns>
        private string createMobileContent()
        {
            // Any exception while building the table becomes the page content as plain text in
            // place of the table.
            try
            {
                return createMobileTable();
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Create the content
        /// </summary>
        /// <returns>
        /// Main content table
        /// </returns>
        private string createMainContent()
        {
            // Same fallback as createMobileContent: an error message replaces the main table.
            try
            {
                return createMainTable();
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Create the content
        /// </summary>
        /// <param name="output">output nr</param>
        /// <returns>
        /// Output content table
        /// </returns>
        private string createOutputContent(int output)
        {
            // Same fallback for the single-output table.
            try
            {
                return createOutputTable(output);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Create the content
        /// </summary>
        /// <returns>
        /// Output content table 2
        /// </returns>
        private string createOutputContent2(int output)
        {
            // Same fallback for the large single-output view.
            try
            {
                return createOutputTable2(output);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Create a table with the current status
        /// </summary>
        /// <returns>Table with the current status</returns>
        private string createMobileTable()
        {
            // Builds the mobile table: a title row with the device name and a response div, then
            // one row per output the user may read. Each row has channel, name, an icon and, when
            // the user holds both on and off rights, a toggle switch. Outputs whose item is
            // missing or whose GENERIC_READ check throws get no row at all.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<table id=\"title\" style=\"border:none; width:100%;\"><tr>");
            sb.AppendLine("<td align=\"left\" style=\"border: none\">");
            sb.AppendLine("<h1>" + HttpUtility.HtmlEncode("Virtual Device:  " + this.virtualDevice.DeviceName) + "</h1></td>");
            sb.AppendLine("<td align=\"right\" style=\"border: none\">");
            sb.AppendLine("<div class=\"user\" align=\"right\" id=\"response\"></div>&nbsp;&nbsp;&nbsp;</td></tr></table>");

            sb.AppendLine("<table id=\"outputlisttable\" style=\"border:none; width:100%;\">");
            sb.AppendLine("<tbody style=\"border:none\"><tr>");
            sb.AppendLine("<th width=\"8%\" class=\"notebig\">CH:</th>" +
                "<th width=\"35%\" class=\"notebig\">Name:</th>");
            sb.AppendLine("<th width=\"25%\"> </th>" +
                "<th width=\"25%\" class=\"notebig\"></th></tr>");

            // Are we allowed to trigger this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                // Same shared SID cache as the action handlers; the SID is resolved once per
                // table, not once per output.
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

            // Rows follow the order of the device's OutputRegisterList.
            foreach (Event.AbstractItemRegister ai in virtualDevice.OutputRegisterList)
            {
                Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(ai.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                bool moderatorAccess = false;
                bool userActivateAccess = false;
                bool userDeactivateAccess = false;
                if (aiItem != null)
                {
                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                    }
                    catch
                    {
                        // No read right means the output is left out entirely, not shown as
                        // restricted.
                        continue;
                    }

                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEDEFAULTITEM", userSID);
                        moderatorAccess = true;
                    }
                    catch
                    {
                    }

                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEITEM", userSID);
                        userActivateAccess = true;
                    }
                    catch
                    {
                    }
                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "DEACTIVATEITEM", userSID);
                        userDeactivateAccess = true;
                    }
                    catch
                    {
                    }

                    sb.AppendLine(string.Format("<tr id=\"{0}\">", ai.OutputAddress));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                        "<div id=\"channel_{0}\" class=\"btnlink\">CH: {1}</div></td>", ai.OutputAddress, ai.OutputAddress));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                        "<div id=\"name_{0}\" class=\"mobtext\">{1}</div></td>", ai.OutputAddress, ai.OutputName));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"center\" style=\"border: none\"><div id=\"icon_{0}\">", ai.OutputAddress));

                    // An active output shows its activated icon with no click action. An inactive
                    // one is clickable only with ACTIVATEDEFAULTITEM, and then sends trigger?out=N
                    // into the response div.
                    if (ai.IsActiveState == 1)
                    {
                        sb.AppendLine("<input type=\"image\" class=\"imgbig\" src=\"data:image/png;base64," + ai.IconSet.ImageActivatedBase64 + "\"/>");
                    }
                    else if(moderatorAccess){
                        sb.AppendLine(string.Format("<input type=\"image\" class=\"imgbig\" src=\"data:image/png;base64,{0}\" onclick=\"javascript:doEvent('trigger?out={1}','response')\" /> ", ai.IconSet.ImageNormalBase64, ai.OutputAddress));
                    }
                    else
                    {
                        sb.AppendLine("<input type=\"image\" class=\"imgbig\" src=\"data:image/png;base64," + ai.IconSet.ImageNormalBase64 + "\"/>");
                    }

                    sb.AppendLine("</div></td>");
                    sb.AppendLine("<td valign=\"center\" align=\"center\" style=\"border: none\">");

                    // The switch needs both rights, so a user who may only switch on or only
                    // switch off sees no switch.
                    if (userActivateAccess && userDeactivateAccess)
                    {
                        sb.AppendLine(string.Format("<div id=\"activatebutton_{0}\" class=\"btnlink\"><label class=\"switch\">", ai.OutputAddress));
                        // IsActiveState 0 renders an unchecked box that sends activate?out=N. Any
                        // other state renders a checked box that sends deactivate?out=N, so a
                        // click always asks for the opposite state.
                        if (ai.IsActiveState == 0)
                        {
                            // Create a ON button to activate the item
                            sb.AppendLine(string.Format("<input type=\"checkbox\" onclick=\"javascript:doEvent('activate?out={0}','response')\" >",
                                ai.OutputAddress
                                ));
                        }
                        else
                        {
                            // Create a OFF button if activated before
                            sb.AppendLine(string.Format("<input type=\"checkbox\" checked onclick=\"javascript:doEvent('deactivate?out={0}','response')\" >",
                                ai.OutputAddress
                                ));
                        }
                        sb.AppendLine("<span class=\"slider round\"></span></label></div>");
                    }

                    sb.AppendLine("</td></tr>");
                }
            }
            sb.AppendLine("</tbody></table>");
            return sb.ToString();
        }

        /// <summary>
        /// Create a table with the current status
        /// </summary>
        /// <returns>Table with the current status</returns>
        private string createMainTable()
        {
            // Builds the main table: device name, the configured ChannelCount, a response div, and
            // one nine-cell row per output the user may read. Each row has a channel link to the
            // output page, name, icon, state text, then activate, deactivate and reset cells plus
            // counter and rule cells. For non-counters the last three cells are empty
            // placeholders.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<table id=\"title\" style=\"border:none; width:100%;\"><tr>");
            sb.AppendLine("<td align=\"left\" style=\"border: none\"><h1>" + HttpUtility.HtmlEncode("Virtual Output Device:  " + this.virtualDevice.DeviceName) + "</h1></td><td></td></tr>");
            // ChannelCount is the configured number of channels; the rows below come from
            // OutputRegisterList, and the two counts are not compared.
            sb.AppendLine("<tr><td align=\"left\" style=\"border: none\"><h3><br/>"+HttpUtility.HtmlEncode("Configured channels on this device: " + virtualDevice.ChannelCount.ToString())+ "</h3><br/><br/></td>");
            sb.AppendLine("<td align=\"right\" style=\"border: none\"><div class=\"user\" align=\"right\" id=\"response\"></div>&nbsp;&nbsp;&nbsp;</td></tr></table>");

            sb.AppendLine("<table id=\"outputlisttable\" style=\"border:none; width:100%;\">");
            // Nine header cells in total (Channel, Name, icon, State and five more), matching the
            // nine cells that each output row appends in both the counter and non-counter
            // branches.
            sb.AppendLine("<tbody style=\"border:none\"><tr><th width=\"8%\">Channel:</th>" +
                "<th width=\"20%\">Name:</th>" +
                "<th width=\"15%\"> </th>");
            sb.AppendLine("<th width=\"15%\">State:</th>" +
                "<th> </th>" +
                "<th> </th>" +
                "<th> </th>" +
                "<th></th>" +
                "<th width=\"20%\"></th></tr>");
            // Are we allowed to trigger this output?
            if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
            {
                AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
            }
            string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

            // Per output: find its item, require GENERIC_READ, then test ACTIVATEITEM and
            // DEACTIVATEITEM separately to decide which buttons to draw.
            foreach (Event.AbstractItemRegister ai in this.virtualDevice.OutputRegisterList)
            {
                Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(ai.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                bool activateAccess = false;
                bool deactivateAccess = false;
                if (aiItem != null)
                {
                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                    }
                    catch
                    {
                        // Outputs without read rights are skipped; outputs whose item is missing
                        // also get no row, because all row output is inside the item check.
                        continue;
                    }

                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEITEM", userSID);
                        activateAccess = true;
                    }
                    catch
                    {
                    }
                    try
                    {
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "DEACTIVATEITEM", userSID);
                        deactivateAccess = true;
                    }
                    catch
                    {
                    }

                    sb.AppendLine(string.Format("<tr id=\"{0}\">", ai.OutputAddress));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                        "<div id=\"channel_{0}\" class=\"btnlink\"><a class=\"active\" href=\"output?channel={1}\">CH: {2}</a></div></td>", 
                        ai.OutputAddress, 
                        ai.OutputAddress,
                        ai.OutputAddress));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                        "<div id=\"name_{0}\">{1}</div></td>", 
                        ai.OutputAddress, 
                        ai.OutputName));
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"center\" width=\"15%\" style=\"border: none\"><div id=\"icon_{0}\">", ai.OutputAddress));

                    if (ai.IsActiveState == 1)
                    {
                        sb.AppendLine("<img width=\"64px\" src=\"data:image/png;base64," + ai.IconSet.ImageActivatedBase64 + "\"/> ");
                    }
                    else
                    {
                        sb.AppendLine("<img width=\"64px\" src=\"data:image/png;base64," + ai.IconSet.ImageNormalBase64 + "\"/> ");
                    }

                    sb.AppendLine("</div></td>");
                    sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" width=\"15%\" style=\"border: none\">" +
                        "<div id=\"activestring_{0}\">{1}</div></td>", ai.OutputAddress, ai.IsActiveStateString));

                    // Counters reuse activate and deactivate as Count up and Count down, so the
                    // same handlers and permission checks apply.
                    if (ai.IsCounter)
                    {
                        sb.AppendLine("<td valign=\"center\" align=\"center\" style=\"border: none\">");
                        if (activateAccess)
                        {
                            sb.AppendLine(string.Format("<div id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('activate?out={1}','response')\" /> Count up</button></div>",
                                ai.OutputAddress,
                                ai.OutputAddress));
                        }
                        sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                        if (deactivateAccess)
                        {
                            sb.AppendLine(string.Format("<div id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('deactivate?out={1}','response')\" /> Count down</button></div>",
                                ai.OutputAddress,
                                ai.OutputAddress));
                        }
                        sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                        // The reset button is drawn for every counter; whether it takes effect is
                        // decided by resetOutput, which requires GENERIC_READ.
                        sb.AppendLine(string.Format("<div id=\"resetbutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('reset?out={1}','response')\" /> Reset</button></div>",
                            ai.OutputAddress,
                            ai.OutputAddress));
                        sb.AppendLine("</td><td valign=\"center\" align=\"left\" style=\"border: none\">");
                        sb.AppendLine(string.Format("<div id=\"counter_{0}\">{1}</div></td>", ai.OutputAddress, ai.CounterValue));

                        // Same rule text as in createNewData, but HTML-encoded here because it
                        // goes into markup and contains characters such as > and <.
                        string ruleString = "Active when ";
                        if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.Equals)
                        {
                            ruleString += "==";
                        }
                        else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual)
                        {
                            ruleString += "!=";
                        }
                        else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.GreaterThenOrEqual)
                        {
                            ruleString += ">=";
                        }
                        else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.LessThanOrEqual)
                        {
                            ruleString += "<=";
                        }
                        sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"rule_{0}\">{1}</div></td>", 
                            ai.OutputAddress, 
                            HttpUtility.HtmlEncode(ruleString + " " + ai.CounterRuleObject.Triggervalue.ToString())));
                    }
                    else
                    {
                        sb.AppendLine("<td valign=\"center\" align=\"center\" style=\"border: none\">");
                        // The activate button is styled active only when the output is not active,
                        // and the deactivate button below the other way round. For example an
                        // active output has an inactive Activate button and an active Deactivate
                        // button.
                        string act = (ai.IsActiveState == 1 ? "inactive" : "active");
                        if (activateAccess)
                        {
                            sb.AppendLine(string.Format("<div id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('activate?out={2}','response')\" /> Activate</button></div>",
                                ai.OutputAddress,
                                act,
                                ai.OutputAddress));
                        }
                        sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                        // Reversed from the activate button, so exactly one of the two buttons
                        // carries the active class.
                        act = (ai.IsActiveState == 1 ? "active" : "inactive");
                        if (deactivateAccess)
                        {
                            sb.AppendLine(string.Format("<div id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('deactivate?out={2}','response')\" /> Deactivate</button></div>",
                                ai.OutputAddress,
                                act,
                                ai.OutputAddress));
                        }
                        sb.AppendLine("</td>");
                        // Empty cells with the same ids as in counter rows keep the row at nine
                        // cells and give every output the same set of element ids.
                        sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"resetbutton_{0}\"> </div></td>", ai.OutputAddress));
                        sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"counter_{0}\"> </div></td>", ai.OutputAddress));
                        sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"rule_{0}\"> </div></td>", ai.OutputAddress));
                    }

                    sb.AppendLine("</tr>");
                }
            }
            sb.AppendLine("</tbody></table>");
            return sb.ToString();
        }

        /// <summary>
        /// Create a table with the current status
        /// </summary>
        /// <param name="outputNumber">Output to show</param>
        /// <returns>Table with the current status</returns>
        private string createOutputTable(Int32 outputNumber)
        {
            // Builds the table for one channel number. The title links back to ./, and each
            // matching output gets a row with links to the big control and big show views plus the
            // same state and button cells as the main table. A matching output without read rights
            // gets a Restricted Access row instead. An unknown number leaves only the header row.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<table id=\"title\" style=\"border:none; width:100%;\"><tr>");
            sb.AppendLine("<td align=\"left\" style=\"border: none\"><a href=\"./\"><h1>"+HttpUtility.HtmlEncode("Virtual Output Device:  " + this.virtualDevice.DeviceName) + "</h1></a></td><td></td></tr>");
            sb.AppendLine("<tr><td align=\"left\" style=\"border: none\"><h3><br/>" + HttpUtility.HtmlEncode("Configured channels on this device: " + virtualDevice.ChannelCount.ToString()) + "</h3><br/><br/></td>");
            sb.AppendLine("<td align=\"right\" style=\"border: none\"><div class=\"user\" align=\"right\" id=\"response\"></div>&nbsp;&nbsp;&nbsp;</td></tr></table>");

            sb.AppendLine("<table id=\"outputlisttable\" style=\"border:none; width:100%;\"><tbody style=\"border:none\"><tr>");
            // Ten header cells: two link columns take the place of the main table's channel
            // column.
            sb.AppendLine("<th></th>" +
               "<th></th>" +
               "<th width=\"20%\">Name:</th>" +
               "<th width=\"15%\"> </th>" +
               "<th width=\"15%\">State:</th>" +
               "<th> </th>" +
               "<th> </th>" +
               "<th> </th>" +
               "<th></th>" +
               "<th width=\"20%\"></th></tr>");

            foreach (Event.AbstractItemRegister ai in this.virtualDevice.OutputRegisterList)
            {
                // Every output with this address is rendered, since the loop does not stop after
                // the first match.
                if (ai.OutputAddress == outputNumber)
                {

                    // Are we allowed to trigger this output?
                    if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
                    {
                        AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
                    }

                    string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

                    Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(ai.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                    bool activateAccess = false;
                    bool deactivateAccess = false;
                    bool genericAccess = false;
                    // When the item is missing, nothing is written for this output except the
                    // closing row tag appended below.
                    if (aiItem != null)
                    {
                        try
                        {
                            VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                            genericAccess = true;
                        }
                        catch
                        {
                        }

                        // Unlike the main table, a failed read check here still writes a row,
                        // which names the channel as restricted.
                        if (genericAccess)
                        {
                            try
                            {
                                VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEITEM", userSID);
                                activateAccess = true;
                            }
                            catch
                            {
                            }
                            try
                            {
                                VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "DEACTIVATEITEM", userSID);
                                deactivateAccess = true;
                            }
                            catch
                            {
                            }

                            sb.AppendLine(string.Format("<tr id=\"{0}\">", ai.OutputAddress));
                            // Both links carry channel=N, which the action dispatcher reads as the
                            // output number for output_big_control? and output_big_show?.
                            sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                                "<div id=\"ch_control_{0}\" class=\"btnlink\"><a class=\"active\" href=\"output_big_control?channel={1}\">Control CH: {2}</a></div></td>",
                                ai.OutputAddress,
                                ai.OutputAddress,
                                ai.OutputAddress));
                            sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                                "<div id=\"ch_show_{0}\" class=\"btnlink\"><a class=\"active\" href=\"output_big_show?channel={1}\">Show CH: {2}</a></div></td>",
                                ai.OutputAddress,
                                ai.OutputAddress,
                                ai.OutputAddress));
                            sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\">" +
                                "<div id=\"name_{0}\">{1}</div></td>",
                                ai.OutputAddress,
                                ai.OutputName));
                            sb.AppendLine(string.Format("<td valign=\"center\" align=\"center\" width=\"15%\" style=\"border: none\"><div id=\"icon_{0}\">", ai.OutputAddress));

                            if (ai.IsActiveState == 1)
                            {
                                sb.AppendLine("<img width=\"64px\" src=\"data:image/png;base64," + ai.IconSet.ImageActivatedBase64 + "\"/> ");
                            }
                            else
                            {
                                sb.AppendLine("<img width=\"64px\" src=\"data:image/png;base64," + ai.IconSet.ImageNormalBase64 + "\"/> ");
                            }

                            sb.AppendLine("</div></td>");
                            sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" width=\"15%\" style=\"border: none\">" +
                                "<div id=\"activestring_{0}\">{1}</div></td>",
                                ai.OutputAddress,
                                ai.IsActiveStateString));

                            // The counter and non-counter branches below match the main table's
                            // cells, so a row has the same ids and meaning in both views.
                            if (ai.IsCounter)
                            {
                                sb.AppendLine("<td valign=\"center\" align=\"center\" style=\"border: none\">");
                                if (activateAccess)
                                {
                                    sb.AppendLine(string.Format("<div id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('activate?out={1}','response')\" /> Count up</button></div>",
                                        ai.OutputAddress,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                                if (deactivateAccess)
                                {
                                    sb.AppendLine(string.Format("<div id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('deactivate?out={1}','response')\" /> Count down</button></div>",
                                        ai.OutputAddress,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                                sb.AppendLine(string.Format("<div id=\"resetbutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('reset?out={1}','response')\" /> Reset</button></div>",
                                    ai.OutputAddress,
                                    ai.OutputAddress));
                                sb.AppendLine("</td><td valign=\"center\" align=\"left\" style=\"border: none\">");
                                sb.AppendLine(string.Format("<div id=\"counter_{0}\">{1}</div></td>", ai.OutputAddress, ai.CounterValue));

                                string ruleString = "Active when ";
                                if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.Equals)
                                {
                                    ruleString += "==";
                                }
                                else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.NotEqual)
                                {
                                    ruleString += "!=";
                                }
                                else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.GreaterThenOrEqual)
                                {
                                    ruleString += ">=";
                                }
                                else if (ai.CounterRuleObject.TriggerRule == (int)Event.AI_Action_Counter_EventsAction.TriggerRuleTypes.LessThanOrEqual)
                                {
                                    ruleString += "<=";
                                }
                                sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"rule_{0}\">{1}</div></td>",
                                    ai.OutputAddress,
                                    HttpUtility.HtmlEncode(ruleString + " " + ai.CounterRuleObject.Triggervalue.ToString())));
                            }
                            else
                            {
                                sb.AppendLine("<td valign=\"center\" align=\"center\" style=\"border: none\">");
                                string act = (ai.IsActiveState == 1 ? "inactive" : "active");
                                if (activateAccess)
                                {
                                    sb.AppendLine(string.Format("<div id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('activate?out={2}','response')\" /> Activate</button></div>",
                                        ai.OutputAddress,
                                        act,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine("</td><td valign=\"center\" align=\"center\" style=\"border: none\">");
                                act = (ai.IsActiveState == 1 ? "active" : "inactive");
                                if (deactivateAccess)
                                {
                                    sb.AppendLine(string.Format("<div id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('deactivate?out={2}','response')\" /> Deactivate</button></div>",
                                        ai.OutputAddress,
                                        act,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine("</td>");
                                sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"resetbutton_{0}\"> </div></td>", ai.OutputAddress));
                                sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"counter_{0}\"> </div></td>", ai.OutputAddress));
                                sb.AppendLine(string.Format("<td valign=\"center\" align=\"left\" style=\"border: none\"><div id=\"rule_{0}\"> </div></td>", ai.OutputAddress));
                            }
                        }
                        else
                        {
                            // Uses the requested number for the row id and text, which equals
                            // ai.OutputAddress inside this branch.
                            sb.AppendLine(string.Format("<tr id=\"{0}\"><td valign=\"center\" align=\"left\" style=\"border: none\">Restricted Access to item channel {1}</td>", outputNumber, outputNumber));
                        }
                    }

                    // Closes the row for each match, including the restricted row and the case
                    // where the item was missing.
                    sb.AppendLine("</tr>");
                }
            }

            sb.AppendLine("</tbody></table>");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the large single-output view as centered divs with no table. The first output
        /// with the given address gets its name, icon, and either a big counter with Count up,
        /// Count down and Reset, or Activate and Deactivate buttons. The buttons sit inside
        /// div#control so show mode can hide them. It returns an empty string when no output
        /// matches.
        /// </summary>
        private string createOutputTable2(Int32 outputNumber)
        {
            StringBuilder sb = new StringBuilder();

            foreach (Event.AbstractItemRegister ai in this.virtualDevice.OutputRegisterList)
            {
                // Only the first output with this address is rendered; the break at the end stops
                // the search.
                if (ai.OutputAddress == outputNumber)
                {
                    // Are we allowed to trigger this output?
                    if (!AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.ContainsKey(this._UserName))
                    {
                        AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary.Add(this._UserName, getSIDOfCurrentUser());
                    }

                    string userSID = AbstractItemDeviceConfiguration.Instance().UserToSID_Dictionary[this._UserName];

                    Item aiItem = VideoOS.Platform.Configuration.Instance.GetItem(ai.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                    bool activateAccess = false;
                    bool deactivateAccess = false;
                    bool genericAccess = false;
                    if (aiItem != null)
                    {
                        try
                        {
                            VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "GENERIC_READ", userSID);
                            genericAccess = true;
                        }
                        catch
                        {
                        }

                        if (genericAccess)
                        {
                            try
                            {
                                VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "ACTIVATEITEM", userSID);
                                activateAccess = true;
                            }
                            catch
                            {
                            }
                            try
                            {
                                VideoOS.Platform.Util.SecurityAccess.CheckPermission(aiItem, "DEACTIVATEITEM", userSID);
                                deactivateAccess = true;
                            }
                            catch
                            {
                            }

                            // Opens the outer centered div, which is closed by the response div
                            // line appended after the branch.
                            sb.AppendLine("<div align=\"center\"><br/><br/>");

                            sb.AppendLine(string.Format("<div class=\"bigname\" align=\"center\" id=\"name_{0}\">{1}</div><br/>",
                                ai.OutputAddress,
                                ai.OutputName));
                            sb.AppendLine(string.Format("<div align=\"center\" id=\"icon_{0}\">", ai.OutputAddress));

                            if (ai.IsActiveState == 1)
                            {
                                sb.AppendLine("<img src=\"data:image/png;base64," + ai.IconSet.ImageActivatedBase64 + "\"/> ");
                            }
                            else
                            {
                                sb.AppendLine("<img src=\"data:image/png;base64," + ai.IconSet.ImageNormalBase64 + "\"/> ");
                            }

                            sb.AppendLine("</div>");

                            // Counter outputs show the value in a large div. The Reset button is
                            // always added, while Count up and Count down depend on ACTIVATEITEM
                            // and DEACTIVATEITEM.
                            if (ai.IsCounter)
                            {
                                sb.AppendLine(string.Format("<div class=\"bigcounter\" align=\"center\" id=\"counter_{0}\">{1}</div><br/><br/>",
                                    ai.OutputAddress,
                                    ai.CounterValue));

                                sb.AppendLine("<div id=\"control\">");
                                if (activateAccess)
                                {
                                    sb.AppendLine(string.Format("<div align=\"center\" id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('activate?out={1}','response')\" /> Count up</button></div>",
                                        ai.OutputAddress,
                                        ai.OutputAddress));
                                }
                                if (deactivateAccess)
                                {
                                    sb.AppendLine(string.Format("<div align=\"center\" id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('deactivate?out={1}','response')\" /> Count down</button></div>",
                                        ai.OutputAddress,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine(string.Format("<div align=\"center\" id=\"resetbutton_{0}\" class=\"btnlink\"><button class=\"active\" onclick=\"javascript:doEvent('reset?out={1}','response')\" /> Reset</button></div>",
                                   ai.OutputAddress,
                                   ai.OutputAddress));
                                sb.AppendLine("</div>");
                            }
                            else
                            {
                                // An empty counter div still gives non-counters a counter_N
                                // element, as in the other views.
                                sb.AppendLine(string.Format("<div align=\"center\" id=\"counter_{0}\"> </div>", ai.OutputAddress));

                                string act = (ai.IsActiveState == 1 ? "inactive" : "active");
                                sb.AppendLine("<div id=\"control\">");
                                if (activateAccess)
                                {
                                    sb.AppendLine(string.Format("<div align=\"center\" id=\"activatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('activate?out={2}','response')\" /> Activate</button></div>",
                                        ai.OutputAddress,
                                        act,
                                        ai.OutputAddress));
                                }
                                act = (ai.IsActiveState == 1 ? "active" : "inactive");
                                if (deactivateAccess)
                                {
                                    sb.AppendLine(string.Format("<div align=\"center\" id=\"deactivatebutton_{0}\" class=\"btnlink\"><button class=\"{1}\" onclick=\"javascript:doEvent('deactivate?out={2}','response')\" /> Deactivate</button></div>",
                                        ai.OutputAddress,
                                        act,
                                        ai.OutputAddress));
                                }
                                sb.AppendLine("</div>");
                            }
                        }
                        else
                        {
                            // Without read rights only this notice is shown. It still sits inside
                            // the same outer structure, closed by the response div line below.
                            sb.AppendLine(string.Format("<div align=\"center\"><br/><br/>Restricted Access to item channel {0}</div>", outputNumber));
                        }
                    }

                    // The response div receives the replies of the action buttons, and the closing
                    // div ends the outer centered block opened for a readable output.
                    sb.AppendLine("<br/><br/><div class=\"user\" align=\"center\" id=\"response\"></div>&nbsp;&nbsp;&nbsp;</div>");
                    // Stops after the first match, so duplicate addresses show only the first
                    // output.
                    break;
                }
            }

            // Empty when no output has the requested number, so the page template then shows no
            // content.
            return sb.ToString();
        }
        #endregion Private methods : Webpage helpers
    }
}
