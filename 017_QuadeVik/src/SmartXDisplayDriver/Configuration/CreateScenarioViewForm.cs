/*
 * A dialog for building a scenario view, in which each display monitor gets at most one viewpoint
 * or one camera-with-preset. The constructor fills the right tree with one node per configured
 * display and the left tree with platform cameras, their presets and the configured viewpoints;
 * the >> and << buttons move entries between the trees. Selecting a right-tree node makes
 * updatePreview set monViewPoint, monPresetCam and layoutRects, which the preview Paint handler
 * then draws. Apply turns every filled monitor plus the label and border settings into a
 * ScenarioView, raises _NewScenarioViewHandler and disposes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuadeVik.SmartRCController.Configuration;
using QuadeVik.SmartRCController.ControlItems;
using QuadeVik.SmartRCController.ControlItems.Layout;
using QuadeVik.SmartRCController.RestServer.Model;
using VideoOS.Platform;

namespace SmartXDisplayDriver.Configuration
{
    public class CreateScenarioViewForm : Form
    {
        /// <summary>
        /// Copy of the left tree's "All Cameras" subtree, cloned after sorting at the end of
        /// updateCameraViewPointSelectionTreeView; getSavedNodeCamera searches this copy by
        /// comparing Tag strings, not the live tree.
        /// </summary>
        private TreeNode savedViewNode_Camera;
        /// <summary>
        /// Copy of the left tree's "Viewpoints" subtree, taken at the same moment;
        /// getSavedNodeViewpoint looks up viewpoint nodes in it by Tag string.
        /// </summary>
        private TreeNode savedViewNode_Viewpoint;

        /// <summary>
        /// These images are static, so every new form instance reloads and overwrites them for all
        /// instances.
        /// </summary>
        public static Image TreeImageEye;
        public static Image TreeImageMonitor;
        public static Image TreeImageAlarm;
        public static Image TreeImageRecorder;
        public static Image TreeImageCamera;
        public static Image TreeImagePreset;
        /// <summary>
        /// The order in which the constructor adds images fixes every ImageIndex used below: 0 eye
        /// (viewpoints), 1 monitor (displays), 2 server (camera groups), 3 camera, 4 preset, 5
        /// alert.
        /// </summary>
        public static ImageList _TreeImageList;

        /// <summary>
        /// Parallel arrays filled by updateCulture; showInformationMessage(int, int) indexes both,
        /// so valid indices are 0 to 3 and a new message must be appended to both arrays.
        /// </summary>
        public static string[] MESSAGETITEL;
        public static string[] MESSAGE;

        /// <summary>
        /// Identity of the ScenarioView produced on Apply; a fresh Guid per form unless the
        /// ScenarioViewGuid setter replaces it.
        /// </summary>
        private Guid scenarioViewGuid;

        /// <summary>
        /// The form never edits this list or the presets list below; whatever the setters assign is
        /// handed unchanged into the ScenarioView.
        /// </summary>
        private List<ScenarioAction> _scenarioActions = new List<ScenarioAction>();
        private List<MapPresetCam> _scenarioPresets = new List<MapPresetCam>();

        /// <summary>
        /// Is thrown when the user hits "Apply" after selecting the scenario views.
        /// </summary>
        public event NewScenarioViewHandler _NewScenarioViewHandler;

        private SmartRCControllerConfiguration _config;
        /// <summary>
        /// Preview cells in a 0 to 1000 coordinate space on each axis, written by updatePreview and
        /// read by the Paint handler, which scales them to the panel's pixel size.
        /// </summary>
        private Rectangle[] layoutRects;
        /// <summary>
        /// Set to true by updatePreview only when the previewed viewpoint carries a custom layout
        /// with a non-empty Id.
        /// </summary>
        private Boolean useCustomViewLayout = false;
        /// <summary>
        /// Viewpoint currently shown in the preview; updatePreview replaces it with a new
        /// MapViewPoint before each update so the Paint handler can read its ViewPointId.
        /// </summary>
        private MapViewPoint monViewPoint;
        /// <summary>
        /// Camera shown in the preview when a camera assignment rather than a viewpoint is
        /// selected; null otherwise, which is how the Paint handler picks its branch.
        /// </summary>
        private MapPresetCam monPresetCam;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _LblDescription;
        private System.Windows.Forms.TextBox _TxtDescription;
        private System.Windows.Forms.Label lblMonitorPreview;
        /// <summary>
        /// Drawn by hand in _PanelLayoutPreview_Paint; it holds no child controls.
        /// </summary>
        private System.Windows.Forms.Panel _PanelLayoutPreview;
        private System.Windows.Forms.TextBox _TxtScenarioName;
        /// <summary>
        /// Inline warning area used by both showInformationMessage overloads; hidden again whenever
        /// either tree changes its selection.
        /// </summary>
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label messageTitel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Label scenarioLabel;
        private System.Windows.Forms.Label scenarioNameLabel;
        private System.Windows.Forms.Button applySettings;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button removeSelected;
        private System.Windows.Forms.Button addSelected;
        /// <summary>
        /// Right tree: one root node per display, Tag holding the SmartRC_Display;
        /// addSelectedClicked allows at most one child per root, either a viewpoint leaf or a
        /// camera node with one preset child.
        /// </summary>
        private System.Windows.Forms.TreeView scenarioViewTreeView;
        /// <summary>
        /// Left tree: the source of cameras, presets and viewpoints; nodes are never removed from
        /// it, only copied into the right tree.
        /// </summary>
        private System.Windows.Forms.TreeView viewPointSelectTreeView;
        private System.Windows.Forms.CheckBox _ChkShowLabel;
        private System.Windows.Forms.CheckBox _ChkShowBorder;
        /// <summary>
        /// Shown only while checkContainsDynamicAlarmCamera finds the dynamic alarm camera in an
        /// assigned viewpoint; when hidden, its two checkboxes are reset to unchecked.
        /// </summary>
        private System.Windows.Forms.GroupBox _GrpDynamicAlarmCamera;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox _CmbLabelAlignement;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// The BackColor of this button and of the two other color buttons is where the chosen
        /// color is stored and read back on Apply.
        /// </summary>
        private System.Windows.Forms.Button _BtnLblTextColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _BtnLabelBgColor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown _NumFontSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _NumBorderSize;
        private System.Windows.Forms.Button _BtnBorderColor;
        private System.Windows.Forms.ColorDialog colorDialogBorder;
        private System.Windows.Forms.ColorDialog colorDialogLabelBackground;
        private System.Windows.Forms.ColorDialog colorDialogLabelFontColor;

        /// <summary>
        /// Constructor, intializes the form.
        /// </summary>
        /// <param name="config"></param>
        public CreateScenarioViewForm(SmartRCControllerConfiguration config, ScenarioView scenarioView)
        {
            // The config must already hold SmartRCDisplays, ViewPoints and ScenarioViews, as the
            // tree builders and the default name read all three below.
            _config = config;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            String resName = assembly.GetName().Name;
            TreeImageEye = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.eye_16.png"));
            TreeImageMonitor = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.smartRCMonitor.png"));
            TreeImageRecorder = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.Server.png"));
            TreeImageCamera = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.Camera_16.png"));
            TreeImagePreset = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.preset.png"));
            TreeImageAlarm = Image.FromStream(assembly.GetManifestResourceStream(resName + ".Resources.Alert_16.png"));
            // Keep this Add order in step with the ImageIndex values used throughout the form.
            _TreeImageList = new ImageList();
            _TreeImageList.Images.Add(TreeImageEye);
            _TreeImageList.Images.Add(TreeImageMonitor);
            _TreeImageList.Images.Add(TreeImageRecorder);
            _TreeImageList.Images.Add(TreeImageCamera);
            _TreeImageList.Images.Add(TreeImagePreset);
            _TreeImageList.Images.Add(TreeImageAlarm);
            // Controls exist only after InitializeComponent, so every step that touches a tree,
            // panel or combo must come after it.
            InitializeComponent();
            // Fills the message arrays before any handler can call showInformationMessage(int,
            // int).
            updateCulture();
            // The Paint handler is attached here in code rather than in InitializeComponent.
            this._PanelLayoutPreview.Paint += new PaintEventHandler(this._PanelLayoutPreview_Paint);
            viewPointSelectTreeView.ImageList = _TreeImageList;
            scenarioViewTreeView.ImageList = _TreeImageList;

            messagePanel.Visible = false;

            // Each form starts with a new id, so Apply without calling the ScenarioViewGuid setter
            // creates a distinct scenario view.
            scenarioViewGuid = Guid.NewGuid();
            // Rebuilds the right tree with empty monitor nodes; any assignments must be added
            // afterwards, e.g. via setCurrentConfiguration.
            updateMonitorCombo();
            updateCameraViewPointSelectionTreeView();
            // Default name counts the existing scenario views: with 2 already configured the box
            // shows "Scenario 3".
            ScenarioName = "Scenario " + (config.ScenarioViews.Count + 1);
            // Index 0 selects "top_left", so the LabelAlignement getter and
            // createCurrentScenarioView always find a selected item.
            _CmbLabelAlignement.SelectedIndex = 0;
        }

        /// <summary>
        /// Initializes the message titles and texts.
        /// </summary>
        private void updateCulture()
        {
            // Index meaning shared by both arrays: 0 nothing usable selected, 1 camera still needs
            // a preset chosen, 2 monitor root chosen for removal, 3 target monitor invalid or
            // already filled.
            String messageTitle1 = "No Camera or Preset selected!";
            String messageTitle2 = "Selected Camera has more then one Preset!";
            String messageTitle3 = "Root Viewpoint selected!";
            String messageTitle4 = "Only one Camera or Viewpoint per Monitor!";
            String message1 = "Please select a valid fix Camera or a Preset of a PTZ Camera.";
            String message2 = "Please choose a Preset of the selected PTZ-Camera.";
            String message3 = "Please select a Camera or a Preset to remove from the Viewpoint.";
            String message4 = "Please remove first the Camera or Viewpoint from the Monitor!";
            MESSAGETITEL = new String[] { messageTitle1, messageTitle2, messageTitle3, messageTitle4 };
            MESSAGE = new String[] { message1, message2, message3, message4 };
        }

        /// <summary>
        /// Disposes the Form.
        /// </summary>
        private void dispose(object sender, EventArgs e)
        {
            // Wired to the Cancel button; disposes the form without raising
            // _NewScenarioViewHandler, so nothing is handed back.
            this.Dispose(true);
        }

        /// <summary>
        /// Getter/setter for the guid of the scenario view.
        /// </summary>
        public Guid ScenarioViewGuid
        {
            // Setting this before Apply lets an existing scenario view keep its id instead of the
            // new one from the constructor.
            get { return scenarioViewGuid; }
            set { scenarioViewGuid = value; }
        }

        /// <summary>
        /// Getter/setter for the scanairo view name.
        /// </summary>
        public string ScenarioName
        {
            // Backed directly by the text box; createCurrentScenarioView reads the same text box.
            get { return _TxtScenarioName.Text; }
            set { _TxtScenarioName.Text = value; }
        }

        /// <summary>
        /// Getter/setter for the scenario description.
        /// </summary>
        public string ScenarioDescription
        {
            get { return _TxtDescription.Text; }
            set { _TxtDescription.Text = value; }
        }

        /// <summary>
        /// Sets/Gets the scenario actions.
        /// </summary>
        public List<ScenarioAction> ScenarioActions
        {
            // The setter replaces the list reference; the ScenarioView built on Apply receives
            // that same reference.
            get { return _scenarioActions; }
            set { _scenarioActions = value; }
        }

        /// <summary>
        /// Sets/Gets the scenario presets.
        /// </summary>
        public List<MapPresetCam> ScenarioPresets
        {
            get { return _scenarioPresets; }
            set { _scenarioPresets = value; }
        }

        /// <summary>
        /// Getter/setter for show border
        /// </summary>
        public Boolean ShowBorder
        {
            // Cleared by checkContainsDynamicAlarmCamera whenever no dynamic alarm camera is
            // found, so a value set here can be lost after an add or remove.
            get { return _ChkShowBorder.Checked; }
            set { _ChkShowBorder.Checked = value; }
        }

        /// <summary>
        /// Getter/setter for show Label
        /// </summary>
        public Boolean ShowLabel
        {
            get { return _ChkShowLabel.Checked; }
            set { _ChkShowLabel.Checked = value; }
        }

        /// <summary>
        /// Getter/setter for border size.
        /// </summary>
        public int BorderSize
        {
            // The NumericUpDown range is 5 to 30; setting a value outside it makes NumericUpDown
            // throw an ArgumentOutOfRangeException.
            get { return (int)_NumBorderSize.Value; }
            set { _NumBorderSize.Value = value; }
        }

        /// <summary>
        /// Getter/setter for border color.
        /// </summary>
        public Color BorderColor
        {
            // The color lives in the button's BackColor; _BtnBorderColor_Click is the only place
            // in the form that changes it.
            get { return _BtnBorderColor.BackColor; }
            set { _BtnBorderColor.BackColor = value; }
        }

        /// <summary>
        /// Getter/setter for label font size.
        /// </summary>
        public int LabelFontSize
        {
            // The NumericUpDown range is 6 to 64, with 20 as the designer default.
            get { return (int)_NumFontSize.Value; }
            set { _NumFontSize.Value = value; }
        }

        /// <summary>
        /// Getter/setter for label text color.
        /// </summary>
        public Color LabelTextColor
        {
            get { return _BtnLblTextColor.BackColor; }
            set { _BtnLblTextColor.BackColor = value; }
        }

        /// <summary>
        /// Getter/setter for label background color.
        /// </summary>
        public Color LabelBackgroundColor
        {
            get { return _BtnLabelBgColor.BackColor; }
            set { _BtnLabelBgColor.BackColor = value; }
        }

        /// <summary>
        /// Getter/setter for label alignement.
        /// </summary>
        public string LabelAlignement
        {
            // The value must match one of the six combo items, such as "bottom_right"; the getter
            // relies on an item being selected.
            get { return _CmbLabelAlignement.SelectedItem.ToString(); }
            set { _CmbLabelAlignement.SelectedItem = value; }
        }

        /// <summary>
        /// Handles the update selected monitor action.
        /// </summary>
        private void updateMonitorCombo()
        {
            // on monitor changed updateScenarioViewTreeView
            initEmptyScenarioViewTree();
        }

        /// <summary>
        /// Adds all monitors to the view's tree view.
        /// </summary>
        private void initEmptyScenarioViewTree()
        {
            // Rebuilds the right tree from scratch, dropping every existing assignment.
            TreeView treeView = this.scenarioViewTreeView;
            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            for (int i = 0; i < _config.SmartRCDisplays.Count; i++)
            {
                // Null display entries are skipped, so a node's position can differ from its index
                // in SmartRCDisplays.
                if (_config.SmartRCDisplays[i] != null)
                {
                    TreeNode viewNode = new TreeNode();
                    viewNode.Text = _config.SmartRCDisplays[i].Name;
                    viewNode.Tag = _config.SmartRCDisplays[i];
                    viewNode.ImageIndex = 1;
                    viewNode.SelectedImageIndex = 1;
                    treeView.Nodes.Add(viewNode);
                }
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// UpdateMonitorTreeView
        /// </summary>
        private void updateCameraViewPointSelectionTreeView()
        {
            // Builds the tree as "All Cameras" then a group node per platform camera item, then
            // camera nodes with a Guid Tag, then preset leaves; a "Viewpoints" root holds one leaf
            // per configured viewpoint.
            TreeView treeView = this.viewPointSelectTreeView;
            treeView.Scrollable = true;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            // The root has no Tag, so addSelectedClicked treats selecting it as a root selection
            // and shows message 0.
            TreeNode allCameras = new TreeNode();
            allCameras.Text = "All Cameras";
            allCameras.ImageIndex = 2;
            allCameras.SelectedImageIndex = 2;

            // Group nodes get no Tag; addSelectedClicked relies on this, since only nodes whose
            // Tag is a Guid count as camera nodes.
            foreach (Item camera in VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Camera))
            {
                TreeNode userNode = new TreeNode();
                userNode.Text = camera.Name;
                userNode.ImageIndex = 2;
                userNode.SelectedImageIndex = 2;
                List<Item> cam = new List<Item>();
                cam.Add(camera);
                // The helpers take a list, so the single camera is wrapped in one before
                // FindAllCameras and RemoveDuplicates produce the real cameras or placeholders
                // shown below it.
                List<Item> realCamOrPlaceHolder = SmartRCControllerConfiguration.RemoveDuplicates(SmartRCControllerConfiguration.FindAllCameras(cam));
                foreach (Item current in realCamOrPlaceHolder)
                {
                    TreeNode cameraNode = new TreeNode();
                    cameraNode.Text = current.Name;
                    // The camera's ObjectId becomes the CameraGuid of the MapPresetCam built when
                    // one of its presets is added.
                    cameraNode.Tag = current.FQID.ObjectId;
                    cameraNode.ImageIndex = 3;
                    cameraNode.SelectedImageIndex = 3;
                    userNode.Nodes.Add(cameraNode);

                    // In both branches every camera node ends up with at least one child, the "No
                    // Movement" entry, so a camera with no presets has exactly one child and can
                    // be added directly.
                    if (current.HasChildren != VideoOS.Platform.HasChildren.No)
                    {
                        // add preset nodes of plugged cameras.
                        foreach (Item child in current.GetChildren())
                        {
                            // Other kinds of child items are ignored; only presets become
                            // selectable leaves.
                            if (child.FQID.Kind == Kind.Preset)
                            {
                                TreeNode childNode = new TreeNode();
                                childNode.Text = child.Name;
                                childNode.Tag = child.FQID.ObjectId;
                                childNode.ImageIndex = 4;
                                childNode.SelectedImageIndex = 4;
                                cameraNode.Nodes.Add(childNode);
                            }
                        }
                        // add default "no movement" node in any case.
                        TreeNode noMovementNode = new TreeNode();
                        noMovementNode.Text = "1. No Movement";
                        // Guid.Empty as the preset Tag becomes the PresetGuid of the MapPresetCam;
                        // setCurrentConfiguration skips the platform preset lookup for it.
                        noMovementNode.Tag = Guid.Empty;
                        noMovementNode.ImageIndex = 4;
                        noMovementNode.SelectedImageIndex = 4;
                        // Placed first here, but the Sort below reorders by text, where the
                        // leading "1." keeps it ahead of names starting with letters.
                        cameraNode.Nodes.Insert(0, noMovementNode);// an die 1. Stelle
                    }
                    else
                    {
                        // add default "no movement" node in any case.
                        TreeNode noMovementNode = new TreeNode();
                        noMovementNode.Text = "1. No Movement";
                        noMovementNode.Tag = Guid.Empty;
                        noMovementNode.ImageIndex = 4;
                        noMovementNode.SelectedImageIndex = 4;
                        cameraNode.Nodes.Add(noMovementNode);
                    }
                }
                allCameras.Nodes.Add(userNode);
            }
            treeView.Nodes.Add(allCameras);

            // adds all registered viewpoints
            TreeNode viewpointsNode = new TreeNode();
            viewpointsNode.Text = "Viewpoints";
            // The Text "Viewpoints" is what isCameraPresetNodeInViewTree, isViewPointNodeViewTree
            // and addSelectedClicked compare against, so the label cannot be changed alone.
            viewpointsNode.Tag = "VIEWPOINTS";
            viewpointsNode.Name = "VIEWPOINTS";
            viewpointsNode.ImageIndex = 0;
            viewpointsNode.SelectedImageIndex = 0;

            foreach (MapViewPoint current in this._config.ViewPoints)
            {
                TreeNode subNode2 = new TreeNode();
                subNode2.Text = current.ViewPointName;
                // The Tag holds the MapViewPoint itself, which is later copied onto the right-tree
                // node and read on Apply and in the preview.
                subNode2.Tag = current;
                subNode2.ImageIndex = 0;
                subNode2.SelectedImageIndex = 0;
                viewpointsNode.Nodes.Add(subNode2);
            }
            treeView.Nodes.Add(viewpointsNode);
            viewpointsNode.Expand();

            // Sorts every level alphabetically by Text, so node order does not follow the
            // configuration order.
            treeView.Sort();
            treeView.EndUpdate();

            // Clones are taken after sorting so the saved copies match the displayed order.
            this.savedViewNode_Viewpoint = (TreeNode)viewpointsNode.Clone();
            this.savedViewNode_Camera = (TreeNode)allCameras.Clone();
        }

        /// <summary>
        /// Checks if a node in the view tree contains a camera with its preset.
        /// </summary>
        /// <returns></returns>
        private bool isCameraPresetNodeInViewTree(TreeNode node1)
        {
            // True for a leaf whose parent is not "Viewpoints": in the left tree that is a preset
            // leaf or a "No Movement" leaf under a camera node.
            if (node1.Parent != null && node1.Nodes.Count == 0 && !node1.Parent.Text.Equals("Viewpoints"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches in the saved node for the element which is the camera with its preset.
        /// </summary>
        /// <param name="node1"></param>
        /// <returns></returns>
        private TreeNode getSavedNodeCamera(TreeNode node1)
        {
            // Searches two levels of the saved camera copy: children with a Tag are compared
            // directly, and untagged group nodes are searched one level down; comparison uses
            // Tag.ToString().
            try
            {
                for (int i = 0; i < this.savedViewNode_Camera.Nodes.Count; i++)
                {
                    if (this.savedViewNode_Camera.Nodes[i].Tag != null)
                    {
                        if (node1.Tag.ToString().Equals(this.savedViewNode_Camera.Nodes[i].Tag.ToString()))
                        {
                            // Side effect: the matched Tag string is written into messageLabel,
                            // though the message panel's visibility is not changed.
                            this.messageLabel.Text = (this.savedViewNode_Camera.Nodes[i].Tag).ToString();
                            return this.savedViewNode_Camera.Nodes[i];
                        }
                        continue;
                    }
                    for (int j = 0; j < this.savedViewNode_Camera.Nodes[i].Nodes.Count; j++)
                    {
                        if (node1.Tag.ToString().Equals(this.savedViewNode_Camera.Nodes[i].Nodes[j].Tag.ToString()))
                        {
                            this.messageLabel.Text = (this.savedViewNode_Camera.Nodes[i].Nodes[j].Tag).ToString();
                            return this.savedViewNode_Camera.Nodes[i].Nodes[j];
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }
        /// <summary>
        /// Checks if a node in the view tree is a viewpoint.
        /// </summary>
        /// <returns></returns>
        private bool isViewPointNodeViewTree(TreeNode node1)
        {
            // True only for a leaf whose parent's Text is "Viewpoints", i.e. a viewpoint entry in
            // the left tree.
            if (node1.Parent != null && node1.Nodes.Count == 0 && node1.Parent.Text.Equals("Viewpoints"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks for the node in the saved Nodes.
        /// </summary>
        /// <param name="node1"></param>
        /// <returns></returns>
        private TreeNode getSavedNodeViewpoint(TreeNode node1)
        {
            // Compares the string forms of the Tags; unlike getSavedNodeCamera there is no try, so
            // a node without a Tag throws here.
            for (int i = 0; i < this.savedViewNode_Viewpoint.Nodes.Count; i++)
            {
                if (node1.Tag.ToString().Equals(this.savedViewNode_Viewpoint.Nodes[i].Tag.ToString()))
                {
                    // Like getSavedNodeCamera, writes the matched Tag string into messageLabel.
                    this.messageLabel.Text = (this.savedViewNode_Viewpoint.Nodes[i].Tag).ToString();
                    return this.savedViewNode_Viewpoint.Nodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all viewPoint nodes of a monitor tree node.
        /// </summary>
        /// <param name="monitorNode"></param>
        /// <returns></returns>
        private TreeNode getViewPointNodeOf(TreeNode monitorNode)
        {
            // Returns a new, parentless container node holding clones of the monitor's leaf
            // children; the monitor's own nodes are left in place.
            TreeNode viewPoints = new TreeNode();
            for (int i = 0; i < monitorNode.Nodes.Count; i++)
            {
                if (isViewPointNode(monitorNode.Nodes[i]))
                {
                    TreeNode viewpointNode = (TreeNode)monitorNode.Nodes[i].Clone();
                    viewPoints.Nodes.Add(viewpointNode);
                }
            }
            return viewPoints;
        }

        /// <summary>
        /// Checks if the given tree node is a viewpoint node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private Boolean isViewPointNode(TreeNode node)
        {
            // In the right tree a leaf under a monitor is a viewpoint, because camera entries
            // always carry one preset child.
            if (node.Nodes.Count == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Checks if the node has only one node with a camera and its preset nodes
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private Boolean isCameraNode(TreeNode node)
        {
            // viewCameraNode kann hoechstens 1 Camera enthalten.
            if (node.Nodes.Count == 1)
                return true;
            return false;
        }

        /// <summary>
        /// Returns all camera nodes of a tree node
        /// </summary>
        /// <param name="monitorNode"></param>
        /// <returns></returns>
        private TreeNode getCameraNodesOf(TreeNode monitorNode)
        {
            // Like getViewPointNodeOf, collects clones into a fresh container node, this time of
            // children with exactly one child.
            TreeNode cameraNodes = new TreeNode();
            for (int j = 0; j < monitorNode.Nodes.Count; j++)
            {
                if (isCameraNode(monitorNode.Nodes[j]))
                {
                    TreeNode cameraNode = (TreeNode)monitorNode.Nodes[j].Clone();
                    cameraNodes.Nodes.Add(cameraNode);
                }
            }
            return cameraNodes;
        }

        /// <summary>
        /// Returns the name of the camera by the given guid.
        /// </summary>
        /// <param name="camera"></param>
        /// <returns></returns>
        private String getNameOfCamera(Guid camera)
        {
            // An empty string comes back on any failure, including GetItem returning null, whose
            // .Name access throws inside the try.
            String name = "";
            try
            {
                name = VideoOS.Platform.Configuration.Instance.GetItem(camera, Kind.Camera).Name;
            }
            catch (Exception)
            {

            }
            return name;
        }

        /// <summary>
        /// Checks if the checked node is a preset.
        /// </summary>
        /// <param name="node1"></param>
        /// <returns></returns>
        private Boolean checkedIsPreset(TreeNode node1)
        {
            // Any leaf counts, so in the left tree this is true for presets, "No Movement" entries
            // and viewpoints alike.
            if (node1.Nodes.Count == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Shows an error message on the panel.
        /// </summary>
        /// <param name="messageTitel"></param>
        /// <param name="message"></param>
        private void showInformationMessage(int messageTitel, int message)
        {
            // Both indices must be 0 to 3; anything else throws IndexOutOfRangeException from the
            // static arrays.
            this.messagePanel.Visible = true;
            this.messageTitel.Text = MESSAGETITEL[messageTitel];
            this.messageLabel.Text = MESSAGE[message];
        }

        /// <summary>
        /// Changed version of showInformationMessage, adds messageTilte and message directly
        /// </summary>
        /// <param name="messageTitel"></param>
        /// <param name="message"></param>
        private void showInformationMessage(String messageTitel, String message)
        {
            // Free-text variant for messages not held in the static arrays.
            this.messagePanel.Visible = true;
            this.messageTitel.Text = messageTitel;
            this.messageLabel.Text = message;
        }

        /// <summary>
        /// Adds the currently selected item of the "viewpoint select tree view" to the "scenario view tree view"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addSelectedClicked(object sender, EventArgs e)
        {
            // Without a left-tree selection, message 0 is shown and nothing is added.
            if (viewPointSelectTreeView.SelectedNode != null)
            {
                TreeNode selectedNode = viewPointSelectTreeView.SelectedNode;
                TreeNode viewNode = scenarioViewTreeView.SelectedNode;
                // The target must be an empty monitor root; a monitor that already has a child, or
                // any non-monitor node, leads to message 3, which enforces one item per monitor.
                if (viewNode != null && viewNode.Nodes.Count == 0 && viewNode.Tag.GetType() == typeof(SmartRC_Display))
                {
                    Boolean checkedIsCameraPresetInView = isCameraPresetNodeInViewTree(selectedNode);
                    Boolean selectedIsViewpoint = isViewPointNodeViewTree(selectedNode);
                    Boolean rootNode = false;
                    // Neither a preset leaf nor a viewpoint leaf: decide whether the selection can
                    // stand for a preset, or whether a message is needed.
                    if (checkedIsCameraPresetInView == false && selectedIsViewpoint == false)
                    {
                        if (selectedNode.Parent != null)
                        {
                            // A camera node with a single child, typically only "No Movement", is
                            // swapped for that child. For a camera without presets this yields
                            // MapPresetCam(cameraGuid, Guid.Empty).
                            if (selectedNode.Nodes.Count == 1 && !selectedNode.Parent.Text.Equals("Viewpoints") && selectedNode.Tag is Guid)
                            {
                                selectedNode = selectedNode.FirstNode;
                                checkedIsCameraPresetInView = true;
                            }
                            else
                            {
                                // A group node or a camera with several presets is expanded so the
                                // user can choose, and message 1 follows below.
                                selectedNode.Expand();
                            }

                        }
                        else
                        {
                            // Roots ("All Cameras", "Viewpoints") have no parent and end in
                            // message 0.
                            rootNode = true;
                        }
                    }
                    if (checkedIsCameraPresetInView)
                    {
                        // Bin ein Preset -> Node holen welche dieses Preset beinhaltet und dieses mit den kindern hinzufügen.
                        MapPresetCam presetCam = new MapPresetCam((Guid)selectedNode.Parent.Tag, (Guid)selectedNode.Tag);
                        // The preset name is the left-tree text, e.g. "1. No Movement" for the
                        // no-movement entry.
                        presetCam.PresetName = selectedNode.Text;

                        TreeNode camNode = new TreeNode();
                        camNode.Text = selectedNode.Parent.Text;
                        camNode.Tag = presetCam;
                        camNode.ImageIndex = selectedNode.Parent.ImageIndex;
                        camNode.SelectedImageIndex = selectedNode.Parent.SelectedImageIndex;

                        TreeNode viewPresetNode = new TreeNode();
                        viewPresetNode.Text = selectedNode.Text;
                        viewPresetNode.Tag = presetCam;
                        viewPresetNode.ImageIndex = selectedNode.ImageIndex;
                        viewPresetNode.SelectedImageIndex = selectedNode.SelectedImageIndex;

                        camNode.Nodes.Add(viewPresetNode);

                        camNode.Expand();
                        viewNode.Nodes.Add(camNode);
                        viewNode.Expand();

                        // Selecting the new node fires AfterSelect, so the preview is redrawn for
                        // the added camera.
                        this.scenarioViewTreeView.SelectedNode = camNode;
                    }
                    else if (selectedIsViewpoint)
                    {
                        // Generieren..
                        TreeNode viewpointNode = new TreeNode();
                        viewpointNode.Text = selectedNode.Text;
                        // The right-tree viewpoint node shares the MapViewPoint object held in the
                        // left tree's Tag.
                        viewpointNode.Tag = selectedNode.Tag;
                        viewpointNode.ImageIndex = selectedNode.ImageIndex;
                        viewpointNode.SelectedImageIndex = selectedNode.SelectedImageIndex;
                        viewpointNode.Expand();

                        viewNode.Nodes.Add(viewpointNode);
                        viewNode.Expand();
                        this.scenarioViewTreeView.SelectedNode = viewpointNode;
                    }
                    else
                    {
                        if (!rootNode)
                        {
                            showInformationMessage(1, 1);
                        }
                        else
                        {
                            showInformationMessage(0, 0);
                        }
                    }
                }
                else
                {
                    //show error message
                    showInformationMessage(3, 3);
                }
            }
            else
            {
                showInformationMessage(0, 0);
            }
            // Runs after every add attempt, successful or not, so the dynamic-camera group and its
            // checkboxes follow the current assignments.
            checkContainsDynamicAlarmCamera();
        }

        /// <summary>
        /// Removes the currently selected item of the "scenario view tree view"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeSelectedClicked(object sender, EventArgs e)
        {
            // Without a right-tree selection, message 0 is shown.
            if (scenarioViewTreeView.SelectedNode != null)
            {
                TreeNode sNode = scenarioViewTreeView.SelectedNode;
                Boolean notRootItem = false;
                // Root monitor nodes cannot be removed; selecting one shows message 2.
                if (sNode.Parent != null)
                {
                    // A preset leaf (monitor, camera, preset) is replaced by its camera node so
                    // the whole camera entry is removed.
                    if (sNode.Nodes.Count == 0 && sNode.Parent.Parent != null)
                    {
                        sNode = sNode.Parent;
                        notRootItem = true;
                    }
                    // A camera node selected directly has one child and is removed as a whole too.
                    if (sNode.Nodes.Count == 1)
                    {
                        notRootItem = true;
                    }
                    if (notRootItem)
                    {
                        sNode.Remove();
                        this.viewPointSelectTreeView.Sort();
                    }
                    else
                    {
                        // A viewpoint leaf: when it is found in the saved viewpoint copy, the left
                        // tree's viewpoints root is also expanded; it is removed from the right
                        // tree in every branch.
                        if (getSavedNodeViewpoint(sNode) != null)
                        {
                            foreach (TreeNode rootNode in this.viewPointSelectTreeView.Nodes)
                            {
                                if (rootNode.Text.ToLower().Equals("viewpoints"))
                                {
                                    rootNode.ExpandAll();
                                    sNode.Remove();
                                    this.viewPointSelectTreeView.Sort();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            sNode.Remove();
                            this.viewPointSelectTreeView.Sort();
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
            // Re-evaluated after each removal, which may hide the dynamic-camera group and uncheck
            // its boxes.
            checkContainsDynamicAlarmCamera();
        }

        /// <summary>
        /// Hides the information message, when new item of the "new view tree view" is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _NewViewTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            // Only hides the message; left-tree selection does not change the preview.
            this.messagePanel.Visible = false;
        }

        /// <summary>
        /// Hides the information message, when new item of the "scenario view tree view" is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ScenarioTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            this.messagePanel.Visible = false;
            if (scenarioViewTreeView.SelectedNode != null)
            {
                // Redraws the preview for whichever right-tree node is now selected.
                updatePreview();
            }
        }

        private bool checkContainsDynamicAlarmCamera()
        {
            // Hidden first, so it stays visible only if the scan below finds a match.
            _GrpDynamicAlarmCamera.Visible = false;

            for (int i = 0; i < scenarioViewTreeView.Nodes.Count; i++)
            {
                // Only the first child of each monitor is examined, and only when it is a
                // viewpoint; cameras assigned directly are not checked.
                if (scenarioViewTreeView.Nodes[i].Nodes.Count != 0)
                {
                    MapViewPoint selectedViewPoint = new MapViewPoint();
                    MapPresetCam selectedCam = new MapPresetCam();
                    if (scenarioViewTreeView.Nodes[i].Nodes[0].Tag.GetType() == typeof(MapViewPoint))
                    {
                        selectedViewPoint = (MapViewPoint)scenarioViewTreeView.Nodes[i].Nodes[0].Tag;
                        // test camera types in viewpoint
                        foreach (object o in selectedViewPoint.ViewPointItems)
                        {
                            MapPresetCam itemCam = o as MapPresetCam;
                            // Only DynamicAlarmCam1 counts; viewpoints with just the related
                            // dynamic cameras leave the group hidden.
                            if (itemCam != null && itemCam.CameraGuid.Equals(SmartRCControllerConfiguration.DynamicAlarmCam1))
                            {
                                _GrpDynamicAlarmCamera.Visible = true;
                                return true;
                            }
                        }
                    }
                }
            }

            // reset checkboxes
            _ChkShowBorder.Checked = false;
            // With no match, both options are unchecked, so Apply saves ShowBorder and ShowLabel
            // as false.
            _ChkShowLabel.Checked = false;
            return false;
        }

        /// <summary>
        /// Adds stored assignments under the matching monitor nodes; it needs the monitor nodes
        /// built by the constructor and does not clear existing children.
        /// </summary>
        internal void setCurrentConfiguration(List<ScenarioViewMonitor> config)
        {
            try
            {
                foreach (ScenarioViewMonitor scenarioViewItem in config)
                {
                    MapViewPoint mapViewPoint = scenarioViewItem.ScenarioViewPoint;
                    MapPresetCam mapPresetCam = scenarioViewItem.MapPresetCamera;

                    foreach (TreeNode monitor in scenarioViewTreeView.Nodes)
                    {
                        // Monitors are matched with Equals against each node's SmartRC_Display
                        // Tag; entries whose monitor has no node are silently skipped.
                        if (scenarioViewItem.ScenarioMonitor.Equals((monitor.Tag as SmartRC_Display)))
                        {
                            // A non-empty ViewPointId means the entry is a viewpoint; otherwise
                            // the camera path below is used.
                            if (!mapViewPoint.ViewPointId.Equals(Guid.Empty))
                            {
                                TreeNode viewpointNode = new TreeNode();
                                viewpointNode.Text = mapViewPoint.ViewPointName;
                                viewpointNode.Tag = mapViewPoint;
                                viewpointNode.ImageIndex = 0;
                                viewpointNode.SelectedImageIndex = 0;
                                monitor.Nodes.Add(viewpointNode);
                            }
                            else if (mapPresetCam != null)
                            {
                                // The camera is looked up live so the node shows its current name,
                                // or "Unknown Camera" when the lookup returns null.
                                Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(mapPresetCam.CameraGuid, Kind.Camera);
                                String cameraName = "Unknown Camera";
                                if (camItem != null)
                                {
                                    cameraName = camItem.Name;
                                }

                                // The preset name is refreshed from the camera's children by
                                // ObjectId; an empty PresetGuid or a preset that is no longer
                                // found keeps the stored PresetName.
                                if (camItem != null && !mapPresetCam.PresetGuid.Equals(Guid.Empty))
                                {
                                    foreach (Item camPreset in camItem.GetChildren())
                                    {
                                        if (camPreset.FQID.ObjectId.Equals(mapPresetCam.PresetGuid))
                                        {
                                            mapPresetCam.PresetName = camPreset.Name;
                                            break;
                                        }
                                    }
                                }

                                TreeNode camNode = new TreeNode();
                                camNode.Text = cameraName;
                                // Mirrors addSelectedClicked: camera node and preset node share
                                // one MapPresetCam, so Apply and the preview treat loaded and
                                // newly added entries alike.
                                camNode.Tag = mapPresetCam;
                                camNode.ImageIndex = 3;
                                camNode.SelectedImageIndex = 3;

                                TreeNode presetNode = new TreeNode();
                                presetNode.Text = mapPresetCam.PresetName;
                                presetNode.Tag = mapPresetCam;
                                presetNode.ImageIndex = 4;
                                presetNode.SelectedImageIndex = 4;

                                camNode.Nodes.Add(presetNode);
                                camNode.Expand();
                                monitor.Nodes.Add(camNode);
                            }
                        }
                    }
                }
                // Shows the dynamic-camera group if a loaded viewpoint contains the alarm camera;
                // otherwise its checkboxes are unchecked, overriding values set earlier through
                // the properties.
                checkContainsDynamicAlarmCamera();
            }
            catch (Exception e)
            {
                // Any failure, e.g. an entry with a null ScenarioViewPoint, aborts the rest of the
                // loading and is shown as a message box.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Depth-first search of the left tree for a node whose Text contains searchFor and, when
        /// itemId is non-empty, whose Tag string equals itemId; the matching node is selected.
        /// </summary>
        private TreeNode SearchTree(TreeNode treeNode, String searchFor, Guid itemId)
        {
            if (treeNode.Text.IndexOf(searchFor) > -1)
            {
                if (itemId != Guid.Empty)
                {
                    if (treeNode.Tag.ToString().Equals(itemId.ToString()))
                    {
                        this.viewPointSelectTreeView.SelectedNode = treeNode;
                        return treeNode;
                    }
                }
                else
                {
                    this.viewPointSelectTreeView.SelectedNode = treeNode;
                    return treeNode;
                }
            }

            foreach (TreeNode tn in treeNode.Nodes)
            {
                if (SearchTree(tn, searchFor, itemId) != null)
                {
                    // A hit below returns the direct child under which it was found, while the
                    // deeper match itself is the node that got selected.
                    return tn;
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the right-tree selection to either a viewpoint or a camera assignment, sets the
        /// shared preview fields, then forces a repaint.
        /// </summary>
        private void updatePreview()
        {
            try
            {
                int created = 0;
                // Reset before each update so a previous selection's values do not leak into this
                // preview.
                useCustomViewLayout = false;

                _PanelLayoutPreview.Controls.Clear();

                TreeNode selectedNode = scenarioViewTreeView.SelectedNode;
                monViewPoint = new MapViewPoint();
                monPresetCam = null;

                // Normalise the selection: a monitor node stands for its first child, and a preset
                // leaf stands for its camera node.
                if (selectedNode != null && selectedNode.Tag.GetType() != typeof(MapViewPoint))
                {
                    if (selectedNode.Tag.GetType() == typeof(SmartRC_Display))
                    {
                        if (selectedNode.Nodes.Count > 0)
                        {
                            selectedNode = selectedNode.Nodes[0];
                        }
                    }
                    else if (selectedNode.Parent != null && selectedNode.Parent.Tag.GetType() == typeof(MapPresetCam))
                    {
                        selectedNode = selectedNode.Parent;
                    }
                }

                if (selectedNode != null && selectedNode.Tag.GetType() == typeof(MapViewPoint))
                {
                    monViewPoint = (MapViewPoint)selectedNode.Tag;
                    // Auto layouts are sized by item count, e.g. 4 items ask
                    // getAutoCalculatedLayout for a 4-cell layout.
                    created = monViewPoint.ViewPointItems.Count;
                    if (monViewPoint.CustomViewLayout == null || monViewPoint.CustomViewLayout.Id.Equals(Guid.Empty))
                    {
                        layoutRects = ViewLayoutsConfiguration.getAutoCalculatedLayout(created).Rectangles;
                    }
                    else
                    {
                        useCustomViewLayout = true;
                        layoutRects = monViewPoint.CustomViewLayout.Rectangles;
                    }
                }
                else if (selectedNode != null && selectedNode.Tag.GetType() == typeof(MapPresetCam))
                {
                    monPresetCam = (selectedNode.Tag as MapPresetCam);
                    // A camera assignment always previews a single-cell auto layout.
                    layoutRects = ViewLayoutsConfiguration.getAutoCalculatedLayout(1).Rectangles; ;
                }

            }
            catch (Exception)
            {

            }
            // Refresh triggers _PanelLayoutPreview_Paint, which draws from the fields set above.
            _PanelLayoutPreview.Refresh();
        }

        private void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            // The viewpoint branch runs for a previewed viewpoint with a non-empty id; otherwise
            // the camera branch runs when monPresetCam is set.
            if (monViewPoint.ViewPointId != Guid.Empty)
            {
                if (layoutRects != null && layoutRects.Length != 0)
                {
                    Graphics g = e.Graphics;
                    double layoutWidth = 1000.0; // as percent
                    double layoutHeight = 1000.0; //as percent
                    for (int i = 0; i < layoutRects.Length; i++)
                    {
                        // Scales 0 to 1000 units to pixels. For the 399x295 designer panel, a cell
                        // X=500, Y=0, W=500, H=500 gives width 2 so w=199, height 2 so h=147, and
                        // left 2 so lp=199.
                        double width = layoutWidth / layoutRects[i].Width;
                        int w = (int)(_PanelLayoutPreview.Width / width);
                        double height = layoutHeight / layoutRects[i].Height;
                        int h = (int)((double)_PanelLayoutPreview.Height / height);

                        double left = 1.0;
                        double lp = 0;
                        // X and Y of 0 skip the division and keep the cell at the panel edge.
                        if (layoutRects[i].X != 0)
                        {
                            left = layoutWidth / layoutRects[i].X;
                            lp = (int)(_PanelLayoutPreview.Width / left);
                        }
                        double top = 1.0;
                        double tp = 0;
                        if (layoutRects[i].Y != 0)
                        {
                            top = layoutHeight / layoutRects[i].Y;
                            tp = (int)(_PanelLayoutPreview.Height / top);
                        }
                        Point p = new Point((int)lp, (int)tp);
                        Size s = new Size(w, h);
                        Rectangle mRect = new Rectangle(p, s);
                        g.DrawRectangle(Pens.White, mRect);

                        // Cells beyond the viewpoint's item count get a red "Empty" marker.
                        if (monViewPoint.ViewPointId != Guid.Empty && i < monViewPoint.ViewPointItems.Count)
                        {
                            String name = "";
                            String customName = "";
                            String camName = "???";
                            if (monViewPoint.ViewPointItems[i].GetType() == typeof(MapPresetCam))
                            {
                                // draw map preset cam info rect
                                try
                                {
                                    name = GetCameraOrPlaceholderName((monViewPoint.ViewPointItems[i] as MapPresetCam).CameraGuid);

                                    // Splits a name like "[Lobby] Door": "]" is at 6, cutIndex 7,
                                    // customName "[Lobby]", camName Substring(8, 4) = "Door".
                                    // Without "]" cutIndex is 0, customName is empty and camName
                                    // is the whole name.
                                    int cutIndex = name.IndexOf("]") + 1;
                                    customName = name.Substring(0, cutIndex);
                                    if (cutIndex > 0)
                                    {
                                        camName = name.Substring(cutIndex + 1, name.Length - cutIndex - 1);
                                    }
                                    else
                                    {
                                        camName = name;
                                    }

                                }
                                catch (Exception)
                                {

                                }

                                name = camName;
                                // Assumes about 5 pixels per character: with w=199 a 40-character
                                // name (200 > 199) is cut to 39 characters plus "..".
                                if (customName.Length * 5 > w)
                                {
                                    customName = customName.Substring(0, w / 5);
                                    customName += "..";
                                }
                                if (name.Length * 5 > w)
                                {
                                    name = name.Substring(0, w / 5);
                                    name += "..";
                                }

                                // Playback items get a second line with the loop time divided by
                                // 1000, so 15000 shows as "Playloop 15 sec.".
                                if ((!(monViewPoint.ViewPointItems[i] as MapPresetCam).IsLiveView))
                                {
                                    name = name + "\n" + "Playloop " + ((monViewPoint.ViewPointItems[i] as MapPresetCam).PlaybackLoopTime / 1000).ToString() + " sec.";
                                }

                            }
                            else if (monViewPoint.ViewPointItems[i].GetType() == typeof(CarrousselViewItem))
                            {
                                name = "";
                                customName = "Carroussel: ";
                                CarrousselViewItem carrousselViewItem = (CarrousselViewItem)monViewPoint.ViewPointItems[i];
                                // A carrousel lists each member camera on its own line, using the
                                // same placeholder naming as single cameras.
                                foreach (CarrousselItem item in carrousselViewItem.CarrousselItems)
                                {
                                    name += GetCameraOrPlaceholderName(item.CamId) + "\n";
                                }
                            }
                            else if (monViewPoint.ViewPointItems[i].GetType() == typeof(SpecialViewItem))
                            {
                                name = "";
                                customName = "Special view... ";
                                SpecialViewItem specialViewItem = (SpecialViewItem)monViewPoint.ViewPointItems[i];
                                String label = specialViewItem.Label.LabelText;
                                String website = specialViewItem.WebSiteUrl;
                                String imagepath = specialViewItem.BackImageUrl;

                                // "<INVISIBLE LABEL>" is treated as no label, so that line is
                                // omitted; empty website or image paths are omitted too.
                                if (!label.Equals("<INVISIBLE LABEL>"))
                                {
                                    name = "\nLabel: " + label;
                                }

                                if (!website.Equals(String.Empty))
                                {
                                    name = name + "\nWebsite: " + website;
                                }

                                if (!imagepath.Equals(String.Empty))
                                {
                                    name = name + "\nImage Path: " + imagepath;
                                }
                            }

                            // The bold header sits at the cell's top left and the detail text
                            // fills the cell from 12 pixels down.
                            g.DrawString(customName, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold), Brushes.White, new PointF((float)(p.X + 2), (float)(p.Y + 1)));
                            g.DrawString(name, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new RectangleF((float)(p.X + 2), (float)(p.Y + 12), (float)w, (float)h - 13));
                        }
                        else
                        {
                            g.DrawString("Empty", new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold), Brushes.Red, new PointF((float)(p.X + 10), (float)(p.Y + 10)));
                        }
                    }
                    return;
                }
            }
            else if (monPresetCam != null)
            {
                // Camera branch: one cell from layoutRects[0], which updatePreview set to a
                // single-cell layout.
                String nameMap = "";
                String nameMapCam = "";
                String nameAlarmCam = "???";

                Graphics g = e.Graphics;
                double layoutWidth = 1000.0; // as percent
                double layoutHeight = 1000.0; //as percent
                {
                    double width = layoutWidth / layoutRects[0].Width;
                    int w = (int)(_PanelLayoutPreview.Width / width);
                    double height = layoutHeight / layoutRects[0].Height;
                    int h = (int)((double)_PanelLayoutPreview.Height / height);

                    double left = 1.0;
                    double lp = 0;
                    if (layoutRects[0].X != 0)
                    {
                        left = layoutWidth / layoutRects[0].X;
                        lp = (int)(_PanelLayoutPreview.Width / left);
                    }
                    double top = 1.0;
                    double tp = 0;
                    if (layoutRects[0].Y != 0)
                    {
                        top = layoutHeight / layoutRects[0].Y;
                        tp = (int)(_PanelLayoutPreview.Height / top);
                    }
                    Point p = new Point((int)lp, (int)tp);
                    Size s = new Size(w, h);
                    Rectangle mRect = new Rectangle(p, s);
                    g.DrawRectangle(Pens.White, mRect);

                    try
                    {
                        // Uses the platform name directly rather than GetCameraOrPlaceholderName;
                        // a failed lookup is caught and leaves "???" as the name.
                        nameMapCam = VideoOS.Platform.Configuration.Instance.GetItem(monPresetCam.CameraGuid, Kind.Camera).Name;
                        int cutIndex = nameMapCam.IndexOf("]") + 1;
                        nameMap = nameMapCam.Substring(0, cutIndex);
                        if (cutIndex > 0)
                        {
                            nameAlarmCam = nameMapCam.Substring(cutIndex + 1, nameMapCam.Length - cutIndex - 1);
                        }
                        else
                        {
                            nameAlarmCam = nameMapCam;
                        }
                    }
                    catch (Exception) { }

                    nameMapCam = nameAlarmCam;
                    // Same 5-pixels-per-character truncation as the viewpoint branch, measured
                    // against the cell width.
                    if (nameMap.Length * 5 > s.Width)
                    {
                        nameMap = nameMap.Substring(0, s.Width / 5);
                        nameMap += "..";
                    }
                    if (nameMapCam.Length * 5 > s.Width)
                    {
                        nameMapCam = nameMapCam.Substring(0, s.Width / 5);
                        nameMapCam += "..";
                    }

                    g.DrawString(nameMap, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Bold), Brushes.White, new PointF((float)(p.X + 2), (float)(p.Y + 1)));
                    g.DrawString(nameMapCam, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new RectangleF((float)(p.X + 2), (float)(p.Y + 12), (float)w, (float)h - 13));

                }
            }
        }

        /// <summary>
        /// Cameras that should be used when no camera was selected will be replaced (placeholder cams).
        /// </summary>
        /// <param name="camGuid"></param>
        /// <returns></returns>
        private String GetCameraOrPlaceholderName(Guid camGuid)
        {
            // handle empty cams
            if (camGuid == Guid.Empty)
            {
                // Maps a camera Guid to display text: Guid.Empty and the four dynamic camera ids
                // get fixed labels, other ids the platform name or "Camera not found!".
                return "Empty";
            }
            // handle special camera guids, which will get replaced with real cameras
            if (camGuid == SmartRCControllerConfiguration.DynamicAlarmCam1)
            {
                return "⚡ Alarm Source Camera";
            }
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam1)
            {
                return "⚡ Related Camera 1";
            }
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam2)
            {
                return "⚡ Related Camera 2";
            }
            if (camGuid == SmartRCControllerConfiguration.DynamicRelatedCam3)
            {
                return "⚡ Related Camera 3";
            }

            // handle normal camera
            Item camItem = VideoOS.Platform.Configuration.Instance.GetItem(camGuid, Kind.Camera);
            if (camItem != null)
            {
                return camItem.Name;
            }
            return "Camera not found!";
        }

        private void applySettings_Click(object sender, EventArgs e)
        {
            // Without a subscriber Apply does nothing and the form stays open.
            if (_NewScenarioViewHandler != null)
            {
                ScenarioView view = createCurrentScenarioView();
                if (view != null)
                {
                    _NewScenarioViewHandler(this, new NewScenarioViewEvent(view));
                    // Disposal follows the event directly, so subscribers get the ScenarioView but
                    // not a usable form afterwards.
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Creates the scenario view from the current form settings.
        /// </summary>
        /// <returns></returns>
        private ScenarioView createCurrentScenarioView()
        {
            // One ScenarioViewMonitor per monitor that has an assignment; empty monitors are left
            // out.
            List<ScenarioViewMonitor> scenarioViewMonitorList = new List<ScenarioViewMonitor>();
            for (int i = 0; i < scenarioViewTreeView.Nodes.Count; i++)
            {
                if (scenarioViewTreeView.Nodes[i].Nodes.Count != 0)
                {
                    MapViewPoint viewPointIterator = new MapViewPoint();
                    MapPresetCam presetCamIterator = new MapPresetCam();
                    // The first child decides the type: a viewpoint goes in with an empty
                    // MapPresetCam, anything else is cast to MapPresetCam and goes in with a
                    // default MapViewPoint.
                    if (scenarioViewTreeView.Nodes[i].Nodes[0].Tag.GetType() == typeof(MapViewPoint))
                    {
                        viewPointIterator = (MapViewPoint)scenarioViewTreeView.Nodes[i].Nodes[0].Tag;
                    }
                    else
                    {
                        presetCamIterator = (MapPresetCam)scenarioViewTreeView.Nodes[i].Nodes[0].Tag;
                    }
                    scenarioViewMonitorList.Add(new ScenarioViewMonitor(
                                    (scenarioViewTreeView.Nodes[i].Tag as SmartRC_Display),
                                    viewPointIterator,
                                    presetCamIterator,
                                    Guid.Empty));
                }
            }

            // Arguments are positional; the flags, label and border options come straight from the
            // controls, while the actions and presets lists are passed as held.
            ScenarioView retview = new ScenarioView(this.scenarioViewGuid,
                            _TxtScenarioName.Text,
                            true,// IsEnabled
                            Guid.Empty,
                            Guid.Empty,
                            String.Empty,
                            false,
                            this._TxtDescription.Text,
                            scenarioViewMonitorList,
                            Guid.Empty,
                            _scenarioActions,
                            _scenarioPresets,
                            _ChkShowBorder.Checked,
                             _ChkShowLabel.Checked,
                             _BtnBorderColor.BackColor,
                             (int)_NumBorderSize.Value,
                             (int)_NumFontSize.Value,
                             _BtnLabelBgColor.BackColor,
                             _BtnLblTextColor.BackColor,
                             _CmbLabelAlignement.SelectedItem.ToString()
                        );
            return retview;
        }

        private void _BtnLabelBgColor_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the current color unchanged; the same holds for the two
            // other color buttons.
            if (colorDialogLabelBackground.ShowDialog() == DialogResult.OK)
            {
                _BtnLabelBgColor.BackColor = colorDialogLabelBackground.Color;
            }
        }

        private void _BtnTextColor_Click(object sender, EventArgs e)
        {
            if (colorDialogLabelFontColor.ShowDialog() == DialogResult.OK)
            {
                _BtnLblTextColor.BackColor = colorDialogLabelFontColor.Color;
            }
        }

        private void _BtnBorderColor_Click(object sender, EventArgs e)
        {
            if (colorDialogBorder.ShowDialog() == DialogResult.OK)
            {
                _BtnBorderColor.BackColor = colorDialogBorder.Color;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components, then the base form disposes its controls; the Cancel
            // and Apply paths both end here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer code: builds the controls and wires Apply, Cancel, &gt;&gt; and &lt;&lt; plus
        /// both AfterSelect handlers; it also sets the spinner ranges (font 6 to 64, default 20;
        /// border 5 to 30, default 15) and the alignment items, and hides the dynamic-camera group.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateScenarioViewForm));
            this._LblDescription = new System.Windows.Forms.Label();
            this._TxtDescription = new System.Windows.Forms.TextBox();
            this.lblMonitorPreview = new System.Windows.Forms.Label();
            this._PanelLayoutPreview = new System.Windows.Forms.Panel();
            this._TxtScenarioName = new System.Windows.Forms.TextBox();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.messageTitel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.scenarioLabel = new System.Windows.Forms.Label();
            this.scenarioNameLabel = new System.Windows.Forms.Label();
            this.applySettings = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.removeSelected = new System.Windows.Forms.Button();
            this.addSelected = new System.Windows.Forms.Button();
            this.scenarioViewTreeView = new System.Windows.Forms.TreeView();
            this.viewPointSelectTreeView = new System.Windows.Forms.TreeView();
            this._ChkShowLabel = new System.Windows.Forms.CheckBox();
            this._ChkShowBorder = new System.Windows.Forms.CheckBox();
            this._GrpDynamicAlarmCamera = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._CmbLabelAlignement = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._BtnLblTextColor = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._BtnLabelBgColor = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this._NumFontSize = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._NumBorderSize = new System.Windows.Forms.NumericUpDown();
            this._BtnBorderColor = new System.Windows.Forms.Button();
            this.colorDialogBorder = new System.Windows.Forms.ColorDialog();
            this.colorDialogLabelBackground = new System.Windows.Forms.ColorDialog();
            this.colorDialogLabelFontColor = new System.Windows.Forms.ColorDialog();
            this.messagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this._GrpDynamicAlarmCamera.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumBorderSize)).BeginInit();
            this.SuspendLayout();
            // 
            // _LblDescription
            // 
            this._LblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._LblDescription.AutoSize = true;
            this._LblDescription.BackColor = System.Drawing.Color.Transparent;
            this._LblDescription.Location = new System.Drawing.Point(806, 377);
            this._LblDescription.Name = "_LblDescription";
            this._LblDescription.Size = new System.Drawing.Size(63, 13);
            this._LblDescription.TabIndex = 42;
            this._LblDescription.Text = "Description:";
            // 
            // _TxtDescription
            // 
            this._TxtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._TxtDescription.Location = new System.Drawing.Point(809, 397);
            this._TxtDescription.Multiline = true;
            this._TxtDescription.Name = "_TxtDescription";
            this._TxtDescription.Size = new System.Drawing.Size(394, 68);
            this._TxtDescription.TabIndex = 41;
            // 
            // lblMonitorPreview
            // 
            this.lblMonitorPreview.AutoSize = true;
            this.lblMonitorPreview.BackColor = System.Drawing.Color.Transparent;
            this.lblMonitorPreview.Location = new System.Drawing.Point(806, 34);
            this.lblMonitorPreview.Name = "lblMonitorPreview";
            this.lblMonitorPreview.Size = new System.Drawing.Size(120, 13);
            this.lblMonitorPreview.TabIndex = 40;
            this.lblMonitorPreview.Text = "Monitor Layout preview:";
            // 
            // _PanelLayoutPreview
            // 
            this._PanelLayoutPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._PanelLayoutPreview.BackColor = System.Drawing.Color.Black;
            this._PanelLayoutPreview.Location = new System.Drawing.Point(808, 54);
            this._PanelLayoutPreview.Name = "_PanelLayoutPreview";
            this._PanelLayoutPreview.Size = new System.Drawing.Size(399, 295);
            this._PanelLayoutPreview.TabIndex = 39;
            // 
            // _TxtScenarioName
            // 
            this._TxtScenarioName.Location = new System.Drawing.Point(93, 21);
            this._TxtScenarioName.Name = "_TxtScenarioName";
            this._TxtScenarioName.Size = new System.Drawing.Size(266, 20);
            this._TxtScenarioName.TabIndex = 38;
            // 
            // messagePanel
            // 
            this.messagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.messagePanel.BackColor = System.Drawing.Color.LemonChiffon;
            this.messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.messagePanel.Controls.Add(this.pictureBox3);
            this.messagePanel.Controls.Add(this.messageTitel);
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Location = new System.Drawing.Point(9, 665);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(784, 49);
            this.messagePanel.TabIndex = 36;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.BackgroundImage")));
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
            // scenarioLabel
            // 
            this.scenarioLabel.AutoSize = true;
            this.scenarioLabel.BackColor = System.Drawing.Color.Transparent;
            this.scenarioLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scenarioLabel.Location = new System.Drawing.Point(117, 11);
            this.scenarioLabel.Name = "scenarioLabel";
            this.scenarioLabel.Size = new System.Drawing.Size(0, 16);
            this.scenarioLabel.TabIndex = 35;
            // 
            // scenarioNameLabel
            // 
            this.scenarioNameLabel.AutoSize = true;
            this.scenarioNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.scenarioNameLabel.Location = new System.Drawing.Point(6, 24);
            this.scenarioNameLabel.Name = "scenarioNameLabel";
            this.scenarioNameLabel.Size = new System.Drawing.Size(81, 13);
            this.scenarioNameLabel.TabIndex = 34;
            this.scenarioNameLabel.Text = "Scenario name:";
            // 
            // applySettings
            // 
            this.applySettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applySettings.BackColor = System.Drawing.SystemColors.Control;
            this.applySettings.Location = new System.Drawing.Point(1100, 691);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(108, 23);
            this.applySettings.TabIndex = 33;
            this.applySettings.Text = "Apply";
            this.applySettings.UseVisualStyleBackColor = false;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // cancel
            // 
            this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel.BackColor = System.Drawing.SystemColors.Control;
            this.cancel.Location = new System.Drawing.Point(986, 691);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(108, 23);
            this.cancel.TabIndex = 32;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = false;
            this.cancel.Click += new System.EventHandler(this.dispose);
            // 
            // removeSelected
            // 
            this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
            this.removeSelected.Location = new System.Drawing.Point(364, 326);
            this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(75, 23);
            this.removeSelected.TabIndex = 31;
            this.removeSelected.Text = "<<";
            this.removeSelected.UseVisualStyleBackColor = false;
            this.removeSelected.Click += new System.EventHandler(this.removeSelectedClicked);
            // 
            // addSelected
            // 
            this.addSelected.BackColor = System.Drawing.SystemColors.Control;
            this.addSelected.Location = new System.Drawing.Point(364, 297);
            this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(75, 23);
            this.addSelected.TabIndex = 30;
            this.addSelected.Text = ">>";
            this.addSelected.UseVisualStyleBackColor = false;
            this.addSelected.Click += new System.EventHandler(this.addSelectedClicked);
            // 
            // scenarioViewTreeView
            // 
            this.scenarioViewTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.scenarioViewTreeView.HideSelection = false;
            this.scenarioViewTreeView.Location = new System.Drawing.Point(445, 54);
            this.scenarioViewTreeView.Name = "scenarioViewTreeView";
            this.scenarioViewTreeView.Size = new System.Drawing.Size(350, 589);
            this.scenarioViewTreeView.TabIndex = 28;
            this.scenarioViewTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._ScenarioTreeNodeSelected);
            // 
            // viewPointSelectTreeView
            // 
            this.viewPointSelectTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.viewPointSelectTreeView.HideSelection = false;
            this.viewPointSelectTreeView.Location = new System.Drawing.Point(9, 54);
            this.viewPointSelectTreeView.Name = "viewPointSelectTreeView";
            this.viewPointSelectTreeView.Size = new System.Drawing.Size(350, 589);
            this.viewPointSelectTreeView.TabIndex = 27;
            this.viewPointSelectTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._NewViewTreeNodeSelected);
            // 
            // _ChkShowLabel
            // 
            this._ChkShowLabel.AutoSize = true;
            this._ChkShowLabel.Location = new System.Drawing.Point(21, 25);
            this._ChkShowLabel.Name = "_ChkShowLabel";
            this._ChkShowLabel.Size = new System.Drawing.Size(172, 17);
            this._ChkShowLabel.TabIndex = 43;
            this._ChkShowLabel.Text = "Show Scenario Name as Label";
            this._ChkShowLabel.UseVisualStyleBackColor = true;
            // 
            // _ChkShowBorder
            // 
            this._ChkShowBorder.AutoSize = true;
            this._ChkShowBorder.Location = new System.Drawing.Point(21, 115);
            this._ChkShowBorder.Name = "_ChkShowBorder";
            this._ChkShowBorder.Size = new System.Drawing.Size(87, 17);
            this._ChkShowBorder.TabIndex = 44;
            this._ChkShowBorder.Text = "Show Border";
            this._ChkShowBorder.UseVisualStyleBackColor = true;
            // 
            // _GrpDynamicAlarmCamera
            // 
            this._GrpDynamicAlarmCamera.Controls.Add(this.label6);
            this._GrpDynamicAlarmCamera.Controls.Add(this.label5);
            this._GrpDynamicAlarmCamera.Controls.Add(this._CmbLabelAlignement);
            this._GrpDynamicAlarmCamera.Controls.Add(this.label4);
            this._GrpDynamicAlarmCamera.Controls.Add(this._BtnLblTextColor);
            this._GrpDynamicAlarmCamera.Controls.Add(this.label3);
            this._GrpDynamicAlarmCamera.Controls.Add(this._BtnLabelBgColor);
            this._GrpDynamicAlarmCamera.Controls.Add(this.label2);
            this._GrpDynamicAlarmCamera.Controls.Add(this._NumFontSize);
            this._GrpDynamicAlarmCamera.Controls.Add(this.label1);
            this._GrpDynamicAlarmCamera.Controls.Add(this._NumBorderSize);
            this._GrpDynamicAlarmCamera.Controls.Add(this._BtnBorderColor);
            this._GrpDynamicAlarmCamera.Controls.Add(this._ChkShowLabel);
            this._GrpDynamicAlarmCamera.Controls.Add(this._ChkShowBorder);
            this._GrpDynamicAlarmCamera.Location = new System.Drawing.Point(808, 471);
            this._GrpDynamicAlarmCamera.Name = "_GrpDynamicAlarmCamera";
            this._GrpDynamicAlarmCamera.Size = new System.Drawing.Size(395, 172);
            this._GrpDynamicAlarmCamera.TabIndex = 45;
            this._GrpDynamicAlarmCamera.TabStop = false;
            this._GrpDynamicAlarmCamera.Text = "Dynamic Alarm / Rule Camera detected:";
            this._GrpDynamicAlarmCamera.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(256, 141);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 13);
            this.label6.TabIndex = 56;
            this.label6.Text = "Border Color:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(30, 79);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(91, 13);
            this.label5.TabIndex = 55;
            this.label5.Text = "Label Alignement:";
            // 
            // _CmbLabelAlignement
            // 
            this._CmbLabelAlignement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbLabelAlignement.FormattingEnabled = true;
            this._CmbLabelAlignement.Items.AddRange(new object[] {
            "top_left",
            "top_center",
            "top_right",
            "bottom_left",
            "bottom_center",
            "bottom_right"});
            this._CmbLabelAlignement.Location = new System.Drawing.Point(126, 79);
            this._CmbLabelAlignement.Name = "_CmbLabelAlignement";
            this._CmbLabelAlignement.Size = new System.Drawing.Size(93, 21);
            this._CmbLabelAlignement.TabIndex = 54;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(266, 79);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 53;
            this.label4.Text = "Text Color:";
            // 
            // _BtnLblTextColor
            // 
            this._BtnLblTextColor.BackColor = System.Drawing.Color.Black;
            this._BtnLblTextColor.Location = new System.Drawing.Point(330, 74);
            this._BtnLblTextColor.Name = "_BtnLblTextColor";
            this._BtnLblTextColor.Size = new System.Drawing.Size(48, 23);
            this._BtnLblTextColor.TabIndex = 52;
            this._BtnLblTextColor.UseVisualStyleBackColor = false;
            this._BtnLblTextColor.Click += new System.EventHandler(this._BtnTextColor_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(229, 50);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 51;
            this.label3.Text = "Background Color:";
            // 
            // _BtnLabelBgColor
            // 
            this._BtnLabelBgColor.BackColor = System.Drawing.Color.LightGray;
            this._BtnLabelBgColor.Location = new System.Drawing.Point(330, 45);
            this._BtnLabelBgColor.Name = "_BtnLabelBgColor";
            this._BtnLabelBgColor.Size = new System.Drawing.Size(48, 23);
            this._BtnLabelBgColor.TabIndex = 50;
            this._BtnLabelBgColor.UseVisualStyleBackColor = false;
            this._BtnLabelBgColor.Click += new System.EventHandler(this._BtnLabelBgColor_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(67, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 49;
            this.label2.Text = "Font Size:";
            // 
            // _NumFontSize
            // 
            this._NumFontSize.Location = new System.Drawing.Point(152, 48);
            this._NumFontSize.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._NumFontSize.Minimum = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this._NumFontSize.Name = "_NumFontSize";
            this._NumFontSize.Size = new System.Drawing.Size(67, 20);
            this._NumFontSize.TabIndex = 48;
            this._NumFontSize.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this._NumFontSize.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(88, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(30, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "Size:";
            // 
            // _NumBorderSize
            // 
            this._NumBorderSize.Location = new System.Drawing.Point(152, 139);
            this._NumBorderSize.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this._NumBorderSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._NumBorderSize.Name = "_NumBorderSize";
            this._NumBorderSize.Size = new System.Drawing.Size(67, 20);
            this._NumBorderSize.TabIndex = 46;
            this._NumBorderSize.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
            this._NumBorderSize.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // _BtnBorderColor
            // 
            this._BtnBorderColor.BackColor = System.Drawing.Color.Red;
            this._BtnBorderColor.Location = new System.Drawing.Point(330, 136);
            this._BtnBorderColor.Name = "_BtnBorderColor";
            this._BtnBorderColor.Size = new System.Drawing.Size(48, 23);
            this._BtnBorderColor.TabIndex = 45;
            this._BtnBorderColor.UseVisualStyleBackColor = false;
            this._BtnBorderColor.Click += new System.EventHandler(this._BtnBorderColor_Click);
            // 
            // colorDialogBorder
            // 
            this.colorDialogBorder.AnyColor = true;
            this.colorDialogBorder.Color = System.Drawing.Color.Red;
            // 
            // colorDialogLabelBackground
            // 
            this.colorDialogLabelBackground.AnyColor = true;
            this.colorDialogLabelBackground.Color = System.Drawing.Color.LightGray;
            // 
            // colorDialogLabelFontColor
            // 
            this.colorDialogLabelFontColor.AnyColor = true;
            // 
            // CreateScenarioViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1219, 728);
            this.Controls.Add(this._GrpDynamicAlarmCamera);
            this.Controls.Add(this._LblDescription);
            this.Controls.Add(this._TxtDescription);
            this.Controls.Add(this.lblMonitorPreview);
            this.Controls.Add(this._PanelLayoutPreview);
            this.Controls.Add(this._TxtScenarioName);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.scenarioLabel);
            this.Controls.Add(this.scenarioNameLabel);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.removeSelected);
            this.Controls.Add(this.addSelected);
            this.Controls.Add(this.scenarioViewTreeView);
            this.Controls.Add(this.viewPointSelectTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(648, 460);
            this.Name = "CreateScenarioViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Scenario View";
            this.TopMost = true;
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this._GrpDynamicAlarmCamera.ResumeLayout(false);
            this._GrpDynamicAlarmCamera.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._NumFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumBorderSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
