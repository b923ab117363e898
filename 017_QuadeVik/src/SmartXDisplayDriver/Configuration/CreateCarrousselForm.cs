/*
 * Lets the user build an ordered camera rotation list: real cameras and four dynamic placeholder
 * cameras are picked in the left tree and appended with a dwell time, and the right tree mirrors
 * the list. Every edit changes the wrapped list first, then rebuilds the right tree from it and
 * reselects the affected entry, so the selection handler refreshes the buttons. Times are entered
 * in seconds and stored in milliseconds. Apply hands the list to the subscribers of the
 * new-carroussel event and disposes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VideoOS.Platform;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.Configuration;

namespace SmartXDisplayDriver.Configuration
{
    public partial class CreateCarrousselForm : Form
    {
        // Handler for new carroussel
        public event NewCarrousselHandler _NewCarrousselHandler;

        /// <summary>
        /// Holds the list being edited; both trees and every button handler work on its
        /// CarrousselItems.
        /// </summary>
        private CarrousselViewItem carrousselViewItem;
        /// <summary>
        /// The order of the images sets the indices the tree nodes use: 0 camera, 1 server, 2
        /// carousel.
        /// </summary>
        public ImageList _TreeImageList;
        /// <summary>
        /// Last value parsed from each up-down, kept so that invalid text can be written back.
        /// </summary>
        private int _defaultSeconds = 10;
        private int _currentSelectedSeconds = 10;


        public CreateCarrousselForm(List<CarrousselItem> carrousselItems)
        {
            // A null list is replaced by an empty one, so the form starts with no entries.
            if (carrousselItems == null)
            {
                carrousselItems = new List<CarrousselItem>();
            }
            carrousselViewItem = new CarrousselViewItem(carrousselItems);

            //
            // Load the tree images from the embedded resources
            //
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            string myAssemblyName = myAssembly.GetName().Name;
            _TreeImageList = new ImageList();

            // The constructor reads these three embedded images, named from the assembly name,
            // before the controls exist.
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myAssemblyName + ".Resources.Camera_16.png")));
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myAssemblyName + ".Resources.Server.png")));
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myAssemblyName + ".Resources.Carousel.gif")));

            InitializeComponent();

            // The image list is assigned only after InitializeComponent, because the tree views
            // are created there.
            cameraTreeView.ImageList = _TreeImageList;
            carrousselTreeView.ImageList = _TreeImageList;

            this.initializeTreeWithCameras();
            this.updateCarrousselTreeView();
        }

        private void initializeTreeWithCameras()
        {
            // FIND ALL CAMERAS IN EACH SERVER
            TreeView cameraTree = cameraTreeView;
            cameraTree.Scrollable = true;
            cameraTree.BeginUpdate();
            // The tree is cleared and refilled between BeginUpdate and EndUpdate, so it repaints
            // once.
            cameraTree.Nodes.Clear();

            // Each top-level item returned for the camera kind becomes a parent node whose
            // children are the cameras found under it.
            List<Item> serverItems = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Camera);

            // PATCH: ADD PLACEHODLER CAMERAS
            TreeNode placeHolderServerNode = new TreeNode();
            // The placeholder group holds four nodes tagged with fixed Guids from the
            // configuration, so adding them works exactly like adding a real camera.
            placeHolderServerNode.Text = "Dynamic Cameras";
            placeHolderServerNode.ImageIndex = 1;
            placeHolderServerNode.SelectedImageIndex = 1;

            TreeNode dynamicAlarmCamNode1 = new TreeNode();
            dynamicAlarmCamNode1.Text = "⚡ Alarm Source Camera";
            dynamicAlarmCamNode1.Tag = SmartRCControllerConfiguration.DynamicAlarmCam1;
            dynamicAlarmCamNode1.ImageIndex = 0;
            dynamicAlarmCamNode1.SelectedImageIndex = 0;
            placeHolderServerNode.Nodes.Add(dynamicAlarmCamNode1);

            TreeNode dynamicRelatedCamNode1 = new TreeNode();
            dynamicRelatedCamNode1.Text = "⚡ Related Camera 1";
            dynamicRelatedCamNode1.Tag = SmartRCControllerConfiguration.DynamicRelatedCam1;
            dynamicRelatedCamNode1.ImageIndex = 0;
            dynamicRelatedCamNode1.SelectedImageIndex = 0;
            placeHolderServerNode.Nodes.Add(dynamicRelatedCamNode1);

            TreeNode dynamicRelatedCamNode2 = new TreeNode();
            dynamicRelatedCamNode2.Text = "⚡ Related Camera 2";
            dynamicRelatedCamNode2.Tag = SmartRCControllerConfiguration.DynamicRelatedCam2;
            dynamicRelatedCamNode2.ImageIndex = 0;
            dynamicRelatedCamNode2.SelectedImageIndex = 0;
            placeHolderServerNode.Nodes.Add(dynamicRelatedCamNode2);

            TreeNode dynamicRelatedCamNode3 = new TreeNode();
            dynamicRelatedCamNode3.Text = "⚡ Related Camera 3";
            dynamicRelatedCamNode3.Tag = SmartRCControllerConfiguration.DynamicRelatedCam3;
            dynamicRelatedCamNode3.ImageIndex = 0;
            dynamicRelatedCamNode3.SelectedImageIndex = 0;
            placeHolderServerNode.Nodes.Add(dynamicRelatedCamNode3);

            cameraTree.Nodes.Add(placeHolderServerNode);

            foreach (Item item in serverItems)
            {
                TreeNode serverNode = new TreeNode();
                serverNode.Text = item.Name;
                serverNode.ImageIndex = 1;
                serverNode.SelectedImageIndex = 1;

                List<Item> serverItem = new List<Item>();
                serverItem.Add(item);

                //Find all cameras in recorders
                List<Item> cameraItems = SmartRCControllerConfiguration.FindAllCameras(serverItem);
                cameraItems = SmartRCControllerConfiguration.RemoveDuplicates(cameraItems);

                foreach (Item cameraItem in cameraItems)
                {
                    TreeNode cameraNode = new TreeNode();
                    cameraNode.Text = cameraItem.Name;
                    // Camera nodes are tagged with the object Guid; parent nodes have no tag,
                    // which is how the click handler tells them apart.
                    cameraNode.Tag = cameraItem.FQID.ObjectId;
                    cameraNode.ImageIndex = 0;
                    cameraNode.SelectedImageIndex = 0;

                    serverNode.Nodes.Add(cameraNode);
                }

                cameraTree.Nodes.Add(serverNode);
            }
            // Sort orders nodes by text, so the placeholder group is placed alphabetically among
            // the others rather than kept first.
            cameraTree.Sort();
            cameraTree.EndUpdate();
        }

        private void updateCarrousselTreeView()
        {
            TreeView carrTree = carrousselTreeView;
            carrTree.Scrollable = true;
            carrTree.BeginUpdate();
            carrTree.Nodes.Clear();
            foreach (CarrousselItem carrItem in carrousselViewItem.CarrousselItems)
            {
                TreeNode cameraNode = new TreeNode();
                // The label shows whole seconds from the stored milliseconds by integer division,
                // e.g. 15000 becomes "15 seconds" and 1500 would show 1.
                cameraNode.Text = getNameOfCamera(carrItem.CamId) + " / " + (carrItem.TimeMsSeconds / 1000).ToString() + " seconds";
                // The node keeps the item itself, so removal and time edits find it by reference.
                cameraNode.Tag = carrItem;
                cameraNode.SelectedImageIndex = 0;
                cameraNode.ImageIndex = 0;
                carrTree.Nodes.Add(cameraNode);
            }
            carrTree.EndUpdate();
        }

        private void addSelectedClicked(object sender, EventArgs e)
        {
            try
            {
                // A tag that is not a Guid, a missing selection or unparsable default text throws
                // here, and the catch leaves the list unchanged.
                Guid cameraId = (Guid)(cameraTreeView.SelectedNode.Tag);
                // The entry takes the default time field in milliseconds: 10 gives 10000.
                carrousselViewItem.CarrousselItems.Add(new CarrousselItem(cameraId, int.Parse(this._upDownDefaultTime.Text) * 1000));
                updateCarrousselTreeView();
            }
            catch (Exception ex)
            {
            }
        }

        private void removeSelectedClicked(object sender, EventArgs e)
        {
            if (carrousselTreeView.SelectedNode != null)
            {
                // Removes by reference; rebuilding the tree drops the selection, and the button is
                // disabled only when the list becomes empty.
                carrousselViewItem.CarrousselItems.Remove(carrousselTreeView.SelectedNode.Tag as CarrousselItem);
                updateCarrousselTreeView();

                if (carrousselViewItem.CarrousselItems.Count == 0)
                {
                    removeSelected.Enabled = false;
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            //Do nothing and close
            this.Close();
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only nodes whose tag is exactly a CarrousselItem enable removal and the time editor,
            // which then shows that item's seconds.
            if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(CarrousselItem))
            {
                removeSelected.Enabled = true;
                _upDownCameraTime.Enabled = true;
                _upDownCameraTime.Text = ((e.Node.Tag as CarrousselItem).TimeMsSeconds / 1000).ToString();

                // Up is enabled unless the node is first and Down unless it is last; with a single
                // entry both stay off.
                if (carrousselTreeView.Nodes.Count > 1)
                {
                    if (carrousselTreeView.SelectedNode.Index > 0)
                    {
                        button1.Enabled = true;
                    }
                    else
                    {
                        button1.Enabled = false;
                    }

                    if (carrousselTreeView.SelectedNode.Index < carrousselTreeView.Nodes.Count - 1)
                    {
                        button2.Enabled = true;
                    }
                    else
                    {
                        button2.Enabled = false;
                    }
                }
                else
                {
                    button1.Enabled = false;
                    button2.Enabled = false;
                }
            }
            else
            {
                // Any other selection disables editing and resets the time field to the default
                // text.
                removeSelected.Enabled = false;
                _upDownCameraTime.Enabled = false;
                _upDownCameraTime.Text = _upDownDefaultTime.Text;

                button1.Enabled = false;
                button2.Enabled = false;
            }
        }

        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only Guid tags, from real cameras or placeholders, enable adding; parent nodes have
            // none. This reacts to mouse clicks, not to keyboard selection.
            if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(Guid))
            {
                addSelected.Enabled = true;
            }
            else
            {
                addSelected.Enabled = false;
            }
        }

        private void OnUp(object sender, EventArgs e)
        {
            if (carrousselTreeView.SelectedNode != null)
            {
                // Example: with three entries and index 2 selected, the item is removed and
                // reinserted at 1, the tree is rebuilt, and node 1 is reselected, which raises
                // AfterSelect and updates the buttons.
                int selIdx = carrousselTreeView.SelectedNode.Index;
                // The tree node index equals the list index because the tree is rebuilt from the
                // list in order.
                CarrousselItem toMove = carrousselViewItem.CarrousselItems[selIdx];
                carrousselViewItem.CarrousselItems.RemoveAt(selIdx);
                carrousselViewItem.CarrousselItems.Insert(selIdx - 1, toMove);
                this.updateCarrousselTreeView();
                carrousselTreeView.SelectedNode = carrousselTreeView.Nodes[selIdx - 1];
            }
        }

        private void OnDown(object sender, EventArgs e)
        {
            if (carrousselTreeView.SelectedNode != null)
            {
                // Mirror of OnUp: with three entries, index 0 moves to 1 and node 1 is reselected.
                int selIdx = carrousselTreeView.SelectedNode.Index;
                CarrousselItem toMove = carrousselViewItem.CarrousselItems[selIdx];
                carrousselViewItem.CarrousselItems.RemoveAt(selIdx);
                carrousselViewItem.CarrousselItems.Insert(selIdx + 1, toMove);
                this.updateCarrousselTreeView();
                carrousselTreeView.SelectedNode = carrousselTreeView.Nodes[selIdx + 1];
            }
        }

        private void _upDownDefaultTime_TextChanged(object sender, EventArgs e)
        {
            int previousValue = _defaultSeconds;
            try
            {
                // Non-numeric text throws, and the last good value is written back.
                _defaultSeconds = int.Parse(_upDownDefaultTime.Text);
            }
            catch (Exception ex)
            {
                _defaultSeconds = previousValue;
                _upDownDefaultTime.Text = previousValue.ToString();
            }
        }

        private void _upDownCameraTime_TextChanged(object sender, EventArgs e)
        {
            int previousValue = _currentSelectedSeconds;
            try
            {
                // A valid value is applied to the selected entry in milliseconds and the tree is
                // rebuilt; the same index is reselected so the entry stays highlighted.
                _currentSelectedSeconds = int.Parse(_upDownCameraTime.Text);

                if (carrousselTreeView.SelectedNode != null)
                {
                    int selIdx = carrousselTreeView.SelectedNode.Index;
                    (carrousselTreeView.SelectedNode.Tag as CarrousselItem).TimeMsSeconds = _currentSelectedSeconds * 1000;
                    this.updateCarrousselTreeView();
                    carrousselTreeView.SelectedNode = carrousselTreeView.Nodes[selIdx];
                }
                else
                {
                    // With no selection there is no entry to change, so the value is reverted and
                    // the field disabled.
                    _currentSelectedSeconds = previousValue;
                    _upDownCameraTime.Enabled = false;
                    _upDownCameraTime.Text = previousValue.ToString();
                }
            }
            catch (Exception ex)
            {
                // Non-numeric text restores the previous seconds without touching the selected
                // entry.
                _currentSelectedSeconds = previousValue;
                _upDownCameraTime.Text = previousValue.ToString();
            }
        }

        private string getNameOfCamera(Guid camera)
        {
            // Returned when the lookup throws.
            string result = "NAN";

            try
            {
                result = GetCameraOrPlaceholderName(camera);
            }
            catch (Exception ex)
            {

            }
            return result;
        }

        private string GetCameraOrPlaceholderName(Guid camGuid)
        {
            // Guid.Empty gives "Empty", and the four placeholder Guids give their fixed labels
            // before any configuration lookup is tried.
            if (camGuid == Guid.Empty)
            {
                return "Empty";
            }

            // Check if it's a placeholder camera first
            if (camGuid == SmartRCControllerConfiguration.DynamicAlarmCam1)
            {
                return "⚡ Alarm Source Camera";
            }
            else if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam1)
            {
                return "⚡ Related Camera 1";
            }
            else if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam2)
            {
                return "⚡ Related Camera 2";
            }
            else if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam3)
            {
                return "⚡ Related Camera 3";
            }

            // Check for real camera
            Item camera = VideoOS.Platform.Configuration.Instance.GetItem(camGuid, Kind.Camera);
            if (camera != null)
            {
                return camera.Name;
            }

            return "Camera not found!";
        }

        private void applySettings_Click(object sender, EventArgs e)
        {

            // Without a subscriber nothing happens and the form stays open; otherwise the handler
            // receives the edited list and the form is disposed right after.
            if (_NewCarrousselHandler != null)
            {
                _NewCarrousselHandler.Invoke(this, new NewCarrousselEvent(carrousselViewItem));
                Dispose(true);
            }
        }
    }
}
