/*
 * Tears down the controls that represent map items and handles the mouse and click events on those
 * controls. Each item kind keeps a dictionary from the map object to an object[] and a parallel
 * list. In that array, slot 0 holds the button or PicturePanel and slot 1 holds its Label. Removal
 * unhooks the handlers, takes both controls out of Controls, disposes them and then drops the
 * dictionary and list entries. The event handlers branch on isSetupMode. In setup mode, a
 * right-click records selectedItem and shows buttonContextMenuSetup, and any other press records
 * drag state and starts the 500 ms _MouseDownTimer. Outside setup mode, a click raises the
 * matching selection event.
 */
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.MapHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using VideoOS.Platform;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;
using DragDropEffects = System.Windows.Forms.DragDropEffects;
using FlowDirection = System.Windows.Forms.FlowDirection;
using Label = System.Windows.Forms.Label;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Timer = System.Windows.Forms.Timer;
using UserControl = System.Windows.Forms.UserControl;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemUserControl : System.Windows.Forms.Control
    {
        #region Publically exposed events and methods

        /// <summary>
        /// Removes the control pair for one view point. A view point with no entry leaves
        /// everything unchanged.
        /// </summary>
        internal void removeViewPointFromMap(MapViewPoint mapViewPoint)
        {
            object[] objArray = null;
            // TryGetValue leaves objArray null when the key is absent, so the null check below
            // turns an unknown or already-removed view point into a no-op.
            this.viewPointButtonDictionary.TryGetValue(mapViewPoint, out objArray);
            if (objArray != null)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                // removeFromSizeControl is given the button while it is still a live, undisposed
                // child, before any handler is removed or the button is disposed.
                removeFromSizeControl(button);
                // Removing with a freshly built delegate still works because delegate removal
                // matches on target and method. Each -= drops one matching subscription, and these
                // five must mirror the handlers attached when the button was made.
                button.Click -= new EventHandler(_ViewPointButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(_ViewPointButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                // Both controls leave Controls before they are disposed, so this control no longer
                // lays out or paints them.
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
                // The dictionary entry and the list entry are removed together so that the two
                // collections keep describing the same set of buttons.
                this.viewPointButtonDictionary.Remove(mapViewPoint);
                // objArray[0] still refers to the button here, because only the local variable was
                // set to null. This lets the list find and remove it by reference.
                this.viewPointButtons.Remove(objArray[0] as System.Windows.Forms.Button);
            }
        }

        /// <summary>
        /// Removes every map command control. The dictionary is cleared only after the loop,
        /// because changing a Dictionary while its Values are enumerated throws
        /// InvalidOperationException. An empty dictionary just leads to the two Clear calls.
        /// </summary>
        public void removeMapCommandsFromMap()
        {
            foreach (object[] objArray in this.mapCommandButtonDictionary.Values)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                // The command buttons carry MapCommandButtonClicked and MapCommandButtonMouseDown
                // rather than the view point handlers, plus the three handlers shared by all map
                // item buttons.
                button.Click -= new EventHandler(MapCommandButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(MapCommandButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
            }
            // Both collections are emptied together so they stay in step with each other.
            this.mapCommandButtonDictionary.Clear();
            this.mapCommandButtons.Clear();
        }

        /// <summary>
        /// Single-command version of removeMapCommandsFromMap. It uses the same lookup and no-op on
        /// a missing key as removeViewPointFromMap.
        /// </summary>
        internal void removeMapCommandFromMap(MapCMD mapCmd)
        {
            object[] objArray = null;
            this.mapCommandButtonDictionary.TryGetValue(mapCmd, out objArray);
            if (objArray != null)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                button.Click -= new EventHandler(MapCommandButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(MapCommandButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
                this.mapCommandButtonDictionary.Remove(mapCmd);
                // The list is updated through objArray[0], since the local button reference was
                // already nulled.
                this.mapCommandButtons.Remove(objArray[0] as System.Windows.Forms.Button);
            }
        }
        /// <summary>
        /// Removes all device IO output controls. It unhooks _DeviceIOButtonClicked and
        /// _DeviceIOButtonMouseDown along with the shared handlers, then clears the dictionary
        /// after the enumeration ends.
        /// </summary>
        public void removeDeviceIOOutputsFromMap()
        {
            foreach (object[] objArray in this.deviceIOOutputDictionary.Values)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                button.Click -= new EventHandler(_DeviceIOButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(_DeviceIOButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
            }
            // Clearing after the loop avoids modifying the dictionary mid-enumeration, and
            // deviceIOButtons is cleared with it.
            this.deviceIOOutputDictionary.Clear();
            this.deviceIOButtons.Clear();
        }

        /// <summary>
        /// Removes the control pair for one device IO output. It does nothing when mapDeviceIO has
        /// no entry.
        /// </summary>
        internal void removeDeviceIoOutputFromMap(MapDeviceIOOutput mapDeviceIO)
        {
            object[] objArray = null;
            this.deviceIOOutputDictionary.TryGetValue(mapDeviceIO, out objArray);
            if (objArray != null)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                button.Click -= new EventHandler(_DeviceIOButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(_DeviceIOButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
                this.deviceIOOutputDictionary.Remove(mapDeviceIO);
                this.deviceIOButtons.Remove(objArray[0] as System.Windows.Forms.Button);
            }
        }

        /// <summary>
        /// Removes all abstract item controls in the same order as the other bulk removals: size
        /// control, handlers, Controls, Dispose, then clear both collections.
        /// </summary>
        public void removeAbstractItemsFromMap()
        {
            foreach (object[] objArray in this.abstractButtonDictionary.Values)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                button.Click -= new EventHandler(_AbstractItemButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AbstractItemButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
            }
            this.abstractButtonDictionary.Clear();
            this.abstractItemButtons.Clear();
        }

        /// <summary>
        /// Removes one abstract item's controls and its entries in abstractButtonDictionary and
        /// abstractItemButtons. It is a no-op for an unknown item.
        /// </summary>
        internal void removeAbstractItemFromMap(MapAbstractItem mapAbstractItem)
        {
            object[] objArray = null;
            this.abstractButtonDictionary.TryGetValue(mapAbstractItem, out objArray);
            if (objArray != null)
            {
                System.Windows.Forms.Button button = objArray[0] as System.Windows.Forms.Button;
                Label label = objArray[1] as Label;
                removeFromSizeControl(button);
                button.Click -= new EventHandler(_AbstractItemButtonClicked);
                button.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AbstractItemButtonMouseDown);
                button.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                button.MouseHover -= new EventHandler(MouseHoverItem);
                button.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                Controls.Remove(button);
                Controls.Remove(label);
                button.Dispose();
                button = null;
                label.Dispose();
                label = null;
                this.abstractButtonDictionary.Remove(mapAbstractItem);
                this.abstractItemButtons.Remove(objArray[0] as System.Windows.Forms.Button);
            }
        }

        /// <summary>
        /// Removes all alert pictures. Alerts use a PicturePanel in slot 0 instead of a Button.
        /// Besides the alert handlers, the abstract item and device IO Click and MouseDown handlers
        /// are also unhooked. Removing a handler that was never attached has no effect, so this
        /// clears whichever of these a panel carries.
        /// </summary>
        public void removeAlertsFromMap()
        {
            foreach (object[] objArray in this.alertButtonDictionary.Values)
            {
                PicturePanel picturePanel = objArray[0] as PicturePanel;
                Label label = objArray[1] as Label;
                removeFromSizeControl(picturePanel);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AlertPictureMouseDown);
                picturePanel.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                picturePanel.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                picturePanel.Click -= new EventHandler(_AbstractItemButtonClicked);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AbstractItemButtonMouseDown);
                picturePanel.Click -= new EventHandler(_DeviceIOButtonClicked);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_DeviceIOButtonMouseDown);
                Controls.Remove(picturePanel);
                Controls.Remove(label);
                picturePanel.Dispose();
                picturePanel = null;
                label.Dispose();
                label = null;
            }
            // alertButtonDictionary and alertPictures are cleared together once the loop is over.
            this.alertButtonDictionary.Clear();
            this.alertPictures.Clear();
        }

        /// <summary>
        /// Removes one alert's PicturePanel and Label, detaching the same handler set as
        /// removeAlertsFromMap. It does nothing when mapAlert has no entry.
        /// </summary>
        internal void removeAlertFromMap(MapAlert mapAlert)
        {
            object[] objArray = null;
            this.alertButtonDictionary.TryGetValue(mapAlert, out objArray);
            if (objArray != null)
            {
                PicturePanel picturePanel = objArray[0] as PicturePanel;
                Label label = objArray[1] as Label;
                removeFromSizeControl(picturePanel);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AlertPictureMouseDown);
                picturePanel.MouseUp -= new System.Windows.Forms.MouseEventHandler(MapItemButton_MouseUp);
                picturePanel.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(mapItemDrag_GiveFeedback);
                picturePanel.Click -= new EventHandler(_AbstractItemButtonClicked);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_AbstractItemButtonMouseDown);
                picturePanel.Click -= new EventHandler(_DeviceIOButtonClicked);
                picturePanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(_DeviceIOButtonMouseDown);
                Controls.Remove(picturePanel);
                Controls.Remove(label);
                picturePanel.Dispose();
                picturePanel = null;
                label.Dispose();
                label = null;
                this.alertButtonDictionary.Remove(mapAlert);
                // objArray[0] is cast to PicturePanel to match the element type of alertPictures.
                this.alertPictures.Remove(objArray[0] as PicturePanel);
            }
        }

        /// <summary>
        /// Unhooks and disposes every scenario button, then empties the list. Unlike the map item
        /// removals, these buttons are not passed to removeFromSizeControl or removed from Controls
        /// here.
        /// </summary>
        public void removeScenarioButtons()
        {
            if (this.scenarioButtons.Count > 0)
            {
                // Each slot is set to null after disposal. The Clear call that follows then drops
                // the now-empty slots, so the list is empty afterwards.
                for (int index = 0; index < this.scenarioButtons.Count; ++index)
                {
                    this.scenarioButtons[index].Click -= new EventHandler(this._ViewScenarioButtonClicked);
                    this.scenarioButtons[index].MouseDown -= new System.Windows.Forms.MouseEventHandler(this._ScenarioButtonMouseDown);
                    this.scenarioButtons[index].Dispose();
                    this.scenarioButtons[index] = null;
                }
                this.scenarioButtons.Clear();
            }
        }

        /// <summary>
        /// Adds the screen start offset to the map start offset on each axis. For example,
        /// startScreenX 100 and startMapX 20 give X = 120, and startScreenY 50 and startMapY 10
        /// give Y = 60.
        /// </summary>
        public System.Drawing.Point getMapLocation()
        {
            return new System.Drawing.Point(this.startScreenX + this.startMapX, this.startScreenY + this.startMapY);
        }

        public int getMapWidth()
        {
            return this.mapWidth;
        }

        public int getMapHeight()
        {
            return this.mapHeight;
        }

  
        /// <summary>
        /// Linear search of alertPictures for the panel whose MapAlert has the given AlertGuid. It
        /// returns the first match, or null when none matches or the list is empty.
        /// </summary>
        private PicturePanel searchAlert(System.Guid guid)
        {
            for (int index = 0; index < this.alertPictures.Count; ++index)
            {
                // Each panel's Tag is expected to be a TaggedItemShared whose own Tag is the
                // MapAlert.
                MapAlert mapAlert = ((TaggedItemShared)(this.alertPictures[index].Tag)).Tag as MapAlert;
                // The two Guids are compared by their string forms. Guid.ToString gives one
                // canonical format, so equal Guids give equal strings.
                if (guid.ToString().Equals(mapAlert.AlertGuid.ToString()))
                    return this.alertPictures[index];
            }
            return null;
        }

        /// <summary>
        /// Takes keyboard focus back to this control when the monitor choice changes.
        /// </summary>
        private void monitor_CheckedChanged(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Hovering over a map item button moves focus to this control, so that its keyboard
        /// handling receives input while the pointer is over an item.
        /// </summary>
        private void MouseHoverItem(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Outside setup mode, a click asks for the view point to be shown on the currently
        /// selected monitor. In setup mode a click does nothing here, and dragging and menus are
        /// handled in MouseDown.
        /// </summary>
        private void _ViewPointButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                List<System.Guid> viewPointIdList = new List<System.Guid>();
                // The view point's id comes from the MapObjectItem wrapped in the button's
                // TaggedItemShared Tag.
                Guid guid = ((((System.Windows.Forms.Control)sender).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
              
                viewPointIdList.Add(guid);

                // The null-conditional invoke means nothing is raised when no one has subscribed.
                // The request type "POINTVIEW" tells the receiver to read the list as view point
                // ids.
                ViewSelectedHandler?.Invoke(this, new ViewSelectedEvent("POINTVIEW", viewPointIdList,  MonitorControl.SelectedMonitor));                

            }
        }       

        /// <summary>
        /// Handles presses on view point buttons. In setup mode, a right-click opens the setup menu
        /// and any other button starts a drag. Outside setup mode, only a right-click acts, opening
        /// the camera menu.
        /// </summary>
        private void _ViewPointButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // selectedItem[0] takes the Tag's string form and selectedItem[1] takes the
                    // wrapped map object, recording which item the menu was opened for.
                    this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                    this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                    // View points allow modify, change icon and copy, but not the inactive icon.
                    this.modifyMenuItem.Visible = true;
                    this.changeIconMenuItem.Visible = true;
                    this.changeIconInactiveMenuItem.Visible = false;
                    this.copyToolStripMenuItem.Visible = true;
                    this.toolStripSeparator5.Visible = true;
                    // The button's Location is in this control's coordinates and e.X/e.Y are
                    // relative to the button, so their sum places the menu at the click point
                    // within this control. For example, a button at (40,60) clicked at (5,8) opens
                    // the menu at (45,68).
                    this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                }
                else
                {
                    // Records the drag source, the action code "VIPLCH", the item id and the
                    // pressed control, and sets the mouse-down flag. It then arms _MouseDownTimer,
                    // so _MouseDownTimer_Tick runs after 500 ms with this state.
                    draggingObject = (System.Windows.Forms.Control)sender;
                    this._MouseDragAction = "VIPLCH";
                    this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                    this._MouseDownControl = (Control)sender;
                    this._MouseIsDown = true;
                    this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                    this._MouseDownTimer.Interval = 500;
                    this._MouseDownTimer.Enabled = true;
                }
            }
            else
            {
                
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // This branch casts sender to Button rather than Control, so the sender must
                    // be a Button here.
                    selectedItem[0] = ((System.Windows.Forms.Button)sender).Tag.ToString();
                    selectedItem[1] = (((TaggedItemShared)((System.Windows.Forms.Button)sender).Tag).Tag);
                    // The recording entries are labelled with the default-duration texts from
                    // MapContentControlResources before the camera menu is shown.
                    recordForDefaultMinutesToolStripMenuItem.Text = MapContentControlResources.StartRecordingForDefault;
                    stopRecordingToolStripMenuItem.Text = MapContentControlResources.StopRecordingForDefault;
                    modifyMenuItem.Visible = false;
                    changeIconMenuItem.Visible = false;
                    changeIconInactiveMenuItem.Visible = false;
                    copyToolStripMenuItem.Visible = false;
                    toolStripSeparator5.Visible = false;
                    // Preset entries left from an earlier menu are unhooked from presetItem_Click
                    // and removed. The preset submenu is then hidden with its Tag cleared, so view
                    // points never show presets.
                    if (goToPresetToolStripMenuItem.DropDownItems.Count > 0)
                    {
                        foreach (System.Windows.Forms.ToolStripMenuItem item in goToPresetToolStripMenuItem.DropDownItems)
                        {
                            item.Click -= new EventHandler(presetItem_Click);
                        }
                        goToPresetToolStripMenuItem.DropDownItems.Clear();
                    }

                    goToPresetToolStripMenuItem.Tag = null;
                    goToPresetToolStripMenuItem.Visible = false;
                    this.camButtonContextMenu.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Button)sender).Location.X + e.X, ((System.Windows.Forms.Button)sender).Location.Y + e.Y));
                }
            }
        }

        /// <summary>
        /// Scenario buttons react only in setup mode. A right-click opens the setup menu, and any
        /// other button starts a drag-and-drop at once, with the button itself as the data, instead
        /// of using the timer.
        /// </summary>
        private void _ScenarioButtonMouseDown(object sender, MouseEventArgs e)
        {
            if(isSetupMode)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                    this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                    // Scenarios allow modify and copy but neither icon change.
                    this.modifyMenuItem.Visible = true;
                    this.changeIconMenuItem.Visible = false;
                    this.changeIconInactiveMenuItem.Visible = false;
                    this.copyToolStripMenuItem.Visible = true;
                    this.toolStripSeparator5.Visible = true;
                    // The menu point is e.X + 25 across and e.Y plus the sender's top edge down.
                    // For example, Bounds.Top 30 and a press at (4,6) give (29,36).
                    System.Drawing.Point p = new System.Drawing.Point(e.X +25, e.Y + ((System.Windows.Forms.Control)sender).Bounds.Top);
                    this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, p);
                }
                else
                {
                    ((System.Windows.Forms.Control)sender).DoDragDrop(sender, DragDropEffects.All);
                }
            }
        }

        /// <summary>
        /// Outside setup mode, a click raises "SCENARIOVIEW" with the scenario's id and no monitor.
        /// The sender can be a ToolStripButton or a control, and both paths read ScenarioViewId
        /// from the ScenarioView inside the TaggedItemShared Tag.
        /// </summary>
        private void _ViewScenarioButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                // ToolStripButton derives from ToolStripItem, not Control, so it needs its own
                // cast path. The `as Control` cast in the other branch would yield null for it.
                if (sender.GetType() == typeof(System.Windows.Forms.ToolStripButton))
                {
                    List<System.Guid> scenarioId = new List<System.Guid>();

                    Guid guid = ((((sender as System.Windows.Forms.ToolStripButton).Tag as TaggedItemShared).Tag) as ScenarioView).ScenarioViewId;
                    scenarioId.Add(guid);

                    if (ViewSelectedHandler != null)
                    {
                        ViewSelectedHandler(this, new ViewSelectedEvent("SCENARIOVIEW", scenarioId, null));
                    }
                }
                else
                {
                    List<System.Guid> scenarioId = new List<System.Guid>();

                    Guid guid = ((((sender as Control).Tag as TaggedItemShared).Tag) as ScenarioView).ScenarioViewId;
                    scenarioId.Add(guid);

                    if (ViewSelectedHandler != null)
                    {
                        ViewSelectedHandler(this, new ViewSelectedEvent("SCENARIOVIEW", scenarioId, null));
                    }
                }
            }
        }

        /// <summary>
        /// Alert pictures react only in setup mode. A right-click opens the setup menu with no copy
        /// entry, and any other button starts the timed "ALERTLCH" drag.
        /// </summary>
        private void _AlertPictureMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (this.isSetupMode)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                        this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                        this.modifyMenuItem.Visible = true;
                        // Both icon entries are offered only when the alert has no
                        // DeviceIOOutputObject. Otherwise both are hidden.
                        if ((this.selectedItem[1] as MapAlert).DeviceIOOutputObject == null && (this.selectedItem[1] as MapAlert).DeviceIOOutputObject == null)
                        {
                            this.changeIconMenuItem.Visible = true;
                            this.changeIconInactiveMenuItem.Visible = true;
                        }
                        else
                        {
                            this.changeIconMenuItem.Visible = false;
                            this.changeIconInactiveMenuItem.Visible = false;
                        }
                        this.copyToolStripMenuItem.Visible = false;
                        this.toolStripSeparator5.Visible = false;
                        this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (System.Windows.Forms.Control)sender;
                        this._MouseDragAction = "ALERTLCH";
                        this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                        this._MouseDownControl = (Control)sender;
                        this._MouseIsDown = true;
                        this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                        this._MouseDownTimer.Interval = 500;
                        this._MouseDownTimer.Enabled = true;
                    }
                }
            }           
        }

        /// <summary>
        /// Outside setup mode and only when OutputSelectHandler has a subscriber, a click records
        /// the button as draggingObject and raises OutputSelectedEvent with the item's
        /// MapItemObjectId.
        /// </summary>
        private void _OutputButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                if (OutputSelectHandler != null)
                {
                    draggingObject = (System.Windows.Forms.Control)sender;
                    Guid guid = ((((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId as Guid?).Value;
                    OutputSelectHandler(this, new OutputSelectedEvent(guid));
                }
            }
        }

        /// <summary>
        /// In setup mode, a right-click on an output button opens the setup menu without modify but
        /// with both icon entries and copy. Any other press starts the timed "OUTLCH" drag.
        /// </summary>
        private void _OutputButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (this.isSetupMode)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                        this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                        this.modifyMenuItem.Visible = false;
                        this.changeIconMenuItem.Visible = true;
                        this.changeIconInactiveMenuItem.Visible = true;
                        this.copyToolStripMenuItem.Visible = true;
                        this.toolStripSeparator5.Visible = true;
                        this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (System.Windows.Forms.Control)sender;
                        this._MouseDragAction = "OUTLCH";
                        this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                        this._MouseDownControl = (Control)sender;
                        this._MouseIsDown = true;
                        this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                        this._MouseDownTimer.Interval = 500;
                        this._MouseDownTimer.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Outside setup mode, a click passes the whole MapCMD from the button's Tag to
        /// CommandSelectHandler rather than just an id. Nothing happens when there is no
        /// subscriber.
        /// </summary>
        private void MapCommandButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                if (CommandSelectHandler != null)
                {
                    draggingObject = (System.Windows.Forms.Control)sender;
                    MapCMD mapCMD = ((((sender as Control).Tag as TaggedItemShared).Tag) as MapCMD);
                    CommandSelectHandler(this, new CommandSelectedEvent(mapCMD));
                }
            }

        }

        /// <summary>
        /// In setup mode, a right-click on a command button shows modify, change icon and copy. Any
        /// other press starts the timed "CMDLCH" drag with the command's MapItemObjectId.
        /// </summary>
        private void MapCommandButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (this.isSetupMode)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                        this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                        this.modifyMenuItem.Visible = true;
                        this.changeIconMenuItem.Visible = true;
                        this.changeIconInactiveMenuItem.Visible = false;
                        this.copyToolStripMenuItem.Visible =  true;
                        this.toolStripSeparator5.Visible = true;
                        this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (System.Windows.Forms.Control)sender;
                        this._MouseDragAction = "CMDLCH";
                        this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                        this._MouseDownControl = (Control)sender;
                        this._MouseIsDown = true;
                        this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                        this._MouseDownTimer.Interval = 500;
                        this._MouseDownTimer.Enabled = true;
                    }

                }
            }
        }

        /// <summary>
        /// Outside setup mode, a click raises MapOnMapSelectedEvent with the linked map's id, read
        /// from the MapObjectItem in the button's Tag. This happens only when MapOnMapSelectHandler
        /// has a subscriber.
        /// </summary>
        private void _MapOnMapButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                if (MapOnMapSelectHandler != null)
                {
                    draggingObject = (System.Windows.Forms.Control)sender;
                    Guid mapId = ((((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId as Guid?).Value;
                    MapOnMapSelectHandler(this, new MapOnMapSelectedEvent(mapId));
                }
            }
        }

        /// <summary>
        /// In setup mode, a right-click on a map-on-map button also records the button's centre in
        /// selectedItem[2]. Any other press starts the timed "MAPLCH" drag.
        /// </summary>
        private void _MapOnMapButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (this.isSetupMode)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                        this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;

                        // Centre = PointToScreen(Location) + the sender's Location + half its
                        // size, using integer division. For example, (500,300) from PointToScreen,
                        // a button at (40,60) and a size of 33x32 give (556,376).
                        int controlLocationX = this.PointToScreen(Location).X + ((System.Windows.Forms.Control)sender).Location.X + ((System.Windows.Forms.Control)sender).Size.Width / 2;
                        int controlLocationY = this.PointToScreen(Location).Y + ((System.Windows.Forms.Control)sender).Location.Y + ((System.Windows.Forms.Control)sender).Size.Height / 2;
                        // The point is stored as text in the form "X|Y", such as "556|376".
                        this.selectedItem[2] = controlLocationX.ToString() + "|" + controlLocationY.ToString();

                        this.modifyMenuItem.Visible = false;
                        this.changeIconMenuItem.Visible = true;
                        this.changeIconInactiveMenuItem.Visible = false;
                        this.copyToolStripMenuItem.Visible = true;
                        this.toolStripSeparator5.Visible = true;
                        this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (System.Windows.Forms.Control)sender;
                        this._MouseDragAction = "MAPLCH";
                        this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                        this._MouseDownControl = (Control)sender;
                        this._MouseIsDown = true;
                        this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                        this._MouseDownTimer.Interval = 500;
                        this._MouseDownTimer.Enabled = true;
                    }
                }
            }          
        }

        /// <summary>
        /// Outside setup mode, a click records the button as draggingObject and raises
        /// EventSelectedEvent with the item's MapItemObjectId. This happens only when
        /// EventSelectHandler has a subscriber.
        /// </summary>
        private void _EventButtonClicked(object sender, EventArgs e)
        {
            if (!isSetupMode)
            {
                if (EventSelectHandler != null)
                {
                    draggingObject = (System.Windows.Forms.Control)sender;
                    Guid eventId = ((((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId as Guid?).Value;
                    EventSelectHandler(this, new EventSelectedEvent(eventId));
                }
            }
        }

        /// <summary>
        /// In setup mode, a right-click on an event button opens the setup menu with change icon
        /// and copy but no modify. Any other press starts the timed "EVENTLCH" drag through
        /// _MouseDownTimer.
        /// </summary>
        private void _EventButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (isSetupMode)
            {
                if (this.isSetupMode)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        this.selectedItem[0] = ((System.Windows.Forms.Control)sender).Tag.ToString();
                        this.selectedItem[1] = ((TaggedItemShared)((System.Windows.Forms.Control)sender).Tag).Tag;
                        this.modifyMenuItem.Visible = false;
                        this.changeIconMenuItem.Visible = true;
                        this.changeIconInactiveMenuItem.Visible = false;
                        this.copyToolStripMenuItem.Visible = true;
                        this.toolStripSeparator5.Visible = true;
                        this.buttonContextMenuSetup.Show((System.Windows.Forms.Control)this, new System.Drawing.Point(((System.Windows.Forms.Control)sender).Location.X + e.X, ((System.Windows.Forms.Control)sender).Location.Y + e.Y));
                    }
                    else
                    {
                        draggingObject = (System.Windows.Forms.Control)sender;
                        this._MouseDragAction = "EVENTLCH";
                        this._MouseDownGuid = (((sender as Control).Tag as TaggedItemShared).Tag as MapObjectItem).MapItemObjectId;
                        this._MouseDownControl = (Control)sender;
                        this._MouseIsDown = true;
                        this._MouseDownTimer.Tick += new EventHandler(this._MouseDownTimer_Tick);
                        this._MouseDownTimer.Interval = 500;
                        this._MouseDownTimer.Enabled = true;
                    }
                }
            }
        }
        #endregion
    }
}
