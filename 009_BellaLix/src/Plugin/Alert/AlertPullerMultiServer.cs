/*
 * Keeps one shared puller that finds every server in the site hierarchy, runs one
 * SpecificAlarmServerClient for each, and re-raises each client's alert, change and status events
 * to its own subscribers. setEventServerAlertPuller stores the settings and starts a background
 * thread that walks the system-defined server items, creates clients for servers not yet covered,
 * subscribes to their events and initializes them. startAlarmPuller, stopAlarmPuller and
 * updateAlertOnEventServer all loop over the shared client list while locking it. startAlarmPuller
 * reads _viewItem directly, so setEventServerAlertPuller must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaLix.Plugin.Alert.AlertContentType;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert;
using System.Threading;
using VideoOS.Platform;
using BellaLix.MIPPlugin.SmartControlRoom.Logging;

namespace BellaLix.Plugin.Alert
{
    namespace AlertContentType.AlertContent
    {
        internal class AlertPullerMultiServer
        {
            /// <summary>
            /// Backing field for Instance; it is created on first read, and assigning null through
            /// the setter makes the next read build a fresh puller.
            /// </summary>
            private static AlertPullerMultiServer alertPuller;
            /// <summary>
            /// These four settings are copied into each client when it is created; a later call
            /// with new values does not reach clients that already exist.
            /// </summary>
            private int pullInterval;
            private int archivedDaysBefor;
            private int maxArchivedEntries;
            private bool includeCameraAlarm;
            private AlertViewItem _viewItem;
            private bool newInstance = true;
            private Thread threadSetCommand;
            private bool isRunning = false;
            /// <summary>
            /// Holds at most one client per ServerId, because discovery skips any server a listed
            /// client already covers.
            /// </summary>
            private List<SpecificAlarmServerClient> alarmClientList = new List<SpecificAlarmServerClient>();

            public event AlertHandler.AlertOccurenceHandler alertOccurenceHandler = null;
            public event AlertHandler.StatusChangedHandler eventStatusChangedHandler = null;
            public event AlertHandler.AlertChangeHandler alertChangeHandler = null;

            /// <summary>
            /// Private so that instances come only through Instance.
            /// </summary>
            private AlertPullerMultiServer()
            {
            }

            public static AlertPullerMultiServer Instance
            {
                get
                {
                    if (alertPuller == null)
                    {
                        alertPuller = new AlertPullerMultiServer();
                    }
                    return alertPuller;
                }

                set
                {
                    alertPuller = value;
                }
            }

            /// <summary>
            /// A repeat call only adds clients for servers that were not found before; existing
            /// clients keep their earlier settings and are not restarted.
            /// </summary>
            public void setEventServerAlertPuller(AlertViewItem viewItem, int pullInterval, int archivedDaysBefor, int maxArchivedEntries, bool includeCameraAlarm)
            {
                this._viewItem = viewItem;
                this.pullInterval = pullInterval;
                this.archivedDaysBefor = archivedDaysBefor;
                this.maxArchivedEntries = maxArchivedEntries;
                this.includeCameraAlarm = includeCameraAlarm;

                // A discovery pass still running from an earlier call is waited for before the new
                // one starts, so only one pass adds to alarmClientList at a time and none is cut off
                // between listing a client and initializing it.
                if (threadSetCommand != null)
                {
                    threadSetCommand.Join();
                    threadSetCommand = null;
                }
                // If the thread cannot be created or started, the exception is swallowed and no
                // discovery pass runs for this call.
                try
                {
                    isRunning = true;
                    threadSetCommand = new Thread(initialHandleEventServerWorker);
                    threadSetCommand.Start();
                }
                catch (Exception)
                {
                }
            }

            private void initialHandleEventServerWorker()
            {
                List<ServerId> allServers = new List<ServerId>();
                // Only the top-level server items are returned here; the nested site servers are
                // reached through AddSiteServer.
                List<Item> allServerItems = Configuration.Instance.GetItemsByKind(Kind.Server, ItemHierarchy.SystemDefined);
                AddSiteServer(allServerItems, allServers);

                // Each server is handled in turn on this thread, so initializing one client waits
                // for the ones before it.
                foreach (ServerId server in allServers)
                {
                    if (!this.hasClientForServer(server))
                    {
                        SpecificAlarmServerClient alarmClient = new SpecificAlarmServerClient(_viewItem, pullInterval, archivedDaysBefor, maxArchivedEntries, includeCameraAlarm, server);
                        lock (alarmClientList)
                        {
                            alarmClientList.Add(alarmClient);
                        }
                        // The client is listed and subscribed before initializeClient, so any
                        // event it raises while initializing already reaches the forwarders below.
                        alarmClient.alertOccurenceHandler += new AlertHandler.AlertOccurenceHandler(SpecificAlarmServerClient_alertOccurenceHandler);
                        alarmClient.alertChangeHandler += new AlertHandler.AlertChangeHandler(SpecificAlarmServerClient_alertChangeHandler);
                        alarmClient.eventStatusChangedHandler += new AlertHandler.StatusChangedHandler(SpecificAlarmServerClient_eventStatusChangedHandler);
                        alarmClient.initializeClient();
                    }
                }
            }

            /// <summary>
            /// Linear scan that matches servers with ServerId.Equals.
            /// </summary>
            private bool hasClientForServer(ServerId server)
            {
                foreach (SpecificAlarmServerClient client in alarmClientList)
                {
                    if (client.ServerId.Equals(server))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Depth-first walk: a root with child sites A and B (A having child C) yields root, A,
            /// C, B. A child that is not of kind Server is skipped together with everything below
            /// it.
            /// </summary>
            private void AddSiteServer(List<Item> serverInfoList, List<ServerId> servers)
            {
                foreach (Item item in serverInfoList)
                {
                    if (item.FQID.Kind == Kind.Server)
                    {
                        servers.Add(item.FQID.ServerId);
                        List<Item> siteList = item.GetChildren();
                        AddSiteServer(siteList, servers);
                    }
                }
            }

            /// <summary>
            /// Does nothing when no view item is set or it is not the event-server version. An
            /// exception from one client ends the loop and is swallowed, so clients later in the
            /// list are not stopped.
            /// </summary>
            public void stopAlarmPuller()
            {
                try
                {
                    if (_viewItem != null && _viewItem.IsEventServerVersion)
                    {
                        lock (alarmClientList)
                        {
                            foreach (SpecificAlarmServerClient client in alarmClientList)
                            {
                                client.stopAlarmPuller();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// The interval given here goes to every client but is not stored in the pullInterval
            /// field, so clients created later still get the interval from
            /// setEventServerAlertPuller.
            /// </summary>
            public void startAlarmPuller(int pullInterval)
            {
                if (_viewItem.IsEventServerVersion)
                {
                    lock (alarmClientList)
                    {
                        foreach (SpecificAlarmServerClient client in alarmClientList)
                        {
                            client.startAlarmPuller(pullInterval);
                        }
                    }
                }
            }

            /// <summary>
            /// The sender is passed on unchanged, so subscribers see the originating client rather
            /// than this puller.
            /// </summary>
            private void SpecificAlarmServerClient_eventStatusChangedHandler(object sender, AlertHandler.StatusChangedEvent e)
            {
                if (eventStatusChangedHandler != null)
                    eventStatusChangedHandler(sender, e);
            }

            private void SpecificAlarmServerClient_alertOccurenceHandler(object sender, AlertHandler.AlertOccurenceEvent e)
            {
                if (alertOccurenceHandler != null)
                {
                    // Only pulls after the first are logged with their alert count.
                    if (!e.IsInitialPull)
                        Logging.Instance.printOut("AlertPullerMultiServer: alertOccurenceHandler amount to handle " + e.Alerts.Count, false);
                    alertOccurenceHandler(sender, e);
                }
            }

            private void SpecificAlarmServerClient_alertChangeHandler(object sender, AlertHandler.AlertChangeEvent e)
            {
                if (alertChangeHandler != null)
                {
                    alertChangeHandler(sender, e);
                }
            }
            
            /// <summary>
            /// Returns true as soon as a client for serverId reports success, otherwise false.
            /// Matched with Equals, as in hasClientForServer.
            /// </summary>
            internal bool updateAlertOnEventServer(Guid alarmId, ServerId serverId, int alarmState, string text)
            {
                // Stays false when no client matches serverId or when every matching client
                // reports failure.
                bool _result = false;
                lock (alarmClientList)
                {
                    foreach (SpecificAlarmServerClient client in alarmClientList)
                    {
                        if (client.ServerId.Equals(serverId))
                        {
                            _result = client.updateAlertOnEventServer(alarmId, alarmState, text);
                            if (_result) return true;
                        }
                    }
                }
                return _result;
            }
        }
    }
}
