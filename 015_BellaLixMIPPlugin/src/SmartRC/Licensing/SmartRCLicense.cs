/*
 * Keeps an in-memory copy of the decrypted license and manages the list of client hostnames that
 * use its seats. The constructor gets a SmartLic object and calls actualizeLicenses, which reads
 * the decrypted XML into the private fields that the getters return. addCurrentClient and
 * removeCurrentClient edit that XML, send it back through setLicenseInformation with the current
 * ProductKey, and then call actualizeLicenses again. This means the cached fields are refreshed
 * after every write, whether it succeeded or not. hasLicenseInfo asks SmartLic again instead of
 * using the cache, and the static helpers look up the local host through DNS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;

namespace BellaLix.MIPPlugin.SmartRC.Licensing
{
    public class SmartRCLicense
    {
        private String SmartRCName = "3fSmart RC";
        private String SmartRCNameShort = "smartrc";
        /// <summary>
        /// Obtained once in the constructor; every license read and write in this class goes
        /// through it.
        /// </summary>
        private SmartLic smartLic = null;

        /// <summary>
        /// Seat count taken from the amount attribute of the rclic node; at zero, addCurrentClient
        /// can never add a client.
        /// </summary>
        private int _LicenseAmount = 0;
        /// <summary>
        /// Hostnames from the id attributes of the client elements; its Count is what LicenseUsed
        /// reports.
        /// </summary>
        private List<String> _licensedClients = new List<string>();

        private String _LicenseType = "";
        private String _licenseComment = "";
        private String _licensedToName = "";
        private String _licensedToCompany = "";
        /// <summary>
        /// Stays DateTime.MinValue until an expiration is read, so a fresh instance without license
        /// data reports TrialExpired as true.
        /// </summary>
        private DateTime _expiringDate = DateTime.MinValue;

        public SmartRCLicense()
        {
            this.smartLic = SmartLic.Instance(SmartRCDefinition.SmartRCLicensePluginId, SmartRCName, SmartRCNameShort);

            actualizeLicenses();
        }

        /// <summary>
        /// Reloads the cached fields from SmartLic. The steps run in order inside one try, so a
        /// missing lictype, comment, company or name attribute throws before the client list is
        /// cleared. That leaves the list, and every field not yet assigned, as it was.
        /// </summary>
        private void actualizeLicenses()
        {

            XmlNode xmlLicenseData = smartLic.getDecryptedLicenseInformation();

            if (xmlLicenseData == null)
            {
                // No license data: reset to the unlicensed state; _expiringDate is left untouched
                // here.
                _LicenseAmount = 0;
                _LicenseType = "Unlicensed";
                _licenseComment = "";
                _licensedToCompany = "";
                _licensedToName = "";
                // Replaced instead of cleared, so a list handed out earlier by LicensedHostnames
                // keeps its entries.
                _licensedClients = new List<string>();
            }
            else
                try
                {
                    XmlNode smartRCLicNode = xmlLicenseData.SelectSingleNode("rclic");


                    try
                    {
                        // A missing rclic node or amount attribute, or a non-numeric amount, lands
                        // in this catch and keeps the previous value, which is zero on a fresh
                        // instance.
                        this._LicenseAmount = Int32.Parse(smartRCLicNode.Attributes["amount"].InnerText);
                    }
                    catch (Exception)
                    {
                        //Not an "amount license"
                    }

                    this._LicenseType = xmlLicenseData.Attributes["lictype"].InnerText;
                    this._licenseComment = xmlLicenseData.Attributes["comment"].InnerText;
                    this._licensedToCompany = xmlLicenseData.Attributes["company"].InnerText;
                    this._licensedToName = xmlLicenseData.Attributes["name"].InnerText;

                    try
                    {
                        //Dd-MM-yyyy
                        String whenExpires = xmlLicenseData.Attributes["expiration"].InnerText;
                        // Fixed positions: day from characters 0-1, month from 3-4, year from 6-9;
                        // the characters at 2 and 5 are skipped unchecked. A missing attribute, a
                        // short string or an impossible date throws into the catch below.
                        int daynum = Int32.Parse(whenExpires.Substring(0, 2));
                        int monthnum = Int32.Parse(whenExpires.Substring(3, 2));
                        int yearnum = Int32.Parse(whenExpires.Substring(6, 4));
                        this._expiringDate = new DateTime(yearnum, monthnum, daynum);
                    }
                    catch (Exception)
                    {
                        //License has no expiration date. Ignore.

                        try
                        {
                            // No usable expiration means the license never expires:
                            // DateTime.MaxValue keeps TrialExpired false.
                            this._expiringDate = DateTime.MaxValue;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Cleared only at this point, after the header attributes have been read.
                    this._licensedClients.Clear();
                    // If there is no rclic node this throws after the clear above, leaving the
                    // cached list empty.
                    XmlNodeList xmlNodeList = smartRCLicNode.SelectNodes("client");

                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        // A client element without an id throws into the outer catch, keeping only
                        // the hostnames added before it.
                        String clientlicname = xmlNode.Attributes["id"].InnerText;
                        this._licensedClients.Add(clientlicname);
                    }



                }
                catch (Exception)
                {
                }
        }

        /// <summary>
        /// Returns the live cached list, not a copy; a value set here lasts until the next
        /// actualizeLicenses, which clears or replaces it.
        /// </summary>
        public List<String> LicensedHostnames
        {
            get
            {
                return _licensedClients;
            }
            set { _licensedClients = value; }
        }


        /// <summary>
        /// Get how many clients this license can connect
        /// </summary>
        public int LicenseAmount
        {
            get { return _LicenseAmount; }
        }

        /// <summary>
        /// Get how many of the licenses that have been used.
        /// </summary>
        public int LicenseUsed
        {
            // Counts the cached hostnames, so after a reload it equals the number of client
            // elements read.
            get { return LicensedHostnames.Count; }
        }


        /// <summary>
        /// and what kind of license
        /// </summary>
        public String LicenseType
        {
            get { return _LicenseType; }
        }

        /// <summary>
        /// and what comment has been set for this license
        /// </summary>
        public String LicenseComment
        {
            get { return _licenseComment; }
        }
        /// <summary>
        /// and name 
        /// </summary>
        public String LicensedToName
        {
            get { return _licensedToName; }
        }

        /// <summary>
        /// and company
        /// </summary>
        public String LicensedToCompany
        {
            get { return _licensedToCompany; }
        }

        public String MilestoneSLC
        {
            get { return smartLic.MilestoneSLC; }
        }


        public DateTime LicenseExpirationDate
        {
            get { return _expiringDate; }
        }

        public String ProductKey
        {
            // Passed straight to SmartLic; addCurrentClient and removeCurrentClient send this key
            // along with the edited XML.
            get { return smartLic.ProductKey; }
            set { smartLic.ProductKey = value; }
        }

        public bool TrialExpired
        {
            get
            {
                bool htf = false;


                // Compares whole days with <=, so a license is already expired on its expiration
                // day; DateTime.MaxValue never expires.
                if (_expiringDate.Date.Ticks <= DateTime.Now.Date.Ticks)
                {
                    htf = true;
                }

                return htf;
            }
        }

        /// <summary>
        /// Reads from SmartLic again rather than the cache, so the answer can differ from
        /// LicenseType until the next reload.
        /// </summary>
        public bool hasLicenseInfo()
        {
            XmlNode licenseXmlData = smartLic.getDecryptedLicenseInformation();

            if (licenseXmlData == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool getCurrentClientLicensed(String currentHostname)
        {
            // Once the license is expired, every host is reported as unlicensed, even one in the
            // list.
            if (!TrialExpired)
            {
                foreach (String reclic in this._licensedClients)
                {
                    // Case-insensitive match through ToLower on both sides; a null currentHostname
                    // throws when the list is not empty.
                    if (reclic.ToLower().Equals(currentHostname.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }




        internal bool addCurrentClient(String clientName)
        {
            // Needs a free seat: with amount 3 and two hostnames, 2 < 3 allows a third; with three
            // hostnames the method returns false at once.
            if (LicenseUsed < this._LicenseAmount)
            {
                //First check if there is already to have it to be safe.
                foreach (String reclic in this._licensedClients)
                {
                    // Already listed, ignoring case: return false without writing anything.
                    if (reclic.ToLower().Equals(clientName.ToLower()))
                    {
                        return false;
                    }
                }

                XmlNode licenseXmlData = smartLic.getDecryptedLicenseInformation();

                if (licenseXmlData == null)
                {
                    return false;
                }
                else
                {
                    try
                    {

                        XmlDocument newSmartRCLicNode = new XmlDocument();
                        // Works on a new document built from OuterXml, whose root is the same
                        // element that actualizeLicenses reads. Because of that,
                        // DocumentElement.SelectSingleNode("rclic") finds the same node.
                        newSmartRCLicNode.LoadXml(licenseXmlData.OuterXml);




                        XmlElement newLicenseLabel = newSmartRCLicNode.CreateElement("client");

                        XmlAttribute licName = newSmartRCLicNode.CreateAttribute("id");
                        licName.Value = clientName;
                        newLicenseLabel.Attributes.Append(licName);

                        // Appends a client element with the id as the last child of rclic; a
                        // missing rclic node throws into the catch and the method returns false.
                        newSmartRCLicNode.DocumentElement.SelectSingleNode("rclic").AppendChild(newLicenseLabel);



                        bool succeed = smartLic.setLicenseInformation(this.ProductKey, newSmartRCLicNode);

                        // Reloads after the write so the cache matches what SmartLic now returns,
                        // whether succeed is true or false.
                        actualizeLicenses();

                        return succeed;

                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return false;
        }

        internal bool removeCurrentClient(String clientName)
        {
            bool found = false;
            // Checks the cache first; a name that is not cached returns false without reading the
            // license.
            foreach (String reclic in this._licensedClients)
            {
                if (reclic.ToLower().Equals(clientName.ToLower()))
                {
                    found = true;
                }
            }
            if (found)
            {
                XmlNode licenseXmlData = smartLic.getDecryptedLicenseInformation();

                if (licenseXmlData == null)
                {
                    return false;
                }
                else
                {
                    try
                    {
                        XmlNode smartRCLicNode = licenseXmlData.SelectSingleNode("rclic");


                        XmlNodeList xmlNodeList = smartRCLicNode.SelectNodes("client");

                        for (int i = 0; i < xmlNodeList.Count; i++)
                        {
                            // Removes only the first case-insensitive match; the break also ends
                            // the loop right after the node list has changed.
                            if (xmlNodeList[i].Attributes["id"].InnerText.ToLower().Equals(clientName.ToLower()))
                            {
                                // Unlike addCurrentClient, this edits the node returned by
                                // SmartLic directly, and the document below is then built from the
                                // edited node.
                                xmlNodeList[i].ParentNode.RemoveChild(xmlNodeList[i]);
                                break;
                            }
                        }

                        XmlDocument newSmartRCLicNode = new XmlDocument();
                        newSmartRCLicNode.LoadXml(licenseXmlData.OuterXml);

                        bool succeed = smartLic.setLicenseInformation(this.ProductKey, newSmartRCLicNode);

                        actualizeLicenses();

                        return succeed;

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does not reload, so the cached fields keep their values until the next add or remove, or
        /// until a new instance is created.
        /// </summary>
        internal void resetAllLicenses()
        {
            smartLic.resetCustomSettingData();
        }

        internal bool openAddLicenseForm()
        {
            SmartRCLicenseForm slf = new SmartRCLicenseForm(this.smartLic);
            // Shown modally; only DialogResult.OK returns true, and the cache is not reloaded
            // here.
            DialogResult dr = slf.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns local IPHostEntry
        /// </summary>
        /// <returns></returns>
        public static IPHostEntry getLocalIPHostEntry()
        {
            IPHostEntry IPHost = Dns.GetHostEntry(Dns.GetHostName());

            return IPHost;
        }
        /// <summary>
        /// Returns local IP
        /// </summary>
        /// <returns></returns>
        public static string getLocalIP()
        {
            // Keeps the last IPv4 address in the list and skips IPv6; returns an empty string if
            // the host has none.
            IPHostEntry IPHost = Dns.GetHostEntry(Dns.GetHostName());
            string localIP = "";
            foreach (IPAddress ip in IPHost.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    //Standard IPv4 
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }
    }
}
