using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.Licensing
{
    /// <summary>
    /// Asks for the X-Display site licence activation code the vendor gives for the request
    /// number and the site's licence code (shown as "number -> XXX-SLC"). OK is the dialog result
    /// only when the code entered passes the licence control check for that request; any other
    /// code is refused and the dialog stays open.
    /// </summary>
    internal class ActivationCodeForm : Form
    {
        private int _randomNumber;
        private string _slc;
        private long _dateTicks;

        private Label _LblRequest;
        private Label _LblDeadline;
        private TextBox _TxtCode;
        private Label _LblError;
        private Button _BtnOk;
        private Button _BtnCancel;

        public ActivationCodeForm(int randomNumber, string slc, long dateTicks)
        {
            _randomNumber = randomNumber;
            _slc = slc;
            _dateTicks = dateTicks;
            InitializeComponent();

            _LblRequest.Text = "Activation code for " + randomNumber + " -> XXX-" + slc + ":";
            DateTime deadline = new DateTime(Math.Max(0, Math.Min(DateTime.MaxValue.Ticks, dateTicks)));
            _LblDeadline.Text = deadline < DateTime.Now
                ? "The activation period has ended on " + deadline.ToShortDateString() + "."
                : "Activate before " + deadline.ToShortDateString() + ".";
        }

        /// <summary>
        /// The code is checked with the licence control against the site's licence code and the
        /// request number; dashes and spaces in the entry are ignored.
        /// </summary>
        internal bool isValidCode(string code)
        {
            string id = (code ?? "").Replace("-", "").Replace(" ", "").ToUpperInvariant();
            if (id.Length != 8)
            {
                return false;
            }
            try
            {
                return zalvedor.net.ControlChecker.Control(id, _slc, _randomNumber.ToString()) == 1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void _BtnOk_Click(object sender, EventArgs e)
        {
            if (isValidCode(_TxtCode.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                _LblError.Text = "The activation code is not valid.";
            }
        }

        private void InitializeComponent()
        {
            _LblRequest = new Label();
            _LblDeadline = new Label();
            _TxtCode = new TextBox();
            _LblError = new Label();
            _BtnOk = new Button();
            _BtnCancel = new Button();

            _LblRequest.Location = new Point(12, 12);
            _LblRequest.Size = new Size(380, 20);
            _LblDeadline.Location = new Point(12, 36);
            _LblDeadline.Size = new Size(380, 20);
            _TxtCode.Location = new Point(12, 62);
            _TxtCode.Size = new Size(200, 20);
            _LblError.Location = new Point(12, 90);
            _LblError.Size = new Size(380, 20);
            _LblError.ForeColor = Color.Firebrick;

            _BtnOk.Text = "OK";
            _BtnOk.Location = new Point(236, 118);
            _BtnOk.Click += new EventHandler(_BtnOk_Click);
            _BtnCancel.Text = "Cancel";
            _BtnCancel.Location = new Point(317, 118);
            _BtnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(_LblRequest);
            Controls.Add(_LblDeadline);
            Controls.Add(_TxtCode);
            Controls.Add(_LblError);
            Controls.Add(_BtnOk);
            Controls.Add(_BtnCancel);

            AcceptButton = _BtnOk;
            CancelButton = _BtnCancel;
            ClientSize = new Size(404, 152);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "X-Display Site License activation";
        }
    }
}
