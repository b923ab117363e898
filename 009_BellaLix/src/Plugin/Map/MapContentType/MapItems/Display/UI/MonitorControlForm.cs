/*
 * Builds a borderless, see-through floating panel that shows one button per monitor in a grid and
 * lets the user send views or cameras to those monitors. The constructor sets which drag panels
 * are visible, and updateMonitorTable then fills the grid from the monitors' row and column
 * indices and sizes the form. Dropping a view or camera on a button routes it to the monitor:
 * X_Display monitors get remote commands, and Local or Secondary monitors get ShowView. Hovering
 * starts a timer that opens the monitor's preview form, and a right-click fills a shared context
 * menu from the X_Display's capabilities, whose clicks send commands to _selectedMonitor. Dragging
 * the header panels moves the form and stores its position per view item id as XML in the
 * settings; a double-click deletes that entry and asks the owner control to place the form again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using BellaLix.Plugin.Map.DPIExtension;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using Properties = BellaLix.MIPPlugin.SmartControlRoom.Properties;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI
{
    public partial class MonitorControlForm : Form
    {
        #region Variables & Private Members

        /// <summary>
        /// In setup mode the drag panels and pin are hidden, the hover timer gets no Tick handler,
        /// and mouse-up never saves a location.
        /// </summary>
        private bool _isInSetupMode = false;
        /// <summary>
        /// When true, monitors whose IsNotAuthorized is true get no button at the next
        /// updateMonitorTable; when false, authorization is ignored there.
        /// </summary>
        private bool _hideUnauthorizedMonitors = false;
        /// <summary>
        /// Raw flag; the AllowFormRelocation property also returns true in ClientPlayback mode, but
        /// saveLocation tests this field directly.
        /// </summary>
        private bool _allowFormRelocation = true;
        /// <summary>
        /// Set by updateMonitorTable and on every mouse-down on a button; every context menu
        /// handler acts on this monitor and no other.
        /// </summary>
        private Monitor _selectedMonitor;
        /// <summary>
        /// Only read and written through IsAlwaysShown; nothing in this class acts on it.
        /// </summary>
        private bool _isAlwaysShown = false;
        /// <summary>
        /// When false, buttons for Smart_X_Display monitors are created disabled; a change takes
        /// effect only on the next updateMonitorTable.
        /// </summary>
        private bool _isXDisplayLicenseActivated = true;
        /// <summary>
        /// Highlight color for the selected button, opaque with RGB 0, 153, 218; paired with white
        /// text.
        /// </summary>
        private Color _SelectedBackColor = Color.FromArgb(255, 0, 153, 218);
        private Image _positionImageActive;
        private Image _positionImageInactive;
        /// <summary>
        /// Must be a ControlRoomViewItemUserControl, because resetLocation casts it to that type to
        /// move the form.
        /// </summary>
        private Control _ownerControl;
        /// <summary>
        /// Cursor offset inside the grabbed control at mouse-down, subtracted from the screen
        /// cursor while dragging so the form does not jump.
        /// </summary>
        private Point _mouse_pos;
        private bool _mouse_is_down;
        /// <summary>
        /// Key of this form's entry in the saved location XML; the empty default matches only
        /// entries whose viewitemid is empty.
        /// </summary>
        private string _viewItemId = "";
        /// <summary>
        /// Drives the delayed preview; its Tick is wired only outside setup mode, so in setup mode
        /// it can run but never shows anything.
        /// </summary>
        Timer hoverTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// The monitor whose preview form is being shown or placed; set by hover, leave and
        /// drag-enter on a button.
        /// </summary>
        private Monitor _hoveringMonitor = null;
        /// <summary>
        /// Hover delay in milliseconds, written into the timer interval on every restart and
        /// replacing the 200 set in the constructor.
        /// </summary>
        private int _hoverWait = 500;
        /// <summary>
        /// Last list passed to updateMonitorTable, hidden monitors included; Dispose unsubscribes
        /// from it and GetToolTipPreviewForms walks it.
        /// </summary>
        private List<Monitor> _monitorList = new List<Monitor>();
        /// <summary>
        /// Pixels added to the form width and to the x of the context menu position, on top of the
        /// grid width.
        /// </summary>
        private int _shift_X = 12;
        /// <summary>
        /// Pixels added to the form height and to the y of the context menu position.
        /// </summary>
        private int _shift_Y = 12;
        /// <summary>
        /// Read from settings in the constructor and again in each updateMonitorTable; multiplies
        /// the 80 by 70 base cell size.
        /// </summary>
        private float _sizeFactor = 1.2f;
        /// <summary>
        /// Cell width after scaling, also used when placing the preview form; recomputed in
        /// updateMonitorTable.
        /// </summary>
        private int _cellSizeWidth = 80;
        /// <summary>
        /// Cell height after scaling; showMonitorStatusForm multiplies it by the monitor's row to
        /// find the row's top.
        /// </summary>
        private int _cellSizeHeight = 70;
        /// <summary>
        /// Set by the pin double-click so the mouse-up that follows skips saving; saveLocation
        /// clears it when it skips.
        /// </summary>
        private bool _isDoubleClickPerformed = false;
        /// <summary>
        /// Signature passed to BeginInvoke so displayed-camera changes are handled on the UI
        /// thread.
        /// </summary>
        private delegate void MonitorDisplayedCamerasChanged(Monitor sender);
        /// <summary>
        /// Signature passed to BeginInvoke so monitor state changes are handled on the UI thread.
        /// </summary>
        private delegate void MonitorStateChanged(Monitor sender);

        #endregion

        #region Construktor, Dispose

        /// <summary>
        /// Stores the settings, loads both pin images and the size factor, builds the designer
        /// controls, and then shows or hides the drag panels by mode.
        /// </summary>
        public MonitorControlForm(bool isInSetupMode, bool hideUnauthorizedMonitors, bool allowFormRelocation, string viewItemId, Control ownrControl)
        {
            _ownerControl = ownrControl;
            _viewItemId = viewItemId;
            _isInSetupMode = isInSetupMode;
            _hideUnauthorizedMonitors = hideUnauthorizedMonitors;
            _allowFormRelocation = allowFormRelocation;
            _positionImageActive = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.position_active;
            _positionImageInactive = BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.position_inactive;
            // Cells are first sized from this; updateMonitorTable reads it again so later settings
            // changes apply.
            _sizeFactor = Properties.Settings.Default.MonitorSizeFactor;

            // Must come before any visibility change below, because the panels and picture boxes
            // are created here.
            InitializeComponent();
            // Outside setup mode both panels stay visible whether or not relocation is allowed;
            // only the left picture depends on it.
            if (!isInSetupMode)
            {
                // True either from the argument or because the client is in playback mode.
                if (AllowFormRelocation)
                {
                    this.topPanel.Visible = true;
                    this.sidePanel.Visible = true;

                    // Fix for Side Panel not vanising MIP versions < v24.2 
                    bool is24_2_or_newer = false;
                    try
                    {
                        // Reads the first four characters of ProductVersion as a number, so
                        // "24.2.x" gives 24.2 and "23.1.x" gives 23.1; a short or unparsable
                        // string throws and the flag stays false.
                        float currentVersion = float.Parse(Application.ProductVersion.Substring(0, 4));
                        if (currentVersion >= 24.2f)
                            is24_2_or_newer = true;
                    }
                    catch (Exception)
                    {
                    }
                    // Only on a product version of 24.2 or newer is the left grab picture shown at
                    // start; on older ones it appears when the mouse enters a panel.
                    if (is24_2_or_newer)
                    {
                        this.headerPictureLeft.Visible = true;
                    }
                }
                else
                {
                    // Without relocation the panels still draw the border area, but the left grab
                    // picture is hidden.
                    this.topPanel.Visible = true;
                    this.sidePanel.Visible = true;
                    this.headerPictureLeft.Visible = false;
                }

                // The pin is hidden in every branch; its double-click still works on the other
                // controls it is wired to.
                this.pictureBoxPin.Visible = false;
                // The 200 ms interval only holds until the first hover, which sets the interval to
                // _hoverWait.
                this.hoverTimer.Interval = 200;
                // Wired only here, so hover previews exist only outside setup mode.
                this.hoverTimer.Tick += new System.EventHandler(this.hoverTimer_Tick);
            }
            else
            {
                // Setup mode hides all four drag and pin controls, so the form cannot be moved or
                // reset by the user.
                this.topPanel.Visible = false;
                this.sidePanel.Visible = false;
                this.pictureBoxPin.Visible = false;
                this.headerPictureLeft.Visible = false;
            }
            // Runs after InitializeComponent so the designer texts are replaced by the resource
            // texts.
            updateCulture();
            // Fills the submenu once; layouts added later are not picked up by this form.
            updateViewLayoutComboMenu();
        }

        /// <summary>
        /// Adds one submenu entry per view layout under the send-empty-view item, each tagged with
        /// its layout and wired to onClickViewLayoutItem.
        /// </summary>
        private void updateViewLayoutComboMenu()
        {
            CustomViewLayout emptyHelperLayout = CustomViewLayout.getHelperLayout(1);

            // Add View Layouts
            foreach (CustomViewLayout viewLayout in ControllerManagerExtension.Instance.GetAllViewLayouts())
            {
                // Each entry shows the layout's display name and icon and shares the same click
                // handler, which tells entries apart by Tag.
                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(viewLayout.DisplayName, viewLayout.Icon, new EventHandler(onClickViewLayoutItem));
                // The Tag is what onClickViewLayoutItem reads back to get the layout Id.
                toolStripMenuItem.Tag = viewLayout;
                this.monitorToolStripMenuItem_SendEmptyView.DropDownItems.Add(toolStripMenuItem);
            }
        }

        /// <summary>
        /// Sends the chosen layout's Id to the selected monitor as a create-view-to-insert command.
        /// </summary>
        private void onClickViewLayoutItem(object sender, EventArgs e)
        {
            try
            {
                // The sender is the submenu entry built in updateViewLayoutComboMenu, so its Tag
                // holds the layout.
                CustomViewLayout viewLayout = (sender as ToolStripMenuItem).Tag as CustomViewLayout;
                // Uses the monitor selected by the last mouse-down; with none selected the access
                // below throws and the catch ends the call.
                Monitor monitor = _selectedMonitor;
                Guid viewGuid = viewLayout.Id;

                // Exact type comparison, so a class derived from X_Display would not match; this
                // pattern repeats in every menu handler.
                if (monitor.GetType() == typeof(X_Display))
                {
                    (monitor as X_Display).sendCreateViewToInsertCommand(viewGuid);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the tooltips on both drag panels and replaces the menu item texts with resource
        /// strings.
        /// </summary>
        private void updateCulture()
        {
            // Cannot get this string from the ResourceResources
            ToolTip toolTip1 = new ToolTip();
            // The tooltip text is a literal here, not a resource, so it is not translated.
            toolTip1.SetToolTip(topPanel, "Drag to move or Double click to pin down!");
            toolTip1.SetToolTip(sidePanel, "Drag to move or Double click to pin down!");

            // Each item's text from the designer is replaced by its resource string.
            this.monitorToolStripMenuItem_Refresh.Text = MapContentControlResources.MonitorRefreshConnection;
            this.monitorToolStripMenuItem_Restart.Text = MapContentControlResources.MonitorRestart;
            this.monitorToolStripMenuItem_FullScreen.Text = MapContentControlResources.MonitorFullScreen;
            this.monitorToolStripMenuItem_KeepAspect.Text = MapContentControlResources.MonitorKeepAspect;
            this.monitorToolStripMenuItem_ShowHeader.Text = MapContentControlResources.MonitorShowHeader;
            this.monitorToolStripMenuItem_ShowIndicator.Text = MapContentControlResources.MonitorShowIndicator;
            this.monitorToolStripMenuItem_ShowFramerate.Text = MapContentControlResources.MonitorShowFramerate;
            this.monitorToolStripMenuItem_ShowCameraName.Text = MapContentControlResources.MonitorShowCameraName;
            this.monitorToolStripMenuItem_Audio.Text = MapContentControlResources.MonitorAudio;
            this.monitorToolStripMenuItem_BorderStyle.Text = MapContentControlResources.MonitorBorderStyle;
            this.monitorToolStripMenuItem_CloseView.Text = MapContentControlResources.MonitorCloseView;
            // The Playback text is rebuilt with the seconds value each time the context menu is
            // opened for a 2.5 protocol display.
            this.monitorToolStripMenuItem_Playback.Text = MapContentControlResources.MonitorPlayback;
            this.monitorToolStripMenuItem_ResetView.Text = MapContentControlResources.MonitorResetView;
            this.monitorToolStripMenuItem_RestoreView.Text = MapContentControlResources.MonitorRestoreGoBackView;
            this.monitorToolStripMenuItem_SaveView.Text = MapContentControlResources.MonitorSaveView;
            this.monitorToolStripMenuItem_SendEmptyView.Text = MapContentControlResources.MonitorSendEmptyView;
        }

        #endregion

        #region Create Monitor Form

        /// <summary>
        /// Convenience overload: copies the BindingList and passes no selection, so every button
        /// starts unhighlighted.
        /// </summary>
        public void updateMonitorTable(BindingList<Monitor> MonitorList)
        {
            updateMonitorTable(MonitorList.ToList(), null);
        }

        /// <summary>
        /// Rebuilds the grid from scratch: one button per visible, allowed monitor, placed at its
        /// row and column, then sizes the form to the used cells.
        /// </summary>
        public void updateMonitorTable(List<Monitor> MonitorList, Monitor selectedMonitor)
        {
            // Reloaded on each rebuild so a changed size factor resizes the form.
            _sizeFactor = Properties.Settings.Default.MonitorSizeFactor;

            ((System.ComponentModel.ISupportInitialize)this.headerPictureLeft).BeginInit();
            this._monitorContextMenu.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxPin).BeginInit();
            this.SuspendLayout();

            // Replaces the list used by Dispose and GetToolTipPreviewForms.
            _monitorList = MonitorList;
            // A null selection leaves all buttons unhighlighted.
            _selectedMonitor = selectedMonitor;

            this.tableMonitors.SuspendLayout();
            // Removes all buttons before re-adding; grid cells are free again for the placement
            // loop.
            this.tableMonitors.Controls.Clear();
            // When a button lands outside the table, the table grows by columns rather than rows.
            this.tableMonitors.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            this.tableMonitors.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            // Start from a 1 by 1 table; the loop raises the counts to the largest used row and
            // column.
            this.tableMonitors.RowCount = 1;
            this.tableMonitors.ColumnCount = 1;

            // Maintain dimension of Monitor Control
            int maxRows = 0;
            int maxCols = 0;

            foreach (Monitor monitor in MonitorList)
            {
                // Authorization is only consulted when hiding is on; otherwise every monitor
                // counts as allowed.
                bool isNotAuthorized = _hideUnauthorizedMonitors;
                if (_hideUnauthorizedMonitors)
                {
                    isNotAuthorized = monitor.IsNotAuthorized;
                }
                else
                {
                    isNotAuthorized = false;
                }
                // Both the global and the local visibility flag must be true for a button to be
                // created.
                if (monitor.MonitorVisibleGlobal && monitor.MonitorVisibleLocal)
                {
                    if (!isNotAuthorized)
                    {
                        // Target cell comes from the monitor's own indices, so the order of the
                        // list only matters when two monitors share a cell.
                        int startCol = monitor.MonitorIndexColumn;
                        int startRow = monitor.MonitorIndexRow;

                        // Removing before adding keeps one subscription per monitor even after
                        // many rebuilds.
                        monitor.MonitorStateChanged -= monitor_MonitorStateChangedEventHandler;
                        monitor.MonitorStateChanged += monitor_MonitorStateChangedEventHandler;
                        // Same remove-then-add step for displayed-camera changes, which refresh an
                        // open preview.
                        monitor.DisplayedCamerasChange -= Monitor_DisplayedCamerasChange;
                        monitor.DisplayedCamerasChange += Monitor_DisplayedCamerasChange;

                        Button newButton = new Button();
                        newButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        newButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        // The monitor's type image fills the button and is refreshed by
                        // monitor_MonitorStateChanged when the state changes.
                        newButton.BackgroundImage = monitor.TypeImage;
                        newButton.BackgroundImageLayout = ImageLayout.Stretch;
                        newButton.Location = new Point(0, 0);
                        newButton.Dock = DockStyle.Fill;
                        // Needed for DragEnter and DragDrop to fire on this button.
                        newButton.AllowDrop = true;
                        newButton.TextImageRelation = TextImageRelation.Overlay;
                        newButton.Text = monitor.Name;
                        // Every button handler reads its monitor back from this Tag.
                        newButton.Tag = monitor;
                        newButton.Margin = new Padding(0, 0, 0, 0);
                        newButton.Padding = new Padding(0, 0, 0, 0);
                        newButton.MouseClick += new MouseEventHandler(button_MouseClick);
                        newButton.MouseDown += new MouseEventHandler(monitor_MouseDown);
                        // Hover, not enter, starts the preview timer, so the system hover delay
                        // adds to _hoverWait.
                        newButton.MouseHover += new EventHandler(button_MouseEnter);
                        newButton.MouseLeave += new EventHandler(button_MouseLeave);
                        newButton.MouseMove += new MouseEventHandler(button_MouseMove);
                        newButton.DragEnter += new DragEventHandler(button_DragEnter);
                        newButton.DragDrop += new DragEventHandler(button_DragDrop);
                        newButton.DragLeave += new EventHandler(Button_DragLeave);

                        // Smart X displays get a disabled button while the license flag is off;
                        // all other buttons are enabled.
                        if (!_isXDisplayLicenseActivated &&
                            monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            newButton.Enabled = false;
                        }
                        else
                        {
                            newButton.Enabled = true;
                        }

                        // Ids are compared as strings; the matching button gets the highlight
                        // colors used by monitor_MouseDown.
                        if (selectedMonitor != null &&
                            monitor.Id.ToString().Equals(selectedMonitor.Id.ToString()))
                        {
                            newButton.Focus();
                            newButton.BackColor = _SelectedBackColor;
                            newButton.ForeColor = Color.White;
                        }
                        else
                        {
                            newButton.BackColor = Color.Transparent;
                            newButton.ForeColor = Color.Black;
                        }

                        try
                        {
                            // If the target cell is taken, the button slides right along the same
                            // row to the first free column; two monitors at column 0, row 0 end up
                            // at columns 0 and 1.
                            Control c = tableMonitors.GetControlFromPosition(startCol, startRow);
                            while (c != null)
                            {
                                startCol++;
                                c = tableMonitors.GetControlFromPosition(startCol, startRow);
                            }
                            // Adding at a column beyond ColumnCount makes the table add columns,
                            // per the grow style set above.
                            tableMonitors.Controls.Add(newButton, startCol, startRow);
                            tableMonitors.Update();

                            int x = tableMonitors.GetColumn(newButton);
                            int y = tableMonitors.GetRow(newButton);

                            // The counts grow to the largest index plus one; a button at column 3
                            // makes maxCols 4.
                            if (tableMonitors.GetColumn(newButton) + 1 > maxCols)
                            {
                                maxCols = tableMonitors.GetColumn(newButton) + 1;
                                tableMonitors.ColumnCount = maxCols;
                            }
                            if (tableMonitors.GetRow(newButton) + 1 > maxRows)
                            {
                                maxRows = tableMonitors.GetRow(newButton) + 1;
                                tableMonitors.RowCount = maxRows;
                            }
                        }
                        catch (System.Exception)
                        {
                            // A failure placing one monitor skips only that monitor; the others
                            // are still added.
                            continue;
                        }
                    }
                }
            }

            // DPI scale of the form; values above 1 enlarge the form below.
            float scaling = HighDpiHelper.GetDpiScale(this, true);
            // With size factor 1.2 a cell is 96 by 84 pixels; the cast truncates fractions.
            this._cellSizeWidth = (int)(80 * _sizeFactor);
            this._cellSizeHeight = (int)(70 * _sizeFactor);
            // For 3 columns and 2 rows at factor 1.2 the form is 3*96+12 = 300 wide and 2*84+12 =
            // 180 high.
            this.Width = maxCols * _cellSizeWidth + _shift_X;
            this.Height = maxRows * _cellSizeHeight + _shift_Y;
            // At scale 1.5 the 300 by 180 example becomes 450 by 270; scales of 1 or less leave
            // the size unchanged.
            if (scaling > 1)
            {
                this.Width = (int)(this.Width * scaling);
                this.Height = (int)(this.Height * scaling);
            }

            // Resumes in reverse order of the suspends above, then runs one layout pass for the
            // whole form.
            this.tableMonitors.ResumeLayout();

            ((System.ComponentModel.ISupportInitialize)this.headerPictureLeft).EndInit();
            this._monitorContextMenu.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.pictureBoxPin).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

            // Rescales button images for the current DPI after the layout is final.
            HighDpiHelper.AdjustControlImagesDpiScale(this);
        }

        /// <summary>
        /// Returns the preview form of each monitor in the last list, including monitors that got
        /// no button.
        /// </summary>
        public List<Control> GetToolTipPreviewForms()
        {
            List<Control> controlList = new List<Control>();
            foreach (Monitor mon in _monitorList)
            {
                controlList.Add(mon.ToolTipPreviewForm);
            }

            return controlList;
        }

        #endregion

        #region GUI Events


        /// <summary>
        /// Handles a drop on a monitor button: a view Guid shows that view, and camera ids build a
        /// camera setup and send it to the monitor.
        /// </summary>
        private void button_DragDrop(object sender, DragEventArgs e)
        {
            // The first format in this array is compared below to detect a device id list dragged
            // from the client.
            string[] priorityFormatList = e.Data.GetFormats();

            // Effect is set to None before any work and is not changed later.
            e.Effect = DragDropEffects.None;
            try
            {
                // A plain Guid payload is looked up as a view item.
                if (e.Data.GetDataPresent(typeof(Guid)))
                {
                    Guid selectedItemGuid = (Guid)e.Data.GetData(typeof(Guid));
                    // Looked up with Kind.View; an unknown Guid gives null, which fails further on
                    // and is caught by the outer catch.
                    Item selectedItem = Configuration.Instance.GetItem(selectedItemGuid, Kind.View);
                    Monitor monitor = (sender as Button).Tag as Monitor;

                    // Smart X displays get a remote command; Local and Secondary monitors show the
                    // view inside this client; other types do nothing.
                    if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        // The returned string is not used.
                        string ret = (monitor as X_Display).sendActivateLiveViewCommand(selectedItem, "Multi Camera live view", string.Empty);
                    }
                    else if ((monitor.Type == Monitor.DisplayType.Local) ||
                              (monitor.Type == Monitor.DisplayType.Secondary))
                    {
                        // The item must be a ViewAndLayoutItem for ShowView and GetChildren.
                        ViewAndLayoutItem viewLayoutItem = selectedItem as ViewAndLayoutItem;
                        monitor.ShowView(viewLayoutItem);

                        // Keep Track of the Camerasetup of the View
                        List<object> camSetup = new List<object>();
                        // Records one entry per view child in order, so the list index matches the
                        // child's position in the view.
                        foreach (Item child in (selectedItem as ViewAndLayoutItem).GetChildren())
                        {
                            // Only children whose ViewItemId equals the built-in camera id become
                            // camera entries; the camera Guid comes from their CameraId property.
                            if (child.Properties["ViewItemId"].Equals(ViewAndLayoutItem.CameraBuiltinId.ToString()))
                            {
                                MapPresetCam cam = new MapPresetCam();
                                cam.CameraGuid = new System.Guid(child.Properties["CameraId"]);
                                cam.PresetName = "FIX";
                                camSetup.Add(cam);
                            }
                            else
                            {
                                // Non-camera children still add a string entry so later positions
                                // stay aligned.
                                camSetup.Add("???");
                            }
                        }
                        monitor.CurrentDisplayedCameras = camSetup;
                    }

                }
                else if (priorityFormatList[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList") ||
                       e.Data.GetDataPresent(DataFormats.StringFormat))
                {
                    // The camera items and their matching camera setup entries are filled side by
                    // side, so both lists have the same count.
                    List<Item> itemList = new List<Item>(); ;
                    List<object> camSetup = new List<object>(); ;

                    // A text payload is read as a single camera Guid; text that is not a Guid
                    // makes Guid.Parse throw, and the outer catch drops the whole drop.
                    if (e.Data.GetDataPresent(DataFormats.StringFormat))
                    {
                        string droppedObject = (string)e.Data.GetData(DataFormats.StringFormat);
                        Guid itemGuid = Guid.Parse(droppedObject);

                        // Ids that are not known cameras are skipped, leaving both lists empty.
                        Item item = Configuration.Instance.GetItem(itemGuid, Kind.Camera);
                        if (item != null)
                        {
                            itemList.Add(item);
                            // Each resolved camera gets a MapPresetCam built from its Guid and
                            // fixed values.
                            camSetup.Add(new MapPresetCam(itemGuid, "", 100, Color.Black, true, DateTime.MinValue, 0));
                        }
                    }
                    else
                    {
                        // The payload for the client's device list format is enumerated as Guids;
                        // each known camera is added in order.
                        object fl = e.Data.GetData(priorityFormatList[0]);
                        System.Collections.IEnumerable guids = fl as System.Collections.IEnumerable;
                        foreach (Guid g in guids)
                        {
                            Item item = Configuration.Instance.GetItem(g, Kind.Camera);
                            if (item != null)
                            {
                                itemList.Add(item);
                                camSetup.Add(new MapPresetCam(g, "", 100, Color.Black, true, DateTime.MinValue, 0));
                            }
                        }
                    }

                    // When no camera resolved, the drop does nothing.
                    if (itemList.Count > 0)
                    {
                        Monitor monitor = (sender as Button).Tag as Monitor;
                        if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            // The first camera's name is passed along with the full camera setup.
                            string ret = (monitor as X_Display).sendActivateLiveCameraCommand(itemList[0].Name, -1, camSetup, "-1", "Map Camera live view", System.Guid.Empty, string.Empty);
                        }
                        else if ((monitor.Type == Monitor.DisplayType.Local) ||
                            (monitor.Type == Monitor.DisplayType.Secondary))
                        {
                            // Builds a view from the camera setup for this monitor, then shows it
                            // and records the setup as the monitor's displayed cameras.
                            ViewAndLayoutItem multiCameraView = MultiWindowControllerExtension.Instance.CreateDynamicView(
                                "Temporary Monitor Control", "Monitor Control Views", "Monitor Control " + monitor.Name,
                                -1, camSetup, System.Guid.Empty, monitor, "Map Camera live view",
                                null, false, string.Empty, null, null);
                            monitor.ShowView(multiCameraView);

                            // Keep Track of the Camerasetup of the View
                            monitor.CurrentDisplayedCameras = camSetup;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Marks the monitor under the drag and, for SmartRC X displays, opens its preview right
        /// away with a 5 pixel shift.
        /// </summary>
        private void button_DragEnter(object sender, DragEventArgs e)
        {
            _hoveringMonitor = (sender as Button).Tag as Monitor;

            if (_hoveringMonitor.GetType() == typeof(X_Display))
            {
                if ((_hoveringMonitor as X_Display).IsSmartRC)
                {
                    // DoEvents lets the preview paint while the drag loop holds the UI thread.
                    showMonitorStatusForm(5);
                    Application.DoEvents();
                }
            }

            // Any effect is accepted on enter; the drop handler decides what happens.
            e.Effect = DragDropEffects.All;
        }

        /// <summary>
        /// Hides the preview when the drag leaves the button, unless the cursor is over the preview
        /// itself.
        /// </summary>
        private void Button_DragLeave(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, matching the preview form's Bounds.
            Point MousePos = new Point(Cursor.Position.X, Cursor.Position.Y);
            if (!_hoveringMonitor.ToolTipPreviewForm.Bounds.Contains(MousePos))
            {
                _hoveringMonitor.ToolTipPreviewForm.Visible = false;
            }
        }

        /// <summary>
        /// Hides the base Location with the same get and set, so callers of this type and of Form
        /// reach the same value.
        /// </summary>
        public new Point Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        /// <summary>
        /// Plain access to the monitor that the menu handlers act on.
        /// </summary>
        public Monitor SelectedMonitor
        {
            get { return _selectedMonitor; }
            set { _selectedMonitor = value; }
        }

        /// <summary>
        /// Changing this points later saves, reads and deletes at another entry of the location
        /// XML.
        /// </summary>
        public string ViewItemId
        {
            get { return _viewItemId; }
            set { _viewItemId = value; }
        }

        public bool IsAlwaysShown
        {
            get { return _isAlwaysShown; }
            set { _isAlwaysShown = value; }
        }

        public bool IsXDisplayLicenseActivated
        {
            get { return _isXDisplayLicenseActivated; }
            set { _isXDisplayLicenseActivated = value; }
        }

        /// <summary>
        /// True when relocation was allowed or when the client runs in playback mode.
        /// </summary>
        public bool AllowFormRelocation
        {
            get { return _allowFormRelocation || EnvironmentManager.Instance.Mode == Mode.ClientPlayback; }
        }

        /// <summary>
        /// Write-only; resetLocation needs this to be a ControlRoomViewItemUserControl.
        /// </summary>
        public Control OwnerControl
        {
            set { _ownerControl = value; }
        }

        #region Monitor Events

        // Synchron to the Uithread
        private void monitor_MonitorDisplayedChanged(Monitor monitor)
        {
            // Runs on the UI thread through BeginInvoke; the preview is only refreshed when it is
            // open.
            if (monitor.ToolTipPreviewForm.Visible)
            {
                monitor.ToolTipPreviewForm.updatePreview();
            }
        }

        // Synchron to the Uithread
        private void monitor_MonitorStateChanged(Monitor monitor)
        {
            // Finds the button whose monitor has the same Id, refreshes its image for the new
            // state and scales it for DPI, stopping at the first match.
            lock (tableMonitors)
            {
                // Casts every child to Button; all children added by updateMonitorTable are
                // buttons.
                foreach (Button button in tableMonitors.Controls)
                {
                    try
                    {
                        if ((button.Tag as Monitor).Id.ToString().Equals(monitor.Id.ToString()))
                        {
                            button.BackgroundImage = (button.Tag as Monitor).TypeImage;
                            // Scale is read again per update, so a DPI change since the last
                            // rebuild is applied.
                            float scaling = HighDpiHelper.GetDpiScale(this, true);
                            HighDpiHelper.AdjustButtonImageDpiScale(button, scaling);
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a state change to the UI thread without waiting; if BeginInvoke throws, for
        /// example before the window handle exists, the change is dropped.
        /// </summary>
        public void monitor_MonitorStateChangedEventHandler(object sender, EventArgs e)
        {
            try
            {
                Monitor monitor = sender as Monitor;
                MonitorStateChanged dMonitor = new MonitorStateChanged(monitor_MonitorStateChanged);
                this.BeginInvoke(dMonitor, monitor);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same marshalling for displayed-camera changes; the update runs later on the UI thread.
        /// </summary>
        private void Monitor_DisplayedCamerasChange(object sender, EventArgs e)
        {
            try
            {
                Monitor monitor = sender as Monitor;
                MonitorDisplayedCamerasChanged dMonitor = new MonitorDisplayedCamerasChanged(monitor_MonitorDisplayedChanged);
                this.BeginInvoke(dMonitor, monitor);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only stores the flag; buttons change at the next updateMonitorTable.
        /// </summary>
        public void setHideUnauthorizedMonitors(bool hideUnauthorized)
        {
            _hideUnauthorizedMonitors = hideUnauthorized;
        }

        /// <summary>
        /// Stores the flag and repeats the constructor's panel logic; unlike the constructor it
        /// does not check setup mode.
        /// </summary>
        internal void setAllowFormRelocation(bool allow)
        {
            _allowFormRelocation = allow;

            if (AllowFormRelocation)
            {
                this.topPanel.Visible = true;
                this.sidePanel.Visible = true;

                // Fix for Side Panel not vanising MIP versions < v24.2 
                bool is24_2_or_newer = false;
                try
                {
                    // Same version test as in the constructor: the first four characters read as a
                    // number, false when parsing fails.
                    float currentVersion = float.Parse(Application.ProductVersion.Substring(0, 4));
                    if (currentVersion >= 24.2f)
                        is24_2_or_newer = true;
                }
                catch (Exception)
                {
                }
                if (is24_2_or_newer)
                {
                    this.headerPictureLeft.Visible = true;
                }
            }
            else
            {
                // Without relocation both panels stay visible and only the grab picture is hidden.
                this.topPanel.Visible = true;
                this.sidePanel.Visible = true;
                this.headerPictureLeft.Visible = false;
            }
        }
        #endregion

        #region Preview from buttons

        private void button_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// While the timer runs, each move restarts it, so the preview waits until the mouse has
        /// rested for _hoverWait; after it has fired, moves do nothing.
        /// </summary>
        private void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (hoverTimer.Enabled)
            {
                hoverTimer.Stop(); // to restart timer, if mouse was moved
                hoverTimer.Interval = _hoverWait;
                hoverTimer.Start(); // start timer, if mouse was moved
            }
        }

        /// <summary>
        /// Stops first so the preview opens once per hover, not every interval.
        /// </summary>
        private void hoverTimer_Tick(object sender, EventArgs e)
        {
            hoverTimer.Stop();
            showMonitorStatusForm(0);
        }

        /// <summary>
        /// Wired to MouseHover; restarts the delay for the monitor under the cursor.
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e)
        {
            _hoveringMonitor = (sender as Button).Tag as Monitor;
            hoverTimer.Stop();
            hoverTimer.Interval = _hoverWait;
            hoverTimer.Start();
        }

        /// <summary>
        /// Places and shows the hovered monitor's preview above that monitor's row, or below the
        /// form if that would leave the screen.
        /// </summary>
        private void showMonitorStatusForm(int aditionalShift)
        {
            // Brings the main client window forward first so the preview is not drawn behind other
            // windows.
            selectWindowFirst();

            int x_len = _hoveringMonitor.ToolTipPreviewForm.Width;
            int y_len = _hoveringMonitor.ToolTipPreviewForm.Height;

            // Only the x of this client point is used, converted back to screen by adding the
            // form's x.
            Point MousePos = PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y));

            // Centers the preview on the cursor: cursor client x 100, form x 500 and width 320
            // give 100+500-160 = 440.
            int preview_pos_x = MousePos.X + this.Location.X - x_len / 2;
            // Bottom of the preview meets the top of the monitor's row: form y 300, height 240,
            // top panel 17, shift 0 and row 1 of 84 give 300-240+17+84 = 161.
            int preview_pos_y = this.Location.Y - y_len +
                                topPanel.Height + aditionalShift +
                                (_hoveringMonitor.MonitorIndexRow * _cellSizeHeight);

            // if it is out of the visible screen area, shift to bottom
            if (preview_pos_y < 0)
            {
                // A negative top is replaced by the form's bottom edge minus the shift, so the
                // preview opens below the form.
                preview_pos_y = this.Location.Y + this.Size.Height - aditionalShift;
            }

            // Passes the computed bounds to the preview, which keeps its current size.
            _hoveringMonitor.ToolTipPreviewForm.updatePreview(preview_pos_x, preview_pos_y, x_len, y_len);
            _hoveringMonitor.ToolTipPreviewForm.Visible = true;
            // Owned by this form and topmost, so it stays above the monitor panel.
            _hoveringMonitor.ToolTipPreviewForm.Owner = this;
            _hoveringMonitor.ToolTipPreviewForm.TopMost = true;
        }

        /// <summary>
        /// On leaving a button, stops the hover delay and keeps the preview open only if the cursor
        /// moved into it.
        /// </summary>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            _hoveringMonitor = (sender as Button).Tag as Monitor;
            hoverTimer.Stop();
            // Both the cursor and the preview's screen location are converted to this form's
            // client space before the rectangle test.
            Point MousePosInMMCClient = PointToClient(new Point(Cursor.Position.X, Cursor.Position.Y));
            Point PreviewLocInMMCClient = PointToClient(_hoveringMonitor.ToolTipPreviewForm.Location);
            bool InPreview = false;
            // Edges count as inside: the test uses inclusive bounds of the preview's width and
            // height.
            if (MousePosInMMCClient.X >= PreviewLocInMMCClient.X &&
                MousePosInMMCClient.X <= PreviewLocInMMCClient.X + _hoveringMonitor.ToolTipPreviewForm.Width)
            {
                if (MousePosInMMCClient.Y >= PreviewLocInMMCClient.Y &&
                    MousePosInMMCClient.Y <= PreviewLocInMMCClient.Y + _hoveringMonitor.ToolTipPreviewForm.Height)
                {
                    InPreview = true;
                }
            }
            // A preview that was not open stays hidden even when the cursor is over its bounds.
            if (InPreview && _hoveringMonitor.ToolTipPreviewForm.Visible)
            {
                _hoveringMonitor.ToolTipPreviewForm.Visible = true;
                _hoveringMonitor.ToolTipPreviewForm.HotspotChangedEvent += new EventHandler(ToolTipPreviewForm_HotspotChangedEvent);
            }
            else
            {
                _hoveringMonitor.ToolTipPreviewForm.Visible = false;
                _hoveringMonitor.ToolTipPreviewForm.HotspotChangedEvent += new EventHandler(ToolTipPreviewForm_HotspotChangedEvent);
            }
        }

        #endregion

        #region Context Menu

        /// <summary>
        /// Highlights the pressed button, makes its monitor the selection, raises CheckedChanged,
        /// and on a right-click fills and opens the context menu.
        /// </summary>
        private void monitor_MouseDown(object sender, MouseEventArgs e)
        {
            // Reset Color from all Buttons
            foreach (Control c in tableMonitors.Controls)
            {
                // Clears the highlight from every button before marking the pressed one, so only
                // one button is highlighted.
                c.ForeColor = Color.Black;
                c.BackColor = Color.Transparent;
            }

            // Set Selected Button Background
            (sender as Button).Select();
            (sender as Button).BackColor = this._SelectedBackColor;
            (sender as Button).ForeColor = Color.White;

            // Selection changes on any mouse button, not only on the right one.
            _selectedMonitor = (sender as Button).Tag as Monitor;
            if (this.CheckedChanged != null)
            {
                // The monitor is passed as the event sender, not the button.
                CheckedChanged.Invoke((sender as Button).Tag as Monitor, new EventArgs());
            }

            // Mouse Click + ContextMenu
            if (e.Button == MouseButtons.Right && !_selectedMonitor.IsNotAuthorized)
            {
                // The menu items are shared by all monitors, so every property that a branch below
                // does not set keeps the value left by the last opening.
                Monitor monitor = _selectedMonitor;
                bool fullScreenAvailable = false;
                bool showHeaderAvailable = false;
                bool keepAspectAvailable = false;
                bool audioAvailable = false;
                // Exact type test: only X_Display monitors get a menu; right-clicking any other
                // type only selects it.
                if (monitor.GetType() == typeof(X_Display))
                {
                    X_Display tX_Display = monitor as X_Display;

                    // For an initialized, authorized display the items are enabled and their check
                    // marks mirror the display's current state.
                    if (monitor.Initialized && !monitor.IsNotAuthorized)
                    {
                        // Restart is enabled only here; the uninitialized branch leaves its
                        // enabled state as it was.
                        monitorToolStripMenuItem_Restart.Enabled = true;

                        // Full Screen
                        if (tX_Display.AllowSwitchFullScreen)
                        {
                            // Each capability flag decides whether its item is shown; the matching
                            // group flag then drives the separator above that group.
                            monitorToolStripMenuItem_FullScreen.Visible = true;
                            monitorToolStripMenuItem_FullScreen.Enabled = true;
                            monitorToolStripMenuItem_FullScreen.Checked = tX_Display.IsFullScreen;
                            fullScreenAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_FullScreen.Enabled = false;
                            monitorToolStripMenuItem_FullScreen.Visible = false;
                        }

                        // Show Header
                        if (tX_Display.AllowShowHeader)
                        {
                            monitorToolStripMenuItem_ShowHeader.Visible = true;
                            monitorToolStripMenuItem_ShowHeader.Enabled = true;
                            // Check mark reflects the display's current header state.
                            monitorToolStripMenuItem_ShowHeader.Checked = tX_Display.ShowHeader;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowHeader.Enabled = false;
                            monitorToolStripMenuItem_ShowHeader.Visible = false;
                        }

                        // Show CameraName
                        if (tX_Display.AllowShowCameraName)
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visible = true;
                            // Camera name, framerate and indicator can only be toggled while the
                            // header is shown, so their Enabled follows ShowHeader.
                            monitorToolStripMenuItem_ShowCameraName.Enabled = tX_Display.ShowHeader;
                            monitorToolStripMenuItem_ShowCameraName.Checked = tX_Display.ShowCameraName;
                            // Any of the four header-related items makes the header separator
                            // visible.
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowCameraName.Enabled = false;
                            monitorToolStripMenuItem_ShowCameraName.Visible = false;
                        }

                        // Show Framerate
                        if (tX_Display.AllowShowFramerate)
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visible = true;
                            monitorToolStripMenuItem_ShowFramerate.Enabled = tX_Display.ShowHeader;
                            monitorToolStripMenuItem_ShowFramerate.Checked = tX_Display.ShowFramerate;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visible = false;
                            monitorToolStripMenuItem_ShowFramerate.Enabled = false;
                        }

                        // Show Indicator
                        if (tX_Display.AllowShowIndcator)
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visible = true;
                            monitorToolStripMenuItem_ShowIndicator.Enabled = tX_Display.ShowHeader;
                            monitorToolStripMenuItem_ShowIndicator.Checked = tX_Display.ShowIndicator;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visible = false;
                            monitorToolStripMenuItem_ShowIndicator.Enabled = false;
                        }

                        // Keep Aspect
                        if (tX_Display.AllowSwitchKeepAspect)
                        {
                            monitorToolStripMenuItem_KeepAspect.Visible = true;
                            monitorToolStripMenuItem_KeepAspect.Enabled = true;
                            // Check mark reflects the current keep-aspect state.
                            monitorToolStripMenuItem_KeepAspect.Checked = tX_Display.KeepAspect;
                            keepAspectAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_KeepAspect.Visible = false;
                            monitorToolStripMenuItem_KeepAspect.Enabled = false;
                        }


                        // Feature since Protocol 2.5
                        if (tX_Display.ProtocolVersion >= 2.5f)
                        {
                            // Border Style
                            if (tX_Display.AllowSwitchBorder)
                            {
                                // Border, audio, playback and view items exist only from protocol
                                // 2.5 on; older displays fall to the branch that hides them.
                                monitorToolStripMenuItem_BorderStyle.Visible = true;
                                monitorToolStripMenuItem_BorderStyle.Enabled = true;
                                // Checked when the display's border style is anything other than
                                // None.
                                monitorToolStripMenuItem_BorderStyle.Checked = ((int)tX_Display.CurrentFormBorderStyle != (int)FormBorderStyle.None);
                                // Border shares the full-screen group, so it keeps that group's
                                // separator visible.
                                fullScreenAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_BorderStyle.Visible = false;
                                monitorToolStripMenuItem_BorderStyle.Enabled = false;
                            }

                            // Audio
                            if (tX_Display.AllowAudioOnOff)
                            {
                                monitorToolStripMenuItem_Audio.Visible = true;
                                monitorToolStripMenuItem_Audio.Enabled = true;
                                // Check mark mirrors the display's current generic audio state.
                                monitorToolStripMenuItem_Audio.Checked = tX_Display.CurrentGenericAudioStatus;
                                audioAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Audio.Visible = false;
                                monitorToolStripMenuItem_Audio.Enabled = false;
                            }

                            // Playback
                            if (tX_Display.PlaybackShiftDefault > 0)
                            {
                                // With a default shift of 10 the text becomes the resource text
                                // followed by " 10 sec.".
                                monitorToolStripMenuItem_Playback.Text = MapContentControlResources.MonitorPlayback + " " +
                                                                    tX_Display.PlaybackShiftDefault.ToString() + " sec.";
                                monitorToolStripMenuItem_Playback.Visible = true;
                                monitorToolStripMenuItem_Playback.Enabled = true;
                                // A current shift of -1 means playback is off, the same value the
                                // click handler sends to turn it off.
                                monitorToolStripMenuItem_Playback.Checked = !(tX_Display.CurrentPlaybackShiftValue == -1);
                                // Playback belongs to the audio group and keeps that separator
                                // visible.
                                audioAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Playback.Visible = false;
                                monitorToolStripMenuItem_Playback.Enabled = false;
                            }

                            // SmartRC View Layout
                            if (tX_Display.IsSmartRC)
                            {
                                // SmartRC displays get the view commands and lose Restart; other
                                // displays lose the view commands and get Restart back.
                                monitorToolStripMenuItem_SendEmptyView.Visible = true;
                                monitorToolStripMenuItem_SendEmptyView.Enabled = true;
                                toolStripSeperatorAfterSendView.Visible = true;
                                monitorToolStripMenuItem_ResetView.Visible = true;
                                monitorToolStripMenuItem_ResetView.Enabled = true;
                                monitorToolStripMenuItem_SaveView.Visible = true;
                                monitorToolStripMenuItem_SaveView.Enabled = true;
                                monitorToolStripMenuItem_RestoreView.Visible = true;
                                monitorToolStripMenuItem_RestoreView.Enabled = true;
                                monitorToolStripMenuItem_CloseView.Visible = true;
                                monitorToolStripMenuItem_CloseView.Enabled = true;
                                toolStripSeparatorBeforeViewItems.Visible = true;
                                toolStripSeparatorBeforeViewItems.Enabled = true;
                                monitorToolStripMenuItem_Restart.Visible = false;
                            }
                            else
                            {
                                // For non-SmartRC displays the send-view item is hidden and
                                // disabled along with the other view items.
                                monitorToolStripMenuItem_SendEmptyView.Visible = false;
                                monitorToolStripMenuItem_SendEmptyView.Enabled = false;
                                toolStripSeperatorAfterSendView.Visible = false;
                                monitorToolStripMenuItem_RestoreView.Visible = false;
                                monitorToolStripMenuItem_CloseView.Visible = false;
                                monitorToolStripMenuItem_CloseView.Enabled = false;
                                monitorToolStripMenuItem_ResetView.Visible = false;
                                monitorToolStripMenuItem_SaveView.Visible = false;
                                toolStripSeparatorBeforeViewItems.Visible = false;
                                monitorToolStripMenuItem_Restart.Visible = true;
                            }
                        }
                        else // Version 2.0
                        {
                            // Protocol below 2.5: border, audio and playback items are hidden and
                            // disabled; audioAvailable stays false, so its separator is hidden
                            // again below.
                            monitorToolStripMenuItem_BorderStyle.Visible = false;
                            monitorToolStripMenuItem_BorderStyle.Enabled = false;
                            monitorToolStripMenuItem_Audio.Visible = false;
                            monitorToolStripMenuItem_Audio.Enabled = false;
                            monitorToolStripMenuItem_Playback.Visible = false;
                            monitorToolStripMenuItem_Playback.Enabled = false;
                            toolStripSeparatorBeforeAudio.Visible = false;
                        }
                    } //monitor.Initialized
                    else
                    {
                        // Full Screen
                        if (tX_Display.AllowSwitchFullScreen)
                        {
                            // Not initialized, or not authorized: each available item is shown but
                            // disabled, and check marks are not updated.
                            monitorToolStripMenuItem_FullScreen.Visible = true;
                            monitorToolStripMenuItem_FullScreen.Enabled = false;
                            fullScreenAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_FullScreen.Visible = false;
                            monitorToolStripMenuItem_FullScreen.Enabled = false;
                        }

                        // Show Header
                        if (tX_Display.AllowShowHeader)
                        {
                            // Shown disabled so the user sees the option exists before the display
                            // is ready.
                            monitorToolStripMenuItem_ShowHeader.Visible = true;
                            monitorToolStripMenuItem_ShowHeader.Enabled = false;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowHeader.Visible = false;
                            monitorToolStripMenuItem_ShowHeader.Enabled = false;
                        }

                        // Show CameraName
                        if (tX_Display.AllowShowCameraName)
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visible = true;
                            monitorToolStripMenuItem_ShowCameraName.Enabled = false;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visible = false;
                            monitorToolStripMenuItem_ShowCameraName.Enabled = false;
                        }

                        // Show Framerate
                        if (tX_Display.AllowShowFramerate)
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visible = true;
                            monitorToolStripMenuItem_ShowFramerate.Enabled = false;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visible = false;
                            monitorToolStripMenuItem_ShowFramerate.Enabled = false;
                        }

                        // Show Indicator
                        if (tX_Display.AllowShowIndcator)
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visible = true;
                            monitorToolStripMenuItem_ShowIndicator.Enabled = false;
                            showHeaderAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visible = false;
                            monitorToolStripMenuItem_ShowIndicator.Enabled = false;
                        }

                        // Keep Aspect
                        if (tX_Display.AllowSwitchKeepAspect)
                        {
                            monitorToolStripMenuItem_KeepAspect.Visible = true;
                            monitorToolStripMenuItem_KeepAspect.Enabled = false;
                            keepAspectAvailable = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_KeepAspect.Visible = false;
                            monitorToolStripMenuItem_KeepAspect.Enabled = false;
                        }

                        // Feature since Protocol 2.5
                        if (tX_Display.ProtocolVersion >= 2.5f)
                        {
                            // Border Style
                            if (tX_Display.AllowSwitchBorder)
                            {
                                // Same protocol 2.5 split as above, with every item shown
                                // disabled.
                                monitorToolStripMenuItem_BorderStyle.Visible = true;
                                monitorToolStripMenuItem_BorderStyle.Enabled = false;
                                fullScreenAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_BorderStyle.Visible = false;
                                monitorToolStripMenuItem_BorderStyle.Enabled = false;
                            }

                            // Audio
                            if (tX_Display.AllowAudioOnOff)
                            {
                                monitorToolStripMenuItem_Audio.Visible = true;
                                monitorToolStripMenuItem_Audio.Enabled = false;
                                audioAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Audio.Visible = false;
                                monitorToolStripMenuItem_Audio.Enabled = false;
                            }

                            // Playback
                            if (tX_Display.PlaybackShiftDefault > 0)
                            {
                                // The playback text still shows the default seconds even though
                                // the item is disabled.
                                monitorToolStripMenuItem_Playback.Text = MapContentControlResources.MonitorPlayback + " " +
                                                                    tX_Display.PlaybackShiftDefault.ToString() + " sec.";
                                monitorToolStripMenuItem_Playback.Visible = true;
                                monitorToolStripMenuItem_Playback.Enabled = false;
                                audioAvailable = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Playback.Visible = false;
                                monitorToolStripMenuItem_Playback.Enabled = false;
                            }
                        }
                        else // Version 2.0
                        {
                            // Only visibility is set here; Enabled keeps its last value but does
                            // not matter for a hidden item.
                            monitorToolStripMenuItem_BorderStyle.Visible = false;
                            monitorToolStripMenuItem_Audio.Visible = false;
                            monitorToolStripMenuItem_Playback.Visible = false;
                        }

                        // SmartRC
                        if (tX_Display.IsSmartRC)
                        {
                            // SmartRC displays not yet ready show the view items disabled and hide
                            // the send-view item.
                            monitorToolStripMenuItem_SendEmptyView.Visible = false;
                            monitorToolStripMenuItem_SendEmptyView.Enabled = false;
                            toolStripSeperatorAfterSendView.Visible = true;
                            monitorToolStripMenuItem_ResetView.Visible = true;
                            monitorToolStripMenuItem_ResetView.Enabled = false;
                            monitorToolStripMenuItem_SaveView.Visible = true;
                            monitorToolStripMenuItem_SaveView.Enabled = false;
                            monitorToolStripMenuItem_RestoreView.Visible = true;
                            monitorToolStripMenuItem_RestoreView.Enabled = false;
                            monitorToolStripMenuItem_CloseView.Visible = true;
                            monitorToolStripMenuItem_CloseView.Enabled = false;
                            toolStripSeparatorBeforeViewItems.Visible = true;
                            toolStripSeparatorBeforeViewItems.Enabled = false;
                            monitorToolStripMenuItem_Restart.Visible = false;
                        }
                        else
                        {
                            // Non-SmartRC displays hide the view items and show Restart, whose
                            // enabled state this branch leaves unchanged.
                            monitorToolStripMenuItem_SendEmptyView.Visible = false;
                            monitorToolStripMenuItem_SendEmptyView.Enabled = false;
                            toolStripSeperatorAfterSendView.Visible = false;
                            monitorToolStripMenuItem_RestoreView.Visible = false;
                            monitorToolStripMenuItem_ResetView.Visible = false;
                            monitorToolStripMenuItem_SaveView.Visible = false;
                            toolStripSeparatorBeforeViewItems.Visible = false;
                            monitorToolStripMenuItem_CloseView.Visible = false;
                            monitorToolStripMenuItem_CloseView.Enabled = false;
                            monitorToolStripMenuItem_Restart.Visible = true;
                        }

                    }

                    // Show/Hide Separators
                    toolStripSeparatorBeforeFullScreen.Visible = fullScreenAvailable;
                    // A separator is shown only when at least one item of its group was made
                    // visible above.
                    toolStripSeparatorBeforeShowHeader.Visible = showHeaderAvailable;
                    toolStripSeparatorBeforeKeepAspect.Visible = keepAspectAvailable;
                    toolStripSeparatorBeforeAudio.Visible = audioAvailable;


                    // Converts the click from button space to form space and adds the shift: a
                    // click at 10, 20 on a button at 96, 0 opens the menu at 118, 32.
                    Point p = new Point(e.X + (sender as Button).Bounds.Left + _shift_X,
                                        e.Y + (sender as Button).Bounds.Top + _shift_Y);
                    // The menu is shown relative to this form, not to the button.
                    _monitorContextMenu.Show(this, p);
                    // Stops the hover delay so the preview does not open over the menu.
                    hoverTimer.Stop();
                }
            }
        }

        #region Context Menu EventHandler

        private void ToolTipPreviewForm_HotspotChangedEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sends a restart command to the selected display; nothing happens for other monitor
        /// types.
        /// </summary>
        private void monitorToolStripMenuItem_Restart_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_Restart();
            }
        }

        /// <summary>
        /// Sends a full-screen command; the display decides the new state, and the check mark is
        /// refreshed the next time the menu opens.
        /// </summary>
        private void monitorToolStripMenuItem_FullScreen_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_FullScreen();
            }
        }

        private void monitorToolStripMenuItem_KeepAspect_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_KeepAspect();
            }
        }

        private void monitorToolStripMenuItem_ShowHeader_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowHeader();
            }
        }

        private void monitorToolStripMenuItem_ShowIndicator_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowIndicator();
            }
        }

        private void monitorToolStripMenuItem_ShowFramerate_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowFramerate();
            }
        }

        private void monitorToolStripMenuItem_ShowCameraName_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowCameraName();
            }
        }

        /// <summary>
        /// Flips the check mark first and sends the new value, so the command carries the state the
        /// user just chose.
        /// </summary>
        private void monitorToolStripMenuItem_Audio_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;
                (monitor as X_Display).sendRpcCommand_GenericAudio((sender as ToolStripMenuItem).Checked);
            }
        }

        /// <summary>
        /// Flips the check mark, then sends Sizable when checked and None when unchecked.
        /// </summary>
        private void monitorToolStripMenuItem_BorderStyle_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;
                if ((sender as ToolStripMenuItem).Checked)
                {
                    (monitor as X_Display).sendRpcCommand_FormBorderStyle(FormBorderStyle.Sizable);
                }
                else
                {
                    (monitor as X_Display).sendRpcCommand_FormBorderStyle(FormBorderStyle.None);
                }
            }
        }

        /// <summary>
        /// Flips the check mark, then turns playback on with the display's default shift or off
        /// with -1.
        /// </summary>
        private void monitorToolStripMenuItem_Playback_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;
                if ((sender as ToolStripMenuItem).Checked)
                {
                    (monitor as X_Display).sendRpcCommand_PlaybackShift((monitor as X_Display).PlaybackShiftDefault);
                }
                else
                {
                    (monitor as X_Display).sendRpcCommand_PlaybackShift(-1);
                }
            }
        }

        /// <summary>
        /// An uninitialized display gets the initialization command; an initialized one is asked to
        /// reconnect its cameras.
        /// </summary>
        private void monitorToolStripMenuItem_Refresh_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                if (!(monitor as X_Display).Initialized)
                {
                    (monitor as X_Display).sendInitializationCommand();
                }
                else
                {
                    (monitor as X_Display).sendDisplayReconnectCamerasCommand();
                }
            }
        }

        /// <summary>
        /// The view commands are sent only to SmartRC displays, matching where the menu shows them.
        /// </summary>
        private void monitorToolStripMenuItem_ResetView_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                X_Display tX_Display = monitor as X_Display;
                if (tX_Display.IsSmartRC)
                {
                    (monitor as X_Display).sendResetActualViewCommand();
                }
            }
        }

        /// <summary>
        /// Saves the display's current view; only SmartRC displays are sent the command.
        /// </summary>
        private void monitorToolStripMenuItem_SaveView_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                X_Display tX_Display = monitor as X_Display;
                if (tX_Display.IsSmartRC)
                {
                    (monitor as X_Display).sendSaveActualViewCommand();
                }
            }
        }

        /// <summary>
        /// Asks a SmartRC display to go back to its previous view.
        /// </summary>
        private void monitorToolStripMenuItem_RestoreView_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                X_Display tX_Display = monitor as X_Display;
                if (tX_Display.IsSmartRC)
                {
                    (monitor as X_Display).sendRestoreViewCommand();
                }
            }
        }

        /// <summary>
        /// Asks a SmartRC display to close its current view.
        /// </summary>
        private void monitorToolStripMenuItem_CloseView_Click(object sender, EventArgs e)
        {
            Monitor monitor = _selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                X_Display tX_Display = monitor as X_Display;
                if (tX_Display.IsSmartRC)
                {
                    (monitor as X_Display).sendCloseViewCommand();
                }
            }
        }

        #endregion

        #endregion

        #region Custom Events

        /// <summary>
        /// Raised on every mouse-down on a monitor button, with the monitor as sender and empty
        /// event args.
        /// </summary>
        public event EventHandler CheckedChanged;

        #endregion

        #endregion

        #region For Dragable Form

        /// <summary>
        /// The enter and leave handlers of both panels only ever make the grab picture visible;
        /// none of them hides it.
        /// </summary>
        private void topPanel_MouseEnter(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.Visible = true;
            }
        }

        private void topPanel_MouseLeave(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.Visible = true;
            }
        }

        private void sidePanel_MouseEnter(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.Visible = true;
            }
        }

        private void sidePanel_MouseLeave(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.Visible = true;
            }
        }

        /// <summary>
        /// Shows the active pin image while the mouse is over the grab picture.
        /// </summary>
        private void headerPictureLeft_MouseEnter(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.Visible = true;
                this.headerPictureLeft.BackgroundImage = _positionImageActive;
            }
        }

        /// <summary>
        /// Restores the inactive image on leave but keeps the picture visible.
        /// </summary>
        private void headerPictureLeft_MouseLeave(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.BackgroundImage = _positionImageInactive;
                this.headerPictureLeft.Visible = true; // Fix for Side Panel not vanising MIP versions < v24.2 
            }
        }

        /// <summary>
        /// Shared by the grab picture and both panels; records the offset inside the pressed
        /// control and starts a drag only when relocation is allowed.
        /// </summary>
        private void headerPictureLeft_MouseDown(object sender, MouseEventArgs e)
        {
            if (AllowFormRelocation)
            {
                this.headerPictureLeft.BackgroundImage = _positionImageActive;
                // e.X and e.Y are relative to the control that was pressed, not to the form.
                _mouse_pos.X = e.X;
                _mouse_pos.Y = e.Y;
                _mouse_is_down = true;
            }
        }

        /// <summary>
        /// Moves the form so the grab point follows the cursor: grabbed at 5, 8 and cursor at
        /// screen 600, 400 moves the form to 595, 392.
        /// </summary>
        private void headerPictureLeft_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouse_is_down)
            {
                this.headerPictureLeft.BackgroundImage = _positionImageActive;
                Point newLocation = Control.MousePosition;
                newLocation.X -= _mouse_pos.X;
                newLocation.Y -= _mouse_pos.Y;
                this.Location = newLocation;
            }
        }

        /// <summary>
        /// Ends any drag and saves the new position unless in setup mode; saveLocation itself skips
        /// the save right after a pin double-click.
        /// </summary>
        private void headerPictureLeft_MouseUp(object sender, MouseEventArgs e)
        {
            _mouse_is_down = false;
            this.headerPictureLeft.BackgroundImage = _positionImageInactive;
            if (!_isInSetupMode)
            {
                this.saveLocation();
            }
        }

        /// <summary>
        /// Returns the saved position for this view item from the clientmapconfig XML, or -1, -1
        /// when there is no entry.
        /// </summary>
        public Point getSavedLocation()
        {
            string xmlLocationAsXmlString = Properties.Settings.Default.MonitorControlLocation;

            XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // An empty or malformed setting makes LoadXml throw, and the exception goes to the
            // caller.
            xmlDocument.LoadXml(xmlLocationAsXmlString);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("clientmapconfig");
            XmlNodeList xmlNodeList = xmlNode.SelectNodes("viewitemconfig");

            foreach (XmlNode viewNode in xmlNodeList)
            {
                // The first entry whose viewitemid matches wins.
                if (viewNode.Attributes["viewitemid"].InnerText.Equals(_viewItemId))
                {
                    // Coordinates are stored as integer text; non-numeric text makes int.Parse
                    // throw.
                    int x = int.Parse(viewNode.Attributes["mon_loc_x"].InnerText);
                    int y = int.Parse(viewNode.Attributes["mon_loc_y"].InnerText);
                    return new Point(x, y);
                }
            }
            return new Point(-1, -1);
        }

        /// <summary>
        /// Writes the form's current position into this view item's entry, creating the XML root or
        /// the entry when needed, and persists the settings.
        /// </summary>
        private void saveLocation()
        {
            // The field is tested, not AllowFormRelocation, so a move allowed only by playback
            // mode is not saved; the double-click flag is consumed by skipping once.
            if (!_isDoubleClickPerformed && _allowFormRelocation)
            {
                string xmlLocationAsXmlString = Properties.Settings.Default.MonitorControlLocation;
                XmlDocument xmlDocument = new System.Xml.XmlDocument();
                try
                {
                    // An empty or malformed setting is replaced by a new document holding only the
                    // root element.
                    xmlDocument.LoadXml(xmlLocationAsXmlString);
                }
                catch (Exception)
                {
                    XmlElement xmlElement = xmlDocument.CreateElement("clientmapconfig");
                    xmlDocument.AppendChild(xmlElement);
                }

                bool newViewItemConfig = false;
                XmlNode xmlNode = xmlDocument.SelectSingleNode("clientmapconfig");
                XmlNodeList xmlNodeList = xmlNode.SelectNodes("viewitemconfig");

                foreach (XmlNode viewNode in xmlNodeList)
                {
                    // Every matching entry is updated, so duplicate entries stay in sync.
                    if (viewNode.Attributes["viewitemid"].InnerText.Equals(_viewItemId))
                    {
                        viewNode.Attributes["mon_loc_x"].InnerText = Location.X.ToString();
                        viewNode.Attributes["mon_loc_y"].InnerText = Location.Y.ToString();
                        newViewItemConfig = true;
                    }
                }
                // No matching entry yet, so one is appended with the id and both coordinates.
                if (!newViewItemConfig)
                {
                    XmlElement xmlElement = xmlDocument.CreateElement("viewitemconfig");
                    xmlElement.SetAttribute("viewitemid", _viewItemId);
                    xmlElement.SetAttribute("mon_loc_x", Location.X.ToString());
                    xmlElement.SetAttribute("mon_loc_y", Location.Y.ToString());
                    xmlNode.AppendChild(xmlElement);
                }

                Properties.Settings.Default.MonitorControlLocation = xmlDocument.InnerXml;
                // Save writes the settings so the position survives a restart.
                Properties.Settings.Default.Save();
            }
            else
            {
                _isDoubleClickPerformed = false;
            }
        }

        /// <summary>
        /// Removes the first entry for this view item and writes the XML back, even when nothing
        /// was removed.
        /// </summary>
        public void deleteSavedLocation()
        {
            string xmlLocationAsXmlString = Properties.Settings.Default.MonitorControlLocation;

            XmlDocument xmlDocument = new System.Xml.XmlDocument();
            try
            {
                // A malformed setting is replaced by an empty root, which is then saved, so other
                // view items' entries are lost in that case.
                xmlDocument.LoadXml(xmlLocationAsXmlString);
            }
            catch (Exception)
            {
                XmlElement xmlElement = xmlDocument.CreateElement("clientmapconfig");
                xmlDocument.AppendChild(xmlElement);
            }

            bool wasParentNode = false;
            XmlNode xmlNode = xmlDocument.SelectSingleNode("clientmapconfig");
            XmlNodeList xmlNodeList = xmlNode.SelectNodes("viewitemconfig");

            XmlNode foundXmlNode = null;
            foreach (XmlNode viewNode in xmlNodeList)
            {
                if (viewNode.Attributes["viewitemid"].InnerText.Equals(_viewItemId))
                {
                    foundXmlNode = viewNode;
                    wasParentNode = true;
                    // Only the first match is removed; any duplicate entry stays.
                    break;
                }
            }
            if (wasParentNode)
            {
                xmlNode.RemoveChild(foundXmlNode);
            }

            Properties.Settings.Default.MonitorControlLocation = xmlDocument.InnerXml;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Wired to the pin, grab picture and both panels; deletes the saved position and lets the
        /// owner place the form again.
        /// </summary>
        private void pictureBoxPin_DoubleClick(object sender, EventArgs e)
        {
            if (AllowFormRelocation)
            {
                // A double-click fires before its second mouse-up, so setting this here makes that
                // mouse-up skip saving the old position.
                _isDoubleClickPerformed = true;

                deleteSavedLocation();
                resetLocation();
            }
        }

        // Fix for 'Alarm Manager' on Top of 'Map Content Control' Window
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr lpdwProcessId);
        /// <summary>
        /// Ties the input of two threads, which lets the window activation below take effect across
        /// them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);
        /// <summary>
        /// Returns the window currently in front, whose thread is attached below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Declared here but not called by this class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// Brings the process's main window to the front and then focuses this form's parent.
        /// </summary>
        private void selectWindowFirst()
        {
            try
            {
                // The main window handle is read as a WPF window; if it is not one, the cast gives
                // null and the failure is caught below.
                var mainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                var mainSource = System.Windows.Interop.HwndSource.FromHwnd(mainWindowHandle);
                var mainWindow = mainSource.RootVisual as System.Windows.Window;

                SetWindowToForegroundWithAttachThreadInput(mainWindow);

                // A top-level form usually has no Parent, so the focus call only runs when the
                // form is embedded.
                if (this.Parent != null)
                {
                    this.Parent.Focus();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attaches the foreground window's thread to the given window's thread, shows and
        /// activates the window, then detaches and toggles Topmost to raise it.
        /// </summary>
        private static void SetWindowToForegroundWithAttachThreadInput(System.Windows.Window window)
        {
            var helper = new System.Windows.Interop.WindowInteropHelper(window);

            // Thread of the window to bring forward.
            uint foregroundThreadId = GetWindowThreadProcessId(helper.Handle, IntPtr.Zero);

            IntPtr topWindow = GetForegroundWindow();
            // Thread that owns whichever window is in front right now.
            uint appThreadId = GetWindowThreadProcessId(topWindow, IntPtr.Zero);

            // Attach the thread that's in front with your thread.
            AttachThreadInput(appThreadId, foregroundThreadId, true);

            // Call the desired methods.
            window.Show();
            // Runs while the threads are attached, which is what lets the activation take effect.
            window.Activate();

            // Detach the attached thread.
            AttachThreadInput(appThreadId, foregroundThreadId, false);

            // Here's the dirty little trick: we temporarily TopMost-ify
            // your window, forcing it in front of all other windows.
            // It stays there until it receives a subsequent Activate call.
            window.Topmost = true;
            // Setting Topmost back at once leaves the window raised in z-order without keeping it
            // above other windows.
            window.Topmost = false;
        }

        /// <summary>
        /// Leaves the placement to the owner control; an owner of any other type makes the cast
        /// give null and the call throw.
        /// </summary>
        private void resetLocation()
        {
            (_ownerControl as ControlRoomViewItemUserControl).relocateMonitorControl();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Unsubscribes from state changes of the monitors in the last list before disposing the
        /// designer components and the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Remove Event Handler
            foreach (Monitor monitor in _monitorList)
            {
                // Monitors can outlive the form, so their state event must not keep calling into
                // it after disposal.
                monitor.MonitorStateChanged -= monitor_MonitorStateChangedEventHandler;
            }

            // Designer components such as the context menu are disposed only on an explicit
            // Dispose, not when called from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
