using System;
using System.Security.Cryptography;
using System.Text;

namespace SELRANO.Generic.Util.DomainHelp
{
    /// <summary>
    /// Symmetric string cipher of the licence data: Triple DES keyed by the MD5 hash of the key,
    /// the cipher text in Base64.
    /// </summary>
    public class CryptorEngine
    {
        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
            using (ICryptoTransform transform = Create(key).CreateEncryptor())
            {
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string cipherString, string key)
        {
            byte[] data = Convert.FromBase64String(cipherString);
            using (ICryptoTransform transform = Create(key).CreateDecryptor())
            {
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static TripleDESCryptoServiceProvider Create(string key)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                return new TripleDESCryptoServiceProvider
                {
                    Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key)),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };
            }
        }
    }
}
