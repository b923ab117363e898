/*
 * Wraps a SmartLic object so that one product's decrypted license XML can be read through cached
 * fields and edited by adding or removing item ids or moving the expiration date earlier. The
 * constructor gets the SmartLic instance for the product definition and calls actualizeLicenses,
 * which reads the decrypted XML and fills the cached fields. The XML-editing methods load the
 * decrypted XML, change it, pass it to smartLic.setLicenseInformation and then call
 * actualizeLicenses again, so the cached fields follow the stored data. The validity checks read
 * the cached expiration date, so they reflect the state at the last refresh.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SELRANO.Generic.Util.Licensing
{
    public class SmartProductLicense
    {
        /// <summary>
        /// Obtained from SmartLic.Instance for the product definition; every read and write of
        /// license data goes through this object.
        /// </summary>
        SmartLic smartLic;
        /// <summary>
        /// Item ids read from the UsedItemsNode children of the product item node; the add, remove
        /// and lookup methods compare them ignoring case.
        /// </summary>
        List<string> _licensedItems = new List<string>();
        private string _LicenseType = "";
        private string _licenseComment = "";
        private string _licensedToName = "";
        private string _licensedToCompany = "";
        private int _LicenseAmount;
        /// <summary>
        /// DateTime.MinValue means no expiration date has been read; isLicenseValid and
        /// LicenseHasExpired treat it as a lifetime license.
        /// </summary>
        private DateTime _expiringDate = DateTime.MinValue;
        private ProductDefinition _ProductDefinition;

        public SmartProductLicense(ProductDefinition productDefinition)
        {
            this._ProductDefinition = productDefinition;     
            smartLic = SmartLic.Instance(_ProductDefinition);
            // Fills the cached fields before any property can be read.
            actualizeLicenses();
        }

        /// <summary>
        /// Returns true only when ProductKey is not "Unknown" and either checkPLC succeeds or no
        /// license information is stored. It then reads the cached expiration date, comparing short
        /// date strings: MinValue or MaxValue counts as lifetime, and any other date is valid while
        /// it is not before now. For example, if checkPLC fails while license information exists,
        /// the result is false whatever the date.
        /// </summary>
        public bool isLicenseValid()
        {            
            bool result = false;

            //Check if we have a PLC or if we do not have licenseinformation                               
            bool failPLCandNoLicense = false;
            if(!checkPLC()) {
                failPLCandNoLicense = true;            
            }

            //CHECK if currentproduct have a PLC
            if (!ProductKey.Equals("Unknown"))
            {                
                // No License and notthe Free trial
                if (!failPLCandNoLicense || (!hasLicenseInfo() && failPLCandNoLicense))
                {                    
                    //Check if licnese. forever
                    if (!LicenseExpirationDate.ToShortDateString().Equals(DateTime.MinValue.ToShortDateString()))
                    {
                        // no expiring date (lifetime)
                        if (!LicenseExpirationDate.ToShortDateString().Equals(DateTime.MaxValue.ToShortDateString()))
                        {
                            //Check for time errors
                            if (LicenseExpirationDate.Ticks < DateTime.Now.Ticks)
                            {
                                //License Expired
                                result = false;
                            }
                            else
                            {
                                //TImeConstraint does not expire.
                                if (LicenseExpirationDate.Ticks >= DateTime.Now.Ticks)
                                    result = true;
                            }
                        }
                        else
                        {
                            //lifetime
                            result = true;
                        }
                    }
                    else
                    {
                        //lifetime
                        result = true;
                    }
                }                
            } 
            return result;
        }

        #region PLC Checking stuff
        /// <summary>
        /// Delegates to SmartLic for the current ProductKey; LicenseInfo treats a false result as
        /// needing a license upgrade.
        /// </summary>
        public bool checkPLC() {
            return smartLic.checkPLC(this.ProductKey);
        }
        #endregion

        /// <summary>
        /// Only moves the expiration earlier. If the new date is not before the cached one, nothing
        /// is written and true is returned. Otherwise the first child of a copy of the decrypted
        /// XML gets the new expiration attribute, the copy is stored and the cache is refreshed. An
        /// exception anywhere in that path also ends in return true. A cached MinValue is never
        /// replaced, because no date is earlier.
        /// </summary>
        public bool UpdateExpirationDate(DateTime dateTime) {
            if (_expiringDate.Ticks > dateTime.Ticks) {
                XmlNode custdata = smartLic.getDecryptedLicenseInformation();

                try {
                    
                    XmlDocument nxmldoc = new XmlDocument();
                    nxmldoc.LoadXml(custdata.OuterXml);
                    //Set new date into license and send it in for update
                    XmlElement docEl = (XmlElement)nxmldoc.FirstChild;
                    // Written with DateTime.ToString and read back by actualizeLicenses with
                    // DateTime.Parse; both use the current culture's format.
                    docEl.Attributes["expiration"].InnerText = dateTime.ToString();

                    bool returnVal = smartLic.setLicenseInformation(this.ProductKey, nxmldoc);
                    actualizeLicenses();
                    return returnVal;
                } catch (Exception ex) {

                }
                
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the cached fields from the decrypted XML, or resets them to an unlicensed state
        /// when SmartLic returns null. The amount comes from the product item node. The type,
        /// comment, company, name and expiration come from attributes of the root node. The item
        /// ids come from UsedItemsNode children of the product item node.
        /// </summary>
        private void actualizeLicenses()
        {
            XmlNode custdata = smartLic.getDecryptedLicenseInformation();
            if (custdata != null)
            {
                try
                {
                    // If this node is missing, readableLicenses is null and the amount lookup
                    // throws into the inner catch, leaving the amount unchanged.
                    XmlNode readableLicenses = custdata.SelectSingleNode(_ProductDefinition.ProductItemNodeName);
                    try
                    {
                        // A missing or non-integer amount keeps the previous _LicenseAmount.
                        if (readableLicenses.Attributes["amount"] != null)
                            _LicenseAmount = Int32.Parse(readableLicenses.Attributes["amount"].InnerText);

                    }catch(Exception ex)
                    {
                    }
                    // If any of these four attributes is absent, the outer catch skips every
                    // assignment after it, including the expiration date and the item list.
                    _LicenseType = custdata.Attributes["lictype"].InnerText;
                    _licenseComment = custdata.Attributes["comment"].InnerText;
                    _licensedToCompany = custdata.Attributes["company"].InnerText;
                    _licensedToName = custdata.Attributes["name"].InnerText;
                    try {
                        // An unparsable expiration keeps the previously cached date.
                        _expiringDate = DateTime.Parse(custdata.Attributes["expiration"].InnerText);
                    } catch (Exception ex) {
                    }
                    // Cleared in place, so a list reference obtained earlier from
                    // LicensedHostnames sees the refreshed ids.
                    _licensedItems.Clear();
                    // An empty UsedItemsNode skips item collection and leaves the list empty.
                    if (!_ProductDefinition.UsedItemsNode.Equals(string.Empty))
                    {
                        foreach (XmlNode node in readableLicenses.SelectNodes(_ProductDefinition.UsedItemsNode))
                        {
                            // An item without an id throws into the outer catch, leaving the list
                            // only partly filled.
                            string id = node.Attributes["id"].InnerText;
                            _licensedItems.Add(id);
                        }
                    }                    
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                _LicenseAmount = 0;
                _LicenseType = "Unlicensed";
                _licenseComment = string.Empty;
                _licensedToCompany = string.Empty;
                _licensedToName = string.Empty;
                // A new list replaces the old one here, so references obtained earlier from
                // LicensedHostnames keep their old entries.
                _licensedItems = new List<string>();
                _expiringDate = DateTime.MinValue;
            }
        }

        #region Properties
        /// <summary>
        /// Returns the live list, not a copy; the next refresh overwrites whatever list the setter
        /// placed here.
        /// </summary>
        public List<string> LicensedHostnames
        {
            get
            {
                return _licensedItems;
            }
            set
            {
                _licensedItems = value;
            }
        }

        public int LicenseAmount
        {
            get
            {
                return _LicenseAmount;
            }
        }

        /// <summary>
        /// Counts the cached item ids; addCurrentClient refuses new items once this reaches
        /// LicenseAmount.
        /// </summary>
        public int LicenseUsed
        {
            get
            {
                
                return LicensedHostnames.Count;
            }
        }

        public string LicenseType
        {
            get
            {
                return _LicenseType;
            }
            
        }

        public string LicenseComment {
            get {
                return _licenseComment;
            }
            
        }
        public string LicensedToName {
            get {
                return _licensedToName;
            }
            
        }

        public string LicensedToCompany {
            get {
                return _licensedToCompany;
            }
            
        }

        public string MilestoneSLC
        {
            get
            {
                return smartLic.MilestoneSLC;
            }
            
        }

        public DateTime LicenseExpirationDate
        {
            get
            {
                return _expiringDate;
            } 
        }

        /// <summary>
        /// Stored on the SmartLic object rather than in this class, and used as the key for every
        /// setLicenseInformation call.
        /// </summary>
        public string ProductKey
        {
            get
            {
                return smartLic.ProductKey;
            }
            set
            {
                smartLic.ProductKey = value;
            }
        }
        #endregion Properties

        #region Utilities

        /// <summary>
        /// Asks SmartLic for the decrypted data again instead of relying on the cached fields.
        /// </summary>
        public bool hasLicenseInfo()
        {
            if (smartLic.getDecryptedLicenseInformation() == null)
                return false;

            return true;
        }

        /// <summary>
        /// True only while the cached expiration is later than now and an id matches ignoring case.
        /// A MinValue date, which means no date was read, therefore never matches any item.
        /// </summary>
        public bool getItemLicensed(String itemToCheck)
        {
            if (this._expiringDate > DateTime.Now)
            {
                foreach (string s in _licensedItems)
                    if (s.ToLower().Equals(itemToCheck.ToLower()))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects the item when the used count has already reached the amount (an amount of 0
        /// rejects everything), when the id is already listed ignoring case, or when no decrypted
        /// data exists. Otherwise it appends an item element with that id under the product item
        /// node of a copy and stores the copy.
        /// </summary>
        public bool addCurrentClient(String itemString)
        {
            if (LicenseUsed >= _LicenseAmount)
                return false;

            foreach (string s in _licensedItems)
                if (s.ToLower().Equals(itemString.ToLower()))
                    return false;

            XmlNode custdata = smartLic.getDecryptedLicenseInformation();

            if (custdata == null)
                return false;

            try
            {
                XmlDocument nxmldoc = new XmlDocument();
                nxmldoc.LoadXml(custdata.OuterXml);
                XmlElement nnode = nxmldoc.CreateElement("item");
                XmlAttribute nattr = nxmldoc.CreateAttribute("id");
                nattr.Value = itemString;
                nnode.Attributes.Append(nattr);
                // The copy's DocumentElement corresponds to custdata, so ProductItemNodeName is
                // resolved the same way as in actualizeLicenses.
                nxmldoc.DocumentElement.SelectSingleNode(_ProductDefinition.ProductItemNodeName).AppendChild(nnode);

                bool returnVal = smartLic.setLicenseInformation(this.ProductKey, nxmldoc);
                actualizeLicenses();
                return returnVal;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Checks the cached list first, so an item that was absent at the last refresh returns
        /// false without reading the license. The extra false argument is passed to SmartLic when
        /// the edited data is stored.
        /// </summary>
        public bool removeCurrentClient(String clientName)
        {
            bool itemFound = false;
            foreach (string s in _licensedItems)
                if (s.ToLower().Equals(clientName.ToLower()))
                    itemFound = true;

            if (itemFound)
            {
                XmlNode custdata = smartLic.getDecryptedLicenseInformation();

                if (custdata == null)
                    return false;

                try
                {
                    // The removal edits custdata itself; the copy below is made afterwards, so it
                    // contains the removal.
                    XmlNodeList licensedItems = custdata.SelectSingleNode(_ProductDefinition.ProductItemNodeName).SelectNodes("item");

                    for (int i = 0; i < licensedItems.Count; i++)
                    {
                        if (licensedItems[i].Attributes["id"].InnerText.ToLower().Equals(clientName.ToLower()))
                        {
                            licensedItems[i].ParentNode.RemoveChild(licensedItems[i]);
                            // Only the first matching item is removed.
                            break;
                        }
                    }

                    XmlDocument nxmldoc = new XmlDocument();
                    nxmldoc.LoadXml(custdata.OuterXml);

                    bool returnVal = smartLic.setLicenseInformation(this.ProductKey, nxmldoc,false);
                    actualizeLicenses();
                    return returnVal;
                }
                catch (Exception ex)
                {
                }
            }
            return false;
        }        

        /// <summary>
        /// Sets ProductKey before storing, but does not refresh the cached fields; the int result
        /// is whatever SmartLic returns.
        /// </summary>
        public int setLicenseInformation(String plc, String encryptedLicenseInformation)
        {
            ProductKey = plc;
            return smartLic.setLicenseInformation(plc, encryptedLicenseInformation);
        }

        public void resetAllLicenses()
        {
            smartLic.resetCustomSettingData();            
            actualizeLicenses();
        }

        /// <summary>
        /// Shows a modal form bound to the same SmartLic object; the cache is refreshed only when
        /// the dialog returns OK.
        /// </summary>
        public bool openAddLicenseForm()
        {
            SmartLicenseForm slf = new SmartLicenseForm(smartLic);
            if (slf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                actualizeLicenses();
                return true;
            }
            
            return false;
        }
        #endregion Utilities
    
        /// <summary>
        /// Ignores ProductKey and the PLC check and compares exact ticks. MinValue and MaxValue
        /// mean not expired, any date before now means expired, and a date from now onward means
        /// not expired.
        /// </summary>
        public bool LicenseHasExpired
        {
            get
            {
                //Check time stuff
                if (LicenseExpirationDate.Ticks == DateTime.MinValue.Ticks)
                    return false;

                if (LicenseExpirationDate.Ticks == DateTime.MaxValue.Ticks)
                    return false;


                if (LicenseExpirationDate.Ticks < DateTime.Now.Ticks)
                    return true;

                if (LicenseExpirationDate.Ticks >= DateTime.Now.Ticks)
                    return false;

                return true;
            }
        }        
    }
}
