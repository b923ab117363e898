/*
 * Holds the per-machine plugin settings and stores them as XML in one file under the common
 * application data folder. LoadLocalSettings and SaveLocalSettings both call
 * InitializeLocalSettings first. It creates the folder if needed and gives the built-in Users
 * group modify rights on its contents. The settings are then read or written with XmlSerializer
 * through LoadFromXMLString or SerializeToXml. Every public read/write property goes into the
 * file, and any property missing from the file keeps the default set in its initializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using VideoOS.Platform;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BellaLix.MIPPlugin.SmartRC.LocalSettings
{
    public class LocalSettings
    {
        /// <summary>
        /// Shared by every load and save; the full path is this plus configFileName.
        /// </summary>
        private static String configDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
            "\\BrateVik\\BellaLix.MIPPlugin.SmartRC\\MachineConfig\\";
        private static String configFileName = "localconfig.xml";
        public bool MachineDependent { get; set; } = false;

        public String NotificationSound { get; set; }
        public bool Enable { get; set; } = false;
        /// <summary>
        /// Default kept when the XML has no Port element, because XmlSerializer only overwrites the
        /// properties it finds.
        /// </summary>
        private int _Port = 4040;
        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }
        public bool IsSSL { get; set; } = true;

        public bool HTTPEnabled { get; set; } = false;
        public bool UseBasicAuthorization { get; set; }

        public bool XMLEnabled { get; set; } = false;
        public bool UseXMLAuthorization { get; set; }
        public String Username { get; set; }
        public String Password { get; set; }
        public String AdditionalWebSpaceDir { get; set; }


        public bool AllowAllHosts { get; set; }
        public String Hostlist { get; set; }
        public bool CloseSocketOnWinLock { get; set; }

        public String CertPath { get; set; }
        public String CertPass { get; set; }

        public bool ShowMethodInformation { get; set; }

        private bool _useControllerTunnel = false;
        public bool UseControllerTunnel
        {
            get
            {
                return _useControllerTunnel;
            }
            set
            {
                _useControllerTunnel = value;
            }
        }
        private String _controllerHost = String.Empty;

        public String ControllerHost
        {
            get
            {
                return _controllerHost;
            }
            set
            {
                _controllerHost = value;
            }
        }
        /// <summary>
        /// Default kept when the XML has no ControllerPort element.
        /// </summary>
        private int _controllerPort = 7911;

        public int ControllerPort
        {
            get
            {
                return _controllerPort;
            }
            set
            {
                _controllerPort = value;
            }
        }
        private String _controllerUsername = String.Empty;

        public String ControllerUsername
        {
            get
            {
                return _controllerUsername;
            }
            set
            {
                _controllerUsername = value;
            }
        }
        private String _controllerPassword = String.Empty;

        public String ControllerPassword
        {
            get
            {
                return _controllerPassword;
            }
            set
            {
                _controllerPassword = value;
            }
        }

        /// <summary>
        /// Exceptions are swallowed, so a load or save goes on even if the folder could not be
        /// created or its rights changed; the file access after it then fails on its own.
        /// </summary>
        private static void InitializeLocalSettings()
        {
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            try
            {
                DirectoryInfo directKey;
                if (!Directory.Exists(configDirectory))
                {
                    directKey = Directory.CreateDirectory(configDirectory);
                }
                else
                {
                    directKey = new DirectoryInfo(configDirectory);
                }


                DirectorySecurity ds;
                ds = directKey.GetAccessControl();


                // Modify for built-in Users, inherited by subfolders and files; InheritOnly
                // applies it to the folder's contents, not to the folder itself.
                FileSystemAccessRule fsarule = new FileSystemAccessRule(sid, FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);

                
                bool modified;
                // Add merges the rule into the existing rules; nothing changes on disk until
                // SetAccessControl.
                ds.ModifyAccessRule(AccessControlModification.Add, fsarule, out modified);

                directKey.SetAccessControl(ds);
            }
            catch (Exception)
            {
            }
        }

        public static LocalSettings LoadLocalSettings()
        {
            InitializeLocalSettings();

            string filePath = configDirectory + configFileName;
            // A missing file returns null, so callers must handle that; a malformed file makes the
            // deserializer throw, and that exception is not caught here.
            if (File.Exists(filePath))
            {
                string loadXMLString = File.ReadAllText(filePath);
                LocalSettings ls = LoadFromXMLString(loadXMLString);

                return ls;
            }
            else
            {
                return null;
            }

        }

        public static void SaveLocalSettings(LocalSettings localSettings)
        {
            InitializeLocalSettings();

            String saveXMLString = SerializeToXml(localSettings);
            string filePath = configDirectory + configFileName;
            // Replaces the whole file on each save.
            File.WriteAllText(filePath, saveXMLString);
        }

        public static string SerializeToXml(LocalSettings localSettings)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                // Uses the runtime type, while LoadFromXMLString always deserializes as
                // LocalSettings.
                XmlSerializer xmlSerializer = new XmlSerializer(localSettings.GetType());
                xmlSerializer.Serialize(textWriter, localSettings);
                return textWriter.ToString();
            }
        }
        public static LocalSettings LoadFromXMLString(string xmlText)
        {
            using (var stringReader = new System.IO.StringReader(xmlText))
            {
                var serializer = new XmlSerializer(typeof(LocalSettings));
                // The as cast returns null instead of throwing if the result is not a
                // LocalSettings.
                return serializer.Deserialize(stringReader) as LocalSettings;
            }
        }
    }
}
