using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;


namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.MapItems.Display
{
    /// <summary>
    /// Sends XML commands to one display over TCP, optionally wrapped in TLS, and keeps a status
    /// subscription open. ResponseEvent is raised on timer and worker threads, not on the UI
    /// thread.
    /// </summary>
    public class TCPCommunicator
    {
        private readonly BellaLix.Plugin.Map.MapContentType.MapItems.Display.X_Display xDisplay;
        public event BellaLix.Plugin.Map.MapContentType.MapItems.Display.ResponseEventHandler ResponseEvent;
        /// <summary>
        /// Set by StopStatusTimer and Shutdown. Nothing in this class sets it back to false, so
        /// after a stop the status callback does nothing until a caller clears IsStopping.
        /// </summary>
        private bool isStopping = false;
        /// <summary>
        /// Holds partial data between subscription reads. Nothing clears it on reconnect, so
        /// leftover bytes carry over to the next connection.
        /// </summary>
        private readonly StringBuilder responseBuffer = new StringBuilder(); // Buffer to store incoming data

        private Thread senderThreadCmd;
        private Thread senderThreadStatus;
        private Timer statusTimer; // Timer for periodic status checks

        // Properties

        public bool IsStopping
        {
            get { return isStopping; }
            set { isStopping = value; }
        }

        public bool ObserverRunning { get; private set; }


        public TCPCommunicator(BellaLix.Plugin.Map.MapContentType.MapItems.Display.X_Display display)
        {
            xDisplay = display;
        }


        /// <summary>
        /// MonitorView Observer Başlat.
        /// </summary>
        internal void StartMonitorViewObserver()
        {
            // The guard stops a second initialization command and a second timer while one is
            // already running.
            if (!ObserverRunning)
            {
                this.xDisplay.sendInitializationCommand();
                StartStatusTimer();
            }
        }
        /// <summary>
        /// MonitorView Observer Durdur.
        /// </summary>
        internal void StopMonitorViewObserver()
        {
            if (ObserverRunning)
            {
                StopStatusTimer();
            }
        }

        /// <summary>
        /// Periyodik kontrol için asenkron bir timer başlatır.
        /// </summary>
        private void StartStatusTimer()
        {
            if (statusTimer == null)
            {
                // The first subscription starts after 5 s. The period is Infinite, so the timer
                // fires once and the callback has to re-arm it.
                statusTimer = new Timer(StatusCheckerTimerCallback, null, 5000, Timeout.Infinite);
                ObserverRunning = true; // Observer'ın çalıştığını işaretleyin.
            }
        }

        /// <summary>
        /// Timer durdurulur.
        /// </summary>
        private void StopStatusTimer()
        {
            try
            {
                // The flag is set first so that a running callback and the read loops leave at
                // their next check.
                IsStopping = true;
                ObserverRunning = false; // Observer'ın çalışmadığını işaretleyin.
                statusTimer?.Change(Timeout.Infinite, Timeout.Infinite); // Timer'ı durdurun.
                statusTimer?.Dispose(); // Kaynakları serbest bırakın.
                statusTimer = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error stopping timer: " + ex.Message);
            }
        }

        /// <summary>
        /// Her zaman diliminde subscription mesajı geçer. Bu da observerı başlatır..
        /// </summary>
        /// <param name="state"></param>
        private void StatusCheckerTimerCallback(object state)
        {
            if (!IsStopping)
            {
                // This call returns only once IsStopping is set, so the callback holds one
                // thread-pool thread for the whole life of the subscription.
                SubscribeStatusRequestXml(
                    xDisplay.MonitorAddress,
                    xDisplay.sendGetDisplayStatusRequestXml(true).InnerXml,
                    xDisplay.IsSSL);

                if (!IsStopping) statusTimer?.Change(2000, Timeout.Infinite); // Next check in 2 seconds.
            }
        }

        /// <summary>
        /// Subscription methodu. Bu socketin açık kalmasını sağlar..
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="commandXml"></param>
        /// <param name="isSSL"></param>
        private void SubscribeStatusRequestXml(string serverUrl, string commandXml, bool isSSL)
        {
            // Each pass of the loop opens a fresh connection. After a failure or a closed
            // connection the error text is raised through ResponseEvent and the connection is
            // retried 2 s later.
            if (IsStopping) return;

            string response = "NOK";
            while (!IsStopping)
            {
                response = "NOK";
                try
                {
                    var uri = new Uri(serverUrl);
                    using (var client = new TcpClient())
                    {
                        client.SendTimeout = 5000;
                        // A read that waits more than 60 s throws IOException, which ends this
                        // connection and starts a new pass.
                        client.ReceiveTimeout = 60000;
                        client.Connect(uri.Host, uri.Port);
                        using (var stream = client.GetStream())
                        {
                            // Handle SSL if required
                            if (isSSL)
                            {
                                using (var sslStream = new SslStream(stream, false, ValidateCertificate, null))
                                {
                                    // The host name from the URL is the name checked against the
                                    // server certificate.
                                    sslStream.AuthenticateAsClient(uri.Host);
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
                catch (IOException) { response = "\nIO Exception... retry " + xDisplay.Name + "!"; }
                catch (Exception)
                {
                    // Handle general exceptions (connection failure, socket closed, etc.)
                    response = response + "\nCouldn't connect to " + xDisplay.Name + "!";
                    // Instead of closing the thread, mark the display as not initialized and retry
                    if (!this.IsStopping)
                    {
                        // Only non-IO failures such as connect or TLS errors clear Initialized.
                        // Read timeouts (IOException) leave it as it is.
                        xDisplay.Initialized = false;
                    }
                }

                // Eventi tetikleyin..
                ResponseEvent?.Invoke(this, new BellaLix.Plugin.Map.MapContentType.MapItems.Display.ResponseEvent(xDisplay.Id, response));
                if (!IsStopping) Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// The request is written once, with a trailing newline. After that the loop only reads
        /// what the display pushes, pausing 500 ms between reads.
        /// </summary>
        private void SendDataAndReadResponseSubscribed(Stream stream, string commandXml)
        {
            // Write request and flush
            byte[] bytes = Encoding.UTF8.GetBytes(commandXml + "\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();

            while (!isStopping)
            {
                string response = ReadResponseSubscription(stream);
                if (!string.IsNullOrEmpty(response))
                {
                    ResponseEvent?.Invoke(this, new BellaLix.Plugin.Map.MapContentType.MapItems.Display.ResponseEvent(xDisplay.Id, response));
                }
                Thread.Sleep(500); // Allow some time for the server to process and respond
            }
        }

        /// <summary>
        /// Bazı fragment halinde gelen veriler olduğundan bunlar garanti ediliyor.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private string ReadResponseSubscription(Stream stream)
        {
            // A block is returned only when it is complete. Example: with the buffer at
            // "xx<videowallcommand>a</videowallcommand><vi", the result is
            // "<videowallcommand>a</videowallcommand>" and "<vi" stays buffered for the next read.
            byte[] buffer = new byte[1024];
            int bytesRead = stream.Read(buffer, 0, buffer.Length);
            // The display closed the subscription (an X-Display answers once and closes).
            if (bytesRead == 0) throw new IOException("Connection closed by " + xDisplay.Name);

            if (bytesRead > 0)
            {
                responseBuffer.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));

                // Process the buffer to check if we have valid responses
                List<string> xmlResponses = new List<string>();
                while (true)
                {
                    // Look for complete XML responses in the buffered data
                    string bufferedData = responseBuffer.ToString();
                    int startTag = bufferedData.IndexOf("<videowallcommand>", StringComparison.Ordinal);
                    int endTag = bufferedData.IndexOf("</videowallcommand>", StringComparison.Ordinal);

                    // The search is ordinal. A block counts only when its closing tag comes after
                    // its opening tag.
                    if (startTag != -1 && endTag != -1 && endTag > startTag)
                    {
                        endTag += "</videowallcommand>".Length;
                        string xmlResponse = bufferedData.Substring(startTag, endTag - startTag);
                        xmlResponses.Add(xmlResponse);

                        // Remove the processed part from the buffer
                        responseBuffer.Remove(0, endTag);
                    }
                    else
                    {
                        // Exit when no more complete XML responses are found
                        break;
                    }
                }

                // Return the latest complete XML response
                if (xmlResponses.Count > 0)
                {
                    return xmlResponses[xmlResponses.Count - 1];
                }
            }

            return string.Empty; // No complete response found
        }


        /// <summary>
        /// Order matters: the flag goes first so the loops stop, then the timer, then the worker
        /// threads.
        /// </summary>
        public void Shutdown()
        {
            IsStopping = true; // Tüm işlemleri durdur
            StopStatusTimer(); // Timer'ı durdur ve observer'ı sıfırlama
            AbortThreads();
        }

        private void AbortThreads()
        {
            AbortThread(ref senderThreadCmd);
            AbortThread(ref senderThreadStatus);
        }

        /// <summary>
        /// Verilen thread abort edilir.
        /// </summary>
        /// <param name="thread"></param>
        private void AbortThread(ref Thread thread)
        {
            if (thread != null)
            {
                try
                {
                    thread.Abort();
                    thread = null;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Komut bu metotla gönderilir.
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="commandXml"></param>
        /// <returns></returns>
        public String SendStatusRequestXml(string serverUrl, string commandXml)
        {
            // Only one status request runs at a time. A second call returns NOK without sending
            // anything.
            if (senderThreadStatus != null && senderThreadStatus.IsAlive)
            {
                return "NOK - Status check in progress";
            }
            return StartCommandThread(ref senderThreadStatus, serverUrl, commandXml);
        }

        public String sendCommandXml(string serverUrl, string commandXml)
        {
            return StartCommandThread(ref senderThreadCmd, serverUrl, commandXml);
        }

        /// <summary>
        /// Komut asenkron gönderilir.
        /// </summary>
        /// <param name="thread"></param>
        /// <param name="serverUrl"></param>
        /// <param name="commandXml"></param>
        /// <returns></returns>
        private string StartCommandThread(ref Thread thread, string serverUrl, string commandXml)
        {
            // A previous command thread that is still running gets up to 5 s to finish. The
            // reference is then dropped whether or not it has finished, so two command threads can
            // overlap.
            if (thread != null)
            {
                try
                {
                    if (thread.ThreadState == System.Threading.ThreadState.Running)
                    {
                        thread.Join(5000); // Timeout ile bekle
                    }
                }
                catch (Exception) { }
                thread = null;
            }

            try
            {
                // "OK" means only that the thread started. The display's reply or error arrives
                // later through ResponseEvent.
                thread = new Thread(() => SendCommandAsync(serverUrl, commandXml, xDisplay.IsSSL));
                thread.Start();
                return "OK";
            }
            catch (Exception)
            {
                return "NOK";
            }
        }

        /// <summary>
        /// Command tcp ile gönderilir.
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="commandXml"></param>
        /// <param name="isSSL"></param>
        private void SendCommandAsync(string serverUrl, string commandXml, bool isSSL)
        {
            // When stopping, nothing is sent and no event is raised.
            if (IsStopping) return;

            string response = "NOK";
            try
            {
                var uri = new Uri(serverUrl);
                using (var client = new TcpClient())
                {
                    // Send timeout is 2 s and receive timeout is 60 s. A timeout throws
                    // IOException and is reported as an IO retry message.
                    client.SendTimeout = 2000;
                    client.ReceiveTimeout = 60000;
                    client.Connect(uri.Host, uri.Port);

                    using (var stream = client.GetStream())
                    {
                        if (isSSL)
                        {
                            using (var sslStream = new SslStream(stream, false, ValidateCertificate, null))
                            {
                                sslStream.AuthenticateAsClient(uri.Host);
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
            catch (IOException) { response = "\nIO Exception... retry " + xDisplay.Name + "!"; }
            catch (Exception)
            {
                response = response + "\nCouldn't connect to " + xDisplay.Name + "!";
                if (!this.IsStopping)
                {
                    xDisplay.Initialized = false;
                }
            }

            // Eventi tetikleyin..
            ResponseEvent?.Invoke(this, new BellaLix.Plugin.Map.MapContentType.MapItems.Display.ResponseEvent(xDisplay.Id, response));
        }


        /// <summary>
        /// Veri TCP üzerinden alınır. SmartRC için newline eklenmez.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="commandXml"></param>
        /// <returns></returns>
        private string SendDataAndReadResponse(Stream stream, string commandXml)
        {
            // SmartRC displays take the command without a terminator. All others expect a trailing
            // newline.
            byte[] bytes = this.xDisplay.IsSmartRC ?
                Encoding.UTF8.GetBytes(commandXml) :
                Encoding.UTF8.GetBytes(commandXml + "\n");

            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return ReadResponse(stream);
        }

        /// <summary>
        /// Akış kapanana kadar gelen veri okunur.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private string ReadResponse(Stream stream)
        {
            // Reads until the display closes the connection (Read returns 0), so the display must
            // close after replying, or the read ends with the 60 s timeout. The bytes are decoded
            // once at the end, so multi-byte UTF-8 characters split across reads come out whole.
            byte[] buffer = new byte[512000];
            int totalBytesRead = 0;
            int bytesRead;

            // Akış tamamlanana kadar okuma işlemi
            do
            {
                byte[] tempBuffer = new byte[1024];
                bytesRead = stream.Read(tempBuffer, 0, tempBuffer.Length);

                if (bytesRead > 0)
                {
                    Array.Copy(tempBuffer, 0, buffer, totalBytesRead, bytesRead);
                    totalBytesRead += bytesRead;
                }
            } while (bytesRead > 0); // Veri gelmediği sürece okumaya devam et

            // Reassemble the response and return the complete string
            return Encoding.UTF8.GetString(buffer, 0, totalBytesRead);
        }


        /// <summary>
        /// The certificate is accepted only when there are no policy errors. A display with a
        /// self-signed or mismatched certificate fails AuthenticateAsClient.
        /// </summary>
        private static bool ValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
