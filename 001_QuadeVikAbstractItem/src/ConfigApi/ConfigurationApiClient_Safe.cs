/*
 * Keeps one shared Configuration API channel and uses it to read rules and alarm definitions from
 * the master site and to switch them on or off. Instance builds the singleton once. Every public
 * call goes through CallWithClient, which first runs EnsureClientIsAlive to replace a channel that
 * is faulted, closed or older than 25 minutes, then runs the delegate while holding
 * clientCallLock. Rule and alarm definition lists are cached in fields and reloaded when they are
 * empty or when forceUpdate is set. Enable changes fetch each item fresh, set its EnableProperty,
 * write it back and can add an audit entry that names the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Xml;
using VideoOS.ConfigurationAPI;
using VideoOS.Platform.Util;
using VideoOS.Platform;
using VideoOS.Platform.Login;
using QuadeVik.AbstractItem.Logging;

namespace QuadeVik.AbstractItem.ConfigApi
{
    /// <summary>
    /// Reached only through Instance, since the constructor is private, so the process shares one
    /// channel and one pair of caches.
    /// </summary>
    public class ConfigurationApiClient_Safe
    {
        /// <summary>
        /// Current channel. CreateOrResetClient replaces it under syncLock, and EnsureClientIsAlive
        /// sets it to null when it must be rebuilt.
        /// </summary>
        IConfigurationService configClient;
        /// <summary>
        /// Static, so the same monitor guards singleton creation in Instance and every swap of
        /// configClient and lastClientCreation.
        /// </summary>
        static readonly object syncLock = new object();
        static ConfigurationApiClient_Safe conifgAPiClient = null;
        /// <summary>
        /// Set while a reload of the matching cache runs, so a call that arrives during a reload
        /// returns the current list without starting a second fetch.
        /// </summary>
        bool isLoadingRules = false;
        bool isLoadingAlarmDefinitions = false;

        /// <summary>
        /// Double-checked: the outer null test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from building two clients.
        /// </summary>
        public static ConfigurationApiClient_Safe Instance
        {
            get
            {
                if (conifgAPiClient == null)
                {
                    lock (syncLock)
                    {
                        if (conifgAPiClient == null)
                        {
                            ConfigurationApiClient_Safe newInstance = new ConfigurationApiClient_Safe();
                            // The channel is built before the field is assigned, so an exception
                            // here leaves conifgAPiClient null and the next access tries again.
                            newInstance.CreateOrResetClient();
                            conifgAPiClient = newInstance;
                        }
                    }
                }
                return conifgAPiClient;
            }
        }

        private ConfigurationApiClient_Safe() { }

        /// <summary>
        /// A reload clears the existing list object in place, fills it, then points the field at a
        /// sorted copy, so a list handed out earlier ends up holding the new items in fetch order.
        /// </summary>
        List<RuleBaseConfigItem> ruleBaseConfigItems = new List<RuleBaseConfigItem>();
        List<AlarmDefintionBaseConfigItem> alarmDefinitionBaseConfigItems = new List<AlarmDefintionBaseConfigItem>();

        /// <summary>
        /// Serialises the delegates run by CallWithClient so that only one uses the channel at a
        /// time. This is separate from syncLock, which guards only the swap of the channel.
        /// </summary>
        private readonly object clientCallLock = new object();
        /// <summary>
        /// MinValue until the first build. With clientLifetime it decides when a healthy channel is
        /// retired: a channel built at minute 0 is replaced on the first call after minute 25.
        /// </summary>
        private DateTime lastClientCreation = DateTime.MinValue;
        private readonly TimeSpan clientLifetime = TimeSpan.FromMinutes(25);
        /// <summary>
        /// How long CallWithClient waits for clientCallLock before it logs and goes ahead without
        /// the lock.
        /// </summary>
        private readonly TimeSpan LockTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Decides under syncLock whether the channel must be rebuilt, but closes the old channel
        /// and builds the new one outside that lock, so a slow close or a slow login lookup does
        /// not hold syncLock.
        /// </summary>
        private void EnsureClientIsAlive()
        {
            bool shouldCreateNewClient = false;
            ICommunicationObject oldClient = null;
            lock (syncLock)
            {
                ICommunicationObject comObject = configClient as ICommunicationObject;
                // A client that does not implement ICommunicationObject cannot have its state
                // checked, so it is treated as unusable and rebuilt.
                if (configClient == null || comObject == null ||
                    comObject.State == CommunicationState.Faulted ||
                    comObject.State == CommunicationState.Closed)
                {
                    oldClient = comObject;
                    configClient = null;
                    shouldCreateNewClient = true;
                }

                // Only checked when the channel is otherwise usable. Age alone triggers a rebuild,
                // which builds the channel from the login settings cached at that moment.
                if (!shouldCreateNewClient && DateTime.UtcNow - lastClientCreation > clientLifetime)
                {
                    Logging.Logging.getLoggingInstance().printOut($"Refreshing token after {clientLifetime.TotalMinutes} minutes elapsed...");
                    oldClient = comObject;
                    configClient = null;
                    shouldCreateNewClient = true;
                }
            }

            // oldClient is null when the field was already null, so there is nothing to close in
            // that case.
            if (oldClient != null)
            {
                TryCloseClient(oldClient);
            }

            if (shouldCreateNewClient)
            {
                CreateOrResetClient();
            }
        }

        /// <summary>
        /// Close shuts the channel down gracefully and can throw on a faulted channel. Abort in the
        /// catch tears it down at once, so the close failure does not reach the caller.
        /// </summary>
        private void TryCloseClient(ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
                return;

            try
            {
                if (communicationObject.State != CommunicationState.Closed)
                    communicationObject.Close();
            }
            catch
            {
                communicationObject.Abort();
            }
        }

        /// <summary>
        /// Chooses the OAuth proxy or the classic proxy from the master site's cached login
        /// settings, both aimed at the master site's host and port. The proxy is built before the
        /// lock, so only the field swap and the timestamp are held under syncLock. The retry paths
        /// in the list loaders call this while already holding syncLock, which works because
        /// Monitor locks are re-entrant for the same thread.
        /// </summary>
        private void CreateOrResetClient()
        {
            EnvironmentManager instance = EnvironmentManager.Instance;
            var loginSettings = LoginSettingsCache.GetLoginSettings(instance.MasterSite);
            IConfigurationService newClient;

            if (loginSettings.IsOAuthConnection == true)
            {
                newClient = CreateOAuthClientProxy(instance.MasterSite.ServerId.ServerHostname, instance.MasterSite.ServerId.Serverport, loginSettings);
            }
            else
            {
                newClient = CreateClientProxy(instance.MasterSite.ServerId.ServerHostname, instance.MasterSite.ServerId.Serverport, loginSettings);
            }

            lock (syncLock)
            {
                configClient = newClient;
                lastClientCreation = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Entry point for calls that return a result. The liveness check runs before the lock. If
        /// the lock is not obtained within LockTimeout, the delegate's method name is logged and
        /// the delegate still runs. The finally block releases only a lock that was actually taken,
        /// since exiting an unheld Monitor throws.
        /// </summary>
        private TResult CallWithClient<TResult>(Func<IConfigurationService, TResult> func)
        {
            EnsureClientIsAlive();
            bool lockTaken = false;
            try
            {
                lockTaken = Monitor.TryEnter(clientCallLock, LockTimeout);
                if (!lockTaken)
                {
                    Logging.Logging.getLoggingInstance().printOut("Timeout acquiring lock for configuration client call: " + func.Method.Name);
                }
                // configClient is read here, after EnsureClientIsAlive. If another thread rebuilds
                // the channel between the two steps, the delegate gets whichever channel is
                // current at this line.
                return func(configClient);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(clientCallLock);
            }
        }

        /// <summary>
        /// Same sequence as the generic overload, for delegates that return nothing.
        /// </summary>
        private void CallWithClient(Action<IConfigurationService> action)
        {
            EnsureClientIsAlive();
            bool lockTaken = false;
            try
            {
                lockTaken = Monitor.TryEnter(clientCallLock, LockTimeout);
                if (!lockTaken)
                {
                    Logging.Logging.getLoggingInstance().printOut("Timeout acquiring lock for configuration client call: " + action.Method.Name);
                }
                action(configClient);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(clientCallLock);
            }
        }

        /// <summary>
        /// Gets all Rules stored on VMS-Server as a List sorted by name
        /// </summary>
        /// <returns></returns>
        public List<RuleBaseConfigItem> getAllRules(bool forceUpdate)
        {
            // Runs inside CallWithClient, so clientCallLock is normally held while the cache is
            // refilled. With forceUpdate false and a non-empty cache, no server call is made. If a
            // reload is already flagged as running, the current list is returned as it is.
            return CallWithClient(client =>
            {
                if (isLoadingRules == false)
                {
                    isLoadingRules = true;
                    try
                    {
                    // Reload condition is an empty cache or an explicit forceUpdate, so a server
                    // with no rules causes a fetch on every call.
                    if (ruleBaseConfigItems.Count() == 0 || forceUpdate == true)
                    {
                        string path = String.Format("/{0}", "RuleFolder");
                        ConfigurationItem[] ruleItems = null;
                        try
                        {
                            ruleItems = client.GetChildItems(path);
                        }
                        catch (CommunicationException)
                        {
                            // On a communication failure the channel is rebuilt and the fetch is
                            // retried once on the new channel. A second failure propagates out of
                            // getAllRules, and the finally block still resets isLoadingRules.
                            lock (syncLock)
                            {
                                CreateOrResetClient();
                                ruleItems = configClient.GetChildItems(path);
                            }
                        }

                        // Cleared only after the fetch has succeeded, so a failed fetch leaves the
                        // previous cache in place.
                        ruleBaseConfigItems.Clear();
                        foreach (ConfigurationItem ruleItem in ruleItems)
                        {
                            // An item that the wrapper's constructor rejects is skipped, so one
                            // malformed rule does not stop the others from loading.
                            try
                            {
                                ruleBaseConfigItems.Add(new RuleBaseConfigItem(ruleItem));
                            }
                            catch
                            { }
                        }
                        // OrderBy is a stable sort, so rules with equal names keep the server's
                        // order. The field now refers to a new list.
                        ruleBaseConfigItems = ruleBaseConfigItems.OrderBy(x => x.Name).ToList();
                    }
                    }
                    finally
                    {
                        isLoadingRules = false;
                    }
                }
                return ruleBaseConfigItems;
            });
        }

        /// <summary>
        /// Looks up one rule by the bracketed path Rule[id], using the default hyphenated Guid
        /// text.
        /// </summary>
        public ConfigurationItem getRuleItem(Guid id)
        {
            return CallWithClient(client => client.GetItem("Rule[" + id.ToString() + "]"));
        }

        /// <summary>
        /// Works on the list passed in, not on the cache. For each rule it re-reads the item by id,
        /// changes only EnableProperty.Enabled and writes the item back with SetItem. Each rule has
        /// its own try, so a failure is logged and the loop moves to the next rule. Auditing
        /// depends on AbstractItemDeviceDefinition.doLog.
        /// </summary>
        internal void SetRuleItemStatus(List<RuleBaseConfigItem> ruleBaseConfigItems, bool enabled, bool doLog, string user, VideoOS.Platform.Item abstractItem)
        {
            CallWithClient(client =>
            {
                foreach (RuleBaseConfigItem ruleBaseConfigItem in ruleBaseConfigItems)
                {
                    try
                    {
                        // Fetching before writing means the write carries the server's current
                        // settings. The fetched item is also stored on the wrapper.
                        ruleBaseConfigItem.RuleConfigurationitem = client.GetItem("Rule[" + ruleBaseConfigItem.RuleId.ToString() + "]");
                        if (ruleBaseConfigItem.RuleConfigurationitem != null)
                        {
                            // The enable property is taken out, modified and assigned back as a
                            // whole before SetItem sends the item.
                            var property = ruleBaseConfigItem.RuleConfigurationitem.EnableProperty;
                            property.Enabled = enabled;

                            ruleBaseConfigItem.RuleConfigurationitem.EnableProperty = property;
                            ValidateResult validateResult_rule = client.SetItem(ruleBaseConfigItem.RuleConfigurationitem);

                            // Only a null ErrorResults counts as success. A non-null value, even
                            // an empty array, goes to the failure branch, where FirstOrDefault
                            // then yields null and the error text is empty.
                            if (validateResult_rule.ErrorResults == null)
                            {
                                Logging.Logging.getLoggingInstance().printOut("Rule " + ruleBaseConfigItem.Name + " set to enabled: " + enabled.ToString() + " validation " + validateResult_rule.ValidatedOk.ToString() + " - Rule setted to " + enabled.ToString());
                                if (AbstractItemDeviceDefinition.doLog)
                                {
                                    string userName = user;
                                    bool success = false;
                                    // The user string is first treated as a Windows SID and
                                    // translated to an account name. If that throws, it is looked
                                    // up as a basic user id, and if that also fails the raw string
                                    // is used. A valid SID that is not an account SID gives an
                                    // empty name, because GetUsernameFromSID returns string.Empty
                                    // without throwing.
                                    try
                                    {
                                        userName = GetUsernameFromSID(user);
                                        success = true;
                                    }
                                    catch
                                    {
                                        userName = user;
                                    }
                                    if (!success)
                                    {
                                        try
                                        {
                                            userName = client.GetItem("BasicUser[" + user + "]").DisplayName;
                                        }
                                        catch
                                        {
                                            userName = user;
                                        }
                                    }

                                    // Audit data uses the keys user, rule and state, with state
                                    // written as ON or OFF.
                                    Dictionary<string, string> auditDataValue = new Dictionary<string, string>();
                                    auditDataValue["user"] = userName;
                                    auditDataValue["rule"] = ruleBaseConfigItem.Name;
                                    string state = enabled ? "ON" : "OFF";
                                    auditDataValue["state"] = state;
                                    LogMessageHandler.LogAuditRule(abstractItem, auditDataValue, "Granted");
                                }
                            }
                            else
                            {
                                Logging.Logging.getLoggingInstance().printOut("Rule " + ruleBaseConfigItem.Name + " failed to set to enabled: " + enabled.ToString() + " Error Result: " + validateResult_rule.ErrorResults.FirstOrDefault()?.ToString() + " Please check the Rule in the Management Client if there are any issues in the configuration!");
                                
                            }
                        }
                        else
                        {
                            // Reached when GetItem returns null instead of throwing. A thrown
                            // lookup error goes to the catch below instead.
                            Logging.Logging.getLoggingInstance().printOut("Rule could not be found in configuration: " + ruleBaseConfigItem.RuleId.ToString());
                        }


                    }
                    catch (Exception ex)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Setting Rule: " + ruleBaseConfigItem.RuleId.ToString() + " failed: " + ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Also called lazily by AlarmDefintionBaseConfigItem.Name and Description when the wrapper
        /// was built from an id alone.
        /// </summary>
        public ConfigurationItem getAlarmDefinitionItem(Guid id)
        {
            return CallWithClient(client => client.GetItem("AlarmDefinition[" + id.ToString() + "]"));
        }

        public List<AlarmDefintionBaseConfigItem> getAllAlarmDefinitions(bool forceUpdate)
        {
            // Same caching, in-progress flag, single retry and sorting rules as getAllRules,
            // applied to /AlarmDefinitionFolder.
            return CallWithClient(client =>
            {
                if (isLoadingAlarmDefinitions == false)
                {
                    isLoadingAlarmDefinitions = true;
                    try
                    {
                    if (alarmDefinitionBaseConfigItems.Count() == 0 || forceUpdate == true)
                    {
                        string path = String.Format("/{0}", "AlarmDefinitionFolder");
                        ConfigurationItem[] ruleItems = null;
                        try
                        {
                            ruleItems = client.GetChildItems(path);
                        }
                        catch (CommunicationException)
                        {
                            lock (syncLock)
                            {
                                CreateOrResetClient();
                                ruleItems = configClient.GetChildItems(path);
                            }
                        }

                        alarmDefinitionBaseConfigItems.Clear();
                        foreach (ConfigurationItem ruleItem in ruleItems)
                        {
                            // No per-item catch is needed here, because the item constructor only
                            // assigns fields and ItemId swallows its own parse errors, yielding
                            // Guid.Empty.
                            alarmDefinitionBaseConfigItems.Add(new AlarmDefintionBaseConfigItem(ruleItem));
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
            });
        }

        internal void SetAlarmDefinitionItemStatus(List<AlarmDefintionBaseConfigItem> alarmDefinitionBaseConfigItems, bool enabled, bool doLog, string user, VideoOS.Platform.Item abstractItem)
        {
            // Same per-item flow of fetch, enable, write and optional audit as SetRuleItemStatus,
            // plus a recovery step when validation rejects the Category property.
            CallWithClient(client =>
            {
                foreach (AlarmDefintionBaseConfigItem alarmDefinitionBaseConfigItem in alarmDefinitionBaseConfigItems)
                {
                    try
                    {
                        alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem = client.GetItem("AlarmDefinition[" + alarmDefinitionBaseConfigItem.AlarmDefinitionId.ToString() + "]");
                        if (alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem != null)
                        {
                            var property = alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem.EnableProperty;
                            property.Enabled = enabled;
                            alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem.EnableProperty = property;
                            ValidateResult validateResult_alarmDefintion = client.SetItem(alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem);

                            if (validateResult_alarmDefintion.ErrorResults == null)
                            {
                                Logging.Logging.getLoggingInstance().printOut("Alarm Definition " + alarmDefinitionBaseConfigItem.Name + " set to enabled: " + enabled.ToString() + " validation " + validateResult_alarmDefintion.ValidatedOk.ToString() + " - Alarm Definition setted to " + enabled.ToString());
                                if (AbstractItemDeviceDefinition.doLog)
                                {
                                    string userName = user;
                                    bool success = false;
                                    try
                                    {
                                        userName = GetUsernameFromSID(user);
                                        success = true;
                                    }
                                    catch
                                    {
                                        userName = user;
                                    }
                                    if (!success)
                                    {
                                        try
                                        {
                                            userName = client.GetItem("BasicUser[" + user + "]").DisplayName;
                                        }
                                        catch 
                                        {
                                            userName = user;
                                        }
                                    }

                                    Dictionary<string, string> auditDataValue = new Dictionary<string, string>();
                                    auditDataValue["user"] = userName;
                                    auditDataValue["alarmdef"] = alarmDefinitionBaseConfigItem.Name;
                                    string state = enabled ? "ON" : "OFF";
                                    auditDataValue["state"] = state;
                                    // Audit data uses the keys user, alarmdef and state, with
                                    // state written as ON or OFF.
                                    LogMessageHandler.LogAuditAlarmDefintion(abstractItem, auditDataValue, "Granted");
                                }
                            }
                            else
                            {
                                // When the first error names Category, the first property whose
                                // key matches category (case ignored) is reset to the empty Guid
                                // text and the item is written again. The failure message below is
                                // still logged afterwards, and it reports the first error from the
                                // original validation.
                                if (validateResult_alarmDefintion.ErrorResults[0].ErrorProperty == "Category")
                                {
                                    foreach (var item in alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem.Properties)
                                    {
                                        if (item.Key.ToLower().Equals("category"))
                                        {
                                            item.Value = Guid.Empty.ToString();
                                            break;
                                        }
                                        
                                    }

                                    // If this second write also fails validation, nothing extra is
                                    // logged beyond the general failure message.
                                    var validate = client.SetItem(alarmDefinitionBaseConfigItem.AlarmDefintionConfigurationItem);
                                    if (validate.ErrorResults == null)
                                    {
                                        Logging.Logging.getLoggingInstance().printOut("Attention fixed an issue in Category for Alarm Definition " + alarmDefinitionBaseConfigItem.Name + " set to enabled: " + enabled.ToString() + " validation " + validateResult_alarmDefintion.ValidatedOk.ToString() + " - Alarm Definition setted to " + enabled.ToString());
                                    }
                                }
                                Logging.Logging.getLoggingInstance().printOut("Alarm Definition " + alarmDefinitionBaseConfigItem.Name + " failed to set to enabled: " + enabled.ToString() + " Error Result: " + validateResult_alarmDefintion.ErrorResults.FirstOrDefault()?.ToString() +" Please check the Alarm Definition in the Management Client if there are any issues in the configuration!");
                            }
                        }
                        else
                        {
                            Logging.Logging.getLoggingInstance().printOut("Alarm Definition could not be found in configuration: " + alarmDefinitionBaseConfigItem.AlarmDefinitionId.ToString());
                        }

                    }
                    catch (Exception ex)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Setting Alarm Definition: " + alarmDefinitionBaseConfigItem.AlarmDefinitionId.ToString() + " failed: " + ex.Message);
                    }
                }
            });
        }

        /// <summary>
        /// The SecurityIdentifier constructor throws on text that is not in SID form, and Translate
        /// throws when the SID maps to no account. Callers rely on these throws to fall back to a
        /// basic user lookup. SIDs for which IsAccountSid is false return an empty string.
        /// </summary>
        private static string GetUsernameFromSID(string sid)
        {
            SecurityIdentifier SecIDd = new SecurityIdentifier(sid);
            if (SecIDd.IsAccountSid())
            {
                return SecIDd.Translate(typeof(NTAccount)).Value;
            }
            return string.Empty;
        }


        /// <summary>
        /// Used for creating the web client with the OAuth token of the login settings.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="serverPort"></param>
        /// <param name="loginSettings"></param>
        /// <returns></returns>
        private static IConfigurationService CreateOAuthClientProxy(string address, int serverPort, LoginSettings loginSettings)
        {
            // The boolean passed to the binding helper is true only for port 443. The token string
            // is read once here and handed to AddTokenBehavior, so a channel carries the token
            // from its build time, which is one reason EnsureClientIsAlive rebuilds it after 25
            // minutes.
            Uri serviceUrl = ConfigApiServiceOAuthHelper.CalculateServiceUrl(address, serverPort);
            System.ServiceModel.Channels.Binding binding = ConfigApiServiceOAuthHelper.GetOAuthBinding(serverPort == 443);
            var spn = SpnFactory.GetSpn(serviceUrl);
            EndpointAddress endpointAddress = new EndpointAddress(serviceUrl, EndpointIdentity.CreateSpnIdentity(spn));
            ChannelFactory<IConfigurationService> channelFactory = new ChannelFactory<IConfigurationService>(binding, endpointAddress);
            channelFactory.Endpoint.EndpointBehaviors.Add(new AddTokenBehavior(loginSettings.IdentityTokenCache.Token));
            ConfigApiServiceOAuthHelper.ConfigureEndpoint(channelFactory.Endpoint);
            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Creates a typed channel for interacting with the Configuration API service.
        /// </summary>
        /// <param name="serverAddress">network address of the server hosting the web server</param>
        /// <param name="serverport">network port of the web server</param>
        /// <param name="loginSettings">login settings for authentication</param>
        /// <returns>client channel for calling Configuration API service methods</returns>
        public static IConfigurationService CreateClientProxy(string serverAddress, int serverport, LoginSettings loginSettings)
        {
            // Port 0 means no port suffix: host srv with port 0 gives srv, and with port 8080
            // gives srv:8080. This host string is only used when loginSettings is null.
            string hostAddress = serverport == 0 ? serverAddress : serverAddress + ":" + serverport;

            bool isBasicUser = loginSettings != null && loginSettings.IsBasicUser;

            string address = hostAddress;
            string serviceUrl;

            if (loginSettings != null)
            {
                // For a bare host URI, UriBuilder.Uri.ToString ends with a slash, so appending the
                // service path gives host/ManagementServer/ConfigurationApiService.svc.
                serviceUrl = new UriBuilder(loginSettings.UriCorporate).Uri.ToString() + "ManagementServer/ConfigurationApiService.svc";
            }
            else
            {
                serviceUrl = string.Format("http://{0}/Config", address);
            }

            ChannelFactory<IConfigurationService> channelFactory = null;

            Uri uri = new UriBuilder(serviceUrl).Uri;
            // isCorporate is passed as true here, so a basic-user channel gets
            // TransportWithMessageCredential security.
            Binding binding = GetBinding(isBasicUser, true);

            var spn = SpnFactory.GetSpn(uri);
            EndpointAddress endpointAddress = new EndpointAddress(uri, EndpointIdentity.CreateSpnIdentity(spn));
            channelFactory = new ChannelFactory<IConfigurationService>(binding, endpointAddress);

            // Keyed by serverAddress without the port. ClientTokenHelper resolves the token from
            // LoginSettingsCache each time GetToken is called.
            ClientTokenHelper tokenHelper = new ClientTokenHelper(serverAddress);
            channelFactory.Endpoint.Behaviors.Add(new TokenServiceBehavior(tokenHelper));

            if (loginSettings != null)
            {
                if (isBasicUser)
                {
                    // Basic users are sent with the [BASIC]\ prefix before the user name, and the
                    // server certificate is validated by chain trust.
                    channelFactory.Credentials.UserName.UserName = "[BASIC]\\" + loginSettings.NetworkCredential.UserName;
                    channelFactory.Credentials.UserName.Password = loginSettings.NetworkCredential.Password;
                    channelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication
                    {
                        CertificateValidationMode = X509CertificateValidationMode.ChainTrust
                    };
                }
                else
                {
                    // Windows users authenticate with their network credential through the Windows
                    // message security set in GetBinding.
                    channelFactory.Credentials.Windows.ClientCredential.UserName = loginSettings.NetworkCredential.UserName;
                    channelFactory.Credentials.Windows.ClientCredential.Password = loginSettings.NetworkCredential.Password;
                }
            }
            return channelFactory.CreateChannel();
        }

        /// <summary>
        /// Windows users get a WSHttpBinding with Windows message credentials. Basic users get a
        /// BasicHttpBinding with HTTP Basic transport credentials, using message-level credentials
        /// when isCorporate is true and transport-only security otherwise. Both bindings raise
        /// message sizes and reader quotas to their maximums and use two-minute send and receive
        /// timeouts.
        /// </summary>
        internal static Binding GetBinding(bool IsBasic, bool isCorporate)
        {
            if (!IsBasic)
            {
                WSHttpBinding wsHttpBinding = new WSHttpBinding();
                wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                wsHttpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                wsHttpBinding.MaxReceivedMessageSize = 2147483647L;
                wsHttpBinding.MaxBufferPoolSize = 2147483647L;
                wsHttpBinding.SendTimeout = new TimeSpan(0, 2, 0);
                wsHttpBinding.ReceiveTimeout = new TimeSpan(0, 2, 0);
                wsHttpBinding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
                return wsHttpBinding;
            }
            else
            {
                var binding = new BasicHttpBinding
                {
                    MaxReceivedMessageSize = 2147483647L,
                    MaxBufferSize = int.MaxValue,
                    MaxBufferPoolSize = 2147483647L,
                    HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                    MessageEncoding = WSMessageEncoding.Text,
                    TextEncoding = Encoding.UTF8,
                    UseDefaultWebProxy = true,
                    Security = {
                        Mode = isCorporate? BasicHttpSecurityMode.TransportWithMessageCredential : BasicHttpSecurityMode.Transport,
                        Transport = { ClientCredentialType = HttpClientCredentialType.Basic }
                    },
                    SendTimeout = new TimeSpan(0, 2, 0),
                    ReceiveTimeout = new TimeSpan(0, 2, 0),
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                };
                return binding;
            }
        }
    }

    /// <summary>
    /// Looks up login settings by the address given at construction on every GetToken call, and
    /// returns an empty string when none are cached.
    /// </summary>
    public class ClientTokenHelper : TokenHelper
    {
        private string _serverAddress;
        public ClientTokenHelper(string serverAddress)
        {
            _serverAddress = serverAddress;
        }

        public override string GetToken()
        {
            LoginSettings loginSettings = LoginSettingsCache.GetLoginSettings(_serverAddress);
            if (loginSettings != null)
            {
                return loginSettings.Token;
            }
            return "";
        }

        public override bool ValidateToken(string token)
        {
            return true;
        }
    }

    /// <summary>
    /// Wraps an alarm definition built either from a fetched ConfigurationItem or from an id alone.
    /// In the id-only case, the item is fetched from the server on first access to Name or
    /// Description.
    /// </summary>
    public class AlarmDefintionBaseConfigItem
    {
        Guid _AlarmDefinitionId = Guid.Empty;

        private VideoOS.ConfigurationAPI.ConfigurationItem _AlarmDefintionConfigurationItem = null;

        public AlarmDefintionBaseConfigItem(Guid alarmDefinitionId)
        {
            _AlarmDefinitionId = alarmDefinitionId;
        }

        /// <summary>
        /// The id is read from the item's Id property. A missing or unparsable Id leaves
        /// AlarmDefinitionId as Guid.Empty.
        /// </summary>
        public AlarmDefintionBaseConfigItem(VideoOS.ConfigurationAPI.ConfigurationItem item)
        {
            _AlarmDefintionConfigurationItem = item;
            _AlarmDefinitionId = ItemId;
        }

        /// <summary>
        /// ID of the MipSdk AlarmDefintionConfigurationItem base item.
        /// </summary>
        public Guid AlarmDefinitionId
        {
            get { return _AlarmDefinitionId; }
        }

        /// <summary>
        /// ID of the "{AlarmDefintionConfigurationItem.Properties.Where(property => property.Key == "Id").Value}".
        /// </summary>
        private Guid ItemId
        {
            get
            {
                // Any failure returns Guid.Empty: a null item, no Id property (FirstOrDefault
                // gives null, so .Value throws), or text that Guid.Parse rejects.
                Guid itemguid = Guid.Empty;
                try
                {
                    itemguid = Guid.Parse(_AlarmDefintionConfigurationItem.Properties.Where(property => property.Key == "Id").FirstOrDefault().Value);
                }
                catch (Exception ex)
                {
                }
                return itemguid;
            }
        }

        public string Name
        {
            get
            {
                // A fetch failure or a missing Name property yields placeholder text containing
                // the id instead of an exception. A failed or null fetch leaves nothing usable
                // cached, so the next access tries again, while a successful fetch is kept for
                // later calls.
                if (_AlarmDefintionConfigurationItem == null)
                {
                    try
                    {
                        _AlarmDefintionConfigurationItem = ConfigurationApiClient_Safe.Instance.getAlarmDefinitionItem(_AlarmDefinitionId);
                    }
                    catch (Exception ex)
                    {
                        return "Restricted or deleted AlarmDefintition [" + _AlarmDefinitionId.ToString() + "]";
                    }
                }
                try
                {
                    return _AlarmDefintionConfigurationItem.Properties.Where(property => property.Key == "Name").FirstOrDefault().Value;
                }
                catch (Exception ex)
                {
                    return "Restricted or deleted AlarmDefintition [" + _AlarmDefinitionId.ToString() + "]";
                }
            }
        }

        public string Description
        {
            get
            {
                // Same lazy fetch and placeholder rules as Name, applied to the Description
                // property.
                if (_AlarmDefintionConfigurationItem == null)
                {
                    try
                    {
                        _AlarmDefintionConfigurationItem = ConfigurationApiClient_Safe.Instance.getAlarmDefinitionItem(_AlarmDefinitionId);
                    }
                    catch (Exception ex)
                    {
                        return "No Description or Restricted or deleted AlarmDefintition [" + _AlarmDefinitionId.ToString() + "]";
                    }
                }
                try
                {
                    return _AlarmDefintionConfigurationItem.Properties.Where(property => property.Key == "Description").FirstOrDefault().Value;
                }
                catch (Exception ex)
                {
                    return "No Description or Restricted or deleted AlarmDefintition [" + _AlarmDefinitionId.ToString() + "]";
                }
            }
        }

        /// <summary>
        /// SetAlarmDefinitionItemStatus uses this setter to store the freshly fetched item, which
        /// Name and Description then read.
        /// </summary>
        public VideoOS.ConfigurationAPI.ConfigurationItem AlarmDefintionConfigurationItem { get => _AlarmDefintionConfigurationItem; set => _AlarmDefintionConfigurationItem = value; }

        /// <summary>
        /// Returns Name, so displaying a wrapper shows the resolved name or the placeholder, and
        /// may trigger a server fetch.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
