/*
 * Shows a modal tool window with six video display check boxes, exposed as bool properties, and
 * three application buttons. Any check box change immediately raises UpdateRequestEventHandler,
 * and each subscriber is called on its own thread when it needs that. Each application button
 * records its choice in CustomReturnResult and ends the dialog with OK, so callers check that
 * value after ShowDialog returns.
 */
using System;
using System.Windows.Forms;


namespace SELRANO.Milestone.SmartXDisplay.UI.Menu
{
    public partial class CustomMenuForm : Form
    {
        public event EventHandler UpdateRequestEventHandler;

        public enum CustomReturn
        {
            Options,
            Restart,
            Exit,
            None,
            StartupSettings
        }

        public CustomReturn CustomReturnResult { get { return _CustomReturn; } }

        /// <summary>
        /// Only the three application buttons change this, so closing with the Close button or the
        /// window frame leaves None.
        /// </summary>
        private CustomReturn _CustomReturn = CustomReturn.None;

        public CustomMenuForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Form.ShowDialog so a choice from an earlier showing does not carry over; a call
        /// made through a Form reference skips this reset.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            _CustomReturn = CustomReturn.None;
            return base.ShowDialog();
        }

        /// <summary>
        /// Setting any of these properties to a different value fires CheckedChanged and thus an
        /// update request, so handlers attached before the form is initialised receive those too.
        /// </summary>
        public bool FullScreen
        {
            get { return chkFullScreen.Checked; }
            set { chkFullScreen.Checked = value; }
        }

        public bool KeepAspect
        {
            get { return chkKeepAspect.Checked; }
            set { chkKeepAspect.Checked = value; }
        }

        public bool ShowHeader
        {
            get { return chkShowHeader.Checked; }
            set { chkShowHeader.Checked = value; }
        }

        public bool ShowIndicator
        {
            get { return chkShowIndicator.Checked; }
            set { chkShowIndicator.Checked = value; }
        }

        public bool ShowFrameRate
        {
            get { return chkShowFramerate.Checked; }
            set { chkShowFramerate.Checked = value; }
        }

        public bool ShowCameraName
        {
            get { return chkShowCameraName.Checked; }
            set { chkShowCameraName.Checked = value; }
        }

        private void fireUpdateRequestedEvent()
        {
            if (UpdateRequestEventHandler != null)
            {
                EventArgs e = new EventArgs();
                // Each subscriber is called separately, so one can be marshalled to its own UI
                // thread and one failure does not stop the rest.
                foreach (EventHandler handler in UpdateRequestEventHandler.GetInvocationList())
                {
                    var synchronizer = handler.Target as System.ComponentModel.ISynchronizeInvoke;

                    try
                    {
                        // Invoke blocks until the target thread has run the handler; other targets
                        // are called directly.
                        if (synchronizer != null && synchronizer.InvokeRequired)
                        {
                            synchronizer.Invoke(handler, new object[] {this, e});
                        }
                        else
                        {
                            handler.Invoke(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A handler's exception is written to the console and otherwise dropped.
                        Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// All six check boxes share this handler, and subscribers get this form as sender, so they
        /// read the new states through the properties.
        /// </summary>
        private void item_CheckedChanged(object sender, System.EventArgs e)
        {
            fireUpdateRequestedEvent();
        }


        private void btnOptions_Click(object sender, System.EventArgs e)
        {
            _CustomReturn = CustomReturn.Options;
            // ShowDialog returns OK for all three buttons; CustomReturnResult tells them apart.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnRestart_Click(object sender, System.EventArgs e)
        {
            _CustomReturn = CustomReturn.Restart;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            _CustomReturn = CustomReturn.Exit;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
