using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Alert.AlertContentType.AlertContent
{
    /// <summary>
    /// Small topmost box shown over the alarm list while the alarm puller is suspended. Its
    /// button raises SuspendModeHandler, which the alarm view item uses to switch suspend mode.
    /// One form for the process; getInstance moves it to the location given.
    /// </summary>
    public class AlertSuspendForm : Form
    {
        private static AlertSuspendForm instance;
        private Label _LblSuspended;
        private Button _BtnResume;

        public event EventHandler SuspendModeHandler;

        private AlertSuspendForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(220, 70);
            BackColor = Color.FromArgb(60, 60, 60);

            _LblSuspended = new Label();
            _LblSuspended.Text = "Alarm puller suspended";
            _LblSuspended.ForeColor = Color.WhiteSmoke;
            _LblSuspended.Dock = DockStyle.Top;
            _LblSuspended.Height = 30;
            _LblSuspended.TextAlign = ContentAlignment.MiddleCenter;

            _BtnResume = new Button();
            _BtnResume.Text = "Resume Alarm puller";
            _BtnResume.ForeColor = Color.WhiteSmoke;
            _BtnResume.FlatStyle = FlatStyle.Flat;
            _BtnResume.Dock = DockStyle.Bottom;
            _BtnResume.Height = 32;
            _BtnResume.Click += new EventHandler(_BtnResume_Click);

            Controls.Add(_BtnResume);
            Controls.Add(_LblSuspended);
        }

        public static AlertSuspendForm getInstance(Point location)
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new AlertSuspendForm();
            }
            instance.Location = location;
            return instance;
        }

        private void _BtnResume_Click(object sender, EventArgs e)
        {
            if (SuspendModeHandler != null)
            {
                SuspendModeHandler(this, e);
            }
        }
    }
}
