/*
 * Models one monitor drawn as a map item: its grid position, type, name, id and connection state,
 * plus the icon chosen from these. ShowView puts a view on a screen by sending a multi-window
 * command through the environment manager, and keeps the returned window id for the next call.
 * Changes to Initialized and IsNotAuthorized raise MonitorStateChanged, layout and identity
 * setters raise PropertyChanged, and assigning CurrentDisplayedCameras rebuilds the status text
 * and raises DisplayedCamerasChange. Local visibility per monitor is kept as XML in the user
 * settings, read in the constructor and written back whenever MonitorVisibleLocal changes.
 * ResponseEvent is event data pairing a monitor id with a response string.
 */
using BellaLix.MIPPlugin.SmartControlRoom.Client;
using BellaLix.Plugin.Map.MapContentType.MapItems.Display.UI;
using BellaLix.Plugin.Map.ImageProcess;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.Display
{
    public class Monitor : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as the not-connected label, but the constructor replaces it with the name, and
        /// TypeImage and updateCurrentDisplays overwrite it later; setting it raises no event.
        /// </summary>
        private string statusMessage = MapContentControlResources.MonitorPrevLblNotConnected;
        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
            }
        }

        /// <summary>
        /// Created by the constructor with a reference to this monitor and kept hidden until shown
        /// elsewhere.
        /// </summary>
        private MonitorToolTipForm toolTipPreviewForm;
        public MonitorToolTipForm ToolTipPreviewForm
        {
            get
            {
                return toolTipPreviewForm;
            }
            set
            {
                toolTipPreviewForm = value;
            }
        }

        /// <summary>
        /// ShowView sets this to the name of the last view it sent.
        /// </summary>
        private string currentDisplayedViewName;
        public string CurrentDisplayedViewName
        {
            get { return currentDisplayedViewName; }
            set
            {
                currentDisplayedViewName = value;
            }
        }
        /// <summary>
        /// Raised only by updateCurrentDisplays, so only after CurrentDisplayedCameras is assigned.
        /// </summary>
        public event EventHandler DisplayedCamerasChange;
        /// <summary>
        /// Raised by the Initialized and IsNotAuthorized setters, and only when the value actually
        /// changes.
        /// </summary>
        public event EventHandler MonitorStateChanged;
        private int _MonitorIndexRow = 0;
        /// <summary>
        /// Defaults to true, so a new monitor counts as connected until something sets this to
        /// false.
        /// </summary>
        private bool initialized = true;
        public bool Initialized
        {
            get
            {
                return initialized;
            }
            set
            {
                // The equality check means assigning the current value again raises no event.
                if (!value.Equals(initialized))
                {
                    initialized = value;
                    if (MonitorStateChanged != null)
                    {
                        MonitorStateChanged(this, new EventArgs());
                    }
                }
            }
        }

        private bool isNotAuthorized = false;
        public bool IsNotAuthorized
        {
            get { return isNotAuthorized; }
            set
            {
                if (!isNotAuthorized.Equals(value))
                {
                    isNotAuthorized = value;
                    if (MonitorStateChanged != null)
                    {
                        MonitorStateChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Only assigning a new list rebuilds the status text and raises DisplayedCamerasChange;
        /// adding to or removing from the current list in place does neither.
        /// </summary>
        List<Object> currentDisplayedCameras = new List<object>();
        public List<Object> CurrentDisplayedCameras
        {
            set
            {
                currentDisplayedCameras = value;
                updateCurrentDisplays();
            }
            get
            {
                return currentDisplayedCameras;
            }
        }

        private int _SystemScreenIndex;
        public int SystemScreenIndex
        {
            get
            {
                return _SystemScreenIndex;
            }
            set
            {
                _SystemScreenIndex = value;
            }
        }

        /// <summary>
        /// The aliases below have the same value as Primary, so comparisons treat them as Primary;
        /// for example a monitor of type Workstation gets the primary icon from TypeImage.
        /// </summary>
        public enum DisplayType
        {
            Primary,
            Secondary,
            MilestoneMatrix,
            Smart_X_Display,
            // Names other versions give the Smart Client's own screen (the callers pair them with Secondary).
            Local = Primary,
            System_Monitor = Primary,
            Workstation = Primary,
            Bottom_Monitor = Primary,
            Immix = Primary,
            Smart = Primary
        };

        /// <summary>
        /// Both overlays are loaded in the constructor and blended over the type icon by TypeImage.
        /// </summary>
        System.Drawing.Image _ImageNotInitializedMonitor;
        System.Drawing.Image _ImageNotAuthorizedMonitor;

        private System.Drawing.Image _TypeImage;
        /// <summary>
        /// Recomputed on every read. Primary ignores Initialized and always gives the plain icon;
        /// Secondary and MilestoneMatrix blend in the not-connected overlay when not initialized;
        /// Smart_X_Display checks authorization first, then initialization.
        /// </summary>
        public System.Drawing.Image TypeImage
        {
            get
            {
                if (_Type == DisplayType.Primary)
                {
                    _TypeImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypePrimary;
                }
                else if (_Type == DisplayType.Secondary)
                {
                    if (Initialized)
                    {
                        _TypeImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeSecondary;
                    }
                    else
                    {
                        _TypeImage = ImageProcessor.mixImages(global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeSecondary, _ImageNotInitializedMonitor, 30);
                        // Side effect of reading the icon: for an uninitialized Secondary monitor
                        // the status text becomes the name followed by a not-connected line, which
                        // no other type does here.
                        statusMessage = Name + "\nNot connected!";
                    }
                }
                else if (_Type == DisplayType.MilestoneMatrix)
                {
                    if (Initialized)
                    {
                        _TypeImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeMatrix;
                    }
                    else
                    {
                        _TypeImage = ImageProcessor.mixImages(global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeMatrix, _ImageNotInitializedMonitor, 30);
                    }
                }
                else if (_Type == DisplayType.Smart_X_Display)
                {
                    System.Drawing.Image typeImage = null;
                    // Requires a monitor of type Smart_X_Display to be an X_Display instance,
                    // because the as-cast gives null for any other class.
                    if ((this as X_Display).IsSmartRC == true)
                    {
                        typeImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeSmartRC;
                    }
                    else
                    {
                        typeImage = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.monTypeXDisplayMonitor;
                    }
                    // Not authorized takes precedence, so a monitor that is both unauthorized and
                    // uninitialized shows only the not-authorized overlay.
                    if (isNotAuthorized)
                    {
                        _TypeImage = ImageProcessor.mixImages(typeImage, _ImageNotAuthorizedMonitor, 30);
                    }
                    else if (Initialized)
                    {
                        _TypeImage = typeImage;
                    }
                    else
                    {
                        _TypeImage = ImageProcessor.mixImages(typeImage, _ImageNotInitializedMonitor, 30);
                    }
                }
                return _TypeImage;
            }
        }

        private FQID _MilestoneWindowFQID;
        /// <summary>
        /// Holds the window id returned by the last ShowView that got a reply; ShowView sends it as
        /// the target window while its ObjectId is not empty.
        /// </summary>
        public FQID MilestonteWindowFQID
        {
            get
            {
                return _MilestoneWindowFQID;
            }
            set
            {
                _MilestoneWindowFQID = value;
            }
        }

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it back.
        /// </summary>
        ViewAndLayoutItem storedDisplayedSystemMonitorView;
        public ViewAndLayoutItem RestoreSystemMonitorView
        {
            set
            {
                storedDisplayedSystemMonitorView = value;
            }
            get
            {
                return storedDisplayedSystemMonitorView;
            }
        }

        private ViewAndLayoutItem _CurrentDisplayedSystemMonitorView;

        public ViewAndLayoutItem CurrentDisplayedSystemMonitorView
        {
            get { return _CurrentDisplayedSystemMonitorView; }
            set { _CurrentDisplayedSystemMonitorView = value; }
        }

        /// <summary>
        /// Builds one MultiWindowCommandData for the screen at SystemScreenIndex, sends it, and
        /// records the returned window and the view name.
        /// </summary>
        internal void ShowView(ViewAndLayoutItem view1)
        {
            bool viewOpened = false;
            MultiWindowCommandData multiWindowCommand = new MultiWindowCommandData();
            // Screen index 0 puts the view into an existing window, while any other index asks for
            // a full-screen window.
            if (SystemScreenIndex == 0)
            {
                multiWindowCommand.MultiWindowCommand = "SetViewInWindow";
            }
            else
            {
                multiWindowCommand.MultiWindowCommand = "OpenFullScreenWindow";
            }

            // Must search for screens to reliable display in.
            List<Item> screens = Configuration.Instance.GetItemsByKind(Kind.Screen);

            // If SystemScreenIndex has no matching configured screen, this default FQID is what is
            // sent as the screen.
            FQID screenFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));
            Item screen = null;
            FQID windowFQID = new FQID(new ServerId("SC", "", 0, Guid.Empty));

            multiWindowCommand.Window = windowFQID;


            // For example, with two configured screens index 1 picks the second screen, while
            // index 2 fails this check and keeps the default FQID.
            if (screens.Count > SystemScreenIndex)
            {
                screen = screens[SystemScreenIndex];
                screenFQID = screen.FQID;
            }

            multiWindowCommand.Screen = screenFQID;
            multiWindowCommand.View = view1.FQID;

            // Reusing the stored window makes repeated calls target the same window instead of the
            // default window FQID.
            if (MilestonteWindowFQID != null && !MilestonteWindowFQID.ObjectId.Equals(Guid.Empty))
            {
                multiWindowCommand.Window = _MilestoneWindowFQID;
            }

            var result = EnvironmentManager.Instance.SendMessage(new Message(MessageId.SmartClient.MultiWindowCommand, multiWindowCommand));

            // Any reply counts as success, and its first element is taken as the window id; the
            // as-cast stores null if that element is not an FQID.
            viewOpened = result.Count > 0;
            if (viewOpened)
            {
                MilestonteWindowFQID = result[0] as FQID;
            }
            else
            {
                // After a failed full-screen request the stored window is dropped, so the next
                // call does not target it; for screen 0 the stored window is kept.
                if (SystemScreenIndex != 0)
                {
                    MilestonteWindowFQID = null;
                }
            }

            // The view is recorded whether or not the command got a reply.
            CurrentDisplayedSystemMonitorView = view1;
            this.currentDisplayedViewName = view1.Name;
        }

        private bool _VisibleGlobal;
        /// <summary>
        /// The notification uses the name "MonitorVisible", not this property's name, so listeners
        /// must watch for that string.
        /// </summary>
        public bool MonitorVisibleGlobal
        {
            get
            {
                return _VisibleGlobal;
            }
            set
            {
                _VisibleGlobal = value;
                NotifyPropertyChanged("MonitorVisible");
            }
        }

        /// <summary>
        /// The true default is replaced by the stored settings value in the constructor.
        /// </summary>
        private bool _VisibleLocal = true;
        public bool MonitorVisibleLocal
        {
            get
            {
                return _VisibleLocal;
            }
            set
            {
                // Writing only on a real change avoids saving the settings when the same value is
                // assigned again.
                if (!_VisibleLocal.Equals(value))
                {
                    _VisibleLocal = value;
                    setVisibilityLocal(_Id, _VisibleLocal);
                }
            }
        }

        private int _MonitorIndexColumn;
        public int MonitorIndexColumn
        {
            get
            {
                return _MonitorIndexColumn;
            }
            set
            {
                _MonitorIndexColumn = value;
                NotifyPropertyChanged("MonitorIndexColumn");
            }
        }

        /// <summary>
        /// Backing field _MonitorIndexRow is declared near the top of the class.
        /// </summary>
        public int MonitorIndexRow
        {
            get
            {
                return _MonitorIndexRow;
            }
            set
            {
                _MonitorIndexRow = value;
                NotifyPropertyChanged("MonitorIndexRow");
            }
        }

        private DisplayType _Type;
        public DisplayType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                NotifyPropertyChanged("Type");
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private Guid _Id;
        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Assigns backing fields directly, so construction raises no PropertyChanged and writes no
        /// settings; monitorIndex becomes the column and monitorIndexRow the row.
        /// </summary>
        public Monitor(DisplayType type, String name, Guid id, int systemIndex, int monitorIndex, int monitorIndexRow, bool visible)
        {
            _ImageNotInitializedMonitor = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.NotConnectedMonitor;
            _ImageNotAuthorizedMonitor = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Resources.NotAuthorizedMonitor;
            _SystemScreenIndex = systemIndex;
            _VisibleGlobal = visible;
            _Type = type;
            _Name = name;
            _Id = id;
            _MonitorIndexColumn = monitorIndex;
            _MonitorIndexRow = monitorIndexRow;
            _VisibleLocal = getVisibilityLocal(id);
            toolTipPreviewForm = new MonitorToolTipForm(this);
            toolTipPreviewForm.Visible = false;
            statusMessage = _Name;
        }

        /// <summary>
        /// Finds the first monitorconfig element under clientcontrolroomconfig whose id matches the
        /// Guid ignoring case, and parses its mon_visibility_local attribute; with no match the
        /// monitor counts as visible.
        /// </summary>
        private bool getVisibilityLocal(Guid id)
        {
            var xmlString = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Settings.Default.MonitorLocalConfig;

            var doc = new XmlDocument();
            doc.LoadXml(xmlString);
            var root = doc.SelectSingleNode("clientcontrolroomconfig");

            var monitors = root.SelectNodes("monitorconfig");

            foreach (XmlNode m in monitors)
            {
                if (m.Attributes["id"] != null && m.Attributes["id"].InnerText.ToLower().Equals(id.ToString().ToLower()))
                {
                    // Boolean.Parse accepts the "True" and "False" text that setVisibilityLocal
                    // writes through bool.ToString.
                    bool result = Boolean.Parse(m.Attributes["mon_visibility_local"].InnerText);
                    return result;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the stored XML, sets the visibility on every element with this id or adds a new
        /// element when none matches, then saves the settings at once.
        /// </summary>
        private void setVisibilityLocal(Guid id, bool visible)
        {
            var xmlString = global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Settings.Default.MonitorLocalConfig;

            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(xmlString);
            }
            catch (Exception)
            {
                // When the stored text does not load as XML, work starts from a new document
                // holding only the root element, so earlier content is replaced on save.
                var root = doc.CreateElement("clientcontrolroomconfig");
                doc.AppendChild(root);
            }

            bool isSet = false;

            var rootL = doc.SelectSingleNode("clientcontrolroomconfig");

            var monitors = rootL.SelectNodes("monitorconfig");

            // The loop does not stop at the first match, so duplicate entries for one id are all
            // updated.
            foreach (XmlNode m in monitors)
            {
                if (m.Attributes["id"].InnerText.ToLower().Equals(id.ToString().ToLower()))
                {
                    m.Attributes["mon_visibility_local"].InnerText = visible.ToString();
                    isSet = true;
                }
            }

            if (!isSet)
            {
                var monitor = doc.CreateElement("monitorconfig");
                monitor.SetAttribute("id", id.ToString());
                monitor.SetAttribute("mon_visibility_local", visible.ToString());
                rootL.AppendChild(monitor);
            }

            // Writes the whole document back as one string, then persists the user settings.
            global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Settings.Default.MonitorLocalConfig = doc.InnerXml;
            global::BellaLix.MIPPlugin.SmartControlRoom.Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Rebuilds the status text from the displayed items and raises DisplayedCamerasChange, but
        /// does nothing, not even the text, when no handler is attached.
        /// </summary>
        protected void updateCurrentDisplays()
        {
            if (DisplayedCamerasChange != null)
            {
                statusMessage = MapContentControlResources.MonitorPrevLblConnectedTo + "\n";
                // Each item wraps the text so far with a leading newline and appends the item.
                // With label L and strings "A" and "B": L+"\n", then "\nL\nA", then "\n\nL\nAB".
                if (currentDisplayedCameras.Count > 0)
                {
                    foreach (object camera in currentDisplayedCameras)
                    {
                        // Exact type checks: a subclass of MapPresetCam is not matched here and
                        // falls through to the carousel text.
                        if (camera.GetType() == typeof(string))
                        {
                            statusMessage = "\n" + statusMessage + camera?.ToString();
                        }
                        else if (camera.GetType() == typeof(MapPresetCam))
                        {
                            statusMessage = "\n" + statusMessage + (camera as MapPresetCam).CameraGuid.ToString();
                        }
                        else
                        {
                            statusMessage = "\n" + statusMessage + "Carroussel View:";
                        }
                    }
                }
                DisplayedCamerasChange(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Event data pairing a monitor id with a response string; both are set by the constructor and
    /// can be changed later.
    /// </summary>
    public class ResponseEvent : EventArgs
    {
        private Guid _MonitorId;
        public ResponseEvent(Guid monitorId, string response)
        {
            _MonitorId = monitorId;
            _Response = response;
        }

        public Guid MonitorId
        {
            get
            {
                return _MonitorId;
            }
            set
            {
                _MonitorId = value;
            }
        }

        private string _Response;
        public string Response
        {
            get
            {
                return _Response;
            }
            set
            {
                _Response = value;
            }
        }
    }
}
