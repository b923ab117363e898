/*
 * Reads the decrypted license XML for one product from a shared SmartLic instance and caches its
 * amount, type, comment, licensee, expiration date and used item ids. The constructor does the
 * only read, so the getters return values captured then. The product key and SLC are read live
 * from SmartLic.
 */
using System;
using System.Collections.Generic;
using SELRANO.Generic.Util.Licensing;

namespace SmartLicenseProvider.Lic
{
    public class SmartProductLic
    {
        private ProductDefinition _ProductDefinition;
        private VideoOS.Common.Proxy.Server.WCF.ServerCommandServiceClient _SmartServerCommandClient;
        /// <summary>
        /// Comes from SmartLic.Instance for this product definition. The key and SLC properties use
        /// it directly, and the cached fields reflect it only as of the last read.
        /// </summary>
        private SmartLic smartLic;

        private int _LicenseAmount;
        private List<string> _licensedClients = new List<string>();
        private string _LicenseType = "";
        private string _licenseComment = "";
        private string _licensedToName = "";
        private string _licensedToCompany = "";
        private DateTime _expiringDate = DateTime.MinValue;

        public SmartProductLic(VideoOS.Common.Proxy.Server.WCF.ServerCommandServiceClient serverClient, ProductDefinition productDefinition)
        {
            _SmartServerCommandClient = serverClient;
            _ProductDefinition = productDefinition;
            smartLic = SmartLic.Instance(_ProductDefinition);

            actualizeLicenses();
        }

        /// <summary>
        /// An exception in the outer try ends the copy at that point. Fields already assigned keep
        /// their new values, and later fields keep their old ones.
        /// </summary>
        private void actualizeLicenses()
        {
            System.Xml.XmlNode licXML = smartLic.getDecryptedLicenseInformation();
            // With no decryptable license, everything resets to an unlicensed state with a zero
            // amount.
            if (licXML == null)
            {
                _LicenseAmount = 0;
                _LicenseType = "Unlicensed";
                _licenseComment = "";
                _licensedToCompany = "";
                _licensedToName = "";
                _licensedClients = new List<string>();
                return;
            }

            try
            {
                System.Xml.XmlNode licItem = null;
                try
                {
                    licItem = licXML.SelectSingleNode(_ProductDefinition.ProductItemNodeName);
                }
                catch (Exception) { }

                // A license without the product's item node counts as one license.
                if (licItem == null)
                {
                    _LicenseAmount = 1;
                }
                else
                {
                    try
                    {
                        // A missing or non-numeric amount attribute leaves _LicenseAmount
                        // unchanged, which is 0 on the first load.
                        _LicenseAmount = int.Parse(licItem.Attributes["amount"].InnerText);
                    }
                    catch (Exception) { }
                }
                // All four attributes must exist. A missing one throws, the outer handler catches
                // it, and the expiration and client list are skipped.
                _LicenseType = licXML.Attributes["lictype"].InnerText;
                _licenseComment = licXML.Attributes["comment"].InnerText;
                _licensedToCompany = licXML.Attributes["company"].InnerText;
                _licensedToName = licXML.Attributes["name"].InnerText;

                try
                {
                    // Fixed positions are expected: the day at characters 0-1, the month at 3-4
                    // and the year at 6-9, with the separators unchecked.
                    string exp = licXML.Attributes["expiration"].InnerText;
                    int day = int.Parse(exp.Substring(0, 2));
                    int month = int.Parse(exp.Substring(3, 2));
                    int year = int.Parse(exp.Substring(6, 4));
                    _expiringDate = new DateTime(year, month, day);
                }
                catch (Exception)
                {
                    // An absent or malformed expiration becomes the latest representable date, so
                    // the license effectively never expires.
                    _expiringDate = DateTime.MaxValue.Date;
                }

                _licensedClients.Clear();
                // An empty UsedItemsNode skips client listing. Otherwise licItem must be non-null,
                // or the outer catch ends the read with the list empty.
                if (!_ProductDefinition.UsedItemsNode.Equals(string.Empty))
                {
                    foreach (System.Xml.XmlNode cpuLicNo in licItem.SelectNodes(_ProductDefinition.UsedItemsNode))
                    {
                        // Duplicate ids are kept, so LicenseUsed counts entries rather than
                        // distinct ids.
                        string s = cpuLicNo.Attributes["id"].InnerText;
                        _licensedClients.Add(s);
                    }
                }
            }
            catch (Exception) { }
        }

        public List<string> LicensedHostnames
        {
            get { return _licensedClients; }
            set { _licensedClients = value; }
        }


        public int LicenseAmount
        {
            get { return _LicenseAmount; }
        }

        public int LicenseUsed
        {
            get { return LicensedHostnames.Count; }
        }

        public string LicenseType
        {
            get { return _LicenseType; }
        }

        public string LicenseComment
        {
            get { return _licenseComment; }
        }

        public string LicensedToName
        {
            get { return _licensedToName; }
        }

        public string LicensedToCompany
        {
            get { return _licensedToCompany; }
        }

        public string MilestoneSLC
        {
            get { return smartLic.MilestoneSLC; }
        }

        public DateTime LicenseExpirationDate
        {
            get { return _expiringDate; }
        }

        public string ProductKey
        {
            get { return smartLic.ProductKey; }
            set { smartLic.ProductKey = value; }
        }

        public SmartLic SmartLic
        {
            get { return smartLic; }
            // Swapping the instance does not refresh the cached fields, because only the
            // constructor calls actualizeLicenses.
            set { smartLic = value; }
        }
    }
}
