/*
 * Builds the Smart RC options page and saves its edits to one of two stores. Settings come either
 * from plugin properties (LoadProperties, GetProperty, SetProperty, SaveProperties) or from a
 * per-machine LocalSettings file, and the file's MachineDependent flag picks which one.
 * GenerateUserControl must run before SaveChanges, because SaveChanges reads back the control that
 * GenerateUserControl stored. After saving, the entered values go out as an update event through
 * the communication object given to the constructor. Some property keys end in the local host
 * name, so each machine keeps its own web-space directory, allow-all flag and host list.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using BellaLix.MIPPlugin.SmartRC.LocalSettings;
using BellaLix.MIPPlugin.SmartRC.Licensing;
using BellaLix.MIPPlugin.SmartRC.Properties;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC
{
    public class SmartRCOptionsDialogPlugin : OptionsDialogPlugin
    {
        #region private
        /// <summary>
        /// Shared with every control this plugin creates, and used at the end of SaveChanges to
        /// announce the saved values.
        /// </summary>
        private SmartRCConfigUpdate _communicationObject;
        /// <summary>
        /// Stays null until GenerateUserControl runs; while it is null, SaveChanges skips straight
        /// to SaveProperties.
        /// </summary>
        private SmartRCOptionsDialogUserControl _ctrl;
        #endregion

        public override Guid Id => SmartRCDefinition.SmartRCOptionsDialog;

        public override string Name => "Smart RC Options";

        public SmartRCOptionsDialogPlugin(SmartRCConfigUpdate CommunicationObject)
        {
            _communicationObject = CommunicationObject;
        }

        public override void Close()
        {

        }

        /// <summary>
        /// Each call creates a new control and replaces _ctrl, so SaveChanges always reads the one
        /// created most recently.
        /// </summary>
        public override OptionsDialogUserControl GenerateUserControl()
        {
            _ctrl = new SmartRCOptionsDialogUserControl(_communicationObject, this);

            // Loading is held true while the fields below are filled and is set back to false just
            // before the control is returned.
            _ctrl.Loading = true;

            LocalSettings.LocalSettings localSettings = LocalSettings.LocalSettings.LoadLocalSettings();
            // With no local settings file, the shared plugin properties are used.
            bool machineDependend = false;
            if (localSettings != null)
            {
                machineDependend = localSettings.MachineDependent;
            }

            // These defaults stay in place when the store has no usable value, for example port
            // 4040 and HTTP enabled.
            int port = 4040;
            bool httpEnabled = true;
            bool xmlEnabled = true;
            bool showMethodInformation = true;
            bool useHTTPAuthorization = false;
            bool useXMLAuthorization = false;
            string username = "";
            string password = "";
            bool useSSL = false;
            string additionalWebSpaceDir = "";
            bool allowAllHosts = true;
            string limitedHostList = string.Empty;
            bool closeSocketWhenWindowsSessionIsLocked = false;
            string certPath = string.Empty;
            string certPass = string.Empty;
            bool enable = false;

            if (!machineDependend)
            {
                if (LoadProperties(true))
                {
                    // int.TryParse writes 0 to port when the text is missing or not a number, so a
                    // bad Port entry gives 0, not 4040.
                    int.TryParse(GetProperty("Port"), out port);

                    try
                    {
                        // bool.Parse throws on null or invalid text, and the empty catch keeps the
                        // default of true; bool.TryParse would have set false instead.
                        httpEnabled = bool.Parse(GetProperty("HTTPEnabled"));
                    }
                    catch (Exception) { }

                    try
                    {
                        xmlEnabled = bool.Parse(GetProperty("XMLEnabled"));
                    }
                    catch (Exception) { }

                    try
                    {
                        showMethodInformation = bool.Parse(GetProperty("ShowMethodInformation"));
                    }
                    catch (Exception) { }

                    // TryParse sets false on failure, which matches these defaults, so a missing
                    // or invalid entry reads as off.
                    bool.TryParse(GetProperty("UseBasicAuthorization"), out useHTTPAuthorization);
                    bool.TryParse(GetProperty("UseXMLAuthorization"), out useXMLAuthorization);

                    username = GetProperty("Username");
                    password = GetProperty("Password");

                    bool.TryParse(GetProperty("IsSSL"), out useSSL);

                    try
                    {
                        // The key ends in the local host name, so machines sharing the properties
                        // each keep their own value; if the lookup throws, the empty default
                        // stays.
                        additionalWebSpaceDir = GetProperty("AdditionalWebSpaceDir_" + SmartRCLicense.getLocalIPHostEntry().HostName);
                    }
                    catch (Exception) { }

                    try
                    {
                        // The null check keeps allowAllHosts at true when the key is absent,
                        // because TryParse would otherwise overwrite it with false. Text that is
                        // present but invalid still gives false.
                        if (GetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName) != null)
                        {
                            bool.TryParse(GetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName), out allowAllHosts);
                        }
                    }
                    catch (Exception) { }

                    try
                    {
                        limitedHostList = GetProperty("hostlist_" + SmartRCLicense.getLocalIPHostEntry().HostName);
                    }
                    catch (Exception) { }

                    try
                    {
                        // Same guard as for allowAllHosts, though the default is already false, so
                        // a missing and an invalid entry behave alike here.
                        if (GetProperty("CloseSocketOnWinLock") != null)
                        {
                            bool.TryParse(GetProperty("CloseSocketOnWinLock"), out closeSocketWhenWindowsSessionIsLocked);
                        }
                    }
                    catch (Exception) { }

                    try
                    {
                        certPath = GetProperty("certPath");
                    }
                    catch (Exception) { }

                    try
                    {
                        certPass = GetProperty("certPass");
                    }
                    catch (Exception) { }

                    // A missing or invalid Enable entry leaves the server disabled.
                    bool.TryParse(GetProperty("Enable"), out enable);
                }
            }
            else
            {
                // localSettings cannot be null here, because machineDependend only becomes true
                // after the file was loaded.
                port = localSettings.Port;
                httpEnabled = localSettings.HTTPEnabled;
                xmlEnabled = localSettings.XMLEnabled;
                showMethodInformation = localSettings.ShowMethodInformation;
                useHTTPAuthorization = localSettings.UseBasicAuthorization;
                useXMLAuthorization = localSettings.UseXMLAuthorization;
                username = localSettings.Username;
                // The local file holds the password encrypted; it is decrypted and turned back
                // into a plain string for the control.
                password = SecureThings.ToInsecureString(SecureThings.DecryptString(localSettings.Password));
                useSSL = localSettings.IsSSL;
                additionalWebSpaceDir = localSettings.AdditionalWebSpaceDir;
                allowAllHosts = localSettings.AllowAllHosts;
                limitedHostList = localSettings.Hostlist;
                closeSocketWhenWindowsSessionIsLocked = localSettings.CloseSocketOnWinLock;
                certPath = localSettings.CertPath;
                certPass = SecureThings.ToInsecureString(SecureThings.DecryptString(localSettings.CertPass));
                enable = localSettings.Enable;
            }

            _ctrl.Port = port;
            _ctrl.HTTPEnabled = httpEnabled;
            _ctrl.XMLEnabled = xmlEnabled;
            _ctrl.ShowMethodInformationPage = showMethodInformation;
            _ctrl.UseHTTPAuthorization = useHTTPAuthorization;
            _ctrl.UseXMLAuthorization = useXMLAuthorization;
            _ctrl.Username = username;
            _ctrl.Password = password;
            _ctrl.UseSSL = useSSL;
            _ctrl.AdditionalWebSpaceDir = additionalWebSpaceDir;
            _ctrl.AllowAllHosts = allowAllHosts;
            _ctrl.LimitedHostList = limitedHostList;
            _ctrl.CloseSocketWhenWindowsSessionIsLocked = closeSocketWhenWindowsSessionIsLocked;
            _ctrl.CertPath = certPath;
            _ctrl.CertPass = certPass;
            _ctrl.Enable = enable;
            // Reporting the active mode lets SaveChanges write to the same store unless the user
            // changes this setting.
            _ctrl.MachineDependendSettings = machineDependend;

            _ctrl.Loading = false;
            return _ctrl;
        }

        /// <summary>
        /// Always empty, in keeping with SaveChanges always returning true.
        /// </summary>
        public override string GetLastSaveError()
        {
            return "";
        }

        public override void Init()
        {

        }

        public override bool SaveChanges()
        {
            // When no control was ever generated, nothing is written except the final
            // SaveProperties call.
            if (_ctrl != null)
            {
                bool machineDependend = _ctrl.MachineDependendSettings;

                // A local settings file that exists is rewritten in both modes, so switching back to
                // shared settings sticks; without one, shared mode writes none.
                LocalSettings.LocalSettings localSettings = LocalSettings.LocalSettings.LoadLocalSettings();
                // A new settings file is started only when the user picks machine-dependent mode
                // and none exists yet.
                if (machineDependend && localSettings == null)
                {
                    localSettings = new LocalSettings.LocalSettings();
                }

                bool enable = _ctrl.Enable;
                int port = _ctrl.Port;
                bool useHTTPAuthorization = _ctrl.UseHTTPAuthorization;
                bool useXMLAuthorization = _ctrl.UseXMLAuthorization;
                string username = _ctrl.Username;
                string password = _ctrl.Password;
                bool useSSL = _ctrl.UseSSL;
                string additionalWebSpaceDir = _ctrl.AdditionalWebSpaceDir;
                bool allowAllHosts = _ctrl.AllowAllHosts;
                string limitedHostList = _ctrl.LimitedHostList;
                bool closeSocketWhenWindowsSessionIsLocked = _ctrl.CloseSocketWhenWindowsSessionIsLocked;
                string certPath = _ctrl.CertPath;
                string certPass = _ctrl.CertPass;
                bool httpEnabled = _ctrl.HTTPEnabled;
                bool xmlEnabled = _ctrl.XMLEnabled;
                bool showMethodInformation = _ctrl.ShowMethodInformationPage;
                if (!machineDependend)
                {
                    // In shared mode, values are stored as text; bools become "True" or "False",
                    // which the load path parses again.
                    SetProperty("Enable", enable.ToString());
                    SetProperty("Port", port.ToString());

                    SetProperty("UseBasicAuthorization", useHTTPAuthorization.ToString());
                    SetProperty("UseXMLAuthorization", useXMLAuthorization.ToString());

                    SetProperty("Username", username);
                    // Password and certPass are written as entered here, while the local branch
                    // encrypts them first.
                    SetProperty("Password", password);

                    SetProperty("IsSSL", useSSL.ToString());
                    // Host-name suffix keys match the ones read in GenerateUserControl, so each
                    // machine saves only its own entry.
                    SetProperty("AdditionalWebSpaceDir_" + SmartRCLicense.getLocalIPHostEntry().HostName, additionalWebSpaceDir);

                    SetProperty("allowAllHosts_" + SmartRCLicense.getLocalIPHostEntry().HostName, allowAllHosts.ToString());
                    SetProperty("hostlist_" + SmartRCLicense.getLocalIPHostEntry().HostName, limitedHostList);

                    // Win Lock        
                    SetProperty("CloseSocketOnWinLock", closeSocketWhenWindowsSessionIsLocked.ToString());

                    // https keys
                    SetProperty("certPath", certPath);
                    SetProperty("certPass", certPass);

                    SetProperty("HTTPEnabled", httpEnabled.ToString());
                    SetProperty("XMLEnabled", xmlEnabled.ToString());

                    SetProperty("ShowMethodInformation", showMethodInformation.ToString());
                }
                else
                {
                    // localSettings is non-null in this branch, either loaded or newly created
                    // above.
                    localSettings.Enable = enable;
                    localSettings.Port = port;

                    localSettings.UseBasicAuthorization = useHTTPAuthorization;
                    localSettings.UseXMLAuthorization = useXMLAuthorization;

                    localSettings.Username = username;
                    // Wrapped as a secure string and then encrypted, the reverse of the
                    // decrypt-and-unwrap step in GenerateUserControl.
                    localSettings.Password = SecureThings.EncryptString(SecureThings.ToSecureString(password));

                    localSettings.IsSSL = useSSL;
                    localSettings.AdditionalWebSpaceDir = additionalWebSpaceDir;

                    localSettings.AllowAllHosts = allowAllHosts;
                    localSettings.Hostlist = limitedHostList;

                    // Win Lock
                    localSettings.CloseSocketOnWinLock = closeSocketWhenWindowsSessionIsLocked;

                    // https keys
                    localSettings.CertPath = certPath;
                    localSettings.CertPass = SecureThings.EncryptString(SecureThings.ToSecureString(certPass));

                    localSettings.HTTPEnabled = httpEnabled;
                    localSettings.XMLEnabled = xmlEnabled;

                    localSettings.ShowMethodInformation = showMethodInformation;
                }

                // In shared mode, an existing file is saved with MachineDependent set to false,
                // and its other fields keep their earlier values.
                if (localSettings != null)
                {
                    localSettings.MachineDependent = machineDependend;

                    LocalSettings.LocalSettings.SaveLocalSettings(localSettings);
                }

                // The notification sound lives in application settings and is saved in both modes.
                Settings.Default.NotificationSound = _ctrl.NotificationSound;
                Settings.Default.Save();

                // Listeners get the plain-text password and certificate password, with the same
                // values in both modes.
                _communicationObject.SendUpdateEvent(new SmartRCConfigUpdateEventArgs(enable, port, useSSL, httpEnabled, showMethodInformation, xmlEnabled, useHTTPAuthorization, useXMLAuthorization, username, password, additionalWebSpaceDir, allowAllHosts, limitedHostList, closeSocketWhenWindowsSessionIsLocked, certPath, certPass));
            }

            // Runs even in machine-dependent mode and when _ctrl is null, so the shared properties
            // are saved on every call.
            SaveProperties(true);

            return true;
        }
    }
}
