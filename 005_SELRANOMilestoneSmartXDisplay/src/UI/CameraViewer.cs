/*
 * Manages one camera tile on a VideoOS ImageViewerControl: it connects the tile to live video,
 * shows a preset drop-down for dome cameras, turns mouse input into pan, tilt and zoom messages,
 * and stamps recorded frames with their timestamp. setViewerInstanceItem must run before
 * setDomeCameraItems, setupVJoy or any connect call, because those use _imageViewerControl
 * directly. DoConnect starts a worker thread that marshals back to the viewer's UI thread, and the
 * ConnectResponseEvent handler then applies quality and starts live video. In joystick mode a
 * global MouseHook's left-button down and up toggle VJoyActive, and each mouse move while it is
 * active turns the pointer's offset from the tile centre into a pan/tilt start message. For dome
 * cameras, mouse movement shows the preset box and a one-second timer hides it again after the
 * mouse leaves.
 */
using SELRANO.Milestone.SmartXDisplay.Logging;
using SELRANO.Milestone.SmartXDisplay.Properties;
using SELRANO.Milestone.SmartXDisplay.UI.Animation;
using SELRANO.Milestone.SmartXDisplay.UI.ViewerControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.SDK.Config;
using Message = VideoOS.Platform.Messaging.Message;
using Timer = System.Windows.Forms.Timer;

namespace SELRANO.Milestone.SmartXDisplay.UI
{
    public class CameraViewer
    {
        // Camera id of connected camera.
        string _CameraId;
        /// <summary>
        /// Target of every PTZ and zoom message. Only the CameraFQID setter assigns it;
        /// SafeDoConnect sets the viewer's CameraFQID instead.
        /// </summary>
        FQID _CameraFQID;

        // Current camera name of connected camera.
        string _CameraName;
        int _DisplayIndex;
        bool _HasAudio;

        /// <summary>
        /// Applied through SetImageQuality only when a connection is granted, so a change made
        /// after connecting takes effect on the next connect.
        /// </summary>
        public short Quality
        {
            get { return _Quality; }
            set { _Quality = value; }
        }

        short _Quality = 100;

        Color headerColor = Color.Black;

        public Color HeaderColor
        {
            get { return headerColor; }
            set { headerColor = value; }
        }

        ViewerControls.CustomLabel label;

        public ViewerControls.CustomLabel Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        /// Set by DoConnect and read both in SafeDoConnect and again in the connect response
        /// handler.
        /// </summary>
        private bool isMulticastEnabled;

        public bool IsMulticastEnabled
        {
            get { return isMulticastEnabled; }
            set { isMulticastEnabled = value; }
        }

        /// <summary>
        /// When false, SafeDoConnect tries to switch the viewer to a non-default stream before
        /// connecting.
        /// </summary>
        private bool _DefaultStream = true;

        public bool DefaultStream
        {
            get { return _DefaultStream; }
            set { _DefaultStream = value; }
        }

        private List<Preset> presetList;

        public List<VideoOS.Platform.SDK.Config.Preset> PresetList
        {
            get { return presetList; }
            set { presetList = value; }
        }

        /// <summary>
        /// Stays null unless setDomeCameraItems ran. The mouse and timer handlers treat null as "no
        /// preset panel".
        /// </summary>
        private System.Windows.Forms.ComboBox presetComboBox;
        private ImageViewerControl _imageViewerControl;

        /// <summary>
        /// Stores settings only. No viewer is attached and _CameraFQID is left unset, so PTZ
        /// messages need CameraFQID to be assigned separately.
        /// </summary>
        public CameraViewer(int displayIndex, string camId, string camName, string labelText, bool hasAudio, short quality, Color headerColor)
        {
            _Quality = quality;
            label = new CustomLabel(labelText);
            _CameraId = camId;
            _CameraName = camName;
            _DisplayIndex = displayIndex;
            _HasAudio = hasAudio;
            this.headerColor = headerColor;
        }

        #region public properties

        public string CameraId
        {
            get { return _CameraId; }
            set { _CameraId = value; }
        }

        public string CameraName
        {
            get { return _CameraName; }
            set { _CameraName = value; }
        }

        public int DisplayIndex
        {
            get { return _DisplayIndex; }
            set { _DisplayIndex = value; }
        }

        public bool HasAudio
        {
            get { return _HasAudio; }
            set { _HasAudio = value; }
        }

        public FQID CameraFQID
        {
            get { return _CameraFQID; }
            set { _CameraFQID = value; }
        }

        #endregion public properties

        /// <summary>
        /// Clean up
        /// </summary>
        public void dispose()
        {
            // Joystick handlers are attached only by setupVJoy, so they are detached only when
            // that mode is on.
            if (isVJoy)
            {
                MouseHook.stop();
                MouseHook.MouseLeftDown -= MouseHook_MouseDownAction;
                MouseHook.MouseLeftUp -= MouseHook_MouseLeftUp;

                _imageViewerControl.MouseScrollWheelEvent -= _imageViewerControl_MouseScrollWheelEvent;
                _imageViewerControl.LiveStreamInformationEvent -= _imageViewerControl_LiveStreamInformationEvent;
            }
            // The preset box exists only for dome cameras.
            if (presetComboBox != null)
            {
                presetComboBox.Dispose();

                presetComboBox.MouseEnter -= _imageViewerControl_onMouseEnterAndHover;
                presetComboBox.MouseHover -= _imageViewerControl_onMouseEnterAndHover;
            }

            if (_imageViewerControl != null)
            {
                _imageViewerControl.MouseMoveEvent -= _imageViewerControl_MouseMoveEvent;
                _imageViewerControl.MouseHoverEvent -= _imageViewerControl_onMouseLeave;
                _imageViewerControl.MouseLeaveEvent -= _imageViewerControl_onMouseLeave;
                // Errors from stopPlayback are swallowed so that Close and Dispose still run.
                try
                {
                    stopPlayback(_imageViewerControl);
                }
                catch (Exception)
                {
                }

                _imageViewerControl.Close();

                _imageViewerControl.Dispose();
            }
        }

        /// <summary>
        /// Must be the first call on a new instance. The two handlers attached here drive the
        /// preset panel and the joystick moves.
        /// </summary>
        internal void setViewerInstanceItem(ImageViewerControl imageViewer)
        {
            _imageViewerControl = imageViewer;
            _imageViewerControl.MouseMoveEvent += _imageViewerControl_MouseMoveEvent;
            _imageViewerControl.MouseLeaveEvent += _imageViewerControl_onMouseLeave;
        }

        /// <summary>
        /// Extra configuration needed if this item is a DomeCamera
        /// </summary>
        /// <param name="presetCollection">Items with presets</param>
        internal void setDomeCameraItems(List<Item> presetCollection)
        {
            // The hide timer is wired only here, so it only ever ticks for dome cameras.
            _hideToolPanelTimer.Tick += _hideToolPanelTimer_Tick;
            _hideToolPanelTimer.Interval = 1000;

            presetComboBox = new System.Windows.Forms.ComboBox();
            // A 150 px box placed 152 px from the viewer's right edge leaves a 2 px margin. The
            // top-right anchor keeps it in the corner when the viewer resizes.
            presetComboBox.Location = new Point(_imageViewerControl.Size.Width - 152, 2);
            presetComboBox.Size = new Size(150, 20);
            presetComboBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

            foreach (Item item in presetCollection)
            {
                presetComboBox.Items.Add(item);
            }

            // Set before the change handler is attached, so the initial selection triggers no
            // preset. presetCollection must hold at least one item, or this assignment throws an
            // out-of-range error.
            presetComboBox.SelectedIndex = 0;
            presetComboBox.SelectedIndexChanged += new System.EventHandler(box_SelectedIndexChanged);
            // Added to the viewer's parent rather than to the viewer itself, so it floats above
            // the video. The viewer must already have a parent.
            _imageViewerControl.Parent.Controls.Add(presetComboBox);
            presetComboBox.BringToFront();
            // Starts hidden. ShowToolPanel reveals it on mouse activity.
            presetComboBox.Visible = false;

            presetComboBox.MouseEnter += _imageViewerControl_onMouseEnterAndHover;
            presetComboBox.MouseHover += _imageViewerControl_onMouseEnterAndHover;
        }

        /// <summary>
        /// Sends a TriggerCommand to the selected preset item's FQID. Any failure, including a
        /// selection that is not an Item, is swallowed.
        /// </summary>
        private void box_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                Item item = ((System.Windows.Forms.ComboBox)sender).SelectedItem as Item;
                Message message = new Message(MessageId.Control.TriggerCommand);
                EnvironmentManager.Instance.SendMessage(message, item.FQID);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns off the SDK's own digital zoom and mouse PTZ so that only this class's wheel and
        /// drag handling moves the camera. Marks the viewer as selected.
        /// </summary>
        internal void setupVJoy()
        {
            isVJoy = true;
            _imageViewerControl.EnableDigitalZoom = false;
            _imageViewerControl.EnableMouseControlledPtz = false;
            _imageViewerControl.EnableMousePtzEmbeddedHandler = false;
            _imageViewerControl.EnableScrollWheel = true;

            MouseHook.MouseLeftDown += MouseHook_MouseDownAction;
            MouseHook.MouseLeftUp += MouseHook_MouseLeftUp;

            _imageViewerControl.MouseScrollWheelEvent += _imageViewerControl_MouseScrollWheelEvent;
            _imageViewerControl.MouseWheel += _imageViewerControl_MouseScrollWheelEvent;

            _imageViewerControl.LiveStreamInformationEvent += _imageViewerControl_LiveStreamInformationEvent;
            _imageViewerControl.Selected = true;
        }

        /// <summary>
        /// Wheel direction picks the command: a positive Delta sends ZoomIn, a negative one sends
        /// ZoomOut, and zero sends nothing.
        /// </summary>
        private void _imageViewerControl_MouseScrollWheelEvent(object sender, MouseEventArgs e)
        {
            if (isVJoy)
            {
                if (e.Delta > 0)
                {
                    //ZoomIn
                    Message zoomMessage = new Message("Control.PTZMoveCommand", "ZoomIn");
                    EnvironmentManager.Instance.SendMessage(zoomMessage, _CameraFQID);
                }
                else if (e.Delta < 0)
                {
                    //ZoomOut;
                    Message zoomMessage = new Message("Control.PTZMoveCommand", "ZoomOut");
                    EnvironmentManager.Instance.SendMessage(zoomMessage, _CameraFQID);
                }
            }
        }

        private bool isVJoy;
        private bool vJoyActive;
        /// <summary>
        /// A single instance is reused. doPTCommand overwrites all four of its fields before every
        /// start message.
        /// </summary>
        private PTZMoveStartCommandData2 moveData = new PTZMoveStartCommandData2();

        /// <summary>
        /// Write-only. Setting true only raises the flag, and movement begins on the next mouse
        /// move. Setting false stops the hook and sends a PTZ stop message.
        /// </summary>
        public bool VJoyActive
        {
            set
            {
                vJoyActive = value;
                if (!vJoyActive)
                {
                    MouseHook.stop();
                    endPTMovement();
                }
            }
        }

        private void startPTMovement()
        {
            Message ptMessage = new Message("Control.PTZMoveStartCommand", moveData);
            EnvironmentManager.Instance.SendMessage(ptMessage, _CameraFQID);
        }

        private void endPTMovement()
        {
            Message ptMessage = new Message("Control.PTZMoveStopCommand");
            EnvironmentManager.Instance.SendMessage(ptMessage, _CameraFQID);
        }

        /// <summary>
        /// Ends the drag: sends the stop message through VJoyActive and removes the centre marker
        /// added on button down.
        /// </summary>
        private void MouseHook_MouseLeftUp(object sender, EventArgs e)
        {
            VJoyActive = false;
            _imageViewerControl.ClearOverlay(122);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void MouseHook_MouseDownAction(object sender, EventArgs e)
        {
            VJoyActive = true;
            // Overlay id 122 is shared with the ClearOverlay call in MouseHook_MouseLeftUp.
            _imageViewerControl.SetOverlay(Resources.VJ_Center, 122, true, false, false, 0, DockStyle.Fill, DockStyle.Fill, 0.49, 0.475);
        }

        /// <summary>
        /// Normalises the pointer to 0..1 across the tile. The band 0.49–0.51 on each axis is a
        /// dead zone where that axis stays at 0. Speed grows linearly from the centre: x = 0.2
        /// gives pan -1 and speed (1 - 0.2 - 0.5) * 2 = 0.6, and x = 0.8 gives pan 1 and speed 0.6.
        /// Tilt works the same way, with the upper half giving -1. Every call sends a fresh start
        /// message.
        /// </summary>
        private void doPTCommand(Point location)
        {
            if (isVJoy)
            {
                float positionX = (float)location.X / (float)_imageViewerControl.Width;
                float positionY = (float)location.Y / (float)_imageViewerControl.Height;
                setCursor(positionX, positionY);

                double pan = 0;
                double panSpeed = 0;

                if (positionX < 0.49)
                {
                    pan = -1;
                    panSpeed = (1f - positionX - 0.5) * 2;
                }
                else if (positionX > 0.51)
                {
                    pan = 1;
                    panSpeed = (positionX - 0.5) * 2;
                }
                moveData.Pan = pan;
                moveData.PanSpeed = panSpeed;

                double tilt = 0;
                double tiltSpeed = 0;
                if (positionY < 0.49)
                {
                    tilt = -1;
                    tiltSpeed = (1f - positionY - 0.5) * 2;
                }
                else if (positionY > 0.51)
                {
                    tilt = 1;
                    tiltSpeed = (positionY - 0.5) * 2;
                }
                moveData.Tilt = tilt;
                moveData.TiltSpeed = tiltSpeed;

                startPTMovement();
            }
        }

        /// <summary>
        /// Uses the same 0.49/0.51 dead zone as doPTCommand. Screen y grows downward, so y &lt;
        /// 0.49 counts as north. When both axes are in the dead zone, no branch matches and the
        /// cursor is left unchanged.
        /// </summary>
        private void setCursor(float positionX, float positionY)
        {
            bool north = false;
            bool south = false;
            bool east = false;
            bool west = false;

            if (positionX > 0.51f)
            {
                east = true;
                west = false;
            }
            else if (positionX < 0.49f)
            {
                east = false;
                west = true;
            }
            if (positionY > 0.51f)
            {
                north = false;
                south = true;
            }
            else if (positionY < 0.49f)
            {
                north = true;
                south = false;
            }

            if (north & west)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanNW;
            }
            else if (north & east)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanNE;
            }
            else if (east && !north && !south)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanEast;
            }
            else if (west && !north && !south)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanWest;
            }
            else if (south & west)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanSW;
            }
            else if (south & east)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanSE;
            }
            else if (north && !east && !west)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanNorth;
            }
            else if (south && !east && !west)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.PanSouth;
            }
        }

        private void _imageViewerControl_LiveStreamInformationEvent(object sender, LiveStreamInformationEventArgs liveInformation)
        {
        }

        /// <summary>
        /// Leaving the tile schedules the preset box to hide and stops any joystick movement in
        /// progress.
        /// </summary>
        private void _imageViewerControl_onMouseLeave(object sender, EventArgs e)
        {
            RestartHideToolPanelTimer();
            if (isVJoy)
            {
                VJoyActive = false;
            }
        }

        /// <summary>
        /// A WinForms timer, so its Tick runs on the UI thread and may touch the combo box
        /// directly.
        /// </summary>
        protected Timer _hideToolPanelTimer = new Timer();

        private void _imageViewerControl_MouseMoveEvent(object sender, MouseEventArgs e)
        {
            // Comparing screen cursor positions skips repeated move events at the same point, so
            // the show animation is not re-triggered.
            if (presetComboBox != null && lastMousePosition != Cursor.Position)
            {
                lastMousePosition = Cursor.Position;
                ShowToolPanel();
            }

            // While a drag is active, each move recomputes pan and tilt. Otherwise the hook is
            // restarted in joystick mode so the next left press is caught.
            if (vJoyActive)
            {
                doPTCommand(e.Location);
            }
            else
            {
                if (isVJoy)
                    MouseHook.Start();
            }
        }

        /// <summary>
        /// Keeps the panel open while the mouse is over the combo box itself and re-arms the hook.
        /// </summary>
        private void _imageViewerControl_onMouseEnterAndHover(object sender, EventArgs e)
        {
            if (presetComboBox != null && lastMousePosition != Cursor.Position)
            {
                lastMousePosition = Cursor.Position;
                ShowToolPanel();
            }

            if (isVJoy)
                MouseHook.Start();
        }

        /// <summary>
        /// Cancels any pending hide. The same AnimateToolPanel call is used for both showing and
        /// hiding, and the Visible check picks the direction here.
        /// </summary>
        private void ShowToolPanel()
        {
            if (_hideToolPanelTimer.Enabled)
                _hideToolPanelTimer.Stop();

            if (!presetComboBox.Visible)
            {
                AnimateControl.AnimateToolPanel(presetComboBox);
            }
        }
        /// <summary>
        /// Each mouse leave restarts the one-second countdown; a mouse move before it fires cancels
        /// it in ShowToolPanel.
        /// </summary>
        private void RestartHideToolPanelTimer()
        {
            if (presetComboBox != null)
            {
                _hideToolPanelTimer.Interval = 1000;
                _hideToolPanelTimer.Start();
            }
        }

        private void _hideToolPanelTimer_Tick(object sender, EventArgs e)
        {
            hidePresetToolPanel();
        }

        /// <summary>
        /// Stopping the timer first makes each countdown fire only once. The panel is animated out
        /// only if it is visible.
        /// </summary>
        public void hidePresetToolPanel()
        {
            if (presetComboBox != null)
            {
                _hideToolPanelTimer.Stop();
                if (presetComboBox.Visible)
                {
                    AnimateControl.AnimateToolPanel(presetComboBox);
                }
            }
        }

        #region backupAndRestore

        /// <summary>
        /// Replaces the stored viewer with the argument, then removes the timestamp handler and
        /// overlay 7892 added during playback.
        /// </summary>
        public void stopPlayback(ImageViewerControl imageViewer)
        {
            _imageViewerControl = imageViewer;

            _imageViewerControl.RecordedImageReceivedEvent -= _imageViewerControl_RecordedImageReceivedEvent1;
            _imageViewerControl.ClearOverlay(7892);
        }

        /// <summary>
        /// Subscribes and initialises only when the viewer is visible. A hidden viewer gets no
        /// timestamp overlay.
        /// </summary>
        public void startPlayback(ImageViewerControl imageViewer)
        {
            _imageViewerControl = imageViewer;

            if (_imageViewerControl.Visible)
            {
                _imageViewerControl.RecordedImageReceivedEvent += _imageViewerControl_RecordedImageReceivedEvent1;

                _imageViewerControl.Initialize();
            }
        }

        private DateTime _playbackRealTime = DateTime.Now;
        private DateTime _lastUpdate = DateTime.MinValue;
        private DateTime _playbackTime = DateTime.Now;
        private double _playbackSpeed = 1;
        private int _playbackDirection = 1;
        private Timer _playbackTimer;
        private bool _playbackRunning;
        private DateTime currentSequenceBeginTime;
        private DateTime currentSequenceTriggerTime;
        private DateTime currentSequencEndTime;

        private void UpdatePlayback(DateTime playbackTime)
        {
        }

        /// <summary>
        /// Draws e.DateTime as white text on a transparent 640x240 bitmap over a black box at alpha
        /// 100. The box is 10 px wider and 2 px taller than the measured text, starting at x = 10,
        /// with the text at x = 20. For example, text measuring 180 x 22.4 gets a 190 x 25 box.
        /// Overlay id 7892 is replaced on every frame.
        /// </summary>
        private void _imageViewerControl_RecordedImageReceivedEvent1(object sender, RecordedImageReceivedEventArgs e)
        {
            _playbackTime = e.DateTime;
            // output playback time as OSD
            Bitmap bitmap = new Bitmap(640, 240);
            using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
            {
                string text = e.DateTime.ToString();
                Font font = new Font("Verdana", 14, FontStyle.Regular);
                SizeF size = bitmapGraphics.MeasureString(text, font);
                int height = (int)Math.Ceiling(size.Height) + 2;
                int width = (int)Math.Ceiling(size.Width) + 10;
                Rectangle rectangle = new Rectangle(10, 0, width, height);
                SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
                bitmapGraphics.FillRectangle(backgroundBrush, rectangle);
                bitmapGraphics.DrawString(text, font, Brushes.White, new PointF(20, 0));
                backgroundBrush.Dispose();
                font.Dispose();
            }

            _imageViewerControl.SetOverlay(bitmap, 7892, true, true, true, 0, DockStyle.Top, DockStyle.Left, 0, 0);
            bitmap.Dispose();
        }

        #endregion backupAndRestore

        #region connection management

        internal short GetConnectionStatus()
        {
            return 0;
        }

        internal void stopMulticastOn()
        {
            Log.getLoggingInstance().printOut("stopMulticast", false);
        }

        /// <summary>
        /// Runs synchronously: the caller waits while the work is marshalled to the UI thread.
        /// </summary>
        internal void Disconnect()
        {
            safeDisconnect();
        }

        delegate void safeDisconnectDelegate();

        /// <summary>
        /// Off the UI thread, it re-enters itself through a blocking Invoke on the viewer's thread.
        /// Exceptions are swallowed, so the log line is written only when disconnecting succeeded.
        /// </summary>
        private void safeDisconnect()
        {
            try
            {
                if (_imageViewerControl.InvokeRequired)
                {
                    _imageViewerControl.Invoke(new safeDisconnectDelegate(safeDisconnect));
                }
                else
                {
                    if (_imageViewerControl != null)
                    {
                        _imageViewerControl.Disconnect();
                        _imageViewerControl.ConnectResponseEvent -= _imageViewerControl_ConnectResponseEvent;
                        isConnected = false;
                        _imageViewerControl.Close();
                    }
                    Log.getLoggingInstance().printOut("Disconnected Viewer", false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the multicast flag, then connects on a new thread so the caller returns at once.
        /// That thread immediately marshals back through Invoke.
        /// </summary>
        internal void DoConnect(bool isMulticastConnect)
        {
            IsMulticastEnabled = isMulticastConnect;
            Thread connectThread = new Thread(new ThreadStart(SafeDoConnect));
            connectThread.Start();
        }
        delegate void safeDoConnectDelegate();
        internal void SafeDoConnect()
        {
            try
            {
                if (_imageViewerControl.InvokeRequired)
                {
                    _imageViewerControl.Invoke(new safeDoConnectDelegate(SafeDoConnect));
                }
                else
                {
                    Console.WriteLine("Try to connect " + CameraName + " current connection status ");
                    Guid id = Guid.Empty;
                    Item item = null;

                    // Attached on every attempt and removed in safeDisconnect.
                    _imageViewerControl.ConnectResponseEvent += _imageViewerControl_ConnectResponseEvent;

                    // CameraId must parse as a GUID. Otherwise the exception is swallowed and no
                    // connection is made.
                    id = new Guid(CameraId.ToString());
                    // An id that is not a known camera yields null, and the method then does
                    // nothing beyond attaching the handler.
                    item = Configuration.Instance.GetItem(id, Kind.Camera);

                    if (item != null)
                    {
                        if (IsMulticastEnabled)
                        {
                            _imageViewerControl.UsingMulticast = true;
                        }

                        // Uses the first non-default stream. If none is found, the viewer keeps
                        // the stream it already has.
                        if (!DefaultStream)
                        {
                            Guid streamId = getStreamIdOfSecondStream(item);
                            if (streamId != Guid.Empty)
                                _imageViewerControl.StreamId = streamId;
                        }

                        Log.getLoggingInstance().printOut("Connect...", false);

                        _imageViewerControl.CameraFQID = item.FQID;
                        // Cleared before Initialize and Connect; the response handler sets it back
                        // to true.
                        isConnected = false;

                        _imageViewerControl.Initialize();

                        _imageViewerControl.Connect();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private Point lastMousePosition;

        /// <summary>
        /// Sets isConnected even when access is refused. Only ConnectionGranted == 1 applies
        /// quality and starts live video, and both branches start live, the multicast one
        /// re-asserting UsingMulticast first.
        /// </summary>
        private void _imageViewerControl_ConnectResponseEvent(object sender, ConnectResponseEventEventArgs e)
        {
            isConnected = true;
            if (e.ConnectionGranted == 1)
            {
                short imageQuality = Quality;
                _imageViewerControl.SetImageQuality(imageQuality);

                if (isMulticastEnabled)
                {
                    _imageViewerControl.UsingMulticast = true;
                    _imageViewerControl.StartLive();
                }
                else
                {
                    Log.getLoggingInstance().printOut("Connected... StartLive...", false);
                    _imageViewerControl.StartLive();
                }
            }
        }

        private bool isConnected;

        /// <summary>
        /// Returns the Id of the first data type whose "Default" property is not "Yes". For streams
        /// [Default=Yes, Default=No], that is the second stream's Id. A null or empty list, or any
        /// exception during the lookup, yields Guid.Empty.
        /// </summary>
        private Guid getStreamIdOfSecondStream(Item item)
        {
            try
            {
                StreamDataSource streamDataSource = new StreamDataSource(item);
                List<DataType> dataTypes = streamDataSource.GetTypes();
                if (dataTypes != null && dataTypes.Count > 0)
                {
                    foreach (DataType singleDataType in dataTypes)
                    {
                        if (!singleDataType.Properties["Default"].Equals("Yes"))
                            return singleDataType.Id;
                    }
                }
            }
            catch (Exception)
            {
            }

            return Guid.Empty;
        }

        #endregion connection management
    }
}
