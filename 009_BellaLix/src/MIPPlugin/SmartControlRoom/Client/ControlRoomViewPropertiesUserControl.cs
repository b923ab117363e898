/*
 * Settings panel for the control room map view item, built on the platform's
 * PropertiesUserControl. The constructor loads tree icons from embedded resources, builds the
 * designer layout, applies localized texts and restores the monitor size from application
 * settings. The owner pushes state in through the set methods, which store the map name, directory
 * and selected map id that later handlers reuse. User actions are turned into events for
 * subscribers: map add/change/delete, icon size, status polling, connectivity, item labels,
 * selected map, and the scenario, viewpoint, monitor and config buttons. Drags from the selection
 * tree carry a "tag|ACTION" string, and the up/down buttons reorder the manager's map list
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform.Client;
using System.Drawing;
using BellaLix.Plugin.Map;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using System.Reflection;
using MapHandler = BellaLix.Plugin.Map.MapHandler;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public partial class ControlRoomViewPropertiesUserControl : VideoOS.Platform.Client.PropertiesUserControl
    {
        #region Variables

        /// <summary>
        /// Owner passed to the constructor. The map reorder buttons replace its MapViewItem.Maps
        /// list through it.
        /// </summary>
        private ControlRoomViewItemManager _viewItemManager;

        /// <summary>
        /// Positions in _selectionImageList. They hold only because Engine and Camera are the first
        /// two images added in the constructor.
        /// </summary>
        public enum SelectionTreeNodeImageIndexes : int
        {
            Engine = 0,
            Camera = 1
        }
        /// <summary>
        /// Static, so every instance's constructor replaces these images and lists, and all
        /// instances then share the ones built last.
        /// </summary>
        public static ImageList _selectionImageList;
        public static Image TreeImageCamera;
        public static Image TreeImageEngine;
        public static Image TreeImageAlert;
        public static Image TreeImageEvent;
        public static Image TreeImageFolder;

        /// <summary>
        /// Positions in _mapImageList, which has a different order from the selection list. Map is
        /// added first there and Camera second.
        /// </summary>
        public enum MapTreeNodeImageIndexes : int
        {
            Map = 0,
            Camera = 1
        }
        public static ImageList _mapImageList;
        public static Image TreeImageMap;
        public static Image TreeImageOutput;
        public static Image TreeImageDeviceIODevice;
        public static Image TreeImageDeviceIOInput;
        public static Image TreeImageDeviceIOOutput;
        private static Image TreeImageAbstractItemDevice;
        private static Image TreeImageAbstractItem;

        /// <summary>
        /// Action strings passed as actionType in MapSettingsEvent, so subscribers can tell add,
        /// delete and change apart.
        /// </summary>
        public string ADDMAP = "addmap";
        public string DELMAP = "delmap";
        public string CHANGEMAP = "changemap";

        /// <summary>
        /// Holds the path of the chosen map image. setMapFields sets it, and _AddNewMap and
        /// _ChangeMap overwrite it from the file dialog.
        /// </summary>
        private string mapDirectory;
        /// <summary>
        /// Name of the current map. It is set only by setMapFields and then reused as the name in
        /// map settings and map changed events.
        /// </summary>
        private string mapName;
        /// <summary>
        /// Id of the map the owner reported as current. FireMapChangedEvent compares against it,
        /// MapNodeEditingActivated uses it to allow renaming, and the icon size event sends it.
        /// Nothing in this class updates it except setMapFields.
        /// </summary>
        private Guid selectedMap;

        #endregion

        #region Initialization

        /// <summary>
        /// Everything before InitializeComponent fills the static image lists.
        /// GetManifestResourceStream returns null for a missing resource name, and Image.FromStream
        /// then throws, so construction fails if any of these resources is absent.
        /// </summary>
        public ControlRoomViewPropertiesUserControl(ControlRoomViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
            // The resource names are built from the executing assembly's name plus a folder path,
            // so renaming the assembly or moving the images breaks every lookup below.
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyName = myAssembly.GetName().Name;
            TreeImageEngine = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Server 16 n p.png"));
            TreeImageCamera = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Camera 16 n p.png"));
            TreeImageOutput = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Output.png"));
            TreeImageAlert = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.Alert_16.png"));
            TreeImageEvent = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.event_16.png"));
            TreeImageMap = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.layer.png"));
            TreeImageFolder = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.folder.gif"));
            TreeImageDeviceIODevice = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.iodevice_device.png"));
            TreeImageDeviceIOInput = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.iodevice_input.png"));
            TreeImageDeviceIOOutput = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.iodevice_output.png"));

            TreeImageAbstractItemDevice = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.abstractdevice_icon.png"));
            TreeImageAbstractItem = Image.FromStream(myAssembly.GetManifestResourceStream(assemblyName + ".resources.MapContentType.abstractitem_on.png"));

            // The add order fixes each image's index: Engine 0, Camera 1, Output 2, Alert 3, Map
            // 4, Event 5, Folder 6, IO device 7, IO input 8, IO output 9, abstract device 10,
            // abstract item 11. Nodes that use these indexes must follow this order.
            _selectionImageList = new ImageList();
            _selectionImageList.Images.Add(TreeImageEngine);
            _selectionImageList.Images.Add(TreeImageCamera);
            _selectionImageList.Images.Add(TreeImageOutput);
            _selectionImageList.Images.Add(TreeImageAlert);
            _selectionImageList.Images.Add(TreeImageMap);
            _selectionImageList.Images.Add(TreeImageEvent);
            _selectionImageList.Images.Add(TreeImageFolder);
            _selectionImageList.Images.Add(TreeImageDeviceIODevice);
            _selectionImageList.Images.Add(TreeImageDeviceIOInput);
            _selectionImageList.Images.Add(TreeImageDeviceIOOutput);
            _selectionImageList.Images.Add(TreeImageAbstractItemDevice);
            _selectionImageList.Images.Add(TreeImageAbstractItem);

            // The map tree list has no engine or folder image. Its indexes are Map 0, Camera 1,
            // Output 2, Alert 3, Event 4, IO device 5, IO input 6, IO output 7, abstract device 8,
            // abstract item 9. The same image can sit at a different index than in the selection
            // list, for example Event 4 here against 5 there.
            _mapImageList = new ImageList();
            _mapImageList.Images.Add(TreeImageMap);
            _mapImageList.Images.Add(TreeImageCamera);
            _mapImageList.Images.Add(TreeImageOutput);
            _mapImageList.Images.Add(TreeImageAlert);
            _mapImageList.Images.Add(TreeImageEvent);
            _mapImageList.Images.Add(TreeImageDeviceIODevice);
            _mapImageList.Images.Add(TreeImageDeviceIOInput);
            _mapImageList.Images.Add(TreeImageDeviceIOOutput);
            _mapImageList.Images.Add(TreeImageAbstractItemDevice);
            _mapImageList.Images.Add(TreeImageAbstractItem);

            // The controls exist only after this call, so the tooltip and text code below must
            // follow it.
            InitializeComponent();
            // English fallbacks. updateCulture replaces them with resource texts unless a lookup
            // throws before it reaches the tooltip lines.
            btnToolTip.SetToolTip(btnAddMap, "Add new Map" );
            btnToolTip.SetToolTip(btnChangeMap, "Change Map" );
            btnToolTip.SetToolTip(btnDelMap, "Delete Map" );
            
            // Cultural settings
            updateCulture();

            // Creating Selection and Map current Trees/Lists

            _selectionTreeView.ImageList = _selectionImageList;
            // Sorting the selection tree reorders its nodes by text, so positions there say
            // nothing about insertion order.
            _selectionTreeView.Sorted = true;
            // Both trees get their image lists here, after InitializeComponent has created them.
            mapTreeView.ImageList = _mapImageList;
            // The stored factor is scaled by 10 and truncated to fit the slider. A factor of 1.25
            // becomes 12, and 1.5 becomes 15. The designer limits the slider to 8..25, and
            // TrackBar throws for values outside that range, so the factor must lie between 0.8
            // and 2.5. If the value differs from the designer default 12, ValueChanged runs and
            // saves the settings again.
            _SliderMonitorSize.Value = (int)(Properties.Settings.Default.MonitorSizeFactor * 10);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Nothing is released or unsubscribed when the platform closes the panel.
        /// </summary>
        public override void Close()
        {
           
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Updates the form depending of the server culture
        /// </summary>
        private void updateCulture()
        {
            // Each assignment runs in order. If one resource lookup throws, the rest are skipped,
            // and those controls keep their designer text or the English tooltips set in the
            // constructor.
            try
            {
                mapConfig.Text = MapContentControlResources.PropsMapConfig;
                dragDevicesLabel.Text = MapContentControlResources.DragSome;
                btnCreateViewpoints.Text = MapContentControlResources.CreateViewpoint;
                btnToolTip.SetToolTip(btnAddMap, MapContentControlResources.AddMap);
                btnToolTip.SetToolTip(btnChangeMap, MapContentControlResources.ChMap);
                btnToolTip.SetToolTip(btnDelMap, MapContentControlResources.DelMap);
                lblIconsSize.Text = MapContentControlResources.LblIconSize;
                lblBiggerIconSize.Text = MapContentControlResources.LblBiggerIconSize;
                lblSmallerIconSize.Text = MapContentControlResources.LblSmallerIconSize;
                btnCreateScenario.Text = MapContentControlResources.CreateScenario;
                btnConfigureMonitor.Text = MapContentControlResources.ConfigureMonitors;
                chkUseStatusAPI.Text = MapContentControlResources.UseStatusAPI;
                lblStatusRequestInterval.Text = MapContentControlResources.LblStatusAPIInterval;
                _ChkShowItemLabel.Text = MapContentControlResources.ChkShowLables;
                chkUseConnectivity.Text = MapContentControlResources.ChkUse3rdPartyToControlAlarms;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method to set use MIPConnectivity
        /// </summary>
        /// <param name="useConnectivity">True if use connectivity False if not</param>
        public void setUseConnectivity(bool useConnectivity)
        {
            // The designer wires this checkbox's Click event rather than CheckedChanged, and Click
            // is not raised by setting Checked in code. So this setter raises no connectivity
            // event.
            chkUseConnectivity.Checked = useConnectivity;
        }

        /// <summary>
        /// Sets the label checkbox from owner state. The designer wires CheckedChanged here, so
        /// changing the value raises ShowItemLabelSettingsChangedEventHandler back to subscribers.
        /// </summary>
        public void setShowItemLabel(bool showLabel)
        {
            _ChkShowItemLabel.Checked = showLabel;
        }

        /// <summary>
        /// Method to set caning use the statusAPI
        /// </summary>
        /// <param name="canUseStatusAPI">True if the XPCO config settings aren't too low, False if too low</param>
        /// <param name="useStatusAPI">True if the user wants to use StatusAPI, False if not</param>
        /// <param name="interval">The request inverval in Miliseconds</param>
        public void setCanUseStatusAPI(bool canUseStatusAPI, bool useStatusAPI, int interval)
        {
            // CheckedChanged and KeyUp are detached while values are written, so the writes below
            // raise no status event through them. Removing a handler that is not attached does
            // nothing.
            chkUseStatusAPI.CheckedChanged -= new System.EventHandler(this.chkUseStatusAPI_CheckedChanged);
            txtStatusInterval.KeyUp -= new KeyEventHandler(this.txtStatusInterval_KeyUp);

            // When the status API cannot be used, the labels, checkbox and textbox are disabled
            // and the box is unchecked. The other branch only writes values and never changes
            // Enabled.
            if (!canUseStatusAPI)
            {
                lblStatusRequestInterval.Enabled = canUseStatusAPI;
                chkUseStatusAPI.Enabled = canUseStatusAPI;
                chkUseStatusAPI.Checked = false;
                txtStatusInterval.Enabled = canUseStatusAPI;
                lblMs.Enabled = canUseStatusAPI;
            }
            else
            {
                chkUseStatusAPI.Checked = useStatusAPI;
                // The interval is shown as plain milliseconds text, for example 3000.
                // FireUseStatusSettingsChangedEvent parses it back later.
                txtStatusInterval.Text = interval.ToString();
            }

            // The designer does not wire KeyUp on the interval box. Enter in that box raises
            // nothing until this method has run at least once.
            chkUseStatusAPI.CheckedChanged += new System.EventHandler(this.chkUseStatusAPI_CheckedChanged);
            txtStatusInterval.KeyUp += new KeyEventHandler(this.txtStatusInterval_KeyUp);
        }

        /// <summary>
        /// Only the icon size is set. The Scroll handler is detached and then reattached around the
        /// assignment, so it stays subscribed exactly once.
        /// </summary>
        public void setMapIconSize(int size)
        {
            _SliderIconSize.Scroll -= new System.EventHandler(this._SliderIconSize_Scroll);
            _SliderIconSize.Value = size;
            _SliderIconSize.Scroll += new System.EventHandler(this._SliderIconSize_Scroll);
        }

        /// <summary>
        /// Method to set component's default variables
        /// </summary>
        /// <param name="mapName">The selected map name</param>
        /// <param name="mapDirectory">The selected map directory</param>
        /// <param name="selMap">The selected map index</param>
        /// <param name="iconSize">The selected map icon size</param>
        public void setMapFields(String mapName, string mapDirectory, Guid selMap, int iconSize)
        {
            // These three values are not checked. Later map events reuse them until the next call.
            this.mapName = mapName;
            this.mapDirectory = mapDirectory;
            this.selectedMap = selMap;
            // The designer limits this slider to 0..4, and TrackBar throws for an iconSize outside
            // that range.
            _SliderIconSize.Scroll -= new System.EventHandler(_SliderIconSize_Scroll);
            _SliderIconSize.Value = iconSize;
            _SliderIconSize.Scroll += new System.EventHandler(_SliderIconSize_Scroll);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Map items TreeView getter
        /// </summary>
        internal System.Windows.Forms.TreeView SelectionTreeView { get { return _selectionTreeView; } }

        /// <summary>
        /// Selection TreeView ImageList getter
        /// </summary>
        internal ImageList SelectionImageList { get { return _selectionImageList; } }

        /// <summary>
        /// Available Maps TreeView getter
        /// </summary>
        internal System.Windows.Forms.TreeView MapTreeView { get { return mapTreeView; } }

        /// <summary>
        /// MapImageList getter
        /// </summary>
        internal ImageList MapImageList { get { return _mapImageList; } }

        #endregion

        #region Private methods

        /// <summary>
        /// Method to get the root node of a selected node
        /// </summary>
        /// <param name="node">The clicked node on the TreeView</param>
        /// <returns>Returns a TreeNode, the root node of the given node</returns>
        private TreeNode getFirstNodeOfTree(TreeNode node)
        {
            // Walks up the Parent links until it reaches a node with no parent, and returns that
            // root. A root node returns itself, and a null argument throws.
            TreeNode firstNode = node;
            while (firstNode.Parent != null)
            {
                firstNode = firstNode.Parent;
            }
            return firstNode;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Subscribers to these five events receive the MapHandler event types built by the Fire
        /// methods below. Each Fire method checks for null first, so an event with no subscribers
        /// is skipped.
        /// </summary>
        public event MapHandler.MapSettingsChangedHandler SettingsChangedEventHandler;

        public event MapHandler.MapChangedHandler MapChangedHandler;

        public event MapHandler.StatusSettingsChangedHandler StatusSettingsChangedEventHandler;

        public event MapHandler.ConnectivitySettingsChangedHandler ConnectivitySettingsChangedEventHandler;

        public event MapHandler.ShowItemLabelSettingsChangedHandler ShowItemLabelSettingsChangedEventHandler;

        /// <summary>
        /// Method to Fire StatusSettingsChanged event
        /// </summary>
        protected virtual void FireUseStatusSettingsChangedEvent()
        {
            // The try also covers the subscriber call, so any exception there is swallowed as
            // well.
            try
            {
                int interval;
                // Non-numeric text such as "3 s" makes int.Parse throw. The exception is
                // swallowed, so no status event is raised and the user sees no error.
                interval = int.Parse(txtStatusInterval.Text);

                if (StatusSettingsChangedEventHandler != null)
                {
                    StatusSettingsChangedEventHandler(
                        this,
                        new MapHandler.StatusSettingsChangedEvent(
                            chkUseStatusAPI.Checked,
                            interval));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method to Fire UseConnectivity event
        /// </summary>
        protected virtual void FireUseConnectivityChangedEvent()
        {
            // Sends the checkbox's current state. Exceptions from subscribers are swallowed here.
            try
            {
                if (ConnectivitySettingsChangedEventHandler != null)
                {
                    ConnectivitySettingsChangedEventHandler(
                        this,
                        new MapHandler.ConnectivitySettingsChangedEvent(
                            chkUseConnectivity.Checked));
                }
            }
            catch (Exception) { }
        }

        protected virtual void FireShowItemLabelsChangedEvent()
        {
            // Sends the label checkbox's current state. The empty catch hides subscriber failures.
            try
            {
                if (ShowItemLabelSettingsChangedEventHandler != null)
                {
                    ShowItemLabelSettingsChangedEventHandler(
                        this,
                        new MapHandler.ShowItemLabelSettingsChangedEvent(
                            _ChkShowItemLabel.Checked));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method to Fire Map Settings event
        /// </summary>
        /// <param name="oldMapName">Old selected map Name</param>
        /// <param name="mapIndex">The selected map index</param>
        /// <param name="mapName">The selected map name</param>
        /// <param name="mapDirectory">The selected map directory</param>
        /// <param name="mapIconSize">The selected map icon size</param>
        protected virtual void FireMapSettingsChangedEvent(string actionType, string oldMapName, Guid mapIndex, String mapName, String mapDirectory, int mapIconSize)
        {
            // Unlike the other Fire methods, this one has no try, so a subscriber's exception
            // reaches the calling click or edit handler. For _AddNewMap and _ChangeMap that means
            // the message box.
            if (SettingsChangedEventHandler != null)
            {
                SettingsChangedEventHandler(this, 
                    new MapHandler.MapSettingsEvent(actionType, oldMapName, mapIndex, mapName, mapDirectory, mapIconSize));
            }
        }

        /// <summary>
        /// Method to Fire selected Map changed event
        /// </summary>
        /// <param name="mapIndex">The new selected map index</param>
        protected virtual void FireMapChangedEvent(Guid mapIndex)
        {
            // The event fires only when the new id differs from selectedMap, compared as Guid
            // strings. It carries the stored mapName, not the name of the newly selected node.
            // selectedMap is not updated here, so picking the same other map again raises the
            // event again until the owner calls setMapFields.
            if (MapChangedHandler != null && !mapIndex.ToString().Equals(this.selectedMap.ToString()))
            {
                MapChangedHandler(this, new MapHandler.MapChangedEvent(this.mapName, mapIndex));
            }
        }

        #endregion

        #region TreeView selection handling

        private void treeSelectMouseDown(object sender, MouseEventArgs e)
        {
            // Drags start only after at least one map exists, so devices cannot be dropped when
            // there is no target map.
            if (this.MapTreeView.Nodes.Count > 0)
            {
                // The node under the mouse becomes the selection before any drag begins, so the
                // payload is built from the clicked node.
                _selectionTreeView.SelectedNode = _selectionTreeView.GetNodeAt(e.X, e.Y);
                // Nodes at depth two or more are chosen by their parent's Tag, which works as a
                // category key. Every such parent must have a non-null Tag, or ToString throws
                // here. A node under an unlisted category starts no drag.
                if (_selectionTreeView.SelectedNode != null && _selectionTreeView.SelectedNode.Parent != null && _selectionTreeView.SelectedNode.Parent.Parent != null)
                {
                    if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("CAMERAS"))
                    {
                        // Each payload is the node's Tag text plus a pipe and an action suffix. A
                        // node tagged "abc" under CAMERAS sends "abc|CAMADD". Drop targets split
                        // on the pipe. DoDragDrop blocks until the drop ends.
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|CAMADD", DragDropEffects.Move);
                    }
                    else if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("OUTPUTS"))
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|OUTADD", DragDropEffects.Move);
                    }
                    else if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("ALERTS"))
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|ALERTADD", DragDropEffects.Move);
                    }
                    else if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("EVENTS"))
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|EVENTADD", DragDropEffects.Move);
                    }
                    else if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("DEVICEIO")) 
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|DEVICEIO_ADD", DragDropEffects.Move);
                    }
                    else if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("ABSTRACTITEM"))
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|ABSTRACTITEM_ITEM_ADD", DragDropEffects.Move);
                    }
                }
                else if (_selectionTreeView.SelectedNode != null && _selectionTreeView.SelectedNode.Parent != null)
                {
                    if (_selectionTreeView.SelectedNode.Parent.Tag.ToString().Equals("MAP"))
                    {
                        _selectionTreeView.DoDragDrop(_selectionTreeView.SelectedNode.Tag.ToString() + "|MAPADD", DragDropEffects.Move);
                    }
                }
            }
        }

        private void _selectionTreeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Default cursors are kept for every effect except Move, where the handler leaves
            // cursor handling to the drag source.
            e.UseDefaultCursors = (e.Effect != DragDropEffects.Move);
        }

        #endregion

        #region custom map handling

        private void _AddNewMap(object sender, EventArgs e)
        {
            // The chosen file is loaded as a Bitmap only to check that it is a readable image. A
            // non-image file throws, and the exception message is shown in a message box instead
            // of adding the map.
            if (imageFIleDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (imageFIleDialog.OpenFile() != null)
                    {
                        Bitmap img = new Bitmap(imageFIleDialog.FileName.ToString());
                        img.Dispose();
                        // The full file path is stored as the map directory and sent with a fresh
                        // Guid and a fixed placeholder name. Subscribers create the map entry from
                        // this event.
                        mapDirectory = imageFIleDialog.FileName.ToString();
                        FireMapSettingsChangedEvent(ADDMAP, "", Guid.NewGuid(), "New Map (New Map Name)", this.mapDirectory, _SliderIconSize.Value);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void _DeleteMap(object sender, EventArgs e)
        {
            // A map is always identified by its root node's Tag, parsed as a Guid. A selection one
            // or two levels below the root climbs to that root. A node three or more levels deep
            // sends nothing, and a Tag that is not a Guid throws out of the click handler.
            if (this.mapTreeView.SelectedNode != null)
            {
                if (this.mapTreeView.SelectedNode.Parent == null)
                { //Selected Map Node, 0 levels
                    FireMapSettingsChangedEvent(DELMAP, "", new Guid(this.mapTreeView.SelectedNode.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                }
                else if (this.mapTreeView.SelectedNode.Parent.Parent == null)
                { //Selected Map Node, 1 levels
                    FireMapSettingsChangedEvent(DELMAP, "", new Guid(this.mapTreeView.SelectedNode.Parent.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                }
                else if (this.mapTreeView.SelectedNode.Parent.Parent.Parent == null)
                { //Selected Map Node, 2 levels
                    FireMapSettingsChangedEvent(DELMAP, "", new Guid(this.mapTreeView.SelectedNode.Parent.Parent.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                }
            }
        }

        private void _ChangeMap(object sender, EventArgs e)
        {
            // A map must be selected before the dialog opens. Cancelling the dialog leaves
            // mapDirectory unchanged.
            if (this.mapTreeView.SelectedNode != null)
            {
                if (imageFIleDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (imageFIleDialog.OpenFile() != null)
                        {
                            // Keeps the new image path. The event below then carries it as the map
                            // directory.
                            mapDirectory = imageFIleDialog.FileName.ToString();
                        }
                        // As in _DeleteMap, the root map node is found for a depth of up to two.
                        // Its current text becomes oldMapName, while the stored mapName is sent as
                        // the name.
                        if (this.mapTreeView.SelectedNode != null)
                        {
                            if (this.mapTreeView.SelectedNode.Parent == null)
                            { //Selected Map Node, 0 levels
                                FireMapSettingsChangedEvent(CHANGEMAP, this.mapTreeView.SelectedNode.Text.ToString(), new Guid(this.mapTreeView.SelectedNode.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                            }
                            else if (this.mapTreeView.SelectedNode.Parent.Parent == null)
                            { //Selected Map Node, 1 levels
                                FireMapSettingsChangedEvent(CHANGEMAP, this.mapTreeView.SelectedNode.Parent.Text.ToString(), new Guid(this.mapTreeView.SelectedNode.Parent.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                            }
                            else if (this.mapTreeView.SelectedNode.Parent.Parent.Parent == null)
                            { //Selected Map Node, 2 levels
                                FireMapSettingsChangedEvent(CHANGEMAP, this.mapTreeView.SelectedNode.Parent.Parent.Text.ToString(), new Guid(this.mapTreeView.SelectedNode.Parent.Parent.Tag.ToString()), this.mapName, this.mapDirectory, _SliderIconSize.Value);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Failures in opening the file, parsing the Guid or handling the
                        // subscriber all end here and show one message.
                        MessageBox.Show("Error: Could not read file from disk. Original error: " + exc.Message);
                    }
                }
            }
        }

        #endregion

        #region Map Handling

        /// <summary>
        /// Method to handle Map TreeView Selected event
        /// </summary>
        /// <param name="sender">The TreeView with the selected Node</param>
        /// <param name="e">The clicked node on the given TreeView</param>
        private void MapNodeSelectedEvent(object sender, TreeViewEventArgs e)
        {
            // The root of the clicked node gives the map id, so clicking a device under a map
            // selects that map. A root Tag that is not a Guid throws.
            FireMapChangedEvent(new Guid(getFirstNodeOfTree(e.Node).Tag.ToString()));
        }

        /// <summary>
        /// Method to handle Map TreeView Edited event
        /// </summary>
        /// <param name="sender">The TreeView with the edited Node</param>
        /// <param name="e">The edited node</param>
        private void MapNodeNameEdited(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // Forwarding the typed text depends on e.Label. It is null when the user makes no
                // change, and then no event is sent.
                e.Node.EndEdit(true);
                if (e.Label != null)
                {
                    // SelectedNode, not e.Node, supplies the old name and the map id, so this
                    // assumes the edited node is the selected root map. The empty catch hides a
                    // bad Tag or subscriber errors.
                    FireMapSettingsChangedEvent(CHANGEMAP, this.mapTreeView.SelectedNode.Text.ToString(), new Guid(this.mapTreeView.SelectedNode.Tag.ToString()), e.Label.ToString(), this.mapDirectory, _SliderIconSize.Value);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Method to handle Edited Map TreeView Node
        /// </summary>
        /// <param name="sender">The the edited node's TreeView</param>
        /// <param name="e">The edited node</param>
        private void MapNodeEditingActivated(object sender, NodeLabelEditEventArgs e)
        {
            try
            {
                // A label edit is allowed only on a root node whose Tag equals selectedMap. Child
                // nodes and other maps have their edit ended as cancelled before it starts.
                if(e.Node.Parent != null || !e.Node.Tag.ToString().Equals(this.selectedMap.ToString()))
                    e.Node.EndEdit(true);
            }
            catch (Exception) { }
        }

        #endregion

        #region Udp Handling

        private void _SliderIconSize_Scroll(object sender, EventArgs e)
        {
            // Sends the same stored name as both old and new name, so subscribers see only the
            // icon size change. The size is the slider position 0..4.
            FireMapSettingsChangedEvent(CHANGEMAP, this.mapName, selectedMap, this.mapName, this.mapDirectory, _SliderIconSize.Value);
        }

        private void chkUseConnectivity_CheckedChanged(object sender, EventArgs e)
        {
            // Runs from the designer-wired Click event, so it reacts only to the user's clicks.
            FireUseConnectivityChangedEvent();
        }

        private void _ChkShowItemLabel_CheckedChanged(object sender, EventArgs e)
        {
            FireShowItemLabelsChangedEvent();
        }

        /// <summary>
        /// Wired to Click by the designer and to CheckedChanged by setCanUseStatusAPI, and both
        /// raise the status event.
        /// </summary>
        private void chkUseStatusAPI_CheckedChanged(object sender, EventArgs e)
        {
            FireUseStatusSettingsChangedEvent();
        }

        private void txtStatusInterval_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter applies a typed interval. Other keys leave the text unsent until Enter or
            // a checkbox change.
            if (e.KeyCode == Keys.Enter)
            {
                FireUseStatusSettingsChangedEvent();
            }
        }

        #endregion

        #region Manipulating handler
        /// <summary>
        /// Raised when the Create Scenario button is clicked.
        /// The ControlRoomViewItemManager is registered to the event
        /// </summary>
        public EventHandler CreateScenario;

        /// <summary>
        /// Raised when the Create Viewpoint button is clicked.
        /// The ControlRoomViewItemManager is registered to the event
        /// </summary>
        public EventHandler CreateViewpoint;

        /// <summary>
        /// These button handlers only forward to the public delegate fields. Nothing happens when
        /// no subscriber is attached.
        /// </summary>
        private void btnCreateScenario_Click(object sender, EventArgs e)
        {
            if (CreateScenario != null)
                CreateScenario(this, new EventArgs());
        }

        private void CreateViewpoint_Click(object sender, EventArgs e)
        {
            if (CreateViewpoint != null)
                CreateViewpoint(this, new EventArgs());
        }

        /// <summary>
        /// When the button Configure monitors is clicked then the global configuration of the monitor config should appear.
        /// The ControlRoomViewItemManager is registered to the event. See constructor of the ControlRoomViewItemManager
        /// </summary>
        public EventHandler LoadMonitorConfiguratorEventHandler;

        /// <summary>
        /// When the Load configuration is clicked then the configuration should be loaded.
        /// The ControlRoomViewItemManager is registered to the event. See constructor of the ControlRoomViewItemManager
        /// </summary>
        public EventHandler ExportConfigurationEventHandler, ImportConfigurationEventHandler;
        /// <summary>
        /// Raised after the monitor slider has stored its new factor, so subscribers can read the
        /// updated setting.
        /// </summary>
        public EventHandler MonitorSizeChangedHandler;

        /// <summary>
        /// Forwards the click with empty EventArgs, so subscribers get no state from this panel.
        /// </summary>
        private void btnConfigureMonitor_Click(object sender, EventArgs e)
        {
            if(LoadMonitorConfiguratorEventHandler != null)
                LoadMonitorConfiguratorEventHandler(this, new EventArgs());
        }

        /// <summary>
        /// Importing is done by the subscriber. This panel passes no file or data.
        /// </summary>
        private void _BtnImportConfig_Click(object sender, EventArgs e)
        {
            if (ImportConfigurationEventHandler != null)
                ImportConfigurationEventHandler(this, new EventArgs());

        }

        /// <summary>
        /// When the Save configuration is clicked, the configuration is exported.
        /// The ControlRoomViewItemManager is registered to the event. See constructor of the ControlRoomViewItemManager
        /// </summary>
        private void _BtnExportConfig_Click(object sender, EventArgs e)
        {

            // Raised with empty EventArgs. The subscriber decides what to export.
            if (ExportConfigurationEventHandler != null)
                ExportConfigurationEventHandler(this, new EventArgs());


        }


        #endregion

        /// <summary>
        /// This method removes the mapTreeView.AfterSelect event handler when the viewitem is deselected.
        /// </summary>
        internal void removeMapNodeSelectedHandler()
        {
            // Detaches one AfterSelect subscription, so selecting a map node raises no
            // MapChangedHandler while the view item is inactive.
            mapTreeView.AfterSelect -= new TreeViewEventHandler(MapNodeSelectedEvent);
        }

        /// <summary>
        /// This method adds the mapTreeView.AfterSelect event handler when the viewitem is selected.
        /// </summary>
        internal void addMapNodeSelectedHandler()
        {
            // Each call adds one more subscription, and the designer already adds one. Calls must
            // alternate with removeMapNodeSelectedHandler, or one selection fires
            // MapChangedHandler several times.
            mapTreeView.AfterSelect += new TreeViewEventHandler(MapNodeSelectedEvent);

        }

        private void _BtnSave_Click(object sender, EventArgs e)
        {
            _viewItemManager.DoSaveProperties(true);
        }

        private void _SliderMonitorSize_ValueChanged(object sender, EventArgs e)
        {
            // The slider value is divided by 10 for the stored factor, so 12 becomes 1.2 and 25
            // becomes 2.5. The setting is saved on every change, before subscribers are told.
            Properties.Settings.Default.MonitorSizeFactor = (float)_SliderMonitorSize.Value / 10f;
            Properties.Settings.Default.Save();
            if (this.MonitorSizeChangedHandler != null)
                this.MonitorSizeChangedHandler(this, new System.EventArgs());

        }

        private void _BtnDown_Click(object sender, EventArgs e)
        {
            if (this.mapTreeView.SelectedNode != null )
            {
                // Only root map nodes move, and never the last one. The tree index is used as the
                // index into Maps, so the tree's root order must match the Maps list.
                if (this.MapTreeView.SelectedNode.Parent==null && this.mapTreeView.SelectedNode.Index < this.mapTreeView.Nodes.Count -1)
                {
                    var mapIndex = this.mapTreeView.SelectedNode.Index;

                    // The list is copied, edited and then assigned back whole, so the Maps setter
                    // runs once with the new order. For maps [A, B, C] with B selected (index 1),
                    // the result is [A, C, B].
                    var newList = new List<MapItem>(_viewItemManager.MapViewItem.Maps);
                    MapItem item = newList[mapIndex];
                    newList.Remove(item);
                    newList.Insert(mapIndex + 1, item);
                    _viewItemManager.MapViewItem.Maps = newList;
                    // The tree itself is not reordered here. The new order shows only after the
                    // owner rebuilds the tree from Maps.
                    _viewItemManager.SetDeployButtonVisible();
                }

            }
        }

        private void _BtnUp_Click(object sender, EventArgs e)
        {
            
            if (this.mapTreeView.SelectedNode != null )
            {
                // The first root map cannot move up. Other nodes are ignored, as in
                // _BtnDown_Click.
                if (this.MapTreeView.SelectedNode.Parent==null && this.mapTreeView.SelectedNode.Index > 0)
                {
                    var mapIndex = this.mapTreeView.SelectedNode.Index;

                    // Moves the selected map one place earlier. For [A, B, C] with B at index 1,
                    // the result is [B, A, C], which is then assigned to Maps and the deploy
                    // button is shown.
                    var newList = new List<MapItem>(_viewItemManager.MapViewItem.Maps);
                    MapItem item = newList[mapIndex];
                    newList.Remove(item);
                    newList.Insert(mapIndex - 1, item);
                    _viewItemManager.MapViewItem.Maps = newList;
                    _viewItemManager.SetDeployButtonVisible();
                }
              
            }
            
            }

    }
}
