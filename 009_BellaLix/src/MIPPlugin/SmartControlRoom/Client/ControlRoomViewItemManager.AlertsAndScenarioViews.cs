/*
 * Keeps the map view's device markers in step with live events and drives alarm-driven scenario
 * views on the operator's displays. Camera, output and input state changes may arrive off the UI
 * thread. They are re-posted to the view item control's thread, written into the matching item on
 * every map tab, and then the control redraws that item. A show-camera alert snapshots what each
 * scenario monitor shows (storeInitialView) and then pushes the scenario's view points or single
 * cameras (activateScenarioView); a handle-all or restore alert plays the snapshot back
 * (restoreInitialView). The snapshot lives in shared state (mapToStore and each monitor's Restore*
 * properties), so storing must precede activation. The replace helpers skip resending content a
 * display already shows, and a playback request gathers a scenario's existing cameras for
 * showPlaybackOf.
 */
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.MIPPlugin.SmartControlRoom.Logging;
using BellaLix.Plugin;
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using MapHandler = BellaLix.Plugin.Map.MapHandler;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Sets the PTZ-session flag of every map camera whose id equals cameraId and asks the
        /// control to redraw it. Off the UI thread it re-posts itself with BeginInvoke, which
        /// returns at once, so the update runs later on the control's thread. Once isClosing is set
        /// the event is dropped. The inner break stops at the first match on a tab, but the outer
        /// loop goes on, so a camera placed on three map tabs is updated on all three.
        /// </summary>
        private void updateCameraPTZSessionState(System.Guid cameraId, bool ptzSessionStarted)
        {
            if (!isClosing)
            {
                if (viewItemUserControl.InvokeRequired)
                {
                    // The delegate wraps this same method, so the posted call comes back through
                    // the InvokeRequired test and takes the else branch on the UI thread.
                    updateCameraPTZSessionStateDelegate method = new updateCameraPTZSessionStateDelegate(updateCameraPTZSessionState);
                    viewItemUserControl.BeginInvoke(method, cameraId, ptzSessionStarted);
                }
                else
                {
                    List<MapItem> tabs = this._mapViewItem.Maps;
                    for (int tabNumber = 0; tabNumber < tabs.Count; tabNumber++)
                    {
                        for (int camNumber = 0; camNumber < tabs[tabNumber].MapCameras.Count; camNumber++)
                        {
                            // Ids are compared as text; for two Guids this gives the same result
                            // as comparing the values, since a Guid formats to one canonical
                            // string.
                            if (tabs[tabNumber].MapCameras[camNumber].CameraId.ToString().Equals(cameraId.ToString()))
                            {
                                // The flag is written into the map model first, so the object
                                // handed to updateCameraState already carries the new value.
                                tabs[tabNumber].MapCameras[camNumber].PtzSessionStarted = ptzSessionStarted;
                                viewItemUserControl.updateCameraState(tabs[tabNumber].MapCameras[camNumber]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same marshal-then-scan pattern as the PTZ update, but for the motion flag. Every tab
        /// holding the camera gets the new value and a redraw, and nothing happens once isClosing
        /// is set.
        /// </summary>
        private void updateCameraMotionState(System.Guid cameraId, bool motionStarted)
        {
            if (!isClosing)
            {
                if (viewItemUserControl.InvokeRequired)
                {
                    updateCameraMotionStateDelegate method = new updateCameraMotionStateDelegate(updateCameraMotionState);
                    viewItemUserControl.BeginInvoke(method, cameraId, motionStarted);
                }
                else
                {
                    List<MapItem> tabs = this._mapViewItem.Maps;
                    for (int tabNumber = 0; tabNumber < tabs.Count; tabNumber++)
                    {
                        for (int camNumber = 0; camNumber < tabs[tabNumber].MapCameras.Count; camNumber++)
                        {
                            if (tabs[tabNumber].MapCameras[camNumber].CameraId.ToString().Equals(cameraId.ToString()))
                            {
                                tabs[tabNumber].MapCameras[camNumber].MotionStarted = motionStarted;
                                viewItemUserControl.updateCameraState(tabs[tabNumber].MapCameras[camNumber]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outputs are matched in each tab's MapOutputs by OutputID. The activation flag is set on
        /// the first match per tab and then redrawn through the control's updateOutputState.
        /// </summary>
        private void updateOutputState(System.Guid outputId, bool outputActivated)
        {
            if (!isClosing)
            {
                if (viewItemUserControl.InvokeRequired)
                {
                    updateOutputStateDelegate method = new updateOutputStateDelegate(updateOutputState);
                    viewItemUserControl.BeginInvoke(method, outputId, outputActivated);
                }
                else
                {
                    List<MapItem> tabs = this._mapViewItem.Maps;
                    for (int tabNumber = 0; tabNumber < tabs.Count; tabNumber++)
                    {
                        for (int outputNumber = 0; outputNumber < tabs[tabNumber].MapOutputs.Count; outputNumber++)
                        {
                            if (tabs[tabNumber].MapOutputs[outputNumber].OutputID.ToString().Equals(outputId.ToString()))
                            {
                                tabs[tabNumber].MapOutputs[outputNumber].IsActivated = outputActivated;
                                viewItemUserControl.updateOutputState(tabs[tabNumber].MapOutputs[outputNumber]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inputs are kept on the map as MapAlerts, so an input event is matched against AlertGuid.
        /// This variant reads _mapViewItem.Maps afresh on each access instead of holding the list
        /// in a local, but visits the same items.
        /// </summary>
        private void updateInputState(System.Guid inputId, bool inputActivated)
        {
            if (!isClosing)
            {
                if (viewItemUserControl.InvokeRequired)
                {
                    updateInputStateDelegate method = new updateInputStateDelegate(updateInputState);
                    viewItemUserControl.BeginInvoke(method, inputId, inputActivated);
                }
                else
                {
                    for (int tabNumber = 0; tabNumber < this._mapViewItem.Maps.Count; tabNumber++)
                    {
                        for (int alertNumber = 0; alertNumber < this._mapViewItem.Maps[tabNumber].MapAlerts.Count; alertNumber++)
                        {
                            if (this._mapViewItem.Maps[tabNumber].MapAlerts[alertNumber].AlertGuid.ToString().Equals(inputId.ToString()))
                            {
                                this._mapViewItem.Maps[tabNumber].MapAlerts[alertNumber].IsActivated = inputActivated;
                                viewItemUserControl.updateInputState(this._mapViewItem.Maps[tabNumber].MapAlerts[alertNumber]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an incoming alert state to what the map control shows and, for some states, to
        /// display changes. The initialize-active state is shown as a new alarm without touching
        /// any display. Show-camera is also shown as a new alarm and then stores the current
        /// displays and activates the alert's scenario view. Handle-all and restore-alarm-view
        /// bring back the stored views when the alert has a scenario view. Any other state goes
        /// unchanged to the control and to setNewAlertState.
        /// </summary>
        private void incomingAlertNotification(object sender, MapHandler.IncomingAlertEvents e)
        {
            try
            {
                // state is the value passed on. It starts as the received state and is rewritten
                // only for the initialize-active and show-camera cases, while the branch tests
                // below keep reading e.State.
                int state = e.State;
                if (e.State == MAP_SEND_INITIALIZE_STATE_ACTIVE)
                {
                    Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification type: "
                        + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_INITIALIZE_STATE_ACTIVE",false);
                    // Both the control and setNewAlertState receive the new-alarm state, not the
                    // initialize state.
                    state = MAP_SEND_NEW_ALARM;
                    viewItemUserControl.setAlertState(e.AlertTyp, state);
                    setNewAlertState(e.AlertTyp, state);
                }
                else
                {
                    // Example: MAP_SEND_SHOW_CAMERA makes showAlertView true and state
                    // MAP_SEND_NEW_ALARM, so the control marks a new alarm and the scenario is
                    // then shown. MAP_SEND_HANDLE_ALL leaves state as received and only restores.
                    bool showAlertView = false;
                    if (e.State == MAP_SEND_SHOW_CAMERA)
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification type: "
                         + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_SHOW_CAMERA",false);
                        showAlertView = true;
                        state = MAP_SEND_NEW_ALARM;
                    }
                    // Looked up once and shared by the restore and show branches. Null means the
                    // alert has no scenario, which skips both display changes but still updates
                    // the alert state.
                    ScenarioView scenarioView = getAlertScenarioViewOf(e.AlertTyp);
                    if ((e.State == MAP_SEND_HANDLE_ALL || e.State == MAP_SEND_RESTORE_ALARMVIEW) && scenarioView != null)
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification type: "
                         + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_HANDLE_ALL|MAP_SEND_RESTORE_ALARMVIEW ", false);
                        // The restore runs before the alert state is updated and reuses the
                        // snapshot taken when an alert was last shown.
                        restoreInitialView(scenarioView.ScenarioViewMonitors, e.SourceReason);
                    }
                    viewItemUserControl.setAlertState(e.AlertTyp, state);
                    setNewAlertState(e.AlertTyp, state);
                    if (showAlertView)
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification showAlertView: " + showAlertView.ToString()
                             + " type: "
                        + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_SHOW_CAMERA", false);
                        if (scenarioView != null)
                        {
                            Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification sceanrioView: " + scenarioView.ScenarioName
                                + " type: "
                        + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_SHOW_CAMERA", false);
                            // Storing must come before activateScenarioView, because activation
                            // replaces what the monitors show and the snapshot is what
                            // restoreInitialView later brings back.
                            storeInitialView(scenarioView.ScenarioViewMonitors);
                            activateScenarioView(scenarioView, true, e.SourceReason);
                        }
                        else
                        {
                            Logging.Logging.Instance.printOut("ControlRoomViewitemManager: incomingAlertNotification scenarioView not found type: "
                        + e.AlertTyp.ToString() + " state:" + e.State.ToString() + " = MAP_SEND_SHOW_CAMERA", false);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception ends processing of this notification. It goes only to the console,
                // not to the plugin log, and does not reach the event source.
                System.Console.WriteLine("Exception in incoming Alert!");
            }
        }

        /// <summary>
        /// Shows a scenario on each of its monitors. The scenario's map is selected first when
        /// mapExists confirms it and it is not already selected. Each monitor carries either a view
        /// point, sent with its layouts and dwell time, or a single preset camera; a monitor with
        /// neither is skipped. Before sending, a replace check for the monitor's display type asks
        /// whether the display already shows the same content. For any other display type the check
        /// is skipped and the content is sent.
        /// </summary>
        private void activateScenarioView(ScenarioView scenarioView, bool isAlarmDriven, string sourceReason)
        {
            if (mapExists(scenarioView.MapId))
            {
                if (!scenarioView.MapId.ToString().Equals(this._mapViewItem.SelectedMap.ToString()))
                {
                    this._mapViewItem.SelectedMap = scenarioView.MapId;
                }
            }
            foreach (ScenarioViewMonitor scenarioMonitor in scenarioView.ScenarioViewMonitors)
            {
                // A view point takes precedence; the monitor's preset camera is used only when the
                // view point id is Guid.Empty.
                if (scenarioMonitor.ScenarioViewPoint.ViewPointId != System.Guid.Empty)
                {
                    MapViewPoint viewPoint = getViewPointByGuid(scenarioMonitor.ScenarioViewPoint.ViewPointId);
                    CustomViewLayout systemMonitorLayout = viewPoint.SystemMonitorLayout;
                    CustomLayout jleMonitorLayout = viewPoint.JohnLayMonitorLayout;
                    List<object> viewItems = viewPoint.ViewPointItem;
                    string viewPointName = viewPoint.ViewPointName;
                    int secondsToShow = viewPoint.SecondsToShow;
                    // Starts true, so a monitor type other than X display, bottom or secondary
                    // monitor always gets the content.
                    bool bReplaceCurrent = true;
                    if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Smart_X_Display)
                    {
                        bReplaceCurrent = replaceCurrentDisplayedViewPointOnXDisplay(scenarioMonitor, jleMonitorLayout, viewItems);
                    }
                    else if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Bottom_Monitor 
                        || scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Secondary)
                    {
                        bReplaceCurrent = replaceCurrentDisplayedViewPointOnSmartClient(scenarioMonitor, systemMonitorLayout, viewItems);
                    }
                    if (bReplaceCurrent)
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: activateScenarioView viewPoint: "
                        + scenarioView.ScenarioName + " on " + scenarioMonitor.ScenarioMonitor.Name,false);
                        // The title "Alarm Camera live view" is what
                        // storeInitialViewSystemMonitors and the smart-client replace checks look
                        // for to recognise a view put up by this code.
                        showMultiCamera(viewPointName, secondsToShow, viewItems, viewPoint.ViewId, scenarioMonitor.ScenarioMonitor, "Alarm Camera live view", systemMonitorLayout, jleMonitorLayout, isAlarmDriven, sourceReason);
                    }
                    else
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: activateScenarioView viewPoint ReplaceCurrent = false: "
                        + scenarioView.ScenarioName + " on " + scenarioMonitor.ScenarioMonitor.Name,false);
                    }
                }
                else if (scenarioMonitor.MapPresetCamera.CameraGuid != System.Guid.Empty)
                {
                    // The single preset camera is wrapped in a one-item list so it goes through
                    // the same showMultiCamera path as a view point.
                    List<object> viewItems = new List<object>();
                    viewItems.Add(scenarioMonitor.MapPresetCamera);
                    Item camItem = Configuration.Instance.GetItem(scenarioMonitor.MapPresetCamera.CameraGuid, Kind.Camera);
                    // If the camera is not in the configuration, the view keeps an empty name
                    // instead of failing.
                    string viewPointName = "";
                    if (camItem != null)
                    {
                        viewPointName = camItem.Name;
                    }
                    // Unlike the view-point branch, no dwell time, view id or layouts are passed
                    // for a single camera.
                    int secondsToShow = 0;
                    bool bReplaceCurrent = true;
                    if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Smart_X_Display)
                    {
                        bReplaceCurrent = replaceCurrentDisplayedCameraOnXDisplay(scenarioMonitor);
                    }
                    else if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Bottom_Monitor 
                        || scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Secondary)
                    {
                        bReplaceCurrent = replaceCurrentDisplayedCameraOnSmartClient(scenarioMonitor);
                    }
                    if (bReplaceCurrent)
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: activateScenarioView single Camera: "
                        + scenarioView.ScenarioName + " on " + scenarioMonitor.ScenarioMonitor.Name,false);
                        showMultiCamera(viewPointName, secondsToShow, viewItems, System.Guid.Empty, scenarioMonitor.ScenarioMonitor,
                            "Alarm Camera live view", null, null, isAlarmDriven, sourceReason);
                    }
                    else
                    {
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: activateScenarioView single Camera ReplaceCurrent = false: "
                        + scenarioView.ScenarioName + " on " + scenarioMonitor.ScenarioMonitor.Name,false);
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots the selected map and each scenario monitor's current content for
        /// restoreInitialView. mapToStore is overwritten on every call, so the map saved is the one
        /// selected at the latest show.
        /// </summary>
        private void storeInitialView(List<ScenarioViewMonitor> scenarioMonitors)
        {
            this.mapToStore = this._mapViewItem.SelectedMap;
            storeInitialViewSystemMonitors(scenarioMonitors);
            storeInitialViewsOnSmartXDisplay(scenarioMonitors);
        }

        /// <summary>
        /// For each X display among the scenario monitors, copies the current devices, layout id,
        /// view id, layout rectangles and displayed type into the Restore* properties. Nothing is
        /// copied while the display already shows alarm content, so a second alarm arriving before
        /// a restore keeps the pre-alarm snapshot instead of saving the first alarm's view. An
        /// uninitialized display keeps whatever snapshot it had.
        /// </summary>
        private void storeInitialViewsOnSmartXDisplay(List<ScenarioViewMonitor> scenarioMonitors)
        {
            foreach (ScenarioViewMonitor scenarioMonitor in scenarioMonitors)
            {
                if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Smart_X_Display)
                {
                    X_Display display = (scenarioMonitor.ScenarioMonitor as X_Display);
                    try
                    {
                        if (display.Initialized)
                        {
                            if (display.CurrentDisplayedType != BellaLix.Plugin.Map.MapContentType.MapItems.Display.X_Display.DISPLAYEDTYPE_ALARM)
                            {
                                display.RestoreDisplayedDevices = display.CurrentDisplayedCameras;
                                display.RestoreDisplayedLayoutId = display.CurrentDisplayedLayoutId;
                                display.RestoreViewId = display.CurrentViewId;
                                display.RestoredLayoutRectangles = display.CurrentLayoutRectangles;
                                display.RestoreDisplayedType = display.CurrentDisplayedType;
                            }
                        }
                    }
                    catch (System.Exception exc)
                    {
                        // A failure on one display is logged, and the loop goes on to the next
                        // monitor.
                        Logging.Logging.Instance.printOut("ControlRoomViewitemManager: storeInitialViewsOnSmartXDisplay " + display.Name + " exception: " + exc.Message,false);
                    }
                }
            }
        }

        /// <summary>
        /// For bottom and secondary monitors, saves the view currently sent to that monitor. A
        /// monitor with no current view clears both its saved view and its window FQID, which makes
        /// the restore close the window instead.
        /// </summary>
        private void storeInitialViewSystemMonitors(List<ScenarioViewMonitor> scenarioMonitors)
        {
            foreach (ScenarioViewMonitor scenarioMonitor in scenarioMonitors)
            {
                if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Bottom_Monitor  
                    || scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Secondary)
                {
                    Monitor monitor = scenarioMonitor.ScenarioMonitor;
                    if (monitor.Initialized)
                    {
                        ViewAndLayoutItem currentView = monitor.CurrentDisplayedSystemMonitorView;
                        if (currentView != null)
                        {
                            // Contains is used, so any view whose name includes the alarm title
                            // counts as alarm content and leaves the earlier saved view as the
                            // restore target.
                            if (!currentView.Name.Contains("Alarm Camera live view"))
                            {
                                monitor.RestoreSystemMonitorView = currentView;
                            }
                        }
                        else
                        {
                            monitor.RestoreSystemMonitorView = null;
                            monitor.MilestonteWindowFQID = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the map selection to the one stored at alarm time, unless nothing was stored
        /// (Guid.Empty) or it is already selected. X displays are then restored before system
        /// monitors. mapToStore is not reset here, so a later restore without a new store switches
        /// back to the same map.
        /// </summary>
        private void restoreInitialView(List<ScenarioViewMonitor> scenarioMonitors, string sourceReason)
        {
            if (!this.mapToStore.ToString().Equals(System.Guid.Empty.ToString()) 
                && !this.mapToStore.ToString().Equals(this._mapViewItem.SelectedMap.ToString()))
            {
                this._mapViewItem.SelectedMap = this.mapToStore;
            }
            restoreInitialViewOnSmartXDisplay(scenarioMonitors, sourceReason);
            restoreInitialViewSystemMonitors(scenarioMonitors);
        }

        /// <summary>
        /// Replays the snapshot on each initialized X display. When the saved type is the alarm
        /// type nothing is shown, in line with storeInitialViewsOnSmartXDisplay, which never saves
        /// while alarm content is up. The saved layout id is resolved against the display's custom
        /// layouts; when no layout has that id, for example a saved id of -1, the layout stays
        /// null.
        /// </summary>
        private void restoreInitialViewOnSmartXDisplay(List<ScenarioViewMonitor> scenarioMonitors, string sourceReason)
        {
            foreach (ScenarioViewMonitor scenarioMonitor in scenarioMonitors)
            {
                if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Smart_X_Display)
                {
                    X_Display display = (scenarioMonitor.ScenarioMonitor as X_Display);
                    if (display.Initialized)
                    {
                        if (display.RestoreDisplayedType != BellaLix.Plugin.Map.MapContentType.MapItems.Display.X_Display.DISPLAYEDTYPE_ALARM)
                        {
                            SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout jleLayout = null;
                            foreach (SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout layout in display.CustomLayouts)
                            {
                                if (layout.ID == display.RestoreDisplayedLayoutId)
                                {
                                    jleLayout = layout;
                                    break;
                                }
                            }
                            // The stored displayed type goes in the argument where activation
                            // passes its view title, and isAlarmDriven is true here as well.
                            showMultiCamera("Restored view:", 0, display.RestoreDisplayedDevices, display.RestoreViewId, 
                                scenarioMonitor.ScenarioMonitor, display.RestoreDisplayedType, null, jleLayout, true, sourceReason);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// For each initialized bottom or secondary monitor, resends the saved view and rebuilds
        /// CurrentDisplayedCameras from its children, so later replace checks compare against what
        /// is shown. A monitor with no saved view has its window closed and its current view
        /// cleared.
        /// </summary>
        private void restoreInitialViewSystemMonitors(List<ScenarioViewMonitor> scenarioMonitors)
        {
            foreach (ScenarioViewMonitor scenarioMonitor in scenarioMonitors)
            {
                if (scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Bottom_Monitor  || scenarioMonitor.ScenarioMonitor.Type == BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor.DisplayType.Secondary)
                {
                    Monitor monitor = scenarioMonitor.ScenarioMonitor;
                    if (monitor.Initialized)
                    {
                        ViewAndLayoutItem systemMonitorViewItem = monitor.RestoreSystemMonitorView;
                        if (systemMonitorViewItem != null)
                        {
                            // Here the name must equal the alarm title exactly for the saved view
                            // to be skipped, while storing tested with Contains.
                            if (!systemMonitorViewItem.Name.Equals("Alarm Camera live view"))
                            {
                                MultiWindowControllerExtension.Instance.sendViewToMonitor(systemMonitorViewItem, monitor);
                                monitor.CurrentDisplayedSystemMonitorView = systemMonitorViewItem;
                                // Built child by child: built-in camera children become
                                // MapPresetCam, carousel children a CarrousselViewItem and HTML
                                // children a SpecialViewItem. Any other child is left out.
                                List<object> viewItemsPoint = new List<object>();
                                foreach (Item child in systemMonitorViewItem.GetChildren())
                                {
                                    var itemType = child.GetType();
                                    string fullTypeName = itemType.FullName;
                                    // Camera children are recognised by the built-in camera view
                                    // item id. The MapPresetCam is built from the CameraId
                                    // property, with fixed values for its other arguments.
                                    if (child.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                                    {
                                        MapPresetCam camera = new MapPresetCam(new System.Guid(child.Properties["CameraId"]), "FIX", 100, System.Drawing.Color.Black, true, System.DateTime.MinValue, 0);
                                        viewItemsPoint.Add(camera);
                                    }
                                    else if (child.GetType().FullName == "VideoOS.RemoteClient.Plugin.Carrousel.CarrouselViewItem")
                                    {
                                        // The carousel is recognised by its runtime type name, and
                                        // its contents are read by reflection through the Items
                                        // property and each item's Camera.CameraId.
                                        var itemsProp = itemType.GetProperty("Items");
                                        // A missing or non-enumerable Items property returns from
                                        // the whole method. Later children and monitors in this
                                        // call are then not processed, and CurrentDisplayedCameras
                                        // is not set for this monitor.
                                        if (itemsProp == null) return;
                                        var itemsObject = itemsProp.GetValue(child) as IEnumerable<object>;
                                        if (itemsObject == null) return;
                                        List<CarrousselItem> carrullselItems = new List<CarrousselItem>();
                                        foreach (var items in itemsObject)
                                        {
                                            var cameraProp = items.GetType().GetProperty("Camera");
                                            var cameraObj = cameraProp?.GetValue(items);
                                            // Carousel entries without a camera object, or whose
                                            // camera has no CameraId value, are skipped.
                                            if (cameraObj == null) continue;
                                            var camIdProp = cameraObj.GetType().GetProperty("CameraId");
                                            var camIdObj = camIdProp?.GetValue(cameraObj);
                                            if (camIdObj != null)
                                            {
                                                var cameraGuid = System.Guid.Parse(camIdObj.ToString());
                                                carrullselItems.Add(new CarrousselItem(cameraGuid, 0));
                                            }
                                        }
                                        viewItemsPoint.Add(new CarrousselViewItem(carrullselItems));

                                    }
                                    else if (fullTypeName == "VideoOS.RemoteClient.Plugin.HtmlViewItem.HtmlViewItem")
                                    {
                                        // HTML children contribute their Url, and an empty or
                                        // missing Url adds nothing.
                                        var urlProp = itemType.GetProperty("Url");
                                        string url = urlProp?.GetValue(child)?.ToString();
                                        if (!string.IsNullOrEmpty(url))
                                        {
                                            SpecialViewItem specialViewItem = new SpecialViewItem(url);
                                            viewItemsPoint.Add(specialViewItem);
                                        }
                                    }
                                }
                                // Assigned after the loop, so the new list replaces what the
                                // monitor held before instead of extending it.
                                monitor.CurrentDisplayedCameras = viewItemsPoint;
                            }

                        }
                        else
                        {
                            // No saved view, the state storeInitialViewSystemMonitors leaves when
                            // the monitor had no current view, closes the monitor's window.
                            MultiWindowControllerExtension.Instance.closeWindowOnScreen(monitor);
                            monitor.CurrentDisplayedSystemMonitorView = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the X display already shows this view point: the same layout and
        /// the same preset cameras. The layout counts as the same when the display's layout id is
        /// -1 and no layout is given, or when the ids match; a different layout gives true.
        /// Example: display on layout 4 showing [camA, camB], view point on layout 4 with [camB,
        /// camA]. The counts are 2 and 2 and both cameras are found, so the result is false and
        /// nothing is resent; order does not matter.
        /// </summary>
        private bool replaceCurrentDisplayedViewPointOnXDisplay(ScenarioViewMonitor scenarioMonitor,
            SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout jleLayout, List<object> viewPointItems)
        {
            X_Display display = (scenarioMonitor.ScenarioMonitor as X_Display);
            bool bRetVal = true;
            bool sameLayout = false;
            if (display.CurrentDisplayedLayoutId == -1 && jleLayout == null)
            {
                sameLayout = true;
            }
            else if (jleLayout != null)
            {
                if (display.CurrentDisplayedLayoutId == jleLayout.ID)
                {
                    sameLayout = true;
                }
            }
            if (sameLayout)
            {
                // A different item count returns true before any item is compared.
                if (viewPointItems.Count != display.CurrentDisplayedCameras.Count)
                {
                    return true;//replace
                }
                // Only MapPresetCam items are compared, through the list's Contains. With equal
                // counts but no such items at all, bRetVal stays true and the view is resent.
                foreach (object viewPointItem in viewPointItems)
                {
                    if (viewPointItem.GetType() == typeof(MapPresetCam))
                    {
                        if (!display.CurrentDisplayedCameras.Contains(viewPointItem))
                        {
                            return true;//replace
                        }
                        bRetVal = false;
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns false only when the X display shows exactly one item and it is this scenario's
        /// preset camera. Example: current [camA] with preset camA gives false; [camA, camB] gives
        /// true by the count test; an empty list fails Contains and gives true.
        /// </summary>
        private bool replaceCurrentDisplayedCameraOnXDisplay(ScenarioViewMonitor scenarioMonitor)
        {
            X_Display display = (scenarioMonitor.ScenarioMonitor as X_Display);
            if (display.CurrentDisplayedCameras.Count > 1)
            {
                return true;//replace
            }
            else if (!display.CurrentDisplayedCameras.Contains(scenarioMonitor.MapPresetCamera))
            {
                return true;//replace
            }
            else
            {
                return false;//not replace
            }
        }

        /// <summary>
        /// Searches every configured window whose first child is a view named with the alarm title
        /// and compares its children with the view point items position by position. Only positions
        /// where both sides are cameras are compared, using lower-cased Guid text, so case
        /// differences do not matter. True results when no such window exists or on any exception;
        /// for example, a window with more children than the view point has items makes
        /// viewPointItem[i] throw, and the catch returns true.
        /// </summary>
        private bool replaceCurrentDisplayedViewPointOnSmartClient(ScenarioViewMonitor scenarioMonitor, CustomViewLayout layout,
            List<object> viewPointItem)
        {
            bool bRetVal = true;
            try
            {
                List<Item> windows = Configuration.Instance.GetItemsByKind(Kind.Window);
                foreach (Item windowItem in windows)
                {
                    ViewAndLayoutItem viewItem = windowItem.GetChildren().FirstOrDefault() as ViewAndLayoutItem;
                    if (viewItem != null)
                    {
                        if (viewItem.Name.Equals("Alarm Camera live view"))
                        {
                            List<Item> childrens = viewItem.GetChildren();
                            for (int i = 0; i < childrens.Count; i++)
                            {
                                if (viewPointItem[i].GetType() == typeof(MapPresetCam)
                                    && childrens[i].Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                                {
                                    if ((viewPointItem[i] as MapPresetCam).CameraGuid.ToString().ToLower().Equals(childrens[i].Properties["CameraId"].ToLower()))
                                    {
                                        bRetVal = false;
                                    }
                                    else
                                    {
                                        // A camera that differs in position returns true, while a
                                        // match only sets false and the loop goes on.
                                        return true; // replace
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return true;
            }
            return bRetVal;
        }


        /// <summary>
        /// Looks through the alarm-titled windows for one that already shows only this preset
        /// camera. An alarm-titled window with more than one child returns true at once, even if a
        /// later window would match. A single camera child is compared using lower-cased Guid text.
        /// When no window returns earlier, or an exception such as a window with no children
        /// reaching Properties is swallowed, the method returns true.
        /// </summary>
        private bool replaceCurrentDisplayedCameraOnSmartClient(ScenarioViewMonitor scenarioMonitor)
        {
            bool bRetVal = true;
            System.Guid cameraItemGuid = scenarioMonitor.MapPresetCamera.CameraGuid;
            try
            {
                List<Item> windows = Configuration.Instance.GetItemsByKind(Kind.Window);
                foreach (Item windowItem in windows)
                {
                    ViewAndLayoutItem viewItem = windowItem.GetChildren().FirstOrDefault() as ViewAndLayoutItem;
                    if (viewItem != null)
                    {
                        if (viewItem.Name.Equals("Alarm Camera live view"))
                        {
                            List<Item> childrens = viewItem.GetChildren();
                            if (childrens.Count > 1)
                            {
                                return true;//replace
                            }
                            else
                            {
                                Item viewPointItem = childrens.FirstOrDefault();
                                if (viewPointItem.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                                {
                                    if (cameraItemGuid.ToString().ToLower().Equals(viewPointItem.Properties["CameraId"].ToLower()))
                                    {
                                        // Returns false when that window shows the same camera,
                                        // and keeps true when it shows a different one.
                                        return false;//not replace
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return bRetVal;
        }

        /// <summary>
        /// Runs on the UI thread through CallOnUiThread, since it may show a message box or open
        /// playback. It collects the Guids of existing cameras (checkIfCamExists) from every
        /// monitor of the alert's scenario: the preset cameras in a view point, or the single
        /// preset camera. The list is not deduplicated, so a camera on two monitors appears twice.
        /// Found cameras go to showPlaybackOf. A scenario with no monitors or no existing cameras
        /// gets the extended message, and an alert without a scenario gets the short one.
        /// Exceptions are swallowed.
        /// </summary>
        private void incomingAlertPlayback(object sender, MapHandler.IncomingAlertPlaybackEvent e)
        {
            ClientControl.Instance.CallOnUiThread(() => {
                try
                {
                    ScenarioView scenarioView = getAlertScenarioViewOf(e.AlertItem.AlertId);
                    if (scenarioView != null)
                    {
                        List<System.Guid> camList = new List<System.Guid>();
                        if (scenarioView.ScenarioViewMonitors.Count > 0)
                        {
                            foreach (ScenarioViewMonitor scenarioMonitor in scenarioView.ScenarioViewMonitors)
                            {
                                if (scenarioMonitor.ScenarioViewPoint.ViewPointId != System.Guid.Empty)
                                {
                                    CustomViewLayout systemMonitorLayout = getSystemMonitorViewLayoutOfPoint(scenarioMonitor.ScenarioViewPoint.ViewPointId);
                                    CustomLayout jleMonitorLayout = getJohnLayMonitorViewLayoutOfPoint(scenarioMonitor.ScenarioViewPoint.ViewPointId);
                                    List<object> viewItems = getViewPointItemsOfPoint(scenarioMonitor.ScenarioViewPoint.ViewPointId);
                                    for (int viewItemIndex = 0; viewItemIndex < viewItems.Count; viewItemIndex++)
                                    {
                                        if (viewItems[viewItemIndex].GetType() == typeof(MapPresetCam))
                                        {
                                            if (checkIfCamExists((viewItems[viewItemIndex] as MapPresetCam).CameraGuid))
                                            {
                                                camList.Add((viewItems[viewItemIndex] as MapPresetCam).CameraGuid);
                                            }
                                        }
                                    }
                                }
                                else if (scenarioMonitor.MapPresetCamera.CameraGuid != System.Guid.Empty)
                                {
                                    if (checkIfCamExists(scenarioMonitor.MapPresetCamera.CameraGuid))
                                    {
                                        camList.Add(scenarioMonitor.MapPresetCamera.CameraGuid);
                                    }
                                }
                            }
                            if (camList.Count > 0)
                            {
                                showPlaybackOf(e.IsBrowsePlaybackMode, camList, e.AlertItem, e.AlertState);
                            }
                            else
                            {
                                MessageBox.Show(MapContentControlResources.MsgNoCamerasForPlaybackExt, MapContentControlResources.TitMsgNoCamerasForPlayback, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            MessageBox.Show(MapContentControlResources.MsgNoCamerasForPlaybackExt, MapContentControlResources.TitMsgNoCamerasForPlayback, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show(MapContentControlResources.MsgNoCamerasForPlayback, MapContentControlResources.TitMsgNoCamerasForPlayback, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (System.Exception)
                {
                }
            });
        }

        /// <summary>
        /// Linear search returning the first item whose Name equals name under the case-sensitive
        /// string ==, or null when the list is empty or nothing matches.
        /// </summary>
        private VideoOS.Platform.Item FindName(string name, List<VideoOS.Platform.Item> items)
        {
            foreach (VideoOS.Platform.Item i in items)
                if (i.Name == name)
                    return i;
            return null;
        }
    }
}
