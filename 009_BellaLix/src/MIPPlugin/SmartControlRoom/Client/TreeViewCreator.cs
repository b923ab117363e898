/*
 * Turns platform configuration items of a given kind into WinForms tree nodes, one top node per
 * server-like folder item that has children. Each Build method walks the children with a recursive
 * helper that either flattens nested folders onto one parent node or mirrors them as folder nodes.
 * BuildFlatAlertItemTreeByServer checks leaves that match a custom alert. The two map builders
 * leave out leaves already present in the given map items. TreeViewExtensions saves and restores
 * which nodes are expanded, keyed by each node's FullPath.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public static class TreeViewCreator
    {
        
        /// <summary>
        /// item shared ControlRoom kind ile alınır. Her NMO den alınıp Custom Alert Objectids den varsa checked olarak döner..
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="name"></param>
        /// <param name="isFlatStructure"></param>
        /// <returns></returns>
        public static List<TreeNode> BuildFlatAlertItemTreeByServer(List<CustomAlert> customAlerts, System.Guid kind, string name, bool isFlatStructure)
        {
            // Always returns a list, which is empty when the kind has no items.
            List<TreeNode> serverNodes = new List<TreeNode>();

            // Get all Mobile Server items of the specified kind
            List<Item> mobileServerItems = Configuration.Instance.GetItemsByKind(kind);
            if (mobileServerItems == null) return serverNodes;

            foreach (Item mobileServerItem in mobileServerItems)
            {
                // Only folder items with children become top nodes; a leaf item at this level is
                // skipped.
                if (mobileServerItem.FQID.FolderType != VideoOS.Platform.FolderType.No && mobileServerItem.GetChildren().Count > 0)
                {
                    TreeNode mobileServerNode = new TreeNode(mobileServerItem.Name + " - " + name)
                    {
                        Tag = null,
                        ImageIndex = 0,
                        SelectedImageIndex = 0
                    };

                    // In flat mode each child of the server item gets an "ALL - name" node tagged
                    // with its ObjectId Guid, and every leaf under that child is attached directly
                    // to it. Otherwise the folder hierarchy is mirrored under the server node.
                    if (isFlatStructure)
                    {
                        // Create and add the "All" node under the Mobile Server item
                        foreach (var serverItem in mobileServerItem.GetChildren())
                        {
                            TreeNode allNode = new TreeNode("ALL - " + serverItem.Name)
                            {
                                Tag = serverItem.FQID.ObjectId,
                                ImageIndex = 1,
                                SelectedImageIndex = 1
                            };
                            // The ALL node is added before its children are filled in, so the
                            // server node passes the Count check below even if every ALL node ends
                            // up empty.
                            mobileServerNode.Nodes.Add(allNode);

                            // Add children to the "All" node
                            AddFlatAlertItemChildren(serverItem, allNode, customAlerts, isFlatStructure);
                        }
                    }
                    else
                    {
                        // Add children to the Mobile Server node
                        AddFlatAlertItemChildren(mobileServerItem, mobileServerNode, customAlerts, isFlatStructure);
                    }
                    // Add the Mobile Server node to the server nodes list
                    if (mobileServerNode.Nodes.Count > 0) serverNodes.Add(mobileServerNode);
                }
            }

            return serverNodes;
        }

        private static void AddFlatAlertItemChildren(Item parentItem, TreeNode serverNode, List<CustomAlert> customAlerts, bool isFlatStructure)
        {
            if (parentItem == null) return;

            // Get all child items of the current parent item
            foreach (Item child in parentItem.GetChildren())
            {
                // Add camera children directly to the Mobile Server node
                if (child.FQID.FolderType == FolderType.No)
                {
                    // A leaf is checked when some CustomAlert has an AlertGuid equal to the leaf's
                    // ObjectId. If several alerts match, the first one in the list is used.
                    CustomAlert customAlert = customAlerts.FirstOrDefault(o=>o.AlertGuid==child.FQID.ObjectId);
                    TreeNode cameraNode = new TreeNode(child.Name);
                    if (customAlert != null)
                    {
                        // Every leaf's Tag is a TaggedItemShared holding the ObjectId string and
                        // the matched alert, or null if none matched. The top nodes are tagged
                        // null and the ALL and folder nodes carry a Guid, so consumers can tell
                        // leaves from groups by the Tag type.
                        cameraNode.Tag = new TaggedItemShared(child.FQID.ObjectId.ToString(),customAlert);
                        cameraNode.ImageIndex = 2;
                        cameraNode.SelectedImageIndex = 2;
                        cameraNode.Checked = true;
                    }
                    else
                    {
                        cameraNode.Tag = new TaggedItemShared(child.FQID.ObjectId.ToString(), null);
                        cameraNode.ImageIndex = 2;
                        cameraNode.SelectedImageIndex = 2;
                    }
                    serverNode.Nodes.Add(cameraNode);
                }
                else
                {
                    if (isFlatStructure)
                    {
                        // Flat mode passes the same parent node down, so leaves at any depth land
                        // on one node. For example, Server > GroupA > GroupB > Cam1 puts Cam1
                        // directly under "ALL - GroupA".
                        AddFlatAlertItemChildren(child, serverNode, customAlerts, isFlatStructure);
                    }
                    else
                    {
                        // Create child node for groups or any other child items
                        TreeNode childNode = new TreeNode(child.Name ?? "")
                        {
                            Tag = child.FQID.ObjectId,
                            ImageIndex = 1,
                            SelectedImageIndex = 1
                        };
                        // In hierarchical mode folder nodes are added even when they end up with
                        // no leaves.
                        serverNode.Nodes.Add(childNode);

                        // Recursively add its children
                        AddFlatAlertItemChildren(child, childNode, customAlerts, isFlatStructure);
                    }
                }
            }
        }

        /// <summary>
        /// itemler kind ile alınır. Haritada henüz bulunmayan itemler ağaç olarak döner..
        /// </summary>
        /// <param name="mapObjectItems"></param>
        /// <param name="kind"></param>
        /// <param name="tagName"></param>
        /// <param name="mainNodeName"></param>
        /// <param name="imgIndex"></param>
        /// <returns></returns>
        public static List<TreeNode> BuildFlatMapItemTreeByServer(List<BellaLix.Plugin.Map.MapContentType.MapItems.MapObjectItem> mapObjectItems, System.Guid kind,string tagName, string mainNodeName, int imgIndex)
        {
            List<TreeNode> serverNodes = new List<TreeNode>();

            // Get all Mobile Server items of the specified kind
            List<Item> mobileServerItems = Configuration.Instance.GetItemsByKind(kind,ItemHierarchy.SystemDefined);
            if (mobileServerItems == null) return serverNodes;

            foreach (Item mobileServerItem in mobileServerItems)
            {
                if (mobileServerItem.FQID.FolderType != VideoOS.Platform.FolderType.No && mobileServerItem.GetChildren().Count > 0)
                {
                    // The server node is tagged with the string "RECORDER" and holds exactly one
                    // child node tagged with tagName, and the item leaves go under that child.
                    TreeNode mobileServerNode = new TreeNode(mobileServerItem.Name + " - "+ tagName)
                    {
                        Tag = "RECORDER",
                        ImageIndex = 0,
                        SelectedImageIndex = 0
                    };

                    TreeNode rNode = new TreeNode(mainNodeName ?? "")
                    {
                        Tag = tagName,
                        ImageIndex = imgIndex,
                        SelectedImageIndex = imgIndex
                    };
                    // Because rNode is added here, the Count check below always passes, so each
                    // qualifying server appears even when every item is already on the map.
                    mobileServerNode.Nodes.Add(rNode);

                    // Add children to the Mobile Server node
                    AddFlatMapItemChildren(mobileServerItem, rNode, mapObjectItems, imgIndex);
                    // Add the Mobile Server node to the server nodes list
                    if (mobileServerNode.Nodes.Count > 0) serverNodes.Add(mobileServerNode);
                }
            }

            return serverNodes;
        }

        private static void AddFlatMapItemChildren(Item parentItem, TreeNode serverNode, List<BellaLix.Plugin.Map.MapContentType.MapItems.MapObjectItem> mapObjectItems, int imgIndex)
        {
            if (parentItem == null) return;

            // Get all child items of the current parent item
            foreach (Item child in parentItem.GetChildren())
            {
                // Add camera children directly to the Mobile Server node
                if (child.FQID.FolderType == FolderType.No)
                {
                    // A leaf is listed only when no map object has a MapItemObjectId equal to its
                    // ObjectId, so the tree offers only items not yet placed. Leaves already
                    // placed are built and then discarded.
                    var mapObjectItem = mapObjectItems.Where(o => o.MapItemObjectId == child.FQID.ObjectId).FirstOrDefault();
                    TreeNode node = new TreeNode(child.Name);
                    if (mapObjectItem == null)
                    {
                        node.Tag = child.FQID.ObjectId;
                        node.ImageIndex = imgIndex;
                        node.SelectedImageIndex = imgIndex;
                        serverNode.Nodes.Add(node);
                    }
                }
                else
                {
                    // Nested folders are flattened: their leaves are attached to the same node
                    // rather than to a new folder node.
                    AddFlatMapItemChildren(child, serverNode, mapObjectItems, imgIndex);
                }
            }
        }

        public static List<TreeNode> BuildFlatMapAlertItemTreeByServer(List<BellaLix.Plugin.Map.MapContentType.MapItems.MapObjectItem> mapObjectItems, List<System.Guid> alertConfigList, System.Guid kind, string tagName, string groupName, string mainNodeName, int imgIndex)
        {
            List<TreeNode> serverNodes = new List<TreeNode>();

            // Get all Mobile Server items of the specified kind
            List<Item> mobileServerItems = Configuration.Instance.GetItemsByKind(kind, ItemHierarchy.SystemDefined);
            if (mobileServerItems == null) return serverNodes;

            foreach (Item mobileServerItem in mobileServerItems)
            {
                if (mobileServerItem.FQID.FolderType != VideoOS.Platform.FolderType.No && mobileServerItem.GetChildren().Count > 0)
                {
                    // Unlike the other map builder, leaves go straight under the server node,
                    // which is tagged with tagName and labelled with groupName. The server node is
                    // kept only if at least one unplaced leaf remains.
                    TreeNode mobileServerNode = new TreeNode(mobileServerItem.Name + " - " + groupName)
                    {
                        Tag = tagName,
                        ImageIndex = 0,
                        SelectedImageIndex = 0
                    };
                    // Add children to the Mobile Server node
                    AddFlatMapAlertItemChildren(mobileServerItem, mobileServerNode, mapObjectItems, alertConfigList, imgIndex);
                    // Add the Mobile Server node to the server nodes list
                    if (mobileServerNode.Nodes.Count > 0) serverNodes.Add(mobileServerNode);
                }
            }

            return serverNodes;
        }

        private static void AddFlatMapAlertItemChildren(Item parentItem, TreeNode serverNode, List<BellaLix.Plugin.Map.MapContentType.MapItems.MapObjectItem> mapObjectItems, List<System.Guid> alertConfigList, int imgIndex)
        {
            if (parentItem == null) return;


            // Get all child items of the current parent item
            foreach (Item child in parentItem.GetChildren())
            {
                // Add camera children directly to the Mobile Server node
                if (child.FQID.FolderType == FolderType.No)
                {
                    var mapObjectItem = mapObjectItems.Where(o => o.MapItemObjectId == child.FQID.ObjectId).FirstOrDefault();
                    TreeNode node = new TreeNode(child.Name);
                    if (mapObjectItem == null)
                    {
                        node.Tag = child.FQID.ObjectId;
                        node.ImageIndex = imgIndex;
                        node.SelectedImageIndex = imgIndex;
                        serverNode.Nodes.Add(node);
                    }
                }
                else
                {
                    // Nested folders are handled by AddFlatMapItemChildren, which applies the same
                    // not-yet-on-map filter and flattening.
                    AddFlatMapItemChildren(child, serverNode, mapObjectItems, imgIndex);
                }
            }
        }
    }

    public static class TreeViewExtensions
    {
        public static List<string> GetExpansionState(this TreeNodeCollection nodes)
        {
            // Collects the FullPath of every expanded node at any depth, including nodes inside
            // collapsed parents, in depth-first pre-order.
            return nodes.Descendants()
                        .Where(n => n.IsExpanded)
                        .Select(n => n.FullPath)
                        .ToList();
        }


        public static void SetExpansionState(this TreeNodeCollection nodes, List<string> savedExpansionState)
        {
            // Nodes are matched by FullPath, which is built from node Text and the tree's
            // PathSeparator. A renamed node therefore loses its saved state, and all nodes that
            // share a path are expanded.
            foreach (var node in nodes.Descendants()
                                      .Where(n => savedExpansionState.Contains(n.FullPath)))
            {
                node.Expand();
            }
        }

        public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection c)
        {
            foreach (var node in c.OfType<TreeNode>())
            {
                yield return node;
                // The recursion yields each node before its children, so parents come before
                // descendants and expansion proceeds from the top of the tree downward.
                foreach (var child in node.Nodes.Descendants())
                    yield return child;
            }
        }
    }
}
