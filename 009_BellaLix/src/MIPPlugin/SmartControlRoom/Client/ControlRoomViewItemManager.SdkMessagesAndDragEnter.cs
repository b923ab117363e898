/*
 * Runs the view item's behaviour at run time. It reacts to platform messages about mode and view
 * changes, and it keeps the stored map configuration in step when scenario views, view points and
 * map commands arrive from editor events. It also shows drag feedback on the map control. Setup
 * mode allows dropping; other modes turn dropping off. When live mode returns after showPlaybackOf
 * opened an alert browse view, a one-second timer restores the view saved beforehand. Most
 * refreshes go through updateForm and wait on _mapViewItem.IsInit, which finishedInit sets once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapHandler;
using BellaLix.Plugin.Map.StatusApi;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using Color = System.Drawing.Color;
using Label = System.Windows.Forms.Label;
using Brushes = System.Windows.Media.Brushes;
using Timer = System.Windows.Forms.Timer;
using Message = VideoOS.Platform.Messaging.Message;
using BellaLix.Plugin.Map.MapContentType.MapContent.QuickPlayback;
using BellaLix.Plugin.Map.DPIExtension;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Shows alert playback in one of two ways. In browse mode it builds a dynamic multi-camera
        /// view, stores the current main view, switches the client to playback, jumps to the alert
        /// time and sends the view to a monitor. Otherwise it fills and shows the separate alert
        /// playback form.
        /// </summary>
        private void showPlaybackOf(bool isBrowsePlaybackMode, List<Guid> cameraIds,
            AlertOccurenceItem alert, String alertState)
        {
            if (isBrowsePlaybackMode)
            {
                // Each camera becomes a MapPresetCam with the preset name "FIX". The list holds
                // plain objects, which matches the argument CreateDynamicView receives.
                List<object> mpc_list = new List<object>();
                foreach (Guid cameraId in cameraIds)
                {
                    MapPresetCam mpc = new MapPresetCam();
                    mpc.CameraGuid = cameraId;
                    mpc.PresetName = "FIX";
                    mpc_list.Add(mpc);
                }

                // When this returns null, nothing below runs, so the mode, the stored view and the
                // restore flag all stay as they were.
                ViewAndLayoutItem viewItem = MultiWindowControllerExtension.Instance.CreateDynamicView(tempGroupName,
                    layoutGroupName, "Alert Playback ", -1,
                    mpc_list, Guid.Empty, null, "Alert Multi Playback view", null, true, string.Empty, null, null);


                if (viewItem != null)
                {
                    // The current main view is stored before anything changes, so that
                    // ModeChangedHandler can restore it when the client goes back to live mode.
                    // The flag marks that restore as pending.
                    _storedPreBrowseView = MultiWindowControllerExtension.Instance.GetSelectedMainView();
                    _isBrowseViewFromAlertSelected = true;
                    // The mode is switched before the playback command is sent. The Goto command
                    // carries the alert's time with speed 0.
                    EnvironmentManager.Instance.Mode = Mode.ClientPlayback;
                    PlaybackCommandData playbackCommandData = new PlaybackCommandData();
                    playbackCommandData.DateTime = alert.AlertTime;
                    playbackCommandData.Speed = 0;
                    playbackCommandData.Command = "Goto";
                    EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(
                        "SmartClient.PlaybackCommand", playbackCommandData));

                    MultiWindowControllerExtension.Instance.sendViewToMonitor(viewItem, null);
                }
            }
            else
            {
                // The parameters are set before Show and showControls, so the form opens with this
                // alert's cameras and state.
                alertPlaybackForm.setPlaybackParameters(cameraIds, alert, alertState, 30, 30);
                alertPlaybackForm.Show();
                alertPlaybackForm.showControls();
            }
        }

        #region BaseBaseViewMethods

        /// <summary>
        /// Inserts or replaces a scenario view. Entries are matched by the string form of
        /// ScenarioViewId. A match is replaced in place; otherwise the view is appended. Either way
        /// the list is assigned back to ScenarioViews. Example: a list with ids A and B that
        /// receives B again replaces index 1, while C grows the list to three entries.
        /// </summary>
        private void addScenarioView(object sender, NewScenarioViewEvent e)
        {
            List<ScenarioView> svlist = _mapViewItem.ScenarioViews;
            for (int i = 0; i < svlist.Count; i++)
            {
                // e.ScenarioView must be a ScenarioView, because the direct cast throws for any
                // other type.
                if (svlist[i].ScenarioViewId.ToString().Equals(((ScenarioView)e.ScenarioView).ScenarioViewId.ToString()))
                {
                    svlist[i] = (ScenarioView)e.ScenarioView;
                    _mapViewItem.ScenarioViews = svlist;
                    return;
                }
            }

            svlist.Add((ScenarioView)e.ScenarioView);
            _mapViewItem.ScenarioViews = svlist;
        }

        /// <summary>
        /// Inserts or replaces a view point in the currently selected map, matched by ViewPointId.
        /// Replacing only reassigns Maps and updates the deploy button. Adding a new point also
        /// calls updateFormExecute, so the new point gets drawn.
        /// </summary>
        private void addViewPoint(object sender, NewViewPointEvent e)
        {
            // getSelectedMapIndex must return a valid index into Maps, because every lookup below
            // indexes with it.
            int selectedMapIndex = getSelectedMapIndex();
            List<MapItem> mapList = _mapViewItem.Maps;
            for (int i = 0; i < mapList[selectedMapIndex].MapViewPoints.Count; i++)
            {
                if (mapList[selectedMapIndex].MapViewPoints[i].ViewPointId.ToString()
                    .Equals(((MapViewPoint)e.ViewPoint).ViewPointId.ToString()))
                {
                    // do not need to refresh if only change goto view
                    mapList[selectedMapIndex].MapViewPoints[i] = (MapViewPoint)e.ViewPoint;
                    _mapViewItem.Maps = mapList;
                    SetDeployButtonVisible();
                    return;
                }
            }

            mapList[selectedMapIndex].MapViewPoints.Add((MapViewPoint)e.ViewPoint);
            _mapViewItem.Maps = mapList;
            SetDeployButtonVisible();
            updateFormExecute();
        }

        /// <summary>
        /// Uses the same insert-or-replace pattern for map commands, matched by MapItemObjectId.
        /// Unlike addViewPoint, replacing an existing command returns before
        /// SetDeployButtonVisible, and neither branch refreshes the form.
        /// </summary>
        private void addMapCommandItem(object sender, NewMapCommandEvent e)
        {
            int selectedMapIndex = getSelectedMapIndex();
            List<MapItem> mapList = _mapViewItem.Maps;
            for (int i = 0; i < mapList[selectedMapIndex].MapCommands.Count; i++)
            {
                if (mapList[selectedMapIndex].MapCommands[i].MapItemObjectId.ToString()
                    .Equals(((MapCMD)e.MapCommand).MapItemObjectId.ToString()))
                {
                    mapList[selectedMapIndex].MapCommands[i] = (MapCMD)e.MapCommand;
                    _mapViewItem.Maps = mapList;
                    return;
                }
            }

            mapList[selectedMapIndex].MapCommands.Add((MapCMD)e.MapCommand);
            _mapViewItem.Maps = mapList;
            SetDeployButtonVisible();
        }

        /// <summary>
        /// Content events that ask for a refresh are ignored until IsInit is set, so events that
        /// arrive early do not draw a half-built form.
        /// </summary>
        private void updateContentFormEvent(object sender, EventArgs e)
        {
            if (_mapViewItem.IsInit)
            {
                updateForm();
            }
        }

        #endregion

        #region override methods

        /// <summary>
        /// Runs the one-time initialisation; once IsInit is true, later calls do nothing. It sets
        /// setup mode and dropping from the client mode at that moment. It then detaches itself
        /// from Paint, marks the display monitors dirty and draws the form.
        /// </summary>
        private void finishedInit(object sender, EventArgs e)
        {
            if (!_mapViewItem.IsInit)
            {
                // Only setup mode allows drops onto the control; live and playback both turn
                // dropping off.
                if (EnvironmentManager.Instance.Mode == Mode.ClientSetup)
                {
                    viewItemUserControl.setSetupConfigurationMode(true);
                    viewItemUserControl.AllowDrop = true;
                }
                else
                {
                    viewItemUserControl.setSetupConfigurationMode(false);
                    viewItemUserControl.AllowDrop = false;
                }

                // Detaching from Paint stops later paints from calling back into this method. The
                // IsInit check covers any other caller.
                viewItemUserControl.Paint -= new PaintEventHandler(finishedInit);
                _mapViewItem.IsInit = true;
                // DisplayMonitorIsDirty is set before updateForm is called.
                _mapViewItem.DisplayMonitorIsDirty = true;
                float dpiScale = HighDpiHelper.GetDpiScale(viewItemUserControl, true);

                updateForm();
            }
        }

        /// <summary>
        /// When the control moves, only the monitor control is repositioned; there is no full
        /// updateForm. The monitor control is shown again only if the window is not minimised and
        /// the control was already visible. Exceptions are caught and dropped inside the handler.
        /// </summary>
        private void locationRepaint(object sender, EventArgs e)
        {
            try
            {
                if (_mapViewItem.IsInit)
                {
                    viewItemUserControl.relocateMonitorControl();
                    if (!viewItemUserControl.WindowStateMinimized && viewItemUserControl.MonitorControl.Visible)
                    {
                        viewItemUserControl.showMonitorControl();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A resize, unlike a move, redraws the whole form through updateForm before showing the
        /// visible monitor control again. Nothing happens before initialisation, and exceptions are
        /// caught and dropped.
        /// </summary>
        private void resizeRepaint(object sender, EventArgs e)
        {
            try
            {
                if (_mapViewItem.IsInit)
                {
                    updateForm();
                    if (!viewItemUserControl.WindowStateMinimized && viewItemUserControl.MonitorControl.Visible)
                    {
                        viewItemUserControl.showMonitorControl();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Passes clicks on the map content holder on to the user control, so that its own click
        /// event fires.
        /// </summary>
        private void MapContentHolder_ClickEvent(object sender, EventArgs e)
        {
            viewItemUserControl.doFireClickEvent();
        }

        /// <summary>
        /// Passes double-clicks on to the user control in the same way.
        /// </summary>
        private void MapContentHolder_DoubleClickEvent(object sender, EventArgs e)
        {
            viewItemUserControl.doFireDoubleClickEvent();
        }

        /// <summary>
        /// On a property change, the alert GUIDs are rebuilt first, even before initialisation.
        /// Applying UseStatusAPI and setting up the status request happen only after IsInit, under
        /// a wait cursor. isCorporate is set to true here and is later passed to
        /// startSystemStatusRequest in ModeChangedHandler.
        /// </summary>
        private void _viewItem_PropertyChangedEvent(object sender, EventArgs e)
        {
            updateAlertGuids();
            if (_mapViewItem.IsInit)
            {
                Cursor.Current = Cursors.WaitCursor;
                isCorporate = true;

                viewItemUserControl.UseStatusAPI = _mapViewItem.UseStatusAPI;
                initSystemStatusRequest();
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds AlertConfigGuids from the configuration. It adds events, inputs and cameras,
        /// and then, for every server item, the inputs and outputs of each IO device and the items
        /// under each abstract device. It acts only for an event-server version whose list is
        /// already non-empty. The list is cleared before the server-type check, so for any type
        /// other than "XPCO" it ends up empty.
        /// </summary>
        public void updateAlertGuids()
        {
            if (_mapViewItem.IsEventServerVersion)
            {
                if (_mapViewItem.AlertConfigGuids.Count > 0)
                {
                    _mapViewItem.AlertConfigGuids.Clear();
                    if (EnvironmentManager.Instance.CurrentSite.ServerId.ServerType.Equals("XPCO"))
                    {
                        List<TaggedItemOwn> eventlist = ControllerManagerExtension.Instance.GetEventList();
                        foreach (TaggedItemOwn eventitem in eventlist)
                        {
                            _mapViewItem.addAlertConfigGuid(eventitem.Value.FQID.ObjectId);
                        }

                        List<TaggedItemOwn> inputlist = ControllerManagerExtension.Instance.GetInputList();
                        foreach (TaggedItemOwn input in inputlist)
                        {
                            _mapViewItem.addAlertConfigGuid(input.Value.FQID.ObjectId);
                        }

                        List<TaggedItemOwn> camlist = ControllerManagerExtension.Instance.GetCameraList();
                        foreach (TaggedItemOwn camera in camlist)
                        {
                            _mapViewItem.addAlertConfigGuid(camera.Value.FQID.ObjectId);
                        }

                        // Each server item supplies the ServerId for the nested configuration
                        // queries below.
                        List<Item> activeXMLdevices = ControllerManagerExtension.Instance.GetAllServerItems();

                        foreach (Item activeXMLdevice in activeXMLdevices)
                        {
                            // DEVICE IO
                            List<Item> deviceList = Configuration.Instance.GetItemConfigurations(
                                activeXMLdevice.FQID.ServerId,
                                SmartControlRoomDefinition.SmartIODevicePluginID, null,
                                SmartControlRoomDefinition.SmartIODeviceKind);
                            // This works on two levels. Device items come from the IO plugin with
                            // no parent, and then inputs and outputs are queried with the device
                            // as their parent.
                            foreach (Item device in deviceList)
                            {
                                List<Item> inputs = Configuration.Instance.GetItemConfigurations(
                                    activeXMLdevice.FQID.ServerId,
                                    SmartControlRoomDefinition.SmartIODevicePluginID, device,
                                    SmartControlRoomDefinition.SmartIODeviceInputKind);
                                foreach (Item input in inputs)
                                {
                                    _mapViewItem.addAlertConfigGuid(input.FQID.ObjectId);
                                }


                                List<Item> outputs = Configuration.Instance.GetItemConfigurations(
                                    activeXMLdevice.FQID.ServerId,
                                    SmartControlRoomDefinition.SmartIODevicePluginID, device,
                                    SmartControlRoomDefinition.SmartIODeviceOutputKind);
                                foreach (Item output in outputs)
                                {
                                    _mapViewItem.addAlertConfigGuid(output.FQID.ObjectId);
                                }
                            }

                            // ABSTRACTITE
                            List<Item> devices = Configuration.Instance.GetItemConfigurations(
                                activeXMLdevice.FQID.ServerId,
                                SmartControlRoomDefinition.SmartAbstractItemPluginID, null,
                                SmartControlRoomDefinition.SmartAbstractDeviceKind);
                            // Abstract items follow the same two-level query: first the devices
                            // with no parent, then the items under each device.
                            foreach (Item item in devices)
                            {
                                List<Item> items = Configuration.Instance.GetItemConfigurations(
                                    activeXMLdevice.FQID.ServerId,
                                    SmartControlRoomDefinition.SmartAbstractItemPluginID, item,
                                    SmartControlRoomDefinition.SmartAbstractItemKind);
                                foreach (Item itemItem in items)
                                {
                                    _mapViewItem.addAlertConfigGuid(itemItem.FQID.ObjectId);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region MIP SDK message handler

        /// <summary>
        /// Handles the platform's mode-change message. Setup mode turns on dropping and redraws at
        /// once. Other modes act only once a view is known: they save pending edits through
        /// DoSaveProperties(false) when the deploy button is showing, redraw if the control is
        /// visible, and start status polling. Null is returned as the message result.
        /// </summary>
        private object ModeChangedHandler(Message message, FQID destination, FQID sender)
        {
            // The control is enabled again on every mode change, whichever branch follows.
            viewItemUserControl.Enabled = true;

            if (EnvironmentManager.Instance.Mode == Mode.ClientSetup)
            {
                viewItemUserControl.setSetupConfigurationMode(true);
                viewItemUserControl.AllowDrop = true;
                updateForm();
            }
            else
            {
                // _LastSelectedView is set in ViewChangedHandler. While it is null, non-setup
                // modes leave the control as it is.
                if (_LastSelectedView != null)
                {
                    viewItemUserControl.setSetupConfigurationMode(false);
                    viewItemUserControl.AllowDrop = false;
                    if (viewItemUserControl.Visible)
                    {
                        if (viewItemUserControl.IsDeployButtonVisible)
                        {
                            DoSaveProperties(false);
                        }

                        updateForm();
                    }

                    if (_mapViewItem.UseStatusAPI)
                    {
                        try
                        {
                            // Polling uses the configured interval. If starting it fails, the
                            // exception is caught, so the restore check below still runs.
                            systemStatusRequest.startSystemStatusRequest(_mapViewItem.StatusRequestInterval,
                                isCorporate);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

            // This handles the return to live mode after an alert browse view. Clearing the flag
            // makes the restore happen once, and the timer delays it by one second. If no view was
            // stored, the flag stays set.
            if (EnvironmentManager.Instance.Mode == Mode.ClientLive && _isBrowseViewFromAlertSelected == true)
            {
                if (_storedPreBrowseView != null)
                {
                    _isBrowseViewFromAlertSelected = false;
                    this.restoreTimer.Interval = 1000;
                    // restoreTimer_Tick detaches this handler on its first tick, so each start
                    // leads to one restore.
                    this.restoreTimer.Tick += new EventHandler(restoreTimer_Tick);
                    this.restoreTimer.Start();
                }
            }

            return null;
        }

        /// <summary>
        /// Fires once: it stops the timer and detaches itself, then passes restoreViewItemCommand
        /// to context.Send with a null state.
        /// </summary>
        private void restoreTimer_Tick(object sender, EventArgs e)
        {
            restoreTimer.Stop();
            restoreTimer.Tick -= new EventHandler(restoreTimer_Tick);
            context.Send(this.restoreViewItemCommand, null);
        }

        /// <summary>
        /// try to restore the view which was selected before browse selected map item
        /// </summary>
        /// <param name="state"></param>
        private void restoreViewItemCommand(object state)
        {
            try
            {
                // The stored view is looked up again by its ObjectId, so the message carries the
                // FQID of the configuration item.
                Item restoreView = Configuration.Instance.GetItem(_storedPreBrowseView.FQID.ObjectId, Kind.View);
                List<Item> windowl = Configuration.Instance.GetItemsByKind(Kind.Window);
                // This default window FQID is used when no window's name, in lower case, equals
                // "main window". The first match ends the search.
                FQID windowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
                for (int i = 0; i < windowl.Count; i++)
                {
                    if (windowl[i].Name.ToLower().Equals("main window"))
                    {
                        windowFQID = windowl[i].FQID;
                        break;
                    }
                }

                // SetViewInWindow puts the stored view into the chosen window. If any step throws,
                // the catch ends the restore without a message.
                MultiWindowCommandData data = new MultiWindowCommandData();
                data.MultiWindowCommand = "SetViewInWindow";
                data.Window = windowFQID;
                data.View = restoreView.FQID;
                EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(
                    "SmartClient.MultiWindowCommand", data), null, null);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reacts to view-change messages whose sender is null. It records the new view and checks
        /// whether this item belongs to the currently selected main view. If it does not, it
        /// removes the monitor control and clears IsInit, which stops the handlers that wait on
        /// IsInit. If it does, it saves pending edits, redraws and shows the monitor control.
        /// Afterwards the local monitor records are refreshed.
        /// </summary>
        private object ViewChangedHandler(Message message, FQID destination, FQID sender)
        {
            try
            {
                if (sender == null)
                {
                    // The as cast gives null for any other data, and getItemIsShownInView returns
                    // false for null.
                    _LastSelectedView = message.Data as ViewAndLayoutItem;
                    bool isShown = getItemIsShownInView(_LastSelectedView);
                    ViewAndLayoutItem currentView = MultiWindowControllerExtension.Instance.GetSelectedMainView();
                    if (currentView != null)
                    {
                        // When the message's view and the main view differ, the check uses the
                        // main view instead.
                        if (!currentView.FQID.ObjectId
                                .Equals(_LastSelectedView.FQID.ObjectId)) // update, but not if new and old view is the same
                        {
                            isShown = getItemIsShownInView(currentView);
                        }

                        if (_LastSelectedView == null || !isShown)
                        {
                            isShown = getItemIsShownInView(currentView);
                            if (!isShown)
                            {
                                // removeMonitorControl(false) takes the monitor control down.
                                // Clearing IsInit makes the resize, move and content refresh
                                // handlers skip their work.
                                viewItemUserControl.removeMonitorControl(false);
                                _mapViewItem.IsInit = false;
                            }
                        }
                        else
                        {
                            // When the item is shown, pending edits are saved before the redraw,
                            // so updateForm works from the stored properties.
                            if (viewItemUserControl.IsDeployButtonVisible)
                            {
                                DoSaveProperties(false);
                            }

                            updateForm();
                            viewItemUserControl.showMonitorControl();
                        }
                    }

                    // The monitor records are not refreshed for views whose name contains this
                    // text.
                    if (!currentView.Name.Contains(
                            "Alarm Camera live view"))
                    {
                        updateLocalMonitorsView();
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// For each workstation or secondary display, finds the platform window that sits on that
        /// screen, and records the window's first child view and its FQID. A display with no
        /// matching window gets a null current view. A window matches when its trimmed rectangle
        /// lies inside the screen bounds and starts at the screen's top-left corner.
        /// </summary>
        private void updateLocalMonitorsView()
        {
            foreach (Monitor display in _mapViewItem.DisplayMonitors)
            {
                if (display.Type == Monitor.DisplayType.Workstation || display.Type == Monitor.DisplayType.Secondary)
                {
                    bool isViewInBounds = false;
                    Rectangle currentMonitorScreenRectangle =
                        ControllerManagerExtension.Instance.GetBoundsOfScreen(display.SystemScreenIndex);
                    List<Item> windows = Configuration.Instance.GetItemsByKind(Kind.Window);
                    foreach (Item window in windows)
                    {
                        // Builds the window rectangle from its string properties, with 20 pixels
                        // taken off the width and the height. int.Parse throws if a value is
                        // missing or not a number.
                        Rectangle rec = new Rectangle(int.Parse(window.Properties["Location.X"]),
                            int.Parse(window.Properties["Location.Y"]), int.Parse(window.Properties["Size.Width"]) - 20,
                            int.Parse(window.Properties["Size.Height"]) - 20);
                        // When X and Y are both negative, the rectangle is moved to the origin and
                        // trimmed by twice the offset on each axis. Example: a 1920x1080 window at
                        // (-8,-8) becomes 1900x1060 after the 20-pixel trim, and then (0,0) at
                        // 1884x1044.
                        int recX = rec.X * -1;
                        int recY = rec.Y * -1;
                        if (recX > 0 && recY > 0)
                        {
                            rec.X = rec.X + recX;
                            rec.Width = rec.Width - 2 * recX;
                            rec.Y = rec.Y + recY;
                            rec.Height = rec.Height - 2 * recY;
                        }

                        if (currentMonitorScreenRectangle.Contains(rec))
                        {
                            // Being inside the screen is not enough; the window must start exactly
                            // at the screen's top-left corner. The loop does not stop at a match,
                            // so the last matching window in the list wins.
                            if (currentMonitorScreenRectangle.Location.Equals(rec.Location))
                            {
                                // Only the window's first child is taken as its view. The as cast
                                // gives null if that child is not a ViewAndLayoutItem.
                                display.CurrentDisplayedSystemMonitorView =
                                    window.GetChildren()[0] as ViewAndLayoutItem;
                                display.MilestonteWindowFQID = window.FQID;
                                isViewInBounds = true;
                            }
                        }
                    }

                    if (!isViewInBounds)
                    {
                        display.CurrentDisplayedSystemMonitorView = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the FQID of the screen item whose "Id" property equals screenIndex. If there are
        /// not more screens than the index, or no Id matches, the default FQID built here is
        /// returned. Example: with three screens, index 3 skips the search.
        /// </summary>
        private FQID getScreenFQIDOfIndex(int screenIndex)
        {
            List<Item> screens = Configuration.Instance.GetItemsByKind(Kind.Screen);
            FQID screenID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            if (screens.Count > screenIndex)
            {
                foreach (Item screen in screens)
                {
                    if (int.Parse(screen.Properties["Id"]) == screenIndex)
                    {
                        screenID = screen.FQID;
                        break;
                    }
                }
            }

            return screenID;
        }

        /// <summary>
        /// Returns true only when the view has a child whose ViewItemId equals this item's Id,
        /// ignoring case, and the view is the one stored in _mapViewItem.ViewID. A null view, or
        /// any exception such as a missing property, gives false.
        /// </summary>
        private bool getItemIsShownInView(ViewAndLayoutItem view)
        {
            try
            {
                if (view != null)
                {
                    foreach (Item item in view.GetChildren())
                    {
                        if (item.Properties["ViewItemId"].ToLower().Equals(base.Id.ToString().ToLower()))
                        {
                            if (view.FQID.ObjectId.Equals(_mapViewItem.ViewID))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// event from control/window, if a map to be show has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapContentControl_MapChangedEvent(object sender, BellaLix.Plugin.Map.MapHandler.MapChangedEvent e)
        {
            // The map indexes are compared as strings. SelectedMap is assigned only when the value
            // differs, so an unchanged index never reaches the setter.
            if (!e.MapIndex.ToString().Equals(_mapViewItem.SelectedMap.ToString()))
            {
                _mapViewItem.SelectedMap = e.MapIndex;
            }
        }

        #endregion

        #region Drag&Drop handlers

        /// <summary>
        /// if drag to a control has exited, reset grid lines & variables
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dropHere_DragLeave(object sender, EventArgs e)
        {
            // Drag state is cleared before updateForm, so the redraw runs without it.
            viewItemUserControl.IsDragging = false;
            if (viewItemUserControl.DraggingObject != null)
            {
                // cheating too big buttons by reassing to null if dragged away
                viewItemUserControl.DraggingObject = null;
            }

            updateForm();
        }

        /// <summary>
        /// set grid lines for control to show
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewItemUserControl_DragOver(object sender, DragEventArgs e)
        {
            // Passes the drag point from DragEventArgs, which is in screen coordinates, to the
            // control, which handles snapping and grid lines.
            viewItemUserControl.doCheckSnapToControlPosition(new Point(e.X, e.Y));
        }

        /// <summary>
        /// if drag to control has started, set mouse icon to the item dragged
        /// this icon is left aligned with the middle of the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dropHere_DragEnter(object sender, DragEventArgs e)
        {
            // Works out what is being dragged, then sets the drop effect and the cursor. A Guid
            // that names a view becomes "<id>|VIPADD". The client's device id list with a camera
            // id string becomes "<id>|CAMADD". Any other string payload is read later as the tag
            // itself. Any other data gets DragDropEffects.None, and the method returns.
            string tag = "";
            string[] allFormats = e.Data.GetFormats();
            #region "case recivers Gui & FQID for different types. Type it set to be concatencated in the types FQID"

            if (e.Data.GetDataPresent(typeof(Guid)))
            {
                Guid svid = (Guid)e.Data.GetData(typeof(Guid));

                Item view = Configuration.Instance.GetItem(svid, Kind.View);
                if (view != null)
                {
                    tag = view.FQID.ObjectId.ToString() + "|VIPADD";
                    e.Effect = DragDropEffects.All;
                }
                else
                {
                    // A Guid that does not name a view refuses the drop.
                    if (e.Effect != DragDropEffects.None)
                    {
                        e.Effect = DragDropEffects.None;
                    }

                    return;
                }
            }
            else if (allFormats[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList"))
            {
                List<Item> cams = new List<Item>();
                List<object> cams_mapPresetCam = new List<object>();
                if (e.Data.GetDataPresent(DataFormats.StringFormat))
                {
                    string val = (string)e.Data.GetData(DataFormats.StringFormat);
                    // Guid.Parse throws for text that is not a GUID. Only the one string payload
                    // is read, so at most one camera is added.
                    Guid camId = Guid.Parse(val);
                    Item cam = Configuration.Instance.GetItem(camId, Kind.Camera);
                    if (cam != null)
                    {
                        cams.Add(cam);
                        cams_mapPresetCam.Add(new MapPresetCam(camId, "", 100, System.Drawing.Color.Black, true,
                            DateTime.MinValue, 0));
                    }
                }

                // If no camera was found, the tag stays empty and the Unicode text below decides
                // the type.
                if (cams.Count > 0)
                {
                    tag = cams[0].FQID.ObjectId.ToString() + "|CAMADD";
                    e.Effect = DragDropEffects.All;
                }
            }
            else if (e.Data.GetDataPresent(typeof(string)))
            {
                // A plain string payload is accepted as a move. Its tag is filled from the Unicode
                // text below.
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                if (e.Effect != DragDropEffects.None)
                {
                    e.Effect = DragDropEffects.None;
                }

                return;
            }

            #endregion

            object DraggingObject = viewItemUserControl.DraggingObject;

            if (DraggingObject != null) // cheating too big buttons by not showing them with original icon
            {
                (DraggingObject as Control).Visible = false;
            }

            // When no tag was built above, the Unicode text payload becomes the tag, for example
            // "<id>|OUTADD".
            if (tag.Equals(string.Empty))
            {
                tag = e.Data.GetData(DataFormats.UnicodeText).ToString();
            }

            #region "idetify the input reived"

            // Text without "|" returns here, after the effect has already been set, so no grid or
            // cursor is drawn. Example: "<id>|CAMLCH" splits into MainId "<id>" and type "CAMLCH".
            int index = tag.IndexOf("|");
            if (index < 0)
            {
                return;
            }

            string MainId = tag.Substring(0, index);
            string type = tag.Substring(index + 1);

            #endregion

            // set tmp list if grid is visible, this is done here to indentify what grid points are used and set them as occupied
            viewItemUserControl.drawHelpLineGrid(true, true);

            viewItemUserControl.IsDragging = true;
            Bitmap tmpcursor = null;
            // The 30x30 size is kept only when the type matches none of the branches below. In
            // that case tmpcursor stays null and the cursor is left unchanged.
            Size btn_size = new Size(30, 30);
            // Each branch accepts its listed type codes and builds the icon in the same way for
            // each code. When the dragged control exists and is not disposed, its own background
            // image and size are used; otherwise a default image is used at a fixed size.
            if (type.Equals("CAMADD") || type.Equals("CAMLCH"))
            {
                // case the type is a map cam, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = camIconSize;

                    // checkIsDomeCamera chooses between two camera images. MainId must parse as a
                    // GUID on this path.
                    if (checkIsDomeCamera(new Guid(MainId)))
                        tmpcursor = new Bitmap(viewItemUserControl.ImageCamera[8], btn_size);
                    else
                        tmpcursor = new Bitmap(viewItemUserControl.ImageCamera[2], btn_size);
                }
            }
            else if (type.Equals("OUTADD") || type.Equals("OUTLCH"))
            {
                // case the type is a map output obj, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = outputIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.DefaultImageOutput, btn_size);
                }
            }
            else if (type.Equals("EVENTADD") || type.Equals("EVENTLCH"))
            {
                // case the type is a map event obj, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = eventIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.ImageEvent, btn_size);
                }
            }

              else if (type.Equals("DEVICEIO_ADD") || type.Equals("DEVICEIO_LCH"))
            {
                // case the type is a map io device obj, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    // IO devices and abstract items take eventIconSize as their default size.
                    btn_size = eventIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.ImageIODeviceOutput, btn_size);
                }
            }
            else if (type.Equals("ABSTRACTITEM_ITEM_ADD") || type.Equals("ABSTRACTITEM_ITEMO_LCH"))
            {
                // case the type is a map abstract item obj, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = eventIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.ImageAbstractItem, btn_size);
                }
            }
            else if (type.Equals("CMDLCH"))
            {
                // case the type is a map command, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = cmdIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.ImageCMD, btn_size);
                }
            }
            else if (type.Equals("VIPLCH") || type.Equals("VIPADD"))
            {
                // case the type is a viewpoint, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = viewPointIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.ImageViewPoint, btn_size);
                }
            }
            else if (type.Equals("MAPADD") || type.Equals("MAPLCH"))
            {
                // case the type is a map on map, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    btn_size = (DraggingObject as Button).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = mapOnMapSize;
                    // Map-on-map uses the target map's image file, found through getMapIndexOf
                    // with MainId. The file is read with Image.FromFile on each drag enter.
                    Image tmp = Image.FromFile(_mapViewItem.Maps[getMapIndexOf(new Guid(MainId))].MapDirectory);

                    tmpcursor = new Bitmap(tmp, btn_size);
                }
            }
            else if (type.Equals("ALERTADD") || type.Equals("ALERTLCH"))
            {
                // case the type is an alert, if cases use local controls for image and size, else fix the #
                if (DraggingObject != null && !(DraggingObject as Control).IsDisposed)
                {
                    // Alerts read Size through Control; the other branches read it through Button.
                    btn_size = (DraggingObject as Control).Size;
                    tmpcursor = new Bitmap((DraggingObject as Control).BackgroundImage, btn_size);
                }
                else
                {
                    btn_size = alertIconSize;

                    tmpcursor = new Bitmap(viewItemUserControl.AlertImage_InActive, btn_size);
                }
            }

            if (tmpcursor != null)
            {
                // The corners are marked before the cursor is built. The hotspot is the bitmap's
                // centre, for example (15, 15) for 30x30. The bitmap is disposed as soon as
                // CreateCursor returns.
                paintCorners(tmpcursor); //set mouse icon
                Cursor.Current =
                    SmartControlRoomDefinition.CreateCursor(tmpcursor, btn_size.Width / 2, btn_size.Height / 2);
                tmpcursor.Dispose();
                Console.WriteLine("Painting Corners...");
            }
        }

        /// <summary>
        /// Draws black L-shaped marks in the four corners of the bitmap, one pixel at a time, with
        /// arms mostly six pixels long. Width and height must each be at least six, because the
        /// code writes at x - 6 and y - 6, and SetPixel throws outside the bitmap.
        /// </summary>
        private void paintCorners(Bitmap bitmap)
        {
            bitmap.SetPixel(0, 0, Color.Black); //top left
            bitmap.SetPixel(1, 0, Color.Black);
            bitmap.SetPixel(2, 0, Color.Black);
            bitmap.SetPixel(3, 0, Color.Black);
            bitmap.SetPixel(4, 0, Color.Black);
            bitmap.SetPixel(5, 0, Color.Black);
            bitmap.SetPixel(0, 1, Color.Black);
            bitmap.SetPixel(0, 2, Color.Black);
            bitmap.SetPixel(0, 3, Color.Black);
            bitmap.SetPixel(0, 4, Color.Black);
            bitmap.SetPixel(0, 5, Color.Black);

            // x and y hold the full size, so x - 1 and y - 1 are the last column and row.
            int x = bitmap.Width;
            bitmap.SetPixel(x - 5, 0, Color.Black); //top right
            bitmap.SetPixel(x - 4, 0, Color.Black);
            bitmap.SetPixel(x - 3, 0, Color.Black);
            bitmap.SetPixel(x - 2, 0, Color.Black);
            bitmap.SetPixel(x - 1, 0, Color.Black);
            bitmap.SetPixel(x - 6, 0, Color.Black);
            bitmap.SetPixel(x - 1, 1, Color.Black);
            bitmap.SetPixel(x - 1, 2, Color.Black);
            bitmap.SetPixel(x - 1, 3, Color.Black);
            bitmap.SetPixel(x - 1, 4, Color.Black);

            int y = bitmap.Height;
            bitmap.SetPixel(0, y - 1, Color.Black); //bottom left
            bitmap.SetPixel(0, y - 2, Color.Black);
            bitmap.SetPixel(0, y - 3, Color.Black);
            bitmap.SetPixel(0, y - 4, Color.Black);
            bitmap.SetPixel(0, y - 5, Color.Black);
            bitmap.SetPixel(0, y - 6, Color.Black);
            bitmap.SetPixel(0, y - 1, Color.Black);
            bitmap.SetPixel(1, y - 1, Color.Black);
            bitmap.SetPixel(2, y - 1, Color.Black);
            bitmap.SetPixel(3, y - 1, Color.Black);
            bitmap.SetPixel(4, y - 1, Color.Black);
            bitmap.SetPixel(5, y - 1, Color.Black);

            bitmap.SetPixel(x - 1, y - 1, Color.Black); //bottom right
            bitmap.SetPixel(x - 1, y - 2, Color.Black);
            bitmap.SetPixel(x - 1, y - 3, Color.Black);
            bitmap.SetPixel(x - 1, y - 4, Color.Black);
            bitmap.SetPixel(x - 1, y - 5, Color.Black);
            bitmap.SetPixel(x - 1, y - 6, Color.Black);
            bitmap.SetPixel(x - 2, y - 1, Color.Black);
            bitmap.SetPixel(x - 3, y - 1, Color.Black);
            bitmap.SetPixel(x - 4, y - 1, Color.Black);
            bitmap.SetPixel(x - 5, y - 1, Color.Black);
            bitmap.SetPixel(x - 6, y - 1, Color.Black);
        }

        #endregion
    }
}
