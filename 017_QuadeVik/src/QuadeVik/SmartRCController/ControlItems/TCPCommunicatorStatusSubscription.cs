/*
 * Keeps a long-lived TCP subscription, optionally over TLS, to the server in xDisplay.ServerUrl
 * and feeds each pushed status into the display. ObserverLoop connects, sends a subscribing
 * display-status request and blocks on reads. ReadPacketsFromBuffer cuts the stream into complete
 * <displaystatus> or <systemconfig> elements, each raised as a ResponseEvent that the class's own
 * handler passes to xDisplay.UpdateDisplayStatusFromXml. Start and Stop drive the loop through a
 * CancellationTokenSource. The loop idles while a tunnel is active or no address is set. Outbound
 * commands each use their own short-lived connection and thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;

namespace QuadeVik.SmartRCController.ControlItems
{
    public class TCPCommunicatorStatusSubscription
    {
        /// <summary>
        /// Holds text that has been received but not yet cut into packets. It is not cleared on
        /// reconnect, so a partial packet left by a dropped connection stays ahead of the new data.
        /// </summary>
        private readonly StringBuilder responseBuffer = new StringBuilder();

        public event ResponseEventHandler ResponseEvent;
        private readonly SmartRCControllerInstance xDisplay;

        private Thread senderThreadCmd;

        // Modern Task & Token management
        private Task observerTask;
        private CancellationTokenSource cts;
        /// <summary>
        /// False before the first start, and true from StopMonitorViewObserver until the next start
        /// creates a fresh source. SendCommandAsync checks it, so commands sent while stopped are
        /// dropped.
        /// </summary>
        public bool IsStopping => cts?.IsCancellationRequested ?? false;
        public bool ObserverRunning { get; private set; } = false;

        public TCPCommunicatorStatusSubscription(SmartRCControllerInstance display)
        {
            this.xDisplay = display;
            this.ResponseEvent += TCPCommunicatorStatusSubscription_ResponseEvent;
        }

        #region Observer Lifecycle

        /// <summary>
        /// Does nothing while ObserverRunning is set, so a second start without a stop is ignored.
        /// The old task is captured before observerTask is replaced.
        /// </summary>
        internal void StartMonitorViewObserver()
        {
            if (ObserverRunning) return;

            ObserverRunning = true;
            cts = new CancellationTokenSource();
            var token = cts.Token;
            var previous = observerTask;

            // The systeminfo initialization request goes out once per start, through the
            // fire-and-forget command path, and only when no tunnel is active.
            if (!xDisplay.HasActiveTunnel)
            {
                SendCommandXml(xDisplay.ServerUrl, createInitializationXmlCommand().InnerXml);
            }

            // Passing the token means a stop that arrives before the task begins cancels the task
            // before it runs. The next start's Wait on that task then throws AggregateException,
            // which is caught. LongRunning gives the loop a dedicated thread, since it blocks for
            // its whole life.
            observerTask = Task.Factory.StartNew(() =>
                                                 {
                                                     // Runs only after the previous loop has left, so responseBuffer has one reader.
                                                     try { previous?.Wait(); } catch (AggregateException) { }
                                                     ObserverLoop(token);
                                                 },
                                                 token,
                                                 TaskCreationOptions.LongRunning,
                                                 TaskScheduler.Default);
        }

        /// <summary>
        /// Returns without waiting. The loop ends when it next checks the token, after the current
        /// read, read timeout or sleep finishes.
        /// </summary>
        internal void StopMonitorViewObserver()
        {
            cts?.Cancel();
            ObserverRunning = false;
        }

        private void ObserverLoop(CancellationToken token)
        {
            Thread.CurrentThread.Name = "SmartRC_Observer_" + xDisplay.Name;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    // While a tunnel is active no subscription is opened and the loop polls every
                    // 2 s. An open subscription also leaves its read loop when a tunnel appears.
                    if (xDisplay.HasActiveTunnel)
                    {
                        Thread.Sleep(2000);
                        continue;
                    }

                    // These checks only test that an address and port are set; the connection
                    // itself uses the host and port from ServerUrl.
                    if (string.IsNullOrWhiteSpace(xDisplay.SmartRCAddress) ||
                        xDisplay.SmartRCAddress == "0.0.0.0" ||
                        xDisplay.SmartRCPort <= 0)
                    {
                        Thread.Sleep(2000);
                        continue;
                    }

                    // This call blocks while data is flowing.
                    // It returns on cancellation or an active tunnel and throws on timeout or network errors.
                    SubscribeStatusRequestXml(xDisplay.ServerUrl,
                                             sendGetDisplayStatusRequestXml(true).InnerXml,
                                             xDisplay.IsSSL, token);

                }
                catch (System.Exception ex)
                {
                    // On any error, wait 5s and re-subscribe.
                    if (!token.IsCancellationRequested)
                    {
                        if (!xDisplay.HasActiveTunnel)
                        {
                            // Errors are logged and ConnectionOK is cleared only when no tunnel is
                            // active. A remote close and a 20 s read timeout both arrive here.
                            Logging.Logging.getLoggingInstance().printOut($"Observer connection lost for {xDisplay.Name}: {ex.Message}. Retrying...", false);
                            xDisplay.ConnectionOK = false;
                        }

                        // This sleep ignores the token, so a stop during it can take up to 5 s to
                        // end the loop.
                        Thread.Sleep(5000);
                    }
                }
            }

            // Also reached after Stop, so ObserverRunning ends false even when Stop raced with the
            // loop. A loop already replaced by a newer start leaves the flag alone.
            if (token == cts?.Token) ObserverRunning = false;
        }

        #endregion

        #region Core Communication

        /// <summary>
        /// Opens one connection, sends the request and raises an event for each complete packet
        /// until cancellation or a tunnel. Leaving the using blocks closes the streams and the
        /// socket. Connect, TLS and read failures propagate to ObserverLoop.
        /// </summary>
        private void SubscribeStatusRequestXml(string serverUrl, string commandXml, bool isSSL, CancellationToken token)
        {
            var uri = new Uri(serverUrl);
            using (var client = new TcpClient())
            {
                // 1. Better timeouts for a 24/7 observer
                client.SendTimeout = 5000;
                // A read that receives nothing for 20 s throws, so a quiet server causes a
                // reconnect 5 s later.
                client.ReceiveTimeout = 20000;

                client.Connect(uri.Host, uri.Port);
                // Marked OK as soon as TCP connects, before the TLS handshake or any reply.
                xDisplay.ConnectionOK = true;

                using (var netStream = client.GetStream())
                {
                    Stream stream = netStream;
                    if (isSSL)
                    {
                        var sslStream = new SslStream(netStream, false, ValidateCertificate);
                        // The URI host is the expected server name. A certificate that
                        // ValidateCertificate rejects makes this call throw, which leads to a
                        // retry.
                        sslStream.AuthenticateAsClient(uri.Host);
                        stream = sslStream;
                    }

                    // Send Subscription Request
                    byte[] outBuffer = Encoding.UTF8.GetBytes(commandXml + "\n");
                    stream.Write(outBuffer, 0, outBuffer.Length);
                    stream.Flush();

					// 2. Pure Blocking Read Loop
					while (!token.IsCancellationRequested && !xDisplay.HasActiveTunnel)
					{
						// Each pass blocks on a single Read and yields zero or more whole packets.
						// Unfinished text waits in responseBuffer for the next pass.
						foreach (string packet in ReadPacketsFromBuffer(stream))
						{
							if (!string.IsNullOrEmpty(packet))
							{
								// Handlers run synchronously on the observer thread. The built-in
								// handler catches its own errors, but an exception from any other
								// subscriber ends this connection and triggers a reconnect.
								ResponseEvent?.Invoke(this, new ResponseEvent(xDisplay.rcControllerInstanceId, packet));
							}
						}

						// 50ms sleep prevents 100% CPU usage on small XML packets
						Thread.Sleep(50);
					}
				}
            }
        }

		/// <summary>
		/// Reads one chunk of up to 16384 bytes and removes every complete packet from the front of
		/// responseBuffer. For example,
		/// "&lt;displaystatus&gt;a&lt;/displaystatus&gt;&lt;systemconfig&gt;b" yields the first
		/// element and keeps "&lt;systemconfig&gt;b".
		/// </summary>
		private List<string> ReadPacketsFromBuffer(Stream stream)
		{
			List<string> completedPackets = new List<string>();
			byte[] buffer = new byte[16384];
			int bytesRead = stream.Read(buffer, 0, buffer.Length);

			if (bytesRead == 0)
			{
				// A zero-byte read means the peer closed the socket. Throwing sends control to
				// ObserverLoop's retry path.
				throw new IOException("Remote host closed connection cleanly.");
			}

			responseBuffer.Append(Encoding.UTF8.GetString(buffer, 0, bytesRead));

			// Past 1,048,576 characters the whole buffer is discarded, including any unfinished
			// packet.
			if (responseBuffer.Length > 1024 * 1024) responseBuffer.Clear();

			string currentData = responseBuffer.ToString();

			while (true)
			{
				// Find the earliest start tag between displaystatus and systemconfig
				int displayStatusStart = currentData.IndexOf("<displaystatus", StringComparison.OrdinalIgnoreCase);
				int systemConfigStart = currentData.IndexOf("<systemconfig", StringComparison.OrdinalIgnoreCase);

				// Packets leave in stream order. If the earliest start tag has no end yet, the
				// loop stops even when a later packet is already complete.
				int startIndex = -1;
				string closingTag = "";

				// Logic to determine which packet appeared first in the stream
				if (displayStatusStart != -1 && (systemConfigStart == -1 || displayStatusStart < systemConfigStart))
				{
					startIndex = displayStatusStart;
					closingTag = "</displaystatus>";
				}
				else if (systemConfigStart != -1)
				{
					startIndex = systemConfigStart;
					closingTag = "</systemconfig>";
				}

				if (startIndex == -1) break; // No start tags found

				int endIndex = currentData.IndexOf(closingTag, startIndex, StringComparison.OrdinalIgnoreCase);
				if (endIndex == -1) break; // Packet started but not finished yet

				// For example, a start at 10, an end at 40 and "</systemconfig>" (15 characters)
				// give (40 + 15) - 10 = 45.
				int length = (endIndex + closingTag.Length) - startIndex;
				completedPackets.Add(currentData.Substring(startIndex, length));

				// CRITICAL: Remove the processed part from the buffer so we don't process it twice
				responseBuffer.Remove(0, startIndex + length);
				// Removing startIndex + length also drops any text before the start tag, so that
				// text never reaches a handler.
				currentData = responseBuffer.ToString();
			}

			return completedPackets;
		}

		#endregion

		#region Event Handling & Updates

		/// <summary>
		/// Registered by the constructor, so every extracted packet reaches
		/// UpdateDisplayStatusFromXml.
		/// </summary>
		private void TCPCommunicatorStatusSubscription_ResponseEvent(object sender, ResponseEvent e)
        {
            if (string.IsNullOrEmpty(e.Response)) return;

            // Matches both <displaystatus> and <systemconfig>
            if (e.Response.Contains("<displaystatus") || e.Response.Contains("<systemconfig"))
            {
                try
                {
                    xDisplay.UpdateDisplayStatusFromXml(e.Response);
                }
                catch (System.Exception ex)
                {
                    // Parse failures are logged and dropped, so one bad packet does not end the
                    // subscription.
                    Logging.Logging.getLoggingInstance().printOut("XML Parse Error in RawDisplayInfo: " + ex.Message, false);
                }
            }
        }

        #endregion

        #region Outbound Commands (Fire and Forget)

        /// <summary>
        /// Waits up to 1 s for the previous command thread, then starts a new one either way, so
        /// slow commands can overlap. It always returns "OK" at once and does not report the
        /// outcome.
        /// </summary>
        private string StartCommandThread(ref Thread thread, string serverUrl, string commandXml)
        {
            if (thread != null && thread.IsAlive)
            {
                thread.Join(1000); // Wait for previous command to finish
            }

            thread = new Thread(() => SendCommandAsync(serverUrl, commandXml, xDisplay.IsSSL));
            thread.Start();
            return "OK";
        }

        /// <summary>
        /// Opens a fresh connection for each command and sends it as UTF-8 with a trailing newline.
        /// It then reads up to 1024 bytes of reply, waiting at most 5 s, before closing. Every
        /// failure is swallowed.
        /// </summary>
        private void SendCommandAsync(string serverUrl, string commandXml, bool isSSL)
        {
            if (IsStopping) return;

            try
            {
                var uri = new Uri(serverUrl);
                using (var client = new TcpClient())
                {
                    client.SendTimeout = 2000;
                    client.ReceiveTimeout = 5000;

                    client.Connect(uri.Host, uri.Port);
                    using (var netStream = client.GetStream())
                    {
                        Stream stream = netStream;

                        if (isSSL)
                        {
                            var sslStream = new SslStream(netStream, false, ValidateCertificate);
                            sslStream.AuthenticateAsClient(uri.Host);
                            stream = sslStream;
                        }

                        byte[] outBuffer = Encoding.UTF8.GetBytes(commandXml + "\n");
                        stream.Write(outBuffer, 0, outBuffer.Length);
                        stream.Flush();

                        byte[] inBuffer = new byte[1024];
                        stream.Read(inBuffer, 0, inBuffer.Length);
                    }
                }
            }
            catch { }
        }

        public string SendCommandXml(string serverUrl, string commandXml) => StartCommandThread(ref senderThreadCmd, serverUrl, commandXml);

        #endregion

        #region XML Helpers

        /// <summary>
        /// Builds an XML declaration followed by &lt;videowallcommand&gt;&lt;systeminit version
        /// request="systeminfo" monitorid="-1"/&gt;&lt;/videowallcommand&gt;. The root gets an
        /// authorization attribute only when UseAuthentication is set. Callers send its InnerXml.
        /// </summary>
        public XmlDocument createInitializationXmlCommand()
        {
            XmlDocument inputDocument = new XmlDocument();
            XmlNode docNode = inputDocument.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            inputDocument.AppendChild(docNode);

            XmlElement vwCommand = inputDocument.CreateElement("videowallcommand");
            if (xDisplay.UseAuthentication) vwCommand.SetAttribute("authorization", xDisplay.getAuthenticationAttributeValue());
            inputDocument.AppendChild(vwCommand);

            XmlElement initElement = inputDocument.CreateElement("systeminit");
            // Uses the invariant culture so the version text does not change with the machine's
            // regional settings.
            initElement.SetAttribute("version", xDisplay.PROTOCOL_VERSION.ToString(System.Globalization.CultureInfo.InvariantCulture));
            initElement.SetAttribute("request", "systeminfo");
            initElement.SetAttribute("monitorid", "-1");
            vwCommand.AppendChild(initElement);

            return inputDocument;
        }

        /// <summary>
        /// Builds the same document with request="displaystatus", adding subscribe="Yes" when
        /// subscribe is true. ObserverLoop rebuilds it for each connection, so the authorization
        /// value is read afresh every time.
        /// </summary>
        internal XmlDocument sendGetDisplayStatusRequestXml(bool subscribe)
        {
            XmlDocument inputDocument = new XmlDocument();
            XmlNode docNode = inputDocument.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            inputDocument.AppendChild(docNode);

            XmlElement vwCommand = inputDocument.CreateElement("videowallcommand");
            if (xDisplay.UseAuthentication) vwCommand.SetAttribute("authorization", xDisplay.getAuthenticationAttributeValue());
            inputDocument.AppendChild(vwCommand);

            XmlElement initElement = inputDocument.CreateElement("systeminit");
            initElement.SetAttribute("version", xDisplay.PROTOCOL_VERSION.ToString(System.Globalization.CultureInfo.InvariantCulture));
            initElement.SetAttribute("request", "displaystatus");
            if (subscribe) initElement.SetAttribute("subscribe", "Yes");
            initElement.SetAttribute("monitorid", "-1");
            vwCommand.AppendChild(initElement);

            return inputDocument;
        }

        /// <summary>
        /// Accepts a certificate only when there are no policy errors.
        /// </summary>
        private static bool ValidateCertificate(object s, X509Certificate c, X509Chain ch, SslPolicyErrors e) => e == SslPolicyErrors.None;

        #endregion
    }
}
