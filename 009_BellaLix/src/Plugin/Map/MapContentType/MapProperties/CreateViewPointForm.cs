/*
 * Edits one map viewpoint: an ordered list of screen items (camera with preset and live or
 * playback mode, carrousel, special label/web/image view, or the string "Empty" from a base view)
 * plus monitor layouts, map position, icon size and icon paths. The arrow buttons, carrousel and
 * special-view dialogs, preset menu, screen-index combo and base-view picker all edit the shared
 * viewPointItems list. After each edit the right tree and the layout preview are rebuilt from that
 * list, so list position is screen position. Layout choices live in monitorLayoutHash by
 * DisplayType. Apply builds a MapViewPoint, raises _NewViewPointHandler and disposes the form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapContentType;

using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using static BellaLix.Plugin.Map.MapContentType.MapItems.Display.Monitor;

using VideoOS.Platform;
using VideoOS.Platform.UI;
using VideoOS.Platform.Client;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.MapHandler;
using SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts;
using BellaLix.Plugin.Map.MapContentType.MapItems.ViewItems;
using BellaLix.MIPPlugin.SmartControlRoom.Client;

namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    /// <summary>
    /// Dialog that holds one viewpoint under edit. A caller constructs it with the map and the
    /// viewpoint, subscribes to _NewViewPointHandler and shows it. Nothing is handed back except
    /// through that event, which fires only from Apply and only after the seconds field parses as a
    /// whole number.
    /// </summary>
    public class CreateViewPointForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raised once from applySettings_Click with the built viewpoint and the camera tree root's
        /// Tag parsed as a Guid. With no subscriber, Apply does nothing and the form stays open.
        /// </summary>
        public event NewViewPointHandler _NewViewPointHandler;
        /// <summary>
        /// Label text given to every new SpecialViewItem before the special-view dialog opens, so
        /// the item starts with this placeholder instead of an empty label.
        /// </summary>
        public static String INVISIBLE_LABEL = "<INVISIBLE LABEL>";

        private TreeNode savedMapNode = null;

        /// <summary>
        /// These images are static and reassigned by every constructor call, so all instances of
        /// the form share whatever the most recently created one loaded.
        /// </summary>
        public static System.Drawing.Image TreeImageCamera;
        public static System.Drawing.Image TreeImageCameraPlayLoop;
        public static System.Drawing.Image TreeImageCameraPlayLive;
        public static System.Drawing.Image TreeImageMap;
        public static System.Drawing.Image TreeImagePreset;
        public static System.Drawing.Image TreeImageEye;
        public static System.Drawing.Image TreeImageServer;
        /// <summary>
        /// Shared by both trees. Node ImageIndex values refer to positions in this list, so the
        /// order of the Add calls in the constructor is fixed.
        /// </summary>
        public static ImageList _TreeImageList;

        /// <summary>
        /// Parallel arrays filled by updateCulture and read by showInformationMessage(int, int).
        /// Index 0 is "no camera or preset selected", 1 is "camera has several presets" and 2 is
        /// "root selected".
        /// </summary>
        public static String[] MESSAGETITEL;
        public static String[] MESSAGE;

        /// <summary>
        /// A fresh id for a new viewpoint. The constructor replaces it with the existing id when
        /// editing, and Apply passes it as the MapViewPoint id.
        /// </summary>
        Guid viewPointId = Guid.NewGuid();
        /// <summary>
        /// Default map position. It is kept for a new viewpoint only when the constructor receives
        /// a negative coordinate; otherwise setViewpointPosition overwrites it.
        /// </summary>
        float posX = 0.15F;
        float posY = 0.025F;
        /// <summary>
        /// Default icon size. Both constructor branches call setViewpointSize, so this value is
        /// always replaced before use.
        /// </summary>
        System.Drawing.Size size = new System.Drawing.Size(50, 50);
        /// <summary>
        /// Icon paths start at the MapObjectItem defaults and are copied from the viewpoint when an
        /// existing one is edited.
        /// </summary>
        private string imageActive = MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE;
        private string imageInactive = MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE;

        /// <summary>
        /// Parallel to the entries of _CmbMonitorLayout while the local-system monitor type is
        /// chosen. Index 0 holds null for the auto entry, so a combo SelectedIndex indexes this
        /// list directly.
        /// </summary>
        List<CustomViewLayout> _ListMilestoneViewLayouts;
        /// <summary>
        /// Image index i belongs to layout i of the list above. ImageComboBoxItem refers to its
        /// icon by this index.
        /// </summary>
        ImageList _ImageListMilestoneViewLayouts;
        /// <summary>
        /// Same scheme for the Smart_X_Display type: null at index 0 for auto, then the layouts
        /// from file, in the same order as the combo entries.
        /// </summary>
        List<CustomLayout> _ListDradavikMonitorCustomLayouts;

        /// <summary>
        /// Keys are DisplayType.Primary and DisplayType.Secondary, which always hold the same
        /// CustomViewLayout, and DisplayType.Smart_X_Display, which holds a CustomLayout. A missing
        /// key reads back as null through the Hashtable indexer, which later code treats as the
        /// automatic layout.
        /// </summary>
        Hashtable monitorLayoutHash = new Hashtable();

        /// <summary>
        /// Supplies the cameras for the map-only tree and the MapIndex stored on the camera tree
        /// root, which Apply parses as a Guid.
        /// </summary>
        MapItem tempMap;
        /// <summary>
        /// Non-empty when the viewpoint was built from a base view. It controls _BtnSelectView
        /// visibility and the warning shown on tree selection, and it is passed into the resulting
        /// MapViewPoint.
        /// </summary>
        Guid viewId = System.Guid.Empty;
        /// <summary>
        /// The single source of truth for the viewpoint's contents. The trees, the screen-index
        /// combo and the preview cells are all rebuilt from it by position.
        /// </summary>
        List<object> viewPointItems;
        /// <summary>
        /// Set by updatePreviewDraw and read by the Paint handler. Null or empty means nothing is
        /// drawn.
        /// </summary>
        Rectangle[] layoutRects;
        /// <summary>
        /// True only when a non-auto Smart_X_Display layout is chosen. It switches the preview's
        /// reference space from 1000x1000 to 1600x900.
        /// </summary>
        bool useMivaTorCustomLayout = false;

        CreateSpecialViewItemForm createSpecialViewItemForm;
        CreateCarrousselForm carousselForm;
        /// <summary>
        /// -1 means the next carrousel returned by the editor is appended. Any other value is the
        /// list position of the carrousel being edited, which the handler replaces.
        /// </summary>
        int currentModifiedCarrousselIndex = -1;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView cameraSelectionTreeView;
        private System.Windows.Forms.TreeView viewPointTreeView;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Button addSelected;
        private System.Windows.Forms.Button removeSelected;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button applySettings;
        private System.Windows.Forms.Label selectedMapLabel;
        private System.Windows.Forms.Label mapLabel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Label messageTitel;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.ComboBox _CmbMonitorTypes;
        private System.Windows.Forms.Panel _PanelLayoutPreview;
        private System.Windows.Forms.ComboBox _CmbScreenIndex;
        private System.Windows.Forms.Label _LblScreenIndex;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private ImageComboBox _CmbMonitorLayout;
        private System.Windows.Forms.Label _LblLocalSystemMonitor;
        private System.Windows.Forms.Label _LblMatrixMonitor;
        private System.Windows.Forms.Label _LblMivaTorMonitor;
        private System.Windows.Forms.Label _LblLocalSystemMonitorValue;
        private System.Windows.Forms.Label _LblMatrixMonitorValue;
        private System.Windows.Forms.Label _LblMivaTorMonitorValue;
        private System.Windows.Forms.CheckBox chkShowAll;
        private System.Windows.Forms.Button _BtnCarroussel;
        private System.Windows.Forms.Button _btnEmptyLabelViewItem;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _TxtSecondsToShow;
        private System.Windows.Forms.ContextMenuStrip _cMnuPresetSelection;
        private System.Windows.Forms.Button _BtnSelectView;
        private System.Windows.Forms.CheckBox _ChkLiveVideo;
        private System.Windows.Forms.NumericUpDown _NumPlaybackLoopTime;
        private System.Windows.Forms.Label _LblPlayLoopSec;
        private System.Windows.Forms.Label _LblPlayLoop;

        #region Konstructor
        /// <summary>
        /// Fills the form from viewPoint. An empty ViewPointId means a new viewpoint, which takes
        /// positionX/positionY (when both are non-negative) and viewPointSize. The call order below
        /// matters because several setters raise control events that expect the trees to exist.
        /// </summary>
        public CreateViewPointForm(MapItem tempMap, MapViewPoint viewPoint, float positionX, float positionY, System.Drawing.Size viewPointSize)
        {
            this.tempMap = tempMap;

            // The list is copied so that adding, removing or reordering does not touch the
            // caller's list before Apply. The item objects themselves are shared, though, so
            // in-place edits such as preset names or live flags reach the caller's objects.
            this.viewPointItems = new List<object>();
            if (viewPoint.ViewPointItem != null)
            {
                viewPointItems.AddRange(viewPoint.ViewPointItem.ToArray());
            }

            viewId = viewPoint.ViewId;

            // Stored viewpoints use the preset name "FIX" for "no PTZ move". It is shown here as
            // "1. No Movement", matching the entry text in the camera tree, and
            // createCurrentViewPoint converts it back before Apply.
            foreach (object item in viewPointItems)
            {
                if (item.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam mapPresetCam = item as MapPresetCam;
                    if (mapPresetCam.PresetName.Equals("FIX"))
                    {
                        mapPresetCam.PresetName = "1. No Movement";
                    }
                }
            }
            // Images come from embedded resources named after the executing assembly. If a name
            // does not match, GetManifestResourceStream returns null and Image.FromStream throws,
            // aborting the constructor.
            System.Reflection.Assembly _assembly;
            System.IO.Stream _resourceStream;
            string _basename;
            _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            _basename = _assembly.GetName().Name;

            _resourceStream = _assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Camera 16 n p.png");
            TreeImageCamera = Image.FromStream(_resourceStream);
            _resourceStream = _assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.preset.png");
            TreeImagePreset = Image.FromStream(_resourceStream);
            _resourceStream = _assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.layer.png");
            TreeImageMap = Image.FromStream(_resourceStream);
            _resourceStream = _assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.eye_16.png");
            TreeImageEye = Image.FromStream(_resourceStream);
            _resourceStream = _assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Server 16 n p.png");
            TreeImageServer = Image.FromStream(_resourceStream);
            TreeImageCameraPlayLoop = Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Camera 16 play.png"));
            TreeImageCameraPlayLive = Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Camera 16 live.png"));

            // Resulting ImageIndex values: 0 map, 1 camera, 2 preset, 3 eye (viewpoint root), 4
            // server (all-cameras root), 5 carrousel, 6 special view, 7 image, 8 web, 9 live
            // camera, 10 playback-loop camera.
            _TreeImageList = new ImageList();
            _TreeImageList.Images.Add(TreeImageMap);
            _TreeImageList.Images.Add(TreeImageCamera);
            _TreeImageList.Images.Add(TreeImagePreset);
            _TreeImageList.Images.Add(TreeImageEye);
            _TreeImageList.Images.Add(TreeImageServer);
            _TreeImageList.Images.Add(Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Carousel.gif")));
            _TreeImageList.Images.Add(Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.specialview.png")));
            _TreeImageList.Images.Add(Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.image.png")));
            _TreeImageList.Images.Add(Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.web.png")));
            _TreeImageList.Images.Add(TreeImageCameraPlayLive);
            _TreeImageList.Images.Add(TreeImageCameraPlayLoop);

            // Creates all controls. Everything after this line touches controls, so it cannot move
            // earlier.
            InitializeComponent();
            _BtnCarroussel.Image = Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.Carousel.gif"));
            _BtnCarroussel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            _btnEmptyLabelViewItem.Image = Image.FromStream(_assembly.GetManifestResourceStream(_basename + ".resources.MapContentType.specialview.png"));
            _btnEmptyLabelViewItem.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;

            // Overwrites the designer texts with localized resources and fills the message arrays
            // used by showInformationMessage.
            updateCulture();
            updateFormTheme();

            // The preview is painted by hand from layoutRects. This handler is attached here and
            // not in InitializeComponent.
            _PanelLayoutPreview.Paint += new PaintEventHandler(_PanelLayoutPreview_Paint);
            // Selecting monitor type 0 raises the combo events, which rebuild the layout list and
            // try to draw a preview. That happens before the viewpoint tree has a root, so the
            // preview becomes meaningful only when updateViewPointTree calls updatePreviewDraw
            // again below.
            initMonitorTypeCombo();

            cameraSelectionTreeView.ImageList = _TreeImageList;
            viewPointTreeView.ImageList = _TreeImageList;
            messagePanel.Visible = false;
            // Must run before setViewpointName: setting the name box raises TextChanged, and
            // _NameTextChanged writes into viewPointTreeView.Nodes[0].
            initEmptyViewpointTree();

            // Comparing the string forms gives the same result as Guid equality. Any non-empty id
            // is treated as an existing viewpoint whose stored settings are loaded.
            if (!(viewPoint.ViewPointId.ToString()).Equals(Guid.Empty.ToString()))
            {
                setViewpointName(viewPoint.ViewPointName);
                setViewpointId(viewPoint.ViewPointId);
                // Each layout setter rebuilds the layout combo so the stored layout appears
                // preselected. A null layout leaves the automatic entry.
                setSystemMonitorViewLayout(viewPoint.SystemMonitorLayout);
                setMivaTorMonitorViewLayout(viewPoint.JohnLayMonitorLayout);
                setViewpointPosition(viewPoint.PositionX, viewPoint.PositionY);
                setViewpointSize(viewPoint.MapObjectItemSize);
                imageActive = viewPoint.IconImagePath_active;
                imageInactive = viewPoint.IconImagePath_inactive;
            }
            else
            {
                // A negative coordinate from the caller keeps the default posX/posY.
                if (positionX >= 0 && positionY >= 0)
                {
                    setViewpointPosition(positionX, positionY);
                }
                setViewpointSize(viewPointSize);
            }
            // The viewpoint tree is built first. When the map-only camera view is active, the
            // camera tree build then calls cleanUpCameraSelectionTreeView, which compares against
            // viewPointItems.
            updateViewPointTree();
            updateCameraSelectionTreeView();
            // The stored seconds are only displayed here. They are parsed again on Apply, where
            // non-numeric text blocks the event.
            _TxtSecondsToShow.Text = viewPoint.SecondsToShow.ToString();
            // The base-view picker button is shown only for viewpoints already linked to a view.
            if (!viewId.Equals(Guid.Empty))
            {
                _BtnSelectView.Visible = true;
            }
            else
            {
                _BtnSelectView.Visible = false;
            }
        }
        #endregion Konstructor

        #region private Methods
        /// <summary>
        /// Must run after InitializeComponent. It replaces the designer's default texts with the
        /// localized resource strings.
        /// </summary>
        private void updateCulture()
        {
            MESSAGETITEL = new String[] { MapContentControlResources.TitViewpointNoCamOrPresSelected, MapContentControlResources.TitViewpointMorePresets, MapContentControlResources.TitViewpointRootSelected };
            MESSAGE = new String[] { MapContentControlResources.TitViewpointNoCamOrPresSelected, MapContentControlResources.ViewpointMorePresets, MapContentControlResources.ViewpointRootSelected };
            selectedMapLabel.Text = MapContentControlResources.ViewpointFormSelectedMap;
            this.Text = MapContentControlResources.ViewpointFormTitel;
            nameLabel.Text = MapContentControlResources.ViewpointFormVPName;
            applySettings.Text = MapContentControlResources.gApply;
            cancelButton.Text = MapContentControlResources.gCancel;
            chkShowAll.Text = MapContentControlResources.ViewpointShowAllInTree;
            _LblMivaTorMonitorValue.Text = MapContentControlResources.ViewpointLayoutAutoCalc;
            _LblMatrixMonitorValue.Text = MapContentControlResources.ViewpointLayoutAsConfigured;
            _LblLocalSystemMonitorValue.Text = MapContentControlResources.ViewpointLayoutAutoCalc;
            label2.Text = MapContentControlResources.ViewpointMonitorType;
            _LblScreenIndex.Text = MapContentControlResources.ViewpointMonitorScreenIndex;
            label1.Text = MapContentControlResources.ViewpointMonitorLayoutPreview;
            label3.Text = MapContentControlResources.ViewpointLayout;
            _LblLocalSystemMonitor.Text = MapContentControlResources.MonitorTypeSystem;
            _LblMatrixMonitor.Text = MapContentControlResources.MonitorTypeMatrix;
            _LblMivaTorMonitor.Text = MapContentControlResources.MonitorTypeXDisplay;
        }

        /// <summary>
        /// Form colors follow the client theme.
        /// </summary>
        private void updateFormTheme()
        {
            this.BackColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.BackgroundColor;
            this.ForeColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.TextColor;
            // These buttons and the message panel keep light backgrounds (SystemColors.Control and
            // LemonChiffon in the designer), so their text is pinned to black instead of the theme
            // text color.
            _BtnCarroussel.ForeColor = System.Drawing.Color.Black;
            _btnEmptyLabelViewItem.ForeColor = System.Drawing.Color.Black;
            addSelected.ForeColor = System.Drawing.Color.Black;
            removeSelected.ForeColor = System.Drawing.Color.Black;
            applySettings.ForeColor = System.Drawing.Color.Black;
            cancelButton.ForeColor = System.Drawing.Color.Black;
            messagePanel.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Rebuilds the left tree with one root. In map mode the root holds the map's cameras; in
        /// all-cameras mode (chkShowAll checked, the designer default) it holds every camera from
        /// GetCameraList. Each camera node's Tag is its ObjectId Guid. Each camera node always gets
        /// a first child "1. No Movement" tagged "FIX", plus one child per PTZ preset tagged with
        /// the preset name, so every leaf is a preset choice.
        /// </summary>
        private void updateCameraSelectionTreeView()
        {
            TreeView tree = this.cameraSelectionTreeView;
            tree.Scrollable = true;
            tree.BeginUpdate();
            tree.Nodes.Clear();
            // The root's Tag is tempMap.MapIndex. applySettings_Click later turns its text into a
            // Guid for the event.
            TreeNode server = new TreeNode();
            server.Tag = tempMap.MapIndex;
            if (!chkShowAll.Checked)
            {
                server.Text = tempMap.MapName;
                server.ImageIndex = 0;
                server.SelectedImageIndex = 0;

                // Map cameras that Configuration cannot resolve are skipped, so the tree can hold
                // fewer cameras than tempMap.MapCameras.
                foreach (MapCamera mapCamera in tempMap.MapCameras)
                {
                    VideoOS.Platform.Item camera = Configuration.Instance.GetItem(mapCamera.CameraId, VideoOS.Platform.Kind.Camera);
                    if (camera != null)
                    {
                        TreeNode treeCamera = new TreeNode();
                        treeCamera.Text = camera.Name;

                        treeCamera.Tag = camera.FQID.ObjectId;
                        treeCamera.ImageIndex = 1;
                        treeCamera.SelectedImageIndex = 1;
                        server.Nodes.Add(treeCamera);

                        // Cameras without presets still get the single "no movement" child, which
                        // lets addCameraNodeToViewPoint treat a one-child camera as a direct pick.
                        List<VideoOS.Platform.Item> listPTZPreset = ControllerManagerExtension.Instance.GetPTZPresetListOf(camera);
                        if (listPTZPreset.Count > 0)
                        {
                            TreeNode treePreset = new TreeNode();
                            treePreset.Text = "1. No Movement";
                            treePreset.Tag = "FIX";
                            treePreset.ImageIndex = 2;
                            treePreset.SelectedImageIndex = 2;
                            treeCamera.Nodes.Add(treePreset);
                            foreach (VideoOS.Platform.Item preset in listPTZPreset)
                            {
                                TreeNode treePresetItem = new TreeNode();
                                treePresetItem.Text = preset.Name;
                                treePresetItem.Tag = preset.Name;
                                treePresetItem.ImageIndex = 2;
                                treePresetItem.SelectedImageIndex = 2;
                                treeCamera.Nodes.Add(treePresetItem);
                            }
                        }
                        else
                        {
                            TreeNode treePreset = new TreeNode();
                            treePreset.Text = "1. No Movement";
                            treePreset.Tag = "FIX";
                            treePreset.ImageIndex = 2;
                            treePreset.SelectedImageIndex = 2;
                            treeCamera.Nodes.Add(treePreset);
                        }
                    }
                }
            }
            else
            {
                // The root text and the server icon (index 4) distinguish this mode from the map
                // root (icon 0).
                server.Text = "All Cameras";
                server.ImageIndex = 4;
                server.SelectedImageIndex = 4;

                List<TaggedItemOwn> itemList = ControllerManagerExtension.Instance.GetCameraList();
                foreach (TaggedItemOwn currentItem in itemList)
                {
                    TreeNode treeCamera = new TreeNode();
                    treeCamera.Text = currentItem.Text;
                    treeCamera.Tag = currentItem.Value.FQID.ObjectId;
                    treeCamera.ImageIndex = 1;
                    treeCamera.SelectedImageIndex = 1;
                    server.Nodes.Add(treeCamera);

                    List<VideoOS.Platform.Item> listPTZPreset = ControllerManagerExtension.Instance.GetPTZPresetListOf(currentItem.Value);
                    if (listPTZPreset.Count > 0)
                    {
                        TreeNode treePreset = new TreeNode();
                        treePreset.Text = "1. No Movement";
                        treePreset.Tag = "FIX";
                        treePreset.ImageIndex = 2;
                        treePreset.SelectedImageIndex = 2;
                        treeCamera.Nodes.Add(treePreset);
                        foreach (VideoOS.Platform.Item preset in listPTZPreset)
                        {
                            TreeNode treePresetItem = new TreeNode();
                            treePresetItem.Text = preset.Name;
                            treePresetItem.Tag = preset.Name;
                            treePresetItem.ImageIndex = 2;
                            treePresetItem.SelectedImageIndex = 2;
                            treeCamera.Nodes.Add(treePresetItem);
                        }
                    }
                    else
                    {
                        TreeNode treePreset = new TreeNode();
                        treePreset.Text = "1. No Movement";
                        treePreset.Tag = "FIX";
                        treePreset.ImageIndex = 2;
                        treePreset.SelectedImageIndex = 2;
                        treeCamera.Nodes.Add(treePreset);
                    }
                }
            }

            // The root is expanded so the camera nodes are visible without a click.
            tree.Nodes.Add(server);
            server.Expand();
            // Sorting is by node text at every level, which reorders cameras and presets. The "1."
            // prefix sorts the no-movement entry ahead of preset names that start with a letter.
            tree.Sort();
            tree.EndUpdate();
            // In map mode, cameras already used by the viewpoint are removed from the offer. In
            // all-cameras mode every camera stays.
            if (!chkShowAll.Checked)
            {
                cleanUpCameraSelectionTreeView();
            }
        }

        /// <summary>
        /// Creates the viewpoint root "Viewpoint" with the eye icon. The other methods address it
        /// as Nodes[0] and treat its direct children as the screen items, so this must run before
        /// anything reads the viewpoint tree.
        /// </summary>
        private void initEmptyViewpointTree()
        {
            TreeView tree = this.viewPointTreeView;
            tree.Scrollable = true;
            tree.BeginUpdate();

            tree.Nodes.Clear();

            TreeNode viewPoint = new TreeNode();
            viewPoint.Text = "Viewpoint";
            viewPoint.Tag = Guid.NewGuid();
            viewPoint.ImageIndex = 3;
            viewPoint.SelectedImageIndex = 3;
            tree.Nodes.Add(viewPoint);

            tree.EndUpdate();
        }
        /// <summary>
        /// Keeps the root text equal to the name box. createCurrentViewPoint reads the name from
        /// this node, not from the text box.
        /// </summary>
        private void updateViewpointName(String name)
        {
            viewPointTreeView.Nodes[0].Text = name;
        }
        /// <summary>
        /// Replaces the root's children with one node per MapPresetCam, CarrousselViewItem or
        /// SpecialViewItem in list order, then redraws the preview. Other entries, such as the
        /// "Empty" strings from getMapviewPointFromView, get no node. Each item node and its child
        /// nodes all carry the item object as Tag, so handlers can act on the item whichever level
        /// is selected.
        /// </summary>
        private void updateViewPointTree()
        {
            TreeView tree = this.viewPointTreeView;
            tree.Scrollable = true;
            tree.BeginUpdate();

            tree.Nodes[0].Nodes.Clear();

            // The exact-type checks mean subclasses of these item types would not be shown.
            foreach (object selectedItem in viewPointItems)
            {
                if (selectedItem.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam presetCam = selectedItem as MapPresetCam;

                    TreeNode viewPointItemNode = new TreeNode();
                    // The camera name comes from Configuration and is empty if the camera cannot
                    // be resolved. The icon is 9 for live and 10 for a playback loop, and the
                    // single child shows the preset name.
                    viewPointItemNode.Text = getNameOfCamera(presetCam.CameraGuid);
                    viewPointItemNode.Tag = presetCam;
                    if (presetCam.IsLiveView)
                    {
                        viewPointItemNode.ImageIndex = 9;
                        viewPointItemNode.SelectedImageIndex = 9;
                    }
                    else
                    {
                        viewPointItemNode.ImageIndex = 10;
                        viewPointItemNode.SelectedImageIndex = 10;
                    }
                    TreeNode viewPointItemNodeChild = new TreeNode();
                    viewPointItemNodeChild.Text = presetCam.PresetName;
                    viewPointItemNodeChild.Tag = presetCam;
                    viewPointItemNodeChild.ImageIndex = 2;
                    viewPointItemNodeChild.SelectedImageIndex = 2;
                    viewPointItemNode.Nodes.Add(viewPointItemNodeChild);

                    tree.Nodes[0].Nodes.Add(viewPointItemNode);
                }
                else if (selectedItem.GetType() == typeof(CarrousselViewItem))
                {
                    // A carrousel node has one child per camera step. Its children are leaves,
                    // which matters when checkedIsPreset is used on them in removeSelectedClicked.
                    CarrousselViewItem carrousselViewItem = selectedItem as CarrousselViewItem;

                    TreeNode viewPointItemNode = new TreeNode();
                    viewPointItemNode.Text = "Carroussel";
                    viewPointItemNode.Tag = carrousselViewItem;
                    viewPointItemNode.ImageIndex = 5;
                    viewPointItemNode.SelectedImageIndex = 5;

                    foreach (CarrousselItem carrousselItem in carrousselViewItem.CarrousselItems)
                    {
                        TreeNode viewPointItemNodeChild = new TreeNode();
                        // Child text is the camera name and the show time in whole seconds by
                        // integer division, e.g. 12500 ms gives "Lobby / 12".
                        viewPointItemNodeChild.Text = getNameOfCamera(carrousselItem.CamId) + " / " + (carrousselItem.TimeMsSeconds / 1000).ToString();
                        viewPointItemNodeChild.Tag = carrousselViewItem;
                        viewPointItemNodeChild.ImageIndex = 1;
                        viewPointItemNodeChild.SelectedImageIndex = 1;
                        viewPointItemNode.Nodes.Add(viewPointItemNodeChild);
                    }

                    tree.Nodes[0].Nodes.Add(viewPointItemNode);
                }
                else if (selectedItem.GetType() == typeof(SpecialViewItem))
                {
                    // A special view gets the label as node text and two children holding the
                    // background image URL and the website URL, either of which may be an empty
                    // string.
                    SpecialViewItem specialViewItem = selectedItem as SpecialViewItem;

                    TreeNode labelNode = new TreeNode();
                    labelNode.Text = specialViewItem.Label.LabelText;
                    labelNode.Tag = specialViewItem;
                    labelNode.ImageIndex = 6;
                    labelNode.SelectedImageIndex = 6;

                    TreeNode backImageNode = new TreeNode();
                    backImageNode.Text = specialViewItem.BackImageUrl;
                    backImageNode.Tag = specialViewItem;
                    backImageNode.ImageIndex = 7;
                    backImageNode.SelectedImageIndex = 7;
                    labelNode.Nodes.Add(backImageNode);

                    TreeNode webSiteNode = new TreeNode();
                    webSiteNode.Text = specialViewItem.WebSiteUrl;
                    webSiteNode.Tag = specialViewItem;
                    webSiteNode.ImageIndex = 8;
                    webSiteNode.SelectedImageIndex = 8;
                    labelNode.Nodes.Add(webSiteNode);

                    tree.Nodes[0].Nodes.Add(labelNode);
                }

            }
            tree.Nodes[0].Expand();
            tree.EndUpdate();
            // Redrawn here so the preview cell count follows the number of items after every
            // rebuild.
            updatePreviewDraw();
        }
        /// <summary>
        /// Used in map mode to drop camera nodes whose Guid is already used by a MapPresetCam in
        /// the viewpoint, so a camera is not offered twice. Carrousel and special items are not
        /// considered. Any exception, for example a Tag that is not a Guid, is swallowed and leaves
        /// the tree as built.
        /// </summary>
        private void cleanUpCameraSelectionTreeView()
        {

            // The camera tree has exactly one root, so the loop below visits only Nodes[0].
            int cameras = 1;
            List<TreeNode> _RemoveNodes = new List<TreeNode>();
            try
            {

                foreach (object listItem in viewPointItems)
                {
                    if (listItem.GetType() == typeof(MapPresetCam))
                    {
                        MapPresetCam presetCam = listItem as MapPresetCam;
                        
                        for (int i = 0; i < cameras; i++)
                        {
                            foreach (TreeNode node in cameraSelectionTreeView.Nodes[i].Nodes)
                            {
                                // Camera Tags are Guids, matching presetCam.CameraGuid. The
                                // comparison goes through the string forms.
                                if (((Guid)node.Tag).ToString().Equals(presetCam.CameraGuid.ToString()))
                                {
                                    _RemoveNodes.Add(node);
                                }
                            }
                        }
                    }
                }

                // Matches are collected first and removed afterwards, because removing inside the
                // foreach would change the collection being enumerated.
                foreach (TreeNode node in _RemoveNodes)
                {
                    cameraSelectionTreeView.Nodes.Remove(node);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Setting the text raises TextChanged, which also renames the viewpoint tree root.
        /// </summary>
        internal void setViewpointName(String viewPointName)
        {
            this.textBox1.Text = viewPointName;
        }
        /// <summary>
        /// The id is returned unchanged on Apply, so editing keeps the viewpoint's identity.
        /// </summary>
        internal void setViewpointId(Guid vpID)
        {
            this.viewPointId = vpID;
        }
        internal void setViewpointPosition(float x, float y)
        {
            posX = x;
            posY = y;
        }
        internal void setViewpointSize(System.Drawing.Size iconSize)
        {
            this.size = iconSize;
        }

        /// <summary>
        /// Stores the same layout under both Primary and Secondary, replacing or adding each key. A
        /// null argument changes nothing, which keeps automatic calculation.
        /// </summary>
        internal void setSystemMonitorViewLayout(CustomViewLayout viewLayoutBase)
        {
            if (viewLayoutBase != null)
            {
                try
                {
                    if (monitorLayoutHash.ContainsKey(DisplayType.Primary))
                    {
                        monitorLayoutHash[DisplayType.Primary] = viewLayoutBase;
                    }
                    else
                    {
                        monitorLayoutHash.Add(DisplayType.Primary, viewLayoutBase);
                    }
                    if (monitorLayoutHash.ContainsKey(DisplayType.Secondary))
                    {
                        monitorLayoutHash[DisplayType.Secondary] = viewLayoutBase;
                    }
                    else
                    {
                        monitorLayoutHash.Add(DisplayType.Secondary, viewLayoutBase);
                    }
                }
                catch (Exception)
                { }
                // Shows the layout name and rebuilds the combo, which preselects the entry whose
                // Id matches the Primary layout.
                _LblLocalSystemMonitorValue.Text = viewLayoutBase.DisplayName;
                updateLayoutCombo();
            }
        }

        /// <summary>
        /// Hashtable.Add throws if Smart_X_Display is already a key. In the constructor, nothing
        /// else stores under that key before this call.
        /// </summary>
        internal void setMivaTorMonitorViewLayout(CustomLayout customLayout)
        {
            if (customLayout != null)
            {
                monitorLayoutHash.Add(DisplayType.Smart_X_Display, customLayout);
                _LblMivaTorMonitorValue.Text = customLayout.LayoutName;
                updateLayoutCombo();
            }
        }

        /// <summary>
        /// True for a node without children. In the camera tree that is a preset entry; in the
        /// viewpoint tree it is a detail line under an item, such as a preset name or a carrousel
        /// step.
        /// </summary>
        private Boolean checkedIsPreset(TreeNode node1)
        {

            if (node1.Nodes.Count == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Indices must be 0 to 2 to match the message arrays. The panel stays visible until a tree
        /// selection hides it.
        /// </summary>
        void showInformationMessage(int messageTitel, int message)
        {
            messagePanel.Visible = true;
            this.messageTitel.Text = MESSAGETITEL[messageTitel];
            messageLabel.Text = MESSAGE[message];
        }
        void showInformationMessage(string messageTitel, string message)
        {
            messagePanel.Visible = true;
            this.messageTitel.Text = messageTitel;
            messageLabel.Text = message;
        }
        /// <summary>
        /// Returns an empty string when the camera is unknown or the lookup throws, so callers can
        /// display the result without a null check.
        /// </summary>
        private String getNameOfCamera(Guid camera)
        {
            String cameraName = "";
            try
            {
                VideoOS.Platform.Item cam = Configuration.Instance.GetItem(camera, Kind.Camera);
                if (cam != null)
                {
                    cameraName = cam.Name;
                }
            }
            catch (Exception)
            {
            }

            return cameraName;
        }

        //From select Camera or preset in tree to viewpoint-items
        private void addCameraNodeToViewPoint(TreeNode presetNode)
        {
            // A null node shows message 0. addSelectedClicked never passes null, but the check
            // keeps the method usable on its own.
            if (presetNode != null)
            {
                Boolean checkCam = checkedIsPreset(presetNode);
                Boolean isRoot = false;

                // A node with children is either the root or a camera. A camera with exactly one
                // child (only "no movement") is replaced by that child and added directly. A
                // camera with several presets is expanded so the user can choose one, and message
                // 1 is shown.
                if (!checkCam)
                {
                    if (!(presetNode == cameraSelectionTreeView.Nodes[0]))
                    {
                        if (presetNode.Nodes.Count == 1)
                        {
                            presetNode = presetNode.FirstNode;
                            checkCam = true;
                        }
                        else
                        {
                            presetNode.Expand();
                        }
                    }
                    else
                    {
                        isRoot = true;
                    }
                }

                // From here presetNode is a leaf whose parent is a camera, whose Tag is the camera
                // Guid. The preset name is the leaf's display text, so the no-movement pick stores
                // "1. No Movement" until Apply converts it.
                if (checkCam)
                {
                    try
                    {
                        int sneakPeakTimeMs = 100;
                        Color backgroundColor = Color.Black;
                        Boolean isLiveView = _ChkLiveVideo.Checked;
                        // Seconds from the numeric control become milliseconds, e.g. 10 becomes
                        // 10000. Live view always stores 0.
                        int playLoopTime = (int)(_NumPlaybackLoopTime.Value * 1000);
                        if (isLiveView)
                        {
                            playLoopTime = 0;
                        }

                        MapPresetCam newPresetCam = new MapPresetCam((Guid)presetNode.Parent.Tag, presetNode.Text, sneakPeakTimeMs, backgroundColor, isLiveView, DateTime.MinValue, playLoopTime);
                        {
                            // Remembers the parent camera's position so a neighbour can be
                            // selected after the rebuild. If the camera was last under the root,
                            // the position moves back by one, e.g. 5 cameras with the pick at
                            // index 4 leads to selecting index 3.
                            int newIndexOfSelectTreeNode = presetNode.Parent.Index;
                            if (cameraSelectionTreeView.Nodes[0].Nodes.Count == newIndexOfSelectTreeNode + 1)
                            {
                                newIndexOfSelectTreeNode--;
                            }
                            // The item is appended, so it becomes the last screen.
                            viewPointItems.Add(newPresetCam);
                            updateViewPointTree();
                            // The camera tree is rebuilt so that, in map mode, the camera just
                            // used disappears from the offer.
                            updateCameraSelectionTreeView();
                            // The remembered index can be -1 or beyond the rebuilt list; in that
                            // case selection falls back to the root.
                            try
                            {
                                cameraSelectionTreeView.SelectedNode = cameraSelectionTreeView.Nodes[0].Nodes[newIndexOfSelectTreeNode];
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    cameraSelectionTreeView.SelectedNode = cameraSelectionTreeView.Nodes[0];
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // The new item is the root's last child, so that node is selected and
                            // expanded to show its preset line.
                            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];
                            viewPointTreeView.Nodes[0].Expand();
                            viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception, including a leaf without a camera parent, ends the add
                        // silently with no message.
                        return;
                    }
                }
                else
                {
                    // Reaching here with a camera node means several presets are available; with
                    // the root it means no camera was chosen.
                    if (!isRoot)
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
                showInformationMessage(0, 0);
            }
        }

        /// <summary>
        /// Without a selected camera-tree node the click does nothing and shows no message.
        /// </summary>
        void addSelectedClicked(object sender, System.EventArgs e)
        {
            if (cameraSelectionTreeView.SelectedNode != null)
            {
                TreeNode node1 = cameraSelectionTreeView.SelectedNode;
                addCameraNodeToViewPoint(cameraSelectionTreeView.SelectedNode);
            }
        }

        /// <summary>
        /// The root cannot be removed (message 2), and no selection shows message 0. For a
        /// carrousel the user chooses between deleting it (Yes) and editing it (No). Every other
        /// item is removed directly.
        /// </summary>
        void removeSelectedClicked(object sender, System.EventArgs e)
        {
            if (viewPointTreeView.SelectedNode != null)
            {

                TreeNode selectedNode = viewPointTreeView.SelectedNode;
                if (!(selectedNode == viewPointTreeView.Nodes[0]))
                {
                    //check if carrousselviewItem selected
                    if (selectedNode.Tag.GetType() == typeof(CarrousselViewItem))
                    {
                        // Answering No opens the carrousel editor instead of leaving things
                        // unchanged.
                        DialogResult res = MessageBox.Show(this, "Do you want to delete this carroussel item?", "Delete or modify Carroussel?", MessageBoxButtons.YesNo);
                        if (res == DialogResult.Yes)
                        {
                            // A selected leaf stands for its parent item node, so the parent's
                            // index is used. The index moves back by one when the removed item was
                            // the last child, so a neighbour stays selected.
                            int newIndexOfSelectTreeNode = 0;
                            if (checkedIsPreset(selectedNode))
                            {
                                newIndexOfSelectTreeNode = selectedNode.Parent.Index;
                            }
                            else
                            {
                                newIndexOfSelectTreeNode = selectedNode.Index;
                            }
                            if (viewPointTreeView.Nodes[0].Nodes.Count == newIndexOfSelectTreeNode + 1)
                            {
                                newIndexOfSelectTreeNode--;
                            }
                            // The Tag is the item object itself, so removal finds the same
                            // instance in viewPointItems by reference.
                            Object item = selectedNode.Tag;
                            viewPointItems.Remove(item);
                            // The camera tree is not rebuilt here; carrousels play no part in its
                            // map-mode filtering.
                            updateViewPointTree();
                            try
                            {
                                viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[newIndexOfSelectTreeNode];
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0];
                                }
                                catch (Exception)
                                { }
                            }
                        }
                        else
                        {
                            // Both branches resolve to the same list position, because item nodes
                            // and their child lines share the item as Tag.
                            if (checkedIsPreset(selectedNode))
                            {
                            
                                // The item's position in viewPointItems is the index that
                                // viewPointForm__NewCarrousselHandler replaces.
                                currentModifiedCarrousselIndex = viewPointItems.IndexOf(selectedNode.Tag);
                            }
                            else
                            {
                                currentModifiedCarrousselIndex = viewPointItems.IndexOf(selectedNode.Tag);
                            }
                            // The editor receives the carrousel's current steps. It is opened
                            // modeless here, unlike the modal dialog used for a new carrousel, and
                            // the handler replaces the item at currentModifiedCarrousselIndex.
                            carousselForm = new CreateCarrousselForm((selectedNode.Tag as CarrousselViewItem).CarrousselItems);
                            carousselForm.Location = Location;
                            carousselForm._NewCarrousselHandler += new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);
                            carousselForm.Show();
                        }
                    }
                    else
                    {
                        // delete non-carrousel viewpoint item
                        int newIndexOfSelectTreeNode = 0;
                        // Same index logic as for carrousels: a leaf selection uses its parent's
                        // position, and the last position moves back by one.
                        if (checkedIsPreset(selectedNode))
                        {
                            newIndexOfSelectTreeNode = selectedNode.Parent.Index;
                        }
                        else
                        {
                            newIndexOfSelectTreeNode = selectedNode.Index;
                        }
                        if (viewPointTreeView.Nodes[0].Nodes.Count == newIndexOfSelectTreeNode + 1)
                        {
                            newIndexOfSelectTreeNode--;
                        }
                        Object item = selectedNode.Tag;
                        viewPointItems.Remove(item);
                        updateViewPointTree();
                        // Rebuilding the camera tree puts a removed camera back on offer in map
                        // mode.
                        updateCameraSelectionTreeView();
                        try
                        {
                            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[newIndexOfSelectTreeNode];
                        }
                        catch (Exception)
                        {
                            try
                            {
                                viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0];
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    // Message 2 tells the user the root was selected.
                    showInformationMessage(2, 2);
                }
            }
            else
            {
                showInformationMessage(0, 0);
            }
        }
        /// <summary>
        /// Mirrors every keystroke of the name box into the viewpoint root's text.
        /// </summary>
        void _NameTextChanged(object sender, System.EventArgs e)
        {
            updateViewpointName(((TextBox)sender).Text.ToString());
        }

        /// <summary>
        /// Each new camera-tree selection clears the old message. For viewpoints linked to a base
        /// view, a warning is shown instead.
        /// </summary>
        void _NewMapTreeNodeSelected(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            messagePanel.Visible = false;

            if (!viewId.Equals(Guid.Empty))
            {
                showInformationMessage("View Item selected", "This viewpoint was created on view base! Changing Cameras will not have effect by the use of SmartRC!");
            }
        }

        /// <summary>
        /// Lists one entry per root child, numbered from 1, and selects screenIndex when it is in
        /// range. Setting SelectedIndex raises _CmbScreenIndex_SelectedIndexChanged, which changes
        /// nothing because the selected node already sits at that index.
        /// </summary>
        void updateScreenIndex(int screenIndex)
        {
            _CmbScreenIndex.Items.Clear();
            int cameras = viewPointTreeView.Nodes[0].Nodes.Count;
            for (int i = 0; i < cameras; i++)
            {
                _CmbScreenIndex.Items.Add("Screen index: " + (i + 1).ToString());
            }
            if (_CmbScreenIndex.Items.Count > screenIndex)
            {
                _CmbScreenIndex.SelectedIndex = screenIndex;
            }
        }

        /// <summary>
        /// Moves the selected item to the chosen screen position by removing it and inserting it at
        /// the new index. For example, with items [A, B, C], selecting C and choosing "Screen
        /// index: 1" gives [C, A, B]. A selected root (no parent) is ignored.
        /// </summary>
        void _CmbScreenIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            TreeNode presetNode = viewPointTreeView.SelectedNode;
            // The AfterSelect handler is detached while the tree is rebuilt and reselected, so the
            // selection change does not refill this combo during its own change event.
            if (presetNode.Parent != null)
            {
                //searching the right selected node
                viewPointTreeView.AfterSelect -= new TreeViewEventHandler(_NewViewpointTreeNodeSelected);
                // A selected child line is replaced by its item node, whose Index is the screen
                // position.
                if (presetNode.Parent.Parent != null)
                {
                    presetNode = presetNode.Parent;
                }
                if (!(presetNode.Index == _CmbScreenIndex.SelectedIndex))
                {
                    Object item = presetNode.Tag;
                    viewPointItems.Remove(item);
                    viewPointItems.Insert(_CmbScreenIndex.SelectedIndex, item);
                    updateViewPointTree();
                    viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[_CmbScreenIndex.SelectedIndex];
                    updatePreviewDraw();
                }
                // Reattached on every path through the branch, including when the index did not
                // change.
                viewPointTreeView.AfterSelect += new TreeViewEventHandler(_NewViewpointTreeNodeSelected);
            }
        }

        /// <summary>
        /// Resolves the selection to its item node, a direct child of the root, then syncs the
        /// screen-index combo and the live/playback controls to that item. Selecting the root only
        /// hides the message.
        /// </summary>
        void _NewViewpointTreeNodeSelected(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            this.messagePanel.Visible = false;
            if (e.Node.Parent != null)
            {
                if (e.Node.Parent == viewPointTreeView.Nodes[0]) //preset/carroussel/specialview selected
                {
                    // A direct child of the root is an item node, so its own index and Tag apply.
                    updateScreenIndex(e.Node.Index);
                    updateLiveOrPlayLoop(e.Node.Tag);
                }
                else
                {

                    // Otherwise the node is a detail line, so its parent carries the index and the
                    // item.
                    updateScreenIndex(e.Node.Parent.Index); //preset/carroussel/specialview childnode selected
                    updateLiveOrPlayLoop(e.Node.Parent.Tag);
                }
            }
            if (!viewId.Equals(Guid.Empty))
            {
                showInformationMessage("View Item selected", "This viewpoint was created on view base! Changing Cameras will not have effect by the use of SmartRC!");
            }
        }

        #endregion private Methods

        /// <summary>
        /// Switches the camera tree between the map's cameras and all cameras, and reapplies
        /// map-mode filtering.
        /// </summary>
        void chkShowAll_CheckedChanged(object sender, System.EventArgs e)
        {
            updateCameraSelectionTreeView();
        }

        /// <summary>
        /// The dialog opens modally with a new item labelled INVISIBLE_LABEL, placed a fifth of the
        /// form width to the right and 20 pixels above this form's top edge.
        /// </summary>
        void _btnSpecialViewItem_Click(object sender, EventArgs e)
        {
            createSpecialViewItemForm = new CreateSpecialViewItemForm(new SpecialViewItem(INVISIBLE_LABEL));
            createSpecialViewItemForm.Location = new System.Drawing.Point(this.Location.X + this.Size.Width / 5, this.Location.Y - 20);
            createSpecialViewItemForm._NewSpecialViewItemHandler += new NewSpecialViewItemHandler(createSpecialViewItemForm__NewSpecialViewItemHandler);
            createSpecialViewItemForm.ShowDialog();
        }

        /// <summary>
        /// Unsubscribes first so each dialog delivers at most one item. The item is appended as the
        /// last screen, then selected and expanded.
        /// </summary>
        void createSpecialViewItemForm__NewSpecialViewItemHandler(object sender, NewSpecialViewItemEvent e)
        {
            createSpecialViewItemForm._NewSpecialViewItemHandler -= new NewSpecialViewItemHandler(createSpecialViewItemForm__NewSpecialViewItemHandler);
            SpecialViewItem specialViewItem = e.SpecialViewItem;
            viewPointItems.Add(e.SpecialViewItem);
            updateViewPointTree();
            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];
            viewPointTreeView.Nodes[0].Expand();
            viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();
        }

        /// <summary>
        /// Resets the edit index to -1 so the handler appends the new carrousel instead of
        /// replacing one.
        /// </summary>
        void _BtnCarrousselClicked(object sender, EventArgs e)
        {
            currentModifiedCarrousselIndex = -1;
            carousselForm = new CreateCarrousselForm(null);
            carousselForm.Location = Location;
            carousselForm._NewCarrousselHandler += new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);
            carousselForm.ShowDialog();
        }

        /// <summary>
        /// Appends when the index is -1. Otherwise it replaces in place and resets the index, e.g.
        /// index 2 means RemoveAt(2) followed by Insert(2, new item), so the screen order is kept.
        /// </summary>
        void viewPointForm__NewCarrousselHandler(object sender, NewCarrousselEvent e)
        {
            carousselForm._NewCarrousselHandler -= new NewCarrousselHandler(viewPointForm__NewCarrousselHandler);
            
            if (currentModifiedCarrousselIndex==-1)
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
            // Selects the root's last child, which after an in-place edit may be a different item
            // than the one edited.
            viewPointTreeView.SelectedNode = viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1];
            viewPointTreeView.Nodes[0].Expand();
            viewPointTreeView.Nodes[0].Nodes[viewPointTreeView.Nodes[0].Nodes.Count - 1].Expand();
        }

        /// <summary>
        /// A right-click on any node tagged with a MapPresetCam (item node or its preset line)
        /// opens a menu listing "1. No Movement" and the camera's PTZ presets. The menu appears
        /// only when the camera resolves and has at least one preset.
        /// </summary>
        void viewPointTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.Node.Tag.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam mapPresetCam = e.Node.Tag as MapPresetCam;
                    VideoOS.Platform.Item cam = Configuration.Instance.GetItem(mapPresetCam.CameraGuid, Kind.Camera);
                    if (cam != null)
                    {
                        _cMnuPresetSelection.Items.Clear();
                        List<VideoOS.Platform.Item> listPTZPreset = ControllerManagerExtension.Instance.GetPTZPresetListOf(cam);
                        if (listPTZPreset.Count > 0)
                        {
                            ToolStripMenuItem presetItem = new ToolStripMenuItem("1. No Movement", TreeImagePreset);
                            // Each menu entry carries the clicked node and the chosen preset, with
                            // null meaning no movement, so the click handler needs no other state.
                            presetItem.Tag = new object[] { e.Node, null };
                            _cMnuPresetSelection.Items.Add(presetItem);
                            foreach (VideoOS.Platform.Item preset in listPTZPreset)
                            {
                                presetItem = new ToolStripMenuItem(preset.Name, TreeImagePreset);
                                presetItem.Tag = new object[] { e.Node, preset };
                                _cMnuPresetSelection.Items.Add(presetItem);
                            }
                            _cMnuPresetSelection.Show(MousePosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the preset name directly on the clicked node's MapPresetCam, then rebuilds the
        /// tree to show the new name. The object is shared with the caller's viewpoint, so the
        /// change is visible there even before Apply.
        /// </summary>
        void _cMnuPresetSelection_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            object[] tag = (e.ClickedItem as ToolStripMenuItem).Tag as object[];
            TreeNode modifyTreeNode = tag[0] as TreeNode;
            if (modifyTreeNode != null)
            {
                MapPresetCam mapPresetCam = modifyTreeNode.Tag as MapPresetCam;
                VideoOS.Platform.Item newPresetItem = tag[1] as VideoOS.Platform.Item;
                if (newPresetItem != null)
                {
                    mapPresetCam.PresetName = newPresetItem.Name;
                }
                else
                {
                    mapPresetCam.PresetName = "1. No Movement";
                }
                updateViewPointTree();
            }
        }

        void _ChkShowViews_CheckedChanged(object sender, EventArgs e)
        {
            updateCameraSelectionTreeView();
        }

        /// <summary>
        /// opens a dialog to select existing base views
        /// </summary>
        private void _BtnSelectView_Click(object sender, EventArgs e)
        {
            // The picker lists views, preselects the current viewId and stays on top so it shows
            // above this top-most form. On OK, the viewpoint's items and name are replaced by
            // those of the chosen view.
            ItemPickerForm picker = new ItemPickerForm();
            picker.Text = "Select base View";


            picker.KindFilter = Kind.View;
            List<Item> listViewFolders = Configuration.Instance.GetItemsByKind(Kind.View);

            picker.TopMost = true;

            picker.SelectedItem = Configuration.Instance.GetItem(viewId, Kind.View);

            picker.Init(listViewFolders, ItemHierarchy.Both);
            DialogResult res = picker.ShowDialog();
            if (res == DialogResult.OK)
            {
                // getMapviewPointFromView receives the current posX/posY, but only its items, name
                // and layout are used below.
                viewId = picker.SelectedItem.FQID.ObjectId;
                MapViewPoint viewpoint = getMapviewPointFromView(viewId, posX, posY);
                // Collects the current camera items that have a real preset, meaning not "FIX" and
                // not empty, so the preset names can carry over to the same cameras in the chosen
                // view.
                List<MapPresetCam> orgPresetCamItems = new List<MapPresetCam>();
                foreach (object item in viewPointItems)
                {
                    if (item.GetType() == typeof(MapPresetCam))
                    {
                        if (!(item as MapPresetCam).PresetName.Equals("FIX") && !(item as MapPresetCam).PresetName.Equals(String.Empty))
                        {
                            orgPresetCamItems.Add(item as MapPresetCam);
                        }
                    }
                }

                // Camera items from a view come with an empty preset name. The first current item
                // with the same camera Guid gives its preset name.
                foreach (object item in viewpoint.ViewPointItem)
                {
                    if (item.GetType() == typeof(MapPresetCam))
                    {
                        foreach (MapPresetCam presetCam in orgPresetCamItems)
                        {
                            if (presetCam.CameraGuid.ToString().Equals((item as MapPresetCam).CameraGuid.ToString()))
                            {
                                (item as MapPresetCam).PresetName = presetCam.PresetName;
                                break;
                            }
                        }
                    }
                }

                // The whole list is replaced, including any "Empty" strings from the view, which
                // get no tree node but still occupy preview cells by position.
                viewPointItems = viewpoint.ViewPointItem;
                this.setViewpointName(viewpoint.ViewPointName);
                updateViewPointTree();
                try
                {
                    // Exceptions from the layout setter are ignored, so the items and name still
                    // change.
                    setSystemMonitorViewLayout(viewpoint.SystemMonitorLayout);
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Turns a stored view into a new MapViewPoint. The layout is read from the view's
        /// LayoutProperty XML (ViewLayout/CustomId) and looked up by id; any failure there leaves
        /// it null, meaning automatic. Each child item is mapped by its ViewItemId, and unknown
        /// item kinds are skipped. The result has a new id, the view's name, no custom layout, -1
        /// seconds, a 25x25 icon and empty icon paths.
        /// </summary>
        public static MapViewPoint getMapviewPointFromView(Guid viewId, float x, float y)
        {
            ViewAndLayoutItem viewItem = Configuration.Instance.GetItem(viewId, Kind.View) as ViewAndLayoutItem;
            CustomViewLayout customViewLayout = null;
            try
            {
                XmlDocument viewItemProperties = new XmlDocument();
                viewItemProperties.LoadXml(viewItem.Properties["LayoutProperty"]);
                XmlNode viewItemPropertiesNode = viewItemProperties.SelectSingleNode("ViewLayout");
                Guid layoutId = Guid.Parse(viewItemPropertiesNode.SelectSingleNode("CustomId").InnerXml);
                customViewLayout = ControllerManagerExtension.Instance.GetViewLayoutById(layoutId);
            }
            catch (Exception)
            { }
            // The result keeps the view's item order, so view slot i becomes screen i.
            List<object> viewPointItems = new List<object>();
            foreach (VideoOS.Platform.Item item in viewItem.GetChildren())
            {
                // An empty slot becomes the plain string "Empty", which the preview paints as a
                // red empty cell.
                if (item.Properties["ViewItemId"].Equals(VideoOS.Platform.Client.ViewAndLayoutItem.EmptyBuiltinId.ToString()))
                {
                    viewPointItems.Add("Empty");
                }
                else if (item.Properties["ViewItemId"].Equals(VideoOS.Platform.Client.ViewAndLayoutItem.CameraBuiltinId.ToString()))
                {
                    Guid cameraId = System.Guid.Parse(item.Properties["CameraId"]);
                    // A camera slot becomes a live MapPresetCam with an empty preset name, 100 ms,
                    // black background and loop time 0.
                    MapPresetCam mapPresetCam = new MapPresetCam(cameraId, String.Empty, 100, System.Drawing.Color.Black, true, DateTime.MinValue, 0);
                    viewPointItems.Add(mapPresetCam);
                }
                else if (item.Properties["ViewItemId"].Equals(VideoOS.Platform.Client.ViewAndLayoutItem.CarrouselBuiltinId.ToString()))
                {
                    // A carrousel slot's xml is read from viewitem/iteminfo/carousel-item, with
                    // one step per device-id. Exceptions from reading this xml are not caught here
                    // and reach the caller.
                    XmlDocument iteminfoDocument = new XmlDocument();
                    iteminfoDocument.LoadXml(item.Properties["xml"]);
                    XmlNode viewitemNode = iteminfoDocument.SelectSingleNode("viewitem");
                    XmlNode iteminfoNode = viewitemNode.SelectSingleNode("iteminfo");

                    XmlNodeList carousselItemList = iteminfoNode.SelectNodes("carousel-item");
                    List<CarrousselItem> carrousselItemList = new List<CarrousselItem>();
                    foreach (XmlNode carousselItem in carousselItemList)
                    {
                        String carrouselItemGuid = carousselItem.SelectSingleNode("device-id").InnerXml;
                        // show-time is in seconds and is stored in milliseconds, e.g. 5 becomes
                        // 5000. A missing or unparsable value keeps 10000.
                        int time = 10000;
                        try
                        {
                            time = int.Parse(carousselItem.SelectSingleNode("show-time").InnerXml) * 1000;
                        }
                        catch (Exception)
                        { }
                        carrousselItemList.Add(new CarrousselItem(new Guid(carrouselItemGuid), time));
                    }
                    CarrousselViewItem carrousselViewItem = new CarrousselViewItem(carrousselItemList);
                    viewPointItems.Add(carrousselViewItem);
                }
                else if (item.Properties["ViewItemId"].Equals(VideoOS.Platform.Client.ViewAndLayoutItem.HTMLBuiltinId.ToString()))
                {
                    // An HTML slot becomes a SpecialViewItem with an empty label and the iteminfo
                    // "url" attribute as its website.
                    XmlDocument iteminfoDocument = new XmlDocument();
                    iteminfoDocument.LoadXml(item.Properties["xml"]);
                    XmlNode viewitemNode = iteminfoDocument.SelectSingleNode("viewitem");
                    XmlNode iteminfoNode = viewitemNode.SelectSingleNode("iteminfo");
                    String websiteUrl = iteminfoNode.Attributes["url"].InnerText;
                    SpecialViewItem specialViewItem = new SpecialViewItem("");
                    specialViewItem.WebSiteUrl = websiteUrl;
                    viewPointItems.Add(specialViewItem);
                }
            }
            return new MapViewPoint(System.Guid.NewGuid(), (viewItem as Item).Name, viewPointItems, viewId, customViewLayout, null, -1, x, y, new System.Drawing.Size(25, 25), "", "");
        }

        /// <summary>
        /// Copies a MapPresetCam's mode into the live checkbox and loop-time control; other item
        /// types leave the controls unchanged. Changing Checked raises
        /// _ChkLiveVideo_CheckedChanged, which writes the control values back to the selected item.
        /// </summary>
        private void updateLiveOrPlayLoop(object tag)
        {
            if (tag.GetType().Equals(typeof(MapPresetCam)))
            {
                MapPresetCam mapPresetCam = tag as MapPresetCam;
                if (!mapPresetCam.IsLiveView && mapPresetCam.PlaybackLoopTime != 0)
                {
                    // Milliseconds become whole seconds by integer division, e.g. 30000 gives 30.
                    // The control's minimum is 10, and NumericUpDown throws when Value is set
                    // below it.
                    _NumPlaybackLoopTime.Value = mapPresetCam.PlaybackLoopTime / 1000;
                }
                _ChkLiveVideo.Checked = mapPresetCam.IsLiveView;
            }
        }

        /// <summary>
        /// Show live video from selected camera
        /// </summary>
        void _ChkLiveVideo_CheckedChanged(object sender, EventArgs e)
        {
            // Checking hides the loop-time controls and marks the selected camera item live with
            // loop time 0 and icon 9. The checkbox state also becomes the default for the next
            // camera added.
            if (_ChkLiveVideo.Checked)
            {
                _LblPlayLoop.Visible = false;
                _LblPlayLoopSec.Visible = false;
                _NumPlaybackLoopTime.Visible = false;

                //searching the right selected node
                TreeNode selNode = viewPointTreeView.SelectedNode;
                // Only camera items are affected. With no selection, or a carrousel or special
                // item selected, only the control visibility changes.
                if (selNode == null || !(selNode.Tag is MapPresetCam))
                {
                    return;
                }
                // A selected preset line is replaced by its camera item node, so the icon change
                // lands on the node that shows it.
                if (selNode.Parent != null)
                {
                    if (selNode.Parent.Parent != null)
                    {
                        selNode = selNode.Parent;
                    }
                }
                MapPresetCam mapPresetCam = selNode.Tag as MapPresetCam;
                mapPresetCam.IsLiveView = true;
                mapPresetCam.PlaybackLoopTime = 0;

                selNode.ImageIndex = 9;
                selNode.SelectedImageIndex = 9;
            }
            else
            {

                // Unchecking shows the loop-time controls and sets the selected camera item to
                // playback with the current loop time.
                _LblPlayLoop.Visible = true;
                _LblPlayLoopSec.Visible = true;
                _NumPlaybackLoopTime.Visible = true;

                //searching the right selected node
                TreeNode selNode = viewPointTreeView.SelectedNode;
                if (selNode == null || !(selNode.Tag is MapPresetCam))
                {
                    return;
                }
                if (selNode.Parent != null)
                {
                    if (selNode.Parent.Parent != null)
                    {
                        selNode = selNode.Parent;
                    }
                }
                MapPresetCam mapPresetCam = selNode.Tag as MapPresetCam;
                mapPresetCam.IsLiveView = false;
                // The decimal is cast to int before multiplying, so 15 seconds becomes 15000 ms.
                mapPresetCam.PlaybackLoopTime = (int)_NumPlaybackLoopTime.Value*1000;

                // Only the node icon is changed. The tree is not rebuilt, and the preview text
                // updates at its next redraw.
                selNode.ImageIndex = 10;
                selNode.SelectedImageIndex = 10;
            }
        }

        #region setMilestoneMonitorLayoutCombo

        /// <summary>
        /// Entry 0 is a plain string and entries 1 and 2 are DisplayType values. This is why other
        /// code checks SelectedIndex == 0 before casting SelectedItem to DisplayType.
        /// </summary>
        private void initMonitorTypeCombo()
        {
            _CmbMonitorTypes.Items.Add("Local System monitor");
            _CmbMonitorTypes.Items.Add(DisplayType.MilestoneMatrix);
            _CmbMonitorTypes.Items.Add(DisplayType.Smart_X_Display);
            // Selecting the first type raises _CmbMonitorTypes_SelectedIndexChanged, which fills
            // the layout combo.
            _CmbMonitorTypes.SelectedIndex = 0;
            _CmbMonitorLayout.SelectedIndex = 0;
        }

        /// <summary>
        /// Changing the monitor type rebuilds the layout choices for that type and redraws the
        /// preview.
        /// </summary>
        private void _CmbMonitorTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateLayoutCombo();

            updatePreviewDraw();
        }

        /// <summary>
        /// Refills the layout combo for the chosen monitor type. Entry 0 is always the automatic
        /// layout, and later entries line up index for index with the layout list of that type. Any
        /// exception is swallowed, leaving the combo as far as it was filled.
        /// </summary>
        private void updateLayoutCombo()
        {
            try
            {
                _CmbMonitorLayout.Items.Clear();
                _CmbMonitorLayout.Items.Add(MapContentControlResources.ViewpointLayoutAutoCalc);
                // Local system monitor: the lists are rebuilt from scratch so list index, image
                // index and combo index stay equal.
                if (_CmbMonitorTypes.SelectedIndex == 0)
                {
                    if (_ListMilestoneViewLayouts == null)
                    {
                        _ListMilestoneViewLayouts = new List<CustomViewLayout>();
                    }
                    else
                    {
                        _ListMilestoneViewLayouts.Clear();
                    }
                    if (_ImageListMilestoneViewLayouts == null)
                    {
                        _ImageListMilestoneViewLayouts = new ImageList();
                    }
                    else
                    {
                        _ImageListMilestoneViewLayouts.Images.Clear();
                    }
                    // The helper layout 1 provides the icon for the automatic entry and is left
                    // out of the list below by Id, so it is not offered twice.
                    CustomViewLayout automaticViewLayout = CustomViewLayout.getHelperLayout(1);
                    _ImageListMilestoneViewLayouts.Images.Add(automaticViewLayout.Icon);
                    _ListMilestoneViewLayouts.Add(null);

                    _CmbMonitorLayout.ImageList = _ImageListMilestoneViewLayouts;
                    _CmbMonitorLayout.Items[0] = new ImageComboBoxItem(_CmbMonitorLayout.Items[0].ToString(), 0);
                    ImageComboBoxItem resizedItem = null;

                    // Null when no Primary key exists, i.e. automatic, in which case entry 0 is
                    // selected.
                    CustomViewLayout selectedMonitorLayout = monitorLayoutHash[DisplayType.Primary] as CustomViewLayout;
                    List<CustomViewLayout> tempListViewLayouts = ControllerManagerExtension.Instance.GetAllViewLayouts();
                    foreach (CustomViewLayout layout in tempListViewLayouts)
                    {
                        if (!layout.Id.ToString().Equals(automaticViewLayout.Id.ToString()))
                        {
                            _ListMilestoneViewLayouts.Add(layout);
                            _ImageListMilestoneViewLayouts.Images.Add(layout.Icon);
                            // The image index is the last image just added, matching this layout's
                            // position in the list.
                            ImageComboBoxItem pteImageComboBoxItem = new ImageComboBoxItem(layout.DisplayName, _ImageListMilestoneViewLayouts.Images.Count - 1);
                            _CmbMonitorLayout.Items.Add(pteImageComboBoxItem);
                            if (selectedMonitorLayout != null && selectedMonitorLayout.Id.Equals(layout.Id))
                            {
                                resizedItem = pteImageComboBoxItem;
                            }
                        }
                    }
                    // The saved layout is selected by matching Id; selecting it raises
                    // SelectedIndexChanged, which stores it again in monitorLayoutHash.
                    if (selectedMonitorLayout != null)
                    {
                        _CmbMonitorLayout.SelectedItem = resizedItem;
                    }
                    else
                    {
                        _CmbMonitorLayout.SelectedIndex = 0;
                    }
                }
                else if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.MilestoneMatrix)
                {
                    // The matrix type offers only the automatic entry, because its layout is taken
                    // from its own configuration.
                    _CmbMonitorLayout.SelectedIndex = 0;
                }
                else if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.Smart_X_Display)
                {
                    //get all layouts for the smart x display
                    CustomViewLayout automaticViewLayout = CustomViewLayout.getHelperLayout(1);
                    _ImageListMilestoneViewLayouts.Images.Add(automaticViewLayout.Icon);
                    _CmbMonitorLayout.Items[0] = new ImageComboBoxItem(_CmbMonitorLayout.Items[0].ToString(), 0);
                    // Smart_X_Display: layouts come from X_Display.getCustomLayoutsFromFile, and a
                    // null is put at index 0 so combo index i matches list index i.
                    if (_ListDradavikMonitorCustomLayouts == null)
                    {
                        _ListDradavikMonitorCustomLayouts = new List<CustomLayout>();
                    }
                    else
                    {
                        _ListDradavikMonitorCustomLayouts.Clear();
                    }
                    _ListDradavikMonitorCustomLayouts = X_Display.getCustomLayoutsFromFile();
                    if (_ListDradavikMonitorCustomLayouts.Count==0)
                    {
                        _ListDradavikMonitorCustomLayouts.Add(null);
                    }
                    else
                    {
                        _ListDradavikMonitorCustomLayouts.Insert(0, null);
                    }
                    foreach (CustomLayout customLayout in _ListDradavikMonitorCustomLayouts)
                    {
                        if (customLayout != null)
                        {
                            _CmbMonitorLayout.Items.Add(customLayout.LayoutName);
                        }
                    }
                    // The saved layout is matched by ID from index 1, skipping the null
                    // placeholder. If it is not found, the selection stays as the preceding code
                    // left it.
                    CustomLayout selectedLayout = monitorLayoutHash[DisplayType.Smart_X_Display] as CustomLayout;
                    if(selectedLayout!=null)
                    {
                        for (int i = 1; i < _ListDradavikMonitorCustomLayouts.Count; i++)
                        {
                            if(_ListDradavikMonitorCustomLayouts[i].ID==selectedLayout.ID)
                            {
                                _CmbMonitorLayout.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        _CmbMonitorLayout.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void _CmbMonitorLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            updatePreviewDraw();
            setSelectedLayout();
        }

        /// <summary>
        /// Writes the combo choice into monitorLayoutHash. For the local system type, both Primary
        /// and Secondary are removed and re-added with the chosen layout, or left absent for
        /// automatic. For Smart_X_Display only its own key changes. The matrix type stores nothing.
        /// </summary>
        private void setSelectedLayout()
        {
            if (_CmbMonitorTypes.SelectedIndex == 0)
            {
                monitorLayoutHash.Remove(DisplayType.Secondary);
                monitorLayoutHash.Remove(DisplayType.Primary);
                // Index 0 is the automatic entry, whose list slot is null, so it is stored as an
                // absent key instead.
                if (_CmbMonitorLayout.SelectedIndex != 0)
                {
                    _LblLocalSystemMonitorValue.Text = _ListMilestoneViewLayouts[_CmbMonitorLayout.SelectedIndex].DisplayName;
                    monitorLayoutHash.Add(DisplayType.Primary, _ListMilestoneViewLayouts[_CmbMonitorLayout.SelectedIndex]);
                    monitorLayoutHash.Add(DisplayType.Secondary, _ListMilestoneViewLayouts[_CmbMonitorLayout.SelectedIndex]);
                }
                else
                {
                    _LblLocalSystemMonitorValue.Text = MapContentControlResources.ViewpointLayoutAutoCalc;
                }
            }
            else if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.Smart_X_Display)
            {
                // Remove before Add avoids the exception Hashtable.Add raises for an existing key.
                if (_CmbMonitorLayout.SelectedIndex != 0)
                {
                    monitorLayoutHash.Remove(DisplayType.Smart_X_Display);
                    _LblMivaTorMonitorValue.Text = _ListDradavikMonitorCustomLayouts[_CmbMonitorLayout.SelectedIndex].LayoutName;
                    monitorLayoutHash.Add(DisplayType.Smart_X_Display, _ListDradavikMonitorCustomLayouts[_CmbMonitorLayout.SelectedIndex]);
                }
                else
                {
                    monitorLayoutHash.Remove(DisplayType.Smart_X_Display);
                    _LblMivaTorMonitorValue.Text = MapContentControlResources.ViewpointLayoutAutoCalc;
                }
            }
            // The matrix label is reset on every call because its layout is never chosen here.
            _LblMatrixMonitorValue.Text = MapContentControlResources.ViewpointLayoutAsConfigured;
        }

        /// <summary>
        /// Chooses the rectangles the Paint handler draws, then repaints. Automatic layouts are
        /// sized for the number of root children, and a chosen layout uses its own rectangles. The
        /// matrix type draws no cells, only an explanatory label. Errors are swallowed, but the
        /// panel is still refreshed with whatever layoutRects holds.
        /// </summary>
        private void updatePreviewDraw()
        {
            try
            {

                useMivaTorCustomLayout = false;
                // The count is the number of item nodes, so list entries without a node, such as
                // "Empty" strings, do not enlarge an automatic layout.
                var count = viewPointTreeView.Nodes[0].Nodes.Count;
                // Removes the matrix explanation label left from an earlier draw.
                _PanelLayoutPreview.Controls.Clear();

                if (_CmbMonitorTypes.SelectedIndex == 0)
                {
                    if (_CmbMonitorLayout.SelectedIndex == 0)
                    {
                        CustomViewLayout currentViewLayout = CustomViewLayout.getAutoCalculatedLayout(count);
                        layoutRects = currentViewLayout.Rectangles;
                    }
                    else
                    {
                        layoutRects = _ListMilestoneViewLayouts[_CmbMonitorLayout.SelectedIndex].Rectangles;
                    }
                }
                else if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.MilestoneMatrix)
                {
                    layoutRects = new Rectangle[0];
                    Label lbl = new Label();
                    lbl.Text = MapContentControlResources.MonitorPrevLblConfigurationDependent;
                    lbl.Location = new System.Drawing.Point(20, 50);
                    lbl.Size = new System.Drawing.Size(_PanelLayoutPreview.Width - 40, 50);
                    lbl.ForeColor = System.Drawing.Color.White;
                    lbl.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Regular);
                    _PanelLayoutPreview.Controls.Add(lbl);
                }
                else if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.Smart_X_Display)
                {
                    if (_CmbMonitorLayout.SelectedIndex == 0)
                    {
                        CustomLayout currentCustomLayout = CustomLayout.getAutoCalculatedLayout(count);
                        layoutRects = currentCustomLayout.Rectangles;
                    }
                    else
                    {
                        layoutRects = _ListDradavikMonitorCustomLayouts[_CmbMonitorLayout.SelectedIndex].Rectangles;
                        // Custom Smart_X_Display layouts use a 1600x900 reference space, so the
                        // Paint handler is told to scale differently.
                        useMivaTorCustomLayout = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Refresh invalidates and repaints at once, which runs _PanelLayoutPreview_Paint with
            // the new rectangles.
            _PanelLayoutPreview.Refresh();
        }

        /// <summary>
        /// Scales each layout rectangle from its reference space to the panel and labels cell i
        /// with viewPointItems[i]. Cells beyond the list get a red "Empty". Example with a 350x196
        /// panel and a 1000x1000 space: a rectangle at X=500, Y=0 with size 500x1000 is drawn at
        /// (175, 0) with size 175x196.
        /// </summary>
        private void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            if (layoutRects != null)
            {
                {
                    if (layoutRects.Length != 0)
                    {
                        System.Drawing.Graphics graph = e.Graphics;
                        double resizeX = 1000;
                        double resizeY = 1000;
                        // The default 1000x1000 space applies to every case except a chosen custom
                        // Smart_X_Display layout, which uses 1600x900.
                        if (_CmbMonitorTypes.SelectedIndex != 0)
                        {
                            if ((DisplayType)_CmbMonitorTypes.SelectedItem == DisplayType.Smart_X_Display && useMivaTorCustomLayout)
                            {
                                resizeX = 1600;
                                resizeY = 900;
                            }
                        }

                        for (int i = 0; i < layoutRects.Length; i++)
                        {

                            // Dividing the panel size by reference/size is the same as
                            // panel*size/reference, e.g. 350 / (1000 / 500) = 175.
                            double ratioX = resizeX / layoutRects[i].Width;
                            double widthNew = (double)_PanelLayoutPreview.Width / ratioX;
                            double ratioY = resizeY / layoutRects[i].Height;
                            double heightNew = (double)_PanelLayoutPreview.Height / ratioY;

                            // A zero X or Y keeps position 0 instead of dividing by zero.
                            double ratioPosX = 1.0;
                            double posX = 0.0;
                            if (layoutRects[i].X != 0)
                            {
                                ratioPosX = resizeX / layoutRects[i].X;
                                posX = (double)_PanelLayoutPreview.Width / ratioPosX;
                            }
                            double ratioPosY = 1.0;
                            double posY = 0.0;
                            if (layoutRects[i].Y != 0)
                            {
                                ratioPosY = resizeY / layoutRects[i].Y;
                                posY = (double)_PanelLayoutPreview.Height / ratioPosY;
                            }
                            System.Drawing.Point drawPoint = new System.Drawing.Point((int)posX, (int)posY);
                            Size drawSize = new Size((int)widthNew, (int)heightNew);
                            Rectangle screenRectangle = new Rectangle(drawPoint, drawSize);

                            graph.DrawRectangle(System.Drawing.Pens.White, screenRectangle);

                            // Cells are matched to list entries by position, so reordering with
                            // the screen-index combo moves the labels between cells.
                            if (i < viewPointItems.Count)
                            {
                                if (viewPointItems[i].GetType() == typeof(MapPresetCam))
                                {
                                    MapPresetCam mapPresetCam = viewPointItems[i] as MapPresetCam;
                                    string camName = getNameOfCamera(mapPresetCam.CameraGuid);
                                    // The name is split after the first "]" into two lines;
                                    // without a "]", the first line is empty and the whole name
                                    // goes on the second. For example, "[Lobby] Cam 1" gives
                                    // "[Lobby]" and "Cam 1".
                                    int seperator = camName.IndexOf("]") + 1;
                                    string partOne = camName.Substring(0, seperator);
                                    string partTwo = "";
                                    if (seperator > 0)
                                    {
                                        // The rest of the camera name is taken, which is empty
                                        // when the name ends with "]".
                                        partTwo = camName.Substring(Math.Min(seperator + 1, camName.Length));
                                    }
                                    else
                                    {
                                        partTwo = camName;
                                    }
                                    // Text is trimmed using about 5 pixels per character. For a
                                    // 60-pixel cell, a 16-character part exceeds 80 > 60 and is
                                    // cut to its first 12 characters plus "..".
                                    if (partOne.Length * 5 > drawSize.Width)
                                    {
                                        partOne = partOne.Substring(0, drawSize.Width / 5);
                                        partOne = partOne + "..";
                                    }
                                    if (partTwo.Length * 5 > drawSize.Width)
                                    {
                                        partTwo = partTwo.Substring(0, drawSize.Width / 5);
                                        partTwo = partTwo + "..";
                                    }
                                    graph.DrawString(partOne, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 10));
                                    graph.DrawString(partTwo, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X +2, (float)drawPoint.Y +25));
                                    // The third line shows either "Live" or the loop time in whole
                                    // seconds.
                                    if (mapPresetCam.IsLiveView)
                                    {
                                        graph.DrawString("Live", new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 35));
                                    }
                                    else
                                    {
                                        graph.DrawString(String.Format("Playloop {0} sec.", mapPresetCam.PlaybackLoopTime / 1000), new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 35));
                                    }

                                }
                                else if (viewPointItems[i].GetType() == typeof(CarrousselViewItem))
                                {
                                    // A carrousel cell shows only its caption; the second line is
                                    // an empty string.
                                    string camName = "Carroussel";
                                    string camSneakPeak = "";
                                    graph.DrawString(camName, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 10));
                                    graph.DrawString(camSneakPeak, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 25));
                                }
                                else if (viewPointItems[i].GetType() == typeof(SpecialViewItem))
                                {
                                    // A special view shows its label, followed by website and
                                    // image lines only when those strings are non-empty.
                                    string camName = (viewPointItems[i] as SpecialViewItem).Label.LabelText;
                                    string camSneakPeak = (viewPointItems[i] as SpecialViewItem).WebSiteUrl;
                                    string camSneakPeak2 = (viewPointItems[i] as SpecialViewItem).BackImageUrl;
                                    string camSneakPeakTemp=camName;
                                    if(!camSneakPeak.Equals(String.Empty))
                                    {
                                        camSneakPeakTemp += "\nWebsite: " + camSneakPeak;
                                    }
                                    if (!camSneakPeak2.Equals(String.Empty))
                                    {
                                        camSneakPeakTemp += "\nImage Path: " + camSneakPeak2;
                                    }
                                    string specialViewString = "Special view... ";
                                    graph.DrawString(specialViewString, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 10));
                                    graph.DrawString(camSneakPeakTemp, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 25));
                                }
                                else if (viewPointItems[i].GetType() == typeof(string))
                                {
                                    // "Empty" strings from a base view get the same red marker as
                                    // cells without any item; other strings are drawn as plain
                                    // white text.
                                    if (viewPointItems[i].ToString().Equals("Empty"))
                                    {
                                        graph.DrawString(MapContentControlResources.Empty, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, new PointF((float)drawPoint.X + 10, (float)drawPoint.Y + 10));
                                    }
                                    else
                                    {
                                        graph.DrawString(viewPointItems[i].ToString(), new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 7, System.Drawing.FontStyle.Regular), System.Drawing.Brushes.White, new PointF((float)drawPoint.X + 2, (float)drawPoint.Y + 25));
                                    }
                                }
                            }
                            else
                            {
                                // More cells than items: the remaining cells are marked empty.
                                graph.DrawString(MapContentControlResources.Empty, new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, new PointF((float)drawPoint.X + 10, (float)drawPoint.Y + 10));
                            }
                        }
                    }
                }
            }
        }
        #endregion setMilestoneMonitorLayoutCombo

        /// <summary>
        /// The Cancel handler disposes the form without raising the event. In-place edits already
        /// made to shared item objects, such as preset names and live flags, are not undone.
        /// </summary>
        private void dispose(object sender, EventArgs e)
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Gives access to the bold label placed next to the selected-map caption.
        /// </summary>
        public Label SelectedMap
        {
            set { this.mapLabel = value; }
            get { return this.mapLabel; }
        }

        /// <summary>
        /// Validates the seconds field before building, because createCurrentViewPoint parses it
        /// with int.Parse, which would throw. Input such as "abc" or "1.5" shows a message and
        /// keeps the form open, while negative whole numbers pass. After the event is raised the
        /// form disposes itself.
        /// </summary>
        private void applySettings_Click(object sender, EventArgs e)
        {
            if (_NewViewPointHandler != null)
            {
                int parsedSeconds;
                if (!int.TryParse(_TxtSecondsToShow.Text, out parsedSeconds))
                {
                    showInformationMessage("Invalid time", "The time in seconds to show must be a whole number.");
                    return;
                }
                // The second argument is the camera tree root's Tag, the map index, parsed as a
                // Guid. Text that is not in Guid format throws here.
                _NewViewPointHandler(this, new NewViewPointEvent(createCurrentViewPoint(), new Guid(cameraSelectionTreeView.Nodes[0].Tag.ToString())));
                Dispose(true);
            }
        }

        /// <summary>
        /// changes the camera-currentPresetName back in FIX to be stored as xml correctly
        /// </summary>
        /// <returns></returns>
        private MapViewPoint createCurrentViewPoint()
        {
            // The root's text is the viewpoint name, kept in sync with the name box by
            // _NameTextChanged, or "Viewpoint" if the name was never set.
            TreeNode viewpointNode = viewPointTreeView.Nodes[0];

            // The "FIX" rename changes the shared item objects themselves, so after Apply their
            // preset names read "FIX" again.
            foreach (object item in viewPointItems)
            {
                if (item.GetType() == typeof(MapPresetCam))
                {
                    MapPresetCam presetCam = item as MapPresetCam;
                    if (presetCam.PresetName.Equals("1. No Movement"))
                    {
                        presetCam.PresetName = "FIX";
                    }
                }
            }
            // Both reads return null when the key is absent, which passes the automatic layout on.
            CustomViewLayout monitorLayout_primary = monitorLayoutHash[DisplayType.Primary] as CustomViewLayout;
            // Already checked by applySettings_Click, so this parse succeeds on that path.
            int timeSeconds = int.Parse((_TxtSecondsToShow.Text));

            // Built from the current list object itself, not a copy, together with the position,
            // size and icon paths set in the constructor.
            return new MapViewPoint(viewPointId, viewpointNode.Text.ToString(), viewPointItems, viewId,
                 monitorLayout_primary, monitorLayoutHash[DisplayType.Smart_X_Display] as CustomLayout, timeSeconds, posX, posY, size,
                 this.imageActive, this.imageInactive);
        }

        /// <summary>
        /// Also called directly by Cancel and after Apply, which closes the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Some defaults shape behaviour: chkShowAll starts checked, so the camera
        /// tree starts with all cameras. _ChkLiveVideo starts checked, so new cameras default to
        /// live and the loop controls start hidden. The loop time has minimum and value 10, the
        /// seconds field starts at "0", and the layout combo holds a single "Auto" entry until
        /// updateLayoutCombo refills it. The form is top-most, Cancel is wired to dispose, and the
        /// preview's Paint handler is attached in the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cameraSelectionTreeView = new System.Windows.Forms.TreeView();
            this.viewPointTreeView = new System.Windows.Forms.TreeView();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.addSelected = new System.Windows.Forms.Button();
            this.removeSelected = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.applySettings = new System.Windows.Forms.Button();
            this.selectedMapLabel = new System.Windows.Forms.Label();
            this.mapLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.messageTitel = new System.Windows.Forms.Label();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this._CmbMonitorTypes = new System.Windows.Forms.ComboBox();
            this._PanelLayoutPreview = new System.Windows.Forms.Panel();
            this._CmbScreenIndex = new System.Windows.Forms.ComboBox();
            this._LblScreenIndex = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._LblLocalSystemMonitor = new System.Windows.Forms.Label();
            this._LblMatrixMonitor = new System.Windows.Forms.Label();
            this._LblMivaTorMonitor = new System.Windows.Forms.Label();
            this._LblLocalSystemMonitorValue = new System.Windows.Forms.Label();
            this._LblMatrixMonitorValue = new System.Windows.Forms.Label();
            this._LblMivaTorMonitorValue = new System.Windows.Forms.Label();
            this.chkShowAll = new System.Windows.Forms.CheckBox();
            this._BtnCarroussel = new System.Windows.Forms.Button();
            this._btnEmptyLabelViewItem = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._TxtSecondsToShow = new System.Windows.Forms.TextBox();
            this._CmbMonitorLayout = new ImageComboBox();
            this._cMnuPresetSelection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._BtnSelectView = new System.Windows.Forms.Button();
            this._ChkLiveVideo = new System.Windows.Forms.CheckBox();
            this._NumPlaybackLoopTime = new System.Windows.Forms.NumericUpDown();
            this._LblPlayLoopSec = new System.Windows.Forms.Label();
            this._LblPlayLoop = new System.Windows.Forms.Label();
            this.messagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumPlaybackLoopTime)).BeginInit();
            this.SuspendLayout();
            // 
            // cameraSelectionTreeView
            // 
            this.cameraSelectionTreeView.HideSelection = false;
            this.cameraSelectionTreeView.Location = new System.Drawing.Point(13, 42);
            this.cameraSelectionTreeView.Name = "cameraSelectionTreeView";
            this.cameraSelectionTreeView.Size = new System.Drawing.Size(277, 313);
            this.cameraSelectionTreeView.TabIndex = 3;
            this.cameraSelectionTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._NewMapTreeNodeSelected);
            // 
            // viewPointTreeView
            // 
            this.viewPointTreeView.HideSelection = false;
            this.viewPointTreeView.Location = new System.Drawing.Point(349, 42);
            this.viewPointTreeView.Name = "viewPointTreeView";
            this.viewPointTreeView.Size = new System.Drawing.Size(274, 313);
            this.viewPointTreeView.TabIndex = 4;
            this.viewPointTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._NewViewpointTreeNodeSelected);
            this.viewPointTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.viewPointTreeView_NodeMouseClick);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(480, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(143, 20);
            this.textBox1.TabIndex = 5;
            this.textBox1.TextChanged += new System.EventHandler(this._NameTextChanged);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.BackColor = System.Drawing.Color.Transparent;
            this.nameLabel.Location = new System.Drawing.Point(346, 19);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(85, 13);
            this.nameLabel.TabIndex = 6;
            this.nameLabel.Text = "Viewpoint name:";
            // 
            // addSelected
            // 
            this.addSelected.BackColor = System.Drawing.SystemColors.Control;
            this.addSelected.Location = new System.Drawing.Point(296, 125);
            this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(47, 23);
            this.addSelected.TabIndex = 7;
            this.addSelected.Text = ">>";
            this.addSelected.UseVisualStyleBackColor = false;
            this.addSelected.Click += new System.EventHandler(this.addSelectedClicked);
            // 
            // removeSelected
            // 
            this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
            this.removeSelected.Location = new System.Drawing.Point(296, 154);
            this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(47, 23);
            this.removeSelected.TabIndex = 8;
            this.removeSelected.Text = "<<";
            this.removeSelected.UseVisualStyleBackColor = false;
            this.removeSelected.Click += new System.EventHandler(this.removeSelectedClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
            this.cancelButton.Location = new System.Drawing.Point(817, 468);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(96, 23);
            this.cancelButton.TabIndex = 50;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.dispose);
            // 
            // applySettings
            // 
            this.applySettings.BackColor = System.Drawing.SystemColors.Control;
            this.applySettings.Location = new System.Drawing.Point(919, 468);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(96, 23);
            this.applySettings.TabIndex = 51;
            this.applySettings.Text = "Apply";
            this.applySettings.UseVisualStyleBackColor = false;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // selectedMapLabel
            // 
            this.selectedMapLabel.AutoSize = true;
            this.selectedMapLabel.BackColor = System.Drawing.Color.Transparent;
            this.selectedMapLabel.Location = new System.Drawing.Point(12, 19);
            this.selectedMapLabel.Name = "selectedMapLabel";
            this.selectedMapLabel.Size = new System.Drawing.Size(79, 13);
            this.selectedMapLabel.TabIndex = 11;
            this.selectedMapLabel.Text = "Selected Map: ";
            // 
            // mapLabel
            // 
            this.mapLabel.AutoSize = true;
            this.mapLabel.BackColor = System.Drawing.Color.Transparent;
            this.mapLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mapLabel.Location = new System.Drawing.Point(120, 16);
            this.mapLabel.Name = "mapLabel";
            this.mapLabel.Size = new System.Drawing.Size(0, 16);
            this.mapLabel.TabIndex = 12;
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
            // messagePanel
            // 
            this.messagePanel.BackColor = System.Drawing.Color.LemonChiffon;
            this.messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.messagePanel.Controls.Add(this.pictureBox3);
            this.messagePanel.Controls.Add(this.messageTitel);
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Location = new System.Drawing.Point(13, 442);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(610, 49);
            this.messagePanel.TabIndex = 15;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.Alert_16;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox3.Location = new System.Drawing.Point(3, 5);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(26, 35);
            this.pictureBox3.TabIndex = 16;
            this.pictureBox3.TabStop = false;
            // 
            // _CmbMonitorTypes
            // 
            this._CmbMonitorTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbMonitorTypes.FormattingEnabled = true;
            this._CmbMonitorTypes.Location = new System.Drawing.Point(814, 254);
            this._CmbMonitorTypes.Name = "_CmbMonitorTypes";
            this._CmbMonitorTypes.Size = new System.Drawing.Size(188, 21);
            this._CmbMonitorTypes.TabIndex = 16;
            this._CmbMonitorTypes.SelectedIndexChanged += new System.EventHandler(this._CmbMonitorTypes_SelectedIndexChanged);
            // 
            // _PanelLayoutPreview
            // 
            this._PanelLayoutPreview.BackColor = System.Drawing.Color.Black;
            this._PanelLayoutPreview.Location = new System.Drawing.Point(652, 42);
            this._PanelLayoutPreview.Name = "_PanelLayoutPreview";
            this._PanelLayoutPreview.Size = new System.Drawing.Size(350, 196);
            this._PanelLayoutPreview.TabIndex = 17;
            // 
            // _CmbScreenIndex
            // 
            this._CmbScreenIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._CmbScreenIndex.FormattingEnabled = true;
            this._CmbScreenIndex.Location = new System.Drawing.Point(507, 396);
            this._CmbScreenIndex.Name = "_CmbScreenIndex";
            this._CmbScreenIndex.Size = new System.Drawing.Size(116, 21);
            this._CmbScreenIndex.TabIndex = 18;
            this._CmbScreenIndex.SelectedIndexChanged += new System.EventHandler(this._CmbScreenIndex_SelectedIndexChanged);
            // 
            // _LblScreenIndex
            // 
            this._LblScreenIndex.AutoSize = true;
            this._LblScreenIndex.BackColor = System.Drawing.Color.Transparent;
            this._LblScreenIndex.Location = new System.Drawing.Point(331, 400);
            this._LblScreenIndex.Name = "_LblScreenIndex";
            this._LblScreenIndex.Size = new System.Drawing.Size(110, 13);
            this._LblScreenIndex.TabIndex = 19;
            this._LblScreenIndex.Text = "Monitor Screen index:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(649, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Monitor Layout preview:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(649, 257);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Monitor type:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(649, 284);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 23;
            this.label3.Text = "Layout:";
            // 
            // _LblLocalSystemMonitor
            // 
            this._LblLocalSystemMonitor.AutoSize = true;
            this._LblLocalSystemMonitor.BackColor = System.Drawing.Color.Transparent;
            this._LblLocalSystemMonitor.Location = new System.Drawing.Point(646, 315);
            this._LblLocalSystemMonitor.Name = "_LblLocalSystemMonitor";
            this._LblLocalSystemMonitor.Size = new System.Drawing.Size(111, 13);
            this._LblLocalSystemMonitor.TabIndex = 25;
            this._LblLocalSystemMonitor.Text = "Local System Monitor:";
            // 
            // _LblMatrixMonitor
            // 
            this._LblMatrixMonitor.AutoSize = true;
            this._LblMatrixMonitor.BackColor = System.Drawing.Color.Transparent;
            this._LblMatrixMonitor.Location = new System.Drawing.Point(646, 333);
            this._LblMatrixMonitor.Name = "_LblMatrixMonitor";
            this._LblMatrixMonitor.Size = new System.Drawing.Size(86, 13);
            this._LblMatrixMonitor.TabIndex = 26;
            this._LblMatrixMonitor.Text = "Milestone Matrix:";
            // 
            // _LblMivaTorMonitor
            // 
            this._LblMivaTorMonitor.AutoSize = true;
            this._LblMivaTorMonitor.BackColor = System.Drawing.Color.Transparent;
            this._LblMivaTorMonitor.Location = new System.Drawing.Point(646, 351);
            this._LblMivaTorMonitor.Name = "_LblMivaTorMonitor";
            this._LblMivaTorMonitor.Size = new System.Drawing.Size(84, 13);
            this._LblMivaTorMonitor.TabIndex = 27;
            this._LblMivaTorMonitor.Text = "Smart X-Display:";
            // 
            // _LblLocalSystemMonitorValue
            // 
            this._LblLocalSystemMonitorValue.AutoSize = true;
            this._LblLocalSystemMonitorValue.BackColor = System.Drawing.Color.Transparent;
            this._LblLocalSystemMonitorValue.Location = new System.Drawing.Point(811, 315);
            this._LblLocalSystemMonitorValue.Name = "_LblLocalSystemMonitorValue";
            this._LblLocalSystemMonitorValue.Size = new System.Drawing.Size(81, 13);
            this._LblLocalSystemMonitorValue.TabIndex = 29;
            this._LblLocalSystemMonitorValue.Text = "Auto calculated";
            // 
            // _LblMatrixMonitorValue
            // 
            this._LblMatrixMonitorValue.AutoSize = true;
            this._LblMatrixMonitorValue.BackColor = System.Drawing.Color.Transparent;
            this._LblMatrixMonitorValue.Location = new System.Drawing.Point(811, 333);
            this._LblMatrixMonitorValue.Name = "_LblMatrixMonitorValue";
            this._LblMatrixMonitorValue.Size = new System.Drawing.Size(72, 13);
            this._LblMatrixMonitorValue.TabIndex = 30;
            this._LblMatrixMonitorValue.Text = "As configured";
            // 
            // _LblMivaTorMonitorValue
            // 
            this._LblMivaTorMonitorValue.AutoSize = true;
            this._LblMivaTorMonitorValue.BackColor = System.Drawing.Color.Transparent;
            this._LblMivaTorMonitorValue.Location = new System.Drawing.Point(811, 351);
            this._LblMivaTorMonitorValue.Name = "_LblMivaTorMonitorValue";
            this._LblMivaTorMonitorValue.Size = new System.Drawing.Size(81, 13);
            this._LblMivaTorMonitorValue.TabIndex = 31;
            this._LblMivaTorMonitorValue.Text = "Auto calculated";
            // 
            // chkShowAll
            // 
            this.chkShowAll.AutoSize = true;
            this.chkShowAll.BackColor = System.Drawing.Color.Transparent;
            this.chkShowAll.Checked = true;
            this.chkShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowAll.Location = new System.Drawing.Point(15, 362);
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chkShowAll.Size = new System.Drawing.Size(176, 17);
            this.chkShowAll.TabIndex = 33;
            this.chkShowAll.Text = "Show all Cameras in the System";
            this.chkShowAll.UseVisualStyleBackColor = false;
            this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
            // 
            // _BtnCarroussel
            // 
            this._BtnCarroussel.BackColor = System.Drawing.SystemColors.Control;
            this._BtnCarroussel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._BtnCarroussel.Location = new System.Drawing.Point(296, 198);
            this._BtnCarroussel.Name = "_BtnCarroussel";
            this._BtnCarroussel.Size = new System.Drawing.Size(47, 28);
            this._BtnCarroussel.TabIndex = 35;
            this._BtnCarroussel.Text = "+";
            this._BtnCarroussel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnCarroussel.UseVisualStyleBackColor = false;
            this._BtnCarroussel.Click += new System.EventHandler(this._BtnCarrousselClicked);
            // 
            // _btnEmptyLabelViewItem
            // 
            this._btnEmptyLabelViewItem.BackColor = System.Drawing.SystemColors.Control;
            this._btnEmptyLabelViewItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._btnEmptyLabelViewItem.Location = new System.Drawing.Point(296, 232);
            this._btnEmptyLabelViewItem.Name = "_btnEmptyLabelViewItem";
            this._btnEmptyLabelViewItem.Size = new System.Drawing.Size(47, 28);
            this._btnEmptyLabelViewItem.TabIndex = 36;
            this._btnEmptyLabelViewItem.Text = "+";
            this._btnEmptyLabelViewItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._btnEmptyLabelViewItem.UseVisualStyleBackColor = false;
            this._btnEmptyLabelViewItem.Click += new System.EventHandler(this._btnSpecialViewItem_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(645, 387);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(282, 13);
            this.label4.TabIndex = 38;
            this.label4.Text = "Time in sec. to show on Smart XDisplay  ->  unlimited <= 0:";
            // 
            // _TxtSecondsToShow
            // 
            this._TxtSecondsToShow.Location = new System.Drawing.Point(961, 383);
            this._TxtSecondsToShow.Name = "_TxtSecondsToShow";
            this._TxtSecondsToShow.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._TxtSecondsToShow.Size = new System.Drawing.Size(41, 20);
            this._TxtSecondsToShow.TabIndex = 37;
            this._TxtSecondsToShow.Text = "0";
            // 
            // _CmbMonitorLayout
            // 
            this._CmbMonitorLayout.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._CmbMonitorLayout.FormattingEnabled = true;
            this._CmbMonitorLayout.ImageList = null;
            this._CmbMonitorLayout.Items.AddRange(new object[] {
            "Auto"});
            this._CmbMonitorLayout.Location = new System.Drawing.Point(814, 281);
            this._CmbMonitorLayout.Name = "_CmbMonitorLayout";
            this._CmbMonitorLayout.Size = new System.Drawing.Size(188, 21);
            this._CmbMonitorLayout.TabIndex = 21;
            this._CmbMonitorLayout.SelectedIndexChanged += new System.EventHandler(this._CmbMonitorLayout_SelectedIndexChanged);
            // 
            // _cMnuPresetSelection
            // 
            this._cMnuPresetSelection.Name = "_cMnuPresetSelection";
            this._cMnuPresetSelection.Size = new System.Drawing.Size(61, 4);
            this._cMnuPresetSelection.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._cMnuPresetSelection_ItemClicked);
            // 
            // _BtnSelectView
            // 
            this._BtnSelectView.BackColor = System.Drawing.SystemColors.Control;
            this._BtnSelectView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._BtnSelectView.Image = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.View_16;
            this._BtnSelectView.Location = new System.Drawing.Point(296, 42);
            this._BtnSelectView.Name = "_BtnSelectView";
            this._BtnSelectView.Size = new System.Drawing.Size(47, 28);
            this._BtnSelectView.TabIndex = 52;
            this._BtnSelectView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._BtnSelectView.UseVisualStyleBackColor = false;
            this._BtnSelectView.Click += new System.EventHandler(this._BtnSelectView_Click);
            // 
            // _ChkLiveVideo
            // 
            this._ChkLiveVideo.AutoSize = true;
            this._ChkLiveVideo.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._ChkLiveVideo.Checked = true;
            this._ChkLiveVideo.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkLiveVideo.Location = new System.Drawing.Point(543, 360);
            this._ChkLiveVideo.Name = "_ChkLiveVideo";
            this._ChkLiveVideo.Size = new System.Drawing.Size(76, 17);
            this._ChkLiveVideo.TabIndex = 53;
            this._ChkLiveVideo.Text = "Live Video";
            this._ChkLiveVideo.UseVisualStyleBackColor = true;
            this._ChkLiveVideo.CheckedChanged += new System.EventHandler(this._ChkLiveVideo_CheckedChanged);
            // 
            // _NumPlaybackLoopTime
            // 
            this._NumPlaybackLoopTime.Location = new System.Drawing.Point(402, 359);
            this._NumPlaybackLoopTime.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._NumPlaybackLoopTime.Name = "_NumPlaybackLoopTime";
            this._NumPlaybackLoopTime.Size = new System.Drawing.Size(61, 20);
            this._NumPlaybackLoopTime.TabIndex = 54;
            this._NumPlaybackLoopTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._NumPlaybackLoopTime.Visible = false;
            // 
            // _LblPlayLoopSec
            // 
            this._LblPlayLoopSec.AutoSize = true;
            this._LblPlayLoopSec.Location = new System.Drawing.Point(469, 361);
            this._LblPlayLoopSec.Name = "_LblPlayLoopSec";
            this._LblPlayLoopSec.Size = new System.Drawing.Size(27, 13);
            this._LblPlayLoopSec.TabIndex = 55;
            this._LblPlayLoopSec.Text = "sec.";
            this._LblPlayLoopSec.Visible = false;
            // 
            // _LblPlayLoop
            // 
            this._LblPlayLoop.AutoSize = true;
            this._LblPlayLoop.Location = new System.Drawing.Point(346, 361);
            this._LblPlayLoop.Name = "_LblPlayLoop";
            this._LblPlayLoop.Size = new System.Drawing.Size(50, 13);
            this._LblPlayLoop.TabIndex = 56;
            this._LblPlayLoop.Text = "Play loop";
            this._LblPlayLoop.Visible = false;
            // 
            // CreateViewPointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1018, 503);
            this.Controls.Add(this._LblPlayLoop);
            this.Controls.Add(this._LblPlayLoopSec);
            this.Controls.Add(this._NumPlaybackLoopTime);
            this.Controls.Add(this._ChkLiveVideo);
            this.Controls.Add(this._BtnSelectView);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._TxtSecondsToShow);
            this.Controls.Add(this._btnEmptyLabelViewItem);
            this.Controls.Add(this._BtnCarroussel);
            this.Controls.Add(this.chkShowAll);
            this.Controls.Add(this._LblMivaTorMonitorValue);
            this.Controls.Add(this._LblMatrixMonitorValue);
            this.Controls.Add(this._LblLocalSystemMonitorValue);
            this.Controls.Add(this._LblMivaTorMonitor);
            this.Controls.Add(this._LblMatrixMonitor);
            this.Controls.Add(this._LblLocalSystemMonitor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._CmbMonitorLayout);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._LblScreenIndex);
            this.Controls.Add(this._CmbScreenIndex);
            this.Controls.Add(this._PanelLayoutPreview);
            this.Controls.Add(this._CmbMonitorTypes);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.mapLabel);
            this.Controls.Add(this.selectedMapLabel);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.removeSelected);
            this.Controls.Add(this.addSelected);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.viewPointTreeView);
            this.Controls.Add(this.cameraSelectionTreeView);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateViewPointForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Create new Viewpoint";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumPlaybackLoopTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
