/*
 * Sets up an HTTPS server object. The constructor loads the supplied PFX certificate. If that
 * fails, it creates or renews a local root CA and a host-named server certificate under the common
 * application data folder. It then stores the port and credential settings. The remaining helpers
 * support request handling: a TLS 1.2/1.3 server handshake, byte-by-byte reading of header lines
 * into a case-insensitive dictionary, admin detection from a Basic Authorization header or a user
 * SID, and a per-SID read-permission check backed by a timed cache. The handshake and each header
 * line are raced against a 10-second timer through WithTimeoutAsync.
 */
using QuadeVik.SmartRCController.Logging;
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using System.IO;
using QuadeVik.SmartRCController.RestAPIServer;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Newtonsoft.Json.Linq;

namespace QuadeVik.SmartRCController.RestServer
{
    public partial class SecureRestServer
    {
        // --- CONFIGURATION & STATE ---
        private readonly int _port;
        private readonly string _expectedUser;
        private readonly string _expectedPassword;

        /// <summary>
        /// IsAdmin compares this admin pair against the Authorization header; an empty or null
        /// admin user switches that header check off entirely.
        /// </summary>
        private readonly string _expectedAdminUser;
        private readonly string _expectedAdminPassword;
        private readonly bool _useDedicatedAuth;

        /// <summary>
        /// SELF_CERT_PATH holds the generated root_ca.pfx, root_ca.cer and cert_ws.pfx, and it is
        /// also passed to the password helper, so the PFX password is tied to this folder.
        /// </summary>
        private string SELF_CERT_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BrateVik\QuadeVik.SmartRCController\");
        private string PANEL_CONFIG_DIR = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BrateVik\QuadeVik.SmartRCController\PanelConfigs\");
        private string PLUGIN_CONFIG_DIR = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"BrateVik\QuadeVik.SmartRCController\PluginConfigs\");

        private readonly TimeSpan _cameraCacheDuration = TimeSpan.FromMinutes(2);
        /// <summary>
        /// A permission answer, granted or denied, is reused for five minutes after
        /// HasReadPermissionAsync computes it.
        /// </summary>
        private readonly TimeSpan _permissionCacheDuration = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Starts with 250 free slots, capping how many callers can hold it at the same time.
        /// </summary>
        private readonly SemaphoreSlim _connectionLimiter = new SemaphoreSlim(250);

        #region Certificate Handling
        private readonly TimeSpan _viewCacheDuration = TimeSpan.FromMinutes(15);
        private X509Certificate2 _ServerCertificate = null;
        #endregion
        #region background

        private Background.SmartRCControllerBackgroundPlugin _SmartRCControllerBackground;

        public SecureRestServer(Background.SmartRCControllerBackgroundPlugin smartRCControllerBackgroundPlugin, int port, string certPath, string certPass, bool useDedicatedAuth, string user, string pass, string adminUser, string adminPass)
        {
            _SmartRCControllerBackground = smartRCControllerBackgroundPlugin; _useDedicatedAuth = useDedicatedAuth;
            // --- CERTIFICATE FALLBACK ---
            if (_ServerCertificate == null)
            {
                // Any failure loading the supplied certificate (missing file, wrong password, null
                // path) drops into the self-signed path below.
                try
                {
                    _ServerCertificate = new X509Certificate2(certPath, certPass);
                    Logging.Logging.getLoggingInstance().printOut($"Using custom certificate for WebServer: {certPath}");
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut($"Custom certificate failed. Generating/Using self-signed certificate fallback. Reason: {ex.Message}");
                    try
                    {
                        if (!Directory.Exists(SELF_CERT_PATH)) Directory.CreateDirectory(SELF_CERT_PATH);

                        certPath = Path.Combine(SELF_CERT_PATH, "cert_ws.pfx");
                        string caPath = Path.Combine(SELF_CERT_PATH, "root_ca.pfx");
                        string caCerPath = Path.Combine(SELF_CERT_PATH, "root_ca.cer");
                        // The same password protects both PFX files, so the CA and the server
                        // certificate are always read and written with this value.
                        string dynamicPass = C509CertificationHelper.GetOrGenerateCertPassword(SELF_CERT_PATH);

                        // Check if server cert is expired or nearly expired (within 30 days)
                        if (File.Exists(certPath))
                        {
                            // A certificate that cannot be opened is deleted too, forcing a
                            // reissue below; for example, a NotAfter 20 days from now is earlier
                            // than now plus 30 days, so that file is deleted.
                            try
                            {
                                var existingCert = new X509Certificate2(certPath, dynamicPass);
                                if (existingCert.NotAfter < DateTime.Now.AddDays(30))
                                {
                                    Logging.Logging.getLoggingInstance().printOut("Server certificate is expired or expiring soon. Deleting for renewal...");
                                    File.Delete(certPath);
                                }
                            }
                            catch
                            {
                                File.Delete(certPath);
                            }
                        }

                        // Regeneration runs if any of the three files is missing; a surviving CA
                        // is reused, so the reissued server certificate chains to the same
                        // root_ca.cer.
                        if (!File.Exists(certPath) || !File.Exists(caCerPath) || !File.Exists(caPath))
                        {
                            string hostName = Dns.GetHostName();
                            string caCN = "CN=SmartRC Controller Root CA";
                            string serverCN = $"CN={hostName}";

                            AsymmetricKeyParameter caPrivateKey = null;
                            bool caLoaded = false;

                            // The CA key is only reused when both the .pfx and the .cer are
                            // present; otherwise caLoaded stays false and a new CA is made.
                            if (File.Exists(caPath) && File.Exists(caCerPath))
                            {
                                try
                                {
                                    caPrivateKey = C509CertificationHelper.GetPrivateKeyFromPfx(caPath, dynamicPass);
                                    caLoaded = true;
                                    Logging.Logging.getLoggingInstance().printOut("Root CA found and unlocked. Renewing Server Certificate...");
                                }
                                catch (Exception)
                                {
                                    // 1. If it fails, try to unlock the LEGACY hardcoded password (Transparent Migration)
                                    string legacyPass = "LEGACY_CA_PASSWORD_PLACEHOLDER";
                                    // When the current password does not open the CA, it is opened
                                    // with a fixed older password, re-exported under dynamicPass
                                    // and read back, so later starts take the first branch.
                                    try
                                    {
                                        Logging.Logging.getLoggingInstance().printOut("Migrating legacy Root CA to secure DPAPI password...");
                                        var legacyCert = new X509Certificate2(caPath, legacyPass, X509KeyStorageFlags.Exportable);
                                        // Export the unlocked cert with the new dynamically generated password
                                        File.WriteAllBytes(caPath, legacyCert.Export(X509ContentType.Pfx, dynamicPass));

                                        // Re-read it now that it's unlocked and saved with the new key
                                        caPrivateKey = C509CertificationHelper.GetPrivateKeyFromPfx(caPath, dynamicPass);
                                        caLoaded = true;
                                        Logging.Logging.getLoggingInstance().printOut("Root CA successfully migrated and secured.");
                                    }
                                    catch (Exception)
                                    {
                                        // Deleting both CA files leaves caLoaded false, so a fresh
                                        // CA is generated and any copy of the old root_ca.cer no
                                        // longer matches new server certificates.
                                        Logging.Logging.getLoggingInstance().printOut("Could not unlock existing Root CA (likely corrupted). Rebuilding CA...");
                                        File.Delete(caPath);
                                        File.Delete(caCerPath);
                                    }
                                }
                            }

                            if (!caLoaded)
                            {
                                Logging.Logging.getLoggingInstance().printOut("Generating new Root CA and Server Certificate...");
                                // Creates a 2048-bit CA and hands back its private key through the
                                // out parameter for signing; the .pfx keeps the key under
                                // dynamicPass, while the .cer holds only the public certificate.
                                var caCert = C509CertificationHelper.GenerateCACertificate(caCN, out caPrivateKey, 2048);

                                File.WriteAllBytes(caPath, caCert.Export(X509ContentType.Pfx, dynamicPass));
                                File.WriteAllBytes(caCerPath, caCert.Export(X509ContentType.Cert));
                            }

                            // Reissue the server certificate using the valid, unlocked CA private key
                            var serverCert = C509CertificationHelper.GenerateSelfSignedCertificate(serverCN, caCN, caPrivateKey, hostName, 2048);
                            // The server certificate carries the machine host name, is issued
                            // under caCN and is signed with caPrivateKey from either branch above.
                            File.WriteAllBytes(certPath, serverCert.Export(X509ContentType.Pfx, dynamicPass));
                        }

                        // Reached whether the files were just written or were already valid and
                        // unexpired.
                        _ServerCertificate = new X509Certificate2(certPath, dynamicPass);
                        Logging.Logging.getLoggingInstance().printOut($"Self-signed WebServer certificate loaded successfully.");
                    }
                    catch (Exception e)
                    {
                        // The error is not rethrown, so construction still completes and sets the
                        // fields below.
                        Logging.Logging.getLoggingInstance().printOut($"FATAL: Self-signed certificate generation failed: {e.Message}", true);
                    }
                }

            }

            // Only the panel folder is created here; PLUGIN_CONFIG_DIR is left as is.
            if (!Directory.Exists(PANEL_CONFIG_DIR)) Directory.CreateDirectory(PANEL_CONFIG_DIR);

            _port = port;
            _expectedUser = user;
            _expectedPassword = pass;

            _expectedAdminUser = adminUser;
            _expectedAdminPassword = adminPass;
        }

        /// <summary>
        /// Grants admin either when a Basic header matches the configured admin pair or when the
        /// security manager marks the user's SID as admin. Decoding uses Convert.FromBase64String,
        /// so a malformed header throws to the caller. Splitting into at most two parts keeps
        /// colons in passwords: "admin:a:b" gives user "admin" and password "a:b".
        /// </summary>
        private bool IsAdmin(Dictionary<string, string> headers, SmartRCControllerSecurityManager.CachedUser user)
        {
            if (headers.TryGetValue("Authorization", out string authHeader) && authHeader.StartsWith("Basic "))
            {
                string encoded = authHeader.Substring(6);
                string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
                string[] parts = decoded.Split(new[] { ':' }, 2);
                if (parts.Length == 2 && !string.IsNullOrEmpty(_expectedAdminUser)
                    && parts[0] == _expectedAdminUser
                    && FixedTimeEquals(parts[1], _expectedAdminPassword)) return true;
            }

            // Guard against empty/null SID tokens
            return user != null && !string.IsNullOrEmpty(user.SID) && _SmartRCControllerBackground.SecurityManager.IsUserAdmin(user.SID);
        }

        /// <summary>
        /// Compares UTF-8 bytes over the whole shorter length instead of stopping at the first
        /// difference. A length mismatch is folded into diff up front: "ab" against "abc" gives 2^3
        /// = 1, so the result is false. "abc" against "abd" gives 0 from the lengths, then 'c'^'d'
        /// = 1, so the result is also false. Null on either side is false.
        /// </summary>
        private static bool FixedTimeEquals(string a, string b)
        {
            if (a == null || b == null) return false;
            byte[] x = Encoding.UTF8.GetBytes(a);
            byte[] y = Encoding.UTF8.GetBytes(b);
            int diff = x.Length ^ y.Length;
            for (int i = 0; i < x.Length && i < y.Length; i++)
                diff |= x[i] ^ y[i];
            return diff == 0;
        }

        // SHIMMED CACHED PERMISSION CHECK
        private async Task<bool> HasReadPermissionAsync(Item item, bool isAdmin, string sid)
        {
            // Admins skip both the cache and the platform check.
            if (isAdmin) return true;
            if (string.IsNullOrEmpty(sid) || item == null) return false;

            string safeSid = sid.ToUpperInvariant();
            // Upper-casing the SID makes case variants of one SID share a single entry per object
            // id.
            string cacheKey = $"{safeSid}_{item.FQID.ObjectId}";

            // Item2 is the expiry time; stale entries are not removed here, only overwritten by
            // the write below.
            if (_permissionCache.TryGetValue(cacheKey, out var cached) && DateTime.UtcNow < cached.Item2)
                return cached.Item1;

            // The blocking platform check runs on the thread pool, and any exception from it,
            // whatever its cause, counts as no read access.
            bool hasPermission = await Task.Run(() =>
            {
                try
                {
                    VideoOS.Platform.Util.SecurityAccess.CheckPermission(item, "GENERIC_READ", safeSid);
                    return true;
                }
                catch
                {
                    return false;
                }
            });

            _permissionCache[cacheKey] = (hasPermission, DateTime.UtcNow.Add(_permissionCacheDuration));
            return hasPermission;
        }

        private const int MAX_FAILED_ATTEMPTS = 5;
        private const int LOCKOUT_MINUTES = 5;

        private async Task ServerSideHandshakeAsync(SslStream sslStream)
        {
            // No client certificate and no revocation check; only TLS 1.2 or 1.3 is accepted, and
            // the handshake must finish within 10 seconds.
            bool clientCertificateRequired = false;
            var enabledProtocols =
            System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13;
            bool checkCertificateRevocation = false;
            await WithTimeoutAsync(
                 sslStream.AuthenticateAsServerAsync(_ServerCertificate, clientCertificateRequired,
                                                      enabledProtocols, checkCertificateRevocation),
                 10000,
                 "TLS Handshake");
        }

        private async Task<string> ReadLineFromStreamAsync(Stream stream)
        {
            // Buffer up to 8KB - adjust if you expect larger header lines
            var buffer = new List<byte>(128);
            // Reading one byte at a time never pulls bytes past the line ending out of the stream,
            // so anything after the headers is still there for later reads.
            byte[] single = new byte[1];
            while (true)
            {
                int read = await stream.ReadAsync(single, 0, 1);
                // At end of stream, a partial line is returned as is; null means nothing was read.
                if (read == 0)
                    // EOF
                    return buffer.Count == 0 ? null : Encoding.UTF8.GetString(buffer.ToArray());

                // LF ends a line and one trailing CR is stripped, so "Host: x\r\n" yields "Host:
                // x"; a bare LF is accepted too.
                if (single[0] == '\n')
                {
                    // Remove trailing CR if present
                    if (buffer.Count > 0 && buffer[buffer.Count - 1] == '\r')
                        buffer.RemoveAt(buffer.Count - 1);
                    return Encoding.UTF8.GetString(buffer.ToArray());
                }
                buffer.Add(single[0]);
                // The 8193rd byte of a line without a line break throws.
                if (buffer.Count > 8192)
                    throw new InvalidDataException("HTTP header line too long.");
            }
        }

        private async Task<Dictionary<string, string>> ParseHeadersAsync(Stream stream)
        {
            // Header names match case-insensitively, and a repeated header keeps only its last
            // value.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int headerCount = 0;
            while (true)
            {
                // The 10-second limit applies to each line separately, not to the whole header
                // block.
                string line = await WithTimeoutAsync(ReadLineFromStreamAsync(stream), 10000,
                                                     "HTTP Header Read");
                // Both a blank line and end of stream (null) end the header block.
                if (string.IsNullOrWhiteSpace(line))
                    break; // End of headers
                // The counter rises before the colon check, so lines without a colon still count
                // toward the 100-line limit.
                if (++headerCount > 100)
                    throw new InvalidDataException("Too many HTTP headers.");
                // Only the first colon splits the line: "Host: a:443" gives key "Host" and value
                // "a:443".
                int idx = line.IndexOf(':');
                if (idx > -1)
                {
                    string key = line.Substring(0, idx).Trim();
                    string value = line.Substring(idx + 1).Trim();
                    headers[key] = value;
                }
            }
            return headers;
        }

        private static async Task<T> WithTimeoutAsync<T>(Task<T> task, int timeoutMs, string operationName)
        {
            // On timeout the original task is not cancelled and keeps running; only the caller
            // stops waiting for it.
            var delayTask = Task.Delay(timeoutMs);
            var completed = await Task.WhenAny(task, delayTask);
            if (completed == delayTask)
            {
                // Observe faults from original task to prevent unobserved exceptions
                task.ContinueWith(t => { var _ = t.Exception; },
                                  TaskContinuationOptions.OnlyOnFaulted);
                throw new TimeoutException($"{operationName} timed out after {timeoutMs}ms.");
            }
            // If original task has exception it will be re-thrown here
            return await task;
        }

        /// <summary>
        /// Non-generic twin of the method above, used by the TLS handshake.
        /// </summary>
        private static async Task WithTimeoutAsync(Task task, int timeoutMs, string operationName)
        {
            var delayTask = Task.Delay(timeoutMs);
            var completed = await Task.WhenAny(task, delayTask);
            if (completed == delayTask)
            {
                task.ContinueWith(t => { var _ = t.Exception; },
                                  TaskContinuationOptions.OnlyOnFaulted);
                throw new TimeoutException($"{operationName} timed out after {timeoutMs}ms.");
            }
            // Observe faults
            await task;
        }

        #endregion
    }
}
