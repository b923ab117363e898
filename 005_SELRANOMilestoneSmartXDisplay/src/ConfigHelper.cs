using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SELRANO.Milestone.SmartXDisplay
{
    /// <summary>
    /// Keeps the server password of the user settings encrypted for the current Windows user and
    /// removes the settings folders of older program versions.
    /// </summary>
    public static class ConfigHelper
    {
        public static string Encrypt(string plainText)
        {
            byte[] data = Encoding.UTF8.GetBytes(plainText ?? "");
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Returns an empty string when the text is empty or was not encrypted by Encrypt for this user.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// The user settings lie in one folder per program version; after Upgrade the folders of
        /// versions older than the running one are deleted.
        /// </summary>
        public static void DeleteOldSettings(Version currentVersion)
        {
            try
            {
                string userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                DirectoryInfo versionsFolder = Directory.GetParent(Path.GetDirectoryName(userConfig));
                foreach (DirectoryInfo folder in versionsFolder.GetDirectories())
                {
                    Version version;
                    if (Version.TryParse(folder.Name, out version) && version < currentVersion)
                    {
                        folder.Delete(true);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
