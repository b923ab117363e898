/*
 * Shows a movable window holding a grid of buttons, one per visible monitor, through which the
 * user sends cameras and views to those monitors by drag and drop and controls remote displays
 * from a right-click menu. updateMonitorTable builds the grid from a monitor list and ties each
 * button to its Monitor through the button's Tag. Resting the pointer on a button opens that
 * monitor's detail control in a cached Popup; leaving the button or the popup starts a per-control
 * hide timer, and the popup closes only if the pointer is no longer over either of them. Drops on
 * a button or on an open detail control look the dropped id up in the VideoOS.Platform
 * configuration, then either send commands to an X_Display or show a view on a local monitor. All
 * menu handlers act on selectedMonitor, which the mouse-down on a button sets before the menu
 * opens, and dragging the top panel moves the window, whose position is stored per viewItemId as
 * XML in the application settings.
 */
using BellaLix.MIPPlugin.SmartDisplayControl.Display;
using BellaLix.MIPPlugin.SmartDisplayControl.Display.UI;
using BellaLix.MIPPlugin.SmartDisplayControl.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using DragEventArgs = System.Windows.DragEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using WFormBorderStyle = System.Windows.Forms.FormBorderStyle;
using DataFormats = System.Windows.DataFormats;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    public partial class MonitorControlWindow : Window
    {
        #region __private_atributes

        /// <summary>
        /// Monitor of the last button pressed with any mouse button. Btn_MouseDown sets it before
        /// it opens the context menu, and every menu click handler reads it instead of looking at
        /// its sender, so the menu always acts on the monitor that was right-clicked most recently.
        /// </summary>
        private Monitor selectedMonitor;

        private bool isInSetupMode;


        /// <summary>
        /// Drag-handle icon shown on the top panel while the window is being moved;
        /// positionImageInactive is shown while the pointer rests on the panel and again after the
        /// button is released.
        /// </summary>
        private System.Drawing.Image positionImageActive;

        private System.Drawing.Image positionImageInactive;

        private bool isAlwaysShown;


        /// <summary>
        /// Context menu taken from the window's resources and filled in updateViewLayoutComboMenu.
        /// The menu item and separator fields below are created there once and are only shown,
        /// hidden, enabled or checked per monitor in Btn_MouseDown.
        /// </summary>
        private ContextMenu _monitorContextMenu;

        private MenuItem monitorToolStripMenuItem_SendEmptyView;

        private MenuItem monitorToolStripMenuItem_RestoreView;

        private MenuItem monitorToolStripMenuItem_SaveView;

        private MenuItem monitorToolStripMenuItem_ResetView;

        private MenuItem monitorToolStripMenuItem_CloseView;

        private MenuItem monitorToolStripMenuItem_Refresh;

        private MenuItem monitorToolStripMenuItem_Restart;

        private MenuItem monitorToolStripMenuItem_FullScreen;

        private MenuItem monitorToolStripMenuItem_BorderStyle;

        private MenuItem monitorToolStripMenuItem_KeepAspect;

        private MenuItem monitorToolStripMenuItem_Audio;

        private MenuItem monitorToolStripMenuItem_Playback;

        private MenuItem monitorToolStripMenuItem_ShowHeader;

        private MenuItem monitorToolStripMenuItem_ShowCameraName;

        private MenuItem monitorToolStripMenuItem_ShowIndicator;

        private MenuItem monitorToolStripMenuItem_ShowFramerate;

        private Separator toolStripSeparatorBeforeFullScreen;


        private Separator toolStripSeparatorBeforeShowHeader;

        private Separator toolStripSeparatorBeforeKeepAspect;

        private Separator toolStripSeparatorBeforeAudio;

        private Separator toolStripSeperatorAfterSendView;

        private Separator toolStripSeparatorBeforeViewItems;

        /// <summary>
        /// Temporary view group created on the first camera drop onto a local monitor. It is
        /// created again, and groupItem is cleared with it, when ClientControl no longer lists a
        /// view group with its name.
        /// </summary>
        private ConfigItem tempGroupItem = null;

        /// <summary>
        /// Folder inside tempGroupItem that holds the generated per-monitor views; null until the
        /// first camera drop on a local monitor, and reset to null whenever tempGroupItem is
        /// recreated.
        /// </summary>
        private ConfigItem groupItem = null;


        /// <summary>
        /// _TotalRows and _TotalColumns hold the largest row and column index over all monitors,
        /// not counts: monitors in columns 0, 1 and 2 give _TotalColumns 2, and a single monitor at
        /// (0,0) leaves both at 0.
        /// </summary>
        private int _TotalRows;

        private int _TotalColumns;

        /// <summary>
        /// Raised on every mouse-down on a monitor button, with the button's Monitor as sender and
        /// an empty EventArgs, before any right-click menu handling.
        /// </summary>
        public event EventHandler CheckedChanged;


        /// <summary>
        /// Static handle on the most recently constructed window; each constructor overwrites it,
        /// so when several windows exist only the last one is reachable through GetCurrentInstance.
        /// </summary>
        private static MonitorControlWindow ControlInstance;

        /// <summary>
        /// Cursor position relative to this window at the moment the top panel was pressed; the
        /// move timer subtracts it from the cursor position so the grabbed point stays under the
        /// cursor while dragging.
        /// </summary>
        private Point mouse_pos;

        private bool mouse_is_down;

        /// <summary>
        /// Follow timer with a 10 ms interval, created on the first press on the top panel and
        /// reused for every later drag; it moves the window only while mouse_is_down is true.
        /// </summary>
        private DispatcherTimer _MouseMoveTimer;

        /// <summary>
        /// Re-entry guard for the follow timer tick, set while Left and Top are being written.
        /// </summary>
        private bool isMoving;

        /// <summary>
        /// Set by a double-click on the top panel so that the mouse-up belonging to that
        /// double-click does not store a position; saveLocation clears it again on that call.
        /// </summary>
        private bool isDoubleClickPerformed;

        #endregion


        #region __public_atributes

        public bool IsAlwaysShown
        {
            get { return isAlwaysShown; }
            set { isAlwaysShown = value; }
        }

        /// <summary>
        /// Read only while buttons are created in updateMonitorTable, so setting it changes the
        /// enabled state of Smart_X_Display buttons only after the next rebuild of the table.
        /// </summary>
        public bool IsXDisplayLicenseActivated
        {
            get { return isXDisplayLicenseActivated; }
            set { isXDisplayLicenseActivated = value; }
        }

        /// <summary>
        /// True when relocation was allowed at construction or when the environment runs in
        /// ClientSetup mode. saveLocation checks the allowFormRelocation field directly, so
        /// ClientSetup mode alone does not make it store positions.
        /// </summary>
        public bool AllowFormRelocation
        {
            get
            {
                return this.allowFormRelocation ||
                       (EnvironmentManager.Instance.Mode == Mode.ClientSetup);
            }
        }

        /// <summary>
        /// Returns the static instance, which is null until a window has been constructed.
        /// </summary>
        public static MonitorControlWindow GetCurrentInstance
        {
            get
            {
                if (ControlInstance == null)
                    return null;

                return ControlInstance;
            }
        }

        #endregion

        /// <summary>
        /// Stores the options, loads the drag-handle images, then builds the controls.
        /// InitializeComponent must run before the top-panel image, the panel backgrounds and the
        /// context-menu resource are used, because all three come from the XAML part of the window.
        /// </summary>
        public MonitorControlWindow(bool isInSetupMode, bool hideUnauthorizedMonitors, bool allowFormRelocation,
            string viewItemId)
        {
            this.viewItemId = viewItemId;
            this.isInSetupMode = isInSetupMode;
            this.hideUnauthorizedMonitors = hideUnauthorizedMonitors;
            this.allowFormRelocation = allowFormRelocation;
            // Both drag-handle images are loaded once from the assembly resources here and
            // converted to WPF image sources each time they are shown.
            positionImageActive = Properties.Resources.position_active;
            positionImageInactive = Properties.Resources.position_inactive;

            InitializeComponent();
            _ImageTopPanel.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                .CreateImageSourceFromImage(positionImageInactive);
            _ImageTopPanel.Visibility = System.Windows.Visibility.Hidden;

            // Alpha 1 out of 255 keeps the side panels practically invisible. A painted brush,
            // unlike a null background, makes WPF hit-test the panels' empty area, so they still
            // receive the mouse events the drag-to-move handlers use.
            System.Windows.Media.Color newCol = System.Windows.Media.Color.FromArgb(1, 0, 0, 0);
            _TopPanel.Background = new SolidColorBrush(newCol);
            _LeftPanel.Background = new SolidColorBrush(newCol);

            // Builds the context menu and assigns every menu item and separator field;
            // Btn_MouseDown uses those fields without null checks.
            updateViewLayoutComboMenu();
            // Set as the last step, so GetCurrentInstance only hands out a window whose
            // constructor has run to the end.
            ControlInstance = this;
        }

        /// <summary>
        /// One hover timer per button, found by a linear search over the values; entries are added
        /// on the first enter or move over a button and stay for the window's lifetime.
        /// </summary>
        private Dictionary<DispatcherTimer, CustomButton> hoverControlTimerDictionary =
            new Dictionary<DispatcherTimer, CustomButton>();

        /// <summary>
        /// One hide timer per detail control. The presence of an entry also changes
        /// showMonitorDetailsControl: after a control's first leave, a hover tick opens it only
        /// while the pointer is still over the button or the popup.
        /// </summary>
        private Dictionary<DispatcherTimer, MonitorDetailControl> leftControlTimerDictionary =
            new Dictionary<DispatcherTimer, MonitorDetailControl>();

        /// <summary>
        /// Popups cached per detail control, shared by GetAllMonitorControlObjects and
        /// showMonitorDetailsControl, so each detail control is hosted by one Popup however often
        /// it is shown.
        /// </summary>
        private System.Collections.Generic.Dictionary<MonitorDetailControl, Popup> popupDictionary =
            new System.Collections.Generic.Dictionary<MonitorDetailControl, Popup>();

        /// <summary>
        /// Delay in milliseconds the pointer must rest on a button before its detail popup opens.
        /// </summary>
        private int hoverWait = 500;


        private int shift_X = 12;
        private int shift_Y = 12;


        /// <summary>
        /// Replaced on every updateMonitorTable call; monitor_MonitorStateChanged also reads it to
        /// hide or reshow buttons.
        /// </summary>
        private bool hideUnauthorizedMonitors = true;

        /// <summary>
        /// Set only by the constructor; saveLocation stores nothing while it is false.
        /// </summary>
        private bool allowFormRelocation = true;


        /// <summary>
        /// Private copy of the monitors last passed to updateMonitorTable; its order decides the
        /// order of GetAllMonitorControlObjects' result.
        /// </summary>
        private List<Monitor> monitorList = new List<Monitor>();

        /// <summary>
        /// Scales every cell: with 1.5 a button and a filler rectangle measure 120 by 97.5 units.
        /// </summary>
        private float sizeFactor = 1.0f;

        private int cellSizeHeight = 60;

        /// <summary>
        /// Holds only the monitors that got a button; monitors skipped as invisible or unauthorized
        /// have no entry, so hideMonitorDetailsControl must only receive detail controls of
        /// monitors listed here, or its lookup throws KeyNotFoundException.
        /// </summary>
        private System.Collections.Generic.Dictionary<Monitor, CustomButton> monitorButtonDictionary =
            new System.Collections.Generic.Dictionary<Monitor, CustomButton>();

        private VisualDetailStyle _VisualStyle = VisualDetailStyle.popup;

        /// <summary>
        /// Starts as true, so Smart_X_Display buttons are enabled until the property is set to
        /// false before a rebuild.
        /// </summary>
        private bool isXDisplayLicenseActivated = true;

        /// <summary>
        /// Key under which this window's position is stored in the settings XML; the constructor
        /// replaces the empty default with its argument.
        /// </summary>
        private string viewItemId = "";


        /// <summary>
        /// Rebuilds the grid from MonitorList: removes the old buttons, sizes the grid from the
        /// largest row and column index, adds one button per shown monitor at its cell, fills each
        /// empty cell inside that range with a transparent rectangle, and starts a one-shot timer
        /// that sets the window's owner. sizeFact scales the cells, and hideUnauthorized decides
        /// whether monitors reporting IsNotAuthorized get a button.
        /// </summary>
        public void updateMonitorTable(System.Collections.Generic.List<Monitor> MonitorList, Monitor selectedMonitor,
            float sizeFact, bool hideUnauthorized)
        {
            this.hideUnauthorizedMonitors = hideUnauthorized;
            this.sizeFactor = sizeFact;
            // Both lookups are rebuilt from scratch, so a monitor no longer in the list also loses
            // its button entry.
            monitorList.Clear();
            monitorButtonDictionary.Clear();
            // A copy, so the Clear above on the next call never empties the caller's list (the
            // background plug-in passes the configuration's own list each time).
            monitorList = new List<Monitor>(MonitorList);

            // Removes the buttons and filler rectangles of the previous build before the new ones
            // are added.
            tableGrid.Children.RemoveRange(0, tableGrid.Children.Count);

            _TotalColumns = 0;
            _TotalRows = 0;
            foreach (Monitor monitor in this.monitorList)
            {
                // All monitors count here, including invisible and unauthorized ones, so their
                // cells still shape the grid and remain as gaps when they get no button; with an
                // empty list both maxima stay 0.
                if (monitor.MonitorIndexColumn > _TotalColumns)
                    _TotalColumns = monitor.MonitorIndexColumn;
                if (monitor.MonitorIndexRow > _TotalRows)
                    _TotalRows = monitor.MonitorIndexRow;
            }

            // Definitions run from 0 to the largest index plus one, one more than any monitor
            // uses: monitors up to column 2 give four Auto-sized columns, the last of which stays
            // empty.
            for (int i = 0; i <= _TotalColumns + 1; i++)
            {
                System.Windows.Controls.ColumnDefinition gridCol1 = new System.Windows.Controls.ColumnDefinition();
                gridCol1.Width = GridLength.Auto;
                tableGrid.ColumnDefinitions.Add(gridCol1);
            }

            for (int i = 0; i <= _TotalRows + 1; i++)
            {
                System.Windows.Controls.RowDefinition gridRow1 = new System.Windows.Controls.RowDefinition();
                gridRow1.Height = GridLength.Auto;
                tableGrid.RowDefinitions.Add(gridRow1);
            }

            foreach (Monitor monitor in this.monitorList)
            {
                // A monitor is hidden only when hiding is on and it reports IsNotAuthorized; with
                // hiding off every monitor marked MonitorVisible gets a button.
                bool hideMon = hideUnauthorizedMonitors;
                if (hideUnauthorizedMonitors)
                    hideMon = monitor.IsNotAuthorized;
                else
                    hideMon = false;

                // Only shown monitors are subscribed to state and camera changes, so a monitor
                // skipped here cannot later become visible through monitor_MonitorStateChanged;
                // that needs another rebuild.
                if (monitor.MonitorVisible && !hideMon)
                {
                    monitor.MonitorStateChanged += Monitor_MonitorStateChanged;
                    monitor.DisplayedCamerasChange += Monitor_DisplayedCamerasChange;


                    // The button's Tag carries its Monitor; every button handler below reads the
                    // monitor back from it.
                    CustomButton btn = new CustomButton();
                    btn.Tag = monitor;
                    monitorButtonDictionary.Add(monitor, btn);
                    // Base cell of 80 by 65 units times sizeFactor; the filler rectangles below
                    // use the same size, so empty cells keep the grid's shape.
                    btn.Width = 80 * sizeFactor;
                    btn.Height = 65 * sizeFactor;
                    btn.Margin = new Thickness(1, 1, 1, 1);
                    btn.MonitorName.Text = monitor.Name;
                    btn.DoAdaptTextSize();
                    btn.MonitorImage.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                        .CreateImageSourceFromImage(monitor.TypeImage);
                    // Mouse handlers drive the hover popup and the context menu; the drag handlers
                    // accept drops of views and cameras on the button.
                    btn.MouseEnter += Btn_MouseEnter;
                    btn.MouseMove += Btn_MouseMove;
                    btn.MouseDown += Btn_MouseDown;
                    btn.MouseLeave += Btn_MouseLeave;
                    btn.AllowDrop = true;
                    btn.DragEnter += Btn_DragEnter;
                    btn.Drop += Btn_Drop;
                    btn.DragLeave += Btn_DragLeave;
                    btn.VerticalAlignment = VerticalAlignment.Top;
                    btn.IsHitTestVisible = true;
                    // The cast truncates: a height of 65 times 1.5, which is 97.5, stores 97.
                    cellSizeHeight = (int) btn.Height;

                    // Smart_X_Display monitors are disabled while the X display license flag is
                    // false; every other monitor, and every monitor while the flag is true, is
                    // enabled.
                    if (!isXDisplayLicenseActivated && monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        btn.IsEnabled = false;
                    else
                        btn.IsEnabled = true;

                    btn.MonitorName.Foreground = Brushes.Black;
                    btn.Background.Background = Brushes.White;


                    Grid.SetColumn(btn, monitor.MonitorIndexColumn);
                    Grid.SetRow(btn, monitor.MonitorIndexRow);
                    tableGrid.Children.Add(btn);
                }
            }

            // Puts a transparent, non-hit-testable rectangle of button size into every cell from
            // (0,0) to the largest row and column that has no child yet, so a missing monitor
            // leaves a gap instead of collapsing its Auto-sized row or column. Example: monitors
            // at (0,0) and (1,2) give rows 0 to 1 and columns 0 to 2, and four of those six cells
            // receive a rectangle.
            for (int i = 0; i <= _TotalRows; i++)
            {
                for (int ii = 0; ii <= _TotalColumns; ii++)
                {
                    if (!tableGrid.Children.Cast<UIElement>()
                        .Any(e => Grid.GetRow(e) == i && Grid.GetColumn(e) == ii))
                    {
                        Rectangle uelement = new Rectangle();
                        uelement.Width = 80 * sizeFactor;
                        uelement.Height = 65 * sizeFactor;
                        uelement.Fill = Brushes.Transparent;
                        uelement.IsHitTestVisible = false;
                        Grid.SetRow(uelement, i);
                        Grid.SetColumn(uelement, ii);
                        tableGrid.Children.Add(uelement);
                    }
                }
            }

            // Each call starts its own five-second timer; StartupTimer_Tick stops it on its first
            // tick and sets the window's owner.
            DispatcherTimer startupTimer = new DispatcherTimer();
            startupTimer.Interval = new TimeSpan(0, 0, 0, 0, 5000);
            startupTimer.Tick += StartupTimer_Tick;
            startupTimer.Start();
        }

        /// <summary>
        /// Returns, for each monitor in monitorList in order, its detail control followed by its
        /// Popup, creating and caching a transparency-capable Popup when none exists yet. Monitors
        /// without a button are included too; with two monitors the result is control1, popup1,
        /// control2, popup2.
        /// </summary>
        public System.Collections.Generic.List<object> GetAllMonitorControlObjects()
        {
            System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
            foreach (Monitor monitor in this.monitorList)
            {
                list.Add(monitor.MonitorDetailControl);
                Popup _Popup = null;
                if (popupDictionary.ContainsKey(monitor.MonitorDetailControl))
                {
                    _Popup = popupDictionary[monitor.MonitorDetailControl];
                }
                else
                {
                    _Popup = new Popup();
                    _Popup.Child = monitor.MonitorDetailControl;
                    _Popup.AllowsTransparency = true;
                    popupDictionary.Add(monitor.MonitorDetailControl, _Popup);
                }

                list.Add(_Popup);
            }

            return list;
        }

        /// <summary>
        /// Stopping the timer first makes it fire only once, so the owner is set a single time per
        /// timer.
        /// </summary>
        private void StartupTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dt = (sender as DispatcherTimer);
            dt.Stop();
            WindowOwnerHelper.SetOwnerMainWindow(this);
        }

        /// <summary>
        /// Fires hoverWait ms after the pointer stopped moving on a button and stops itself; it is
        /// started again only by Btn_MouseEnter, or by Btn_MouseMove while it is still running.
        /// </summary>
        private void HoverTimer_Tick(object sender, EventArgs e)
        {
            var timer = sender as System.Windows.Threading.DispatcherTimer;
            timer.Stop();
            CustomButton btn = null;

            if (hoverControlTimerDictionary.ContainsKey(timer))
            {
                btn = hoverControlTimerDictionary[timer];
                showMonitorDetailsControl(btn, false);
            }
        }

        /// <summary>
        /// Opens the monitor's detail control in its Popup next to customButton, refreshes its
        /// preview and starts it. Without forceShow it opens only when the control has never had a
        /// hide timer or the pointer is over the control or its button; Btn_DragEnter passes true
        /// to open it during a drag regardless.
        /// </summary>
        private void showMonitorDetailsControl(CustomButton customButton, bool forceShow)
        {
            // The popup always shows the Monitor's own MonitorDetailControl, taken from the
            // button's Tag.
            MonitorDetailControl hoveringDetailControl = (customButton.Tag as Monitor).MonitorDetailControl;
            if ((!leftControlTimerDictionary.ContainsValue(hoveringDetailControl) ||
                 hoveringDetailControl.IsMouseOver ||
                 customButton.IsMouseOver) ||
                forceShow)
            {
                // Removing each handler before adding it leaves exactly one subscription of each,
                // however often the popup is opened; hideMonitorDetailsControl removes them again
                // when it closes the popup.
                hoveringDetailControl.MouseLeave -= MonitorDetailControl_MouseLeave;
                hoveringDetailControl.DragEnter -= HoveringDetailControl_DragEnter;
                hoveringDetailControl.DragLeave -= HoveringDetailControl_DragLeave;
                hoveringDetailControl.Drop -= HoveringDetailControl_Drop;

                hoveringDetailControl.MouseLeave += MonitorDetailControl_MouseLeave;
                hoveringDetailControl.DragEnter += HoveringDetailControl_DragEnter;
                hoveringDetailControl.DragLeave += HoveringDetailControl_DragLeave;
                hoveringDetailControl.Drop += HoveringDetailControl_Drop;


                // The preview is refreshed on every call, also when the popup is already open.
                hoveringDetailControl.updatePreview();

                try
                {
                    Popup _Popup = null;
                    // Reuses the cached Popup, putting the control back as its Child if the Child
                    // was replaced, or creates and caches one on first use.
                    if (this.popupDictionary.TryGetValue(hoveringDetailControl, out _Popup))
                    {
                        if (_Popup.Child != hoveringDetailControl)
                        {
                            _Popup.Child = hoveringDetailControl;
                        }
                    }
                    else
                    {
                        _Popup = new Popup() {Child = hoveringDetailControl, AllowsTransparency = true};
                        this.popupDictionary.Add(hoveringDetailControl, _Popup);
                    }

                    // Placement is computed only while the popup is closed, so an already open
                    // popup is not moved by later hover ticks.
                    if (!_Popup.IsOpen)
                    {
                        this.SetIdealPlacementFor(_Popup, customButton, hoveringDetailControl);
                        _Popup.IsOpen = true;
                    }
                }
                catch (System.Exception ex)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }


                // Start pairs with the Stop in hideMonitorDetailsControl.
                hoveringDetailControl.Start();
            }
        }

        /// <summary>
        /// Chooses the side of the button on which the popup opens. With two or more columns a
        /// monitor in the first row opens above, in the last row below, then one in the first
        /// column to the left, in the last column to the right, and any inner cell above. Row tests
        /// come first, so a top-left corner monitor opens above and a grid with one row always
        /// opens above; a grid with one column always opens to the right. Null arguments leave the
        /// popup untouched.
        /// </summary>
        private void SetIdealPlacementFor(Popup popup, CustomButton customButton,
            MonitorDetailControl hoveringDetailControl)
        {
            if (popup != null && customButton != null && hoveringDetailControl != null)
            {
                popup.PlacementTarget = customButton;
                if (_TotalColumns >= 1)
                {
                    if (hoveringDetailControl.Monitor.MonitorIndexRow == 0)
                    {
                        // The horizontal offset centres the popup over the button: a 320-wide
                        // control over an 80-wide button gives -(320 - 80) / 2 = -120. The
                        // vertical offset of -2 leaves a small gap.
                        double offset = -((hoveringDetailControl.Width - customButton.Width) / 2);
                        ConfigurePopup(popup, PopupAnimation.Slide, PlacementMode.Top, HorizontalAlignment.Center,
                            VerticalAlignment.Top, offset, -2);
                    }
                    else if (hoveringDetailControl.Monitor.MonitorIndexRow == _TotalRows)
                    {
                        // Same centring; PlacementMode.Bottom puts the popup under the button
                        // instead of above it.
                        double offset = -((hoveringDetailControl.Width - customButton.Width) / 2);
                        ConfigurePopup(popup, PopupAnimation.Slide, PlacementMode.Bottom, HorizontalAlignment.Center,
                            VerticalAlignment.Top, offset, -2);
                    }
                    else if (hoveringDetailControl.Monitor.MonitorIndexColumn == 0)
                    {
                        // For placement at the side the vertical offset centres instead: a
                        // 200-high control beside a 65-high button gives -(200 - 65) / 2 = -67.5,
                        // with a horizontal gap of 2 units away from the button.
                        double offset = -((hoveringDetailControl.Height - customButton.Height) / 2);
                        ConfigurePopup(popup, PopupAnimation.Scroll, PlacementMode.Left, HorizontalAlignment.Left,
                            VerticalAlignment.Center, -2, offset);
                    }
                    else if (hoveringDetailControl.Monitor.MonitorIndexColumn == _TotalColumns)
                    {
                        double offset = -((hoveringDetailControl.Height - customButton.Height) / 2);
                        ConfigurePopup(popup, PopupAnimation.Scroll, PlacementMode.Right, HorizontalAlignment.Left,
                            VerticalAlignment.Center, 2, offset);
                    }
                    else
                    {
                        double offset = -((hoveringDetailControl.Width - customButton.Width) / 2);
                        ConfigurePopup(popup, PopupAnimation.Slide, PlacementMode.Top, HorizontalAlignment.Center,
                            VerticalAlignment.Top, offset, -2);
                    }
                }
                else
                {
                    // One-column grids place every popup to the right of its button, centred
                    // vertically in the same way.
                    double offset = -((hoveringDetailControl.Height - customButton.Height) / 2);
                    ConfigurePopup(popup, PopupAnimation.Scroll, PlacementMode.Right, HorizontalAlignment.Left,
                        VerticalAlignment.Center, 2, offset);
                }
            }
        }

        /// <summary>
        /// Writes each placement setting only when it differs from the popup's current value, so a
        /// call that repeats the current placement assigns nothing.
        /// </summary>
        private void ConfigurePopup(Popup popup, PopupAnimation animation, PlacementMode placement,
            HorizontalAlignment hAlignment, VerticalAlignment vAlignment, double hOffset, double vOffset)
        {
            if (popup.PopupAnimation != animation)
                popup.PopupAnimation = animation;
            if (popup.Placement != placement)
                popup.Placement = placement;
            if (popup.HorizontalAlignment != hAlignment)
                popup.HorizontalAlignment = hAlignment;
            if (popup.VerticalAlignment != vAlignment)
                popup.VerticalAlignment = vAlignment;
            if (popup.HorizontalOffset != hOffset)
                popup.HorizontalOffset = hOffset;
            if (popup.VerticalOffset != vOffset)
                popup.VerticalOffset = vOffset;
        }

        /// <summary>
        /// Closes the control's popup and stops the control, but only when neither the control nor
        /// its button is under the pointer and no drag is over the control; otherwise the popup
        /// stays open until the next leave starts the hide timer again.
        /// </summary>
        private void hideMonitorDetailsControl(MonitorDetailControl leavedDetailControl)
        {
            CustomButton monitorButton = monitorButtonDictionary[leavedDetailControl.Monitor];

            if (!leavedDetailControl.IsMouseOver && !monitorButton.IsMouseOver &&
                !leavedDetailControl.IsMouseDragOver)
            {
                // These removals undo the subscriptions made in showMonitorDetailsControl, which
                // adds them again on the next opening.
                leavedDetailControl.MouseLeave -= MonitorDetailControl_MouseLeave;
                leavedDetailControl.DragEnter -= HoveringDetailControl_DragEnter;
                leavedDetailControl.DragLeave -= HoveringDetailControl_DragLeave;
                leavedDetailControl.Drop -= HoveringDetailControl_Drop;


                // Stop pairs with the Start in showMonitorDetailsControl.
                leavedDetailControl.Stop();
                var custombtn = monitorButtonDictionary[leavedDetailControl.Monitor];
                Popup _Popup = null;
                if (popupDictionary.TryGetValue(leavedDetailControl, out _Popup))
                {
                    _Popup.IsOpen = false;
                }
            }
        }

        private void MonitorDetailControl_MouseLeave(object sender, MouseEventArgs e)
        {
            HoveringDetailControl_Leave(sender as MonitorDetailControl);
        }

        /// <summary>
        /// Starts the hide timer of detailControl, creating it on the first leave. Leaving the
        /// button, leaving the popup and dragging out of the popup all end here, so moving from the
        /// button onto the popup restarts one shared timer per control instead of adding timers.
        /// </summary>
        private void HoveringDetailControl_Leave(MonitorDetailControl detailControl)
        {
            DispatcherTimer leftPreviewTimer = null;

            lock (leftControlTimerDictionary)
            {
                // First leave of this control: a 500 ms timer is created and registered under it.
                if (!leftControlTimerDictionary.ContainsValue(detailControl))
                {
                    // create a new hide timer for this control
                    leftPreviewTimer = new DispatcherTimer();
                    leftPreviewTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    leftPreviewTimer.Tick += LeftPreviewTimer_Tick;


                    leftControlTimerDictionary.Add(leftPreviewTimer, detailControl);
                }
                else
                {
                    // reuse the existing hide timer of this control
                    foreach (KeyValuePair<DispatcherTimer, MonitorDetailControl> kvp in leftControlTimerDictionary)
                    {
                        if (kvp.Value == detailControl)
                        {
                            leftPreviewTimer = kvp.Key;
                            leftPreviewTimer.Stop();

                            // ExtendTimer grants one longer delay: this leave waits 3000 ms and
                            // clears the flag, so the leave after it is back to 500 ms.
                            if (detailControl.ExtendTimer)
                            {
                                leftPreviewTimer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
                                detailControl.ExtendTimer = false;
                            }
                            else
                            {
                                leftPreviewTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                            }

                            break;
                        }
                    }
                }
            }

            // leftPreviewTimer is non-null here, since one branch creates the timer and the other
            // finds the entry whose presence ContainsValue confirmed.
            leftPreviewTimer.Start();
        }

        /// <summary>
        /// Stops itself and asks hideMonitorDetailsControl to close the control's popup; that
        /// method checks the pointer again, so a popup the pointer came back to stays open.
        /// </summary>
        private void LeftPreviewTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer leftPreviewTimer = sender as DispatcherTimer;
            leftPreviewTimer.Stop();
            MonitorDetailControl leftControl = null;

            lock (leftControlTimerDictionary)
            {
                if (leftControlTimerDictionary.ContainsKey(leftPreviewTimer))
                {
                    leftControl = leftControlTimerDictionary[leftPreviewTimer];
                    if (leftControl != null)
                        hideMonitorDetailsControl(leftControl);
                }
            }
        }

        #region DragAndDrop

        /// <summary>
        /// Clears the drag flag before the leave handling, because hideMonitorDetailsControl keeps
        /// the popup open while IsMouseDragOver is true.
        /// </summary>
        private void HoveringDetailControl_DragLeave(object sender, DragEventArgs e)
        {
            (sender as MonitorDetailControl).IsMouseDragOver = false;
            HoveringDetailControl_Leave(sender as MonitorDetailControl);
        }

        /// <summary>
        /// Marks a drag over the popup, which keeps hide timer ticks from closing it until the drag
        /// leaves or drops.
        /// </summary>
        private void HoveringDetailControl_DragEnter(object sender, DragEventArgs e)
        {
            (sender as MonitorDetailControl).IsMouseDragOver = true;
            e.Effects = DragDropEffects.All;
        }

        /// <summary>
        /// Handles a drop onto an open detail control. Nothing happens for the monitor type
        /// excluded by the first test. A dropped view goes to the monitor as a whole, while a
        /// dropped camera goes to the screen position inside the monitor's layout under the drop
        /// point, for Smart_X_Display monitors only. Any exception in the data handling, such as
        /// text that is not a Guid, ends the drop without effect.
        /// </summary>
        private void HoveringDetailControl_Drop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            Owner.Activate();
            MonitorDetailControl detailControl = (sender as MonitorDetailControl);
            detailControl.IsMouseDragOver = false;

            if (detailControl.Monitor.Type != Monitor.DisplayType.MilestoneMatrix)
            {
                // The drop point is scaled by MouseUtilities and mapped to a screen index inside
                // the detail control's layout; an index of -1 is treated below like one past the
                // displayed cameras.
                Point val = e.GetPosition(detailControl);
                int idx = detailControl.getScreenIndexOfPointInLayout(MouseUtilities.GetScaledPoint(val));

                string[] formats = e.Data.GetFormats();
                try
                {
                    // Data carrying a Guid is taken as a view id and looked up as a View item.
                    if (e.Data.GetDataPresent(typeof(Guid)))
                    {
                        // view
                        Guid id = (Guid) e.Data.GetData(typeof(Guid));
                        Item i = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.View);
                        // An X display gets the view as a command; a local primary or secondary
                        // monitor shows it directly and has its CurrentDisplayedCameras rebuilt
                        // from the view's children.
                        if (detailControl.Monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            (detailControl.Monitor as X_Display).sendActivateLiveViewCommand(i,
                                "Multi Camera live view", string.Empty);
                        }
                        else if (
                            detailControl.Monitor.Type ==
                            Monitor.DisplayType.PrimaryOrSecondary ||
                            detailControl.Monitor.Type == Monitor.DisplayType.Secondary)
                        {
                            VideoOS.Platform.Client.ViewAndLayoutItem vl = (i as VideoOS.Platform.Client.ViewAndLayoutItem);
                            detailControl.Monitor.ShowView(vl);
                            System.Collections.Generic.List<object> displayedCameras = new System.Collections.Generic.List<object>();
                            // One entry per child of the view, in order: camera view items become
                            // a PresetCam with preset name FIX, every other kind becomes the
                            // string ???, so each list index matches the view position with that
                            // index.
                            foreach (Item it in (i as VideoOS.Platform.Client.ViewAndLayoutItem).GetChildren())
                            {
                                if (it.Properties["ViewItemId"]
                                    .Equals(VideoOS.Platform.Client.ViewAndLayoutItem.CameraBuiltinId.ToString()))
                                {
                                    SmartDisplayControl.DisplayItems.PresetCam cam =
                                        new SmartDisplayControl.DisplayItems.PresetCam();
                                    cam.CameraGuid = new Guid(it.Properties["CameraId"]);
                                    cam.PresetName = "FIX";
                                    displayedCameras.Add(cam);
                                }
                                else
                                {
                                    displayedCameras.Add("???");
                                }
                            }

                            detailControl.Monitor.CurrentDisplayedCameras = displayedCameras;
                        }
                    }
                    else if (formats[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList") ||
                             e.Data.GetDataPresent(DataFormats.StringFormat))
                    {
                        // Camera
                        System.Collections.Generic.List<Item> droppedCams = new System.Collections.Generic.List<Item>();
                        // Camera drops arrive either as one Guid string or as an enumerable of
                        // Guids under the first offered format; ids that don't resolve to a camera
                        // item are skipped.
                        System.Collections.Generic.List<object> presetCams = new System.Collections.Generic.List<object>();
                        if (e.Data.GetDataPresent(DataFormats.StringFormat))
                        {
                            // Guid.Parse throws on text that is not a Guid, and the catch below
                            // then abandons the whole drop.
                            Guid id = Guid.Parse((string) e.Data.GetData(DataFormats.StringFormat));
                            Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.Camera);
                            if (item != null && item is Item)
                            {
                                droppedCams.Add(item);
                                presetCams.Add(new SmartDisplayControl.DisplayItems.PresetCam(id, "", 100,
                                    System.Drawing.Color.Black));
                            }
                        }
                        else
                        {
                            foreach (Guid id in (IEnumerable) e.Data.GetData(formats[0]))
                            {
                                Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.Camera);
                                if (item != null && item is Item)
                                {
                                    droppedCams.Add(item);
                                    presetCams.Add(new SmartDisplayControl.DisplayItems.PresetCam(id, "", 100,
                                        System.Drawing.Color.Black));
                                }
                            }
                        }

                        if (droppedCams.Count > 0)
                        {
                            Monitor m = detailControl.Monitor;
                            if (m.Type == Monitor.DisplayType.Smart_X_Display)
                            {
                                // An index of -1, or one beyond the displayed cameras, first sends
                                // sendCreateViewToInsertCommand and targets position 0 instead.
                                // Example: with 4 displayed cameras idx 5 takes that path, while
                                // idx 4 is used as it is.
                                if (idx == -1 || idx > detailControl.Monitor.CurrentDisplayedCameras.Count)
                                {
                                    (m as X_Display).sendCreateViewToInsertCommand(1);
                                    idx = 0;
                                }

                                // Only the first resolved camera is sent, as a pair of its object
                                // id and the target index.
                                System.Collections.Generic.List<object[]> camList = new System.Collections.Generic.List<object[]>();
                                camList.Add(new object[]
                                {
                                    droppedCams[0].FQID.ObjectId,
                                    idx
                                });

                                (m as X_Display).sendActivateLiveCameraInsertCommand(camList);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Only a button whose monitor is exactly an X_Display, not a subclass, with IsSmartRC
        /// forces its detail popup open, so the drop can then land on a screen position inside it
        /// through HoveringDetailControl_Drop; every button accepts all drop effects.
        /// </summary>
        private void Btn_DragEnter(object sender, DragEventArgs e)
        {
            var monitor = ((sender as CustomButton).Tag as Monitor);
            if (monitor.GetType() == typeof(X_Display))
            {
                if ((monitor as X_Display).IsSmartRC)
                {
                    showMonitorDetailsControl(sender as CustomButton, true);
                }
            }

            e.Effects = DragDropEffects.All;
        }

        private void Btn_DragOver(object sender, DragEventArgs e)
        {
        }

        
        /// <summary>
        /// Handles a drop on a monitor button. A view is sent to an X_Display or shown on a local
        /// monitor; cameras are sent to an X_Display, or shown on a local monitor through a
        /// generated one-camera view. Local monitors display only the first resolved camera but
        /// record all resolved cameras in CurrentDisplayedCameras. Any exception in the data
        /// handling ends the drop without effect.
        /// </summary>
        private void Btn_Drop(object sender, DragEventArgs e)
        {
            string[] formats = e.Data.GetFormats();
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            Owner.Activate();
            Owner.InvalidateVisual();

            try
            {
                // Same view handling as in HoveringDetailControl_Drop, applied to the button's
                // monitor.
                if (e.Data.GetDataPresent(typeof(Guid)))
                {
                    // view
                    Guid id = (Guid) e.Data.GetData(typeof(Guid));
                    Item i = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.View);
                    Monitor m = ((sender as CustomButton).Tag as Monitor);
                    if (m.Type == Monitor.DisplayType.Smart_X_Display)
                    {

                        (m as X_Display).sendActivateLiveViewCommand(i, "Multi Camera live view", string.Empty);
                    }
                    else if (m.Type == Monitor.DisplayType.PrimaryOrSecondary ||
                             m.Type == Monitor.DisplayType.Secondary)
                    {
                        VideoOS.Platform.Client.ViewAndLayoutItem vl = (i as VideoOS.Platform.Client.ViewAndLayoutItem);
                        m.ShowView(vl);
                        System.Collections.Generic.List<object> displayedCameras = new System.Collections.Generic.List<object>();
                        foreach (Item it in (i as VideoOS.Platform.Client.ViewAndLayoutItem).GetChildren())
                        {
                            if (it.Properties["ViewItemId"]
                                .Equals(VideoOS.Platform.Client.ViewAndLayoutItem.CameraBuiltinId.ToString()))
                            {
                                SmartDisplayControl.DisplayItems.PresetCam cam =
                                    new SmartDisplayControl.DisplayItems.PresetCam();
                                cam.CameraGuid = new Guid(it.Properties["CameraId"]);
                                cam.PresetName = "FIX";
                                displayedCameras.Add(cam);
                            }
                            else
                            {
                                displayedCameras.Add("???");
                            }
                        }

                        m.CurrentDisplayedCameras = displayedCameras;
                    }
                }
                else if (formats[0].Equals("VideoOS.RemoteClient.Application.DragDrop.DraggedDeviceIdList") ||
                         e.Data.GetDataPresent(DataFormats.StringFormat))
                {
                    // Camera
                    System.Collections.Generic.List<Item> droppedCams = new System.Collections.Generic.List<Item>();
                    // Collects one PresetCam per resolved camera; both the X display command and
                    // the local CurrentDisplayedCameras receive this full list.
                    System.Collections.Generic.List<object> presetCams = new System.Collections.Generic.List<object>();
                    if (e.Data.GetDataPresent(DataFormats.StringFormat))
                    {
                        Guid id = Guid.Parse((string) e.Data.GetData(DataFormats.StringFormat));
                        Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.Camera);
                        if (item != null)
                        {
                            droppedCams.Add(item);
                            presetCams.Add(new SmartDisplayControl.DisplayItems.PresetCam(id, "", 100,
                                System.Drawing.Color.Black));
                        }
                    }
                    else
                    {
                        foreach (Guid id in (IEnumerable) e.Data.GetData(formats[0]))
                        {
                            Item item = VideoOS.Platform.Configuration.Instance.GetItem(id, Kind.Camera);
                            if (item != null)
                            {
                                droppedCams.Add(item);
                                presetCams.Add(new SmartDisplayControl.DisplayItems.PresetCam(id, "", 100,
                                    System.Drawing.Color.Black));
                            }
                        }
                    }

                    if (droppedCams.Count > 0)
                    {
                        Monitor m = ((sender as CustomButton).Tag as Monitor);
                        // X displays get the first camera's name plus the complete presetCams list
                        // in one command.
                        if (m.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            (m as X_Display).sendActivateLiveCameraCommand(droppedCams[0].Name, -1, presetCams,
                                "-1", "Temporary live view", Guid.Empty, string.Empty);
                        }
                        else if (m.Type == Monitor.DisplayType.PrimaryOrSecondary ||
                                 m.Type == Monitor.DisplayType.Secondary)
                        {
                            // The temporary group is created once per window and created again
                            // only when GetViewGroupItems no longer lists a group with its name,
                            // which also forces a new child folder below.
                            if (tempGroupItem == null)
                            {
                                tempGroupItem = ClientControl.Instance
                                    .CreateTemporaryGroupItem("Temporary Monitor Control");
                            }
                            else
                            {
                                bool exists = false;
                                foreach (Item item in ClientControl.Instance.GetViewGroupItems())
                                {
                                    if (item.Name.Equals(tempGroupItem.Name))
                                    {
                                        exists = true;
                                        break;
                                    }
                                }

                                if (!exists)
                                {
                                    tempGroupItem = ClientControl.Instance
                                        .CreateTemporaryGroupItem("Temporary Monitor Control");
                                    groupItem = null;
                                }
                            }


                            // groupItem is null on the first drop and after tempGroupItem was
                            // recreated.
                            if (groupItem == null)
                            {
                                groupItem = tempGroupItem.AddChild("Monitor Control Views", Kind.View,
                                    FolderType.UserDefined);
                            }

                            // One view per monitor, named after it: an existing view with that
                            // name is removed and a fresh one added, so repeated drops on the same
                            // monitor replace its view instead of piling up views.
                            string viewName = "Monitor Control " + m.Name;
                            VideoOS.Platform.Client.ViewAndLayoutItem viewItem = null;
                            System.Collections.Generic.List<Item> alreadyExisting = groupItem.GetChildren();
                            if (alreadyExisting.Count > 0)
                            {
                                // Every child is cast to ViewAndLayoutItem, so the folder is
                                // expected to hold views only.
                                foreach (VideoOS.Platform.Client.ViewAndLayoutItem item in alreadyExisting)
                                {
                                    if (item.Name.Equals(viewName))
                                    {
                                        viewItem = item;
                                        break;
                                    }
                                }
                            }

                            if (viewItem != null)
                                groupItem.RemoveChild(viewItem);

                            viewItem = (VideoOS.Platform.Client.ViewAndLayoutItem) groupItem.AddChild(viewName,
                                Kind.View, FolderType.No);


                            // A single layout rectangle gives a view with one position, and the
                            // camera is inserted at position 0.
                            viewItem.Layout = new System.Drawing.Rectangle[]
                                {new System.Drawing.Rectangle(0, 0, 1000, 1000)};

                            System.Collections.Generic.Dictionary<string, string> viewItemProps = new System.Collections.Generic.Dictionary<string, string>();
                            viewItemProps.Add("CameraId", droppedCams[0].FQID.ObjectId.ToString());

                            viewItem.InsertBuiltinViewItem(0, VideoOS.Platform.Client.ViewAndLayoutItem.CameraBuiltinId,
                                viewItemProps);

                            m.ShowView(viewItem);

                            m.CurrentDisplayedCameras = presetCams;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion

        #region buttons

        /// <summary>
        /// Leaving a button during a drag starts the same hide timer as a plain mouse leave.
        /// </summary>
        private void Btn_DragLeave(object sender, DragEventArgs e)
        {
            Monitor monitor = (sender as CustomButton).Tag as Monitor;


            HoveringDetailControl_Leave(monitor.MonitorDetailControl);
        }

        /// <summary>
        /// Starts the hide timer of the monitor's detail control; moving onto the popup before it
        /// fires keeps the popup open, because hideMonitorDetailsControl checks the pointer again
        /// when the timer fires.
        /// </summary>
        private void Btn_MouseLeave(object sender, MouseEventArgs e)
        {
            Monitor monitor = (sender as CustomButton).Tag as Monitor;

            HoveringDetailControl_Leave(monitor.MonitorDetailControl);
        }

        /// <summary>
        /// Restarts a running hover timer on every move, so the popup opens hoverWait ms after the
        /// pointer stops rather than after it entered: moving for 2 s and then resting opens it at
        /// about 2.5 s. A timer that has already fired is left alone, so moving on the button never
        /// reopens a closed popup; only a new MouseEnter does.
        /// </summary>
        private void Btn_MouseMove(object sender, MouseEventArgs e)
        {
            DispatcherTimer hoverTimer = null;
            foreach (KeyValuePair<DispatcherTimer, CustomButton> kvp in hoverControlTimerDictionary)
            {
                if (kvp.Value == (sender as CustomButton))
                {
                    hoverTimer = kvp.Key;
                    break;
                }
            }

            if (hoverTimer != null)
            {
                if (hoverTimer.IsEnabled)
                {
                    hoverTimer.Stop();
                    hoverTimer.Interval = new TimeSpan(0, 0, 0, 0, hoverWait);
                    hoverTimer.Start();
                }
            }
            else
            {
                hoverTimer = new DispatcherTimer();
                hoverTimer.Interval = new TimeSpan(0, 0, 0, 0, hoverWait);
                hoverTimer.Tick += HoverTimer_Tick;
                hoverTimer.Start();
                hoverControlTimerDictionary.Add(hoverTimer, sender as CustomButton);
            }
        }

        /// <summary>
        /// Starts or restarts the button's hover timer; unlike Btn_MouseMove it also restarts a
        /// timer that has already fired, so entering the button again always leads to a new hover
        /// tick.
        /// </summary>
        private void Btn_MouseEnter(object sender, MouseEventArgs e)
        {
            CustomButton btn = sender as CustomButton;
            Monitor monitor = (sender as CustomButton).Tag as Monitor;

            DispatcherTimer hoverTimer = null;
            if (hoverControlTimerDictionary.ContainsValue(btn))
            {
                foreach (KeyValuePair<DispatcherTimer, CustomButton> kvp in hoverControlTimerDictionary)
                {
                    if (kvp.Value == (sender as CustomButton))
                    {
                        hoverTimer = kvp.Key;
                        break;
                    }
                }
            }

            if (hoverTimer == null)
            {
                hoverTimer = new DispatcherTimer();
                hoverTimer.Interval = new TimeSpan(0, 0, 0, 0, hoverWait);
                hoverTimer.Tick += HoverTimer_Tick;
                hoverTimer.Start();

                hoverControlTimerDictionary.Add(hoverTimer, btn);
            }
            else
            {
                hoverTimer.Stop();
                hoverTimer.Interval = new TimeSpan(0, 0, 0, 0, hoverWait);
                hoverTimer.Start();
            }
        }

        /// <summary>
        /// Any press selects the monitor and raises CheckedChanged. A right press on an authorized
        /// monitor whose type is exactly X_Display then sets up the context menu for that display
        /// and opens it; for other monitor types a right press only selects. Items the chosen
        /// branch does not assign keep the state left by the previous opening.
        /// </summary>
        private void Btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            selectedMonitor = (((CustomButton) sender).Tag as Monitor);

            if (CheckedChanged != null)
            {
                CheckedChanged(((sender as CustomButton).Tag as Monitor), new EventArgs());
            }

            if (e.ChangedButton == MouseButton.Right && !selectedMonitor.IsNotAuthorized)
            {
                Monitor monitor = selectedMonitor;


                // Each flag becomes true when at least one item in the group after that separator
                // is made visible; the separators are shown or collapsed from them at the end.
                bool showSeperateFullscreen = false;
                bool showSeperateShowHeader = false;
                bool showSeperateKeepAspect = false;
                bool showSeperateAudio = false;
                if (monitor.GetType() == typeof(X_Display))
                {
                    X_Display x_monitor = monitor as X_Display;
                    // Initialized display: items appear with the display's current state as their
                    // check mark and are enabled wherever the matching Allow flag is set.
                    if (monitor.Initialized && !monitor.IsNotAuthorized)
                    {
                        monitorToolStripMenuItem_Restart.IsEnabled = true;
                        monitorToolStripMenuItem_Restart.Visibility = Visibility.Visible;


                        // When full screen is not allowed the item stays visible but disabled,
                        // while the other items collapse in that case; the separator flag is set
                        // only when it is allowed.
                        if (x_monitor.AllowSwitchFullScreen)
                        {
                            monitorToolStripMenuItem_FullScreen.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_FullScreen.IsEnabled = true;
                            monitorToolStripMenuItem_FullScreen.IsChecked = x_monitor.IsFullScreen;
                            showSeperateFullscreen = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_FullScreen.IsEnabled = false;
                            monitorToolStripMenuItem_FullScreen.Visibility = Visibility.Visible;
                        }

                        if (x_monitor.AllowShowHeader)
                        {
                            monitorToolStripMenuItem_ShowHeader.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowHeader.IsEnabled = true;
                            monitorToolStripMenuItem_ShowHeader.IsChecked = x_monitor.ShowHeader;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowHeader.IsEnabled = false;
                            monitorToolStripMenuItem_ShowHeader.Visibility = Visibility.Collapsed;
                        }

                        // The camera name, framerate and indicator items are enabled only while
                        // the header is shown, and each of them also makes the header separator
                        // visible.
                        if (x_monitor.AllowShowCameraName)
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowCameraName.IsEnabled = x_monitor.ShowHeader;
                            monitorToolStripMenuItem_ShowCameraName.IsChecked = x_monitor.ShowCameraName;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowCameraName.IsEnabled = false;
                            monitorToolStripMenuItem_ShowCameraName.Visibility = Visibility.Collapsed;
                        }

                        if (x_monitor.AllowShowFramerate)
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowFramerate.IsEnabled = x_monitor.ShowHeader;
                            monitorToolStripMenuItem_ShowFramerate.IsChecked = x_monitor.ShowFramerate;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowFramerate.IsEnabled = false;
                        }

                        if (x_monitor.AllowShowIndcator)
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowIndicator.IsEnabled = x_monitor.ShowHeader;
                            monitorToolStripMenuItem_ShowIndicator.IsChecked = x_monitor.ShowIndicator;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowIndicator.IsEnabled = false;
                        }

                        // Keep aspect has its own separator group.
                        if (x_monitor.AllowSwitchKeepAspect)
                        {
                            monitorToolStripMenuItem_KeepAspect.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_KeepAspect.IsEnabled = true;
                            monitorToolStripMenuItem_KeepAspect.IsChecked = x_monitor.KeepAspect;
                            showSeperateKeepAspect = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_KeepAspect.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_KeepAspect.IsEnabled = false;
                        }

                        // Border style, audio, playback and the view commands are handled only
                        // from protocol version 2.5 on. Below it, border, audio and playback
                        // collapse, while the view items and SendEmptyView keep the state the
                        // previous opening left.
                        if (x_monitor.ProtocolVersion >= 2.5)
                        {
                            if (x_monitor.AllowSwitchBorder)
                            {
                                monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_BorderStyle.IsEnabled = true;
                                // The item is checked for any border style other than none.
                                monitorToolStripMenuItem_BorderStyle.IsChecked = x_monitor.CurrentFormBorderStyle != WFormBorderStyle.None;
                                showSeperateFullscreen = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_BorderStyle.IsEnabled = false;
                            }


                            if (x_monitor.AllowAudioOnOff)
                            {
                                monitorToolStripMenuItem_Audio.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_Audio.IsEnabled = true;
                                monitorToolStripMenuItem_Audio.IsChecked = x_monitor.CurrentGenericAudioStatus;
                                showSeperateAudio = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Audio.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_Audio.IsEnabled = false;
                            }

                            // A positive PlaybackShiftDefault shows the playback item with its
                            // length in the header, so 30 gives "Playback last 30 sec."; the item
                            // is checked whenever CurrentPlaybackShiftValue is anything other than
                            // -1.
                            if (x_monitor.PlaybackShiftDefault > 0)
                            {
                                monitorToolStripMenuItem_Playback.Header =
                                    "Playback last " + x_monitor.PlaybackShiftDefault.ToString() + " sec.";
                                monitorToolStripMenuItem_Playback.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_Playback.IsEnabled = true;
                                monitorToolStripMenuItem_Playback.IsChecked =
                                    !(x_monitor.CurrentPlaybackShiftValue == -1);
                                showSeperateAudio = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Playback.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_Playback.IsEnabled = false;
                            }


                            // SmartRC displays get the view commands and lose Restart; other
                            // displays lose the view commands and keep Restart, which was made
                            // visible at the start of this branch.
                            if (x_monitor.IsSmartRC)
                            {
                                if (x_monitor.AllowSendEmptyView)
                                {
                                    monitorToolStripMenuItem_SendEmptyView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_SendEmptyView.IsEnabled = true;
                                    toolStripSeperatorAfterSendView.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    monitorToolStripMenuItem_SendEmptyView.Visibility = Visibility.Collapsed;
                                    monitorToolStripMenuItem_SendEmptyView.IsEnabled = false;
                                    toolStripSeperatorAfterSendView.Visibility = Visibility.Collapsed;
                                }

                                // Without AllowChangeViews only Reset and Save are removed;
                                // Restore and Close stay available.
                                if (x_monitor.AllowChangeViews)
                                {
                                    monitorToolStripMenuItem_ResetView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_ResetView.IsEnabled = true;
                                    monitorToolStripMenuItem_SaveView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_SaveView.IsEnabled = true;
                                    monitorToolStripMenuItem_RestoreView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_RestoreView.IsEnabled = true;
                                    monitorToolStripMenuItem_CloseView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_CloseView.IsEnabled = true;
                                    toolStripSeparatorBeforeViewItems.Visibility = Visibility.Visible;
                                    toolStripSeparatorBeforeViewItems.IsEnabled = true;
                                }
                                else
                                {
                                    monitorToolStripMenuItem_ResetView.Visibility = Visibility.Collapsed;
                                    monitorToolStripMenuItem_ResetView.IsEnabled = false;
                                    monitorToolStripMenuItem_SaveView.Visibility = Visibility.Collapsed;
                                    monitorToolStripMenuItem_SaveView.IsEnabled = false;
                                    monitorToolStripMenuItem_RestoreView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_RestoreView.IsEnabled = true;
                                    monitorToolStripMenuItem_CloseView.Visibility = Visibility.Visible;
                                    monitorToolStripMenuItem_CloseView.IsEnabled = true;
                                    toolStripSeparatorBeforeViewItems.Visibility = Visibility.Visible;
                                    toolStripSeparatorBeforeViewItems.IsEnabled = true;
                                }

                                monitorToolStripMenuItem_Restart.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                monitorToolStripMenuItem_SendEmptyView.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_SendEmptyView.IsEnabled = false;
                                toolStripSeperatorAfterSendView.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_RestoreView.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_CloseView.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_CloseView.IsEnabled = false;
                                monitorToolStripMenuItem_ResetView.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_SaveView.Visibility = Visibility.Collapsed;
                                toolStripSeparatorBeforeViewItems.Visibility = Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_BorderStyle.IsEnabled = false;
                            monitorToolStripMenuItem_Audio.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_Audio.IsEnabled = false;
                            monitorToolStripMenuItem_Playback.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_Playback.IsEnabled = false;
                            toolStripSeparatorBeforeAudio.Visibility = Visibility.Collapsed;
                        }
                    }
                    else //not initialized
                    {
                        // Not initialized: the same Allow flags decide which items are visible,
                        // but every item is disabled and IsChecked is left as the last opening set
                        // it.
                        if (x_monitor.AllowSwitchFullScreen)
                        {
                            monitorToolStripMenuItem_FullScreen.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_FullScreen.IsEnabled = false;
                            showSeperateFullscreen = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_FullScreen.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_FullScreen.IsEnabled = false;
                        }

                        if (x_monitor.AllowShowHeader)
                        {
                            monitorToolStripMenuItem_ShowHeader.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowHeader.IsEnabled = false;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowHeader.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowHeader.IsEnabled = false;
                        }

                        if (x_monitor.AllowShowCameraName)
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowCameraName.IsEnabled = false;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowCameraName.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowCameraName.IsEnabled = false;
                        }

                        if (x_monitor.AllowShowFramerate)
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowFramerate.IsEnabled = false;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowFramerate.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowFramerate.IsEnabled = false;
                        }

                        if (x_monitor.AllowShowIndcator)
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ShowIndicator.IsEnabled = false;
                            showSeperateShowHeader = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_ShowIndicator.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ShowIndicator.IsEnabled = false;
                        }

                        if (x_monitor.AllowSwitchKeepAspect)
                        {
                            monitorToolStripMenuItem_KeepAspect.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_KeepAspect.IsEnabled = false;
                            showSeperateKeepAspect = true;
                        }
                        else
                        {
                            monitorToolStripMenuItem_KeepAspect.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_KeepAspect.IsEnabled = false;
                        }

                        // Same protocol gate as for initialized displays; below 2.5 border, audio
                        // and playback only collapse here, their enabled state is left unchanged.
                        if (x_monitor.ProtocolVersion >= 2.5)
                        {
                            if (x_monitor.AllowSwitchBorder)
                            {
                                monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_BorderStyle.IsEnabled = false;
                                showSeperateFullscreen = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_BorderStyle.IsEnabled = false;
                            }


                            if (x_monitor.AllowAudioOnOff)
                            {
                                monitorToolStripMenuItem_Audio.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_Audio.IsEnabled = false;
                                showSeperateAudio = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Audio.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_Audio.IsEnabled = false;
                            }

                            if (x_monitor.PlaybackShiftDefault > 0)
                            {
                                monitorToolStripMenuItem_Playback.Header =
                                    "Playback last " + x_monitor.PlaybackShiftDefault.ToString() + " sec.";
                                monitorToolStripMenuItem_Playback.Visibility = Visibility.Visible;
                                monitorToolStripMenuItem_Playback.IsEnabled = false;
                                showSeperateAudio = true;
                            }
                            else
                            {
                                monitorToolStripMenuItem_Playback.Visibility = Visibility.Collapsed;
                                monitorToolStripMenuItem_Playback.IsEnabled = false;
                            }
                        }
                        else
                        {
                            monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_Audio.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_Playback.Visibility = Visibility.Collapsed;
                        }


                        // A SmartRC display shows its view items disabled and hides SendEmptyView
                        // and Restart; any other display hides the view items and shows Restart,
                        // whose IsEnabled keeps its previous value.
                        if (x_monitor.IsSmartRC)
                        {
                            monitorToolStripMenuItem_SendEmptyView.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_SendEmptyView.IsEnabled = false;
                            toolStripSeperatorAfterSendView.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ResetView.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_ResetView.IsEnabled = false;
                            monitorToolStripMenuItem_SaveView.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_SaveView.IsEnabled = false;
                            monitorToolStripMenuItem_RestoreView.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_RestoreView.IsEnabled = false;
                            monitorToolStripMenuItem_CloseView.Visibility = Visibility.Visible;
                            monitorToolStripMenuItem_CloseView.IsEnabled = false;
                            toolStripSeparatorBeforeViewItems.Visibility = Visibility.Visible;
                            toolStripSeparatorBeforeViewItems.IsEnabled = false;
                            monitorToolStripMenuItem_Restart.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            monitorToolStripMenuItem_SendEmptyView.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_SendEmptyView.IsEnabled = false;
                            toolStripSeperatorAfterSendView.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_ResetView.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_SaveView.Visibility = Visibility.Collapsed;
                            toolStripSeparatorBeforeViewItems.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_CloseView.Visibility = Visibility.Collapsed;
                            monitorToolStripMenuItem_CloseView.IsEnabled = false;
                            monitorToolStripMenuItem_Restart.Visibility = Visibility.Visible;
                        }
                    }


                    // Each separator is visible only when its group got at least one visible item,
                    // so no empty group leaves a stray line in the menu.
                    if (showSeperateFullscreen)
                    {
                        toolStripSeparatorBeforeFullScreen.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        toolStripSeparatorBeforeFullScreen.Visibility = Visibility.Collapsed;
                    }

                    if (showSeperateShowHeader)
                    {
                        toolStripSeparatorBeforeShowHeader.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        toolStripSeparatorBeforeShowHeader.Visibility = Visibility.Collapsed;
                    }

                    if (showSeperateKeepAspect)
                    {
                        toolStripSeparatorBeforeKeepAspect.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        toolStripSeparatorBeforeKeepAspect.Visibility = Visibility.Collapsed;
                    }

                    if (showSeperateAudio)
                    {
                        toolStripSeparatorBeforeAudio.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        toolStripSeparatorBeforeAudio.Visibility = Visibility.Collapsed;
                    }


                    // StaysOpen set to false lets a click anywhere else close the menu; the button
                    // becomes its PlacementTarget.
                    _monitorContextMenu.IsOpen = true;
                    _monitorContextMenu.StaysOpen = false;
                    _monitorContextMenu.PlacementTarget = (sender as CustomButton);

                    // Stops the button's hover timer so the detail popup does not open underneath
                    // the open menu.
                    DispatcherTimer hoverTimer = null;
                    foreach (KeyValuePair<DispatcherTimer, CustomButton> kvp in hoverControlTimerDictionary)
                    {
                        if (kvp.Value == (sender as CustomButton))
                        {
                            hoverTimer = kvp.Key;
                            break;
                        }
                    }

                    if (hoverTimer != null)
                    {
                        hoverTimer.Stop();
                    }
                }
            }
        }

        #endregion buttons

        /// <summary>
        /// Delegate shapes used to queue the monitor handlers onto the window's dispatcher.
        /// </summary>
        private delegate void MonitorDisplayedCamerasChanged(Monitor sender);

        /// <summary>
        /// Queues monitor_MonitorDisplayedChanged with BeginInvoke, so the preview update runs on
        /// the window's dispatcher thread whatever thread raised the event, and the raising code
        /// does not wait for it.
        /// </summary>
        private void Monitor_DisplayedCamerasChange(object sender, EventArgs e)
        {
            try
            {
                Monitor monitor = sender as Monitor;
                MonitorDisplayedCamerasChanged d = new MonitorDisplayedCamerasChanged(monitor_MonitorDisplayedChanged);
                Dispatcher.BeginInvoke(d, monitor);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Refreshes the preview only while the detail control's Visibility is Visible.
        /// </summary>
        private void monitor_MonitorDisplayedChanged(Monitor monitor)
        {
            if (monitor.MonitorDetailControl.Visibility == Visibility.Visible)
            {
                monitor.MonitorDetailControl.updatePreview();
            }
        }

        private delegate void MonitorStateChanged(Monitor sender);

        /// <summary>
        /// Queues monitor_MonitorStateChanged on the window's dispatcher in the same way, so the
        /// button is changed on the thread that owns it.
        /// </summary>
        private void Monitor_MonitorStateChanged(object sender, EventArgs e)
        {
            try
            {
                Monitor monitor = sender as Monitor;
                MonitorStateChanged d = new MonitorStateChanged(monitor_MonitorStateChanged);
                Dispatcher.BeginInvoke(d, monitor);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Finds the button whose monitor has the same Id, compared as strings, refreshes its name,
        /// image and text size, and hides or reshows it; the search ends at the first match. An
        /// exception while handling one button is swallowed and the search goes on with the next
        /// child.
        /// </summary>
        private void monitor_MonitorStateChanged(Monitor monitor)
        {
            foreach (UIElement item in tableGrid.Children)
            {
                if (item.GetType() == typeof(CustomButton))
                {
                    CustomButton button = item as CustomButton;
                    try
                    {
                        if ((button.Tag as Monitor).Id.ToString().Equals(monitor.Id.ToString()))
                        {
                            button.MonitorName.Text = monitor.Name;
                            button.MonitorImage.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                                .CreateImageSourceFromImage(monitor.TypeImage);
                            button.DoAdaptTextSize();
                            // Hidden, unlike Collapsed, keeps the button's grid cell reserved, so
                            // hiding a monitor does not shift the other buttons.
                            if (monitor.IsNotAuthorized && hideUnauthorizedMonitors)
                            {
                                button.Visibility = Visibility.Hidden;
                            }
                            else if (button.Visibility == Visibility.Hidden)
                            {
                                button.Visibility = Visibility.Visible;
                            }

                            return;
                        }
                    }
                    catch (System.Exception ex)
                    {
                    }
                }
            }
        }

        #region contextmenu

        /// <summary>
        /// Rebuilds the context menu from scratch: a submenu with one item per view layout from
        /// ControllerManagerExtension, then the fixed items and separators. The order of Add calls
        /// here is the order of the menu; Btn_MouseDown later changes only visibility and state. An
        /// exception stops the build and leaves the fields after that point unassigned.
        /// </summary>
        private void updateViewLayoutComboMenu()
        {
            try
            {
                _monitorContextMenu = this.FindResource("_monitorContextMenu") as ContextMenu;
                _monitorContextMenu.Items.Clear();
                this.monitorToolStripMenuItem_SendEmptyView = new MenuItem();
                this.monitorToolStripMenuItem_SendEmptyView.Name = "monitorToolStripSelectView";
                this.monitorToolStripMenuItem_SendEmptyView.Header = "Send empty View Layout";

                int idCounter = 1;
                foreach (CustomViewLayout vl in ControllerManagerExtension.Instance.GetAllViewLayouts())
                {
                    // Each layout item carries its CustomViewLayout in Tag, which
                    // NewLayoutItem_Click reads back; item names are numbered from menu_item1
                    // upwards.
                    MenuItem subMenu = new MenuItem();
                    subMenu.Name = "menu_item" + idCounter;
                    subMenu.Header = vl.Name;
                    // A layout whose icon can't be converted still gets its menu item, only
                    // without an icon.
                    try
                    {
                        subMenu.Icon = new Image()
                        {
                            Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                                .CreateImageSourceFromImage(vl.Icon)
                        };
                    }
                    catch (System.Exception ex)
                    {
                    }

                    subMenu.Click += NewLayoutItem_Click;
                    subMenu.Tag = vl;
                    this.monitorToolStripMenuItem_SendEmptyView.Items.Add(subMenu);
                    idCounter++;
                }

                // The layout submenu becomes the first entry of the menu, followed by its
                // separator.
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_SendEmptyView);
                this.toolStripSeperatorAfterSendView = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeperatorAfterSendView);
                this.monitorToolStripMenuItem_RestoreView = new MenuItem();
                this.monitorToolStripMenuItem_RestoreView.Name = "monitorToolStripMenuItem_RestoreView";
                this.monitorToolStripMenuItem_RestoreView.Header = "Go back to previous View";
                this.monitorToolStripMenuItem_RestoreView.Click += MonitorToolStripMenuItem_RestoreView_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_RestoreView);
                this.monitorToolStripMenuItem_SaveView = new MenuItem();
                this.monitorToolStripMenuItem_SaveView.Name = "monitorToolStripMenuItem_SaveView";
                this.monitorToolStripMenuItem_SaveView.Header = "Save current View";
                this.monitorToolStripMenuItem_SaveView.Click += MonitorToolStripMenuItem_SaveView_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_SaveView);
                this.monitorToolStripMenuItem_ResetView = new MenuItem();
                this.monitorToolStripMenuItem_ResetView.Name = "monitorToolStripMenuItem_ResetView";
                this.monitorToolStripMenuItem_ResetView.Header = "Reset current View";
                this.monitorToolStripMenuItem_ResetView.Click += MonitorToolStripMenuItem_ResetView_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_ResetView);
                this.monitorToolStripMenuItem_CloseView = new MenuItem();
                this.monitorToolStripMenuItem_CloseView.Name = "monitorToolStripMenuItem_CloseView";
                this.monitorToolStripMenuItem_CloseView.Header = "Close View";
                this.monitorToolStripMenuItem_CloseView.Click += MonitorToolStripMenuItem_CloseView_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_CloseView);
                this.toolStripSeparatorBeforeViewItems = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeparatorBeforeViewItems);
                // Btn_MouseDown never changes Refresh, so it is visible and enabled for every
                // display.
                this.monitorToolStripMenuItem_Refresh = new MenuItem();
                this.monitorToolStripMenuItem_Refresh.Name = "monitorToolStripMenuItem_Refresh";
                this.monitorToolStripMenuItem_Refresh.Header = "Refresh connection";
                this.monitorToolStripMenuItem_Refresh.Click += MonitorToolStripMenuItem_Refresh_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_Refresh);
                this.monitorToolStripMenuItem_Restart = new MenuItem();
                this.monitorToolStripMenuItem_Restart.Name = "monitorToolStripMenuItem_Restart";
                this.monitorToolStripMenuItem_Restart.Header = "Restart Display";
                this.monitorToolStripMenuItem_Restart.Click += MonitorToolStripMenuItem_Restart_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_Restart);
                this.toolStripSeparatorBeforeFullScreen = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeparatorBeforeFullScreen);
                this.monitorToolStripMenuItem_FullScreen = new MenuItem();
                this.monitorToolStripMenuItem_FullScreen.Name = "monitorToolStripMenuItem_FullScreen";
                this.monitorToolStripMenuItem_FullScreen.Header = "Full Screen";
                this.monitorToolStripMenuItem_FullScreen.Click += MonitorToolStripMenuItem_FullScreen_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_FullScreen);
                this.monitorToolStripMenuItem_BorderStyle = new MenuItem();
                this.monitorToolStripMenuItem_BorderStyle.Name = "monitorToolStripMenuItem_BorderStyle";
                this.monitorToolStripMenuItem_BorderStyle.Header = "Form Border";
                // Border, audio and playback start collapsed; Btn_MouseDown shows them only for
                // displays that support them.
                this.monitorToolStripMenuItem_BorderStyle.Visibility = Visibility.Collapsed;
                this.monitorToolStripMenuItem_BorderStyle.Click += MonitorToolStripMenuItem_BorderStyle_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_BorderStyle);
                this.toolStripSeparatorBeforeKeepAspect = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeparatorBeforeKeepAspect);
                this.monitorToolStripMenuItem_KeepAspect = new MenuItem();
                this.monitorToolStripMenuItem_KeepAspect.Name = "monitorToolStripMenuItem_KeepAspect";
                this.monitorToolStripMenuItem_KeepAspect.Header = "Keep Aspect";
                this.monitorToolStripMenuItem_KeepAspect.Click += MonitorToolStripMenuItem_KeepAspect_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_KeepAspect);
                this.toolStripSeparatorBeforeAudio = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeparatorBeforeAudio);
                this.monitorToolStripMenuItem_Audio = new MenuItem();
                this.monitorToolStripMenuItem_Audio.Name = "monitorToolStripMenuItem_Audio";
                this.monitorToolStripMenuItem_Audio.Header = "Audio";
                this.monitorToolStripMenuItem_Audio.Visibility = Visibility.Collapsed;
                this.monitorToolStripMenuItem_Audio.Click += MonitorToolStripMenuItem_Audio_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_Audio);
                this.monitorToolStripMenuItem_Playback = new MenuItem();
                // The header is replaced with the display's playback length each time the menu
                // opens for a display that has one.
                this.monitorToolStripMenuItem_Playback.Header = "Playback last 0 sec.";
                this.monitorToolStripMenuItem_Playback.Visibility = Visibility.Collapsed;
                this.monitorToolStripMenuItem_Playback.Click += MonitorToolStripMenuItem_Playback_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_Playback);
                this.toolStripSeparatorBeforeShowHeader = new Separator();
                _monitorContextMenu.Items.Add(this.toolStripSeparatorBeforeShowHeader);
                this.monitorToolStripMenuItem_ShowHeader = new MenuItem();
                this.monitorToolStripMenuItem_ShowHeader.Header = "Show Header";
                this.monitorToolStripMenuItem_ShowHeader.Click += MonitorToolStripMenuItem_ShowHeader_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_ShowHeader);
                this.monitorToolStripMenuItem_ShowCameraName = new MenuItem();
                this.monitorToolStripMenuItem_ShowCameraName.Name = "monitorToolStripMenuItem_ShowCameraName";
                this.monitorToolStripMenuItem_ShowCameraName.Header = "Show Camera Name";
                this.monitorToolStripMenuItem_ShowCameraName.Click += MonitorToolStripMenuItem_ShowCameraName_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_ShowCameraName);
                this.monitorToolStripMenuItem_ShowIndicator = new MenuItem();
                this.monitorToolStripMenuItem_ShowIndicator.Name = "monitorToolStripMenuItem_ShowIndicator";
                this.monitorToolStripMenuItem_ShowIndicator.Header = "Show Indicator";
                this.monitorToolStripMenuItem_ShowIndicator.Click += MonitorToolStripMenuItem_ShowIndicator_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_ShowIndicator);
                this.monitorToolStripMenuItem_ShowFramerate = new MenuItem();
                this.monitorToolStripMenuItem_ShowFramerate.Name = "monitorToolStripMenuItem_ShowFramerate";
                this.monitorToolStripMenuItem_ShowFramerate.Header = "Show Framerate";
                this.monitorToolStripMenuItem_ShowFramerate.Click += MonitorToolStripMenuItem_ShowFramerate_Click;
                _monitorContextMenu.Items.Add(this.monitorToolStripMenuItem_ShowFramerate);
            }
            catch (System.Exception ex)
            {
            }
        }


        /// <summary>
        /// Like most toggles here it sends a command without a value; the check mark is read back
        /// from the display the next time the menu opens. The exact-type test leaves out classes
        /// derived from X_Display.
        /// </summary>
        private void MonitorToolStripMenuItem_ShowFramerate_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowFramerate();
            }
        }

        private void MonitorToolStripMenuItem_ShowIndicator_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowIndicator();
            }
        }

        private void MonitorToolStripMenuItem_ShowCameraName_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowCameraName();
            }
        }

        private void MonitorToolStripMenuItem_ShowHeader_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_ShowHeader();
            }
        }

        /// <summary>
        /// Flips the check mark locally first, then sends the display's default shift when it is
        /// now checked, or -1, which Btn_MouseDown reads as off, when it is unchecked.
        /// </summary>
        private void MonitorToolStripMenuItem_Playback_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
                if ((sender as MenuItem).IsChecked)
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
        /// Flips the check mark locally and sends the new on or off state to the display.
        /// </summary>
        private void MonitorToolStripMenuItem_Audio_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
                (monitor as X_Display).sendRpcCommand_GenericAudio((sender as MenuItem).IsChecked);
            }
        }

        /// <summary>
        /// Sends the keep-aspect toggle; the check mark comes from KeepAspect when the menu opens
        /// again.
        /// </summary>
        private void MonitorToolStripMenuItem_KeepAspect_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_KeepAspect();
            }
        }

        /// <summary>
        /// Checked sends Sizable and unchecked sends None, in line with Btn_MouseDown, which checks
        /// the item for any style other than None.
        /// </summary>
        private void MonitorToolStripMenuItem_BorderStyle_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (sender as MenuItem).IsChecked = !(sender as MenuItem).IsChecked;
                if ((sender as MenuItem).IsChecked)
                {
                    (monitor as X_Display).sendRpcCommand_FormBorderStyle(WFormBorderStyle.Sizable);
                }
                else
                {
                    (monitor as X_Display).sendRpcCommand_FormBorderStyle(WFormBorderStyle.None);
                }
            }
        }

        /// <summary>
        /// Sends the full-screen toggle; IsFullScreen sets the check mark on the next opening.
        /// </summary>
        private void MonitorToolStripMenuItem_FullScreen_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_FullScreen();
            }
        }

        /// <summary>
        /// Sends the restart command to the selected display.
        /// </summary>
        private void MonitorToolStripMenuItem_Restart_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                (monitor as X_Display).sendRpcCommand_Restart();
            }
        }

        /// <summary>
        /// An uninitialized display is sent the initialization command, an initialized one the
        /// command to reconnect its cameras.
        /// </summary>
        private void MonitorToolStripMenuItem_Refresh_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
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
        /// The view commands below are sent only to SmartRC displays, also when the menu item was
        /// left visible by an earlier opening.
        /// </summary>
        private void MonitorToolStripMenuItem_CloseView_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                if ((monitor as X_Display).IsSmartRC)
                {
                    (monitor as X_Display).sendCloseViewCommand();
                }
            }
        }

        private void MonitorToolStripMenuItem_ResetView_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                if ((monitor as X_Display).IsSmartRC)
                {
                    (monitor as X_Display).sendResetActualViewCommand();
                }
            }
        }


        private void MonitorToolStripMenuItem_SaveView_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                if ((monitor as X_Display).IsSmartRC)
                {
                    (monitor as X_Display).sendSaveActualViewCommand();
                }
            }
        }


        private void MonitorToolStripMenuItem_RestoreView_Click(object sender, RoutedEventArgs e)
        {
            Monitor monitor = selectedMonitor;
            if (monitor.GetType() == typeof(X_Display))
            {
                if ((monitor as X_Display).IsSmartRC)
                {
                    (monitor as X_Display).sendRestoreViewCommand();
                }
            }
        }

        /// <summary>
        /// Sends the chosen layout's CustomId through sendCreateViewToInsertCommand to the selected
        /// X_Display; other monitor types and any exception leave it without effect.
        /// </summary>
        private void NewLayoutItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomViewLayout newColSetting = (sender as MenuItem).Tag as CustomViewLayout;

                Monitor monitor = selectedMonitor;
                Guid viewLayout = newColSetting.CustomId;
                if (monitor.GetType() == typeof(X_Display))
                    (monitor as X_Display).sendCreateViewToInsertCommand(viewLayout);
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion


        #region properties

        /// <summary>
        /// Shows the inactive drag-handle icon while the pointer is over the top panel.
        /// </summary>
        private void TopPanelMouseEnter(object sender, MouseEventArgs e)
        {
            _ImageTopPanel.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                .CreateImageSourceFromImage(positionImageInactive);
            _ImageTopPanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Hides the drag-handle icon again when the pointer leaves the top panel.
        /// </summary>
        private void TopPanelMouseLeave(object sender, MouseEventArgs e)
        {
            _ImageTopPanel.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                .CreateImageSourceFromImage(positionImageInactive);
            _ImageTopPanel.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// A single press starts a move: it remembers where in the window the panel was grabbed and
        /// runs the follow timer. The second press of a double-click has ClickCount 2 and is left
        /// to TopPanelLeftMouseDown.
        /// </summary>
        private void TopPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                this._ImageTopPanel.Source = SmartDisplayControl.DPIExtension.WPFImageHelper
                    .CreateImageSourceFromImage(positionImageActive);
                mouse_pos = e.GetPosition(this);
                mouse_is_down = true;
                if (_MouseMoveTimer == null)
                {
                    _MouseMoveTimer = new DispatcherTimer();
                    _MouseMoveTimer.Tick += _MouseMoveTimer_Tick;
                    _MouseMoveTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
                }

                _MouseMoveTimer.Start();
            }
        }

        /// <summary>
        /// Places the window so the grabbed point sits under the cursor: grabbed at (30, 8) with
        /// the cursor at (530, 208) gives Left 500 and Top 200. The grab offset is truncated to
        /// whole units first.
        /// </summary>
        private void _MouseMoveTimer_Tick(object sender, EventArgs e)
        {
            if (mouse_is_down && !isMoving)
            {
                isMoving = true;
                Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeAll;
                Point pos = MouseUtilities.GetScaledCursorPos();
                pos.X = pos.X - (int) mouse_pos.X;
                pos.Y = pos.Y - (int) mouse_pos.Y;
                this.Left = pos.X;
                this.Top = pos.Y;
                isMoving = false;
            }
        }

        /// <summary>
        /// Ends a move, restores the normal cursor and the inactive icon, then stores the new
        /// position; after a double-click saveLocation stores nothing.
        /// </summary>
        private void TopPanelMouseUp(object sender, MouseButtonEventArgs e)
        {
            mouse_is_down = false;
            if (_MouseMoveTimer != null)
                _MouseMoveTimer.Stop();

            this._ImageTopPanel.Source =
                SmartDisplayControl.DPIExtension.WPFImageHelper.CreateImageSourceFromImage(positionImageInactive);
            Mouse.OverrideCursor = null;
            saveLocation();
        }

        /// <summary>
        /// Reads this window's position from the settings XML, whose clientmapconfig root holds
        /// viewitemconfig elements with viewitemid, mon_loc_x and mon_loc_y attributes. Coordinates
        /// are parsed as floats and truncated, so 812.7 becomes 812. Unlike saveLocation, an empty
        /// or malformed settings string throws here.
        /// </summary>
        public System.Windows.Point getSavedLocation()
        {
            string savedLocationXml = Settings.Default.MonitorControlLocation;
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(savedLocationXml);
            var items = xdoc.SelectSingleNode("clientmapconfig").SelectNodes("viewitemconfig");
            foreach (System.Xml.XmlNode node in items)
            {
                // The first matching node whose point lies on a screen wins; an off-screen match
                // is skipped and the search continues, and (200, 200) is returned when nothing
                // usable is found.
                if (node.Attributes["viewitemid"].InnerText.Equals(viewItemId))
                {
                    int x = (int) float.Parse(node.Attributes["mon_loc_x"].InnerText);
                    int y = (int) float.Parse(node.Attributes["mon_loc_y"].InnerText);
                    System.Windows.Point p = new System.Windows.Point(x, y);
                    if (PointIsOnAScreen(p))
                        return p;
                }
            }

            return new System.Windows.Point(200, 200);
        }

        /// <summary>
        /// Tests the point 50 units below p against each screen's bounds, so a window whose top
        /// edge is slightly above a screen still counts: Top -30 is tested at y 20. Returns false
        /// when no screen contains that point.
        /// </summary>
        private bool PointIsOnAScreen(Point p)
        {
            bool onScreen = false;
            foreach (System.Windows.Forms.Screen scr in System.Windows.Forms.Screen.AllScreens)
            {
                if (scr.Bounds.Contains(new System.Drawing.Point((int) p.X, (int) p.Y + 50)))
                    return true;
            }

            return onScreen;
        }

        /// <summary>
        /// Stores the window's position under viewItemId, updating every matching node or appending
        /// a new one, and saves the settings. A position that fails PointIsOnAScreen is not stored,
        /// and the window jumps back to the saved or default position instead. When a double-click
        /// flag is pending, or relocation was not allowed at construction, nothing is stored; the
        /// flag is cleared in that case.
        /// </summary>
        private void saveLocation()
        {
            if (!isDoubleClickPerformed && this.allowFormRelocation)
            {
                System.Windows.Point canidate = new Point(this.Left, this.Top);
                if (PointIsOnAScreen(canidate))
                {
                    string savedLocationXml = Settings.Default.MonitorControlLocation;
                    System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                    // Empty or malformed settings text starts a fresh document containing only the
                    // clientmapconfig root.
                    try
                    {
                        xdoc.LoadXml(savedLocationXml);
                    }
                    catch (System.Exception ex)
                    {
                        System.Xml.XmlElement root = xdoc.CreateElement("clientmapconfig");
                        xdoc.AppendChild(root);
                    }

                    bool found = false;
                    var config = xdoc.SelectSingleNode("clientmapconfig");
                    foreach (System.Xml.XmlNode node in config.SelectNodes("viewitemconfig"))
                    {
                        if (node.Attributes["viewitemid"].InnerText.Equals(viewItemId))
                        {
                            node.Attributes["mon_loc_x"].InnerText = this.Left.ToString();
                            node.Attributes["mon_loc_y"].InnerText = this.Top.ToString();
                            found = true;
                        }
                    }

                    // No node for this window yet: a new viewitemconfig element with the current
                    // Left and Top is appended under the root.
                    if (!found)
                    {
                        System.Xml.XmlElement view = xdoc.CreateElement("viewitemconfig");
                        view.SetAttribute("viewitemid", viewItemId);
                        view.SetAttribute("mon_loc_x", this.Left.ToString());
                        view.SetAttribute("mon_loc_y", this.Top.ToString());

                        config.AppendChild(view);
                    }

                    // The whole document is written back as text and Settings.Default.Save keeps
                    // it for later sessions.
                    Settings.Default.MonitorControlLocation = xdoc.InnerXml;
                    Settings.Default.Save();
                    return;
                }

                // Off-screen drop: the window returns to its saved position, or to (200, 200) when
                // there is none.
                Point loc = getSavedLocation();
                this.Left = loc.X;
                this.Top = loc.Y;
            }
            else
            {
                this.isDoubleClickPerformed = false;
            }
        }

        /// <summary>
        /// Removes the first node for viewItemId and saves. Unreadable settings are replaced by a
        /// document with an empty root, so the stored text is well-formed XML afterwards.
        /// </summary>
        public void deleteSavedLocation()
        {
            string savedLocationXml = Settings.Default.MonitorControlLocation;
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            try
            {
                xdoc.LoadXml(savedLocationXml);
            }
            catch (System.Exception ex)
            {
                System.Xml.XmlElement root = xdoc.CreateElement("clientmapconfig");
                xdoc.AppendChild(root);
            }

            bool found = false;
            var config = xdoc.SelectSingleNode("clientmapconfig");
            var items = config.SelectNodes("viewitemconfig");
            System.Xml.XmlNode nodeRem = null;
            foreach (System.Xml.XmlNode node in items)
            {
                if (node.Attributes["viewitemid"].InnerText.Equals(viewItemId))
                {
                    nodeRem = node;
                    found = true;
                    break;
                }
            }

            if (found)
                config.RemoveChild(nodeRem);

            Settings.Default.MonitorControlLocation = xdoc.InnerXml;
            Settings.Default.Save();
        }

        /// <summary>
        /// A double-click on the top panel forgets the saved position and recentres the window.
        /// Clearing mouse_is_down stops the follow timer from moving it, and isDoubleClickPerformed
        /// makes the following mouse-up skip saving.
        /// </summary>
        private void TopPanelLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                this.mouse_is_down = false;
                this.isDoubleClickPerformed = true;
                deleteSavedLocation();
                resetLocation();
            }
        }

        /// <summary>
        /// Centres the window horizontally on the primary screen and puts its top edge at
        /// mid-height, from the bounds' width and height only: 1920 by 1080 with a 300-wide window
        /// gives Left 810 and Top 540.
        /// </summary>
        private void resetLocation()
        {
            System.Drawing.Rectangle bounds = ControllerManagerExtension.Instance.getPrimaryScreenBounds();
            int x = (bounds.Width / 2) - ((int) this.Width / 2);
            int y = bounds.Height / 2;
            Left = x;
            Top = y;
        }

        #endregion

        /// <summary>
        /// Win32 index of the window style and the WS_SYSMENU style bit, used with GetWindowLong
        /// and SetWindowLong below.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 524288;

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Clears WS_SYSMENU from the window style once the window handle exists, which removes the
        /// system menu and with it the caption buttons.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
    }
}
