/*
 * Keeps one process-wide licensing state for the map plugin. It combines the product license read
 * through SmartProductLic with a per-site XML record of video-wall monitors, which is stored in
 * server custom settings under the Guid from SmartMapLicenseId. getSmartMapLicense creates the
 * instance and runs the product check on the first call: it classifies the expiration date, copies
 * amount, key and SLC, and merges the licensed amount into the stored record. Each method that
 * changes monitors reads the record, edits a copy in an XmlDocument and hands it to
 * writeLicenseCustomSettings. Before writing, that method also runs the activation-code dialog for
 * SLCs listed in needAuthorizationSLCs. Activation prompts go out as Smart Client messages tagged
 * with msgId, and two receivers registered in the constructor react when their button is clicked
 * or the message is removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Cryptography;
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using BellaLix.MIPPlugin;
using VideoOS.Platform.Messaging;
using BellaLix.MIPPlugin.ServerCommandServiceWrapper;
using SELRANO.Generic.Util.Licensing;
using System.Security;
using System.ComponentModel;
using Message = VideoOS.Platform.Messaging.Message;

namespace BellaLix.Plugin.Map.Licensing
{
    /// <summary>
    /// Reached only through getSmartMapLicense, because the constructor is private. The cached
    /// monitor list and the counters below are rebuilt by readSmartMapLicense from the stored
    /// record.
    /// </summary>
    class SmartMapLicense
    {
        private static SmartMapLicense instance;
        /// <summary>
        /// SLC values for which activation is required. compareAndRefreshLicenseInformation appends
        /// the current SLC when the decrypted license says needactivation='true'. Membership in
        /// this list decides whether readSmartMapLicense, writeLicenseCustomSettings and
        /// getActivation run the activation flow; Contains only tests membership, so a duplicate
        /// entry changes nothing.
        /// </summary>
        private List<string> needAuthorizationSLCs = new List<string> { "A82E-620F", "2447-716A", "A0BE-1021" };
        /// <summary>
        /// Set true when the stored record holds a pending random number, and false once activation
        /// succeeds or no number is pending.
        /// </summary>
        private bool isXDisplayActivationNeeded = false;
        /// <summary>
        /// Starts true. showActivationMessage clears it only when the activation deadline has
        /// passed, and a successful activation dialog sets it back.
        /// </summary>
        private bool isXDisplayLicenseActivationValid = true;
        /// <summary>
        /// Raised from writeLicenseCustomSettings after the activation dialog returns OK.
        /// </summary>
        public event EventHandler xDisplayLicenseActivationChanged;
        /// <summary>
        /// Replaced by a new list on each readSmartMapLicense, so any reference handed out earlier
        /// keeps the old snapshot.
        /// </summary>
        private List<SmartMonitorLicense> _MonitorLicenseList = new List<SmartMonitorLicense>();
        /// <summary>
        /// Overwritten from the stored amount attribute on every successful read. The stored value
        /// therefore wins over the license amount, except when compareAndRefreshLicenseInformation
        /// raises it.
        /// </summary>
        private int totalVideoWallLicenses = 0;
        /// <summary>
        /// Recounted by readSmartMapLicense and decremented by the removal methods.
        /// </summary>
        private int usedVideoWallLicenses;
        private string plc;
        /// <summary>
        /// Filled from MilestoneSLC only when the first check finds a valid license; otherwise it
        /// stays empty.
        /// </summary>
        private string SLC = "";
        #region "trial"
        /// <summary>
        /// True until the first getSmartMapLicense call has run the product check.
        /// </summary>
        private bool isFirstCheck = true;
        private bool isTrial = false;
        private bool _IsLicensingOK = false;
        private bool _LicenseError = false;
        private int timeLeft = 0;
        /// <summary>
        /// Defaults to true, so it only becomes false when the first check finds an unlimited or
        /// future expiration date.
        /// </summary>
        private bool trialElapsed = true;
        #endregion

        /// <summary>
        /// Tokens returned by RegisterReceiver; removeActivationMessage unregisters
        /// _activationClicked.
        /// </summary>
        private object _activationClicked;
        private object _activationMessageRemoved;
        /// <summary>
        /// Identifies the activation message. Both receivers match it against the string form of
        /// message.Data.
        /// </summary>
        private Guid msgId = new Guid("1236e0d6-271a-4a4f-80b0-a841c14cb050");
        private CultureInfo culture = null;
        private ResourceManager rm = null;
        /// <summary>
        /// Keeps the activation message from being sent again while one is shown. It is cleared
        /// when the message is removed, when the button is clicked, and by removeActivationMessage.
        /// </summary>
        private bool activationMsgSent = false;

        /// <summary>
        /// Registering here means both receivers are active from the first getSmartMapLicense call
        /// for the life of the instance.
        /// </summary>
        private SmartMapLicense()
        {
            _activationClicked = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ActivationClicked), new MessageIdFilter("SmartClient.SmartClientMessageButtonClickedIndication"));
            _activationMessageRemoved = EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(ActivationMessageRemoved), new MessageIdFilter("SmartClient.SmartClientMessageRemovedIndication"));
        }
        /// <summary>
        /// Lazily creates the instance and, once per process, classifies the product license. Every
        /// call, including the first, then re-reads the stored monitor record when isTrial and
        /// _LicenseError are both false. That is only the case for an unlimited license, because
        /// every other successful check sets isTrial to true.
        /// </summary>
        public static SmartMapLicense getSmartMapLicense()
        {
            if (instance == null)
            {
                instance = new SmartMapLicense();
            }

            if (instance.isFirstCheck)
            {
                SmartProductLic myLicenseChecker = new SmartProductLic(ProductDefinition.SmartMapProduct);
                // A ProductKey of "Unknown" counts as having no key. Otherwise checkPLC must
                // accept the key, or the else branch sets _LicenseError.
                if (!myLicenseChecker.ProductKey.Equals("Unknown") && myLicenseChecker.SmartLic.checkPLC(myLicenseChecker.ProductKey))
                {
                    String xInfoText;

                    xInfoText = myLicenseChecker.LicenseExpirationDate.ToString();


                    // Compares whole days through Date.Ticks. MinValue is SmartProductLic's value
                    // when no expiration could be obtained, MaxValue marks an unlimited license,
                    // and a date equal to today falls into the expired branch because of <=.
                    if (myLicenseChecker.LicenseExpirationDate.Date.Ticks == System.DateTime.MinValue.Date.Ticks)
                    {
                        xInfoText = "Unknown / Expired";
                        instance._IsLicensingOK = false;
                        instance.isTrial = true;
                        instance.trialElapsed = true;
                    }
                    else if (myLicenseChecker.LicenseExpirationDate.Date.Ticks == System.DateTime.MaxValue.Date.Ticks)
                    {
                        xInfoText = "Unlimited";
                        instance._IsLicensingOK = true;
                        instance.isTrial = false;
                        instance.trialElapsed = false;
                    }
                    else if (myLicenseChecker.LicenseExpirationDate.Date.Ticks <= System.DateTime.Now.Date.Ticks)
                    {
                        xInfoText = "License has expired on " + myLicenseChecker.LicenseExpirationDate.ToShortDateString();
                        instance._IsLicensingOK = false;
                        instance.isTrial = true;
                        instance.trialElapsed = true;
                    }
                    else if (myLicenseChecker.LicenseExpirationDate.Date.Ticks >= System.DateTime.Now.Date.Ticks)
                    {
                        xInfoText = "Licensed till " + xInfoText;
                        instance._IsLicensingOK = true;

                        instance.isTrial = true;
                        instance.trialElapsed = false;

                        TimeSpan span = new TimeSpan(System.DateTime.Now.Ticks - myLicenseChecker.LicenseExpirationDate.Ticks);
                        instance.timeLeft = span.Days;
                    }
                }
                else
                {
                    // Leaves _IsLicensingOK false, so no license data is copied. Because
                    // _LicenseError is now true, the stored record is never read through this
                    // method.
                    instance._LicenseError = true;
                }

                // Only the unlimited and future-date outcomes reach this point. SLC must be set
                // before compareAndRefreshLicenseInformation, because the read and write it
                // triggers test SLC against needAuthorizationSLCs.
                if (instance._IsLicensingOK)
                {
                    instance.totalVideoWallLicenses = myLicenseChecker.LicenseAmount;
                    instance.PluginPlc = myLicenseChecker.ProductKey;

                    instance.SLC = myLicenseChecker.MilestoneSLC;
                    instance.compareAndRefreshLicenseInformation(myLicenseChecker.SmartLic.getDecryptedLicenseInformation().OuterXml);
                }

                // Cleared even after an error or expiry, so the product check is not retried in
                // this process.
                instance.isFirstCheck = false;
            }
            if (!instance.isTrial && !instance._LicenseError)
            {
                instance.readSmartMapLicense();
            }
            return instance;
        }

        /// <summary>
        /// Loads the named resource set from this assembly and captures the current UI culture.
        /// </summary>
        private void updateResourceCulture()
        {
            culture = CultureInfo.CurrentUICulture;
            rm = new System.Resources.ResourceManager("BellaLix.Plugin.Map.Properties.SmartMapRes", typeof(SmartMapLicense).Assembly);
        }

        public bool IsFirstCheck
        {
            get
            {
                return isFirstCheck;
            }
        }

        public bool IsTrial
        {
            get
            {
                return isTrial;
            }
        }

        public bool IsXDisplayLicenseActivationValid
        {
            get
            {
                return isXDisplayLicenseActivationValid;
            }
            set
            {
                isXDisplayLicenseActivationValid = value;
            }
        }

        public bool IsActivationNeeded
        {
            get
            {
                return isXDisplayActivationNeeded;
            }
            set
            {
                isXDisplayActivationNeeded = value;
            }
        }

        public int TimeLeft
        {
            get
            {
                return timeLeft;
            }
        }

        public bool TrialElapsed
        {
            get
            {
                return trialElapsed;
            }
        }

        public int TotalVideoWallLicenses
        {
            get
            {
                return totalVideoWallLicenses;
            }
        }

        public int UsedVideoWallLicenses
        {
            get
            {
                return usedVideoWallLicenses;
            }
            set
            {
                usedVideoWallLicenses = value;
            }
        }

        /// <summary>
        /// Plain difference, for example 5 total and 3 used gives 2. It becomes negative when used
        /// exceeds total.
        /// </summary>
        public int FreeVideoWallLicenses
        {
            get
            {
                return (totalVideoWallLicenses - usedVideoWallLicenses);
            }
        }

        /// <summary>
        /// Set from ProductKey during the first successful check.
        /// </summary>
        public string PluginPlc
        {
            get
            {
                return plc;
            }
            set
            {
                plc = value;
            }
        }

        private Guid Id
        {
            get
            {
                return new Guid("EEB9A9D2-E179-4990-A5F9-ED32E3A19F7C");
            }
        }
        private Guid m_id()
        {
            return new Guid("25b6e0d6-271a-4a4f-80b0-a841c14cb050");
        }
        /// <summary>
        /// Key under which the monitor record is read from and written to the custom settings.
        /// </summary>
        private Guid SmartMapLicenseId()
        {
            return new Guid("EE34e0d6-271a-4a4f-80b0-a841c14cb050");
        }
        /// <summary>
        /// First reads the stored record, so that totalVideoWallLicenses holds the stored amount.
        /// It then parses the decrypted license and rewrites the record only when the license
        /// amount is larger. For example, stored 2 and licensed 5 rewrites the amount to 5, while
        /// stored 5 and licensed 3 leaves the record at 5.
        /// </summary>
        private void compareAndRefreshLicenseInformation(string decryptedLicenseInformation)
        {
            readSmartMapLicense();

            //now update Licensed Amount with information from license string
            int xLicAmount = 0;
            // A failure anywhere in parsing leaves xLicAmount at 0, so the comparison below never
            // triggers an update.
            try
            {
                XmlDocument myXmlDocument = new XmlDocument();
                myXmlDocument.LoadXml(decryptedLicenseInformation);
                XmlNode myLicense = myXmlDocument.SelectSingleNode("smartmaplicense");
                XmlNode xDisplayLic = myLicense.SelectSingleNode("displaylic");
                xLicAmount = int.Parse(xDisplayLic.Attributes["amount"].InnerText);
                // needactivation is optional; when it is missing, the attribute lookup throws
                // inside this inner try and is ignored.
                try
                {
                    bool xIsLicActivationNeeded = bool.Parse(xDisplayLic.Attributes["needactivation"].InnerText);
                    if (xIsLicActivationNeeded)
                    {
                        needAuthorizationSLCs.Add(SLC);
                    }
                }
                catch (Exception)
                {
                    //just ignore if no notification parameter exist
                }
            }
            catch (Exception)
            {
            }

            if (totalVideoWallLicenses < xLicAmount)
            {
                updateCustomLicenseData(xLicAmount);
            }
        }

        /// <summary>
        /// Rewrites only the amount attribute of the existing record, keeping its videowall
        /// entries. If there is no record, or its smartmaplicense/displaylic structure cannot be
        /// parsed, it writes a fresh record with used='0' and no entries. It always ends by
        /// re-reading the record so the cached list and counters match what was written.
        /// </summary>
        private void updateCustomLicenseData(int totVideoWallLic)
        {
            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            bool hasError = false;
            if (customSettingsForDisplayPlugin != null)
            {
                try
                {
                    XmlDocument myXmlDocument = new XmlDocument();
                    // Reloads into a separate document so the root element can be selected by name
                    // and edited without touching the node that was read.
                    myXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                    XmlNode myLicense = myXmlDocument.SelectSingleNode("smartmaplicense");
                    XmlNode xDisplayLic = myLicense.SelectSingleNode("displaylic");

                    xDisplayLic.Attributes["amount"].InnerText = totVideoWallLic.ToString();

                    writeLicenseCustomSettings(myXmlDocument);
                }
                catch (Exception)
                {
                    hasError = true;
                }
            }
            if (customSettingsForDisplayPlugin == null || hasError)
            {
                // Fallback record. Any monitor entries the old record held are not carried over.
                String settingsXml = "<?xml version='1.0' encoding='utf-8'?><smartmaplicense version='2.0'><displaylic amount='" + totVideoWallLic.ToString() + "' used='0' /></smartmaplicense>";

                XmlDocument myXmlDocument = new XmlDocument();
                myXmlDocument.LoadXml(settingsXml);

                writeLicenseCustomSettings(myXmlDocument);
            }
            readSmartMapLicense();
        }

        /// <summary>
        /// Rebuilds the cached list and used count from the stored record. The returned node is
        /// treated as the smartmaplicense element itself, so displaylic is selected directly
        /// beneath it. monitorid and viewitemid are required. The name, address, port and SmartRC
        /// attributes are optional and fall back to "XDisplay", "", -1 and false.
        /// </summary>
        private void readSmartMapLicense()
        {
            _MonitorLicenseList = new List<SmartMonitorLicense>();
            usedVideoWallLicenses = 0;
            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            if (customSettingsForDisplayPlugin != null)
            {
                try
                {
                    XmlNode xDisplayLic = customSettingsForDisplayPlugin.SelectSingleNode("displaylic");
                    // A missing or non-numeric amount throws here and leads to the rewrite in the
                    // outer catch.
                    totalVideoWallLicenses = int.Parse(xDisplayLic.Attributes["amount"].InnerText);
                    XmlNodeList smartMapVideoWallMonitorNodeList = xDisplayLic.SelectNodes("videowall");
                    foreach (XmlNode xmlNode in smartMapVideoWallMonitorNodeList)
                    {
                        Guid monID = new Guid(xmlNode.Attributes["monitorid"].InnerText);
                        Guid viewItemId = new Guid(xmlNode.Attributes["viewitemid"].InnerText);
                        String monitorName = "XDisplay";
                        String monitorAddress = "";
                        int monitorPort = -1;
                        bool isSmartRC = false;
                        try
                        {
                            monitorName = xmlNode.Attributes["monitorname"].InnerText;
                        }
                        catch (Exception) { }
                        try
                        {
                            monitorAddress = xmlNode.Attributes["monitoraddress"].InnerText;
                        }
                        catch (Exception) { }
                        try
                        {
                            monitorPort = int.Parse(xmlNode.Attributes["monitorport"].InnerText);
                        }
                        catch (Exception) { }
                        try
                        {
                            isSmartRC = bool.Parse(xmlNode.Attributes["issmartrc"].InnerText);
                        }
                        catch (Exception) { }

                        // Each distinct address and port pair counts once, compared against every
                        // earlier entry including SmartRC ones. For example, entries at A:80, A:80
                        // and B:80 that are not SmartRC give used 2. A non-SmartRC entry that
                        // shares its endpoint with an earlier SmartRC entry adds nothing.
                        bool listed = false;
                        foreach (SmartMonitorLicense monLic in _MonitorLicenseList)
                        {
                            if (monLic.MonitorAddress.Equals(monitorAddress))
                            {
                                if (monLic.MonitorPort == monitorPort)
                                {
                                    listed = true;
                                }
                            }
                        }

                        if ((!listed) && (!isSmartRC))
                        {
                            usedVideoWallLicenses++;
                            
                        }
                        _MonitorLicenseList.Add(new SmartMonitorLicense(monitorName, monID, viewItemId, monitorAddress, monitorPort, isSmartRC));
                    }
                    // A parsable randomnumber other than -1 means an activation is still pending.
                    // A successful activation stores -1, so reading -1 means the site is
                    // activated.
                    if (needAuthorizationSLCs.Contains(SLC))
                    {
                        int xRandomNumber = -1;
                        long xDateTicks = -1;
                        try
                        {
                            xRandomNumber = int.Parse(xDisplayLic.Attributes["randomnumber"].InnerText);
                            xDateTicks = long.Parse(xDisplayLic.Attributes["dateticks"].InnerText);
                        }
                        catch (Exception)
                        {
                        }
                        // When randomnumber parses but dateticks does not, the deadline stays at
                        // -1, which showActivationMessage treats as already passed.
                        if (xRandomNumber != -1)
                        {
                            isXDisplayActivationNeeded = true;
                            showActivationMessage(xRandomNumber, xDateTicks);
                        }
                        else
                        {
                            isXDisplayActivationNeeded = false;
                        }
                    }
                }
                catch (Exception)
                {
                    updateCustomLicenseData(totalVideoWallLicenses);

                }
            }
        }

        public bool ActivationMsgSent
        {
            get
            {
                return activationMsgSent;
            }
            set
            {
                activationMsgSent = value;
            }
        }

        public bool LicenseError
        {
            get => _LicenseError;
        }

        /// <summary>
        /// dateTicks is the activation deadline. A past deadline marks the activation invalid and
        /// says activation is needed now. Otherwise the text gives the time left; for example, a
        /// deadline 2 days and 5 hours ahead reads "2 Days and 5 Hours". Both paths send nothing
        /// while activationMsgSent is set.
        /// </summary>
        private void showActivationMessage(int randomNumber, long dateTicks)
        {
            if (dateTicks < System.DateTime.Now.Ticks)
            {
                isXDisplayLicenseActivationValid = false;
                if (!activationMsgSent)
                {
                    String msg = "X-Display Site License activation is now needed in order to enable some functionalities --> Please contact your vendor to get the activation code for " + randomNumber + " -> XXX-" + SLC;
                    showActivationMessage(msg);
                }
            }
            else
            {
                if (!activationMsgSent)
                {
                    TimeSpan span = new TimeSpan(dateTicks - System.DateTime.Now.Ticks);
                    String msg = "X-Display Site License activation is needed in  " + span.Days + " Days and " +
                        span.Hours + " Hours --> Please contact your vendor to get the activation code for " +
                        randomNumber + " -> XXX-" + SLC;
                    showActivationMessage(msg);
                }
            }
        }

        /// <summary>
        /// Sends a closable warning with an "Activate now" button, tagged with msgId so the
        /// receivers can recognise it. It then sets activationMsgSent.
        /// </summary>
        private void showActivationMessage(String msg)
        {
            SmartClientMessageData activationMsgData = new SmartClientMessageData();
            activationMsgData.IsClosable = true;
            activationMsgData.ButtonText = "Activate now";
            activationMsgData.MessageType = SmartClientMessageDataType.Warning;
            activationMsgData.Priority = SmartClientMessageDataPriority.Normal;
            activationMsgData.MessageId = msgId;
            activationMsgData.Message = msg;

            EnvironmentManager.Instance.SendMessage(new Message("SmartClient.SmartClientMessageCommand", activationMsgData));
            activationMsgSent = true;
        }

        /// <summary>
        /// Clears the sent flag when the activation message is removed, so a later read or write
        /// can show it again.
        /// </summary>
        private object ActivationMessageRemoved(Message message, FQID s, FQID r)
        {
            if (message.Data.ToString().Equals(msgId.ToString()))
            {
                activationMsgSent = false;
            }
            return null;
        }



        /// <summary>
        /// A click on the message button runs showActivationForm.
        /// </summary>
        private object ActivationClicked(Message message, FQID s, FQID r)
        {
            if (message.Data.ToString().Equals(msgId.ToString()))
            {
                showActivationForm();
            }
            return null;
        }

        /// <summary>
        /// Writes the stored record back unchanged after clearing activationMsgSent. Clearing the
        /// flag first is what lets writeLicenseCustomSettings enter its activation branch and show
        /// the dialog.
        /// </summary>
        public void showActivationForm()
        {
            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            if (customSettingsForDisplayPlugin != null)
            {
                try
                {
                    XmlDocument myXmlDocument = new XmlDocument();
                    myXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                    activationMsgSent = false;

                    writeLicenseCustomSettings(myXmlDocument);
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Unregisters the click receiver, so from here on this instance no longer reacts to button
        /// clicks. It then sends a message with the same msgId and an empty text, and clears the
        /// sent flag.
        /// </summary>
        private void removeActivationMessage()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_activationClicked);
            SmartClientMessageData activationMsgData = new SmartClientMessageData();
            activationMsgData.IsClosable = true;
            activationMsgData.MessageType = SmartClientMessageDataType.Warning;
            activationMsgData.Priority = SmartClientMessageDataPriority.Normal;
            activationMsgData.MessageId = msgId;
            activationMsgData.Message = "";
            EnvironmentManager.Instance.SendMessage(new Message("SmartClient.SmartClientMessageCommand", activationMsgData));
            activationMsgSent = false;
        }

        /// <summary>
        /// Matches on the string form of the Guid and returns null when no cached entry has that
        /// monitor id.
        /// </summary>
        internal SmartMonitorLicense getMonitorLicenseOf(Guid guid)
        {
            foreach (SmartMonitorLicense vwml in _MonitorLicenseList)
            {
                if (vwml.MonitorId.ToString().Equals(guid.ToString())) return vwml;
            }
            return null;
        }

        /// <summary>
        /// Returns the cached list object itself; the next readSmartMapLicense replaces it.
        /// </summary>
        internal List<SmartMonitorLicense> getAllMonitorLicenses()
        {
            return _MonitorLicenseList;
        }

        /// <summary>
        /// Appends one videowall element carrying all six attributes and writes the record. The
        /// cached list and used count are left as they are until readSmartMapLicense rebuilds them.
        /// If no record exists nothing happens, and any exception is swallowed.
        /// </summary>
        public void addVideoWallMonitor(SmartMonitorLicense monitorLicense, bool increaseLicense)
        {
            try
            {
                XmlNode customSettingsForDisplayPlugin = null;
                customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
                if (customSettingsForDisplayPlugin != null)
                {
                    XmlDocument smsXmlDocument = new XmlDocument();
                    smsXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);

                    /* Create new record */
                    XmlNode smsMap = smsXmlDocument.SelectSingleNode("smartmaplicense");
                    XmlNode displaylic = smsMap.SelectSingleNode("displaylic");

                    XmlNode xDisplay = smsXmlDocument.CreateNode(XmlNodeType.Element, "videowall", smsXmlDocument.NamespaceURI);

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("viewitemid"));
                    xDisplay.Attributes["viewitemid"].InnerText = monitorLicense.ViewItemId.ToString();

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("monitorid"));
                    xDisplay.Attributes["monitorid"].InnerText = monitorLicense.MonitorId.ToString();

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("monitorname"));
                    xDisplay.Attributes["monitorname"].InnerText = monitorLicense.MonitorName.ToString();

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("monitoraddress"));
                    xDisplay.Attributes["monitoraddress"].InnerText = monitorLicense.MonitorAddress.ToString();

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("monitorport"));
                    xDisplay.Attributes["monitorport"].InnerText = monitorLicense.MonitorPort.ToString();

                    xDisplay.Attributes.Append(smsXmlDocument.CreateAttribute("issmartrc"));
                    xDisplay.Attributes["issmartrc"].InnerText = monitorLicense.IsSmartRC.ToString();

                    displaylic.AppendChild(xDisplay);

                    writeLicenseCustomSettings(smsXmlDocument);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Removes the first entry whose monitorid matches, decrements the used count when
        /// decreaseLicense is true, and stores the count in the used attribute. The loop stops
        /// right after the removal. There is no try here, so parse or lookup failures reach the
        /// caller.
        /// </summary>
        public void removeVideoWallMonitor(string monitorId, bool decreaseLicense)
        {
            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            if (customSettingsForDisplayPlugin != null)
            {
                XmlDocument displaylicXmlDocument = new XmlDocument();
                displaylicXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                XmlNode myLic = displaylicXmlDocument.SelectSingleNode("smartmaplicense");
                XmlNode xDisplayLic = myLic.SelectSingleNode("displaylic");
                XmlNodeList smsVideoWallMonitorNodeList = xDisplayLic.SelectNodes("videowall");

                foreach (XmlNode xmlNode in smsVideoWallMonitorNodeList)
                {
                    if (xmlNode.Attributes["monitorid"].InnerText.Equals(monitorId))
                    {
                        xDisplayLic.RemoveChild(xmlNode);

                        if (decreaseLicense)
                        {
                            usedVideoWallLicenses--;
                        }
                        break;
                    }
                }
                xDisplayLic.Attributes["used"].InnerText = usedVideoWallLicenses.ToString();
                writeLicenseCustomSettings(displaylicXmlDocument);
            }
        }

        /// <summary>
        /// Overwrites the attributes of the entry with the same monitor id, adding issmartrc when
        /// the entry lacks it. Besides monitorid, the entry must already carry viewitemid,
        /// monitorname, monitoraddress and monitorport. The used attribute is written from the
        /// current in-memory count.
        /// </summary>
        internal void upgradeVideoWallMonitor(SmartMonitorLicense newLicense)
        {
            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            if (customSettingsForDisplayPlugin != null)
            {
                XmlDocument displaylicXmlDocument = new XmlDocument();
                displaylicXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                XmlNode myLic = displaylicXmlDocument.SelectSingleNode("smartmaplicense");
                XmlNode xDisplayLic = myLic.SelectSingleNode("displaylic");
                XmlNodeList smsVideoWallMonitorNodeList = xDisplayLic.SelectNodes("videowall");

                foreach (XmlNode xmlNode in smsVideoWallMonitorNodeList)
                {
                    if (xmlNode.Attributes["monitorid"].InnerText.Equals(newLicense.MonitorId.ToString()))
                    {
                        xmlNode.Attributes["viewitemid"].InnerText = newLicense.ViewItemId.ToString();
                        xmlNode.Attributes["monitorname"].InnerText = newLicense.MonitorName.ToString();
                        xmlNode.Attributes["monitoraddress"].InnerText = newLicense.MonitorAddress.ToString();
                        xmlNode.Attributes["monitorport"].InnerText = newLicense.MonitorPort.ToString();
                        if (xmlNode.Attributes["issmartrc"] == null)
                        {
                            xmlNode.Attributes.Append(displaylicXmlDocument.CreateAttribute("issmartrc"));
                        }
                        xmlNode.Attributes["issmartrc"].InnerText = newLicense.IsSmartRC.ToString();
                        break;
                    }
                }
                xDisplayLic.Attributes["used"].InnerText = usedVideoWallLicenses.ToString();
                writeLicenseCustomSettings(displaylicXmlDocument);
            }
        }


        /// <summary>
        /// Removes every entry of the given view item. It iterates over a ToList copy so that
        /// removing children does not disturb the node list. The used count drops once for each
        /// removed entry that is not SmartRC; for example, two entries of which one is SmartRC
        /// lower it by 1.
        /// </summary>
        public void removeAllVideoWallMonitorOfViewItem(String viewItemId)
        {

            XmlNode customSettingsForDisplayPlugin = null;
            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());
            if (customSettingsForDisplayPlugin != null)
            {
                try
                {
                    XmlDocument displaylicXmlDocument = new XmlDocument();
                    displaylicXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                    XmlNode myLic = displaylicXmlDocument.SelectSingleNode("smartmaplicense");
                    XmlNode xDisplayLic = myLic.SelectSingleNode("displaylic");
                    XmlNodeList smsVideoWallMonitorNodeList = xDisplayLic.SelectNodes("videowall");

                    foreach (XmlNode xmlNode in smsVideoWallMonitorNodeList.Cast<XmlNode>().ToList())
                    {
                        if (xmlNode.Attributes["viewitemid"].InnerText.Equals(viewItemId))
                        {
                            xDisplayLic.RemoveChild(xmlNode);
                            bool isSmartRC = false;
                            if (xmlNode.Attributes["issmartrc"] != null)
                            {
                                isSmartRC = bool.Parse(xmlNode.Attributes["issmartrc"].InnerText);
                            }
                            if (!isSmartRC)
                            {
                                usedVideoWallLicenses--;
                            }
                        }
                    }
                    writeLicenseCustomSettings(displaylicXmlDocument);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Removes every videowall entry, decrementing the used count the same way as
        /// removeAllVideoWallMonitorOfViewItem.
        /// </summary>
        public void cleanupAllLicenses()
        {
            XmlNode customSettingsForDisplayPlugin = null;

            customSettingsForDisplayPlugin = CustomServerCommandService.ReadCustomSettingsData(SmartMapLicenseId());

            if (customSettingsForDisplayPlugin != null)
            {
                try
                {
                    XmlDocument displaylicXmlDocument = new XmlDocument();
                    displaylicXmlDocument.LoadXml(customSettingsForDisplayPlugin.OuterXml);
                    XmlNode myLic = displaylicXmlDocument.SelectSingleNode("smartmaplicense");
                    XmlNode xDisplayLic = myLic.SelectSingleNode("displaylic");
                    XmlNodeList smsVideoWallMonitorNodeList = xDisplayLic.SelectNodes("videowall");

                    foreach (XmlNode xmlNode in smsVideoWallMonitorNodeList.Cast<XmlNode>().ToList())
                    {
                        xDisplayLic.RemoveChild(xmlNode);
                        bool isSmartRC = false;
                        if (xmlNode.Attributes["issmartrc"] != null)
                        {
                            isSmartRC = bool.Parse(xmlNode.Attributes["issmartrc"].InnerText);
                        }
                        if (!isSmartRC)
                        {
                            usedVideoWallLicenses--;
                        }
                    }
                    writeLicenseCustomSettings(displaylicXmlDocument);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// All record writes go through here. When the SLC needs activation and no message is
        /// shown, it makes sure a random number and deadline exist, shows the modal activation
        /// dialog while the number is not -1, and stores the outcome. It then writes the
        /// smartmaplicense element; every exception is swallowed, so a failed write leaves the
        /// stored record unchanged without notice.
        /// </summary>
        private void writeLicenseCustomSettings(XmlDocument settingsXml)
        {
            try
            {
                XmlNode myLic = settingsXml.SelectSingleNode("smartmaplicense");
                XmlNode xDisplayLic = myLic.SelectSingleNode("displaylic");

                bool getActiv = true;
                long xDateTicks = -1;
                if (needAuthorizationSLCs.Contains(SLC) && !activationMsgSent)
                {
                    int randomNumber = -1;
                    try
                    {
                        randomNumber = int.Parse(xDisplayLic.Attributes["randomnumber"].InnerText);
                        xDateTicks = long.Parse(xDisplayLic.Attributes["dateticks"].InnerText);
                    }
                    catch (Exception)
                    {
                        randomNumber = -1;
                        getActiv = true;
                        DateTime zeroDate = System.DateTime.Now.AddDays(14);
                        xDateTicks = zeroDate.Ticks;
                        //generate new random number
                        Random xRand = new Random();
                        randomNumber = xRand.Next(1000, 9999);
                    }
                    if (randomNumber != -1)
                    {
                        getActiv = getActivation(randomNumber, xDateTicks);
                        // OK stores -1 so later reads and writes skip the dialog. Cancel keeps the
                        // number and deadline and shows the reminder message.
                        if (getActiv)
                        {
                            randomNumber = -1;
                            isXDisplayLicenseActivationValid = true;
                            removeActivationMessage();
                            isXDisplayActivationNeeded = false;
                            if (xDisplayLicenseActivationChanged != null)
                            {
                                xDisplayLicenseActivationChanged(this, new EventArgs());
                            }
                        }
                        else
                        {
                            isXDisplayActivationNeeded = true;
                            showActivationMessage(randomNumber, xDateTicks);

                        }

                        if (xDisplayLic.Attributes["randomnumber"] != null)
                        {
                            xDisplayLic.Attributes["randomnumber"].InnerText = randomNumber.ToString();
                        }
                        else
                        {
                            XmlAttribute xNewAttrib = settingsXml.CreateAttribute("randomnumber");
                            xNewAttrib.Value = randomNumber.ToString();
                            xDisplayLic.Attributes.Append(xNewAttrib);
                        }
                        if (xDisplayLic.Attributes["dateticks"] != null)
                        {
                            xDisplayLic.Attributes["dateticks"].InnerText = xDateTicks.ToString();
                        }
                        else
                        {
                            XmlAttribute xNewAttrib = settingsXml.CreateAttribute("dateticks");
                            xNewAttrib.Value = xDateTicks.ToString();
                            xDisplayLic.Attributes.Append(xNewAttrib);
                        }
                    }
                }

                CustomServerCommandService.WriteCustomSettingsData(SmartMapLicenseId(), myLic);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows ActivationCodeForm modally with the number, SLC and deadline, and reports success
        /// only for DialogResult.OK. An SLC that needs no activation counts as activated.
        /// </summary>
        private bool getActivation(int randomNumber, long dateTicks)
        {
            if (needAuthorizationSLCs.Contains(SLC))
            {
                ActivationCodeForm acForm = new ActivationCodeForm(randomNumber, SLC, dateTicks);
                DialogResult dResult = acForm.ShowDialog();
                if (dResult == DialogResult.OK)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Decodes a Base64 string to UTF-8 text; invalid Base64 throws a FormatException.
        /// </summary>
        private String decodeBase64(String str)
        {
            byte[] decbuff = System.Convert.FromBase64String(str);
            return System.Text.Encoding.UTF8.GetString(decbuff);
        }

        /// <summary>
        /// P/Invoke declaration of a native "control" function that takes three ANSI strings and
        /// returns an int, bound to the 32-bit library; ExDLL_x64 declares the same function for
        /// the 64-bit one.
        /// </summary>
        public class ExDLL_x86
        {
            [DllImport("zalvedor_x86.dll", EntryPoint = "control", CharSet = CharSet.Ansi)]
            public static extern int control(string command, string firstArgument, string secondArgument);

            public ExDLL_x86()
            {
            }
        }

        public class ExDLL_x64
        {
            [DllImport("zalvedor_x64.dll", EntryPoint = "control", CharSet = CharSet.Ansi)]
            public static extern int control(string command, string firstArgument, string secondArgument);

            public ExDLL_x64()
            {
            }
        }
    }

    /// <summary>
    /// Data of one videowall entry. Monitor and view item ids are fixed at construction, while
    /// name, address, port and SmartRC flag can be changed.
    /// </summary>
    class SmartMonitorLicense
    {
        private Guid monitorId;
        private Guid viewItemId;
        private String monitorAddress;
        private int monitorPort;
        private String monitorName;
        private bool isSmartRC;

        public String MonitorName
        {
            get
            {
                return monitorName;
            }
            set
            {
                monitorName = value;
            }
        }

        public SmartMonitorLicense(String monitorName, Guid monitorId, Guid viewItemId, String monitorAddress, int monitorPort, bool isSmartRC)
        {
            this.monitorName = monitorName;
            this.monitorAddress = monitorAddress;
            this.monitorPort = monitorPort;
            this.monitorId = monitorId;
            this.viewItemId = viewItemId;
            this.isSmartRC = isSmartRC;
        }

        public Guid MonitorId
        {
            get
            {
                return monitorId;
            }
        }

        public Guid ViewItemId
        {
            get
            {
                return viewItemId;
            }
        }

        public String MonitorAddress
        {
            get
            {
                return monitorAddress;
            }
            set
            {
                monitorAddress = value;
            }
        }

        public int MonitorPort
        {
            get
            {
                return monitorPort;
            }
            set
            {
                monitorPort = value;
            }
        }

        public bool IsSmartRC { get => isSmartRC; set => isSmartRC = value; }
    }
}
