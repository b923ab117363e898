/*
 * Builds and opens the scenario dialogs for this view item manager. openModifyScenarioViewFrame
 * loads an existing scenario into a new CreateScenarioViewForm, as itself or as a copy.
 * openCreateAlertScenarioFrame opens the same form pre-named after the alert item it resolves.
 * Both methods fill the same two trees: cameras with their PTZ choices plus all map viewpoints,
 * and the configured alerts that no scenario uses yet. Both wire the form's new-scenario event to
 * addScenarioView, so saving the dialog comes back into this class. The file also maps Ctrl+Alt+S
 * and Ctrl+Alt+L to configuration export and import, and declares the state-update delegate types
 * and numeric map-send codes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VideoOS.Platform;
using VideoOS.Platform.Client;

using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapProperties;
using MapHandler = BellaLix.Plugin.Map.MapHandler;
    
namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// The ViewItemManager instances are loaded on demand, one for each instance placed an a view.
    /// The ViewItemManger class maintains any state that should be retained while the visual
    /// ViewItemUserControl is hidden from view, for example when applications are switched.
    /// </summary>
    public partial class ControlRoomViewItemManager : VideoOS.Platform.Client.ViewItemManager
    {
        #region VMS ViewItemManager

        /// <summary>
        /// Static, so a single list is shared by every ControlRoomViewItemManager instance in the
        /// process, not kept per view item like the rest of the manager's state.
        /// </summary>
        static List<object> STATIC_CONTROL_LIST = new List<object>();

        /// <summary>
        /// Opens the scenario editor filled from the scenario stored under scenarioGuid. With
        /// createCopy true, the form gets a fresh id and the name plus " - (Copy)", so saving
        /// produces a separate manual scenario. An unknown guid makes getScenarioViewById return
        /// null and the method does nothing.
        /// </summary>
        void openModifyScenarioViewFrame(Guid scenarioGuid, bool createCopy)
        {
            ScenarioView currentScenario = getScenarioViewById(scenarioGuid);

            if (currentScenario != null)
            {
                // Open Scenario view dialog
                CreateScenarioViewForm scenarioViewForm = new CreateScenarioViewForm(_mapViewItem);
                // A Form's Location is in screen coordinates, while the user control's Location is
                // relative to its parent. The dialog therefore sits 150 pixels right of that
                // offset and 100 pixels from the top of the screen.
                scenarioViewForm.Location = new Point(viewItemUserControl.Location.X + 150, 100);
                // Placeholder only; the real scenario name is assigned further down, after the
                // trees are built.
                scenarioViewForm.ScenarioName = "Scenario";

                //Fill the monitor combo
                scenarioViewForm.updateMonitorCombo(_mapViewItem.DisplayMonitors);

                //Select the map combo box based on map id
                scenarioViewForm.updateMapCombo(currentScenario.MapId);

                // Create the treeview for viewpoint and camera selection
                TreeView tree = scenarioViewForm.ViewPointSelectTreeView;
                // BeginUpdate stops repainting while the nodes are added one by one; the matching
                // EndUpdate follows the sort.
                tree.Scrollable = true;
                tree.BeginUpdate();
                tree.Nodes.Clear();

                // The root is tagged Guid.Empty, so it can be told apart from real camera nodes,
                // which carry the camera's ObjectId.
                TreeNode allCameraNode = new TreeNode();
                allCameraNode.Text = "All Cameras";
                allCameraNode.Tag = Guid.Empty;
                allCameraNode.ImageIndex = 2;
                allCameraNode.SelectedImageIndex = 2;
                List<TaggedItemOwn> allCameras = ControllerManagerExtension.Instance.GetCameraList();
                foreach (TaggedItemOwn cameraRec in allCameras)
                {
                    TreeNode childNode = new TreeNode();
                    childNode.Text = cameraRec.Text;
                    // Tags differ by kind of node: a camera holds its Guid, the fixed-view choice
                    // holds the string "FIX", and a preset holds its name string. Code reading the
                    // selection can tell them apart by the Tag alone.
                    childNode.Tag = cameraRec.Value.FQID.ObjectId;
                    childNode.ImageIndex = 3;
                    childNode.SelectedImageIndex = 3;
                    allCameraNode.Nodes.Add(childNode);

                    List<VideoOS.Platform.Item> ptzList = ControllerManagerExtension.Instance.GetPTZPresetListOf(cameraRec.Value);
                    // Both branches add the "1. No Movement" node, so every camera has at least
                    // one child. With presets "Gate" and "Lobby", the children are "1. No
                    // Movement", "Gate" and "Lobby". Without presets, "1. No Movement" is the only
                    // child.
                    if (ptzList.Count > 0)
                    {
                        TreeNode noMovementPTZ = new TreeNode();
                        noMovementPTZ.Text = "1. No Movement";
                        noMovementPTZ.Tag = "FIX";
                        noMovementPTZ.ImageIndex = 4;
                        noMovementPTZ.SelectedImageIndex = 4;

                        childNode.Nodes.Add(noMovementPTZ);

                        foreach (VideoOS.Platform.Item ptzItem in ptzList)
                        {
                            TreeNode presetNode = new TreeNode();
                            presetNode.Text = ptzItem.Name;
                            presetNode.Tag = ptzItem.Name;
                            presetNode.ImageIndex = 4;
                            presetNode.SelectedImageIndex = 4;

                            childNode.Nodes.Add(presetNode);
                        }
                    }
                    else
                    {
                        TreeNode noMovementPTZ = new TreeNode();
                        noMovementPTZ.Text = "1. No Movement";
                        noMovementPTZ.Tag = "FIX";
                        noMovementPTZ.ImageIndex = 4;
                        noMovementPTZ.SelectedImageIndex = 4;

                        childNode.Nodes.Add(noMovementPTZ);
                    }
                }
                tree.Nodes.Add(allCameraNode);

                // Name is set as well as Tag, so the node can be found by key, e.g. through
                // Nodes["VIEWPOINTS"] or Nodes.Find.
                TreeNode viewPointNode = new TreeNode();
                viewPointNode.Text = "Viewpoints";
                viewPointNode.Tag = "VIEWPOINTS";
                viewPointNode.Name = "VIEWPOINTS";
                viewPointNode.ImageIndex = 0;
                viewPointNode.SelectedImageIndex = 0;
                // Viewpoints of every map on the view item are listed under one flat node, not
                // only those of the scenario's map.
                foreach (MapItem tmpMap in _mapViewItem.Maps)
                {
                    foreach (MapViewPoint tmpViewPoint in tmpMap.MapViewPoints)
                    {
                        TreeNode childNode = new TreeNode();
                        childNode.Text = tmpViewPoint.ViewPointName;
                        childNode.Tag = tmpViewPoint.ViewPointId;
                        childNode.ImageIndex = 0;
                        childNode.SelectedImageIndex = 0;
                        viewPointNode.Nodes.Add(childNode);
                    }
                }
                tree.Nodes.Add(viewPointNode);
                // Only the viewpoint branch is opened; the camera branch stays collapsed.
                viewPointNode.Expand();
                // Sort orders every level alphabetically by Text. "All Cameras" ends up above
                // "Viewpoints", and the "1." prefix keeps "No Movement" ahead of preset names that
                // start with a letter.
                tree.Sort();
                tree.EndUpdate();

                // save viewpoint tree node state to be cloned and to be able to be reseted later
                scenarioViewForm.SavedTreeNode_Viewpoint = (TreeNode)viewPointNode.Clone();
                // TreeNode.Clone copies each node together with its whole subtree. The form thus
                // keeps untouched, sorted copies of both branches to restore the tree from later.
                scenarioViewForm.SavedTreeNode_Camera = (TreeNode)allCameraNode.Clone();

                // -------------------
                // Alarm and Event
                // -------------------
                TreeView alarmTree = scenarioViewForm.AlarmSelectionTreeView;
                // Check boxes let the user tick several alerts for the scenario.
                alarmTree.CheckBoxes = true;
                alarmTree.Scrollable = true;
                alarmTree.BeginUpdate();
                alarmTree.Nodes.Clear();

                // With no configured alert ids, no root is added and the alarm tree stays empty.
                if (_mapViewItem.AlertConfigGuids.Count > 0)
                {
                    TreeNode alertTreeNode = new TreeNode();
                    alertTreeNode.Text = MapContentControlResources.AlertsTreeItem;
                    alertTreeNode.Tag = Guid.Empty;

                    foreach (Guid tmpGuid in _mapViewItem.AlertConfigGuids)
                    {
                        // Each id is tried as a trigger event, then an input event, a camera, a
                        // smart IO input, a smart IO output, and finally a smart abstract item. A
                        // node is added only when a kind resolves and getAlertScenarioViewOf finds
                        // no scenario already using it. An item that resolves but is already taken
                        // still falls through to the next kind with the same id. It is left out
                        // unless a later kind also resolves with no scenario.
                        VideoOS.Platform.Item alarmItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.TriggerEvent);

                        if (alarmItem != null && getAlertScenarioViewOf(alarmItem.FQID.ObjectId) == null)
                        {
                            TreeNode childNodeAlert = new TreeNode();
                            childNodeAlert.Text = alarmItem.Name.ToString();
                            // Alert nodes are tagged with the ObjectId as a string, unlike the
                            // camera tree, which stores Guid values.
                            childNodeAlert.Tag = alarmItem.FQID.ObjectId.ToString();
                            alertTreeNode.Nodes.Add(childNodeAlert);
                        }
                        else
                        {
                            VideoOS.Platform.Item InputEventItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.InputEvent);

                            if (InputEventItem != null && getAlertScenarioViewOf(InputEventItem.FQID.ObjectId) == null)
                            {
                                TreeNode childNodeAlert = new TreeNode();
                                childNodeAlert.Text = InputEventItem.Name.ToString();
                                childNodeAlert.Tag = InputEventItem.FQID.ObjectId.ToString();
                                alertTreeNode.Nodes.Add(childNodeAlert);
                            }
                            else
                            {
                                VideoOS.Platform.Item cameraEventItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.Camera);
                                if (cameraEventItem != null && getAlertScenarioViewOf(cameraEventItem.FQID.ObjectId) == null)
                                {
                                    TreeNode childNodeAlert = new TreeNode();
                                    childNodeAlert.Text = cameraEventItem.Name.ToString();
                                    childNodeAlert.Tag = cameraEventItem.FQID.ObjectId.ToString();
                                    alertTreeNode.Nodes.Add(childNodeAlert);
                                }
                                else
                                {
                                    VideoOS.Platform.Item smartIODeviceInputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, tmpGuid);
                                    if (smartIODeviceInputItem != null && getAlertScenarioViewOf(smartIODeviceInputItem.FQID.ObjectId) == null)
                                    {
                                        TreeNode childNodeAlert = new TreeNode();
                                        childNodeAlert.Text = smartIODeviceInputItem.Name.ToString();
                                        childNodeAlert.Tag = smartIODeviceInputItem.FQID.ObjectId.ToString();
                                        alertTreeNode.Nodes.Add(childNodeAlert);
                                    }
                                    else
                                    {
                                        VideoOS.Platform.Item smartIODeviceOutputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, tmpGuid);
                                        if (smartIODeviceOutputItem != null && getAlertScenarioViewOf(smartIODeviceOutputItem.FQID.ObjectId) == null)
                                        {
                                            TreeNode childNodeAlert = new TreeNode();
                                            childNodeAlert.Text = smartIODeviceOutputItem.Name.ToString();
                                            childNodeAlert.Tag = smartIODeviceOutputItem.FQID.ObjectId.ToString();
                                            alertTreeNode.Nodes.Add(childNodeAlert);
                                        }
                                        else
                                        {
                                            VideoOS.Platform.Item smartAbstractItemItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartAbstractItemKind, tmpGuid);
                                            if (smartAbstractItemItem != null && getAlertScenarioViewOf(smartAbstractItemItem.FQID.ObjectId) == null)
                                            {
                                                TreeNode childNodeAlert = new TreeNode();
                                                childNodeAlert.Text = smartAbstractItemItem.Name.ToString();
                                                childNodeAlert.Tag = smartAbstractItemItem.FQID.ObjectId.ToString();
                                                alertTreeNode.Nodes.Add(childNodeAlert);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    alarmTree.Nodes.Add(alertTreeNode);
                    // ExpandAll shows every alert without the user opening the root.
                    alertTreeNode.ExpandAll();
                }
                // The alarm tree is sorted even when empty, then EndUpdate repaints it once.
                alarmTree.Sort();
                alarmTree.EndUpdate();

                // attach event handler
                scenarioViewForm._NewScenarioViewHandler += new MapHandler.NewScenarioViewHandler(addScenarioView);

                // Initialize the scenario
                scenarioViewForm.ScenarioName = currentScenario.ScenarioName;
                // The description is carried over unchanged in both modes.
                scenarioViewForm.ScenarioDescription = currentScenario.ScenarioDescription;

                //Fill the view from the currend scenario config
                if (createCopy)
                {
                    // Example: "Night Shift" becomes "Night Shift - (Copy)".
                    scenarioViewForm.ScenarioName = currentScenario.ScenarioName + " - (Copy)";
                    // A new id and AlarmId = Guid.Empty make the copy a manual scenario that is
                    // not linked to the original's alarm.
                    scenarioViewForm.ScenarioViewGuid = Guid.NewGuid();
                    scenarioViewForm.IsManualScenario = true;
                    scenarioViewForm.AlarmId = Guid.Empty;
                }
                else
                {
                    // Editing keeps the scenario's own id, manual flag and alarm id, so what the
                    // form sends back carries the same scenario identity.
                    scenarioViewForm.ScenarioViewGuid = currentScenario.ScenarioViewId;
                    scenarioViewForm.IsManualScenario = currentScenario.IsManualScenario;
                    scenarioViewForm.AlarmId = currentScenario.AlarmGuid;
                }

                // The stored per-monitor setup is applied to the form only after Show has been
                // called.
                scenarioViewForm.Show();
                scenarioViewForm.setCurrentConfiguration(currentScenario.ScenarioViewMonitors);

                scenarioViewForm.Visible = true;
            }
        }

        /// <summary>
        /// Opens a new, non-manual scenario form for the alert whose id is mapAlert. The alert's
        /// name and id are looked up only on an event-server version whose current site reports the
        /// server type "XPCO". Otherwise, or when no lookup matches, the name stays empty and the
        /// alarm id stays Guid.Empty.
        /// </summary>
        void openCreateAlertScenarioFrame(Guid mapAlert)
        {
            // Defaults used when the alert cannot be resolved: the title becomes just "Alarm / "
            // and AlarmId is Guid.Empty.
            string sendAlarmMessage = "";
            Guid alarmID = Guid.Empty;

            if (_mapViewItem.IsEventServerVersion)
            {
                // ServerType is compared exactly with the string "XPCO"; any other site type skips
                // every lookup.
                if (EnvironmentManager.Instance.CurrentSite.ServerId.ServerType.Equals("XPCO"))
                {
                    // The kinds are tried in the same order as in the alert tree. Here, though,
                    // the first kind that resolves wins, with no check for an existing scenario.
                    VideoOS.Platform.Item alarmItem = VideoOS.Platform.Configuration.Instance.GetItem(mapAlert, Kind.TriggerEvent);
                    if (alarmItem != null)
                    {
                        sendAlarmMessage = alarmItem.Name;
                        alarmID = alarmItem.FQID.ObjectId;
                    }
                    else
                    {
                        VideoOS.Platform.Item InputEventItem = VideoOS.Platform.Configuration.Instance.GetItem(mapAlert, Kind.InputEvent);
                        if (InputEventItem != null)
                        {
                            sendAlarmMessage = InputEventItem.Name;
                            alarmID = InputEventItem.FQID.ObjectId;
                        }
                        else
                        {
                            VideoOS.Platform.Item cameraEventItem = VideoOS.Platform.Configuration.Instance.GetItem(mapAlert, Kind.Camera);
                            if (cameraEventItem != null)
                            {
                                sendAlarmMessage = cameraEventItem.Name;
                                alarmID = cameraEventItem.FQID.ObjectId;
                            }
                            else
                            {
                                VideoOS.Platform.Item smartIODeviceInputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, mapAlert);
                                if (smartIODeviceInputItem != null)
                                {
                                    sendAlarmMessage = smartIODeviceInputItem.Name;
                                    alarmID = smartIODeviceInputItem.FQID.ObjectId;
                                }
                                else
                                {
                                    VideoOS.Platform.Item smartIODeviceOutputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, mapAlert);
                                    if (smartIODeviceOutputItem != null)
                                    {
                                        sendAlarmMessage = smartIODeviceOutputItem.Name;
                                        alarmID = smartIODeviceOutputItem.FQID.ObjectId;
                                    }
                                    else
                                    {
                                        // This last fallback uses GetAbstractItembyId, whereas the
                                        // two IO kinds before it use GetDeviceIObyId.
                                        VideoOS.Platform.Item smartAbstractItemItem = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, mapAlert);
                                        if (smartAbstractItemItem != null)
                                        {
                                            sendAlarmMessage = smartAbstractItemItem.Name;
                                            alarmID = smartAbstractItemItem.FQID.ObjectId;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            // Open Scenario view dialog
            CreateScenarioViewForm scenarioViewForm = new CreateScenarioViewForm(_mapViewItem);
            scenarioViewForm.Location = new Point(viewItemUserControl.Location.X + 150, 100);
            // Example: if mapAlert resolves as an input event named "Door 1", the title is "Alarm
            // / Door 1".
            scenarioViewForm.ScenarioName = "Alarm / " + sendAlarmMessage;

            // Scenarios opened from an alert are marked non-manual, unlike copies made in
            // openModifyScenarioViewFrame.
            scenarioViewForm.IsManualScenario = false;

            //Fill the monitor combo
            scenarioViewForm.updateMonitorCombo(_mapViewItem.DisplayMonitors);

            //Select the map combo box based on the selected map
            scenarioViewForm.updateMapCombo(_mapViewItem.SelectedMap);

            // Create the treeview for viewpoint and camera selection
            TreeView tree = scenarioViewForm.ViewPointSelectTreeView;
            tree.Scrollable = true;
            tree.BeginUpdate();
            tree.Nodes.Clear();

            // The camera, PTZ-choice and viewpoint tree is built exactly as in
            // openModifyScenarioViewFrame: same tags, image indexes, sort and saved clones.
            TreeNode allCameraNode = new TreeNode();
            allCameraNode.Text = "All Cameras";
            allCameraNode.Tag = Guid.Empty;
            allCameraNode.ImageIndex = 2;
            allCameraNode.SelectedImageIndex = 2;
            List<TaggedItemOwn> allCameras = ControllerManagerExtension.Instance.GetCameraList();
            foreach (TaggedItemOwn cameraRec in allCameras)
            {
                TreeNode childNode = new TreeNode();
                childNode.Text = cameraRec.Text;
                childNode.Tag = cameraRec.Value.FQID.ObjectId;
                childNode.ImageIndex = 3;
                childNode.SelectedImageIndex = 3;
                allCameraNode.Nodes.Add(childNode);

                List<VideoOS.Platform.Item> ptzList = ControllerManagerExtension.Instance.GetPTZPresetListOf(cameraRec.Value);
                if (ptzList.Count > 0)
                {
                    TreeNode noMovementPTZ = new TreeNode();
                    noMovementPTZ.Text = "1. No Movement";
                    noMovementPTZ.Tag = "FIX";
                    noMovementPTZ.ImageIndex = 4;
                    noMovementPTZ.SelectedImageIndex = 4;

                    childNode.Nodes.Add(noMovementPTZ);

                    foreach (VideoOS.Platform.Item ptzItem in ptzList)
                    {
                        TreeNode presetNode = new TreeNode();
                        presetNode.Text = ptzItem.Name;
                        presetNode.Tag = ptzItem.Name;
                        presetNode.ImageIndex = 4;
                        presetNode.SelectedImageIndex = 4;

                        childNode.Nodes.Add(presetNode);
                    }
                }
                else
                {
                    TreeNode noMovementPTZ = new TreeNode();
                    noMovementPTZ.Text = "1. No Movement";
                    noMovementPTZ.Tag = "FIX";
                    noMovementPTZ.ImageIndex = 4;
                    noMovementPTZ.SelectedImageIndex = 4;

                    childNode.Nodes.Add(noMovementPTZ);
                }
            }
            tree.Nodes.Add(allCameraNode);

            TreeNode viewPointNode = new TreeNode();
            viewPointNode.Text = "Viewpoints";
            viewPointNode.Tag = "VIEWPOINTS";
            viewPointNode.Name = "VIEWPOINTS";
            viewPointNode.ImageIndex = 0;
            viewPointNode.SelectedImageIndex = 0;
            foreach (MapItem tmpMap in _mapViewItem.Maps)
            {
                foreach (MapViewPoint tmpViewPoint in tmpMap.MapViewPoints)
                {
                    TreeNode childNode = new TreeNode();
                    childNode.Text = tmpViewPoint.ViewPointName;
                    childNode.Tag = tmpViewPoint.ViewPointId;
                    childNode.ImageIndex = 0;
                    childNode.SelectedImageIndex = 0;
                    viewPointNode.Nodes.Add(childNode);
                }
            }
            tree.Nodes.Add(viewPointNode);
            viewPointNode.Expand();
            tree.Sort();
            tree.EndUpdate();

            // save viewpoint tree node state to be cloned and to be able to be reseted later
            scenarioViewForm.SavedTreeNode_Viewpoint = (TreeNode)viewPointNode.Clone();
            scenarioViewForm.SavedTreeNode_Camera = (TreeNode)allCameraNode.Clone();

            // -------------------
            // Alarm and Event
            // -------------------
            TreeView alarmTree = scenarioViewForm.AlarmSelectionTreeView;
            alarmTree.CheckBoxes = true;
            alarmTree.Scrollable = true;
            alarmTree.BeginUpdate();
            alarmTree.Nodes.Clear();

            // The alert list follows the same rules as in openModifyScenarioViewFrame. Alerts
            // already bound to a scenario are left out, so the list may omit the very alert this
            // form was opened for.
            if (_mapViewItem.AlertConfigGuids.Count > 0)
            {
                TreeNode alertTreeNode = new TreeNode();
                alertTreeNode.Text = MapContentControlResources.AlertsTreeItem;
                alertTreeNode.Tag = Guid.Empty;

                foreach (Guid tmpGuid in _mapViewItem.AlertConfigGuids)
                {
                    VideoOS.Platform.Item alarmItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.TriggerEvent);
                    if (alarmItem != null && getAlertScenarioViewOf(alarmItem.FQID.ObjectId) == null)
                    {
                        TreeNode childNodeAlert = new TreeNode();
                        childNodeAlert.Text = alarmItem.Name.ToString();
                        childNodeAlert.Tag = alarmItem.FQID.ObjectId.ToString();
                        alertTreeNode.Nodes.Add(childNodeAlert);
                    }
                    else
                    {
                        VideoOS.Platform.Item InputEventItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.InputEvent);
                        if (InputEventItem != null && getAlertScenarioViewOf(InputEventItem.FQID.ObjectId) == null)
                        {
                            TreeNode childNodeAlert = new TreeNode();
                            childNodeAlert.Text = InputEventItem.Name.ToString();
                            childNodeAlert.Tag = InputEventItem.FQID.ObjectId.ToString();
                            alertTreeNode.Nodes.Add(childNodeAlert);
                        }
                        else
                        {
                            VideoOS.Platform.Item cameraEventItem = VideoOS.Platform.Configuration.Instance.GetItem(tmpGuid, Kind.Camera);
                            if (cameraEventItem != null && getAlertScenarioViewOf(cameraEventItem.FQID.ObjectId) == null)
                            {
                                TreeNode childNodeAlert = new TreeNode();
                                childNodeAlert.Text = cameraEventItem.Name.ToString();
                                childNodeAlert.Tag = cameraEventItem.FQID.ObjectId.ToString();
                                alertTreeNode.Nodes.Add(childNodeAlert);
                            }
                            else
                            {
                                VideoOS.Platform.Item smartIODeviceInputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, tmpGuid);
                                if (smartIODeviceInputItem != null && getAlertScenarioViewOf(smartIODeviceInputItem.FQID.ObjectId) == null)
                                {
                                    TreeNode childNodeAlert = new TreeNode();
                                    childNodeAlert.Text = smartIODeviceInputItem.Name.ToString();
                                    childNodeAlert.Tag = smartIODeviceInputItem.FQID.ObjectId.ToString();
                                    alertTreeNode.Nodes.Add(childNodeAlert);
                                }
                                else
                                {
                                    VideoOS.Platform.Item smartIODeviceOutputItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, tmpGuid);
                                    if (smartIODeviceOutputItem != null && getAlertScenarioViewOf(smartIODeviceOutputItem.FQID.ObjectId) == null)
                                    {
                                        TreeNode childNodeAlert = new TreeNode();
                                        childNodeAlert.Text = smartIODeviceOutputItem.Name.ToString();
                                        childNodeAlert.Tag = smartIODeviceOutputItem.FQID.ObjectId.ToString();
                                        alertTreeNode.Nodes.Add(childNodeAlert);
                                    }
                                    else
                                    {
                                        VideoOS.Platform.Item smartAbstractItemItem = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartAbstractItemKind, tmpGuid);
                                        if (smartAbstractItemItem != null && getAlertScenarioViewOf(smartAbstractItemItem.FQID.ObjectId) == null)
                                        {
                                            TreeNode childNodeAlert = new TreeNode();
                                            childNodeAlert.Text = smartAbstractItemItem.Name.ToString();
                                            childNodeAlert.Tag = smartAbstractItemItem.FQID.ObjectId.ToString();
                                            alertTreeNode.Nodes.Add(childNodeAlert);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                alarmTree.Nodes.Add(alertTreeNode);
                alertTreeNode.ExpandAll();
            }
            alarmTree.Sort();
            alarmTree.EndUpdate();

            // attach event handler
            scenarioViewForm.AlarmId = alarmID;
            scenarioViewForm._NewScenarioViewHandler += new MapHandler.NewScenarioViewHandler(addScenarioView);
            // Unlike the modify path, no ScenarioViewGuid or stored configuration is set here, so
            // the form starts from its own defaults.
            scenarioViewForm.Show();
        }
        
        /// <summary>
        /// Passes the camera straight to the shared ControllerManagerExtension instance, which does
        /// the hotspot update.
        /// </summary>
        void updateHotspot(VideoOS.Platform.Item camera)
        {
            ControllerManagerExtension.Instance.updateHotspot(camera);
        }
        #endregion

        /// <summary>
        /// Ctrl+Alt+S exports and Ctrl+Alt+L imports the map view item configuration. Modifiers is
        /// compared for equality, so an extra key such as Shift held down stops either shortcut.
        /// </summary>
        void MapContentHolder_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.S)
            {
                if (e.Modifiers == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt))
                {
                    _mapViewItem.doExportConfiguration();
                }
            }
            if (e.KeyCode == System.Windows.Forms.Keys.L)
            {
                if (e.Modifiers == (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt))
                {
                    _mapViewItem.doImportConfiguration();
                }
            }
        }

        /// <summary>
        /// Each delegate takes the target id first and the new state second; the connection-state
        /// one also carries a frame-rate string.
        /// </summary>
        private delegate void updateCameraConnectionStateDelegate(Guid cameraId, bool connectionState, string frameRate);
        private delegate void updateOutputStateDelegate(Guid cameraId, bool outputActivated);
        private delegate void updateInputStateDelegate(Guid cameraId, bool outputActivated);
        private delegate void updateCameraMotionStateDelegate(Guid cameraId, bool motionStarted);
        private delegate void updateCameraRecordingStateDelegate(Guid cameraId, bool recordingState);
        private delegate void updateCameraPTZSessionStateDelegate(Guid cameraId, bool ptzSessionStarted);
        private delegate void updateCameraStartedStateDelegate(Guid cameraId, bool cameraStartedState);

        /// <summary>
        /// Map-send codes run from 0 to 4. The first four are public; the initialize-state code is
        /// visible only inside this class.
        /// </summary>
        public static int MAP_SEND_HANDLE_ALL = 0;
        public static int MAP_SEND_NEW_ALARM = 1;
        public static int MAP_SEND_SHOW_CAMERA = 2;
        public static int MAP_SEND_RESTORE_ALARMVIEW = 3;
        static int MAP_SEND_INITIALIZE_STATE_ACTIVE = 4;
    }
}
