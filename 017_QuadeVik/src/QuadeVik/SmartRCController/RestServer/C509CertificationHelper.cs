/*
 * Builds an RSA certificate chain for the REST server with BouncyCastle and returns .NET
 * X509Certificate2 objects with their private keys attached. GenerateCACertificate makes a
 * self-issued CA and returns its private key through an out parameter. That key, or one read back
 * from a PFX by GetPrivateKeyFromPfx, is passed as issuerPrivKey to GenerateSelfSignedCertificate,
 * which signs a server certificate for the host's names and addresses. GetOrGenerateCertPassword
 * keeps one random password per folder, encrypted with machine-scoped DPAPI, and returns the same
 * text on later calls while the file still decrypts.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;

namespace QuadeVik.SmartRCController.RestServer
{
    public class C509CertificationHelper
    {
        public static X509Certificate2 GenerateCACertificate(string subjectName, out Org.BouncyCastle.Crypto.AsymmetricKeyParameter privateKey, int keyStrength = 2048)
        {
            SecureRandom random = new SecureRandom();
            X509V3CertificateGenerator certGen = new X509V3CertificateGenerator();

            // The serial is drawn at random from 1 to long.MaxValue, so it is always positive and
            // fits in 63 bits.
            BigInteger serialNumber = Org.BouncyCastle.Utilities.BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(long.MaxValue), random);
            certGen.SetSerialNumber(serialNumber);

            // Issuer and subject are the same name, and the certificate is signed below with its
            // own new key, which makes it self-issued.
            X509Name certName = new X509Name(subjectName);
            certGen.SetIssuerDN(certName);
            certGen.SetSubjectDN(certName);

            // Validity runs from midnight UTC of the current day to the same date 20 years later.
            certGen.SetNotBefore(DateTime.UtcNow.Date);
            certGen.SetNotAfter(DateTime.UtcNow.Date.AddYears(20));

            // Both extensions are critical: cA is true, and the key may only sign certificates and
            // CRLs.
            certGen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
            certGen.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign));

            Org.BouncyCastle.Crypto.IAsymmetricCipherKeyPairGenerator keyGenerator = GeneratorUtilities.GetKeyPairGenerator("RSA");
            keyGenerator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, keyStrength));
            var subjectKeyPair = keyGenerator.GenerateKeyPair();

            certGen.SetPublicKey(subjectKeyPair.Public);

            Org.BouncyCastle.Crypto.ISignatureFactory signatureFactory = new Asn1SignatureFactory("SHA256WithRSA", subjectKeyPair.Private, random);
            Org.BouncyCastle.X509.X509Certificate stdCert = certGen.Generate(signatureFactory);
            // The caller keeps this key to sign server certificates later; it is the same key that
            // is attached to the returned certificate.
            privateKey = subjectKeyPair.Private;

            // The DER bytes are reloaded into a .NET certificate. The cast to
            // RsaPrivateCrtKeyParameters holds because the pair came from the RSA generator.
            X509Certificate2 finalCert = new X509Certificate2(stdCert.GetEncoded());
            finalCert.PrivateKey = Org.BouncyCastle.Security.DotNetUtilities.ToRSA((Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters)subjectKeyPair.Private);

            return finalCert;
        }

        /// <summary>
        /// Despite the name, the certificate is signed with issuerPrivKey rather than its own key,
        /// so it chains to whichever certificate owns that key. That key must be RSA to match
        /// "SHA256WithRSA", and issuerName is only written into the certificate, never checked
        /// against the key.
        /// </summary>
        public static X509Certificate2 GenerateSelfSignedCertificate(string subjectName, string issuerName, Org.BouncyCastle.Crypto.AsymmetricKeyParameter issuerPrivKey, string dnsName, int keyStrength = 2048)
        {
            SecureRandom random = new SecureRandom();
            X509V3CertificateGenerator certGen = new X509V3CertificateGenerator();

            BigInteger serialNumber = Org.BouncyCastle.Utilities.BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(long.MaxValue), random);
            certGen.SetSerialNumber(serialNumber);

            X509Name issuerDN = new X509Name(issuerName);
            X509Name subjectDN = new X509Name(subjectName);
            certGen.SetIssuerDN(issuerDN);
            certGen.SetSubjectDN(subjectDN);

            // Ten-year validity, starting at midnight UTC today.
            DateTime validFrom = DateTime.UtcNow.Date;
            DateTime validTo = validFrom.AddYears(10);
            certGen.SetNotBefore(validFrom);
            certGen.SetNotAfter(validTo);

            List<GeneralName> sanNames = new List<GeneralName>();
            sanNames.Add(new GeneralName(GeneralName.DnsName, dnsName));
            sanNames.Add(new GeneralName(GeneralName.DnsName, "localhost"));
            
            try
            {
                foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    try
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            sanNames.Add(new GeneralName(GeneralName.IPAddress, ip.ToString()));
                        }
                        else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            // IPv6 link-local addresses print with a zone suffix, e.g.
                            // "fe80::1%12"; the part from '%' onward is cut so the entry becomes
                            // the plain address "fe80::1".
                            string ipStr = ip.ToString();
                            int scopeIdIndex = ipStr.IndexOf('%');
                            if (scopeIdIndex > -1)
                            {
                                ipStr = ipStr.Substring(0, scopeIdIndex);
                            }
                            sanNames.Add(new GeneralName(GeneralName.IPAddress, ipStr));
                        }
                    }
                    catch (Exception ex2)
                    {
                        // A failing address is logged and skipped so the remaining addresses are
                        // still added.
                        QuadeVik.SmartRCController.Logging.Logging.getLoggingInstance().printOut("Failed to add specific IP to SAN: " + ip.ToString() + " | " + ex2.Message, false);
                    }
                }
            }
            catch (Exception dns_ex)
            {
                // If the host lookup fails, the certificate still gets both DNS names and the
                // loopback addresses.
                QuadeVik.SmartRCController.Logging.Logging.getLoggingInstance().printOut("Could not resolve local IPs for SAN list: " + dns_ex.Message, false);
            }
            
            // The loopback addresses are added in every case; any exception while building either
            // entry is ignored.
            try { sanNames.Add(new GeneralName(GeneralName.IPAddress, "127.0.0.1")); } catch { }
            try { sanNames.Add(new GeneralName(GeneralName.IPAddress, "::1")); } catch { }

            GeneralNames subjectAltNames = new GeneralNames(sanNames.ToArray());
            certGen.AddExtension(X509Extensions.SubjectAlternativeName, false, subjectAltNames);

            // Marks an end-entity certificate: cA is false and extended key usage is limited to
            // TLS server authentication, both critical.
            certGen.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(false));
            certGen.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));

            Org.BouncyCastle.Crypto.IAsymmetricCipherKeyPairGenerator keyGenerator = GeneratorUtilities.GetKeyPairGenerator("RSA");
            keyGenerator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, keyStrength));
            // The subject gets a fresh key pair of keyStrength bits. Only its public half goes
            // into the certificate, and its private half is attached to the returned object.
            var subjectKeyPair = keyGenerator.GenerateKeyPair();

            certGen.SetPublicKey(subjectKeyPair.Public);

            Org.BouncyCastle.Crypto.ISignatureFactory signatureFactory = new Asn1SignatureFactory("SHA256WithRSA", issuerPrivKey, random);
            Org.BouncyCastle.X509.X509Certificate stdCert = certGen.Generate(signatureFactory);

            X509Certificate2 finalCert = new X509Certificate2(stdCert.GetEncoded());

            RSA finalRsaPrivKey = Org.BouncyCastle.Security.DotNetUtilities.ToRSA((Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters)subjectKeyPair.Private);
            finalCert.PrivateKey = finalRsaPrivKey;

            return finalCert;
        }

        /// <summary>
        /// Exportable is requested so GetRsaKeyPair can read the full RSA private parameters; a PFX
        /// whose key is not RSA throws. The result can be passed as issuerPrivKey.
        /// </summary>
        public static Org.BouncyCastle.Crypto.AsymmetricKeyParameter GetPrivateKeyFromPfx(string pfxPath, string password)
        {
            var tempCert = new X509Certificate2(pfxPath, password, X509KeyStorageFlags.Exportable);
            var rsa = tempCert.PrivateKey as RSA;
            if (rsa == null)
            {
                throw new Exception("Could not extract native RSA Private Key from the CA PFX file.");
            }
            return Org.BouncyCastle.Security.DotNetUtilities.GetRsaKeyPair(rsa).Private;
        }
        /// <summary>
        /// The password file is self_CERT_Path/secure_certs.key. If it decrypts, the stored text is
        /// returned. A CryptographicException, such as for a corrupted file, deletes it and a new
        /// password takes its place; other exceptions, such as I/O errors, propagate.
        /// </summary>
        public static string GetOrGenerateCertPassword(string self_CERT_Path)
        {
            string passwordFile = System.IO.Path.Combine(self_CERT_Path, "secure_certs.key");
            if (System.IO.File.Exists(passwordFile))
            {
                try
                {
                    byte[] encrypted = System.IO.File.ReadAllBytes(passwordFile);
                    byte[] unprotected = System.Security.Cryptography.ProtectedData.Unprotect(
                        encrypted, null, System.Security.Cryptography.DataProtectionScope.LocalMachine);
                    return System.Text.Encoding.UTF8.GetString(unprotected);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    System.IO.File.Delete(passwordFile);
                }
            }

            // Two GUIDs in "N" format give 32 hex digits each, for a 64-character password.
            string newPassword = System.Guid.NewGuid().ToString("N") + System.Guid.NewGuid().ToString("N");
            byte[] secretBytes = System.Text.Encoding.UTF8.GetBytes(newPassword);
            // LocalMachine scope lets any account on this machine decrypt the file.
            byte[] encryptedSecret = System.Security.Cryptography.ProtectedData.Protect(
                secretBytes, null, System.Security.Cryptography.DataProtectionScope.LocalMachine);
            
            System.IO.File.WriteAllBytes(passwordFile, encryptedSecret);
            return newPassword;
        }
    }
}
