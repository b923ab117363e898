/*
 * Lets the user edit an HTMLButton's label and its ordered list of Base64-encoded URLs. Commands
 * come from a local controller's method list or from groupedinfo.xml fetched from a remote
 * instance. The flat command list is split into groups at each "group" entry, the combo box picks
 * a group, and the grid shows that group's commands, narrowed by the search box. _ListBoxUrls
 * shows decoded text and _Button.URL holds the encoded form at the same indices; add, edit, delete
 * and move keep the two lists aligned. Edits are written into the button as they happen, before
 * Apply or Cancel sets DialogResult.
 */
using BellaLix.MIPPlugin.SmartRC.Background;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// Interaktionslogik für ButtonConfigWindow.xaml
    /// </summary>
    public partial class ButtonConfigWindow : Window
    {
        /// <summary>
        /// Flat command list in source order, where each "group" entry opens a new group; it is
        /// replaced by a local load and rebuilt by a remote load.
        /// </summary>
        private List<RCMethod> allMethodsList = new List<RCMethod>();
        /// <summary>
        /// One command list per group, built by updateRCMethodGroupLists. It lines up with the
        /// combo items only when the flat list starts with a group entry and no group is empty.
        /// </summary>
        private List<List<RCMethod>> rcMethodsList = new List<List<RCMethod>>();
        /// <summary>
        /// Commands of the selected group; the grid and the search filter both start from this
        /// list.
        /// </summary>
        private List<RCMethod> currentProvidedRCMethods = new List<RCMethod>();
        /// <summary>
        /// Button being edited; its URL entries are Base64 text whose index matches the row in
        /// _ListBoxUrls.
        /// </summary>
        private HTMLButton _Button;
        private string _Username = "admin"; 
        private string _Password = "admin"; 
        /// <summary>
        /// Credentials and this flag are passed unchanged to every remote proxy request.
        /// </summary>
        private bool _HttpAuthenticationNeeded = true;

        /// <summary>
        /// Fields are set and the label and URL list are filled before the TextChanged and checkbox
        /// handlers are attached, so filling them does not write back to the button or trigger a
        /// second local load.
        /// </summary>
        public ButtonConfigWindow(HTMLButton button, string username, string password, bool httpAuthNeeded)
        {
            _Button = button;
            _Username = username; 
            _Password = password; 
            _HttpAuthenticationNeeded = httpAuthNeeded;

            InitializeComponent();
            _TxtButtonText.Text = button.Btn_Text;
            setInfoText();
            
            foreach (string str in button.URL)
            {
                // Undoes the backslash doubling applied when saving: an entry saved from a\b was
                // stored as a\\b and is shown again as a\b.
                _ListBoxUrls.Items.Add(PanelPage.Base64Decode(str).Replace("\\\\", "\\"));
            }
            _ListBoxUrls.SelectionChanged += _ListBoxUrls_SelectionChanged;

            loadLocalAPIMethods();

            _TxtButtonText.TextChanged += _TxtButtonText_TextChanged;
            _ChkLocalAPI.Checked += _ChkLocalAPI_Checked;
            _ChkLocalAPI.Unchecked += _ChkLocalAPI_Checked;

            // Single selection, because adding reads only SelectedItem.
            _DataGridRCCommands.SelectionMode = DataGridSelectionMode.Single;
            //Binding Name
            DataGridTextColumn textColumn = new DataGridTextColumn();
            // The three columns bind to the Name, Description and Cmd properties of RCMethod.
            Binding nameBinding = new Binding(@"Name");
            textColumn.Binding = nameBinding;
            textColumn.Header = "Name:";
            //Binding Description
            DataGridTextColumn descriptionColumn = new DataGridTextColumn();
            Binding decriptionBinding = new Binding(@"Description");
            descriptionColumn.Binding = decriptionBinding;
            descriptionColumn.Header = "Description:";
            //Binding CMD
            DataGridTextColumn cmdColumn = new DataGridTextColumn();
            Binding cmdBinding = new Binding(@"Cmd");
            cmdColumn.Binding = cmdBinding;
            cmdColumn.Header = "Command:";

            //add text columns
            _DataGridRCCommands.Columns.Add(textColumn);
            _DataGridRCCommands.Columns.Add(descriptionColumn);
            _DataGridRCCommands.Columns.Add(cmdColumn);

            //fire selection index change on startup
            _CmbRCGroups.SelectedIndex = 0;

        }

        void setInfoText()
        {
            _TxtNote.Foreground = Brushes.Yellow;
            _TxtNote.Text = "Enter the address of the external SmartRC instance to get the commands.\nPlease note, that the same credentials are required as this SmartRC will act as the master proxy Server!";
        }

        void setInfoTextErrorGettingCommands()
        {
            _TxtNote.Foreground = Brushes.OrangeRed;
            _TxtNote.Text = "Could not get Commands from the external SmartRC instance!\nPlease note, that the same credentials are required as this SmartRC will act as the master proxy Server!";
        }

        private string currentRemoteRCUrl()
        {
            string url = _CmbRemoteRC_Protocol.Text + _TxtRemoteRC_Address.Text + ":" + _TxtRemoteRC_Port.Text;
            return url;
        }

        private void loadRemoteAPIMethods()
        {
            // Unchecking raises Unchecked, and the shared handler then only resets the note
            // without loading local commands.
            _ChkLocalAPI.IsChecked = false;
            string url = currentRemoteRCUrl() + @"/groupedinfo.xml";
            // Cleared before the request, so a failed request leaves only what was parsed before
            // the failure.
            allMethodsList.Clear();

            try
            {
                // The call is waited on synchronously, so the window stops responding until the
                // request returns or fails.
                string result = Task.Run(() => HttpProxyInterface.CallProxyHTTPClient(url, _Username, _Password, _HttpAuthenticationNeeded)).Result;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(result);

                // The reply must have a <smartrc> root with <rccmd> children carrying name,
                // description, cmd and cmdtype attributes. A missing root or attribute throws here
                // and is handled by the catch.
                XmlNode rootNode = doc.SelectSingleNode("smartrc");
                XmlNodeList rccmdList = rootNode.SelectNodes("rccmd");

                foreach (XmlNode node in rccmdList)
                {
                    string name = node.Attributes["name"].InnerText;
                    string description = node.Attributes["description"].InnerText;
                    string cmd = node.Attributes["cmd"].InnerText;
                    string cmdType = node.Attributes["cmdtype"].InnerText;

                    RCMethod rc = new RCMethod(cmdType, true, name, description, cmd);
                    allMethodsList.Add(rc);
                }
                updateRCMethodGroupLists();
                setInfoText();
            }
            catch (Exception)
            {
                updateRCMethodGroupLists();
                setInfoTextErrorGettingCommands();
            }
 
        }

        /// <summary>
        /// Uses the current SynchronizationContext, or a new default one when there is none, and
        /// replaces allMethodsList with the list the controller returns.
        /// </summary>
        private void loadLocalAPIMethods()
        {
            SynchronizationContext uiCtx = SynchronizationContext.Current;
            if(uiCtx == null)
            {
                uiCtx = new SynchronizationContext();
            }
            SmartRCController controller = new SmartRCController(uiCtx, false);
            allMethodsList = controller.getMethodList();
            updateRCMethodGroupLists();
        }

        /// <summary>
        /// Each "group" entry adds its name to the combo and closes the previous group if that
        /// group is non-empty; other entries join the open group. For example, [group A, x, y,
        /// group B, z] gives combo items [A, B] and groups [[x, y], [z]]. The last group is always
        /// added, even if it is empty.
        /// </summary>
        private void updateRCMethodGroupLists()
        {
            string cmdType = string.Empty;
            List<RCMethod> rcMethods = new List<RCMethod>();

            //Store current Group selection
            object cmdSelectionItem = _CmbRCGroups.SelectedItem;

            //clear lists
            _CmbRCGroups.Items.Clear();
            rcMethodsList.Clear();

            foreach (RCMethod rc in allMethodsList)
            {
                if (rc.CmdType.Equals("group"))
                {
                    cmdType = rc.CmdType;
                    _CmbRCGroups.Items.Add(rc.Name);
                    
                    if (rcMethods.Count > 0)
                    {
                        rcMethodsList.Add(rcMethods);
                    }
                    rcMethods = new List<RCMethod>();
                }
                else
                {
                    cmdType = rc.CmdType;
                    rcMethods.Add(rc);
                }
            }

            rcMethodsList.Add(rcMethods);

            //restore current Group selection
            if (_CmbRCGroups.Items.Count > 0)
            {
                if (cmdSelectionItem == null)
                {
                    _CmbRCGroups.SelectedIndex = 0;
                }
                else
                {
                    _CmbRCGroups.SelectedItem = cmdSelectionItem;
                }
            }
            else
            {
                // With no groups, no selection change will refresh the grid, so it is emptied
                // here.
                currentProvidedRCMethods = new List<RCMethod>();
                loadDataGridCommands();
            }
        }

        /// <summary>
        /// Picks the group list by combo index. An index of -1 (for example after Items.Clear) or
        /// an index past the built groups throws; the exception is swallowed and the grid keeps its
        /// current content.
        /// </summary>
        private void _CmbRCGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                currentProvidedRCMethods = rcMethodsList[_CmbRCGroups.SelectedIndex];
                loadDataGridCommands();
            }
            catch (Exception)
            {

            }

        }

        private void loadDataGridCommands()
        {
            _DataGridRCCommands.ItemsSource = currentProvidedRCMethods;
        }

        private void _BtnAddRC_Click(object sender, RoutedEventArgs e)
        {
            if (_DataGridRCCommands.SelectedItem != null)
            {
                string command = (_DataGridRCCommands.SelectedItem as RCMethod).Cmd;
                if (_ChkLocalAPI.IsChecked == true)
                {
                    _Button.URL.Add(PanelPage.Base64Encode(command.Replace("\\", "\\\\")));
                    _ListBoxUrls.Items.Add(command);
                }
                else
                {
                    command = "rcproxy?" + currentRemoteRCUrl() + "/" + command;
                    _Button.URL.Add(PanelPage.Base64Encode(command.Replace("\\", "\\\\")));
                    _ListBoxUrls.Items.Add(command);
                }
                
            }
            
        }


        /// <summary>
        /// Selects the list row that holds the focused TextBox, so TextBox_TextChanged accepts
        /// edits typed into it.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            ListBoxItem itemParent = FindParent<ListBoxItem>(box);
            if (itemParent != null)
            {
                itemParent.IsSelected = true;
            }
        }

        /// <summary>
        /// Walks up the visual tree from the child's parent and returns the nearest ancestor of
        /// type T, or null at the root; the child itself is never returned.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindParent<T>(parentObject);
            }
        }

        /// <summary>
        /// Writes only when the TextBox's own row is the selected row, so text changes in other
        /// rows cannot overwrite the selected entry. The shown text and the encoded URL at the same
        /// index are updated together.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box != null)
            {
                int index = _ListBoxUrls.SelectedIndex;
                ListBoxItem owner = FindParent<ListBoxItem>(box);
                if (index >= 0 && owner != null && owner.IsSelected)
                {
                    _ListBoxUrls.Items[index] = box.Text;
                    _Button.URL[index] = PanelPage.Base64Encode(box.Text.Replace("\\", "\\\\"));
                    // Re-selects the row after its item is replaced, so later keystrokes still
                    // pass the IsSelected check.
                    ListBoxItem item = FindParent<ListBoxItem>(box);
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                    
                }
            }
        }

        private void _ListBoxUrls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
        

        /// <summary>
        /// Returns the same object this dialog has been editing.
        /// </summary>
        public HTMLButton Button
        {
            get { return _Button; }
            set { _Button = value; }
        }

        private void _BtnAddCustom_Click(object sender, RoutedEventArgs e)
        {
            string txt = _TxtCustomUrl.Text;
            // Encoded as typed, without the backslash doubling applied to added commands.
            _Button.URL.Add(PanelPage.Base64Encode(txt));
            _ListBoxUrls.Items.Add(txt);
        }

        private void _BtnApply_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window shown with ShowDialog.
            this.DialogResult = true;
        }

        private void _BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The same index is removed from both lists to keep them aligned.
        /// </summary>
        private void _BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if(_ListBoxUrls.SelectedItem != null)
            {
                int index = _ListBoxUrls.SelectedIndex;
                _ListBoxUrls.Items.RemoveAt(index);
                _Button.URL.RemoveAt(index);
            }
        }
        /// <summary>
        /// index &gt; 0 rules out both the first row and no selection (-1). The entry is moved in
        /// both lists, and the moved row stays selected.
        /// </summary>
        private void _BtnUpClick(object sender, RoutedEventArgs e)
        {
            int index = _ListBoxUrls.SelectedIndex;
            if (index > 0)
            {
                object itemToMove = _ListBoxUrls.SelectedItem;
                string EncodeItemToMove = _Button.URL[index];
                _ListBoxUrls.Items.RemoveAt(index);
                _ListBoxUrls.Items.Insert(index - 1, itemToMove);
                _Button.URL.RemoveAt(index);
                _Button.URL.Insert(index - 1, EncodeItemToMove);

                _ListBoxUrls.SelectedIndex = index - 1;
            }
        }

        private void _BtnDownClick(object sender, RoutedEventArgs e)
        {
            int index = _ListBoxUrls.SelectedIndex;
            // Rules out no selection and the last row.
            if (index != -1 && index < _ListBoxUrls.Items.Count - 1)
            {
                object itemToMove = _ListBoxUrls.SelectedItem;
                string EncodeItemToMove = _Button.URL[index];
                _ListBoxUrls.Items.RemoveAt(index);
                _ListBoxUrls.Items.Insert(index + 1, itemToMove);
                _Button.URL.RemoveAt(index);
                _Button.URL.Insert(index + 1, EncodeItemToMove);

                _ListBoxUrls.SelectedIndex = index + 1;
            }
        }

        private void _TxtButtonText_TextChanged(object sender, TextChangedEventArgs e)
        {
            _Button.Btn_Text = _TxtButtonText.Text;
        }

        /// <summary>
        /// Shared by Checked and Unchecked. Only checking reloads local commands; unchecking keeps
        /// the current list until a remote load.
        /// </summary>
        private void _ChkLocalAPI_Checked(object sender, RoutedEventArgs e)
        {
            if (_ChkLocalAPI.IsChecked == true)
            {
                loadLocalAPIMethods();
            }
            setInfoText();
        }

        private void _BtnGetRemoteAPI_Click(object sender, RoutedEventArgs e)
        {
            _ChkLocalAPI.IsChecked = false;
            loadRemoteAPIMethods();
        }

        /// <summary>
        /// Blocks typed text that contains any non-digit; for example, "8a" is marked handled and
        /// never reaches the box.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Lowercases the text and splits it on spaces; a row matches only if every word appears in
        /// its Name or Description. For example, "cam on" matches "Camera on". An empty box
        /// restores the group list itself; text made only of spaces yields no words, so every row
        /// is shown.
        /// </summary>
        private void _TxtSearchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchField = _TxtSearchText.Text.ToLower();
            string[] searchArray = searchField.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            if (searchField.Equals(string.Empty))
            {
                _DataGridRCCommands.ItemsSource = currentProvidedRCMethods;
                return;
            }
            List<RCMethod> dataToshow = new List<RCMethod>(currentProvidedRCMethods.Where(rc => searchArray.All(word => rc.Name.ToLower().Contains(word) || rc.Description.ToLower().Contains(word))).ToList());
            _DataGridRCCommands.ItemsSource = dataToshow;
        }
    }
}
