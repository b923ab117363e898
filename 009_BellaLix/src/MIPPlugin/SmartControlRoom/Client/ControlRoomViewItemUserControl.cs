/*
 * Runs a control-room map view as a WinForms control: it builds the context menus, a deploy button
 * with a "Discard and Reload" dropdown, a map selector combo and a sliding scenario panel, and
 * wires them to handlers. setSetupConfigurationMode switches between setup and live mode, raising
 * SetupEntered or SetupLeaved and showing or hiding the per-camera setup buttons. initMapBounds
 * works out where the background image sits inside the control, and relocateMonitorControl places
 * the monitor form and the combo. Host code pushes data in through setMonitors, setMapCombo,
 * setScenarioButtons and updateOutputState/updateInputState. These share fields such as
 * isSetupMode, mapComboContent and the button dictionaries, so setScenarioButtons depends on the
 * mode set beforehand.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.ControlRoomContent.MapControls;
using BellaLix.Plugin.Map.MapContentType.MapContent.MapControls;
using BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.MapItems.Display.UI;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.ImageProcess;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.MapContentType.MapItems.SlidingPanel;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using MonitorControlForm = BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI.MonitorControlForm;

#endregion

namespace BellaLix.MIPPlugin.SmartControlRoom.Client;

public partial class ControlRoomViewItemUserControl : Control
{
    /// <summary>
    /// Creates every menu, the combo, the label and the panel, and configures them between
    /// SuspendLayout and ResumeLayout(false). The device-IO and abstract-item menus get hard-coded
    /// texts instead of resources. The two recording items on the camera menu get no Click handler
    /// here; updateCulture attaches those handlers and hides the items.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new ComponentResourceManager(typeof(ControlRoomViewItemUserControl));
        toolTip = new ToolTip(components);
        buttonContextMenuSetup = new ContextMenuStrip(components);
        deleteMenuItem = new ToolStripMenuItem();
        modifyMenuItem = new ToolStripMenuItem();
        changeIconMenuItem = new ToolStripMenuItem();
        changeIconInactiveMenuItem = new ToolStripMenuItem();
        toolStripSeparator5 = new ToolStripSeparator();
        copyToolStripMenuItem = new ToolStripMenuItem();
        camButtonContextMenu = new ContextMenuStrip(components);
        deviceIOButtonContextMenu = new ContextMenuStrip(components);
        goToPresetToolStripMenuItem = new ToolStripMenuItem();
        camButtonSendToMenuItem = new ToolStripMenuItem();
        deviceIOButtonActivateMenuItem = new ToolStripMenuItem();
        deviceIOButtonDeactivateMenuItem = new ToolStripMenuItem();
        deviceIOButtonResetCounterMenuItem = new ToolStripMenuItem();
        abstractItemButtonContextMenu = new ContextMenuStrip(components);
        abstractItemButtonActivateMenuItem = new ToolStripMenuItem();
        abstractItemButtonDeactivateMenuItem = new ToolStripMenuItem();
        recordForDefaultMinutesToolStripMenuItem = new ToolStripMenuItem();
        stopRecordingToolStripMenuItem = new ToolStripMenuItem();
        generalContextMenu = new ContextMenuStrip(components);
        menuItemCreateViewPoint = new ToolStripMenuItem();
        menuItemCreateNewScenario = new ToolStripMenuItem();
        menuItemCreateCommand = new ToolStripMenuItem();
        toolStripSeparator6 = new ToolStripSeparator();
        pasteToolStripMenuItem = new ToolStripMenuItem();
        toolStripButton1 = new ToolStripButton();
        toolStripMapCombo = new ComboBox();
        _BtnDeploySettings = new DropDownImageButton();
        var ContextMenuReload = new ContextMenuStrip();
        ContextMenuReload.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
        ContextMenuReload.ShowImageMargin = false;
        ContextMenuReload.BackColor = Color.Black;
        ContextMenuReload.ForeColor = Color.WhiteSmoke;
        ContextMenuReload.Items.Add("Discard and Reload", null, (s, e) => ReloadConfigPressed());
        _BtnDeploySettings.DropDownMenu = ContextMenuReload;
        _BtnDeploySettings.Text = "Deploy Settings";
        _BtnDeploySettings.Size = new Size(250, 50);
        _BtnDeploySettings.Font = new Font(FontFamily.GenericSansSerif, 15, FontStyle.Bold);
        _BtnDeploySettings.Location = new Point(5, 5);
        _BtnDeploySettings.Click += _BtnDeploySettings_Click;
        _BtnDeploySettings.Visible = false;
        _BtnDeploySettings.BackgroundImage = Resources.bg_deploy;
        _BtnDeploySettings.ForeColor = Color.WhiteSmoke;
        _LblLicensing = new Label();
        slidingScenarioPanel = new SlidingPanel();
        buttonContextMenuSetup.SuspendLayout();
        camButtonContextMenu.SuspendLayout();
        deviceIOButtonContextMenu.SuspendLayout();
        generalContextMenu.SuspendLayout();
        SuspendLayout();
        //
        // toolTip
        //
        toolTip.AutoPopDelay = 5000;
        toolTip.InitialDelay = 0;
        toolTip.ReshowDelay = 500;
        toolTip.ShowAlways = true;
        //
        // buttonContextMenu
        //
        buttonContextMenuSetup.Items.AddRange(new ToolStripItem[]
        {
            deleteMenuItem,
            modifyMenuItem,
            changeIconMenuItem,
            changeIconInactiveMenuItem,
            toolStripSeparator5,
            copyToolStripMenuItem
        });
        buttonContextMenuSetup.Name = "buttonContextMenu";
        resources.ApplyResources(buttonContextMenuSetup, "buttonContextMenuSetup");
        //
        // deleteMenuItem
        //
        deleteMenuItem.Name = "deleteMenuItem";
        resources.ApplyResources(deleteMenuItem, "deleteMenuItem");
        deleteMenuItem.Click += deleteMenuItem_Click;
        //
        // modifyMenuItem
        //
        modifyMenuItem.Name = "modifyMenuItem";
        resources.ApplyResources(modifyMenuItem, "modifyMenuItem");
        modifyMenuItem.Click += modifyMenuItemClicked;
        //
        // changeIconMenuItem
        //
        changeIconMenuItem.Name = "changeIconMenuItem";
        resources.ApplyResources(changeIconMenuItem, "changeIconMenuItem");
        changeIconMenuItem.Click += changeIconMenuItem_Click;
        //
        // changeIconInactive
        //
        changeIconInactiveMenuItem.Name = "changeIconInactiveMenuItem";
        resources.ApplyResources(changeIconInactiveMenuItem, "changeIconInactiveMenuItem");
        changeIconInactiveMenuItem.Click += changeIconInactiveMenuItem_Click;
        //
        // toolStripSeparator5
        //
        toolStripSeparator5.Name = "toolStripSeparator5";
        resources.ApplyResources(toolStripSeparator5, "toolStripSeparator5");
        //
        // copyToolStripMenuItem
        //
        copyToolStripMenuItem.Name = "copyToolStripMenuItem";
        resources.ApplyResources(copyToolStripMenuItem, "copyToolStripMenuItem");
        copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
        //
        // camButtonContextMenu
        //
        camButtonContextMenu.Items.AddRange(new ToolStripItem[]
        {
            goToPresetToolStripMenuItem,
            camButtonSendToMenuItem,
            recordForDefaultMinutesToolStripMenuItem,
            stopRecordingToolStripMenuItem
        });
        camButtonContextMenu.Name = "camButtonContextMenu";
        resources.ApplyResources(camButtonContextMenu, "camButtonContextMenu");
        //
        // deviceIOButtonActivateMenuItem
        //
        deviceIOButtonActivateMenuItem.Name = "deviceIOButtonActivateMenuItem";
        deviceIOButtonActivateMenuItem.Text = "Activate";
        deviceIOButtonActivateMenuItem.Click += DeviceIOButtonActivateMenuItem_Click;
        //
        // deviceIOButtonDeactivateMenuItem
        //
        deviceIOButtonDeactivateMenuItem.Name = "deviceIOButtonDeactivateMenuItem";
        deviceIOButtonDeactivateMenuItem.Text = "Deactivate";
        deviceIOButtonDeactivateMenuItem.Click += DeviceIOButtonDeactivateMenuItem_Click;
        //
        // deviceIOButtonResetCounterMenuItem
        //
        deviceIOButtonResetCounterMenuItem.Name = "deviceIOButtonResetCounterMenuItem";
        deviceIOButtonResetCounterMenuItem.Text = "Reset Counter";
        deviceIOButtonResetCounterMenuItem.Click += DeviceIOButtonResetCounterMenuItem_Click;
        //
        // deviceIOButtonContextMenu
        //
        deviceIOButtonContextMenu.Items.AddRange(new ToolStripItem[]
        {
            deviceIOButtonActivateMenuItem, deviceIOButtonDeactivateMenuItem, deviceIOButtonResetCounterMenuItem
        });
        //
        // abstractItemButtonActivateMenuItem
        //
        abstractItemButtonActivateMenuItem.Name = "abstractItemButtonActivateMenuItem";
        abstractItemButtonActivateMenuItem.Text = "Activate";
        abstractItemButtonActivateMenuItem.Click += AbstractItemButtonActivateMenuItem_Click;
        //
        // abstractItemButtonDeactivateMenuItem
        //
        abstractItemButtonDeactivateMenuItem.Name = "abstractItemButtonDeactivateMenuItem";
        abstractItemButtonDeactivateMenuItem.Text = "Deactivate";
        abstractItemButtonDeactivateMenuItem.Click += AbstractItemButtonDeactivateMenuItem_Click;
        //
        // abstractItemButtonContextMenu
        //
        abstractItemButtonContextMenu.Items.AddRange(new ToolStripItem[]
        {
            abstractItemButtonActivateMenuItem, abstractItemButtonDeactivateMenuItem
        });
        //
        // goToPresetToolStripMenuItem
        //
        goToPresetToolStripMenuItem.Name = "goToPresetToolStripMenuItem";
        resources.ApplyResources(goToPresetToolStripMenuItem, "goToPresetToolStripMenuItem");
        //
        // camButtonSendToMenuItem
        //
        camButtonSendToMenuItem.Name = "camButtonSendToMenuItem";
        resources.ApplyResources(camButtonSendToMenuItem, "camButtonSendToMenuItem");
        //
        // recordForDefaultMinutesToolStripMenuItem
        //
        recordForDefaultMinutesToolStripMenuItem.Name = "recordForDefaultMinutesToolStripMenuItem";
        resources.ApplyResources(recordForDefaultMinutesToolStripMenuItem, "recordForDefaultMinutesToolStripMenuItem");
        //
        // stopRecordingToolStripMenuItem
        //
        stopRecordingToolStripMenuItem.Name = "stopRecordingToolStripMenuItem";
        resources.ApplyResources(stopRecordingToolStripMenuItem, "stopRecordingToolStripMenuItem");
        //
        // generalContextMenu
        //
        generalContextMenu.Items.AddRange(new ToolStripItem[]
        {
            menuItemCreateViewPoint, menuItemCreateNewScenario, menuItemCreateCommand, toolStripSeparator6,
            pasteToolStripMenuItem
        });
        generalContextMenu.Name = "generalContextMenu";
        resources.ApplyResources(generalContextMenu, "generalContextMenu");
        //
        // menuItemCreateViewPoint
        //
        menuItemCreateViewPoint.Name = "menuItemCreateViewPoint";
        resources.ApplyResources(menuItemCreateViewPoint, "menuItemCreateViewPoint");
        menuItemCreateViewPoint.Click += menuItemCreateViewPoint_Click;
        //
        // menuItemCreateNewScenario
        //
        menuItemCreateNewScenario.Name = "menuItemCreateNewScenario";
        resources.ApplyResources(menuItemCreateNewScenario, "menuItemCreateNewScenario");
        menuItemCreateNewScenario.Click += menuItemCreateNewScenario_Click;
        //
        // menuItemCreateCommand
        //
        menuItemCreateCommand.Name = "menuItemCreateCommand";
        resources.ApplyResources(menuItemCreateCommand, "menuItemCreateCommand");
        menuItemCreateCommand.Click += menuItemCreateCommand_Click;
        //
        // toolStripSeparator6
        //
        toolStripSeparator6.Name = "toolStripSeparator6";
        resources.ApplyResources(toolStripSeparator6, "toolStripSeparator6");
        //
        // pasteToolStripMenuItem
        //
        pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
        resources.ApplyResources(pasteToolStripMenuItem, "pasteToolStripMenuItem");
        pasteToolStripMenuItem.Click += pasteToolStripMenuItem_Click;
        //
        // toolStripButton1
        //
        toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resources.ApplyResources(toolStripButton1, "toolStripButton1");
        toolStripButton1.Name = "toolStripButton1";
        //
        // toolStripMapCombo
        //
        resources.ApplyResources(toolStripMapCombo, "toolStripMapCombo");
        toolStripMapCombo.BackColor = SystemColors.Info;
        toolStripMapCombo.DropDownStyle = ComboBoxStyle.DropDownList;
        toolStripMapCombo.Items.AddRange(new object[] { resources.GetString("toolStripMapCombo.Items") });
        toolStripMapCombo.Name = "toolStripMapCombo";
        toolStripMapCombo.SelectedIndexChanged += changeMapComboSelected;
        //
        // _LblLicensing
        //
        resources.ApplyResources(_LblLicensing, "_LblLicensing");
        _LblLicensing.Name = "_LblLicensing";
        //
        // slidingScenarioPanel
        //
        slidingScenarioPanel.BackColor = Color.Transparent;
        resources.ApplyResources(slidingScenarioPanel, "slidingScenarioPanel");
        slidingScenarioPanel.Name = "slidingScenarioPanel";
        //
        // ControlRoomViewItemUserControl
        //
        BackgroundImage = Resources.control_room;
        resources.ApplyResources(this, "$this");
        Controls.Add(_LblLicensing);
        Controls.Add(toolStripMapCombo);
        Controls.Add(slidingScenarioPanel);
        Controls.Add(_BtnDeploySettings);
        DoubleBuffered = true;
        Name = "ControlRoomViewItemUserControl";
        SizeChanged += SizeChangedRepaint;
        Click += MapContentHolderForm_Click;
        DoubleClick += MapContentHolderForm_DoubleClick;
        MouseDown += MapContentHolderForm_MouseDown;
        MouseMove += ControlRoomViewItemUserControl_MouseMove;
        MouseUp += ControlRoomViewItemUserControl_MouseUp;
        buttonContextMenuSetup.ResumeLayout(false);
        camButtonContextMenu.ResumeLayout(false);
        generalContextMenu.ResumeLayout(false);
        deviceIOButtonContextMenu.ResumeLayout(false);
        ResumeLayout(false);
    }

    /// <summary>
    /// Runs from the deploy button's dropdown item and hands the discard-and-reload work to
    /// _viewItemManager.
    /// </summary>
    private void ReloadConfigPressed()
    {
        _viewItemManager.ReloadProperties();
    }

    public bool IsDeployButtonVisible
    {
        get { return _BtnDeploySettings.Visible; }
        set
        {
            // Recentres the button on every set, including when it is being hidden. With Width 800
            // and a button width of 250, integer division gives x = 400 - 125 = 275, at y 0.
            _BtnDeploySettings.Location = new Point(Width / 2 - _BtnDeploySettings.Width / 2, 0);

            _BtnDeploySettings.Visible = value;
        }
    }

    private void _BtnDeploySettings_Click(object sender, EventArgs e)
    {
        // A plain click saves with DoSaveProperties(true); discarding goes only through the
        // dropdown path in ReloadConfigPressed.
        _viewItemManager.DoSaveProperties(true);
    }


    private void updateCulture()
    {
        // Overwrites the resource texts applied in InitializeComponent with the
        // MapContentControlResources strings; items not listed here keep their earlier texts.
        modifyMenuItem.Text = MapContentControlResources.ModifyItemText;
        deleteMenuItem.Text = MapContentControlResources.DeleteItemText;
        changeIconMenuItem.Text = MapContentControlResources.ChangeIconText;
        changeIconInactiveMenuItem.Text = MapContentControlResources.ChangeIconInactiveText;
        copyToolStripMenuItem.Text = MapContentControlResources.CopyItemText;
        pasteToolStripMenuItem.Text = MapContentControlResources.PasteItemText;
        camButtonSendToMenuItem.Text = MapContentControlResources.SendToMenuItemText;
        goToPresetToolStripMenuItem.Text = MapContentControlResources.GoToPreset;
        menuItemCreateNewScenario.Text = MapContentControlResources.CreateScenario;
        menuItemCreateViewPoint.Text = MapContentControlResources.CreateViewpoint;
        slidingScenarioPanel.Text = MapContentControlResources.Scenario;

        recordForDefaultMinutesToolStripMenuItem.Visible = false;
        stopRecordingToolStripMenuItem.Visible = false;

        // Handlers are added on each call, so each extra call adds another subscription.
        recordForDefaultMinutesToolStripMenuItem.Click += recordDefaultMinutesToolStripMenuItem_Click;
        stopRecordingToolStripMenuItem.Click += stopRecordingToolStripMenuItem_Click;
    }

    public void setEmptyConfiguration()
    {
        BackgroundImage = Resources.control_room;
        BackgroundImageLayout = ImageLayout.Zoom;

        // Clearing the items resets the selection, so setting index 0 on the single emptyCombo
        // entry can raise changeMapComboSelected, which is still attached.
        if (mapComboContent != null) mapComboContent.Clear();
        if (toolStripMapCombo != null)
        {
            toolStripMapCombo.Items.Clear();
            toolStripMapCombo.Items.AddRange(new object[] { emptyCombo });
            toolStripMapCombo.SelectedIndex = 0;
        }

        // Removes the camera, output and map buttons and then re-places the monitor form, so the
        // control shows only the default background.
        removeCamerasFromMap();
        removeOutputsFromMap();
        removeMapsFromMap();
        relocateMonitorControl();
    }

    public void initMapBounds(int mapIndex)
    {
        shownMapIndex = mapIndex;

        // Stores the screen position from PointToScreen(Location). The later branches give the
        // letterboxed map rectangle inside the control's bounds.
        startScreenX = PointToScreen(Location).X;
        startScreenY = PointToScreen(Location).Y;

        var boundWidth = Bounds.Width;
        var boundHeight = Bounds.Height;

        var backgroundImgWidth = BackgroundImage.Width;
        var backgroundImgHeight = BackgroundImage.Height;

        var widthRatio = backgroundImgWidth / (float)boundWidth;
        var resizedHeight = (int)(backgroundImgHeight / widthRatio);
        // Example: a 1600x900 image in 800x600 bounds gives widthRatio 2 and resizedHeight 450 <
        // 600. The map fills the width (800x450) and startMapY = 75.
        if (resizedHeight < boundHeight)
        {
            //fit to width
            mapWidth = boundWidth;
            startMapX = 0;
            mapHeight = resizedHeight;
            startMapY = (boundHeight - mapHeight) / 2;
        }
        else
        {
            // Example: a 1000x1000 image in 800x600 gives resizedHeight 800, which is not below
            // 600. heightRatio is 1.667, so mapWidth = 600, mapHeight = 600 and startMapX = 100.
            var heightRatio = backgroundImgHeight / (float)boundHeight;
            mapWidth = (int)(backgroundImgWidth / heightRatio);
            mapHeight = boundHeight;
            startMapY = 0;
            startMapX = (boundWidth - mapWidth) / 2;
        }

        // The monitor form is repositioned only while this control is visible.
        if (Visible)
            relocateMonitorControl();

        // Leaves a 50 px horizontal and 100 px vertical margin for the scenario panel.
        // Instance_AppereanceNeedsChange applies the same margins through SetMaxSize.
        slidingScenarioPanel.MaxSize = new Size(boundWidth - 50, boundHeight - 100);

        relocateScenarioControl();
    }

    /// <summary>
    /// Subscribed in setScenarioButtons. It recomputes the panel limit from the current bounds and
    /// then asks the shared SlidingForm to refresh.
    /// </summary>
    private void Instance_AppereanceNeedsChange(object sender, EventArgs e)
    {
        var width = Bounds.Width;
        var height = Bounds.Height;
        slidingScenarioPanel.SetMaxSize(new Size(width - 50, height - 100));
        SlidingForm.Instance.updateForm();
    }


    private void FireClickEvent()
    {
        if (ExecuteFireClickEvent != null)
            ExecuteFireClickEvent(this, new EventArgs());
    }


    private void FireDoubleClickEvent()
    {
        if (ExecuteFireDoubleClickEvent != null)
            ExecuteFireDoubleClickEvent(this, new EventArgs());
    }


    private void reinitFormSetup()
    {
        if (controlSizeControl != null)
        {
            // Unsubscribes before closing, so the closed instance can no longer call
            // controlSizeControl_SizeChangedEvent. A fresh instance is then created for setup
            // mode.
            controlSizeControl.SizeChangedEvent -= controlSizeControl_SizeChangedEvent;
            controlSizeControl.Close();
            controlSizeControl = null;
        }

        controlSizeControl = new ControlSizeControl();
        controlSizeControl.SizeChangedEvent += controlSizeControl_SizeChangedEvent;

        // Any exception from an ExecuteFireClickEvent subscriber is swallowed, so entering setup
        // mode continues to the button loop.
        try
        {
            FireClickEvent();
        }
        catch (Exception)
        {
        }

        foreach (var cameraButtons in cameraButtonDictionary.Values)
        {
            // Element 2 of each camera entry is read as a Button[] and indices 0 to 7 are touched,
            // so each entry must hold at least eight buttons there.
            var buttons = cameraButtons[2] as Button[];
            for (var j = 0; j < 8; j++) buttons[j].Visible = true;
        }
    }

    private void reinitFormLive()
    {
        // Live mode closes the size control without creating a new one. It then hides the same
        // eight buttons per camera that setup mode shows.
        if (controlSizeControl != null)
        {
            controlSizeControl.SizeChangedEvent -= controlSizeControl_SizeChangedEvent;
            controlSizeControl.Close();
            controlSizeControl = null;
        }

        foreach (var cameraButtons in cameraButtonDictionary.Values)
        {
            var buttons = cameraButtons[2] as Button[];
            for (var j = 0; j < 8; j++) buttons[j].Visible = false;
        }
    }

    public event EventHandler SetupEntered;
    public event EventHandler SetupLeaved;

    public void setSetupConfigurationMode(bool setupMode)
    {
        // The flag is set before the events fire, so handlers of SetupEntered or SetupLeaved
        // already see the new mode.
        isSetupMode = setupMode;

        if (!isSetupMode)
        {
            if (SetupLeaved != null)
                SetupLeaved(this, new EventArgs());
            reinitFormLive();
        }
        else
        {
            if (SetupEntered != null)
                SetupEntered(this, new EventArgs());
            reinitFormSetup();
        }
    }

    public void relocateMonitorControl()
    {
        try
        {
            // Pins the map combo 50 px from the right edge and 7 px from the top.
            toolStripMapCombo.Location = new Point(Width - toolStripMapCombo.Width - 50, 7);
            var monitorControl = MonitorControl;

            if (monitorControl != null)
            {
                var position = monitorControl.getSavedLocation();
                // When no location is saved, (-1,-1), or the saved point lies outside the virtual
                // screen, placement is deferred through the owner window's dispatcher. Otherwise
                // the saved point is used directly.
                if (position.X == -1 && position.Y == -1 || !isOnScreen(position))
                    ownerMainWindow.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        try
                        {
                            var gdiStartPoint = PointToScreen(Location);
                            // Puts the form at the control's left and 5 px above its bottom. With
                            // a start point of (100,200), Height 600 and a form height of 150, it
                            // goes to (100,645).
                            Point point = new(gdiStartPoint.X,
                                gdiStartPoint.Y + Height - monitorControl.Height - 5);

                            if (gdiStartPoint.X != 9) monitorControl.Location = point;
                        }
                        catch (Exception)
                        {
                        }
                    }));
                else
                    monitorControl.Location = position;
            }
        }
        catch (Exception)
        {
        }
    }

    private bool isOnScreen(Point p)
    {
        // The virtual screen rectangle starts at its left and top edges, which are negative when
        // monitors sit left of or above the primary.
        Rectangle screenArea = new((int)System.Windows.SystemParameters.VirtualScreenLeft,
            (int)System.Windows.SystemParameters.VirtualScreenTop,
            (int)System.Windows.SystemParameters.VirtualScreenWidth,
            (int)System.Windows.SystemParameters.VirtualScreenHeight);
        // Rectangle.Contains includes the left and top edges and excludes the right and bottom
        // ones.
        return screenArea.Contains(p);
    }

    private void relocateScenarioControl()
    {
        // Only ever shows the sliding form, when auto-hide is off; it never hides it.
        if (SlidingForm.Instance.AutoHideDisabled)
            SlidingForm.Instance.Visible = true;
    }


    internal void setScenarioButtons(List<ScenarioView> scenarioViewsList)
    {
        // The list is rebuilt from scratch on each call, so stale scenario buttons never carry
        // over.
        scenarioButtons.Clear();

        // An empty list still updates the panel, so its previous buttons are removed.
        if (scenarioViewsList.Count > 0)
        {
            // Only manual scenarios become buttons; all other scenarios in the list are skipped.
            foreach (var scenarioView in scenarioViewsList)
                if (scenarioView.IsManualScenario)
                {
                    Button button = new()
                    {
                        FlatStyle = FlatStyle.Flat,
                        Text = scenarioView.ScenarioName
                    };

                    button.FlatAppearance.BorderSize = 1;
                    button.FlatAppearance.BorderColor = ClientControl.Instance.Theme.BackgroundColor;
                    button.BackColor = ClientControl.Instance.Theme.BackgroundColor;
                    button.ForeColor = ClientControl.Instance.Theme.TextColor;

                    button.Name = scenarioView.ScenarioName;

                    // The tag carries the ScenarioView under the "SCENARIOITEM" key, so the click
                    // and mouse-down handlers can find which scenario was pressed.
                    button.Tag = new TaggedItemShared("SCENARIOITEM", scenarioView);
                    button.Click += _ViewScenarioButtonClicked;
                    button.MouseDown += _ScenarioButtonMouseDown;
                    button.TextAlign = ContentAlignment.TopCenter;

                    button.Visible = scenarioView.IsManualScenario;

                    if (isSetupMode)
                    {
                        button.Visible = true;
                        if (!scenarioView.IsManualScenario)
                        {
                            var stringGuid = scenarioView.AlarmGuid.ToString();
                            var emptyGuid = Guid.Empty;
                            if (stringGuid.Equals(emptyGuid.ToString()))
                                button.Image = alertImage_InActive;
                            else
                                button.Image = alertImage_Active;
                        }
                    }

                    scenarioButtons.Add(button);
                }
        }

        slidingScenarioPanel.UpdateScenarios(scenarioButtons);

        // The panel stays visible in setup mode even with no buttons, so scenarios can still be
        // added. The AppereanceNeedsChange handler is removed before it is added, so only one
        // subscription exists.
        if (slidingScenarioPanel.ScenarioButtonAmount == 0 && !isSetupMode)
        {
            slidingScenarioPanel.Visible = false;
        }
        else
        {
            slidingScenarioPanel.Visible = true;
            SlidingForm.Instance.AppereanceNeedsChange -= Instance_AppereanceNeedsChange;
            SlidingForm.Instance.AppereanceNeedsChange += Instance_AppereanceNeedsChange;
        }
    }


    public void removeMonitorControl(bool dispose)
    {
        // A form marked IsAlwaysShown stays visible. With dispose true, it is still deregistered
        // from MonitorControlFormController.
        var monitorControl = MonitorControl;
        if (monitorControl != null)
            if (!monitorControl.IsAlwaysShown)
                monitorControl.Visible = false;

        if (monitorControl != null & dispose)
            MonitorControlFormController.Instance.removeMonitorControl(monitorControl);
    }

    public void showMonitorControl()
    {
        var monitorControl = MonitorControl;

        if (monitorControl != null)
        {
            monitorControl.Visible = true;
            monitorControl.BringToFront();
            // Bringing the form to the front before relocating puts it back in its saved spot or
            // at the default corner.
            relocateMonitorControl();
        }
    }

    public void setMonitors(List<Monitor> newMonitorsList, bool hideUnauthorizedMonitors,
        bool allowMonitorRelocation, bool isAlwaysShown, string viewItemId, bool isXDisplayLicenseActivated)
    {
        // The "Send To" submenu is rebuilt on each call from the new list.
        camButtonSendToMenuItem.DropDownItems.Clear();

        // Sorts the caller's list in place and keeps that same list as monitorList, so the caller
        // sees the new order.
        newMonitorsList.Sort(new MonitorIndexComparer());
        monitorList = newMonitorsList;
        monitorCount = monitorList.Count;

        foreach (var monitor in monitorList)
        {
            var ignore = hideUnauthorizedMonitors;
            // A monitor is left out of the menu only when hiding is on and it is unauthorized or
            // not globally visible. monitorList still holds every monitor for updateMonitorTable.
            ignore = hideUnauthorizedMonitors && (monitor.IsNotAuthorized || monitor.MonitorVisibleGlobal == false);

            if (!ignore)
            {
                ToolStripItem tmpItem = new ToolStripMenuItem();
                tmpItem.Name = monitor.Name;
                tmpItem.Text = monitor.Name;
                tmpItem.Tag = monitor;
                tmpItem.Click += sendToMonitorItem_Click;
                camButtonSendToMenuItem.DropDownItems.Add(tmpItem);
            }
        }

        var monitorControl = MonitorControl;

        if (monitorControl == null)
        {
            // A new form starts hidden, is registered with the controller, and gets its owner
            // window. An existing form is re-pointed to this control and made visible.
            monitorControl = new MonitorControlForm(false,
                hideUnauthorizedMonitors, allowMonitorRelocation, viewItemId, this);
            MonitorControlFormController.Instance.addMonitorControl(monitorControl);
            monitorControl.Visible = false;
            setOwnerWindow(monitorControl);
        }
        else
        {
            monitorControl.OwnerControl = this;
            monitorControl.setHideUnauthorizedMonitors(hideUnauthorizedMonitors);
            monitorControl.setAllowFormRelocation(allowMonitorRelocation);
            monitorControl.Visible = true;
        }

        if (monitorControl.SelectedMonitor == null)
        {
            // With no selection, the second monitor in sorted order is chosen when there are at
            // least two. For example, [A,B,C] selects B; a single monitor selects A.
            if (monitorList.Count > 1)
                monitorControl.SelectedMonitor = monitorList[1];
            else if (monitorList.Count > 0) monitorControl.SelectedMonitor = monitorList[0];
        }

        // Removing before adding keeps exactly one CheckedChanged subscription across repeated
        // calls.
        monitorControl.CheckedChanged -= monitor_CheckedChanged;
        monitorControl.CheckedChanged += monitor_CheckedChanged;
        monitorControl.IsXDisplayLicenseActivated = isXDisplayLicenseActivated;
        monitorControl.updateMonitorTable(monitorList, monitorControl.SelectedMonitor);
        monitorControl.IsAlwaysShown = isAlwaysShown;
    }

    public void setMapCombo(List<string[]> comboContent, Guid selectedMap)
    {
        // A null list leaves the combo untouched. Each row is [display text, map GUID string].
        if (comboContent != null)
        {
            if (checkMapsHasChanged(comboContent))
            {
                mapComboContent = comboContent;
                toolStripMapCombo.Items.Clear();
                for (var i = 0; i < mapComboContent.Count; i++)
                {
                    toolStripMapCombo.Items.Add(mapComboContent[i][0]);
                    // Guid.ToString() yields the lowercase hyphenated form and Equals is
                    // case-sensitive, so row GUIDs must use that exact form to match. Setting the
                    // index here raises changeMapComboSelected.
                    if (mapComboContent[i][1].Equals(selectedMap.ToString())) toolStripMapCombo.SelectedIndex = i;
                }
            }

            // This compares the GUID of the selected row to the map GUID. The remapping below is
            // guarded by swapping the handler out, so setting the index from code does not raise a
            // user map change. With nothing selected, the remapping runs as well.
            if (toolStripMapCombo.SelectedIndex < 0 ||
                !mapComboContent[toolStripMapCombo.SelectedIndex][1].Equals(selectedMap.ToString()))
            {
                //seems tobe longer because of the removing and adding of the eventhandler
                //but downside is that the is no change of a user selected map
                toolStripMapCombo.SelectedIndexChanged -= changeMapComboSelected;
                // If no row matches selectedMap, the previous selection stays.
                for (var i = 0; i < mapComboContent.Count; i++)
                    if (mapComboContent[i][1].Equals(selectedMap.ToString()))
                    {
                        toolStripMapCombo.SelectedIndex = i;
                        break;
                    }

                toolStripMapCombo.SelectedIndexChanged += changeMapComboSelected;
            }
        }
    }

    /// <summary>
    /// Returns the index given to initMapBounds, not the combo's current index.
    /// </summary>
    public int SelectedMapIndex => shownMapIndex;

    /// <summary>
    /// Compares both columns row by row in order, so the same rows in a different order count as a
    /// change. A first call with mapComboContent still null always counts as a change.
    /// </summary>
    private bool checkMapsHasChanged(List<string[]> comboContent)
    {
        if (mapComboContent == null)
            return true;

        if (comboContent.Count != mapComboContent.Count)
            return true;

        for (var i = 0; i < comboContent.Count; i++)
            if (!mapComboContent[i][0].Equals(comboContent[i][0]) ||
                !mapComboContent[i][1].Equals(comboContent[i][1]))
                return true;

        return false;
    }

    internal void updateOutputState(MapOutput output)
    {
        object[] outputButton = null;
        // Element 0 of the dictionary entry is the output's Button; outputs without an entry are
        // ignored.
        outputButtonDictionary.TryGetValue(output, out outputButton);
        if (outputButton != null)
        {
            var button = outputButton[0] as Button;
            var useIcon = true;
            // A default inactive icon path means the button shows an overlay image. A custom icon
            // means the button swaps its background image.
            if (output.IconImagePath_inactive.Equals(MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE)) useIcon = false;

            if (!useIcon)
            {
                if (output.IsActivated)
                {
                    // The overlay is 2 px smaller in each direction; a 40x40 button gets a 38x38
                    // image.
                    button.Image = ImageProcessor.resizeImage(imageOutputActivated,
                        new Size(button.Size.Width - 2, button.Size.Height - 2));
                    button.ImageAlign = ContentAlignment.MiddleCenter;
                }
                else
                {
                    button.Image = null;
                }
            }
            else
            {
                if (output.IsActivated)
                {
                    // A missing active or inactive background falls back to DefaultImageOutput, so
                    // the button never loses its picture.
                    if (output.BackgroundImage_Active != null)
                        button.BackgroundImage = output.BackgroundImage_Active;
                    else
                        button.BackgroundImage = DefaultImageOutput;
                }
                else
                {
                    if (output.BackgroundImage_Inactive != null)
                        button.BackgroundImage = output.BackgroundImage_Inactive;
                    else
                        button.BackgroundImage = DefaultImageOutput;
                }
            }
        }
    }

    internal void updateInputState(MapAlert input)
    {
        // Finds the button through the alert GUID and uses the same overlay as outputs. No button
        // found means nothing changes.
        var button = searchAlert(input.AlertGuid);

        if (button != null)
        {
            if (input.IsActivated)
                button.Image =
                    ImageProcessor.resizeImage(imageOutputActivated,
                        new Size(button.Size.Width - 2, button.Size.Height - 2));
            else
                button.Image = null;
        }
    }
}
