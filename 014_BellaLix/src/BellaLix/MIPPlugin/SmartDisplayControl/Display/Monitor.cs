using System;
using System.Collections.Generic;
using System.Drawing;
using BellaLix.MIPPlugin.SmartDisplayControl.Display;
using BellaLix.MIPPlugin.SmartDisplayControl.Display.UI;
using BellaLix.MIPPlugin.SmartDisplayControl.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.MIPPlugin.SmartDisplayControl
{
    /// <summary>
    /// One display the window controls: a screen of this client (primary or secondary), a matrix
    /// or a Smart X-Display / SmartRC (X_Display). Holds its place in the grid, its connection state
    /// and what it currently shows, and tells the window when either changes.
    /// </summary>
    public class Monitor
    {
        public enum DisplayType
        {
            Primary,
            Secondary,
            MilestoneMatrix,
            Smart_X_Display,
            PrimaryOrSecondary
        }

        #region Fields

        private string name;
        private bool initialized;
        private bool isNotAuthorized;
        private string statusMessage = string.Empty;
        private List<object> currentDisplayedCameras = new List<object>();

        // Created on first use on the window's thread; kept as object so that the monitor itself
        // needs no WPF to load.
        private object monitorDetailControl;

        #endregion

        #region Events

        /// <summary>Raised when the name, connection state, authorization or status text changes.</summary>
        public event EventHandler MonitorStateChanged;

        /// <summary>Raised when the list of shown cameras is replaced.</summary>
        public event EventHandler DisplayedCamerasChange;

        #endregion

        public Monitor(DisplayType type, string name, Guid id, int systemScreenIndex, int index, int indexRow, bool visible)
        {
            Type = type;
            this.name = name;
            Id = id;
            SystemScreenIndex = systemScreenIndex;
            MonitorIndexColumn = index;
            MonitorIndexRow = indexRow;
            MonitorVisible = visible;
            // The client's own screens are always there.
            initialized = type != DisplayType.Smart_X_Display && type != DisplayType.MilestoneMatrix;
        }

        #region Properties

        public Guid Id { get; set; }

        public DisplayType Type { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; OnMonitorStateChanged(); }
        }

        public int SystemScreenIndex { get; set; }

        public int MonitorIndexColumn { get; set; }

        public int MonitorIndexRow { get; set; }

        public bool MonitorVisible { get; set; }

        public bool Initialized
        {
            get { return initialized; }
            set
            {
                bool changed = initialized != value;
                initialized = value;
                if (changed) OnMonitorStateChanged();
            }
        }

        public bool IsNotAuthorized
        {
            get { return isNotAuthorized; }
            set
            {
                bool changed = isNotAuthorized != value;
                isNotAuthorized = value;
                if (changed) OnMonitorStateChanged();
            }
        }

        public string StatusMessage
        {
            get { return statusMessage; }
            set
            {
                bool changed = statusMessage != value;
                statusMessage = value;
                if (changed) OnMonitorStateChanged();
            }
        }

        public List<object> CurrentDisplayedCameras
        {
            get { return currentDisplayedCameras; }
            set
            {
                currentDisplayedCameras = value ?? new List<object>();
                DisplayedCamerasChange?.Invoke(this, EventArgs.Empty);
            }
        }

        public string CurrentDisplayedViewName { get; set; } = string.Empty;

        public ViewAndLayoutItem CurrentDisplayedSystemMonitorView { get; set; }

        /// <summary>The tile's picture: the kind of display, or its failed state.</summary>
        public Image TypeImage
        {
            get
            {
                switch (Type)
                {
                    case DisplayType.Primary:
                        return Resources.monTypePrimary;
                    case DisplayType.Secondary:
                    case DisplayType.PrimaryOrSecondary:
                        return Resources.monTypeSecondary;
                    case DisplayType.MilestoneMatrix:
                        return Resources.monTypeMatrix;
                }
                if (IsNotAuthorized)
                    return Resources.NotAuthorizedMonitor;
                if (!Initialized)
                    return Resources.NotConnectedMonitor;
                X_Display xDisplay = this as X_Display;
                return xDisplay != null && xDisplay.IsSmartRC ? Resources.monTypeSmartRC : Resources.monTypeXDisplayMonitor;
            }
        }

        public System.Windows.Media.ImageSource TypeImageSource
        {
            get { return DPIExtension.WPFImageHelper.CreateImageSourceFromImage(TypeImage); }
        }

        /// <summary>The preview the window shows when the pointer rests on the tile.</summary>
        public MonitorDetailControl MonitorDetailControl
        {
            get
            {
                if (monitorDetailControl == null)
                    monitorDetailControl = new MonitorDetailControl(this);
                return (MonitorDetailControl)monitorDetailControl;
            }
        }

        #endregion

        /// <summary>
        /// Starts (or stops) watching what the display shows. X-Displays and SmartRCs are polled over
        /// the network; the client's own screens need no observer.
        /// </summary>
        public void InitializeObserver(bool start)
        {
            X_Display xDisplay = this as X_Display;
            if (xDisplay == null)
                return;
            if (start)
                xDisplay.startMonitorViewObserver();
            else
                xDisplay.stopMonitorViewObserver();
        }

        /// <summary>
        /// Shows the view on this client's screen: the primary screen's main window, or a full-screen
        /// window on the secondary screen with this screen index.
        /// </summary>
        public void ShowView(ViewAndLayoutItem view)
        {
            if (view == null)
                return;
            MultiWindowCommandData data = new MultiWindowCommandData();
            data.View = view.FQID;
            if (Type == DisplayType.Primary)
            {
                List<Item> windows = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Window);
                data.MultiWindowCommand = MultiWindowCommand.SetViewInWindow;
                data.Window = windows.Count > 0 ? windows[0].FQID : null;
            }
            else
            {
                List<Item> screens = VideoOS.Platform.Configuration.Instance.GetItemsByKind(Kind.Screen);
                data.MultiWindowCommand = MultiWindowCommand.OpenFullScreenWindow;
                data.Screen = screens.Count > SystemScreenIndex ? screens[SystemScreenIndex].FQID : null;
            }
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.MultiWindowCommand, data));
            CurrentDisplayedSystemMonitorView = view;
            CurrentDisplayedViewName = view.Name;
        }

        private void OnMonitorStateChanged()
        {
            MonitorStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
