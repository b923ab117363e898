/*
 * Rebuilds the view-properties selection tree from the current map view item, listing what can
 * still be added to the selected map. UpdateSelectionTree clears the tree and adds top-level
 * groups in a fixed order: maps, cameras, outputs, events, IO-device outputs, abstract items, and
 * alerts. In each group, items already linked to the selected map are left out by matching IDs as
 * strings. The optional groups depend on the DEVICE_IO_ENABLED and ABSTRACT_ITEM_ENABLED flags and
 * on the server type. The tree's expansion state is saved before the rebuild and restored
 * afterwards. updateMapFields copies the selected map's name, directory, index and icon size into
 * the properties control.
 */
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
	public partial class ControlRoomViewItemManager : VideoOS.Platform.Client.ViewItemManager
	{
		/// <summary>
		/// Called to refresh the tree, for example after the selected map or its placed items
		/// change. The whole tree is rebuilt on every call. getSelectedMapIndex returns -1 when
		/// there is no selection, and the code checks for that before it uses the result as an
		/// array index.
		/// </summary>
		protected void UpdateSelectionTree()
		{
			System.Windows.Forms.TreeView selectionTreeView = viewPropertiesUserControl.SelectionTreeView;

			// Read before Nodes.Clear, because clearing discards the nodes and their expanded
			// flags.
			List<string> expansionState = selectionTreeView.Nodes.GetExpansionState();
			selectionTreeView.Scrollable = true;
			// Stops the control from repainting while the nodes are rebuilt. The matching
			// EndUpdate call is at the very end of the method.
			selectionTreeView.BeginUpdate();
			selectionTreeView.HideSelection = false;
			selectionTreeView.Nodes.Clear();

			// The copy keeps the same order as _mapViewItem.Maps, so an index from
			// getSelectedMapIndex points to the same map in both.
			MapItem[] maps = new MapItem[_mapViewItem.Maps.Count];
			_mapViewItem.Maps.CopyTo(maps); // Get a copy of all Maps

			Guid[] alertConfigGuids = new Guid[_mapViewItem.AlertConfigGuids.Count];
			_mapViewItem.AlertConfigGuids.CopyTo(alertConfigGuids); // Get a copy of all AlertConfigs

			// Make the MAP Tree item and add children MapItems
			TreeNode mapsTreeItem = new TreeNode();

			mapsTreeItem.Text = "- Maps";
			// The string tag marks this as the maps group node. Child map nodes carry the map's
			// MapIndex as their tag instead.
			mapsTreeItem.Tag = "MAP";
			mapsTreeItem.ImageIndex = 4;
			mapsTreeItem.SelectedImageIndex = 4;

			// A map is left out when the selected map already places it. For example, if the
			// selected map has a MapOnMap with MapOnMapId 3, the map with MapIndex 3 is not
			// listed. When nothing is selected, no map is left out.
			foreach (MapItem m in maps)
			{
				bool isChildOfSelectedMap = false;
				// getSelectedMapIndex is called again for every map. The selection does not change
				// inside the loop, so each call gives the same index.
				if (getSelectedMapIndex(_mapViewItem.SelectedMap) != -1)
				foreach (MapOnMap mapOnMap in maps[getSelectedMapIndex(_mapViewItem.SelectedMap)].MapsOnMap)
				{
					// IDs are compared by their string form, so a match does not depend on the two
					// values having the same type.
					if (mapOnMap.MapOnMapId.ToString().Equals(m.MapIndex.ToString()))
					{
						isChildOfSelectedMap = true;
						break;
					}
				}
				if (!isChildOfSelectedMap)
				{
					TreeNode mapTreeItem = new TreeNode();
					mapTreeItem.Text = m.MapName;
					mapTreeItem.Tag = m.MapIndex;
					mapTreeItem.ImageIndex = 4;
					mapTreeItem.SelectedImageIndex = 4;
					mapsTreeItem.Nodes.Add(mapTreeItem);
				}
			}

			selectionTreeView.Nodes.Add(mapsTreeItem);

			// Cameras
			int selectedIndex = getSelectedMapIndex(_mapViewItem.SelectedMap);
			// Without a selected map there are no placed items to filter out below.
			if (selectedIndex == -1) maps = new MapItem[0];
			List<MapObjectItem> mapCameras = new List<MapObjectItem>();
			// From here on, a check that maps.Length > 0 means that a selected map exists, so
			// selectedIndex is a valid index. The list holds the selected map's cameras, or stays
			// empty when there is no selected map.
			if (maps.Length > 0) mapCameras = maps[selectedIndex].MapCameras.Cast<MapObjectItem>().ToList();
			selectionTreeView.Nodes.AddRange(TreeViewCreator.BuildFlatMapItemTreeByServer(mapCameras, VideoOS.Platform.Kind.Camera, "CAMERAS", MapContentControlResources.CamsTreeItem, 1).ToArray());

			// Connected Outputs
			List<MapObjectItem> mapOutputs = new List<MapObjectItem>();
			if (maps.Length > 0) mapOutputs = maps[selectedIndex].MapOutputs.Cast<MapObjectItem>().ToList();
			selectionTreeView.Nodes.AddRange(TreeViewCreator.BuildFlatMapItemTreeByServer(mapOutputs, VideoOS.Platform.Kind.Output, "OUTPUTS", MapContentControlResources.OutputsTreeItem, 2).ToArray());

			// Connected Events
			List<MapObjectItem> mapEvents = new List<MapObjectItem>();
			if (maps.Length > 0) mapEvents = maps[selectedIndex].MapEvents.Cast<MapObjectItem>().ToList();
			selectionTreeView.Nodes.AddRange(TreeViewCreator.BuildFlatMapItemTreeByServer(mapEvents, VideoOS.Platform.Kind.TriggerEvent, "EVENTS", MapContentControlResources.EventsTreeItem, 5).ToArray());

			//IO Items
			List<VideoOS.Platform.Item> servers = ControllerManagerExtension.Instance.GetAllServerItems();
			// Adds one node per server that has IO devices. Each device gets a child node, and
			// below it are the device's outputs that are not yet on the selected map.
			if (SmartControlRoomDefinition.DEVICE_IO_ENABLED)
			{
				foreach(VideoOS.Platform.Item item in servers)
				{
					// A null parent asks for the server's top-level device items. In the next
					// call, the device item is passed as the parent to get that device's outputs.
					List<VideoOS.Platform.Item> devices = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, null, SmartControlRoomDefinition.SmartIODeviceKind);
					if (devices.Count > 0)
					{						
						//top level node, holds device ios
						TreeNode itemNode = new TreeNode();
						// The empty tag, as on the other grouping nodes, sets this node apart from
						// device nodes tagged "DEVICEIO" and from leaf nodes whose tag is an
						// ObjectId.
						itemNode.Text = item.Name.ToUpper() + " - IO DEVICE - OUTPUTS";
						itemNode.Tag = "";
						itemNode.ImageIndex = 7;
						itemNode.SelectedImageIndex = 7;

						foreach(VideoOS.Platform.Item parentItem in devices)
						{
							TreeNode parentNode = new TreeNode();
							parentNode.Text = parentItem.Name; //name of device
							parentNode.Tag = "DEVICEIO";
							parentNode.ImageIndex = 7;
							parentNode.SelectedImageIndex = 7;

							//parent node, device io's
							List<VideoOS.Platform.Item> outputs = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, parentItem, SmartControlRoomDefinition.SmartIODeviceOutputKind);

							// A device whose outputs are all already placed, or that has no
							// outputs, is still added as a node with no children.
							if(outputs.Count > 0)
							{
								foreach(VideoOS.Platform.Item child in outputs)
								{
									// Only output items are kept, even if the query returns items
									// of other kinds.
									if (child.FQID.Kind.Equals(SmartControlRoomDefinition.SmartIODeviceOutputKind))
									{
										bool itemFound = false;

										//check if this item is already linked to the map
										if(maps.Length > 0)
										{
											// An output counts as placed when its ObjectId matches
											// the MapItemObjectId of an entry in the selected
											// map's MapDeviceIOOutputs.
											foreach (MapDeviceIOOutput mapChild in maps[selectedIndex].MapDeviceIOOutputs)
											{
												if (child.FQID.ObjectId.ToString().Equals(mapChild.MapItemObjectId.ToString()))
												{
													itemFound = true;
													break;
												}
											}
										}

										if (!itemFound)
										{

											TreeNode outputNode = new TreeNode();
											outputNode.Text = child.Name;
											// The output's ObjectId is stored as the tag, so a
											// handler can tell which configuration item was
											// picked.
											outputNode.Tag = child.FQID.ObjectId;
											outputNode.ImageIndex = 9;
											outputNode.SelectedImageIndex = 9;
											parentNode.Nodes.Add(outputNode);											
										}
									}
								}								
							}

							//add parent node
							itemNode.Nodes.Add(parentNode);
						}

						//add device io's
						selectionTreeView.Nodes.Add(itemNode);
					}
				}
			}

			//Abstract Item
			if (SmartControlRoomDefinition.ABSTRACT_ITEM_ENABLED)
			{
				// Works like the IO-device block, but for abstract-device items. It compares
				// against the selected map's MapAbstractItems and tags the device nodes
				// "ABSTRACTITEM".
				foreach (VideoOS.Platform.Item item in servers)
				{
					List<VideoOS.Platform.Item> abstractDevices = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, null, SmartControlRoomDefinition.SmartAbstractDeviceKind);
					if (abstractDevices.Count > 0)
					{
						//top level node, holds abstract devices
						TreeNode itemNode = new TreeNode();
						itemNode.Text = item.Name.ToUpper() + " - ABSTRACT ITEMS";
						itemNode.Tag = "";
						itemNode.ImageIndex = 10;
						itemNode.SelectedImageIndex = 10;

						foreach (VideoOS.Platform.Item abstractParentItem in abstractDevices)
						{
							TreeNode abstractParentNode = new TreeNode();
							abstractParentNode.Text = abstractParentItem.Name; //name of device
							abstractParentNode.Tag = "ABSTRACTITEM";
							abstractParentNode.ImageIndex = 10;
							abstractParentNode.SelectedImageIndex = 10;

							//parent node, abstract items
							List<VideoOS.Platform.Item> outputs = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, abstractParentItem, SmartControlRoomDefinition.SmartAbstractItemKind);

							if (outputs.Count > 0)
							{
								foreach (VideoOS.Platform.Item child in outputs)
								{
									// Only abstract items are kept, even if the query returns
									// items of other kinds.
									if (child.FQID.Kind.Equals(SmartControlRoomDefinition.SmartAbstractItemKind))
									{
										bool itemFound = false;

										//check if this item is already linked to the map

										if (maps.Length > 0)
										{
											// An abstract item counts as placed when its ObjectId
											// matches the MapItemObjectId of an entry in
											// MapAbstractItems.
											foreach (MapAbstractItem mapAbstractChild in maps[selectedIndex].MapAbstractItems)
											{
												if (child.FQID.ObjectId.ToString().Equals(mapAbstractChild.MapItemObjectId.ToString()))
												{
													itemFound = true;
													break;
												}
											}
										}

										if (!itemFound)
										{

											TreeNode outputNode = new TreeNode();
											outputNode.Text = child.Name;
											outputNode.Tag = child.FQID.ObjectId;
											outputNode.ImageIndex = 11;
											outputNode.SelectedImageIndex = 11;
											abstractParentNode.Nodes.Add(outputNode);
										}
									}
								}
							}

							//add parent node
							itemNode.Nodes.Add(abstractParentNode);
						}

						//add abstract devices
						selectionTreeView.Nodes.Add(itemNode);
					}
				}
			}

			// Alerts
			if (alertConfigGuids.Length > 0)
			{
				// The alerts group is built only when alert configurations exist and the view item
				// reports an event-server version. If the server-type check below fails, the
				// alerts node is still added, but with no children.
				if (_mapViewItem.IsEventServerVersion)
				{
					// Make the ALERTS Tree Item and add children AlertItems
					TreeNode alertsTreeItem = new TreeNode();
					alertsTreeItem.Text = MapContentControlResources.AlertsTreeItem;
					alertsTreeItem.Tag = "";
					alertsTreeItem.ImageIndex = 3;
					alertsTreeItem.SelectedImageIndex = 3;

					//check if server is an XProtect Corporate Server
					if (VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId.ServerType.Equals("XPCO"))
					{
						//IO Items
						if (SmartControlRoomDefinition.DEVICE_IO_ENABLED)
						{
							// The device queries from the outputs section are run again here. Each
							// server with devices gets two subtrees under alerts: one for inputs
							// and one for outputs.
							foreach (VideoOS.Platform.Item item in servers)
							{
								List<VideoOS.Platform.Item> devices = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, null, SmartControlRoomDefinition.SmartIODeviceKind);
								if (devices.Count > 0)
								{
									//top level node, holds device ios
									TreeNode itemNode = new TreeNode();
									itemNode.Text = item.Name.ToUpper() + " - IO DEVICE - INPUTS";
									// Every grouping node in the alerts section is tagged
									// "ALERTS". Leaf nodes still carry the item's ObjectId.
									itemNode.Tag = "ALERTS";
									itemNode.ImageIndex = 6;
									itemNode.SelectedImageIndex = 6;

									foreach (VideoOS.Platform.Item parentItem in devices)
									{
										TreeNode parentNode = new TreeNode();
										parentNode.Text = parentItem.Name; //name of device
										parentNode.Tag = "ALERTS";
										parentNode.ImageIndex = 7;
										parentNode.SelectedImageIndex = 7;

										//parent node, device io's
										List<VideoOS.Platform.Item> inputs = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, parentItem, SmartControlRoomDefinition.SmartIODeviceInputKind);

										if (inputs.Count > 0)
										{
											// Input items are not filtered by kind here, unlike
											// the output loops above.
											foreach (VideoOS.Platform.Item child in inputs)
											{
												bool itemFound = false;

												//check if this item is already linked to the map
												if (maps.Length > 0)
												{													
													// Within alerts, an input counts as placed when its
													// ObjectId equals the AlertGuid of one of the
													// selected map's MapAlerts. MapDeviceIOOutputs is
													// not checked here.
													foreach (MapAlert mapChild in maps[selectedIndex].MapAlerts)
													{
														if (mapChild.AlertGuid.ToString().Equals(child.FQID.ObjectId.ToString()))
														{
															itemFound = true;
															break;
														}
													}
												}

												if (!itemFound)
												{

													TreeNode inputNode = new TreeNode();
													inputNode.Text = child.Name;
													inputNode.Tag = child.FQID.ObjectId;
													inputNode.ImageIndex = 8;
													inputNode.SelectedImageIndex = 8;
													parentNode.Nodes.Add(inputNode);
												}
											}
										}

										//add parent node
										itemNode.Nodes.Add(parentNode);
									}

									//add device ios
									alertsTreeItem.Nodes.Add(itemNode);

									//top level node, holds device ios
									TreeNode outputNode = new TreeNode();
									// This is a second top-level node for the same server. It
									// holds the device outputs that can be used as alerts.
									outputNode.Text = item.Name.ToUpper() + " - IO DEVICE - OUTPUTS";
									outputNode.Tag = "ALERTS";
									outputNode.ImageIndex = 6;
									outputNode.SelectedImageIndex = 6;

									foreach (VideoOS.Platform.Item parentItem in devices)
									{
										TreeNode parentNode = new TreeNode();
										parentNode.Text = parentItem.Name; //name of device
										parentNode.Tag = "ALERTS";
										parentNode.ImageIndex = 7;
										parentNode.SelectedImageIndex = 7;

										//parent node, device io's
										List<VideoOS.Platform.Item> outputs = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartIODevicePluginID, parentItem, SmartControlRoomDefinition.SmartIODeviceOutputKind);

										if (outputs.Count > 0)
										{
											foreach (VideoOS.Platform.Item child in outputs)
											{
												bool itemFound = false;

												//check if this item is already linked to the map
												if (maps.Length > 0)
												{													
													// Outputs are checked against MapAlerts, not
													// MapDeviceIOOutputs. So an output already placed as
													// a plain output can still appear in this alerts
													// subtree.
													foreach(MapAlert mapChild in maps[selectedIndex].MapAlerts)
													{
														if (mapChild.AlertGuid.ToString().Equals(child.FQID.ObjectId.ToString()))
														{
															itemFound = true;
															break;
														}
													}
												}

												if (!itemFound)
												{

													TreeNode innerOutputNode = new TreeNode();
													innerOutputNode.Text = child.Name;
													innerOutputNode.Tag = child.FQID.ObjectId;
													innerOutputNode.ImageIndex = 9;
													innerOutputNode.SelectedImageIndex = 9;
													parentNode.Nodes.Add(innerOutputNode);
												}
											}
										}

										//add parent ios
										outputNode.Nodes.Add(parentNode);
									}

									//add device ios
									alertsTreeItem.Nodes.Add(outputNode);
								}
							}
						}

						//Abstract Item
						if (SmartControlRoomDefinition.ABSTRACT_ITEM_ENABLED)
						{
							// These are abstract items offered as alerts. They are also checked
							// against MapAlerts rather than MapAbstractItems.
							foreach (VideoOS.Platform.Item item in servers)
							{
								List<VideoOS.Platform.Item> abstractDevices = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, null, SmartControlRoomDefinition.SmartAbstractDeviceKind);
								if (abstractDevices.Count > 0)
								{
									//top level node, holds abstract devices
									TreeNode itemNode = new TreeNode();
									itemNode.Text = item.Name.ToUpper() + " - Abstract Items";
									itemNode.Tag = "ALERTS";
									itemNode.ImageIndex = 6;
									itemNode.SelectedImageIndex = 6;

									foreach (VideoOS.Platform.Item abstractParentItem in abstractDevices)
									{
										TreeNode abstractParentNode = new TreeNode();
										abstractParentNode.Text = abstractParentItem.Name; //name of device
										abstractParentNode.Tag = "ALERTS";
										abstractParentNode.ImageIndex = 10;
										abstractParentNode.SelectedImageIndex = 10;

										//parent node, abstract items
										List<VideoOS.Platform.Item> outputs = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(item.FQID.ServerId, SmartControlRoomDefinition.SmartAbstractItemPluginID, abstractParentItem, SmartControlRoomDefinition.SmartAbstractItemKind);

										if (outputs.Count > 0)
										{
											foreach (VideoOS.Platform.Item child in outputs)
											{
												bool itemFound = false;

												//check if this item is already linked to the map
												if (maps.Length > 0)
												{
													foreach (MapAlert mapChild in maps[selectedIndex].MapAlerts)
													{
														if (mapChild.AlertGuid.ToString().Equals(child.FQID.ObjectId.ToString()))
														{
															itemFound = true;
															break;
														}
													}
												}

												if (!itemFound)
												{
													TreeNode abstractOutputNode = new TreeNode();
													abstractOutputNode.Text = child.Name;
													abstractOutputNode.Tag = child.FQID.ObjectId;
													abstractOutputNode.ImageIndex = 11;
													abstractOutputNode.SelectedImageIndex = 11;
													abstractParentNode.Nodes.Add(abstractOutputNode);
												}
											}
										}

										//add parent abstract device item
										itemNode.Nodes.Add(abstractParentNode);
									}

									//add device abstract items
									alertsTreeItem.Nodes.Add(itemNode);													
								}
							}
						}

						//Events/alerts
						List<MapObjectItem> mapAlerts = new List<MapObjectItem>();
						// The same placed-alert list and alert configuration list are passed to
						// all three calls below. Only the item kind and the label change.
						if (maps.Length > 0) mapAlerts = maps[selectedIndex].MapAlerts.Cast<MapObjectItem>().ToList();
						// The results for trigger events, input events and cameras are added under
						// the alerts node in that order.
						alertsTreeItem.Nodes.AddRange(TreeViewCreator.BuildFlatMapAlertItemTreeByServer(mapAlerts, alertConfigGuids.ToList(), VideoOS.Platform.Kind.TriggerEvent, "ALERTS", "EVENTS", MapContentControlResources.AlertsTreeItem, 3).ToArray());

						alertsTreeItem.Nodes.AddRange(TreeViewCreator.BuildFlatMapAlertItemTreeByServer(mapAlerts, alertConfigGuids.ToList(), VideoOS.Platform.Kind.InputEvent, "ALERTS", "INPUTS", MapContentControlResources.AlertsTreeItem, 3).ToArray());

						alertsTreeItem.Nodes.AddRange(TreeViewCreator.BuildFlatMapAlertItemTreeByServer(mapAlerts, alertConfigGuids.ToList(), VideoOS.Platform.Kind.Camera, "ALERTS", "CAMERAS", MapContentControlResources.AlertsTreeItem, 3).ToArray());
					}

					// Added after every other group, so alerts is always the last top-level node.
					selectionTreeView.Nodes.Add(alertsTreeItem);
				}
			}

			// Select the first tree item
			selectionTreeView.TopNode = mapsTreeItem;

			// Apply selection state from before updating selection treeview
			try
			{
				// Any exception while restoring the saved state is discarded, so the rebuilt tree
				// is kept and the method still reaches EndUpdate.
				selectionTreeView.Nodes.SetExpansionState(expansionState);
			}
			catch (Exception)
			{
			}
			// Turns repainting back on and shows all changes from this rebuild at once.
			selectionTreeView.EndUpdate();
		}

		/// <summary>
		/// Passes the selected map's name, directory, index and icon size to the properties
		/// control.
		/// </summary>
		private void updateMapFields()
		{
			int selectedIndex = getSelectedMapIndex(_mapViewItem.SelectedMap);
			// With no selected map, the control's map fields are left unchanged.
			if (selectedIndex == -1) return;

			// All values are read from _mapViewItem.Maps at the selected index, the same index
			// used by UpdateSelectionTree.
			viewPropertiesUserControl.setMapFields(_mapViewItem.Maps[selectedIndex].MapName, _mapViewItem.Maps[selectedIndex].MapDirectory, _mapViewItem.SelectedMap, _mapViewItem.Maps[selectedIndex].MapIconSize);
		}
	}
}
