/*
 * Encrypts configuration XML into a marked Base64 string and reads it back, also accepting
 * unmarked legacy values. EncryptVault and DecryptVault derive the same AES key and IV from the
 * fixed password and salt, so each can read only what the other writes. DecryptVault reports
 * through needsMigration whether the input was in the legacy format, so the caller can re-save it
 * through EncryptVault.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QuadeVik.SmartRCController.Configuration
{
    public static class ConfigCrypto
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("<SALT_PLACEHOLDER>");
        private static readonly string InternalPass = "<VAULT_PASSWORD_PLACEHOLDER>";
        private const string VAULT_MARKER = "!!!SMART_RC_VAULT!!!";

        public static string EncryptVault(string xmlContent)
        {
            if (string.IsNullOrEmpty(xmlContent)) return xmlContent;

            // The plaintext is encoded as UTF-16 (Encoding.Unicode), matching the decode in
            // DecryptVault; the legacy path uses UTF-8 instead.
            byte[] xmlBytes = Encoding.Unicode.GetBytes(xmlContent);

            using (Aes aes = Aes.Create())
            {
                var pdb = new Rfc2898DeriveBytes(InternalPass, Salt);
                // The key takes the first 32 derived bytes and the IV the next 16, and
                // DecryptVault must draw them in this same order.
                aes.Key = pdb.GetBytes(32);
                aes.IV = pdb.GetBytes(16);

                using (MemoryStream ms = new MemoryStream())
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(xmlBytes, 0, xmlBytes.Length);
                    // Closing flushes the final padded block into the memory stream before ToArray
                    // reads it; reading first would lose that block.
                    cs.Close();
                    return VAULT_MARKER + Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string DecryptVault(string input, out bool needsMigration)
        {
            needsMigration = false;
            if (string.IsNullOrEmpty(input)) return input;

            // 1. Die sicherste Variante: Ist der Header vorhanden?
            if (input.StartsWith(VAULT_MARKER))
            {
                // A corrupted payload after the marker throws here, because only the unmarked
                // fallback is wrapped in try.
                byte[] encryptedBytes = Convert.FromBase64String(input.Substring(VAULT_MARKER.Length));
                using (Aes aes = Aes.Create())
                {
                    var pdb = new Rfc2898DeriveBytes(InternalPass, Salt);
                    aes.Key = pdb.GetBytes(32);
                    aes.IV = pdb.GetBytes(16);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(encryptedBytes, 0, encryptedBytes.Length);
                            cs.Close();
                            return Encoding.Unicode.GetString(ms.ToArray());
                        }
                    }
                }
            }

            // 2. Fallback: Kein Header vorhanden.
            // Wir prüfen, ob es Base64 ist, aber forcieren UTF-8 (deine alte Ummantelung)
            needsMigration = true;
            // Unmarked input is decoded from Base64 as UTF-8 if it parses and otherwise comes back
            // unchanged; needsMigration stays true in both cases.
            try
            {
                byte[] rawBytes = Convert.FromBase64String(input);
                // Alte Version: UTF-8 String
                return Encoding.UTF8.GetString(rawBytes);
            }
            catch
            {
                // Falls es wirklich kein Base64 ist, gib den Rohtext zurück
                return input;
            }
        }
    }
}
