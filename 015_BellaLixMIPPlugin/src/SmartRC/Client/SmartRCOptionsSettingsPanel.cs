/*
 * Loads the Smart RC server and controller-tunnel options into an options user control, then
 * writes them back when the panel saves. The MachineDependent flag in the local settings file
 * picks the store. When it is false, values are read from and written to the plugin's property
 * set, and some keys are suffixed with the local host name. When it is true, values use the local
 * settings object, and passwords go through SecureThings encryption. GenerateUserControl must run
 * first, because TrySaveChanges only acts while the control exists. After saving, the values are
 * sent as one event through the SmartRCConfigUpdate object given to the constructor.
 */
using BellaLix.MIPPlugin.SmartRC.Licensing;
using BellaLix.MIPPlugin.SmartRC.LocalSettings;
using System;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// One instance serves both loading and saving. The control it creates holds the edited values
    /// between GenerateUserControl and TrySaveChanges.
    /// </summary>
    public class SmartRCOptionsSettingsPanel : VideoOS.Platform.Client.SettingsPanelPlugin
    {
        #region 
        /// <summary>
        /// Update channel passed in by the constructor. TrySaveChanges sends the saved values
        /// through it as a SmartRCConfigUpdateEventArgs.
        /// </summary>
        private SmartRCConfigUpdate _communicationObject;

        #endregion

        #region class init

        public override Guid Id
        {
            get { return SmartRCDefinition.SmartRCOptionSettings; }
        }

        public override string Title
        {
            get { return "Smart RC Options"; }
        }

        /// <summary>
        /// Created on the first GenerateUserControl call and reused afterwards, so later calls
        /// refill the same control instead of building a new one. It is null until then, which
        /// Close, CloseUserControl and TrySaveChanges check.
        /// </summary>
        private SmartRCOptionsSettingsgUserControl _ctrl;
        public SmartRCOptionsSettingsPanel(SmartRCConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
        }



        public override void Init()
        {
        }

        public override void Close()
        {
            // The control may never have been generated, and calling Close on null would throw.
            if(_ctrl!=null)
                _ctrl.Close();
        }

        public override void CloseUserControl()
        {
            if (_ctrl != null)
                _ctrl.Close();
        }

        public override System.Windows.Controls.UserControl GenerateUserControl()
        {
            if(_ctrl == null)
                _ctrl = new SmartRCOptionsSettingsgUserControl(_communicationObject, this);

            // Loading is set before any field is assigned and cleared only after the last
            // assignment and UpdateLocalServerSectionsState. The control therefore sees the whole
            // refill as one loading pass.
            _ctrl.Loading = true;

            // A null result (no local settings) counts as MachineDependent false, so values then
            // come from the property set.
            LocalSettings.LocalSettings localSettings = LocalSettings.LocalSettings.LoadLocalSettings();
            var machineDependedSettings = false;
            if (localSettings != null)
                machineDependedSettings = localSettings.MachineDependent;

            // Defaults for values that are missing or not loaded: port 4040, SSL on, all hosts
            // allowed, controller port 7911, and everything else off or empty.
            int port = 4040;
            bool httpEnabled = false;
            bool soapEnabled = false;
            bool showMethodInformation = false;
            bool useHttpAuth = false;
            bool useXmlAuth = false;
            string un = "";
            string pwd = "";
            bool ssl = true;
            string featureDir = "";
            bool allhosts = true;
            string hostlist = "";
            bool windowsLockSocket = false;
            string certPath = "";
            string certPass = "";
            bool enable = false;
            bool useControllerTunnel = false; 
            string controllerHost = "";
            int controllerPort = 7911;
            string controllerUsername = "";
            string controllerPassword = "";

            if (!machineDependedSettings)
            {
                // If LoadProperties(true) returns false, every default above stays in place.
                if (base.LoadProperties(true))
                {
                    // int.TryParse writes 0 when the value is missing or unparsable, which
                    // replaces the 4040 default. The check after both branches turns that 0 back
                    // into 4040.
                    int.TryParse(GetProperty("Port"), out port);
                    // bool.Parse throws on null or on text other than true/false
                    // (case-insensitive). The empty catch keeps the preset false.
                    try { httpEnabled = bool.Parse(GetProperty("HTTPEnabled")); } catch { };
                    try { soapEnabled = bool.Parse(GetProperty("XMLEnabled")); } catch { };
                    try { showMethodInformation = bool.Parse(GetProperty("ShowMethodInformation")); } catch { };
                    bool.TryParse(GetProperty("UseBasicAuthorization"), out useHttpAuth);
                    bool.TryParse(GetProperty("UseXMLAuthorization"), out useXmlAuth);
                    un = GetProperty("Username") ?? "";
                    pwd = GetProperty("Password") ?? "";
                    // Unlike the null-guarded reads below, this TryParse writes false when IsSSL
                    // is missing or unreadable. The true default therefore survives only when
                    // properties fail to load or the settings are machine dependent.
                    bool.TryParse(GetProperty("IsSSL"), out ssl);
                    // These three keys end with the host name from
                    // SmartRCLicense.getLocalIPHostEntry, so values are kept per host name. An
                    // exception from the lookup or the read leaves the default.
                    try { featureDir = GetProperty("AdditionalWebSpaceDir_" + SmartRCLicense.getLocalIPHostEntry().HostName) ?? ""; } catch { }
                    // The null check keeps allhosts true when the key is absent, since TryParse
                    // would otherwise write false.
                    try { if (GetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName) != null) bool.TryParse(GetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName), out allhosts); } catch { }
                    try { hostlist = GetProperty("hostlist_" + SmartRCLicense.getLocalIPHostEntry().HostName) ?? string.Empty; } catch { hostlist = String.Empty; }
                    try { if (GetProperty("CloseSocketOnWinLock") != null) bool.TryParse(GetProperty("CloseSocketOnWinLock"), out windowsLockSocket); }
                    catch { }
                    try { certPath = GetProperty("certPath") ?? ""; } catch { }
                    try { certPass = GetProperty("certPass") ?? ""; } catch { }
                    bool.TryParse(GetProperty("Enable"), out enable);
                    try
                    {
                        if (bool.TryParse(GetProperty("UseControllerTunnel") ?? "", out var ut))
                            useControllerTunnel = ut;
                    }
                    catch
                    {
                    }
                    controllerHost = GetProperty("ControllerHost") ?? "";
                    // Missing, unparsable, zero or negative values fall back to 7911. For example,
                    // "-5" parses but fails the < 1 test.
                    if (!int.TryParse(GetProperty("ControllerPort"), out controllerPort) || controllerPort < 1)
                        controllerPort = 7911;
                    controllerUsername = GetProperty("ControllerUsername") ?? "";
                    controllerPassword = GetProperty("ControllerPassword") ?? "";
                }
            }
            else
            {
                // A stored port of zero or below falls back to 4040; for example, a stored 0 or -1
                // becomes 4040.
                port = localSettings.Port <= 0 ?  4040 :  localSettings.Port;
                httpEnabled = localSettings.HTTPEnabled;
                soapEnabled = localSettings.XMLEnabled;
                showMethodInformation = localSettings.ShowMethodInformation;
                useHttpAuth = localSettings.UseBasicAuthorization;
                useXmlAuth = localSettings.UseXMLAuthorization;
                un = localSettings.Username ?? "";
                // DecryptString returns an empty SecureString when the stored text is null, not
                // Base64, or cannot be unprotected. A missing or unreadable password therefore
                // becomes an empty string.
                pwd = SecureThings.ToInsecureString( SecureThings.DecryptString(localSettings.Password));
                ssl = localSettings.IsSSL;
                featureDir = localSettings.AdditionalWebSpaceDir ?? "";
                allhosts = localSettings.AllowAllHosts;
                hostlist = localSettings.Hostlist ?? "";
                windowsLockSocket = localSettings.CloseSocketOnWinLock;
                certPath = localSettings.CertPath ?? "";
                certPass = SecureThings.ToInsecureString(SecureThings.DecryptString(localSettings.CertPass));
                enable = localSettings.Enable;
                useControllerTunnel = localSettings.UseControllerTunnel;
                controllerHost = localSettings.ControllerHost ?? "";
                controllerPort = localSettings.ControllerPort <= 0 ? 7911 : localSettings.ControllerPort;
                controllerUsername = localSettings.ControllerUsername ?? "";
                // Unlike the other two secrets, an empty or null stored value is turned into ""
                // before decryption is attempted.
                controllerPassword = string.IsNullOrEmpty(localSettings.ControllerPassword) ? "" : SecureThings.ToInsecureString(SecureThings.DecryptString(localSettings.ControllerPassword));
            }

            // Catches the 0 that int.TryParse writes when the property read fails.
            if(port == 0) port = 4040;

            _ctrl.Port = port;
            _ctrl.HTTPEnabled = httpEnabled;
            _ctrl.XMLEnabled = soapEnabled;
            _ctrl.ShowMethodInformationPage = showMethodInformation;
            _ctrl.UseHTTPAuthorization = useHttpAuth;
            _ctrl.UseXMLAuthorization = useXmlAuth;
            _ctrl.Username = un;
            _ctrl.Password = pwd;
            _ctrl.UseSSL = ssl;
            _ctrl.AdditionalWebSpaceDir = featureDir;
            _ctrl.AllowAllHosts = allhosts;
            _ctrl.LimitedHostList = hostlist;
            _ctrl.CloseSocketWhenWindowsSessionIsLocked = windowsLockSocket;
            _ctrl.CertPath = certPath;
            _ctrl.CertPass = certPass;
            _ctrl.Enable = enable;
            // The control keeps the chosen store, and TrySaveChanges reads it back from the
            // control. Saving therefore goes to the same place that was loaded, unless the user
            // switches it.
            _ctrl.MachineDependendSettings = machineDependedSettings;
            _ctrl.UseControllerTunnel = useControllerTunnel;
            _ctrl.ControllerHost = controllerHost;
            _ctrl.ControllerPort = controllerPort;
            _ctrl.ControllerUsername = controllerUsername;
            _ctrl.ControllerPassword = controllerPassword;
            // Called only after every field is set, so it works on the loaded values rather than
            // on partly assigned ones.
            _ctrl.UpdateLocalServerSectionsState();

            _ctrl.Loading = false;
            return _ctrl;
        }


        /// <summary>
        /// When no control was generated, this only calls SaveProperties. Otherwise it copies every
        /// field from the control and writes them to the store chosen by MachineDependendSettings.
        /// It then saves the local settings file and the notification sound, and raises the update
        /// event. In both cases it returns true with an empty errorMessage.
        /// </summary>
        public override bool TrySaveChanges(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (_ctrl != null)
            {
                var machineDependedSettings = _ctrl.MachineDependendSettings;
                // A new LocalSettings is created when none exists, so the MachineDependent choice
                // is stored even in property-set mode. GenerateUserControl reads this flag next
                // time to pick the store.
                var localSettings = LocalSettings.LocalSettings.LoadLocalSettings() ?? new LocalSettings.LocalSettings();
                localSettings.MachineDependent = machineDependedSettings;

                // Values are copied from the control once, so the chosen store and the event
                // receive the same snapshot.
                var enable = _ctrl.Enable;
                var port = _ctrl.Port;
                var useHttpAuth = _ctrl.UseHTTPAuthorization;
                var useXmlAuth = _ctrl.UseXMLAuthorization;
                var un = _ctrl.Username;
                var pwd = _ctrl.Password;
                var ssl = _ctrl.UseSSL;
                var featureDir = _ctrl.AdditionalWebSpaceDir;
                var allHosts = _ctrl.AllowAllHosts;
                var hostList = _ctrl.LimitedHostList;
                var windowsLockSocket = _ctrl.CloseSocketWhenWindowsSessionIsLocked;
                var certPath = _ctrl.CertPath;
                var certPass = _ctrl.CertPass;
                var httpEnabled = _ctrl.HTTPEnabled;
                var soapEnabled = _ctrl.XMLEnabled;
                var showMethodInformation = _ctrl.ShowMethodInformationPage;
                var controllerTunnelEnabled = _ctrl.UseControllerTunnel;
                var controllerHost = _ctrl.ControllerHost;
                var controllerPort = _ctrl.ControllerPort;
                var controllerUsername = _ctrl.ControllerUsername;
                var controllerPassword = _ctrl.ControllerPassword;


                if (!machineDependedSettings)
                {
                    SetProperty("Enable", enable.ToString());
                    SetProperty("Port", port.ToString());
                    SetProperty("UseBasicAuthorization", useHttpAuth.ToString());
                    SetProperty("UseXMLAuthorization", useXmlAuth.ToString());
                    SetProperty("Username", un);
                    SetProperty("Password", pwd);
                    SetProperty("IsSSL", ssl.ToString());
                    // These keys match the host-name-suffixed keys read in GenerateUserControl.
                    // Here getLocalIPHostEntry is not wrapped in try, so an exception from it
                    // leaves TrySaveChanges.
                    SetProperty("AdditionalWebSpaceDir_" + SmartRCLicense.getLocalIPHostEntry().HostName, featureDir);
                    SetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName, allHosts.ToString());
                    SetProperty("hostlist_" + SmartRCLicense.getLocalIPHostEntry().HostName, hostList);
                    SetProperty("CloseSocketOnWinLock", windowsLockSocket.ToString());
                    SetProperty("certPath", certPath);
                    SetProperty("certPass", certPass);
                    SetProperty("HTTPEnabled", httpEnabled.ToString());
                    SetProperty("XMLEnabled", soapEnabled.ToString());
                    SetProperty("ShowMethodInformation", showMethodInformation.ToString());
                    SetProperty("UseControllerTunnel", controllerTunnelEnabled.ToString());
                    SetProperty("ControllerHost", controllerHost);
                    SetProperty("ControllerPort", controllerPort.ToString());
                    SetProperty("ControllerUsername", controllerUsername);
                    SetProperty("ControllerPassword", controllerPassword);

                }
                else
                {
                    localSettings.Enable = enable;
                    localSettings.Port = port;
                    localSettings.UseBasicAuthorization = useHttpAuth;
                    localSettings.UseXMLAuthorization = useXmlAuth;
                    localSettings.Username = un;
                    // Secrets are encrypted with SecureThings before storage, matching the
                    // DecryptString calls in GenerateUserControl.
                    localSettings.Password = SecureThings.EncryptString(SecureThings.ToSecureString(pwd));
                    localSettings.IsSSL = ssl;
                    localSettings.AdditionalWebSpaceDir = featureDir;
                    localSettings.AllowAllHosts = allHosts;
                    localSettings.Hostlist = hostList;
                    localSettings.CloseSocketOnWinLock = windowsLockSocket;
                    localSettings.CertPath = certPath;
                    localSettings.CertPass = SecureThings.EncryptString(SecureThings.ToSecureString(certPass));
                    localSettings.HTTPEnabled = httpEnabled;
                    localSettings.XMLEnabled = soapEnabled;
                    localSettings.ShowMethodInformation = showMethodInformation;
                    localSettings.UseControllerTunnel = controllerTunnelEnabled;
                    localSettings.ControllerHost = controllerHost;
                    localSettings.ControllerPort = controllerPort;
                    localSettings.ControllerUsername = controllerUsername;
                    localSettings.ControllerPassword = SecureThings.EncryptString(SecureThings.ToSecureString(controllerPassword));
                }
                // In property-set mode, only MachineDependent has changed on this object, and its
                // other fields keep their earlier contents.
                LocalSettings.LocalSettings.SaveLocalSettings(localSettings);
                // NotificationSound is kept in the application's Properties.Settings, separate
                // from both stores above.
                Properties.Settings.Default.NotificationSound = _ctrl.NotificationSound;
                Properties.Settings.Default.Save();


                // The event carries the plain secrets taken from the control, not the encrypted
                // forms, whichever store was used.
                var arg = new SmartRCConfigUpdateEventArgs(enable, port, ssl, httpEnabled, showMethodInformation,
                        soapEnabled, useHttpAuth, useXmlAuth, un, pwd, featureDir, allHosts, hostList, windowsLockSocket, certPath, certPass)
                {
                    UseControllerTunnel = controllerTunnelEnabled,
                    ControllerHost = controllerHost,
                    ControllerPort = controllerPort,
                    ControllerUsername = controllerUsername,
                    ControllerPassword = controllerPassword
                };
                _communicationObject.SendUpdateEvent(arg);
            }
            
                // Commits the SetProperty writes above. It also runs when the control was never
                // generated.
                SaveProperties(true);
                return true;
        }

        #endregion
    }
}
