using System;

namespace BellaLix.MIPPlugin.SmartRC
{
    /// <summary>
    /// The server settings one save produces. The tunnel settings are set after construction
    /// (the older options dialog has none, so its saves switch the tunnel off).
    /// </summary>
    public class SmartRCConfigUpdateEventArgs : EventArgs
    {
        public SmartRCConfigUpdateEventArgs(bool enabled, int port, bool isSSL, bool httpEnabled, bool showMethodInformation, bool xmlEnabled,
            bool useBasicAuthorization, bool useXMLAuthorization, string username, string password, string additionalWebSpaceDir,
            bool allowAllHosts, string allowedHostList, bool closeSocketWhenWinSessionIsLocked, string certPath, string certPass)
        {
            Enabled = enabled;
            Port = port;
            IsSSL = isSSL;
            HTTPEnabled = httpEnabled;
            ShowMethodInformation = showMethodInformation;
            XMLEnabled = xmlEnabled;
            UseBasicAuthorization = useBasicAuthorization;
            UseXMLAuthorization = useXMLAuthorization;
            Username = username;
            Password = password;
            AdditionalWebSpaceDir = additionalWebSpaceDir;
            AllowAllHosts = allowAllHosts;
            AllowedHostList = allowedHostList;
            CloseSocketWhenWinSessionIsLocked = closeSocketWhenWinSessionIsLocked;
            CertPath = certPath;
            CertPass = certPass;
        }

        public bool Enabled { get; private set; }
        public int Port { get; private set; }
        public bool IsSSL { get; private set; }
        public bool HTTPEnabled { get; private set; }
        public bool ShowMethodInformation { get; private set; }
        public bool XMLEnabled { get; private set; }
        public bool UseBasicAuthorization { get; private set; }
        public bool UseXMLAuthorization { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string AdditionalWebSpaceDir { get; private set; }
        public bool AllowAllHosts { get; private set; }
        public string AllowedHostList { get; private set; }
        public bool CloseSocketWhenWinSessionIsLocked { get; private set; }
        public string CertPath { get; private set; }
        public string CertPass { get; private set; }

        public bool UseControllerTunnel { get; set; }
        public string ControllerHost { get; set; } = "";
        public int ControllerPort { get; set; } = 7911;
        public string ControllerUsername { get; set; } = "";
        public string ControllerPassword { get; set; } = "";
    }
}
