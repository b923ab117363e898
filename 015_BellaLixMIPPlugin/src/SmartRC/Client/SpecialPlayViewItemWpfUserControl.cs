/*
 * Shows one camera taken from SpecialPlayViewItemManager, either live or as a playback loop around
 * the manager's PlayTime, under a colored status bar. Init builds the image viewer, subscribes to
 * theme messages and to the manager's change events, resolves the camera and calls setSourceMode,
 * which runs setSynchronizedSourceMode through CallOnUiThread. In playback mode a playback
 * controller and playback bar are created once and then reused. For playloop, the control
 * registers for playback time messages and sends PlayStop, Goto and Play commands, and
 * PlaybackTimeChangedHandler shows a red border while the time is within one second of PlayTime.
 * Property changes rerun the same path, and Close undoes the subscriptions and releases the
 * controller and viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BellaLix.MIPPlugin.SmartRC.Background;
using BellaLix.MIPPlugin.SmartRC.Client;
using BellaLix.MIPPlugin.SmartRC.Logging;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartRC.Client
{
    /// <summary>
    /// Interaction logic for SpecialPlayViewItemWpfUserControl.xaml
    /// </summary>
    public partial class SpecialPlayViewItemWpfUserControl : ViewItemWpfUserControl
    {
        /// <summary>
        /// Both constants are used as overlay ids on imageViewerControl, and Close clears both of
        /// them.
        /// </summary>
        private const int RESTRICTED_CAMERA_FONT_AREA = 59156;
        private const int PLAY_LOOP_END_MARKER_AREA = 59150;

        private SpecialPlayViewItemManager _viewItemManager = null;
        private Object _themeChangedReceiver = null;

        VideoOS.Platform.Client.ImageViewerWpfControl imageViewerControl = null;

        private VideoOS.Platform.Client.PlaybackWpfUserControl _playbackUserControl = null;
        private VideoOS.Platform.FQID _playbackFQID = null;
        /// <summary>
        /// Saves the GDI+ bitmap as PNG into memory and loads it into WPF. OnLoad makes EndInit
        /// read the whole stream, so the stream can be disposed when the using block ends. Freeze
        /// makes the image read-only so it can be shared.
        /// </summary>
        private BitmapImage ConvertToBitmapImage(System.Drawing.Bitmap drawingImage)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                drawingImage.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }


        /// <summary>
        /// Stays null when the manager has no camera id, or when the id is not found in
        /// configuration.
        /// </summary>
        private VideoOS.Platform.Item alarmCamera = null;
        private BitmapImage playImage = null;
        private BitmapImage loopImage = null;
        private PreviewType previewType = PreviewType.live;
        private bool isInSetupMode = false;
        /// <summary>
        /// Set to true when a camera id does not resolve. Nothing in this class resets it, so after
        /// that it stays true for the life of the control.
        /// </summary>
        private bool _RestrictedCamera = false;

        private bool playLoopEnabled = true;
        private object _playbackTimeReceiver = null;
        /// <summary>
        /// Height of the video panel captured the first time live mode lays out. It lets both modes
        /// compute their heights from the same base.
        /// </summary>
        private double? _videoPanelBaseHeight = null;

        public SpecialPlayViewItemWpfUserControl(SpecialPlayViewItemManager viewItemManager)
        {
            playImage = ConvertToBitmapImage(BellaLix.MIPPlugin.SmartRC.Properties.Resources.play);
            loopImage = ConvertToBitmapImage(BellaLix.MIPPlugin.SmartRC.Properties.Resources.repeat);

            _viewItemManager = viewItemManager;
            // Decided once at construction. Only WorkSpaceStateChangedReceiver changes it later.
            isInSetupMode = VideoOS.Platform.EnvironmentManager.Instance.Mode == VideoOS.Platform.Mode.ClientSetup;

            InitializeComponent();
            _PanelBG.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Must run before any mode switch, because setSynchronizedSourceMode uses
        /// imageViewerControl without a null check once a camera is resolved.
        /// </summary>
        public override void Init()
        {
            // enable for client changes
            IsVisibleChanged -= new DependencyPropertyChangedEventHandler(SpecialPlayItemWpfUserControl_IsVisibleChanged);
            // Removing before adding keeps a single subscription if Init runs more than once. The
            // mouse handlers below follow the same pattern.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(SpecialPlayItemWpfUserControl_IsVisibleChanged);
            // WindowInformation ties the viewer to the hosting window.
            imageViewerControl = new VideoOS.Platform.Client.ImageViewerWpfControl(WindowInformation)
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            imageViewerControl.EnableVisibleHeader = true;
            imageViewerControl.EnableMouseControlledPtz = true; // Needed for AX PTZ
            imageViewerControl.EnableDigitalZoom = true;        // Needed for AX PTZ 
            imageViewerControl.EnableMousePtzEmbeddedHandler = true;

            imageViewerControl.MouseDoubleClick -= _PanelVideo_DoubleClick;
            imageViewerControl.MouseDoubleClick += _PanelVideo_DoubleClick;
            imageViewerControl.MouseLeftButtonUp -= _PanelVideo_Click;
            imageViewerControl.MouseLeftButtonUp += _PanelVideo_Click;
            // The viewer stays hidden until setSynchronizedSourceMode shows it for a resolved
            // camera.
            imageViewerControl.Visibility = Visibility.Hidden;
            _PanelVideoControl.Children.Add(imageViewerControl);
            _PanelVideoControl.MouseLeftButtonUp += _PanelVideo_Click;
            _PanelBG.SizeChanged += new SizeChangedEventHandler(_ViewItemUserControl_SizeChanged);

            // The handle is kept so that Close can unregister it.
            _themeChangedReceiver = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(
                new VideoOS.Platform.Messaging.MessageReceiver(ThemeChangedIndicationHandler),
                new VideoOS.Platform.Messaging.MessageIdFilter(VideoOS.Platform.Messaging.MessageId.SmartClient.ThemeChangedIndication));

            Guid cameraId = _viewItemManager.CameraId;

            // An empty id leaves alarmCamera null, so setSynchronizedSourceMode only disconnects
            // the viewer and shows nothing.
            if (!cameraId.Equals(System.Guid.Empty))
            {
                alarmCamera = VideoOS.Platform.Configuration.Instance.GetItem(_viewItemManager.CameraId, VideoOS.Platform.Kind.Camera);

                if (alarmCamera == null)
                {
                    _RestrictedCamera = true;
                }
            }

            previewType = _viewItemManager.PreviewType;

            // The first mode is applied before the manager listeners are attached. A later
            // PropertiesReady or PropertyChangedEvent reapplies it through the same handler.
            setSourceMode();
            SetUpApplicationEventListeners();
        }

        /// <summary>
        /// Disconnects the viewer while the control is hidden and reconnects it when it becomes
        /// visible again. Any exception is swallowed so that visibility changes never throw.
        /// </summary>
        private void SpecialPlayItemWpfUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (!((bool)e.NewValue))
                {
                    try
                    {
                        if (imageViewerControl != null)
                            imageViewerControl.Disconnect();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    if (imageViewerControl != null)
                        imageViewerControl.Connect();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared handler for PropertyChangedEvent and PropertiesReady. It drops the playback time
        /// receiver first so that the previous loop no longer draws markers.
        /// setSynchronizedSourceMode registers it again only when the new mode is playloop.
        /// </summary>
        private void viewItemManager_PropertyChangedEvent(object sender, EventArgs e)
        {
            lock (this)
            {
                unregisterPlaybackReceiver();
                Guid cameraId = _viewItemManager.CameraId;

                if (!cameraId.Equals(System.Guid.Empty))
                {
                    alarmCamera = VideoOS.Platform.Configuration.Instance.GetItem(_viewItemManager.CameraId, VideoOS.Platform.Kind.Camera);

                    if (alarmCamera == null)
                    {
                        _RestrictedCamera = true;
                    }
                }
                else
                {
                    // Clearing the camera does not reset _RestrictedCamera, which keeps any
                    // earlier true value.
                    alarmCamera = null;
                }
                previewType = _viewItemManager.PreviewType;
                setSourceMode();
            }
        }

        /// <summary>
        /// Teardown is split into three try blocks, so a failure in one still lets the later ones
        /// unregister receivers and close the base.
        /// </summary>
        public override void Close()
        {
            try
            {
                _PanelBG.SizeChanged -= new SizeChangedEventHandler(_ViewItemUserControl_SizeChanged);
                _PanelVideoControl.MouseLeftButtonUp -= _PanelVideo_Click;
                // The controller exists only if playback mode has run. It is released after its
                // bar is closed and the time receiver is gone.
                if (_playbackUserControl != null && _playbackFQID != null)
                {
                    _playbackUserControl.Close();
                    _playbackUserControl = null;
                    unregisterPlaybackReceiver();
                    VideoOS.Platform.Client.ClientControl.Instance.ReleasePlaybackController(_playbackFQID);
                }
                if (imageViewerControl != null)
                {
                    imageViewerControl.MouseDoubleClick -= _PanelVideo_DoubleClick;
                    imageViewerControl.MouseLeftButtonUp -= _PanelVideo_Click;
                    // Both overlay ids are cleared before the viewer is disconnected, closed and
                    // disposed.
                    imageViewerControl.ClearOverlay(RESTRICTED_CAMERA_FONT_AREA);
                    imageViewerControl.ClearOverlay(PLAY_LOOP_END_MARKER_AREA);
                    imageViewerControl.Disconnect();
                    imageViewerControl.Close();
                    imageViewerControl.Dispose();
                    imageViewerControl = null;
                }
                if (playImage != null)
                {
                    playImage = null;
                }
                if (loopImage != null)
                {
                    loopImage = null;
                }
            }
            catch (Exception)
            {
            }
            try
            {
                VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_themeChangedReceiver);
                RemoveApplicationEventListeners();
            }
            catch (Exception)
            {
            }
            try
            {
                _PanelPlaybackControl.Children.Clear();
                _PanelVideoControl.Children.Clear();
                _PanelBG.Children.Clear();
                Resources.Clear();

                // The base control is closed before the manager's FinalClose is called.
                base.Close();
                _viewItemManager.FinalClose();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Exceptions thrown while scheduling on the UI thread are only logged, so the caller
        /// continues.
        /// </summary>
        private void setSourceMode()
        {
            try
            {
                VideoOS.Platform.Client.ClientControl.Instance.CallOnUiThread(() =>
                {
                    setSynchronizedSourceMode();
                });
            }
            catch (Exception ex)
            {
                Logging.Logging.getLoggingInstance().printOut("EX in setSourceMode: "+ex.Message);
            }
        }

        /// <summary>
        /// Disconnecting first makes sure the previous live or playback stream is dropped before
        /// the viewer is reconfigured. With no camera, nothing else changes and the viewer stays
        /// disconnected.
        /// </summary>
        private void setSynchronizedSourceMode()
        {
            lock (this)
            {
                if (imageViewerControl != null)
                {
                    imageViewerControl.Disconnect();
                }
                if (_PanelVideoControl.Parent == null)
                {
                    Logging.Logging.getLoggingInstance().printOut("Parent is null");
                }
                if (alarmCamera != null)
                {
                    if (previewType == PreviewType.live) // Live mode
                    {
                        updateCameraStatus();
                        _PanelBG.Visibility = Visibility.Visible;
                        _LblStatus.Visibility = Visibility.Visible;
                        _PanelVideoControl.Visibility = Visibility.Visible;
                        _PanelPlaybackControl.Visibility = Visibility.Hidden;
                        // This adds the playback panel height to the original video panel height,
                        // so repeated switches give the same result.
                        if (_videoPanelBaseHeight == null)
                        {
                            _videoPanelBaseHeight = _PanelVideoControl.Height;
                        }
                        // For example, with a base of 300 and a playback panel of 60, live mode
                        // sets 360, and playback mode later restores 300.
                        _PanelVideoControl.Height = _videoPanelBaseHeight.Value + _PanelPlaybackControl.Height;

                        // Digital zoom is enabled only when the camera's PTZ property reads "no"
                        // in any case. When the property is missing or has any other value,
                        // digital zoom is disabled, leaving mouse input to PTZ.
                        if (alarmCamera.Properties["PTZ"] != null && alarmCamera.Properties["PTZ"].ToLower().Equals("no"))
                        {
                            imageViewerControl.EnableDigitalZoom = true;
                        }
                        else
                        {
                            imageViewerControl.EnableDigitalZoom = false;
                        }
                        imageViewerControl.Visibility = Visibility.Visible;
                        // Init turned the header on, but both modes hide it here because the
                        // status label shows the camera instead.
                        imageViewerControl.EnableVisibleHeader = false;
                        imageViewerControl.CameraFQID = alarmCamera.FQID;
                        imageViewerControl.Initialize();
                        imageViewerControl.Connect();
                        imageViewerControl.StartLive();
                        imageViewerControl.Selected = true;
                    }
                    else // Playback mode
                    {
                        updateCameraStatus();
                        _PanelBG.Visibility = Visibility.Visible;
                        _LblStatus.Visibility = Visibility.Visible;
                        _PanelVideoControl.Visibility = Visibility.Visible;
                        _PanelPlaybackControl.Visibility = Visibility.Visible;
                        // The base height is known only after live mode has run once. Before that,
                        // playback keeps the panel's current height.
                        if (_videoPanelBaseHeight != null)
                        {
                            _PanelVideoControl.Height = _videoPanelBaseHeight.Value;
                        }

                        // The controller and bar are created once and reused on later switches.
                        // Close releases them.
                        if (_playbackUserControl == null)
                        {
                            _playbackUserControl = new VideoOS.Platform.Client.PlaybackWpfUserControl();
                            _PanelPlaybackControl.Children.Add(_playbackUserControl);
                            _playbackUserControl.ShowTallUserControl = false;
                            _playbackUserControl.ShowSpeedControl = false;
                            _playbackUserControl.ShowTimeSpanControl = false;
                            _playbackFQID = VideoOS.Platform.Client.ClientControl.Instance.GeneratePlaybackController();
                            _playbackUserControl.Init(_playbackFQID);
                            imageViewerControl.PlaybackControllerFQID = _playbackFQID;
                        }
                        // Init and the viewer's controller id are applied on every playback
                        // switch, not only at creation.
                        _playbackUserControl.Init(_playbackFQID);
                        imageViewerControl.PlaybackControllerFQID = _playbackFQID;
                        imageViewerControl.Visibility = Visibility.Visible;
                        imageViewerControl.CameraFQID = alarmCamera.FQID;
                        imageViewerControl.Initialize();
                        imageViewerControl.Connect();
                        // The bar is limited to the single alarm camera.
                        _playbackUserControl.SetCameras(new List<VideoOS.Platform.FQID> { alarmCamera.FQID });
                        imageViewerControl.Selected = true;
                        // The loop spans PlayTime minus LoopSecondsBefore to PlayTime plus
                        // LoopSecondsAfter. For example, with 10 and 5 at 12:00:00 it runs
                        // 11:59:50 to 12:00:05. Both start and end are converted to UTC.
                        if (previewType == PreviewType.playloop)
                        {
                            // start and end are given placeholder values and are then always
                            // overwritten below.
                            bool hasLoop = false;
                            DateTime start = DateTime.Now;
                            DateTime end = DateTime.Now;
                            DateTime cTime = _viewItemManager.PlayTime;
                            cTime = cTime.AddSeconds(_viewItemManager.LoopSecondsBefore * -1);
                            start = cTime.ToUniversalTime();
                            cTime = _viewItemManager.PlayTime;
                            end = cTime.AddSeconds(_viewItemManager.LoopSecondsAfter).ToUniversalTime();
                            // When both values are zero, hasLoop stays false. No sequence is set,
                            // and playback simply runs on from PlayTime.
                            if (_viewItemManager.LoopSecondsBefore > 0 || _viewItemManager.LoopSecondsAfter > 0)
                            {
                                hasLoop = true;
                            }

                            // The receiver is registered before playback starts so the first time
                            // messages are not missed. The null check in registerPlaybackReceiver
                            // prevents duplicates.
                            registerPlaybackReceiver();
                            startAlarmLoopPlayback(start,end, hasLoop);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Uses previewType cast to int as the index into ALL_VIEWITEM_TYPES, so it must fall
        /// within the ten entries. An out-of-range value throws, and the catch logs it. Callers
        /// reach this only when alarmCamera is set.
        /// </summary>
        private void updateCameraStatus()
        {
            try
            {
                _LblStatus.Background = ViewItemTypeDefintion.ALL_VIEWITEM_TYPES[(int)previewType].getColoredBackBrush();
                _PanelBG.Background = ViewItemTypeDefintion.ALL_VIEWITEM_TYPES[(int)previewType].getColoredBackBrush();
                _LblStatus.Foreground = ViewItemTypeDefintion.ALL_VIEWITEM_TYPES[(int)previewType].getColoredForgroundBrush();

                if (previewType == PreviewType.live) // Live mode
                {
                    String title = "";

                    // The name falls back in three steps: the built-in text, then a resource text
                    // if one exists, and finally the camera's own name whenever the camera is
                    // known.
                    String cameraName = "No Camera Source";
                    if (!_RestrictedCamera)
                    {
                        if (Resources.Contains("NoCamera"))
                        {
                            cameraName = Resources["NoCamera"].ToString();
                        }
                    }
                    else
                    {
                        cameraName = "No access to Camera allowed";
                        if (Resources.Contains("RestrictedCamera"))
                        {
                            cameraName = Resources["RestrictedCamera"].ToString();
                        }
                    }

                    if (alarmCamera != null)
                    {
                        cameraName = alarmCamera.Name;
                    }
                    String baseText = "Live";
                    if (Resources.Contains("typeLive"))
                    {
                        baseText = Resources["typeLive"].ToString();
                    }

                    // In live mode the title is always empty. For a camera named "Door 1" this
                    // gives "   Live Door 1 " with a trailing space.
                    _LblStatus.Text = "   " + baseText + " " + cameraName + " " + title;
                   
                }
                else if (previewType == PreviewType.playloop)
                {
                    String title = "";

                    String cameraName = "No Camera Source";
                    if (!_RestrictedCamera)
                    {
                        if (Resources.Contains("NoCamera"))
                        {
                            cameraName = Resources["NoCamera"].ToString();
                        }
                    }
                    else
                    {
                        cameraName = "No access to Camera allowed";
                        if (Resources.Contains("RestrictedCamera"))
                        {
                            cameraName = Resources["RestrictedCamera"].ToString();
                        }
                    }

                    if (alarmCamera != null)
                    {
                        cameraName = alarmCamera.Name;
                    }

                    // A non-blank loop text is prefixed with " - ", so "Entry" gives "Door 1 -
                    // Entry". A null LoopText throws at Trim, and the catch logs it.
                    title = _viewItemManager.LoopText;
                    if (!title.Trim().Equals(String.Empty))
                    {
                        title = " - " + title;
                    }
                    // Both branches write the same text, so only the icon differs: the loop icon
                    // when a window exists before or after PlayTime, and the play icon otherwise.
                    if (_viewItemManager.LoopSecondsBefore > 0 || _viewItemManager.LoopSecondsAfter > 0)
                    {
                        _LblStatus.Text = "               "+alarmCamera.Name + title;
                        _LblIcon.Source = loopImage;
                    }
                    else
                    {
                        _LblStatus.Text = "               " + alarmCamera.Name + title;
                        _LblIcon.Source = playImage;
                    }

                    //Playback loop
                }

            }
            catch (Exception ex)
            {
                 Logging.Logging.getLoggingInstance().printOut("VControl: EX " + ex.Message + " in updateCameraStatus "+ex.StackTrace.ToString());
            }
        }


        /// <summary>
        /// Moves this control's controller to pauseTime at speed zero and then sends PlayStop, so
        /// only this control's playback is affected.
        /// </summary>
        private void startPlayPause(DateTime pauseTime)
        {
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand,
                new VideoOS.Platform.Messaging.PlaybackCommandData { Command = "Goto", Speed = 0.0, DateTime = pauseTime }), _playbackFQID);
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand,
                new VideoOS.Platform.Messaging.PlaybackCommandData { Command = "PlayStop", Speed = 0.0 }), _playbackFQID);
        }

        /// <summary>
        /// Registers only when no receiver is held, so repeated playloop switches keep a single
        /// registration.
        /// </summary>
        private void registerPlaybackReceiver()
        {
            {
                if (_playbackTimeReceiver == null)
                {
                    _playbackTimeReceiver = VideoOS.Platform.EnvironmentManager.Instance.RegisterReceiver(
                            new VideoOS.Platform.Messaging.MessageReceiver(this.PlaybackTimeChangedHandler),
                        new VideoOS.Platform.Messaging.MessageIdFilter(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCurrentTimeIndication));
                }
            }
        }

        /// <summary>
        /// Clearing the field after unregistering lets registerPlaybackReceiver add a new receiver
        /// later.
        /// </summary>
        private void unregisterPlaybackReceiver()
        {
            {
                if (_playbackTimeReceiver != null)
                {
                    VideoOS.Platform.EnvironmentManager.Instance.UnRegisterReceiver(_playbackTimeReceiver);
                    _playbackTimeReceiver = null;
                }
            }
        }
        /// <summary>
        /// The order matters: stop, jump to the start of the loop, set the sequence only when a
        /// window exists, then play at normal speed. All commands go only to _playbackFQID.
        /// </summary>
        private void startAlarmLoopPlayback(DateTime loopStart, DateTime loopEnd, bool hasLoop)
        {
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand,
                new VideoOS.Platform.Messaging.PlaybackCommandData { Command = "PlayStop", Speed = 0.0 }), _playbackFQID);
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand,
                new VideoOS.Platform.Messaging.PlaybackCommandData { Command = "Goto", Speed = 0.0, DateTime = loopStart }), _playbackFQID);
            
            if (hasLoop)
            {
                _playbackUserControl.SetSequence(loopStart, loopEnd);
            }
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.PlaybackCommand,
                 new VideoOS.Platform.Messaging.PlaybackCommandData { Command = "Play", Speed = 1.0 }), _playbackFQID);
              
        }

        /// <summary>
        /// Ignores messages unless in playloop mode and sent by this control's own controller. For
        /// PlayTime 12:00:00, a time of 11:59:59.5 shows the red border and 12:00:01 clears it.
        /// Times at or before 11:59:59 neither set nor clear it, so an existing border stays.
        /// Exceptions are swallowed.
        /// </summary>
        private object PlaybackTimeChangedHandler(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID dest, VideoOS.Platform.FQID sender)
        {
            try
            {
                if (previewType == PreviewType.playloop)
                {
                    DateTime timestamp = (DateTime)message.Data;
                    if (sender.ObjectId.Equals(_playbackFQID.ObjectId))
                    {
                        if (timestamp.ToUniversalTime().Ticks > _viewItemManager.PlayTime.AddSeconds(-1).ToUniversalTime().Ticks)
                        {
                            if (timestamp.ToUniversalTime().Ticks < _viewItemManager.PlayTime.AddSeconds(1).ToUniversalTime().Ticks)
                            {
                                
                              imageViewerControl.SetOverlay(BellaLix.MIPPlugin.SmartRC.Properties.Resources.border_red, PLAY_LOOP_END_MARKER_AREA, false, true, true, 0, VerticalAlignment.Bottom, HorizontalAlignment.Right, 0, 0);
                            }
                            else
                            {
                                imageViewerControl.ClearOverlay(PLAY_LOOP_END_MARKER_AREA);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return null;
        }
        /// <summary>
        /// Both manager events go to the same handler, and RemoveApplicationEventListeners detaches
        /// both.
        /// </summary>
        private void SetUpApplicationEventListeners()
        {
            _viewItemManager.PropertyChangedEvent += new EventHandler(viewItemManager_PropertyChangedEvent);
            _viewItemManager.PropertiesReady += new EventHandler(viewItemManager_PropertyChangedEvent);
        }

        //Clear up event listeners
        private void RemoveApplicationEventListeners()
        {
            _viewItemManager.PropertyChangedEvent -= new EventHandler(viewItemManager_PropertyChangedEvent);
            _viewItemManager.PropertiesReady -= new EventHandler(viewItemManager_PropertyChangedEvent);
        }
        private void _ViewItemUserControl_SizeChanged(object sender, EventArgs e)
        {
            UpdateControlRatio();
        }

        /// <summary>
        /// The font size is 5% of the background panel's height, clamped to 10 through 16. A height
        /// of 240 gives 12, 400 is capped at 16, and 100 is raised to 10.
        /// </summary>
        private void UpdateControlRatio()
        {
            double w = _PanelBG.ActualHeight / 100 * 10;
            double size = w / 2;
            if (size > 16)
            {
                size = 16;
            }
            else if (size < 10)
            {
                size = 10;
            }
            _LblStatus.FontSize = size;
        }
        private void _PanelVideo_DoubleClick(object sender, EventArgs e)
        {
            FireDoubleClickEvent();
        }

        private void _PanelVideo_Click(object sender, EventArgs e)
        {
            FireClickEvent();
        }

        private void OnClick(object sender, EventArgs e)
        {
            FireClickEvent();
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
           
            FireDoubleClickEvent();
        }
        /// <summary>
        /// Reassigns Selected to its own value. This is the only response to a theme change in this
        /// control.
        /// </summary>
        private object ThemeChangedIndicationHandler(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID destination, VideoOS.Platform.FQID source)
        {
            Selected = Selected;

            return null;
        }

        /// <summary>
        /// Setup marks setup mode and disconnects the viewer. Normal only clears the flag and does
        /// not reconnect.
        /// </summary>
        private object WorkSpaceStateChangedReceiver(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID sender, VideoOS.Platform.FQID related)
        {
            if ((VideoOS.Platform.Client.WorkSpaceState)message.Data == VideoOS.Platform.Client.WorkSpaceState.Setup)
            {
                isInSetupMode = true;
                imageViewerControl.Disconnect();
            }
            else if ((VideoOS.Platform.Client.WorkSpaceState)message.Data == VideoOS.Platform.Client.WorkSpaceState.Normal)
            {
                isInSetupMode = false;
                if (alarmCamera != null)
                {
                }
            }
            return null;
        }

        public override bool Maximizable
        {
            get
            {
                return true;
            }
        }

        public override bool Selectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The base value is set only when it actually changes.
        /// </summary>
        public override bool Maximized
        {
            set
            {
                if (Maximized != value)
                {
                    base.Maximized = value;
                }
            }
        }

        /// <summary>
        /// Always false, so no toolbar is shown for this view item.
        /// </summary>
        public override bool ShowToolbar
        {
            get
            {
                return false;
            }
        }

        private void _BtnDetails_Clicked(object sender, RoutedEventArgs e)
        {
        }
    }
}
