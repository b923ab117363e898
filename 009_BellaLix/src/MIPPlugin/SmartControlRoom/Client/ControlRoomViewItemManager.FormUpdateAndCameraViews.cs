/*
 * Turns the map view item's stored configuration into what the map control shows, and sends chosen
 * cameras or views to monitors. updateFormExecute holds a lock on _mapViewItem while it rebuilds
 * the map picker, background image and every icon layer for the selected map, then refreshes the
 * monitors. showMultiCamera handles two kinds of monitor: for system or secondary monitors it
 * builds and shows a dynamic view, and for Smart X displays it moves PTZ presets, sends an
 * activation command and keeps a snapshot to restore later. The remaining methods start or stop
 * recording, resolve cameras, set icon sizes from the map's size setting, and open the forms that
 * create viewpoints, commands and alert scenarios.
 */
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapProperties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.EventServer.Communication;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.Plugin.Map.MapHandler;
using SELRANO.Milestone.SmartXDisplay;
using Message = VideoOS.Platform.Messaging.Message;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        private void updateFormExecute()
        {
            bool isMonitorLocked = false;
            // Waits up to three seconds for the lock on _mapViewItem. If the lock is not taken in
            // that time, the whole update is skipped, including updateMonitors, and the finally
            // block does not call Exit.
            isMonitorLocked = System.Threading.Monitor.TryEnter(_mapViewItem, TimeSpan.FromSeconds(3));
            try
            {
                if (isMonitorLocked)
                {
                    // Without a valid license the map is blanked and only the license notice is
                    // shown (else branch below). With a license, a configuration that has no maps
                    // is also blanked.
                    if (IsLicenseOkey)
                    {
                        if (_mapViewItem.Maps.Count > 0)
                        {
                           
                            try
                            {
                                // Layout is suspended while the map is rebuilt. ResumeLayout in
                                // the finally block runs even when a step throws, such as a
                                // missing image file.
                                viewItemUserControl.SuspendLayout();
                                // Each combo entry is a pair: [0] holds the map name and [1] holds
                                // its MapIndex as text.
                                List<string[]> mapViewItems = new List<string[]>();
                                for (int i = 0; i < _mapViewItem.Maps.Count; i++)
                                {
                                    string[] item = new string[2];
                                    item[0] = _mapViewItem.Maps[i].MapName;
                                    item[1] = _mapViewItem.Maps[i].MapIndex.ToString();
                                    mapViewItems.Add(item);
                                }
                                int selMapIndex = getSelectedMapIndex();
                                // This must be computed before setMapCombo, because it compares
                                // the newly selected index with the index the control still holds
                                // from the previous update.
                                bool changeMap = !(selMapIndex == viewItemUserControl.SelectedMapIndex);
                                // When SelectedMap still equals InitGUID, the combo is set to
                                // InitGUID and the first map's image is used as the background.
                                // Icon sizes are only refreshed from the selected map's own
                                // setting in the other branch.
                                if (!_mapViewItem.SelectedMap.ToString().Equals(_mapViewItem.InitGUID.ToString()))
                                {
                                    updateMapIconSize((MapIconSize)_mapViewItem.Maps[selMapIndex].MapIconSize);
                                    viewItemUserControl.setMapCombo(mapViewItems, _mapViewItem.SelectedMap);
                                    // Builds a Bitmap from the file path in MapDirectory. If the
                                    // file is missing or unreadable, the exception goes to the
                                    // catch below and the icon layers are not placed.
                                    Image mapBackGroundImage = new Bitmap(_mapViewItem.Maps[selMapIndex].MapDirectory);
                                    viewItemUserControl.BackgroundImage = mapBackGroundImage;
                                }
                                else
                                {
                                    viewItemUserControl.setMapCombo(mapViewItems, _mapViewItem.InitGUID);
                                    Image mapBackGroundImage = new Bitmap(_mapViewItem.Maps[0].MapDirectory);
                                    viewItemUserControl.BackgroundImage = mapBackGroundImage;
                                }
                                // On a map switch, and only if abstract items or device I/O items
                                // are in use, the observed output, input and abstract item kinds
                                // are removed from the event server map service before the new
                                // map's items are placed.
                                if (changeMap)
                                {
                                    if (MapViewItem.HasAbstractItem_MapItems ||  MapViewItem.HasDeviceIO_MapItems)
                                    {
                                        EventServerMapServiceMultiServer.Instance.RemoveObservalbeItems(SmartControlRoomDefinition.SmartIODeviceOutputKind);
                                        EventServerMapServiceMultiServer.Instance.RemoveObservalbeItems(SmartControlRoomDefinition.SmartIODeviceInputKind);
                                        EventServerMapServiceMultiServer.Instance.RemoveObservalbeItems(SmartControlRoomDefinition.SmartAbstractItemKind);
                                    }
                                }
                                // Map bounds are set for the selected index before any icons are
                                // placed. The setters below place items relative to the map, so
                                // the bounds have to exist first.
                                viewItemUserControl.initMapBounds(selMapIndex);



                                // Each icon layer gets the size fields that updateMapIconSize last
                                // set. Device I/O outputs and abstract items use eventIconSize,
                                // and map-on-map tiles get no label flag.
                                viewItemUserControl.setMapCameras(_mapViewItem.Maps[selMapIndex].MapCameras, camIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapOutputs(_mapViewItem.Maps[selMapIndex].MapOutputs, outputIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapEvents(_mapViewItem.Maps[selMapIndex].MapEvents, eventIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapOnMap(_mapViewItem.Maps[selMapIndex].MapsOnMap, mapOnMapSize);
                                viewItemUserControl.setMapViewPoints(_mapViewItem.Maps[selMapIndex].MapViewPoints, viewPointIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapCommands(_mapViewItem.Maps[selMapIndex].MapCommands, cmdIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapAlerts(_mapViewItem.Maps[selMapIndex].MapAlerts, alertIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapDeviceIO_Outputs(_mapViewItem.Maps[selMapIndex].MapDeviceIOOutputs, eventIconSize, _mapViewItem.ShowItemLabels);
                                viewItemUserControl.setMapAbstractItems(_mapViewItem.Maps[selMapIndex].MapAbstractItems, eventIconSize, _mapViewItem.ShowItemLabels);
                                // The existing scenario buttons are removed before the current
                                // ScenarioViews list is added.
                                viewItemUserControl.removeScenarioButtons();
                                viewItemUserControl.setScenarioButtons(_mapViewItem.ScenarioViews);

                                if (!IsLicenseOkey)
                                {
                                    viewItemUserControl.LicenseLabel.Visible = true;
                                    viewItemUserControl.LicenseLabel.Text = LicenseText;
                                    viewItemUserControl.LicenseLabel.ForeColor = LicenseTextColor;
                                    viewItemUserControl.Enabled = false;
                                    // This notice uses the same MessageId as the one in the
                                    // unlicensed branch below. It is sent to the Smart Client as a
                                    // closable information message.
                                    Message msg = new Message("SmartClient.SmartClientMessageCommand");
                                    msg.Data = new SmartClientMessageData
                                    {
                                        MessageId = new Guid("00019771-0000-0000-0000-000000000000"),
                                        Message = "Information: Smart Control Room " + LicenseText,
                                        IsClosable = true,
                                        MessageType = SmartClientMessageDataType.Information,
                                    };

                                    EnvironmentManager.Instance.SendMessage(msg);
                                }
                                else
                                {
                                    // A valid license hides the notice and enables the control
                                    // again, undoing what the unlicensed path did.
                                    viewItemUserControl.LicenseLabel.Visible = false;
                                    viewItemUserControl.Enabled = true;
                                }
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.StackTrace.ToString());
                            }
                            finally
                            {
                                viewItemUserControl.ResumeLayout(true);
                            }
                        }
                        else
                        {
                            // No maps are configured, so the control is reset to its empty state.
                            // The background image is read back and assigned to itself.
                            viewItemUserControl.setEmptyConfiguration();
                            Image mapBackGroundImage = viewItemUserControl.BackgroundImage;
                            viewItemUserControl.BackgroundImage = mapBackGroundImage;
                        }
                    }
                    else
                    {
                        // Unlicensed path: the control is emptied and disabled, the license text
                        // and colour are shown on the label, and a notice is sent to the Smart
                        // Client.
                        viewItemUserControl.setEmptyConfiguration();
                        Image mapBackGroundImage = viewItemUserControl.BackgroundImage;
                        viewItemUserControl.BackgroundImage = mapBackGroundImage;

                        viewItemUserControl.LicenseLabel.Visible = true;
                        viewItemUserControl.LicenseLabel.Text = LicenseText;
                        viewItemUserControl.LicenseLabel.ForeColor = LicenseTextColor;
                        viewItemUserControl.Enabled = false;
                        Message msg = new Message("SmartClient.SmartClientMessageCommand");
                        msg.Data = new SmartClientMessageData
                        {
                            MessageId = new Guid("00019771-0000-0000-0000-000000000000"),
                            Message = "Information: " + LicenseText,
                            IsClosable = true,
                            MessageType = SmartClientMessageDataType.Information,
                        };

                        EnvironmentManager.Instance.SendMessage(msg);

                    }


                   // Monitors are refreshed after either branch, but only while the lock is still
                   // held.
                   updateMonitors();
                }

            }
            finally
            {
                if (isMonitorLocked)
                {

                    System.Threading.Monitor.Exit(_mapViewItem);

                }

            }
        }

        /// <summary>
        /// Routes a set of viewpoint items to a monitor. System and secondary monitors get a
        /// dynamic view built from the items. Smart X displays get PTZ moves, a hotspot update and
        /// an activation command. The monitor's current-display state is updated only after the
        /// view is shown or the display answers with "OK".
        /// </summary>
        private void showMultiCamera(string viewName, int timeToShow, List<object> viewPointItems, Guid viewid, Monitor monitor, string viewType, CustomViewLayout systemMonitorLayout, CustomLayout xDisplayLayout, bool isAlarmDrivenSwitch, string sourceReason)
        {
      

            if (monitor.Type == Monitor.DisplayType.System_Monitor || monitor.Type == Monitor.DisplayType.Secondary)
            {
                    // The dynamic view is built from the name, timing, items, view id, layout and
                    // reason together with the two view item plugins. If it returns null, the
                    // method returns at once and the monitor's state stays as it was.
                    ViewAndLayoutItem tempView = MultiWindowControllerExtension.Instance.CreateDynamicView(tempGroupName, layoutGroupName, viewName, timeToShow, viewPointItems, viewid, monitor, viewType,systemMonitorLayout, isAlarmDrivenSwitch,sourceReason, specialPlayViewItemPlugin, smartHtml5ViewItemPlugin);
                    if (tempView != null)
                    {
                        try
                        {
                            // If ShowView throws, a message box is shown over the map content
                            // form. The displayed cameras and view name are still recorded
                            // afterwards.
                            monitor.ShowView(tempView);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(_mapViewItem.MapContentHolderForm, "Please check, if your Monitor is connected!", "Monitor not found or not attached!", MessageBoxButtons.OK);
                        }
               
                    // The list is copied so the monitor's state does not share the caller's list
                    // object.
                    List<object> tempDisplayedCameras = new List<object>();
                    tempDisplayedCameras.AddRange(viewPointItems.ToArray());
                    monitor.CurrentDisplayedCameras = tempDisplayedCameras;
                    monitor.CurrentDisplayedViewName = viewName;
                }
                else
                {
                    return;
                }
            }
            else if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
            {

               
                // Only items whose exact runtime type is MapPresetCam are handled here; objects of
                // any other type are ignored.
                bool isHotSpotSetToTrue = false;
                foreach (var item in viewPointItems)
                {
                    if (item.GetType() == typeof(MapPresetCam))
                    {
                        // Presets are only moved on dome cameras. The names "FIX", "1. No
                        // Movement" and an empty name mean no move, which is why showSingleCamera
                        // passes "FIX". Any error from the PTZ call is ignored, so one bad preset
                        // does not stop the display switch.
                        if (checkIsDomeCamera((item as MapPresetCam).CameraGuid))
                        {
                            if (!(item as MapPresetCam).PresetName.Equals("FIX") &&
                                !(item as MapPresetCam).PresetName.Equals("1. No Movement") &&
                                !(item as MapPresetCam).PresetName.Equals(string.Empty))
                            {
                                try
                                {
                                    ControllerManagerExtension.Instance.GotoPTZPresetOfCameraByName((item as MapPresetCam).CameraGuid, (item as MapPresetCam).PresetName);
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        // The hotspot is set once, to the first preset camera that exists in the
                        // configuration. Later cameras do not replace it.
                        if (!isHotSpotSetToTrue)
                        {
                            Item cam = Configuration.Instance.GetItem((item as MapPresetCam).CameraGuid, Kind.Camera);
                            if (cam != null)
                            {
                                updateHotspot(cam);
                                isHotSpotSetToTrue = true;
                            }
                        }
                    }
                }
                // An alarm-driven switch on a view item that uses connectivity only sends a
                // reconnect command. No activation is sent, and no displayed state below is
                // changed.
                if (isAlarmDrivenSwitch && _mapViewItem.UseConnectivity)
                {
                    (monitor as X_Display).sendDisplayReconnectCamerasCommand();
                } else
                {
                    // -1 means no Smart X layout. It is sent as text, so a null xDisplayLayout
                    // becomes "-1".
                    int layoutId = -1;
                    if(xDisplayLayout != null)
                    {
                        layoutId = xDisplayLayout.ID;
                    }
                    string result = "";
                    Item view = null;
                    //use a viewid if selected in mapconfig else the cams,layoutid etc
                    if (viewid.ToString().Equals(Guid.Empty))
                    {
                        Guid systemMonitorLayoutGuid = Guid.Empty;
                        if(systemMonitorLayout != null)
                        {
                            systemMonitorLayoutGuid = systemMonitorLayout.Id;
                        }
                        result = (monitor as X_Display).sendActivateLiveCameraCommand(viewName, timeToShow, viewPointItems, layoutId+"",viewType,systemMonitorLayoutGuid,sourceReason);
                    }
                    else
                    {
                        // The view id is looked up in the configuration. If no view is found, the
                        // camera list is sent instead, with the system monitor layout Id or
                        // Guid.Empty.
                        view = VideoOS.Platform.Configuration.Instance.GetItem(viewid, Kind.View);
                        if (view != null)
                        {
                            result = (monitor as X_Display).sendActivateLiveViewCommand(view, viewType, sourceReason);
                        }
                        else
                        {
                            Guid systemMonitorLayoutGuid = Guid.Empty;
                            if (systemMonitorLayout != null)
                            {
                                systemMonitorLayoutGuid = systemMonitorLayout.Id;
                            }
                            result = (monitor as X_Display).sendActivateLiveCameraCommand(viewName, timeToShow, viewPointItems, layoutId + "",viewType, systemMonitorLayoutGuid, sourceReason);
                        }
                    }
                    // The display's reply counts as success when it starts with "OK". On any other
                    // reply the monitor's tracked state stays unchanged.
                    if (result.Substring(0, 2).Equals("OK"))
                    {
                        // The restore snapshot is only taken when the current content is not an
                        // alarm. A series of alarm displays therefore keeps the snapshot from
                        // before the first alarm, so the display can go back to it.
                        if ((monitor as X_Display).CurrentDisplayedType != X_Display.DISPLAYEDTYPE_ALARM)
                        {
                            (monitor as X_Display).RestoreDisplayedDevices = new List<object>();
                            (monitor as X_Display).RestoreDisplayedDevices.AddRange(monitor.CurrentDisplayedCameras.ToArray());
                            (monitor as X_Display).RestoreDisplayedLayoutId = (monitor as X_Display).CurrentDisplayedLayoutId;
                            (monitor as X_Display).RestoreViewId = (monitor as X_Display).CurrentViewId;
                            (monitor as X_Display).RestoredLayoutRectangles = new List<Rectangle>();
                            (monitor as X_Display).RestoredLayoutRectangles.AddRange((monitor as X_Display).CurrentLayoutRectangles.ToArray());
                            (monitor as X_Display).RestoreDisplayedType = (monitor as X_Display).CurrentDisplayedType;
                        }
                        List<object> tempDisplayedCameras = new List<object>();
                        tempDisplayedCameras.AddRange(viewPointItems.ToArray());
                        monitor.CurrentDisplayedCameras = tempDisplayedCameras;
                        monitor.CurrentDisplayedViewName = viewName;

                        (monitor as X_Display).CurrentDisplayedLayoutId = layoutId;
                        (monitor as X_Display).CurrentDisplayedType = viewType;
                        // CurrentViewId records the view only when a configured view was
                        // activated. After a camera-list activation it is Guid.Empty.
                        if (view != null)
                        { 
                            (monitor as X_Display).CurrentViewId = view.FQID.ObjectId;
                        }
                        else
                        {
                            (monitor as X_Display).CurrentViewId = Guid.Empty;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Shows one camera by wrapping it in a MapPresetCam with preset "FIX", so showMultiCamera
        /// does not move PTZ. The camera's configured name is used as the view name. It passes no
        /// view id, no layouts, a non-alarm switch and an empty reason. An unknown camera guid does
        /// nothing.
        /// </summary>
        private void showSingleCamera(Guid camGuid, int timeToShow, Monitor monitor, string viewType, string sourceReason)
        {
            Item cameraItem = Configuration.Instance.GetItem(camGuid, Kind.Camera);
            if (cameraItem != null)
            {
                string viewName = cameraItem.Name;
                MapPresetCam presetCam = new MapPresetCam();
                presetCam.CameraGuid = camGuid;
                presetCam.PresetName = "FIX";
             
                showMultiCamera(viewName, timeToShow, new List<object> { presetCam }, Guid.Empty, monitor, viewType, null, null, false, string.Empty);

            }
        }

        /// <summary>
        /// Resolves each preset camera's guid to its configuration Item, keeping the input order.
        /// Guids with no camera in the configuration are skipped, so the result can be shorter than
        /// the input.
        /// </summary>
        private List<Item> getCameraListFromPresetCams(List<MapPresetCam> presetCams)
        {
            List<Item> outputList = new List<Item>();
            foreach (MapPresetCam cam in presetCams)
            {
                Item cameraItem = Configuration.Instance.GetItem(cam.CameraGuid, Kind.Camera);
                if (cameraItem != null)
                {
                    outputList.Add(cameraItem);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Sends StartRecordingCommand addressed to the camera's FQID. The message carries no
        /// duration. An unknown guid ends in the catch and is only written to the console.
        /// </summary>
        private void startRecordingSingleCamera(Guid guid, int timeInSeconds)
        {
            try
            {

                int addedMindTime = (int)(timeInSeconds * 60 * 1000);
                
                Item camItem = Configuration.Instance.GetItem(guid, Kind.Camera);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.StartRecordingCommand),
                                                                            camItem.FQID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Sends StopRecordingCommand to the camera's FQID. As with starting, an unknown guid only
        /// logs the exception message.
        /// </summary>
        private void stopRecordingSingleCamera(Guid guid)
        {
            try
            {
                Item camItem = Configuration.Instance.GetItem(guid, Kind.Camera);
                EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.StopRecordingCommand),
                                                                            camItem.FQID);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Each item has its own try block, so one failing camera does not stop the rest. Items
        /// that are not exactly MapPresetCam are skipped.
        /// </summary>
        private void startRecordingMultiCamera(List<object> presetCams, int timeInSeconds)
        {
            foreach (var item in presetCams)
            {
                try
                {
                    if (item.GetType() == typeof(MapPresetCam))
                    {
                        int addedMindTime = (int)(timeInSeconds * 60 * 1000);
                       
                        Item camItem = Configuration.Instance.GetItem((item as MapPresetCam).CameraGuid, Kind.Camera);
                        EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.StartRecordingCommand),
                                                                            camItem.FQID);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Stops recording for every MapPresetCam in the list, with the same per-item error
        /// handling as startRecordingMultiCamera.
        /// </summary>
        private void stopRecordingMultiCamera(List<object> presetCams)
        {
            foreach (var item in presetCams)
            {
                try
                {
                    if (item.GetType() == typeof(MapPresetCam))
                    {

                        Item camItem = Configuration.Instance.GetItem((item as MapPresetCam).CameraGuid, Kind.Camera);
                       
                        EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.StopRecordingCommand),
                                                                            camItem.FQID);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Sets the seven icon size fields that updateFormExecute passes to the map control. For
        /// example, NORMAL gives 40x40 cameras, 35x35 events and commands, 45x45 viewpoints and a
        /// 105x70 map-on-map tile. A value that matches none of the five cases leaves the previous
        /// sizes as they were.
        /// </summary>
        private void updateMapIconSize(MapIconSize mapIconSize)
        {
            if (mapIconSize == MapIconSize.VERYSMALL)
            {
                // Map-on-map tiles keep a 3:2 ratio at every size step, from 75x50 up to 150x100.
                mapOnMapSize = new Size(75, 50);
                camIconSize = new Size(30, 30);
                outputIconSize = new Size(30, 30);
                eventIconSize = new Size(25, 25);
                cmdIconSize = new Size(25, 25);
                viewPointIconSize = new Size(30, 30);
                alertIconSize = new Size(25, 25);
            }
            else if (mapIconSize == MapIconSize.SMALL)
            {
                mapOnMapSize = new Size(90, 60);
                camIconSize = new Size(35, 35);
                outputIconSize = new Size(35, 35);
                eventIconSize = new Size(30, 30);
                cmdIconSize = new Size(30, 30);
                viewPointIconSize = new Size(35, 35);
                alertIconSize = new Size(30, 30);
            }
            else if (mapIconSize == MapIconSize.NORMAL)
            {
                mapOnMapSize = new Size(105, 70);
                camIconSize = new Size(40, 40);
                outputIconSize = new Size(40, 40);
                eventIconSize = new Size(35, 35);
                cmdIconSize = new Size(35, 35);
                viewPointIconSize = new Size(45, 45);
                alertIconSize = new Size(35, 35);
            }
            else if (mapIconSize == MapIconSize.BIG)
            {
                mapOnMapSize = new Size(120, 80);
                camIconSize = new Size(50, 50);
                outputIconSize = new Size(50, 50);
                eventIconSize = new Size(40, 40);
                cmdIconSize = new Size(40, 40);
                viewPointIconSize = new Size(50, 50);
                alertIconSize = new Size(40, 40);
            }
            else if (mapIconSize == MapIconSize.VERYBIG)
            {
                mapOnMapSize = new Size(150, 100);
                camIconSize = new Size(70, 70);
                outputIconSize = new Size(70, 70);
                eventIconSize = new Size(50, 50);
                cmdIconSize = new Size(50, 50);
                viewPointIconSize = new Size(60, 60);                
                alertIconSize = new Size(50, 50);
            }
        }

        private void _createViewpoint(object sender, CreateNewItemOnLocationEvent e)
        {
            // getSelectedMapIndex returns -1 when no map is selected. In that case the user is
            // warned and no form is opened.
            if (!(getSelectedMapIndex() == -1))
            {
                openCreateViewPointFrame(Guid.Empty, e.PositionX, e.PositionY);
            }
            else
            {
                MessageBox.Show(viewItemUserControl, "Please select a Map to add the new complex Viewpoint and try again! ", "No Map selected!", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Builds a viewpoint from an existing view and adds it to the selected map's list first,
        /// so openCreateViewPointFrame can find it by id. Passing -1 positions skips the pixel
        /// conversion there.
        /// </summary>
        private void openCreateViewPointFrameFromView(Guid guid, float camPosX, float camPosY)
        {
           
            List<MapItem> maps = _mapViewItem.Maps;
            MapViewPoint selectedViewpoint = CreateViewPointForm.getMapviewPointFromView(guid, camPosX, camPosY);
            maps[getSelectedMapIndex()].MapViewPoints.Add(selectedViewpoint);
            openCreateViewPointFrame(selectedViewpoint.ViewPointId, -1, -1);
        }

        /// <summary>
        /// Opens the viewpoint editor. Guid.Empty, or an id not found on the selected map, edits a
        /// new MapViewPoint; otherwise the matching viewpoint is edited in place. When the form
        /// raises its event, addViewPoint is called.
        /// </summary>
        private void openCreateViewPointFrame(Guid viewpointID, int positionX, int positionY)
        {
            MapViewPoint selectedViewpoint = new MapViewPoint();
            MapItem selectedMap = _mapViewItem.Maps[getSelectedMapIndex()];
            if (!viewpointID.ToString().Equals(Guid.Empty.ToString()))
            {


                foreach (MapViewPoint item in selectedMap.MapViewPoints)
                {
                    if (viewpointID.ToString().Equals(item.ViewPointId.ToString()))
                    { selectedViewpoint = item; break; }



                }
            }

            float finalPositionX = -1;
            float finalPositionY = -1;
            // Pixel positions are turned into fractions of the map image. For example, a map at X
            // 100 that is 800 wide, clicked at X 500, gives (500-100)/800 = 0.5. A negative input
            // leaves both values at -1.
            if (!(positionX < 0) && !(positionY < 0))
            {
                float positionXDist = positionX - viewItemUserControl.getMapLocation().X;
                float positionYDist = positionY - viewItemUserControl.getMapLocation().Y;
                finalPositionX = positionXDist / viewItemUserControl.getMapWidth();
                finalPositionY = positionYDist / viewItemUserControl.getMapHeight();
            }
            CreateViewPointForm tempForm = new CreateViewPointForm(selectedMap, selectedViewpoint, finalPositionX, finalPositionY,viewPointIconSize);
            // The form is placed 150 pixels to the right of the control's X position, at a fixed Y
            // of 100.
            tempForm.Location = new Point(viewItemUserControl.Location.X + 150, 100);
            tempForm.SelectedMap.Text = selectedMap.MapName;
            tempForm._NewViewPointHandler += addViewPoint;
            tempForm.Show();
        }

        private void _createCommand(object sender, CreateNewItemOnLocationEvent e)
        {
            // Same guard as for viewpoints: a command can only be placed when a map is selected.
            if (!(getSelectedMapIndex() == -1))
            {
                openCreateCommandFrame(Guid.Empty, e.PositionX, e.PositionY);
            }
            else
            {
                MessageBox.Show(viewItemUserControl, "Please select a Map to add the new Command and try again! ", "No Map selected!", MessageBoxButtons.OK);
            }
        }

        // displays the form for creating a new command icon
        private void openCreateCommandFrame(Guid cmdId, int posX, int posY)
        {
            MapCMD selectedCommand = new MapCMD();
            MapItem selectedMap = _mapViewItem.Maps[getSelectedMapIndex()];

            // Guid.Empty, or an id not found among the selected map's commands, starts from a new
            // MapCMD. Otherwise the existing command is edited.
            if (!cmdId.ToString().Equals(Guid.Empty.ToString()))
            {
                foreach (MapCMD item in selectedMap.MapCommands)
                {
                    if (cmdId.ToString().Equals(item.MapItemObjectId.ToString()))
                    { selectedCommand = item; break; }
                }
            }

            float finalPositionX = -1;
            float finalPositionY = -1;
            // Unlike the viewpoint form, a negative position here falls back to the command's
            // stored PositionX and PositionY, not -1. Click positions are scaled to fractions of
            // the map the same way.
            if (!(posX < 0) && !(posY < 0))
            {
                float positionXDist = posX - viewItemUserControl.getMapLocation().X;
                float positionYDist = posY - viewItemUserControl.getMapLocation().Y;
                finalPositionX = positionXDist / viewItemUserControl.getMapWidth();
                finalPositionY = positionYDist / viewItemUserControl.getMapHeight();
            }
            else
            {
                finalPositionX = selectedCommand.PositionX;
                finalPositionY = selectedCommand.PositionY;
            }
            CreateMapCommandForm tempForm = new CreateMapCommandForm(selectedMap, selectedCommand, finalPositionX, finalPositionY);
            tempForm.Location = new Point(viewItemUserControl.Location.X + 150, 100);
            tempForm.SelectedMap.Text = selectedMap.MapName;
            // addMapCommandItem is called when the form reports the new or changed command.
            tempForm._NewMapCommandHandler += addMapCommandItem;
            tempForm.Show();
        }

        //displays the alert scenario configuration
        private void openModifyAlertViewFrame(Guid alertGuid)
        {
            // An alert that already has a scenario view opens it for editing with the flag false.
            // Otherwise a new alert scenario form is opened for the alert guid.
            ScenarioView sView = getAlertScenarioViewOf(alertGuid);
            if (sView != null)
            {
                openModifyScenarioViewFrame(sView.ScenarioViewId, false);
            }
            else
            {
                openCreateAlertScenarioFrame(alertGuid);
            }
        }

    }
}
