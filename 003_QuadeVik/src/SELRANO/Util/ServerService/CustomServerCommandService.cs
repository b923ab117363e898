/*
 * Creates WCF clients for the ServerCommandService and uses them to read, write and clear global
 * custom setting XML by config id. Clients are built from the master site's login settings. Basic
 * users get HTTPS with a BasicHttpBinding and a prefixed user name, and other users get HTTP with
 * a WSHttpBinding carrying Windows credentials. The read, write and clear helpers each create
 * their own client, log in for a session token, make one call and close the client. Instances
 * instead keeps one shared client and recreates it when it is in a closed or failed state or when
 * a login fails.
 */
using System;
using System.Text;
using VideoOS.Common.Proxy.Server.WCF;
using VideoOS.Platform.Login;
using System.ServiceModel;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.ServiceModel.Security;
using System.ServiceModel.Channels;
using VideoOS.Platform;
using System.Security.Principal;

namespace SELRANO.Util.ServerService
{
    public class CustomServerCommandService
    {
        /// <summary>
        /// Client cached by Instances; the read, write and clear methods do not use it, because
        /// each declares a local variable with the same name.
        /// </summary>
        private static ServerCommandServiceClient _ServerCommandService;

        public static ServerCommandServiceClient Instances
        {
            get
            {
                if (_ServerCommandService == null)
                {

                    _ServerCommandService = CreateWcfClient(LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite));
                }

                // Created and Opening states are kept; any other state that is not Opened, such as
                // Closing, Closed or Faulted, is aborted and replaced.
                if (!_ServerCommandService.State.Equals(CommunicationState.Opened)) {
                    if (!_ServerCommandService.State.Equals(CommunicationState.Opening)) {
                        if (!_ServerCommandService.State.Equals(CommunicationState.Created)) {
                            try {
                                _ServerCommandService.Abort();
                            } catch (Exception ex) {
                            }
                            _ServerCommandService = CreateWcfClient(LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite));
                        }
                    }
                }
                

                try {
                    // Runs on every access as a liveness check and discards the token. If it
                    // fails, the client is replaced with a new one that has not logged in.
                    _ServerCommandService.Login(Guid.Empty, string.Empty);
                } catch (Exception ex) {
                    try {
                        _ServerCommandService.Abort();
                    } catch (Exception exc) {
                    }
                    _ServerCommandService = CreateWcfClient(LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite));
                }

                

                    return _ServerCommandService;

            }
        }

        /// <summary>
        /// Opens a new client, logs in for a token, fetches the global custom setting for the id
        /// and returns the root element of the parsed XML. Exceptions from the login, the call or
        /// LoadXml propagate, and Close is then not reached.
        /// </summary>
        public static XmlNode ReadCustomSettingsData(Guid smartConfigID)
        {
            XmlNode custdata = null;
            
            ServerCommandServiceClient _ServerCommandService = CreateWcfClient(LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite));

            // The lock is taken on a client created in this call, so calls from different threads
            // do not wait on each other.
            lock (_ServerCommandService)
            {
                string _sessionToken = _ServerCommandService.Login(Guid.Empty, string.Empty).Token;
                CustomSettingInternal val = _ServerCommandService.GetCustomSettingDataGlobal(_sessionToken, smartConfigID);

                XmlDocument xmlDocument = new XmlDocument();

                string customSettingDataXml = val.CustomSettingData.CustomSettingDataXml;                

                xmlDocument.LoadXml(customSettingDataXml);
                // The returned element belongs to an XmlDocument that stays usable after the
                // client is closed.
                custdata = xmlDocument.DocumentElement;
            }

            _ServerCommandService.Close();            
            return custdata;
        }

        /// <summary>
        /// Serialises the node with OuterXml and stores it for configId using a fresh client and
        /// session, then closes the client.
        /// </summary>
        public static void WriteCustomSettingsData(Guid configId,XmlNode xmlNode)
        {
            ServerCommandServiceClient _ServerCommandService = CreateWcfClient(VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(VideoOS.Platform.EnvironmentManager.Instance.MasterSite));


            lock (_ServerCommandService)
            {
                string _sessionToken = _ServerCommandService.Login(Guid.Empty, string.Empty).Token;

                XmlDocument xmlDocument = new XmlDocument();
                CustomSettingInternalData customSettingData = new CustomSettingInternalData();


                customSettingData.CustomSettingDataXml = xmlNode.OuterXml;                
                _ServerCommandService.SetCustomSettingDataGlobal(_sessionToken, configId, customSettingData, true);            
            }

            _ServerCommandService.Close();
        }

        /// <summary>
        /// Overwrites the setting with an empty cleared element instead of removing it, so a later
        /// ReadCustomSettingsData returns that element as the root.
        /// </summary>
        public static void CleanUPCustomSettingsData(Guid configId)
        {
            ServerCommandServiceClient _ServerCommandService = CreateWcfClient(VideoOS.Platform.Login.LoginSettingsCache.GetLoginSettings(VideoOS.Platform.EnvironmentManager.Instance.MasterSite));

            lock (_ServerCommandService)
            {
                string _sessionToken = _ServerCommandService.Login(Guid.Empty, string.Empty).Token;

                CustomSettingInternalData customSettingData = new CustomSettingInternalData();
                customSettingData.CustomSettingDataXml = "<cleared></cleared>";                
                _ServerCommandService.SetCustomSettingDataGlobal(_sessionToken, configId, customSettingData, true);
            }

            _ServerCommandService.Close();
        }

        #region Private

        /// <summary>
        /// Targets the master site's server host name on the scheme's default port.
        /// </summary>
        private static ServerCommandServiceClient CreateWcfClient(LoginSettings loginSettings)
        {
            return CreateWcfClient(loginSettings, VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId.ServerHostname);
        }

        private static ServerCommandServiceClient CreateWcfClient(LoginSettings loginSettings, string hostName)
        {
            UriBuilder uriBuilder = new UriBuilder();
            // HTTPS for basic users and HTTP otherwise; with no port set, UriBuilder uses the
            // scheme default, 443 or 80.
            uriBuilder.Scheme = ((!loginSettings.IsBasicUser) ? Uri.UriSchemeHttp : Uri.UriSchemeHttps);
            uriBuilder.Host = hostName;
            uriBuilder.Path = "ManagementServer/ServerCommandService.svc";
            return CreateWcfClient(loginSettings, uriBuilder.Uri);
        }

        /// <summary>
        /// Uses the given port, with HTTPS for basic users and HTTP for Windows users.
        /// </summary>
        public static ServerCommandServiceClient CreateWcfClient(LoginSettings loginSettings, string hostName, int port)
        {
            UriBuilder uriBuilder = new UriBuilder();
            uriBuilder.Scheme = ((!loginSettings.IsBasicUser) ? Uri.UriSchemeHttp : Uri.UriSchemeHttps);
            uriBuilder.Host = hostName;
            uriBuilder.Port = port;
            uriBuilder.Path = "ManagementServer/ServerCommandService.svc";
            return CreateWcfClient(loginSettings, uriBuilder.Uri);
        }

        /// <summary>
        /// Combines the binding for the user type, an SPN endpoint identity from the platform's
        /// SpnFactory and server certificate checking through CustomCertificateAcceptor. Basic
        /// users send "[BASIC]\" plus their user name and password, and other users send the master
        /// site's cached Windows network credential.
        /// </summary>
        private static ServerCommandServiceClient CreateWcfClient(LoginSettings loginSettings, Uri uri)
        {
            Binding binding = GetBinding(loginSettings.IsBasicUser);
            string spn = VideoOS.Platform.Util.SpnFactory.GetSpn(uri);
            EndpointAddress endpointAddress = new EndpointAddress(uri, EndpointIdentity.CreateSpnIdentity(spn), new AddressHeader[0]);
            ServerCommandServiceClient serverCommandServiceClient = new ServerCommandServiceClient(binding, endpointAddress);
            serverCommandServiceClient.ClientCredentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication {
                CertificateValidationMode = X509CertificateValidationMode.Custom,
                CustomCertificateValidator = new CustomCertificateAcceptor()
            };
            if (loginSettings.IsBasicUser)
            {
                serverCommandServiceClient.ClientCredentials.UserName.UserName = "[BASIC]\\" + loginSettings.NetworkCredential.UserName;
                serverCommandServiceClient.ClientCredentials.UserName.Password = loginSettings.NetworkCredential.Password;
            }
            else
            {
                serverCommandServiceClient.ClientCredentials.Windows.ClientCredential = LoginSettingsCache.GetNetworkCredential(EnvironmentManager.Instance.MasterSite.ServerId);
            }
            return serverCommandServiceClient;
        }

        /// <summary>
        /// Windows users get a WSHttpBinding with Windows message credentials and maximum sizes.
        /// Basic users get a BasicHttpBinding with transport security, HTTP basic authentication,
        /// UTF-8 text encoding, the default proxy and no cookies.
        /// </summary>
        internal static Binding GetBinding(bool IsBasic)
        {
            if (!IsBasic)
            {
                var binding = new WSHttpBinding();
                binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.MaxBufferPoolSize = int.MaxValue;
                // Replaces the whole ReaderQuotas object set above with
                // XmlDictionaryReaderQuotas.Max, which also sets the string length limit to its
                // maximum.
                binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                return binding;
            }
            return new BasicHttpBinding
            {
                ReaderQuotas =
                {
                    MaxStringContentLength = int.MaxValue
                },
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = Encoding.UTF8,
                UseDefaultWebProxy = true,
                AllowCookies = false,
                Security =
                {
                    Mode = BasicHttpSecurityMode.Transport,
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.Basic
                    }
                }
            };
        }

        /// <summary>
        /// Runs the standard chain validation on the server certificate and throws when that
        /// validation fails.
        /// </summary>
        public class CustomCertificateAcceptor : X509CertificateValidator
        {
            public override void Validate(X509Certificate2 certificate)
            {
                X509CertificateValidator.ChainTrust.Validate(certificate);
            }
        }

        #endregion
    }
}
