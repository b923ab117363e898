/*
 * Converts between plain strings, SecureString and Base64 text protected by Windows DPAPI
 * (ProtectedData) at machine scope, using fixed extra entropy built from the plugin id.
 * EncryptString turns the SecureString into plain text, protects its UTF-16 bytes and
 * Base64-encodes the result. DecryptString reverses these steps and returns an empty SecureString
 * if any step throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using BellaLix.MIPPlugin.SmartRC.Licensing;

namespace BellaLix.MIPPlugin.SmartRC.LocalSettings
{
    public static class SecureThings
    {
        /// <summary>
        /// The same bytes must be used by EncryptString and DecryptString. If they change, earlier
        /// stored values can no longer be unprotected, and DecryptString returns them as empty.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes(string.Concat(SmartRCDefinition.SmartRCPluginId.ToString(), "_A"));

        public static string EncryptString(SecureString input)
        {
            // With LocalMachine scope, any account on the same machine can unprotect the data, but
            // another machine cannot.
            var encryptedData = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(ToInsecureString(input)),
                entropy,
                DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(encryptedData);
        }

        public static SecureString DecryptString(string encryptedData)
        {

            try
            {
                var decryptedData = ProtectedData.Unprotect(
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
            var secure = new SecureString();
            foreach (var c in input)
            {
                secure.AppendChar(c);
            }
            // Made read-only after filling, so callers cannot append to it.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(SecureString input)
        {
            var returnValue = string.Empty;
            var ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // ZeroFreeBSTR clears the unmanaged copy before freeing it, and runs even if the
                // copy to a managed string throws.
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }
}
