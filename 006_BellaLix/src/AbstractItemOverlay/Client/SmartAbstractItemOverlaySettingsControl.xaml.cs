/*
 * A WPF settings control that acts as its own binding source. It exposes preview properties that
 * raise PropertyChanged, so bound XAML elements refresh when they are set. It keeps the label
 * position for the name in step with six radio buttons in both directions: the LabelPosition_Name
 * setter pushes the value into the buttons, and a button's Checked handler reads the value back
 * and then calls saveAndRestart. The constructor subscribes to the update object's Update event
 * when one is given, and Close removes that subscription again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BellaLix.AbstractItemOverlay.Client
{
    /// <summary>
    /// Interaction logic for SmartAbstractItemOverlaySettingsControl.xaml
    /// </summary>

    public partial class SmartAbstractItemOverlaySettingsControl : UserControl, INotifyPropertyChanged
    {
        private BellaLix.SmartAbstractItemOverlay.SmartAbstractItemOverlayConfigUpdate _communicationObject;
        private SmartAbstractItemOverlaySettingsPanel smartAbstractItemOverlaySettingsPanel = null;

        /// <summary>
        /// Plain flag with no change notification, so bindings do not see changes to Loading.
        /// </summary>
        private bool _loading;
        public bool Loading
        {
            get { return _loading; }
            set { _loading = value; }
        }


        // --- Position in Abhängigkeit von den RadioButtons ---
        private LabelPosition lblPosition_Name;
        // Camera-Name
        public LabelPosition LabelPosition_Name
        {
            get { return lblPosition_Name; }
            // Setting IsChecked to true on a button that was unchecked raises its Checked event.
            // That runs RB_PositionName_Checked, which stores the same value and calls
            // saveAndRestart. This setter raises no PropertyChanged.
            set { lblPosition_Name = value; UpdateRadioButtonsFromEnum(); }
        }

        private bool _enableAbstractItemOverlay;
        public bool EnableAbstractItemOverlay
        {
            get { return _enableAbstractItemOverlay; }
            // The string passed must match the property name exactly, or bound elements will not
            // refresh.
            set { _enableAbstractItemOverlay = value; OnPropertyChanged("EnableAbstractItemOverlay"); }
        }

        private Brush _previewBackground;
        public Brush PreviewBackground
        {
            get { return _previewBackground; }
            set
            {
                _previewBackground = value;
                OnPropertyChanged("PreviewBackground");
            }
        }

        private Brush _previewForeground;
        public Brush PreviewForeground
        {
            get { return _previewForeground; }
            set
            {
                _previewForeground = value;
                OnPropertyChanged("PreviewForeground");
            }
        }

        private string _previewText;
        public string PreviewText
        {
            get { return _previewText; }
            set { _previewText = value; OnPropertyChanged("PreviewText"); }
        }

        private FontFamily _previewFontFamily;
        public FontFamily PreviewFontFamily
        {
            get { return _previewFontFamily; }
            set
            {
                _previewFontFamily = value;
                OnPropertyChanged("PreviewFontFamily");
            }
        }

        private double _previewFontSize;
        public double PreviewFontSize
        {
            get { return _previewFontSize; }
            set
            {
                _previewFontSize = value;
                OnPropertyChanged("PreviewFontSize");
            }
        }

        private FontWeight _previewFontWeight;
        public FontWeight PreviewFontWeight
        {
            get { return _previewFontWeight; }
            set
            {
                _previewFontWeight = value;
                OnPropertyChanged("PreviewFontWeight");
            }
        }

        private FontStyle _previewFontStyle;
        public FontStyle PreviewFontStyle
        {
            get { return _previewFontStyle; }
            set
            {
                _previewFontStyle = value;
                OnPropertyChanged("PreviewFontStyle");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// InitializeComponent must run first, because the version label and the radio buttons it
        /// creates are used later in this constructor. A null communicationObject is accepted and
        /// simply leaves the control unsubscribed.
        /// </summary>
        public SmartAbstractItemOverlaySettingsControl(BellaLix.SmartAbstractItemOverlay.SmartAbstractItemOverlayConfigUpdate communicationObject, SmartAbstractItemOverlaySettingsPanel smartAbstractItemOverlaySettingsPanel)
        {
            // --- Laden der XAML-Datei ---
            InitializeComponent();

            // --- DataContext auf this setzen, damit Binding funktioniert ---
            this.DataContext = this;

            _communicationObject = communicationObject;
            if (_communicationObject != null)
            {
                // The update object now holds a reference to this control until Close removes the
                // handler.
                _communicationObject.Update += _communicationObject_Update;
            }

            this.smartAbstractItemOverlaySettingsPanel = smartAbstractItemOverlaySettingsPanel;

            String version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            String init = "BrateVik - Smart Abstract Item Overlay";
            this._LblVersion.Text = String.Format("{0} -  Vers. {1}", init, version);

            // --- Initiales Update der RadioButtons-IsChecked in Abhängigkeit von LabelPosition
            UpdateRadioButtonsFromEnum();
        }

        private void _communicationObject_Update(object sender, BellaLix.SmartAbstractItemOverlay.SmartAbstractItemOverlayConfigUpdateEventArgs e)
        {
        }

        /// <summary>
        /// Detaches the Update handler. Any exception is swallowed, so Close never throws to its
        /// caller.
        /// </summary>
        internal void Close()
        {
            try
            {
                if (_communicationObject != null)
                {
                    _communicationObject.Update -= _communicationObject_Update;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// If lblPosition_Name equals one of the six positions, exactly one button ends up checked.
        /// Any other value leaves all six unchecked. At construction the field still holds the
        /// default value of LabelPosition.
        /// </summary>
        private void UpdateRadioButtonsFromEnum()
        {
            // Name
            _RB_TopLeft_Name.IsChecked = (lblPosition_Name == LabelPosition.TOP_LEFT);
            _RB_TopCenter_Name.IsChecked = (lblPosition_Name == LabelPosition.TOP_CENTER);
            _RB_TopRight_Name.IsChecked = (lblPosition_Name == LabelPosition.TOP_RIGHT);
            _RB_BottomLeft_Name.IsChecked = (lblPosition_Name == LabelPosition.BOTTOM_LEFT);
            _RB_BottomCenter_Name.IsChecked = (lblPosition_Name == LabelPosition.BOTTOM_CENTER);
            _RB_BottomRight_Name.IsChecked = (lblPosition_Name == LabelPosition.BOTTOM_RIGHT);
        }

        // --- RadioButton Position ---
        private void RB_PositionName_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is matched by reference. An unmatched sender leaves the position
            // unchanged, but saveAndRestart is still called. The field is written directly rather
            // than through the property, so the buttons are not updated again from inside their
            // own Checked event.
            if (sender == _RB_TopLeft_Name) lblPosition_Name = LabelPosition.TOP_LEFT;
            else if (sender == _RB_TopCenter_Name) lblPosition_Name = LabelPosition.TOP_CENTER;
            else if (sender == _RB_TopRight_Name) lblPosition_Name = LabelPosition.TOP_RIGHT;
            else if (sender == _RB_BottomLeft_Name) lblPosition_Name = LabelPosition.BOTTOM_LEFT;
            else if (sender == _RB_BottomCenter_Name) lblPosition_Name = LabelPosition.BOTTOM_CENTER;
            else if (sender == _RB_BottomRight_Name) lblPosition_Name = LabelPosition.BOTTOM_RIGHT;

            saveAndRestart();
        }

        private void saveAndRestart()
        {
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing. The handler reference is
            // read once, so a subscriber that detaches at the same moment cannot cause a null
            // call.
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }
    }
}
