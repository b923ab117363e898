/*
 * Wraps the SmartLic instance for one ProductDefinition and copies its decrypted license XML into
 * plain properties. The copy is made once, from the constructor. Setting ProductKey or SmartLic
 * afterwards does not refresh the copied amount, dates or names; only ProductKey and MilestoneSLC
 * are read live from SmartLic.
 */
using System.Collections.Generic;
using System.Xml;
using SELRANO.Generic.Util.Licensing;

namespace BellaLix.Plugin.Map.Licensing
{
    public class SmartProductLic
    {
        private ProductDefinition _ProductDefinition;

        private SmartLic smartLic = null;

        private int _LicenseAmount = 0;

        private List<string> _licensedClients = new List<string>();
        private string _LicenseType = "";
        private string _licenseComment = "";
        private string _licensedToName = "";
        private string _licensedToCompany = "";
        /// <summary>
        /// MinValue stays when there is no license or parsing fails before the expiration step;
        /// SmartMapLicense reads that value as unknown or expired.
        /// </summary>
        private System.DateTime _expiringDate = System.DateTime.MinValue;

        public SmartProductLic(ProductDefinition productDefinition)
        {
            _ProductDefinition = productDefinition;
            smartLic = SmartLic.Instance(_ProductDefinition);

            actualizeLicenses();
        }

        /// <summary>
        /// A null license yields "Unlicensed" with amount 0. A missing product item node gives
        /// amount 1, while a present node without amount keeps 0. lictype, comment, company and
        /// name are required: a missing one throws to the outer catch, leaving the expiration at
        /// MinValue and the client list empty.
        /// </summary>
        private void actualizeLicenses()
        {
            XmlNode xmlLicenseNode = smartLic.getDecryptedLicenseInformation();
            if (xmlLicenseNode == null)
            {
                _LicenseAmount = 0;
                _LicenseType = "Unlicensed";
                _licenseComment = "";
                _licensedToCompany = "";
                _licensedToName = "";
                _licensedClients = new List<string>();
            }
            else
            {
                try
                {
                    XmlNode xSLRootNode = null;
                    try
                    {
                        xSLRootNode = xmlLicenseNode.SelectSingleNode(_ProductDefinition.ProductItemNodeName);
                    }
                    catch (System.Exception)
                    {
                    }
                    if (xSLRootNode == null)
                    {
                        _LicenseAmount = 1;
                    }
                    else
                    {
                        try
                        {
                            if (xSLRootNode.Attributes["amount"] != null)
                            {
                                _LicenseAmount = int.Parse(xSLRootNode.Attributes["amount"].InnerText);
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    _LicenseType = xmlLicenseNode.Attributes["lictype"].InnerText;
                    _licenseComment = xmlLicenseNode.Attributes["comment"].InnerText;
                    _licensedToCompany = xmlLicenseNode.Attributes["company"].InnerText;
                    _licensedToName = xmlLicenseNode.Attributes["name"].InnerText;
                    try
                    {
                        // Reads the fields by position as day, month and year, so "31.12.2030"
                        // gives day 31, month 12, year 2030. A missing or malformed value counts
                        // as unlimited, MaxValue.Date.
                        string xString = xmlLicenseNode.Attributes["expiration"].InnerText;

                        //parse the string into time components 
                        int myDay = int.Parse(xString.Substring(0, 2));
                        int myMon = int.Parse(xString.Substring(3, 2));
                        int myYear = int.Parse(xString.Substring(6, 4));
                        _expiringDate = new System.DateTime(myYear, myMon, myDay);
                    }
                    catch (System.Exception)
                    {
                        try
                        {
                            _expiringDate = System.DateTime.MaxValue.Date;
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    _licensedClients.Clear();
                    // When the product item node is missing, SelectNodes here throws and the outer
                    // catch leaves the list empty.
                    if (!_ProductDefinition.UsedItemsNode.Equals(string.Empty))
                    {
                        XmlNodeList xLicensedClientNodeList = xSLRootNode.SelectNodes(_ProductDefinition.UsedItemsNode);
                        foreach (XmlNode xmlLicensedClientNode in xLicensedClientNodeList)
                        {
                            string xClientHostname = xmlLicensedClientNode.Attributes["id"].InnerText;
                            _licensedClients.Add(xClientHostname);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }
        public List<string> LicensedHostnames
        {
            get
            {
                return _licensedClients;
            }
            set
            {
                _licensedClients = value;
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
        /// Number of client ids collected from the used-items nodes.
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

        public string LicenseComment
        {
            get
            {
                return _licenseComment;
            }
        }

        public string LicensedToName
        {
            get
            {
                return _licensedToName;
            }
        }

        public string LicensedToCompany
        {
            get
            {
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

        public System.DateTime LicenseExpirationDate
        {
            get
            {
                return _expiringDate;
            }
        }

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

        public SmartLic SmartLic
        {
            get
            {
                return smartLic;
            }
            set
            {
                smartLic = value;
            }
        }
    }
}
