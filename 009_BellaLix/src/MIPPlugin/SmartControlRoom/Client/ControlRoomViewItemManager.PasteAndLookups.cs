/*
 * Pastes copied map items onto the selected map and looks up maps, view points, scenario views,
 * alerts and monitors held in _mapViewItem. The paste handler turns the paste point into a
 * position relative to the map image and branches on the item-type string. For most types it
 * rejects an item already on the target map, adds a new copy at the pasted position, writes the
 * list back to Maps and persists it with SaveAndTransmitProperties(true). The lookup helpers scan
 * _mapViewItem's lists and compare Guids through their string forms. updateMonitors matches the
 * stored monitors against the system screens and passes them to the user control when the dirty
 * flag is set. updateForm collapses bursts of calls into one refresh on the UI thread after a 200
 * ms quiet period.
 */
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using SELRANO.Milestone.SmartXDisplay;
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform.Client;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.Plugin.Map.MapHandler;


namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Handles a paste on the map: the pasted object is cast to the class its ItemType names,
        /// and the copy goes to the map found by getSelectedMapIndex, not the map it was copied
        /// from.
        /// </summary>
        private void MapContentHolder_PasteMapItemHandler(object sender, PasteMapItemEvent e)
        {
            // Subtracting the map's top-left gives an offset inside the map, and dividing by its
            // size gives a fraction. Example: paste at (300,200), map at (100,50), size 400x300:
            // offsets 200 and 150, so xpos 0.5 and ypos 0.5. A point left of or above the map
            // gives a negative fraction, and nothing clamps it.
            float xCor = e.PointToPaste.X - viewItemUserControl.getMapLocation().X;
            float yCor = e.PointToPaste.Y - viewItemUserControl.getMapLocation().Y;
            float xpos = xCor / viewItemUserControl.getMapWidth();
            float ypos = yCor / viewItemUserControl.getMapHeight();
            // ItemType is matched with case-sensitive string Equals. A type matching no branch is
            // ignored.
            if (e.ItemType.Equals("CAMITEM"))
            {
                // If SelectedMap matches no map, getSelectedMapIndex returns -1 and maps[-1]
                // throws. The catch then ends the paste with nothing added and no message.
                try
                {
                    MapCamera mc = (MapCamera)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    // The duplicate check covers only the target map, comparing camera ids as
                    // strings. The same camera may still sit on other maps.
                    for (int i = 0; i < maps[selectedMapIndex].MapCameras.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapCameras[i].CameraId.ToString().Equals(mc.CameraId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        int newWidth = 2;
                        if (checkIsDomeCamera(mc.CameraId))
                        {
                            newWidth = 8;
                        }
                        // The new camera takes the pasted position and keeps the source's size,
                        // orientation and both icon paths.
                        MapCamera newCamera = new MapCamera(mc.CameraId, xpos, ypos, mc.MapObjectItemSize, mc.Orientation, mc.IconImagePath_active, mc.IconImagePath_inactive);
                        newCamera.CameraObject = mc.CameraObject;
                        maps[selectedMapIndex].MapCameras.Add(newCamera);
                        // The list goes back through the Maps setter before
                        // SaveAndTransmitProperties(true), so what is saved and transmitted
                        // includes the new camera.
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        // A duplicate produces only this message, and the map is left unchanged.
                        MessageBox.Show("You can't add this Camera to this Map!\nThis Camera is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("OUTITEM"))
            {
                try
                {
                    // Outputs follow the camera pattern: a duplicate check on the target map by
                    // OutputID, then a copy at the pasted position that carries the source's
                    // OutputObject.
                    MapOutput md = (MapOutput)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapOutputs.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapOutputs[i].OutputID.ToString().Equals(md.OutputID.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        MapOutput nmd = new MapOutput(md.MapItemObjectId, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                        nmd.OutputObject = md.OutputObject;
                        maps[selectedMapIndex].MapOutputs.Add(nmd);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Output to this Map!\nThis Event is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("EVENTITEM"))
            {
                try
                {
                    // A duplicate event on the target map is detected by comparing EventID
                    // strings.
                    MapEvent md = (MapEvent)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapEvents.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapEvents[i].EventID.ToString().Equals(md.EventID.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        MapEvent nmd = new MapEvent(md.EventID, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                        nmd.EventObject = md.EventObject;
                        maps[selectedMapIndex].MapEvents.Add(nmd);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Event to this Map!\nThis Event is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("DEVICEIOITEM"))
            {
                try
                {
                    // Device IO outputs are matched by MapItemObjectId, and the copy keeps that id
                    // along with the source's OutputObject.
                    MapDeviceIOOutput md = (MapDeviceIOOutput)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapDeviceIOOutputs.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapDeviceIOOutputs[i].MapItemObjectId.ToString().Equals(md.MapItemObjectId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        MapDeviceIOOutput nmd = new MapDeviceIOOutput(md.MapItemObjectId, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                        nmd.OutputObject = md.OutputObject;
                        maps[selectedMapIndex].MapDeviceIOOutputs.Add(nmd);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Event to this Map!\nThis Event is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("ABSTRACTITEM_ITEM"))
            {
                try
                {
                    // Abstract items are matched by MapItemObjectId, and the copy carries the
                    // source's AbstractItemObject.
                    MapAbstractItem md = (MapAbstractItem)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapAbstractItems.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapAbstractItems[i].MapItemObjectId.ToString().Equals(md.MapItemObjectId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        MapAbstractItem nmd = new MapAbstractItem(md.MapItemObjectId, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                        nmd.AbstractItemObject = md.AbstractItemObject;
                        maps[selectedMapIndex].MapAbstractItems.Add(nmd);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Event to this Map!\nThis Event is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("MAPCMDITEM"))
            {
                try
                {
                    // Commands get no duplicate check. Every paste makes a command with a fresh
                    // Guid and the name prefixed "Copy of ". Pasting "Gate" twice gives two
                    // commands named "Copy of Gate", and pasting one of those gives "Copy of Copy
                    // of Gate". Protocol, address, port, command strings, timer and URLs are
                    // copied.
                    MapCMD md = (MapCMD)e.SelectedItem;
                    MapCMD nmd = new MapCMD(Guid.NewGuid(), "Copy of " + md.MapCommandName, md.MapCommandProtocol, md.MapCommandIP, md.MapCommandPort, md.MapCommandString, md.MapCommandTimerTime, md.MapCommandElapsedCMDString, md.MapCommandUrl, md.MapCommandElapsedUrl, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    maps[selectedMapIndex].MapCommands.Add(nmd);
                    _mapViewItem.Maps = maps;
                    _mapViewItem.SaveAndTransmitProperties(true);
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("MAPITEM"))
            {
                try
                {
                    // Maps placed on a map are matched by MapOnMapId, so a given map can appear
                    // only once on the target map.
                    MapOnMap md = (MapOnMap)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapsOnMap.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapsOnMap[i].MapOnMapId.ToString().Equals(md.MapOnMapId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        MapOnMap nmd = new MapOnMap(md.MapOnMapId, xpos, ypos, md.MapObjectItemSize, md.IconImagePath_active, md.IconImagePath_inactive);
                        nmd.MapOnMapObject = md.MapOnMapObject;
                        maps[selectedMapIndex].MapsOnMap.Add(nmd);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Map to this Map!\nThis Map is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("VIEWITEM"))
            {
                try
                {
                    // For view points, the pasted object is used only for its id. The full data
                    // comes from the original entry on the map it was copied from.
                    MapViewPoint md = (MapViewPoint)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapViewPoints.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapViewPoints[i].ViewPointId.ToString().Equals(md.ViewPointId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        foundIndex = -1;
                        // e.SelectedMapIndexOnCopy gives the source map. If the view point is no
                        // longer there, the branch ends without adding anything or showing a
                        // message.
                        for (int i = 0; i < maps[e.SelectedMapIndexOnCopy].MapViewPoints.Count; i++)
                        {
                            if (maps[e.SelectedMapIndexOnCopy].MapViewPoints[i].ViewPointId.ToString().Equals(md.ViewPointId.ToString()))
                            {
                                foundIndex = i;
                                break;
                            }
                        }
                        if (foundIndex != -1)
                        {
                            // The copy gets a new ViewPointId and a "Copy of " name. ViewId, item
                            // list, both layouts, SecondsToShow, size and icons come from the
                            // original.
                            Guid newGuid = Guid.NewGuid();
                            string newName = "Copy of " + maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].ViewPointName;
                            List<object> newObjects = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].ViewPointItem;
                            Guid oldGuid = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].ViewId;
                            CustomViewLayout oldSystemL = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].SystemMonitorLayout;
                            CustomLayout oldJohnL = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].JohnLayMonitorLayout;
                            int newSecToShow = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].SecondsToShow;
                            Size oldSize = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].MapObjectItemSize;
                            string oldiconactive = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].IconImagePath_active;
                            string oldiconinactive = maps[e.SelectedMapIndexOnCopy].MapViewPoints[foundIndex].IconImagePath_inactive;

                            MapViewPoint vp = new MapViewPoint(newGuid, newName, newObjects, oldGuid, oldSystemL, oldJohnL, newSecToShow, xpos, ypos, oldSize, oldiconactive, oldiconinactive);
                            // Unlike the other branches, this one makes no
                            // SaveAndTransmitProperties call after updating Maps. It opens the
                            // view point frame for the new id instead.
                            maps[selectedMapIndex].MapViewPoints.Add(vp);
                            _mapViewItem.Maps = maps;
                            openCreateViewPointFrame(vp.ViewPointId, -1, -1);
                        }
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Viewpoint to this Map!\nThis Viewpoint is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("ALERTITEM"))
            {
                try
                {
                    // The duplicate check compares the AlertGuid of each alert on the map with the
                    // pasted item's MapItemObjectId.
                    MapAlert ma = (MapAlert)e.SelectedItem;
                    List<MapItem> maps = _mapViewItem.Maps;
                    int selectedMapIndex = getSelectedMapIndex();
                    int foundIndex = -1;
                    for (int i = 0; i < maps[selectedMapIndex].MapAlerts.Count; i++)
                    {
                        if (maps[selectedMapIndex].MapAlerts[i].AlertGuid.ToString().Equals(ma.MapItemObjectId.ToString()))
                        {
                            foundIndex = i;
                            break;
                        }
                    }
                    if (foundIndex == -1)
                    {
                        // The copy keeps the source's id, size, AlertState and icons at the pasted
                        // position, and it carries the source's AlertEventTypeObject.
                        MapAlert newma = new MapAlert(ma.MapItemObjectId, xpos, ypos, ma.MapObjectItemSize, ma.AlertState, ma.IconImagePath_active, ma.IconImagePath_inactive);
                        newma.AlertEventTypeObject = ma.AlertEventTypeObject;
                        maps[selectedMapIndex].MapAlerts.Add(newma);
                        _mapViewItem.Maps = maps;
                        _mapViewItem.SaveAndTransmitProperties(true);
                    }
                    else
                    {
                        MessageBox.Show("You can't add this Alarm to this Map!\nThis Alarm is already in place!");
                    }
                }
                catch (Exception) { }
            }
            else if (e.ItemType.Equals("SCENARIOITEM"))
            {
                // A scenario view is not placed on the map or saved here. Its id opens the
                // scenario view modify frame, with true as the second argument. This branch has no
                // try block, so a failed cast reaches the caller.
                ScenarioView svp = (ScenarioView)e.SelectedItem;
                openModifyScenarioViewFrame(svp.ScenarioViewId, true);
            }
        }


        /// <summary>
        /// Returns true when any map's MapIndex matches guid as a string. An empty map list gives
        /// false.
        /// </summary>
        private bool mapExists(Guid guid)
        {
            foreach (MapItem mi in _mapViewItem.Maps)
            {
                if (guid.ToString().Equals(mi.MapIndex.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one Monitor per system screen: the primary at index 0, then each secondary screen
        /// at 1, 2 and so on. Each Guid is a fixed prefix ending in that index, so the same screen
        /// order always produces the same Guids.
        /// </summary>
        private List<Monitor> getSystemMonitors()
        {
            List<Monitor> monitors = new List<Monitor>();
            int index = 0;
            // The index fills both index arguments, so for these monitors the two values are
            // always equal. The primary is typed Primary and every other screen Secondary.
            monitors.Add(new Monitor(Monitor.DisplayType.Primary, ControllerManagerExtension.Instance.getPrimaryScreenName(), new Guid("00000000-0000-0000-0000-00000000000" + 0.ToString()), index, index, 0, true));
            List<string> sns = ControllerManagerExtension.Instance.getSecondaryScreenNames();
            // With no secondary screens, the list holds only the primary monitor.
            for (int i = 0; i < sns.Count; i++)
            {
                index = i + 1;
                monitors.Add(new Monitor(Monitor.DisplayType.Secondary, sns[i], new Guid("00000000-0000-0000-0000-00000000000" + index.ToString()), index, index, 0, true));
            }
            return monitors;
        }

        /// <summary>
        /// Returns the position of the first map whose MapIndex string equals guid, or -1 when none
        /// matches. Callers that index Maps with the result must handle -1.
        /// </summary>
        public int getMapIndexOf(Guid guid)
        {
            int foundindex = -1;
            for (int i = 0; i < _mapViewItem.Maps.Count; i++)
            {
                if (_mapViewItem.Maps[i].MapIndex.ToString().Equals(guid.ToString()))
                {
                    return i;
                }
            }
            return foundindex;
        }

        /// <summary>
        /// Maps _mapViewItem.SelectedMap to its position in Maps, or -1 when the selected map is
        /// not in the list.
        /// </summary>
        private int getSelectedMapIndex()
        {
            return getMapIndexOf(_mapViewItem.SelectedMap);
        }

        /// <summary>
        /// A camera counts as dome only when the platform configuration returns it and its "PTZ"
        /// property equals "yes", ignoring case. An unknown camera or a missing property gives
        /// false.
        /// </summary>
        private bool checkIsDomeCamera(Guid camera)
        {
            VideoOS.Platform.Item cam = Configuration.Instance.GetItem(camera, Kind.Camera);
            if (cam != null)
            {
                if (cam.Properties["PTZ"] != null && cam.Properties["PTZ"].ToLower().Equals("yes"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether the platform configuration knows the camera. Any exception from the
        /// lookup is treated as not found.
        /// </summary>
        private bool checkIfCamExists(Guid camera)
        {
            VideoOS.Platform.Item cam = null;
            try
            {
                cam = VideoOS.Platform.Configuration.Instance.GetItem(camera, Kind.Camera);
                if (cam != null)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the first scenario view whose AlarmGuid matches the alert type, or null, so
        /// callers must check for null.
        /// </summary>
        private ScenarioView getAlertScenarioViewOf(Guid alertTypeId)
        {
            foreach (ScenarioView svp in _mapViewItem.ScenarioViews)
            {
                if (svp.AlarmGuid.ToString().Equals(alertTypeId.ToString()))
                {
                    return svp;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a scenario view by its own id and returns null when none matches.
        /// </summary>
        private ScenarioView getScenarioViewById(Guid guid)
        {
            foreach (ScenarioView svp in _mapViewItem.ScenarioViews)
            {
                if (svp.ScenarioViewId.ToString().Equals(guid.ToString()))
                {
                    return svp;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every map in list order and returns the CustomLayout of the first view point
        /// with that id, or null.
        /// </summary>
        private CustomLayout getJohnLayMonitorViewLayoutOfPoint(Guid viewPointId)
        {
            int selectedMapIndex = getSelectedMapIndex();
            foreach (MapItem mapItem in _mapViewItem.Maps)
            {
                foreach (MapViewPoint viewPoint in mapItem.MapViewPoints)
                {
                    if (viewPoint.ViewPointId.ToString().Equals(viewPointId.ToString()))
                    {
                        return viewPoint.JohnLayMonitorLayout;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches every map for the view point and returns its SystemMonitorLayout, or null when
        /// the id is not found.
        /// </summary>
        private CustomViewLayout getSystemMonitorViewLayoutOfPoint(Guid viewPointId)
        {
            foreach (MapItem mapItem in _mapViewItem.Maps)
            {
                foreach (MapViewPoint viewPoint in mapItem.MapViewPoints)
                {
                    if (viewPoint.ViewPointId.ToString().Equals(viewPointId.ToString()))
                    {
                        return viewPoint.SystemMonitorLayout;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Never returns null. An unknown id gives a newly constructed default MapViewPoint, so
        /// callers cannot test the result for null to spot a missing view point.
        /// </summary>
        private MapViewPoint getViewPointByGuid(Guid viewPointId)
        {
            MapViewPoint mvp = new MapViewPoint();
            foreach (MapItem mapItem in _mapViewItem.Maps)
            {
                foreach (MapViewPoint viewPoint in mapItem.MapViewPoints)
                {
                    if (viewPoint.ViewPointId.ToString().Equals(viewPointId.ToString()))
                    {
                        return viewPoint;
                    }
                }
            }
            return mvp;
        }

        /// <summary>
        /// Returns the matching view point's ViewPointItem, or a new empty list when the id is not
        /// found.
        /// </summary>
        private List<Object> getViewPointItemsOfPoint(Guid viewPointId)
        {
            List<Object> mvp = new List<Object>();
            foreach (MapItem mapItem in _mapViewItem.Maps)
            {
                foreach (MapViewPoint viewPoint in mapItem.MapViewPoints)
                {
                    if (viewPoint.ViewPointId.ToString().Equals(viewPointId.ToString()))
                    {
                        return viewPoint.ViewPointItem;
                    }
                }
            }
            return mvp;
        }

        /// <summary>
        /// Alert entries are replaced, not edited in place. The first alert whose AlertGuid matches
        /// across all maps gets a new MapAlert with the given state, and the search stops there.
        /// Nothing here saves or transmits the change.
        /// </summary>
        private void setNewAlertState(Guid alert, int state)
        {
            for (int i = 0; i < _mapViewItem.Maps.Count; i++)
            {
                for (int j = 0; j < _mapViewItem.Maps[i].MapAlerts.Count; j++)
                {
                    if (_mapViewItem.Maps[i].MapAlerts[j].AlertGuid.ToString().Equals(alert.ToString()))
                    {
                        // Position, size and both icon paths come from the old entry, and the
                        // state comes from the argument.
                        MapAlert ma = new MapAlert(_mapViewItem.Maps[i].MapAlerts[j].AlertGuid, _mapViewItem.Maps[i].MapAlerts[j].PositionX, _mapViewItem.Maps[i].MapAlerts[j].PositionY, _mapViewItem.Maps[i].MapAlerts[j].MapObjectItemSize, state, _mapViewItem.Maps[i].MapAlerts[j].IconImagePath_active, _mapViewItem.Maps[i].MapAlerts[j].IconImagePath_inactive);
                        // IsActivated is not set by the constructor, so it is copied over to keep
                        // the alert's activation across the state change.
                        ma.IsActivated = _mapViewItem.Maps[i].MapAlerts[j].IsActivated;
                        _mapViewItem.Maps[i].MapAlerts[j] = ma;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the stored display monitors in line with the system screens, then gives them to
        /// the user control if they changed. Any exception is swallowed, which leaves the monitors
        /// as they were at that point.
        /// </summary>
        private void updateMonitors()
        {
            try
            {
                // With no stored monitors, the current system screens become the monitor list.
                if (_mapViewItem.DisplayMonitors == null || _mapViewItem.DisplayMonitors.Count == 0)
                {
                    _mapViewItem.DisplayMonitors = getSystemMonitors();
                }
                else
                {
                    // Otherwise the stored list is kept, and newMonitors serves only to check
                    // which screen indexes are present now.
                    List<Monitor> newMonitors = getSystemMonitors();
                    foreach (Monitor mon in _mapViewItem.DisplayMonitors)
                    {
                        // Monitors with SystemScreenIndex -1 are skipped in this check.
                        if (mon.SystemScreenIndex == -1)
                        {
                            continue;
                        }
                        bool exists = false;
                        // Example: stored screen indexes 0, 1 and 2 with system indexes 0 and 1.
                        // Monitors 0 and 1 are set Initialized, unless their type is
                        // Smart_X_Display, and monitor 2 is left as it is.
                        for (int i = 0; i < newMonitors.Count; i++)
                        {
                            if (newMonitors[i].SystemScreenIndex == mon.SystemScreenIndex)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                        }
                        else
                        {
                            if (mon.Type != Monitor.DisplayType.Smart_X_Display)
                                mon.Initialized = true;
                        }
                    }
                }
                // The monitor list reaches the control only when DisplayMonitorIsDirty is set. The
                // flag is cleared after the control is updated, so the next call skips this until
                // something marks it dirty again.
                if (_mapViewItem.DisplayMonitorIsDirty)
                {
                    // Locking the DisplayMonitors list means code that locks the same list cannot
                    // enter its own lock while the list is passed to the control and the flag is
                    // cleared.
                    lock (_mapViewItem.DisplayMonitors)
                    {
                        viewItemUserControl.setMonitors(_mapViewItem.DisplayMonitors, _mapViewItem.HideUnauthorizedMonitors, _mapViewItem.AllowMonitorFormRellocation, _mapViewItem.IsMonitorAlwaysShown, _mapViewItem.ViewID.ToString(), true);
                        // If monitors are not always shown, the control appears only when this
                        // item is in the currently selected main view. Otherwise it is shown every
                        // time.
                        if (!_mapViewItem.IsMonitorAlwaysShown)
                        {
                            ViewAndLayoutItem view = MultiWindowControllerExtension.Instance.GetSelectedMainView();
                            if (getItemIsShownInView(view))
                            {
                                viewItemUserControl.showMonitorControl();
                            }
                        }
                        else
                        {
                            viewItemUserControl.showMonitorControl();
                        }
                        _mapViewItem.DisplayMonitorIsDirty = false;
                    }
                }
                else
                {
                    // Without a dirty flag, only the form-relocation setting is refreshed, and
                    // only if the monitor control exists.
                    if (viewItemUserControl.MonitorControl != null)
                        viewItemUserControl.MonitorControl.setAllowFormRelocation(_mapViewItem.AllowMonitorFormRellocation);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Debounces form refreshes. The one-shot 200 ms timer is created on the first call, and
        /// each call restarts it. Calls at 0, 50 and 120 ms give a single refresh about 320 ms
        /// after the first.
        /// </summary>
        private void updateForm()
        {
            if (_debounceTimer == null)
            {
                _debounceTimer = new System.Timers.Timer(200);
                _debounceTimer.Elapsed += _UpdateFormDebounceElapsed;
                _debounceTimer.AutoReset = false;
            }

            // Stop followed by Start restarts the full 200 ms countdown, even if the timer was
            // already running.
            _debounceTimer.Stop();
            _debounceTimer.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no synchronizing object
        /// is set. The work is therefore passed through CallOnUiThread, so updateFormExecute runs
        /// on the UI thread.
        /// </summary>
        private void _UpdateFormDebounceElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ClientControl.Instance.CallOnUiThread(() =>
            {
                updateFormExecute();
            });
        }

    }
}
