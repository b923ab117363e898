/*
 * Builds WCF clients for the management server's ServerCommandService endpoint. CreateWcfClient
 * composes an HTTP address from a host and port, attaches an SPN identity for Windows
 * authentication, and passes that address with the binding from GetBinding(false) to a new
 * ServerCommandServiceClient set to present the current process's Windows credentials. GetBinding
 * can instead return a Basic-authenticated, transport-secured binding; both variants raise the
 * message size and reader quotas to their maxima.
 */
using System;
using System.Net;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using VideoOS.Common.Proxy.Server.WCF;
using VideoOS.Platform.Util;
using Uri = System.Uri;

namespace SmartLicenseProvider
{
    /// <summary>
    /// Exposes the ServerCommandServiceClient.
    /// </summary>
    public class CustomServerCommandService
    {
        private static ServerCommandServiceClient _ServerCommandService;
        /// <summary>
        /// Creates a WCF client.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <param name="port">The port.</param>
        /// <returns></returns>
        public static ServerCommandServiceClient CreateWcfClient(string hostName, int port)
        {
            UriBuilder uriBuilder = new UriBuilder
            {
                Scheme = Uri.UriSchemeHttp,
                Host = hostName,
                Port = port,
                Path = "ManagementServer/ServerCommandService.svc"
            };
            string spn = VideoOS.Platform.Util.SpnFactory.GetSpn(uriBuilder.Uri);
            // The SPN identity tells WCF which service principal to expect when it negotiates
            // Windows authentication with the server.
            EndpointAddress address = new EndpointAddress(uriBuilder.Uri,
                EndpointIdentity.CreateSpnIdentity(spn));
            
            ServerCommandServiceClient ServerCommandService = new ServerCommandServiceClient(GetBinding(false), address);
            // Impersonation level lets the service act as the calling Windows user;
            // DefaultCredentials are those of the current security context.
            ServerCommandService.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
            ServerCommandService.ClientCredentials.Windows.ClientCredential = CredentialCache.DefaultCredentials as NetworkCredential;

            // A new client is returned on each call and not kept, so the caller opens, uses and
            // closes it.
            return ServerCommandService;
        }
        internal static Binding GetBinding(bool IsBasic)
        {
            if (IsBasic == false)
            {
                // Message security with Windows credentials protects each SOAP message using the
                // caller's Windows identity.
                WSHttpBinding binding = new WSHttpBinding();
                binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.MaxBufferPoolSize = int.MaxValue;
                binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                return binding;
            }
            else
            {
                // Transport mode sends Basic credentials at the HTTP layer, so an address used
                // with this binding has to use https.
                BasicHttpBinding binding = new BasicHttpBinding
                {
                    ReaderQuotas = { MaxStringContentLength = int.MaxValue },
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
                  Transport = { ClientCredentialType = HttpClientCredentialType.Basic }
              }
                };
                return binding;
            }
        }
    }
}
