/*
 * A Windows Forms admin panel that shows the selected abstract item's device name, channel and
 * online state, lets the user switch the item on or off, and offers cleanup of orphaned items plus
 * recreation of all items. The constructor connects an event-server client, subscribes to its
 * change events and registers the items to observe. Both event handlers and SetSelectedItem pass
 * status XML to setCurrentStatusDetails, which moves to the UI thread, parses it into
 * Details/Detail and sets the labels, buttons and icon. SetSelectedItem must run first, since the
 * handlers read the selection it stores. Close undoes the subscriptions and removes the observed
 * items.
 */
using QuadeVik.AbstractItem.Admin.EventServerService;
using QuadeVik.AbstractItem.Configuration;
using QuadeVik.AbstractItem.Device;
using QuadeVik.AbstractItem.Device.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace QuadeVik.AbstractItem.Admin {
	public class ItemsOverview : DetailedUserControl {

		/// <summary>
		/// Created in the constructor and used for observing items, querying status XML and sending
		/// plugin actions.
		/// </summary>
		private EventServerMapServiceClient client = null;

		/// <summary>
		/// Abstract item nodes are treated as output registers by selection and deletion only when
		/// this equals SmartAbstractItemKind.
		/// </summary>
		private Guid _itemKind = Guid.Empty;

		private string _Title = "Information";

		private AbstractDeviceManager _DeviceManager = null;

		/// <summary>
		/// Set by SetSelectedItem and read by both event handlers to decide whether an event
		/// concerns the item currently shown.
		/// </summary>
		private VideoOS.Platform.Item currentSelectedItem = null;
		/// <summary>
		/// Null whenever the selection is not an abstract item with a known register, and
		/// setCurrentStatusDetails then changes nothing.
		/// </summary>
		private AbstractItemRegister currentSelectedOutput = null;
		/// <summary>
		/// Taken only by the status-changed handler, so overlapping status events are handled one
		/// at a time.
		/// </summary>
		private object lockObject = new object();

		private IContainer components = null;
		private Label _TextLabel;
		private Label _LblInfo;
		private Button _BtnDeleteSelected;
		private Button _BtnRecreateItems;
		private Button _BtnActivateItem;
		private Button _BtnDeactivate;
		private PictureBox _IconBox;
		private GroupBox groupBox1;
		private Label label1;
		private Label _LblChannel;
		private Label _LblDeviceName;
		private GroupBox groupBox2;
		private Label _LblDeviceStatus;
		private Label _LblItemName;

		#region Control Events
		protected override void OnVisibleChanged( EventArgs e ) {
			base.OnVisibleChanged( e );
		}

		protected override void OnEnter( EventArgs e ) {
			base.OnEnter( e );
		}

		#endregion


		public ItemsOverview( string title, Guid itemKind, AbstractDeviceManager deviceManager ) {
			_itemKind = itemKind;
			_Title = title;
			_DeviceManager = deviceManager;

			InitializeComponent();
			// Replaces the text the designer loaded from resources.
			_LblInfo.Text = "The List on the left is an overview of all configured abstract items.\n" +
							"All related items are directly generated while configuring the Abstract Item Device.\n" +
							"In the rare case, that an Item is still in the tree without any relation to an Abstract Item Device, a delete option will appear.\n\n" +
							"If you face issues in the Role Management of AbstractItems after a Plugin update, it might be necessary to recreate all items.\n" +
							"We recommend to create a AbstractItem Backup. Delete all AbstractItem Devices and Reload the Configuration from the Backup File.\n" +
							"By doing so, all Security Settings under the Roles are deleted and recreated with the newest Security Actions.\n" +
							"The Guid's of the Abstract items are kept in the System to ensure the configuration of Map and Rule items are not lost.\n\n" +
							"If this view is not shown correctly and the TreeView Control on the left is overlapping this View or shown wrong, it might be necessary to reset the Client Layout.\n" +
							"Go to 'Menu' -> 'View' -> 'Reset Application Layout'";
			_TextLabel.Text = title;

			// The client is bound to the current site's server, and the handlers are attached
			// before any items are registered.
			client = new EventServerMapServiceClient(EnvironmentManager.Instance.CurrentSite.ServerId);
			client.AbstractItemChanged += Client_AbstractItemChanged;
			client.AbstractItemStatusChanged += Client_AbstractItemStatusChanged;

			List<VideoOS.Platform.Item> _observeItems = new List<VideoOS.Platform.Item>();


			// All manager items are observed, plus the first item again and the children of every
			// item, so status events for all outputs reach this view.
			_observeItems.AddRange(deviceManager.GetItems().ToArray());
			VideoOS.Platform.Item firstItem = deviceManager.GetItems().FirstOrDefault();
			// With no manager items, initializeObservableItems is never called and no status
			// events are registered for this view.
			if (firstItem != null) {
				_observeItems.Add(firstItem);
				foreach (VideoOS.Platform.Item item in deviceManager.GetItems().SelectMany(d => d.GetChildren())) {
					_observeItems.Add(item);
				}
				client.initializeObservableItems(_observeItems);

			}



		}

		/// <summary>
		/// Removes observables by kind, device and item, rather than by the exact list registered
		/// in the constructor.
		/// </summary>
		public void Close() {
			client.AbstractItemChanged -= Client_AbstractItemChanged;
			client.AbstractItemStatusChanged -= Client_AbstractItemStatusChanged;
			client.removeObservablesOfType(AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
			client.removeObservablesOfType(AbstractItemDeviceDefinition.SmartAbstractItemKind);
		}

		private void Client_AbstractItemStatusChanged( object sender, EventArgs e ) {
			lock (lockObject) {
				// The sender carries a map from item to a status code; only the entry whose object
				// id matches the selection is used.
				Dictionary<VideoOS.Platform.Item, int> actualDictionary = sender as Dictionary<VideoOS.Platform.Item, int>;
				foreach (var keyValue in actualDictionary) {
					if (currentSelectedItem != null &&
						currentSelectedItem.FQID.ObjectId.Equals(keyValue.Key.FQID.ObjectId)) {
						// Code 1 fetches fresh details; any other code passes null, which leaves
						// both states empty and shows OFFLINE with both buttons disabled.
						if (keyValue.Value == 1) {
							string details = client.getStatusDetailsOf(currentSelectedItem);
							setCurrentStatusDetails(details);
						} else {
							setCurrentStatusDetails(null);
						}
						break;
					}
				}
			}

		}

		private void Client_AbstractItemChanged( object sender, EventArgs e ) {
			// The sender's text and the object id are compared in lower case, so a GUID string in
			// upper case still matches.
			if (currentSelectedItem != null && sender.ToString().ToLower().Equals(currentSelectedItem.FQID.ObjectId.ToString().ToLower())) {
				string details = client.getStatusDetailsOf(currentSelectedItem);
				setCurrentStatusDetails(details);
			}
		}

		private void setCurrentStatusDetails( string statusDetails ) {
			// Invoke re-runs this method synchronously on the UI thread, because the client's
			// events may arrive on another thread.
			if (InvokeRequired) {
				Invoke(new Action<string>(setCurrentStatusDetails), new object[] { statusDetails });
				return;
			}
			if (currentSelectedOutput == null) {
				return;
			}
			string hwStatus = "";
			string itemStatus = "";
			if (statusDetails != null) {
				// A parse failure is swallowed and leaves both states empty, which is shown as
				// OFFLINE.
				try {
					XmlSerializer serializer = new XmlSerializer(typeof(Details));

					Details details;
					using (StringReader textReader = new StringReader(statusDetails)) {
						details = (Details)serializer.Deserialize(textReader);
					}

					// The first detail with the exact name wins; a missing detail or a null value
					// gives an empty string.
					itemStatus = details.Items.FirstOrDefault(d => d.DetailName == "Abstract Item State")?.Value ?? "";
					hwStatus = details.Items.FirstOrDefault(d => d.DetailName == "Abstract Item Device HW state")?.Value ?? "";
					// Now details contains the deserialized object
				} catch (Exception) {
				}
			}
			// Only hardware state "ok" counts as online; any other value, empty included, disables
			// both switch buttons. Nothing is updated when no output register is selected.
			if (hwStatus.ToLower().Equals("ok")) {
				_LblDeviceStatus.Text = "ONLINE";
				_LblDeviceStatus.ForeColor = Color.DarkGreen;
				// The item state is compared case-insensitively; any value other than "activated",
				// empty included, offers Activate and shows the normal icon.
				if (itemStatus.ToLower().Equals("activated")) {
					_BtnActivateItem.Enabled = false;
					_BtnDeactivate.Enabled = true;
					_IconBox.BackgroundImage = currentSelectedOutput.IconSet.ImageActivated;
				} else {
					_BtnActivateItem.Enabled = true;
					_BtnDeactivate.Enabled = false;
					_IconBox.BackgroundImage = currentSelectedOutput.IconSet.ImageNormal;
				}
			} else {
				_LblDeviceStatus.Text = "OFFLINE";
				_LblDeviceStatus.ForeColor = Color.DarkSalmon;
				_BtnActivateItem.Enabled = false;
				_BtnDeactivate.Enabled = false;
				_IconBox.BackgroundImage = currentSelectedOutput.IconSet.ImageNormal;
			}


		}


		#region UI Functions

		internal void ClearContent() {

		}

		/// <summary>
		/// An abstract item with a register fills in its details; an orphaned item or device shows
		/// only the delete button; every other case falls through to the neutral layout.
		/// </summary>
		internal void SetSelectedItem( VideoOS.Platform.Item item ) {
			currentSelectedItem = item;
			// Cleared first, so a register from the previous selection never stays behind.
			currentSelectedOutput = null;
			if (currentSelectedItem != null) {
				if (_itemKind == AbstractItemDeviceDefinition.SmartAbstractItemKind && item.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractItemKind) {
					currentSelectedOutput = AbstractItemDeviceConfiguration.Instance().getOutputRegisterOfItem(item);
					if (currentSelectedOutput == null) {
						// A Item is selected, that is no longer existing as IODevice / OutputRegistry
						_BtnDeleteSelected.Visible = true;
					} else {
						_LblDeviceName.Text = currentSelectedOutput.ModuleName == null ? "" : currentSelectedOutput.ModuleName;
						_LblItemName.Text = currentSelectedOutput.OutputName == null ? "" : currentSelectedOutput.OutputName;
						// An OutputAddress of 3, for example, is shown as "CH: 3".
						_LblChannel.Text = string.Format("CH: {0}", currentSelectedOutput.OutputAddress);
						_BtnActivateItem.Visible = true;
						_BtnDeactivate.Visible = true;
						_IconBox.Visible = true;
						_LblDeviceStatus.Visible = true;
						label1.Visible = true;
						// Status is queried right away, so the display need not wait for the next
						// event.
						string details = client.getStatusDetailsOf(currentSelectedItem);
						setCurrentStatusDetails(details);

					}
					return;
				} else if (item.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractDeviceKind) {
					if (AbstractItemDeviceConfiguration.Instance().getIODeviceOfItem(item) == null) {
						// A Device Item selected without the IODevice present
						_BtnDeleteSelected.Visible = true;
						return;
					}
				}
			}
			// Reached for a null selection, for a device whose IODevice still exists, for other
			// kinds, and for abstract items when _itemKind is a different kind.
			_LblDeviceName.Text = "Device node selected";
			_LblItemName.Text = "Select Abstract Item";
			_LblChannel.Text = "";
			_LblDeviceStatus.Visible = false;
			label1.Visible = false;
			_BtnDeleteSelected.Visible = false;
			_BtnActivateItem.Visible = false;
			_BtnDeactivate.Visible = false;
			_IconBox.Visible = false;
			_IconBox.BackgroundImage = null;
		}

		/// <summary>
		/// Only sends the action; the buttons and icon change later, when the status events come
		/// back.
		/// </summary>
		private void _BtnActivateItem_Click( object sender, EventArgs e ) {
			VideoOS.Platform.Item item = currentSelectedItem;
			if (item != null && client != null) {
				client.doActivatePlugInAction(AbstractItemDeviceDefinition.SmartAbstractItemKind, item.FQID.ObjectId.ToString(), "ACTIVATEITEM");
			}
		}
		private void _BtnDeactivate_Click( object sender, EventArgs e ) {
			VideoOS.Platform.Item item = currentSelectedItem;
			if (item != null && client != null) {
				client.doActivatePlugInAction(AbstractItemDeviceDefinition.SmartAbstractItemKind, item.FQID.ObjectId.ToString(), "DEACTIVATEITEM");
			}
		}

		/// <summary>
		/// The orphan check is repeated at click time, so an item that regained its register is
		/// left alone. Any exception, including one from a null selection, is swallowed, and the
		/// button then stays visible.
		/// </summary>
		private void _BtnDeleteSelected_Click( object sender, EventArgs e ) {
			try {
				VideoOS.Platform.Item item = currentSelectedItem;
				if (_itemKind == AbstractItemDeviceDefinition.SmartAbstractItemKind && item.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractItemKind) {
					if (AbstractItemDeviceConfiguration.Instance().getOutputRegisterOfItem(item) == null) {
						// Output Device is null, so the Item is not attached to a device!
						_DeviceManager.OutputManager.DeleteItem(item);
					}
				} else if (item.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractDeviceKind) {
					if (AbstractItemDeviceConfiguration.Instance().getIODeviceOfItem(item) == null) {
						// Output Device is null, so the Item is not attached to a device!
						// delete all childreen
						foreach (VideoOS.Platform.Item child in item.GetChildren()) {
							try {
								if (child.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractItemKind)
									_DeviceManager.OutputManager.DeleteItem(child);
							} catch (Exception) {
								// just drop issues
							}
						}
						_DeviceManager.DeleteItem(item);
					}
				}
				_BtnDeleteSelected.Visible = false;
			} catch (Exception) {
				// ignore
			}
		}

		private void _BtnHelp_Click( object sender, EventArgs e ) {

		}

		/// <summary>
		/// For each configured device the items are deleted and then created again with the same
		/// ids, and a refresh key is then sent.
		/// </summary>
		private void _BtnRecreateItems_Click( object sender, EventArgs e ) {
			DialogResult result = MessageBox.Show(this, "Do you want to recreate the Items?\n\nWe try to keep the current used GUID's and will apply new Security Actions if applicable and refresh the Configuration.\n\nOnly use this if necessary and there are issues in the Role Settings for Abstract Items!", "Recreate Items?", MessageBoxButtons.YesNo);
			if (result == DialogResult.Yes) {
				foreach (IIODevice iodevice in AbstractItemDeviceConfiguration.Instance().Devices) {
					deleteDeviceItemConfig(iodevice);
					createIODeviceItem(iodevice);
				}
				ConfigruationItemNodeUserControl.doSendF5Key();
			}
		}

		/// <summary>
		/// Outputs are removed twice over: first by the ids stored in the registers, then any child
		/// of item kind that is still attached. Returns false and deletes nothing when no device
		/// item exists for the id.
		/// </summary>
		private bool deleteDeviceItemConfig( IIODevice ioDevice ) {
			VideoOS.Platform.Item deviceItem = VideoOS.Platform.Configuration.Instance.GetItem(ioDevice.AbstractItemId, AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
			if (deviceItem != null) {
				// Allow device item deletion
				foreach (AbstractItemRegister reg in ioDevice.OutputRegisterList) {
					VideoOS.Platform.Item outputItem = VideoOS.Platform.Configuration.Instance.GetItem(reg.OutputItemId, AbstractItemDeviceDefinition.SmartAbstractItemKind);
					if (outputItem != null) {
						_DeviceManager.OutputManager.DeleteItem(outputItem);
					}
				}
				// delete all childreen
				foreach (VideoOS.Platform.Item child in deviceItem.GetChildren()) {
					try {
						if (child.FQID.Kind == AbstractItemDeviceDefinition.SmartAbstractItemKind)
							_DeviceManager.OutputManager.DeleteItem(child);
					} catch (Exception) {
						// just drop issues
					}
				}
				_DeviceManager.DeleteItem(deviceItem);
				return true;
			}
			return false;
		}

		private void createIODeviceItem( IIODevice ioDevice ) {
			ServerId serverId = VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId;
			// The parent id is Guid.Empty and the object id is the stored AbstractItemId, which
			// keeps the device id that maps and rules refer to.
			FQID fqid = new FQID(VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId,
								Guid.Empty,
								ioDevice.AbstractItemId,
								FolderType.No,
								AbstractItemDeviceDefinition.SmartAbstractDeviceKind);
			VideoOS.Platform.Item newItem = _DeviceManager.CreateItem(null, fqid, ioDevice.DeviceName);
			// Children are created only when the new item kept the requested id; otherwise the
			// method does nothing more.
			if (newItem.FQID.ObjectId.ToString().Equals(ioDevice.AbstractItemId.ToString())) {
				// Sucessfully created the Device Item.
				List<VideoOS.Platform.Item> subItems = new List<VideoOS.Platform.Item>();
				foreach (AbstractItemRegister registry in ioDevice.OutputRegisterList) {
					// Each output takes the new device's id as parent and keeps its stored
					// OutputItemId.
					FQID inputFQID = new FQID(VideoOS.Platform.EnvironmentManager.Instance.CurrentSite.ServerId,
											newItem.FQID.ObjectId,
											registry.OutputItemId,
											FolderType.No,
											AbstractItemDeviceDefinition.SmartAbstractItemKind);
					VideoOS.Platform.Item outputItem = _DeviceManager.OutputManager.CreateItem(newItem, inputFQID, registry.OutputName);
					if (outputItem != null) {
						subItems.Add(outputItem);
					}
				}
				// Only the outputs that were created become children, and the device item is then
				// saved under the plugin id.
				newItem.SetChildren(subItems);
				VideoOS.Platform.Configuration.Instance.SaveItemConfiguration(AbstractItemDeviceDefinition.SmartAbstractItemPluginID, newItem);
			}
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose( bool disposing ) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// All switch, delete, recreate and icon controls start hidden; SetSelectedItem decides
		/// which ones appear.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ItemsOverview));
			this._TextLabel = new Label();
			this._LblInfo = new Label();
			this._BtnDeleteSelected = new Button();
			this._BtnRecreateItems = new Button();
			this._BtnActivateItem = new Button();
			this._BtnDeactivate = new Button();
			this._IconBox = new PictureBox();
			this.groupBox1 = new GroupBox();
			this._LblItemName = new Label();
			this._LblDeviceStatus = new Label();
			this.label1 = new Label();
			this._LblChannel = new Label();
			this._LblDeviceName = new Label();
			this.groupBox2 = new GroupBox();
			((ISupportInitialize)(this._IconBox)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _TextLabel
			// 
			this._TextLabel.AutoSize = true;
			this._TextLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._TextLabel.Location = new Point(17, 32);
			this._TextLabel.Name = "_TextLabel";
			this._TextLabel.Size = new Size(351, 20);
			this._TextLabel.TabIndex = 28;
			this._TextLabel.Text = "Items overview and Configuration Cleanup:";
			// 
			// _LblInfo
			// 
			this._LblInfo.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this._LblInfo.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._LblInfo.Location = new Point(17, 76);
			this._LblInfo.Name = "_LblInfo";
			this._LblInfo.Size = new Size(1070, 570);
			this._LblInfo.TabIndex = 29;
			this._LblInfo.Text = resources.GetString("_LblInfo.Text");
			// 
			// _BtnDeleteSelected
			// 
			this._BtnDeleteSelected.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._BtnDeleteSelected.ForeColor = Color.Red;
			this._BtnDeleteSelected.Location = new Point(12, 448);
			this._BtnDeleteSelected.Name = "_BtnDeleteSelected";
			this._BtnDeleteSelected.Size = new Size(175, 57);
			this._BtnDeleteSelected.TabIndex = 30;
			this._BtnDeleteSelected.Text = "Delete Selected Abstract Item";
			this._BtnDeleteSelected.UseVisualStyleBackColor = true;
			this._BtnDeleteSelected.Visible = false;
			this._BtnDeleteSelected.Click += new EventHandler(this._BtnDeleteSelected_Click);
			// 
			// _BtnRecreateItems
			// 
			this._BtnRecreateItems.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._BtnRecreateItems.ForeColor = Color.Red;
			this._BtnRecreateItems.Location = new Point(12, 511);
			this._BtnRecreateItems.Name = "_BtnRecreateItems";
			this._BtnRecreateItems.Size = new Size(175, 59);
			this._BtnRecreateItems.TabIndex = 31;
			this._BtnRecreateItems.Text = "Recreate all Items keeping Id's";
			this._BtnRecreateItems.UseVisualStyleBackColor = true;
			this._BtnRecreateItems.Visible = false;
			this._BtnRecreateItems.Click += new EventHandler(this._BtnRecreateItems_Click);
			// 
			// _BtnActivateItem
			// 
			this._BtnActivateItem.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._BtnActivateItem.ForeColor = Color.Black;
			this._BtnActivateItem.Location = new Point(37, 336);
			this._BtnActivateItem.Name = "_BtnActivateItem";
			this._BtnActivateItem.Size = new Size(128, 39);
			this._BtnActivateItem.TabIndex = 32;
			this._BtnActivateItem.Text = "Activate";
			this._BtnActivateItem.UseVisualStyleBackColor = true;
			this._BtnActivateItem.Visible = false;
			this._BtnActivateItem.Click += new EventHandler(this._BtnActivateItem_Click);
			// 
			// _BtnDeactivate
			// 
			this._BtnDeactivate.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._BtnDeactivate.ForeColor = Color.Black;
			this._BtnDeactivate.Location = new Point(37, 381);
			this._BtnDeactivate.Name = "_BtnDeactivate";
			this._BtnDeactivate.Size = new Size(128, 39);
			this._BtnDeactivate.TabIndex = 33;
			this._BtnDeactivate.Text = "Deactivate";
			this._BtnDeactivate.UseVisualStyleBackColor = true;
			this._BtnDeactivate.Visible = false;
			this._BtnDeactivate.Click += new EventHandler(this._BtnDeactivate_Click);
			// 
			// _IconBox
			// 
			this._IconBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this._IconBox.BackColor = SystemColors.ControlLightLight;
			this._IconBox.BackgroundImageLayout = ImageLayout.Stretch;
			this._IconBox.BorderStyle = BorderStyle.FixedSingle;
			this._IconBox.Location = new Point(37, 162);
			this._IconBox.Name = "_IconBox";
			this._IconBox.Size = new Size(128, 128);
			this._IconBox.TabIndex = 34;
			this._IconBox.TabStop = false;
			this._IconBox.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this._LblItemName);
			this.groupBox1.Controls.Add(this._BtnRecreateItems);
			this.groupBox1.Controls.Add(this._BtnDeleteSelected);
			this.groupBox1.Controls.Add(this._LblDeviceStatus);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this._LblChannel);
			this.groupBox1.Controls.Add(this._LblDeviceName);
			this.groupBox1.Controls.Add(this._IconBox);
			this.groupBox1.Controls.Add(this._BtnActivateItem);
			this.groupBox1.Controls.Add(this._BtnDeactivate);
			this.groupBox1.Location = new Point(5, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(200, 671);
			this.groupBox1.TabIndex = 35;
			this.groupBox1.TabStop = false;
			// 
			// _LblItemName
			// 
			this._LblItemName.AutoSize = true;
			this._LblItemName.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._LblItemName.Location = new Point(26, 66);
			this._LblItemName.Name = "_LblItemName";
			this._LblItemName.Size = new Size(82, 16);
			this._LblItemName.TabIndex = 39;
			this._LblItemName.Text = "Item Name";
			// 
			// _LblDeviceStatus
			// 
			this._LblDeviceStatus.AutoSize = true;
			this._LblDeviceStatus.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._LblDeviceStatus.ForeColor = Color.Red;
			this._LblDeviceStatus.Location = new Point(101, 144);
			this._LblDeviceStatus.Name = "_LblDeviceStatus";
			this._LblDeviceStatus.Size = new Size(64, 15);
			this._LblDeviceStatus.TabIndex = 38;
			this._LblDeviceStatus.Text = "OFFLINE";
			this._LblDeviceStatus.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new Point(26, 303);
			this.label1.Name = "label1";
			this.label1.Size = new Size(125, 15);
			this.label1.TabIndex = 37;
			this.label1.Text = "Test Abstract Item:";
			// 
			// _LblChannel
			// 
			this._LblChannel.AutoSize = true;
			this._LblChannel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._LblChannel.Location = new Point(26, 97);
			this._LblChannel.Name = "_LblChannel";
			this._LblChannel.Size = new Size(30, 15);
			this._LblChannel.TabIndex = 36;
			this._LblChannel.Text = "CH:";
			// 
			// _LblDeviceName
			// 
			this._LblDeviceName.AutoSize = true;
			this._LblDeviceName.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this._LblDeviceName.Location = new Point(6, 35);
			this._LblDeviceName.Name = "_LblDeviceName";
			this._LblDeviceName.Size = new Size(102, 16);
			this._LblDeviceName.TabIndex = 35;
			this._LblDeviceName.Text = "Device Name";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this._TextLabel);
			this.groupBox2.Controls.Add(this._LblInfo);
			this.groupBox2.Location = new Point(220, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(1106, 671);
			this.groupBox2.TabIndex = 36;
			this.groupBox2.TabStop = false;
			// 
			// ItemsOverview
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Location = new Point(300, 0);
			this.Name = "ItemsOverview";
			this.Size = new Size(1345, 690);
			((ISupportInitialize)(this._IconBox)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

	}

	#region XML Element Classes

	/// <summary>
	/// Maps status XML with a language attribute on the root and repeated detail elements.
	/// </summary>
	[XmlRoot("details")]
	public class Details {
		[XmlAttribute("language")]
		public string Language { get; set; }

		[XmlElement("detail")]
		public List<Detail> Items { get; set; }
	}

	/// <summary>
	/// For example, a detail element with detailname "Abstract Item State" and a detail_string
	/// child "activated" yields DetailName "Abstract Item State" and Value "activated".
	/// </summary>
	public class Detail {
		[XmlAttribute("detailname")]
		public string DetailName { get; set; }

		[XmlElement("detail_string")]
		public string Value { get; set; }
	}

	#endregion

}
