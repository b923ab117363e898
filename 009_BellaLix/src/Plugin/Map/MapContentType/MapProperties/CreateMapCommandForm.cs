using System;
using System.Drawing;
using System.Windows.Forms;
using BellaLix.Plugin.Map.MapContentType.MapItems;
using BellaLix.Plugin.Map.MapHandler;

namespace BellaLix.Plugin.Map.MapContentType.MapProperties
{
    /// <summary>
    /// Creates or changes a command button of a map: its name, protocol (0 HTTP URL, 1 TCP,
    /// 2 UDP), target (URL, or IP and port with the command text) and the optional second command
    /// sent when the timer has elapsed. Apply raises _NewMapCommandHandler with the command and the
    /// map's id; Cancel closes the form without it.
    /// </summary>
    public class CreateMapCommandForm : System.Windows.Forms.Form
    {
        public event NewMapCommandHandler _NewMapCommandHandler;

        private MapItem _map;
        private MapCMD _mapCommand;
        private float _positionX;
        private float _positionY;

        private Label selectedMapLabel;
        private Label mapLabel;
        private TextBox _TxtName;
        private ComboBox _CmbProtocol;
        private TextBox _TxtUrl;
        private TextBox _TxtIP;
        private NumericUpDown _NumPort;
        private TextBox _TxtCommand;
        private NumericUpDown _NumTimerTime;
        private TextBox _TxtElapsedUrl;
        private TextBox _TxtElapsedCommand;
        private Button applySettings;
        private Button cancelButton;

        public CreateMapCommandForm(MapItem tempMap, MapCMD mapCommand, float positionX, float positionY)
        {
            _map = tempMap;
            _mapCommand = mapCommand;
            _positionX = positionX;
            _positionY = positionY;

            InitializeComponent();

            // A new command (no id yet) starts from the defaults the map configuration uses.
            bool isNew = mapCommand == null || mapCommand.MapItemObjectId == Guid.Empty;
            _TxtName.Text = isNew ? "" : mapCommand.MapCommandName;
            _CmbProtocol.SelectedIndex = isNew ? 0 : Math.Max(0, Math.Min(2, mapCommand.MapCommandProtocol));
            _TxtUrl.Text = isNew ? "http://127.0.0.1/doSomething.cgi" : mapCommand.MapCommandUrl;
            _TxtIP.Text = isNew ? "127.0.0.1" : mapCommand.MapCommandIP;
            _NumPort.Value = isNew ? 80 : Math.Max(0, Math.Min(65535, mapCommand.MapCommandPort));
            _TxtCommand.Text = isNew ? "" : mapCommand.MapCommandString;
            _NumTimerTime.Value = isNew ? 0 : Math.Max(0, mapCommand.MapCommandTimerTime);
            _TxtElapsedUrl.Text = isNew ? "" : mapCommand.MapCommandElapsedUrl;
            _TxtElapsedCommand.Text = isNew ? "" : mapCommand.MapCommandElapsedCMDString;
            updateProtocolFields();
        }

        public Label SelectedMap
        {
            set { this.mapLabel = value; }
            get { return this.mapLabel; }
        }

        /// <summary>
        /// The command as the form shows it; a new command gets a new id, an existing one keeps
        /// its id, size and icons.
        /// </summary>
        internal MapCMD createCurrentMapCommand()
        {
            bool isNew = _mapCommand == null || _mapCommand.MapItemObjectId == Guid.Empty;
            Guid id = isNew ? Guid.NewGuid() : _mapCommand.MapItemObjectId;
            Size size = isNew || _mapCommand.MapObjectItemSize.IsEmpty ? new Size(_map.MapIconSize, _map.MapIconSize) : _mapCommand.MapObjectItemSize;
            string iconActive = isNew || _mapCommand.IconImagePath_active == null ? MapObjectItem.DEFAULT_IMAGE_PATH_ACTIVE : _mapCommand.IconImagePath_active;
            string iconInactive = isNew || _mapCommand.IconImagePath_inactive == null ? MapObjectItem.DEFAULT_IMAGE_PATH_INACTIVE : _mapCommand.IconImagePath_inactive;
            return new MapCMD(id, _TxtName.Text, _CmbProtocol.SelectedIndex, _TxtIP.Text, (int)_NumPort.Value, _TxtCommand.Text,
                (int)_NumTimerTime.Value, _TxtElapsedCommand.Text, _TxtUrl.Text, _TxtElapsedUrl.Text,
                _positionX, _positionY, size, iconActive, iconInactive);
        }

        private void applySettings_Click(object sender, EventArgs e)
        {
            if (_TxtName.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please enter a name for the command.", "Command", MessageBoxButtons.OK);
                return;
            }
            if (_NewMapCommandHandler != null)
            {
                _NewMapCommandHandler(this, new NewMapCommandEvent(createCurrentMapCommand(), _map.MapIndex));
                Dispose(true);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel closes the form without raising _NewMapCommandHandler.
            this.Dispose(true);
        }

        private void _CmbProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateProtocolFields();
        }

        /// <summary>
        /// HTTP uses the URLs; TCP and UDP use IP, port and the command texts.
        /// </summary>
        private void updateProtocolFields()
        {
            bool isUrl = _CmbProtocol.SelectedIndex == 0;
            _TxtUrl.Enabled = isUrl;
            _TxtElapsedUrl.Enabled = isUrl;
            _TxtIP.Enabled = !isUrl;
            _NumPort.Enabled = !isUrl;
            _TxtCommand.Enabled = !isUrl;
            _TxtElapsedCommand.Enabled = !isUrl;
        }

        private void InitializeComponent()
        {
            this.selectedMapLabel = new Label();
            this.mapLabel = new Label();
            this._TxtName = new TextBox();
            this._CmbProtocol = new ComboBox();
            this._TxtUrl = new TextBox();
            this._TxtIP = new TextBox();
            this._NumPort = new NumericUpDown();
            this._TxtCommand = new TextBox();
            this._NumTimerTime = new NumericUpDown();
            this._TxtElapsedUrl = new TextBox();
            this._TxtElapsedCommand = new TextBox();
            this.applySettings = new Button();
            this.cancelButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this._NumPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumTimerTime)).BeginInit();
            this.SuspendLayout();

            int y = 12;
            this.selectedMapLabel.Text = "Map:";
            this.selectedMapLabel.Location = new Point(12, y);
            this.selectedMapLabel.AutoSize = true;
            this.mapLabel.Location = new Point(150, y);
            this.mapLabel.AutoSize = true;
            this.Controls.Add(this.selectedMapLabel);
            this.Controls.Add(this.mapLabel);

            y += 28;
            addRow("Name:", this._TxtName, ref y);
            this._CmbProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
            this._CmbProtocol.Items.AddRange(new object[] { "HTTP (URL)", "TCP", "UDP" });
            this._CmbProtocol.SelectedIndexChanged += new EventHandler(this._CmbProtocol_SelectedIndexChanged);
            addRow("Protocol:", this._CmbProtocol, ref y);
            addRow("URL:", this._TxtUrl, ref y);
            addRow("IP address:", this._TxtIP, ref y);
            this._NumPort.Maximum = 65535;
            addRow("Port:", this._NumPort, ref y);
            addRow("Command:", this._TxtCommand, ref y);
            this._NumTimerTime.Maximum = 86400;
            addRow("Timer (seconds):", this._NumTimerTime, ref y);
            addRow("URL after timer:", this._TxtElapsedUrl, ref y);
            addRow("Command after timer:", this._TxtElapsedCommand, ref y);

            y += 8;
            this.applySettings.Text = "Apply";
            this.applySettings.Location = new Point(230, y);
            this.applySettings.Size = new Size(80, 26);
            this.applySettings.Click += new EventHandler(this.applySettings_Click);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Location = new Point(320, y);
            this.cancelButton.Size = new Size(80, 26);
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            this.Controls.Add(this.applySettings);
            this.Controls.Add(this.cancelButton);

            this.ClientSize = new Size(420, y + 40);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Map Command";
            this.AcceptButton = this.applySettings;
            this.CancelButton = this.cancelButton;
            ((System.ComponentModel.ISupportInitialize)(this._NumPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumTimerTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void addRow(string caption, Control control, ref int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(12, y + 3);
            label.AutoSize = true;
            control.Location = new Point(150, y);
            control.Width = 250;
            this.Controls.Add(label);
            this.Controls.Add(control);
            y += 28;
        }
    }
}
