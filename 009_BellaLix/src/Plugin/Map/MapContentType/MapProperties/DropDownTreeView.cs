/*
 * Shows a collapsible alarm picker: a strip with the chosen alarm's text that expands to reveal a
 * checkbox tree when the mouse enters it and shrinks again when the mouse leaves. Checking a child
 * node parses its Tag as a Guid into AlarmGuid and unchecks every other node, so at most one alarm
 * is selected. Checking a root node is undone at once, and unchecking the selected node resets the
 * selection and the text.
 */
namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class DropDownTreeView : UserControl
    {
        /// <summary>
        /// Holds Guid.Empty when no alarm is selected.
        /// </summary>
        private Guid selectedAlarmGuid;

        private Size _TreeViewVisibleSize;
        private Size _TreeViewHideSize;
        private bool _VisibleTreeView;

        public DropDownTreeView()
        {
            InitializeComponent();
        }

        private void DropDownTreeView_Load(object sender, EventArgs e)
        {
            // Both sizes take the control's width at Load; only the height changes between
            // expanded and collapsed.
            _TreeViewVisibleSize = new Size(this.Width, 156);
            _TreeViewHideSize = new Size(this.Width, 20);
            this.Size = _TreeViewHideSize;
    }

        public TreeView AlarmTreeView
        {
            get { return _TreeViewAlarms; }
            set { _TreeViewAlarms = value; }
        }

        public Guid AlarmGuid
        {
            get { return selectedAlarmGuid; }
            set { selectedAlarmGuid = value; }
        }

        public bool TreeViewVisible
        {
            get { return _VisibleTreeView; }
        }
        

        private void _TreeViewAlarms_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node.Checked)
                {
                    if (e.Node.Parent != null)
                    {
                        // Set the selected Alarm data
                        AlarmGuid = new Guid(e.Node.Tag.ToString());
                        // Detached so the unchecks below don't re-enter this handler, whose else
                        // branch would clear AlarmGuid and the text.
                        _TreeViewAlarms.AfterCheck -= _TreeViewAlarms_AfterCheck;
                        // Uncheck any others
                        foreach (TreeNode tn in _TreeViewAlarms.Nodes)
                        {
                            tn.Checked = false;
                            foreach (TreeNode node in tn.Nodes)
                            {
                                node.Checked = false;
                            }
                        }
                        _TxtAlarmSelection.Text = e.Node.Text;
                        // The loop above also unchecked this node, so it is checked again here.
                        e.Node.Checked = true;
                        _TreeViewAlarms.AfterCheck += _TreeViewAlarms_AfterCheck;
                    }
                    else
                    {
                        // Roots are group nodes, so their check is reverted without firing the
                        // handler and the current selection stays.
                        _TreeViewAlarms.AfterCheck -= _TreeViewAlarms_AfterCheck;
                        e.Node.Checked = false;
                        _TreeViewAlarms.AfterCheck += _TreeViewAlarms_AfterCheck;

                    }

                }
                else
                {
                    AlarmGuid = Guid.Empty;
                    _TxtAlarmSelection.Text = BellaLix.MIPPlugin.SmartControlRoom.Client.MapContentControlResources.ScenarioNoAlarmSelected;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Wired to the text box, tree and panel, while collapsing is wired only to the control's
        /// own MouseLeave.
        /// </summary>
        private void DropDownTreeView_MouseEnter(object sender, EventArgs e)
        {
            this.Size = _TreeViewVisibleSize;
            _VisibleTreeView = true;
        }

        private void DropDownTreeView_MouseLeave(object sender, EventArgs e)
        {
            this.Size = _TreeViewHideSize;
            _VisibleTreeView = false;
        }

    }
}
