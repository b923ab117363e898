/*
 * Handles edits to the map shown in the plugin's view item. A drop on the map is decoded into an
 * object id and a command word, and the drop point is converted to coordinates relative to the
 * selected map. The matching list in _mapViewItem.Maps for that map then either gets a new object
 * or has an existing entry replaced at its new position. Each change reads the Maps list, modifies
 * the entry at getSelectedMapIndex(), writes the list back through the Maps setter and usually
 * asks viewItemUserControl to redraw the affected object. Size and camera orientation changes
 * follow the same replace-and-write-back path, and most successful edits end with
 * SetDeployButtonVisible. The remaining handlers forward recording start and stop requests and
 * send a platform trigger command for a chosen camera preset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.MIPPlugin.SmartControlRoom;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Forms.Timer;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// Summary description for ViewItemManager.
    /// Class instantiated when user adds plugin ViewItem to a View
    /// </summary>
    /// 
    public partial class ControlRoomViewItemManager : VideoOS.Platform.Client.ViewItemManager
    {
        /// <summary>
        /// Drag and drop in map of view is handled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dropHere_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // All formats offered by the drag source. Only the first entry is compared below, to
            // recognise a device-list drag from the client.
            string[] formats = e.Data.GetFormats();
            // The effect starts as None and is not raised to any other value anywhere in this
            // handler.
            e.Effect = DragDropEffects.None;

            // The dragging flag is cleared before any parsing, so it is reset even when one of the
            // early returns below ends the drop.
            viewItemUserControl.IsDragging = false;

            // Lets pending window messages, such as repaints, be handled before the drop is
            // processed.
            Application.DoEvents();

            // A control held as the dragged object is made visible again and the reference
            // cleared, so a later drag does not start with a stale object.
            if (viewItemUserControl.DraggingObject != null)
            {
                (viewItemUserControl.DraggingObject as Control).Visible = true;
                viewItemUserControl.DraggingObject = null;
            }

            // Payload in the form "<id>|<command>". It stays empty when neither specialised format
            // below yields one, and the Unicode text of the drag is then used instead.
            string data = "";
            // A Guid payload is treated as a view id. It is looked up as Kind.View and turned into
            // a viewpoint-add command, so dropping a view opens viewpoint creation at the drop
            // point.
            if (e.Data.GetDataPresent(typeof(Guid)))
            {
                Guid viewGuid = (Guid)e.Data.GetData(typeof(Guid));
                Item item = Configuration.Instance.GetItem(viewGuid, Kind.View);
                if (item != null)
                {
                    // ObjectId is a Guid, so the resulting string has the default Guid text form
                    // that the parsing below expects.
                    data = item.FQID.ObjectId.ToString() + "|VIPADD";
                }
                else
                {
                    // An id that is not a configured view ends the drop without touching the map
                    // or the deploy button.
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            else if (formats[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList"))
            {
                List<Item> selectedItems = new List<Item>();
                List<object> mapToolItems = new List<object>();

                // The device-list drag carries the camera id as plain text. Only that single id is
                // read, and it must be a GUID because Guid.Parse throws on anything else.
                if (e.Data.GetDataPresent(DataFormats.StringFormat))
                {
                    string camIdString = (string)e.Data.GetData(DataFormats.StringFormat);
                    Guid camId = Guid.Parse(camIdString);
                    // Only an id that resolves to a configured camera becomes a camera-add.
                    // Otherwise data stays empty and the Unicode text fallback below decides.
                    Item camItem = Configuration.Instance.GetItem(camId, Kind.Camera);
                    if (camItem != null)
                    {
                        selectedItems.Add(camItem);
                        mapToolItems.Add(new MapPresetCam(camId, "", 100, Color.Black, true, DateTime.MinValue, 0));
                    }
                }

                if (selectedItems.Count > 0)
                {
                    // Only the first selected camera is placed, giving for example "<camera
                    // guid>|CAMADD".
                    data = selectedItems[0].FQID.ObjectId.ToString() + "|CAMADD";
                }
            }
            else if (!e.Data.GetDataPresent(typeof(string)))
            {
                // A drag that offers no string payload cannot carry a command, so it is ignored.
                e.Effect = DragDropEffects.None;
                return;
            }

            if (data.Equals(string.Empty))
            {
                // Fallback for drags that carry the id and command directly as Unicode text, which
                // is the path used by the LCH move commands.
                data = (string)e.Data.GetData(DataFormats.UnicodeText);
            }

            // Without a separator there is no command to act on. The drop is ignored, with no map
            // change and no deploy button update.
            if (string.IsNullOrEmpty(data) || data.IndexOf("|") < 0)
            {
                return;
            }

            // Splits at the first separator: "<id>|CAMLCH" gives fqiId "<id>" and command
            // "CAMLCH". Any further separators stay inside the command, which then matches none of
            // the known words.
            int indexOfSeparator = data.IndexOf("|");
            string fqiId = data.Substring(0, indexOfSeparator);
            string command = data.Substring(indexOfSeparator + 1);

            #region Switching triggers "on" and "off"

            // Each known command word sets a pair of flags. The Add flag separates a new placement
            // from a move of an existing one, and the Switch flag (viewPointLWD for viewpoints)
            // selects the object kind. Commands are compared exactly and case-sensitively, so at
            // most one block below fires, and an unknown word leaves every flag false.
            bool camAdd = false;
            bool camSwitch = false;
            bool outputAdd = false;
            bool outputSwitch = false;
            bool eventAdd = false;
            bool eventSwitch = false;
            bool diAdd = false;
            bool diSwitch = false;
            bool abstractAdd = false;
            bool abstractSwitch = false;
            bool commandAdd = false;
            bool alertAdd = false;
            bool alertSwitch = false;
            bool viewPointAdd = false;
            bool viewPointLWD = false;
            bool mapSwitch = false;
            bool mapAdd = false;
            bool changeItem = true;

            if (command.Equals("MAPLCH")) //Map changed on MapWindow to another Map of same MapItem
            {
                mapAdd = false;
                mapSwitch = true;
            }
            if (command.Equals("MAPADD")) //Map moved from MapView or added from Treeview 
            {
                mapAdd = true;
                mapSwitch = true;
            }
            if (command.Equals("CAMLCH")) //Camera changed on MapWindow to another MapCamera of another Map
            {
                camAdd = false;
                camSwitch = true;
            }
            if (command.Equals("CAMADD")) //Camera moved from MapView or added from Treeview 
            {
                camAdd = true;
                camSwitch = true;
            }
            if (command.Equals("OUTLCH")) //Output changed on MapWindow to another MapOutput of another Map
            {
                outputAdd = false;
                outputSwitch = true;
            }
            if (command.Equals("OUTADD")) //Output moved from MapView or added from Treeview 
            {
                outputAdd = true;
                outputSwitch = true;
            }
            if (command.Equals("EVENTLCH")) //Event changed on MapWindow to another MapEvent of another Map
            {
                eventAdd = false;
                eventSwitch = true;
            }
            // CMDLCH sets only commandAdd. The command branch further down treats it as a move of
            // an existing command entry.
            if (command.Equals("CMDLCH")) //Command changed on MapWindow to another MapCommand of another Map
            {
                commandAdd = true;
            }
            if (command.Equals("EVENTADD")) //Event moved from MapView or added from Treeview 
            {
                eventAdd = true;
                eventSwitch = true;
            }
            if (command.Equals("DEVICEIO_ADD")) //DeviceIO moved from MapView or added from Treeview 
            {
                diAdd = true;
                diSwitch = true;
            }
            if (command.Equals("DEVICEIO_LCH")) //DeviceIO changed on MapWindow to another MapDeviceIOOutput of another Map
            {
                diAdd = false;
                diSwitch = true;
            }
            if (command.Equals("ABSTRACTITEM_ITEM_ADD")) //Abstract Item moved from MapView or added from Treeview 
            {
                abstractAdd = true;
                abstractSwitch = true;
            }
            if (command.Equals("ABSTRACTITEM_ITEMO_LCH")) //Abstract Item changed on MapWindow to another MapAbstractItem of another Map
            {
                abstractAdd = false;
                abstractSwitch = true;
            }

            if (command.Equals("VIPLCH")) //ViewPoint changed on MapWindow to another MapViewPoint of another Map
            {
                viewPointAdd = false;
                viewPointLWD = true;
            }
            // Set both for a dropped view, through the Guid branch above, and for a text payload
            // ending in VIPADD.
            if (command.Equals("VIPADD")) //ViewPoint moved from MapView or added from Treeview 
            {
                viewPointLWD = true;
                viewPointAdd = true;
            }
            if (command.Equals("ALERTLCH")) //Alert changed on MapWindow to another MapAlert of another Map
            {
                alertAdd = false;
                alertSwitch = true;
            }
            if (command.Equals("ALERTADD")) //Alert moved from MapView or added from Treeview 
            {
                alertAdd = true;
                alertSwitch = true;
            }
            #endregion

            // Every edit below applies only to the currently selected map of the view item, and
            // this index is used for all list accesses.
            int selectedMap = getSelectedMapIndex();
            // Prepares the bounds of the selected map before its location, width and height are
            // read below.
            viewItemUserControl.initMapBounds(selectedMap);

            // DragEventArgs.X and Y are screen coordinates. Subtracting the map location gives the
            // offset of the drop from the map's top-left corner.
            float panelX = e.X - (float)viewItemUserControl.getMapLocation().X;
            float panelY = e.Y - (float)viewItemUserControl.getMapLocation().Y;

            // Positions are stored as fractions of the map size. For example, a drop at e.X 500
            // with the map at X 100 and 800 wide gives panelX 400 and relX 0.5. A drop inside the
            // map yields values from 0 to 1, whatever size the map is displayed at.
            float relX = panelX / viewItemUserControl.getMapWidth();
            float relY = panelY / viewItemUserControl.getMapHeight();



            #region MapOnMap actions

            // Because each command sets the flags of a single kind, at most one branch of this
            // else-if chain runs. The kinds are map links, cameras, outputs, events, device
            // outputs, abstract items, commands, alerts and viewpoints.
            if (mapAdd && mapSwitch)
            {
                //Map added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;
                // A new map link is placed at the drop point with mapOnMapSize and both default
                // icon paths. new Guid throws if fqiId is not a GUID string.
                maps[selectedMap].MapsOnMap.Add(new MapOnMap(new Guid(fqiId), relX, relY, mapOnMapSize, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                // The modified list is written back through the Maps setter, the step every branch
                // performs after changing a list.
                _mapViewItem.Maps = maps;
            }
            else if (!mapAdd && mapSwitch)
            {
                //Map changed on MapWindow
                List<MapItem> maps = _mapViewItem.Maps;
                // Entries are found by comparing the stored id's string form with fqiId. The
                // payload id must therefore match the default lowercase, hyphenated Guid text
                // exactly, because Equals here is case-sensitive.
                int position = -1;
                for (int m = 0; m < maps[selectedMap].MapsOnMap.Count; m++)
                {
                    //search position of mapToBeChanged in map item list
                    if (maps[selectedMap].MapsOnMap[m].MapOnMapId.ToString().Equals(fqiId))
                    {
                        position = m;
                        break;
                    }
                }
                // An id that is not on the selected map ends the drop without writing anything
                // back.
                if (position < 0)
                {
                    return;
                }
                // Entries are replaced rather than edited. The new object keeps the old id, size
                // and active icon path, takes the new relative position and gets the default
                // inactive icon path.
                MapOnMap newMapOnMap = new MapOnMap(maps[selectedMap].MapsOnMap[position].MapOnMapId, relX, relY, maps[selectedMap].MapsOnMap[position].MapObjectItemSize, maps[selectedMap].MapsOnMap[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                // The constructor does not take the attached map object, so it is copied from the
                // old entry; without this line the replacement would lose it.
                newMapOnMap.MapOnMapObject = maps[selectedMap].MapsOnMap[position].MapOnMapObject;
                maps[selectedMap].MapsOnMap[position] = newMapOnMap;
                _mapViewItem.Maps = maps;
                // Only the moved object is redrawn. The add branches make no such redraw call
                // here.
                viewItemUserControl.replaceMapOnMap(newMapOnMap);
                changeItem = false;
            }
            #endregion

            #region CameraOnMap actions
            else if (camAdd && camSwitch)
            {
                //Camera added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;

                // Icon value for a new camera: 2 by default and 8 when checkIsDomeCamera reports
                // true. It is passed in the argument position that the move branch fills from
                // Orientation.
                int icon = 2;
                if (checkIsDomeCamera(new Guid(fqiId)))
                {
                    icon = 8;
                }
                maps[selectedMap].MapCameras.Add(new MapCamera(new Guid(fqiId), relX, relY, camIconSize, icon, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                _mapViewItem.Maps = maps;
            }
            else if (!camAdd && camSwitch)
            {
                //Camera changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapCameras.Count; c++)
                {
                    if (maps[selectedMap].MapCameras[c].CameraId.ToString().Equals(fqiId))
                    {
                        //search position of cam to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected camera to new camera values
                MapCamera newMapCamera = new MapCamera(maps[selectedMap].MapCameras[position].CameraId, relX, relY, maps[selectedMap].MapCameras[position].MapObjectItemSize, maps[selectedMap].MapCameras[position].Orientation, maps[selectedMap].MapCameras[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                // A move keeps the camera's Orientation and active icon path and copies the
                // attached camera object from the old entry.
                newMapCamera.CameraObject = maps[selectedMap].MapCameras[position].CameraObject;
                maps[selectedMap].MapCameras[position] = newMapCamera;
                _mapViewItem.Maps = maps;
                // Label visibility follows the view item's ShowItemLabels setting, as for every
                // kind except map links.
                viewItemUserControl.replaceCameraOnMap(newMapCamera, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion

            #region OutputOnMap actions
            else if (outputAdd && outputSwitch)
            {
                //Output added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;
                // Outputs follow the same add and move pattern as cameras, without an icon choice
                // and using outputIconSize.
                maps[selectedMap].MapOutputs.Add(new MapOutput(new Guid(fqiId), relX, relY, outputIconSize, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                _mapViewItem.Maps = maps;
            }
            else if (!outputAdd && outputSwitch)
            {
                //Output changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapOutputs.Count; c++)
                {
                    if (maps[selectedMap].MapOutputs[c].OutputID.ToString().Equals(fqiId))
                    {
                        //search position of output to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected output to new output values
                MapOutput newMapOutput = new MapOutput(maps[selectedMap].MapOutputs[position].OutputID, relX, relY, maps[selectedMap].MapOutputs[position].MapObjectItemSize, maps[selectedMap].MapOutputs[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                newMapOutput.OutputObject = maps[selectedMap].MapOutputs[position].OutputObject;
                maps[selectedMap].MapOutputs[position] = newMapOutput;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceOutputOnMap(newMapOutput, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion

            #region EventOnMap actions
            else if (eventAdd && eventSwitch)
            {
                //Event added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;
                // Events are sized with eventIconSize, which device outputs and abstract items
                // below use as well.
                maps[selectedMap].MapEvents.Add(new MapEvent(new Guid(fqiId), relX, relY, eventIconSize, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                _mapViewItem.Maps = maps;
            }
            else if (!eventAdd && eventSwitch)
            {
                //Event changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapEvents.Count; c++)
                {
                    // Events are matched by EventID. Like every move branch, this uses only the
                    // first entry whose id matches.
                    if (maps[selectedMap].MapEvents[c].EventID.ToString().Equals(fqiId))
                    {
                        //search position of event to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected event to new event values
                MapEvent newMapEvent = new MapEvent(maps[selectedMap].MapEvents[position].EventID, relX, relY, maps[selectedMap].MapEvents[position].MapObjectItemSize, maps[selectedMap].MapEvents[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                newMapEvent.EventObject = maps[selectedMap].MapEvents[position].EventObject;
                maps[selectedMap].MapEvents[position] = newMapEvent;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceEventOnMap(newMapEvent, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion

            #region DeviceIOOutput actions
            else if (diAdd && diSwitch)
            {
                //DeviceIoOutput added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;
                maps[selectedMap].MapDeviceIOOutputs.Add(new MapDeviceIOOutput(new Guid(fqiId), relX, relY, eventIconSize, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                _mapViewItem.Maps = maps;
            }
            else if (!diAdd && diSwitch)
            {
                //DeviceIoOutput changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapDeviceIOOutputs.Count; c++)
                {
                    // Device outputs are matched by OutputID; the replacement object is built from
                    // MapItemObjectId of the same entry.
                    if (maps[selectedMap].MapDeviceIOOutputs[c].OutputID.ToString().Equals(fqiId))
                    {
                        //search position of device output to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected device output to new values
                MapDeviceIOOutput newMapDeviceIOOutput = new MapDeviceIOOutput(maps[selectedMap].MapDeviceIOOutputs[position].MapItemObjectId, relX, relY, maps[selectedMap].MapDeviceIOOutputs[position].MapObjectItemSize, maps[selectedMap].MapDeviceIOOutputs[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                newMapDeviceIOOutput.OutputObject = maps[selectedMap].MapDeviceIOOutputs[position].OutputObject;
                maps[selectedMap].MapDeviceIOOutputs[position] = newMapDeviceIOOutput;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceDeviceIOOnMap(newMapDeviceIOOutput, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion

            #region Abstract Items actions
            else if (abstractAdd && abstractSwitch)
            {
                //Abstract Item added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;
                maps[selectedMap].MapAbstractItems.Add(new MapAbstractItem(new Guid(fqiId), relX, relY, eventIconSize, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE));
                _mapViewItem.Maps = maps;
            }
            else if (!abstractAdd && abstractSwitch)
            {
                //Abstract Item changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapAbstractItems.Count; c++)
                {
                    // Abstract items are matched by AbstractItemID, and their attached object is
                    // carried over just as for the other kinds.
                    if (maps[selectedMap].MapAbstractItems[c].AbstractItemID.ToString().Equals(fqiId))
                    {
                        //search position of abstract item to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected abstract item to new values
                MapAbstractItem newMapEvent = new MapAbstractItem(maps[selectedMap].MapAbstractItems[position].MapItemObjectId, relX, relY, maps[selectedMap].MapAbstractItems[position].MapObjectItemSize, maps[selectedMap].MapAbstractItems[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                newMapEvent.AbstractItemObject = maps[selectedMap].MapAbstractItems[position].AbstractItemObject;
                maps[selectedMap].MapAbstractItems[position] = newMapEvent;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceAbstractItemOnMap(newMapEvent, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion 
            #region MapCommand actions
            else if (commandAdd)
            {
                List<MapItem> maps = _mapViewItem.Maps;
                // Commands can only be moved. The existing entry is found by MapItemObjectId and
                // rebuilt with all its settings, the new position and the default inactive icon
                // path.
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapCommands.Count; c++)
                {
                    if (maps[selectedMap].MapCommands[c].MapItemObjectId.ToString().Equals(fqiId))
                    {
                        //search position of command to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected command to new command values
                MapCMD newMapCMD = new MapCMD(maps[selectedMap].MapCommands[position].MapItemObjectId, maps[selectedMap].MapCommands[position].MapCommandName,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandProtocol,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandIP,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandPort,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandString,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandTimerTime,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandElapsedCMDString,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandUrl,
                                                                                                        maps[selectedMap].MapCommands[position].MapCommandElapsedUrl,
                                                                                                        relX, relY,
                                                                                                        maps[selectedMap].MapCommands[position].MapObjectItemSize,
                                                                                                        maps[selectedMap].MapCommands[position].IconImagePath_active,
                                                                                                        MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                // A command has no attached object to copy; everything it keeps is passed through
                // the constructor above.
                maps[selectedMap].MapCommands[position] = newMapCMD;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceMapCommandOnMap(newMapCMD, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion
            #region Alert actions
            else if (alertAdd && alertSwitch)
            {
                //Alert added from Treeview
                List<MapItem> maps = _mapViewItem.Maps;

                // A new alert starts with state 0 and alertIconSize. It is added and written back
                // before any dialog opens, so it stays on the map whatever the user chooses.
                MapAlert newMapAlert = new MapAlert(new Guid(fqiId), relX, relY, alertIconSize, 0, MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                maps[selectedMap].MapAlerts.Add(newMapAlert);
                _mapViewItem.Maps = maps;

                // When no alert scenario view exists for this id, the creation frame opens
                // directly. Otherwise the user is asked whether to modify the existing view, and
                // answering No leaves the alert placed with the view unchanged.
                if (getAlertScenarioViewOf(new Guid(fqiId)) == null)
                {
                    openCreateAlertScenarioFrame(newMapAlert.AlertGuid);
                }
                else
                {
                    if (MessageBox.Show(MapContentControlResources.AlertViewExistingView, MapContentControlResources.TitAlertViewExistingView, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        openModifyAlertViewFrame(newMapAlert.AlertGuid);
                    }
                }
            }
            else if (!alertAdd && alertSwitch)
            {
                //Alert changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapAlerts.Count; c++)
                {
                    // Alerts are matched by AlertGuid.
                    if (maps[selectedMap].MapAlerts[c].AlertGuid.ToString().Equals(fqiId))
                    {
                        //search position of alert to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected alert to new alert values
                MapAlert newMapAlert = new MapAlert(maps[selectedMap].MapAlerts[position].AlertGuid, relX, relY, maps[selectedMap].MapAlerts[position].MapObjectItemSize, maps[selectedMap].MapAlerts[position].AlertState, maps[selectedMap].MapAlerts[position].IconImagePath_active, maps[selectedMap].MapAlerts[position].IconImagePath_inactive);
                // A moved alert keeps both icon paths and its AlertState. All six linked objects
                // must be copied here because the constructor takes none of them.
                newMapAlert.AbstractItemObject = maps[selectedMap].MapAlerts[position].AbstractItemObject;
                newMapAlert.CameraTypeObject = maps[selectedMap].MapAlerts[position].CameraTypeObject;
                newMapAlert.AlertEventTypeObject = maps[selectedMap].MapAlerts[position].AlertEventTypeObject;
                newMapAlert.DeviceIOInputObject = maps[selectedMap].MapAlerts[position].DeviceIOInputObject;
                newMapAlert.DeviceIOOutputObject = maps[selectedMap].MapAlerts[position].DeviceIOOutputObject;
                newMapAlert.InputTypeObject = maps[selectedMap].MapAlerts[position].InputTypeObject;
                maps[selectedMap].MapAlerts[position] = newMapAlert;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceAlertOnMap(newMapAlert, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            #endregion

            #region ViewPointOnMap actions
            else if (!viewPointAdd && viewPointLWD)
            {
                //ViewPoint changed on MapWindow 
                //search map item which should be changed
                List<MapItem> maps = _mapViewItem.Maps;
                // Moving a viewpoint rebuilds it with its name, item, view id, both monitor
                // layouts and SecondsToShow, changing only the position and the inactive icon
                // path. Adding a viewpoint does not touch the map lists here; it only opens the
                // creation frame with the drop position.
                int position = -1;
                for (int c = 0; c < maps[selectedMap].MapViewPoints.Count; c++)
                {
                    if (maps[selectedMap].MapViewPoints[c].ViewPointId.ToString().Equals(fqiId))
                    {
                        //search position of view point to be changed in map item list
                        position = c;
                        break;
                    }
                }
                if (position < 0)
                {
                    return;
                }
                //get old values and change selected view point to new values
                MapViewPoint newMapViewPoint = new MapViewPoint(maps[selectedMap].MapViewPoints[position].ViewPointId, maps[selectedMap].MapViewPoints[position].ViewPointName, maps[selectedMap].MapViewPoints[position].ViewPointItem, maps[selectedMap].MapViewPoints[position].ViewId, maps[selectedMap].MapViewPoints[position].SystemMonitorLayout, maps[selectedMap].MapViewPoints[position].JohnLayMonitorLayout, maps[selectedMap].MapViewPoints[position].SecondsToShow, relX, relY, maps[selectedMap].MapViewPoints[position].MapObjectItemSize, maps[selectedMap].MapViewPoints[position].IconImagePath_active, MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                maps[selectedMap].MapViewPoints[position] = newMapViewPoint;
                _mapViewItem.Maps = maps;
                viewItemUserControl.replaceViewPointOnMap(newMapViewPoint, _mapViewItem.ShowItemLabels);
                changeItem = false;
            }
            else if (viewPointAdd && viewPointLWD)
            {
                //ViewPoint added from Treeview
                openCreateViewPointFrameFromView(new Guid(fqiId), relX, relY);
            }
            #endregion
            // Reached by every drop that passes the separator check and finds its target,
            // including unknown commands and viewpoint adds. The early returns above skip both of
            // these calls.
            SetDeployButtonVisible();
            updateFormExecute();
        }

        /// <summary>
        /// Redraws a single map object after its size changed; the sender is that object itself.
        /// Types are compared exactly, so an instance of a derived class matches no branch and is
        /// not redrawn, though the deploy button is still updated.
        /// </summary>
        private void ViewItemUserControl_ItemSizeChangedHandler(object sender, EventArgs e)
        {
            MapObjectItem mapObjectItem = sender as MapObjectItem;

            if (mapObjectItem.GetType() == typeof(MapOnMap))
            {
                viewItemUserControl.replaceMapOnMap(mapObjectItem as MapOnMap);
            }
            else if (mapObjectItem.GetType() == typeof(MapCamera))
            {
                viewItemUserControl.replaceCameraOnMap(mapObjectItem as MapCamera, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapAbstractItem))
            {
                viewItemUserControl.replaceAbstractItemOnMap(mapObjectItem as MapAbstractItem, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapAlert))
            {
                viewItemUserControl.replaceAlertOnMap(mapObjectItem as MapAlert, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapDeviceIOOutput))
            {
                viewItemUserControl.replaceDeviceIOOnMap(mapObjectItem as MapDeviceIOOutput, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapEvent))
            {
                viewItemUserControl.replaceEventOnMap(mapObjectItem as MapEvent, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapCMD))
            {
                viewItemUserControl.replaceMapCommandOnMap(mapObjectItem as MapCMD, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapOutput))
            {
                viewItemUserControl.replaceOutputOnMap(mapObjectItem as MapOutput, _mapViewItem.ShowItemLabels);
            }
            else if (mapObjectItem.GetType() == typeof(MapViewPoint))
            {
                viewItemUserControl.replaceViewPointOnMap(mapObjectItem as MapViewPoint, _mapViewItem.ShowItemLabels);
            }

            SetDeployButtonVisible();
        }

        /// <summary>
        /// This happens when the orientation of cameras has been changed.
        /// To trigger this event open cameraorientation frame by opening map properties and 
        /// klick on one camera and change orientation via slider or textbox. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapPropertiesControl_CamOrientationChanged(object sender, CameraOrientationChangedEvent e)
        {
            // Applies a new orientation to the camera with the event's device id on the selected
            // map.
            int selectedMap = getSelectedMapIndex();
            int position = 0;

            List<MapItem> maps = _mapViewItem.Maps;
            // Every camera entry with a matching id is replaced, not only the first. Each keeps
            // its position, size and attached camera object, takes e.Orientation and gets both
            // default icon paths.
            for (int c = 0; c < _mapViewItem.Maps[selectedMap].MapCameras.Count; c++)
            {
                if (_mapViewItem.Maps[selectedMap].MapCameras[c].CameraId.ToString().Equals(e.CamDeviceId.ToString()))
                {
                    //search position of cam to be changed in map item list
                    position = c;
                    MapCamera newMapCamera = new MapCamera(e.CamDeviceId, maps[selectedMap].MapCameras[position].PositionX,
                                                                        maps[selectedMap].MapCameras[position].PositionY,
                                                                        maps[selectedMap].MapCameras[position].MapObjectItemSize,
                                                                        e.Orientation,
                                                                        MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE,
                                                                        MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE);
                    MapCamera oldMapCamera = maps[selectedMap].MapCameras[position];
                    newMapCamera.CameraObject = oldMapCamera.CameraObject;
                    maps[selectedMap].MapCameras[position] = newMapCamera;
                }
            }

            // The list is written back even when no camera matched. Unlike moves made by a drop,
            // no redraw call is made here.
            _mapViewItem.Maps = maps;

            SetDeployButtonVisible();
        }

        /// <summary>
        /// To record a single camera or viewpoint this event will be triggered.
        /// For a single camera the record time is defined by the user.
        /// For a viewpoint only configured number of cameras are used. 
        /// The record time is defined in viewpoint properties from admin.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _StartRecordingSelected(object sender, StartRecordingSelectedEvent e)
        {
            // Only the first selected source is used. The view type string selects between one
            // camera and a viewpoint, and any other value does nothing.
            if (e.ViewType.Equals("CAMVIEW"))
            {
                // The camera records for the number of seconds carried by the event.
                startRecordingSingleCamera(e.SelectedSource[0], e.SecondsToRecord);
            }
            else if (e.ViewType.Equals("POINTVIEW"))
            {
                CustomViewLayout layout = getSystemMonitorViewLayoutOfPoint(e.SelectedSource[0]);
                CustomLayout layoutLay = getJohnLayMonitorViewLayoutOfPoint(e.SelectedSource[0]);
                // The viewpoint's items are handed to the multi-camera recording together, with
                // the same number of seconds.
                List<object> items = getViewPointItemsOfPoint(e.SelectedSource[0]);
                startRecordingMultiCamera(items, e.SecondsToRecord);
            }
        }

        /// <summary>
        /// To stop a single camera or viewpoint this event will be triggered.
        /// For a single camera recording is runnig till time ist reached or manually stopped..
        /// For a viewpoint all running cam's will be stopped. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _StopRecordingSelected(object sender, StartRecordingSelectedEvent e)
        {
            // Uses the same event type as starting and the same view type check on the first
            // source. It stops either one camera or all items of the viewpoint.
            if (e.ViewType.Equals("CAMVIEW"))
            {
                stopRecordingSingleCamera(e.SelectedSource[0]);
            }
            else if (e.ViewType.Equals("POINTVIEW"))
            {
                CustomViewLayout layout = getSystemMonitorViewLayoutOfPoint(e.SelectedSource[0]);
                CustomLayout layoutLay = getJohnLayMonitorViewLayoutOfPoint(e.SelectedSource[0]);
                List<object> items = getViewPointItemsOfPoint(e.SelectedSource[0]);
                stopRecordingMultiCamera(items);
            }
        }

        /// <summary>
        /// Sends a TriggerCommand message addressed to the chosen preset's FQID. When no preset is
        /// given, nothing is sent.
        /// </summary>
        void _PresetOnCameraSelectedHandler(object sender, PresetOnCameraSelectedEvent e)
        {
            if (e.PresetToGo != null)
                EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.Control.TriggerCommand), e.PresetToGo.FQID);
        }
    }
}
