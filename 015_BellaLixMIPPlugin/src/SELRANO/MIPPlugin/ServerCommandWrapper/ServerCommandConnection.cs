using System;

namespace SELRANO.MIPPlugin.ServerCommandWrapper
{
    /// <summary>
    /// A connection to the management server's ServerCommandService: the client, the login and its
    /// token. The basic and the Windows (NTLM) connection differ in how the client is set up.
    /// </summary>
    public abstract class ServerCommandConnection
    {
        private readonly Guid _instanceId = Guid.NewGuid();
        private LoginInfo _loginInfo;

        public global::ServerCommandService.ServerCommandServiceClient Server { get; protected set; }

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
