/*
 * Edits one map viewpoint: an ordered list of items (camera-with-preset entries, carousels and
 * special views) kept in viewPointItems, shown as the children of the single root of
 * viewPointTreeView and drawn on a layout preview panel. Adding, removing, reordering and carousel
 * or special-view results change viewPointItems first; then updateViewPointTree rebuilds the
 * root's children and updatePreviewDraw repaints. This keeps list position, root-child index,
 * screen-index entry and preview rectangle equal. The constructor needs its order: images, then
 * designer controls, then the empty root, and only then the layout combo and the trees. Apply
 * raises _NewViewPointHandler with a new MapViewPoint and disposes the form; Cancel only disposes
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using VideoOS.Platform;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.Admin.UI;

namespace SmartXDisplayDriver.Configuration
{
    /// <summary>
    /// The viewpoint returned by Apply is built from viewPointItems, textBox1,
    /// currentSelectedLayout and the seconds field, never read back from the trees.
    /// </summary>
    public class CreateViewPointForm : System.Windows.Forms.Form
    {
        // Images for the navigation tree - 'public static' since they have to be passed on to the CreatePresetForm
        public static Image TreeImageCamera;
        public static Image TreeImageMap;
        public static Image TreeImagePreset;
        public static Image TreeImageEye;
        public static Image TreeImageServer;

        // List which holds the effective image shown in the tree
        public static ImageList _TreeImageList;
        /// <summary>
        /// Marker text for a special view with no visible label. New special views start with it,
        /// and the preview painter leaves the Label line out when it sees exactly this text.
        /// </summary>
        public static string INVISIBLE_LABEL = "<INVISIBLE LABEL>";
        
        // Texts for error messages
        public static string[] MESSAGETITEL; 
        /// <summary>
        /// Parallel to MESSAGETITEL. Both are filled by updateCulture and indexed 0 to 2 by
        /// showInformationMessage.
        /// </summary>
        public static string[] MESSAGE; 

        // Data-container for Milestone layout definitions.
        private List<CustomViewLayout> _ListMilestoneViewLayouts;
        /// <summary>
        /// Rebuilt together with _ListMilestoneViewLayouts by updateLayoutCombo. Position i in each
        /// belongs to combo item i, and position 0 is the auto entry, which is null in the layout
        /// list.
        /// </summary>
        private ImageList _ImageListMilestoneViewLayouts;
        /// <summary>
        /// Layout chosen in the combo or loaded from the viewpoint. Null means no explicit layout,
        /// which createCurrentViewPoint replaces with the auto-calculated layout for the current
        /// item count.
        /// </summary>
        private CustomViewLayout currentSelectedLayout;

        /// <summary>
        /// A new viewpoint keeps this fresh Guid. The constructor replaces it with the loaded id
        /// when the given viewpoint has a non-empty one, so an edited viewpoint keeps its identity.
        /// </summary>
        private Guid viewPointId = Guid.NewGuid();
        private Hashtable monitorLayoutHash;

        /// <summary>
        /// The model of the viewpoint, in screen order. Code here tells entries apart by exact
        /// GetType() comparison, so an instance of a type derived from MapPresetCam,
        /// CarrousselViewItem or SpecialViewItem gets no tree node and no preview text.
        /// </summary>
        private List<object> viewPointItems;
        private MapViewPoint mapViewPoint;

        // Holds the rectangles for the live-layout to draw
        private Rectangle[] layoutRects;
        // Flag which show that the MivaTor XML file should be used or Milestone's own layout.
        private bool useMivaTorCustomLayout;

        // Instance (of the own from) of the newly created special view item form. 
        private CreateSpecialViewItemForm createSpecialViewItemForm;
        /// <summary>
        /// -1 means the carousel form is adding a new carousel. Any other value is the list
        /// position of the carousel that the form's result will replace.
        /// </summary>
        private int currentModifiedCarrousselIndex = -1;
        private CreateCarrousselForm carousselForm;

        // The following controls are used in the designed form.

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btnEmptyLabelViewItem;
        private System.Windows.Forms.Button _BtnCarroussel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _LblScreenIndex;
        private System.Windows.Forms.ComboBox _CmbScreenIndex;
        private System.Windows.Forms.Panel _PanelLayoutPreview;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label messageTitel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Button applySettings;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button removeSelected;
        private System.Windows.Forms.Button addSelected;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TreeView viewPointTreeView;
        private System.Windows.Forms.TreeView cameraSelectionTreeView;
        private ImageComboBox _CmbMonitorLayout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _TxtSecondsToShow;
        private System.Windows.Forms.CheckBox chkShowAll;
        private System.Windows.Forms.Label _LblPlayLoop;
        private System.Windows.Forms.Label _LblPlayLoopSec;
        private System.Windows.Forms.NumericUpDown _NumPlaybackLoopTime;
        private System.Windows.Forms.CheckBox _ChkLiveVideo;

        /// <summary>
        /// Raised once by Apply with the finished viewpoint. Apply does nothing at all when no
        /// handler is attached.
        /// </summary>
        public event NewViewPointHandler _NewViewPointHandler;

        /// <summary>
        /// Create a new from for create a complex View Point.
        /// </summary>
        public CreateViewPointForm(MapViewPoint viewPoint)
        {
            // A fresh list, so adding, removing and reordering act on this list and not on the
            // list object held by the given viewpoint. A null item list gives an empty viewpoint.
            viewPointItems = new List<object>();

            if (viewPoint.ViewPointItems != null)
            {
                viewPointItems.AddRange(viewPoint.ViewPointItems.ToArray());
            }

            //set all "FIX" presets to a selectable text
            foreach (object vItem in viewPointItems)
            {
                // A saved viewpoint stores this preset name as "FIX", but the form shows it as "1.
                // No Movement", the same text as the no-movement nodes of the camera picker.
                // createCurrentViewPoint turns the name back before handing the viewpoint out.
                if (vItem.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam mapPresetCam = vItem as MapPresetCam;
                    if (mapPresetCam.PresetName.Equals("FIX"))
                    {
                        mapPresetCam.PresetName = "1. No Movement";
                    }
                }
            }

            // Fills MESSAGETITEL and MESSAGE before any message can be shown.
            updateCulture();

            // Load the needed images from the assembly
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Resource names are formed from the assembly name, then ".Resources.", then the file
            // name.
            string myNamespace = myAssembly.GetName().Name;
            
            // These statics are replaced each time a form is constructed.
            TreeImageCamera = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.Camera_16.png"));
            TreeImagePreset = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.preset.png"));
            TreeImageMap = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.Server.png"));
            TreeImageEye = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.eye_16.png"));
            TreeImageServer = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.Server.png"));

            // Add the images to the static ImageList - so they can be used in the tree
            _TreeImageList = new System.Windows.Forms.ImageList();
            // Position in this list is the ImageIndex used by both trees: 0 map, 1 camera, 2
            // preset, 3 eye, 4 server, then 5 carousel. The three images added after
            // InitializeComponent follow as 6 to 8, in the order they are added.
            _TreeImageList.Images.Add(TreeImageMap); _TreeImageList.Images.Add(TreeImageCamera); _TreeImageList.Images.Add(TreeImagePreset); _TreeImageList.Images.Add(TreeImageEye); _TreeImageList.Images.Add(TreeImageServer);

            // Add carousell icon to the image list
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.Carousel.gif")));

            // Creates the controls. Every control reference below, and the combo and tree work
            // that follows, needs this done first.
            InitializeComponent();
            // Must be added after initializeComponent() since this to some crazy reason shuffles around on the images we have put into the list above.
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.specialview.png")));
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.image.png")));
            _TreeImageList.Images.Add(Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.web.png")));

            // With the designer's left-aligned "+" text, the icon sits on the right of the button.
            _BtnCarroussel.Image = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.Carousel.gif"));
            _BtnCarroussel.ImageAlign = ContentAlignment.MiddleRight;

            _btnEmptyLabelViewItem.Image = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".Resources.specialview.png"));
            _btnEmptyLabelViewItem.ImageAlign = ContentAlignment.MiddleRight;

            // Hook up the paint event for the background panel (which is only used for drawing on).
            _PanelLayoutPreview.Paint += new PaintEventHandler(_PanelLayoutPreview_Paint);

            // Both trees share the static list, so an ImageIndex means the same image in each.
            cameraSelectionTreeView.ImageList = _TreeImageList;
            viewPointTreeView.ImageList = _TreeImageList;
            
            // Hide the warning message panel
            messagePanel.Visible = false;
            
            // The root must exist before updateLayoutCombo runs. Its selection change triggers
            // updatePreviewDraw, which counts the root's children.
            initEmptyViewpointTree();

            // Guid.Empty marks a viewpoint that was never saved. Such a viewpoint keeps the
            // designer's default name "View Point", the fresh viewPointId and no explicit layout.
            if (!viewPoint.ViewPointId.ToString().Equals(Guid.Empty.ToString()))
            {
                setViewpointName(viewPoint.ViewPointName);
                setViewpointId(viewPoint.ViewPointId);
                setCustomViewLayout(viewPoint.CustomViewLayout);
            }

            // updateLayoutCombo clears and refills the combo on every call, so for a saved
            // viewpoint this second call only repeats the same selection. The trees are then
            // filled from viewPointItems.
            updateLayoutCombo();
            updateViewPointTree();
            updateCameraSelectionTreeView();
        }

        /// <summary>
        /// function check the cultur like EN or DE and select the correct string for each language
        /// </summary>
        private void updateCulture()
        {
            //array for the Titel of the Messages
            string noCameraSelected = "No Camera or Preset selected!";
            //no more then one preset
            string twoMorePresets = "Selected Camera has more then one Preset!";
            string rootSelected = "Root Viewpoint selected!";

            // array for the Messages
            string messageOne = "Please select a valid fix Camera or a Preset of a PTZ Camera.";
            string messageTwo = "Please choose a Preset of the selected PTZ-Camera.";
            string messageThree = "Please select a Camera or a Preset to remove from the Viewpoint.";

            // Despite the method's name, the texts are fixed English strings. The index pairs used
            // are (0,0) for nothing selected, (1,1) for a PTZ camera that needs a preset, and
            // (2,2) for the root, which cannot be removed.
            MESSAGETITEL = new string[] { noCameraSelected, twoMorePresets, rootSelected };
            MESSAGE = new string[] { messageOne, messageTwo, messageThree };
        }

        internal void setViewpointName(string viewPointName)
        {
            this.textBox1.Text = viewPointName;
        }

        internal void setViewpointId(Guid vpID)
        {
            this.viewPointId = vpID;
        }

        /// <summary>
        /// A null layout leaves the current choice unchanged. Otherwise the combo is rebuilt so
        /// that the matching entry gets selected.
        /// </summary>
        internal void setCustomViewLayout(CustomViewLayout customLayout)
        {
            if (customLayout != null)
            {
                currentSelectedLayout = customLayout;
                updateLayoutCombo();
            }
        }

        /// <summary>
        /// Fires when a new Layout has been selected (from present or future effective layouts)
        /// </summary>
        private void _CmbMonitorLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the chosen entry's Tag as the layout and redraws the preview. For index 0,
            // updatePreviewDraw ignores currentSelectedLayout and computes the auto layout from
            // the item count.
            currentSelectedLayout = ((this._CmbMonitorLayout.SelectedItem as ImageComboBoxItem).Tag as CustomViewLayout);
            updatePreviewDraw();
        }

        /// <summary>
        /// Draw the layout combo box (With Auto Calculated on top following by Milestone XProtect effective layouts and at last the MivaTor Layouts)
        /// </summary>
        private void updateLayoutCombo()
        {
            // Any exception leaves the combo with whatever entries were added up to that point.
            try
            {
                // Permanently clear all elements in the monitor layout combo box.
                this._CmbMonitorLayout.Items.Clear();
                // Insert the first "auto" element
                this._CmbMonitorLayout.Items.Add("Auto calculated");

                // Recreate the list of Milestone views if it is null (load the layouts from the RCC configuration file)
                if (this._ListMilestoneViewLayouts == null)
                {
                    // Created on the first call and cleared on later ones, so repeated calls
                    // rebuild the list instead of appending to it.
                    _ListMilestoneViewLayouts = new List<CustomViewLayout>();
                }
                else
                {
                    this._ListMilestoneViewLayouts.Clear();
                }

                if (this._ImageListMilestoneViewLayouts == null)
                {
                    this._ImageListMilestoneViewLayouts = new ImageList();
                }
                else
                {
                    this._ImageListMilestoneViewLayouts.Images.Clear();
                }

                // A layout with no rectangles, used here only to supply the icon for the auto
                // entry.
                VideoOS.Platform.Client.ViewLayout autoCalculatedLayout = new CustomViewLayout("auto calculated", null, Guid.Empty, new Rectangle[] { });

                this._ImageListMilestoneViewLayouts.Images.Add(autoCalculatedLayout.Icon);
                // Null at position 0 keeps list positions equal to combo indexes.
                this._ListMilestoneViewLayouts.Add(null);

                // Assign Image list to Layouts Combo Box.
                this._CmbMonitorLayout.ImageList = this._ImageListMilestoneViewLayouts;

                // Insert the first "auto" element into the Image Combo box
                this._CmbMonitorLayout.Items[0] = new ImageComboBoxItem(this._CmbMonitorLayout.Items[0].ToString(), 0);

                ImageComboBoxItem toBeUsedImageComboBoxItem = null;

                // Entries after the auto one follow the order of
                // ViewLayoutsConfiguration.Instance.AllLayouts.
                foreach (CustomViewLayout lay in ViewLayoutsConfiguration.Instance.AllLayouts)
                {
                    _ListMilestoneViewLayouts.Add(lay);
                    _ImageListMilestoneViewLayouts.Images.Add(lay.Icon);
                    // The icon was just appended, so Count - 1 is its index. With the auto icon at
                    // 0, the first layout gets image 1 and combo index 1.
                    ImageComboBoxItem item = new ImageComboBoxItem(lay.DisplayName, _ImageListMilestoneViewLayouts.Images.Count - 1);

                    item.Tag = lay;

                    this._CmbMonitorLayout.Items.Add(item);
                    // Matching by Id lets a layout loaded from a saved viewpoint select its entry
                    // even when it is a different object. With duplicate Ids, the last match wins.
                    if (currentSelectedLayout != null && currentSelectedLayout.Id.Equals(lay.Id))
                    {
                        toBeUsedImageComboBoxItem = item;
                    }
                }

                // Both branches set the selection, which fires
                // _CmbMonitorLayout_SelectedIndexChanged when the index changes; that handler
                // stores the layout and redraws the preview.
                if (toBeUsedImageComboBoxItem != null)
                {
                    _CmbMonitorLayout.SelectedItem = toBeUsedImageComboBoxItem;
                }
                else
                {
                    // Selects the first item as displayed (In this case AUTO CALCULATED)
                    // Fires _monitorLayoutComboBox_SelectedIndexChanged
                    this._CmbMonitorLayout.SelectedIndex = 0;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates a tree and add a root viewpoint
        /// </summary>
        private void initEmptyViewpointTree()
        {
            // The viewpoint tree has exactly one root, Nodes[0], and its children stand for
            // viewPointItems in order. The rest of the form indexes through Nodes[0] without
            // checking.
            TreeView treeView = viewPointTreeView;
            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            TreeNode parentNode = new TreeNode();

            parentNode.Text = "Viewpoint";
            // The root's Tag is a new random Guid, unrelated to viewPointId. Casting it to
            // MapPresetCam gives null.
            parentNode.Tag = Guid.NewGuid();

            // Image 3 is the eye icon.
            parentNode.ImageIndex = 3;
            parentNode.SelectedImageIndex = 3;

            treeView.Nodes.Add(parentNode);


            treeView.EndUpdate();
        }

        /// <summary>
        /// Updates the tree with the current viewpoint
        /// </summary>
        /// <param name="name">name of the viewpoint</param>
        private void updateViewpointName(string name)
        {
            // Assumes the root created by initEmptyViewpointTree is present.
            viewPointTreeView.Nodes[0].Text = name;
        }

        /// <summary>
        /// Fill the Camera Selection TreeView with Dynamic Cameras and all from Milestone XProtect configured Cameras.
        /// </summary>
        private void updateCameraSelectionTreeView()
        {
            // Rebuilt from scratch on every call, so the picker's selection and expansion are
            // lost. addCameraNodeToViewPoint restores a selection afterwards.
            TreeView treeView = cameraSelectionTreeView;

            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            // Top-level camera items from the platform configuration. Each becomes a group node
            // whose cameras are filled in below.
            List<Item> theCamList = VideoOS.Platform.Configuration.Instance.GetItemsByKind(VideoOS.Platform.Kind.Camera);

            TreeNode parentNode = new TreeNode();

            parentNode.Text = "Dynamic Cameras";

            parentNode.ImageIndex = 4;
            parentNode.SelectedImageIndex = 4;

            TreeNode cameraParentNode = new TreeNode();

            cameraParentNode.Text = "⚡ Alarm Source Camera";
            // The four dynamic entries carry fixed placeholder Guids from
            // SmartRCControllerConfiguration instead of real camera ids.
            // GetCameraOrPlaceholderName maps these same Guids back to these texts.
            cameraParentNode.Tag = SmartRCControllerConfiguration.DynamicAlarmCam1;
            cameraParentNode.ImageIndex = 1;
            cameraParentNode.SelectedImageIndex = 1;

            TreeNode presetNode = new TreeNode();
            presetNode.Text = "1. No Movement";
            // Guid.Empty as a preset id stands for no preset movement. Each dynamic camera offers
            // only this choice, so adding one needs no preset pick.
            presetNode.Tag = Guid.Empty;
            presetNode.ImageIndex = 2;
            presetNode.SelectedImageIndex = 2;
            cameraParentNode.Nodes.Add(presetNode);

            parentNode.Nodes.Add(cameraParentNode);

            TreeNode cameraParentNode1 = new TreeNode();
            cameraParentNode1.Text = "⚡ Related Camera 1";
            cameraParentNode1.Tag = SmartRCControllerConfiguration.DynamicRelatedCam1;
            cameraParentNode1.ImageIndex = 1;
            cameraParentNode1.SelectedImageIndex = 1;

            TreeNode presetNode1 = new TreeNode();
            presetNode1.Text = "1. No Movement";
            presetNode1.Tag = Guid.Empty;
            presetNode1.ImageIndex = 2;
            presetNode1.SelectedImageIndex = 2;
            cameraParentNode1.Nodes.Add(presetNode1);

            parentNode.Nodes.Add(cameraParentNode1);

            TreeNode cameraParentNode2 = new TreeNode();
            cameraParentNode2.Text = "⚡ Related Camera 2";
            cameraParentNode2.Tag = SmartRCControllerConfiguration.DynamicRelatedCam2;
            cameraParentNode2.ImageIndex = 1;
            cameraParentNode2.SelectedImageIndex = 1;

            TreeNode presetNode2 = new TreeNode();
            presetNode2.Text = "1. No Movement";
            presetNode2.Tag = Guid.Empty;
            presetNode2.ImageIndex = 2;
            presetNode2.SelectedImageIndex = 2;
            cameraParentNode2.Nodes.Add(presetNode2);

            parentNode.Nodes.Add(cameraParentNode2);

            TreeNode cameraParentNode3 = new TreeNode();
            cameraParentNode3.Text = "⚡ Related Camera 3";
            cameraParentNode3.Tag = SmartRCControllerConfiguration.DynamicRelatedCam3;
            cameraParentNode3.ImageIndex = 1;
            cameraParentNode3.SelectedImageIndex = 1;

            TreeNode presetNode3 = new TreeNode();
            presetNode3.Text = "1. No Movement";
            presetNode3.Tag = Guid.Empty;
            presetNode3.ImageIndex = 2;
            presetNode3.SelectedImageIndex = 2;
            cameraParentNode3.Nodes.Add(presetNode3);

            parentNode.Nodes.Add(cameraParentNode3);

            treeView.Nodes.Add(parentNode);


            // Create the nodes for cameras
            foreach (Item camItem in theCamList)
            {
                // Group nodes have no Tag; only camera and preset nodes carry Guids.
                TreeNode groupNode = new TreeNode();

                groupNode.Text = camItem.Name;

                groupNode.ImageIndex = 4;
                groupNode.SelectedImageIndex = 4;

                List<Item> itemList = new List<Item>();
                itemList.Add(camItem);
                // Each group lists the cameras that FindAllCameras and RemoveDuplicates return for
                // this one item.
                List<Item> cameras = SmartRCControllerConfiguration.RemoveDuplicates(SmartRCControllerConfiguration.FindAllCameras(itemList));

                foreach (Item camera in cameras)
                {
                    TreeNode cameraNode = new TreeNode();
                    cameraNode.Text = camera.Name;
                    cameraNode.Tag = camera.FQID.ObjectId;

                    cameraNode.ImageIndex = 1;
                    cameraNode.SelectedImageIndex = 1;

                    groupNode.Nodes.Add(cameraNode);

                    // Every camera node gets at least one child, the no-movement node.
                    // checkedIsPreset relies on this to tell a camera from a preset by whether the
                    // node has children.
                    if (camera.HasChildren != VideoOS.Platform.HasChildren.No)
                    {
                        foreach (Item item in camera.GetChildren())
                        {
                            if (item.FQID.Kind == Kind.Preset)
                            {
                                TreeNode presetNode4 = new TreeNode();
                                presetNode4.Text = item.Name;
                                presetNode4.Tag = item.FQID.ObjectId;
                                presetNode4.ImageIndex = 2;
                                presetNode4.SelectedImageIndex = 2;
                                cameraNode.Nodes.Add(presetNode4);
                            }
                        }

                        TreeNode presetNode5 = new TreeNode();
                        presetNode5.Text = "1. No Movement";
                        presetNode5.Tag = Guid.Empty;
                        presetNode5.ImageIndex = 2;
                        presetNode5.SelectedImageIndex = 2;
                        // Inserted ahead of the real presets. A camera whose only child is this
                        // node is added in one click by addCameraNodeToViewPoint.
                        cameraNode.Nodes.Insert(0, presetNode5);
                    }
                    else
                    {
                        TreeNode presetNode5 = new TreeNode();
                        presetNode5.Text = "1. No Movement";
                        presetNode5.Tag = Guid.Empty;
                        presetNode5.ImageIndex = 2;
                        presetNode5.SelectedImageIndex = 2;
                        cameraNode.Nodes.Add(presetNode5);
                    }
                }

                treeView.Nodes.Add(groupNode);
            }

            // Sort orders nodes at every level by their text, so groups, cameras and presets end
            // up alphabetical rather than in insertion order.
            treeView.Sort();
            treeView.EndUpdate();

            // With Show all unchecked, cameras already used in the viewpoint are pruned
            // afterwards.
            if (!chkShowAll.Checked)
            {
                cleanUpCameraSelectionTreeView();
            }

        }

        /// <summary>
        /// Collects matching nodes first and removes them afterwards, so no collection is changed
        /// while it is being enumerated.
        /// </summary>
        private void cleanUpCameraSelectionTreeView()
        {
            //only the Dynamic Cameras and Milestone Configured Cameras!
            int iterationTransistion = 1;

            List<TreeNode> removeNodes = new List<TreeNode>();

            try
            {

                //kick out all them cameras from the viewpoint list
                foreach (object aViewpoint in viewPointItems)
                {
                    if (aViewpoint.GetType() == typeof(MapPresetCam))
                    {
                        MapPresetCam viewMapPreset = aViewpoint as MapPresetCam;

                        // With iterationTransistion at 1, only the children of the first top-level
                        // picker node are compared.
                        for (int higlander = 0; higlander < iterationTransistion; higlander++)
                            foreach (TreeNode camViewNode in cameraSelectionTreeView.Nodes[higlander].Nodes)
                            {
                                // A Tag that is not a Guid makes this cast throw. The catch below
                                // swallows the exception, and the pruning ends at that point.
                                if (((Guid)camViewNode.Tag).ToString().Equals(viewMapPreset.CameraGuid.ToString()))
                                {
                                    removeNodes.Add(camViewNode);
                                }
                            }
                    }
                }


                foreach (TreeNode nodeRemover in removeNodes)
                {
                    cameraSelectionTreeView.Nodes.Remove(nodeRemover);
                }
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Fill the ViewPoint TreeView with the Camera-Preset pairs.
        /// </summary>
        private void updateViewPointTree()
        {
            // Only the root's children are cleared and rebuilt, and node i is made from
            // viewPointItems[i]. Both nodes of a camera entry carry the same MapPresetCam as Tag,
            // so removing and reordering work from either node.
            TreeView treeView = viewPointTreeView;

            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes[0].Nodes.Clear();

            foreach (object vItem in viewPointItems)
            {
                if (vItem.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam mapPresetCam = vItem as MapPresetCam;

                    // A playback item gets its loop time appended in whole seconds: 15000 ms shows
                    // "Playloop 15 sec.", and integer division shows 1500 ms as 1.
                    String cameraName = getNameOfCamera(mapPresetCam.CameraGuid);

                    //if change to playfeed or smart alarm cam pluging
                    if (!mapPresetCam.IsLiveView)
                    {
                        //change camera node (+PlayLoop)
                        cameraName = (cameraName + " -> Playloop " + (mapPresetCam.PlaybackLoopTime / 1000).ToString() + " sec.");
                    }

                    TreeNode camNode = new TreeNode();

                    camNode.Text = cameraName;

                    camNode.Tag = mapPresetCam;

                    camNode.ImageIndex = (int)TreeViewImages.Camera;
                    camNode.SelectedImageIndex = (int)TreeViewImages.Camera;

                    TreeNode presetNode = new TreeNode();
                    presetNode.Text = mapPresetCam.PresetName;
                    presetNode.Tag = mapPresetCam;
                    presetNode.ImageIndex = 2;
                    presetNode.SelectedImageIndex = 2;
                    camNode.Nodes.Add(presetNode);

                    treeView.Nodes[0].Nodes.Add(camNode);
                }
                else if (vItem.GetType() == typeof(CarrousselViewItem))
                {
                    // Every node of a carousel, the parent and each child, is tagged with the
                    // carousel object, so selecting any of them refers to the same list entry.
                    CarrousselViewItem item = vItem as CarrousselViewItem;


                    TreeNode carrousellNode = new TreeNode();
                    carrousellNode.Text = "Carroussel";
                    carrousellNode.Tag = item;
                    carrousellNode.ImageIndex = (int)TreeViewImages.Carroussel;
                    carrousellNode.SelectedImageIndex = (int)TreeViewImages.Carroussel;

                    foreach (CarrousselItem item_ in item.CarrousselItems)
                    {
                        TreeNode camNode = new TreeNode();

                        // Child text is the camera name and the display time in whole seconds, for
                        // example "<camera> / 5" for 5000 ms.
                        camNode.Text = getNameOfCamera(item_.CamId) + " / " + (item_.TimeMsSeconds / 1000).ToString();
                        camNode.Tag = item;

                        camNode.ImageIndex = (int)TreeViewImages.Camera;
                        camNode.SelectedImageIndex = (int)TreeViewImages.Camera;

                        carrousellNode.Nodes.Add(camNode);
                    }

                    treeView.Nodes[0].Nodes.Add(carrousellNode);

                }
                else if (vItem.GetType() == typeof(SpecialViewItem))
                {
                    SpecialViewItem specialViewItem = vItem as SpecialViewItem;

                    // Set the parent node as the label text
                    TreeNode sViewNode = new TreeNode();
                    // A special view always gets two children, image path and website, even when
                    // their text is empty. Both children are leaves, so checkedIsPreset treats
                    // them like presets and callers step up to the parent.
                    sViewNode.Text = specialViewItem.Label.LabelText;
                    sViewNode.Tag = specialViewItem;
                    sViewNode.ImageIndex = (int)TreeViewImages.Special;
                    sViewNode.SelectedImageIndex = (int)TreeViewImages.Special;

                    // If an image has been set
                    TreeNode sViewNode1 = new TreeNode();
                    sViewNode1.Text = specialViewItem.BackImageUrl;
                    sViewNode1.Tag = specialViewItem;
                    sViewNode1.ImageIndex = (int)TreeViewImages.Image;
                    sViewNode1.SelectedImageIndex = (int)TreeViewImages.Image;
                    sViewNode.Nodes.Add(sViewNode1);

                    TreeNode sViewNode2 = new TreeNode();
                    sViewNode2.Text = specialViewItem.WebSiteUrl;
                    sViewNode2.Tag = specialViewItem;
                    sViewNode2.ImageIndex = (int)TreeViewImages.Website;
                    sViewNode2.SelectedImageIndex = (int)TreeViewImages.Website;
                    sViewNode.Nodes.Add(sViewNode2);

                    treeView.Nodes[0].Nodes.Add(sViewNode);
                }

            }

            treeView.Nodes[0].Expand();
            treeView.EndUpdate();

            // The preview is recomputed from the new child count on every rebuild.
            updatePreviewDraw();
        }

        private void updatePreviewDraw()
        {
            try
            {
                // First, compute total maximum value for screens
                useMivaTorCustomLayout = false;
                // This count goes to getAutoCalculatedLayout when the auto entry (index 0) is
                // selected. Any other index uses currentSelectedLayout's rectangles, and an
                // exception in either path keeps the previous layoutRects.
                int screens = this.viewPointTreeView.Nodes[0].Nodes.Count;
                this._PanelLayoutPreview.Controls.Clear();
                // Otherwise, incredibly slow r/e-draw process of already drawn child-controls.

                if (_CmbMonitorLayout.SelectedIndex == 0)
                {
                    // Calculate the layout on our own (OpenGridLayout)
                    layoutRects = ViewLayoutsConfiguration.getAutoCalculatedLayout(screens).Rectangles;
                }
                else
                {
                    // Get the "preset" layout
                    layoutRects = currentSelectedLayout.Rectangles;
                }
            }
            catch (Exception) { }

            // The following must be a temporary feature. For some unknown reason we are forced to run the PaintEvent of the panel
            // One good candidate for the behavior could be that the panel was behind some other control or that it was the this._auxControls has something to do with the behavior).
            this._PanelLayoutPreview.Refresh();

        }


        /// <summary>
        /// Draw the monitor rectangles by using the layout rectangles found in the RCC configuration (The original layout rectangles are adapted to the size of the _PanelLayoutPreview control)
        /// Draw cutouts on the first item the index position of the item form the tree node.
        /// </summary>
        private void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until a layout with at least one rectangle has been set.
            if (layoutRects != null && layoutRects.Length > 0)
            {
                Graphics g = e.Graphics;

                // Set default values
                double defaultXWidth = 1000;
                // Layout rectangles are read in a 1000 by 1000 space and scaled to the panel's
                // current size.
                double defaultYHeight = 1000;

                //  or assign the MivaTor ratio if custom layout was selected (16/9) width of WPF
                if (useMivaTorCustomLayout)
                {
                    defaultXWidth = 1600;
                    defaultYHeight = 900;
                }

                for (int i = 0; i < layoutRects.Length; i++)
                {
                    // Each value is scaled as the panel size divided by (1000 / layout value). On
                    // the 350x216 panel, a rectangle with X=500, Y=0, W=500 and H=1000 gives width
                    // 350/2=175, height 216/1=216, x 175 and y 0, which is the right half of the
                    // panel.
                    double shrinkedWidthFactor = defaultXWidth / layoutRects[i].Width;
                    double newWidth = this._PanelLayoutPreview.Width / shrinkedWidthFactor;
                    double shrinkedHeightFactor = defaultYHeight / layoutRects[i].Height;
                    double newHeight = this._PanelLayoutPreview.Height / shrinkedHeightFactor;

                    // X position or width
                    double shrinkedXWidthFactor = 1;
                    double newXWidth = 0;

                    // A zero X or Y keeps the coordinate at 0 without dividing by zero.
                    if (layoutRects[i].X != 0)
                    {
                        shrinkedXWidthFactor = defaultXWidth / layoutRects[i].X;
                        newXWidth = this._PanelLayoutPreview.Width / shrinkedXWidthFactor;
                    }

                    // Y position or width
                    double shrinkedYWidthFactor = 1;
                    double newYWidth = 0;

                    if (layoutRects[i].Y != 0)
                    {
                        shrinkedYWidthFactor = defaultYHeight / layoutRects[i].Y;
                        newYWidth = this._PanelLayoutPreview.Height / shrinkedYWidthFactor;
                    }

                    // Draw rect
                    Point newPoint = new Point((int)newXWidth, (int)newYWidth);
                    // Values are cut to int, so a rectangle may end a pixel short of the panel
                    // edge.
                    Size newSize = new Size((int)newWidth, (int)newHeight);
                    Rectangle toBeDrawnRectangle = new Rectangle(newPoint, newSize);



                    // Draw, first start with preset selected item
                    g.DrawRectangle(System.Drawing.Pens.White, toBeDrawnRectangle);

                    // Rectangle i shows viewPointItems[i]. Rectangles past the end of the list
                    // show a red "Empty", and items beyond the rectangle count are not drawn.
                    if (i < viewPointItems.Count)
                    {
                        string sizePos = "";
                        string cameraName = "";


                        if (viewPointItems[i].GetType() == typeof(MapPresetCam))
                        {
                            string cameraNameLine = getNameOfCamera((viewPointItems[i] as MapPresetCam).CameraGuid);

                            // Get the camera name
                            int cut = (cameraNameLine.IndexOf("]") + 1);

                            // The bold line takes the name up to and including the first "]", and
                            // the regular line takes the rest after skipping one more character.
                            // For "[Hall] Door", cut is 6, giving "[Hall]" and "Door". Without a
                            // "]", cut is 0, the bold line is empty and the whole name goes below.
                            cameraName = cameraNameLine.Substring(0, cut);

                            //preset name
                            sizePos = "";

                            if (cut > 0)
                            {
                                sizePos = cameraNameLine.Substring(Math.Min(cut + 1, cameraNameLine.Length));
                            }
                            else
                            {
                                sizePos = cameraNameLine;
                            }

                            // Text is trimmed at about 5 pixels per character, so a 175-pixel cell
                            // keeps 35 characters and appends "..".
                            if ((cameraName.Length * 5) > newSize.Width)
                            {
                                cameraName = cameraName.Substring(0, (newSize.Width / 5));
                                cameraName += "..";
                            }
                            if ((sizePos.Length * 5) > newSize.Width)
                            {
                                sizePos = sizePos.Substring(0, (newSize.Width / 5));
                                sizePos += "..";
                            }

                            //if not live, show time for playloop
                            if (!(viewPointItems[i] as MapPresetCam).IsLiveView)
                            {
                                // Playback items add their loop time on a new line, in whole
                                // seconds.
                                sizePos += ("\nPlayloop " + ((viewPointItems[i] as MapPresetCam).PlaybackLoopTime / 1000).ToString() + " sec.");
                            }


                        }
                        else if (viewPointItems[i].GetType() == typeof(CarrousselViewItem))
                        {
                            // A carousel lists each camera name on its own line below the
                            // "Carroussel" heading.
                            cameraName = "Carroussel";

                            // Get the names of the cameras
                            foreach (CarrousselItem item in ((viewPointItems[i] as CarrousselViewItem).CarrousselItems))
                            {
                                sizePos += (getNameOfCamera(item.CamId) + "\n");
                            }
                        }
                        else if (viewPointItems[i].GetType() == typeof(SpecialViewItem))
                        {
                            string label = (viewPointItems[i] as SpecialViewItem).Label.LabelText;
                            string webUrl = (viewPointItems[i] as SpecialViewItem).WebSiteUrl;
                            string backgroundImageUrl = (viewPointItems[i] as SpecialViewItem).BackImageUrl;

                            // The label line is left out for the INVISIBLE_LABEL marker, and the
                            // website and image lines are left out when their text is empty.
                            if (!label.Equals(INVISIBLE_LABEL))
                            {
                                sizePos = ("\nLabel: " + label);
                            }

                            if (!webUrl.Equals(String.Empty))
                            {
                                sizePos += ("\nWebsite: " + webUrl);
                            }

                            if (!backgroundImageUrl.Equals(String.Empty))
                            {
                                sizePos += ("\nImage Path: " + backgroundImageUrl);
                            }

                            cameraName = "Special view... ";
                        }

                        // Draw the cameraName / preset name
                        g.DrawString(cameraName, new System.Drawing.Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold), Brushes.White, new PointF(newPoint.X + 2, newPoint.Y + 1));

                        // Draw the size / position
                        g.DrawString(sizePos, new System.Drawing.Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new RectangleF(newPoint.X + 2, newPoint.Y + 12, newSize.Width, newSize.Height - 13));
                    }
                    else
                    {
                        // Draw the "Empty"
                        g.DrawString("Empty", new System.Drawing.Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold), Brushes.Red, new PointF(newPoint.X + 10, newPoint.Y + 10));
                    }
                }
            }
        }

        /// <summary>
        /// check if the selected node is preset or camera, if the node have zero elements then is it a preset, a camera have always a preset node element
        /// </summary>
        /// <param name="node1">selected node</param>
        /// <returns>true if preset, false if camera</returns>
        private bool checkedIsPreset(TreeNode node1)
        {
            // Determine if it is a camera (Return false) or a preset (Return true)
            if (node1.Nodes.Count == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows the yellow panel with one title and one text from the arrays that updateCulture
        /// fills. Selecting a node in the viewpoint tree hides the panel again.
        /// </summary>
        private void showInformationMessage(int messageTitel, int message)
        {
            messagePanel.Visible = true;
            this.messageTitel.Text = MESSAGETITEL[messageTitel];
            this.messageLabel.Text = MESSAGE[message];
        }

        /// <summary>
        /// Never throws: any failure in the lookup yields "NAN".
        /// </summary>
        private string getNameOfCamera(Guid camera)
        {
            string returnValue = "NAN";

            try
            {
                returnValue = GetCameraOrPlaceholderName(camera);

            }
            catch (Exception) { }

            return returnValue;
        }

        private string GetCameraOrPlaceholderName(Guid camGuid)
        {
            // Checks Guid.Empty first, then the four placeholders, then real cameras. The
            // placeholder texts match those of the picker's dynamic group.
            if (camGuid == Guid.Empty)
                return "Empty";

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

            // Looks the Guid up as a camera in the platform configuration; a null result gives
            // "Camera not found!".
            Item cam = VideoOS.Platform.Configuration.Instance.GetItem(camGuid, Kind.Camera);

            if (cam != null)
                return cam.Name;
            else
                return "Camera not found!";
        }

        /// <summary>
        /// add the selected node to the viewpoint tree and create a viewpoint vector item for save it later
        /// </summary>
        /// <param name="presetNode">selected node in the tree of the camera selection</param>
        private void addCameraNodeToViewPoint(TreeNode presetNode)
        {
            if (presetNode != null)
            {
                // A leaf in the picker counts as a preset. A camera with exactly one child has
                // only the no-movement entry, so that child is taken instead and the camera is
                // added in one step. Any other node with several children is expanded and the
                // choose-a-preset message is shown.
                bool isPreset = checkedIsPreset(presetNode);
                bool showRootMessage = false;

                if (!isPreset)
                {
                    // Nodes[0] is the first top-level node of the picker after sorting. Selecting
                    // it gives the nothing-selected message instead of an add.
                    if (presetNode != cameraSelectionTreeView.Nodes[0])
                    {
                        if (presetNode.Nodes.Count == 1)
                        {
                            presetNode = presetNode.FirstNode;
                            isPreset = true;
                        }
                        else
                        {
                            presetNode.Expand();
                        }
                    }
                    else
                    {
                        showRootMessage = true;
                    }
                }

                if (isPreset)
                {
                    try
                    {
                        // The parent's Tag is the camera Guid, and the node's Tag is the preset
                        // Guid (Guid.Empty for no movement). A parent without a Guid Tag makes the
                        // cast throw, and the outer catch then skips the add.
                        MapPresetCam vpItem = new MapPresetCam((Guid)presetNode.Parent.Tag, (Guid)presetNode.Tag);

                        // Takes the camera's index among its siblings, one less when it equals the
                        // last position in the first top-level node. After the rebuild, the child
                        // of the first top-level node at that index is selected; if that fails,
                        // the first top-level node itself is selected.
                        int index = presetNode.Parent.Index;

                        if (cameraSelectionTreeView.Nodes[0].Nodes.Count == index + 1)
                        {
                            index--;
                        }

                        // New entries go to the end of the list, so each becomes the last screen.
                        viewPointItems.Add(vpItem);

                        // The picker is rebuilt after the viewpoint tree, so that pruning with
                        // Show all unchecked sees the new entry.
                        updateViewPointTree();
                        updateCameraSelectionTreeView();

                        try
                        {
                            cameraSelectionTreeView.SelectedNode = cameraSelectionTreeView.Nodes[0].Nodes[index];
                        }
                        catch (Exception)
                        {
                            try
                            {
                                cameraSelectionTreeView.SelectedNode = cameraSelectionTreeView.Nodes[0];
                            }
                            catch (Exception) { }
                        }

                        // The new entry is the last root child. Selecting it fires
                        // _NewViewpointTreeNodeSelected, which fills the screen-index combo and
                        // the live/playback controls for it.
                        viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];

                        viewPointTreeView.Nodes[0].Expand();
                        viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();

                    }
                    catch (Exception) { }
                }
                else if (!showRootMessage)
                {
                    showInformationMessage(1, 1);
                }
                else
                {
                    showInformationMessage(0, 0);
                }


            }
            else
            {
                showInformationMessage(0, 0);
            }
        }

        /// <summary>
        /// At click on the addSelected Button, check the element in cameraSelectionTreeView and add it to the viewpoint TreeView
        /// </summary>
        private void addSelectedClicked(object sender, EventArgs e)
        {
            // With nothing selected in the picker, the click does nothing.
            if (cameraSelectionTreeView.SelectedNode != null)
            {
                addCameraNodeToViewPoint(cameraSelectionTreeView.SelectedNode);
            }
        }

        /// <summary>
        /// selected the element in the viewpoint tree to remove and delete it also from the Hash Map
        /// </summary>
        private void removeSelectedClicked(object sender, EventArgs e)
        {
            // With nothing selected, message (0,0) is shown. Selecting the root shows (2,2), and
            // the root is never removed.
            if (viewPointTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = viewPointTreeView.SelectedNode;

                if (selectedNode != viewPointTreeView.Nodes[0])
                {
                    //test if the element is a carrousel element
                    if (selectedNode.Tag.GetType() == typeof(CarrousselViewItem))
                    {
                        // Yes deletes the whole carousel; No opens it for editing instead of
                        // cancelling.
                        if (MessageBox.Show(this, "Do you want to delete this carroussel item?", "Delete or modify Carroussel?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            //delete carrousell item
                            int index = 0;

                            // Determine if it is a camera or a preset
                            if (checkedIsPreset(selectedNode))
                                index = selectedNode.Parent.Index;
                            else
                                index = selectedNode.Index;


                            // The position is stepped back when the removed entry was the last, so
                            // the selection moves to the new last entry: with 3 entries, removing
                            // index 2 selects index 1. Removing the only entry makes the index -1,
                            // the lookup throws, and the root is selected.
                            if (viewPointTreeView.Nodes[0].Nodes.Count == (index + 1))
                            {
                                index--;
                            }

                            //extract the carrousell item from the model
                            object vpItem = (selectedNode.Tag as object);

                            //remove the camera from the list
                            viewPointItems.Remove(vpItem);

                            //refresh the tree
                            updateViewPointTree();

                            //selected the new last element in the view tree
                            try
                            {
                                viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[index];
                            }
                            catch (Exception)
                            {
                                //if no elements exists, set on the root viewpoint
                                try
                                {
                                    viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0];
                                }
                                catch (Exception) { }

                            }
                        }
                        else
                        {
                            //modification of the Carrousell
                            if (checkedIsPreset(selectedNode))
                                currentModifiedCarrousselIndex = selectedNode.Parent.Index;
                            else
                                currentModifiedCarrousselIndex = selectedNode.Index;

                            // The carousel's position is kept in currentModifiedCarrousselIndex,
                            // so the form's result replaces the carousel in place. This editor
                            // opens with Show and is not modal, unlike the one for a new carousel.
                            this.carousselForm = new CreateCarrousselForm((selectedNode.Tag as CarrousselViewItem).CarrousselItems);
                            this.carousselForm.Location = this.Location;
                            this.carousselForm._NewCarrousselHandler += new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);
                            this.carousselForm.Show();

                        }
                    }
                    else
                    {
                        //remove camera or preset
                        //test if has preset so its a camera
                        int index = 0;

                        // Determine if it is a camera or a preset
                        if (checkedIsPreset(selectedNode))
                            index = selectedNode.Parent.Index;
                        else
                            index = selectedNode.Index;


                        // Same step-back rule as for carousels. The Tag is the entry itself,
                        // shared by a camera node and its preset child, or by a special view and
                        // its children, so List.Remove takes out the first entry equal to it.
                        if (viewPointTreeView.Nodes[0].Nodes.Count == (index + 1))
                        {
                            index--;
                        }

                        //extract the camera from the model
                        object vpItem = (selectedNode.Tag as object);

                        //remove the camera from the list
                        viewPointItems.Remove(vpItem);

                        //refresh the tree
                        updateViewPointTree();
                        // The picker is rebuilt as well, so its pruning reflects the removal.
                        updateCameraSelectionTreeView();

                        //selected the new last element in the view tree
                        try
                        {
                            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[index];
                        }
                        catch (Exception)
                        {
                            //if no elements exists, set on the root viewpoint
                            try
                            {
                                viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0];
                            }
                            catch (Exception) { }

                        }
                    }

                }
                else
                {
                    showInformationMessage(2, 2);
                }
            }
            else
            {
                showInformationMessage(0, 0);
            }
        }

        /// <summary>
        /// update the viewpoint name in the viewpoint tree at textchange
        /// </summary>
        private void _NameTextChanged(object sender, EventArgs e)
        {
            // Keeps the root's text in step with the name box.
            updateViewpointName((sender as TextBox).Text.ToString());
        }

        /// <summary>
        /// setting labels at an new selected node in the camera selection tree
        /// </summary>
        private void _NewMapTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            // Hides the message panel when the picker selection changes.
            messagePanel.Visible = false;
        }

        /// <summary>
        /// add the screen index in order of the viewpoint tree elements
        /// </summary>
        private void updateScreenIndex(int screenIndex)
        {
            // Offers one 1-based entry per root child, so combo index i is list position i. For
            // example, 3 items give "Screen index: 1" to "Screen index: 3".
            _CmbScreenIndex.Items.Clear();

            for (int i = 0; i < viewPointTreeView.Nodes[0].Nodes.Count; i++)
            {
                _CmbScreenIndex.Items.Add("Screen index: " + (i + 1).ToString());
            }

            // Setting SelectedIndex fires _CmbScreenIndex_SelectedIndexChanged, which finds the
            // node already at that index and changes nothing.
            if (_CmbScreenIndex.Items.Count > screenIndex)
            {
                _CmbScreenIndex.SelectedIndex = screenIndex;
            }
        }

        /// <summary>
        /// set the new order of the the selected node in the viewpoint list, add new index
        /// </summary>
        private void _CmbScreenIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moves the entry of the selected node to the screen index chosen in the combo.
            TreeNode selectedNode = viewPointTreeView.SelectedNode;

            // A combo-box change should only alter children in the ViewPoint tree.
            // Not instances of the camera-preset-parent nodes.
            if (selectedNode.Parent != null)
            {
                // AfterSelect is detached while the selection is set below, so updateScreenIndex
                // does not clear and refill this combo from inside its own change event. The
                // handler is attached again at the end.
                viewPointTreeView.AfterSelect -= new TreeViewEventHandler(_NewViewpointTreeNodeSelected);
                // A grandchild of the root (a preset, a carousel camera or a special-view child)
                // stands for its parent entry.
                if (selectedNode.Parent.Parent != null)
                {
                    selectedNode = selectedNode.Parent;
                }

                if (selectedNode.Index != _CmbScreenIndex.SelectedIndex)
                {
                    object vpItem = (selectedNode.Tag as object);
                    // Remove followed by Insert moves the entry: moving A in [A,B,C] to index 2
                    // gives [B,C] and then [B,C,A].
                    viewPointItems.Remove(vpItem);
                    viewPointItems.Insert(_CmbScreenIndex.SelectedIndex, vpItem);

                    updateViewPointTree();

                    viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[_CmbScreenIndex.SelectedIndex];

                    updatePreviewDraw();
                }
                viewPointTreeView.AfterSelect += new TreeViewEventHandler(_NewViewpointTreeNodeSelected);
            }
        }

        /// <summary>
        /// selected the element in the view tree to remove
        /// </summary>
        private void _NewViewpointTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            // Selecting the root changes nothing. A root child or a deeper node fills the combo
            // and the live/playback controls from the entry it belongs to.
            messagePanel.Visible = false;

            if (e.Node.Parent != null)
            {   //if Camera-Tag
                if (e.Node.Parent == viewPointTreeView.Nodes[0])
                {
                    // updateLiveOrPlayLoop acts only on MapPresetCam entries; carousels and
                    // special views leave the controls as they were.
                    updateScreenIndex(e.Node.Index);

                    //update is live or playloop
                    updateLiveOrPlayLoop(e.Node.Tag);
                }
                else
                {
                    updateScreenIndex(e.Node.Parent.Index);
                    updateLiveOrPlayLoop(e.Node.Parent.Tag);
                }
            }
        }

        /// <summary>
        /// incomming event for new viewpoint
        /// </summary>
        private void applySettings_Click(object sender, EventArgs e)
        {
            if (_NewViewPointHandler != null)
            {
                int secondsToShow;
                // A non-integer seconds value keeps the form open with focus on the field, and
                // nothing is raised.
                if (!Int32.TryParse(_TxtSecondsToShow.Text, out secondsToShow))
                {
                    _TxtSecondsToShow.Focus();
                    return;
                }
                // createCurrentViewPoint parses the same text again, which TryParse above has
                // already accepted.
                _NewViewPointHandler(this, new NewViewPointEvent(createCurrentViewPoint()));
                // The handler runs to completion before the form is disposed.
                Dispose(true);
            }
        }

        /// <summary>
        /// create a new view point vector
        /// </summary>
        /// <returns>the new viewpoint</returns>
        private MapViewPoint createCurrentViewPoint()
        {
            // set "FIX" on all presets that are named "1. No Movement"
            foreach (object vItem in viewPointItems)
            {
                // Reverses the constructor's renaming on the items in viewPointItems, so "1. No
                // Movement" goes out as "FIX".
                if (vItem.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam mapPresetCam = vItem as MapPresetCam;
                    if (mapPresetCam.PresetName.Equals("1. No Movement"))
                    {
                        mapPresetCam.PresetName = "FIX";
                    }
                }
            }

            // Apply only calls this with text that Int32.Parse accepts. According to the field's
            // label, 0 or less means unlimited.
            int effectiveSecondsToShow = Int32.Parse(_TxtSecondsToShow.Text);
            // An unselected combo is set to the auto entry. This fires the combo's change handler,
            // which takes that entry's Tag as the layout.
            if (_CmbMonitorLayout.SelectedIndex == -1)
                _CmbMonitorLayout.SelectedIndex = 0;

            // With no layout chosen, the auto-calculated layout for the item count is stored; for
            // example, 3 items use getAutoCalculatedLayout(3).
            if (currentSelectedLayout == null)
                currentSelectedLayout = ViewLayoutsConfiguration.getAutoCalculatedLayout(viewPointItems.Count);

            // viewPointId is the loaded id when editing and a fresh Guid for a new viewpoint.
            return new MapViewPoint(viewPointId, textBox1.Text, viewPointItems, currentSelectedLayout, effectiveSecondsToShow);
        }

        /// <summary>
        /// event for opening a new CreateSpecialViewItemForm
        /// </summary>
        private void _btnSpecialViewItem_Click(object sender, EventArgs e)
        {
            // New special views start with the INVISIBLE_LABEL marker as their label.
            this.createSpecialViewItemForm = new CreateSpecialViewItemForm(new SpecialViewItem(INVISIBLE_LABEL));
            // Placed a fifth of this form's width to the right of its left edge and 20 pixels
            // higher. A form 1046 wide at X 100 puts the dialog at X 309.
            this.createSpecialViewItemForm.Location = new System.Drawing.Point(this.Location.X + (Size.Width / 5), this.Location.Y - 20);
            this.createSpecialViewItemForm._NewSpecialViewItemHandler += new NewSpecialViewItemHandler(createSpecialViewItemForm__NewSpecialViewItemHandler);
            // ShowDialog blocks until the dialog closes; the result arrives through the handler
            // attached above.
            this.createSpecialViewItemForm.ShowDialog();
        }

        /// <summary>
        /// This function is called by a close event from the incoming SpecialViewItem window/"form" and set the new event in the viewpoint
        /// </summary>
        private void createSpecialViewItemForm__NewSpecialViewItemHandler(object sender, NewSpecialViewItemEvent e)
        {
            // Detaches itself, so this subscription handles each dialog's result only once.
            this.createSpecialViewItemForm._NewSpecialViewItemHandler -= new NewSpecialViewItemHandler(createSpecialViewItemForm__NewSpecialViewItemHandler);

            SpecialViewItem item = e.SpecialViewItem;

            // Appended, so it becomes the last screen; that last node is then selected and
            // expanded.
            viewPointItems.Add(item);

            updateViewPointTree();

            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];

            viewPointTreeView.Nodes[0].Expand();
            viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();
        }

        /// <summary>
        /// event for opening a new CreateCarrousselForm
        /// </summary>
        private void _BtnCarrousselClicked(object sender, EventArgs e)
        {
            // Start a new Carroussel by adding references to all the primary cameras.
            currentModifiedCarrousselIndex = -1;
            // Null items start an empty carousel, and the -1 above tells the result handler to
            // append.
            this.carousselForm = new CreateCarrousselForm(null);
            this.carousselForm.Location = this.Location;
            this.carousselForm._NewCarrousselHandler += new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);
            this.carousselForm.ShowDialog();
        }

        /// <summary>
        /// event for close the carroussel form, add and save the selection into the viewpoint and close the form
        /// </summary>
        private void viewPointForm__NewCarrousselHandler(object sender, NewCarrousselEvent e)
        {
            // Detaches from this carousel form, so each form's result is handled once.
            this.carousselForm._NewCarrousselHandler -= new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);

            // -1 appends the new carousel. Otherwise the entry at the remembered position is
            // replaced in place and the marker is reset to -1, so the next result is an append
            // again.
            if (currentModifiedCarrousselIndex == -1)
            {
                viewPointItems.Add(e.CarrousselViewItem);
            }
            else
            {
                viewPointItems.RemoveAt(currentModifiedCarrousselIndex);
                viewPointItems.Insert(currentModifiedCarrousselIndex, e.CarrousselViewItem);
                currentModifiedCarrousselIndex = -1;
            }


            updateViewPointTree();

            // The last root child is selected in both cases; after an in-place edit, that is the
            // last screen and not necessarily the edited carousel.
            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];
            viewPointTreeView.Nodes[0].Expand();
            viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();
        }

        /// <summary>
        /// dispose this class
        /// </summary>
        private void dispose(object sender, EventArgs e)
        {
            // Cancel disposes the form without raising _NewViewPointHandler, so no viewpoint is
            // delivered.
            Dispose();
        }

        /// <summary>
        /// change the view off the tree for camera selection
        /// </summary>
        private void chkShowAll_CheckedChanged(object sender, EventArgs e)
        {
            // Rebuilding also reruns the pruning while the box is unchecked; checking it again
            // shows the full tree.
            updateCameraSelectionTreeView();
        }

        /// <summary>
        /// updates the UI with right checkbox and integer for playback loop time
        /// </summary>
        /// <param name="tag">should be the camera node equals MapPresetCam</param>
        private void updateLiveOrPlayLoop(object tag)
        {
            // Only MapPresetCam entries affect the controls.
            if (tag.GetType().Equals(typeof(MapPresetCam)))
            {
                MapPresetCam mapPresetCam = tag as MapPresetCam;

                // The spinner is updated only for playback items with a stored time, shown as that
                // time in ms divided down to whole seconds.
                if (!mapPresetCam.IsLiveView && mapPresetCam.PlaybackLoopTime != 0)
                {
                    _NumPlaybackLoopTime.Value = (mapPresetCam.PlaybackLoopTime / 1000);
                }
                // When Checked changes, setting it fires _ChkLiveVideo_CheckedChanged. That
                // handler writes the state back into the item and calls this method again, and the
                // chain ends once nothing changes.
                _ChkLiveVideo.Checked = mapPresetCam.IsLiveView;
            }
        }

        /// <summary>
        /// eventer for checkbox liveview inside the settings
        /// </summary>
        private void _ChkLiveVideo_CheckedChanged(object sender, EventArgs e)
        {
            // With no viewpoint node selected, the toggle does not touch any item.
            if (viewPointTreeView.SelectedNode == null)
            {
                return;
            }

            if (_ChkLiveVideo.Checked)
            {
                _LblPlayLoop.Visible = false;
                _LblPlayLoopSec.Visible = false;
                _NumPlaybackLoopTime.Visible = false;

                TreeNode parentCheck = viewPointTreeView.SelectedNode;

                // A preset child is mapped to its camera node, which holds the same MapPresetCam
                // and carries the name text.
                if (parentCheck.Parent != null && parentCheck.Parent.Parent != null)
                {
                    parentCheck = parentCheck.Parent;
                }

                // For carousels, special views and the root, the cast gives null, so only the
                // visibility of the label and spinner changes.
                MapPresetCam mapPresetCam = parentCheck.Tag as MapPresetCam;

                if (mapPresetCam != null)
                {
                    mapPresetCam.IsLiveView = true;
                    mapPresetCam.PlaybackLoopTime = 0;
                    // Live items store loop time 0 and drop the playloop suffix from the node
                    // text.
                    parentCheck.Text = getNameOfCamera(mapPresetCam.CameraGuid);

                    updateLiveOrPlayLoop(mapPresetCam);
                }
            }
            else
            {
                _LblPlayLoop.Visible = true;
                _LblPlayLoopSec.Visible = true;
                _NumPlaybackLoopTime.Visible = true;

                TreeNode parentCheck = viewPointTreeView.SelectedNode;

                if (parentCheck.Parent != null && parentCheck.Parent.Parent != null)
                {
                    parentCheck = parentCheck.Parent;
                }

                MapPresetCam mapPresetCam = parentCheck.Tag as MapPresetCam;

                if (mapPresetCam != null)
                {
                    // Spinner seconds become milliseconds: 30 gives 30000, and the node text
                    // becomes "<camera> -> Playloop 30 sec.".
                    mapPresetCam.IsLiveView = false;
                    // The loop time is stored here, when the checkbox or, for a playback item, the
                    // spinner changes. The spinner's minimum of 10 gives playback items at least
                    // 10000 ms.
                    mapPresetCam.PlaybackLoopTime = (int)_NumPlaybackLoopTime.Value * 1000;
                    parentCheck.Text = (getNameOfCamera(mapPresetCam.CameraGuid) + " -> Playloop " + (mapPresetCam.PlaybackLoopTime / 1000).ToString() + " sec.");

                    updateLiveOrPlayLoop(mapPresetCam);
                }
            }

            // Repaints so the preview shows or drops the playloop line.
            updatePreviewDraw();
        }

        /// <summary>
        /// eventer for the playback loop time inside the settings
        /// </summary>
        private void _NumPlaybackLoopTime_ValueChanged(object sender, EventArgs e)
        {
            // Only a playback item keeps a loop time; a live item's state is left as it is.
            if (!_ChkLiveVideo.Checked)
            {
                // Reuses the checkbox handler's unchecked branch, which stores the new seconds and
                // updates the node text.
                _ChkLiveVideo_CheckedChanged(sender, e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When components is set, the designer-created components it holds are disposed with
            // the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._btnEmptyLabelViewItem = new System.Windows.Forms.Button();
            this._BtnCarroussel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._LblScreenIndex = new System.Windows.Forms.Label();
            this._CmbScreenIndex = new System.Windows.Forms.ComboBox();
            this._PanelLayoutPreview = new System.Windows.Forms.Panel();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.messageTitel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.applySettings = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.removeSelected = new System.Windows.Forms.Button();
            this.addSelected = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.viewPointTreeView = new System.Windows.Forms.TreeView();
            this.cameraSelectionTreeView = new System.Windows.Forms.TreeView();
            this._CmbMonitorLayout = new QuadeVik.SmartRCController.Admin.UI.ImageComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._TxtSecondsToShow = new System.Windows.Forms.TextBox();
            this.chkShowAll = new System.Windows.Forms.CheckBox();
            this._LblPlayLoop = new System.Windows.Forms.Label();
            this._LblPlayLoopSec = new System.Windows.Forms.Label();
            this._NumPlaybackLoopTime = new System.Windows.Forms.NumericUpDown();
            this._ChkLiveVideo = new System.Windows.Forms.CheckBox();
            this.messagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumPlaybackLoopTime)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnEmptyLabelViewItem
            // 
            this._btnEmptyLabelViewItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnEmptyLabelViewItem.BackColor = System.Drawing.SystemColors.Control;
            this._btnEmptyLabelViewItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._btnEmptyLabelViewItem.Location = new System.Drawing.Point(305, 187);
            this._btnEmptyLabelViewItem.Name = "_btnEmptyLabelViewItem";
            this._btnEmptyLabelViewItem.Size = new System.Drawing.Size(47, 24);
            this._btnEmptyLabelViewItem.TabIndex = 52;
            this._btnEmptyLabelViewItem.Text = "+";
            this._btnEmptyLabelViewItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnEmptyLabelViewItem.UseVisualStyleBackColor = false;
            this._btnEmptyLabelViewItem.Click += new System.EventHandler(this._btnSpecialViewItem_Click);
            // 
            // _BtnCarroussel
            // 
            this._BtnCarroussel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._BtnCarroussel.BackColor = System.Drawing.SystemColors.Control;
            this._BtnCarroussel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._BtnCarroussel.Location = new System.Drawing.Point(305, 157);
            this._BtnCarroussel.Name = "_BtnCarroussel";
            this._BtnCarroussel.Size = new System.Drawing.Size(47, 24);
            this._BtnCarroussel.TabIndex = 51;
            this._BtnCarroussel.Text = "+";
            this._BtnCarroussel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnCarroussel.UseVisualStyleBackColor = false;
            this._BtnCarroussel.Click += new System.EventHandler(this._BtnCarrousselClicked);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(658, 281);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 50;
            this.label3.Text = "Layout:";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(658, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 13);
            this.label1.TabIndex = 49;
            this.label1.Text = "Monitor Layout preview:";
            // 
            // _LblScreenIndex
            // 
            this._LblScreenIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._LblScreenIndex.AutoSize = true;
            this._LblScreenIndex.BackColor = System.Drawing.Color.Transparent;
            this._LblScreenIndex.Location = new System.Drawing.Point(345, 465);
            this._LblScreenIndex.Name = "_LblScreenIndex";
            this._LblScreenIndex.Size = new System.Drawing.Size(110, 13);
            this._LblScreenIndex.TabIndex = 48;
            this._LblScreenIndex.Text = "Monitor Screen index:";
            // 
            // _CmbScreenIndex
            // 
            this._CmbScreenIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._CmbScreenIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbScreenIndex.FormattingEnabled = true;
            this._CmbScreenIndex.Location = new System.Drawing.Point(505, 462);
            this._CmbScreenIndex.Name = "_CmbScreenIndex";
            this._CmbScreenIndex.Size = new System.Drawing.Size(124, 21);
            this._CmbScreenIndex.TabIndex = 47;
            this._CmbScreenIndex.SelectedIndexChanged += new System.EventHandler(this._CmbScreenIndex_SelectedIndexChanged);
            // 
            // _PanelLayoutPreview
            // 
            this._PanelLayoutPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._PanelLayoutPreview.BackColor = System.Drawing.Color.Black;
            this._PanelLayoutPreview.Location = new System.Drawing.Point(661, 39);
            this._PanelLayoutPreview.Name = "_PanelLayoutPreview";
            this._PanelLayoutPreview.Size = new System.Drawing.Size(350, 216);
            this._PanelLayoutPreview.TabIndex = 46;
            // 
            // messagePanel
            // 
            this.messagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messagePanel.BackColor = System.Drawing.Color.LemonChiffon;
            this.messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.messagePanel.Controls.Add(this.pictureBox3);
            this.messagePanel.Controls.Add(this.messageTitel);
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Location = new System.Drawing.Point(12, 506);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(617, 49);
            this.messagePanel.TabIndex = 45;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = global::QuadeVik.SmartRCController.Properties.Resources.Alert_16;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox3.Location = new System.Drawing.Point(3, 5);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(26, 35);
            this.pictureBox3.TabIndex = 16;
            this.pictureBox3.TabStop = false;
            // 
            // messageTitel
            // 
            this.messageTitel.AutoSize = true;
            this.messageTitel.BackColor = System.Drawing.Color.Transparent;
            this.messageTitel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.messageTitel.Location = new System.Drawing.Point(35, 6);
            this.messageTitel.Name = "messageTitel";
            this.messageTitel.Size = new System.Drawing.Size(0, 14);
            this.messageTitel.TabIndex = 14;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.BackColor = System.Drawing.Color.Transparent;
            this.messageLabel.Location = new System.Drawing.Point(35, 26);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(0, 13);
            this.messageLabel.TabIndex = 13;
            // 
            // applySettings
            // 
            this.applySettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applySettings.BackColor = System.Drawing.SystemColors.Control;
            this.applySettings.Location = new System.Drawing.Point(915, 534);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(96, 23);
            this.applySettings.TabIndex = 44;
            this.applySettings.Text = "Apply";
            this.applySettings.UseVisualStyleBackColor = false;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.Location = new System.Drawing.Point(813, 534);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(96, 23);
            this.cancelButton.TabIndex = 43;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.dispose);
            // 
            // removeSelected
            // 
            this.removeSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
            this.removeSelected.Location = new System.Drawing.Point(305, 108);
            this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(47, 19);
            this.removeSelected.TabIndex = 42;
            this.removeSelected.Text = "<<";
            this.removeSelected.UseVisualStyleBackColor = false;
            this.removeSelected.Click += new System.EventHandler(this.removeSelectedClicked);
            // 
            // addSelected
            // 
            this.addSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addSelected.BackColor = System.Drawing.SystemColors.Control;
            this.addSelected.Location = new System.Drawing.Point(305, 83);
            this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(47, 19);
            this.addSelected.TabIndex = 41;
            this.addSelected.Text = ">>";
            this.addSelected.UseVisualStyleBackColor = false;
            this.addSelected.Click += new System.EventHandler(this.addSelectedClicked);
            // 
            // nameLabel
            // 
            this.nameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.nameLabel.AutoSize = true;
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Location = new System.Drawing.Point(355, 16);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(85, 13);
            this.nameLabel.TabIndex = 40;
            this.nameLabel.Text = "Viewpoint name:";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(473, 13);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(156, 20);
            this.textBox1.TabIndex = 39;
            this.textBox1.Text = "View Point";
            // 
            // viewPointTreeView
            // 
            this.viewPointTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.viewPointTreeView.HideSelection = false;
            this.viewPointTreeView.Location = new System.Drawing.Point(358, 39);
            this.viewPointTreeView.Name = "viewPointTreeView";
            this.viewPointTreeView.Size = new System.Drawing.Size(271, 386);
            this.viewPointTreeView.TabIndex = 38;
            this.viewPointTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._NewViewpointTreeNodeSelected);
            // 
            // cameraSelectionTreeView
            // 
            this.cameraSelectionTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraSelectionTreeView.HideSelection = false;
            this.cameraSelectionTreeView.Location = new System.Drawing.Point(30, 39);
            this.cameraSelectionTreeView.Name = "cameraSelectionTreeView";
            this.cameraSelectionTreeView.Size = new System.Drawing.Size(269, 385);
            this.cameraSelectionTreeView.TabIndex = 37;
            // 
            // _CmbMonitorLayout
            // 
            this._CmbMonitorLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._CmbMonitorLayout.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._CmbMonitorLayout.FormattingEnabled = true;
            this._CmbMonitorLayout.ImageList = null;
            this._CmbMonitorLayout.Location = new System.Drawing.Point(730, 278);
            this._CmbMonitorLayout.Name = "_CmbMonitorLayout";
            this._CmbMonitorLayout.Size = new System.Drawing.Size(281, 21);
            this._CmbMonitorLayout.TabIndex = 53;
            this._CmbMonitorLayout.SelectedIndexChanged += new System.EventHandler(this._CmbMonitorLayout_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(658, 308);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(282, 13);
            this.label4.TabIndex = 55;
            this.label4.Text = "Time in sec. to show on Smart XDisplay  ->  unlimited <= 0:";
            // 
            // _TxtSecondsToShow
            // 
            this._TxtSecondsToShow.Location = new System.Drawing.Point(970, 305);
            this._TxtSecondsToShow.Name = "_TxtSecondsToShow";
            this._TxtSecondsToShow.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._TxtSecondsToShow.Size = new System.Drawing.Size(41, 20);
            this._TxtSecondsToShow.TabIndex = 54;
            this._TxtSecondsToShow.Text = "0";
            // 
            // chkShowAll
            // 
            this.chkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowAll.AutoSize = true;
            this.chkShowAll.BackColor = System.Drawing.Color.Transparent;
            this.chkShowAll.Checked = true;
            this.chkShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowAll.Location = new System.Drawing.Point(30, 430);
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chkShowAll.Size = new System.Drawing.Size(176, 17);
            this.chkShowAll.TabIndex = 56;
            this.chkShowAll.Text = "Show all Cameras in the System";
            this.chkShowAll.UseVisualStyleBackColor = false;
            this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
            // 
            // _LblPlayLoop
            // 
            this._LblPlayLoop.AutoSize = true;
            this._LblPlayLoop.Location = new System.Drawing.Point(357, 432);
            this._LblPlayLoop.Name = "_LblPlayLoop";
            this._LblPlayLoop.Size = new System.Drawing.Size(50, 13);
            this._LblPlayLoop.TabIndex = 60;
            this._LblPlayLoop.Text = "Play loop";
            this._LblPlayLoop.Visible = false;
            // 
            // _LblPlayLoopSec
            // 
            this._LblPlayLoopSec.AutoSize = true;
            this._LblPlayLoopSec.Location = new System.Drawing.Point(480, 432);
            this._LblPlayLoopSec.Name = "_LblPlayLoopSec";
            this._LblPlayLoopSec.Size = new System.Drawing.Size(27, 13);
            this._LblPlayLoopSec.TabIndex = 59;
            this._LblPlayLoopSec.Text = "sec.";
            this._LblPlayLoopSec.Visible = false;
            // 
            // _NumPlaybackLoopTime
            // 
            this._NumPlaybackLoopTime.Location = new System.Drawing.Point(413, 430);
            this._NumPlaybackLoopTime.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._NumPlaybackLoopTime.Name = "_NumPlaybackLoopTime";
            this._NumPlaybackLoopTime.Size = new System.Drawing.Size(61, 20);
            this._NumPlaybackLoopTime.TabIndex = 58;
            this._NumPlaybackLoopTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._NumPlaybackLoopTime.Visible = false;
            this._NumPlaybackLoopTime.ValueChanged += new System.EventHandler(this._NumPlaybackLoopTime_ValueChanged);
            // 
            // _ChkLiveVideo
            // 
            this._ChkLiveVideo.AutoSize = true;
            this._ChkLiveVideo.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._ChkLiveVideo.Checked = true;
            this._ChkLiveVideo.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkLiveVideo.Location = new System.Drawing.Point(554, 431);
            this._ChkLiveVideo.Name = "_ChkLiveVideo";
            this._ChkLiveVideo.Size = new System.Drawing.Size(76, 17);
            this._ChkLiveVideo.TabIndex = 57;
            this._ChkLiveVideo.Text = "Live Video";
            this._ChkLiveVideo.UseVisualStyleBackColor = true;
            this._ChkLiveVideo.CheckedChanged += new System.EventHandler(this._ChkLiveVideo_CheckedChanged);
            // 
            // CreateViewPointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1030, 569);
            this.Controls.Add(this._LblPlayLoop);
            this.Controls.Add(this._LblPlayLoopSec);
            this.Controls.Add(this._NumPlaybackLoopTime);
            this.Controls.Add(this._ChkLiveVideo);
            this.Controls.Add(this.chkShowAll);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._TxtSecondsToShow);
            this.Controls.Add(this.cameraSelectionTreeView);
            this.Controls.Add(this._btnEmptyLabelViewItem);
            this.Controls.Add(this.addSelected);
            this.Controls.Add(this._CmbMonitorLayout);
            this.Controls.Add(this._BtnCarroussel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.removeSelected);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.viewPointTreeView);
            this.Controls.Add(this._LblScreenIndex);
            this.Controls.Add(this._CmbScreenIndex);
            this.Controls.Add(this._PanelLayoutPreview);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(1046, 417);
            this.Name = "CreateViewPointForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create new complex View Point";
            this.TopMost = true;
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumPlaybackLoopTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
