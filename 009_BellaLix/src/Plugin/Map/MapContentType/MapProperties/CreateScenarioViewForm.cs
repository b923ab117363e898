/*
 * Form for building a scenario: for each monitor, it picks one view point or one camera preset
 * from a source tree. It then hands the result to a subscriber as a ScenarioView. The monitor
 * combo and the scenario tree share one order, so root node i of scenarioViewTreeView is always
 * monitor i of monitorCombo. The add, remove and apply handlers index the tree through the combo's
 * SelectedIndex. Selecting a node in the scenario tree runs updatePreview, which fills
 * monViewPoint, layoutRects and currentDisplayType. The preview panel's Paint handler then reads
 * those fields to draw the monitor layout. setCurrentConfiguration replays a stored scenario by
 * selecting nodes and clicking the add button in code.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;
#endregion
namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{

    public class CreateScenarioViewForm : Form
    {

        /// <summary>
        /// Image fields kept on the form; the code shown never assigns or reads them.
        /// </summary>
        private Image closeActiv, closeInactiv, dragActiv, dragInactiv;
        private Point mouse_pos;
		private bool mouse_is_down = false;

        /// <summary>
        /// Alarm id assigned through AlarmId; Guid.Empty means no alarm has been set.
        /// </summary>
        private Guid _AlarmId = Guid.Empty;

        /// <summary>
        /// Reference subtrees for the source tree's cameras and view points; removeSelectedClicked
        /// only removes a node whose Tag matches a child of one of these. Both must be set through
        /// their properties before removing.
        /// </summary>
        private TreeNode savedViewNode_Camera, savedViewNode_Viewpoint;

        /// <summary>
        /// Static, so every construction of this form reloads them and they are shared by all
        /// instances.
        /// </summary>
        public static Image TreeImageEye, TreeImageMonitor, TreeImageAlarm, TreeImageRecorder, TreeImageCamera, TreeImagePreset;
        /// <summary>
        /// Shared list whose insertion order fixes the image indexes: 0 eye, 1 monitor, 2 recorder,
        /// 3 camera, 4 preset, 5 alarm. Nodes built here use index 1 for monitors.
        /// </summary>
        public static ImageList _TreeImageList;

		/// <summary>
		/// Parallel title and text tables filled by updateCulture and read by index in
		/// showInformationMessage; the two arrays must keep the same order.
		/// </summary>
		public static String[] MESSAGETITEL, MESSAGE;

        #region Member Vars

        /// <summary>
        /// Identity of the scenario being built; a new Guid per form unless a caller replaces it
        /// through ScenarioViewGuid to edit an existing scenario.
        /// </summary>
        private Guid scenarioViewGuid;
        private BellaLix.MIPPlugin.SmartControlRoom.Client.MapViewItem _viewItem;
        /// <summary>
        /// Layout cells of the previewed monitor in reference-grid units (1000x1000, or 1600x900
        /// for one case), scaled to the panel in _PanelLayoutPreview_Paint.
        /// </summary>
        private Rectangle[] layoutRects;
        private Monitor.DisplayType currentDisplayType;
        /// <summary>
        /// View point currently previewed; set by updatePreview and read by the Paint handler. It
        /// stays null until the first preview, so Paint draws nothing before that.
        /// </summary>
        private MapViewPoint monViewPoint;
        private TreeView viewPointSelectTreeView;
        private TreeView scenarioViewTreeView;
        private Label alertMonitorLabel;
        private System.Windows.Forms.Button addSelected;
        private System.Windows.Forms.Button removeSelected;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.Button applySettings;
        /// <summary>
        /// Raised by applySettings_Click with the built ScenarioView; without a subscriber Apply
        /// does nothing.
        /// </summary>
        public event NewScenarioViewHandler _NewScenarioViewHandler;
        private Label scenarioNameLabel;
        private Label scenarioLabel;
        private Label messageLabel;
        private Label messageTitel;
        private Panel messagePanel;
        private PictureBox pictureBox3;
        private ComboBox monitorCombo;
        private TextBox _TxtScenarioName;
        private Label lblMonitorPreview;
        private Panel _PanelLayoutPreview;
        private ComboBox mapShowCombo;
        private Label mapShowLabel;
        private TextBox _TxtDescription;
        private Label _LblDescription;
        private CheckBox _ChkIsManualScenario;
        private DropDownTreeView dropDownTreeView1;
        /// <summary>
        /// True only while the previewed Smart X display shows its stored non-system layout, which
        /// switches Paint to the 1600x900 grid.
        /// </summary>
        private bool useMivaTorCustomLayout = false;
        private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructor, Destructor

		/// <summary>
		///  Constructs a new instance of this class. 
		/// </summary>
		public CreateScenarioViewForm(BellaLix.MIPPlugin.SmartControlRoom.Client.MapViewItem viewItem)
			: base()
		{


			// Source of the maps and their view points; the map combo, the preview lookup and
			// createCurrentScenarioView all read from it.
			this._viewItem = viewItem;
            _AlarmId = Guid.Empty;

            // Resource names are built from the assembly name, so the images must be embedded
            // under that prefix in the resources.MapContentType folder.
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string myNamespace = myAssembly.GetName().Name;
            TreeImageEye = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.eye_16.png"));
            TreeImageMonitor = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.AlertMonitor.png"));
            TreeImageRecorder = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.Server 16 n p.png"));
            TreeImageCamera = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.Camera 16 n p.png"));
            TreeImagePreset = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.preset.gif"));
            TreeImageAlarm = Image.FromStream(myAssembly.GetManifestResourceStream(myNamespace + ".resources.MapContentType.Alert_16.png"));

            // Adding order below defines the ImageIndex values used by every tree node of this
            // form.
            _TreeImageList = new ImageList();
            _TreeImageList.Images.Add(TreeImageEye);
            _TreeImageList.Images.Add(TreeImageMonitor);
            _TreeImageList.Images.Add(TreeImageRecorder);
            _TreeImageList.Images.Add(TreeImageCamera);
            _TreeImageList.Images.Add(TreeImagePreset);
            _TreeImageList.Images.Add(TreeImageAlarm);


			// Controls exist only after this call, so the culture texts, the theme and the
			// handlers are set after it.
			InitializeComponent();

            updateCulture();

            updateFormTheme();

            // Attached here rather than in InitializeComponent; the handler depends on fields
            // filled by updatePreview.
            _PanelLayoutPreview.Paint += new PaintEventHandler(_PanelLayoutPreview_Paint);

            viewPointSelectTreeView.ImageList = _TreeImageList;
            scenarioViewTreeView.ImageList = _TreeImageList;

            // The message panel starts hidden and is shown only by showInformationMessage;
            // selecting in either tree hides it again.
            messagePanel.Visible = false;

            scenarioViewGuid = Guid.NewGuid();
		
		}
        #endregion


        #region Theme
        /// <summary>
        /// Takes the form's colours from the client theme. Buttons and the message panel keep black
        /// text because their backgrounds are set to Control and LemonChiffon in
        /// InitializeComponent, which the theme text colour could make unreadable.
        /// </summary>
        private void updateFormTheme()
        {
            BackColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.BackgroundColor;
            ForeColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.TextColor;

            this.addSelected.ForeColor = System.Drawing.Color.Black;
            this.removeSelected.ForeColor = System.Drawing.Color.Black;
            this.applySettings.ForeColor = System.Drawing.Color.Black;
            this.cancel.ForeColor = System.Drawing.Color.Black;
            this.messagePanel.ForeColor = System.Drawing.Color.Black;

        }
        #endregion


        /// <summary>
        /// Cancel handler: disposes the form without raising _NewScenarioViewHandler, so nothing
        /// built here is kept.
        /// </summary>
        private void dispose(object sender, EventArgs e)
        {
            Dispose(true);
        }

        public Guid ScenarioViewGuid
        {
            get { return scenarioViewGuid; }
            set { scenarioViewGuid = value; }
        }

        public bool IsManualScenario
        {
            get { return _ChkIsManualScenario.Checked; }
            set { _ChkIsManualScenario.Checked = value; }
        }


        /// <summary>
        /// Setting a non-empty id checks the matching alarm in the drop-down tree. The tree needs a
        /// first root node already filled, because only its direct children are searched.
        /// </summary>
        public Guid AlarmId
        {
            get { return _AlarmId; }
            set
            {
                _AlarmId = value;
                // Compares string forms, so a value equal to Guid.Empty skips the tree search
                // entirely.
                if (!_AlarmId.ToString().Equals(Guid.Empty.ToString()))
                {
                    foreach (TreeNode node in dropDownTreeView1.AlarmTreeView.Nodes[0].Nodes)
                    {
                        // Only the first child whose Tag text equals the id is checked; other
                        // nodes keep their state.
                        if (node.Tag.ToString().Equals(_AlarmId.ToString()))
                        {
                            node.Checked = true;
                            break;
                        }
                    }
                }

            }
        }

        public String ScenarioName
        {
            get { return _TxtScenarioName.Text; }
            set { _TxtScenarioName.Text = value;
        }
        }

        public String ScenarioDescription
        {
            get { return _TxtDescription.Text; }
            set { _TxtDescription.Text = value; }
        }

        #region Propperties
        public TreeView ViewPointSelectTreeView
        {
            get { return viewPointSelectTreeView; }
            set { viewPointSelectTreeView = value;
        }
        }

        public TreeNode SavedTreeNode_Camera
        {
            set { savedViewNode_Camera = value;
        }
        }
		/// <summary>
		/// Source subtree of view points used by getSavedNodeViewpoint.
		/// </summary>
		public TreeNode SavedTreeNode_Viewpoint
		{
			set { savedViewNode_Viewpoint = value;
		}
		}

        public TreeView ScenarioViewTreeView
        {
            get { return scenarioViewTreeView; }
            set { scenarioViewTreeView = value;
        }
        }


        /// <summary>
        /// Passes straight through to the drop-down control, whose AlarmGuid is what
        /// createCurrentScenarioView stores.
        /// </summary>
        public TreeView AlarmSelectionTreeView
        {
            get { return dropDownTreeView1.AlarmTreeView; }
            set { dropDownTreeView1.AlarmTreeView = value;
        }
		}

        #endregion

        /// <summary>
        /// Some methodes to add Monitor and ViewPoints to the ScenarioViewer-Tree.
        /// </summary>
        #region Methodes
        //add all monitors
		private void initEmptyScenarioViewTree(List<Monitor> monitors)
		{
			// Builds one root node per monitor in list order, with the Monitor object in Tag. This
			// order must match monitorCombo's items, since the handlers address roots by the combo
			// index.
			TreeView tv = scenarioViewTreeView;
            tv.Scrollable = true;
            tv.BeginUpdate();
            tv.Nodes.Clear();
            for (int i = 0; i < monitors.Count; i++)
            {
                TreeNode node = new TreeNode();
                node.Text = monitors[i].Name;
                node.Tag = monitors[i];
                node.ImageIndex = 1;
                node.SelectedImageIndex = 1;
                tv.Nodes.Add(node);
            }
            tv.EndUpdate();
		}

        /// <summary>
        /// Must run after the tree's source data is ready. Adds names in the same order as the tree
        /// roots, then attaches the change handler. Setting SelectedIndex to the last monitor fires
        /// that handler, which selects the last root and starts a preview. With an empty list the
        /// index becomes -1 and nothing is selected.
        /// </summary>
        public void updateMonitorCombo(List<Monitor> monitors)
        {
            foreach (Monitor mon in monitors)
            {
                monitorCombo.Items.Add(mon.Name);
            }
			initEmptyScenarioViewTree(monitors);
            // Attached after the tree is built, so the handler's index into
            // scenarioViewTreeView.Nodes finds a node.
            monitorCombo.SelectedIndexChanged += new EventHandler(monitorChangedEvent);
            monitorCombo.SelectedIndex = monitors.Count - 1;
        }

        /// <summary>
        /// Lists all maps by name and selects the one whose MapIndex text equals initMapGuid. If
        /// none matches and the id is not empty, it calls itself again with the view item's
        /// SelectedMap. An empty id leaves the combo without a selection. Errors while filling are
        /// shown in a message box.
        /// </summary>
        public void updateMapCombo(Guid initMapGuid)
        {
            bool lFoundInit = false;
            try
            {
                mapShowCombo.Items.Clear();
                for (int i = 0; i < _viewItem.Maps.Count; i++)
                {
                    mapShowCombo.Items.Add(_viewItem.Maps[i].MapName);
                    if (_viewItem.Maps[i].MapIndex.ToString().Equals(initMapGuid.ToString()))
                    {
                        mapShowCombo.SelectedIndex = i;
                        lFoundInit = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            if (!lFoundInit)
            {
                if (!initMapGuid.ToString().Equals(Guid.Empty.ToString()))
                {
                    updateMapCombo(_viewItem.SelectedMap);
                }
            }
        }

        /// <summary>
        /// Recomputes what the preview panel shows for the monitor of the selected scenario node.
        /// It looks up the assigned view point and picks the layout rectangles by monitor type,
        /// then repaints. Any exception is swallowed, and the panel is still refreshed with
        /// whatever state was reached.
        /// </summary>
        void updatePreview()
        {
            try
            {
                int iCount = 0;
                // Reset on every call, so a MivaTor layout from a previously previewed monitor
                // does not switch the paint grid to 1600x900.
                useMivaTorCustomLayout = false;
                _PanelLayoutPreview.Controls.Clear();
                TreeNode selNode = scenarioViewTreeView.SelectedNode;
                if (selNode != null)
                {
                    if (selNode.Parent != null)
                    {
                        // Climbs one level so a node added under a monitor previews that monitor.
                        selNode = selNode.Parent;
                    }

                    Monitor mon = selNode.Tag as Monitor;
                    monViewPoint = new MapViewPoint();
                    // Only the monitor's first child is matched against the view point ids of all
                    // maps. A camera node there finds no match, and monViewPoint stays the fresh
                    // MapViewPoint.
                    if (selNode.Nodes.Count > 0)
                    {
                        foreach (MapItem mapItem in _viewItem.Maps)
                        {
                            // Stops scanning further maps once the inner loop has found the view
                            // point.
                            if (monViewPoint.ViewPointId != Guid.Empty)
                            {
                                break;
                            }
                            foreach (MapViewPoint viewPt in mapItem.MapViewPoints)
                            {
                                if (viewPt.ViewPointId.ToString().Equals(selNode.Nodes[0].Tag.ToString()))
                                {
                                    monViewPoint = viewPt;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A monitor with nothing assigned only repaints; monViewPoint was just
                        // replaced, so the old layout is not drawn again.
                        _PanelLayoutPreview.Refresh();
                        return;
                    }
                    if (monViewPoint.ViewPointItem != null)
                    {
                        iCount = monViewPoint.ViewPointItem.Count;
                    }

                    currentDisplayType = mon.Type;
                    // Secondary and Smart monitors use the stored system layout. Without one, they
                    // use an auto layout for the item count, for example 4 items giving the
                    // automatically calculated 4-cell layout.
                    if (mon.Type == Monitor.DisplayType.Secondary || mon.Type == Monitor.DisplayType.Smart)
                    {
                        if (monViewPoint.SystemMonitorLayout == null)
                        {
							var l = MIPPlugin.SmartControlRoom.CustomViewLayout.getAutoCalculatedLayout(iCount);
                            layoutRects = l.Rectangles;
                        }
                        else
                        {
                            layoutRects = monViewPoint.SystemMonitorLayout.Rectangles;
                        }

                    }
                    else if (mon.Type == Monitor.DisplayType.MilestoneMatrix)
                    {
                        //here no customLayout exists.
                        layoutRects = new Rectangle[0];
                        Label lbl = new Label();
                        lbl.Text = "The View Layouts on the Milestone Matrix Monitors are configuration dependent!";
                        lbl.Location = new Point(20, 50);
                        lbl.Size = new Size(_PanelLayoutPreview.Width - 40, 50);
                        lbl.ForeColor = Color.White;
                        lbl.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular);
                        _PanelLayoutPreview.Controls.Add(lbl);

                    }
                    else if (mon.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        // A Smart X display uses its system layout only when it is a Smart RC and
                        // a layout is stored. Otherwise it uses the MivaTor layout, or failing
                        // that an auto layout from the item count.
                        if ((mon as X_Display).IsSmartRC && monViewPoint.SystemMonitorLayout != null)
                        {

                            layoutRects = monViewPoint.SystemMonitorLayout.Rectangles;
                        }
                        else
                        {
                            if (monViewPoint.JohnLayMonitorLayout == null)
                            {
                                layoutRects = SELRANO.Milestone.SmartXDisplay.UI.CustomLayouts.CustomLayout.getAutoCalculatedLayout(iCount).Rectangles;
                            }
                            else
                            {
                                useMivaTorCustomLayout = true;
                                layoutRects = monViewPoint.JohnLayMonitorLayout.Rectangles;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            _PanelLayoutPreview.Refresh();


        }

        /// <summary>
        /// Draws each layout cell as a white rectangle scaled from the reference grid to the panel.
        /// The cell is labelled with its item's camera group and name, its carousel cameras, or a
        /// red "Empty" when the view point has fewer items than cells.
        /// </summary>
        void _PanelLayoutPreview_Paint(object sender, PaintEventArgs e)
        {
            if (monViewPoint != null && monViewPoint.ViewPointId != Guid.Empty)
            {
                if (layoutRects != null)
                {
                    if (layoutRects.Length > 0)
                    {
                        Graphics g = e.Graphics;
                        //standard-display size is 1000x1000
                        double refGridX = 1000;
                        double refGridY = 1000;

                        //for smart-display size is 1600x900
                        if (currentDisplayType == Monitor.DisplayType.Smart_X_Display && useMivaTorCustomLayout)
                        {
                            // Only a Smart X display showing its MivaTor layout uses the 1600x900
                            // grid. Its system layouts, auto-calculated layouts and every other
                            // monitor type are scaled on 1000x1000.
                            refGridX = 1600;
                            refGridY = 900;
                        }
                        // Each position and size works out to panel size × value ÷ grid. For a
                        // 255x150 panel on the 1000 grid, a cell at X=500, Y=0, W=500, H=1000
                        // gives zoomX 2 and width 127. It gives height 150 and x 127, and y stays
                        // 0.
                        for (int i = 0; i < layoutRects.Length; i++)
                        {
                            
                            //calculate the x,y and position
                            double zoomX = refGridX / layoutRects[i].Width;
                            double fwidth = (_PanelLayoutPreview.Width / zoomX);
                            //and the y,h position
                            double zoomY = refGridY / layoutRects[i].Height;
                            double fheight = (_PanelLayoutPreview.Height / zoomY);

                            double zoomOffX = 1;
                            double fx = 0;
                            // A zero X or Y is handled apart, since dividing the grid by it would
                            // give an infinite zoom; the offset is simply 0.
                            if (layoutRects[i].X != 0)
                            {
                                zoomOffX = refGridX / (layoutRects[i].X);
                                fx = _PanelLayoutPreview.Width / zoomOffX;
                            }

                            double zoomOffY = 1;
                            double fy = 0;
                            if (layoutRects[i].Y != 0)
                            {
                                zoomOffY = refGridY / (layoutRects[i].Y) ;
                                fy = _PanelLayoutPreview.Height / zoomOffY;
                            }
                            Point pnt = new Point((int)fx, (int)fy);
                            Size sz = new Size((int)fwidth, (int)fheight);
                            Rectangle rect = new Rectangle(pnt, sz);
                            g.DrawRectangle(Pens.White, rect);


                            if (monViewPoint.ViewPointId != Guid.Empty)
                            {
                                // Cells beyond the view point's item count are drawn as empty.
                                if (i < monViewPoint.ViewPointItem.Count)
                                {
                                    string displayString = "";
                                    string displayGroup = "";
                                    string displayCameraName = "???";
                                    if (monViewPoint.ViewPointItem[i].GetType() == typeof(MapPresetCam))
                                    {
                                        try
                                        {
                                            VideoOS.Platform.Item cameraItem = VideoOS.Platform.Configuration.Instance.GetItem((monViewPoint.ViewPointItem[i] as MapPresetCam).CameraGuid, VideoOS.Platform.Kind.Camera);
                                            if (cameraItem != null)
                                            {
                                                // Camera names in the form "[group] name" are split
                                                // at the first ']'. For "[Lobby] Cam 1", pos is 7,
                                                // so the group is "[Lobby]" and the name is "Cam 1"
                                                // after skipping the one character following ']'.
                                                // Without ']', pos is 0, the group is empty and the
                                                // whole name is used.
                                                string sCam = cameraItem.Name;
                                                int pos = sCam.IndexOf("]") + 1;
                                                displayGroup = sCam.Substring(0, pos);
                                                if (pos > 0)
                                                {
                                                    displayCameraName = sCam.Substring(pos + 1, sCam.Length - pos - 1);
                                                }
                                                else
                                                {
                                                    displayCameraName = sCam;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        displayString = displayCameraName;
                                        // Text width is estimated at 5 pixels per character. In a
                                        // 100-pixel cell, a longer string is cut to 20 characters
                                        // and followed by "..".
                                        if ((displayGroup.Length * 5) > rect.Width)
                                        {
                                            displayGroup = displayGroup.Substring(0, rect.Width / 5);
                                            displayGroup += "..";
                                        }
                                        if ((displayString.Length * 5) > rect.Width)
                                        {
                                            displayString = displayString.Substring(0, rect.Width / 5);
                                            displayString += "..";
                                        }
                                    }
                                    else if (monViewPoint.ViewPointItem[i].GetType() == typeof(CarrousselViewItem))
                                    {
                                        // A carousel cell lists the name of each of its cameras on
                                        // its own line; cameras not found in the configuration are
                                        // left out.
                                        displayGroup = "Carroussel: ";
                                        foreach (CarrousselItem item in (monViewPoint.ViewPointItem[i] as CarrousselViewItem).CarrousselItems)
                                        {
                                            VideoOS.Platform.Item cameraItem = VideoOS.Platform.Configuration.Instance.GetItem(item.CamId, VideoOS.Platform.Kind.Camera);
                                            if (cameraItem != null)
                                            {
                                                displayString = displayString + cameraItem.Name + "\n";
                                            }
                                        }
                                    }
                                    g.DrawString(displayGroup, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new PointF(pnt.X + 2, pnt.Y + 10));
                                    g.DrawString(displayString, new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular), Brushes.White, new PointF(pnt.X + 2, pnt.Y + 25));

                                }
                                else
                                {
                                    g.DrawString("Empty", new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold), Brushes.Red, new PointF(pnt.X + 10, pnt.Y + 10));
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// True for a leaf that has a parent other than the "Viewpoints" node, which the source
        /// tree uses for presets under a camera. The match on "Viewpoints" is by exact text.
        /// </summary>
        private bool isCameraPresetNodeInViewTree(TreeNode node1)
        {
            if (node1.Parent != null)
            {
                //camera preset
                if (node1.Nodes.Count == 0 && !node1.Parent.Text.Equals("Viewpoints"))
                {
                    return true;
                }
                else
                {
                    return false;

                }

            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Finds the child of the saved camera subtree whose Tag text equals the node's Tag, or
        /// returns null. As a side effect it writes that tag into messageLabel.
        /// </summary>
        private TreeNode getSavedNodeCamera(TreeNode node1)
        {
            for (int i = 0; i < savedViewNode_Camera.Nodes.Count; i++)
            {
                if (node1.Tag.ToString().Equals(savedViewNode_Camera.Nodes[i].Tag.ToString()))
                {
                    this.messageLabel.Text = savedViewNode_Camera.Nodes[i].Tag.ToString();
                    return savedViewNode_Camera.Nodes[i];
                }

            }
            return null;
        }

        /// <summary>
        /// True for a leaf directly under the node titled "Viewpoints".
        /// </summary>
        private bool isViewPointNodeViewTree(TreeNode node1)
        {

            if (node1.Parent != null)
            {
                //viewPoint
				if (node1.Nodes.Count == 0 && node1.Parent.Text.Equals("Viewpoints"))
                {
                    return true;
                }
                else
                {
                    return false;

                }

            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Same lookup as getSavedNodeCamera, over the saved view point subtree.
        /// </summary>
        private TreeNode getSavedNodeViewpoint(TreeNode node1)
        {
            for (int i = 0; i < savedViewNode_Viewpoint.Nodes.Count; i++)
            {
                if (node1.Tag.ToString().Equals(savedViewNode_Viewpoint.Nodes[i].Tag.ToString()))
                {
                    this.messageLabel.Text = savedViewNode_Viewpoint.Nodes[i].Tag.ToString();
                    return savedViewNode_Viewpoint.Nodes[i];
                }

            }
            return null;
        }



        /// <summary>
        /// Returns a new holder node with clones of the monitor's leaf children. In the scenario
        /// tree these are view points, because camera entries always carry one preset child.
        /// </summary>
        private TreeNode getViewPointNodeOf(TreeNode monitorNode)
        {
            TreeNode newNode = new TreeNode();
            for (int i = 0; i < monitorNode.Nodes.Count; i++)
            {
                if (isViewPointNode(monitorNode.Nodes[i]))
                {

                    TreeNode node1 = monitorNode.Nodes[i].Clone() as TreeNode;
                    newNode.Nodes.Add(node1);
                }
            }
            return newNode;
        }

        /// <summary>
        /// Scenario tree rule: a leaf under a monitor is a view point.
        /// </summary>
        private Boolean isViewPointNode(TreeNode node)
        {
            //viesPoint
            if (node.Nodes.Count == 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Scenario tree rule: a node with exactly one child is a camera carrying its preset.
        /// </summary>
        private bool isCameraNode(TreeNode node)
        {
            //camera
            if (node.Nodes.Count == 1)
            {
                return true;
            }
            return false;
        }
        private TreeNode getCameraNodesOf(TreeNode monitorNode)
        {
            TreeNode newNode = new TreeNode();
            for (int i = 0; i < monitorNode.Nodes.Count; i++)
            {
                if (isCameraNode(monitorNode.Nodes[i]))
                {

                    TreeNode node1 = monitorNode.Nodes[i].Clone() as TreeNode;
                    newNode.Nodes.Add(node1);
                }
            }
            return newNode;
        }

        /// <summary>
        /// Returns the configured camera name, or an empty string when the camera is unknown or the
        /// lookup throws.
        /// </summary>
        private string getNameOfCamera(Guid camera)
        {
            String s = "";
            try
            {
                VideoOS.Platform.Item item = VideoOS.Platform.Configuration.Instance.GetItem(camera, VideoOS.Platform.Kind.Camera);
                if (item != null)
                {
                    s = item.Name;
                }
            }
            catch (Exception)
            {
            }
            return s;
        }

        private bool checkedIsPreset(TreeNode node1)
        {
            if (node1.Nodes.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Codes index the tables built in updateCulture: 0 no camera or preset selected, 1 several
        /// presets, 2 root selected, 3 only one entry per monitor. A code of 4 or more throws.
        /// </summary>
        private void showInformationMessage(int messageTitel, int message)
        {
            messagePanel.Visible = true;
            this.messageTitel.Text = MESSAGETITEL[messageTitel];
            this.messageLabel.Text = MESSAGE[message];
        }
		private void showInformationMessage( string messageTitel, string message )
		{
			messagePanel.Visible = true;
			this.messageTitel.Text = messageTitel;
			this.messageLabel.Text = message;
		}
		#endregion

        #region Button and Nodeselect events
        /// <summary>
        /// Copies the selected source node under the monitor chosen in monitorCombo, but only if
        /// that monitor has no entry yet (otherwise message 3). A camera with exactly one preset is
        /// replaced by that preset. A camera with several presets is expanded, and message 1 asks
        /// for a preset choice. Selecting the new node runs the preview.
        /// </summary>
        private void addSelectedClicked(object sender, EventArgs e)
        {
            if (viewPointSelectTreeView.SelectedNode != null)
            {
                TreeNode node = viewPointSelectTreeView.SelectedNode;
                if (scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex].Nodes.Count == 0)
                {

                    bool isPreset = isCameraPresetNodeInViewTree(node);
                    bool isViewPoint = isViewPointNodeViewTree(node);

                    bool isRootNode = false;
                    if (!isPreset && !isViewPoint)
                    {
                        if (node.Parent != null)
                        {
                            // A node with one child outside "Viewpoints" is a camera with a single
                            // preset, so the preset is taken directly.
                            if (node.Nodes.Count == 1 && !(node.Parent.Text.Equals("Viewpoints")))
                            {
                                node = node.FirstNode;
                                isPreset = true;
						}
						else
						{
                                // Several children: the node is expanded so a preset can be
                                // picked, and message 1 follows below.
                                node.Expand();
                            }

					}
                        else
                        {
                            isRootNode = true;
						}
					}


                    //add the camera preset
                    if (isPreset)
                    {
                        // The preset is stored as a copy of its camera node with a copy of the
                        // preset beneath it. That one-child shape is what isCameraNode and
                        // createCurrentScenarioView rely on.
                        TreeNode cameraNode = new TreeNode();
                        cameraNode.Text = node.Parent.Text;
                        cameraNode.Tag = node.Parent.Tag;
                        cameraNode.ImageIndex = node.Parent.ImageIndex;
                        cameraNode.SelectedImageIndex = node.Parent.SelectedImageIndex;
                        TreeNode presetNode = new TreeNode();
                        presetNode.Text = node.Text;
                        presetNode.Tag = node.Tag;
                        presetNode.ImageIndex = node.ImageIndex;
                        presetNode.SelectedImageIndex = node.SelectedImageIndex;
                        cameraNode.Nodes.Add(presetNode);
                        cameraNode.Expand();

                        //update the selected Monitor
                        scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex].Nodes.Add(cameraNode);
                        scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex].Expand();
                        scenarioViewTreeView.SelectedNode = cameraNode;
                    }
                    else if (isViewPoint)
                    {
                        // A view point is stored as a leaf directly under the monitor, which
                        // isViewPointNode identifies it by.
                        TreeNode viewNode = new TreeNode();
                        viewNode.Text = node.Text;
                        viewNode.Tag = node.Tag;
                        viewNode.ImageIndex = node.ImageIndex;
                        viewNode.SelectedImageIndex = node.SelectedImageIndex;
                        viewNode.Expand();

                        //update the selected Monitor
                        scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex].Nodes.Add(viewNode);
                        scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex].Expand();
                        scenarioViewTreeView.SelectedNode = viewNode;
                    }
                    else
                    {
                        if (!isRootNode)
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
                    showInformationMessage(3, 3);
                }

            }
            else
            {
                showInformationMessage(0, 0);
            }
        }

        /// <summary>
        /// Removes the selected scenario entry. A preset is lifted to its camera node, and camera
        /// entries are told apart from view points by child count. The node is removed only when
        /// its Tag is found in the matching saved subtree and the source tree has a root of the
        /// right kind. A selected monitor root gives message 2, and no selection gives message 0.
        /// </summary>
        private void removeSelectedClicked(object sender, EventArgs e)
        {
            if (scenarioViewTreeView.SelectedNode != null)
            {

                TreeNode selNode = scenarioViewTreeView.SelectedNode;
                bool isPreset = false;
                if (selNode.Parent != null)
                {
                    // A leaf two levels down is a preset; the whole camera entry is removed rather
                    // than only the preset.
                    if (selNode.Nodes.Count == 0 && selNode.Parent.Parent != null)
                    {
                        selNode = selNode.Parent;
                        isPreset = true;
					}
					if (selNode.Nodes.Count == 1)
					{
                        isPreset = true;
                    }

                    if (isPreset)
                    {
                        TreeNode presetNode = getSavedNodeCamera(selNode);
                        if (presetNode != null)
                        {

                            foreach (TreeNode viewNode in viewPointSelectTreeView.Nodes)
                            {
                                // The root name is compared case-insensitively; one root not named
                                // "viewpoints" is enough for a camera entry to be removed.
                                if (!viewNode.Text.ToLower().Equals("viewpoints"))
                                {
                                    selNode.Remove();
                                    viewPointSelectTreeView.Sort();
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        TreeNode viewNode = getSavedNodeViewpoint(selNode);
                        if (viewNode != null)
                        {
                            foreach (TreeNode viewNode1 in viewPointSelectTreeView.Nodes)
                            {
                                if (viewNode1.Text.ToLower().Equals("viewpoints"))
                                {
                                    selNode.Remove();
                                    viewPointSelectTreeView.Sort();
                                    break;
                                }
                            }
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
        /// Any new selection in the source tree clears the message panel.
        /// </summary>
        private void _NewViewTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            messagePanel.Visible = false;
        }

        /// <summary>
        /// When a monitor root is selected, the combo is synced to its name while the change
        /// handler is detached. Otherwise the handler would select the root again and re-enter this
        /// method. The preview is then rebuilt for any selected node.
        /// </summary>
        private void _ScenarioTreeNodeSelected(object sender, TreeViewEventArgs e)
        {
            messagePanel.Visible = false;
            if (scenarioViewTreeView.SelectedNode != null)
            {
                if (scenarioViewTreeView.SelectedNode.Parent == null)
                {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler attached in updateMonitorCombo.
                    monitorCombo.SelectedIndexChanged -= new EventHandler(monitorChangedEvent);
                    monitorCombo.SelectedItem = scenarioViewTreeView.SelectedNode.Text;
                    monitorCombo.SelectedIndexChanged += new EventHandler(monitorChangedEvent);
                }
                updatePreview();
            }
        }

        /// <summary>
        /// Builds the scenario from the tree and raises the event, then disposes the form, so the
        /// form cannot be used after Apply.
        /// </summary>
        private void applySettings_Click(object sender, EventArgs e)
        {
            if (_NewScenarioViewHandler != null)
            {
                ScenarioView lScenarioView = createCurrentScenarioView();
                if (lScenarioView != null)
                {
                    _NewScenarioViewHandler(this, new NewScenarioViewEvent(lScenarioView));
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Follows the combo into the tree; selecting the root fires _ScenarioTreeNodeSelected and
        /// so the preview. An out-of-range index, such as -1, is ignored.
        /// </summary>
        private void monitorChangedEvent(Object sender, EventArgs e)
        {
			try
			{
                scenarioViewTreeView.SelectedNode = scenarioViewTreeView.Nodes[monitorCombo.SelectedIndex];
        }
			catch (Exception)
			{
			}
        }
		#endregion

        #region Configuration methodes

        /// <summary>
        /// Replays a stored configuration through the UI. For each entry it selects the monitor in
        /// the combo, selects the matching source node through SearchTree, and clicks the add
        /// button in code. The combo must be set first, because addSelectedClicked adds to the
        /// monitor at the combo index.
        /// </summary>
        internal void setCurrentConfiguration(List<ScenarioViewMonitor> config)
        {
            try
            {
                for (int j = 0; j < config.Count; j++)
                {
                    monitorCombo.SelectedItem = config[j].ScenarioMonitor.Name;
                    MapViewPoint vp = config[j].ScenarioViewPoint;
                    MapPresetCam pc = config[j].MapPresetCamera;
                    // A non-empty view point id takes precedence; the preset camera is only used
                    // when no view point is stored.
                    if (vp.ViewPointId != Guid.Empty)
                    {
                        foreach (TreeNode viewNode in viewPointSelectTreeView.Nodes)
                        {
                            TreeNode selNode = SearchTree(viewNode, vp.ViewPointName, vp.ViewPointId);

                            if (selNode != null)
                            {
                                addSelected.PerformClick();
                                break;
                            }
                        }
                    }
                    else if (pc.CameraGuid != Guid.Empty)
                    {
                        foreach (TreeNode viewNode in viewPointSelectTreeView.Nodes)
                        {
                            TreeNode selNode1 = SearchTree(viewNode, getNameOfCamera(pc.CameraGuid), pc.CameraGuid);
                            if (selNode1 != null)
                            {
                                TreeNode selNode = null;

                                // A stored preset name "FIX" is looked up in the tree under the
                                // text "1. No Movement"; other names are matched as they are.
                                if ((pc.PresetName.Equals("FIX")))
                                {
                                    selNode = SearchTree(selNode1, "1. No Movement", Guid.Empty);
                                }
                                else
                                {
                                    selNode = SearchTree(selNode1, pc.PresetName, Guid.Empty);
                                }

                                if (selNode != null)
                                {
                                    addSelected.PerformClick();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Depth-first search for a node whose text contains searchFor and, when itemId is not
        /// empty, whose Tag text equals the id. It selects the match in viewPointSelectTreeView.
        /// For a match deeper down, it returns the child of treeNode on the path to it, while
        /// SelectedNode holds the match itself. Returns null when nothing matches.
        /// </summary>
        private TreeNode SearchTree(TreeNode treeNode, String searchFor, Guid itemId)
        {
            if (treeNode.Text.IndexOf(searchFor) > -1)
            {
                if (itemId != Guid.Empty)
                {
                    if (treeNode.Tag.ToString().Equals(itemId.ToString()))
                    {
                        viewPointSelectTreeView.SelectedNode = treeNode;
                        return treeNode;
                    }
                }
                else
                {
                    viewPointSelectTreeView.SelectedNode = treeNode;
                    return treeNode;
                }
            }

            foreach (TreeNode node in treeNode.Nodes)
            {
                if (SearchTree(node, searchFor, itemId) != null)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns the scenario tree into a ScenarioView. Each monitor with an entry gets either its
        /// matched view point or a preset camera built from its camera node; monitors without
        /// entries are left out. Name, manual flag, alarm, description and the selected map are
        /// taken from the controls.
        /// </summary>
        private ScenarioView createCurrentScenarioView()
        {
            List<ScenarioViewMonitor> newScenariomonitors = new List<ScenarioViewMonitor>();
            for (int i = 0; i < scenarioViewTreeView.Nodes.Count; i++)
            {
                if (scenarioViewTreeView.Nodes[i].Nodes.Count != 0)
                {
                    bool foundViewPoint = false;
                    TreeNode currentMonNode = scenarioViewTreeView.Nodes[i];
                    TreeNode currentViewPointNode = getViewPointNodeOf(currentMonNode);
                    MapViewPoint currentMapViewpoint = new MapViewPoint();
                    if (currentViewPointNode.Nodes.Count > 0)
                    {
                        foreach (MapItem mapItem in _viewItem.Maps)
                        {
                            foreach (MapViewPoint viewPt in mapItem.MapViewPoints)
                            {
                                // The first leaf's Tag is compared with view point ids across all
                                // maps; the first match wins and ends both loops.
                                if (viewPt.ViewPointId.ToString().Equals(currentViewPointNode.Nodes[0].Tag.ToString()))
                                {
                                    currentMapViewpoint = viewPt;
                                    foundViewPoint = true;
                                    break;
                                }
                            }
                            if (foundViewPoint)
                            {
                                break;
                            }
                        }

                    }
                    MapPresetCam currentMapPresetCamera = new MapPresetCam();
                    // The camera path is used only when no view point matched. The camera Guid
                    // comes from the camera node's Tag, and the preset name from its only child's
                    // Tag.
                    if (!foundViewPoint)
                    {
                        TreeNode currentCameraNode = getCameraNodesOf(currentMonNode);
                        int iiCount = currentCameraNode.Nodes.Count;
                        if (currentCameraNode.Nodes.Count > 0)
                        {
                            currentMapPresetCamera = new MapPresetCam(new Guid(currentCameraNode.Nodes[0].Tag.ToString()), currentCameraNode.Nodes[0].Nodes[0].Tag.ToString(), 100, Color.Black, true, DateTime.MinValue, 0);

                        }

                    }

                    // Monitors whose entry matched nothing still get a monitor entry, with a fresh
                    // view point and a fresh preset camera.
                    newScenariomonitors.Add(new ScenarioViewMonitor(currentMonNode.Tag as Monitor, currentMapViewpoint, currentMapPresetCamera));


                }

            }

            Guid selectedMapGuid = Guid.Empty;
            try
            {
                // With no map selected the index is -1; the exception is swallowed and the map id
                // stays Guid.Empty.
                selectedMapGuid = _viewItem.Maps[mapShowCombo.SelectedIndex].MapIndex;
            }
            catch (Exception)
            { }
            return new ScenarioView(scenarioViewGuid, _TxtScenarioName.Text,_ChkIsManualScenario.Checked, dropDownTreeView1.AlarmGuid, _TxtDescription.Text, (List<ScenarioViewMonitor>)newScenariomonitors, selectedMapGuid);

        }

        #endregion

        #region   Windows Form Designer generated code

        /// <summary>
        /// Designer disposal of the component container, then of the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.viewPointSelectTreeView = new System.Windows.Forms.TreeView();
            this.scenarioViewTreeView = new System.Windows.Forms.TreeView();
            this.alertMonitorLabel = new System.Windows.Forms.Label();
            this.addSelected = new System.Windows.Forms.Button();
            this.removeSelected = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.applySettings = new System.Windows.Forms.Button();
            this.scenarioNameLabel = new System.Windows.Forms.Label();
            this.scenarioLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.messageTitel = new System.Windows.Forms.Label();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.monitorCombo = new System.Windows.Forms.ComboBox();
            this._TxtScenarioName = new System.Windows.Forms.TextBox();
            this.lblMonitorPreview = new System.Windows.Forms.Label();
            this._PanelLayoutPreview = new System.Windows.Forms.Panel();
            this.mapShowCombo = new System.Windows.Forms.ComboBox();
            this.mapShowLabel = new System.Windows.Forms.Label();
            this._TxtDescription = new System.Windows.Forms.TextBox();
            this._LblDescription = new System.Windows.Forms.Label();
            this._ChkIsManualScenario = new System.Windows.Forms.CheckBox();
            this.dropDownTreeView1 = new DropDownTreeView();
            this.messagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // viewPointSelectTreeView
            // 
            this.viewPointSelectTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.viewPointSelectTreeView.HideSelection = false;
            this.viewPointSelectTreeView.Location = new System.Drawing.Point(12, 38);
            this.viewPointSelectTreeView.Name = "viewPointSelectTreeView";
            this.viewPointSelectTreeView.Size = new System.Drawing.Size(253, 346);
            this.viewPointSelectTreeView.TabIndex = 3;
            this.viewPointSelectTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(_NewViewTreeNodeSelected);
            // 
            // scenarioViewTreeView
            // 
            this.scenarioViewTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scenarioViewTreeView.HideSelection = false;
            this.scenarioViewTreeView.Location = new System.Drawing.Point(353, 39);
            this.scenarioViewTreeView.Name = "scenarioViewTreeView";
            this.scenarioViewTreeView.Size = new System.Drawing.Size(275, 345);
            this.scenarioViewTreeView.TabIndex = 4;
            this.scenarioViewTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(_ScenarioTreeNodeSelected);
            // 
            // alertMonitorLabel
            // 
            this.alertMonitorLabel.AutoSize = true;
            this.alertMonitorLabel.BackColor = System.Drawing.Color.Transparent;
            this.alertMonitorLabel.Location = new System.Drawing.Point(350, 15);
            this.alertMonitorLabel.Name = "alertMonitorLabel";
            this.alertMonitorLabel.Size = new System.Drawing.Size(74, 13);
            this.alertMonitorLabel.TabIndex = 6;
            this.alertMonitorLabel.Text = "Select monitor";
            // 
            // addSelected
            // 
            this.addSelected.BackColor = System.Drawing.SystemColors.Control;
            this.addSelected.Location = new System.Drawing.Point(272, 96);
            this.addSelected.Name = "addSelected";
            this.addSelected.Size = new System.Drawing.Size(75, 23);
            this.addSelected.TabIndex = 7;
            this.addSelected.Text = ">>";
            this.addSelected.UseVisualStyleBackColor = false;
            this.addSelected.Click += new System.EventHandler(this.addSelectedClicked);
            // 
            // removeSelected
            // 
            this.removeSelected.BackColor = System.Drawing.SystemColors.Control;
            this.removeSelected.Location = new System.Drawing.Point(272, 125);
            this.removeSelected.Name = "removeSelected";
            this.removeSelected.Size = new System.Drawing.Size(75, 23);
            this.removeSelected.TabIndex = 8;
            this.removeSelected.Text = "<<";
            this.removeSelected.UseVisualStyleBackColor = false;
            this.removeSelected.Click += new System.EventHandler(this.removeSelectedClicked);
            // 
            // cancel
            // 
            this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cancel.BackColor = System.Drawing.SystemColors.Control;
            this.cancel.Location = new System.Drawing.Point(406, 618);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(108, 23);
            this.cancel.TabIndex = 9;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = false;
            this.cancel.Click += new System.EventHandler(this.dispose);
            // 
            // applySettings
            // 
            this.applySettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.applySettings.BackColor = System.Drawing.SystemColors.Control;
            this.applySettings.Location = new System.Drawing.Point(520, 618);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(108, 23);
            this.applySettings.TabIndex = 10;
            this.applySettings.Text = "Apply";
            this.applySettings.UseVisualStyleBackColor = false;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // scenarioNameLabel
            // 
            this.scenarioNameLabel.AutoSize = true;
            this.scenarioNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.scenarioNameLabel.Location = new System.Drawing.Point(12, 15);
            this.scenarioNameLabel.Name = "scenarioNameLabel";
            this.scenarioNameLabel.Size = new System.Drawing.Size(81, 13);
            this.scenarioNameLabel.TabIndex = 11;
            this.scenarioNameLabel.Text = "Scenario name:";
            // 
            // scenarioLabel
            // 
            this.scenarioLabel.AutoSize = true;
            this.scenarioLabel.BackColor = System.Drawing.Color.Transparent;
            this.scenarioLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scenarioLabel.Location = new System.Drawing.Point(120, 9);
            this.scenarioLabel.Name = "scenarioLabel";
            this.scenarioLabel.Size = new System.Drawing.Size(0, 16);
            this.scenarioLabel.TabIndex = 12;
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
            this.messagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.messagePanel.BackColor = System.Drawing.Color.LemonChiffon;
            this.messagePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.messagePanel.Controls.Add(this.pictureBox3);
            this.messagePanel.Controls.Add(this.messageTitel);
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Location = new System.Drawing.Point(15, 592);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(378, 49);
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
            // monitorCombo
            // 
            this.monitorCombo.FormattingEnabled = true;
            this.monitorCombo.Location = new System.Drawing.Point(475, 12);
            this.monitorCombo.Name = "monitorCombo";
            this.monitorCombo.Size = new System.Drawing.Size(153, 21);
            this.monitorCombo.TabIndex = 16;
            // 
            // _TxtScenarioName
            // 
            this._TxtScenarioName.Location = new System.Drawing.Point(138, 12);
            this._TxtScenarioName.Name = "_TxtScenarioName";
            this._TxtScenarioName.Size = new System.Drawing.Size(127, 20);
            this._TxtScenarioName.TabIndex = 17;
            // 
            // lblMonitorPreview
            // 
            this.lblMonitorPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMonitorPreview.AutoSize = true;
            this.lblMonitorPreview.BackColor = System.Drawing.Color.Transparent;
            this.lblMonitorPreview.Location = new System.Drawing.Point(12, 406);
            this.lblMonitorPreview.Name = "lblMonitorPreview";
            this.lblMonitorPreview.Size = new System.Drawing.Size(120, 13);
            this.lblMonitorPreview.TabIndex = 22;
            this.lblMonitorPreview.Text = "Monitor Layout preview:";
            // 
            // _PanelLayoutPreview
            // 
            this._PanelLayoutPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._PanelLayoutPreview.BackColor = System.Drawing.Color.Black;
            this._PanelLayoutPreview.Location = new System.Drawing.Point(13, 428);
            this._PanelLayoutPreview.Name = "_PanelLayoutPreview";
            this._PanelLayoutPreview.Size = new System.Drawing.Size(255, 150);
            this._PanelLayoutPreview.TabIndex = 21;
            // 
            // mapShowCombo
            // 
            this.mapShowCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mapShowCombo.FormattingEnabled = true;
            this.mapShowCombo.Location = new System.Drawing.Point(425, 425);
            this.mapShowCombo.Name = "mapShowCombo";
            this.mapShowCombo.Size = new System.Drawing.Size(195, 21);
            this.mapShowCombo.TabIndex = 24;
            // 
            // mapShowLabel
            // 
            this.mapShowLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mapShowLabel.AutoSize = true;
            this.mapShowLabel.BackColor = System.Drawing.Color.Transparent;
            this.mapShowLabel.Location = new System.Drawing.Point(284, 428);
            this.mapShowLabel.Name = "mapShowLabel";
            this.mapShowLabel.Size = new System.Drawing.Size(61, 13);
            this.mapShowLabel.TabIndex = 23;
            this.mapShowLabel.Text = "Show Map:";
            // 
            // _TxtDescription
            // 
            this._TxtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._TxtDescription.Location = new System.Drawing.Point(287, 513);
            this._TxtDescription.Multiline = true;
            this._TxtDescription.Name = "_TxtDescription";
            this._TxtDescription.Size = new System.Drawing.Size(341, 65);
            this._TxtDescription.TabIndex = 25;
            // 
            // _LblDescription
            // 
            this._LblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LblDescription.AutoSize = true;
            this._LblDescription.BackColor = System.Drawing.Color.Transparent;
            this._LblDescription.Location = new System.Drawing.Point(284, 494);
            this._LblDescription.Name = "_LblDescription";
            this._LblDescription.Size = new System.Drawing.Size(63, 13);
            this._LblDescription.TabIndex = 26;
            this._LblDescription.Text = "Description:";
            // 
            // _ChkIsManualScenario
            // 
            this._ChkIsManualScenario.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._ChkIsManualScenario.AutoSize = true;
            this._ChkIsManualScenario.BackColor = System.Drawing.Color.Transparent;
            this._ChkIsManualScenario.Checked = true;
            this._ChkIsManualScenario.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ChkIsManualScenario.Location = new System.Drawing.Point(287, 464);
            this._ChkIsManualScenario.Name = "_ChkIsManualScenario";
            this._ChkIsManualScenario.Size = new System.Drawing.Size(108, 17);
            this._ChkIsManualScenario.TabIndex = 27;
            this._ChkIsManualScenario.Text = "Manual executed";
            this._ChkIsManualScenario.UseVisualStyleBackColor = false;
            // 
            // dropDownTreeView1
            // 
            this.dropDownTreeView1.AlarmGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.dropDownTreeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dropDownTreeView1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dropDownTreeView1.BackColor = System.Drawing.Color.Transparent;
            this.dropDownTreeView1.Location = new System.Drawing.Point(416, 461);
            this.dropDownTreeView1.Name = "dropDownTreeView1";
            this.dropDownTreeView1.Size = new System.Drawing.Size(212, 20);
            this.dropDownTreeView1.TabIndex = 28;
            // 
            // CreateScenarioViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(640, 653);
            this.Controls.Add(this.dropDownTreeView1);
            this.Controls.Add(this._ChkIsManualScenario);
            this.Controls.Add(this._LblDescription);
            this.Controls.Add(this._TxtDescription);
            this.Controls.Add(this.mapShowCombo);
            this.Controls.Add(this.mapShowLabel);
            this.Controls.Add(this.lblMonitorPreview);
            this.Controls.Add(this._PanelLayoutPreview);
            this.Controls.Add(this._TxtScenarioName);
            this.Controls.Add(this.monitorCombo);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.scenarioLabel);
            this.Controls.Add(this.scenarioNameLabel);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.removeSelected);
            this.Controls.Add(this.addSelected);
            this.Controls.Add(this.alertMonitorLabel);
            this.Controls.Add(this.scenarioViewTreeView);
            this.Controls.Add(this.viewPointSelectTreeView);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateScenarioViewForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Create new Scenario";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		///  Update the labels of all controls depending on the culture.
		/// </summary>
		private void updateCulture()
		{
			// Messagetitle and message
			MESSAGETITEL = new String[] {
													 BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.TitViewpointNoCamOrPresSelected,
													 BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.TitViewpointMorePresets,
													 BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.TitViewpointRootSelected,
			                                         BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.TitScenarioOnlyOnePerMonitor
													 };

			// Message texts line up with MESSAGETITEL by index. Entry 0 uses the same resource as
			// its title, so the no-selection message shows the same text twice.
			MESSAGE = new String[] {
											   BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.TitViewpointNoCamOrPresSelected,
											   BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ViewpointMorePresets,
											   BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ViewpointRootSelected,
                                               BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioOnlyOnePerMonitor
											   };
			//Other Label
            mapShowLabel.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.AlertViewFormShowMap;
			// Texts set here override the fixed English texts from InitializeComponent, which is
			// why the constructor calls this after it.
			alertMonitorLabel.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.AlertViewFormSelectAlertmonitor;
			applySettings.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.gApply;
			cancel.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.gCancel;
            lblMonitorPreview.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ViewpointMonitorLayoutPreview;
            this.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.CreateScenario;
            scenarioNameLabel.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioViewScenarioName;
            _ChkIsManualScenario.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioIsManualExecuted;
            _LblDescription.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioDescription;
		}

    }
}//End namespace
