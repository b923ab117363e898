/*
 * Lets the user maintain the monitors of a map view item: local system screens plus Smart
 * X-Display and Smart RC endpoints reached by IP and port. It also keeps a count of video-wall
 * licenses in step. The constructor reads the license state, loads the given monitors into a
 * BindingList that feeds both the grid and a companion MonitorControlForm, and builds a working
 * list of per-monitor license entries. The add, change and delete handlers edit both lists and
 * adjust the used-license counter; a monitor that shares its address and port key with another
 * license entry needs no extra license. Reading the MonitorList property copies edits into the
 * license entries and then pushes additions, upgrades and removals to the license object. OK and
 * Cancel only signal ConfigurationDoneEvent, and the listener acts on DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BellaLix.MIPPlugin.SmartControlRoom;
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map.Licensing;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    public partial class MonitorNewGridConfigurationForm : System.Windows.Forms.Form
    {
        private Image closeActiv = null;
        private Image closeInactiv = null;
        private Image dragActiv = null;
        private Image dragInactiv = null;
        private System.Drawing.Point mouse_pos;
        private bool mouse_is_down = false;
        /// <summary>
        /// True under a trial license. In that case no license entries are built or sent, and while
        /// loading each Smart X-Display counts as one used license.
        /// </summary>
        private bool isTrial = true;
        /// <summary>
        /// The used count starts from the license object and is then adjusted locally as monitors
        /// are loaded, added, changed or removed; updateAvailableLicense shows the difference from
        /// the total.
        /// </summary>
        private int usedVideoWallLicenses = 0;
        private int totalVideoWallLicenses = 0;

        //form configuration
        private MapViewItem _viewItem;
        /// <summary>
        /// Monitors being edited. It is the grid's DataSource, and its ListChanged event refreshes
        /// the companion window while this form is visible.
        /// </summary>
        private BindingList<Monitor> _MonitorList = null;
        /// <summary>
        /// Working copy of license entries, matched to monitors by Id compared as strings.
        /// storeNewLicenseDatas compares it with the license object's stored entries.
        /// </summary>
        private List<SmartMonitorLicense> _MonitorLicenseList = null;
        /// <summary>
        /// The view item's HideUnauthorizedMonitors value when the form opened; Cancel writes it
        /// back.
        /// </summary>
        private bool hideUnauthorizedOnInit = false;

        /// <summary>
        /// The instance most recently built by getInstance; each call replaces it.
        /// </summary>
        public static MonitorNewGridConfigurationForm monitorConfigurationForm;
        /// <summary>
        /// Raised by OK and Cancel after DialogResult is set. OK copies its view-level settings
        /// only when a handler is attached.
        /// </summary>
        public event EventHandler ConfigurationDoneEvent;
        /// <summary>
        /// Fetched once in the constructor. It supplies the license counts, the stored entries and
        /// the activation state, and opens the activation form.
        /// </summary>
        private SmartMapLicense license;
        /// <summary>
        /// Companion window listing the monitors. It is created the first time it is shown, then
        /// reused and only hidden, never rebuilt.
        /// </summary>
        private MonitorControlForm monitorControl;
        private TextBox _TxtMonitorName;
        private Label _LblMonitorName;
        private Label label1;
        private TextBox _TxtIndex;
        private Button _BtnAdd;
        private Button _BtnCancel;
        private TextBox _TxtJleMonitorPort;
        private Label label11;
        private TextBox _TxtJleMonitorIP;
        private Label label12;
        private Button _BtnOk;
        private DataGridView _DataGridMonitors;
        private ContextMenuStrip _ContextMenuDataGrid;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private Button _BtnSystemScreenSearch;
        private Button _BtnChange;
        private Label _LblVideoWallLicense;
        private Label _LblLicenseText;
        private CheckBox _ChkHideUnauthorized;
        private GroupBox groupBox1;
        private Label label3;
        private Label _LblPlaybackLast;
        private TextBox _TxtPlaybackSeconds;
        private CheckBox _ChkAudioOnOff;
        private CheckBox _ChkSwitchKeepAspect;
        private CheckBox _ChkShowFPS;
        private CheckBox _ChkSwitchFrameBorder;
        private CheckBox _ChkShowIndicator;
        private CheckBox _ChkSwitchFullScreen;
        private CheckBox _ChkShowCamName;
        private CheckBox _ChkShowHeader;
        private TextBox _TxtIndexRow;
        private Label _LblColumn;
        private Label _LblRow;
        private CheckBox _ChkAllowRelocation;
        private CheckBox _ChkShowMonitorsAlways;
        private Button _BtnActivateLicense;
        private NumericUpDown _NumMonId;
        private CheckBox _ChkIsSmartRC;
        private Label _LblMonitorNbr;
        private CheckBox _chk_isSsl;
        private CheckBox _ChkAuth;
        private TextBox _TxtUser;
        private Label _LblUser;
        private TextBox _TxtPassword;
        private Label _LblPassword;
        private CheckBox _ChkEnableMouseControl;
        private CheckBox _ChkEnableRemotePreview;

        /// <summary>
        /// Reads the checkbox directly, so it reflects a toggle the user has made even before OK.
        /// </summary>
        public bool HideUnauthorizedMonitors
        {
            get { return _ChkHideUnauthorized.Checked; }
        }

        /// <summary>
        /// The only way to create the form, because the constructor is private. Every call builds a
        /// new form.
        /// </summary>
        public static MonitorNewGridConfigurationForm getInstance(MapViewItem viewItem, List<Monitor> monitorList)
        {
            monitorConfigurationForm = new MonitorNewGridConfigurationForm(viewItem, monitorList);
            return monitorConfigurationForm;
        }

        /// <summary>
        /// License counts are read before the monitors are walked, so both the trial and licensed
        /// paths can add to the used count as they go. Controls are touched only after
        /// InitializeComponent has created them.
        /// </summary>
        private MonitorNewGridConfigurationForm(MapViewItem viewItem, List<Monitor> monitorList)
        {
            _viewItem = viewItem;
            hideUnauthorizedOnInit = _viewItem.HideUnauthorizedMonitors;
            license = SmartMapLicense.getSmartMapLicense();
            isTrial = license.IsTrial;
            usedVideoWallLicenses = license.UsedVideoWallLicenses;
            totalVideoWallLicenses = license.TotalVideoWallLicenses;

            // On a new instance the list field is always null here, so this branch always runs,
            // including InitializeComponent.
            if (_MonitorList == null)
            {
                _MonitorList = new BindingList<Monitor>();
                this._MonitorList.ListChanged += _MonitorList_ListChanged;
                // Starts from the license object's stored entries; monitors that have no entry
                // there are appended in the loop below.
                this._MonitorLicenseList = license.getAllMonitorLicenses();
                List<SmartMonitorLicense> toUpdateList = new List<SmartMonitorLicense>();
                foreach (Monitor monitor in monitorList)
                {
                    //Trial Version
                    if (isTrial)
                    {
                        // Trial path: no entries are kept, so each loaded Smart X-Display simply
                        // raises the used count by one.
                        if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            usedVideoWallLicenses = usedVideoWallLicenses + 1;
                        }
                    }
                    else
                    {
                        if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            X_Display tempMonitor = monitor as X_Display;
                            bool found = false;
                            //update License List from new Name and Url
                            foreach (SmartMonitorLicense liMonitor in _MonitorLicenseList)
                            {
                                // Finding an entry with the same Id means the monitor is already
                                // licensed and is not counted again.
                                if (liMonitor.MonitorId.ToString().Equals(tempMonitor.Id.ToString()))
                                {
                                    //has to be updated
                                    if (tempMonitor.IsSmartRC != liMonitor.IsSmartRC)
                                    {
                                        liMonitor.IsSmartRC = true;
                                        toUpdateList.Add(liMonitor);
                                    }
                                    found = true;
                                    break;
                                }
                            }

                            // A monitor without an entry gets one. For Smart RC the port field
                            // stores port and screen index concatenated as one number, so port
                            // 4040 with screen 2 gives 40402 and screens on one host get distinct
                            // keys.
                            if (!found)
                            {
                                //insert new monitor license
                                if (!tempMonitor.IsSmartRC)
                                {
                                    _MonitorLicenseList.Add(new SmartMonitorLicense(tempMonitor.Name, tempMonitor.Id, viewItem.ViewID, tempMonitor.MonitorIp, tempMonitor.MonitorPort, false));
                                }
                                else
                                {
                                    _MonitorLicenseList.Add(new SmartMonitorLicense(tempMonitor.Name, tempMonitor.Id, viewItem.ViewID, tempMonitor.MonitorIp, int.Parse(tempMonitor.MonitorPort + "" + tempMonitor.SystemScreenIndex), true));
                                }

                                // The new entry is already in the list, but the check skips
                                // entries with the monitor's own Id. So only another monitor on
                                // the same address and port key prevents the count from rising.
                                // Smart RC monitors never raise it.
                                bool hasMonitorOnUrl = checkIfMonitorOnUrlExists(monitor as X_Display);
                                if (!hasMonitorOnUrl)
                                {
                                    //if another monitor has the same ipAddress and port, no additional license is necessary
                                    if (!tempMonitor.IsSmartRC)
                                    {
                                        // new monitor -> license uasage + 1
                                        usedVideoWallLicenses = usedVideoWallLicenses + 1;
                                    }
                                }
                            }
                        }
                    }
                    // Every monitor, of any type and on either license path, goes into the bound
                    // list.
                    _MonitorList.Add(monitor);
                }

                // Entries collected during the loop are sent to the license object one at a time.
                if (toUpdateList.Count > 0)
                {
                    foreach (SmartMonitorLicense ml in toUpdateList)
                    {
                        license.upgradeVideoWallMonitor(ml);
                    }
                }

                var assembly = Assembly.GetExecutingAssembly();
                var assemblyName = assembly.GetName().Name;
                

                InitializeComponent();
            }
            _TxtIndexRow.Text = "0";
            // Hidden here, but ticking the Smart RC box at the end of the constructor runs its
            // handler, which shows the picker and its label again.
            _NumMonId.Visible = false;
            _LblMonitorNbr.Visible = false;

            // The license label is filled from the counts computed above. The grid columns and
            // data source are set up before the checkboxes are loaded.
            updateAvailableLicense();
            updateCulture();
            updateFormTheme();
            updateExtendedMonitorElements();
            updateMonitorDataListView();
            // Setting this fires its CheckedChanged handler, which does nothing yet because the
            // companion window does not exist.
            _ChkHideUnauthorized.Checked = _viewItem.HideUnauthorizedMonitors;
            _ChkAllowRelocation.Checked = _viewItem.AllowMonitorFormRellocation;
            _ChkShowMonitorsAlways.Checked = _viewItem.IsMonitorAlwaysShown;

            // The designer leaves this box unticked, so ticking it here fires the Smart RC
            // handler. That sets the port box to 4040 and shows the Smart RC fields, making Smart
            // RC the starting mode for new entries.
            _ChkIsSmartRC.Checked = true;
        }

        /// <summary>
        /// Takes the form, grid and group box colours from the client theme. Button and grid text
        /// are set to black whatever the theme.
        /// </summary>
        private void updateFormTheme()
        {
            this.BackColor = ClientControl.Instance.Theme.BackgroundColor;
            this.ForeColor = ClientControl.Instance.Theme.TextColor;
            _DataGridMonitors.BackgroundColor = ClientControl.Instance.Theme.BackgroundColor;
            _DataGridMonitors.ForeColor = Color.Black;
            groupBox1.ForeColor = ClientControl.Instance.Theme.TextColor;
            _BtnAdd.ForeColor = Color.Black;
            _BtnChange.ForeColor = Color.Black;
            _BtnCancel.ForeColor = Color.Black;
            _BtnOk.ForeColor = Color.Black;
            _BtnSystemScreenSearch.ForeColor = Color.Black;
            _BtnActivateLicense.ForeColor = Color.Black;
        }

        /// <summary>
        /// Only hiding is handled here: the companion window is hidden together with this form. It
        /// is shown again by list changes or by rebuilding the grid while the form is visible.
        /// </summary>
        private void MontiorNewGridConfigurationForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
                updateMonitorTableView(this.Visible);
        }

        /// <summary>
        /// Shows free as total minus used. For example, total 5 and used 3 give "2 &lt;free&gt; (3
        /// &lt;used&gt; / 5)" with the localized words. The activation button is shown only while
        /// the license reports that activation is needed.
        /// </summary>
        private void updateAvailableLicense()
        {
            int available = totalVideoWallLicenses - usedVideoWallLicenses;
            _LblVideoWallLicense.Text = available + " " + MapContentControlResources.MonitorConfFree + " (" + usedVideoWallLicenses + " " + MapContentControlResources.MonitorConfUsed +
                                    " / " + totalVideoWallLicenses + ")";
            if (license.IsActivationNeeded)
            {
                _BtnActivateLicense.Visible = true;
            }
            else
            {
                _BtnActivateLicense.Visible = false;
            }
        }

        /// <summary>
        /// Returns true when some other license entry (one with a different Id) has the same
        /// address and the same port key as this monitor. The port key is the plain port, or for
        /// Smart RC the port followed by the screen index. Such a monitor needs no additional
        /// license. An empty license list gives false.
        /// </summary>
        private bool checkIfMonitorOnUrlExists(X_Display monitor)
        {
            bool hasMonitorOnUrl = false;
            foreach (SmartMonitorLicense monitorLicense in _MonitorLicenseList)
            {
                if (!monitor.Id.ToString().Equals(monitorLicense.MonitorId.ToString()))
                {
                    if (monitorLicense.MonitorAddress.Equals(monitor.MonitorIp))
                    {
                        if (!monitor.IsSmartRC)
                        {
                            if (monitorLicense.MonitorPort.Equals(monitor.MonitorPort))
                            {
                                hasMonitorOnUrl = true;
                                break;
                            }
                        }
                        else
                        {
                            // Smart RC key: for example, port 4040 with screen 1 is compared as
                            // 40401.
                            if (monitorLicense.MonitorPort.Equals(int.Parse(monitor.MonitorPort + "" + monitor.SystemScreenIndex)))
                            {
                                hasMonitorOnUrl = true;
                                break;
                            }
                        }
                    }
                }
            }
            return hasMonitorOnUrl;
        }

        /// <summary>
        /// Returns a new list in the bound list's order. Outside trial mode it first copies each
        /// matching monitor's name, address and port key onto its license entry; an exception on
        /// one entry is swallowed and that entry is skipped. It then calls storeNewLicenseDatas, so
        /// every read also syncs the license object.
        /// </summary>
        public List<Monitor> MonitorList
        {
            get
            {
                List<Monitor> monitorlist = new List<Monitor>();
                //Update MonitorLicenseList
                foreach (Monitor monitor in this._MonitorList)
                {
                    monitorlist.Add(monitor);
                    if (!isTrial)
                    {
                        foreach (SmartMonitorLicense monitorLicense in _MonitorLicenseList)
                        {
                            try
                            {
                                if (monitor.Id.ToString().Equals(monitorLicense.MonitorId.ToString()))
                                {
                                    monitorLicense.MonitorName = (monitor as X_Display).Name;
                                    monitorLicense.MonitorAddress = (monitor as X_Display).MonitorIp;
                                    if (!(monitor as X_Display).IsSmartRC)
                                    {
                                        monitorLicense.MonitorPort = (monitor as X_Display).MonitorPort;
                                    }
                                    else
                                    {
                                        monitorLicense.MonitorPort = int.Parse((monitor as X_Display).MonitorPort + "" + monitor.SystemScreenIndex);
                                    }
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                //Update Monitor License
                this.storeNewLicenseDatas();

                return monitorlist;
            }
        }

        /// <summary>
        /// Proposes the next column index as the current count; for example, three monitors give 3.
        /// </summary>
        private void updateExtendedMonitorElements()
        {
            _TxtIndex.Text = _MonitorList.Count.ToString();
        }

        /// <summary>
        /// Rebuilds the grid columns by hand. With AutoGenerateColumns off, only these bound
        /// properties appear. The Row column is added before the Column column, so the grid shows
        /// row first.
        /// </summary>
        private void updateMonitorDataListView()
        {
            _DataGridMonitors.Columns.Clear();

            _DataGridMonitors.AutoGenerateColumns = false;

            DataGridViewImageColumn c3 = new DataGridViewImageColumn();

            c3.DataPropertyName = "TypeImage";
            c3.ImageLayout = DataGridViewImageCellLayout.Zoom;
            c3.Width = 50;
            c3.HeaderText = "";

            DataGridViewTextBoxColumn c0 = new DataGridViewTextBoxColumn();
            c0.DataPropertyName = "Name";
            c0.HeaderText = MapContentControlResources.MonitorConfName;

            DataGridViewTextBoxColumn c2 = new DataGridViewTextBoxColumn();
            c2.DataPropertyName = "Type";
            c2.HeaderText = MapContentControlResources.MonitorConfType;

            DataGridViewTextBoxColumn c4 = new DataGridViewTextBoxColumn();
            c4.DataPropertyName = "MonitorIndexColumn";
            c4.HeaderText = MapContentControlResources.MonitorConfIndex + " (Column)";

            DataGridViewTextBoxColumn c5 = new DataGridViewTextBoxColumn();
            c5.DataPropertyName = "MonitorIndexRow";
            c5.HeaderText = MapContentControlResources.MonitorConfIndex + " (Row)";

            DataGridViewCheckBoxColumn c7 = new DataGridViewCheckBoxColumn();
            c7.DataPropertyName = "MonitorVisibleGlobal";
            c7.HeaderText = MapContentControlResources.MonitorConfGlobalVisible;

            DataGridViewCheckBoxColumn c8 = new DataGridViewCheckBoxColumn();
            c8.DataPropertyName = "MonitorVisibleLocal";
            c8.HeaderText = MapContentControlResources.MonitorConfLocalActivated;

            _DataGridMonitors.Columns.Add(c3);
            _DataGridMonitors.Columns.Add(c0);
            _DataGridMonitors.Columns.Add(c2);
            _DataGridMonitors.Columns.Add(c5);
            _DataGridMonitors.Columns.Add(c4);

            _DataGridMonitors.Columns.Add(c7);
            _DataGridMonitors.Columns.Add(c8);

            // Because the source is a BindingList, later adds and removes show up in the grid
            // without further calls.
            this._DataGridMonitors.DataSource = this._MonitorList;
            if (this.Visible)
            {
                updateMonitorTableView(true);
            }
        }

        /// <summary>
        /// Keeps the companion window in step with every add, remove or item change, but only while
        /// this form is visible.
        /// </summary>
        private void _MonitorList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (this.Visible)
            {
                updateMonitorTableView(true);
            }
        }

        /// <summary>
        /// Places the companion window 5 pixels right of this form and 50 below its top. For
        /// example, a form at (100, 100) with width 845 gives (950, 150). The location takes effect
        /// only when the window is first created.
        /// </summary>
        private void updateMonitorTableView(bool isVisible)
        {
            updateMonitorTableView(isVisible, new Point(this.Location.X + this.Size.Width + 5, this.Location.Y + 50));
        }

        /// <summary>
        /// On the first call it creates the companion with the current hide-unauthorized and
        /// relocation settings, this form as the last argument, and this form's form as owner. Each
        /// call then refreshes the window's table and shows it on top. Passing false just hides an
        /// existing window.
        /// </summary>
        public void updateMonitorTableView(bool isVisible, Point location)
        {
            if (isVisible)
            {
                if (this.monitorControl == null)
                {
                    this.monitorControl = new MonitorControlForm(true, _ChkHideUnauthorized.Checked, _ChkAllowRelocation.Checked, "", this);
                    this.monitorControl.Owner = this.FindForm();
                    this.monitorControl.Location = location;
                }
                this.monitorControl.updateMonitorTable(_MonitorList);
                this.monitorControl.TopMost = true;
                this.monitorControl.Visible = true;
            }
            else if (this.monitorControl != null)
            {
                this.monitorControl.Visible = false;
            }
        }


        /// <summary>
        /// Builds a Smart X-Display from the editor fields with a fresh Guid. A parse failure in
        /// the index or port boxes is caught and written to the console, and nothing is added. A
        /// bad playback value only leaves that setting at the monitor's default. In every case the
        /// name box is cleared and the suggested index refreshed.
        /// </summary>
        private void _BtnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                X_Display monitor = new X_Display(Monitor.DisplayType.Smart_X_Display, this._TxtMonitorName.Text, Guid.NewGuid(), (int) this._NumMonId.Value, int.Parse(this._TxtIndex.Text), int.Parse(_TxtIndexRow.Text), true, this._TxtJleMonitorIP.Text, int.Parse(this._TxtJleMonitorPort.Text), _ChkIsSmartRC.Checked, _chk_isSsl.Checked, _ChkAuth.Checked, _TxtUser.Text, _TxtPassword.Text);
                monitor.AllowShowHeader = _ChkShowHeader.Checked;
                monitor.AllowShowCameraName = _ChkShowCamName.Checked;
                monitor.AllowShowFramerate = _ChkShowFPS.Checked;
                monitor.AllowShowIndcator = _ChkShowIndicator.Checked;
                monitor.AllowSwitchFullScreen = _ChkSwitchFullScreen.Checked;
                monitor.AllowSwitchKeepAspect = _ChkSwitchKeepAspect.Checked;
                monitor.AllowSwitchBorder = _ChkSwitchFrameBorder.Checked;
                monitor.AllowAudioOnOff = _ChkAudioOnOff.Checked;
                monitor.AllowMouseControl = _ChkEnableMouseControl.Checked;
                monitor.AllowRemoteView = _ChkEnableRemotePreview.Checked;

                try
                {
                    monitor.PlaybackShiftDefault = int.Parse(this._TxtPlaybackSeconds.Text);
                }
                catch (Exception)
                {
                }

                // Added before the license check so the grid and companion window update at once;
                // it is removed again if the check fails.
                this._MonitorList.Add(monitor);
                bool hasMonitorOnUrl = checkIfMonitorOnUrlExists(monitor);
                // Accepted if a license is free, the address and port key are already held by
                // another entry, or the monitor is Smart RC. For example, with total 2 and used 2,
                // a new X-Display on an unused address is rejected, while one on an address
                // already in use is accepted without raising the count.
                if (usedVideoWallLicenses < totalVideoWallLicenses || hasMonitorOnUrl || monitor.IsSmartRC)
                {
                    // License entries are kept only outside trial mode, with the same port key
                    // rule as in the constructor.
                    if (!isTrial)
                    {
                        if (!monitor.IsSmartRC)
                        {
                            _MonitorLicenseList.Add(new SmartMonitorLicense(monitor.Name, monitor.Id, _viewItem.ViewID, monitor.MonitorIp, monitor.MonitorPort, false));
                        }
                        else
                        {
                            _MonitorLicenseList.Add(new SmartMonitorLicense(monitor.Name, monitor.Id, _viewItem.ViewID, monitor.MonitorIp, int.Parse(monitor.MonitorPort + "" + monitor.SystemScreenIndex), true));
                        }
                    }
                    // The count rises only for a monitor that is not Smart RC and sits on an
                    // address and port key no other entry holds.
                    if (!hasMonitorOnUrl)
                    {
                        if (!monitor.IsSmartRC)
                        {
                            usedVideoWallLicenses = usedVideoWallLicenses + 1;
                        }
                    }
                    updateAvailableLicense();
                }
                else
                {
                    // Takes back the provisional add, so the grid returns to its previous rows.
                    _MonitorList.Remove(monitor);
                    MessageBox.Show("Max. Licenses reached!");
                }

                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            _TxtMonitorName.Text = "";
            updateExtendedMonitorElements();
        }

        /// <summary>
        /// Syncs the license object with the working list in two passes and does nothing in trial
        /// mode. The first pass removes stored entries whose Id no longer appears; the flag passed
        /// is false when a working entry still shares that address and port. The second pass
        /// upgrades each working entry whose Id is stored and adds the rest, passing false when a
        /// stored entry already uses the same address and port.
        /// </summary>
        private void storeNewLicenseDatas()
        {
            if (!isTrial)
            {
                //generate transaction list for license server
                SmartMapLicense license = SmartMapLicense.getSmartMapLicense();
                List<SmartMonitorLicense> _storedMonitorList = license.getAllMonitorLicenses();
                foreach (SmartMonitorLicense monitorLicense in _storedMonitorList)
                {
                    bool found = false;
                    bool inform = true;
                    foreach (SmartMonitorLicense monitor in _MonitorLicenseList)
                    {
                        if (monitorLicense.MonitorId.ToString().Equals(monitor.MonitorId.ToString()))
                        {
                            found = true;
                            break;
                        }
                        else //check if IP and Port is needed for deleting monitor
                        {
                            if (monitorLicense.MonitorAddress.Equals(monitor.MonitorAddress) && monitorLicense.MonitorPort == monitor.MonitorPort)
                            {
                                inform = false;
                            }
                        }
                    }

                    if (!found)
                    {
                        license.removeVideoWallMonitor(monitorLicense.MonitorId.ToString(), inform);
                    }
                }

                foreach (SmartMonitorLicense monitor in _MonitorLicenseList)
                {
                    bool found = false;
                    bool inform = true;
                    foreach (SmartMonitorLicense monitorLicense in _storedMonitorList)
                    {
                        if (monitorLicense.MonitorId.ToString().Equals(monitor.MonitorId.ToString()))
                        {
                            license.upgradeVideoWallMonitor(monitor);
                            found = true;
                            break;
                        }
                        else //check if IP and Port is needed for new monitor
                        {
                            if (monitorLicense.MonitorAddress.Equals(monitor.MonitorAddress) && monitorLicense.MonitorPort == monitor.MonitorPort)
                            {
                                inform = false;
                            }
                        }
                    }

                    if (!found)
                    {
                        license.addVideoWallMonitor(monitor, inform);
                    }
                }
            }
        }

        private void _DataGridMonitors_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void modifyToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles each selected row; the grid allows only one at a time. Monitors whose Type is
        /// the enum's zero value are refused with a message, and others are removed after the user
        /// answers Yes. For a Smart X-Display its license entry is dropped too.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _DataGridMonitors.SelectedRows.Count; i++)
            {

                Monitor monitor = _DataGridMonitors.SelectedRows[i].DataBoundItem as Monitor;
                if (monitor.Type != 0)
                {

                    DialogResult result = MessageBox.Show(this, "You are going to remove monitor " + monitor.Name + " of type " + monitor.Type + "!" + "\n" +
                    "If there are any associations to this Monitor eg. Alarm views, they also will be deleted!" + "\n\n" +
                    "Do you really want to remove this Monitor?", "Removing monitor " + monitor.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                        {
                            bool removed = false;
                            if (!isTrial)
                            {
                                foreach (SmartMonitorLicense mLicense in _MonitorLicenseList)
                                {
                                    if (monitor.Id.ToString().Equals(mLicense.MonitorId.ToString()))
                                    {
                                        removed = _MonitorLicenseList.Remove(mLicense);
                                        break;
                                    }
                                }
                            }
                            _MonitorList.Remove(monitor);

                            // The used count falls by one only when an entry was dropped (or in
                            // trial mode), no remaining entry shares the address and port key, and
                            // the monitor is not Smart RC.
                            if (removed || isTrial)
                            {
                                if (!checkIfMonitorOnUrlExists(monitor as X_Display) && !(monitor as X_Display).IsSmartRC)
                                {
                                    usedVideoWallLicenses--;
                                }
                            }
                            updateAvailableLicense();
                        }
                        else
                        {
                            _MonitorList.Remove(monitor);
                        }
                    }
                }
                else
                {
                    MessageBox.Show(this, "You can't remove the monitor " + monitor.Name + " of type " + monitor.Type + "!" + "\n" +
                    "You can set this monitor to invisible!" + "\n", "Can't remove the primary monitor!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Writes back the hide-unauthorized flag from when the form opened. The designer gives
        /// this button DialogResult.Abort, which this handler replaces with Cancel when a listener
        /// exists.
        /// </summary>
        private void _BtnCancel_Click(object sender, EventArgs e)
        {
            _viewItem.HideUnauthorizedMonitors = hideUnauthorizedOnInit;
            if (ConfigurationDoneEvent != null)
            {
                DialogResult = DialogResult.Cancel;
                ConfigurationDoneEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Copies the three view-level checkboxes onto the view item and signals OK. With no
        /// listener, nothing is saved and the button's designer result stands.
        /// </summary>
        private void _BtnOk_Click(object sender, EventArgs e)
        {
            if (ConfigurationDoneEvent != null)
            {
                _viewItem.HideUnauthorizedMonitors = _ChkHideUnauthorized.Checked;
                _viewItem.AllowMonitorFormRellocation = _ChkAllowRelocation.Checked;
                _viewItem.IsMonitorAlwaysShown = _ChkShowMonitorsAlways.Checked;
                DialogResult = DialogResult.OK;
                ConfigurationDoneEvent(this, new EventArgs());
            }
        }

        private void dispose(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Visible = false;
        }

        /// <summary>
        /// Adds each local screen that is not already listed, matched by Id, and places it in the
        /// next column. For example, with 4 monitors listed, a new screen gets column 4.
        /// </summary>
        private void _BtnSystemScreenSearch_Click(object sender, EventArgs e)
        {
            List<Monitor> sysMonitors = getSystemMonitors();
            foreach (Monitor monitor in sysMonitors)
            {
                bool found = true;
                for (int i = 0; i < _MonitorList.Count; i++)
                {
                    if (monitor.Id.ToString().Equals(_MonitorList[i].Id.ToString()))
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                {
                    monitor.MonitorIndexColumn = _MonitorList.Count;
                    _MonitorList.Add(monitor);
                }
            }
        }

        /// <summary>
        /// Returns the primary screen first, at position and index 0, then each secondary screen at
        /// i + 1. Each Id is a fixed prefix followed by the position, so a screen gets the same Id
        /// on every search, which the duplicate check relies on.
        /// </summary>
        private List<Monitor> getSystemMonitors()
        {
            List<Monitor> monitors = new List<Monitor>();

            int pos = 0;

            //PRIMARY
            int index = 0; // primary is always 0
            monitors.Add(new Monitor(Monitor.DisplayType.Primary, ControllerManagerExtension.Instance.getPrimaryScreenName(), new Guid("00000000-0000-0000-0000-00000000000" + 0), pos, index, 0, true));

            List<string> screenNames = ControllerManagerExtension.Instance.getSecondaryScreenNames();
            for (int i = 0; i < screenNames.Count; i++)
            {
                pos = i + 1;
                index = i + 1;
                monitors.Add(new Monitor(Monitor.DisplayType.Secondary, screenNames[i], new Guid("00000000-0000-0000-0000-00000000000" + pos), pos, index, 0, true));
            }

            return monitors;
        }

        /// <summary>
        /// Loads a single selected row into the editor. A Smart X-Display fills every field and
        /// shows the Change button. Any other monitor clears the text fields and hides it.
        /// </summary>
        private void _DataGridMonitors_SelectionChanged(object sender, EventArgs e)
        {
            if (_DataGridMonitors.SelectedRows.Count == 1)
            {
                Monitor monitor = _DataGridMonitors.SelectedRows[0].DataBoundItem as Monitor;
                if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                {
                    X_Display xDisp = monitor as X_Display;
                    // Setting this can fire the Smart RC handler, which overwrites the port box
                    // with a default and toggles field visibility. The monitor's real port is
                    // written further down, after this.
                    _ChkIsSmartRC.Checked = xDisp.IsSmartRC;
                    _TxtMonitorName.Text = monitor.Name;
                    _TxtIndex.Text = xDisp.MonitorIndexColumn.ToString();
                    _TxtIndexRow.Text = xDisp.MonitorIndexRow.ToString();
                    if (xDisp.IsSmartRC)
                    {
                        this._NumMonId.Visible = true;
                        this._LblMonitorNbr.Visible = true;
                        this._chk_isSsl.Visible = true;
                        this._ChkShowHeader.Visible = false;
                        this._ChkShowIndicator.Visible = false;
                        this._ChkShowFPS.Visible = false;
                        this._ChkAudioOnOff.Visible = false;
                        this._ChkShowCamName.Visible = false;
                        this._ChkSwitchFrameBorder.Visible = false;
                        this._ChkSwitchKeepAspect.Visible = false;
                        this._chk_isSsl.Visible = true;
                        this._ChkAuth.Visible = true;
                        this._LblUser.Visible = true;
                        this._LblPassword.Visible = true;
                        this._TxtUser.Visible = true;
                        this._TxtPassword.Visible = true;
                        this._ChkEnableMouseControl.Visible = true;
                        this._ChkEnableRemotePreview.Visible = true;


                        // The picker's range is 0 to 5, set in the designer; assigning a value
                        // outside it throws.
                        this._NumMonId.Value = xDisp.SystemScreenIndex;
                        this._ChkEnableMouseControl.Checked = xDisp.AllowMouseControl;
                        this._ChkEnableRemotePreview.Checked = xDisp.AllowRemoteView;
                    }
                    else
                    {
                        this._NumMonId.Visible = false;
                        this._LblMonitorNbr.Visible = false;
                        this._chk_isSsl.Visible = false;
                        this._ChkShowHeader.Visible = true;
                        this._ChkShowIndicator.Visible = true;
                        this._ChkShowFPS.Visible = true;
                        this._ChkAudioOnOff.Visible = true;
                        this._ChkShowCamName.Visible = true;
                        this._ChkSwitchFrameBorder.Visible = true;
                        this._ChkSwitchKeepAspect.Visible = true;
                        _ChkAuth.Visible = false;
                        _LblUser.Visible = false;
                        _LblPassword.Visible = false;
                        _TxtUser.Visible = false;
                        _TxtPassword.Visible = false;
                        this._ChkEnableMouseControl.Visible = false;
                        this._ChkEnableRemotePreview.Visible = false;

                        this._NumMonId.Value = 0;
                        _ChkAuth.Checked = false;
                        _TxtUser.Text = string.Empty;
                        _TxtPassword.Text = string.Empty;
                    }
                    _chk_isSsl.Checked = xDisp.IsSSL;
                    this._ChkAuth.Checked = xDisp.UseAuthentication;
                    this._TxtUser.Text = xDisp.User;
                    this._TxtPassword.Text = xDisp.Password;
                    _TxtJleMonitorIP.Text = xDisp.MonitorIp;
                    // Written after the checkbox change above so the handler's default port does
                    // not stay in the box.
                    _TxtJleMonitorPort.Text = xDisp.MonitorPort.ToString();
                    _ChkShowHeader.Checked = xDisp.AllowShowHeader;
                    _ChkShowIndicator.Checked = xDisp.AllowShowIndcator;
                    _ChkShowCamName.Checked = xDisp.AllowShowCameraName;
                    _ChkShowFPS.Checked = xDisp.AllowShowFramerate;
                    _ChkSwitchFullScreen.Checked = xDisp.AllowSwitchFullScreen;
                    _ChkSwitchFrameBorder.Checked = xDisp.AllowSwitchBorder;
                    _ChkSwitchKeepAspect.Checked = xDisp.AllowSwitchKeepAspect;
                    _ChkAudioOnOff.Checked = xDisp.AllowAudioOnOff;
                    _TxtPlaybackSeconds.Text = xDisp.PlaybackShiftDefault + "";

                    _BtnChange.Visible = true;
                }
                else
                {
                    cleanUpTextElements();
                    _BtnChange.Visible = false;
                }
            }
        }

        /// <summary>
        /// Resets the editor fields. The port default follows the Smart RC box: 4040 when it is
        /// ticked, 19770 otherwise.
        /// </summary>
        private void cleanUpTextElements()
        {
            _TxtMonitorName.Text = "";

            _TxtIndex.Text = _MonitorList.Count.ToString();
            _TxtIndex.Text = "0";
            _TxtJleMonitorIP.Text = "";
            if (_ChkIsSmartRC.Checked)
            {
                _TxtJleMonitorPort.Text = "4040";
            }
            else
            {
                _TxtJleMonitorPort.Text = "19770";
            }
        }

        /// <summary>
        /// Writes the editor fields back onto the selected Smart X-Display and corrects the used
        /// count by comparing its shared-address status before and after. A parse failure is
        /// swallowed, and fields assigned before the failing parse keep their new values.
        /// </summary>
        private void _BtnChange_Click(object sender, EventArgs e)
        {
            if (_DataGridMonitors.SelectedRows.Count == 1)
            {
                try
                {
                    Monitor monitor = _DataGridMonitors.SelectedRows[0].DataBoundItem as Monitor;
                    if (monitor.Type == Monitor.DisplayType.Smart_X_Display)
                    {
                        // Taken before any field changes, so it reflects the old address and port
                        // key.
                        bool hasMonitorOnUrl = checkIfMonitorOnUrlExists(monitor as X_Display);
                        X_Display xDisp = MonitorList[MonitorList.IndexOf(monitor)] as X_Display;
                        xDisp.IsSmartRC = _ChkIsSmartRC.Checked;

                        xDisp.IsSSL = _chk_isSsl.Checked;
                        xDisp.UseAuthentication = _ChkAuth.Checked;
                        xDisp.User = _TxtUser.Text;
                        xDisp.Password = _TxtPassword.Text;
                        xDisp.Name = _TxtMonitorName.Text;
                        xDisp.MonitorIndexColumn = int.Parse(_TxtIndex.Text);
                        xDisp.MonitorIndexRow = int.Parse(_TxtIndexRow.Text);
                        xDisp.SystemScreenIndex = (int) _NumMonId.Value;
                        xDisp.Type = Monitor.DisplayType.Smart_X_Display;
                        xDisp.MonitorIp = _TxtJleMonitorIP.Text;
                        xDisp.MonitorPort = int.Parse(_TxtJleMonitorPort.Text);
                        _BtnChange.Visible = true;
                        xDisp.AllowShowHeader = _ChkShowHeader.Checked;
                        xDisp.AllowShowCameraName = _ChkShowCamName.Checked;
                        xDisp.AllowShowFramerate = _ChkShowFPS.Checked;
                        xDisp.AllowShowIndcator = _ChkShowIndicator.Checked;
                        xDisp.AllowSwitchFullScreen = _ChkSwitchFullScreen.Checked;
                        xDisp.AllowSwitchKeepAspect = _ChkSwitchKeepAspect.Checked;
                        xDisp.AllowSwitchBorder = _ChkSwitchFrameBorder.Checked;
                        xDisp.AllowAudioOnOff = _ChkAudioOnOff.Checked;
                        xDisp.AllowMouseControl = _ChkEnableMouseControl.Checked;
                        xDisp.AllowRemoteView = _ChkEnableRemotePreview.Checked;

                        try
                        {
                            xDisp.PlaybackShiftDefault = int.Parse(this._TxtPlaybackSeconds.Text);
                        }
                        catch (Exception)
                        {
                        }

                        bool hasMonitorOnUrlNew = checkIfMonitorOnUrlExists(xDisp);
                        // For example, a monitor that shared an address with another entry and
                        // moves to a new one now needs its own license, so used goes up by one;
                        // the opposite move lowers it.
                        if (hasMonitorOnUrl && !hasMonitorOnUrlNew)
                        {
                            //increase used monitors if no other monitor uses ip and port anymore
                            usedVideoWallLicenses++;
                        }
                        else if (!hasMonitorOnUrl & hasMonitorOnUrlNew)
                        {
                            //decrease used monitors if another monitor already uses ip and port
                            usedVideoWallLicenses--;
                        }
                        updateAvailableLicense();
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        private void _TxtJleMonitorIP_TextChanged(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    string test = _TxtJleMonitorIP.Text;
                    int oldSize = test.Length;
                    test = test.Replace(".", "");
                    int newSize = test.Length;
                    int size = oldSize - newSize; // should be 3
                    if (size != 3)
                    {
                        throw new Exception("");
                    }
                    long check = long.Parse(test);
                    System.Net.IPAddress ip = System.Net.IPAddress.Parse(_TxtJleMonitorIP.Text);
                }
                catch (Exception exxx)
                {
                }
                string path = "http://" + _TxtJleMonitorIP.Text + ":" + _TxtJleMonitorPort.Text;
                Uri uriResult = new Uri(path);
                _BtnAdd.Enabled = true;
                _BtnChange.Enabled = true;
            }
            catch (Exception ex)
            {
                _BtnAdd.Enabled = false;
                _BtnChange.Enabled = false;
            }
        }

        /// <summary>
        /// Passes the new setting to the companion window and redraws its table. Before that window
        /// exists, the checkbox alone holds the value, and it is read when the window is created.
        /// </summary>
        private void _ChkHideUnauthorized_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.monitorControl != null)
                {
                    this.monitorControl.setHideUnauthorizedMonitors(_ChkHideUnauthorized.Checked);
                    this.monitorControl.updateMonitorTable(_MonitorList);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Before the companion window exists, the value is read from the checkbox when the window
        /// is created.
        /// </summary>
        private void _ChkAllowRelocation_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.monitorControl != null)
                {
                    this.monitorControl.setAllowFormRelocation(_ChkAllowRelocation.Checked);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The button is visible only while the license reports that activation is needed.
        /// </summary>
        private void _BtnActivateLicense_Click(object sender, EventArgs e)
        {
           license.showActivationForm();
        }

        /// <summary>
        /// Switches the editor between Smart RC and X-Display mode. It sets the default port (4040
        /// or 19770), swaps the word in the IP label, and shows the matching option set. Leaving
        /// Smart RC also unticks SSL.
        /// </summary>
        private void _ChkIsSmartRC_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChkIsSmartRC.Checked)
            {
                _TxtJleMonitorPort.Text = "4040";
                // Replace changes the label only if its current text contains the word being
                // swapped; updateCulture may have replaced the text with a localized one.
                label12.Text = label12.Text.Replace("X-Display", "Smart RC");

                this._NumMonId.Visible = true;
                this._LblMonitorNbr.Visible = true;
                this._chk_isSsl.Visible = true;
                this._ChkShowHeader.Visible = false;
                this._ChkShowIndicator.Visible = false;
                this._ChkShowFPS.Visible = false;
                this._ChkAudioOnOff.Visible = false;
                this._ChkShowCamName.Visible = false;
                this._ChkSwitchFrameBorder.Visible = false;
                this._ChkSwitchKeepAspect.Visible = false;
                this._chk_isSsl.Visible = true;
                this._ChkAuth.Visible = true;
                this._LblUser.Visible = true;
                this._LblPassword.Visible = true;
                this._TxtUser.Visible = true;
                this._TxtPassword.Visible = true;
                this._ChkEnableMouseControl.Visible = true;
                this._ChkEnableRemotePreview.Visible = true;
            }
            else
            {
                _TxtJleMonitorPort.Text = "19770";

                label12.Text = label12.Text.Replace("Smart RC", "X-Display");
                this._NumMonId.Visible = false;
                this._LblMonitorNbr.Visible = false;
                this._chk_isSsl.Checked = false;
                this._chk_isSsl.Visible = false;
                this._ChkShowHeader.Visible = true;
                this._ChkShowIndicator.Visible = true;
                this._ChkShowFPS.Visible = true;
                this._ChkAudioOnOff.Visible = true;
                this._ChkShowCamName.Visible = true;
                this._ChkSwitchFrameBorder.Visible = true;
                this._ChkSwitchKeepAspect.Visible = true;
                _ChkAuth.Visible = false;
                _LblUser.Visible = false;
                _LblPassword.Visible = false;
                _TxtUser.Visible = false;
                _TxtPassword.Visible = false;
                this._ChkEnableMouseControl.Visible = false;
                this._ChkEnableRemotePreview.Visible = false;
            }

        }
    }
}
