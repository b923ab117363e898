using System;
using System.ServiceModel;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace SELRANO.MIPPlugin.ServerCommandWrapper.Ntlm
{
    /// <summary>
    /// Connection for a Windows user: HTTP on the server's port with Windows (NTLM) authentication.
    /// </summary>
    public class NtlmConnection : ServerCommandConnection
    {
        public NtlmConnection(LoginSettings loginSettings, ServerId serverId)
        {
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
            binding.MaxReceivedMessageSize = 1000000;
            Uri uri = new UriBuilder("http", serverId.ServerHostname, serverId.Serverport > 0 ? serverId.Serverport : 80, "ManagementServer/ServerCommandService.svc").Uri;
            Server = new global::ServerCommandService.ServerCommandServiceClient(binding, new EndpointAddress(uri));
            if (loginSettings.NetworkCredential != null)
            {
                Server.ClientCredentials.Windows.ClientCredential = loginSettings.NetworkCredential;
                // Mono's HTTP transport takes the user of Windows authentication from here.
                Server.ClientCredentials.UserName.UserName = loginSettings.NetworkCredential.UserName;
                Server.ClientCredentials.UserName.Password = loginSettings.NetworkCredential.Password;
            }
        }
    }
}
