/*
 * Runs the controller as a VideoOS background plugin in the service environment. Init only starts
 * a half-second one-shot timer, and the real startup then runs on the timer's thread. That startup
 * loads the configuration, sets up the security manager, starts each controller instance's
 * observer and the alarm receiver, subscribes to configuration-change messages, and starts the
 * heartbeat thread, status polling, the REST server and the scenario alarm manager. A general
 * configuration change is debounced for 15 seconds and then triggers a locked reload. The reload
 * tears these services down, merges controller instances by id, and starts them again. The fields
 * config, smartRCInstanceList and _RestServerHost are shared by startup, reload and Close.
 */
using QuadeVik.SmartRCController.AlarmScenarioController;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.Event;
using QuadeVik.SmartRCController.Logging;
using QuadeVik.SmartRCController.RestAPIServer;
using QuadeVik.SmartRCController.RestServer;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;



namespace QuadeVik.SmartRCController.Background
{
    public class SmartRCControllerBackgroundPlugin : BackgroundPlugin
    {
        private Guid _serviceInstanceId = Guid.NewGuid();

        /// <summary>
        /// The Run loop reads this flag once per 30-second cycle, and Close sets it to true.
        /// </summary>
        private bool _stop;

        /// <summary>
        /// The heartbeat thread that runs Run; it is created in delayedStartup, and Run sets the
        /// field to null as it exits.
        /// </summary>
        private Thread _thread;

        private object _eventReceiver;

        /// <summary>
        /// Assigned in delayedStartup and assigned again on every reload; it stays null until the
        /// deferred startup has run.
        /// </summary>
        private SmartRCControllerConfiguration config;
        public SmartRCControllerBackgroundPlugin()
        {

        }

        /// <summary>
        /// Raises the events that delayedStartup subscribes to; Close calls Close on it.
        /// </summary>
        private ConfigurationChangedMessage configChangedMessag;

        // API server
        private SslRestServerHost _RestServerHost;


        /// <summary>
        /// Created during deferred startup, so the SecurityManager property returns null before
        /// then.
        /// </summary>
        private SmartRCControllerSecurityManager _securityManager;

        //smart RC instance list
        private List<SmartRCControllerInstance> smartRCInstanceList;

        // last event received
        private BaseEvent lastEvent;
        /// <summary>
        /// Serializes whole reload runs, so two debounced reloads that finish close together cannot
        /// interleave teardown and restart; Close does not take this lock.
        /// </summary>
        private object reloadLock = new object();

        // Debounce for config reloads (cancellable delay).
        private CancellationTokenSource _debounceTokenSource;

        public override Guid Id
        {
            get { return SmartRCControllerDefinition.SmartRCControllerBackgroundPlugin; }
        }

        public override string Name
        {
            get { return "Smart RC Controller BackgroundPlugin"; }
        }

        /// <summary>
        /// Returns right after logging the version and arming the timer. All
        /// configuration-dependent work waits 500 ms in delayedStartup, so Config and
        /// SecurityManager are null until then.
        /// </summary>
        public override void Init()
        {
            Logging.Logging.getLoggingInstance().printOut("Smart RC Controller and Alarm Dispatcher V. "
                + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
                + " Initializing Plugin... ", false);

            // Defer the startup work using a timer firing once after a half-second delay.
            System.Timers.Timer startupTimer = new System.Timers.Timer(500);
            // System.Timers.Timer repeats by default, so the handler stops the timer before
            // starting up; this makes startup run once, on a thread-pool thread.
            startupTimer.Elapsed += (sender, e) =>
            {
                startupTimer.Stop();
                delayedStartup();
            };
            startupTimer.Start();
        }

        /// <summary>
        /// The order matters: the configuration must load first, because the security setup, the
        /// instance list, the alarm receiver, the status refresh and the REST server all read
        /// config.
        /// </summary>
        private void delayedStartup()
        {
            config = SmartRCControllerConfiguration.Instance(this);
            config.LoadConfiguration(true);

            _securityManager = new SmartRCControllerSecurityManager();
            _securityManager.SyncRolesFromMilestone();
            // Reads the Config property, which returns the config field, so this call must come
            // after the configuration has loaded.
            UpdateSecurityManagerConfig();

            // At startup the tracked list is the same object as the configuration's definition
            // list. A later reload may replace it with a merged list, and Close and reload work
            // through this field.
            smartRCInstanceList = this.config.SmartRCControllerDefinitionList;

            foreach (SmartRCControllerInstance rcInstance in config.SmartRCControllerDefinitionList)
            {
                rcInstance.startObserver();

            }

            // The receiver is given the loaded configuration before Start; reload repeats the same
            // two steps in the same order.
            AlarmDispatcherBackround.AlarmReceiverService.Instance().Config = config;
            AlarmDispatcherBackround.AlarmReceiverService.Instance().Start();

            this.configChangedMessag = ConfigurationChangedMessage.Instance;
            // A general configuration change leads to the debounced full reload, while a VMS
            // configuration change only rebuilds status polling.
            configChangedMessag.ConfigurationChangedReceived += ConfigurationChangedReceived;
            configChangedMessag.VMSConfigurationChangedReceived += ConfigChangedMessag_VMSConfigurationChangedReceived;
            this._stop = false;
            this._thread = new Thread(new ThreadStart(Run));
            this._thread.Start();

            // Runs after the configuration has loaded, because the refresh collects the items it
            // observes from config.
            RefreshStatusObservables();

            CreateAndStartRESTServer(config);

            // Runs last, after the REST server, and receives this plugin.
            AlarmScenarioBackground.ScenarioAlarmManager.Instance.Initialize(this);
        }


        /// <summary>
        /// Leaves the REST server, the alarm receiver and the instance observers untouched; only
        /// the status observables are rebuilt.
        /// </summary>
        private void ConfigChangedMessag_VMSConfigurationChangedReceived(object sender, EventArgs e)
        {
            RefreshStatusObservables();
        }

        /// <summary>
        /// Restarts the system status request with the arguments 2000 and true. It then gathers
        /// abstract items, device IO outputs and device IO inputs into one list, in that order, and
        /// reinitializes the map service's observables from it. A failure is logged and not
        /// rethrown, so neither startup nor the event handler is interrupted.
        /// </summary>
        private void RefreshStatusObservables()
        {
            try
            {
                Logging.Logging.getLoggingInstance().printOut(
                    "Configuration change detected. Refreshing Status Polling Engines...", false);

                QuadeVik.SmartRCController.StatusAPI.SystemStatusRequest.getInstance()
                    .startSystemStatusRequest(2000, true);

                // Gather current items and reinitialize observables
                var items = new List<Item>();
                items.AddRange(config.GetAbstractItems());
                items.AddRange(config.GetAllDeviceIOOutputs());
                items.AddRange(config.GetAllDeviceIOInputs());

                QuadeVik.SmartRCController.StatusAPI.EventServerMapServiceMultiServer.Instance
                    .initializeObservableItems(items);
                Logging.Logging.getLoggingInstance().printOut(
                    "Status Polling Engines refreshed successfully.", false);
            }
            catch (Exception exc)
            {
                Logging.Logging.getLoggingInstance().printOut(
                    "Failed to refresh Status Polling Engines: " + exc.Message, true);
            }
        }

        /// <summary>
        /// Acts only in individual-user mode, and only when both the admin username and the admin
        /// password are non-empty. It then adds the admin user and the regular user; the regular
        /// user's values are not checked. If either admin value is empty, neither user is added.
        /// </summary>
        private void UpdateSecurityManagerConfig()
        {
            if (Config.ServerAPI_IsIndividualUser)
            {
                if (!Config.ServerAPI_AdminUsername.Equals(String.Empty) && !Config.ServerAPI_AdminPassword.Equals(String.Empty))
                {
                    _securityManager.AddInternalAdminUsers(Config.ServerAPI_AdminUsername, Config.ServerAPI_AdminPassword);
                    _securityManager.AddInternalUsers(Config.ServerAPI_Username, Config.ServerAPI_Password);
                }
            }
        }

        /// <summary>
        /// Does nothing except log when the API is disabled. Otherwise it builds the host from the
        /// port, the certificate path and password, the user mode and both credential pairs, then
        /// starts it. A failure is only logged, so the plugin keeps running without the API.
        /// </summary>
        private void CreateAndStartRESTServer(SmartRCControllerConfiguration config)
        {
            if (config.ServerAPI_Enabled)
            {
                try
                {
                    _RestServerHost = new SslRestServerHost(this, config.ServerAPI_Port, config.ServerAPI_CertPath, config.ServerAPI_CertPass, config.ServerAPI_IsIndividualUser, config.ServerAPI_Username, config.ServerAPI_Password, config.ServerAPI_AdminUsername, config.ServerAPI_AdminPassword);
                    _RestServerHost.Start();
                }
                catch (Exception exc)
                {
                    Logging.Logging.getLoggingInstance().printOut("Ex starting REST API Server: " + exc.Message, false);
                }
            }
            else
            {
                Logging.Logging.getLoggingInstance().printOut("REST API Server disabled! ", false);
            }
        }

        private void doSendCommandsToHost(object send)
        {
          
        }

        /// <summary>
        /// Shuts down in this order: pending debounce, REST server, status polling, map service,
        /// heartbeat thread, configuration messages, alarm receiver, then instance observers. Each
        /// step has its own try, so one failure does not skip the steps after it.
        /// </summary>
        public override void Close()
        {
            // A reload still waiting out its debounce would start the services again after Close.
            _debounceTokenSource?.Cancel();
            if (this._RestServerHost != null)
            {
                try
                {
                    this._RestServerHost.Stop();
                    this._RestServerHost = null;
                }

                catch (Exception e)
                {
                    Logging.Logging.getLoggingInstance().printOut("Ex stopping REST API Server: " + e.Message, false);
                }
            }

            try
            {
                StatusAPI.SystemStatusRequest.getInstance().closeSystemStatusRequest(true);
            }
            catch (Exception exc) { }
            try
            {
                StatusAPI.EventServerMapServiceMultiServer.Instance.Close();
            }
            catch (Exception exc) { }

            // Set before Abort, so the loop also ends at its next check if the abort does not take
            // effect.
            this._stop = true;

           

            try
            {
                this._thread.Abort();
            }
            catch (Exception exc) { }
            try
            {
                configChangedMessag.Close();
            }
            catch (Exception exc) { }
            try
            {
                AlarmDispatcherBackround.AlarmReceiverService.Instance().Stop();
            }
            catch (Exception exc) { }
            // Iterates the tracked smartRCInstanceList, which holds the instances that were started.
            foreach (SmartRCControllerInstance rcInstance in smartRCInstanceList)
            {
                try
                {
                    // Each observer is stopped in its own try, so one failing instance does not
                    // leave the rest running.
                    rcInstance.stopObserver();
                }
                catch (Exception exc)
                {

                }

            }
        }

        /// <summary>
        /// Limits loading to EnvironmentType.Service, so this plugin runs only in the service
        /// process.
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments
        {
            get { return new List<EnvironmentType>() { EnvironmentType.Service }; }
        }

        public SmartRCControllerConfiguration Config
        {
            get { return config; }
            set { config = value; }
        }

        public SmartRCControllerSecurityManager SecurityManager
        {
            get { return _securityManager; }
        }


        /// <summary>
        /// Each call cancels the previous delay and starts a new one, so only the last change in a
        /// burst leads to a reload. For example, changes at t=0 s, 5 s and 12 s cancel the first
        /// two delays, and one reload runs at t=27 s. Exceptions are caught here because the caller
        /// of an async void method cannot observe them.
        /// </summary>
        private async void ConfigurationChangedReceived(object sender, EventArgs e)
        {
            // Cancel any pending debounce from a previous config change
            _debounceTokenSource?.Cancel();

            Logging.Logging.getLoggingInstance().printOut(
                "Reloading dirty configuration received waiting for availability...", false);

            // Debounce: wait 15 seconds for config changes to settle
            _debounceTokenSource = new CancellationTokenSource();
            var token = _debounceTokenSource.Token;
            try
            {
                await Task.Delay(15000, token);

                // Checked again in case cancellation arrives just as the delay completes.
                if (!token.IsCancellationRequested)
                {
                    reloadConfigurationChanges();
                }
            }
            catch (TaskCanceledException)
            {
                // Expected when a new config change arrives before the delay completes
            }
            catch (Exception exc)
            {
                Logging.Logging.getLoggingInstance().printOut("Ex reloading configuration: " + exc.Message, true);
            }
        }
        /// <summary>
        /// Runs under reloadLock. It first stops the REST server, the alarm receiver and every
        /// observer, then reloads the configuration and merges instances. Finally it restarts the
        /// observers, the alarm receiver and the REST server, reversing the teardown.
        /// </summary>
        private void reloadConfigurationChanges()
        {
            lock (reloadLock)
            {
                Logging.Logging.getLoggingInstance().printOut(
                    "Reloading dirty configuration...", false);

                if (this._RestServerHost != null)
                {
                    try
                    {
                        this._RestServerHost.Stop();
                        this._RestServerHost = null;
                    }

                    catch (Exception e)
                    {
                        Logging.Logging.getLoggingInstance().printOut("Ex stopping REST API Server: " + e.Message, false);
                    }
                }

                // An exception here is logged and the reload continues.
                try
                {
                    AlarmDispatcherBackround.AlarmReceiverService.Instance().Stop();
                }
                catch (Exception exc)
                {
                    Logging.Logging.getLoggingInstance().printOut("Ex stopping Alarm Receiver Service: " + exc.Message, false);
                }
                // Every observer is stopped before the configuration is reloaded; a failure on one
                // instance is swallowed.
                foreach (SmartRCControllerInstance rcInstance in smartRCInstanceList)
                {
                    try
                    {
                        rcInstance.stopObserver();
                    }
                    catch (Exception exc)
                    {

                    }
                }

                this.config = SmartRCControllerConfiguration.Instance(this);
                config.LoadConfiguration(true);

                // when new configuration is available, otherwise it is automatically reloaded when configured
                if (config.IsNewConfigurationAvailable)
                {
                    // When no new configuration is flagged, or the list is null, the tracked list
                    // is left unchanged, and the old instances are restarted below with their old
                    // settings.
                    if (config.SmartRCControllerDefinitionList != null)
                    {
                        // Merges by rcControllerInstanceId and follows the order of the new
                        // configuration. For example, old {A, B} and new {B', C} give {B with B'
                        // settings copied in, C}, and A is stopped below.
                        List<SmartRCControllerInstance> updatedList = new List<SmartRCControllerInstance>();
                        foreach (SmartRCControllerInstance updatedInstance in config.SmartRCControllerDefinitionList)
                        {
                            bool found = false;

                            // look for existing instance by id
                            foreach (SmartRCControllerInstance existingInstance in smartRCInstanceList)
                            {
                                // Only address, port, monitor amount, SSL, name, authentication,
                                // credentials and dispatcher rules are copied; any other state on
                                // the existing object is kept.
                                if (existingInstance.rcControllerInstanceId.Equals(updatedInstance.rcControllerInstanceId))
                                {
                                    // update existing instance by changing properties
                                    existingInstance.SmartRCAddress = updatedInstance.SmartRCAddress;
                                    existingInstance.SmartRCPort = updatedInstance.SmartRCPort;
                                    existingInstance.MonitorAmount = updatedInstance.MonitorAmount;
                                    existingInstance.IsSSL = updatedInstance.IsSSL;
                                    existingInstance.Name = updatedInstance.Name;
                                    existingInstance.UseAuthentication = updatedInstance.UseAuthentication;
                                    existingInstance.Username = updatedInstance.Username;
                                    existingInstance.Password = updatedInstance.Password;
                                    existingInstance.AlarmDispatcherRules = updatedInstance.AlarmDispatcherRules;
                                    // reuse the existing TCP communication instance so that observers are not associated with old instances of TCP communication.                                    
                                    updatedList.Add(existingInstance);
                                    found = true;
                                    break;

                                }
                            }

                            // add new RC instances
                            if (!found)
                            {
                                updatedList.Add(updatedInstance);

                            }
                        }
                        // stop all instances that were removed from the list
                        foreach (SmartRCControllerInstance existingInstance in smartRCInstanceList)
                        {
                            // Instances that were not carried into the merged list are stopped
                            // here, so they are left stopped after the list is replaced.
                            if (!updatedList.Contains(existingInstance))
                            {
                                existingInstance.stopObserver();
                            }
                        }


                        // overwrite old list
                        smartRCInstanceList = updatedList;
                    }
                    
                }

                // Runs again on every reload, so credential changes in the reloaded configuration
                // reach the security manager.
                UpdateSecurityManagerConfig();

                // start all smart rc instances with updated settings
                foreach (SmartRCControllerInstance rcInstance in smartRCInstanceList)
                {
                    // Every tracked instance is stopped and then started, including new instances
                    // that never ran. An exception on one instance is swallowed, so the rest still
                    // start.
                    try
                    {
                        rcInstance.stopObserver();
                        rcInstance.startObserver();
                    }
                    catch (Exception exc)
                    {

                    }

                }
                // Same order as startup: the receiver gets the reloaded configuration before
                // Start, and the REST server is then rebuilt, picking up any new port, certificate
                // or credentials.
                AlarmDispatcherBackround.AlarmReceiverService.Instance().Config = config;
                AlarmDispatcherBackround.AlarmReceiverService.Instance().Start();
                CreateAndStartRESTServer(config);

            }
            
           
        }

        /// <summary>
        /// Calls RecheckMessageCommunication right away and then every 30 seconds until _stop is
        /// set. Because the sleep lasts 30 s, the loop can take that long to notice _stop, and
        /// Close also aborts the thread.
        /// </summary>
        private void Run()
        {
            EnvironmentManager.Instance.Log(
                false,
                "Smart RC Display Controller and Alarm Dispatcher plugin background thread",
                "Now starting...");

            while (!_stop)
            {
                // Heartbeat recheck is independent of config reload — must tick every 30s
                Background.AlarmDispatcherBackround.AlarmReceiverService.Instance().RecheckMessageCommunication();
                Thread.Sleep(30000);
            }

            EnvironmentManager.Instance.Log(
                false,
                "Smart RC Display Controller and Alarm Dispatcher plugin background thread",
                "Now stopping...");
            // Cleared on a normal exit.
            _thread = null;
        }
    }
}
