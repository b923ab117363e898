/*
 * Lists the configured abstract item devices and lets the user add, edit or delete them, edit the
 * map icon library and the SmartRC layouts, and write or read XML backups. Every method reads and
 * writes the device list held by the AbstractItemDeviceConfiguration singleton, and the
 * constructor loads that list before the first FillDeviceList. An edit goes from a dialog into
 * ApplyDevice or DeleteDevice. Those two mirror the change onto the device items and abstract
 * items through the injected device manager and its OutputManager, then SaveAndNotify stores the
 * configuration and announces it. After each change the handlers rebuild the list and send F5 so
 * the tree shows the new items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using QuadeVik.AbstractItem.SmartRC;

namespace QuadeVik.AbstractItem.Admin
{
    /// <summary>
    /// Overview of the abstract item devices on the device node. From here a device is added,
    /// configured (ImportExportInputs) or deleted, the map icon library (IconLibraryConfigurationForm)
    /// and the SmartRC layout presets (SmartRCLayoutForm) are edited, and the configuration is
    /// backed up and restored. Every change is saved through AbstractItemDeviceConfiguration and
    /// announced to the Event Servers; the items of the tree follow the devices' registers.
    /// </summary>
    public class ConfigruationItemNodeUserControl : ItemNodeUserControl
    {
        /// <summary>
        /// Creates, renames and deletes the device items in the tree; its OutputManager does the
        /// same for the abstract items, one per register, under each device item.
        /// </summary>
        private AbstractDeviceManager _DeviceManager;
        private ListView _ListDevices;
        private Button _BtnAddDevice;
        private Button _BtnConfigureDevice;
        private Button _BtnDeleteDevice;
        private Button _BtnIconLibrary;
        private Button _BtnSmartRCLayout;
        private Button _BtnBackup;
        private Button _BtnRestore;
        private Label _LblTitle;

        /// <summary>
        /// The controls must exist before FillDeviceList writes rows into _ListDevices, so
        /// InitializeComponent runs first; the configuration is loaded before the list is filled,
        /// so the rows show what is stored when the node opens.
        /// </summary>
        public ConfigruationItemNodeUserControl(AbstractDeviceManager deviceManager)
        {
            _DeviceManager = deviceManager;
            InitializeComponent();
            AbstractItemDeviceConfiguration.Instance().LoadConfiguration(false);
            FillDeviceList();
        }

        /// <summary>
        /// Only empties the rows; the configuration singleton and the tree items are not touched
        /// here.
        /// </summary>
        public override void Close()
        {
            _ListDevices.Items.Clear();
        }

        /// <summary>
        /// Sends F5 to the Management Client, which reloads its tree with the new items.
        /// </summary>
        public static void doSendF5Key()
        {
            // Any exception from SendWait is swallowed, so a change that was already applied is
            // not reported as failed when only the refresh keystroke fails.
            try
            {
                SendKeys.SendWait("{F5}");
            }
            catch (Exception)
            {
            }
        }

        private void InitializeComponent()
        {
            // The size comes first: the anchored controls keep their distances to the edges they
            // have when added.
            Size = new Size(860, 480);
            _LblTitle = new Label { Text = "Abstract Item Devices", Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold), Location = new Point(12, 12), AutoSize = true };
            _ListDevices = new ListView { Location = new Point(12, 44), Size = new Size(640, 420), View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right };
            _ListDevices.Columns.Add("Device", 200);
            _ListDevices.Columns.Add("Abstract Items", 100);
            _ListDevices.Columns.Add("MQTT", 160);
            _ListDevices.Columns.Add("Web server", 160);
            _ListDevices.DoubleClick += _BtnConfigureDevice_Click;
            _BtnAddDevice = NewButton("Add device", 44, _BtnAddDevice_Click);
            _BtnConfigureDevice = NewButton("Configure device", 74, _BtnConfigureDevice_Click);
            _BtnDeleteDevice = NewButton("Delete device", 104, _BtnDeleteDevice_Click);
            _BtnIconLibrary = NewButton("Map icon library", 150, _BtnIconLibrary_Click);
            _BtnSmartRCLayout = NewButton("SmartRC layouts", 180, _BtnSmartRCLayout_Click);
            _BtnBackup = NewButton("Backup configuration", 226, _BtnBackup_Click);
            _BtnRestore = NewButton("Restore configuration", 256, _BtnRestore_Click);
            Controls.AddRange(new Control[] { _LblTitle, _ListDevices, _BtnAddDevice, _BtnConfigureDevice, _BtnDeleteDevice, _BtnIconLibrary, _BtnSmartRCLayout, _BtnBackup, _BtnRestore });
            Name = "ConfigruationItemNodeUserControl";
        }

        /// <summary>
        /// Every button goes at x=668 with a size of 170x25, and only its text, top and handler
        /// differ; the Top|Right anchor keeps the buttons beside the list when the control grows
        /// wider.
        /// </summary>
        private Button NewButton(string text, int top, EventHandler click)
        {
            Button button = new Button { Text = text, Location = new Point(668, top), Size = new Size(170, 25), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Rebuilds every row from scratch, so rows of deleted devices disappear. Each row's Tag
        /// holds the device object, which SelectedDevice later returns.
        /// </summary>
        private void FillDeviceList()
        {
            _ListDevices.Items.Clear();
            foreach (IIODevice device in AbstractItemDeviceConfiguration.Instance().Devices)
            {
                AbstractDevice abstractDevice = device as AbstractDevice;
                ListViewItem row = new ListViewItem(device.DeviceName) { Tag = device };
                row.SubItems.Add(device.OutputRegisterList.Count.ToString());
                row.SubItems.Add(abstractDevice != null && abstractDevice.MQTTEnabled ? device.MQTTBrokerAddress + ":" + device.MQTTBrokerPort : "off");
                row.SubItems.Add(abstractDevice != null && abstractDevice.WebServerEnabled ? "port " + abstractDevice.WebServerPort : "off");
                _ListDevices.Items.Add(row);
            }
        }

        #region Device changes

        /// <summary>
        /// A new device without items, named "Abstract Device N", its web server off and its MQTT
        /// broker on this machine.
        /// </summary>
        internal static AbstractDevice NewDevice()
        {
            // The number is the current device count plus one, so with two configured devices the
            // name is "Abstract Device 3".
            string name = "Abstract Device " + (AbstractItemDeviceConfiguration.Instance().Devices.Count + 1);
            // The id is a fresh Guid, so ApplyDevice finds no configured device with it and adds
            // this one; the new empty register list means no abstract items are created.
            return new AbstractDevice(Guid.NewGuid(), "127.0.0.1", 1883, false, string.Empty, string.Empty, false, false, string.Empty, string.Empty, string.Empty, string.Empty,
                name, null, null, new List<AbstractItemRegister>(), false, 8585, string.Empty, string.Empty, false, string.Empty, true, 2, string.Empty, 2, true, 30, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Takes over an edited device: it replaces the configured device with the same id (or is
        /// added), its device item and one abstract item per register are created or renamed, items
        /// of removed registers are deleted, and the configuration is saved and announced.
        /// </summary>
        internal bool ApplyDevice(AbstractDevice device)
        {
            AbstractItemDeviceConfiguration configuration = AbstractItemDeviceConfiguration.Instance();
            // The tree item is fetched before the configuration changes; null means the device has
            // no device item yet, and one is created below.
            Item deviceItem = VideoOS.Platform.Configuration.Instance.GetItem(device.AbstractItemId, AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
            // A temporary Item carrying the device's id and kind is passed in; a non-null result
            // is the configured device that this edited one replaces.
            IIODevice old = configuration.getIODeviceOfItem(new Item(new FQID(null, Guid.Empty, device.AbstractItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractDeviceKind), device.DeviceName));
            if (old != null)
            {
                // Replacing at the same index keeps the device's place in the list, and so its row
                // position.
                configuration.Devices[configuration.Devices.IndexOf(old)] = device;
            }
            else
            {
                configuration.Devices.Add(device);
            }

            // The device item's FQID carries the current site's server id and an empty parent id;
            // the abstract items below use the device id as their parent id.
            FQID deviceFQID = new FQID(EnvironmentManager.Instance.CurrentSite.ServerId, Guid.Empty, device.AbstractItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
            if (deviceItem == null)
            {
                deviceItem = _DeviceManager.CreateItem(null, deviceFQID, device.DeviceName);
            }
            else if (deviceItem.Name != device.DeviceName)
            {
                // The item is updated only when the name changed; an item whose name is unchanged
                // is left as it is.
                deviceItem = _DeviceManager.UpdateItem(deviceItem, device.DeviceName);
            }

            // registerIds collects the ids of the registers that remain, and the second loop
            // deletes every child of the device item whose id is not among them.
            List<Guid> registerIds = new List<Guid>();
            foreach (AbstractItemRegister register in device.OutputRegisterList)
            {
                // Each register takes the device's name as its module name, so a renamed device
                // renames its module in all of its registers.
                register.ModuleName = device.DeviceName;
                registerIds.Add(register.OutputItemId);
                Item item = VideoOS.Platform.Configuration.Instance.GetItem(register.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                // A missing item and a renamed item both go through CreateItem, under deviceItem.
                if (item == null || item.Name != register.OutputName)
                {
                    FQID itemFQID = new FQID(EnvironmentManager.Instance.CurrentSite.ServerId, device.AbstractItemId, register.OutputItemId, FolderType.No, AbstractItemDeviceDefinition.SmartAbstractItemKind);
                    _DeviceManager.OutputManager.CreateItem(deviceItem, itemFQID, register.OutputName);
                }
            }
            // This runs after the create loop, so it deletes only items whose register was
            // removed. For example, if a device had registers A, B and C and the edit removed B,
            // only B's item is deleted.
            foreach (Item child in _DeviceManager.OutputManager.GetItems(deviceItem))
            {
                if (!registerIds.Contains(child.FQID.ObjectId))
                {
                    _DeviceManager.OutputManager.DeleteItem(child);
                }
            }
            // The result is whether the save succeeded; the list and tree changes above stay in
            // place even when it is false.
            return SaveAndNotify();
        }

        /// <summary>
        /// Removes the device from the configuration with its device item and its abstract items.
        /// </summary>
        internal bool DeleteDevice(IIODevice device)
        {
            // The device leaves the in-memory list before the save, so it stays out of the list
            // even if the save fails.
            AbstractItemDeviceConfiguration.Instance().Devices.Remove(device);
            Item deviceItem = VideoOS.Platform.Configuration.Instance.GetItem(device.AbstractItemId, AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
            if (deviceItem != null)
            {
                // The abstract items are deleted before their parent device item.
                foreach (Item child in _DeviceManager.OutputManager.GetItems(deviceItem))
                {
                    _DeviceManager.OutputManager.DeleteItem(child);
                }
                _DeviceManager.DeleteItem(deviceItem);
            }
            return SaveAndNotify();
        }

        /// <summary>
        /// Restores a backup: the stored configuration is replaced, read again, and the tree's
        /// items are made to match the restored devices.
        /// </summary>
        internal bool RestoreBackup(XmlDocument backup)
        {
            AbstractItemDeviceConfiguration configuration = AbstractItemDeviceConfiguration.Instance();
            // If the restore fails, nothing else is changed and the caller shows a warning.
            if (!configuration.restoreConfigurationBackup(backup))
            {
                return false;
            }
            // Reading the configuration again fills Devices with the restored devices before the
            // tree is matched to them.
            configuration.LoadConfiguration(false);
            // A copy is iterated because ApplyDevice writes into Devices by index, which would
            // invalidate an enumerator over the live list.
            foreach (IIODevice device in new List<IIODevice>(configuration.Devices))
            {
                AbstractDevice abstractDevice = device as AbstractDevice;
                if (abstractDevice != null)
                {
                    // Each restored device gets its device item and abstract items created,
                    // renamed or deleted, and the configuration is saved and announced once per
                    // device.
                    ApplyDevice(abstractDevice);
                }
            }
            return true;
        }

        private bool SaveAndNotify()
        {
            // The configuration-changed message goes out only after a successful save.
            bool saved = AbstractItemDeviceConfiguration.Instance().Save();
            if (saved)
            {
                ConfigurationChangedMessage.Instance.sendConfigurationChangedMessage();
            }
            return saved;
        }

        #endregion

        #region Event handlers

        private IIODevice SelectedDevice
        {
            // Returns null unless exactly one row is selected; otherwise returns the device stored
            // in that row's Tag.
            get { return _ListDevices.SelectedItems.Count == 1 ? _ListDevices.SelectedItems[0].Tag as IIODevice : null; }
        }

        private void _BtnAddDevice_Click(object sender, EventArgs e)
        {
            // The new device enters the configuration only if the dialog returns OK and
            // ApplyDevice adds it.
            EditDevice(NewDevice());
        }

        private void _BtnConfigureDevice_Click(object sender, EventArgs e)
        {
            // A selected device that is not an AbstractDevice, or no selection at all, makes the
            // click do nothing.
            AbstractDevice device = SelectedDevice as AbstractDevice;
            if (device != null)
            {
                // The dialog edits a copy, so Cancel leaves the configured device as it was.
                EditDevice((AbstractDevice)device.Clone());
            }
        }

        private void EditDevice(AbstractDevice device)
        {
            using (ImportExportInputs form = new ImportExportInputs(device))
            {
                // Any result other than OK discards the edit, so the list and the items stay as
                // they were.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (!ApplyDevice(form.EditedDevice))
                    {
                        MessageBox.Show(this, "The configuration could not be saved.", "Abstract Item Device", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // The list is rebuilt and F5 is sent even after a failed save, because
                    // ApplyDevice has already changed the in-memory devices and the tree items.
                    FillDeviceList();
                    doSendF5Key();
                }
            }
        }

        private void _BtnDeleteDevice_Click(object sender, EventArgs e)
        {
            IIODevice device = SelectedDevice;
            // Nothing happens unless a row is selected and the user answers Yes.
            if (device != null && MessageBox.Show(this, "Delete the device '" + device.DeviceName + "' and all its Abstract Items?", "Delete device", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DeleteDevice(device);
                FillDeviceList();
                doSendF5Key();
            }
        }

        private void _BtnIconLibrary_Click(object sender, EventArgs e)
        {
            using (IconLibraryConfigurationForm form = new IconLibraryConfigurationForm())
            {
                // The form edits the library's list in place; OK saves it, Cancel reads it again.
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    IconLibraryConfiguration.Instance.Save(false);
                }
                else
                {
                    IconLibraryConfiguration.Instance.LoadIconConfiguration(false);
                }
            }
        }

        private void _BtnSmartRCLayout_Click(object sender, EventArgs e)
        {
            using (SmartRCLayoutForm form = new SmartRCLayoutForm())
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog's layout is appended to the configured list and then saved and
                    // announced; only OK adds it.
                    AbstractItemDeviceConfiguration.Instance().SmartRCLayouts.Add(form.SmartRCLayoutItem);
                    SaveAndNotify();
                }
            }
        }

        private void _BtnBackup_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = "AbstractItemBackup.xml", Filter = "XML File|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Writes the current backup XML to the chosen file; XmlDocument.Save replaces
                    // a file that already exists.
                    AbstractItemDeviceConfiguration.Instance().getConfigurationBackup().Save(dialog.FileName);
                }
            }
        }

        private void _BtnRestore_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "XML File|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    XmlDocument backup = new XmlDocument();
                    backup.Load(dialog.FileName);
                    // RestoreBackup receives the whole parsed document and reports failure only as
                    // false.
                    if (!RestoreBackup(backup))
                    {
                        MessageBox.Show(this, "The backup could not be restored.", "Abstract Item Device", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // The list is rebuilt and F5 is sent whether or not the restore succeeded.
                    FillDeviceList();
                    doSendF5Key();
                }
            }
        }

        #endregion
    }
}
