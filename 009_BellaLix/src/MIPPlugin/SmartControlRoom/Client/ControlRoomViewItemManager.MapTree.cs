/*
 * Builds and maintains the map tree in the view-item properties panel, and opens the helper forms
 * for monitors, scenarios and viewpoints. UpdateMapTree first records which map node is selected
 * and whether the number of maps changed. It then rebuilds one root node per entry in
 * _mapViewItem.Maps, with grouped children for alerts, cameras, outputs, events, device IO outputs
 * and abstract items, and finally restores expansion and selection. getSelectedMapIndex turns
 * _mapViewItem.SelectedMap into a list position, and the create handlers use it to refuse work
 * when no map matches. The scenario and viewpoint forms are filled from the same _mapViewItem data
 * and report back through events whose handlers append to its ScenarioViews or Maps lists; the
 * monitor form reports back through ConfigurationDoneEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType.MapProperties;
using VideoOS.Platform.Client;
using Message = VideoOS.Platform.Messaging.Message;
using VideoOS.Platform;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewItemManager : ViewItemManager
    {
        /// <summary>
        /// Rebuilds the whole tree from _mapViewItem.Maps rather than patching it, so nothing held
        /// by the old TreeNode objects survives. Only expansion and selection are carried across:
        /// expansion through the list from GetExpansionState, and selection through the recorded
        /// root index and the two change flags.
        /// </summary>
        protected void UpdateMapTree(Boolean forceSetup)
        {
            // Outside setup mode the call does nothing unless forceSetup is true; in that case
            // neither the tree nor the map fields are touched.
            if (EnvironmentManager.Instance.Mode == Mode.ClientSetup || forceSetup)
            {


                Guid selectedMapGuid = new Guid();
                // -1 means no map node was recorded; the restore step at the end acts on a
                // previous selection only when this holds another value.
                int selectedMapIndex = -1;
                // selIndexChanged marks a grown map list and undoSelIndex a shrunk one; either
                // flag makes the restore step select the last map instead of the recorded one.
                Boolean selIndexChanged = false;
                Boolean undoSelIndex = false;
                // Paired with addMapNodeSelectedHandler near the end of this branch, so the
                // clearing, the rebuilding and the SelectedNode assignments between them all run
                // with it removed.
                viewPropertiesUserControl.removeMapNodeSelectedHandler();
                try
                {
                    #region Track selected Node
                    // Only the root map node counts for selection. If a node below it is selected
                    // (a group node, or an item one or two levels further down), the map node it
                    // sits under is recorded instead.
                    if (viewPropertiesUserControl.MapTreeView.Nodes.Count > 0)
                    {
                        if (viewPropertiesUserControl.MapTreeView.SelectedNode != null)
                        {
                            if (viewPropertiesUserControl.MapTreeView.SelectedNode.Parent != null)
                            {
                                // Starting at the parent and climbing until Parent is null reaches
                                // the root map node. For an item under a device node under a group
                                // node, the loop climbs twice: from device to group, then from
                                // group to map.
                                TreeNode selectedMapNode = viewPropertiesUserControl.MapTreeView.SelectedNode.Parent;
                                while (selectedMapNode.Parent != null)
                                {
                                    selectedMapNode = selectedMapNode.Parent;
                                }
                                selectedMapIndex = selectedMapNode.Index;
                                // Map node Tags hold a MapIndex that must parse as a Guid. A parse
                                // failure falls into the empty catch below, leaving the change
                                // flags false.
                                selectedMapGuid = new Guid(selectedMapNode.Tag.ToString());
                            }
                            else if (viewPropertiesUserControl.MapTreeView.SelectedNode != null)
                            {
                                // A node without a parent is itself a map node, so its own Index
                                // and Tag are used.
                                selectedMapIndex = viewPropertiesUserControl.MapTreeView.SelectedNode.Index;
                                selectedMapGuid = new Guid(viewPropertiesUserControl.MapTreeView.SelectedNode.Tag.ToString());
                            }
                        }
                    }
                    #endregion

                    #region Track new count zielsetzung
                    // Changes are detected only by comparing the old node count with the new map
                    // count. A map added and another removed within the same update leave the
                    // counts equal and set neither flag.
                    if (viewPropertiesUserControl.MapTreeView.Nodes.Count != _mapViewItem.Maps.Count)
                    {
                        // More nodes than maps means a map was removed; for example, three nodes
                        // and two maps.
                        if (viewPropertiesUserControl.MapTreeView.Nodes.Count > _mapViewItem.Maps.Count)
                        {
                            undoSelIndex = true;
                        }

                        // Fewer nodes than maps means a map was added. The non-zero test keeps the
                        // first fill of an empty tree from counting as an addition, so on that
                        // first fill nothing is selected or put into edit mode.
                        if (viewPropertiesUserControl.MapTreeView.Nodes.Count < _mapViewItem.Maps.Count
                            && viewPropertiesUserControl.MapTreeView.Nodes.Count != 0)
                        {
                            selIndexChanged = true; // Node was added so make the last selected 
                        }
                    }
                    #endregion


                }
                catch (Exception ex)
                {
                    //Do nothing
                }

                TreeView tree = viewPropertiesUserControl.MapTreeView;
                // The expansion state has to be read before Clear, because the old nodes are its
                // only source; it is handed to SetExpansionState once the new nodes exist.
                List<string> expansionState = tree.Nodes.GetExpansionState();

                tree.Scrollable = true;
                // BeginUpdate holds off repainting while the tree is cleared and refilled; it is
                // matched by the EndUpdate that follows the expansion restore.
                tree.BeginUpdate();



                // Clear drops every node, including the selected one; the selection is rebuilt
                // later from the values recorded above.
                tree.Nodes.Clear();



                // Map nodes are added in list order, so each root node's Index equals its map's
                // position in _mapViewItem.Maps. The by-index selection restore depends on this.
                foreach (MapItem map in _mapViewItem.Maps)
                {

                    TreeNode newMapSublist = new TreeNode();
                    newMapSublist.Text = map.MapName;
                    // The root Tag is the MapIndex, which later code turns back into a Guid
                    // through ToString. The group nodes below carry fixed string tags rather than
                    // Items.
                    newMapSublist.Tag = map.MapIndex;
                    // Each kind of node has its own ImageIndex: 0 map, 1 cameras, 2 outputs, 3
                    // alerts, 4 events, 5 IO devices, 6 abstract group, 7 IO output, 8 abstract
                    // parent, 9 abstract leaf. SelectedImageIndex is set to the same value so the
                    // icon stays the same when a node is selected.
                    newMapSublist.ImageIndex = 0;
                    newMapSublist.SelectedImageIndex = 0;

                    TreeNode newCameraMapItemSublist = new TreeNode();
                    newCameraMapItemSublist.Text = MapContentControlResources.CamsTreeItem;
                    newCameraMapItemSublist.Tag = "CAMERAS";
                    newCameraMapItemSublist.ImageIndex = 1;
                    newCameraMapItemSublist.SelectedImageIndex = 1;

                    TreeNode newOutputMapItemSublist = new TreeNode();
                    newOutputMapItemSublist.Text = MapContentControlResources.OutputsTreeItem;
                    newOutputMapItemSublist.Tag = "OUTPUTS";
                    newOutputMapItemSublist.ImageIndex = 2;
                    newOutputMapItemSublist.SelectedImageIndex = 2;

                    TreeNode newMapEventSublist = new TreeNode();
                    newMapEventSublist.Text = MapContentControlResources.EventsTreeItem;
                    newMapEventSublist.Tag = "EVENTS";
                    newMapEventSublist.ImageIndex = 4;
                    newMapEventSublist.SelectedImageIndex = 4;

                    TreeNode newDeviceIOItemSublist = new TreeNode();
                    // Unlike the other groups, these two group labels are literal strings rather
                    // than MapContentControlResources entries.
                    newDeviceIOItemSublist.Text = "IO Logik Device";
                    newDeviceIOItemSublist.Tag = "DEVICEIO";
                    newDeviceIOItemSublist.ImageIndex = 5;
                    newDeviceIOItemSublist.SelectedImageIndex = 5;

                    TreeNode newAbstractItemSublist = new TreeNode();
                    newAbstractItemSublist.Text = "Abstract Items";
                    newAbstractItemSublist.Tag = "ABSTRACTITEM";
                    newAbstractItemSublist.ImageIndex = 6;
                    newAbstractItemSublist.SelectedImageIndex = 6;


                    #region ================================ Map Cameras ==================================

                    // A map entry holds only an id, so the camera Item is looked up in the
                    // configuration. An entry whose id no longer resolves is skipped without
                    // error. The output and event loops below follow the same pattern with
                    // Kind.Output and Kind.TriggerEvent.
                    foreach (MapCamera mapCamera in map.MapCameras)
                    {

                        Item camera = Configuration.Instance.GetItem(mapCamera.CameraId, Kind.Camera);
                        if (camera != null)
                        {
                            TreeNode cameraNode = new TreeNode();
                            cameraNode.Text = camera.Name;
                            // The leaf Tag is the resolved Item itself, not the stored id.
                            cameraNode.Tag = camera;
                            cameraNode.ImageIndex = 1;
                            cameraNode.SelectedImageIndex = 1;

                            newCameraMapItemSublist.Nodes.Add(cameraNode);
                        }


                    }
                    #endregion


                    #region ================================ Map Outputs ==================================

                    foreach (MapOutput mapOutput in map.MapOutputs)
                    {
                        // Same lookup-and-skip as the cameras, keyed by OutputID.
                        Item output = Configuration.Instance.GetItem(mapOutput.OutputID, Kind.Output);
                        if (output != null)
                        {
                            TreeNode outputNode = new TreeNode();
                            outputNode.Text = output.Name;
                            outputNode.Tag = output;
                            outputNode.ImageIndex = 2;
                            outputNode.SelectedImageIndex = 2;
                            newOutputMapItemSublist.Nodes.Add(outputNode);

                        }

                    }
                    #endregion

                    #region ================================ Map Events ==================================

                    foreach (MapEvent mapEvent in map.MapEvents)
                    {
                        // Events resolve as Kind.TriggerEvent; any id that is not a trigger event
                        // is left out.
                        Item evt = Configuration.Instance.GetItem(mapEvent.EventID, Kind.TriggerEvent);
                        if (evt != null)
                        {
                            TreeNode evtNode = new TreeNode();
                            evtNode.Text = evt.Name;
                            evtNode.Tag = evt;
                            evtNode.ImageIndex = 4;
                            evtNode.SelectedImageIndex = 4;
                            newMapEventSublist.Nodes.Add(evtNode);
                        }
                    }
                    #endregion


                    #region ================================ Device IO Output ==================================

                    // Each output is placed under a node for its parent device, so several outputs
                    // of one device on the same map share one parent node.
                    foreach (MapDeviceIOOutput deviceIoOutput in map.MapDeviceIOOutputs)
                    {
                        // The resolved output is cached on the map entry itself, so later rebuilds
                        // skip the lookup once it has succeeded. A lookup that returns null is
                        // stored as null and tried again on the next rebuild.
                        if (deviceIoOutput.OutputObject == null)
                        {
                            Item ioOutput = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, deviceIoOutput.MapItemObjectId);
                            deviceIoOutput.OutputObject = ioOutput;
                        }
                        // An exception in this block drops only the current entry, and the loop
                        // continues with the next output. For example, a null OutputObject makes
                        // the Name read throw before either the leaf or a new parent node is
                        // added.
                        try
                        {
                            Item ioDevice = deviceIoOutput.ParentItem;
                            // A fresh parent node is built in advance and discarded if the search
                            // below finds an existing node for the same device.
                            TreeNode ioDeviceParentNode = new TreeNode();
                            ioDeviceParentNode.Text = ioDevice.Name;
                            ioDeviceParentNode.Tag = ioDevice;
                            ioDeviceParentNode.ImageIndex = 5;
                            ioDeviceParentNode.SelectedImageIndex = 5;

                            Boolean isParentDeviceAlreadyInTree = false;
                            // Parents are matched by FQID through EqualGuids. The search covers
                            // only this map's group, so a device used on two maps gets a parent
                            // node on each.
                            foreach (TreeNode iotreeNode in newDeviceIOItemSublist.Nodes)
                            {
                                //already exists
                                if (iotreeNode.Tag is Item && (iotreeNode.Tag as Item).FQID.EqualGuids(ioDevice.FQID))
                                {
                                    ioDeviceParentNode = iotreeNode;
                                    isParentDeviceAlreadyInTree = true;
                                    break;
                                }
                            }


                            TreeNode ioDeviceNode = new TreeNode();
                            ioDeviceNode.Text = deviceIoOutput.OutputObject.Name;
                            // The leaf Tag is the MapDeviceIOOutput entry rather than the output
                            // Item, so code reading the Tag gets the map placement object.
                            ioDeviceNode.Tag = deviceIoOutput;
                            ioDeviceNode.ImageIndex = 7;
                            ioDeviceNode.SelectedImageIndex = 7;
                            ioDeviceParentNode.Nodes.Add(ioDeviceNode);

                            //if its the first instance of this device on the map, add its node too
                            if (!isParentDeviceAlreadyInTree)
                            {
                                newDeviceIOItemSublist.Nodes.Add(ioDeviceParentNode);
                            }
                        }
                        catch (Exception ex)
                        {
                            //do nothing here
                        }

                    }

                    #endregion




                    #region ================================ Abstract Items Maps ==================================

                    // Grouped the same way as the device IO outputs: the AbstractItemObject is
                    // cached on the entry after lookup, the parent Item becomes a shared parent
                    // node (image 8), and each leaf (image 9) is tagged with its MapAbstractItem
                    // entry. An entry that throws is dropped.
                    foreach (MapAbstractItem abstractItemMap in map.MapAbstractItems)
                    {
                        if (abstractItemMap.AbstractItemObject == null)
                        {
                            Item ioOutput = SmartControlRoomDefinition.GetAbstractItembyId(SmartControlRoomDefinition.SmartAbstractItemKind, abstractItemMap.MapItemObjectId);
                            abstractItemMap.AbstractItemObject = ioOutput;
                        }
                        try
                        {
                            Item ioDevice = abstractItemMap.ParentItem;
                            TreeNode ioDeviceParentNode = new TreeNode();
                            ioDeviceParentNode.Text = ioDevice.Name;
                            ioDeviceParentNode.Tag = ioDevice;
                            ioDeviceParentNode.ImageIndex = 8;
                            ioDeviceParentNode.SelectedImageIndex = 8;

                            Boolean isParentDeviceAlreadyInTree = false;
                            foreach (TreeNode iotreeNode in newAbstractItemSublist.Nodes)
                            {
                                //already exists
                                if (iotreeNode.Tag is Item && (iotreeNode.Tag as Item).FQID.EqualGuids(ioDevice.FQID))
                                {
                                    ioDeviceParentNode = iotreeNode;
                                    isParentDeviceAlreadyInTree = true;
                                    break;
                                }
                            }


                            TreeNode ioDeviceNode = new TreeNode();
                            ioDeviceNode.Text = abstractItemMap.AbstractItemObject.Name;
                            ioDeviceNode.Tag = abstractItemMap;
                            ioDeviceNode.ImageIndex = 9;
                            ioDeviceNode.SelectedImageIndex = 9;
                            ioDeviceParentNode.Nodes.Add(ioDeviceNode);

                            //if its the first instance of this device on the map, add its node too
                            if (!isParentDeviceAlreadyInTree)
                            {
                                newAbstractItemSublist.Nodes.Add(ioDeviceParentNode);
                            }
                        }
                        catch (Exception ex)
                        {
                            //do nothing here
                        }

                    }

                    #endregion


                    // This group depends on the view item's global AlertConfigGuids, not on this
                    // map's MapAlerts. A map therefore gets an Alerts node, possibly empty,
                    // whenever any alert is configured, and no Alerts node otherwise, even if it
                    // lists alerts.
                    if (_mapViewItem.AlertConfigGuids.Count > 0)
                    {

                        TreeNode newMapAlertList = new TreeNode();
                        newMapAlertList.Text = MapContentControlResources.AlertsTreeItem;
                        newMapAlertList.Tag = "ALERTS";
                        newMapAlertList.ImageIndex = 3;
                        newMapAlertList.SelectedImageIndex = 3;

                        #region ================================ Map Alerts ==================================

                        // Each alert Guid is tried in turn as a trigger event, an input event and
                        // a camera in the configuration. Only when all three miss does the code
                        // fall back to the device IO input, device IO output and abstract item
                        // objects held on the MapAlert. The first hit wins.
                        foreach (MapAlert alert in map.MapAlerts)
                        {
                            Item anAlert = Configuration.Instance.GetItem(alert.AlertGuid, Kind.TriggerEvent);
                            if (anAlert != null)
                            {
                                TreeNode alertNode = new TreeNode();
                                alertNode.Text = anAlert.Name.ToString();
                                // Alert leaves are tagged with the object id as a string, not with
                                // an Item.
                                alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                                alertNode.ImageIndex = 3;
                                alertNode.SelectedImageIndex = 3;
                                newMapAlertList.Nodes.Add(alertNode);
                            }
                            else
                            {
                                anAlert = Configuration.Instance.GetItem(alert.AlertGuid, Kind.InputEvent);
                                if (anAlert != null)
                                {
                                    TreeNode alertNode = new TreeNode();
                                    alertNode.Text = anAlert.Name.ToString();
                                    alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                                    alertNode.ImageIndex = 3;
                                    alertNode.SelectedImageIndex = 3;
                                    newMapAlertList.Nodes.Add(alertNode);
                                }
                                else
                                {
                                    anAlert = Configuration.Instance.GetItem(alert.AlertGuid, Kind.Camera);
                                    if (anAlert != null)
                                    {
                                        TreeNode alertNode = new TreeNode();
                                        alertNode.Text = anAlert.Name.ToString();
                                        alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                                        alertNode.ImageIndex = 3;
                                        alertNode.SelectedImageIndex = 3;
                                        newMapAlertList.Nodes.Add(alertNode);
                                    }
                                    else
                                    {

                                        // The input object takes precedence: when both objects are
                                        // set, only the input is shown.
                                        Item anDeviceInputAlert = alert.DeviceIOInputObject;
                                        Item anDeviceOutputAlert = alert.DeviceIOOutputObject;

                                        if (anDeviceInputAlert != null)
                                        {
                                            // The parent device is looked up in the plugin
                                            // configuration by the alert object's ParentId. An
                                            // alert whose parent device no longer resolves is left
                                            // out, like the map entries above.
                                            Item ioDevice = Configuration.Instance.GetItemConfiguration(anDeviceInputAlert.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, SmartControlRoomDefinition.SmartIODeviceKind, anDeviceInputAlert.FQID.ParentId);
                                            if (ioDevice == null)
                                            {
                                                // continue skips just this alert and moves on to the
                                                // next entry in MapAlerts.
                                                continue;
                                            }

                                            TreeNode ioDeviceParentNode = new TreeNode();
                                            ioDeviceParentNode.Text = ioDevice.Name;
                                            ioDeviceParentNode.Tag = ioDevice;
                                            ioDeviceParentNode.ImageIndex = 5;
                                            ioDeviceParentNode.SelectedImageIndex = 5;

                                            Boolean isParentDeviceAlreadyInTree = false;
                                            // The search runs over the whole Alerts group, whose
                                            // direct children can be plain alert leaves with
                                            // string tags or device parents with Item tags. The
                                            // "is Item" test skips the leaves, so only parent
                                            // nodes can match.
                                            foreach (TreeNode iotreeNode in newMapAlertList.Nodes)
                                            {
                                                //already exists
                                                if (iotreeNode.Tag is Item && (iotreeNode.Tag as Item).FQID.EqualGuids(ioDevice.FQID))
                                                {
                                                    ioDeviceParentNode = iotreeNode;
                                                    isParentDeviceAlreadyInTree = true;
                                                    break;
                                                }
                                            }

                                            TreeNode alertNode = new TreeNode();
                                            alertNode.Text = anDeviceInputAlert.Name.ToString();
                                            alertNode.Tag = anDeviceInputAlert.FQID.ObjectId.ToString();
                                            alertNode.ImageIndex = 3;
                                            alertNode.SelectedImageIndex = 3;
                                            ioDeviceParentNode.Nodes.Add(alertNode);

                                            //if its the first instance of this device on the map, add its node too
                                            if (!isParentDeviceAlreadyInTree)
                                            {
                                                newMapAlertList.Nodes.Add(ioDeviceParentNode);
                                            }

                                        }
                                        else if (anDeviceOutputAlert != null)
                                        {
                                            // Mirrors the input branch but takes ParentId from the
                                            // output object. Both branches look up
                                            // SmartIODeviceKind and match on the device FQID, so
                                            // inputs and outputs of one device end up under the
                                            // same parent node.
                                            Item ioDevice = Configuration.Instance.GetItemConfiguration(anDeviceOutputAlert.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, SmartControlRoomDefinition.SmartIODeviceKind, anDeviceOutputAlert.FQID.ParentId);
                                            if (ioDevice == null)
                                            {
                                                continue;
                                            }

                                            TreeNode ioDeviceParentNode = new TreeNode();
                                            ioDeviceParentNode.Text = ioDevice.Name;
                                            ioDeviceParentNode.Tag = ioDevice;
                                            ioDeviceParentNode.ImageIndex = 5;
                                            ioDeviceParentNode.SelectedImageIndex = 5;

                                            Boolean isParentDeviceAlreadyInTree = false;
                                            foreach (TreeNode iotreeNode in newMapAlertList.Nodes)
                                            {
                                                //already exists
                                                if (iotreeNode.Tag is Item && (iotreeNode.Tag as Item).FQID.EqualGuids(ioDevice.FQID))
                                                {
                                                    ioDeviceParentNode = iotreeNode;
                                                    isParentDeviceAlreadyInTree = true;
                                                    break;
                                                }
                                            }

                                            TreeNode alertNode = new TreeNode();
                                            alertNode.Text = anDeviceOutputAlert.Name.ToString();
                                            alertNode.Tag = anDeviceOutputAlert.FQID.ObjectId.ToString();
                                            alertNode.ImageIndex = 3;
                                            alertNode.SelectedImageIndex = 3;
                                            ioDeviceParentNode.Nodes.Add(alertNode);

                                            //if its the first instance of this device on the map, add its node too
                                            if (!isParentDeviceAlreadyInTree)
                                            {
                                                newMapAlertList.Nodes.Add(ioDeviceParentNode);
                                            }

                                        }
                                        else
                                        {
                                            // Abstract item alerts are grouped under their
                                            // abstract device, which is looked up with the
                                            // abstract plugin id and kind. An alert with none of
                                            // the three objects set adds nothing.
                                            Item anAbstractAlert = alert.AbstractItemObject;

                                            if (anAbstractAlert != null)
                                            {
                                                Item abstractItemDevice = Configuration.Instance.GetItemConfiguration(anAbstractAlert.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, SmartControlRoomDefinition.SmartAbstractDeviceKind, anAbstractAlert.FQID.ParentId);
                                                if (abstractItemDevice == null)
                                                {
                                                    continue;
                                                }

                                                TreeNode abstractItemDeviceParentNode = new TreeNode();
                                                abstractItemDeviceParentNode.Text = abstractItemDevice.Name;
                                                abstractItemDeviceParentNode.Tag = abstractItemDevice;
                                                abstractItemDeviceParentNode.ImageIndex = 8;
                                                abstractItemDeviceParentNode.SelectedImageIndex = 8;

                                                Boolean isParentDeviceAlreadyInTree = false;
                                                foreach (TreeNode abstracttreeNode in newMapAlertList.Nodes)
                                                {
                                                    //already exists
                                                    if (abstracttreeNode.Tag is Item && (abstracttreeNode.Tag as Item).FQID.EqualGuids(abstractItemDevice.FQID))
                                                    {
                                                        abstractItemDeviceParentNode = abstracttreeNode;
                                                        isParentDeviceAlreadyInTree = true;
                                                        break;
                                                    }
                                                }

                                                TreeNode alertNode = new TreeNode();
                                                alertNode.Text = anAbstractAlert.Name.ToString();
                                                alertNode.Tag = anAbstractAlert.FQID.ObjectId.ToString();
                                                alertNode.ImageIndex = 3;
                                                alertNode.SelectedImageIndex = 3;
                                                abstractItemDeviceParentNode.Nodes.Add(alertNode);

                                                //if its the first instance of this device on the map, add its node too
                                                if (!isParentDeviceAlreadyInTree)
                                                {
                                                    newMapAlertList.Nodes.Add(abstractItemDeviceParentNode);
                                                }

                                            }

                                        }


                                    }
                                }
                            }
                        }
                        // Added before the camera, output and event groups, so Alerts is a map's
                        // first child when it is present.
                        newMapSublist.Nodes.Add(newMapAlertList);
                    }

                    #endregion

                    // The Cameras, Outputs and Events groups are always added, even when empty;
                    // the device IO and abstract item groups appear only when they have children.
                    newMapSublist.Nodes.Add(newCameraMapItemSublist);
                    newMapSublist.Nodes.Add(newOutputMapItemSublist);
                    newMapSublist.Nodes.Add(newMapEventSublist);
                    if (newDeviceIOItemSublist.Nodes.Count > 0)
                    {
                        newMapSublist.Nodes.Add(newDeviceIOItemSublist);
                    }

                    if (newAbstractItemSublist.Nodes.Count > 0)
                    {
                        newMapSublist.Nodes.Add(newAbstractItemSublist);
                    }

                    tree.Nodes.Add(newMapSublist);

                }

                // Restored before EndUpdate so the expansion changes are painted in one pass.
                tree.Nodes.SetExpansionState(expansionState);
                tree.EndUpdate();

                #region Restore selected Node
                // After an addition or a removal, the last map node is selected and becomes
                // _mapViewItem.SelectedMap. Example: three nodes and four maps select the new
                // fourth node and open its label for editing; three nodes and two maps select the
                // second node without editing.
                if ((selIndexChanged || undoSelIndex) && tree.Nodes.Count > 0)
                {
                    // This parse of the MapIndex tag sits outside any try block, so the tag must
                    // be a valid Guid string here.
                    _mapViewItem.SelectedMap = new Guid(tree.Nodes[tree.Nodes.Count - 1].Tag.ToString());
                    tree.SelectedNode = tree.Nodes[tree.Nodes.Count - 1];
                    if (selIndexChanged)
                    {
                        // Only after an addition does the new node's label enter edit mode.
                        tree.SelectedNode.BeginEdit();
                    }
                }
                else
                {
                    // Otherwise the selection is restored by position, and only if the node now at
                    // that position is tagged with the current SelectedMap. If a different map has
                    // moved into that slot, nothing is selected.
                    if (selectedMapIndex != -1)
                    {
                        if (tree.Nodes.Count > selectedMapIndex)
                        {
                            if (tree.Nodes[selectedMapIndex].Tag.ToString().Equals(_mapViewItem.SelectedMap.ToString()))
                            {
                                tree.SelectedNode = tree.Nodes[selectedMapIndex];
                            }
                        }
                    }
                }
                #endregion

                viewPropertiesUserControl.addMapNodeSelectedHandler();

                // Runs after the handler is back in place and the tree and selection are final.
                updateMapFields();
            }
        }

        /// <summary>
        /// Returns the position of the map whose MapIndex matches mapId, comparing their string
        /// forms, or -1 when the list is empty or nothing matches. The loop does not stop at a
        /// match, so with duplicate MapIndex values the last one wins: for ids A, B, A and mapId A
        /// the result is 2.
        /// </summary>
        private int getSelectedMapIndex(Guid mapId)
        {
            int selMapIndex = -1;

            if (_mapViewItem.Maps.Count > 0)
            {
                for (int i = 0; i < _mapViewItem.Maps.Count; i++)
                {
                    if (_mapViewItem.Maps[i].MapIndex.ToString().Equals(mapId.ToString()))
                    {
                        selMapIndex = i;
                    }
                }
            }

            return selMapIndex;
        }

        /// <param name="doRefreshForm">Covered by the SaveProperties call just leave it false here</param>
        public void ApplyMapSettings(Boolean doRefreshForm)
        {
            // Only forwards the flag to DoSaveProperties; the save and any refresh happen there.
            DoSaveProperties(doRefreshForm);
        }

        #region Import/Export etc ======================


        private void _importConfig(object sender, EventArgs e)
        {
            // Import and export are handled entirely by the view item; these handlers only adapt
            // the event-handler signature.
            _mapViewItem.doImportConfiguration();
        }

        private void _exportConfig(object sender, EventArgs e)
        {
            _mapViewItem.doExportConfiguration();
        }
        #endregion

        private void _loadMonitorConfigurator(object sender, EventArgs e)
        {
            openMonitorConfiguratorForm();
        }

        /// <summary>
        /// isMonitorConfigurationInProgress stays set while the form is open; only
        /// monitorConfigurationForm_ConfigurationDoneEvent clears it, whatever the dialog result.
        /// </summary>
        private void openMonitorConfiguratorForm()
        {
            _mapViewItem.isMonitorConfigurationInProgress = true;
            // The form is placed 50 pixels left of the properties control's right edge, at y =
            // 100. With the control at X 10 and width 400, the form sits at (360, 100).
            Point mappropframe_loc = new Point(viewPropertiesUserControl.Location.X + viewPropertiesUserControl.Size.Width - 50, 100);
            MonitorNewGridConfigurationForm monConfiguratorForm = MonitorNewGridConfigurationForm.getInstance(_mapViewItem, _mapViewItem.DisplayMonitors);
            monConfiguratorForm.Location = mappropframe_loc;
            // The handler is attached on every open and detached inside the handler itself, so
            // each open/done pair leaves no subscription behind.
            monConfiguratorForm.ConfigurationDoneEvent += monitorConfigurationForm_ConfigurationDoneEvent;
            monConfiguratorForm.Visible = true;
            // DoEvents lets the pending window messages from showing the form be handled before
            // its Location and Width are read for the second position.
            Application.DoEvents();
            // The table view goes 2 pixels right of the form and 50 pixels lower: a form at (360,
            // 100) with width 500 puts it at (862, 150).
            Point frame_loc = new Point(monConfiguratorForm.Location.X + monConfiguratorForm.Width + 2, monConfiguratorForm.Location.Y + 50);
            monConfiguratorForm.updateMonitorTableView(true, frame_loc);

        }

        /// <summary>
        /// Only an OK result copies the monitor list and the hide flag back and refreshes the
        /// monitors; any other result leaves the view item unchanged. In every case the form is
        /// hidden rather than closed, and the in-progress flag is cleared.
        /// </summary>
        private void monitorConfigurationForm_ConfigurationDoneEvent(object sender, EventArgs e)
        {
            // sender is expected to be the configurator form that raised the event, because its
            // DialogResult, MonitorList and HideUnauthorizedMonitors are read from it.
            MonitorNewGridConfigurationForm mcf = sender as MonitorNewGridConfigurationForm;
            mcf.ConfigurationDoneEvent -= monitorConfigurationForm_ConfigurationDoneEvent;

            DialogResult result = mcf.DialogResult;

            if (result == DialogResult.OK)
            {
                _mapViewItem.DisplayMonitors = mcf.MonitorList;
                _mapViewItem.HideUnauthorizedMonitors = mcf.HideUnauthorizedMonitors;
                updateMonitors();
            }

            mcf.Visible = false;
            _mapViewItem.isMonitorConfigurationInProgress = false;
        }

        private void _createScenario(object sender, EventArgs e)
        {
            // A new scenario needs SelectedMap to match a map in the list; otherwise a message box
            // is shown and no form opens.
            if (getSelectedMapIndex(_mapViewItem.SelectedMap) != -1)
            {
                openCreateScenarioFrame();
            }
            else
            {
                MessageBox.Show(viewPropertiesUserControl, "Please select a Map to add the new Scenario and try again! ", "No Map selected!", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Fills three parts of a CreateScenarioViewForm before showing it: a tree of cameras with
        /// their PTZ presets, a tree of every map's viewpoints, and a checkbox tree of alerts not
        /// yet used by any scenario. The result comes back only through _NewScenarioViewHandler.
        /// </summary>
        private void openCreateScenarioFrame()
        {
            CreateScenarioViewForm scenarioCreator = new CreateScenarioViewForm(_mapViewItem) ;
            scenarioCreator.Location = new Point(viewPropertiesUserControl.Location.X + viewPropertiesUserControl.Size.Width + 50, 100); //just to the right of the property
            scenarioCreator.ScenarioName = "Scenario";
            scenarioCreator.IsManualScenario = true;
            // The monitor and map combos are filled from DisplayMonitors and the current
            // SelectedMap.
            scenarioCreator.updateMonitorCombo(_mapViewItem.DisplayMonitors);
            scenarioCreator.updateMapCombo(_mapViewItem.SelectedMap);

            #region CameraPosView
            TreeView tvSelect = scenarioCreator.ViewPointSelectTreeView;
            tvSelect.Scrollable = true;
            tvSelect.BeginUpdate();
            tvSelect.Nodes.Clear();

            TreeNode newCamerasSubList = new TreeNode();
            newCamerasSubList.Text = "All Cameras";
            newCamerasSubList.Tag = Guid.Empty;
            newCamerasSubList.ImageIndex = 2;
            newCamerasSubList.SelectedImageIndex = 2;

            List<TaggedItemOwn> cameraList = ControllerManagerExtension.Instance.GetCameraList();
            foreach (TaggedItemOwn camera in cameraList)
            {
                TreeNode cameraNode = new TreeNode();
                cameraNode.Text = camera.Text;
                // Camera nodes are tagged with the camera's ObjectId, and preset nodes further
                // down with the preset name.
                cameraNode.Tag = camera.Value.FQID.ObjectId;
                cameraNode.ImageIndex = 3;
                cameraNode.SelectedImageIndex = 3;
                newCamerasSubList.Nodes.Add(cameraNode);

                List<Item> controllers = ControllerManagerExtension.Instance.GetPTZPresetListOf(camera.Value);
                // Every camera gets a "No Movement" child tagged FIX, whether or not it has
                // presets; a camera with presets then gets one more child per preset.
                if (controllers.Count > 0)
                {
                    TreeNode zero_fixNode = new TreeNode();
                    zero_fixNode.Text = "1. No Movement";
                    zero_fixNode.Tag = "FIX";
                    zero_fixNode.ImageIndex = 4;
                    zero_fixNode.SelectedImageIndex = 4;
                    cameraNode.Nodes.Add(zero_fixNode);

                    foreach (VideoOS.Platform.Item controllerItem in controllers)
                    {
                        TreeNode controllerNode = new TreeNode();
                        controllerNode.Text = controllerItem.Name;
                        controllerNode.Tag = controllerItem.Name;
                        controllerNode.ImageIndex = 4;
                        controllerNode.SelectedImageIndex = 4;
                        cameraNode.Nodes.Add(controllerNode);

                    }
                }
                else
                {
                    TreeNode zero_fixNode = new TreeNode();
                    zero_fixNode.Text = "1. No Movement";
                    zero_fixNode.Tag = "FIX";
                    zero_fixNode.ImageIndex = 4;
                    zero_fixNode.SelectedImageIndex = 4;
                    cameraNode.Nodes.Add(zero_fixNode);
                }
            }
            tvSelect.Nodes.Add(newCamerasSubList);

            #region Map ViewPoints


            TreeNode newMapViewPointList = new TreeNode();
            newMapViewPointList.Text = "Viewpoints";
            newMapViewPointList.Tag = "VIEWPOINTS";
            newMapViewPointList.Name = "VIEWPOINTS";
            newMapViewPointList.ImageIndex = 0;
            newMapViewPointList.SelectedImageIndex = 0;

            // Viewpoints from every map are listed, not only from the selected one.
            foreach (MapItem map in _mapViewItem.Maps)
            {
                foreach (MapViewPoint vp in map.MapViewPoints)
                {
                    TreeNode viewPointMapItemNode = new TreeNode(); ;
                    viewPointMapItemNode.Text = vp.ViewPointName;
                    viewPointMapItemNode.Tag = vp.ViewPointId;
                    viewPointMapItemNode.ImageIndex = 0;
                    viewPointMapItemNode.SelectedImageIndex = 0;
                    newMapViewPointList.Nodes.Add(viewPointMapItemNode);
                }
            }
            tvSelect.Nodes.Add(newMapViewPointList);
            newMapViewPointList.Expand();

            // Sort orders the nodes at every level by their text, so the insertion order above is
            // not kept. It runs before the clones below, which therefore hold the sorted order.
            tvSelect.Sort();
            tvSelect.EndUpdate();

            // Clone copies each node together with its whole subtree, so the form keeps copies of
            // the viewpoint and camera lists that are separate from the nodes shown in the tree.
            scenarioCreator.SavedTreeNode_Viewpoint = (TreeNode)newMapViewPointList.Clone();
            scenarioCreator.SavedTreeNode_Camera = (TreeNode)newCamerasSubList.Clone();
            #endregion
            #endregion

            #region Alarms
            TreeView tvAlert = scenarioCreator.AlarmSelectionTreeView;
            tvAlert.CheckBoxes = true;
            tvAlert.Scrollable = true;
            tvAlert.BeginUpdate();
            tvAlert.Nodes.Clear();
            // With no configured alerts, the alarm tree stays empty.
            if (_mapViewItem.AlertConfigGuids.Count > 0)
            {
                TreeNode newAlertList = new TreeNode();
                newAlertList.Text = MapContentControlResources.AlertsTreeItem;
                newAlertList.Tag = Guid.Empty;

                // Each configured Guid goes down the same kind order as the map tree: trigger
                // event, input event, camera, device IO input, device IO output, abstract item. It
                // is listed at the first kind that both resolves and is not yet used by a scenario
                // (getAlertScenarioViewOf returns null). A kind that resolves but is already used
                // falls through to the next lookup, so a Guid is dropped only when no later kind
                // qualifies.
                foreach (Guid alert in _mapViewItem.AlertConfigGuids)
                {
                    Item anAlert = Configuration.Instance.GetItem(alert, Kind.TriggerEvent);
                    if (anAlert != null && getAlertScenarioViewOf(anAlert.FQID.ObjectId) == null)
                    {
                        TreeNode alertNode = new TreeNode();
                        alertNode.Text = anAlert.Name.ToString();
                        alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                        newAlertList.Nodes.Add(alertNode);
                    }
                    else
                    {
                        anAlert = Configuration.Instance.GetItem(alert, Kind.InputEvent);
                        if (anAlert != null && getAlertScenarioViewOf(anAlert.FQID.ObjectId) == null)
                        {
                            TreeNode alertNode = new TreeNode();
                            alertNode.Text = anAlert.Name.ToString();
                            alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                            newAlertList.Nodes.Add(alertNode);
                        }
                        else
                        {
                            anAlert = Configuration.Instance.GetItem(alert, Kind.Camera);
                            if (anAlert != null && getAlertScenarioViewOf(anAlert.FQID.ObjectId) == null)
                            {
                                TreeNode alertNode = new TreeNode();
                                alertNode.Text = anAlert.Name.ToString();
                                alertNode.Tag = anAlert.FQID.ObjectId.ToString();
                                newAlertList.Nodes.Add(alertNode);
                            }
                            else
                            {
                                Item anDeviceInputAlert = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceInputKind, alert);

                                if (anDeviceInputAlert != null && getAlertScenarioViewOf(anDeviceInputAlert.FQID.ObjectId) == null)
                                {
                                    TreeNode alertNode = new TreeNode();
                                    alertNode.Text = anDeviceInputAlert.Name.ToString();
                                    alertNode.Tag = anDeviceInputAlert.FQID.ObjectId.ToString();
                                    newAlertList.Nodes.Add(alertNode);
                                }
                                else
                                {
                                    Item anDeviceOutputAlert = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartIODeviceOutputKind, alert);

                                    if (anDeviceOutputAlert != null && getAlertScenarioViewOf(anDeviceOutputAlert.FQID.ObjectId) == null)
                                    {
                                        TreeNode alertNode = new TreeNode();
                                        alertNode.Text = anDeviceOutputAlert.Name.ToString();
                                        alertNode.Tag = anDeviceOutputAlert.FQID.ObjectId.ToString();
                                        newAlertList.Nodes.Add(alertNode);
                                    }
                                    else
                                    {
                                        Item anAbstractAlert = SmartControlRoomDefinition.GetDeviceIObyId(SmartControlRoomDefinition.SmartAbstractItemKind, alert);

                                        if (anAbstractAlert != null && getAlertScenarioViewOf(anAbstractAlert.FQID.ObjectId) == null)
                                        {
                                            TreeNode alertNode = new TreeNode();
                                            alertNode.Text = anAbstractAlert.Name.ToString();
                                            alertNode.Tag = anAbstractAlert.FQID.ObjectId.ToString();
                                            newAlertList.Nodes.Add(alertNode);
                                        }

                                    }
                                }
                            }
                        }
                    }

                }
                tvAlert.Nodes.Add(newAlertList);
                // ExpandAll opens the single alert group so every candidate checkbox is visible.
                newAlertList.ExpandAll();
            }

            tvAlert.Sort();
            tvAlert.EndUpdate();
            #endregion

            scenarioCreator._NewScenarioViewHandler += addNewScenario;

            // Show opens the form modelessly; addNewScenario runs whenever the form raises
            // _NewScenarioViewHandler.
            scenarioCreator.Show();

        }

        private void _createViewpoint(object sender, EventArgs e)
        {
            // Same guard as for scenarios: SelectedMap must match a map in the list before the
            // viewpoint form opens.
            if (getSelectedMapIndex(_mapViewItem.SelectedMap) != -1)
            {
                openViewPointFrame();
            }
            else
            {
                MessageBox.Show(viewPropertiesUserControl, "Please select a Map to add the new complex Viewpoint and try again! ", "No Map selected!", MessageBoxButtons.OK);
            }
        }

        private void openViewPointFrame()
        {
            // getSelectedMapIndex is called twice here; both calls return the same position
            // because SelectedMap does not change in between.
            MapItem item = _mapViewItem.Maps[getSelectedMapIndex(_mapViewItem.SelectedMap)];
            CreateViewPointForm viewPointcreator = new CreateViewPointForm(item, new MapViewPoint(), -1f, -1f, viewPointIconSize);
            viewPointcreator.Location = new Point(viewPropertiesUserControl.Location.X + viewPropertiesUserControl.Size.Width + 50, 100);
            viewPointcreator.SelectedMap.Text = _mapViewItem.Maps[getSelectedMapIndex(_mapViewItem.SelectedMap)].MapName;
            // addNewViewPoint receives the finished viewpoint through this event.
            viewPointcreator._NewViewPointHandler += addNewViewPoint;
            viewPointcreator.Show();
        }

        /// <summary>
        /// The target map is found by the event's MapId, not by the current selection, and that id
        /// must match a map in the list, because an index of -1 makes the indexer throw. The list
        /// is assigned back through the Maps setter, and then FireUpdateForms is called.
        /// </summary>
        private void addNewViewPoint(object sender, BellaLix.Plugin.Map.MapHandler.NewViewPointEvent e)
        {
            int selIndex = getSelectedMapIndex(e.MapId);
            List<MapItem> newMapItemList = _mapViewItem.Maps;
            newMapItemList[selIndex].MapViewPoints.Add((MapViewPoint)e.ViewPoint);
            _mapViewItem.Maps = newMapItemList;

            _mapViewItem.FireUpdateForms();
        }

        private void addNewScenario(object sender, BellaLix.Plugin.Map.MapHandler.NewScenarioViewEvent e)
        {
            // Appends the new scenario and assigns the list back through the ScenarioViews setter;
            // unlike addNewViewPoint, this handler does not call FireUpdateForms.
            List<ScenarioView> newScenarioList = _mapViewItem.ScenarioViews;
            newScenarioList.Add((ScenarioView)e.ScenarioView);
            _mapViewItem.ScenarioViews = newScenarioList;
        }

    }
}
