using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartDisplayControl
{
    /// <summary>
    /// Certificate validation callback that accepts:
    ///   - certificates without any TLS policy error, and
    ///   - certificates with a TLS policy error that are currently valid,
    ///     have a key of at least 2048 bits, are not signed with MD5/SHA1
    ///     and whose issuer matches one of our known SmartRC internal CAs.
    /// Every other certificate is rejected.
    /// </summary>
    public static class SmartRCTlsValidator
    {
        // Substrings that identify known SmartRC internal certs (case-insensitive
        // match against the Issuer).
        private static readonly string[] KnownInternalIssuers =
        {
            "CN=SmartRC Controller Root CA",
            "CN=SmartRC Root CA",
            "CN=SmartRC",
            "CN=MySslSocketCertificate"
        };

        /// <summary>
        /// Has the RemoteCertificateValidationCallback signature. Only the leaf certificate is
        /// inspected; chain is not read.
        /// </summary>
        public static bool ValidateServerCertificate(
            object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // If the OS would have accepted it anyway, we accept.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            // No certificate at all offered by server -> definitely no.
            if (certificate == null)
                return false;

            // Convert to the typed cert (some paths hand us the base type).
            var cert = certificate as X509Certificate2 ?? new X509Certificate2(certificate);

            // Date validity is mandatory regardless of which policy error fired.
            var now = DateTime.Now;
            // NotBefore and NotAfter are local times, so they are compared against DateTime.Now
            // rather than UtcNow.
            if (now < cert.NotBefore || now > cert.NotAfter)
                return false;

            // Refuse keys smaller than 2048 bits regardless of issuer.
            if (cert.PublicKey?.Key == null || cert.PublicKey.Key.KeySize < 2048)
                return false;

            // Refuse weak signature algorithms (MD5/SHA1) regardless of issuer.
            string sigAlg = cert.SignatureAlgorithm?.FriendlyName ?? string.Empty;
            // Friendly names such as "sha1RSA" or "md5RSA" contain these substrings and are
            // refused. "sha256RSA" passes.
            if (sigAlg.IndexOf("md5", StringComparison.OrdinalIgnoreCase) >= 0 ||
                sigAlg.IndexOf("sha1", StringComparison.OrdinalIgnoreCase) >= 0)
                return false;

            // Accept only if the issuer matches a known SmartRC CA.
            string issuer = cert.Issuer ?? string.Empty;
            bool knownIssuer = false;
            // The match is a case-insensitive substring search on the whole Issuer string. Because
            // of that, "CN=SmartRC" alone also matches both longer SmartRC entries.
            for (int i = 0; i < KnownInternalIssuers.Length; i++)
            {
                if (issuer.IndexOf(KnownInternalIssuers[i], StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    knownIssuer = true;
                    break;
                }
            }
            return knownIssuer;
        }
    }
}
