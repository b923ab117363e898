/*
 * Holds one shared licensing state for the plugin and stores an encrypted license record in the
 * server's custom settings under the product id. Instance creates the object once and refreshes
 * the product name, product id and system SLC on every call, so it must be called before the other
 * members. setLicenseInformation accepts a code only if ControlChecker confirms it, decrypts the
 * payload with a key built from the code and the SLC, and writes a smartlic XML document.
 * getDecryptedLicenseInformation reads that document back and decrypts it into an XML node.
 * Several calls rewrite the SLC field depending on whether the code equals MagicNumber, and
 * getFirst's key part depends on it.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using BellaLix.MIPPlugin.SmartRC.Logging;
using BellaLix.MIPPlugin.ServerCommandServiceWrapper;
using SELRANO.Generic.Util.DomainHelp;

using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartRC.Licensing
{
    public class SmartLic
    {
        /// <summary>
        /// Created lazily in Instance; because it is static, every caller shares the same product
        /// data and SLC.
        /// </summary>
        static SmartLic instance;

        Guid _ProductId;
        private string magicNumber = "0";

        /// <summary>
        /// Only _ProductKey starts as "Unknown"; the other three fields start as null.
        /// </summary>
        private string _ProductName, _ProductNameShort, _MilestoneSLC, _ProductKey = "Unknown";

        private string _EncryptedLicenseInfo = "", _DecryptedLicenseInfo = "";

        public string MagicNumber
        {
            get
            {
                return magicNumber;
            }
        }
        public string ProductNameShort
        {
            set { _ProductNameShort = value; }
            get { return _ProductNameShort; }
        }
        public string MilestoneSLC
        {
            get { return _MilestoneSLC; }
        }
        public string ProductKey
        {
            set { _ProductKey = value; }
            get { return _ProductKey; }
        }
        public string EncryptedLicenseInfo
        {
            set { _EncryptedLicenseInfo = value; }
            get { return _EncryptedLicenseInfo; }
        }
        public string DecryptedLicenseInfo
        {
            get { return _DecryptedLicenseInfo; }
        }

        private SmartLic()
        {

        }

        public static SmartLic Instance(Guid productId, string productName, string productNameShort)
        {
            if (instance == null)
            {
                instance = new SmartLic();
            }

            instance._ProductNameShort = productNameShort;
            instance._ProductName = productName;
            instance._ProductId = productId;

            // Reads the system license SLC on every call, which replaces any fixed SLC set by an
            // earlier code check.
            instance._MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;

            return instance;
        }

        private string getFirst()
        {
            // Removes the dashes and takes the 4 characters that start 8 from the end, then
            // appends the product name. For example, ABCD-EFGH-IJKL becomes ABCDEFGHIJKL, giving
            // EFGH plus the product name. An SLC shorter than 8 characters without dashes throws.
            string temp = _MilestoneSLC.Replace("-", "");
            int count = temp.Length;
            string retVal = temp.Substring(count - 8, 4) + _ProductName;
            return retVal;
        }

        private string getSecond()
        {
            string temp = _MilestoneSLC.Replace("-", "");
            int count = temp.Length;
            // Takes the last 4 characters without dashes; ABCD-EFGH-IJKL gives IJKL.
            string retVal = temp.Substring(count - 4, 4);
            return retVal;
        }

        internal bool checkPLC(string plc)
        {
            // A code equal to MagicNumber replaces the SLC with a fixed string, so the derived key
            // parts no longer depend on the installed system license.
            if (plc.Equals(magicNumber))
            {
                _MilestoneSLC = "000-0000-0000";
            }
            else
            {
                _MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;
            }
            string first = getFirst();
            string second = getSecond();
            int rc = -1;
            try
            {
                // Only a return value of 1 is accepted, and any exception counts as failure.
                rc = zalvedor.net.ControlChecker.Control(plc, first, second);
            }
            catch (Exception e)
            {
            }
            return rc == 1;
        }

        public XmlNode getDecryptedLicenseInformation()
        {
            XmlNode retLicense = null;
            try
            {
                // A missing settings node makes the following lines throw; the catch below turns
                // that into a null result.
                XmlNode xmlSettingsNode = readEncryptedLicenseDataNode();

                XmlNode smartlocNode = xmlSettingsNode.SelectSingleNode("licinfo");
                string plc = smartlocNode.Attributes["plc"].InnerText;
                string enc = smartlocNode.Attributes["enc"].InnerText;

                if (plc.Equals(magicNumber))
                {
                    _MilestoneSLC = "000-0000-0000";
                }
                else
                {
                    _MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;
                }
                // The key is the stored code, an underscore and getFirst(). It matches the key
                // used at save time only if the SLC chosen above matches the one used then.
                string decStr = CryptorEngine.Decrypt(enc, plc + "_" + getFirst());

                Logging.Logging.getLoggingInstance().printOut("License information decrypted...", false, false);

                XmlDocument licinfdoc = new XmlDocument();
                licinfdoc.LoadXml(decStr);
                // Returns the document's first child; if the decrypted XML begins with a
                // declaration, that declaration node is what gets returned.
                retLicense = licinfdoc.FirstChild;
                // These fields change only after decryption and parsing have both succeeded.
                _ProductKey = plc;
                _EncryptedLicenseInfo = enc;
            }
            catch (Exception e)
            {
                Logging.Logging.getLoggingInstance().printOut("License information decryption failed ex: " + e.Message, false, true);
            }
            return retLicense;
        }

        public bool setLicenseInformation(string plc, XmlNode encryptedLicenseInformation)
        {            
            // Only the fixed SLC is set here; for any other code, whatever SLC the last call left
            // in place is used.
            if (plc.Equals(magicNumber))
            {
                _MilestoneSLC = "000-0000-0000";
            }
            string plainData = encryptedLicenseInformation.InnerXml;
            // Encrypts with the current _ProductKey, not with plc. The overload below then checks
            // plc and decrypts with plc, so the round trip works only when the two match.
            string encStr = CryptorEngine.Encrypt(plainData, _ProductKey + "_" + getFirst());
            return setLicenseInformation(plc, encStr);
        }

        public bool setLicenseInformation(string plc, string encryptedLicenseInformation)
        {
            
            try 
            {
                // checkPLC also sets _MilestoneSLC, so getFirst below uses the SLC chosen for this
                // code.
                if (checkPLC(plc))
                {
                    _ProductKey = plc;
                    _EncryptedLicenseInfo = encryptedLicenseInformation;
                    try
                    {
                        // Decrypts before writing; if this throws, nothing is written and the
                        // method returns false.
                        _DecryptedLicenseInfo = CryptorEngine.Decrypt(_EncryptedLicenseInfo, _ProductKey + "_" + getFirst());
                        // The code and payload are placed into XML attributes by string
                        // concatenation, so a quote or '<' in either makes LoadXml throw and the
                        // method returns false.
                        string settingsdata = "<?xml version='1.0' encoding='utf-8'?><smartlic version='1.0'><licinfo plc='" + plc + "' enc='" + _EncryptedLicenseInfo + "'/></smartlic>";
                        XmlDocument smartlocDoc = new XmlDocument();
                        smartlocDoc.LoadXml(settingsdata);
                        return writeEncryptedLicenseNodeData(smartlocDoc);
                    }
                    catch (Exception e) { }
                }
            }
            catch (Exception e)
            {
            } 
            return false;
        }

        private XmlNode readEncryptedLicenseDataNode()
        {
            try
            {
                // Any read error becomes null, which getDecryptedLicenseInformation then logs as a
                // failed decryption.
                XmlNode smartlicNode = CustomServerCommandService.ReadCustomSettingsData(_ProductId);

                return smartlicNode;
            }
            catch (Exception e) { }
            return null;
        }

        private bool writeEncryptedLicenseNodeData(XmlDocument settingsDoc)
        {
            try
            {
                XmlNode xmlSettingsNode = settingsDoc.SelectSingleNode("smartlic");

                CustomServerCommandService.WriteCustomSettingsData(_ProductId, xmlSettingsNode);
                return true;
            }
            catch (Exception e) { }
            return false;
        }

        public bool resetCustomSettingData()
        {
            // Writes an empty smartlic element, which clears the stored code and payload;
            // exceptions from the write are not caught here.
            string settingsdata = "<?xml version='1.0' encoding='utf-8'?><smartlic version='1.0'></smartlic>";
            XmlDocument smartlicDoc = new XmlDocument();
            smartlicDoc.LoadXml(settingsdata);
            _ProductKey = "Unknown";
            _EncryptedLicenseInfo = "";
            _DecryptedLicenseInfo = "";
            CustomServerCommandService.WriteCustomSettingsData(_ProductId, smartlicDoc);
            return true;
        }

        private string getStringFromBase64(string str)
        {
            byte[] encodedDataAsBytes;
            // Input that is not valid Base64 throws a FormatException; the decoded bytes are read
            // as UTF-8.
            encodedDataAsBytes = System.Convert.FromBase64String(str);
            return System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
        }

        private string getBase64FromString(string str)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
        }
    }
}
