/*
 * Creates an RSA certificate authority and server certificates signed by it, using BouncyCastle.
 * It also recovers private keys from PFX files and keeps a machine-bound PFX password.
 * GenerateCACertificate returns the CA certificate and hands out its private key.
 * GenerateSelfSignedCertificate takes that key as issuerPrivKey, with the CA's subject string as
 * issuerName, to sign a server certificate. GetPrivateKeyFromPfx can supply such a key from a
 * PKCS#12 file instead. GetOrGenerateCertPassword returns the same random password across runs for
 * as long as its DPAPI-protected file can be decrypted.
 */
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;

namespace BellaLix.MIPPlugin.SmartRC.Background
{
    public class C509CertificationHelper
    {
        /// <summary>
        /// Builds a self-signed root: issuer and subject are the same DN, and it is signed with its
        /// own new key. It is valid from midnight UTC today for 20 years. subjectName must be an
        /// X.500 string that X509Name can parse, such as "CN=Root". The key is attached to the
        /// returned certificate and also handed out through privateKey for signing leaf
        /// certificates.
        /// </summary>
        public static X509Certificate2 GenerateCACertificate(string subjectName, out Org.BouncyCastle.Crypto.AsymmetricKeyParameter privateKey, int keyStrength = 2048)
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var certificateGenerator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();

            // The serial is drawn from 1 to Int64.MaxValue, so it is always positive and fits in
            // eight bytes.
            var serialNumber = Org.BouncyCastle.Utilities.BigIntegers.CreateRandomInRange(
                Org.BouncyCastle.Math.BigInteger.One, Org.BouncyCastle.Math.BigInteger.ValueOf(Int64.MaxValue), random);
            certificateGenerator.SetSerialNumber(serialNumber);

            var subjectDN = new Org.BouncyCastle.Asn1.X509.X509Name(subjectName);
            certificateGenerator.SetIssuerDN(subjectDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            certificateGenerator.SetNotBefore(DateTime.UtcNow.Date);
            certificateGenerator.SetNotAfter(DateTime.UtcNow.Date.AddYears(20));

            // BasicConstraints(true), marked critical, lets verifiers accept this certificate as
            // an issuer of others.
            certificateGenerator.AddExtension(
                Org.BouncyCastle.Asn1.X509.X509Extensions.BasicConstraints, true, new Org.BouncyCastle.Asn1.X509.BasicConstraints(true));

            // Key usage is limited to signing certificates and CRLs, so this key does not serve as
            // a TLS server identity itself.
            certificateGenerator.AddExtension(
                Org.BouncyCastle.Asn1.X509.X509Extensions.KeyUsage, true, new Org.BouncyCastle.Asn1.X509.KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign));

            var keyGenerator = Org.BouncyCastle.Security.GeneratorUtilities.GetKeyPairGenerator("RSA");
            // keyStrength is the RSA modulus size in bits, 2048 by default.
            keyGenerator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, keyStrength));
            var keyPair = keyGenerator.GenerateKeyPair();
            certificateGenerator.SetPublicKey(keyPair.Public);

            var signatureFactory = new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory(
                "SHA256WithRSA", keyPair.Private, random);

            var bouncyCert = certificateGenerator.Generate(signatureFactory);
            privateKey = keyPair.Private;

            // The DER bytes are reloaded as a .NET certificate, which has no private key until the
            // BouncyCastle key is converted to RSA and attached. The cast holds because the RSA
            // generator produces CRT private keys.
            var dotNetCert = new X509Certificate2(bouncyCert.GetEncoded());
            dotNetCert.PrivateKey = Org.BouncyCastle.Security.DotNetUtilities.ToRSA(
                (Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters)keyPair.Private);

            return dotNetCert;
        }

        /// <summary>
        /// The result is signed by issuerPrivKey, not by its own key, and issuerName becomes the
        /// issuer DN. For the chain to build, issuerName should be the same DN string the CA was
        /// created with. The new key pair is only the subject key. Validity is 10 years from
        /// midnight UTC today.
        /// </summary>
        public static X509Certificate2 GenerateSelfSignedCertificate(string subjectName, string issuerName, Org.BouncyCastle.Crypto.AsymmetricKeyParameter issuerPrivKey, string dnsName, int keyStrength = 2048)
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var certificateGenerator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();

            var serialNumber = Org.BouncyCastle.Utilities.BigIntegers.CreateRandomInRange(
                Org.BouncyCastle.Math.BigInteger.One, Org.BouncyCastle.Math.BigInteger.ValueOf(Int64.MaxValue), random);
            certificateGenerator.SetSerialNumber(serialNumber);

            certificateGenerator.SetIssuerDN(new Org.BouncyCastle.Asn1.X509.X509Name(issuerName));
            certificateGenerator.SetSubjectDN(new Org.BouncyCastle.Asn1.X509.X509Name(subjectName));

            var notBefore = DateTime.UtcNow.Date;
            var notAfter = notBefore.AddYears(10);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // Broaden the SAN list dynamically to support all valid local IPs (IPv4 and IPv6)
            List<GeneralName> sanEntries = new List<GeneralName>();
            sanEntries.Add(new GeneralName(GeneralName.DnsName, dnsName));
            sanEntries.Add(new GeneralName(GeneralName.DnsName, "localhost"));

            try
            {
                // Besides dnsName and "localhost", every address the host name resolves to is
                // added, then both loopback addresses, so clients can connect by name or IP. If
                // resolution throws, only the fixed entries remain. If one address throws, it is
                // logged and the loop continues.
                var hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                foreach (var ip in hostEntry.AddressList)
                {
                    try
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            sanEntries.Add(new GeneralName(GeneralName.IPAddress, ip.ToString()));
                        }
                        else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            // Clean IPv6 link-local zone suffixes (like %3 or %eth0) which break BouncyCastle string parsing
                            string ipStr = ip.ToString();
                            // Example: "fe80::1c2b%12" becomes "fe80::1c2b"; addresses without '%'
                            // stay unchanged.
                            int percentIndex = ipStr.IndexOf('%');
                            if (percentIndex > -1)
                            {
                                ipStr = ipStr.Substring(0, percentIndex);
                            }
                            sanEntries.Add(new GeneralName(GeneralName.IPAddress, ipStr));
                        }
                    }
                    catch (Exception exIp)
                    {
                        BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Failed to add specific IP to SAN: " + ip.ToString() + " | " + exIp.Message, false, true);
                    }
                }
            }
            catch (Exception exDns)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("Could not resolve local IPs for SAN list: " + exDns.Message, false, true);
            }

            try
            {
                sanEntries.Add(new GeneralName(GeneralName.IPAddress, "127.0.0.1"));
            }
            catch { /* ignore */ }

            try
            {
                sanEntries.Add(new GeneralName(GeneralName.IPAddress, "::1"));
            }
            catch { /* ignore */ }

            // SAN is non-critical. The critical BasicConstraints(false) and server-authentication
            // usage keep this certificate from acting as a CA.
            var sanExtension = new GeneralNames(sanEntries.ToArray());
            certificateGenerator.AddExtension(
                Org.BouncyCastle.Asn1.X509.X509Extensions.SubjectAlternativeName, false, sanExtension);

            certificateGenerator.AddExtension(
                Org.BouncyCastle.Asn1.X509.X509Extensions.BasicConstraints, true, new Org.BouncyCastle.Asn1.X509.BasicConstraints(false));

            certificateGenerator.AddExtension(
                Org.BouncyCastle.Asn1.X509.X509Extensions.ExtendedKeyUsage, true, new Org.BouncyCastle.Asn1.X509.ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));

            var keyGenerator = Org.BouncyCastle.Security.GeneratorUtilities.GetKeyPairGenerator("RSA");
            keyGenerator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, keyStrength));
            var keyPair = keyGenerator.GenerateKeyPair();
            certificateGenerator.SetPublicKey(keyPair.Public);

            // Signing uses the issuer key; keyPair.Private is only attached to the returned
            // certificate.
            var signatureFactory = new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory(
                "SHA256WithRSA", issuerPrivKey, random);

            var bouncyCert = certificateGenerator.Generate(signatureFactory);

            var dotNetCert = new X509Certificate2(bouncyCert.GetEncoded());
            var rsaPrivate = Org.BouncyCastle.Security.DotNetUtilities.ToRSA(
                (Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters)keyPair.Private);
            dotNetCert.PrivateKey = rsaPrivate;

            return dotNetCert;
        }

        /// <summary>
        /// Returns the key of the first alias, in store enumeration order, that holds a key entry.
        /// A file with only certificates reaches the exception after the stream is closed.
        /// </summary>
        public static Org.BouncyCastle.Crypto.AsymmetricKeyParameter GetPrivateKeyFromPfx(string pfxPath, string password)
        {
            using (FileStream fs = new FileStream(pfxPath, FileMode.Open, FileAccess.Read))
            {
                var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
                store.Load(fs, password.ToCharArray());

                foreach (string alias in store.Aliases)
                {
                    if (store.IsKeyEntry(alias))
                    {
                        return store.GetKey(alias).Key;
                    }
                }
            }

            throw new Exception("No private key found in PFX.");
        }

        /// <summary>
        /// Reads the password from secure_certs.key in self_CERT_Path, or creates one. LocalMachine
        /// scope binds the file to this computer rather than a user account. If decryption fails,
        /// the file is deleted and a new password written, and any PFX protected with the old
        /// password no longer opens with the result. Other I/O errors propagate.
        /// </summary>
        public static string GetOrGenerateCertPassword(string self_CERT_Path)
        {
            string secure_cert_path = Path.Combine(self_CERT_Path, "secure_certs.key");
            string password;

            if (File.Exists(secure_cert_path))
            {
                try
                {
                    byte[] encryptedData = File.ReadAllBytes(secure_cert_path);
                    byte[] unprotectedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.LocalMachine);
                    password = Encoding.UTF8.GetString(unprotectedData);
                    return password;
                }
                catch (CryptographicException)
                {
                    File.Delete(secure_cert_path);
                }
            }

            // Two GUIDs in "N" format give a 64-character hex password.
            password = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            byte[] encryptedPassword = ProtectedData.Protect(passwordBytes, null, DataProtectionScope.LocalMachine);
            File.WriteAllBytes(secure_cert_path, encryptedPassword);

            return password;
        }
    }
}
