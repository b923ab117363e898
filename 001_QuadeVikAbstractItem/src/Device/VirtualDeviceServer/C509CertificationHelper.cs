using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace QuadeVik.AbstractItem.Device.VirtualDeviceServer {
    /// <summary>
    /// Builds RSA X.509 certificates with BouncyCastle and converts the result into .NET
    /// X509Certificate2 objects.
    /// </summary>
    public class C509CertificationHelper {
        // Function to Generate Certificate
        public static X509Certificate2 GenerateSelfSignedCertificate(String subjectName, String issuerName, AsymmetricKeyParameter issuerPrivKey, int keyStrength = 2048) {
            // Generating Random Numbers
            var random = new SecureRandom();
            var certificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            BigInteger serialNumber = BigIntegers.CreateRandomInRange(
                BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            // The serial is drawn at random from 1 to Int64.MaxValue, so it is always positive and
            // fits in eight bytes.
            certificateGenerator.SetSerialNumber(serialNumber);

            // Subject and Issuer
            X509Name subjectDN = new X509Name(subjectName);
            X509Name issuerDN = new X509Name(issuerName);
            certificateGenerator.SetIssuerDN(issuerDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            // Validity starts at midnight UTC of the current day, so a certificate made at 23:59
            // is already valid for that whole day. It ends ten years after that date.
            DateTime notBefore = DateTime.UtcNow.Date;
            DateTime notAfter = notBefore.AddYears(10);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // The subject's key pair
            var keyGenerationParameters = new KeyGenerationParameters(random, keyStrength); //this number actually specifies the length (e.g. 2048)
            // keyStrength is the RSA modulus size in bits. The default of 2048 gives a 2048-bit
            // key.
            var keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator("RSA");
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            certificateGenerator.SetPublicKey(subjectKeyPair.Public);

            // issuerPrivKey is the private key of the CA
            // Signature Algorithm
            const string signatureAlgorithm = "SHA256WithRSA";
            var signatureFactory = new Asn1SignatureFactory(signatureAlgorithm, issuerPrivKey, random);
            // The certificate is signed with issuerPrivKey, not with the new subject key. The
            // subject key pair only supplies the public key and the private key attached below.
            var bcCertificate = certificateGenerator.Generate(signatureFactory);

            // The subject private key comes with the certificate (a PKCS#12 of both, read back), so
            // the certificate can be exported as PFX with its key and used for server-side TLS.
            // Mono cannot set X509Certificate2.PrivateKey, but reads keys from PKCS#12.
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("certificate", new AsymmetricKeyEntry(subjectKeyPair.Private), new[] { new X509CertificateEntry(bcCertificate) });
            using (var pfx = new System.IO.MemoryStream())
            {
                store.Save(pfx, new char[0], random);
                return new X509Certificate2(pfx.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
            }
        }

        /// <summary>
        /// Only the private key is returned. The caller passes it as issuerPrivKey to
        /// GenerateSelfSignedCertificate.
        /// </summary>
        public static AsymmetricKeyParameter GenerateCACertificate(String subjectName, int keyStrength = 2048) {
            // Generating Random Numbers
            var random = new SecureRandom();

            var certificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            BigInteger serialNumber = BigIntegers.CreateRandomInRange(
                BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            certificateGenerator.SetSerialNumber(serialNumber);

            // Subject and Issuer
            X509Name subjectDN = new X509Name(subjectName);
            // Issuer and subject are the same name, so this certificate is self-issued.
            certificateGenerator.SetIssuerDN(subjectDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            DateTime notBefore = DateTime.UtcNow.Date;
            DateTime notAfter = notBefore.AddYears(10);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // The subject's key pair
            var keyGenerationParameters = new KeyGenerationParameters(random, keyStrength); //this number actually specifies the length (e.g. 2048)
            var keyPairGenerator = GeneratorUtilities.GetKeyPairGenerator("RSA");
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            certificateGenerator.SetPublicKey(subjectKeyPair.Public);
            const string signatureAlgorithm = "SHA256WithRSA";
            var signatureFactory = new Asn1SignatureFactory(signatureAlgorithm, subjectKeyPair.Private, random);
            certificateGenerator.Generate(signatureFactory);
            return subjectKeyPair.Private;
        }
    }
}
