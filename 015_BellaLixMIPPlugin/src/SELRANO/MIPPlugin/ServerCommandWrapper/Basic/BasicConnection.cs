using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace SELRANO.MIPPlugin.ServerCommandWrapper.Basic
{
    /// <summary>
    /// Connection to the management server's ServerCommandService for a basic user: TLS on the
    /// server's port 443 with the user's name and password.
    /// </summary>
    public class BasicConnection
    {
        private readonly Guid _instanceId = Guid.NewGuid();
        private LoginInfo _loginInfo;

        public global::ServerCommandService.ServerCommandServiceClient Server { get; private set; }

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

        /// <summary>
        /// Logs in, or renews the token of the last login when isRenew is set.
        /// </summary>
        public LoginInfo Login(bool isRenew)
        {
            _loginInfo = LoginInfo.CreateFrom(Server.Login(_instanceId, isRenew && _loginInfo != null ? _loginInfo.Token : string.Empty));
            return _loginInfo;
        }

        public global::ServerCommandService.ConfigurationInfo GetConfiguration(string token)
        {
            return Server.GetConfiguration(token);
        }
    }
}
