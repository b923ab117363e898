/*
 * A WPF view item hosts a Windows Forms control supplied by its manager inside windowsFormsHost.
 * It re-raises the hosted control's click and double-click events as the view item's own, and it
 * changes the host margin when the control enters or leaves setup. Close is passed on to the
 * hosted control.
 */
using System.Windows;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    /// <summary>
    /// Interaction logic for ControlRoomViewItemWpfUserControl.xaml
    /// </summary>
    public partial class ControlRoomViewItemWpfUserControl : ViewItemWpfUserControl
    {
        /// <summary>
        /// Supplies the hosted control and the IsLicenseOkey flag read in the property-change
        /// handler.
        /// </summary>
        private ControlRoomViewItemManager _viewItemManager;

        public ControlRoomViewItemWpfUserControl(ControlRoomViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;

            // This must run before windowsFormsHost is used, because the host is created from the
            // XAML here and would be null before this call.
            InitializeComponent();

            // Clicks land on the Windows Forms content, so they are forwarded here to let the
            // surrounding view see them as clicks on this item.
            viewItemManager.ViewItemUserControl.ExecuteFireClickEvent += ViewItemUserControl_DoFireClickEvent;
            viewItemManager.ViewItemUserControl.ExecuteFireDoubleClickEvent += ViewItemUserControl_ExecuteFireDoubleClickEvent;

            viewItemManager.ViewItemUserControl.SetupEntered += ViewItemUserControl_SetupEntered;
            viewItemManager.ViewItemUserControl.SetupLeaved += ViewItemUserControl_SetupLeaved;

            // The host is given the control only after all event subscriptions are in place.
            windowsFormsHost.Child = viewItemManager.ViewItemUserControl;
        }

        void ViewItemUserControl_SetupLeaved(object sender, System.EventArgs e)
        {
            // After setup, an even 5-pixel border is restored on every side.
            this.windowsFormsHost.Margin = new Thickness(5, 5, 5, 5);
        }

        void ViewItemUserControl_SetupEntered(object sender, System.EventArgs e)
        {
            // During setup, the 30-pixel top margin leaves space above the hosted control.
            this.windowsFormsHost.Margin = new Thickness(5, 30, 5, 5);
        }

        void ViewItemUserControl_ExecuteFireDoubleClickEvent(object sender, System.EventArgs e)
        {
            FireDoubleClickEvent();
        }

        void ViewItemUserControl_DoFireClickEvent(object sender, System.EventArgs e)
        {
            FireClickEvent();
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        public override void Init() { }

        private async void _viewItemManager_PropertyChangedEvent(object sender, System.EventArgs e)
        {
            if (_viewItemManager.IsLicenseOkey)
            {
                
            }
        }

        /// <summary>
        /// Closing the view item closes the hosted Windows Forms control too.
        /// </summary>
        public override void Close()
        {
            this._viewItemManager.ViewItemUserControl.Close();
        }

        public override bool Maximizable => true;

        public override bool Selectable => true;

        /// <summary>
        /// Only the setter is overridden; assigning the value it already has does not reach the
        /// base setter.
        /// </summary>
        public override bool Maximized
        {
            set
            {
                if (base.Maximized != value)
                {
                    base.Maximized = value;
                }
            }
        }

        public override bool ShowToolbar => false;
    }
}
