/*
 * Shows alerts in a details list with a right-click menu and Shift-key shortcuts, and turns user
 * actions on the selected rows into events for subscribers. Each action reads the selected
 * ListViewItems by position and rebuilds an AlertOccurenceItem from their Tag and sub-item text.
 * It then passes that item with a numeric handle type to handleAlertItem, or gathers the rows'
 * Guid tags for handleAlertItemsOfType; both call each subscriber through Invoke when its target
 * requires it. Playback goes out through alertPlayHandler and suspend through SuspendModeHandler.
 * A status strip appears only while some server recorded by SetConnectionStatus is marked
 * disconnected.
 */
namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BellaLix.Plugin.Alert.AlertContentType.AlertContent;
    using BellaLix.Plugin.Alert.AlertContentType.AlertHandler;
    using BellaLix.Plugin.Alert.AlertContentType.AlertItem;
    using VideoOS.Platform;

    public class ControlRoomAlertViewItemUserControl : System.Windows.Forms.Control
    {
        private ControlRoomAlertViewItemManager _viewItemManager;
        /// <summary>
        /// One sorter instance serves both the column-header clicks and SortByDate, so its
        /// SortColumn and Order carry over between them.
        /// </summary>
        private ListViewColumnSorter alertListViewColumnSorter;
        private ToolStripStatusLabel _ToolStripStatusLabel;
        private ToolStripMenuItem suspendToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem removeItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem addCommentItem;
        private ToolStripMenuItem unhandledStateItem;
        private ToolStripMenuItem handledStateItem;
        private StatusStrip _ToolStripStatusStrip;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem playAlertInBrowseModeToolStripMenuItem;
        private ContextMenuStrip alertContextMenu;
        private ToolStripMenuItem playAlertToolStripMenuItem;
        private ColumnHeader alertState2;
        private ColumnHeader alertDate2;
        private ColumnHeader alertName2;
        private ColumnHeader alertPriority2;
        private ColumnHeader alertGroup2;
        private ListView alertDataListView;
        /// <summary>
        /// Starts true, so until the setter is used the remove shortcuts and the Remove menu entry
        /// stay inactive.
        /// </summary>
        private bool _isEventServerVersion = true;
        /// <summary>
        /// Maps each server name passed to SetConnectionStatus to its last reported connected flag;
        /// entries are only updated, never removed.
        /// </summary>
        private Hashtable serverStatus = new Hashtable();
        private IContainer components = null;

        public ControlRoomAlertViewItemUserControl(ControlRoomAlertViewItemManager viewItemManager)
        {
            // The manager is only stored here; nothing else in this class reads it.
            _viewItemManager = viewItemManager;
            InitializeComponent();

            // This reads the field as it stands during construction, before any caller can use
            // IsEventServerVersion; the right-click handler sets removeItem again from the current
            // value each time it opens the menu.
            if(_isEventServerVersion)
            {
                removeItem.Enabled = false;
                addCommentItem.Enabled = true;
            }
            else
            {
                removeItem.Enabled = true;
            }
            // Runs after InitializeComponent so the localized texts replace the designer's default
            // captions and widths stay as set.
            updateCulture();
            
            //Create the listview sorter object
            alertListViewColumnSorter = new ListViewColumnSorter();
            // Assign the sorter to the ListView control.
            alertDataListView.ListViewItemSorter = alertListViewColumnSorter;

        }

        /// <summary>
        /// The shortcut strings are display text only; the keys themselves are matched in
        /// alertDataListView_KeyUp. Concatenating Keys values with "+" uses the enum names, so the
        /// first one shows as "Shift+P".
        /// </summary>
        private void updateCulture()
        {
            alertGroup2.Text = AlertContentControlResources.GroupLbl;
            alertName2.Text = AlertContentControlResources.NameLbl;
            alertDate2.Text = AlertContentControlResources.DateLbl;
            alertPriority2.Text = AlertContentControlResources.PriorityLbl;
            alertState2.Text = AlertContentControlResources.StateLbl;

            playAlertInBrowseModeToolStripMenuItem.Text = AlertContentControlResources.NotificationPlaybackBrowseMode;
            playAlertInBrowseModeToolStripMenuItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.P;

            playAlertToolStripMenuItem.Text = AlertContentControlResources.NotificationPlayback;
            playAlertToolStripMenuItem.ShortcutKeyDisplayString = Keys.Return.ToString();

            handledStateItem.Text = AlertContentControlResources.MenuAlertHandle;
            handledStateItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.H;
            unhandledStateItem.Text = AlertContentControlResources.MenuAlertKeepOpen;
            unhandledStateItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.U;

            removeItem.Text = AlertContentControlResources.NotificationDelete;
            removeItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.Delete;

            addCommentItem.Text = AlertContentControlResources.MenuAlertAddComment;
            addCommentItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.N;

            suspendToolStripMenuItem.Text = AlertContentControlResources.NotificationSuspendPolling;
            suspendToolStripMenuItem.ShortcutKeyDisplayString = Keys.Shift + "+" + Keys.S;
        }

        public void Close()
        {

        }

        /// <summary>
        /// Write-only; changing it affects the key handling and the next right-click menu, not the
        /// menu state already set in the constructor.
        /// </summary>
        public bool IsEventServerVersion
        {
            set { _isEventServerVersion = value; }
        }

        /// <summary>
        /// Sets the listview sizes (columns width)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setListItemSize(object sender, EventArgs e)
        {
            // Priority gets a fixed 80 pixels and the other four columns split what remains, less
            // 2 pixels. For a list 1179 wide: (1179 - 80 - 2) / 4 = 274 with integer division, so
            // each of the four gets 274.
            alertPriority2.Width = 80;
            int middleSize = (alertDataListView.Width - alertPriority2.Width - 2) / 4;
            alertName2.Width = middleSize;
            alertGroup2.Width = middleSize;
            alertDate2.Width = middleSize;
            alertState2.Width = middleSize;
        }

        /// <summary>
        /// Assigning only replaces the field; the event handlers and sorter set up at construction
        /// stay attached to the list created in InitializeComponent.
        /// </summary>
        public ListView AlertDataList
        {
            get
            {
                return alertDataListView;
            }
            set
            {
                alertDataListView = value;
            }
        }

        /// <summary>
        /// Also gates the Shift+S shortcut, which checks this menu item's Enabled state.
        /// </summary>
        public bool AllowSuspendModeActivated
        {
            set
            {
                suspendToolStripMenuItem.Enabled = value;
            }
        }

        public bool SuspendModeIsActivated
        {
            set
            {
                // These fixed English captions replace the localized text that updateCulture set
                // on the same item.
                if (value)
                    suspendToolStripMenuItem.Text = "Resume Alarm puller";
                else
                    suspendToolStripMenuItem.Text = "Suspend Alarm puller";
            }
        }
        #region Event handlers

        /// <summary>
        /// Modifiers are compared with ==, so Shift+H and Ctrl+Shift+H reach different branches and
        /// extra modifiers match neither. Return has no modifier check and triggers playback with
        /// any modifiers. Each matched branch hides the context menu so a shortcut pressed while it
        /// is open also closes it.
        /// </summary>
        private void alertDataListView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.P &&
                e.Modifiers == Keys.Shift)
            {
                this.playAlertSequenceInBrowse(this, new EventArgs());
                alertContextMenu.Visible = false;
            }
            else if (e.KeyCode == Keys.Return)
            {
                this.playAlertSequence(this, new EventArgs());
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.Delete &&
                e.Modifiers == Keys.Shift)
            {
                // Single-row delete is offered only when the control is not in event-server mode,
                // matching the Remove menu item's enabled state.
                if (!_isEventServerVersion)
                {
                    this.deleteSelectedItems();
                    alertContextMenu.Visible = false;
                }
            }
            else
            if (e.KeyCode == Keys.Delete &&
                e.Modifiers == (Keys.Shift | Keys.Control))
            {
                if (!_isEventServerVersion)
                {
                    // Ctrl+Shift applies the state to every alert sharing a source with the
                    // selected rows, not just the selected rows themselves.
                    this.updateAllTypesOfSelectedItems((int)AlertState.Removed);
                    alertContextMenu.Visible = false;
                }
            }
            else 
            if (e.KeyCode == Keys.H &&
                e.Modifiers == Keys.Shift)
            {
                this.updateAlertItem((int)AlertState.Handled);
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.H &&
                e.Modifiers == (Keys.Shift | Keys.Control))
            {
                this.updateAllTypesOfSelectedItems((int)AlertState.Handled);
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.U &&
                e.Modifiers == Keys.Shift)
            {
                this.updateAlertItem((int)AlertState.Unhandled);
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.U &&
                e.Modifiers == (Keys.Shift | Keys.Control))
            {
                this.updateAllTypesOfSelectedItems((int)AlertState.Unhandled);
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.S &&
                e.Modifiers == Keys.Shift &&
                suspendToolStripMenuItem.Enabled)
            {
                this.suspendItem_Click(this, new EventArgs());
                alertContextMenu.Visible = false;
            }
            else
            if (e.KeyCode == Keys.N &&
                e.Modifiers == Keys.Shift)
            {
                // Adding a comment sends handle type 3 for each selected row; no comment text is
                // collected here.
                this.addCommentItem_Click(this, new EventArgs());
                alertContextMenu.Visible = false;
            }
        }

        private void alertContextMenu_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Lets the shortcuts work while the menu has focus; KeyEventArgs splits KeyData back
            // into KeyCode and Modifiers, so the same comparisons apply.
            this.alertDataListView_KeyUp(this, new KeyEventArgs(e.KeyData));
        }

        private void handleAllOfThisTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            updateAllTypesOfSelectedItems((int)AlertState.Handled);
        }

        private void unhandleAllOfThisTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            updateAllTypesOfSelectedItems((int)AlertState.Unhandled);
        }
        private void suspendItem_Click(object sender, EventArgs e)
        {            
            // Passes on the caller's EventArgs; from the keyboard path that is a fresh empty one.
            if (SuspendModeHandler != null)
            {
                SuspendModeHandler(this, e);
            }
        }

        private void AlertContentHolderForm_Click(object sender, EventArgs e)
        {
            doFireClickEvent();
        }

        private void AlertContentHolderForm_DoubleClick(object sender, EventArgs e)
        {
            doFireDoubleClickEvent();
        }

        /// <summary>
        /// A left click on the list reaches this both through the list's Click handler and through
        /// the MouseUp handler.
        /// </summary>
        public void doFireClickEvent()
        {
            if (ExecuteFireClickEvent != null)
            {
                this.ExecuteFireClickEvent(this, new EventArgs());
            }
        }

        public void doFireDoubleClickEvent()
        {
            if (ExecuteFireDoubleClickEvent != null)
            {
                this.ExecuteFireDoubleClickEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Uses only the first selected row even when several are selected. The row Tag becomes the
        /// occurrence Guid, sub-item 3 is parsed with DateTime.Parse under the current culture, and
        /// Guid.Empty is passed where updateAlertItem passes the Guid from sub-item 0's Tag.
        /// </summary>
        private void playAlertSequence(object sender, EventArgs e)
        {
            if (alertPlayHandler != null && alertDataListView.SelectedItems.Count > 0)
            {
                alertPlayHandler(this, new AlertPlayEvent(false, new AlertOccurenceItem(new Guid(alertDataListView.SelectedItems[0].Tag.ToString()), alertDataListView.SelectedItems[0].SubItems[0].Text, alertDataListView.SelectedItems[0].SubItems[2].Text, DateTime.Parse(alertDataListView.SelectedItems[0].SubItems[3].Text), alertDataListView.SelectedItems[0].SubItems[1].Text, -1, Guid.Empty, alertDataListView.SelectedItems[0].SubItems[1].Tag as ServerId, false)));
            }
        }

        /// <summary>
        /// Same as playAlertSequence except the first AlertPlayEvent argument is true; the matching
        /// menu item starts hidden, so in practice Shift+P is how this is reached.
        /// </summary>
        private void playAlertSequenceInBrowse(object sender, EventArgs e)
        {
            if (alertPlayHandler != null && alertDataListView.SelectedItems.Count > 0)
            {
                alertPlayHandler(this, new AlertPlayEvent(true, new AlertOccurenceItem(new Guid(alertDataListView.SelectedItems[0].Tag.ToString()), alertDataListView.SelectedItems[0].SubItems[0].Text, alertDataListView.SelectedItems[0].SubItems[2].Text, DateTime.Parse(alertDataListView.SelectedItems[0].SubItems[3].Text), alertDataListView.SelectedItems[0].SubItems[1].Text, -1, Guid.Empty, alertDataListView.SelectedItems[0].SubItems[1].Tag as ServerId, false)));
            }
        }

        private void updateAlertItemHandle(object sender, EventArgs e)
        {
            this.updateAlertItem((int)AlertState.Handled);
        }

        private void updateAlertItemUnhandle(object sender, EventArgs e)
        {
            this.updateAlertItem((int)AlertState.Unhandled);
        }

        private void removeItem_Click(object sender, EventArgs e)
		{
			this.deleteSelectedItems();
		}

		private void addCommentItem_Click(object sender, EventArgs e)
        {
            // Handle type 3 is the one used for comments, alongside 2 for deletion and the
            // AlertState values for handled and unhandled.
            this.updateAlertItem(3);
        }

        /// <summary>
        /// Raises one handle event per selected row, in selection order. The selection is not
        /// changed here, so the handlers may alter the list, but the loop re-reads Count on every
        /// pass.
        /// </summary>
        private void updateAlertItem(int alertHandleType)
        {
            for (int i = 0; i < alertDataListView.SelectedItems.Count; i++)
            {
                Guid alarmGuid = new Guid(alertDataListView.SelectedItems[i].SubItems[0].Tag.ToString());
                handleAlertItem(new AlertOccurenceItem(new Guid(alertDataListView.SelectedItems[i].Tag.ToString()),
                    alertDataListView.SelectedItems[i].SubItems[0].Text,
                    alertDataListView.SelectedItems[i].SubItems[2].Text,
                    DateTime.Parse(alertDataListView.SelectedItems[i].SubItems[3].Text),
                    alertDataListView.SelectedItems[i].SubItems[1].Text,
                    -1,
                    alarmGuid,
                    alertDataListView.SelectedItems[i].SubItems[1].Tag as ServerId,
                    false),
                    alertHandleType);
            }
        }

        private void deleteSelectedItems()
        {
            // Each pass reads SelectedItems[0] again and takes that item out of the selection once
            // the handlers for handle type 2 return, so the loop ends when nothing is selected.
            while (alertDataListView.SelectedItems.Count > 0)
            {
                // The item is captured before the handlers run so the same row can be deselected
                // afterwards, whatever the handlers do to the selection.
                ListViewItem selectedItem = alertDataListView.SelectedItems[0];
				Guid alarmGuid = new Guid(alertDataListView.SelectedItems[0].SubItems[0].Tag.ToString());
                var alertOccurrenceItem = new AlertOccurenceItem(new Guid(alertDataListView.SelectedItems[0].Tag.ToString()),
                                                  alertDataListView.SelectedItems[0].SubItems[0].Text, 
                                                  alertDataListView.SelectedItems[0].SubItems[2].Text,
                                                  DateTime.Parse(alertDataListView.SelectedItems[0].SubItems[3].Text),
                                                  alertDataListView.SelectedItems[0].SubItems[1].Text,
                                                  -1,
                                                  alarmGuid,
                                                  alertDataListView.SelectedItems[0].SubItems[1].Tag as ServerId,
                                                  false);
                // handleAlertItem catches subscriber exceptions, so the deselect below still runs
                // and the loop keeps progressing.
                handleAlertItem(alertOccurrenceItem, 2);
                selectedItem.Selected = false;
            }
        }

		/// <summary>
		/// Collects the distinct Guid tags of the selected rows and raises a single type-level
		/// event with them. Selecting rows tagged A, A and B yields [A, B]. A row whose Tag is not
		/// a boxed Guid throws on the cast and is skipped by the empty catch. The event is raised
		/// even when the list ends up empty.
		/// </summary>
		private void updateAllTypesOfSelectedItems(int alertState)
        {
			List<Guid> affectedAlarmSources = new List<Guid>();
            int index = 0;
            while (index < alertDataListView.SelectedItems.Count)
            {
                try
                {
					Guid affectedAlarmSource = (Guid)alertDataListView.SelectedItems[index].Tag;
					if (!affectedAlarmSources.Contains(affectedAlarmSource))
                    {
						affectedAlarmSources.Add(affectedAlarmSource);
                    }
                }
                catch (Exception)
                {

                }
                index++;
            }
			handleAlertItemsOfType(affectedAlarmSources, alertState);
        }

		/// <summary>
		/// Right-click opens the menu only when the pointer lies inside the box from the first
		/// selected row's left, top and right edges down to the last selected row's bottom edge;
		/// otherwise nothing happens. With no selection the menu still opens with the row actions
		/// disabled, leaving Add Comment and suspend as they were.
		/// </summary>
		private void _AlertViewListMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (alertDataListView.SelectedItems.Count > 0)
                {
                    if (alertDataListView.SelectedItems[0].GetBounds(ItemBoundsPortion.Entire).Left < e.X)
                    {
                        if (alertDataListView.SelectedItems[0].GetBounds(ItemBoundsPortion.Entire).Top < e.Y)
                        {
                            if (alertDataListView.SelectedItems[0].GetBounds(ItemBoundsPortion.Entire).Right > e.X)
                            {
                                if (alertDataListView.SelectedItems[alertDataListView.SelectedItems.Count - 1].GetBounds(ItemBoundsPortion.Entire).Bottom > e.Y)
                                {
                                    playAlertInBrowseModeToolStripMenuItem.Enabled = true;
                                    playAlertToolStripMenuItem.Enabled = true;
                                    handledStateItem.Enabled = true;
                                    unhandledStateItem.Enabled = true;
                                    if (!_isEventServerVersion)
                                    {
                                        removeItem.Enabled = true;
                                    }
                                    else
                                    {
                                        removeItem.Enabled = false;
                                    }
                                    // The point is relative to the control; the list is docked
                                    // from its origin, so the list's mouse coordinates are used as
                                    // they are.
                                    alertContextMenu.Show(this, new Point(e.X, e.Y));
                                }
                            }
                        }
                    }
                }
                else
                {
                    playAlertInBrowseModeToolStripMenuItem.Enabled = false;
                    playAlertToolStripMenuItem.Enabled = false;
                    handledStateItem.Enabled = false;
                    unhandledStateItem.Enabled = false;
                    removeItem.Enabled = false;
                    alertContextMenu.Show(this, new Point(e.X, e.Y));
                }
            }
            else
            {
                doFireClickEvent();
            }
        }
		
		public StatusStrip StatusStrip
        {
            get { return _ToolStripStatusStrip; }
        }

        public ToolStripStatusLabel ToolStripStatusLabel
        {
            get { return _ToolStripStatusLabel; }
        }

        /// <summary>
        /// Records this server's state, then rebuilds the label from every server currently marked
        /// disconnected. With A connected and B disconnected, the text becomes "Event Server
        /// connection(s): - B lost! " and the strip is shown. Once all are connected the strip
        /// hides, though the label keeps its old text. Key order follows the Hashtable and is not
        /// fixed.
        /// </summary>
        internal void SetConnectionStatus(string server, bool isConnected)
        {
            if (serverStatus.ContainsKey(server))
            {
                serverStatus[server] = isConnected;
            }
            else
            {
                serverStatus.Add(server, isConnected);
            }
            string lostConnections = "Event Server connection(s): ";
            bool hasLostConnection = false;
            foreach(string serverKey in serverStatus.Keys)
            {
                if(!(bool)serverStatus[serverKey])
                {
                    lostConnections += "- "+ serverKey +" lost! ";
                    hasLostConnection = true;
                }
            }
            _ToolStripStatusLabel.Padding = new Padding(50, 0, 0, 0);
            _ToolStripStatusLabel.ForeColor = Color.OrangeRed;
			_ToolStripStatusLabel.Text = lostConnections;
            _ToolStripStatusStrip.Visible = hasLostConnection;
        }

        #endregion

        public event EventHandler ExecuteFireClickEvent;
        public event EventHandler ExecuteFireDoubleClickEvent;
        public event AlertHandleHandler alertHandleHandler;
        public event AlertTypeHandleHandler alertTypeHandleHandler;
        public event EventHandler ClickEvent;
        public event EventHandler DoubleClickEvent;
        public event AlertPlayHandler alertPlayHandler;
        public event EventHandler SuspendModeHandler;

        /// <summary>
        /// Builds one AlertHandleEvent with an empty comment and delivers it to each subscriber
        /// separately. A subscriber whose target is an ISynchronizeInvoke needing it gets a
        /// synchronous Invoke on its own thread; others run on the calling thread. An exception
        /// from one subscriber is written to the console and does not stop the rest.
        /// </summary>
        private void handleAlertItem(AlertOccurenceItem alert, int handleType)
        {
            if (alertHandleHandler != null)
            {
                AlertHandleEvent eve = new AlertHandleEvent(alert, handleType, "");
                Delegate[] hendlers = alertHandleHandler.GetInvocationList();
                foreach (AlertHandleHandler eventHandel in hendlers)
                {
                    var subject = eventHandel.Target as ISynchronizeInvoke;
                    try
                    {
                        if (subject != null && subject.InvokeRequired)
                            subject.Invoke(eventHandel, new object[] { this, eve });
                        else
                            eventHandel(this, eve);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }

                }
            }
            
        }

        /// <summary>
        /// Same delivery pattern as handleAlertItem, for the list of source Guids gathered by
        /// updateAllTypesOfSelectedItems.
        /// </summary>
        private void handleAlertItemsOfType(List<Guid> affectedAlarmIds, int handleType)
        {
            if (alertTypeHandleHandler != null)
            {
                AlertTypeHandleEvent eve = new AlertTypeHandleEvent(affectedAlarmIds, handleType);
                Delegate[] hendlers = alertTypeHandleHandler.GetInvocationList();
                foreach (AlertTypeHandleHandler eventHandel in hendlers)
                {
                    var subject = eventHandel.Target as ISynchronizeInvoke;
                    try
                    {
                        if (subject != null && subject.InvokeRequired)
                            subject.Invoke(eventHandel, new object[] { this, eve });
                        else
                            eventHandel(this, eve);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        internal void SortByDate()
        {
            // Index 3 is alertDate2 in the Columns.AddRange order; column reordering by the user
            // changes display position, not this index.
            alertListViewColumnSorter.SortColumn = 3;
            alertListViewColumnSorter.Order = SortOrder.Descending;
            // The sorter is the same instance set in the constructor, so the explicit Sort call
            // applies the new column and order.
            alertDataListView.ListViewItemSorter = alertListViewColumnSorter;
            alertDataListView.Sort();
        }

        /// <summary>
        /// This event is fired when any column header is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void alertDataListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == alertListViewColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (alertListViewColumnSorter.Order == SortOrder.Ascending)
                {
                    alertListViewColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    alertListViewColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                alertListViewColumnSorter.SortColumn = e.Column;
                // e.Column is the column's index in the Columns collection, so clicking Date once
                // sorts it ascending and clicking it again descending; switching to another column
                // restarts at ascending.
                alertListViewColumnSorter.Order = SortOrder.Ascending;
            }
            // Perform the sort with these new sort options.
            alertDataListView.ListViewItemSorter = alertListViewColumnSorter;
            alertDataListView.Sort();
        }

        private void _BtnInfo_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Handles clicks on the control's own surface outside the docked children, raising the
        /// same event as clicks on the list.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            if (ExecuteFireClickEvent != null)
            {
                this.ExecuteFireClickEvent(this, new EventArgs());
            }
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (ExecuteFireDoubleClickEvent != null)
            {
                this.ExecuteFireDoubleClickEvent(this, new EventArgs());
            }
        }

        private void _PanelTools_Click(object sender, EventArgs e)
        {
            if (ExecuteFireClickEvent != null)
            {
                this.ExecuteFireClickEvent(this, new EventArgs());
            }
        }

        private void _PanelTools_DoubleClick(object sender, EventArgs e)
        {
            if (ExecuteFireClickEvent != null)
            {
                this.ExecuteFireClickEvent(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the context menu, which was created with it; the list and status
            // strip are in Controls and are released by the base call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the child controls; the list's event subscriptions here are the only
        /// routes into the key, mouse, column and resize handlers above. The suspend item starts
        /// disabled and the browse-mode playback item starts hidden. The captions set here are
        /// overwritten by updateCulture right after this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this._ToolStripStatusLabel = new ToolStripStatusLabel();
            this.suspendToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.removeItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.addCommentItem = new ToolStripMenuItem();
            this.unhandledStateItem = new ToolStripMenuItem();
            this.handledStateItem = new ToolStripMenuItem();
            this._ToolStripStatusStrip = new StatusStrip();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.playAlertInBrowseModeToolStripMenuItem = new ToolStripMenuItem();
            this.alertContextMenu = new ContextMenuStrip(this.components);
            this.playAlertToolStripMenuItem = new ToolStripMenuItem();
            this.alertState2 = new ColumnHeader();
            this.alertDate2 = new ColumnHeader();
            this.alertName2 = new ColumnHeader();
            this.alertPriority2 = new ColumnHeader();
            this.alertGroup2 = new ColumnHeader();
            this.alertDataListView = new ListView();
            this._ToolStripStatusStrip.SuspendLayout();
            this.alertContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ToolStripStatusLabel
            // 
            this._ToolStripStatusLabel.Name = "_ToolStripStatusLabel";
            this._ToolStripStatusLabel.Size = new Size(0, 17);
            // 
            // suspendToolStripMenuItem
            // 
            this.suspendToolStripMenuItem.Enabled = false;
            this.suspendToolStripMenuItem.Name = "suspendToolStripMenuItem";
            this.suspendToolStripMenuItem.Size = new Size(196, 22);
            this.suspendToolStripMenuItem.Text = "Suspend Alarm puller";
            this.suspendToolStripMenuItem.Click += new EventHandler(this.suspendItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(193, 6);
            // 
            // removeItem
            // 
            this.removeItem.Name = "removeItem";
            this.removeItem.Size = new Size(196, 22);
            this.removeItem.Text = "Remove";
            this.removeItem.Click += new EventHandler(this.removeItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(193, 6);
            // 
            // addCommentItem
            // 
            this.addCommentItem.Name = "addCommentItem";
            this.addCommentItem.Size = new Size(196, 22);
            this.addCommentItem.Text = "Add Comment";
            this.addCommentItem.Click += new EventHandler(this.addCommentItem_Click);
            // 
            // unhandledStateItem
            // 
            this.unhandledStateItem.Name = "unhandledStateItem";
            this.unhandledStateItem.Size = new Size(196, 22);
            this.unhandledStateItem.Text = "Unhandled";
            this.unhandledStateItem.Click += new EventHandler(this.updateAlertItemUnhandle);
            // 
            // handledStateItem
            // 
            this.handledStateItem.Name = "handledStateItem";
            this.handledStateItem.Size = new Size(196, 22);
            this.handledStateItem.Text = "Handled";
            this.handledStateItem.Click += new EventHandler(this.updateAlertItemHandle);
            // 
            // _ToolStripStatusStrip
            // 
            this._ToolStripStatusStrip.ImageScalingSize = new Size(20, 20);
            this._ToolStripStatusStrip.Items.AddRange(new ToolStripItem[] {
            this._ToolStripStatusLabel});
            this._ToolStripStatusStrip.Location = new Point(0, 305);
            this._ToolStripStatusStrip.Name = "_ToolStripStatusStrip";
            this._ToolStripStatusStrip.Padding = new Padding(1, 0, 19, 0);
            this._ToolStripStatusStrip.Size = new Size(1179, 22);
            this._ToolStripStatusStrip.TabIndex = 6;
            this._ToolStripStatusStrip.Text = "statusStrip1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(193, 6);
            // 
            // playAlertInBrowseModeToolStripMenuItem
            // 
            this.playAlertInBrowseModeToolStripMenuItem.Name = "playAlertInBrowseModeToolStripMenuItem";
            this.playAlertInBrowseModeToolStripMenuItem.Size = new Size(196, 22);
            this.playAlertInBrowseModeToolStripMenuItem.Text = "Playback Browse Mode";
            this.playAlertInBrowseModeToolStripMenuItem.Visible = false;
            this.playAlertInBrowseModeToolStripMenuItem.Click += new EventHandler(this.playAlertSequenceInBrowse);
            // 
            // alertContextMenu
            // 
            this.alertContextMenu.ImageScalingSize = new Size(20, 20);
            this.alertContextMenu.Items.AddRange(new ToolStripItem[] {
            this.playAlertInBrowseModeToolStripMenuItem,
            this.playAlertToolStripMenuItem,
            this.toolStripSeparator1,
            this.handledStateItem,
            this.unhandledStateItem,
            this.addCommentItem,
            this.toolStripSeparator2,
            this.removeItem,
            this.toolStripSeparator3,
            this.suspendToolStripMenuItem});
            this.alertContextMenu.Name = "alertContextMenu";
            this.alertContextMenu.Size = new Size(197, 176);
            this.alertContextMenu.PreviewKeyDown += new PreviewKeyDownEventHandler(this.alertContextMenu_PreviewKeyDown);
            // 
            // playAlertToolStripMenuItem
            // 
            this.playAlertToolStripMenuItem.Name = "playAlertToolStripMenuItem";
            this.playAlertToolStripMenuItem.Size = new Size(196, 22);
            this.playAlertToolStripMenuItem.Text = "Playback Window";
            this.playAlertToolStripMenuItem.Click += new EventHandler(this.playAlertSequence);
            // 
            // alertState2
            // 
            this.alertState2.Text = "State";
            this.alertState2.Width = 96;
            // 
            // alertDate2
            // 
            this.alertDate2.Text = "Date / Time";
            this.alertDate2.Width = 198;
            // 
            // alertName2
            // 
            this.alertName2.Text = "Alarm Name";
            this.alertName2.Width = 279;
            // 
            // alertPriority2
            // 
            this.alertPriority2.Text = "Priority";
            this.alertPriority2.Width = 62;
            // 
            // alertGroup2
            // 
            this.alertGroup2.Text = "Alarm Group";
            this.alertGroup2.Width = 250;
            // 
            // alertDataListView
            // 
            this.alertDataListView.Activation = ItemActivation.OneClick;
            this.alertDataListView.Alignment = ListViewAlignment.SnapToGrid;
            this.alertDataListView.AllowColumnReorder = true;
            this.alertDataListView.BackColor = SystemColors.Info;
            this.alertDataListView.Columns.AddRange(new ColumnHeader[] {
            this.alertGroup2,
            this.alertPriority2,
            this.alertName2,
            this.alertDate2,
            this.alertState2});
            this.alertDataListView.Dock = DockStyle.Fill;
            this.alertDataListView.Font = new Font("Verdana", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.alertDataListView.FullRowSelect = true;
            this.alertDataListView.HideSelection = false;
            this.alertDataListView.Location = new Point(0, 0);
            this.alertDataListView.Margin = new Padding(4);
            this.alertDataListView.Name = "alertDataListView";
            this.alertDataListView.OwnerDraw = true;
            this.alertDataListView.Size = new Size(1179, 327);
            this.alertDataListView.TabIndex = 5;
            this.alertDataListView.UseCompatibleStateImageBehavior = false;
            this.alertDataListView.View = View.Details;
            this.alertDataListView.ColumnClick += new ColumnClickEventHandler(this.alertDataListView_ColumnClick);
            this.alertDataListView.SizeChanged += new EventHandler(this.setListItemSize);
            this.alertDataListView.Click += new EventHandler(this.AlertContentHolderForm_Click);
            this.alertDataListView.DoubleClick += new EventHandler(this.AlertContentHolderForm_DoubleClick);
            this.alertDataListView.KeyUp += new KeyEventHandler(this.alertDataListView_KeyUp);
            this.alertDataListView.MouseUp += new MouseEventHandler(this._AlertViewListMouseUp);
            // 
            // ControlRoomAlertViewItemUserControl
            // 
            this.Controls.Add(this._ToolStripStatusStrip);
            this.Controls.Add(this.alertDataListView);
            this.Margin = new Padding(4);
            this.Size = new Size(1179, 327);
            this.Click += new EventHandler(this.OnClick);
            this.DoubleClick += new EventHandler(this.OnDoubleClick);
            this._ToolStripStatusStrip.ResumeLayout(false);
            this._ToolStripStatusStrip.PerformLayout();
            this.alertContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
