/*
 * Provides the properties panel for a control-room alert view item. The panel holds a check-box
 * tree of sources and their alerts, two pop-up option check boxes, two archive-limit combos and a
 * few toggles. When a tree node is checked, the panel attaches a CustomAlert to its tag if it has
 * none. The check then spreads to children and to every leaf carrying the same alert GUID, and the
 * alert's pop-up flags are mirrored into the check boxes. Editing those check boxes writes the
 * flags back. Public setters let the host load values without raising change events, and
 * SettingsChangedEvent reports user edits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
using System.Drawing;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    public class ControlRoomAlertPropertiesUserControl : PropertiesUserControl
    {
	    /// <summary>
	    /// Raised by the disable-while-configuring check box on every change of its Checked state,
	    /// including changes made through SetPullDisabledCheck.
	    /// </summary>
	    public event EventHandler DisablePullerChangedEvent;

	    private ControlRoomAlertViewItemManager _viewItemManager;

		/// <summary>
		/// Only read and written through PullInterval; it holds 2000 until the host sets it.
		/// </summary>
		private int oldPullIntervallms = 2000;

		private bool oldMapEnabled = true;

        /// <summary>
        /// Raised after any user edit that the host should persist. The property setters below
        /// detach their handlers so that loading values does not raise it.
        /// </summary>
        public event EventHandler SettingsChangedEvent;

        /// <summary>
        /// Shared by all instances; each constructor call reloads these images and replaces the
        /// static ImageList.
        /// </summary>
        public static Image TreeImageAlert;
		public static Image TreeImageCamera;
		public static Image TreeImageEngine;

        /// <summary>
        /// Starts as an empty list and is exposed to the host through CameraList.
        /// </summary>
        private List<TaggedItemOwn> cameraList;

        /*AlertTreeView*/
        private CheckBox chkAllowSuspend;
		/// <summary>
		/// Edits ShowPopCamera of the selected alert, or of every checked alert under the selected
		/// source.
		/// </summary>
		private CheckBox chkCamPop;
        /// <summary>
        /// Edits ShowPopUpMessage in the same way as chkCamPop.
        /// </summary>
        private CheckBox chkMsgPop;
        private Label archivedMaxLabel;
        private Label archivedDaysLabel;
        private Label entriesLabel;
        private ComboBox archiveMaxEntriesCombo;
        private Label daysLabel;
        private Label showArchivedLabel;
        private ComboBox archiveDaysCombo;
        /// <summary>
        /// Its state is driven by SetPullDisabledCheck and forwarded through
        /// DisablePullerChangedEvent.
        /// </summary>
        private CheckBox disableWhileConfigureCheck;
        private Label treeLabel;

        /// <summary>
        /// Expected depth is root nodes at the top, source nodes under them and alert leaves under
        /// the sources. Only the second and third levels can stay checked.
        /// </summary>
        private TreeView alertTreeView;

        private CheckBox _ChkIncludeCameraAlarms;

        /// <summary>
        /// Image order fixes the indices that tree nodes can use: engine 0, camera 1, alert 2.
        /// </summary>
        public static ImageList _imageList;

        public event EventHandler PropertiesTreeViewUpdateNeeded;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Construction order matters. The images are built first, then InitializeComponent creates
        /// the controls that updateCulture and the combo defaults touch. Running those before it
        /// would dereference null fields.
        /// </summary>
        public ControlRoomAlertPropertiesUserControl(ControlRoomAlertViewItemManager viewItemManager)
        {
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceNamespace = myAssembly.GetName().Name;
            // Resource names are built from the assembly name. A missing resource yields a null
            // stream, and construction then fails.
            TreeImageEngine = System.Drawing.Image.FromStream(myAssembly.GetManifestResourceStream(resourceNamespace + ".resources.MapContentType.Server 16 n p.png"));
            TreeImageCamera = System.Drawing.Image.FromStream(myAssembly.GetManifestResourceStream(resourceNamespace + ".resources.MapContentType.folder.gif"));
            TreeImageAlert = System.Drawing.Image.FromStream(myAssembly.GetManifestResourceStream(resourceNamespace + ".resources.MapContentType.Alert_16.png"));

            _imageList = new ImageList();
            _imageList.Images.Add(TreeImageEngine);
            _imageList.Images.Add(TreeImageCamera);
            _imageList.Images.Add(TreeImageAlert);


            _viewItemManager = viewItemManager;
            InitializeComponent();

            updateCulture();

            cameraList = new List<TaggedItemOwn>();
            this.alertTreeView.ImageList = _imageList;

            // Picks the seventh and eleventh list entries as defaults. This raises
            // SelectedIndexChanged, but no one can have subscribed to SettingsChangedEvent yet, so
            // nothing is reported.
            this.archiveDaysCombo.SelectedIndex = 6;
            this.archiveMaxEntriesCombo.SelectedIndex = 10;
        }
		/// <summary>
		/// Replaces the texts applied from the designer resources with strings from
		/// AlertContentControlResources. It must run after InitializeComponent.
		/// </summary>
		private void updateCulture()
        {
            _ChkIncludeCameraAlarms.Text = AlertContentControlResources.PropsIncludeCameraAlarms;
            this.treeLabel.Text = AlertContentControlResources.PropsSelectAlerts;
            this.disableWhileConfigureCheck.Text = AlertContentControlResources.PropsDisableWhileConfig;
            this.archivedMaxLabel.Text = AlertContentControlResources.PropsArchivedMax;
            this.daysLabel.Text = AlertContentControlResources.PropsDays;
            this.archivedDaysLabel.Text = AlertContentControlResources.PropsArchivedDays;
            this.entriesLabel.Text = AlertContentControlResources.PropsEntries;
            this.showArchivedLabel.Text = AlertContentControlResources.PropsShowArchived;
            this.chkAllowSuspend.Text = AlertContentControlResources.PropsAllowSuspend;
            this.chkMsgPop.Text = AlertContentControlResources.PropsShowMsgPopup;
            this.chkCamPop.Text = AlertContentControlResources.PropsShowCamPopup;
        }


        public bool IsEventServerVersion
        {
            get { return true; }  
            set { }
        }

        public TreeView AlertTreeView
        {
            get { return alertTreeView; }
            set { alertTreeView = value; }
        }

        /// <summary>
        /// The setter unhooks the change handler around the assignment so that loading saved state
        /// does not raise SettingsChangedEvent.
        /// </summary>
        public bool AllowSuspendMode
        {
            get { return chkAllowSuspend.Checked; }
            set
            {
				chkAllowSuspend.CheckedChanged -= new EventHandler(this.chkAllowSuspend_CheckedChanged);
                chkAllowSuspend.Checked = value;
				chkAllowSuspend.CheckedChanged += new EventHandler(this.chkAllowSuspend_CheckedChanged);
			}
        }

        public int PullInterval
        {
            get { return oldPullIntervallms; }
            set { oldPullIntervallms = value; }
        }

        public bool IncludeCameraAlarms
        {
            get { return _ChkIncludeCameraAlarms.Checked; }
            set
            {
				_ChkIncludeCameraAlarms.CheckedChanged -= new EventHandler(this.mapEnabledChanged);
                _ChkIncludeCameraAlarms.Checked = value;
				_ChkIncludeCameraAlarms.CheckedChanged += new EventHandler(this.mapEnabledChanged);
            }
        }

        /// <summary>
        /// The getter parses the selected entry as an integer, so it needs a selection whose text
        /// is numeric. The setter selects the entry whose text matches value.ToString().
        /// </summary>
        public int ArchivedDays
        {
            get { return int.Parse(archiveDaysCombo.SelectedItem.ToString()); }
            set
            {
                this.archiveDaysCombo.SelectedIndexChanged -= new System.EventHandler(this._archiveDays_indexChanged);
                this.archiveDaysCombo.SelectedItem = value.ToString();
                this.archiveDaysCombo.SelectedIndexChanged += new System.EventHandler(this._archiveDays_indexChanged);
            }
        }

        /// <summary>
        /// Works like ArchivedDays. The DropDownList style limits the user to the listed entries,
        /// so the getter only parses list values.
        /// </summary>
        public int ArchivedMaxEntries
        {
            get { return int.Parse(archiveMaxEntriesCombo.SelectedItem.ToString()); }
            set
            {
                this.archiveMaxEntriesCombo.SelectedIndexChanged -= new System.EventHandler(this._archiveMaxEntries_indexChanged);
                this.archiveMaxEntriesCombo.SelectedItem = value.ToString();
                this.archiveMaxEntriesCombo.SelectedIndexChanged += new System.EventHandler(this._archiveMaxEntries_indexChanged);
            }
        }

        public bool MapEnabled
        {
            get { return true; }
            set { }
        }

        public List<TaggedItemOwn> CameraList
        {
            get { return cameraList; }
            set { cameraList = value; }
        }

        public void setMapDetected(bool enabled)
        {
            oldMapEnabled =  true;
        }


        /// <summary>
        /// Checks the box when isRunning is false. Because the handler stays attached, an actual
        /// state change also raises DisablePullerChangedEvent.
        /// </summary>
        public void SetPullDisabledCheck(bool isRunning)
        {
            disableWhileConfigureCheck.Checked = !isRunning;
        }

        #region Private Methods

        /// <summary>
        /// True only for a node with no children whose grandparent exists, which is a leaf at depth
        /// two or deeper. For a root node, Parent is null and the resulting exception makes this
        /// return false. A childless source node at depth one also gives false because
        /// Parent.Parent is null.
        /// </summary>
        private bool isAlertNode(TreeNode node)
        {
            try
            {
                if (node.LastNode == null && node.Parent.Parent != null)
                    return true;
                else return false;
            }
            catch (Exception) { return false; }
        }

        #endregion


        #region Event handling from this UI Control

        #region events changed

        /// <summary>
        /// Does nothing when the event has no subscribers.
        /// </summary>
        protected virtual void FireSettingsChangedEvent()
        {
            if (SettingsChangedEvent != null)
                SettingsChangedEvent.Invoke(this, new EventArgs());
        }

		private void monitorComboSelectionChanged(object sender, EventArgs e)
		{
			FireSettingsChangedEvent();
		}

		private void _pullTimeCombo_indexChanged(object sender, EventArgs e)
		{
			FireSettingsChangedEvent();

		}

        private void _archiveMaxEntries_indexChanged(object sender, EventArgs e)
        {
            FireSettingsChangedEvent();
        }

        private void _archiveDays_indexChanged(object sender, EventArgs e)
        {
            FireSettingsChangedEvent();
        }

		private void chkAllowSuspend_CheckedChanged(object sender, EventArgs e)
		{
			FireSettingsChangedEvent();
		}

        #endregion

        #region AlarmTree handling

        #region afterCheck alert tree
        private void afterCheckItem(object sender, TreeViewEventArgs e)
        {
            alertTreeView.SelectedNode = e.Node;
            this.DisableTreeViewCheckedChangedEvents();

            if (e.Node.Parent != null)//Alert Node or Source Node?
            {
                // Alert leaf: lazily create its CustomAlert, mirror the flags and sync every leaf
                // with the same GUID.
                if (isAlertNode(e.Node))
                {

                    if (e.Node.Checked)
                    {
                        CustomAlert customAlert;
                        if (((TaggedItemShared)e.Node.Tag).Tag == null)
                        {
                            TaggedItemShared si = (TaggedItemShared)e.Node.Tag;
                            CustomAlert ca = new CustomAlert(
                                new Guid(e.Node.Tag.ToString()),
                                new Guid(e.Node.Parent.Tag.ToString()),
                                new Guid(e.Node.Parent.Tag.ToString()),
                                e.Node.Parent.Text,
                                e.Node.Text,
                                5,
                                true,
                                true);

                            alertTreeView.SelectedNode.Tag = new TaggedItemShared(e.Node.Tag.ToString(), ca);
                        }
                        customAlert = (((TaggedItemShared)e.Node.Tag).Tag as CustomAlert);

                        chkCamPop.Enabled = true;
                        chkCamPop.Checked = customAlert.ShowPopCamera;
                        chkMsgPop.Enabled = true;
                        chkMsgPop.Checked = customAlert.ShowPopUpMessage;

                        // Marks the source as checked once all of its alerts are checked. Events
                        // are detached, so this does not trigger the source-node cascade.
                        checkGroupNodesChecked(e.Node.Parent);

                        // The same alert can sit under several sources. Every leaf whose
                        // CustomAlert has the same AlertGuid takes the new state.
                        foreach (TreeNode nd in alertTreeView.Nodes)
                        {
                            setCheckedOf(nd, customAlert, true);
                        }
                    }
                    else
                    {
                        TaggedItemShared si = (TaggedItemShared)e.Node.Tag;

                        if (si.Tag != null)
                        {
                            foreach (TreeNode nd in alertTreeView.Nodes)
                            {
                                setCheckedOf(nd, si.Tag as CustomAlert, false);
                            }
                        }
                        // After unchecking one alert the source cannot have all of its alerts
                        // checked, so it is unchecked too.
                        e.Node.Parent.Checked = false;
                        chkMsgPop.Enabled = false;
                        chkCamPop.Enabled = false;
                    }
                }
                else//if Node is Source Node -> recursively check all Subitems
                {
                    // Source node: push the state to each child alert. When checking, it also
                    // tallies the children's pop-up flags so that each check box can show Checked,
                    // Unchecked or mixed.
                    bool check = e.Node.Checked;
                    bool popUpAllNodesOfGroupChecked = true;
                    bool popUpAllNodesOfGroupUnchecked = true;
                    bool camAllNodesOfGroupChecked = true;
                    bool camAllNodesOfGroupUnchecked = true;
                    foreach (TreeNode nd in e.Node.Nodes)
                    {
                        if (check)
                        {
                            // Children never checked before get their CustomAlert here, so all
                            // checked alerts carry one after this loop.
                            if (((TaggedItemShared)nd.Tag).Tag == null)
                            {
                                CustomAlert ca = new CustomAlert(
                                    new Guid(nd.Tag.ToString()),
                                    new Guid(nd.Parent.Tag.ToString()),
                                    new Guid(nd.Parent.Tag.ToString()),
                                    nd.Parent.Text,
                                    nd.Text,
                                    5,
                                    true,
                                    true);
                                nd.Tag = new TaggedItemShared(nd.Tag.ToString(), ca);
                            }
                            CustomAlert groupAlert = ((TaggedItemShared)nd.Tag).Tag as CustomAlert;

                            if (!groupAlert.ShowPopUpMessage)
                                popUpAllNodesOfGroupChecked = false;

                            if (groupAlert.ShowPopUpMessage)
                                popUpAllNodesOfGroupUnchecked = false;

                            if (!groupAlert.ShowPopCamera)
                                camAllNodesOfGroupChecked = false;
                            if (groupAlert.ShowPopCamera)
                                camAllNodesOfGroupUnchecked = false;
                        }
                        // Only the flags of checked children enter the tally. Unchecking skips it
                        // and just disables the check boxes.
                        nd.Checked = check;

                        if (((TaggedItemShared)nd.Tag).Tag != null)
                        {
                            foreach (TreeNode nd2 in alertTreeView.Nodes)
                            {
                                setCheckedOf(nd2, ((TaggedItemShared)nd.Tag).Tag as CustomAlert, check);
                            }
                        }
                    }
                    if (check)
                    {
                        chkMsgPop.Enabled = true;
                        chkCamPop.Enabled = true;

                        // Both flags false means the children disagree. For example,
                        // ShowPopUpMessage values true, false, true give Indeterminate. A source
                        // with no children keeps both flags true and shows Checked.
                        if (!popUpAllNodesOfGroupChecked && !popUpAllNodesOfGroupUnchecked)
                            chkMsgPop.CheckState = CheckState.Indeterminate;
                        else if (popUpAllNodesOfGroupChecked)
                            chkMsgPop.CheckState = CheckState.Checked;
                        else if (popUpAllNodesOfGroupUnchecked)
                            chkMsgPop.CheckState = CheckState.Unchecked;

                        if (!camAllNodesOfGroupChecked && !camAllNodesOfGroupUnchecked)
                            chkCamPop.CheckState = CheckState.Indeterminate;
                        else if (camAllNodesOfGroupChecked)
                            chkCamPop.CheckState = CheckState.Checked;
                        else if (camAllNodesOfGroupUnchecked)
                            chkCamPop.CheckState = CheckState.Unchecked;
                    }
                    else {
                        chkMsgPop.Enabled = false;
                        chkCamPop.Enabled = false;
                    }
                }
                // Reached for source and alert nodes only. A root node is unchecked again on the
                // next line without reporting a change.
                FireSettingsChangedEvent();
            }
            else
            {
                e.Node.Checked = false;
            }
            this.EnableTreeViewCheckedChangedEvents();
        }

        /// <summary>
        /// Walks the whole subtree and sets Checked on each leaf whose CustomAlert has the given
        /// AlertGuid. Leaves without a CustomAlert are skipped. Leaves whose tag cannot be read
        /// that way are ignored through the swallowed exception.
        /// </summary>
        private void setCheckedOf(TreeNode node, CustomAlert customAlert, bool v)
        {
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode nd in node.Nodes)
                {
                    setCheckedOf(nd, customAlert, v);
                }
            }
            else
            {
                try
                {
                    TaggedItemShared si = (TaggedItemShared)node.Tag;

                    if (si.Tag != null)
                    {
                        if ((si.Tag as CustomAlert).AlertGuid.Equals(customAlert.AlertGuid))
                        {
                            node.Checked = v;
                            node.Tag = si;
                        }
                    }
                }
                catch (Exception) { }
            }
        }
        #endregion

        #region afterSelect alert tree
        /// <summary>
        /// Shows the selected node's pop-up flags without changing any alert. Handlers are detached
        /// so that setting the check boxes here does not write into alerts.
        /// </summary>
        private void afterSelectItem(object sender, TreeViewEventArgs e)
        {
            this.DisableTreeViewCheckedChangedEvents();

            if (e.Node.Parent != null)//source node or alert node?
            {
                if (isAlertNode(e.Node))
                {
                    if (e.Node.Checked)
                    {
                        chkMsgPop.Enabled = true;
                        chkCamPop.Enabled = true;

                        TaggedItemShared si = (TaggedItemShared)e.Node.Tag;

                        if (si.Tag != null)
                        {
                            chkCamPop.Checked = ((CustomAlert)si.Tag).ShowPopCamera;
                            chkMsgPop.Checked = ((CustomAlert)si.Tag).ShowPopUpMessage;
                        }
                        else
                        {
                            // An alert with no CustomAlert yet shows both pop-ups as on.
                            chkCamPop.Checked = true;
                            chkMsgPop.Checked = true;
                        }
                    }
                    else
                    {
                        chkMsgPop.Enabled = false;
                        chkCamPop.Enabled = false;
                    }
                }
                else//if Node is Source Node -> show the combined pop-up state of its alerts
                {
                    if (e.Node.Checked)
                    {
                        bool popUpAllNodesOfGroupChecked = true;
                        bool popUpAllNodesOfGroupUnchecked = true;

                        bool camAllNodesOfGroupChecked = true;
                        bool camAllNodesOfGroupUnchecked = true;
                        // Same tally as in afterCheckItem, except that children without a tag or
                        // without a CustomAlert are left out instead of being created.
                        foreach (TreeNode nd in e.Node.Nodes)
                        {
                            TaggedItemShared tagObject = (TaggedItemShared)nd.Tag;
                            if (tagObject != null)
                            {
                                CustomAlert ca = (CustomAlert)tagObject.Tag;

                                if (ca != null)
                                {
                                    if (!ca.ShowPopUpMessage)
                                        popUpAllNodesOfGroupChecked = false;

                                    if (ca.ShowPopUpMessage)
                                        popUpAllNodesOfGroupUnchecked = false;

                                    if (!ca.ShowPopCamera)
                                        camAllNodesOfGroupChecked = false;
                                    if (ca.ShowPopCamera)
                                        camAllNodesOfGroupUnchecked = false;
                                }
                            }

                        }//foreach

                        if (!popUpAllNodesOfGroupChecked && !popUpAllNodesOfGroupUnchecked)
                            chkMsgPop.CheckState = CheckState.Indeterminate;
                        else if (popUpAllNodesOfGroupChecked)
                            chkMsgPop.CheckState = CheckState.Checked;
                        else if (popUpAllNodesOfGroupUnchecked)
                            chkMsgPop.CheckState = CheckState.Unchecked;


                        if (!camAllNodesOfGroupChecked && !camAllNodesOfGroupUnchecked)
                            chkCamPop.CheckState = CheckState.Indeterminate;
                        else if (camAllNodesOfGroupChecked)
                            chkCamPop.CheckState = CheckState.Checked;
                        else if (camAllNodesOfGroupUnchecked)
                            chkCamPop.CheckState = CheckState.Unchecked;

                        chkMsgPop.Enabled = true;
                        chkCamPop.Enabled = true;
                    }
                    else
                    {
                        chkMsgPop.Enabled = false;
                        chkCamPop.Enabled = false;
                    }
                }//checkbox
            }//source node
            this.EnableTreeViewCheckedChangedEvents();
        }
        #endregion

		/// <summary>
		/// Recursively sets a node to checked when all of its children are checked, and to
		/// unchecked when none are. Mixed children leave the node unchanged. Deeper levels are
		/// settled first, so a child's updated state counts for its parent. A node with no children
		/// is never changed.
		/// </summary>
		public static void checkGroupNodesChecked(TreeNode node)
        {
            if (node.Nodes.Count > 0)
            {
                bool checkGroupChecked = true, checkGroupUnchecked = true;
                foreach (TreeNode nd in node.Nodes)
                {
                    if (nd.Nodes.Count > 0) checkGroupNodesChecked(nd);
                    if (nd.Checked) checkGroupUnchecked = false;
                    else checkGroupChecked = false;
                }

                if (!checkGroupChecked && !checkGroupUnchecked)
                { }
                else if (checkGroupChecked) node.Checked = true;
                else if (checkGroupUnchecked) node.Checked = false;
            }
            
        }

        /// <summary>
        /// Must be paired with EnableTreeViewCheckedChangedEvents. Removing a handler that is not
        /// attached does nothing, but adding one twice makes it run twice per event.
        /// </summary>
        internal void DisableTreeViewCheckedChangedEvents()
        {
            this.alertTreeView.AfterCheck -= new System.Windows.Forms.TreeViewEventHandler(this.afterCheckItem);
            this.chkMsgPop.CheckedChanged -= new System.EventHandler(this.msgPopUpCheckedChanged);
            this.chkCamPop.CheckedChanged -= new System.EventHandler(this.cameraPopUpCheckedChanged);
        }

        internal void EnableTreeViewCheckedChangedEvents()
        {
            this.alertTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.afterCheckItem);
            this.chkMsgPop.CheckedChanged += new System.EventHandler(this.msgPopUpCheckedChanged);
            this.chkCamPop.CheckedChanged += new System.EventHandler(this.cameraPopUpCheckedChanged);
        }


        private void priorityComboSelectionChanged(object sender, EventArgs e)
        {
            if (alertTreeView.SelectedNode != null)
            {
                if (isAlertNode(alertTreeView.SelectedNode))
                {
                    if (alertTreeView.SelectedNode.Checked)
                    {
                        TaggedItemShared si = (TaggedItemShared)alertTreeView.SelectedNode.Tag;
                        CustomAlert newContent = (CustomAlert)si.Tag;

                        si.Tag = newContent;
                        alertTreeView.SelectedNode.Tag = si;
                    }
                    FireSettingsChangedEvent();
                }
            }
        }

		/// <summary>
		/// With a checked alert selected, writes the check box state into that alert's
		/// ShowPopUpMessage. If the alert cannot be read, the method returns without reporting a
		/// change. An unchecked alert is left unchanged, but the change is still reported. With a
		/// source selected, the value goes to every checked child, each of which has a CustomAlert
		/// created when it was checked.
		/// </summary>
		private void msgPopUpCheckedChanged(object sender, EventArgs e)
        {
            if (alertTreeView.SelectedNode != null)
            {
                if (isAlertNode(alertTreeView.SelectedNode))
                {
                    if (alertTreeView.SelectedNode.Checked)
                    {
                        try
                        {
                            TaggedItemShared si = (TaggedItemShared)alertTreeView.SelectedNode.Tag;
                            CustomAlert newContent = (CustomAlert)si.Tag;

                            newContent.ShowPopUpMessage = chkMsgPop.Checked;

                            si.Tag = newContent;
                            alertTreeView.SelectedNode.Tag = si;
                        }
                        catch (Exception) { return; }
                    }
                    FireSettingsChangedEvent();
                }
                else
                {
                    foreach (TreeNode nd in alertTreeView.SelectedNode.Nodes)
                    {
                        if (nd.Checked)
                        {
                            TaggedItemShared si = (TaggedItemShared)nd.Tag;
                            CustomAlert newContent = (CustomAlert)si.Tag;

                            newContent.ShowPopUpMessage = chkMsgPop.Checked;

                            si.Tag = newContent;
                            nd.Tag = si;
                        }
                    }
                    FireSettingsChangedEvent();
                }
            }
        }

		/// <summary>
		/// Mirrors msgPopUpCheckedChanged for ShowPopCamera and chkCamPop.
		/// </summary>
		private void cameraPopUpCheckedChanged(object sender, EventArgs e)
        {
            if (alertTreeView.SelectedNode != null)
            {
                if (isAlertNode(alertTreeView.SelectedNode))
                {
                    if (alertTreeView.SelectedNode.Checked)
                    {
                        try
                        {
                            TaggedItemShared si = (TaggedItemShared)alertTreeView.SelectedNode.Tag;
                            CustomAlert newContent = (CustomAlert)si.Tag;

                            newContent.ShowPopCamera = chkCamPop.Checked;

                            si.Tag = newContent;
                            alertTreeView.SelectedNode.Tag = si;
                        }
                        catch (Exception) { return; }
                    }
                    FireSettingsChangedEvent();
                }
                else
                {
                    foreach (TreeNode nd in alertTreeView.SelectedNode.Nodes)
                    {
                        if (nd.Checked)
                        {
                            TaggedItemShared si = (TaggedItemShared)nd.Tag;
                            CustomAlert newContent = (CustomAlert)si.Tag;

                            newContent.ShowPopCamera = chkCamPop.Checked;

                            si.Tag = newContent;
                            nd.Tag = si;
                        }
                    }
                    FireSettingsChangedEvent();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Besides reporting the change, it asks the host to rebuild the tree, since this option
        /// affects which entries it lists.
        /// </summary>
        private void _ChkIncludeCameraAlarms_CheckedChanged(object sender, EventArgs e)
        {
            FireSettingsChangedEvent();
            if (this.PropertiesTreeViewUpdateNeeded != null)     
                this.PropertiesTreeViewUpdateNeeded.Invoke(this, new EventArgs());          
        }


        private void mapEnabledChanged(object sender, EventArgs e)
        {
            FireSettingsChangedEvent();
        }

        /// <summary>
        /// Forwards the check box change with the check box as sender.
        /// </summary>
        private void disableAlarmPullerChanged(object sender, EventArgs e)
        {
            this.DisablePullerChangedEvent.Invoke(sender, new EventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies localized layout and list entries from the designer
        /// resources, and attaches the handlers that the Disable and Enable methods later detach
        /// and reattach. Both pop-up check boxes start checked. HideSelection is false, so the
        /// selected node stays highlighted while the user edits the pop-up check boxes that act on
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlRoomAlertPropertiesUserControl));
            this.chkAllowSuspend = new System.Windows.Forms.CheckBox();
            this.chkCamPop = new System.Windows.Forms.CheckBox();
            this.chkMsgPop = new System.Windows.Forms.CheckBox();
            this.archivedMaxLabel = new System.Windows.Forms.Label();
            this.archivedDaysLabel = new System.Windows.Forms.Label();
            this.entriesLabel = new System.Windows.Forms.Label();
            this.archiveMaxEntriesCombo = new System.Windows.Forms.ComboBox();
            this.daysLabel = new System.Windows.Forms.Label();
            this.showArchivedLabel = new System.Windows.Forms.Label();
            this.archiveDaysCombo = new System.Windows.Forms.ComboBox();
            this.disableWhileConfigureCheck = new System.Windows.Forms.CheckBox();
            this.treeLabel = new System.Windows.Forms.Label();
            this.alertTreeView = new System.Windows.Forms.TreeView();
            this._ChkIncludeCameraAlarms = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkAllowSuspend
            // 
            resources.ApplyResources(this.chkAllowSuspend, "chkAllowSuspend");
            this.chkAllowSuspend.Name = "chkAllowSuspend";
            this.chkAllowSuspend.UseVisualStyleBackColor = true;
            this.chkAllowSuspend.CheckedChanged += new System.EventHandler(this.chkAllowSuspend_CheckedChanged);
            // 
            // chkCamPop
            // 
            resources.ApplyResources(this.chkCamPop, "chkCamPop");
            this.chkCamPop.Checked = true;
            this.chkCamPop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCamPop.Name = "chkCamPop";
            this.chkCamPop.UseVisualStyleBackColor = true;
            this.chkCamPop.CheckedChanged += new System.EventHandler(this.cameraPopUpCheckedChanged);
            // 
            // chkMsgPop
            // 
            resources.ApplyResources(this.chkMsgPop, "chkMsgPop");
            this.chkMsgPop.Checked = true;
            this.chkMsgPop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMsgPop.Name = "chkMsgPop";
            this.chkMsgPop.UseVisualStyleBackColor = true;
            this.chkMsgPop.CheckedChanged += new System.EventHandler(this.msgPopUpCheckedChanged);
            // 
            // archivedMaxLabel
            // 
            resources.ApplyResources(this.archivedMaxLabel, "archivedMaxLabel");
            this.archivedMaxLabel.Name = "archivedMaxLabel";
            // 
            // archivedDaysLabel
            // 
            resources.ApplyResources(this.archivedDaysLabel, "archivedDaysLabel");
            this.archivedDaysLabel.Name = "archivedDaysLabel";
            // 
            // entriesLabel
            // 
            resources.ApplyResources(this.entriesLabel, "entriesLabel");
            this.entriesLabel.Name = "entriesLabel";
            // 
            // archiveMaxEntriesCombo
            // 
            this.archiveMaxEntriesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.archiveMaxEntriesCombo.FormattingEnabled = true;
            this.archiveMaxEntriesCombo.Items.AddRange(new object[] {
            resources.GetString("archiveMaxEntriesCombo.Items"),
            resources.GetString("archiveMaxEntriesCombo.Items1"),
            resources.GetString("archiveMaxEntriesCombo.Items2"),
            resources.GetString("archiveMaxEntriesCombo.Items3"),
            resources.GetString("archiveMaxEntriesCombo.Items4"),
            resources.GetString("archiveMaxEntriesCombo.Items5"),
            resources.GetString("archiveMaxEntriesCombo.Items6"),
            resources.GetString("archiveMaxEntriesCombo.Items7"),
            resources.GetString("archiveMaxEntriesCombo.Items8"),
            resources.GetString("archiveMaxEntriesCombo.Items9"),
            resources.GetString("archiveMaxEntriesCombo.Items10"),
            resources.GetString("archiveMaxEntriesCombo.Items11"),
            resources.GetString("archiveMaxEntriesCombo.Items12"),
            resources.GetString("archiveMaxEntriesCombo.Items13"),
            resources.GetString("archiveMaxEntriesCombo.Items14"),
            resources.GetString("archiveMaxEntriesCombo.Items15"),
            resources.GetString("archiveMaxEntriesCombo.Items16"),
            resources.GetString("archiveMaxEntriesCombo.Items17"),
            resources.GetString("archiveMaxEntriesCombo.Items18"),
            resources.GetString("archiveMaxEntriesCombo.Items19"),
            resources.GetString("archiveMaxEntriesCombo.Items20"),
            resources.GetString("archiveMaxEntriesCombo.Items21"),
            resources.GetString("archiveMaxEntriesCombo.Items22"),
            resources.GetString("archiveMaxEntriesCombo.Items23"),
            resources.GetString("archiveMaxEntriesCombo.Items24"),
            resources.GetString("archiveMaxEntriesCombo.Items25"),
            resources.GetString("archiveMaxEntriesCombo.Items26"),
            resources.GetString("archiveMaxEntriesCombo.Items27")});
            resources.ApplyResources(this.archiveMaxEntriesCombo, "archiveMaxEntriesCombo");
            this.archiveMaxEntriesCombo.Name = "archiveMaxEntriesCombo";
            this.archiveMaxEntriesCombo.SelectedIndexChanged += new System.EventHandler(this._archiveMaxEntries_indexChanged);
            // 
            // daysLabel
            // 
            resources.ApplyResources(this.daysLabel, "daysLabel");
            this.daysLabel.Name = "daysLabel";
            // 
            // showArchivedLabel
            // 
            resources.ApplyResources(this.showArchivedLabel, "showArchivedLabel");
            this.showArchivedLabel.Name = "showArchivedLabel";
            // 
            // archiveDaysCombo
            // 
            this.archiveDaysCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.archiveDaysCombo.FormattingEnabled = true;
            this.archiveDaysCombo.Items.AddRange(new object[] {
            resources.GetString("archiveDaysCombo.Items"),
            resources.GetString("archiveDaysCombo.Items1"),
            resources.GetString("archiveDaysCombo.Items2"),
            resources.GetString("archiveDaysCombo.Items3"),
            resources.GetString("archiveDaysCombo.Items4"),
            resources.GetString("archiveDaysCombo.Items5"),
            resources.GetString("archiveDaysCombo.Items6"),
            resources.GetString("archiveDaysCombo.Items7"),
            resources.GetString("archiveDaysCombo.Items8"),
            resources.GetString("archiveDaysCombo.Items9"),
            resources.GetString("archiveDaysCombo.Items10"),
            resources.GetString("archiveDaysCombo.Items11"),
            resources.GetString("archiveDaysCombo.Items12"),
            resources.GetString("archiveDaysCombo.Items13"),
            resources.GetString("archiveDaysCombo.Items14"),
            resources.GetString("archiveDaysCombo.Items15"),
            resources.GetString("archiveDaysCombo.Items16"),
            resources.GetString("archiveDaysCombo.Items17"),
            resources.GetString("archiveDaysCombo.Items18"),
            resources.GetString("archiveDaysCombo.Items19"),
            resources.GetString("archiveDaysCombo.Items20"),
            resources.GetString("archiveDaysCombo.Items21"),
            resources.GetString("archiveDaysCombo.Items22"),
            resources.GetString("archiveDaysCombo.Items23"),
            resources.GetString("archiveDaysCombo.Items24"),
            resources.GetString("archiveDaysCombo.Items25"),
            resources.GetString("archiveDaysCombo.Items26"),
            resources.GetString("archiveDaysCombo.Items27"),
            resources.GetString("archiveDaysCombo.Items28"),
            resources.GetString("archiveDaysCombo.Items29"),
            resources.GetString("archiveDaysCombo.Items30"),
            resources.GetString("archiveDaysCombo.Items31")});
            resources.ApplyResources(this.archiveDaysCombo, "archiveDaysCombo");
            this.archiveDaysCombo.Name = "archiveDaysCombo";
            this.archiveDaysCombo.SelectedIndexChanged += new System.EventHandler(this._archiveDays_indexChanged);
            // 
            // disableWhileConfigureCheck
            // 
            resources.ApplyResources(this.disableWhileConfigureCheck, "disableWhileConfigureCheck");
            this.disableWhileConfigureCheck.Name = "disableWhileConfigureCheck";
            this.disableWhileConfigureCheck.UseVisualStyleBackColor = true;
            this.disableWhileConfigureCheck.CheckedChanged += new System.EventHandler(this.disableAlarmPullerChanged);
            // 
            // treeLabel
            // 
            resources.ApplyResources(this.treeLabel, "treeLabel");
            this.treeLabel.Name = "treeLabel";
            // 
            // alertTreeView
            // 
            resources.ApplyResources(this.alertTreeView, "alertTreeView");
            this.alertTreeView.CheckBoxes = true;
            this.alertTreeView.HideSelection = false;
            this.alertTreeView.Name = "alertTreeView";
            this.alertTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.afterCheckItem);
            this.alertTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelectItem);
            // 
            // _ChkIncludeCameraAlarms
            // 
            resources.ApplyResources(this._ChkIncludeCameraAlarms, "_ChkIncludeCameraAlarms");
            this._ChkIncludeCameraAlarms.Name = "_ChkIncludeCameraAlarms";
            this._ChkIncludeCameraAlarms.UseVisualStyleBackColor = true;
            this._ChkIncludeCameraAlarms.CheckedChanged += new System.EventHandler(this._ChkIncludeCameraAlarms_CheckedChanged);
            // 
            // ControlRoomAlertPropertiesUserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ChkIncludeCameraAlarms);
            this.Controls.Add(this.chkAllowSuspend);
            this.Controls.Add(this.chkCamPop);
            this.Controls.Add(this.chkMsgPop);
            this.Controls.Add(this.archivedMaxLabel);
            this.Controls.Add(this.archivedDaysLabel);
            this.Controls.Add(this.entriesLabel);
            this.Controls.Add(this.archiveMaxEntriesCombo);
            this.Controls.Add(this.daysLabel);
            this.Controls.Add(this.showArchivedLabel);
            this.Controls.Add(this.archiveDaysCombo);
            this.Controls.Add(this.disableWhileConfigureCheck);
            this.Controls.Add(this.treeLabel);
            this.Controls.Add(this.alertTreeView);
            this.Name = "ControlRoomAlertPropertiesUserControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    #endregion
}
