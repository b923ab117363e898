/*
 * Admin panel for license files and product installs, with two tabs. The license tab goes through
 * every ProductDefinition and shows those with license info, sorted by product name. A license
 * file can be chosen in a dialog or dropped on the control; each product then reads its own lines
 * from that file, and the results are written to the log box. The versions tab downloads the
 * server's Installation page and parses it into ProductInfo rows. Their Install and Uninstall
 * buttons send ProductVersionForceUpdateRequest messages to the clients collected through
 * messaging. Those clients are counted from ClientInfoResponse replies, after who-are-online
 * requests that repeat every 60 seconds until Close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SELRANO.Generic.Util.Licensing;
using SELRANO.LicenseManager.Admin;
using SELRANO.ProductInfoHelper;
using DalvoLia;
using SSCM.Interface;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Messaging;

namespace QuadeVik.ProductManager.Admin
{
    public partial class ConfigruationItemNodeUserControl : ItemNodeUserControl
    {


        /// <summary>
        /// Handles returned by RegisterCommunicationFilter. cleanUpMessageCommunication passes them
        /// back to unregister the three filters.
        /// </summary>
        private object _whoAreOnline;
        private object _endpointChanged;
        private object _clientInfoResponse;

        /// <summary>
        /// Connection for the master site's server, fetched in startMessagingCommunication and
        /// fetched again each time messaging restarts.
        /// </summary>
        private MessageCommunication _messageCommunication;
        

        /// <summary>
        /// Bound to dataGridLicenses. updateLicenseList refills this same instance in place instead
        /// of binding a new list.
        /// </summary>
        private BindingList<SELRANO.LicenseManager.Admin.LicenseInfo> smartProductLicensesList = new BindingList<SELRANO.LicenseManager.Admin.LicenseInfo>();
        /// <summary>
        /// Rows of the versions grid. CellContentClick looks up a clicked row by its index in this
        /// list, and getPluginVersionsNow replaces it and rebinds the grid.
        /// </summary>
        private BindingList<DalvoLia.ProductInfo> latestProdutInfo = new BindingList<DalvoLia.ProductInfo>();

        /// <summary>
        /// Interface name passed to Factory.Retrieve11Interface to decide whether the download
        /// manager button is enabled.
        /// </summary>
        private string appName = "Download Manager Application";
        bool isLicenseOkey = false;
        /// <summary>
        /// The designer's version label text is replaced by the running assembly's version.
        /// getPluginVersionsNow is async void, so the constructor continues once it reaches its
        /// first await. CheckIsAvailable catches its own errors, so the button ends up disabled
        /// whenever the lookup fails.
        /// </summary>
        public ConfigruationItemNodeUserControl()
        {
            InitializeComponent();
            _LblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            _DataGridVersions.RowTemplate.Height = 30;
            dataGridLicenses.RowTemplate.Height = 30;
            if (this.Site == null || this.Site.DesignMode == false)
            {
                this.Init(null);
            }
            updateLicenseList();
            getPluginVersionsNow();
            startMessagingCommunication();
            try
            {
                _BtnOpenDownloadManagerApp.Enabled = CheckIsAvailable();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when the factory returns a non-null object for appName. A null result
        /// or any exception counts as unavailable.
        /// </summary>
        public bool CheckIsAvailable()
        {
            try
            {
                var i = Factory.Retrieve11Interface(appName);

                if (i != null)
                {
                    return true;
                } 
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Clients that answered a ClientInfoRequest, keyed by UserName + "||" + Name. For example,
        /// user "ops" on client "WS1" gives the key "ops||WS1". The response handlers change it
        /// under locker, and the install and uninstall dialogs receive it.
        /// </summary>
        private Dictionary<string, ClientInfoMessageData> clientInfoMessageDataList = new Dictionary<string, ClientInfoMessageData>();

        /// <summary>
        /// Starts messaging for the master site's server, then registers handlers for three message
        /// ids and for connection-state changes. Then it launches the polling loop on the thread
        /// pool with cts's token. Every loop started here shares that token, so cancelling cts in
        /// Close ends all of them.
        /// </summary>
        void startMessagingCommunication()
        {
            MessageCommunicationManager.Start(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication.ConnectionStateChangedEvent += _messageCommunication_ConnectionStateChangedEvent;

            _whoAreOnline = _messageCommunication.RegisterCommunicationFilter(WhoAreOnlineResponseHandler,
        new CommunicationIdFilter("MessageCommunication.WhoAreOnlineResponse"));

            _endpointChanged = _messageCommunication.RegisterCommunicationFilter(EndPointTableChangedHandler,
            new CommunicationIdFilter("MessageCommunication.EndPointTableChangedIndication"));

            _clientInfoResponse = _messageCommunication.RegisterCommunicationFilter(ClientInfoResponseHandler,
            new CommunicationIdFilter(ProductInfoMessage.ClientInfoResponse));

            // The immediate request goes out only when already connected. Otherwise the first one
            // comes from an endpoint-table change or from the polling loop after 60 seconds.
            if (_messageCommunication.IsConnected)
            {
                _messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message("MessageCommunication.WhoAreOnlineRequest"), null, null, null);
            }
            Task.Run(() => {
                sendWhoAreOnlineMessage(cts.Token);
            });
        }

        /// <summary>
        /// When the connection drops, the filters and this handler are removed and messaging is
        /// started again. That registers everything anew on the connection
        /// MessageCommunicationManager.Get returns.
        /// </summary>
        private void _messageCommunication_ConnectionStateChangedEvent(object sender, EventArgs e)
        {
            if (!_messageCommunication.IsConnected)
            {
                cleanUpMessageCommunication();
                startMessagingCommunication();
            }
        }
        /// <summary>
        /// Records one client's reply. A new key adds an entry and refreshes the count label, moved
        /// to the UI thread when needed. A known key only replaces the stored data, so the count
        /// stays the same. Messages whose Data is not ClientInfoMessageData change nothing. Returns
        /// null because no reply is sent.
        /// </summary>
        object ClientInfoResponseHandler(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            ClientInfoMessageData ci = message.Data as ClientInfoMessageData;

            lock (locker)
            {
                if (ci != null)
                {
                    var key = ci.UserName + "||" + ci.Name;                        
                    if (!clientInfoMessageDataList.ContainsKey(key))
                    {
                        clientInfoMessageDataList.Add(key, ci);
                        if (this.InvokeRequired)
                        {
                            this.BeginInvoke(new MethodInvoker(() =>
                            {
                                updateClientCount();
                            }));
                        }
                        else
                        {
                            updateClientCount();
                        }
                    }
                    else
                    {
                        clientInfoMessageDataList[key] = ci;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Shows the dictionary size. When called from another thread, it posts itself to the UI
        /// thread with BeginInvoke and returns, so the label is only written on the UI thread.
        /// </summary>
        void updateClientCount()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(updateClientCount));
                return;
            }
            _LblClientsOnlineCount.Text = clientInfoMessageDataList.Count.ToString();              
        }
        /// <summary>
        /// Empties the client list and shows 0 first. Then it sends a ClientInfoRequest to each
        /// endpoint whose lowercased server type contains "client". The replies rebuild the list
        /// through ClientInfoResponseHandler. A send that throws for one endpoint is skipped, so
        /// the remaining endpoints still get their request.
        /// </summary>
        object WhoAreOnlineResponseHandler(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {

            lock (locker)
            {
                clientInfoMessageDataList.Clear();
                updateClientCount();

                Collection<EndPointIdentityData> endPointIdentityDataCollection = message.Data as Collection<EndPointIdentityData>;
                if (endPointIdentityDataCollection != null)
                {
                    foreach (var identity in endPointIdentityDataCollection)
                    {
                        if (identity.EndPointFQID.ServerId.ServerType.ToLower().Contains("client"))
                        {
                            try
                            {
                                var updateCheck = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ClientInfoRequest);
                                // The request carries the target endpoint's own identity data.
                                updateCheck.Data = identity;
                                _messageCommunication.TransmitMessage(updateCheck, identity.EndPointFQID, null, null);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Hands the delayed request to the thread pool so this handler returns at once.
        /// </summary>
        object EndPointTableChangedHandler(VideoOS.Platform.Messaging.Message message, FQID dest, FQID source)
        {
            Task.Run(()=> { waitAndSendWhoAreOnlineMessage(); });

            return null;
        }

        /// <summary>
        /// Waits 10 seconds after an endpoint-table change, then broadcasts a who-are-online
        /// request with a null destination. A send failure is ignored.
        /// </summary>
        private async void waitAndSendWhoAreOnlineMessage()
        {
            await Task.Delay(TimeSpan.FromSeconds(10));
            try
            {
                _messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message("MessageCommunication.WhoAreOnlineRequest"), null, null, null);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Adds each product that has license info, except item-licensed products with a
        /// LicenseAmount of 0 or less. It then sorts by Product with a case-insensitive ordinal
        /// compare and re-adds into the same list. For example, "beta" and "Alpha" end up as
        /// "Alpha", "beta".
        /// </summary>
        private void updateLicenseList()
        {
            smartProductLicensesList.Clear();
            foreach (ProductDefinition productDefinition in ProductDefinition.defintions)
            {
                SmartProductLicense license = new SmartProductLicense(productDefinition);
                if (license.hasLicenseInfo())
                {
                    SELRANO.LicenseManager.Admin.LicenseInfo lic = new SELRANO.LicenseManager.Admin.LicenseInfo(productDefinition, license);
                    // This reduces to: keep the product when it has no item licenses, or when it
                    // has at least one.
                    if (!productDefinition.HasItemLicenses || (productDefinition.HasItemLicenses && license.LicenseAmount > 0))
                    {
                        smartProductLicensesList.Add(lic);
                    }
                }
            }
            var list = smartProductLicensesList.OrderBy(l => l.Product, StringComparer.OrdinalIgnoreCase).ToList();
            smartProductLicensesList.Clear();
            foreach (SELRANO.LicenseManager.Admin.LicenseInfo lic in list)
            {
                smartProductLicensesList.Add(lic);
            }
            dataGridLicenses.DataSource = smartProductLicensesList;
        }

        /// <summary>
        /// Empty override. The constructor calls it with null outside design mode.
        /// </summary>
        public override void Init(Item item)
        {
        }        

        /// <summary>
        /// Exposes the same dictionary the handlers fill. Assigning a new one changes what later
        /// handlers and dialogs use.
        /// </summary>
        public Dictionary<string, ClientInfoMessageData> ClientInfoMessageDataList { get => clientInfoMessageDataList; set => clientInfoMessageDataList = value; }

        /// <summary>
        /// Taken by both response handlers so a Clear and an Add on the client dictionary never
        /// interleave.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Set to false by Close. The polling loop checks it together with the token.
        /// </summary>
        private bool isRunning = true;


        CancellationTokenSource cts = new CancellationTokenSource();
        
        /// <summary>
        /// Waits 60 seconds, then repeatedly broadcasts a who-are-online request and waits another
        /// 60 seconds. Cancelling the token ends the loop during either wait or at the next check.
        /// Send errors do not stop the loop.
        /// </summary>
        private async void sendWhoAreOnlineMessage(CancellationToken token )
        {   
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(60), token);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            while (isRunning)
            {
                if (token.IsCancellationRequested)
                    break;
                try
                {
                    _messageCommunication.TransmitMessage(new VideoOS.Platform.Messaging.Message("MessageCommunication.WhoAreOnlineRequest"), null, null, null);
                }
                catch (Exception ex)
                {

                }
                try { 
                    await Task.Delay(TimeSpan.FromSeconds(60), token);
                }
                catch (TaskCanceledException)
                {
                    Console.WriteLine("Delay interrupted, stopping immediately.");
                    break;
                }
            }
        }

        /// <summary>
        /// Stops polling before removing the filters. The filters are removed even if cancelling
        /// throws.
        /// </summary>
        public override void Close()
        {
            try
            {
                isRunning = false;
                cts.Cancel();
            }
            catch (Exception ex)
            {
            }
            cleanUpMessageCommunication();
        }
        /// <summary>
        /// Removes all three filters and the connection-state handler. It relies on
        /// startMessagingCommunication having set _messageCommunication and the filter handles.
        /// </summary>
        private void cleanUpMessageCommunication()
        {
            _messageCommunication.UnRegisterCommunicationFilter(_whoAreOnline);
            _messageCommunication.UnRegisterCommunicationFilter(_endpointChanged);
            _messageCommunication.UnRegisterCommunicationFilter(_clientInfoResponse);
            _messageCommunication.ConnectionStateChangedEvent -= _messageCommunication_ConnectionStateChangedEvent;
        }




        private void ConfigruationItemNodeUserControl_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resets the licenses of every product definition, then reloads the grid. The grid then
        /// lists only products that still report license info.
        /// </summary>
        private void _BtnDeleteLicenses_Click(object sender, EventArgs e)
        {
            foreach (ProductDefinition productDefinition in ProductDefinition.defintions)
            {
                SmartProductLicense license = new SmartProductLicense(productDefinition);
                license.resetAllLicenses();
            }
            updateLicenseList();
        }

        /// <summary>
        /// updateLicenseList also runs when the dialog is cancelled, which simply reloads the
        /// current state.
        /// </summary>
        private void _BtnLoadLicenseFile_Click(object sender, EventArgs e)
        {
            if (_FileDialogeOpenLicenseFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tryToLoadLicenseFile();
            }
            updateLicenseList();
        }

        /// <summary>
        /// Offers the chosen file to each product definition in turn, and each reads its own lines
        /// from it. A null result writes nothing; any other result adds a green or red log line.
        /// </summary>
        private void tryToLoadLicenseFile()
        {
            foreach (SELRANO.Generic.Util.Licensing.ProductDefinition productDefinition in SELRANO.Generic.Util.Licensing.ProductDefinition.defintions)
            {
                var license = new SELRANO.Generic.Util.Licensing.SmartProductLicense(productDefinition);
                var result = this.checkLicenseFile(productDefinition, license);
                if (result != null)
                {
                    AddLogLine((bool)result[0], result[1].ToString());
                }
            }
        }


        /// <summary>
        /// Inserts at position 0, so the newest line is shown first, coloured by success. DoEvents
        /// lets the box repaint between products while the load loop runs.
        /// </summary>
        private void AddLogLine(bool success, string text)
        {
            string logText = text + System.Environment.NewLine;
            _TxtLogOutput.SelectionStart = 0;
            _TxtLogOutput.SelectionLength = 0;
            if (success)
                _TxtLogOutput.SelectionColor = Color.DarkGreen;
            else
                _TxtLogOutput.SelectionColor = Color.DarkRed;
            _TxtLogOutput.SelectedText = logText;
            Application.DoEvents();
        }
        /// <summary>
        /// Reads at most 100 lines of the file selected in _FileDialogeOpenLicenseFile. It looks
        /// for a line starting with the product's SmartPluginNameShort, which holds the license
        /// value, and one starting with "plc_" plus that name, which holds the check value. Each
        /// value begins one character after the prefix: with short name "ab", the line
        /// "plc_ab=12345678" gives "12345678". Returns null when either line is missing, otherwise
        /// an array of success flag and message.
        /// </summary>
        private object[] checkLicenseFile(SELRANO.Generic.Util.Licensing.ProductDefinition productDefinition, SELRANO.Generic.Util.Licensing.SmartProductLicense license)
        {
            object[] returnObjects = new object[2];
            try
            {
                StreamReader sr = new StreamReader(_FileDialogeOpenLicenseFile.OpenFile());
                string ls_Lic_xy = "";
                string ls_Lic_Check_xy = "";
                bool xyfound = false;
                bool licFound = false;
                int nrLines = 0;
                // Stops once both lines are found, at the end of the stream, or after 100 lines.
                while ((!xyfound || !licFound) && !sr.EndOfStream && nrLines < 100)
                {
                    nrLines++;
                    string line = sr.ReadLine();
                    if (line.StartsWith(productDefinition.SmartPluginNameShort))
                    {
                        ls_Lic_xy = line.Substring(productDefinition.SmartPluginNameShort.Length + 1);
                        xyfound = true;
                    }
                    else if (line.StartsWith("plc_" + productDefinition.SmartPluginNameShort))
                    {
                        ls_Lic_Check_xy = line.Substring(productDefinition.SmartPluginNameShort.Length + 5);
                        licFound = true;
                    }
                }

                if (!xyfound || !licFound)
                    return null;

                // The check value passed is its first eight characters, joined from two
                // four-character pieces. A shorter check value throws, and the catch below reports
                // it.
                int result = license.setLicenseInformation(ls_Lic_Check_xy.Substring(0, 4) + ls_Lic_Check_xy.Substring(4, 4), ls_Lic_xy);

                // Success needs a non-empty license value and a positive result from
                // setLicenseInformation.
                if (ls_Lic_xy != string.Empty && result > 0)
                {
                    // An item-licensed product with an amount of one or less produces no log line
                    // at all.
                    if (productDefinition.HasItemLicenses && license.LicenseAmount <= 1)
                        return null;

                    returnObjects[0] = true;
                    returnObjects[1] = productDefinition.ReadableProductName + " - License successfully updated!";
                    return returnObjects;
                }
                else if (!licFound)
                {
                    returnObjects[0] = false;
                    returnObjects[1] = productDefinition.ReadableProductName + " - License not found!";
                    return returnObjects;
                }
                else
                {
                    returnObjects[0] = false;
                    returnObjects[1] = productDefinition.ReadableProductName + " Invalid License File or wrong Product Key!";
                    return returnObjects;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including failing to open or read the file, becomes a failure
                // entry carrying the exception message.
                returnObjects[0] = false;
                returnObjects[1] = productDefinition.ReadableProductName + " - License not updated: " + ex.Message;
                return returnObjects;
            }
        }

        /// <summary>
        /// Each dropped path is written into the dialog's FileName, so with several files only the
        /// last one stays there. tryToLoadLicenseFile then reads it through the dialog. Both the
        /// grid and the control itself are wired to this handler.
        /// </summary>
        private void dataGridLicenses_DragDrop(object sender, DragEventArgs e)
        {
            foreach (string _Filelocation in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                string _fileName = Path.GetFileName(_Filelocation);
                _FileDialogeOpenLicenseFile.FileName = _Filelocation;
            }

            tryToLoadLicenseFile();
                        
            updateLicenseList();
        }

        /// <summary>
        /// Only file drops are accepted, shown as a copy; anything else gets no drop effect.
        /// </summary>
        private void dataGridLicenses_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Repeats the DragEnter check on every move, so the cursor stays right over both the grid
        /// and the control.
        /// </summary>
        private void ConfigruationItemNodeUserControl_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }


        private void _BtnGetPluginVersions_Click(object sender, EventArgs e)
        {            
            getPluginVersionsNow();
        }

        private async void getPluginVersionsNow()
        {
            string baseUrl = VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId.ServerHostname + ":" + VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId.Serverport + "/Installation/";
            string url = baseUrl + "default-en-US.htm";
            if (VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId.Serverport == 443)
            {
                url = "https://" + url;
                baseUrl = "https://" + baseUrl;
            }
            else
            {
                url = "http://" + url;
                baseUrl = "http://" + baseUrl;
            }
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    // Fetch HTML content
                    string html = await client.GetStringAsync(url);

                    latestProdutInfo = new BindingList<DalvoLia.ProductInfo>(ProductInfoParser.ParseProducts(baseUrl, html));

                    _DataGridVersions.DataSource = latestProdutInfo;
                }
                catch (HttpRequestException ex)
                {
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Columns 4 and 5 are the Manage (Install) and Uninstall button columns, in the order the
        /// designer adds them. The header row, index -1, is ignored. The row index is used directly
        /// as an index into latestProdutInfo.
        /// </summary>
        private void _DataGridVersions_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4 || e.ColumnIndex == 5)
            {
                if (e.RowIndex >= 0)
                {
                    var productInfo = latestProdutInfo[e.RowIndex];
                    if (productInfo != null)
                    {
                        if (e.ColumnIndex == 4 && productInfo.HasProductManager)
                        {

                            // The dialog receives the current client dictionary, and a true result
                            // confirms. InstallerFunction is set before serializing, so the
                            // payload carries Update. With AllSelected, one message is broadcast
                            // with a null destination; otherwise one message goes to each selected
                            // client's endpoint.
                            var c = new SendUpdateFromServerMessage(productInfo, clientInfoMessageDataList);
                            var result = c.ShowDialog();
                            if (result == true)
                            {
                                productInfo.InstallerFunction = DalvoLia.InstallerFunctionality.Update;

                                if (c.AllSelected)
                                {
                                    var updateCheck = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ProductVersionForceUpdateRequest);
                                    var json = SimpleXmlSerializer.SerializeProduct(productInfo);                                    
                                    updateCheck.Data = json;
                                    _messageCommunication.TransmitMessage(updateCheck, null, null, null);
                                }
                                else
                                {
                                    foreach (var clientInfo in c.SelectedClients)
                                    {

                                        var updateCheck = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ProductVersionForceUpdateRequest);
                                        var json = SimpleXmlSerializer.SerializeProduct(productInfo);                                        
                                        updateCheck.Data = json;
                                        _messageCommunication.TransmitMessage(updateCheck, clientInfo.ClientInfo.Endpoint, null, null);

                                    }
                                }
                            }
                        }
                        // Same flow as install, and the message id is the same. The serialized
                        // InstallerFunction value UnInstall is the only difference in the payload.
                        if (e.ColumnIndex == 5 && productInfo.HasUninstallsymeRel)
                        {                            
                            var c = new SendUninstallFromServerMessage(productInfo, clientInfoMessageDataList);
                            var result = c.ShowDialog();
                            if (result == true)
                            {
                                productInfo.InstallerFunction = DalvoLia.InstallerFunctionality.UnInstall;

                                if (c.AllSelected)
                                {
                                    var updateCheck = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ProductVersionForceUpdateRequest);
                                    var json = SimpleXmlSerializer.SerializeProduct(productInfo);                                    
                                    updateCheck.Data = json;
                                    _messageCommunication.TransmitMessage(updateCheck, null, null, null);
                                }
                                else
                                {
                                    foreach (var clientInfo in c.SelectedClients)
                                    {

                                        var updateCheck = new VideoOS.Platform.Messaging.Message(ProductInfoMessage.ProductVersionForceUpdateRequest);
                                        var json = SimpleXmlSerializer.SerializeProduct(productInfo);                                        
                                        updateCheck.Data = json;
                                        _messageCommunication.TransmitMessage(updateCheck, clientInfo.ClientInfo.Endpoint, null, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void _DataGridVersions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only data rows of the two button columns are changed; the header row keeps its text.
            if (_DataGridVersions.Columns[e.ColumnIndex] is DataGridViewButtonColumn && e.RowIndex >= 0)
            {
                // Buttons for products without installer support read "NA". CellContentClick
                // ignores clicks on them through the same HasProductManager and
                // HasUninstallsymeRel checks.
                if (e.ColumnIndex == 4)
                {
                    // Reads the row's bound item rather than latestProdutInfo. A row with no
                    // ProductInfo keeps the column's own text, "Install".
                    var cellValue = _DataGridVersions.Rows[e.RowIndex].DataBoundItem as DalvoLia.ProductInfo;
                    if (cellValue != null)
                    {
                        if (cellValue.HasProductManager)
                        {
                            e.Value = "Update / Install";
                        }
                        else
                        {
                            e.Value = "NA";

                        }
                    }
                }
                else if (e.ColumnIndex == 5)
                {

                    var cellValue = _DataGridVersions.Rows[e.RowIndex].DataBoundItem as DalvoLia.ProductInfo;
                    if (cellValue != null)
                    {
                        if (cellValue.HasUninstallsymeRel)
                        {
                            e.Value = "Uninstall";
                        }
                        else
                        {
                            e.Value = "NA";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs DownloadManagerApplication.exe from the folder of this assembly with the "runas"
        /// verb. The verb takes effect only with UseShellExecute, and it asks Windows for
        /// elevation.
        /// </summary>
        private void _BtnOpenDownloadManagerApp_Click(object sender, EventArgs e)
        {
            string appPath = Path.Combine(
                 Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),              
                 "DownloadManagerApplication.exe"
             );

            var psi = new ProcessStartInfo
            {
                FileName = appPath,
                Verb = "runas",   
                UseShellExecute = true
            };

            Process.Start(psi);
        }
    }
}
