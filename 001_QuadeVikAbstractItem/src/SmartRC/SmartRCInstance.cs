/*
 * Holds the connection settings for one SmartRC video wall controller, builds videowallcommand XML
 * messages for it and sends them over TCP, optionally inside TLS. Every send goes through
 * sendRequestXml. It keeps one sender thread field, waits briefly for a running send, and then
 * starts a new thread that connects, writes the XML plus a newline and reads until the peer
 * closes. startObserver sends a display status request at once and then every 30 seconds. Only
 * these observer requests update ConnectionOK, whose setter fires the connection-lost or
 * reconnected trigger item through the platform's message system. Layout commands either send all
 * cameras as a dynamic view, or first set a stored layout and then insert cameras into its slots.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using System.Net.Sockets;
using System.Net.Security;
using System.IO;
using System.Xml;
using System.Timers;
using QuadeVik.AbstractItem.Logging;
using System.Linq;

namespace QuadeVik.AbstractItem.SmartRC
{
    public class SmartRCInstance
    {
        private Item _ReconnectedTrigger = null;
        private Item _ConnectionLostTrigger = null;
        private string _SmartRCAddress = null;
        private int _SmartRCPort = 0;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private bool _isSSL = false;
        private bool _UseAuthentication;
        private Guid _rcControllerId = Guid.Empty;
        /// <summary>
        /// Last known reachability, changed only from observer replies through the ConnectionOK
        /// setter.
        /// </summary>
        private bool connectionOK = false;
        /// <summary>
        /// False until the first assignment to ConnectionOK, so that first result fires a trigger
        /// even when it equals the initial false.
        /// </summary>
        private bool isInitialized = false;
        private string _Name = "?";
        private System.Timers.Timer observerTimer;
        /// <summary>
        /// The most recent sender thread. sendRequestXml uses it to make observer sends back off
        /// and to wait for a running send before starting another.
        /// </summary>
        private Thread senderThreadStatus;

        public Item ReconnectEventTrigger
        {
            get { return _ReconnectedTrigger; }
            set { _ReconnectedTrigger = value; }
        }

        public Guid SmartRCInstanceId
        {
            get { return _rcControllerId; }
            set { _rcControllerId = value; }
        }

        public Item ConnectionLostTrigger
        {
            get { return _ConnectionLostTrigger; }
            set { _ConnectionLostTrigger = value; }
        }

        public string SmartRCAddress
        {
            get { return _SmartRCAddress; }
            set { _SmartRCAddress = value; }
        }

        public int SmartRCPort
        {
            get { return _SmartRCPort; }
            set { _SmartRCPort = value; }
        }

        public string Username
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool IsSSL
        {
            get { return _isSSL; }
            set { _isSSL = value; }
        }

        public bool UseAuthentication
        {
            get { return _UseAuthentication; }
            set { _UseAuthentication = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public override string ToString()
        {
            return _Name;
        }

        public SmartRCInstance
            (Guid controllerId, string name, string smartRCAddress, int smartRCPort, bool isSSL, bool useAuth, string user, string pass, Item connectionLostTrigger, Item reconnectedTrigger)
        {
            this._Name = name;
            this._rcControllerId = controllerId;
            this._ReconnectedTrigger = reconnectedTrigger;
            this._ConnectionLostTrigger = connectionLostTrigger;
            this._SmartRCAddress = smartRCAddress;
            this._SmartRCPort = smartRCPort;
            this._isSSL = isSSL;
            this._UseAuthentication = useAuth;
            this._userName = user;
            this._password = pass;
        }

        public bool ConnectionOK
        {
            get
            {
                return connectionOK;
            }
            set
            {
                // A trigger fires on every change and on the very first assignment. Example: the
                // first status reply fails, so false is stored and the connection-lost trigger
                // fires although the field was already false. A later success fires the
                // reconnected trigger, and repeated successes fire nothing.
                if (value != connectionOK || !isInitialized)
                {
                    connectionOK = value;
                    if (!connectionOK)
                        TriggerConnectionLost();
                    else
                        TriggerReConnection();
                    isInitialized = true;

                }
            }
        }

        /// <summary>
        /// Picks a command path by the command's layout id. Guid.Empty sends every camera as a
        /// dynamic view. Otherwise the resolved SmartRCLayout is applied first and then filled. If
        /// the id is set but no layout object was resolved, only a log line is written and nothing
        /// is sent.
        /// </summary>
        internal void sendRCLayout(string label, SmartRCCommands rcCmd, List<Item> cameras)
        {
            int screenIndex = rcCmd.MonitorIndex;
            if (rcCmd.SmartRCLayoutId.Equals(Guid.Empty))//no hard layout preset selected, so... set layout dynamically
            {
                this.sendDynamicCameraViewCommand("", rcCmd, cameras);
            }
            else //a hard layout preset has been selected... set it first and insert cameras... set it first
            {
                if (rcCmd.SmartRCLayout != null)
                {
                    // Order matters: the setlayout request goes first so the slots exist when the
                    // insert arrives. The second send waits up to 3 seconds for the first sender
                    // thread if that thread still reports Running.
                    this.sendCreateEmptyViewToInsertCommand(rcCmd);
                    this.sendInsertCameraViewItems("", rcCmd, cameras);
                }
                else//hard layout selected but, could not be found in SmartRCInstance COnfig... CAUTION!
                {
                    Logging.Logging.getLoggingInstance().printOut("ATTENTION: SmarRCCommand not executed because the Layout Preset was not found!", false);
                }
            }
        }

        public void sendInsertCameraViewItems(string label, SmartRCCommands rcCmd, List<VideoOS.Platform.Item> cameras)
        {
            string prependString = "http://";
            if (_isSSL)
                prependString = "https://";
            int screenIndex = rcCmd.MonitorIndex;
            string destUrl = prependString + SmartRCAddress + ":" + SmartRCPort.ToString();
            string sendXml = createInsertInLiveViewXmlCommand(label, cameras, rcCmd.SmartRCLayout, screenIndex).InnerXml;
            // The result of sendRequestXml is ignored here. It only tells whether the sender
            // thread started, not what the controller answered.
            this.sendRequestXml(destUrl, sendXml, false);
        }

        internal string sendCreateEmptyViewToInsertCommand(SmartRCCommands rcCmd)
        {
            string prependString = "http://";
            if (_isSSL)
                prependString = "https://";

            int screenIndex = rcCmd.MonitorIndex;
            // This is the platform layout id, not the RCLayoutID of the preset.
            Guid viewLayoutId = rcCmd.SmartRCLayout.LayoutId;
            string destUrl = prependString + SmartRCAddress + ":" + SmartRCPort.ToString();
            string sendXml = createEmptyLayoutViewCommand(screenIndex, viewLayoutId).InnerXml;

            // Returns "OK" when the sender thread starts and "NOK" if starting it throws.
            return this.sendRequestXml(destUrl, sendXml, false);
        }

        public void sendDynamicCameraViewCommand(string label, SmartRCCommands rcCmd, List<Item> cameras)
        {
            string prependString = "http://";
            if (_isSSL)
                prependString = "https://";
            int screenIndex = rcCmd.MonitorIndex;
            string destUrl = prependString + SmartRCAddress + ":" + SmartRCPort.ToString();
            string sendXml = createDynamicLiveViewXmlCommand(label, cameras, screenIndex).InnerXml;
            this.sendRequestXml(destUrl, sendXml, false);
        }

        public void sendNormlizeCameraCommand(string label, SmartRCCommands rcCmd, List<Item> cameras)
        {
            string prependString = "http://";
            if (_isSSL)
                prependString = "https://";
            int screenIndex = rcCmd.MonitorIndex;
            string destUrl = prependString + SmartRCAddress + ":" + SmartRCPort.ToString();
            string sendXml = createNormalizeXmlCommand(label, cameras, screenIndex).InnerXml;
            this.sendRequestXml(destUrl, sendXml, false);
        }

        /// <summary>
        /// Fills the slots of the stored layout: slot i gets the camera at position CameraIndex of
        /// the given list. Slots whose index is past the end of the list are left out. Example:
        /// definitions with indices 0, 1, 2 and two cameras give viewItem elements for slots 0 and
        /// 1 only.
        /// </summary>
        private XmlDocument createInsertInLiveViewXmlCommand(string label, List<VideoOS.Platform.Item> cameraItems, SmartRCLayout smartRCLayout, int screenIndex)
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode node = retDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            retDoc.AppendChild(node);
            XmlElement commandElement = retDoc.CreateElement("videowallcommand");
            if (this._UseAuthentication)
                commandElement.SetAttribute("authorization", getAuthenticationAttributeValue());
            retDoc.AppendChild(commandElement);
            XmlElement systemInitElement = retDoc.CreateElement("systeminit");
            // 6.0 formatted with the invariant culture yields "6", whatever the machine's decimal
            // separator is.
            systemInitElement.SetAttribute("version", (6.0).ToString(System.Globalization.CultureInfo.InvariantCulture));//ATTENTION: if Version still be set to 5... loading of 8 cameras insertInView ins't possible!
            systemInitElement.SetAttribute("request", "live");
            systemInitElement.SetAttribute("monitorid", screenIndex.ToString());
            commandElement.AppendChild(systemInitElement);

            XmlElement matrixCommandElement = retDoc.CreateElement("matrixcommand");
            matrixCommandElement.SetAttribute("videolayout", "-1");//tell SmartRC's existing layout will remain... no layout change will be done
            matrixCommandElement.SetAttribute("storeactualview", "2");//store the view's history after this action has been executed...SmartRC will know it can go back to this view if he wishes
            matrixCommandElement.SetAttribute("replace", "1");//set to 1... if inserts and layout is 1x3 and 3 cameras (or 2x3.. and 6 cams) shall be inserted!!! Dunno know why it doesn't work with 0!!!
            for (int i = 0; i < smartRCLayout.ViewItemsDefintion.Length; i++)
            {
                ViewItemRepType currentViewItem = smartRCLayout.ViewItemsDefintion[i];
                if (cameraItems.Count > currentViewItem.CameraIndex)
                {
                    VideoOS.Platform.Item currentCameraItem = cameraItems[currentViewItem.CameraIndex];
                    XmlElement ve = retDoc.CreateElement("viewItem");
                    ve.SetAttribute("type", "camera");
                    ve.SetAttribute("id", currentCameraItem.FQID.ObjectId.ToString());
                    ve.SetAttribute("name", currentCameraItem.Name);
                    ve.SetAttribute("index", i.ToString());
                    // Playback slots start at the current local time, written as dd.MM.yyyy
                    // HH:mm:ss. They carry loopsec as "pre,after" seconds, such as "10,10" with
                    // the ViewItemRepType defaults, and playback is written as "True".
                    if (currentViewItem.Mode == RepTypeMode.play)
                    {
                        ve.SetAttribute("playback", true.ToString());
                        string actualDateTime = DateTime.Now.Day.ToString("00") + "."
                           + DateTime.Now.Month.ToString("00") + "."
                           + DateTime.Now.Year.ToString("0000") + " "
                           + DateTime.Now.Hour.ToString("00") + ":"
                           + DateTime.Now.Minute.ToString("00") + ":"
                           + DateTime.Now.Second.ToString("00");
                        ve.SetAttribute("playtime", actualDateTime);
                        ve.SetAttribute("loopsec", currentViewItem.PreEventSeconds.ToString() + "," + currentViewItem.AfterEventSeconds.ToString());
                        ve.SetAttribute("text", currentCameraItem.Name ?? "");
                    }
                    matrixCommandElement.AppendChild(ve);
                }
            }
            commandElement.AppendChild(matrixCommandElement);
            return retDoc;
        }

        /// <summary>
        /// Sends every camera in list order with no slot index. It sets videolayout -1 and
        /// storeactualview 2 as the insert command does, but leaves out replace.
        /// </summary>
        private XmlDocument createDynamicLiveViewXmlCommand(string label, List<VideoOS.Platform.Item> cameraItems, int systemScreenIndex)
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode node = retDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            retDoc.AppendChild(node);
            XmlElement commandElement = retDoc.CreateElement("videowallcommand");
            if (this._UseAuthentication)
                commandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            retDoc.AppendChild(commandElement);
            XmlElement systemInitElement = retDoc.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", (6.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemInitElement.SetAttribute("request", "live");
            systemInitElement.SetAttribute("monitorid", systemScreenIndex.ToString());
            commandElement.AppendChild(systemInitElement);

            XmlElement matrixCommandElement = retDoc.CreateElement("matrixcommand");
            matrixCommandElement.SetAttribute("videolayout", "-1");
            matrixCommandElement.SetAttribute("storeactualview", "2");
            foreach (VideoOS.Platform.Item cameraItem in cameraItems)
            {
                XmlElement ve = retDoc.CreateElement("viewItem");
                ve.SetAttribute("type", "camera");
                ve.SetAttribute("id", cameraItem.FQID.ObjectId.ToString());
                ve.SetAttribute("name", cameraItem.Name);
                matrixCommandElement.AppendChild(ve);
            }
            commandElement.AppendChild(matrixCommandElement);
            return retDoc;
        }

        /// <summary>
        /// Same envelope with request normalize, but the cameras go into a normalizecommand element
        /// instead of a matrixcommand.
        /// </summary>
        private XmlDocument createNormalizeXmlCommand(string label, List<VideoOS.Platform.Item> cameraItems, int systemScreenIndex)
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode node = retDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            retDoc.AppendChild(node);
            XmlElement commandElement = retDoc.CreateElement("videowallcommand");
            if (this._UseAuthentication)
                commandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            retDoc.AppendChild(commandElement);
            XmlElement systemInitElement = retDoc.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", (6.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemInitElement.SetAttribute("request", "normalize");
            systemInitElement.SetAttribute("monitorid", systemScreenIndex.ToString());
            commandElement.AppendChild(systemInitElement);

            XmlElement normalizeCommandElement = retDoc.CreateElement("normalizecommand");
            foreach (VideoOS.Platform.Item cameraItem in cameraItems)
            {
                XmlElement ve = retDoc.CreateElement("viewItem");
                ve.SetAttribute("type", "camera");
                ve.SetAttribute("id", cameraItem.FQID.ObjectId.ToString());
                ve.SetAttribute("name", cameraItem.Name);
                normalizeCommandElement.AppendChild(ve);
            }
            commandElement.AppendChild(normalizeCommandElement);
            return retDoc;
        }

        /// <summary>
        /// Carries only a systeminit element with request setlayout and the layout id. It includes
        /// no cameras, and here storeactualview sits on systeminit.
        /// </summary>
        private XmlDocument createEmptyLayoutViewCommand(int monitorIndex, Guid viewLayoutId)
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode node = retDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            retDoc.AppendChild(node);
            XmlElement commandElement = retDoc.CreateElement("videowallcommand");
            if (this._UseAuthentication)
                commandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            retDoc.AppendChild(commandElement);

            XmlElement systemInitElement = retDoc.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", (6.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemInitElement.SetAttribute("storeactualview", "2");
            systemInitElement.SetAttribute("request", "setlayout");
            systemInitElement.SetAttribute("monitorid", monitorIndex.ToString());
            systemInitElement.SetAttribute("layoutid", viewLayoutId.ToString());
            commandElement.AppendChild(systemInitElement);
            return retDoc;
        }

        /// <summary>
        /// Logs, then sends a TriggerCommand message to the configured trigger item. A null trigger
        /// throws at the Name access, and the catch then drops the message without logging.
        /// </summary>
        private void TriggerConnectionLost()
        {
            try { 
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Smart RC instance " + this.Name + " connection lost triggering Event " + _ConnectionLostTrigger.Name, false);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), _ConnectionLostTrigger.FQID);
            }
            catch (Exception)
            {
            }
        }

        private void TriggerReConnection()
        {
            try
            {
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Smart RC instance " + this.Name + " reconnection triggering Event " + _ReconnectedTrigger.Name, false);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), _ReconnectedTrigger.FQID);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The timer is created once and reused across restarts until stopObserver disposes it. A
        /// status request goes out at once, so the state is known without waiting for the first
        /// 30-second (30000 ms) interval.
        /// </summary>
        internal void startObserver()
        {
            if (this.observerTimer == null) {
                this.observerTimer = new System.Timers.Timer(30000);
                // Hook up the Elapsed event for the timer. 
                this.observerTimer.Elapsed += ObserverTimer_Elapsed;
            }
            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Smart RC observer started for " + this.SmartRCAddress + " port " + this.SmartRCPort.ToString() , false);
            this.sendGetDisplayStatusCommand(true);
            this.observerTimer.Start();
        }

        /// <summary>
        /// Disposes and clears the timer so the next startObserver builds a new one. It then aborts
        /// the last sender thread, which may be a user command rather than a status poll.
        /// </summary>
        internal void stopObserver()
        {
            if (this.observerTimer != null)//if restart cause explicetely of an xProtect client check for stop already executed by stopFeature
            {
                this.observerTimer.Stop();
                this.observerTimer.Elapsed -= ObserverTimer_Elapsed;
                this.observerTimer.Dispose();
                this.observerTimer = null;
            }
            try
            {
                if (this.senderThreadStatus != null)
                    this.senderThreadStatus.Abort();
            }
            catch (Exception)
            { }
            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Smart RC observer stopped for " + this.SmartRCAddress + " port " + this.SmartRCPort.ToString() , false);
        }

        /// <summary>
        /// Runs on a thread-pool thread every 30 seconds. The request is sent as an observer, so it
        /// backs off while another send is running.
        /// </summary>
        private void ObserverTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.sendGetDisplayStatusCommand(true);//register as an observer command... just to avoid registering of too many threads...
            }
            catch (Exception ex)
            {
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Something went wrong by connecting to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + "\n" + ex.Message, false);
            }
        }

        /// <summary>
        /// Asks for the display status of monitor 0. With isObserver true, the reply decides
        /// ConnectionOK; the returned string only reflects whether the sender thread started.
        /// </summary>
        internal string sendGetDisplayStatusCommand(bool isObserver)
        {
            string prependString = "http://";
            if (_isSSL)
                prependString = "https://";
            string destUrl = prependString + this._SmartRCAddress + ":" + this._SmartRCPort.ToString();
            return this.sendRequestXml(destUrl, sendGetDisplayStatusRequestXml().InnerXml, isObserver);
        }

        /// <summary>
        /// Base64 of the trimmed "user:pass" text in UTF-8. Example: user a and password b give
        /// "YTpi".
        /// </summary>
        private string getAuthenticationAttributeValue()
        {
            string userPass = this._userName.Trim() + ":" + this._password.Trim();
            byte[] encUserPass = System.Text.Encoding.UTF8.GetBytes(userPass);
            return Convert.ToBase64String(encUserPass);
        }

        private XmlDocument sendGetDisplayStatusRequestXml()
        {
            XmlDocument retDoc = new XmlDocument();
            XmlNode node = retDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            retDoc.AppendChild(node);
            XmlElement commandElement = retDoc.CreateElement("videowallcommand");
            if (this._UseAuthentication)
                commandElement.SetAttribute("authorization", this.getAuthenticationAttributeValue());
            retDoc.AppendChild(commandElement);
            XmlElement systemInitElement = retDoc.CreateElement("systeminit");
            systemInitElement.SetAttribute("version", (6.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
            systemInitElement.SetAttribute("request", "displaystatus");
            systemInitElement.SetAttribute("monitorid", "0");
            commandElement.AppendChild(systemInitElement);
            return retDoc;
        }

        private string sendRequestXml(string serverUrl, string commandXml, bool isObserver)
        {
            // An observer poll is skipped, not queued, while the previous sender still reports
            // Running, and it still returns "OK". The next timer tick tries again.
            if (isObserver && senderThreadStatus != null && senderThreadStatus.ThreadState == ThreadState.Running)
            {
                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Is currently sending to " + serverUrl + "! Observer needs to wait once as it has lower Priority...", false);
                return "OK";
            }

            if (senderThreadStatus != null)
            {
                try
                {
                    // Any other send waits up to 3000 ms for a running sender, then replaces the
                    // field whether or not that thread has finished.
                    if (senderThreadStatus.ThreadState == System.Threading.ThreadState.Running)
                        senderThreadStatus.Join(3000);
                }catch(Exception) { }
                this.senderThreadStatus = null;
            }
            //TRY another thread to avoid long waiting triggers outside...
            try
            {
                // Sending on a separate thread keeps the caller, such as an event trigger, from
                // blocking on connect and read timeouts.
                senderThreadStatus = new Thread(() =>
                {
                    sendCommandAsync(serverUrl, commandXml, this._isSSL, isObserver);
                });
                senderThreadStatus.Start();
            }
            catch (Exception)
            {
                return "NOK";
            }
            return "OK";
        }

        private void sendCommandAsync(string serverUrl, string commandXml, bool isSSL, bool isObserver)
        {
            string response = "NOK";
            Stream stream = null;
            TcpClient client = null;
            System.Uri _uri = new System.Uri(serverUrl);
            try
            {
                client = new TcpClient();
                // Timeouts are in milliseconds: 1 s for writes and 2 s for each read. A read that
                // times out throws an IOException, which is handled below.
                client.SendTimeout = 1000;
                client.ReceiveTimeout = 2000;
                client.Connect(_uri.Host, _uri.Port);
                if (client.Connected == true)
                {
                    Byte[] data = System.Text.Encoding.UTF8.GetBytes(commandXml + "\n");//Datenbytes aus Nachricht erzeugen

                    if (isSSL)
                    {
                        // The TLS handshake uses the controller's host name. ValidateCertificate
                        // accepts the certificate only when there are no policy errors, and a
                        // failed handshake lands in the general catch below.
                        stream = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(ValidateCertificate), null);
                        (stream as SslStream).AuthenticateAsClient(_uri.Host);
                    }
                    else
                        stream = client.GetStream();

                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                    // Empfangsbytes
                    Byte[] rsp = new Byte[512000];
                    int read = -1;
                    int pos = 0;
                    // Reads 1024-byte chunks until Read returns 0, that is, until the controller
                    // closes the connection. pos counts only the bytes actually received, so only
                    // those are decoded.
                    while (read != 0)
                    {
                        Byte[] bRead = new Byte[1024];
                        read = stream.Read(bRead, 0, bRead.Length);
                        bRead.CopyTo(rsp, pos);
                        pos = pos + read;
                    }
                    response = System.Text.Encoding.UTF8.GetString(rsp, 0, pos);
                    // Any non-empty reply counts as reachable, and its content is not inspected.
                    // Only observer sends change ConnectionOK, so a failed user command leaves the
                    // state as it was.
                    if (!response.Equals(string.Empty))
                    {
                        if (isObserver)
                        {
                            if (!this.ConnectionOK)
                                QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("OK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + " established!", false);
                            this.ConnectionOK = true;
                        }
                    }
                    else
                        if (isObserver)
                    {
                        if (this.ConnectionOK)
                            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("NOK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + " not established -> Response was empty!", false);
                        this.ConnectionOK = false;
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // I/O errors, including read timeouts, mark an observer poll as a lost connection.
                if (isObserver)
                {
                    if (this.ConnectionOK)
                        QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("NOK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + " not established -> Response was empty!", false);
                    this.ConnectionOK = false;
                }
            }
            catch (Exception)
            {
                // Other failures, such as a refused connection or a failed TLS handshake, also
                // mark an observer poll as lost.
                if (isObserver)
                {
                    if (this.ConnectionOK)
                    {
                        response = response + "\nCouldn't connect to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + "!";
                        QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("NOK Connection to " + this.SmartRCAddress + " on port " + this.SmartRCPort.ToString() + " not established -> Response was empty!", false);
                    }
                    this.ConnectionOK = false;
                }
            }
            finally
            {
                // The stream is closed before the client. For TLS this also closes the inner
                // network stream, because the SslStream was created without leaving it open.
                if (stream != null)
                    stream.Close();
                if (client != null)
                    client.Close();
            }
        }

        //RemoteCertificateValidationCallback Implementierung
        //SSL kommunikation nur mit gültigem Zertifikat zulassen
        private static bool ValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            //nur ohne policyError true
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }


}
