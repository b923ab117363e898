using System;
using System.ServiceModel;
using VideoOS.Platform;
using VideoOS.Platform.Login;

namespace SELRANO.MIPPlugin.ServerCommandWrapper.Ntlm
{
    /// <summary>
    /// Connection to the management server's ServerCommandService for a Windows user: HTTP on the
    /// server's port with Windows (NTLM) authentication of the current process user.
    /// </summary>
    public class NtlmConnection
    {
        private readonly Guid _instanceId = Guid.NewGuid();
        private LoginInfo _loginInfo;

        public global::ServerCommandService.ServerCommandServiceClient Server { get; private set; }

        public NtlmConnection(LoginSettings loginSettings, ServerId serverId)
        {
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
            binding.MaxReceivedMessageSize = 1000000;
            Uri uri = new UriBuilder("http", serverId.ServerHostname, serverId.Serverport > 0 ? serverId.Serverport : 80, "ManagementServer/ServerCommandService.svc").Uri;
            Server = new global::ServerCommandService.ServerCommandServiceClient(binding, new EndpointAddress(uri));
            if (loginSettings.NetworkCredential != null)
                Server.ClientCredentials.Windows.ClientCredential = loginSettings.NetworkCredential;
        }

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
