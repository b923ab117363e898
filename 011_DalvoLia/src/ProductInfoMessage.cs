/*
 * Exchanges product version checks and update prompts over VideoOS platform messaging, with one
 * ProductInfoMessage instance acting as service side or smart client side depending on isService.
 * On the client, a background loop posts the installed products as XML built by
 * SimpleXmlSerializer; the service side raises GetLatestProductRequestReceived with the request's
 * source, and sendGetLatestProductVersionResponse posts a reply to a given destination. The client
 * pairs each reply with its installed list and shows a taskbar notification when something is
 * newer. On the notification's button it opens UpdateWindow and starts an elevated updater from a
 * temp folder before shutting the host down. Close stops the loop and unregisters every handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;

using Application = System.Windows.Application;

namespace DalvoLia
{
    /// <summary>
    /// Hand-built XML mapping for ProductInfo: the list form wraps ProductInfo elements in a
    /// Products root, while the single form is one bare ProductInfo element.
    /// </summary>
    public static class SimpleXmlSerializer
    {
        #region ProductInfo

        /// <summary>
        /// Rewrites each product's Url in place before writing it, so the caller's objects change
        /// as well. Null strings are written as empty elements and therefore come back from
        /// Deserialize as empty strings, not null.
        /// </summary>
        public static string Serialize(List<ProductInfo> products)
        {
            XElement root = new XElement("Products");
            foreach (var product in products)
            {
                // Localhost URLs are swapped for the host name of the master site's server, so
                // other machines reading the list get an address they can reach.
                string currentServerHostname = EnvironmentManager.Instance.MasterSite.ServerId.ServerHostname;
                product.Url = UrlHelper.FixLocalhostUrl(product.Url, currentServerHostname);

                XElement productElem = new XElement("ProductInfo",
                    new XElement("Name", product.Name ?? ""),
                    new XElement("Version", product.Version ?? ""),
                    new XElement("RVersion", product.RVersion ?? ""),
                    new XElement("Url", product.Url ?? ""),
                    new XElement("InstallerFunction", product.InstallerFunction.ToString())
                );
                root.Add(productElem);
            }

            // DisableFormatting gives XML with no indentation or line breaks, e.g.
            // <Products><ProductInfo><Name>A</Name>...</ProductInfo></Products>.
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Reads only the direct ProductInfo children of whatever root is given. A missing text
        /// element becomes null, a missing InstallerFunction becomes 0, and non-numeric
        /// InstallerFunction text makes the int? cast throw.
        /// </summary>
        public static List<ProductInfo> Deserialize(string xml)
        {
            XElement root = XElement.Parse(xml);
            List<ProductInfo> products = new List<ProductInfo>();
            foreach (var elem in root.Elements("ProductInfo"))
            {
                ProductInfo p = new ProductInfo
                {
                    Name = (string)elem.Element("Name"),
                    Version = (string)elem.Element("Version"),
                    RVersion = (string)elem.Element("RVersion"),
                    Url = (string)elem.Element("Url"),
                    InstallerFunction = (int?)elem.Element("InstallerFunction") ?? 0
                };
                products.Add(p);
            }

            return products;
        }

        /// <summary>
        /// Same element layout as one entry of Serialize, but without the localhost rewrite and
        /// without a Products root; DeserializeProduct reads it back.
        /// </summary>
        public static string SerializeProduct(ProductInfo product)
        {
            XElement productElem = new XElement("ProductInfo",
                new XElement("Name", product.Name ?? ""),
                new XElement("Version", product.Version ?? ""),
                new XElement("RVersion", product.RVersion ?? ""),
                new XElement("Url", product.Url ?? ""),
                new XElement("InstallerFunction", product.InstallerFunction.ToString())
            );

            return productElem.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Expects the ProductInfo element itself as root, as written by SerializeProduct; it reads
        /// the payload of ProductVersionForceUpdateRequest.
        /// </summary>
        public static ProductInfo DeserializeProduct(string xml)
        {
            var productElem = XElement.Parse(xml);
            ProductInfo p = new ProductInfo
            {
                Name = (string)productElem.Element("Name"),
                Version = (string)productElem.Element("Version"),
                RVersion = (string)productElem.Element("RVersion"),
                Url = (string)productElem.Element("Url"),
                InstallerFunction = (int?)productElem.Element("InstallerFunction") ?? 0
            };

            return p;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// If the URL contains 'localhost' or '127.0.0.1', replace that host portion
        /// with <paramref name="baseHostname"/> to avoid publishing uninstall paths of Smart Client clients.
        /// </summary>
        public static class UrlHelper
        {
            public static string FixLocalhostUrl(string originalUrl, string baseHostname)
            {
                if (string.IsNullOrWhiteSpace(originalUrl))
                    return originalUrl;

                if (!Uri.TryCreate(originalUrl, UriKind.Absolute, out Uri uri))
                    return originalUrl;

                // Check for "localhost" (case-insensitive) or "127.0.0.1"
                if (uri.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                    uri.Host.Equals("127.0.0.1"))
                {
                    // Construct a new URL replacing only the host
                    var builder = new UriBuilder(uri)
                    {
                        Host = baseHostname
                    };
                    return builder.Uri.ToString();
                }

                // If no "localhost" or IP match, return unchanged
                return originalUrl;
            }
        }

        #endregion
    }

    /// <summary>
    /// Singleton holding both sides of the messaging; most fields are used by one side only, and
    /// _IsService decides which filters startMessagingCommunication registers and
    /// cleanUpMessageCommunication removes.
    /// </summary>
    public class ProductInfoMessage
    {
        #region Messaging

        /// <summary>
        /// Communication ids used both as CommunicationIdFilter keys and as Message ids. The
        /// service listens for the GetLatest request; the client listens for the response, the
        /// force update request and the client info request.
        /// </summary>
        public static string ProductVersionGetLatestResponse = "SymeRel.GetLatest.Response";
        public static string ProductVersionGetLatestRequest = "SymeRel.GetLatest.Request";
        public static string ProductVersionForceUpdateRequest = "SymeRel.ForceUpdate.Request";
        public static string ClientInfoRequest = "SymeRel.ClientInfo.Request";
        public static string ClientInfoResponse = "SymeRel.ClientInfo.Response";
        /// <summary>
        /// Registration handles returned by RegisterCommunicationFilter and RegisterReceiver, kept
        /// so cleanUpMessageCommunication can unregister the same objects.
        /// </summary>
        private MessageCommunication _messageCommunication;
        private object _LastesProductVersionRequester;
        private object _LatestProductVersionReceiver;
        private object _ForceProductVersionRequest;
        private object _ClientInfoRequestReceived;
        private object _MessageButtonReceiver;
        private object _MessageCancelReceiver;
        /// <summary>
        /// These events pass an object array or a dialog result as the sender argument instead of
        /// the real sender, so handlers must cast sender to read the payload.
        /// </summary>
        public event EventHandler GetLatestProductRequestReceived;
        public event EventHandler AutoUpdateStatusChangedHandler;
        public event EventHandler ClientInfoRequestedEvent;

        /// <summary>
        /// Shared instance returned by CreateInstance and Instance; Close sets it back to null.
        /// </summary>
        private static ProductInfoMessage statusInstance;
        /// <summary>
        /// MinValue makes the first check in GetDownloadManagerVersion always send a request.
        /// </summary>
        private DateTime _lastVersionReceived = DateTime.MinValue;

        private bool _IsService;

        /// <summary>
        /// Client-only address: requests are posted with it as sender, and responses are accepted
        /// only when their destination matches it.
        /// </summary>
        private FQID _senderFQID;

        /// <summary>
        /// Set when the user removes the regular update notification; SendSmartClientMessage then
        /// shows nothing more, and no code here sets it back to false.
        /// </summary>
        private bool _UpdateMessageRemoved = false;

        /// <summary>
        /// Installed products; positions in this list are matched index by index against
        /// _LatestServerProductInfo.
        /// </summary>
        List<ProductInfo> _InstalledProductInfo = new List<ProductInfo>();
        List<ProductInfo> _LatestServerProductInfo = new List<ProductInfo>();
        /// <summary>
        /// Each array is a pair {installed, latest from server}. The first list holds only pairs
        /// where the server entry is newer; the second holds every product the server knows.
        /// </summary>
        List<ProductInfo[]> _AvailableUpdatesProductList = new List<ProductInfo[]>();
        List<ProductInfo[]> _AllProductsVersionList = new List<ProductInfo[]>();
        bool _DoAutoUpdate = true;

        /// <summary>
        /// Fixed id of the regular update notification, compared with button and removal
        /// indications to tell them apart from the force update notification.
        /// </summary>
        Guid versionMessageId = Guid.NewGuid();

        /// <summary>
        /// isRunning and cts both stop the background loop; Close clears the flag and cancels the
        /// token.
        /// </summary>
        private bool isRunning = true;
        private CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Force update state: its own message object, id and list of requested products, kept
        /// apart from the regular version notification.
        /// </summary>
        SmartClientMessageData smartClientMessageData = new SmartClientMessageData();
        SmartClientMessageData smartClientForceUpdateMessage = new SmartClientMessageData();
        List<ProductInfo> forceUpdateProductInfoList = new List<ProductInfo>();
        Guid forceUpdateMessageId = Guid.NewGuid();

        /// <summary>
        /// Private so that CreateInstance controls creation. The service side only registers its
        /// filter; the client side also starts the polling loop on a thread pool task.
        /// </summary>
        private ProductInfoMessage(bool isService, List<ProductInfo> productInfo, bool doAutoUpdate, int startDelay)
        {
            _IsService = isService;
            _InstalledProductInfo = productInfo;
            _DoAutoUpdate = doAutoUpdate;

            startMessagingCommunication();

            if (!_IsService)
            {
                // A fresh random identity for this client instance, so a response can be addressed
                // to it and other clients ignore it.
                _senderFQID = new FQID
                {
                    ObjectIdString = Guid.NewGuid().ToString(),
                    ObjectId = Guid.NewGuid(),
                };
                // startDelay is in milliseconds and postpones the first request.
                Task.Run(() => GetDownloadManagerVersion(cts.Token, startDelay));
            }
        }

        /// <summary>
        /// Polling loop that wakes once a minute and sends a request unless a response came in the
        /// last 45 seconds. Example: a response 40 seconds ago skips this round, while one 50
        /// seconds ago, or none yet, sends the installed list again.
        /// </summary>
        private async Task GetDownloadManagerVersion(CancellationToken token, int startDelay)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(startDelay), token);

            while (isRunning)
            {
                // Check if we were asked to stop
                if (token.IsCancellationRequested)
                {
                    break;
                }

                // Attempt the update check
                try
                {
                    // Only check if '_lastVersionReceived' is older than 45 seconds.
                    // If we got no response back yet (or if now+45 is still below '_lastVersionReceived'),
                    // send the next request.
                    if (_lastVersionReceived.AddSeconds(45).Ticks < DateTime.Now.Ticks)
                    {                       
                        // Failures are swallowed both here and inside the static sender, so the
                        // loop keeps running.
                        sendGetLatestProductVersionRequest(_InstalledProductInfo, _senderFQID);
                    }
                }
                catch (Exception) { }

                // After checking once (with or without error), sleep for 1 minute.
                try
                {
                    await Task.Delay(TimeSpan.FromMinutes(1), token);
                }
                catch (TaskCanceledException)
                {
                    // Task.Delay was canceled, we can stop immediately
                    Console.WriteLine("Delay interrupted, stopping immediately.");
                    break;
                }
            }
        }
        /// <summary>
        /// On a lost connection every filter and receiver for this side is unregistered and
        /// registered again on the connection object MessageCommunicationManager returns for the
        /// master site. A change to the connected state does nothing.
        /// </summary>
        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (!_messageCommunication.IsConnected)
            {
                cleanUpMessageCommunication();
                startMessagingCommunication();
            }
        }

        #endregion

        #region object Creation

        /// <summary>
        /// Only the first call builds the instance. Later calls ignore isService, productInfo and
        /// startDelay and only overwrite DoAutoUpdate on the existing one.
        /// </summary>
        public static ProductInfoMessage CreateInstance(bool isService, List<ProductInfo> productInfo, bool doAutoUpdate, int startDelay)
        {
            if (statusInstance == null)
            {
                statusInstance = new ProductInfoMessage(isService, productInfo, doAutoUpdate, startDelay);
            }
            statusInstance._DoAutoUpdate = doAutoUpdate;
            return statusInstance;
        }

        /// <summary>
        /// Returns null before CreateInstance and after Close.
        /// </summary>
        public static ProductInfoMessage Instance()
        {
            return statusInstance;
        }

        /// <summary>
        /// Starts or reuses the communication for the master site server, then registers receivers
        /// for one side. The handles stored here must match what cleanUpMessageCommunication
        /// unregisters for the same _IsService value.
        /// </summary>
        private void startMessagingCommunication()
        {
            MessageCommunicationManager.Start(
                    EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(
                    EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;

            if (_IsService)
            {
                //Init receivers for message to download service
                _LastesProductVersionRequester = _messageCommunication.RegisterCommunicationFilter(
                    ProductVersionGetLatestRequestReceiver,
                    new CommunicationIdFilter(ProductVersionGetLatestRequest));
            }
            else
            {
                //Init receivers for message to smart client
                _LatestProductVersionReceiver = _messageCommunication.RegisterCommunicationFilter(
                    ProductVersionGetLatestResponseReceiver,
                    new CommunicationIdFilter(ProductVersionGetLatestResponse));
                // These two are local environment receivers rather than server communication
                // filters; they catch the smart client's own notification button and removal
                // indications.
                _MessageButtonReceiver = EnvironmentManager.Instance.RegisterReceiver(
                     SmartClientMessageButtonClickedIndicationReceiver,
                    new MessageIdFilter("SmartClient.SmartClientMessageButtonClickedIndication"));
                _MessageCancelReceiver = EnvironmentManager.Instance.RegisterReceiver(
                     SmartClientMessageRemovedIndicationReceiver,
                    new MessageIdFilter("SmartClient.SmartClientMessageRemovedIndication"));
                _ForceProductVersionRequest = _messageCommunication.RegisterCommunicationFilter(
                    ProductVersionForceUpdateRequestReceiver,
                    new CommunicationIdFilter(ProductVersionForceUpdateRequest));
                _ClientInfoRequestReceived = _messageCommunication.RegisterCommunicationFilter(
                    ClientRequestReceiver,
                    new CommunicationIdFilter(ClientInfoRequest));


            }
        }

        #endregion

        #region MessageReceiver        

        #region MessageReceiver For Service Side

        /// <summary>
        /// Service side: deserializes only when someone listens. The handler gets object[] { source
        /// FQID, installed list }, and sendGetLatestProductVersionResponse can address its reply to
        /// that source.
        /// </summary>
        private object ProductVersionGetLatestRequestReceiver(Message message, FQID dest, FQID source)
        {
            if (GetLatestProductRequestReceived != null)
            {
                List<ProductInfo> productInfo = SimpleXmlSerializer.Deserialize((string)message.Data);;

                GetLatestProductRequestReceived(new object[] { source, productInfo }, new EventArgs());
            }
            return null;
        }

        #endregion

        #region MessageReceiver For Client Side

        /// <summary>
        /// Setters replace the whole list; the response receiver reads whichever list is current at
        /// that moment.
        /// </summary>
        public List<ProductInfo> InstalledProductInfo
        {
            get
            {
                return _InstalledProductInfo;
            }
            set
            {
                _InstalledProductInfo = value;
            }
        }

        public List<ProductInfo> LatestServerProductInfo
        {
            get
            {
                return _LatestServerProductInfo;
            }
            set
            {
                _LatestServerProductInfo = value;
            }
        }

        /// <summary>
        /// Read by SendSmartClientMessage; false suppresses the regular update notification but not
        /// force update notifications.
        /// </summary>
        public bool DoAutoUpdate
        {
            get
            {
                return _DoAutoUpdate;
            }
            set
            {
                _DoAutoUpdate = value;
            }
        }


        public List<ProductInfo[]> AvailableUpdatesProductList
        {
            get
            {
                return _AvailableUpdatesProductList;
            }
            set
            {
                _AvailableUpdatesProductList = value;
            }
        }

        public List<ProductInfo[]> AllProductsVersionList
        {
            get
            {
                return _AllProductsVersionList;
            }
            set
            {
                _AllProductsVersionList = value;
            }
        }

        /// <summary>
        /// Handles a response only when it is addressed to this client's _senderFQID. Server and
        /// installed entries are paired by position, so the response must list at least as many
        /// products as are installed, in the same order. Entries bearing the ProductNotFound name
        /// are left out of both result lists.
        /// </summary>
        private object ProductVersionGetLatestResponseReceiver(Message message, FQID dest, FQID source)
        {


            if (dest.EqualGuids(_senderFQID))
            {
                // Recording the time here makes the polling loop skip requests for the next 45
                // seconds.
                _lastVersionReceived = DateTime.Now;
                _LatestServerProductInfo = SimpleXmlSerializer.Deserialize((string)message.Data);
                // Both lists are rebuilt from scratch on each response.
                _AvailableUpdatesProductList.Clear();
                _AllProductsVersionList.Clear();
                for (int i = 0; i < _InstalledProductInfo.Count; i++)
                {
                    if (!_LatestServerProductInfo[i].Name.Equals(ProductInfo.ProductNotFound.Name))
                    {
                        // CompareTo above 0 means the server entry compares greater than the
                        // installed one, so the pair counts as an available update.
                        if (_LatestServerProductInfo[i].CompareTo(_InstalledProductInfo[i]) > 0)
                        {
                            _AvailableUpdatesProductList.Add(new ProductInfo[] { _InstalledProductInfo[i], _LatestServerProductInfo[i] });

                        }
                        _AllProductsVersionList.Add(new ProductInfo[] { _InstalledProductInfo[i], _LatestServerProductInfo[i] });

                    }
                }
                // No notification when nothing is newer; SendSmartClientMessage still applies its
                // own checks.
                if (_AvailableUpdatesProductList.Count > 0)
                {
                    SendSmartClientMessage();
                }
            }

            return null;
        }

        /// <summary>
        /// Client side: reads one ProductInfo element from the force update request and hands it to
        /// SendSmartClientMessageForceUpdate.
        /// </summary>
        private object ProductVersionForceUpdateRequestReceiver(Message message, FQID destination, FQID source)
        {
            ProductInfo product = SimpleXmlSerializer.DeserializeProduct((string)message.Data);
            foreach (ProductInfo[] pi in _AllProductsVersionList)
            {
                if (pi[0].Name.Equals(product.Name))
                {
                    SendSmartClientMessageForceUpdate(product);
                    return null;
                }
            }
            SendSmartClientMessageForceUpdate(product);

            return null;

        }

        /// <summary>
        /// Answers only if the endpoint named in the request looks like this machine: its FQID text
        /// must contain the local host name, compared case-insensitively. The filled
        /// ClientInfoMessageData carries the endpoint, the host name and a semicolon-joined list of
        /// IPv4 addresses, e.g. two addresses give "first;second"; IPv6 entries are skipped.
        /// UserName is not set here.
        /// </summary>
        private object ClientRequestReceiver(Message message, FQID destination, FQID sender)
        {
            if (message.Data != null)
            {
                var identity = message.Data as EndPointIdentityData;
                ClientInfoMessageData cimd = new ClientInfoMessageData();
                cimd.Endpoint = identity.EndPointFQID;
                cimd.Name = Dns.GetHostName();

                // ClientInfoMessageData is only filled with data if the calling endpoint (contained in FQID) matches this computer.
                // This is needed to obtain the hostname of the respective smart client computer.
                if (identity.EndPointFQID.ToString().ToLower().Contains(cimd.Name.ToLower()))
                {
                    // Obtain IP address of the smart client computer
                    var addresslist = Dns.GetHostAddresses(cimd.Name);
                    foreach (IPAddress addr in addresslist)
                    {
                        if (addr.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (cimd.Address == null || cimd.Address.Equals(string.Empty))
                            {
                                cimd.Address = addr.ToString();
                            }
                            else
                            {
                                cimd.Address += ";" + addr;
                            }
                        }
                    }

                    // Raise ClientInfoRequested event for consumers, e.g. the LPR Tool M, to respond with a ClientInfoResponse containing e.g. the UserName
                    if (ClientInfoRequestedEvent != null)
                    {
                        // Handlers receive object[] { ClientInfoMessageData, original sender } and
                        // can pass that sender on to SendClientInfoResponse.
                        ClientInfoRequestedEvent(new object[] { cimd, sender }, new EventArgs());
                    }
                }


            }
            return null;
        }

        /// <summary>
        /// Sends directly to the given FQID over the master site communication object, not through
        /// EnvironmentManager.PostMessage like the version messages.
        /// </summary>
        public void SendClientInfoResponse(Message msg, FQID sender)
        {
            // Send reply back to the original Sender (smart client)
            _messageCommunication.TransmitMessage(msg, sender, null, null);
        }

        #endregion

        #endregion

        #region Close

        /// <summary>
        /// Close down the communication to the Server, unregister receivers
        /// </summary>
        public void Close()
        {
            // Stop our Version Checker task
            try
            {
                // Clearing the flag and cancelling the token stops the loop at its next check or
                // during its one-minute wait.
                isRunning = false;
                cts.Cancel();
            }
            catch (Exception) { }

            cleanUpMessageCommunication();

            // A later CreateInstance then builds a fresh instance with new ids and a new loop.
            statusInstance = null;
        }

        /// <summary>
        /// Mirrors the registrations of startMessagingCommunication for the same side and also
        /// detaches the connection state handler; it runs both on Close and before re-registering
        /// after a lost connection.
        /// </summary>
        private void cleanUpMessageCommunication()
        {
            if (!_IsService)
            {
                _messageCommunication.UnRegisterCommunicationFilter(_LatestProductVersionReceiver);
                EnvironmentManager.Instance.UnRegisterReceiver(_MessageButtonReceiver);
                EnvironmentManager.Instance.UnRegisterReceiver(_MessageCancelReceiver);
                _messageCommunication.UnRegisterCommunicationFilter(_ForceProductVersionRequest);
                _messageCommunication.UnRegisterCommunicationFilter(_ClientInfoRequestReceived);
            }
            else
            {
                _messageCommunication.UnRegisterCommunicationFilter(_LastesProductVersionRequester);
            }
            _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;

        }
        #endregion

        #region Communciation object send

        /// <summary>
        /// Request the latest versions of the installed products from the server
        /// </summary>
        /// <param name="productInfo">Installed products that we are checking against</param>
        /// <param name="senderFQID">Sender the response is addressed to</param>
        public static void sendGetLatestProductVersionRequest(List<ProductInfo> productInfo, FQID senderFQID)
        {
            try
            {
                // Posted with no destination and senderFQID as sender; the service-side receiver
                // hands that sender to its event as the reply address.
                Message msg = new Message(ProductVersionGetLatestRequest);
                String xmlData = SimpleXmlSerializer.Serialize(productInfo);
                msg.Data = xmlData;
                EnvironmentManager.Instance.PostMessage(msg, null, senderFQID);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends nothing when productInfo is null. Otherwise the list gets the same localhost
        /// rewrite as requests and is posted to the given destination, and errors are swallowed.
        /// </summary>
        public static void sendGetLatestProductVersionResponse(List<ProductInfo> productInfo, FQID destination)
        {
            try
            {
                Message msg = new Message(ProductVersionGetLatestResponse);
                if (productInfo != null)
                {
                    String xmlData = SimpleXmlSerializer.Serialize(productInfo);
                    msg.Data = xmlData;
                    EnvironmentManager.Instance.PostMessage(msg, destination, null);
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region Private

        /// <summary>
        /// Shows or refreshes the taskbar notification for regular updates unless the user removed
        /// it earlier or DoAutoUpdate is off. With updates for A and B, the text holds the count 2
        /// and ends in " ,A ,B".
        /// </summary>
        private void SendSmartClientMessage()
        {
            if (!_UpdateMessageRemoved)
            {
                if (DoAutoUpdate)
                {
                    smartClientMessageData.MessageType = SmartClientMessageDataType.NotifyOnTaskBar;
                    smartClientMessageData.Priority = SmartClientMessageDataPriority.Normal;
                    smartClientMessageData.IsClosable = true;
                    // The fixed versionMessageId lets the click and removal receivers recognise
                    // this notification.
                    smartClientMessageData.MessageId = versionMessageId;
                    smartClientMessageData.ButtonText = "Update";
                    smartClientMessageData.Message = "Update for " + _AvailableUpdatesProductList.Count + " BrateVik Products available on the Download Server";
                    foreach (ProductInfo[] pi in _AvailableUpdatesProductList)
                    {
                        smartClientMessageData.Message += " ," + pi[0].Name;

                    }
                    // Sent locally through EnvironmentManager.SendMessage rather than over server
                    // communication.
                    var msg = new Message("SmartClient.SmartClientMessageCommand", smartClientMessageData);
                    EnvironmentManager.Instance.SendMessage(msg);
                }
            }
        }

        /// <summary>
        /// Adds one administrator-requested product to the force update notification and resends it
        /// with the full list. An uninstall request needs the product's plugin to be loaded; if no
        /// plugin matches, nothing is added or shown. An Install for a product already in
        /// _InstalledProductInfo is turned into Update.
        /// </summary>
        private void SendSmartClientMessageForceUpdate(ProductInfo pi)
        {
            // Dropping any earlier entry with the same name keeps at most one request per product,
            // and the newest request wins.
            forceUpdateProductInfoList.RemoveAll(p => p.Name == pi.Name);

            if (!forceUpdateProductInfoList.Any(p => p.Name == pi.Name))
            {
                smartClientForceUpdateMessage.MessageType = SmartClientMessageDataType.NotifyOnTaskBar;
                smartClientForceUpdateMessage.Priority = SmartClientMessageDataPriority.Normal;
                smartClientForceUpdateMessage.IsClosable = true;
                smartClientForceUpdateMessage.MessageId = forceUpdateMessageId;
                smartClientForceUpdateMessage.ButtonText = "Update";
                if (pi.InstallerFunction == InstallerFunctionality.UnInstall)
                {
                    string wellKnownPlugInName = string.Empty;
                    PluginDefinition pluginDefinition = null;
                    // look up the installed plugin to find its uninstaller
                    foreach (KeyValuePair<string, string> pair in ProductInfo.WellKnownProductNames)
                    {
                        // Reverse lookup: the product name is a value in WellKnownProductNames,
                        // and its key is the plugin name searched for below.
                        if (pair.Value.Equals(pi.Name))
                        {
                            wellKnownPlugInName = pair.Key;
                            break;
                        }
                    }
                    foreach (PluginDefinition pd in EnvironmentManager.Instance.AllPluginDefinitions)
                    {
                        if (pd.Name.Equals(wellKnownPlugInName))
                        {
                            pluginDefinition = pd;
                            break;
                        }
                    }
                    if (pluginDefinition != null)
                    {
                        // The folder of the plugin definition's assembly is where uninst.exe is
                        // expected; this overwrites the Url that came with the request.
                        string path = Path.GetDirectoryName(pluginDefinition.GetType().Assembly.Location);
                        pi.Url = path + "\\uninst.exe";
                    }
                    else
                    {
                        return;
                    }
                }
                else if (pi.InstallerFunction == InstallerFunctionality.Install && _InstalledProductInfo.Any(p => p.Name == pi.Name))
                {
                    // The notification then offers an update of the installed product rather than
                    // a fresh install.
                    pi.InstallerFunction = InstallerFunctionality.Update;
                }
                // Example: requests for A then B give a count of 2 and text ending in " ,A ,B"; a
                // second request for A replaces the first and moves A to the end.
                forceUpdateProductInfoList.Add(pi);
                smartClientForceUpdateMessage.Message = "Update for " + forceUpdateProductInfoList.Count + " BrateVik Products requested by Administrator";
                foreach (ProductInfo pif in forceUpdateProductInfoList)
                {
                    smartClientForceUpdateMessage.Message += " ," + pif.Name;
                }
                var msg = new Message("SmartClient.SmartClientMessageCommand", smartClientForceUpdateMessage);
                EnvironmentManager.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Quotes one command-line argument so standard Windows argument parsing returns the
        /// original string. Backslashes before a quote are doubled and the quote is escaped,
        /// trailing backslashes are doubled, and other backslashes stay. Examples: C:\dir\ becomes
        /// "C:\dir\\", say"hi becomes "say\"hi", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            StringBuilder sb = new StringBuilder("\"");
            // A run of backslashes is counted but not yet written, because how many to emit
            // depends on the character that follows.
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        #region MessageReceiver on SmartClient Side

        /// <summary>
        /// message.Data holds the id of the clicked notification. For the force update id, the list
        /// is rebuilt as pairs {server entry, requested product}, with a placeholder first entry
        /// when the server sent no product of that name. For the version id, the copy of
        /// _AvailableUpdatesProductList is used as it is. Any other id does nothing.
        /// </summary>
        private object SmartClientMessageButtonClickedIndicationReceiver(Message message, FQID sender, FQID related)
        {
            // A copy, so later responses that clear and refill _AvailableUpdatesProductList do not
            // change this list.
            List<ProductInfo[]> updateList = new List<ProductInfo[]>(_AvailableUpdatesProductList);
            Boolean sendUpdateMessage = false;
            if (forceUpdateMessageId.ToString().ToLower().Equals(message.Data.ToString().ToLower()))
            {
                updateList.Clear();
                foreach (ProductInfo pifu in forceUpdateProductInfoList)
                {
                    Boolean found = false;
                    foreach (ProductInfo pisu in _LatestServerProductInfo)
                    {
                        if (pisu.Name.Equals(pifu.Name))
                        {
                            updateList.Add(new ProductInfo[] { pisu, pifu });
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        // Placeholders for names with these two prefixes get no Version; all
                        // others get 0.0.0.0. Both kinds carry the requested Url.
                        if (pifu.Name.StartsWith("XProtect Smart Client") || pifu.Name.StartsWith("Siveillance Video Client"))
                        {
                            ProductInfo pi = new ProductInfo() { Name = pifu.Name, Url = pifu.Url };
                            updateList.Add(new ProductInfo[] { pi, pifu });
                        }
                        else
                        {
                            ProductInfo pi = new ProductInfo() { Name = pifu.Name, Version = "0.0.0.0", Url = pifu.Url };
                            updateList.Add(new ProductInfo[] { pi, pifu });
                        }
                    }
                }
                sendUpdateMessage = true;
            }
            else if (versionMessageId.ToString().ToLower().Equals(message.Data.ToString().ToLower()))
            {
                sendUpdateMessage = true;
            }
            if (sendUpdateMessage)
            {
                // An empty list shows no window.
                if (updateList.Count > 0)
                {
                    UpdateWindow updateWindow = new UpdateWindow(updateList)
                    {
                        Owner = Application.Current.MainWindow
                    };

                    // Only a true dialog result starts the updater; false or null leaves
                    // everything as it is.
                    bool? dlgResult = updateWindow.ShowDialog();
                    if (dlgResult == true)
                    {
                        string appName = Process.GetCurrentProcess().ProcessName;
                        string mainExePath = System.Windows.Forms.Application.ExecutablePath;
                        string smartClientFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        // Prepare the temp folder
                        string tempFolder = Path.Combine(Path.GetTempPath(), "BrateVikUpdater");
                        // The updater and DalvoLia.dll run from copies in a fixed temp folder,
                        // which is emptied first; files that cannot be deleted are left in place.
                        Directory.CreateDirectory(tempFolder);

                        // Clean out any stale files
                        foreach (var file in Directory.GetFiles(tempFolder))
                        {
                            try { File.Delete(file); } catch { /* ignore */ }
                        }

                        string installerSource = Path.Combine(smartClientFolder, "BrateVikProductUpdater.exe");
                        string ermLibSource = Path.Combine(smartClientFolder, "DalvoLia.dll");
                        string installerPath = Path.Combine(tempFolder, "AlneNexUpdateApplication.exe");
                        string ermLibPath = Path.Combine(tempFolder, "DalvoLia.dll");

                        // overwrite true replaces copies left by earlier runs.
                        File.Copy(installerSource, installerPath, true);
                        File.Copy(ermLibSource, ermLibPath, true);

                        // The chosen items are passed as single-line XML, and Serialize also
                        // rewrites any localhost URLs among them.
                        string xml = SimpleXmlSerializer.Serialize(updateWindow.UpdateProductItems);

                        if (File.Exists(installerPath))
                        {
                            // Three quoted arguments follow: host process name, product XML and
                            // host executable path. Verb runas asks for elevation and needs
                            // UseShellExecute set to true.
                            var psi = new ProcessStartInfo
                            {
                                FileName = installerPath,
                                Arguments = QuoteArgument(appName) + " " + QuoteArgument(xml) + " " + QuoteArgument(mainExePath),
                                Verb = "runas",
                                UseShellExecute = true
                            };

                            Process.Start(psi);

                            // Shut down the host application after a short delay
                            new System.Threading.Thread(() =>
                            {
                                System.Threading.Thread.Sleep(2000);
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    System.Windows.Application.Current.Shutdown();
                                });
                            }).Start();
                        }

                        // The force list is cleared only after the dialog was accepted, so a
                        // cancelled dialog keeps the pending requests.
                        if (forceUpdateMessageId.ToString().ToLower().Equals(message.Data.ToString().ToLower()))
                        {
                            forceUpdateProductInfoList.Clear();
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Removing the regular notification while the app runs stops further regular notifications
        /// and drops pending force requests. If someone listens, it also asks through
        /// DisableUpdateMessage and raises AutoUpdateStatusChangedHandler with the dialog result
        /// (true, false or null) as sender. Removing the force notification only clears the force
        /// list. Removals seen during shutdown or without a visible main window do not set the
        /// flag.
        /// </summary>
        private object SmartClientMessageRemovedIndicationReceiver(Message message, FQID destination, FQID sender)
        {
            if (versionMessageId.ToString().ToLower().Equals(message.Data.ToString().ToLower()) && !IsAppClosingOrMainWindowGone())
            {
                _UpdateMessageRemoved = true;
                forceUpdateProductInfoList.Clear();
                if (AutoUpdateStatusChangedHandler != null)
                {
                    DisableUpdateMessage duMessage = new DisableUpdateMessage();
                    bool? dialogResullt = duMessage.ShowDialog(); ;
                    AutoUpdateStatusChangedHandler(dialogResullt, new EventArgs());
                }
            }
            if (forceUpdateMessageId.ToString().ToLower().Equals(message.Data.ToString().ToLower()))
            {
                forceUpdateProductInfoList.Clear();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Prüft, ob die Haupt-App (App.xaml.cs) herunterfährt oder das Hauptfenster schon geschlossen wurde.
        /// </summary>
        /// <returns>True, wenn wir gerade herunterfahren oder MainWindow geschlossen ist.</returns>
        public static bool IsAppClosingOrMainWindowGone()
        {
            // Zugriff auf das Dispatcher-Objekt (sofern die App läuft)
            var app = System.Windows.Application.Current;
            // The app counts as closing when there is no Application, no dispatcher, shutdown has
            // started or finished, there is no main window, or the main window is not loaded or
            // not visible.
            if (app == null)
            {
                // App selbst existiert nicht (schon sehr früh im Lifecycle?)
                return true;
            }

            // Invoke runs the checks synchronously on the UI thread, because MainWindow and its
            // IsLoaded and IsVisible state belong to that thread.
            var dispatcher = app.Dispatcher;
            if (dispatcher == null)
            {
                // Kein Dispatcher => quasi fertig
                return true;
            }

            // WICHTIG: Im UI-Thread die Prüfung durchführen!
            return dispatcher.Invoke<bool>(() =>
            {
                // 1) Prüfen, ob die Application gerade schließen will/geschlossen ist
                if (dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
                {
                    // => App im Herunterfahren oder bereits beendet
                    return true;
                }

                // 2) Zugriff auf das MainWindow
                var mainWindow = app.MainWindow;
                if (mainWindow == null)
                {
                    // => Kein MainWindow => mutmaßlich keine gültigen UI-Ressourcen
                    return true;
                }

                // 3) Prüfen, ob das MainWindow schon entladen (IsLoaded == false)
                //    oder nicht mehr sichtbar ist (IsVisible == false).
                if (!mainWindow.IsLoaded || !mainWindow.IsVisible)
                {
                    // MainWindow ist (fast) entladen/geschlossen
                    return true;
                }

                // Wenn alle Checks OK: App und MainWindow existieren und laufen
                return false;
            });
        }
    }
}
