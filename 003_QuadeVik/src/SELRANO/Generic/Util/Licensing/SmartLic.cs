/*
 * Holds the license state of one product and moves it between a stored, encrypted settings node
 * and plain XML. Instance hands out one cached object per product key and loads its SLC from the
 * system license. checkPLC validates a product code against that SLC. The setLicenseInformation
 * overloads check a code, decrypt to confirm the payload, then write a smartlic/licinfo node
 * holding the code and the ciphertext, and getDecryptedLicenseInformation reads that node back and
 * decrypts it. The key in both directions is the product code, an underscore and getFirst, so
 * writing and reading need the same SLC and plugin name.
 */
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using SELRANO.Generic.Util.DomainHelp;
using SELRANO.Util.ServerService;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
namespace SELRANO.Generic.Util.Licensing
{
	public class SmartLic
	{
        /// <summary>
        /// When a product code equals this value, the checks and decryption below use the fixed SLC
        /// 000-0000-0000 instead of the system one.
        /// </summary>
        private string magicNumber = "FB842A8A";
        /// <summary>
        /// Set by Instance and reloaded by checkPLC and getDecryptedLicenseInformation before each
        /// use, so it holds whatever the last of those calls set.
        /// </summary>
        private string _MilestoneSLC;
        /// <summary>
        /// Holds "Unknown" until a code is accepted or read back; SmartLicenseForm tests for that
        /// exact text before it splits the code.
        /// </summary>
        private string _ProductKey = "Unknown";
        private string _EncryptedLicenseInfo = "";
        private string _DecryptedLicenseInfo = "";
        private ProductDefinition _ProductDefintion;

        #region Construction methods
        private SmartLic()
        {
        }

        static Guid m_id()
        {
            return new Guid("25b6e0d6-271a-4a4f-80b0-a841c14cb050");
        }

        /// <summary>
        /// Shared by all callers and never emptied. Its keys are SmartPluginName plus
        /// ProductItemNodeName.
        /// </summary>
        static Dictionary<string,SmartLic> instancesDictionary = new Dictionary<string,SmartLic>();

        /// <summary>
        /// Each call overwrites the product definition and reloads the SLC, even for a cached
        /// object. A later call with another definition that maps to the same key therefore
        /// retargets the existing object.
        /// </summary>
        public static SmartLic Instance(ProductDefinition productDefintion)
        {
            SmartLic instance;
            string mapKey = productDefintion.SmartPluginName + productDefintion.ProductItemNodeName;
            if (instancesDictionary.ContainsKey(mapKey))
            {
                instance = instancesDictionary[mapKey];
            }
            else
            {
                instance = new SmartLic();
                instancesDictionary.Add(mapKey,instance);
            }
            instance._ProductDefintion = productDefintion;
            instance._MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;
            if (EnvironmentManager.Instance.MasterSite.ServerId.ServerType.Equals("XPCO"))
            {
                instance._MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;
            }
            return instance;
        }
		#endregion
        public string MagicNumber
        {
            get
            {
                return magicNumber;
            }
        }

        public string MilestoneSLC
        {
            get
            {
                return _MilestoneSLC;
            }
        }
        public string ProductKey
        {
            set
            {
                _ProductKey = value;
            }
            get
            {
                return _ProductKey;
            }
        }

        public string EncryptedLicenseInfo
        {
            set
            {
                _EncryptedLicenseInfo = value;
            }
            get
            {
                return _EncryptedLicenseInfo;
            }
        }

        public string DecryptedLicenseInfo
        {
            get
            {
                return _DecryptedLicenseInfo;
            }
        }
        public ProductDefinition ProductDefintion
        {
            get
            {
                return _ProductDefintion;
            }
            set
            {
                _ProductDefintion = value;
            }
        }

        /// <summary>
        /// Removes the dashes, takes the four characters that start eight from the end, then
        /// appends the plugin name. For example, "ABC-1234-5678" becomes "ABC12345678" and yields
        /// "1234" plus the plugin name. An SLC shorter than eight characters after the dashes are
        /// removed makes Substring throw.
        /// </summary>
        private string getFirst()
        {
            string msl = _MilestoneSLC.Replace("-", "");
            int l = msl.Length;
            return msl.Substring(l - 8, 4) + _ProductDefintion.SmartPluginName;
        }

        /// <summary>
        /// Takes the last four characters of the dash-free SLC; "ABC-1234-5678" gives "5678".
        /// </summary>
        private string getSecond()
        {
            string msl = _MilestoneSLC.Replace("-", "");
            int l = msl.Length;
            return msl.Substring(l - 4, 4);
        }

        /// <summary>
        /// Reloads the SLC first, so an earlier magic-number call does not carry over. The result
        /// is true only when the checker returns 1. An exception in the checker leaves control at
        /// -1 and yields false, but one from getFirst or getSecond reaches the caller.
        /// </summary>
        internal bool checkPLC(string plc)
        {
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
            int control = -1;
            try
            {
                control = zalvedor.net.ControlChecker.Control(plc, first, second);
            }
            catch (Exception ex)
            {
            }
            return control == 1;
        }

        public XmlNode getDecryptedLicenseInformation()
        {
            XmlNode decryptedLicense = null;
            try
            {
                // A null node from readEncryptedLicenseDataNode makes this call throw, and the
                // catch turns that into a null result.
                XmlNode encryptedLicense = readEncryptedLicenseDataNode().SelectSingleNode("licinfo");
                if (encryptedLicense != null)
                {
                    string productKey = encryptedLicense.Attributes["plc"].InnerText;
                    string encryptedLicenseInfoText = encryptedLicense.Attributes["enc"].InnerText;
                        // The SLC must be set before decrypting because getFirst, which is part of
                        // the key, reads it.
                        if (productKey.Equals(magicNumber))
                        {
                            _MilestoneSLC = "000-0000-0000";
                        }
                        else
                        {
                            _MilestoneSLC = EnvironmentManager.Instance.SystemLicense.SLC;
                        }
                        string decyrptedLicense = CryptorEngine.Decrypt(encryptedLicenseInfoText, productKey + "_" + getFirst());
                        XmlDocument decDoc = new XmlDocument();
                        decDoc.LoadXml(decyrptedLicense);
                        // The product key and ciphertext are stored only after the text parses as
                        // XML; DecryptedLicenseInfo is left unchanged here.
                        decryptedLicense = decDoc.FirstChild;
                        _ProductKey = productKey;
                        _EncryptedLicenseInfo = encryptedLicenseInfoText;
                }
            }
            catch (Exception ex)
            {
            }
            return decryptedLicense;
        }

        public bool setLicenseInformation(string plc, XmlNode encryptedLicenseInformation)
        {
            return setLicenseInformation(plc, encryptedLicenseInformation, false);
        }

        /// <summary>
        /// Encrypts the node's inner XML with the currently held ProductKey, then hands the text to
        /// the string overload, which checks plc and decrypts with it.
        /// </summary>
        public bool setLicenseInformation(string plc, XmlNode encryptedLicenseInformation, bool setExpirationDate)
        {
            if (plc.Equals(magicNumber))
            {
                _MilestoneSLC = "000-0000-0000";
            }
            string encryptedLicenseInfoText = CryptorEngine.Encrypt(encryptedLicenseInformation.InnerXml, _ProductKey + "_" + getFirst());
            return setLicenseInformation(plc, encryptedLicenseInfoText, setExpirationDate);
        }

        public bool setLicenseInformation(string plc, string encryptedLicenseInformation, bool setExpirationDate)
        {
            try
            {
                // The non-short-circuit | runs checkPLC, which also reloads the SLC, even when
                // setExpirationDate is true. The flag lets the write go ahead when the code check
                // fails.
                if (checkPLC(plc) | setExpirationDate)
                {
                    // These two fields change before decryption, so a decryption failure below
                    // returns false but leaves them set.
                    _ProductKey = plc;
                    _EncryptedLicenseInfo = encryptedLicenseInformation;
                    try
                    {
                        _DecryptedLicenseInfo = CryptorEngine.Decrypt(_EncryptedLicenseInfo, _ProductKey + "_" + getFirst());
                        // plc and the ciphertext are inserted without escaping, so text that
                        // breaks the XML makes LoadXml throw and the method return false.
                        string returnString = "<?xml version='1.0' encoding='utf-8'?><smartlic version='1.0'><licinfo plc='" + plc + "' enc='" + _EncryptedLicenseInfo + "'/></smartlic>";
                        XmlDocument encryptedSettingsDoc = new XmlDocument();
                        encryptedSettingsDoc.LoadXml(returnString);
                        return writeEncryptedLicenseNodeData(encryptedSettingsDoc);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        /// <summary>
        /// Returns 1 when the license is written, -1 when the write fails and 0 when the code is
        /// rejected. It returns -2 when decryption or XML building throws, and -3 when checkPLC
        /// itself throws, for example on an SLC too short for getFirst.
        /// </summary>
        public int setLicenseInformation(string plc, string encryptedLicenseInformation)
        {
            int resultVal = 0;
            try
            {
                if (checkPLC(plc))
                {
                    _ProductKey = plc;
                    _EncryptedLicenseInfo = encryptedLicenseInformation;
                    try
                    {
                        _DecryptedLicenseInfo = CryptorEngine.Decrypt(_EncryptedLicenseInfo, _ProductKey + "_" + getFirst());
                        string returnString = "<?xml version='1.0' encoding='utf-8'?><smartlic version='1.0'><licinfo plc='" + plc + "' enc='" + _EncryptedLicenseInfo + "'/></smartlic>";
                        XmlDocument encryptedSettingsDoc = new XmlDocument();
                        encryptedSettingsDoc.LoadXml(returnString);
                        if (writeEncryptedLicenseNodeData(encryptedSettingsDoc))
                        {
                            resultVal = 1;
                        }
                        else
                        {
                            resultVal = -1;
                        }
                        return resultVal;
                    }
                    catch (Exception ex)
                    {
                        resultVal = -2;
                    }
                }
                else
                {
                    resultVal = 0;
                }
            }
            catch (Exception ex)
            {
                resultVal = -3;
            }
            return resultVal;
        }

        /// <summary>
        /// Any exception from the settings service yields null.
        /// </summary>
        private XmlNode readEncryptedLicenseDataNode()
        {
            try
            {
                return CustomServerCommandService.ReadCustomSettingsData(_ProductDefintion.SmartLicensePluginId);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Writes only the smartlic element, not the whole document, and turns any exception into
        /// false.
        /// </summary>
        private bool writeEncryptedLicenseNodeData(XmlDocument settingsDoc)
        {
            try
            {
                CustomServerCommandService.WriteCustomSettingsData(_ProductDefintion.SmartLicensePluginId,settingsDoc.SelectSingleNode("smartlic"));
                return true;
            }
            catch (Exception ex)
            {                
                return false;
            }
        }

        /// <summary>
        /// There is no catch, so an error from the service propagates and the in-memory fields keep
        /// their values. When the method does return, it returns true.
        /// </summary>
        public bool resetCustomSettingData()
        {
            string returnString = "<?xml version='1.0' encoding='utf-8'?>" +
                "<smartlic version='1.0'>" +
                "</smartlic>";
            XmlDocument emptyDoc = new XmlDocument();
            emptyDoc.LoadXml(returnString);
            CustomServerCommandService.WriteCustomSettingsData(_ProductDefintion.SmartLicensePluginId, emptyDoc);
            _ProductKey = "Unknown";
            _EncryptedLicenseInfo = "";
            _DecryptedLicenseInfo = "";
            return true;
        }

        private string getStringFromBase64(string str)
        {
            byte[] bytes = Convert.FromBase64String(str);
            return Encoding.UTF8.GetString(bytes);
        }

        private string getBase64FromString(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }
    }
}
