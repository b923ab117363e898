/*
 * Sends a configured command when its map marker is triggered. Protocol 0 issues an HTTP download
 * through WebClient, and protocol 1 writes the command text over a TCP connection. Each send runs
 * on a background thread kept in senderThread, and a new send aborts whichever one is still
 * running. After the first send completes (for TCP, only if it succeeded), a positive
 * MapCommandTimerTime starts a one-shot timer that later sends the elapsed variant,
 * MapCommandElapsedUrl or MapCommandElapsedCMDString. The shared fields cmdType, serverUrl and
 * commandXml carry the choice to the worker thread, so they must be set before it starts.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using System.Net;
using System.Drawing;

namespace BellaLix.Plugin.Map.MapContentType.MapItems
{
    public class MapCMD : MapObjectItem
    {
        private string mapCommandUrl;
        private string mapCommandName;
        private int mapCommandProtocol;
        private string mapCommandIP;
        private int mapCommandPort;
        private string mapCommandString;
        private string mapCommandElapsedCMDString;
        private int mapCommandTimerTime;
        private string mapCommandElapsedUrl;
        /// <summary>
        /// One-shot timer for the elapsed send. It is non-null while a delayed send is pending, and
        /// that stops startCommandTimer from scheduling a second one.
        /// </summary>
        private System.Threading.Timer timer;

        /// <summary>
        /// Leaves every field at its default, so the protocol is 0 and both URLs are null until
        /// they are set.
        /// </summary>
        public MapCMD()
        {
        }

        /// <summary>
        /// Protocol 0 uses cmdUrl and cmdElapsedUrl. Protocol 1 uses cmdDestIP, cmdDestPort,
        /// cmdString and cmdElapsedString. timerTime is the delay in seconds before the elapsed
        /// variant is sent.
        /// </summary>
        public MapCMD(
            Guid mapCommandId,
            String cmdName,
            int cmdProtocol,
            String cmdDestIP,
            int cmdDestPort,
            String cmdString,
            int timerTime,
            String cmdElapsedString,
            String cmdUrl,
            String cmdElapsedUrl,
            float posX,
            float posY,
            System.Drawing.Size size,
            String iconImagePath,
            String iconImagePath_inactive
            ) : base(
                mapCommandId,
                size,
                posX,
                posY,
                iconImagePath,
                iconImagePath_inactive)
        {
            mapCommandName = cmdName;
            mapCommandProtocol = cmdProtocol;
            mapCommandIP = cmdDestIP;
            mapCommandPort = cmdDestPort;
            mapCommandString = cmdString;
            mapCommandTimerTime = timerTime;
            mapCommandElapsedCMDString = cmdElapsedString;
            mapCommandUrl = cmdUrl;
            mapCommandElapsedUrl = cmdElapsedUrl;
        }

        public String MapCommandName
        {
            get
            {
                return this.mapCommandName;
            }
            set
            {
                this.mapCommandName = value;
            }
        }

        public int MapCommandProtocol
        {
            get
            {
                return this.mapCommandProtocol;
            }
            set
            {
                this.mapCommandProtocol = value;
            }
        }

        public String MapCommandIP
        {
            get
            {
                return this.mapCommandIP;
            }
            set
            {
                this.mapCommandIP = value;
            }
        }

        public int MapCommandPort
        {
            get
            {
                return this.mapCommandPort;
            }
            set
            {
                this.mapCommandPort = value;
            }
        }

        public String MapCommandString
        {
            get
            {
                return this.mapCommandString;
            }
            set
            {
                this.mapCommandString = value;
            }
        }

        public String MapCommandUrl
        {
            get
            {
                return this.mapCommandUrl;
            }
            set
            {
                this.mapCommandUrl = value;
            }
        }

        public String MapCommandElapsedUrl
        {
            get
            {
                return this.mapCommandElapsedUrl;
            }
            set
            {
                this.mapCommandElapsedUrl = value;
            }
        }

        public int MapCommandTimerTime
        {
            get
            {
                return this.mapCommandTimerTime;
            }
            set
            {
                this.mapCommandTimerTime = value;
            }
        }

        public String MapCommandElapsedCMDString
        {
            get
            {
                return this.mapCommandElapsedCMDString;
            }
            set
            {
                this.mapCommandElapsedCMDString = value;
            }
        }

        /// <summary>
        /// Raised by the TCP worker with this item's id and a result string that starts with "OK"
        /// or "NOK". MapCMD_responseEvent is attached only when nothing is subscribed yet, so an
        /// external handler added first keeps the timer handler from being added.
        /// </summary>
        public event Display.ResponseEventHandler responseEvent = null;

        /// <summary>
        /// Dispatches on MapCommandProtocol, and any value other than 0, 1 or 2 does nothing.
        /// </summary>
        public void triggerCommand()
        {
            if (mapCommandProtocol == 0) //url
            {
                // Selects MapCommandUrl for the worker thread, which reads cmdType only when it
                // runs.
                cmdType = 0;
                this.sendHttpRequestAsync();
            }
            else if (mapCommandProtocol == 1) //tcp
            {
                this.sendTCPRequest();
            }
            else if (mapCommandProtocol == 2) //udp
            {
                this.sendUDPRequest();
            }
        }


        /// <summary>
        /// Set by the TCP senders just before the worker starts. Only the Host and Port of this URL
        /// are used.
        /// </summary>
        private String serverUrl = "";
        private String commandXml = "";
        /// <summary>
        /// 0 marks the first command and 1 the elapsed one. The HTTP path, the TCP path and the
        /// timer thread all share it.
        /// </summary>
        private int cmdType = 0;

        private System.Threading.TimerCallback callback;

        /// <summary>
        /// Aborts any running sender thread, then starts sendHttpRequest on a new one. Exceptions
        /// from either step are swallowed.
        /// </summary>
        private void sendHttpRequestAsync()
        {
            if (this.senderThread != null)
            {
                try
                {
                    this.senderThread.Abort();
                }
                catch (Exception)
                {
                }
                this.senderThread = null;
            }

            try
            {
                this.senderThread = new System.Threading.Thread(this.sendHttpRequest);
                this.senderThread.Start();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks the URL by cmdType, takes inline credentials out of it, and starts an asynchronous
        /// download with cmdType as the user state, so the completion handler knows which request
        /// finished.
        /// </summary>
        private void sendHttpRequest()
        {
            using (WebClient wc = new WebClient())
            {
                try
                {
                    wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(webClient_DownloadStringCompleted);

                    String url = "";
                    if (cmdType == 0)
                    {
                        url = mapCommandUrl;
                    }
                    else
                    {
                        url = mapCommandElapsedUrl;
                    }

                    if(url.Contains("@"))
                    {
                        //user:pass@URL
                        String userpass = url.Substring(0, url.LastIndexOf("@")); // user:pass
                        userpass = userpass.Substring(userpass.LastIndexOf("/") + 1); // user:pass
                        url = url.Replace(userpass, "");

                        String[] arrUserPass = userpass.Split(':');
                        wc.Credentials = new NetworkCredential(arrUserPass[0], arrUserPass[1]);
                    }
        
                    // A null or malformed URL throws before this point or here, and the general
                    // catch swallows it.
                    Uri address = new Uri(url);

                    wc.DownloadStringAsync(address, cmdType);
                    
                }
                catch (System.Net.WebException webEx)
                {
                    if (webEx.Response is System.Net.HttpWebResponse)
                    {
                        switch (((System.Net.HttpWebResponse)webEx.Response).StatusCode)
                        {
                            case System.Net.HttpStatusCode.NotFound:
                                { break; }

                            default:
                                { break; }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fires for failed downloads as well, and the timer is scheduled either way. Only the
        /// first request (user state 0) with a positive timer time schedules the elapsed request.
        /// </summary>
        private void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (((int)e.UserState) == 0) // send request
            {
                if (mapCommandTimerTime > 0)
                {
                    this.startCommandTimer();
                }
            }
        }

        public void sendTCPRequest()
        {
            if (this.responseEvent == null)
            {
                this.responseEvent += new Display.ResponseEventHandler(MapCMD_responseEvent);
            }
            serverUrl = "http://" + mapCommandIP + ":" + mapCommandPort;
            commandXml = mapCommandString;
            cmdType = 0;
            sendCommandTCP();
        }

        /// <summary>
        /// Works like sendTCPRequest but sends MapCommandElapsedCMDString with cmdType 1, so
        /// MapCMD_responseEvent does not schedule another timer.
        /// </summary>
        public void sendTCPRequestElapsed()
        {
            if (this.responseEvent == null)
            {
                this.responseEvent += new Display.ResponseEventHandler(MapCMD_responseEvent);
            }
            serverUrl = "http://" + mapCommandIP + ":" + mapCommandPort;
            commandXml = mapCommandElapsedCMDString;
            cmdType = 1;
            sendCommandTCP();
        }


        /// <summary>
        /// The single worker thread shared by the HTTP and TCP paths, so starting a send of either
        /// kind aborts the other.
        /// </summary>
        private System.Threading.Thread senderThread;

        // send request
        private String sendCommandTCP()
        {
            // Returns "OK" once the thread starts, and "NOK" only if creating or starting it
            // throws. The real send result arrives later through responseEvent.
            if (this.senderThread != null)
            {
                try
                {
                    this.senderThread.Abort();
                }
                catch (Exception)
                {
                }
                this.senderThread = null;
            }

            try
            {
                this.senderThread = new System.Threading.Thread(this.sendCommandAsyncTCP);
                this.senderThread.Start();

            }
            catch (Exception)
            {
                return "NOK"; 
            }

            return "OK";
        }

        /// <summary>
        /// Connects to the host and port of serverUrl, writes commandXml plus a trailing newline as
        /// UTF-8, and closes the stream and the client in finally without reading any reply.
        /// </summary>
        private void sendCommandAsyncTCP()
        {
            String retVal = "NOK";
            NetworkStream stream = null;
            TcpClient client = null;
            Uri address = new Uri(serverUrl);
            try
            {
                // Create a TcpClient
                client = new TcpClient(address.Host, address.Port);

                // Translate the passed message into UTF-8 and store it as a Byte array.
                Byte[] data = System.Text.Encoding.UTF8.GetBytes(commandXml + "\n");

                stream = client.GetStream();
                stream.Write(data, 0, data.Length);
                stream.Flush();
                retVal = "OK";
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                // On any failure the result starts with "NOK" followed by a line naming the
                // command, and MapCMD_responseEvent uses that prefix to skip the timer.
                retVal = retVal + "\nCouldn't connect to " + mapCommandName + "!";
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (client != null)
                {
                    client.Close();
                }
            }
            // Raised on the worker thread, so handlers run off the caller's thread.
            if (this.responseEvent != null)
            {
                this.responseEvent(this, new Display.ResponseEvent(this.MapItemObjectId, retVal));
            }
        }

        /// <summary>
        /// Schedules the elapsed send only after a successful first TCP send (cmdType 0) with a
        /// positive timer time. After the elapsed send (cmdType 1) it does nothing, which ends the
        /// cycle.
        /// </summary>
        private void MapCMD_responseEvent(object sender, Display.ResponseEvent e)
        {
            if (!e.Response.StartsWith("NOK"))
            {
                if (mapCommandTimerTime > 0)
                {
                    if (cmdType == 0)
                    {
                        this.startCommandTimer();
                    }
                    else
                    {
                        // Don't do anything
                    }
                }
            }
        }

        /// <summary>
        /// Creates a timer due after MapCommandTimerTime seconds with period -1, so it fires once;
        /// for example, 5 gives 5000 ms. If a timer is already pending the call is ignored. Values
        /// above 2147483 overflow int when multiplied by 1000, and a failing constructor is
        /// swallowed.
        /// </summary>
        private void startCommandTimer()
        {
            try
            {
                if (timer == null)
                {
                    callback = new TimerCallback(timer_Tick);
                    timer = new System.Threading.Timer(this.callback, null, mapCommandTimerTime * 1000, -1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and sends the elapsed variant for the current protocol. It
        /// then disposes the timer and clears the field, so a later first send can schedule a new
        /// one.
        /// </summary>
        private void timer_Tick(Object stateInfo)
        {
            try
            {

                if (mapCommandProtocol == 0) //url
                {
                    // cmdType 1 makes sendHttpRequest use MapCommandElapsedUrl and stops its
                    // completion handler from rescheduling.
                    cmdType = 1;
                    this.sendHttpRequestAsync();
                }
                else if (mapCommandProtocol == 1) //tcp
                {
                    this.sendTCPRequestElapsed();
                }
                else if (mapCommandProtocol == 2) //udp
                {
                    this.sendUDPRequestElapsed();
                }

                timer.Dispose();
                timer = null;
            }
            catch (Exception)
            {
            }

        }


        public void sendUDPRequest()
        {
        }

        public void sendUDPRequestElapsed()
        {
        }

    }

}
