/*
 * Shows every download server system as a checkable tree and lets the user check items, mark
 * default versions, reorder items, move groups between pages and save the result.
 * BuildDownloadPageList rebuilds the whole tree from DownloadEngine, nesting system, page,
 * language, group, version and element nodes, and gives each node a DownloadPageNodeData tag
 * naming the objects it stands for. The check, context-menu and drag-drop handlers read that tag,
 * push the change to the system or engine objects, and then either rebuild the tree or patch node
 * text or position in place. OK and Apply start a BackgroundWorker that calls Engine.WriteConfig,
 * show a ProgressDialog, and pump messages until the worker is no longer busy. The viewByLanguage
 * flag changes which nodes the user may check and which context menus appear.
 */
using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Linq;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Text;
using System.ComponentModel;
using System.Globalization;

using SSCMStringLibrary;

namespace SSCM.GUI
{
    /// <summary>
    /// Main dialog for the SSCM manager Console. Obtains and displays the list of components that are
    /// available via SSCM.
    /// </summary>
    partial class ManagerForm : Form
    {

        /// <summary>
        /// Holds data for displaying a node in the manager forms page view.
        /// Gets created on each page refresh and kept in the tag of the tree nodes.
        /// </summary>
        class DownloadPageNodeData
        {
            /// <summary>
            /// Which fields are null gives the node's depth: a system node sets only system, a page
            /// node adds page, a language node adds language, and group, version and element nodes
            /// each add one more. The handlers below test these fields for null to decide what kind
            /// of node they were given.
            /// </summary>
            public readonly DownloadPage page;
            public readonly DownloadElement element;
            public readonly DownloadGroup group;
            public readonly DownloadGroupVersion version;
            public readonly DownloadServerSystem system;
            public readonly string language;
            /// <summary>
            /// Callers pass null for every level deeper than the node being tagged; the argument
            /// order (system, language, page, group, version, element) is not the field order.
            /// </summary>
            public DownloadPageNodeData(DownloadServerSystem system, string language, DownloadPage page, DownloadGroup group, DownloadGroupVersion version, DownloadElement element)
            {
                this.element = element;
                this.language = language;
                this.group = group;
                this.version = version;
                this.system = system;
                this.page = page;
            }
        }

        /// <summary>
        /// Create Manager form
        /// </summary>
        public ManagerForm()
        {
            // Only builds the controls and wires their handlers; the tree itself is filled later,
            // in ManagerForm_Load.
            InitializeComponent();
        }

        /// <summary>
        /// Both are replaced by InitializeWritingConfig on every OK or Apply. bgWorker stays null
        /// until the first write, which DialogCancelButton_Click checks before touching it.
        /// </summary>
        private ProgressDialog dialog;
        private System.ComponentModel.BackgroundWorker bgWorker;

        /// <summary>
        /// In order to start the UI with the Website settings, we need to 
        /// populate the tree after it's loaded...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ManagerForm_Load(object sender, EventArgs e)
        {
            this.Text = OemResources.ProgramName;
            viewByLanguage = false;
            viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.Checked = viewByLanguage;
            // The menu strip is hidden and disabled here, so its Options items that switch
            // viewByLanguage are not reachable from the menu.
            this.ApplicationMenuStrip.Enabled = false;
            this.ApplicationMenuStrip.Visible = false;
            BuildDownloadPageList();
        }

        /// <summary>
        /// viewByLanguage determines whether we view by Language at the second level or simply by website.
        /// </summary>
        bool viewByLanguage;

        #region Download Pages

        // We revert to English if the OEM has not localized the resource strings
        private string GetLanguageString(string Language, CultureInfo cultureinfo)
        {
            // Builds the resource key by removing hyphens, so an identifier such as "en-US" is
            // looked up as "enUS" in the requested culture. A new ResourceManager is created on
            // each call.
            ResourceManager rm = new ResourceManager("SSCM.Properties.Resources", Assembly.GetExecutingAssembly());
            string languageKey = Language.Replace("-", "");
            string languageString = rm.GetString(languageKey, cultureinfo);

            if (string.IsNullOrEmpty(languageString))
            {
                try
                {
                    // CultureNotFoundException derives from ArgumentException, so an identifier
                    // that is not a known culture name is caught below and shown as the raw
                    // identifier.
                    languageString = new CultureInfo(Language).DisplayName;
                }
                catch (ArgumentException)
                {
                    languageString = Language;
                }
            }

            return languageString;
        }

        /// <summary>
        /// Every access returns the shared DownloadEngine.Engine; the form keeps no engine of its
        /// own.
        /// </summary>
        internal DownloadEngine Engine { get { return DownloadEngine.Engine; } }

        /// <summary>
        /// Read again on every use, so each call picks up the current PublicInterface.UILanguage.
        /// </summary>
        private string currentLanguage { get { return PublicInterface.UILanguage; } }

        private void BuildDownloadPageList()
        {
            // The CultureInfo constructor throws if UILanguage is not a valid culture name. This
            // culture selects the localized language names shown at the language level.
            CultureInfo cultureinfo = new CultureInfo(currentLanguage); // the targetdownload UI language
            // Every call starts from an empty tree and creates new node tags, so a node reference
            // taken before the rebuild, such as SelectedNode, no longer belongs to the tree
            // afterwards.
            DownloadPageTree.Nodes.Clear();

            foreach (DownloadServerSystem system in Engine.AllSystems())    // e.g. gcc, hdk
            {
                // Any group still in this dictionary after the page loop is shown under an extra
                // Unknown page further down.
                Dictionary<String, DownloadGroup> orphanedGroups = new Dictionary<string, DownloadGroup>();    // all groups not in a page in current system, ultimately goes in Unknown page.
                foreach (DownloadGroup group in Engine.AllGroups())
                {
                }
                TreeNode systemNode = DownloadPageTree.Nodes.Add(system.Name);
                systemNode.Checked = true;
                systemNode.Tag = new DownloadPageNodeData(system, null, null, null, null, null);
                // The list holds display names for sorting, and the dictionary maps each display
                // name back to its identifier. Display names must be unique within a system,
                // because Dictionary.Add throws on a duplicate key.
                List<string> systemNodeLanguages = new List<string>();
                Dictionary<string, string> systemNodeLanguagesString = new Dictionary<string, string>();
                foreach (string l in system.AllLanguages())
                {
                    string languageString = GetLanguageString(l, cultureinfo);
                    systemNodeLanguages.Add(languageString);
                    systemNodeLanguagesString.Add(languageString, l);
                }
                // Languages are ordered by display name. The UI language is the one exception,
                // since the loop below inserts it at index 0; for example, with sorted names A, B,
                // C where C is the UI language, the nodes come out as C, A, B.
                systemNodeLanguages.Sort();

                foreach (DownloadPage page in system.DownloadPages.Values)  // the indiviudal component webpages, e.g. for gcc: bare metal, linux, etc.
                {
                    TreeNode pageNode = systemNode.Nodes.Add(page.LocalizedName);
                    pageNode.Checked = true;
                    pageNode.Tag = new DownloadPageNodeData(system, null, page, null, null, null);

                    foreach (string l in systemNodeLanguages)   // target download supported languages
                    {
                        string lidentifier = systemNodeLanguagesString[l];
                        // put the language the user chose at the top
                        TreeNode languageNode;
                        if (lidentifier == PublicInterface.UILanguage)
                        {
                            languageNode = pageNode.Nodes.Insert(0, l);
                        }
                        else
                        {
                            languageNode = pageNode.Nodes.Add(l);

                        }
                        // In website view, BeforeCheck refuses user clicks on language nodes
                        // because they carry no group, so these stay checked.
                        languageNode.Checked = true;
                        languageNode.Tag = new DownloadPageNodeData(system, lidentifier, page, null, null, null);

                        // The loop walks the engine's group order and only uses the page to test
                        // membership by name. That is why Engine.MoveGroupToAfter in DragDrop
                        // changes the order shown here.
                        foreach (DownloadGroup group in Engine.AllGroups()) // compilers per onboarded product
                        {
                            if (page.DownloadGroups.Keys.Contains(group.Name))
                            {
                                orphanedGroups.Remove(group.Name);

                                TreeNode groupNode = languageNode.Nodes.Add(group.GetName(currentLanguage));
                                // Check state is stored per language, so the same group can be
                                // checked under one language node and unchecked under another.
                                groupNode.Checked = system.GetGroupChecked(lidentifier, group);
                                groupNode.Tag = new DownloadPageNodeData(system, lidentifier, page, group, null, null);

                                foreach (DownloadGroupVersion version in group.AllVersions()) // the actual versions e.g. 6.13 
                                {
                                    TreeNode versionNode = groupNode.Nodes.Add(version.GetName(currentLanguage));
                                    versionNode.Checked = system.GetGroupVersionChecked(lidentifier, version);
                                    versionNode.Tag = new DownloadPageNodeData(system, lidentifier, page, group, version, null);
                                    // The Default suffix is added only at build time and by the
                                    // set/clear default handlers, which recompute it for every
                                    // sibling version node.
                                    if (system.IsDefault(lidentifier, group, version))
                                    {
                                        versionNode.Text = version.GetName(currentLanguage) + " " + Properties.Resources.Default;
                                    }

                                    foreach (DownloadElement element in version.AllElements())
                                    {
                                        TreeNode elementNode = versionNode.Nodes.Add(element.GetName(currentLanguage));
                                        elementNode.Checked = system.GetElementChecked(lidentifier, element);
                                        elementNode.Tag = new DownloadPageNodeData(system, lidentifier, page, group, version, element);
                                    }
                                }
                            }
                        }
                        // Only the UI language's subtree is fully expanded; the other languages
                        // stay collapsed under a page that is expanded one level at the end of the
                        // page loop.
                        if (lidentifier == PublicInterface.UILanguage)
                        {
                            languageNode.ExpandAll();
                        }
                    }
                    pageNode.Expand();
                }

                if (orphanedGroups.Count > 0)
                {
                    // The Unknown page exists only in the tree and is not added to
                    // system.DownloadPages. Its tag still lets the move-to-page menu offer it as a
                    // destination. Its subtree is built the same way as a normal page's.
                    DownloadPage unknownPage = new DownloadPage("Unknown", "", "", null, "Unknown");
                    TreeNode pageNode = systemNode.Nodes.Add(unknownPage.Name);
                    pageNode.Checked = true;
                    pageNode.Tag = new DownloadPageNodeData(system, null, unknownPage, null, null, null);
                    foreach (string l in systemNodeLanguages)   // target download supported languages
                    {
                        string lidentifier = systemNodeLanguagesString[l];
                        // put the language the user chose at the top
                        TreeNode languageNode;
                        if (lidentifier == PublicInterface.UILanguage)
                        {
                            languageNode = pageNode.Nodes.Insert(0, l);
                        }
                        else
                        {
                            languageNode = pageNode.Nodes.Add(l);

                        }
                        languageNode.Checked = true;
                        languageNode.Tag = new DownloadPageNodeData(system, lidentifier, unknownPage, null, null, null);

                        foreach (DownloadGroup group in orphanedGroups.Values) // compilers per onboarded product
                        {
                            TreeNode groupNode = languageNode.Nodes.Add(group.GetName(currentLanguage));
                            groupNode.Checked = system.GetGroupChecked(lidentifier, group);
                            groupNode.Tag = new DownloadPageNodeData(system, lidentifier, unknownPage, group, null, null);

                            foreach (DownloadGroupVersion version in group.AllVersions()) // the actual versions e.g. 6.13 
                            {
                                TreeNode versionNode = groupNode.Nodes.Add(version.GetName(currentLanguage));
                                versionNode.Checked = system.GetGroupVersionChecked(lidentifier, version);
                                versionNode.Tag = new DownloadPageNodeData(system, lidentifier, unknownPage, group, version, null);
                                if (system.IsDefault(lidentifier, group, version))
                                {
                                    versionNode.Text = version.GetName(currentLanguage) + " " + Properties.Resources.Default;
                                }

                                foreach (DownloadElement element in version.AllElements())
                                {
                                    TreeNode elementNode = versionNode.Nodes.Add(element.GetName(currentLanguage));
                                    elementNode.Checked = system.GetElementChecked(lidentifier, element);
                                    elementNode.Tag = new DownloadPageNodeData(system, lidentifier, unknownPage, group, version, element);
                                }
                            }
                        }
                        if (lidentifier == PublicInterface.UILanguage)
                        {
                            languageNode.ExpandAll();
                        }
                    }

                    pageNode.Expand();
                }
                systemNode.Expand();
            }
        }


        #endregion


        /// <summary>
        /// When the 'OK' button is pressed, the current configuration is written in the background
        /// and the dialog then closes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogOkButton_Click(object sender, EventArgs e)
        {
            // Unlike Apply, this leaves Cancel enabled so a running write can be cancelled. The
            // DoEvents loop keeps progress, completion and cancel messages flowing while this
            // handler waits. The form closes once the worker stops, whether it succeeded, failed
            // or was cancelled.
            InitializeWritingConfig();

            DialogOkButton.Enabled = false;
            DialogApplyButton.Enabled = false;

            while (bgWorker.IsBusy)
            {
                Application.DoEvents();
            }

            DialogOkButton.Enabled = true;
            DialogApplyButton.Enabled = true;
            Close();

        }
        
        private void InitializeWritingConfig()
        {
            // A new worker and dialog are made for each write. Handlers are attached before
            // RunWorkerAsync so that no early event is missed, and the progress dialog is shown
            // modeless after the work has started.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            dialog = new ProgressDialog();
            dialog.Icon = Icon;

            dialog.SetProgress(0);

            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.RunWorkerAsync();
            dialog.Show();
        }


        void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Values above 100 are shown as 100; values below 0 are passed through unchanged.
            // Because the worker was started from the UI thread, this handler runs on the UI
            // thread.
            dialog.SetProgress(e.ProgressPercentage > 100 ? 100 : e.ProgressPercentage);
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. The worker is handed to WriteConfig, and nothing else
            // in this class calls ReportProgress, so any progress shown comes from there.
            BackgroundWorker worker = sender as BackgroundWorker;
            this.Engine.WriteConfig(worker);

            // Cancellation is checked only after WriteConfig returns; setting e.Cancel makes
            // RunWorkerCompleted see Cancelled instead of success.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error shows a message box, Cancelled re-enables OK and Apply, and only the success
            // branch closes the progress dialog and drops the reference to it.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled)
            {
                DialogOkButton.Enabled = true;
                DialogApplyButton.Enabled = true;
            }
            else
            {
                dialog.Close();
                dialog = null;
            }
        }

        /// <summary>
        /// If the user presses the 'cancel' button, then this dialog closes, without any changes made
        /// to the endpoints or toolchains.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogCancelButton_Click(object sender, EventArgs e)
        {
            // While a write is running, Cancel only requests cancellation and the form stays open;
            // any other time, it closes the form without writing.
            if (bgWorker != null && bgWorker.IsBusy)
            {
                bgWorker.CancelAsync();
            }
            else
            {
                Close();
            }
        }

        private void DownloadPageTree_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode tn = DownloadPageTree.GetNodeAt(e.Location);
            // TreeView does not select a node on right-click by itself, so the node under the
            // mouse is selected first. menuItem_Click and the default handlers later read
            // SelectedNode as their target.
            if (e.Button == MouseButtons.Right && tn != null)
            {
 
                DownloadPageTree.SelectedNode = tn;
                DownloadPageNodeData nodeData = DownloadPageTree.SelectedNode.Tag as DownloadPageNodeData;
                // A version node (version set, no element) in website view gets the default menu.
                // Items 0 and 1 are Set Default and Clear Default, in the order the designer added
                // them, and only the one that applies is shown.
                if (nodeData != null && nodeData.version != null && nodeData.element == null && viewByLanguage == false)
                {
                    if (nodeData.system.IsDefault(nodeData.language, nodeData.group, nodeData.version))
                    {
                        DownloadPageTreePopupMenu.Items[0].Visible = false;
                        DownloadPageTreePopupMenu.Items[1].Visible = true;
                    }
                    else
                    {
                        DownloadPageTreePopupMenu.Items[0].Visible = true;
                        DownloadPageTreePopupMenu.Items[1].Visible = false;
                    }
                    DownloadPageTreePopupMenu.Show(DownloadPageTree.PointToScreen(e.Location));
                }
                else if (nodeData != null && nodeData.version != null && nodeData.element == null && viewByLanguage)
                {
                    nodeData.system.IsDefault(nodeData.language, nodeData.group, nodeData.version);
                }
                else if (nodeData != null && nodeData.version == null && nodeData.group != null)
                {
                    // A group node gets a menu rebuilt on each click, with one "move to page" item
                    // for every other page under the same system. For example, with pages P1, P2
                    // and P3 and the group under P1, the menu offers P2 and P3.
                    downloadGroupMenuStrip.Items.Clear();
                    // gets complicated here; this is complicated by website localizations being included at this level
                    TreeNode topPageNode = viewByLanguage ? tn.Parent : tn.Parent.Parent;

                    foreach (TreeNode pageNode in topPageNode.Parent.Nodes)
                    {
                        if (!pageNode.Equals(topPageNode))
                        {
                            StringBuilder sb = new StringBuilder();
                            // The MoveGroupToPage resource is formatted with the group node's text
                            // and the target page's text as its two arguments.
                            sb.AppendFormat(Properties.Resources.MoveGroupToPage, tn.Text,pageNode.Text);
                            ToolStripMenuItem menuItem = new ToolStripMenuItem(sb.ToString());
                            menuItem.Click += new EventHandler(menuItem_Click);
                            DownloadPageNodeData data = pageNode.Tag as DownloadPageNodeData;
                            // The target page's tag rides on the menu item so the click handler
                            // knows the destination page.
                            menuItem.Tag = data;
                            downloadGroupMenuStrip.Items.Add(menuItem);
                        }
                    }

                    downloadGroupMenuStrip.Show(DownloadPageTree.PointToScreen(e.Location));
                }
            }
            else if (e.Button == MouseButtons.Left && tn != null)
            {
                // A left press on any node that carries a group (group, version or element node)
                // starts a drag. DoDragDrop does not return until the drag ends, and it passes the
                // TreeNode itself, which DragOver and DragDrop read back with
                // GetData(typeof(TreeNode)).
                DownloadPageNodeData nodeData = tn.Tag as DownloadPageNodeData;
                if (nodeData != null && nodeData.group != null)
                {
                    DownloadPageTree.DoDragDrop(tn, DragDropEffects.Move);
                }
            }
        }

        void menuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            DownloadPageNodeData destinationData = menuItem.Tag as DownloadPageNodeData;
            // The group to move is the node the right-click selected in
            // DownloadPageTree_MouseDown.
            TreeNode groupNode = DownloadPageTree.SelectedNode;
            DownloadPageNodeData data = DownloadPageTree.SelectedNode.Tag as DownloadPageNodeData;
            if (data != null && destinationData != null)
            {
                data.system.AddOrMoveGroupToPage(data.group, destinationData.page);
            }
            // The whole tree is rebuilt because the moved group must appear under every language
            // node of its new page.
            BuildDownloadPageList();
        }

        /// <summary>
        /// This handler is used to prevent the check box from being checked, so use has to explicitly pick one version over the other.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadPageTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Only user clicks and keys are filtered; Checked values set in code arrive with
            // another action and pass. Every node built by BuildDownloadPageList has a tag, which
            // is why data is used without a null test.
            if (e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse)
            {
                DownloadPageNodeData data = e.Node.Tag as DownloadPageNodeData;
                // In website view, only group, version and element nodes can be toggled; system,
                // page and language nodes are refused. In language view, any node carrying a
                // language may be toggled.
                if (data.group != null && viewByLanguage == false)
                {
                    return;
                }
                if (data.language != null && viewByLanguage == true)
                {
                    return;
                }
                
                e.Cancel = true;
            }
        }


        private void DownloadPageTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Unlike BeforeCheck, this handler does not look at e.Action, so it acts on every
            // check change of a tagged node.
            DownloadPageNodeData data = e.Node.Tag as DownloadPageNodeData;
            if (data == null)
            {
                return;
            }
            // Levels are tested from deepest to shallowest. In website view the handler returns
            // after the first level that matches, so one setter runs. In language view an element
            // node falls through, and unchecking it also calls SetGroupVersionChecked and
            // SetGroupChecked with false. The other tree nodes are not redrawn here.
            if (data.element != null)
            {
                data.system.SetElementChecked(data.language, data.element, e.Node.Checked);
                if (viewByLanguage == false)
                {
                    return;
                }
            }
            if (data.version != null)
            {
                data.system.SetGroupVersionChecked(data.language, data.version, e.Node.Checked);
                if (viewByLanguage == false)
                {
                    return;
                }
            }
            if (data.group != null)
            {
                data.system.SetGroupChecked(data.language, data.group, e.Node.Checked);
                if (viewByLanguage == false)
                {
                    return;
                }
            }
        }

        private void setDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DownloadPageTree.SelectedNode != null)
            {
                DownloadPageNodeData data = DownloadPageTree.SelectedNode.Tag as DownloadPageNodeData;
                // Only version nodes are affected. The selected version becomes the default for
                // this system, language and group, and then every sibling version label is
                // recomputed from IsDefault so the suffix follows the new default.
                if (data.element == null && data.version != null)
                {
                    data.system.SetDefault(data.language, data.group, data.version);
                    foreach (TreeNode tn in DownloadPageTree.SelectedNode.Parent.Nodes)
                    {
                        DownloadPageNodeData pnd = tn.Tag as DownloadPageNodeData;
                        if (pnd.system.IsDefault(data.language, pnd.group, pnd.version))
                        {
                            tn.Text = pnd.version.GetName(currentLanguage) + " " + Properties.Resources.Default;
                        }
                        else
                        {
                            tn.Text = pnd.version.GetName(currentLanguage);
                        }
                    }
                }
            }
        }

        private void clearDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DownloadPageTree.SelectedNode != null)
            {
                DownloadPageNodeData data = DownloadPageTree.SelectedNode.Tag as DownloadPageNodeData;
                if (data.element == null && data.version != null)
                {
                    // Passing null as the version clears the default for this language and group,
                    // and then every sibling's label is recomputed the same way.
                    data.system.SetDefault(data.language, data.group, null);
                    foreach (TreeNode tn in DownloadPageTree.SelectedNode.Parent.Nodes)
                    {
                        DownloadPageNodeData pnd = tn.Tag as DownloadPageNodeData;
                        if (pnd.system.IsDefault(data.language, pnd.group, pnd.version))
                        {
                            tn.Text = pnd.version.GetName(currentLanguage) + " " + Properties.Resources.Default;
                        }
                        else
                        {
                            tn.Text = pnd.version.GetName(currentLanguage);
                        }
                    }
                }
            }
        }

        private void UninstallFeaturesButton_Click(object sender, EventArgs e)
        {
            // The uninstall dialog is modal and disposed by the using block; the tree is rebuilt
            // after it closes, whatever its result, so it shows the engine state at that point.
            using (UnInstallForm uninstallForm = new UnInstallForm())
            {
                uninstallForm.CurrentLanguage = currentLanguage;
                uninstallForm.Icon = Icon;
                uninstallForm.ShowDialog();
                BuildDownloadPageList();
            }
        }

        private void DownloadPageTree_DragOver(object sender, DragEventArgs e)
        {
            // The effect starts as None, so any case not matched below refuses the drop. e.X and
            // e.Y are screen coordinates and must be converted before GetNodeAt.
            e.Effect = DragDropEffects.None;
            TreeView tv = sender as TreeView;
            TreeNode destinationNode = tv.GetNodeAt(tv.PointToClient(new Point(e.X, e.Y)));
            TreeNode sourceNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            if (sourceNode != null && destinationNode != null)
            {
                DownloadPageNodeData sourceData = sourceNode.Tag as DownloadPageNodeData;
                DownloadPageNodeData destinationData = destinationNode.Tag as DownloadPageNodeData;

                // Page and system nodes have no language, so a dragged group can only target a
                // language node or a group node of the same language and system.
                if (sourceData.language == destinationData.language && sourceData.system == destinationData.system)
                {
                    // An element may land on its own version node or on a sibling element. A
                    // version may land on its group node or on a sibling version. A group may land
                    // on any node without a version.
                    if (sourceData.element != null)
                    {
                        if (sourceData.group == destinationData.group && sourceData.version == destinationData.version)
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                    else if (sourceData.version != null)
                    {
                        if (sourceData.group == destinationData.group && destinationData.element == null)
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                    else if (destinationData.version == null)
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                }
            }
        }

        private void DownloadPageTree_DragDrop(object sender, DragEventArgs e)
        {
            TreeView tv = sender as TreeView;
            TreeNode destinationNode = tv.GetNodeAt(tv.PointToClient(new Point(e.X, e.Y)));
            TreeNode sourceNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            if (sourceNode != null && destinationNode != null)
            {
                DownloadPageNodeData sourceData = sourceNode.Tag as DownloadPageNodeData;
                DownloadPageNodeData destinationData = destinationNode.Tag as DownloadPageNodeData;
                // Repeats the DragOver rules and adds that a node cannot be dropped on itself.
                if (destinationData != null && sourceData != null && sourceData.language == destinationData.language && sourceData.system == destinationData.system && sourceNode != destinationNode)
                {
                    int index;
                    // The index is chosen so the node ends up just after the destination, matching
                    // the engine's MoveXToAfter calls. Dropping on the parent puts it first. For
                    // siblings 0 to 4, dragging 1 onto 3 gives index 3, which after removal falls
                    // after the old item 3; dragging 3 onto 1 gives 2.
                    if (sourceNode.Parent == destinationNode)
                    {
                        index = 0;
                    }
                    else if (destinationNode.Index > sourceNode.Index)
                    {
                        index = destinationNode.Index;
                    }
                    else
                    {
                        index = destinationNode.Index + 1;
                    }
                    if (sourceData.element != null)
                    {
                        if (sourceData.group == destinationData.group && sourceData.version == destinationData.version)
                        {
                            // When the drop target is the version node itself,
                            // destinationData.element is null and null is passed as the element to
                            // move after.
                            destinationData.version.MoveElementToAfter(sourceData.element, destinationData.element);
                            DownloadPageTree_SetElementAtIndex(DownloadPageTree.Nodes, sourceData.element, index);
                        }
                    }
                    else if (sourceData.version != null)
                    {
                        if (sourceData.group == destinationData.group && destinationData.element == null)
                        {
                            sourceData.group.MoveVersionToAfter(sourceData.version, destinationData.version);
                            DownloadPageTree_SetVersionAtIndex(DownloadPageTree.Nodes, sourceData.version, index);
                        }
                    }
                    else if (destinationData.version == null)
                    {
                        Engine.MoveGroupToAfter(sourceData.group, destinationData.group);
                        DownloadPageTree_SetGroupAtIndex(DownloadPageTree.Nodes, sourceData.group, index);
                    }
                }
            }
        }

        /// <summary>
        /// A depth-first walk from the roots. In each collection, the first node whose tag matches
        /// is removed and reinserted at index, and then only that level returns. The outer loops
        /// keep going, so every copy of the element under every page and language is moved to the
        /// same index.
        /// </summary>
        private void DownloadPageTree_SetElementAtIndex(TreeNodeCollection tnc, DownloadElement e, int index)
        {
            foreach (TreeNode tn in tnc)
            {
                DownloadPageNodeData tnd = tn.Tag as DownloadPageNodeData;
                if (tnd.element == e)
                {
                    tnc.Remove(tn);
                    tnc.Insert(index, tn);
                    return;
                }

                DownloadPageTree_SetElementAtIndex(tn.Nodes, e, index);
            }
        }

        /// <summary>
        /// Same walk as for elements; a matching version node is moved before its children are
        /// searched, so nodes beneath it are left where they are.
        /// </summary>
        private void DownloadPageTree_SetVersionAtIndex(TreeNodeCollection tnc, DownloadGroupVersion v, int index)
        {
            foreach (TreeNode tn in tnc)
            {
                DownloadPageNodeData tnd = tn.Tag as DownloadPageNodeData;
                if (tnd.version == v)
                {
                    tnc.Remove(tn);
                    tnc.Insert(index, tn);
                    return;
                }

                DownloadPageTree_SetVersionAtIndex(tn.Nodes, v, index);
            }
        }
        /// <summary>
        /// Same walk again. Group nodes sit under each language node, so every page and language
        /// that lists the group has it moved to the same index.
        /// </summary>
        private void DownloadPageTree_SetGroupAtIndex(TreeNodeCollection tnc, DownloadGroup g, int index)
        {
            foreach (TreeNode tn in tnc)
            {
                DownloadPageNodeData tnd = tn.Tag as DownloadPageNodeData;
                if (tnd.group == g)
                {
                    tnc.Remove(tn);
                    tnc.Insert(index, tn);
                    return;
                }

                DownloadPageTree_SetGroupAtIndex(tn.Nodes, g, index);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both File menu items only close the form, without writing the configuration.
            Close();

        }

        private void exitToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Close();

        }

        private void viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two Options items act as a radio pair. BuildDownloadPageList does not read
            // viewByLanguage, so the rebuild restores the same tree layout while the flag changes
            // the check, context-menu and drag behaviour.
            viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.Checked = true;
            toolStripMenuItem1.Checked = false;
            viewByLanguage = true;
            BuildDownloadPageList();
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Returns to website view and rebuilds the tree.
            viewWebsiteLocalizationsByFeatureLanguageToolStripMenuItem.Checked = false;
            toolStripMenuItem1.Checked = true;
            viewByLanguage = false;
            BuildDownloadPageList();
        }

        private void DialogApplyButton_Click(object sender, EventArgs e)
        {
            // Like OK, but Cancel and Uninstall are also disabled, so the write cannot be
            // cancelled from this form. Every button is re-enabled afterwards, and the form stays
            // open.
            InitializeWritingConfig();

            DialogApplyButton.Enabled = false;
            DialogOkButton.Enabled = false;
            DialogCancelButton.Enabled = false;
            UninstallFeaturesButton.Enabled = false;
			
			
            while (bgWorker.IsBusy)
            {
                Application.DoEvents();
            }
            DialogApplyButton.Enabled = true;
            DialogOkButton.Enabled = true;
            DialogCancelButton.Enabled = true;
            UninstallFeaturesButton.Enabled = true;
        }
    }
}
