using System;
using System.ServiceModel;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace SELRANO.MIPPlugin.ServerCommandWrapper.Basic
{
    /// <summary>
    /// Connection for a basic user: TLS on the server's port 443 with the user's name and password.
    /// </summary>
    public class BasicConnection : ServerCommandConnection
    {
        public BasicConnection(LoginSettings loginSettings, ServerId serverId)
        {
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
            binding.MaxReceivedMessageSize = 1000000;
            Uri uri = new UriBuilder("https", serverId.ServerHostname, 443, "ManagementServer/ServerCommandService.svc").Uri;
            Server = new global::ServerCommandService.ServerCommandServiceClient(binding, new EndpointAddress(uri));
            Server.ClientCredentials.UserName.UserName = loginSettings.UserName;
            if (loginSettings.NetworkCredential != null)
                Server.ClientCredentials.UserName.Password = loginSettings.NetworkCredential.Password;
        }
    }
}
