/*
 * Wraps three small image buttons (previous, pause toggle, next) in a panel and re-raises their
 * clicks, pause toggles and mouse entries as public events, so the host decides what each does.
 * The pause state can be read back at any time through IsPaused.
 */
using System;
using System.Windows.Forms;
using SELRANO.Milestone.SmartXDisplay.Properties;

namespace SELRANO.Milestone.SmartXDisplay.UI.Carroussel
{
    public partial class CarrousselToolPanel : UserControl
    {
        public event EventHandler FirePauseCheckedEventHandler;
        public event EventHandler FirePreviousClickedEventHandler;
        public event EventHandler FireNextClickedEventHandler;
        public event EventHandler FireMouseEnterEventHandler;

        public CarrousselToolPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True while the toggle is down; the designer leaves it unchecked, so the panel starts
        /// unpaused.
        /// </summary>
        public bool IsPaused
        {
            get { return _ChkBtnPause.Checked; }
        }

        private void _ChkBtnPause_CheckedChanged(object sender, EventArgs e)
        {
            // Checked means paused, so the button then shows the play image to offer resuming;
            // unchecked shows pause again.
            if (_ChkBtnPause.Checked)
            {
                _ChkBtnPause.Image = Resources.play;
            }
            else
            {
                _ChkBtnPause.Image = Resources.pause;
            }

            if (FirePauseCheckedEventHandler != null)
            {
                // Forwards the inner check box as sender, not this panel.
                FirePauseCheckedEventHandler(sender, e);
            }
        }

        private void _BtnPrevious_Click(object sender, EventArgs e)
        {
            if (FirePreviousClickedEventHandler != null)
            {
                FirePreviousClickedEventHandler(sender, e);
            }
        }

        private void _BtnNext_Click(object sender, EventArgs e)
        {
            if (FireNextClickedEventHandler != null)
            {
                FireNextClickedEventHandler(sender, e);
            }
        }

        /// <summary>
        /// All three controls are wired to this handler, so entering any of them raises
        /// FireMouseEnterEventHandler.
        /// </summary>
        private void _BtnPrevious_MouseEnter(object sender, EventArgs e)
        {
            if (FireMouseEnterEventHandler != null)
            {
                FireMouseEnterEventHandler(sender, e);
            }
        }
    }
}
