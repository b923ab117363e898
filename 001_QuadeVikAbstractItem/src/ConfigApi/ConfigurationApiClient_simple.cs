/*
 * Reads and toggles rule and alarm-definition items on the management server's configuration
 * service through a WCF proxy. The Instance property lazily creates one shared object, and on
 * every access it gives that object a new proxy for the master site. CreateClient chooses an OAuth
 * channel or a Windows/basic credential channel from the cached login settings. The rule and
 * alarm-definition lists are cached in fields, reloaded when they are empty or when a reload is
 * forced, and sorted by name. The two status setters fetch each item again by id, set its enabled
 * flag, write it back and log the result. When AbstractItemDeviceDefinition.doLog is set, they
 * also write an audit entry naming the user, resolved from a SID or a basic-user id.
 */
using QuadeVik.AbstractItem.Logging;
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text;
using VideoOS.ConfigurationAPI;
using VideoOS.Platform;
using VideoOS.Platform.Login;
using VideoOS.Platform.Util;
using static QuadeVik.AbstractItem.LogMessageHandler;

namespace QuadeVik.AbstractItem.ConfigApi
{
    public class ConfigurationApiClient_simple
    {
        private IConfigurationService configClient;
        /// <summary>
        /// Shared instance, created on the first Instance access and never reset afterwards.
        /// </summary>
        private static ConfigurationApiClient_simple conifgAPiClient;

        public static ConfigurationApiClient_simple Instance
        {
            get
            {
                if (conifgAPiClient == null)
                {
                    conifgAPiClient = new ConfigurationApiClient_simple();
                }
                // Runs on every access, not just the first, so each caller gets a freshly built
                // proxy with the master site's login settings as they are at that moment, and the
                // previous proxy is replaced.
                conifgAPiClient.configClient = CreateClient(EnvironmentManager.Instance.MasterSite.ServerId);
                return conifgAPiClient;
            }
        }

        /// <summary>
        /// Private so that only Instance can create the object; configClient stays null until
        /// Instance assigns it.
        /// </summary>
        private ConfigurationApiClient_simple()
        {
        }
        /// <summary>
        /// Rule cache returned directly to callers. A reload clears this same list object and
        /// refills it before the sorted copy replaces the field, so a list handed out earlier ends
        /// up holding the new items unsorted.
        /// </summary>
        List<RuleBaseConfigItem> ruleBaseConfigItems = new List<RuleBaseConfigItem>();
        /// <summary>
        /// While this flag is set, getAllRules skips loading and returns whatever the cache holds
        /// at that moment.
        /// </summary>
        private bool isLoadingRules = false;
        /// <summary>
        /// Get the BaseConfigItems for the Management Client
        /// </summary>
        public List<RuleBaseConfigItem> getAllRules(bool forceUpdate)
        {
            
            if(!isLoadingRules)
            {
                isLoadingRules = true;//Quick Hack against concurrency
                try
                {
                // Loads when the cache is empty or forceUpdate is true, so the first call always
                // loads. If the server has no rules, Count stays 0 and every later call queries
                // the server again.
                if (ruleBaseConfigItems.Count == 0 | forceUpdate)
                {
                    // Produces the path "/RuleFolder", whose children are the rule items.
                    string path = string.Format("/{0}", "RuleFolder");

                    ConfigurationItem[] configurationItems = configClient.GetChildItems(path);
                    ruleBaseConfigItems.Clear();
                    foreach (ConfigurationItem ci in configurationItems)
                    {
                        try
                        {
                            // A rule whose RuleBaseConfigItem constructor throws is skipped
                            // without logging, so the cache can hold fewer entries than the server
                            // returned.
                            ruleBaseConfigItems.Add(new RuleBaseConfigItem(ci));
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // OrderBy creates a new list, so the field now points to a different object
                    // than the one filled above.
                    ruleBaseConfigItems = ruleBaseConfigItems.OrderBy(x => x.Name).ToList();
                }
                }
                finally
                {
                    // Runs even when GetChildItems throws, so the next call tries the load again;
                    // the exception itself still reaches the caller.
                    isLoadingRules = false;
                }
            }
            return ruleBaseConfigItems;
        }

        public ConfigurationItem getRuleItem(Guid id)
        {
            // Items are addressed by the path "Rule[<id>]", with the Guid in its default
            // hyphenated form.
            return configClient.GetItem("Rule[" + id.ToString() + "]");
        }
        /// <summary>
        /// Handles each item independently: a failure on one item is logged and the loop moves on
        /// to the next. The item's RuleConfigurationitem is overwritten with a fresh copy from the
        /// server, so the write starts from the server's current state.
        /// </summary>
        internal void SetRuleItemStatus(List<RuleBaseConfigItem> ruleBaseConfigItems, bool enabled, bool doLog, string user, VideoOS.Platform.Item abstractItem)
        {
            foreach (RuleBaseConfigItem item in ruleBaseConfigItems)
            {
                try
                {
                    item.RuleConfigurationitem = configClient.GetItem("Rule[" + item.RuleId.ToString() + "]");
                    if (item.RuleConfigurationitem != null)
                    {
                        var ep = item.RuleConfigurationitem.EnableProperty;
                        ep.Enabled = enabled;
                        // Assigns the changed enable property back onto the item before SetItem
                        // sends the whole item to the server.
                        item.RuleConfigurationitem.EnableProperty = ep;
                        ValidateResult result = configClient.SetItem(item.RuleConfigurationitem);
                        // Success is judged only by ErrorResults being null; ValidatedOk is only
                        // written to the log.
                        if (result.ErrorResults == null)
                        {
                            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Rule " + item.Name + " set to enabled: " + enabled.ToString() + " validation " + result.ValidatedOk.ToString() + " - Rule setted to " + enabled.ToString(), false);
                            // The audit entry depends on the static
                            // AbstractItemDeviceDefinition.doLog flag, not on the doLog parameter.
                            if (AbstractItemDeviceDefinition.doLog)
                            {
                                string resolveduser = user;
                                bool resolveSuccessful = false;
                                try
                                {
                                    // Treats user as a Windows SID first. A valid SID that is not
                                    // an account SID returns an empty string and still counts as
                                    // resolved, so the audit then shows an empty user.
                                    resolveduser = GetUsernameFromSID(user);
                                    resolveSuccessful = true;
                                }
                                catch (Exception)
                                {
                                    resolveduser = user;
                                }
                                if (!resolveSuccessful)
                                {
                                    try
                                    {
                                        // Fallback when the SID parse or translation throws: user
                                        // is taken as a basic-user id, and that item's display
                                        // name is used. If this also throws, the raw user string
                                        // is kept.
                                        resolveduser = configClient.GetItem("BasicUser[" + user + "]").DisplayName;
                                    }
                                    catch (Exception)
                                    {
                                        resolveduser = user;
                                    }
                                }

                                Dictionary<string, string> textInfo = new Dictionary<string, string>();
                                textInfo["user"] = resolveduser;
                                textInfo["rule"] = item.Name;
                                // The audit records the state as "ON" when enabling and "OFF" when
                                // disabling.
                                string state = "ON";
                                if (!enabled)
                                {
                                    state = "OFF";
                                }
                                textInfo["state"] = state;

                                LogMessageHandler.LogAuditRule(abstractItem, textInfo, "Granted");
                            }

                        }
                        else
                        {
                            // Only the first error result is logged; ?. avoids an exception when
                            // the error array is empty.
                            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Rule " + item.Name + " failed to set to enabled: " + enabled.ToString() + " Error Result: " + result.ErrorResults.FirstOrDefault()?.ToString() + " Please check the Rule in the Management Client if there are any issues in the configuration!", false);
                        }
                    }
                    else
                    {
                        Logging.Logging.getLoggingInstance().printOut("Rule could not be found in configuration: " + item.RuleId.ToString(), false);
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything thrown for this item, including from SetItem, user lookup
                    // or the audit call, and logs only the message.
                    Logging.Logging.getLoggingInstance().printOut("Setting Rule: " + item.RuleId.ToString() + " failed: " + ex.Message, false);
                }
            }
        }
        public ConfigurationItem getAlarmDefinitionItem(Guid id)
        {
            return configClient.GetItem("AlarmDefinition[" + id.ToString() + "]");
        }
        /// <summary>
        /// Alarm-definition cache; it follows the same reload, sort and flag rules as the rule
        /// cache.
        /// </summary>
        List<AlarmDefintionBaseConfigItem> alarmDefinitionBaseConfigItems = new List<AlarmDefintionBaseConfigItem>();
        private bool isLoadingAlarmDefinitions;

        /// <summary>
        /// Get the BaseConfigItems for the Management Client
        /// </summary>
        public List<AlarmDefintionBaseConfigItem> getAllAlarmDefinitions(bool forceUpdate)
        {

            if (!isLoadingAlarmDefinitions)
            {
                isLoadingAlarmDefinitions = true;//Quick Hack against concurrency
                try
                {
                // Same loading condition as for rules: the cache loads when it is empty or when a
                // reload is forced.
                if (alarmDefinitionBaseConfigItems.Count == 0 | forceUpdate)
                {
                    string path = string.Format("/{0}", "AlarmDefinitionFolder");

                    ConfigurationItem[] configurationItems = configClient.GetChildItems(path);
                    alarmDefinitionBaseConfigItems.Clear();
                    foreach (ConfigurationItem ci in configurationItems)
                    {
                        // Unlike the rule loader, a constructor exception here is not caught. It
                        // leaves the method after the list was cleared, so the cache keeps only
                        // the items added so far, unsorted, and finally still clears the flag.
                        alarmDefinitionBaseConfigItems.Add(new AlarmDefintionBaseConfigItem(ci));
                    }
                    alarmDefinitionBaseConfigItems = alarmDefinitionBaseConfigItems.OrderBy(x => x.Name).ToList();
                }
                }
                finally
                {
                    isLoadingAlarmDefinitions = false;
                }
            }
            return alarmDefinitionBaseConfigItems;
        }
        /// <summary>
        /// Mirrors SetRuleItemStatus, using "AlarmDefinition[&lt;id&gt;]" paths and the "alarmdef"
        /// audit key, and adds one retry for a category error.
        /// </summary>
        internal void SetAlarmDefinitionItemStatus(List<AlarmDefintionBaseConfigItem> alarmDefinitionBaseConfigItems, bool enabled, bool doLog, string user, VideoOS.Platform.Item abstractItem)
        {
            foreach (AlarmDefintionBaseConfigItem item in alarmDefinitionBaseConfigItems)
            {
                try
                {
                    item.AlarmDefintionConfigurationItem = configClient.GetItem("AlarmDefinition[" + item.AlarmDefinitionId.ToString() + "]");
                    if (item.AlarmDefintionConfigurationItem != null)
                    {

                        var ep = item.AlarmDefintionConfigurationItem.EnableProperty;
                        ep.Enabled = enabled;
                        item.AlarmDefintionConfigurationItem.EnableProperty = ep;
                        ValidateResult result = configClient.SetItem(item.AlarmDefintionConfigurationItem);
                        if (result.ErrorResults == null)
                        {
                            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Alarm Definition " + item.Name + " set to enabled: " + enabled.ToString() + " validation " + result.ValidatedOk.ToString() + " - Alarm Definition setted to " + enabled.ToString(), false);
                            if (AbstractItemDeviceDefinition.doLog)
                            {
                                string resolveduser = user;
                                bool resolveSuccessful = false;
                                try
                                {
                                    resolveduser = GetUsernameFromSID(user);
                                    resolveSuccessful = true;
                                }
                                catch (Exception)
                                {
                                    resolveduser = user;
                                }
                                if (!resolveSuccessful)
                                {
                                    try
                                    {
                                        resolveduser = configClient.GetItem("BasicUser[" + user + "]").DisplayName;
                                    }
                                    catch (Exception)
                                    {
                                        resolveduser = user;
                                    }
                                }

                                Dictionary<string, string> textInfo = new Dictionary<string, string>();
                                textInfo["user"] = resolveduser;
                                textInfo["alarmdef"] = item.Name;
                                string state = "ON";
                                if (!enabled)
                                {
                                    state = "OFF";
                                }
                                textInfo["state"] = state;

                                LogMessageHandler.LogAuditAlarmDefintion(abstractItem, textInfo, "Granted");
                            }

                        }
                        else
                        {
                            // Retry path: when the first error names the "Category" property, the
                            // category value (key matched case-insensitively) is set to
                            // Guid.Empty's string and the item is saved again. If ErrorResults is
                            // empty, indexing it throws, and the outer catch logs that.
                            if (result.ErrorResults[0].ErrorProperty == "Category")
                            {
                                foreach (Property property in item.AlarmDefintionConfigurationItem.Properties)
                                {
                                    if (property.Key.ToLower().Equals("category"))
                                    {
                                        property.Value = Guid.Empty.ToString();
                                        break;
                                    }
                                }
                                // The retry result is only logged on success. No audit entry is
                                // written on this path.
                                ValidateResult result2 = configClient.SetItem(item.AlarmDefintionConfigurationItem);
                                if (result2.ErrorResults == null)
                                {
                                    // This message reports ValidatedOk from the first attempt, not
                                    // from the retry.
                                    QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Attention fixed an issue in Category for Alarm Definition " + item.Name + " set to enabled: " + enabled.ToString() + " validation " + result.ValidatedOk.ToString() + " - Alarm Definition setted to " + enabled.ToString(), false);
                                }
                            }
                            // Runs whether or not the retry succeeded, so a fixed category is
                            // still followed by the failure message.
                            QuadeVik.AbstractItem.Logging.Logging.getLoggingInstance().printOut("Alarm Definition " + item.Name + " failed to set to enabled: " + enabled.ToString() + " Error Result: " + result.ErrorResults.FirstOrDefault()?.ToString() + " Please check the Alarm Definition in the Management Client if there are any issues in the configuration!", false);
                        }
                    }
                    else
                    {
                        Logging.Logging.getLoggingInstance().printOut("Alarm Definition could not be found in configuration: " + item.AlarmDefinitionId.ToString(), false);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Logging.getLoggingInstance().printOut("Setting Alarm Definition: " + item.AlarmDefinitionId.ToString() + " failed: " + ex.Message, false);
                }
            }
        }


        /// <summary>
        /// The SecurityIdentifier constructor throws on a string that is not a SID, and Translate
        /// throws when the account cannot be mapped; the callers rely on either exception to try
        /// the basic-user fallback. A mapped account comes back as "DOMAIN\name".
        /// </summary>
        private static string GetUsernameFromSID(string sid)
        {
            var sidObject = new SecurityIdentifier(sid);
            if(sidObject.IsAccountSid())
            {
                return sidObject.Translate(typeof(NTAccount)).Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Login settings are looked up for the master site, and serverId supplies only the host
        /// and port. The method requires that the master site's settings are already cached.
        /// </summary>
        private static IConfigurationService CreateClient(ServerId serverId)
        {
            var loginSettings = LoginSettingsCache.GetLoginSettings(EnvironmentManager.Instance.MasterSite);
            if (loginSettings.IsOAuthConnection)
            {
                return CreateOAuthClientProxy(serverId.ServerHostname, serverId.Serverport, loginSettings);
            }

            return CreateClientProxy(serverId.ServerHostname, serverId.Serverport, loginSettings);
        }

        private static IConfigurationService CreateOAuthClientProxy(string address, int serverPort, LoginSettings loginSettings)
        {
            // The helper builds the service URL from the host and port.
            Uri serviceUri = ConfigApiServiceOAuthHelper.CalculateServiceUrl(address, serverPort);

            // Passes true only when the port is 443, so the helper can pick a binding for that
            // case.
            Binding binding = ConfigApiServiceOAuthHelper.GetOAuthBinding(serverPort == 443);

            string spn = SpnFactory.GetSpn(serviceUri);
            EndpointAddress endpointAddress = new EndpointAddress(serviceUri,
                EndpointIdentity.CreateSpnIdentity(spn));
            var oauthChannelFactory = new ChannelFactory<IConfigurationService>(binding, endpointAddress);
            // The identity token is read once, here, so this proxy keeps the token that was
            // current when it was created.
            oauthChannelFactory.Endpoint.EndpointBehaviors.Add(new AddTokenBehavior(loginSettings.IdentityTokenCache.Token));
            ConfigApiServiceOAuthHelper.ConfigureEndpoint(oauthChannelFactory.Endpoint);
            return oauthChannelFactory.CreateChannel();
        }

        public static IConfigurationService CreateClientProxy(string serverAddress, int serverport, LoginSettings loginSettings)
        {
            // With port 0 the port is left out: ("srv", 0) gives "srv", and ("srv", 8080) gives
            // "srv:8080". This value is used only when loginSettings is null.
            string serverPortString = serverport == 0 ? serverAddress : serverAddress + ":" + serverport;
            bool isBasic = loginSettings != null && loginSettings.IsBasicUser;
            string url = serverPortString;
            string uriString = loginSettings != null ? new UriBuilder(loginSettings.UriCorporate).Uri + "ManagementServer/ConfigurationApiService.svc" : $"http://{url}/Config";

            ChannelFactory<IConfigurationService> channelFactory = null;



            var endpoint = new UriBuilder(uriString).Uri;
            // isCorporate is always passed as true, so a basic-user binding here always uses
            // transport security.
            var binding = GetBinding(isBasic, true);
            var spn = SpnFactory.GetSpn(endpoint);
            var endpointAddress = new EndpointAddress(endpoint, EndpointIdentity.CreateSpnIdentity(spn));
            channelFactory = new ChannelFactory<IConfigurationService>(binding, endpointAddress);

            // A ClientTokenHelper for the server address is attached to every channel through
            // TokenServiceBehavior.
            ClientTokenHelper clientTokenHelper = new ClientTokenHelper(serverAddress);
            channelFactory.Endpoint.Behaviors.Add(new TokenServiceBehavior(clientTokenHelper));

            if (loginSettings != null)
            {
                if (isBasic)
                {
                    // Basic users are sent with a "[BASIC]\" prefix, e.g. "[BASIC]\name", together
                    // with the password from the cached credential.
                    channelFactory.Credentials.UserName.UserName = "[BASIC]\\" + loginSettings.NetworkCredential.UserName;
                    channelFactory.Credentials.UserName.Password = loginSettings.NetworkCredential.Password;
                    // The server certificate is checked by chain trust.
                    channelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication
                    {
                        CertificateValidationMode = X509CertificateValidationMode.ChainTrust
                    };
                }
                else
                {
                    // Windows users pass their cached network credential as the Windows client
                    // credential instead.
                    channelFactory.Credentials.Windows.ClientCredential.UserName = loginSettings.NetworkCredential.UserName;
                    channelFactory.Credentials.Windows.ClientCredential.Password = loginSettings.NetworkCredential.Password;
                }
            }
            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Non-basic users get a WSHttpBinding with Windows message security and 2-minute send and
        /// receive timeouts. Basic users get a BasicHttpBinding with UTF-8 text encoding, and its
        /// security depends on isCorporate. Both use the maximum message and buffer sizes.
        /// </summary>
        internal static System.ServiceModel.Channels.Binding GetBinding(bool IsBasic, bool isCorporate)
        {
            if (IsBasic == false)
            {
                var binding = new WSHttpBinding();
                binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                // 2147483647 is Int32.MaxValue, the largest size these properties accept.
                binding.MaxReceivedMessageSize = 2147483647;
                binding.MaxBufferPoolSize = 2147483647;
                binding.SendTimeout = new TimeSpan(0, 2, 0);
                binding.ReceiveTimeout = new TimeSpan(0, 2, 0);
                // Replaces the whole quota object, so the string-length quota set a few lines
                // above is superseded; Max already includes the largest value.
                binding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                return binding;
            }
            else
            {
                var binding = new BasicHttpBinding();
                binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                binding.MaxReceivedMessageSize = 2147483647;
                binding.MaxBufferSize = Int32.MaxValue;
                binding.MaxBufferPoolSize = 2147483647;
                binding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                binding.MessageEncoding = WSMessageEncoding.Text;
                binding.TextEncoding = Encoding.UTF8;
                binding.UseDefaultWebProxy = true;
                binding.AllowCookies = false;
                binding.Namespace = "VideoOS.ConfigurationAPI";
                // Corporate connections use HTTPS transport with HTTP Basic credentials; otherwise
                // the binding has no security at all.
                if (isCorporate)
                {
                    binding.Security.Mode = BasicHttpSecurityMode.Transport;
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
                }
                else
                {
                    binding.Security.Mode = BasicHttpSecurityMode.None;
                }
                return binding;
            }
        }
    }
}
