/*
 * Cycles a single ImageViewerControl through a list of cameras, moving to the next or previous
 * entry on each tick of a Windows Forms timer whose interval is that entry's own display time.
 * StartCarroussel places a tool panel over the viewer, hooks mouse events that show the panel and
 * hide it a second after the mouse leaves, connects to the first camera and starts the timer. The
 * panel's next, previous and pause events feed ShowNext, ShowPrevious and Pause, which share
 * _currentIndex, _isPlayingForward and the timer. Every switch goes through Load, which
 * disconnects, retargets and reconnects the viewer; the connect-response handler then starts live
 * video. dispose detaches the handlers and stops the timer.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform.Data;
using VideoOS.Platform;
using System.Timers;
using System.Windows.Forms;
using System.Threading;
using VideoOS.Platform.Client;
using SELRANO.Milestone.SmartXDisplay.UI.Carroussel;
using SELRANO.Milestone.SmartXDisplay.UI.Animation;
using SELRANO.Milestone.SmartXDisplay.Logging;
using System.Drawing;

namespace SELRANO.Milestone.SmartXDisplay.Carroussel
{
    public class CarrousselViewer
    {
        #region Variables & fields

        /// <summary>
        /// Stores the carrousselitems
        /// </summary>
        private List<CarrousselItem> _CarrousselItems;

        /// <summary>
        /// Created on the first StartCarroussel call and reused afterwards; it raises the pause,
        /// next, previous and mouse-enter events this class handles.
        /// </summary>
        private CarrousselToolPanel toolPanel;

        /// <summary>
        /// Direction used by LoadCameraTimer_Tick: ShowNext and StartTimer set it true and
        /// ShowPrevious sets it false. Until one of them runs, it keeps its default false.
        /// </summary>
        private bool _isPlayingForward;

        private ImageViewerControl _imageViewerControl;

        // CurrentIndex  == -1 => No index set, Min 0, Max > -1
        private int _currentIndex = -1;

        /// <summary>
        /// Fallback display time in milliseconds, used as the first timer interval and for items
        /// whose own time is zero or less.
        /// </summary>
        private int _defaultTime = 5000;

        /// <summary>
        /// Camera the viewer connects to in SafeDoConnect; ShowNext and ShowPrevious do not update
        /// it, because they pass the item's identifier to Load directly.
        /// </summary>
        private FQID _CurrentCamera;

        private string username;
        private string password;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="carrousselItem"></param>
        public CarrousselViewer(List<CarrousselItem> carrousselItem)
        {
            // The list is kept by reference, so the loop below changes the caller's own items and
            // later changes by the caller show up here.
            _CarrousselItems = carrousselItem;

            if (_CarrousselItems.Count > 0)
            {
                // A null first item would throw here; the exception is swallowed and
                // _CurrentCamera stays null.
                try
                {
                    _CurrentCamera = _CarrousselItems[0].CameraFQID;
                }
                catch (Exception) { }
            }

            _loadCameraTimer.Interval = _defaultTime;
            // Runs before any timer starts, because ShowNext and ShowPrevious copy MsTimeToShow
            // straight into Interval; for example, an item with 0 becomes 5000 ms.
            foreach (CarrousselItem item in _CarrousselItems)
            {
                if (item.MsTimeToShow <= 0) item.MsTimeToShow = _defaultTime; // a timer interval must be > 0
            }
            _loadCameraTimer.Tick += new EventHandler(LoadCameraTimer_Tick);

            _hideToolPanelTimer.Tick += _hideToolPanelTimer_Tick;
            _hideToolPanelTimer.Interval = 1000;
        }

        #endregion

        /// <summary>
        /// Starts the Carroussel
        /// </summary>
        public void StartCarroussel(ImageViewerControl imgViewer, string username, string password)
        {
            this.username = username;
            this.password = password;

            _imageViewerControl = imgViewer;

            if (_CarrousselItems.Count > 0)
            {
                // Sets the camera for the initial connect to the first item; _currentIndex is not
                // changed here.
                _CurrentCamera = _CarrousselItems[0].CameraFQID;
            }

            if (toolPanel == null)
            {
                toolPanel = new CarrousselToolPanel();
                toolPanel.FirePauseCheckedEventHandler += pause_CheckedChanged;
                toolPanel.FireNextClickedEventHandler += next_Click;
                toolPanel.FirePreviousClickedEventHandler += previous_Click;
                toolPanel.FireMouseEnterEventHandler += _imageViewerControl_onMouseMove;
            }

            // Places the panel 2 pixels in from the viewer's right edge and 19 pixels down, in the
            // parent's coordinates; a 640-wide viewer and a 120-wide panel give x = 518. The right
            // anchor keeps that gap when the parent resizes.
            toolPanel.Location = new Point(_imageViewerControl.Width - toolPanel.Size.Width -2, 19);
            toolPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _imageViewerControl.Parent.Controls.Add(toolPanel);
            toolPanel.BringToFront();
            // Starts hidden; mouse movement over the viewer or the panel reveals it.
            toolPanel.Visible = false;
            _imageViewerControl.MouseMoveEvent += _imageViewerControl_onMouseMove;
            _imageViewerControl.MouseHoverEvent += _imageViewerControl_onMouseMove;
            _imageViewerControl.MouseLeaveEvent += _imageViewerControl_onMouseLeave;

            // Connects to the camera chosen above; the first timer tick then switches according to
            // _isPlayingForward.
            DoConnect();
            _loadCameraTimer.Start();
        }

        /// <summary>
        /// Stops the carroussel
        /// </summary>
        public void dispose()
        {
            // Unsubscribes every handler attached in StartCarroussel before disposing the panel,
            // then stops the timer; the viewer's connection is left to Disconnect.
            if (toolPanel != null)
            {
                toolPanel.FirePauseCheckedEventHandler -= pause_CheckedChanged;
                toolPanel.FireNextClickedEventHandler -= next_Click;
                toolPanel.FirePreviousClickedEventHandler -= previous_Click;
                toolPanel.FireMouseEnterEventHandler -= _imageViewerControl_onMouseMove;
                toolPanel.Dispose();
            }
            if (_imageViewerControl != null)
            {
                _imageViewerControl.MouseMoveEvent -= _imageViewerControl_onMouseMove;
                _imageViewerControl.MouseHoverEvent -= _imageViewerControl_onMouseMove;
                _imageViewerControl.MouseLeaveEvent -= _imageViewerControl_onMouseLeave;
            }
            StopCarroussel();
        }

        internal void Disconnect()
        {
            safeDisconnect();
        }

        private delegate void safeDisconnectDelegate();

        /// <summary>
        /// Re-invokes itself on the viewer's UI thread when called from another thread, so
        /// Disconnect runs on the thread that owns the control.
        /// </summary>
        private void safeDisconnect()
        {
            if (_imageViewerControl != null && _imageViewerControl.InvokeRequired)
            {
                _imageViewerControl.Invoke(new safeDisconnectDelegate(safeDisconnect), new object[] { });
                return;
            }

            if(_imageViewerControl != null) _imageViewerControl.Disconnect();

            Log.getLoggingInstance().printOut("Disconnected Viewer");
        }

        private delegate void safeDoConnectDelegate();

        /// <summary>
        /// The new thread's only work is SafeDoConnect, which marshals back onto the viewer's UI
        /// thread with Invoke; the caller returns without waiting for the connect.
        /// </summary>
        internal void DoConnect()
        {

            Thread thread = new System.Threading.Thread(SafeDoConnect);

            thread.Start();
        }

        internal void SafeDoConnect()
        {
            if (_imageViewerControl.InvokeRequired)
            {
                _imageViewerControl.Invoke(new safeDoConnectDelegate(SafeDoConnect), new object[] { });
                return;
            }

            // Subscribed on each connect and never removed, so it also handles the responses to
            // later Connect calls made by Load.
            _imageViewerControl.ConnectResponseEvent += _imageViewerControl_ConnectResponseEvent;

            Log.getLoggingInstance().printOut("Connect Carroussel...");

            _imageViewerControl.CameraFQID = CurrentCamera;

            // Cleared before Connect and set by the response handler once any reply arrives,
            // whether granted or not.
            isConnected = false;
            _imageViewerControl.Initialize();
            _imageViewerControl.Connect();
        }

        bool isConnected = false;

        private void _imageViewerControl_ConnectResponseEvent(object sender, ConnectResponseEventEventArgs e)
        {
            // Marks that a reply arrived even if the connection was refused; live video starts
            // only on a grant.
            isConnected = true;
            if (e.ConnectionGranted == 1)  // 1 = connection granted
            {
                Log.getLoggingInstance().printOut("Connected... StartLive...");

                _imageViewerControl.StartLive();
            }

        }

        /// <summary>
        /// Stops the carroussel timer
        /// </summary>
        public void StopCarroussel()
        {
            StopTimer();
        }

        #region Properties

        public FQID CurrentCamera
        {
            get { return _CurrentCamera; }
            set { _CurrentCamera = value; }
        }

        /// <summary>
        /// Next Index - could be circular (currentindex AND next index is expected to be > -1 allways)
        /// </summary>
        private int NextIndex
        {
            get
            {
                // Wraps past the last item to 0. With 3 items, index 2 gives 0, index 0 gives 1,
                // and the unset index -1 gives 0. An empty or null list gives -1, which callers
                // treat as nothing to show.
                if (_CarrousselItems == null || CarrousselItems.Count == 0) return -1;
                if (_currentIndex + 1 >= CarrousselItems.Count)
                    return 0;
                return _currentIndex + 1;
            }
        }

        /// <summary>
        /// Previous Index - could be circular (currentindex AND next index is expected to be > -1 allways)
        /// </summary>
        private int PreviousIndex
        {
            get
            {
                // Wraps below 0 to the last item. With 3 items, index 0 and the unset -1 both give
                // 2, and index 2 gives 1.
                if (_CarrousselItems == null || CarrousselItems.Count == 0) return -1;
                if (_currentIndex <= 0)
                    return CarrousselItems.Count - 1;
                return _currentIndex - 1;
            }
        }

        private bool _pause = false;

        public bool Pause
        {
            get { return _pause; }
            set
            {
                // Acts only on a change, so assigning the same value again neither restarts nor
                // stops the timer.
                if(_pause != value)
                {
                    _pause = value;
                    // Resuming goes through StartTimer, which reshows the current camera and
                    // restarts its full display time.
                    if (_pause == true)
                        StopTimer();
                    else
                        StartTimer();
                }
            }
        }

        /// <summary>
        /// The current cyclic items.
        /// </summary>
        public List<CarrousselItem> CarrousselItems
        {
            get { return _CarrousselItems; }
            set { _CarrousselItems = value; }
        }

        #endregion

        #region private

        #region Handling Toolpanels

        private void _imageViewerControl_onMouseLeave(object sender, EventArgs e)
        {
            RestartHideToolPanelTimer();
        }


        private void _imageViewerControl_onMouseMove(object sender, EventArgs e)
        {
            ShowToolPanel();
        }

        private void ShowToolPanel()
        {
            // Cancels a pending hide so the panel stays while the mouse is over the viewer or the
            // panel.
            _hideToolPanelTimer.Stop();

            // The same animation call shows the panel here and hides it in
            // _hideToolPanelTimer_Tick; the Visible checks decide which case applies.
            if (toolPanel.Visible == false)
            {
                AnimateControl.AnimateToolPanel(toolPanel);
            }
        }

        private void RestartHideToolPanelTimer()
        {
            // Restarting gives the mouse one full second after leaving before the panel hides.
            _hideToolPanelTimer.Interval = 1000;
            _hideToolPanelTimer.Start();
        }
        private void _hideToolPanelTimer_Tick(object sender, EventArgs e)
        {
            // Stopped on its first tick, so the hide runs once per mouse leave.
            _hideToolPanelTimer.Stop();

            if (toolPanel.Visible == true)
            {
                AnimateControl.AnimateToolPanel(toolPanel);
            }
        }

        #endregion

        /// <summary>
        /// starts the starttimer()
        /// </summary>
        private void StartTimer()
        {
            // Steps back one and then forward one, landing on the same index so the current camera
            // is reloaded. With 3 items and index 1, PreviousIndex gives 0 and ShowNext returns to
            // 1; from the unset -1 this lands on 0.
            _currentIndex = PreviousIndex;
            ShowNext();

            _isPlayingForward = true;
            // ShowNext leaves a stopped timer stopped, so the timer is started here unless the
            // list is empty.
            if (_currentIndex != -1)
                _loadCameraTimer.Start();
        }

        /// <summary>
        /// Stops the camera timer
        /// </summary>
        private void StopTimer()
        {
            _loadCameraTimer.Stop();
        }

        private void ShowNext()
        {
            if (NextIndex != -1)
            {
                _currentIndex = NextIndex;

                _isPlayingForward = true;

                // Restarting makes the new item's interval count from this switch; an item with
                // MsTimeToShow 8000 stays 8 seconds. Restarting only if the timer was running
                // keeps a paused carousel paused while next and previous are clicked.
                bool wasEnabled = _loadCameraTimer.Enabled;
                _loadCameraTimer.Stop();
                _loadCameraTimer.Interval = _CarrousselItems[_currentIndex].MsTimeToShow;
                if (wasEnabled)
                    _loadCameraTimer.Start();

                Show(_CarrousselItems[_currentIndex].CameraFQID);
            }
        }

        /// <summary>
        /// Shows the Previous Cyclic Entry
        /// </summary>
        private void ShowPrevious()
        {
            if (PreviousIndex != -1)
            {
                _currentIndex = PreviousIndex;
                // Sets the direction so later ticks keep moving backward after a previous click.
                _isPlayingForward = false;

                bool wasEnabled = _loadCameraTimer.Enabled;
                _loadCameraTimer.Stop();
                _loadCameraTimer.Interval = _CarrousselItems[_currentIndex].MsTimeToShow;
                if (wasEnabled)
                    _loadCameraTimer.Start();

                Show(_CarrousselItems[_currentIndex].CameraFQID);
            }
        }

        private void Show(FQID cameraID)
        {
            // Entries without a CameraFQID are not loaded; the index and timer have already
            // advanced, so the next tick moves past them.
            if (cameraID != null)
            {
                Load(cameraID);
                UpdateAudio();
            }
        }

        private void UpdateAudio()
        {
        }

        private void Load(FQID cameraId)
        {
            // Any exception is swallowed, so a camera that fails to load does not stop the timer
            // from moving on to the next one.
            try
            {
                // Drops the current stream before retargeting. Live video for the new camera is
                // started by the connect-response handler subscribed in SafeDoConnect, not here.
                _imageViewerControl.Disconnect();
                
                _imageViewerControl.CameraFQID = cameraId;
                _imageViewerControl.Initialize();
                _imageViewerControl.Connect();
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Eventhandlers

        /// <summary>
        /// Shows the next cyclicitem when the timer is finished
        /// </summary>
        
        private void LoadCameraTimer_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread because this is a Windows Forms timer, so Load can touch the
            // viewer directly. With one item there is nothing to switch to, so that camera stays
            // connected.
            if (_CarrousselItems == null || _CarrousselItems.Count <= 1) return;
            if (_isPlayingForward)
                ShowNext();
            else
                ShowPrevious();
        }

        /// <summary>
        /// Handles the previous button click
        /// </summary>
        private void previous_Click(object sender, EventArgs e)
        {
            // Ignored when there are fewer than two items, matching the tick guard; the timer
            // keeps its running state.
            if (_CarrousselItems.Count <= 1) return;
            ShowPrevious();
        }

        /// <summary>
        /// Handles the next button click
        /// </summary>
        private void next_Click(object sender, EventArgs e)
        {
            // Same guard as previous_Click, so a single camera is not reconnected on each click.
            if (_CarrousselItems.Count <= 1) return;
            ShowNext();
        }

        /// <summary>
        /// Handles the check event of the pausebutton
        /// </summary>
        private void pause_CheckedChanged(object sender, EventArgs e)
        {
            // Reads the panel's pause state instead of toggling, so the carousel follows the
            // button.
            this.Pause = toolPanel.IsPaused;
        }

        private void ImageViewerControl_ImageReceivedEvent(object sender, EventArgs e)
        {
            // Animates only a hidden viewer whose Tag is exactly a CarrousselViewer that is not
            // paused.
            if ((sender as ImageViewerControl).Visible == false && (sender as ImageViewerControl).Tag.GetType() == typeof(CarrousselViewer)
                && !((sender as ImageViewerControl).Tag as CarrousselViewer).Pause)
            {
                AnimateControl.AnimateImageViewer(sender as ImageViewerControl);
            }
            

        }

        #endregion

        #region Fields

        /// <summary>
        /// Time used to show the images
        /// </summary>
        protected System.Windows.Forms.Timer _loadCameraTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Hide-delay timer, set to 1000 ms in the constructor and again on each mouse leave; it is
        /// also a Windows Forms timer, so its tick can change the panel's visibility directly.
        /// </summary>
        protected System.Windows.Forms.Timer _hideToolPanelTimer = new System.Windows.Forms.Timer();
        
        #endregion
    }
}
