/*
 * Handles the events raised by the map view: it opens live views for cameras, view points, lasso
 * selections and scenarios, activates outputs, triggers events and commands, switches maps,
 * removes items from the selected map, changes item icons and opens edit frames. Each handler
 * chooses its branch by comparing the event's type string with a fixed literal, so a type with no
 * matching branch does nothing. The removal handlers share one pattern: read the map list from
 * _mapViewItem, remove the matching entry from the currently selected map, assign the list back,
 * then remove the item's visual from viewItemUserControl. The icon handlers set the item's image
 * path to a chosen file or a default and then call SaveAndTransmitProperties(true).
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.ConfigurationItems;
using System.Web.Services;
using System.Net.Sockets;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using VideoOS.Platform.Messaging;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using SELRANO.Milestone.SmartXDisplay.UI;
using VideoOS.Platform.Proxy.AlarmClient;


namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// With view items of type ViewItemManager its possible to receive view item events.
    /// 
    /// All events can also be received with the ViewItemPlugin class, but its recommended 
    /// to use the ViewItemManager instead with the methods described and shown with sample 
    /// code for FireEvent.
    /// 
    /// There are the following events possible:
    /// - Initialize         : Called for every open window (e.g. for each tab in the Smart Client) when the view item is created.
    ///                        Can be used to setup references to properties etc.
    /// - Selected           : If used in a float window as only view item, the selected handling is done automatically.
    ///                        ViewItemManagers inside format windows are changing the in selected state as windows in the Toolbar tab is clicked.
    ///                        These events can be used to check if share capability (e.g. the current video being shown) should be enabled.
    /// - Deselected         : See Selected.
    /// - Closed             : If view needs to do clean up, use this event. Specially in cases there there could be an in selected state left before closing.
    /// - PropertiesChanged  : Can be called if ViewItemManager set up properties for a view item and admin or user has changed them (realtime if the client support it) 
    /// - ShowPTZ            : Can be used to show/hide PTZ controls like joystick etc. Will be called if PTZ capability has changed or multi camera has changed.
    /// 
    /// See method FireEvent how the ViewItemManager can send events to listening ViewItemManagers under same window.
    /// </summary>        
    public partial class ControlRoomViewItemManager : ViewItemManager
    {


        #region Events handling

        // camera or view point selected
        private void _CameraOrViewPointSelectedEvent(object sender, BellaLix.Plugin.Map.MapHandler.ViewSelectedEvent e)
        {
            // The ViewType comparison is an ordinal, case-sensitive string Equals, so "camview"
            // matches no branch. A null ViewType throws before any branch runs, and a type outside
            // the four literals returns without doing anything.
            if (e.ViewType.Equals("CAMVIEW"))
            {
                // Only the first GUID in SelectedSource is used, so an empty source throws on the
                // indexer. The target screen comes from the event; the 0 and empty-string
                // arguments are fixed for every camera view opened here.
                showSingleCamera(e.SelectedSource[0], 0, e.SelectedScreen, "Map Camera live view", string.Empty);
            }
            else if (e.ViewType.Equals("POINTVIEW"))
            {
                // The GUID must resolve to a stored view point, because the next lines read its
                // properties without a null check.
                MapViewPoint pointView = getViewPointByGuid(e.SelectedSource[0]);
                Guid ViewId = pointView.ViewId;
                CustomViewLayout SystemMonitorLayout = pointView.SystemMonitorLayout;
                SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout JohnLayMonitorLayout = pointView.JohnLayMonitorLayout;
                List<object> ViewPointItem = pointView.ViewPointItem;
                String ViewPointName = pointView.ViewPointName;
                int SecondsToShow = pointView.SecondsToShow;
                // Everything that describes the view is taken from the stored view point: its
                // name, its display time, its list of items, its id and both layouts. Only the
                // screen comes from the event.
                showMultiCamera(ViewPointName, SecondsToShow, ViewPointItem, ViewId, e.SelectedScreen, "Multi Camera live view", SystemMonitorLayout, JohnLayMonitorLayout, false, string.Empty);
            }
            else if (e.ViewType.Equals("LASSOVIEW"))
            {
                // A lasso has no stored view point behind it, so an ad-hoc view is built. Each
                // selected camera is wrapped in a MapPresetCam whose preset name is "FIX", and the
                // view is opened with -1 seconds, Guid.Empty as its view id and null layouts. For
                // example, three lassoed cameras give a list of three MapPresetCam entries, in
                // selection order.
                String lassoName = "Map Lasso";
                List<object> ViewPointItem = new List<object>();
                // An empty selection still reaches showMultiCamera, with an empty item list.
                foreach (Guid cameraGuid in e.SelectedSource)
                {
                    BellaLix.Plugin.Map.MapContentType.MapItems.MapPresetCam cameraPreset = new BellaLix.Plugin.Map.MapContentType.MapItems.MapPresetCam();
                    cameraPreset.CameraGuid = cameraGuid;
                    cameraPreset.PresetName = "FIX";
                    ViewPointItem.Add(cameraPreset);
                }
                // The lasso view goes to e.SelectedScreen and is labelled with the fixed name "Map
                // Lasso".
                showMultiCamera(lassoName, -1, ViewPointItem, Guid.Empty, e.SelectedScreen, "Multi Camera live view", null, null, false, string.Empty);
            }
            else if (e.ViewType.Equals("SCENARIOVIEW"))
            {
                // The scenario is looked up by the first source GUID. If no scenario has that id,
                // the null check skips the branch and nothing happens.
                ScenarioView scenarioView = getScenarioViewById(e.SelectedSource[0]);
                if (scenarioView != null)
                {
                    // The map is switched only when the scenario's map still exists. A scenario
                    // whose map is gone still opens its monitors, and the current map stays as it
                    // is.
                    if (mapExists(scenarioView.MapId))
                    {
                        _mapViewItem.SelectedMap = scenarioView.MapId;
                    }
                    // Each monitor entry gets exactly one kind of view. An entry with a non-empty
                    // view point id gets that view point. An entry that has no view point but has
                    // a non-empty preset camera GUID gets that single camera. An entry with
                    // neither is skipped.
                    foreach (ScenarioViewMonitor scenarioViewMonitor in scenarioView.ScenarioViewMonitors)
                    {
                        if (scenarioViewMonitor.ScenarioViewPoint.ViewPointId != Guid.Empty)
                        {
                            // As in the POINTVIEW branch, the id must resolve to a view point,
                            // because its members are read directly.
                            MapViewPoint pointView = getViewPointByGuid(scenarioViewMonitor.ScenarioViewPoint.ViewPointId);
                            CustomViewLayout SystemMonitorLayout = pointView.SystemMonitorLayout;
                            SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout JohnLayMonitorLayout = pointView.JohnLayMonitorLayout;
                            List<object> ViewPointItem = pointView.ViewPointItem;
                            string sName = pointView.ViewPointName;
                            int iSecondsToShow = pointView.SecondsToShow;
                            // Unlike the other branches, the screen is taken from the monitor
                            // entry and not from e.SelectedScreen. This lets one scenario fill
                            // several screens in a single pass.
                            showMultiCamera(sName, iSecondsToShow, ViewPointItem, pointView.ViewId, scenarioViewMonitor.ScenarioMonitor, "Scenario Multi Camera live view", SystemMonitorLayout, JohnLayMonitorLayout, false, string.Empty);
                        }
                        else
                        {
                            if (scenarioViewMonitor.MapPresetCamera.CameraGuid != Guid.Empty)
                            {
                                // The single preset camera is wrapped in a one-element list, so it
                                // goes through the same multi-camera path as a view point.
                                List<object> ViewPointItem = new List<object>();
                                ViewPointItem.Add(scenarioViewMonitor.MapPresetCamera);
                                String sName = "";
                                // The view name is the camera's configured name. If the
                                // configuration has no camera with that GUID, the name stays an
                                // empty string and the view still opens.
                                Item item = Configuration.Instance.GetItem(scenarioViewMonitor.MapPresetCamera.CameraGuid, Kind.Camera);
                                if (item != null)
                                {
                                    sName = item.Name;
                                }
                                // A preset camera opened from a scenario uses 0 seconds. A lasso
                                // view uses -1.
                                int iSecondsToShow = 0;
                                showMultiCamera(sName, iSecondsToShow, ViewPointItem, Guid.Empty, scenarioViewMonitor.ScenarioMonitor, "Scenario Multi Camera live view", null, null, false, string.Empty);
                            }
                        }
                    }
                }
            }
        }

        // output selected
        private void _OutputSelectedEvent(object sender, BellaLix.Plugin.Map.MapHandler.OutputSelectedEvent e)
        {
            // GetItem looks up the output by its GUID. The output must exist, because FQID is read
            // from the result without a check.
            Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(e.SelectedOutput, Kind.Output);
            // The activation is sent as a "Control.OutputActivate" message addressed to the
            // output's FQID. The output is not driven directly.
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message("Control.OutputActivate"), outputItem.FQID);
        }

        // event selected
        private void _EventSelectedEvent(object sender, BellaLix.Plugin.Map.MapHandler.EventSelectedEvent e)
        {
            // The event must exist as a TriggerEvent item, because its FQID is read without a null
            // check.
            Item eventItem = Configuration.Instance.GetItem(e.SelectedEvent, Kind.TriggerEvent);
            // The trigger is sent as MessageId.Control.TriggerCommand addressed to the event's
            // FQID.
            EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Control.TriggerCommand), eventItem.FQID);
        }

        // command selected
        private void _CommandSelectHandler(object sender, BellaLix.Plugin.Map.MapHandler.CommandSelectedEvent e)
        {
            // Running the command is left entirely to the command object carried by the event.
            e.SelectedEvent.triggerCommand();
        }


        // map on map selected
        private void _MapOnMapSelectedEvent(object sender, BellaLix.Plugin.Map.MapHandler.MapOnMapSelectedEvent e)
        {
            // Assigning SelectedMap is how the view switches to the linked map. The same property
            // is used by the scenario branch above.
            _mapViewItem.SelectedMap = e.SelectedMapOnMap;
        }



        // remove item
        private void _RemoveItemEvent(object sender, BellaLix.Plugin.Map.MapHandler.RemoveItemEvent e)
        {
            // Each branch except SCENARIOITEM removes one entry from the collection of matching
            // kind on the currently selected map. Each one is wrapped in a try block with an empty
            // catch, so any failure leaves the data and the visual as they were. After the branch,
            // the deploy button and the form are refreshed.
            if (e.ItemType.Equals("CAMITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    // The index comes from getSelectedMapIndex. If that index is outside the map
                    // list, maps[mainMapIndex] throws and the empty catch ends the branch.
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapCamera removeMapCamera = null;
                    // The ids are compared as strings, so SelectedItem only has to format the same
                    // way as the camera id. Only the first match is taken, so a duplicate id
                    // removes just one entry.
                    for (int i = 0; i < maps[mainMapIndex].MapCameras.Count; i++)
                    {
                        if (maps[mainMapIndex].MapCameras[i].CameraId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapCamera = maps[mainMapIndex].MapCameras[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    // If no camera matched, removeIndex is still -1. RemoveAt then throws
                    // ArgumentOutOfRangeException, the catch swallows it, and removeCameraFromMap
                    // is never reached.
                    maps[mainMapIndex].MapCameras.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    // The visual is removed only after the data removal has succeeded, so the
                    // control is not cleared for an entry that is still in the list.
                    viewItemUserControl.removeCameraFromMap(removeMapCamera);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("OUTITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapOutput removeMapOutput = null;
                    for (int i = 0; i < maps[mainMapIndex].MapOutputs.Count; i++)
                    {
                        // Outputs are matched by OutputID, using the same string comparison and
                        // first-match rule as the cameras.
                        if (maps[mainMapIndex].MapOutputs[i].OutputID.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapOutput = maps[mainMapIndex].MapOutputs[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    // When nothing matched, the -1 index again throws into the empty catch and the
                    // output visual is kept.
                    maps[mainMapIndex].MapOutputs.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeOutputFromMap(removeMapOutput);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("EVENTITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapEvent removeMapEvent = null;
                    for (int i = 0; i < maps[mainMapIndex].MapEvents.Count; i++)
                    {
                        // Events are matched by EventID.
                        if (maps[mainMapIndex].MapEvents[i].EventID.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapEvent = maps[mainMapIndex].MapEvents[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapEvents.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeEventFromMap(removeMapEvent);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("DEVICEIOITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapDeviceIOOutput removeDeviceIoOutput = null;
                    for (int i = 0; i < maps[mainMapIndex].MapDeviceIOOutputs.Count; i++)
                    {
                        // I/O outputs are matched by MapItemObjectId, the generic object id, and
                        // not by a device id.
                        if (maps[mainMapIndex].MapDeviceIOOutputs[i].MapItemObjectId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeDeviceIoOutput = maps[mainMapIndex].MapDeviceIOOutputs[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapDeviceIOOutputs.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeDeviceIoOutputFromMap(removeDeviceIoOutput);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("ABSTRACTITEM_ITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapAbstractItem removeAbstractItem = null;
                    for (int i = 0; i < maps[mainMapIndex].MapAbstractItems.Count; i++)
                    {
                        // Abstract items are also matched by their MapItemObjectId.
                        if (maps[mainMapIndex].MapAbstractItems[i].MapItemObjectId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeAbstractItem = maps[mainMapIndex].MapAbstractItems[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapAbstractItems.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeAbstractItemFromMap(removeAbstractItem);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("MAPCMDITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapCMD removeMapCommand = null;
                    for (int i = 0; i < maps[mainMapIndex].MapCommands.Count; i++)
                    {
                        // Map commands are matched by MapItemObjectId.
                        if (maps[mainMapIndex].MapCommands[i].MapItemObjectId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapCommand = maps[mainMapIndex].MapCommands[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapCommands.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeMapCommandFromMap(removeMapCommand);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("MAPITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapOnMap removeMapOnMap = null;
                    for (int i = 0; i < maps[mainMapIndex].MapsOnMap.Count; i++)
                    {
                        // Linked maps are matched by MapOnMapId. Only the link placed on the
                        // selected map is removed, not the map it points to.
                        if (maps[mainMapIndex].MapsOnMap[i].MapOnMapId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapOnMap = maps[mainMapIndex].MapsOnMap[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapsOnMap.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeMapOnMapFromMap(removeMapOnMap);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("VIEWITEM"))
            {
                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapViewPoint removeViewPoint = null;
                    for (int i = 0; i < maps[mainMapIndex].MapViewPoints.Count; i++)
                    {
                        // View points on the selected map are matched by ViewPointId.
                        if (maps[mainMapIndex].MapViewPoints[i].ViewPointId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeViewPoint = maps[mainMapIndex].MapViewPoints[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapViewPoints.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeViewPointFromMap(removeViewPoint);
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("SCENARIOITEM"))
            {
                try
                {
                    // Scenario views belong to _mapViewItem as a whole and not to a single map, so
                    // no map index is used. This branch also makes no call on viewItemUserControl.
                    List<ScenarioView> scenarioViews = _mapViewItem.ScenarioViews;
                    foreach (ScenarioView tmpScenarioView in scenarioViews)
                    {
                        if (tmpScenarioView.ScenarioViewId.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            // The break right after Remove is required. Without it, the foreach
                            // would continue over a List that has just changed, and its next step
                            // would throw InvalidOperationException.
                            scenarioViews.Remove(tmpScenarioView);
                            break;
                        }
                    }
                    // The list is assigned back even when no scenario matched, in which case it is
                    // unchanged.
                    _mapViewItem.ScenarioViews = scenarioViews;
                }
                catch (Exception)
                { }
            }
            else if (e.ItemType.Equals("ALERTITEM"))
            {


                try
                {
                    List<MapItem> maps = _mapViewItem.Maps;
                    int mainMapIndex = getSelectedMapIndex();
                    int removeIndex = -1;
                    MapAlert removeMapAlert = null;
                    for (int i = 0; i < maps[mainMapIndex].MapAlerts.Count; i++)
                    {
                        // Alerts are matched by AlertGuid.
                        if (maps[mainMapIndex].MapAlerts[i].AlertGuid.ToString().Equals(e.SelectedItem.ToString()))
                        {
                            removeMapAlert = maps[mainMapIndex].MapAlerts[i];
                            removeIndex = i;
                            break;
                        }
                    }
                    maps[mainMapIndex].MapAlerts.RemoveAt(removeIndex);
                    _mapViewItem.Maps = maps;
                    viewItemUserControl.removeAlertFromMap(removeMapAlert);
                }
                catch (Exception)
                { }
            }
            // These two calls run after every branch, including unknown item types and removals
            // whose failure the catch swallowed.
            SetDeployButtonVisible();
            updateFormExecute();
        }

        // inactive icon changed event
        private void _IconInactiveItemChangedEvent(object sender, BellaLix.Plugin.Map.MapHandler.ModifyItemEvent e)
        {
            // The handler detaches itself before it shows the modal dialog and attaches again at
            // the end. While the dialog is open, this event does not call it a second time. The
            // attach at the end runs only if the body finishes without throwing.
            viewItemUserControl.ItemInactiveIconChangedHandler -= new ModifyItemHandler(_IconInactiveItemChangedEvent);
            // Only alerts, outputs and I/O outputs have an inactive icon handled here. Any other
            // type just detaches and attaches the handler again.
            if (e.ItemType.Equals("ALERTITEM"))
            {
                // Cancelling the dialog is not a no-op: the else branch resets the inactive icon
                // to MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE and saves.
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // The as-cast gives null if SelectedItem is not a MapAlert, and the assignment
                    // on the next line then throws.
                    MapAlert selectedAlert = (e.SelectedItem as MapAlert);
                    selectedAlert.IconImagePath_inactive = dlg.FileName;

                    // SaveAndTransmitProperties(true) runs after the path has been set, so the new
                    // path is part of what is saved.
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapAlert selectedAlert = (e.SelectedItem as MapAlert);
                    selectedAlert.IconImagePath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("OUTITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // SelectedItem must be a MapOutput for the assignment to succeed.
                    MapOutput selectedMapOutput = (e.SelectedItem as MapOutput);
                    selectedMapOutput.IconImagePath_inactive = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapOutput selectedMapOutput = (e.SelectedItem as MapOutput);
                    selectedMapOutput.IconImagePath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }

            }
            else if (e.ItemType.Equals("DEVICEIOITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // SelectedItem must be a MapDeviceIOOutput for the assignment to succeed.
                    MapDeviceIOOutput selectedDeviceIo = (e.SelectedItem as MapDeviceIOOutput);
                    selectedDeviceIo.IconImagePath_inactive = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapDeviceIOOutput selectedDeviceIo = (e.SelectedItem as MapDeviceIOOutput);
                    selectedDeviceIo.IconImagePath_inactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }

            }
            // The handler is attached again so that it receives the next inactive-icon change.
            viewItemUserControl.ItemInactiveIconChangedHandler += new ModifyItemHandler(_IconInactiveItemChangedEvent);
        }

        // icon changed event
        private void _IconItemChangedEvent(object sender, BellaLix.Plugin.Map.MapHandler.ModifyItemEvent e)
        {
            // Each branch shows a file dialog. OK stores the chosen file as the active icon path,
            // and any other result resets the path to MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE.
            // Both outcomes save through SaveAndTransmitProperties(true). Unlike the inactive-icon
            // handler, this one stays attached while its dialog is open.
            if (e.ItemType.Equals("CAMITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // The cast must match the type string, here MapCamera. A null from the as-cast
                    // throws on the assignment.
                    MapCamera selectedCamera = (e.SelectedItem as MapCamera);
                    selectedCamera.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapCamera selectedCamera = (e.SelectedItem as MapCamera);
                    selectedCamera.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("OUTITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    MapOutput selectedMapOutput = (e.SelectedItem as MapOutput);
                    selectedMapOutput.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapOutput selectedMapOutput = (e.SelectedItem as MapOutput);
                    selectedMapOutput.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("EVENTITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // For events, the path is set and saved directly, following the same
                    // OK-or-default rule.
                    MapEvent selectedMapEvent = (e.SelectedItem as MapEvent);
                    selectedMapEvent.IconImagePath_active = dlg.FileName;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapEvent selectedMapEvent = (e.SelectedItem as MapEvent);
                    selectedMapEvent.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("DEVICEIOITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    MapDeviceIOOutput selectedDeviceIo = (e.SelectedItem as MapDeviceIOOutput);
                    selectedDeviceIo.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapDeviceIOOutput selectedDeviceIo = (e.SelectedItem as MapDeviceIOOutput);
                    selectedDeviceIo.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("MAPCMDITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Commands use the same pattern, with SelectedItem cast to MapCMD.
                    MapCMD selectedCMD = (e.SelectedItem as MapCMD);
                    selectedCMD.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapCMD selectedCMD = (e.SelectedItem as MapCMD);
                    selectedCMD.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("VIEWITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // View point icons are changed on the MapViewPoint carried by the event, and
                    // not on a copy looked up by id.
                    MapViewPoint tmpViewPoint = (e.SelectedItem as MapViewPoint);
                    tmpViewPoint.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapViewPoint tmpViewPoint = (e.SelectedItem as MapViewPoint);
                    tmpViewPoint.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("ALERTITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Alerts have both an active icon, set here, and an inactive icon, set by the
                    // inactive-icon handler.
                    MapAlert selectedAlert = (e.SelectedItem as MapAlert);
                    selectedAlert.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapAlert selectedAlert = (e.SelectedItem as MapAlert);
                    selectedAlert.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
            else if (e.ItemType.Equals("MAPITEM"))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                DialogResult result = dlg.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Linked maps are changed on the MapOnMap carried by the event.
                    MapOnMap selectedMapOnMap = (e.SelectedItem as MapOnMap);
                    selectedMapOnMap.IconImagePath_active = dlg.FileName;

                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                else
                {
                    MapOnMap selectedMapOnMap = (e.SelectedItem as MapOnMap);
                    selectedMapOnMap.IconImagePath_active = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
            }
        }

        // modify item
        private void _ModifyItemEvent(object sender, BellaLix.Plugin.Map.MapHandler.ModifyItemEvent e)
        {
            // View points, alerts and commands are read as MapObjectItem and identified by
            // MapItemObjectId. Scenarios are read as ScenarioView and identified by
            // ScenarioViewId. Any other type opens nothing.
            if (e.ItemType.Equals("VIEWITEM"))
            {
                Guid ViewPointId = (e.SelectedItem as MapObjectItem).MapItemObjectId;
                // The view point frame opens on the existing id with -1 and -1 as its two numeric
                // arguments. The command frame at the end is opened with the same arguments.
                openCreateViewPointFrame(ViewPointId, -1, -1);
            }
            else if (e.ItemType.Equals("ALERTITEM"))
            {
                Guid alertId = (e.SelectedItem as MapObjectItem).MapItemObjectId;
                openModifyAlertViewFrame(alertId);
            }
            else if (e.ItemType.Equals("SCENARIOITEM"))
            {
                Guid scenarioViewId = (e.SelectedItem as ScenarioView).ScenarioViewId;
                // The scenario frame is opened with false as its second argument.
                openModifyScenarioViewFrame(scenarioViewId, false);
            }
            else if (e.ItemType.Equals("MAPCMDITEM"))
            {
                Guid commandId = (e.SelectedItem as MapObjectItem).MapItemObjectId;
                openCreateCommandFrame(commandId, -1, -1);
            }

        }


        #endregion
    }
}
