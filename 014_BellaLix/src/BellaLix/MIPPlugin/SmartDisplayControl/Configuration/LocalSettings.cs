/*
 * Keeps one lazily created set of machine-wide settings and persists them with XmlSerializer to
 * localconfig.xml in a folder under the common application data directory. The first access to
 * Instance creates that folder if needed and tries to grant the built-in Users group Modify rights
 * on its contents. LoadLocalSettings copies values from the file into the existing instance.
 * SaveLocalSettings writes the file when MachineDependent is true and deletes it otherwise.
 * DisplayControllerConfiguration keeps its encrypted configuration text in
 * DisplayInstancesConfiguration.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{
    /// <summary>
    /// Local settings stored per machine in a file below the common application data folder.
    /// </summary>
    public class LocalSettings
    {
        #region private variables
        private static LocalSettings _instance;
        /// <summary>
        /// The path ends with a separator so the file name can be appended directly.
        /// </summary>
        private static string configDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BrateVik\\BellaLix.MIPPlugin.SmartRCDisplayControl\\MachineConfig\\";
        private static string configFileName = "localconfig.xml";
        #endregion

        private LocalSettings()
        {
            InitializeLocalSettings();
        }

        public static LocalSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The constructor, and with it the folder setup, runs on the first access to
                    // Instance.
                    _instance = new LocalSettings();
                }
                return _instance;
            }
        }

        private static void InitializeLocalSettings()
        {
            SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            // Errors while creating the folder or changing its access rules are caught and
            // dropped, so Instance still returns an object.
            try
            {
                DirectoryInfo configDirectoryInfo;


                if (!Directory.Exists(configDirectory))
                {                    
                    configDirectoryInfo = Directory.CreateDirectory(configDirectory);
                }
                else
                {
                    configDirectoryInfo = new DirectoryInfo(configDirectory);
                }

                DirectorySecurity configDirectorySecurity = configDirectoryInfo.GetAccessControl();
                // InheritOnly with container and object inheritance applies Modify to the
                // subfolders and files inside the folder, but not to the folder entry itself.
                AccessRule modifyRule = new FileSystemAccessRule(securityIdentifier,

                    FileSystemRights.Modify, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);

                bool modified;
                // Add merges the rule into the ACL read from the folder, and the merged ACL is
                // then written back.
                configDirectorySecurity.ModifyAccessRule(AccessControlModification.Add, modifyRule, out modified);
                configDirectoryInfo.SetAccessControl(configDirectorySecurity);
            }
            catch (Exception ex)
            {                
            }

        }

        /// <summary>
        /// Gets or sets a value indicating whether local settings are made per machine (true) or on the profile (false).
        /// </summary>
        public bool MachineDependent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plugin is enabled on this machine.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Scale and HideUnauthorized are persisted with the other public read/write properties.
        /// </summary>
        public float Scale { get; set; }

        public bool HideUnauthorized { get; set; }        

                
        /// <summary>
        /// Gets or sets the encrypted display configuration.
        /// </summary>
        public string DisplayInstancesConfiguration { get; set; }

        public void LoadLocalSettings()
        {
            string filePath = configDirectory + configFileName;
            // Without a file, nothing changes and the instance keeps its current values.
            if (File.Exists(filePath))
            {
                // Values are copied one by one from a separately deserialized object, so code
                // holding the Instance reference sees the loaded values. Read and deserialization
                // errors are not caught here.
                LocalSettings localSettings = LoadFromXMLString(File.ReadAllText(filePath));
                Enable = localSettings.Enable;
                Scale = localSettings.Scale;
                MachineDependent = localSettings.MachineDependent;
                HideUnauthorized = localSettings.HideUnauthorized;
                DisplayInstancesConfiguration = localSettings.DisplayInstancesConfiguration;
            }
        }

        public void SaveLocalSettings()
        {
            if (MachineDependent)
            {
                // Every public read/write property is written, including the encrypted display
                // configuration.
                String xmlString = SerializeToXml(this);
                File.WriteAllText(configDirectory + configFileName, xmlString);
            }
            else
            {
                string xmlString = SerializeToXml(this);
                // When MachineDependent is false, the settings file is removed, so machine
                // settings persist on disk only while that flag is true. A missing file is not an
                // error for File.Delete.
                File.Delete(configDirectory + configFileName);
            }

        }

        private static String SerializeToXml(LocalSettings localSettings)
        {
            using (StringWriter textWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(localSettings.GetType());
                xmlSerializer.Serialize(textWriter, localSettings);
                return textWriter.ToString();
            }
        }

        private static LocalSettings LoadFromXMLString(string xmlText)
        {
            using (var stringReader = new StringReader(xmlText))
            {
                var serializer = new XmlSerializer(typeof(LocalSettings));
                return serializer.Deserialize(stringReader) as LocalSettings;
            }
        }

        
    }
}
