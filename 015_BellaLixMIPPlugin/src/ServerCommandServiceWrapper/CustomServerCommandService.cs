/*
 * Gives the plugin access to the server command service for reading, writing and clearing global
 * custom-setting XML. Fresh clients are built from the master site's cached login settings over a
 * basic or NTLM connection, and each operation logs in for a token before calling the service.
 * Read and write first try CustomSettingsReaderWriter and fall back to such a client only when
 * that yields null or false. Instances instead keeps one shared client and rebuilds it when it
 * looks unusable.
 */
using System;
using System.ServiceModel;
using System.Xml;
using System.Windows.Forms;

using VideoOS.Platform.Login;
using VideoOS.Platform;
using SELRANO.MIPPlugin.ServerCommandWrapper.Basic;
using SELRANO.MIPPlugin.ServerCommandWrapper.Ntlm;

namespace BellaLix.MIPPlugin.ServerCommandServiceWrapper
{
    public class CustomServerCommandService
    {
        /// <summary>
        /// Shared client behind Instances. It is created lazily and replaced when its state is
        /// unusable or it fails the login probe.
        /// </summary>
        private static ServerCommandService.ServerCommandServiceClient _ServerCommandService;
        public static ServerCommandService.ServerCommandServiceClient Instances
        {
            get
            {

                if (_ServerCommandService == null)
                {
                    _ServerCommandService = getServerCommandServiceClient();
                }
                // Any state other than Opened, Opening or Created means the channel cannot be
                // reused, so it is aborted and rebuilt.
                if ((!_ServerCommandService.State.Equals(CommunicationState.Opened))
                    && (!_ServerCommandService.State.Equals(CommunicationState.Opening))
                    && (!_ServerCommandService.State.Equals(CommunicationState.Created)))
                {
                    try
                    {
                        _ServerCommandService.Abort();
                    }
                    catch (Exception ex) 
                    { 
                        // Just try to abort;
                    }
                    _ServerCommandService = getServerCommandServiceClient();
                }

                try
                {
                    // Probe call whose value is unused. A throw means the channel is unusable even
                    // though its state looked fine, so it is replaced.
                    var li = _ServerCommandService.Login(Guid.Empty, "");
                }
                catch (Exception ex) 
                {
                    try
                    {
                        _ServerCommandService.Abort();
                    }
                    catch (Exception ex2)
                    { 
                        // Just try to abort;
                    }
                    _ServerCommandService = getServerCommandServiceClient();
                }
                
                return _ServerCommandService;
            }
        }

        /// <summary>
        /// IsBasicUser picks the connection type. Either way the connection logs in, loads
        /// configuration with the token and hands back its Server client. A failure in these steps
        /// throws to the caller.
        /// </summary>
        private static ServerCommandService.ServerCommandServiceClient getServerCommandServiceClient()
        {
            ServerCommandService.ServerCommandServiceClient server = null;

            LoginSettings loginSettings = LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite);

            if (loginSettings.IsBasicUser)
            {
                BasicConnection basicConnection = new BasicConnection(loginSettings, EnvironmentManager.Instance.MasterSite.ServerId);
                string m_clientId = basicConnection.Login(false).Token;

                basicConnection.GetConfiguration(m_clientId);

                server = basicConnection.Server;
            }
            else
            {
                NtlmConnection ntlmConnection = new NtlmConnection(loginSettings, EnvironmentManager.Instance.MasterSite.ServerId);
               string m_clientId = ntlmConnection.Login(false).Token;

                ntlmConnection.GetConfiguration(m_clientId);

                server = ntlmConnection.Server;
            }

            return server;
        }

        /// <summary>
        /// Returns the root element of the stored XML. The result is null if both the reflection
        /// path and the fallback fail.
        /// </summary>
        public static XmlNode ReadCustomSettingsData(Guid smartConfigID)
        {
            try
            {
                var xmlnode = BellaLix.MIPPlugin.ExtendedCommandService.CustomSettingsReaderWriter.readSettings(smartConfigID);
                if (xmlnode != null)
                {
                    return xmlnode;
                }
            }
            catch (Exception ex)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("EX using reflected Method: " + ex.Message, false, true);
            }
            XmlNode customSettingsXmlNode = null;
            try
            {
                var scs = getServerCommandServiceClient();
                lock (scs)
                {
                    string m_ClientId = scs.Login(Guid.Empty, "").Token;
                    var customSettings = scs.GetCustomSettingDataGlobal(m_ClientId, smartConfigID);

                    XmlDocument settingsDocument = new XmlDocument();
                    // The fallback returns the XML as a string, so it is parsed into a new
                    // document. Malformed XML throws and is logged.
                    var settingsxmlstring = customSettings.CustomSettingData.CustomSettingDataXml;
                    settingsDocument.LoadXml(settingsxmlstring);
                    customSettingsXmlNode = settingsDocument.DocumentElement;
                }
                // An exception above skips this Close.
                scs.Close();
            }
            catch (Exception ex)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("EX reading License: " + ex.Message, false, true);
            }

            return customSettingsXmlNode;
        }

        /// <summary>
        /// The fallback runs only when the reflection path returned false or threw. Fallback errors
        /// are swallowed, so the caller gets no failure signal.
        /// </summary>
        public static void WriteCustomSettingsData(Guid configId, XmlNode xmlNode)
        {
            bool ok = false;
            try
            {
                ok = BellaLix.MIPPlugin.ExtendedCommandService.CustomSettingsReaderWriter.writeSettings(configId, xmlNode);
            }
            catch (Exception ex)
            {
                BellaLix.MIPPlugin.SmartRC.Logging.Logging.getLoggingInstance().printOut("EX using reflected : " + ex.Message, false, true);
            }
            if(!ok)
            {
                try
                {
                    var scs = getServerCommandServiceClient();
                    lock (scs)
                    {
                        string m_ClientId = scs.Login(Guid.Empty, "").Token;
                        XmlDocument settingsDocument = new XmlDocument();

                        ServerCommandService.CustomSettingInternalData customSettingData = new ServerCommandService.CustomSettingInternalData();
                        // The service takes the node's OuterXml string, not the node itself.
                        customSettingData.CustomSettingDataXml = xmlNode.OuterXml;

                        scs.SetCustomSettingDataGlobal(m_ClientId, configId, customSettingData, true);
                    }
                    scs.Close();
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Overwrites the setting with an empty cleared element. There is no catch, so login or
        /// service errors reach the caller and Close is skipped.
        /// </summary>
        public static void CleanUPCustomSettingsData(Guid configId)
        {
            var scs = getServerCommandServiceClient();
            {
                lock (scs)
                {
                    string m_ClientId = scs.Login(Guid.Empty, "").Token;
                    var imgSetup = new ServerCommandService.CustomSettingInternalData();

                    imgSetup.CustomSettingDataXml = "<cleared></cleared>";
                    scs.SetCustomSettingDataGlobal(m_ClientId, configId, imgSetup, true);
                }
            }
            scs.Close();
        }
    }
}
