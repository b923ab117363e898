/*
 * Wraps Windows DPAPI (ProtectedData) with machine scope and a fixed entropy built from the plugin
 * id, turning text into Base64 ciphertext and back. It also converts between string and
 * SecureString. Ciphertext made here can only be decrypted on the same machine with the same
 * entropy.
 */
using VideoOS.Platform;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Configuration
{
    public static class SecureThings
    {
        // Optional additional entropy.
        private static byte[] entropy = Encoding.Unicode.GetBytes(DisplayControlDefinition.DisplayControlPluginId.ToString() + "_A");

        /// <summary>
        /// Encryption of secure string
        /// </summary>
        /// <param name="input">Secure string</param>
        /// <returns>String that can be made as secure string with DecryptString</returns>
        public static string EncryptString(SecureString input)
        {
            // The SecureString is copied back to a plain string and encoded as UTF-16 before
            // protection; DecryptString decodes with the same encoding.
            byte[] encryptedBytes = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(ToInsecureString(input)),
                entropy,
                DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(encryptedBytes);
        }

        /// <summary>
        /// Decryption of data string
        /// </summary>
        /// <param name="encryptedData">Data from EncryptString</param>
        /// <returns>A secure string</returns>
        public static SecureString DecryptString(string encryptedData)
        {
            // Bad Base64, data from another machine, a different entropy or a null argument all
            // end in an empty SecureString instead of an exception.
            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    DataProtectionScope.LocalMachine);
                return ToSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new SecureString();
            }
        }

        public static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // The result is read-only, so callers cannot append to it.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            // The unmanaged BSTR copy is zeroed and freed in finally even if the conversion
            // throws.
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }

    }
}
