/*
 * Hosts a WinForms control, taken from the view item manager, inside a WPF WindowsFormsHost and
 * passes that control's click and double-click events on as the view item's own click
 * notifications. Close is forwarded to the hosted control, and the view item reports itself as
 * maximizable and selectable, with no toolbar.
 */
using System.Windows;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoomAlert
{
    public partial class ControlRoomAlertViewItemWpfUserControl : ViewItemWpfUserControl
    {
        private ControlRoomAlertViewItemManager _viewItemManager;

        public ControlRoomAlertViewItemWpfUserControl(ControlRoomAlertViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;

            // InitializeComponent creates windowsFormsHost from the XAML, so it must run before
            // the host's Child is assigned.
            InitializeComponent();
            // These subscriptions let clicks inside the hosted WinForms control reach the base
            // class's click and double-click handling.
            viewItemManager.ViewItemUserControl.ExecuteFireClickEvent += ViewItemUserControl_DoFireClickEvent;
            viewItemManager.ViewItemUserControl.ExecuteFireDoubleClickEvent += ViewItemUserControl_ExecuteFireDoubleClickEvent;
            windowsFormsHost.Child = viewItemManager.ViewItemUserControl;


        }

        private void ViewItemUserControl_SetupLeaved(object sender, System.EventArgs e)
        {
            windowsFormsHost.Margin = new Thickness(5, 5, 5, 5);
        }

        private void ViewItemUserControl_SetupEntered(object sender, System.EventArgs e)
        {
            // During setup the top margin grows from 5 to 30, leaving 25 more pixels above the
            // hosted control; leaving setup restores 5 on every side.
            windowsFormsHost.Margin = new Thickness(5, 30, 5, 5);

        }

        private void ViewItemUserControl_ExecuteFireDoubleClickEvent(object sender, System.EventArgs e)
        {
            FireDoubleClickEvent();
        }


        private void ViewItemUserControl_DoFireClickEvent(object sender, System.EventArgs e)
        {
            FireClickEvent();
        }
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        public override void Init()
        {

        }
        private async void _viewItemManager_PropertyChangedEvent(object sender, System.EventArgs e)
        {
            if (_viewItemManager.IsLicenseOkey)
            {

            }
        }

        public override void Close()
        {
            // The manager owns the hosted control, so closing the view item also closes it.
            _viewItemManager.ViewItemUserControl.Close();
        }

        public override bool Maximizable
        {
            get { return true; }
        }
        public override bool Selectable
        {
            get { return true; }
        }

        public override bool Maximized
        {
            set
            {
                // The base value is set only when it changes, so repeating the same value does
                // nothing.
                if (Maximized != value)
                {
                    base.Maximized = value;
                }
            }
        }
        public override bool ShowToolbar
        {
            get { return false; }
        }
    }
}
