/*
 * Handles mouse, click and menu events for the buttons placed on a map, in two modes chosen by
 * isSetupMode. In setup mode a right-click opens the setup menu, and a left press arms
 * _MouseDownTimer. If the mouse is still down 500 ms later, _MouseDownTimer_Tick starts a drag
 * whose data is the item's MapItemObjectId and an action string joined by "|". In live mode a
 * right-click builds the device I/O, abstract item or camera menu from the entries the event
 * server returns for the item, and a plain click runs the item's default action or opens its
 * camera view. The right-click handlers store the item's kind string in selectedItem[0] and its
 * map object in selectedItem[1]. The menu handlers read that pair and turn it into
 * doActivatePlugInAction calls or raised events, so a right-click must come before any menu click;
 * copy and paste keep their own cloned copy of the pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.UI;
using VideoOS.EventServer.Communication.Map.Client;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.Plugin.Map.MapContentType;
using System.Security.Policy;
using Monitor = BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// User control in side a ViewItemPlugin
    /// </summary>
    public partial class ControlRoomViewItemUserControl : Control
    {
        #region Control Events

        /// <summary>
        /// The sender's Tag must be a TaggedItemShared whose Tag is a MapAlert or a
        /// MapDeviceIOOutput; any other type fails the cast into MapDeviceIOOutput. The GetType
        /// comparison is an exact match, so only an object whose runtime type is MapAlert takes the
        /// alert branch.
        /// </summary>
        private void _DeviceIOButtonMouseDown(object sender, MouseEventArgs e)
        {
            TaggedItemShared temp = (TaggedItemShared)((Control)sender).Tag;
            VideoOS.Platform.Item deviceIOOutputObject = null;
            if (temp.Tag.GetType() == typeof(MapAlert))
            {
                deviceIOOutputObject = ((MapAlert)temp.Tag).DeviceIOOutputObject;
            }
            else
            {
                deviceIOOutputObject = ((MapDeviceIOOutput)temp.Tag).OutputObject;
            }
            if (isSetupMode)
            {
                // In setup mode, items whose TaggedItemShared string is "ALERTITEM" get neither a
                // setup menu nor a drag.
                if (!temp.ToString().Equals("ALERTITEM"))
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        // selectedItem[0] holds the item's kind string and selectedItem[1] the map
                        // object behind the button; the setup menu's delete, copy and icon
                        // handlers read this pair later.
                        selectedItem[0] = temp.ToString();
                        selectedItem[1] = temp.Tag;
                        // Device I/O buttons show only delete-style and copy entries in the setup
                        // menu; modify and both icon entries are hidden.
                        modifyMenuItem.Visible = false;
                        changeIconMenuItem.Visible = false;
                        changeIconInactiveMenuItem.Visible = false;
                        copyToolStripMenuItem.Visible = true;
                        toolStripSeparator5.Visible = true;
                        // e.X and e.Y are relative to the button, so adding the button's Location
                        // places the menu at the cursor in the coordinates of the button's parent.
                        buttonContextMenuSetup.Show(this, new Point(((Control)sender).Location.X + e.X, ((Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        // A left press only arms the drag. If MapItemButton_MouseUp runs within
                        // the 500 ms interval it disables the timer and clears these fields, so no
                        // drag starts.
                        draggingObject = (Control)sender;
                        // This action string becomes the part after "|" in the drag data built by
                        // _MouseDownTimer_Tick.
                        _MouseDragAction = "DEVICEIO_LCH";
                        // The tagged object must be a MapObjectItem here; the as-cast otherwise
                        // yields null and reading MapItemObjectId throws.
                        _MouseDownGuid = (((TaggedItemShared)((Control)sender).Tag).Tag as MapObjectItem).MapItemObjectId;

                        _MouseDownControl = (Control)sender;
                        _MouseIsDown = true;
                        _MouseDownTimer.Tick += _MouseDownTimer_Tick;
                        _MouseDownTimer.Interval = 500;
                        _MouseDownTimer.Enabled = true;
                    }
                }
            }
            else
            {
                // In live mode only the right button is handled here; plain clicks are handled by
                // _DeviceIOButtonClicked.
                if (e.Button == MouseButtons.Right)
                {
                    // An output with no OutputObject gets no menu at all.
                    if (deviceIOOutputObject != null)
                    {
                        selectedItem[0] = temp.ToString();
                        selectedItem[1] = temp.Tag;
                        MapPlugInContextMenuItem[] menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(deviceIOOutputObject);
                        // Reset the menu to hidden and disabled before applying the server's
                        // entries, so state left over from the previously clicked item does not
                        // carry over. If the server returns null, activate and deactivate stay
                        // disabled and reset counter stays hidden.
                        deviceIOButtonResetCounterMenuItem.Visible = false;
                        deviceIOButtonActivateMenuItem.Enabled = false;
                        deviceIOButtonDeactivateMenuItem.Enabled = false;
                        if (menuItems != null)
                        {
                            foreach (MapPlugInContextMenuItem inner in menuItems)
                            {
                                // The default-activate entry is not shown in this menu;
                                // _DeviceIOButtonClicked runs it on a plain click.
                                if (inner.ContextMenuID.Equals("ACTIVATEDEFAULTOUTPUT"))
                                {
                                    continue;
                                }
                                if (inner.ContextMenuID.Equals("ACTIVATEOUTPUT"))
                                {
                                    // Each entry's Enabled flag passes straight to the matching
                                    // menu item, so the server decides which action is available
                                    // for the output's current state.
                                    deviceIOButtonActivateMenuItem.Enabled = inner.Enabled;
                                }
                                else if (inner.ContextMenuID.Equals("DEACTIVATEOUTPUT"))
                                {
                                    deviceIOButtonDeactivateMenuItem.Enabled = inner.Enabled;
                                }
                                else if (inner.ContextMenuID.Equals("RESETCOUNTER"))
                                {
                                    deviceIOButtonResetCounterMenuItem.Visible = true;
                                }
                            }
                        }
                        deviceIOButtonContextMenu.Show(this, new Point(((Control)sender).Location.X + e.X, ((Control)sender).Location.Y + e.Y));
                    }
                }
            }
        }
        /// <summary>
        /// DeviceIO button clicked
        /// </summary>
        private void _DeviceIOButtonClicked(object sender, EventArgs e)
        {
            // A plain click in setup mode does nothing; in live mode it runs the output's default
            // action.
            if (!isSetupMode)
            {
                TaggedItemShared temp = (TaggedItemShared)((Control)sender).Tag;
                VideoOS.Platform.Item deviceIOOutputObject = null;
                if (temp.Tag.GetType() == typeof(MapAlert))
                {
                    deviceIOOutputObject = ((MapAlert)temp.Tag).DeviceIOOutputObject;
                }
                else
                {
                    deviceIOOutputObject = ((MapDeviceIOOutput)temp.Tag).OutputObject;
                }
                if (deviceIOOutputObject != null)
                {
                    MapPlugInContextMenuItem[] menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(deviceIOOutputObject);
                    if (menuItems != null)
                    {
                        foreach (MapPlugInContextMenuItem inner in menuItems)
                        {
                            // If the call for a matching entry throws, the loop goes on to look
                            // for a later entry with the same ID; a successful call breaks out.
                            // With the list [ACTIVATEOUTPUT, ACTIVATEDEFAULTOUTPUT], the second
                            // entry triggers exactly one call. The entry's Enabled flag is not
                            // checked, and a failure with no later match is swallowed silently.
                            if (inner.ContextMenuID.Equals("ACTIVATEDEFAULTOUTPUT"))
                            {
                                try
                                {
                                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(deviceIOOutputObject, "ACTIVATEDEFAULTOUTPUT");
                                }
                                catch (System.Exception)
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the item stored by the last right-click in selectedItem[1], not on the menu's
        /// sender. Any failure, such as an unexpected type in the slot or an error from the server,
        /// is swallowed by the catch.
        /// </summary>
        private void DeviceIOButtonDeactivateMenuItem_Click(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                try
                {
                    VideoOS.Platform.Item deviceIOOutputObject = null;
                    if (selectedItem[1].GetType() == typeof(MapAlert))
                    {
                        deviceIOOutputObject = ((MapAlert)selectedItem[1]).DeviceIOOutputObject;
                    }
                    else
                    {
                        deviceIOOutputObject = ((MapDeviceIOOutput)selectedItem[1]).OutputObject;
                    }
                    // The action ID is the same ContextMenuID whose Enabled flag decided whether
                    // this menu item could be clicked.
                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(deviceIOOutputObject, "DEACTIVATEOUTPUT");
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same flow as the deactivate handler, but sends the activate action for the output stored
        /// by the last right-click.
        /// </summary>
        private void DeviceIOButtonActivateMenuItem_Click(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                try
                {
                    VideoOS.Platform.Item deviceIOOutputObject = null;
                    if (selectedItem[1].GetType() == typeof(MapAlert))
                    {
                        deviceIOOutputObject = ((MapAlert)selectedItem[1]).DeviceIOOutputObject;
                    }
                    else
                    {
                        deviceIOOutputObject = ((MapDeviceIOOutput)selectedItem[1]).OutputObject;
                    }
                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(deviceIOOutputObject, "ACTIVATEOUTPUT");
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same flow as the activate handler; the menu item is only visible when the server listed
        /// a "RESETCOUNTER" entry for the output.
        /// </summary>
        private void DeviceIOButtonResetCounterMenuItem_Click(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                try
                {
                    VideoOS.Platform.Item deviceIOOutputObject = null;
                    if (selectedItem[1].GetType() == typeof(MapAlert))
                    {
                        deviceIOOutputObject = ((MapAlert)selectedItem[1]).DeviceIOOutputObject;
                    }
                    else
                    {
                        deviceIOOutputObject = ((MapDeviceIOOutput)selectedItem[1]).OutputObject;
                    }
                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(deviceIOOutputObject, "RESETCOUNTER");
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Follows the same flow as _DeviceIOButtonMouseDown. Here the tagged object is a MapAlert
        /// or a MapAbstractItem, and the drag action string differs.
        /// </summary>
        private void _AbstractItemButtonMouseDown(object sender, MouseEventArgs e)
        {
            TaggedItemShared temp = (TaggedItemShared)((Control)sender).Tag;
            VideoOS.Platform.Item abstractItemObject = null;
            if (temp.Tag.GetType() == typeof(MapAlert))
            {
                abstractItemObject = ((MapAlert)temp.Tag).AbstractItemObject;
            }
            else
            {
                abstractItemObject = ((MapAbstractItem)temp.Tag).AbstractItemObject;
            }
            if (isSetupMode)
            {
                if (!temp.ToString().Equals("ALERTITEM"))
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        selectedItem[0] = temp.ToString();
                        selectedItem[1] = temp.Tag;
                        modifyMenuItem.Visible = false;
                        changeIconMenuItem.Visible = false;
                        changeIconInactiveMenuItem.Visible = false;
                        copyToolStripMenuItem.Visible = true;
                        toolStripSeparator5.Visible = true;
                        buttonContextMenuSetup.Show(this, new Point(((Control)sender).Location.X + e.X, ((Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (Control)sender;
                        // This action string becomes the part after "|" in the drag data.
                        _MouseDragAction = "ABSTRACTITEM_ITEMO_LCH";
                        _MouseDownGuid = (((TaggedItemShared)((Control)sender).Tag).Tag as MapObjectItem).MapItemObjectId;

                        _MouseDownControl = (Control)sender;
                        _MouseIsDown = true;
                        _MouseDownTimer.Tick += _MouseDownTimer_Tick;
                        _MouseDownTimer.Interval = 500;
                        _MouseDownTimer.Enabled = true;
                    }
                }
            }
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (abstractItemObject != null)
                    {
                        selectedItem[0] = temp.ToString();
                        selectedItem[1] = temp.Tag;
                        MapPlugInContextMenuItem[] menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(abstractItemObject);
                        abstractItemButtonActivateMenuItem.Enabled = false;
                        abstractItemButtonDeactivateMenuItem.Enabled = false;
                        if (menuItems != null)
                        {
                            foreach (MapPlugInContextMenuItem inner in menuItems)
                            {
                                if (inner.ContextMenuID.Equals("ACTIVATEDEFAULTOUTPUT"))
                                {
                                    continue;
                                }
                                // Only the activate and deactivate entries change this menu; its
                                // items are disabled first, so an item stays disabled when the
                                // server's list has no matching entry.
                                if (inner.ContextMenuID.Equals("ACTIVATEITEM"))
                                {
                                    abstractItemButtonActivateMenuItem.Enabled = inner.Enabled;
                                }
                                else if (inner.ContextMenuID.Equals("DEACTIVATEITEM"))
                                {
                                    abstractItemButtonDeactivateMenuItem.Enabled = inner.Enabled;
                                }
                            }
                        }
                        abstractItemButtonContextMenu.Show(this, new Point(((Control)sender).Location.X + e.X, ((Control)sender).Location.Y + e.Y));
                    }
                }
            }
        }
        /// <summary>
        /// Abstractitem button clicked
        /// </summary>
        private void _AbstractItemButtonClicked(object sender, EventArgs e)
        {
            // In live mode, runs the first "ACTIVATEDEFAULTITEM" entry that succeeds, trying later
            // matches when one throws, as _DeviceIOButtonClicked does.
            if (!isSetupMode)
            {
                TaggedItemShared temp = (TaggedItemShared)((Control)sender).Tag;
                VideoOS.Platform.Item abstractItemObject = null;
                if (temp.Tag.GetType() == typeof(MapAlert))
                {
                    abstractItemObject = ((MapAlert)temp.Tag).AbstractItemObject;
                }
                else
                {
                    abstractItemObject = ((MapAbstractItem)temp.Tag).AbstractItemObject;
                }
                if (abstractItemObject != null)
                {
                    MapPlugInContextMenuItem[] menuItems = EventServerMapServiceMultiServer.Instance.GetContextMenuOf(abstractItemObject);
                    if (menuItems != null)
                    {
                        foreach (MapPlugInContextMenuItem inner in menuItems)
                        {
                            if (inner.ContextMenuID.Equals("ACTIVATEDEFAULTITEM"))
                            {
                                try
                                {
                                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(abstractItemObject, "ACTIVATEDEFAULTITEM");
                                }
                                catch (System.Exception)
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the abstract item stored in selectedItem[1] by the last right-click; exceptions are
        /// swallowed.
        /// </summary>
        private void AbstractItemButtonDeactivateMenuItem_Click(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                try
                {
                    VideoOS.Platform.Item abstractItemObject = null;
                    if (selectedItem[1].GetType() == typeof(MapAlert))
                    {
                        abstractItemObject = ((MapAlert)selectedItem[1]).AbstractItemObject;
                    }
                    else
                    {
                        abstractItemObject = ((MapAbstractItem)selectedItem[1]).AbstractItemObject;
                    }
                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(abstractItemObject, "DEACTIVATEITEM");
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same flow as the deactivate handler, sending "ACTIVATEITEM" for the stored abstract
        /// item.
        /// </summary>
        private void AbstractItemButtonActivateMenuItem_Click(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                try
                {
                    VideoOS.Platform.Item abstractItemObject = null;
                    if (selectedItem[1].GetType() == typeof(MapAlert))
                    {
                        abstractItemObject = ((MapAlert)selectedItem[1]).AbstractItemObject;
                    }
                    else
                    {
                        abstractItemObject = ((MapAbstractItem)selectedItem[1]).AbstractItemObject;
                    }
                    EventServerMapServiceMultiServer.Instance.doActivatePlugInAction(abstractItemObject, "ACTIVATEITEM");
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The sender must be a Button whose Tag is a TaggedItemShared, and in live mode it must
        /// also be a CameraButton. Unlike the other item handlers, there is no "ALERTITEM" check,
        /// so every camera button can open the setup menu and be dragged.
        /// </summary>
        private void _CamButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (e.Button == MouseButtons.Right)
                {
                    selectedItem[0] = ((Button)sender).Tag.ToString();
                    selectedItem[1] = ((TaggedItemShared)((Button)sender).Tag).Tag;
                    modifyMenuItem.Visible = false;
                    // Camera buttons are the only ones here whose setup menu shows change icon.
                    changeIconMenuItem.Visible = true;
                    changeIconInactiveMenuItem.Visible = false;
                    copyToolStripMenuItem.Visible = true;
                    toolStripSeparator5.Visible = true;
                    buttonContextMenuSetup.Show(this, new Point(((Button)sender).Location.X + e.X, ((Button)sender).Location.Y + e.Y));
                }
                else
                {

                    draggingObject = (Button)sender;
                    // A camera drag carries "CAMLCH" as its action string.
                    _MouseDragAction = "CAMLCH";
                    _MouseDownGuid = (((TaggedItemShared)((Control)sender).Tag).Tag as MapObjectItem).MapItemObjectId;

                    _MouseDownControl = (Control)sender;
                    _MouseIsDown = true;
                    _MouseDownTimer.Tick += _MouseDownTimer_Tick;
                    _MouseDownTimer.Interval = 500;
                    _MouseDownTimer.Enabled = true;
                }
            }
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    selectedItem[0] = ((Button)sender).Tag.ToString();
                    selectedItem[1] = ((TaggedItemShared)((Button)sender).Tag).Tag;
                    // The camera Item is read from the CameraButton itself, not from the tagged
                    // map object.
                    VideoOS.Platform.Item camitem = ((CameraButton)sender).Camera;
                    recordForDefaultMinutesToolStripMenuItem.Text = MapContentControlResources.StartRecordingForDefault;
                    stopRecordingToolStripMenuItem.Text = MapContentControlResources.StopRecordingForDefault;
                    goToPresetToolStripMenuItem.Visible = true;
                    // Preset entries from the previous right-click are detached from
                    // presetItem_Click and removed before the list is rebuilt for this camera.
                    if (goToPresetToolStripMenuItem.DropDownItems.Count > 0)
                    {
                        foreach (ToolStripMenuItem item in goToPresetToolStripMenuItem.DropDownItems)
                        {
                            item.Click -= presetItem_Click;
                        }
                        goToPresetToolStripMenuItem.DropDownItems.Clear();
                    }
                    // A camera without PTZ keeps a disabled, empty preset entry with a null Tag,
                    // which presetItem_Click treats as no camera.
                    goToPresetToolStripMenuItem.Tag = null;
                    goToPresetToolStripMenuItem.Enabled = false;
                    // The PTZ property is compared in lower case, so "Yes" and "YES" both count as
                    // PTZ.
                    if (camitem.Properties["PTZ"] != null && camitem.Properties["PTZ"].ToLower().Equals("yes"))
                    {
                        goToPresetToolStripMenuItem.Tag = camitem;
                        // Each preset Item becomes a submenu entry that carries the preset in its
                        // Tag; the parent entry's Tag carries the camera.
                        var ptzPresetList = ControllerManagerExtension.Instance.GetPTZPresetListOf(camitem);
                        foreach (VideoOS.Platform.Item presetItem in ptzPresetList)
                        {
                            ToolStripItem presetToolStripItem = new ToolStripMenuItem();
                            presetToolStripItem.Name = presetItem.Name;
                            presetToolStripItem.Text = presetItem.Name;
                            presetToolStripItem.Tag = presetItem;
                            presetToolStripItem.Click += presetItem_Click;
                            goToPresetToolStripMenuItem.DropDownItems.Add(presetToolStripItem);
                        }
                        goToPresetToolStripMenuItem.Enabled = true;
                    }
                    modifyMenuItem.Visible = true;

                    camButtonContextMenu.Show(this, new Point(((Button)sender).Location.X + e.X, ((Button)sender).Location.Y + e.Y));
                }
            }
        }

        /// <summary>
        /// Builds the event from two Tags: the camera stored on the parent preset entry and the
        /// preset on the clicked entry. Nothing is raised if either is missing or nobody
        /// subscribes.
        /// </summary>
        private void presetItem_Click(object sender, EventArgs e)
        {
            VideoOS.Platform.Item cameraItem = goToPresetToolStripMenuItem.Tag as VideoOS.Platform.Item;
            if (cameraItem != null)
            {
                VideoOS.Platform.Item presetItem = ((ToolStripMenuItem)sender).Tag as VideoOS.Platform.Item;
                if (presetItem != null)
                {
                    if (PresetOnCameraSelectedHandler != null)
                    {
                        PresetOnCameraSelectedHandler.Invoke(this, new PresetOnCameraSelectedEvent(cameraItem, presetItem));
                    }
                }
            }
        }

        /// <summary>
        /// A live click sends a one-element list holding the camera's MapItemObjectId, tagged
        /// "CAMVIEW", to the monitor currently selected in MonitorControl.
        /// </summary>
        private void _CamButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                var mapItemObjectId = (((TaggedItemShared)((Button)sender).Tag).Tag as MapObjectItem).MapItemObjectId;
                var objectList = new List<Guid>();
                objectList.Add(mapItemObjectId);
                if (ViewSelectedHandler != null)
                {
                    ViewSelectedHandler.Invoke(this, new ViewSelectedEvent("CAMVIEW", objectList, MonitorControl.SelectedMonitor));
                }
            }
        }

        /// <summary>
        /// Releasing any button other than the right one in setup mode cancels a drag still waiting
        /// on the timer. A press held longer than 500 ms has already started the drag in the tick.
        /// </summary>
        private void MapItemButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (!(e.Button == MouseButtons.Right))
                {
                    _MouseDownTimer.Enabled = false;
                    _MouseIsDown = false;
                    _MouseDownControl = null;
                    _MouseDownGuid = Guid.Empty;

                }
            }
        }
        /// <summary>
        /// The timer is one-shot: it disables itself first, so each armed press can start at most
        /// one drag. The drag data looks like "&lt;guid&gt;|CAMLCH". DoDragDrop returns only when
        /// the drag ends, and the state is cleared after that.
        /// </summary>
        private void _MouseDownTimer_Tick(object sender, EventArgs e)
        {
            _MouseDownTimer.Enabled = false;
            if (_MouseIsDown && _MouseDownControl != null)
            {
                _MouseDownControl.DoDragDrop(_MouseDownGuid.ToString() + "|" + _MouseDragAction, DragDropEffects.Move);
            }
            _MouseIsDown = false;
            _MouseDownControl = null;
            _MouseDownGuid = Guid.Empty;
        }

        /// <summary>
        /// The button's Tag must hold a Guid string and its Name a whole number, which is passed as
        /// the orientation. A Name of "90" gives 90, while a non-numeric Name makes int.Parse
        /// throw.
        /// </summary>
        private void _OrientationButtonClicked(object sender, EventArgs e)
        {
            if (CameraOrientationChangedHandler != null)
            {
                Guid cameraGuid = new Guid(((Button)sender).Tag.ToString());
                CameraOrientationChangedHandler.Invoke(this, new CameraOrientationChangedEvent(cameraGuid, int.Parse(((Button)sender).Name.ToString())));
            }
        }

        #endregion

        #region Controls Methods

        private void changeMapComboSelected(object sender, EventArgs e)
        {
            FireMapChangedEvent();
        }

        /// <summary>
        /// Raises nothing while the placeholder emptyCombo is selected.
        /// </summary>
        protected virtual void FireMapChangedEvent()
        {
            if (MapChangedHandler != null)
            {
                if (!toolStripMapCombo.SelectedItem.Equals(emptyCombo))
                {
                    // mapComboContent is indexed in step with the combo's items. Element [0] is
                    // passed through as it is, and element [1] must be a Guid string.
                    MapChangedHandler.Invoke(this, new MapChangedEvent(mapComboContent[toolStripMapCombo.SelectedIndex][0], new Guid(mapComboContent[toolStripMapCombo.SelectedIndex][1])));
                }
            }
        }
        /// <summary>
        /// Scenario items carry a ScenarioView and are removed by ScenarioViewId; every other kind
        /// is cast to MapObjectItem and removed by MapItemObjectId.
        /// </summary>
        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            if (RemoveItemSelectedHandler != null)
            {
                Guid mapItemObjectId = Guid.Empty;
                if (!selectedItem[0].ToString().Equals("SCENARIOITEM"))
                {
                    mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                }
                else
                {
                    mapItemObjectId = ((ScenarioView)selectedItem[1]).ScenarioViewId;
                }
                RemoveItemSelectedHandler.Invoke(this, new RemoveItemEvent(selectedItem[0].ToString(), mapItemObjectId));
            }
        }

        /// <summary>
        /// Passes the selected object itself, not its ID. The as-casts give null when the stored
        /// object has a different type, so the handler can receive null.
        /// </summary>
        private void modifyMenuItemClicked(object sender, EventArgs e)
        {
            if (ModifyItemSelectedHandler != null)
            {
                object itemObjectId = Guid.Empty;
                if (!selectedItem[0].ToString().Equals("SCENARIOITEM"))
                {
                    itemObjectId = selectedItem[1] as MapObjectItem;
                }
                else
                {
                    itemObjectId = selectedItem[1] as ScenarioView;
                }
                ModifyItemSelectedHandler.Invoke(this, new ModifyItemEvent(selectedItem[0].ToString(), itemObjectId));
            }
        }

        /// <summary>
        /// The event is raised only when the selection is a MapObjectItem.
        /// </summary>
        private void changeIconMenuItem_Click(object sender, EventArgs e)
        {
            if (ItemIconChangedHandler != null)
            {
                object mapObjectitem = Guid.Empty;
                mapObjectitem = selectedItem[1] as MapObjectItem;
                if (mapObjectitem != null)
                {
                    ItemIconChangedHandler.Invoke(this, new ModifyItemEvent(selectedItem[0].ToString(), mapObjectitem));
                }
            }
        }

        /// <summary>
        /// Unlike the change-icon handler, this one raises the event even when the as-cast gives
        /// null.
        /// </summary>
        private void changeIconInactiveMenuItem_Click(object sender, EventArgs e)
        {
            if (ItemInactiveIconChangedHandler != null)
            {
                object mapObjectitem = Guid.Empty;
                mapObjectitem = selectedItem[1] as MapObjectItem;
                ItemInactiveIconChangedHandler.Invoke(this, new ModifyItemEvent(selectedItem[0].ToString(), mapObjectitem));
            }
        }

        /// <summary>
        /// Stores the new size and recomputes the item's position as its center, relative to the
        /// map origin and divided by the map size. For example, Location.X 150, startMapX 50 and
        /// width 40 give middlex 150 - 50 + 20 = 120; with a map width of 600, PositionX becomes
        /// 0.2. Width / 2 is integer division, so a width of 41 adds 20.
        /// </summary>
        private void controlSizeControl_SizeChangedEvent(object sender, EventArgs e)
        {
            MapObjectItem mapItem = (MapObjectItem)((TaggedItemShared)((Control)sender).Tag).Tag;
            mapItem.MapObjectItemSize = (sender as Control).Size;
            float middlex = (sender as Control).Location.X - startMapX + (sender as Control).Size.Width / 2;
            float middley = (sender as Control).Location.Y - startMapY + (sender as Control).Size.Height / 2;
            float translatedX = middlex / (float)getMapWidth();
            float translatedY = middley / (float)getMapHeight();
            ((MapObjectItem)((TaggedItemShared)((Control)sender).Tag).Tag).PositionX = translatedX;
            ((MapObjectItem)((TaggedItemShared)((Control)sender).Tag).Tag).PositionY = translatedY;

            if (controlSizeControl != null)
            {
                // The resize handles are removed once a resize finishes, and the handler receives
                // the changed map item as its sender.
                controlSizeControl.Remove();
            }
            if (ItemSizeChangedHandler != null)
            {
                ItemSizeChangedHandler.Invoke(mapItem, new EventArgs());
            }
        }

        /// <summary>
        /// Each monitor menu entry carries its target Monitor in its Tag. "VIEWITEM" is sent as
        /// "POINTVIEW", "CAMITEM" as "CAMVIEW", and any other kind does nothing.
        /// </summary>
        private void sendToMonitorItem_Click(object sender, EventArgs e)
        {
            if (selectedItem[0].ToString().Equals("VIEWITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (ViewSelectedHandler != null)
                {
                    ViewSelectedHandler.Invoke(this, new ViewSelectedEvent("POINTVIEW", objectList, ((ToolStripMenuItem)sender).Tag as Monitor));
                }
            }
            else if (selectedItem[0].ToString().Equals("CAMITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (ViewSelectedHandler != null)
                {
                    ViewSelectedHandler.Invoke(this, new ViewSelectedEvent("CAMVIEW", objectList, ((ToolStripMenuItem)sender).Tag as Monitor));
                }
            }
        }

        private void recordDefaultMinutesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The recording length is fixed at 5 here, whatever the menu text loaded from
            // MapContentControlResources says.
            int recordingTime = 5;
            if (selectedItem[0].ToString().Equals("VIEWITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (StartRecordingSelectedHandler != null)
                {
                    StartRecordingSelectedHandler.Invoke(this, new StartRecordingSelectedEvent("POINTVIEW", objectList, recordingTime));
                }
            }
            else if (selectedItem[0].ToString().Equals("CAMITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (StartRecordingSelectedHandler != null)
                {
                    StartRecordingSelectedHandler.Invoke(this, new StartRecordingSelectedEvent("CAMVIEW", objectList, recordingTime));
                }
            }
        }

        /// <summary>
        /// Stop reuses StartRecordingSelectedEvent, passing -1 as the recording time, and maps
        /// kinds as the record handler does.
        /// </summary>
        private void stopRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedItem[0].ToString().Equals("VIEWITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (StopRecordingSelectedHandler != null)
                {
                    StopRecordingSelectedHandler.Invoke(this, new StartRecordingSelectedEvent("POINTVIEW", objectList, -1));
                }
            }
            else if (selectedItem[0].ToString().Equals("CAMITEM"))
            {
                var objectList = new List<Guid>();
                Guid mapItemObjectId = ((MapObjectItem)selectedItem[1]).MapItemObjectId;
                objectList.Add(mapItemObjectId);
                if (StopRecordingSelectedHandler != null)
                {
                    StopRecordingSelectedHandler.Invoke(this, new StartRecordingSelectedEvent("CAMVIEW", objectList, -1));
                }
            }

        }

        #endregion

        #region Content events and methods

        private void MapContentHolderForm_DoubleClick(object sender, EventArgs e)
        {
            FireDoubleClickEvent();
        }

        private void MapContentHolderForm_Click(object sender, EventArgs e)
        {
            FireClickEvent();
        }
        /// <summary>
        /// Passes size changes to RepaintHandler subscribers, with this control as the sender.
        /// </summary>
        private void SizeChangedRepaint(object sender, EventArgs e)
        {
            if (RepaintHandler != null)
            {
                RepaintHandler.Invoke(this, new EventArgs());
            }
        }
        private void LocationChangedRepaint(object sender, EventArgs e)
        {
            if (LocationRepaintHandler != null)
            {
                LocationRepaintHandler.Invoke(this, new EventArgs());
            }
        }
        #endregion
        #region Drag & Drop Events
        /// <summary>
        /// Default cursors are used only while the drag has no drop effect; during a move they are
        /// turned off.
        /// </summary>
        private void mapItemDrag_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            e.UseDefaultCursors = e.Effect == DragDropEffects.None;
        }
        #endregion
        #region Misc

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Exposes the trialImage field as read-only.
        /// </summary>
        public Image TrialImage => trialImage;

        #region Copy/Paste
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This copies the contents, so a later right-click that fills selectedItem does not
            // change what is pasted.
            copiedObject = (object[])selectedItem.Clone();
            // The map index is recorded at copy time and passed with the paste, so the paste
            // refers to the map selected when copying.
            selectedMapIndexOnCopy = toolStripMapCombo.SelectedIndex;
            // A ScenarioView copy goes to PasteMapItemHandler right away with the current
            // pointToPaste; other kinds wait for the paste menu.
            if (copiedObject[1].GetType() == typeof(ScenarioView))
            {
                ScenarioView newScenarioItem = (ScenarioView)copiedObject[1];
                PasteMapItemHandler(this, new PasteMapItemEvent(copiedObject[0].ToString(), newScenarioItem, pointToPaste, selectedMapIndexOnCopy));
            }
        }

        /// <summary>
        /// Uses the copied pair, not the current selection, so several pastes can follow one copy.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PasteMapItemHandler != null)
            {
                try
                {
                    // For "MAPITEM" copies, slot [2] may hold an "x|y" location: "120|45" becomes
                    // Point(120, 45). Any parse error is swallowed and leaves pointToPaste
                    // unchanged.
                    if (copiedObject[0].ToString().Equals("MAPITEM"))
                    {
                        if (copiedObject[2] != null)
                        {
                            string[] location = copiedObject[2].ToString().Split('|');
                            pointToPaste = new Point(int.Parse(location[0]), int.Parse(location[1]));
                        }
                    }
                }
                catch (Exception)
                {
                }
                // A copied object that is not a MapObjectItem is passed on as null.
                var pasteItem = copiedObject[1] as MapObjectItem;
                PasteMapItemHandler(this, new PasteMapItemEvent(copiedObject[0].ToString(), pasteItem, pointToPaste, selectedMapIndexOnCopy));
            }
        }
        #endregion
    }
}
