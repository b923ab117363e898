/*
 * Sends XML commands to a display and reports every reply, status text or failure message through
 * ResponseEvent. Most sends open a TCP connection, with TLS when the display asks for it; a
 * SmartRC display set to use the controller proxy gets an HTTPS POST instead. The status observer
 * either keeps a TCP subscription open, restarted by a one-shot timer that rearms itself, or
 * registers with a static multiplexer. The multiplexer holds one server-sent-events stream per
 * host, port and user and turns its JSON into the same videowallcommand XML the TCP path yields.
 * The shared IsStopping flag is checked before and inside every loop, so Shutdown or
 * StopMonitorViewObserver can end them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display
{
    /// <summary>
    /// The <see cref="TCPCommunicator"/> class
    /// This class creates the TCP/IP communication with the plugin server to send the XmlCommands
    /// </summary>
    public class TCPCommunicator
    {
        /// <summary>
        /// Supplies addresses, credentials and mode flags for every path, and receives Initialized
        /// = false when a connection or request fails while not stopping.
        /// </summary>
        private readonly X_Display xDisplay;
        /// <summary>
        /// Slots for the most recent command thread and status thread. StartCommandThread fills
        /// them and AbortThreads aborts whatever they still hold.
        /// </summary>
        private Thread senderThreadCmd = null;
        private Thread senderThreadStatus = null;

        /// <summary>
        /// Stop flag shared by the timer callback, the subscription loops, the sender threads and
        /// RaiseResponseFromSse. StopStatusTimer and Shutdown set it, and only
        /// StartMonitorViewObserver clears it again. While it is set, SendCommandAsync returns
        /// without sending anything.
        /// </summary>
        private bool isStopping = false;

        /// <summary>
        /// Raised from background threads: sender threads, the timer thread that runs the
        /// subscription, and the multiplexer's worker thread. Handlers therefore never run on the
        /// caller's thread, and they receive raw display text, synthesized XML, or strings such as
        /// "NOK…", "NOTCONNECTED" and "OK".
        /// </summary>
        public event ResponseEventHandler ResponseEvent;

        /// <summary>
        /// Forces .NET Framework 4.x on Windows 7 to use TLS 1.2 for ALL outgoing HTTPS requests.
        /// Without this, Windows 7's schannel security provider defaults to SSL3/TLS1.0.
        /// </summary>
        static TCPCommunicator()
        {
            // Runs once per process before first use and changes process-wide ServicePointManager
            // settings, so every HttpWebRequest is affected, including the proxy POST and the SSE
            // stream below. The cast works because Tls12 and Tls13 have the same flag values in
            // SslProtocols and SecurityProtocolType.
            System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)(SslProtocols.Tls12 | SslProtocols.Tls13);
            // Added with += inside the static constructor, so the validator is attached to the
            // global callback exactly once per process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += SmartRCTlsValidator.ValidateServerCertificate;
            
            // Increase default connection limit to prevent deadlocks between Controller proxy and CS user's direct Monitor requests
            System.Net.ServicePointManager.DefaultConnectionLimit = 50; 
        }

        /// <summary>
        /// Only stores the display. Nothing connects until StartMonitorViewObserver or one of the
        /// Send methods is called.
        /// </summary>
        public TCPCommunicator(X_Display display)
        {
            xDisplay = display;
        }

        public bool IsStopping
        {
            get
            {
                return isStopping;
            }
            set
            {
                isStopping = value;
            }
        }

        /// <summary>
        /// One-shot timer: created with a 5000 ms due time and an infinite period, then rearmed for
        /// 2000 ms by its own callback, so two callbacks never run at once.
        /// </summary>
        private System.Threading.Timer statusTimer;
        /// <summary>
        /// Thread that currently owns the subscription loop. Both loops exit as soon as this no
        /// longer equals the current thread, and StopStatusTimer clears it to end them.
        /// </summary>
        private volatile Thread subscriptionThread;
        /// <summary>
        /// Latest subscription TcpClient, kept so StopStatusTimer can close it and break a Read
        /// that is blocked for up to the 60 s receive timeout.
        /// </summary>
        private volatile TcpClient subscriptionClient;
        public bool ObserverRunning { get; private set; } = false;

        /// <summary>
        /// Does nothing if the observer is already running. In proxy mode it only registers with
        /// the multiplexer. Otherwise it sends the initialization command first and then starts the
        /// timer, so the first subscription begins about 5 s later.
        /// </summary>
        internal void StartMonitorViewObserver()
        {
            if (!ObserverRunning)
            {
                IsStopping = false;
                ObserverRunning = true;

                // The same two flags are tested again in the timer callback and in both
                // subscription loops. A display switched to proxy mode while running moves to the
                // multiplexer at the next tick.
                if (xDisplay.IsSmartRC && xDisplay.UseControllerProxy)
                {
                    ControllerSseMultiplexer.RegisterMonitor(this);
                }
                else
                {
                    // Send initialization command
                    xDisplay.sendInitializationCommand();
                    // Start timer for sending requests
                    StartStatusTimer();
                }
            }
        }

        /// <summary>
        /// Unregistering is attempted even if this instance was never registered; UnregisterMonitor
        /// only removes this display's Id from the workers. StopStatusTimer then leaves IsStopping
        /// set until the next start.
        /// </summary>
        internal void StopMonitorViewObserver()
        {
            if (ObserverRunning)
            {
                ControllerSseMultiplexer.UnregisterMonitor(this);
                StopStatusTimer();
            }
        }

        /// <summary>
        /// Gives the nested multiplexer access to the display's address, credentials, Id, target
        /// instance and screen index.
        /// </summary>
        internal X_Display Display => xDisplay;

        /// <summary>
        /// Entry point for the multiplexer's worker thread. Nothing is raised once this instance is
        /// stopping, even if the worker still lists it as a subscriber.
        /// </summary>
        internal void RaiseResponseFromSse(string syntheticXmlOrStatus)
        {
            if (!IsStopping)
            {
                ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.Id, syntheticXmlOrStatus));
            }
        }

        // Method to start the timer
        private void StartStatusTimer()
        {
            // The timer is created only once; calling this again while a timer exists changes
            // nothing.
            if (statusTimer == null)
            {
                statusTimer = new System.Threading.Timer(StatusCheckerTimerCallback, null, 5000, Timeout.Infinite);
                ObserverRunning = true;
            }
        }

        // Method to stop the timer
        private void StopStatusTimer()
        {
            try
            {
                // Order matters here. The flag and the cleared owner make both loops fail their
                // conditions, closing the client breaks a blocked Read, and only after that is the
                // timer stopped and disposed. Any exception is written to the console and
                // swallowed.
                IsStopping = true;
                ObserverRunning = false;
                subscriptionThread = null;
                subscriptionClient?.Close();
                statusTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                statusTimer?.Dispose();
                statusTimer = null;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error stopping timer: " + ex.Message);
            }
        }

        // Callback method for the timer
        private void StatusCheckerTimerCallback(object state)
        {
            // A tick after stopping does nothing and does not rearm, so the timer stays idle until
            // it is disposed.
            if (!IsStopping)
            {
                // In proxy mode the tick registers with the multiplexer and returns without
                // rearming the timer, so timer polling ends here.
                if (xDisplay.IsSmartRC && xDisplay.UseControllerProxy)
                {
                    ControllerSseMultiplexer.RegisterMonitor(this);
                    return;
                }

                // Send request
                SubscribeStatusRequestXml(xDisplay.MonitorAddress, xDisplay.sendGetDisplayStatusRequestXml(true).InnerXml, xDisplay.IsSSL);

                // SubscribeStatusRequestXml blocks for as long as its loop runs, so the rearm only
                // happens after the subscription has ended. A new subscription therefore starts 2
                // s after the previous one exits.
                if (!IsStopping)
                    statusTimer?.Change(2000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Mirrors Monitor HTTP POST on /api/xmlcommand to the SmartRCController virtual router.
        /// </summary>
        private string PostXmlViaControllerProxy(string commandXml, int timeoutMs = 8000)
        {
            // Returns "NOK" immediately while stopping, without touching Initialized.
            if (IsStopping)
                return "NOK";

            try
            {
                // A target instance is required. If it is null or blank, the display is marked
                // uninitialized and a message is returned instead of sending anything.
                string instanceGuid = (xDisplay.TargetControllerInstance ?? string.Empty).Trim();
                if (string.IsNullOrEmpty(instanceGuid))
                {
                    xDisplay.Initialized = false;
                    return "NOK\nTarget SmartRC Instance not set!";
                }

                // The instance goes into the query string escaped and into the X-SmartRC-Instance
                // header unescaped. The URL is always https, whatever IsSSL says, and certificates
                // are checked by the global callback.
                string inst = Uri.EscapeDataString(instanceGuid);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create($"https://{xDisplay.MonitorIp}:{xDisplay.MonitorPort}/api/xmlcommand?instance={inst}");
                request.Method = "POST";
                request.ContentType = "text/xml; charset=utf-8";
                request.Timeout = timeoutMs;
                request.ReadWriteTimeout = timeoutMs;
                request.KeepAlive = true;

                // Basic auth is added when UseAuthentication is set or a user name exists. User
                // and password are joined with a colon, encoded as UTF-8, then Base64: "a:b"
                // becomes "YTpi".
                if (xDisplay.UseAuthentication || !string.IsNullOrEmpty(xDisplay.User))
                {
                    string authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(xDisplay.User + ":" + xDisplay.Password));
                    request.Headers["Authorization"] = "Basic " + authInfo;
                }

                request.Headers["X-SmartRC-Instance"] = instanceGuid;

                // ContentLength is the UTF-8 byte count, not the character count, so non-ASCII XML
                // is framed correctly: "ä" counts as 2.
                byte[] postBytes = Encoding.UTF8.GetBytes(commandXml);
                request.ContentLength = postBytes.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(postBytes, 0, postBytes.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream resStream = response.GetResponseStream())
                using (StreamReader sr = new StreamReader(resStream, Encoding.UTF8))
                {
                    string responseText = sr.ReadToEnd();
                    
                    // Check for the offline controller XML bundled in the response
                    if (responseText.Contains("success=\"False\"") && responseText.Contains("offline"))
                    {
                        xDisplay.Initialized = false;
                        return "NOTCONNECTED";
                    }

                    return responseText;
                }
            }
            catch (WebException wex)
            {
                // An HTTP error status arrives as a WebException carrying the response. 401 and
                // 403 return "BLOCKED…" and leave Initialized alone, 404 returns "NOTCONNECTED".
                // Any other status, or no response at all, returns "NOK…".
                HttpWebResponse errResp = wex.Response as HttpWebResponse;
                if (errResp != null)
                {
                    if (errResp.StatusCode == HttpStatusCode.Unauthorized ||
                        errResp.StatusCode == HttpStatusCode.Forbidden)
                    {
                        return "BLOCKED Authentication failed!";
                    }
                    if (errResp.StatusCode == HttpStatusCode.NotFound)
                    {
                        xDisplay.Initialized = false;
                        return "NOTCONNECTED";
                    }
                }
                // Initialized is cleared only while not stopping, so failures caused by shutdown
                // do not change the display state.
                if (!IsStopping) xDisplay.Initialized = false;
                return "NOK\nCouldn't connect to Controller for " + xDisplay.Name + "!";
            }
            catch (Exception)
            {
                if (!IsStopping) xDisplay.Initialized = false;
                return "NOK\nCouldn't connect to " + xDisplay.Name + "!";
            }
        }

        /// <summary>
        /// This routine subscribes a status xml request to the display
        /// </summary>
        /// <param name="serverUrl">The server address including the port</param>
        /// <param name="commandXml">The xml code to be sent</param>
        /// <param name="isSSL">Flag for SSL/TLS</param>
        private void SubscribeStatusRequestXml(string serverUrl, string commandXml, bool isSSL)
        {
            // response keeps its last value between passes. A pass that ends without an exception
            // raises whatever it holds, which is "NOK" until a catch block replaces it.
            string response = "NOK";

            if (IsStopping)
                return;

            // Claims the subscription for this thread. Clearing or replacing subscriptionThread
            // ends this loop and the inner read loop.
            subscriptionThread = Thread.CurrentThread;

            // Also exits when the display switches to proxy mode, after the current pass finishes.
            while (!IsStopping && subscriptionThread == Thread.CurrentThread && !(xDisplay.IsSmartRC && xDisplay.UseControllerProxy))
            {
                try
                {
                    // Only Host and Port are used, and the path is ignored. A URL without an
                    // explicit port yields the scheme's default, for example 80 for http.
                    Uri uri = new Uri(serverUrl);

                    // Create a TCP client
                    using (TcpClient client = new TcpClient())
                    {                        
                        // Published before Connect so StopStatusTimer can close this client at any
                        // point in the pass.
                        subscriptionClient = client;
                        client.SendTimeout = 5000;
                        // The subscription waits up to 60 s per Read. A silent display makes the
                        // Read fail, which ends the pass; the loop then reconnects and sends the
                        // request again.
                        client.ReceiveTimeout = 60000;

                        client.Connect(uri.Host, uri.Port);

                        // Get the network stream
                        using (NetworkStream stream = client.GetStream())
                        {
                            if (isSSL)
                            {
                                // leaveInnerStreamOpen is false, so disposing the SslStream also
                                // closes the NetworkStream. The host is the TLS target name, no
                                // client certificate is sent and revocation is not checked.
                                using (SslStream sslStream = new SslStream(stream, false, SmartRCTlsValidator.ValidateServerCertificate))
                                {
                                    SslProtocols tlsProtocol = SslProtocols.Tls12 | SslProtocols.Tls13;
                                    sslStream.AuthenticateAsClient(uri.Host, null, tlsProtocol, false);
                                    SendDataAndReadResponseSubscribed(sslStream, commandXml);
                                }
                            }
                            else
                            {
                                SendDataAndReadResponseSubscribed(stream, commandXml);
                            }
                        }
                    }
                }
                // This happens when the client is closed
                catch (IOException)
                {
                    // Covers a closed or timed-out connection, including the "closed by the
                    // display" exception from ReadResponseSubscription. Initialized is not cleared
                    // in this case.
                    response = "\nIO Exception... retry " + xDisplay.Name + "!";
                }
                catch (Exception)
                {
                    // Any other failure, such as a refused connection, a TLS handshake error or a
                    // malformed URL, marks the display uninitialized while not stopping.
                    response = "NOK\nCouldn't connect to " + xDisplay.Name + "!";
                    if (!IsStopping) xDisplay.Initialized = false;
                }

                ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.Id, response));
                // Waits 2 s before reconnecting, so a display that is down is retried at that
                // rate.
                if (!IsStopping)
                    Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Sends data to the server, receives the response, and returns it
        /// </summary>
        /// <param name="stream">The network stream to send data to and the receive response from</param>
        /// <param name="commandXml">The xml code to be sent</param>
        private void SendDataAndReadResponseSubscribed(Stream stream, string commandXml)
        {
            // Convert request to a byte array
            byte[] data = Encoding.UTF8.GetBytes(commandXml + "\n");

            // Write the request to the stream
            stream.Write(data, 0, data.Length);
            // The request is written once, ending in a newline. After that the connection only
            // reads, and each complete frame is raised as its own event.
            stream.Flush();

            // Reads the field directly rather than through IsStopping. The 500 ms pause applies
            // after every call, including calls that only return a queued frame.
            while (!isStopping && subscriptionThread == Thread.CurrentThread && !(xDisplay.IsSmartRC && xDisplay.UseControllerProxy))
            {
                // Read the response from the stream
                string response = ReadResponseSubscription(stream);

                if (!string.IsNullOrEmpty(response))
                {
                    ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.Id, response));
                }
                Thread.Sleep(500);
            }
        }

        // Buffer to accumulate the response split in multiple packets
        private readonly StringBuilder responseBuffer = new StringBuilder();
        /// <summary>
        /// Used only by ReadResponseSubscription: responseBuffer holds text not yet forming a whole
        /// frame, and pendingCommands holds whole frames not yet returned.
        /// </summary>
        private readonly Queue<string> pendingCommands = new Queue<string>();

        /// <summary>
        /// Reads a xml response from the Stream
        /// </summary>
        /// <param name="stream">The network stream to receive response from</param>
        private string ReadResponseSubscription(Stream stream)
        {
            // Frames queued by an earlier read are returned one per call, and no new Read is made
            // while any are waiting.
            if (pendingCommands.Count > 0)
                return pendingCommands.Dequeue();

            // Read the response from the stream
            byte[] buffer = new byte[4096];
            // Blocks until data arrives or the receive timeout expires. A return of 0 means the
            // display closed the connection, which the caller handles as an IOException.
            int bytesRead = stream.Read(buffer, 0, buffer.Length);
            if (bytesRead == 0)
                throw new IOException("Connection closed by the display.");

            if (bytesRead > 0)
            {
                responseBuffer.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));

                List<string> commands = new List<string>();
                while (true)
                {
                    string currentBuffer = responseBuffer.ToString();
                    // A frame is cut only when a closing tag follows the first opening tag. Text
                    // before the opening tag is dropped. For example,
                    // "x<videowallcommand>A</videowallcommand><videowallcommand>B" gives start 1
                    // and end 20; end becomes 39 and the frame is
                    // "<videowallcommand>A</videowallcommand>". Remove(0, 39) drops the "x" too,
                    // and "<videowallcommand>B" stays until the next read completes it.
                    int startIndex = currentBuffer.IndexOf("<videowallcommand>", StringComparison.Ordinal);
                    int endIndex = currentBuffer.IndexOf("</videowallcommand>", StringComparison.Ordinal);

                    if (startIndex != -1 && endIndex != -1 && endIndex > startIndex)
                    {
                        endIndex += "</videowallcommand>".Length;
                        string command = currentBuffer.Substring(startIndex, endIndex - startIndex);
                        commands.Add(command);

                        // Remove the processed command from the buffer
                        responseBuffer.Remove(0, endIndex);
                    }
                    else
                    {
                        break;
                    }
                }

                // Returns the first frame of this read and queues the rest, so several frames in
                // one packet each become a separate event.
                if (commands.Count > 0)
                {
                    // Only the first complete frame from this read is returned. Any later frames
                    // extracted in the same pass are kept for the next calls.
                    for (int i = 1; i < commands.Count; i++)
                        pendingCommands.Enqueue(commands[i]);
                    return commands[0];
                }
            }
            // Empty when the read did not complete a frame; the caller skips empty results.
            return string.Empty;
        }

        /// <summary>
        /// This routine shutsdown the TCPCommnicator and the worker threads.
        /// </summary>
        public void Shutdown()
        {
            // This will stop any sending of any xml in SendCommandAsync() and the status subscription
            IsStopping = true;

            // Unregistering stops the SSE worker if this was its last subscriber, and
            // StopStatusTimer ends the TCP subscription. Only after that are the sender threads
            // aborted.
            ControllerSseMultiplexer.UnregisterMonitor(this);
            StopStatusTimer();
            
            // Abort the running Threads (hard abort)
            AbortThreads();
        }

        /// <summary>
        /// Only the two sender slots are aborted. The subscription runs on a timer thread and is
        /// ended by the flags set in StopStatusTimer.
        /// </summary>
        private void AbortThreads()
        {
            AbortThread(ref senderThreadCmd);
            AbortThread(ref senderThreadStatus);
        }

        /// <summary>
        /// Any exception from Abort is swallowed, and the slot then keeps its reference.
        /// </summary>
        private void AbortThread(ref Thread thread)
        {
            if (thread != null)
            {
                try
                {
                    thread.Abort();
                    thread = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// This routine sends a xml command to the display(s) in a thread.
        /// </summary>
        /// <param name="serverUrl">The server address including the port</param>
        /// <param name="commandXml">The xml code to be sent</param>
        public string SendStatusRequestXml(string serverUrl, string commandXml)
        {
            // A status request is refused, not queued, while the previous status thread is still
            // alive.
            if (senderThreadStatus != null && senderThreadStatus.IsAlive)
            {
                return "NOK - Status check in progress";
            }
            return StartCommandThread(ref senderThreadStatus, serverUrl, commandXml);
        }

        /// <summary>
        /// This routine sends a xml command to the display(s) in a thread.
        /// </summary>
        /// <param name="serverUrl">The server address including the port</param>
        /// <param name="commandXml">The xml code to be sent</param>
        public string SendCommandXml(string serverUrl, string commandXml)
        {
            // Commands share one slot, and StartCommandThread decides whether to wait for the
            // previous command thread.
            return StartCommandThread(ref senderThreadCmd, serverUrl, commandXml);
        }

        /// <summary>
        /// An earlier thread is joined for at most 5 s only when its ThreadState equals Running
        /// exactly. It is then dropped from the slot without being aborted. The method returns "OK"
        /// once the new thread starts; the actual reply comes later through ResponseEvent.
        /// </summary>
        private string StartCommandThread(ref Thread thread, string serverUrl, string commandXml)
        {
            if (thread != null)
            {
                try
                {
                    if (thread.ThreadState == ThreadState.Running) 
                    {
                        thread.Join(5000);
                    }
                }
                catch { }
                thread = null;
            }

            try
            {
                // serverUrl and commandXml are captured for this call, and IsSSL is read when the
                // thread begins running.
                thread = new Thread(() => SendCommandAsync(serverUrl, commandXml, xDisplay.IsSSL));
                thread.IsBackground = true;
                thread.Start();
                return "OK";
            }
            catch
            {
                return "NOK";
            }
        }

        /// <summary>
        /// This routine sends a xml command to the tcp/ip socket as a client.
        /// </summary>
        /// <param name="serverUrl">The server address including the port</param>
        /// <param name="commandXml">The xml code to be sent</param>
        /// <param name="isSSL">Flag for SSL/TLS</param>
        private void SendCommandAsync(string serverUrl, string commandXml, bool isSSL)
        {
            // Opens one connection per command and raises exactly one ResponseEvent for it, unless
            // it returns early because of the stop flag.
            if (IsStopping)
                return;

            // In proxy mode serverUrl and isSSL are not used; whatever the POST returns, including
            // status strings, is raised as the reply.
            if (xDisplay.IsSmartRC && xDisplay.UseControllerProxy)
            {
                // Controller virtual router — single-shot HTTPS POST (no monitor TCP dance)
                string ctrlResponse = PostXmlViaControllerProxy(commandXml);
                ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.Id, ctrlResponse));
                return;
            }

            string response = "NOK";

            try
            {
                Uri uri = new Uri(serverUrl);

                // Create a TCP client
                using (TcpClient client = new TcpClient())
                {
                    // ReadResponse reads until the display closes the connection. If the display
                    // stays open and silent for 5 s, the Read fails and the IOException branch
                    // reports a retry message instead of any partial data.
                    client.SendTimeout = 2000;
                    client.ReceiveTimeout = 5000;
                    client.Connect(uri.Host, uri.Port);

                    // Get the network stream
                    using (NetworkStream stream = client.GetStream())
                    {
                        if (isSSL)
                        {
                            using (SslStream sslStream = new SslStream(stream, false, SmartRCTlsValidator.ValidateServerCertificate))
                            {
                                SslProtocols tlsProtocol = SslProtocols.Tls12 | SslProtocols.Tls13;
                                sslStream.AuthenticateAsClient(uri.Host, null, tlsProtocol, false);
                                response = SendDataAndReadResponse(sslStream, commandXml);
                            }
                        }
                        else
                        {
                            response = SendDataAndReadResponse(stream, commandXml);
                        }
                    }
                }
            }
            // This happens when the client is closed
            catch (IOException)
            {
                response = "\nIO Exception... retry " + xDisplay.Name + "!";
            }
            catch (Exception)
            {
                // Appends to the initial "NOK", giving "NOK\nCouldn't connect to <name>!".
                response += "\nCouldn't connect to " + xDisplay.Name + "!";
                if (!IsStopping) xDisplay.Initialized = false;
            }

            ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.Id, response));
        }

        /// <summary>
        /// Sends data to the server, receives the response, and returns it
        /// </summary>
        /// <param name="stream">The network stream to send data to and the receive response from</param>
        /// <param name="commandXml">The xml code to be sent</param>
        private string SendDataAndReadResponse(Stream stream, string commandXml)
        {
            // Convert request to a byte array
            byte[] data = xDisplay.IsSmartRC ? Encoding.UTF8.GetBytes(commandXml) : Encoding.UTF8.GetBytes(commandXml + "\n");

            // Write the request to the stream
            stream.Write(data, 0, data.Length);
            stream.Flush();

            // Read the response from the stream
            string response = ReadResponse(stream);
            return response;
        }

        /// <summary>
        /// Reads a xml response from the Stream
        /// </summary>
        /// <param name="stream">The network stream to receive response from</param>
        private string ReadResponse(Stream stream)
        {
            // Collects the whole reply until the peer closes. A reply longer than 512000 bytes
            // makes Array.Copy throw, and SendCommandAsync then reports it as a connection
            // failure.
            byte[] responseData = new byte[512000];
            int totalBytesReceived = 0;
            int bytesRead;

            do
            {
                byte[] buffer = new byte[1024];
                bytesRead = stream.Read(buffer, 0, buffer.Length);
                if (bytesRead > 0)
                {
                    Array.Copy(buffer, 0, responseData, totalBytesReceived, bytesRead);
                    totalBytesReceived += bytesRead;
                }
            } while (bytesRead > 0);

            string response = Encoding.UTF8.GetString(responseData, 0, totalBytesReceived);
            return response;
        }

        // ─────────────────────────────────────────────────────────────────────────────
        // ControllerSseMultiplexer
        // ─────────────────────────────────────────────────────────────────────────────
        private static class ControllerSseMultiplexer
        {
            /// <summary>
            /// State for one SSE connection. IsRunning is written both by register and unregister
            /// calls and by the worker thread. ActiveRequest is kept so UnregisterMonitor can abort
            /// a blocked request or read.
            /// </summary>
            private class ControllerStreamWorker
            {
                public string Key;
                public string Host;
                public int Port;
                public string User;
                public string Password;
                public volatile bool IsRunning;
                public HttpWebRequest ActiveRequest;
                public Thread WorkerThread;
                /// <summary>
                /// Keyed by display Id, so registering another communicator for the same display
                /// replaces the earlier one.
                /// </summary>
                public readonly ConcurrentDictionary<Guid, TCPCommunicator> Subscribers = new ConcurrentDictionary<Guid, TCPCommunicator>();
            }

            /// <summary>
            /// Keys are compared case-insensitively, so host or user spellings that differ only in
            /// case share one worker.
            /// </summary>
            private static readonly ConcurrentDictionary<string, ControllerStreamWorker> _workers =
                new ConcurrentDictionary<string, ControllerStreamWorker>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Called at start and on every proxy-mode timer tick; GetOrAdd returns the existing
            /// worker for the key. The key joins the trimmed IP, the port and the trimmed user,
            /// with an empty last segment when the user is null. The password is not part of the
            /// key, so a worker keeps the credentials of the display that created it.
            /// </summary>
            public static void RegisterMonitor(TCPCommunicator comm)
            {
                X_Display display = comm.Display;
                if (display == null || string.IsNullOrWhiteSpace(display.MonitorIp))
                    return;

                string key = $"{display.MonitorIp.Trim()}:{display.MonitorPort}:{display.User?.Trim()}";

                ControllerStreamWorker worker = _workers.GetOrAdd(key, (k) => new ControllerStreamWorker
                {
                    Key = k,
                    Host = display.MonitorIp.Trim(),
                    Port = display.MonitorPort,
                    User = display.User ?? "",
                    Password = display.Password ?? ""
                });

                worker.Subscribers[display.Id] = comm;

                // The lock makes concurrent registrations start only one thread. It also restarts
                // a worker whose loop has ended and reset IsRunning.
                lock (worker)
                {
                    if (!worker.IsRunning)
                    {
                        worker.IsRunning = true;
                        worker.WorkerThread = new Thread(() => RunSseLoop(worker))
                        {
                            IsBackground = true,
                            Name = $"SmartRCController_SSE_{worker.Host}_{worker.Port}"
                        };
                        worker.WorkerThread.Start();
                    }
                }
            }

            /// <summary>
            /// Removes the display's Id from every worker, not just one computed key, because the
            /// display's address or user may have changed since it registered.
            /// </summary>
            public static void UnregisterMonitor(TCPCommunicator comm)
            {
                if (comm?.Display == null)
                    return;

                foreach (var kvp in _workers)
                {
                    ControllerStreamWorker worker = kvp.Value;
                    worker.Subscribers.TryRemove(comm.Display.Id, out _);

                    // The last subscriber leaving stops the worker: the flag ends the loops,
                    // aborting the request breaks a blocked read, and the worker is removed so the
                    // next registration creates a new one.
                    if (worker.Subscribers.IsEmpty)
                    {
                        worker.IsRunning = false;
                        try
                        {
                            worker.ActiveRequest?.Abort();
                        }
                        catch { }

                        _workers.TryRemove(kvp.Key, out _);
                    }
                }
            }

            /// <summary>
            /// Each pass opens one stream and forwards every non-empty "data:" payload to all
            /// current subscribers. A payload of "data: {…}" becomes "{…}" after Substring(5) and
            /// Trim. Other SSE lines, such as event, id, comments and blank lines, are ignored.
            /// </summary>
            private static void RunSseLoop(ControllerStreamWorker worker)
            {
                int reconnectDelayMs = 1000;

                while (worker.IsRunning && !worker.Subscribers.IsEmpty)
                {
                    try
                    {
                        HttpWebRequest req = (HttpWebRequest)WebRequest.Create($"https://{worker.Host}:{worker.Port}/api/livestream");
                        worker.ActiveRequest = req;
                        req.Method = "GET";
                        req.Accept = "text/event-stream";
                        // Infinite timeouts, because the stream is meant to stay open. Only the
                        // server closing it, a network error or Abort ends a pass.
                        req.Timeout = -1; 
                        req.ReadWriteTimeout = -1;
                        req.KeepAlive = true;

                        if (!string.IsNullOrEmpty(worker.User))
                        {
                            string authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(worker.User + ":" + worker.Password));
                            req.Headers["Authorization"] = "Basic " + authInfo;
                        }

                        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                        using (Stream stream = resp.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            // The backoff resets once a response is received, so a stream that
                            // ends normally reconnects after 1 s.
                            reconnectDelayMs = 1000;

                            string line;
                            while (worker.IsRunning && !worker.Subscribers.IsEmpty && (line = reader.ReadLine()) != null)
                            {
                                if (!line.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                                    continue;

                                string json = line.Substring(5).Trim();
                                if (string.IsNullOrEmpty(json)) continue;

                                foreach (var sub in worker.Subscribers.Values)
                                {
                                    DispatchSseJsonToSubscriber(sub, json);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Errors, including the one caused by a server close mid-read, tell every
                        // subscriber "NOTCONNECTED". When Abort came from UnregisterMonitor,
                        // IsRunning is already false and nothing is raised.
                        if (worker.IsRunning)
                        {
                            foreach (var sub in worker.Subscribers.Values)
                            {
                                sub.RaiseResponseFromSse("NOTCONNECTED");
                            }
                        }
                    }

                    if (worker.IsRunning && !worker.Subscribers.IsEmpty)
                    {
                        Thread.Sleep(reconnectDelayMs);
                        // The delay doubles after each failed pass and is capped: 1000, 2000,
                        // 4000, 8000, then 16000 becomes 15000.
                        reconnectDelayMs = Math.Min(reconnectDelayMs * 2, 15000);
                    }
                }

                // Reset on exit so a later RegisterMonitor on the same worker object starts a new
                // thread.
                worker.IsRunning = false;
            }

            /// <summary>
            /// Exceptions are swallowed per subscriber, so one failing conversion or handler does
            /// not stop the other subscribers or the loop.
            /// </summary>
            private static void DispatchSseJsonToSubscriber(TCPCommunicator sub, string json)
            {
                try
                {
                    X_Display xd = sub.Display;
                    string targetInstance = (xd.TargetControllerInstance ?? "").Trim();
                    if (string.IsNullOrEmpty(targetInstance))
                    {
                        sub.RaiseResponseFromSse("NOTCONNECTED");
                        return;
                    }

                    string synthXml = ConvertControllerLiveStreamJsonToMonitorXml(json, targetInstance, xd.SystemScreenIndex);
                    if (!string.IsNullOrEmpty(synthXml))
                    {
                        sub.RaiseResponseFromSse(synthXml);
                    }
                }
                catch { }
            }

            /// <summary>
            /// The instance is matched by Id or Name, ignoring case, within the "data" array. If it
            /// is missing or not connected the result is "NOTCONNECTED". If no monitor's Id equals
            /// the screen index the result is "OK". Otherwise it builds a full videowallcommand
            /// frame in the shape ReadResponseSubscription hands out.
            /// </summary>
            private static string ConvertControllerLiveStreamJsonToMonitorXml(string json, string targetInstance, int monitorIndex)
            {
                List<string> instancesList = ExtractJsonArrayObjects(json, "\"data\"");
                string myInstanceJson = null;

                foreach (var instJson in instancesList)
                {
                    string id = ExtractJsonString(instJson, "Id");
                    string name = ExtractJsonString(instJson, "Name");
                    if (string.Equals(id, targetInstance, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(name, targetInstance, StringComparison.OrdinalIgnoreCase))
                    {
                        myInstanceJson = instJson;
                        break;
                    }
                }

                if (myInstanceJson == null || !ExtractJsonBool(myInstanceJson, "IsConnected"))
                {
                    return "NOTCONNECTED";
                }

                List<string> monitorsList = ExtractJsonArrayObjects(myInstanceJson, "\"Monitors\"");
                string myMonitorJson = null;

                foreach (var monJson in monitorsList)
                {
                    int id = ExtractJsonInt(monJson, "Id", -1);
                    if (id == monitorIndex)
                    {
                        myMonitorJson = monJson;
                        break;
                    }
                }

                if (myMonitorJson == null)
                {
                    return "OK"; 
                }

                // Missing ids fall back to the all-zero Guid text. Names and URLs are escaped with
                // SecurityElement.Escape before going into attributes.
                string viewId = ExtractJsonString(myMonitorJson, "ViewId") ?? Guid.Empty.ToString();
                string viewName = SecurityElement.Escape(ExtractJsonString(myMonitorJson, "ViewName") ?? "");
                int videoLayout = ExtractJsonInt(myMonitorJson, "VideoLayout", 0);

                List<string> itemsByIndex = ExtractJsonArrayObjects(myMonitorJson, "\"Items\"");
                List<string> layoutRects = ExtractJsonArrayObjects(myMonitorJson, "\"LayoutInfo\"");

                // A missing or non-positive VideoLayout falls back to the item count, so 4 items
                // give videolayout="4".
                if (videoLayout <= 0) videoLayout = itemsByIndex.Count;

                StringBuilder sb = new StringBuilder();
                sb.Append("<videowallcommand>");
                sb.Append($"<systeminit version=\"6.0\" request=\"displaystatus\" monitorid=\"{monitorIndex}\" />");
                sb.Append($"<matrixcommand videolayout=\"{videoLayout}\" viewname=\"{viewName}\" viewid=\"{viewId}\">");

                if (layoutRects.Count > 0)
                {
                    sb.Append("<layout>");
                    foreach (var rectJson in layoutRects)
                    {
                        int rx = ExtractJsonInt(rectJson, "X", 0);
                        int ry = ExtractJsonInt(rectJson, "Y", 0);
                        // Missing X and Y become 0, and missing W and H become 1000.
                        int rw = ExtractJsonInt(rectJson, "W", 1000);
                        int rh = ExtractJsonInt(rectJson, "H", 1000);
                        sb.Append($"<rect x=\"{rx}\" y=\"{ry}\" w=\"{rw}\" h=\"{rh}\" />");
                    }
                    sb.Append("</layout>");
                }

                foreach (var itemJson in itemsByIndex)
                {
                    // A missing Type is treated as "empty", and an unrecognised type is written as
                    // "unknown" with the item's name. Both carousel spellings produce type
                    // "carroussel", and carousel entries without TimeMs get 5000.
                    string itemType = (ExtractJsonString(itemJson, "Type") ?? "empty").ToLowerInvariant();
                    string itemId = ExtractJsonString(itemJson, "Id") ?? Guid.Empty.ToString();
                    string itemName = SecurityElement.Escape(ExtractJsonString(itemJson, "Name") ?? "");
                    string itemUrl = SecurityElement.Escape(ExtractJsonString(itemJson, "Url") ?? "");

                    if (itemType == "camera")
                    {
                        sb.Append("<viewItem type=\"camera\" id=\"" + itemId + "\" name=\"" + itemName + "\" />");
                    }
                    else if (itemType == "carroussel" || itemType == "carousel")
                    {
                        sb.Append("<viewItem type=\"carroussel\">");
                        List<string> carouselItemsJson = ExtractJsonArrayObjects(itemJson, "\"CarouselItems\"");
                        foreach (var cItem in carouselItemsJson)
                        {
                            string cId = ExtractJsonString(cItem, "CamId") ?? Guid.Empty.ToString();
                            int cTime = ExtractJsonInt(cItem, "TimeMs", 5000);
                            sb.Append($"<carrousselItem id=\"{cId}\" time=\"{cTime}\" />");
                        }
                        sb.Append("</viewItem>");
                    }
                    else if (itemType == "html")
                    {
                        sb.Append("<viewItem type=\"html\" websiteurl=\"" + itemUrl + "\" />");
                    }
                    else if (itemType == "empty")
                    {
                        sb.Append("<viewItem type=\"empty\" />");
                    }
                    else
                    {
                        sb.Append("<viewItem type=\"unknown\" name=\"" + itemName + "\" />");
                    }
                }

                sb.Append("</matrixcommand>");
                // Marks the synthesized frame as coming from SmartRC.
                sb.Append("<systemconfig isSmartRC=\"true\" />");
                sb.Append("</videowallcommand>");

                return sb.ToString();
            }

            // Bracket counter that collects the objects of a JSON array
            private static List<string> ExtractJsonArrayObjects(string json, string arrayKey)
            {
                // Takes the first case-insensitive occurrence of the key and the first '[' after
                // it. It collects the top-level objects by counting braces, skipping braces inside
                // strings, and stops at a ']' found at depth 0. For example,
                // "Items":[{"a":{"b":1}},{"c":"}"}] yields {"a":{"b":1}} and {"c":"}"}.
                List<string> results = new List<string>();
                int keyIdx = json.IndexOf(arrayKey, StringComparison.OrdinalIgnoreCase);
                if (keyIdx < 0) return results;

                int arrStart = json.IndexOf('[', keyIdx + arrayKey.Length);
                if (arrStart < 0) return results;

                int depth = 0;
                int objStart = -1;
                bool inString = false;

                for (int i = arrStart + 1; i < json.Length; i++)
                {
                    char c = json[i];
                    // A quote preceded by a backslash is treated as escaped and does not toggle
                    // the string state.
                    if (c == '"' && (i == 0 || json[i - 1] != '\\'))
                    {
                        inString = !inString;
                    }
                    if (inString) continue;

                    if (c == '{')
                    {
                        if (depth == 0) objStart = i;
                        depth++;
                    }
                    else if (c == '}')
                    {
                        depth--;
                        if (depth == 0 && objStart >= 0)
                        {
                            results.Add(json.Substring(objStart, i - objStart + 1));
                            objStart = -1;
                        }
                    }
                    else if (c == ']' && depth == 0)
                    {
                        break; // Found end of the target array
                    }
                }
                return results;
            }

            private static string ExtractJsonString(string jsonObj, string propName)
            {
                // Takes the first quoted value for the name anywhere in the text, nested objects
                // included, and unescapes sequences such as \" and \n. Returns null when the
                // property is absent or its value is not a string, such as null or a number.
                var m = Regex.Match(jsonObj, "\"" + propName + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"", RegexOptions.IgnoreCase);
                if (!m.Success) return null;
                return Regex.Unescape(m.Groups[1].Value);
            }

            private static int ExtractJsonInt(string jsonObj, string propName, int defaultVal)
            {
                // Reads only the leading digits, so 5.5 gives 5. A value too large for int, such
                // as 99999999999, fails TryParse and returns the default.
                var m = Regex.Match(jsonObj, "\"" + propName + "\"\\s*:\\s*(-?\\d+)", RegexOptions.IgnoreCase);
                if (!m.Success) return defaultVal;
                return int.TryParse(m.Groups[1].Value, out int res) ? res : defaultVal;
            }

            private static bool ExtractJsonBool(string jsonObj, string propName)
            {
                // Matches only the bare literals true or false, ignoring case. A quoted "true" or
                // a missing property gives false.
                var m = Regex.Match(jsonObj, "\"" + propName + "\"\\s*:\\s*(true|false)", RegexOptions.IgnoreCase);
                return m.Success && m.Groups[1].Value.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
