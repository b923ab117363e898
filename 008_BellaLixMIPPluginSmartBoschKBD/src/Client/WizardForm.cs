using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.BoschKBD.Client
{
    /// <summary>
    /// The pick list shown while a mode key is held: numbered entries (events, presets, views or
    /// cameras), the dial moves the selection and enter takes the selected entry's number.
    /// The form lives on its own UI thread, so the keyboard and timer threads can drive it; the
    /// selection is kept here as well, so reading it never waits for that thread.
    /// </summary>
    public class WizardForm : Form
    {
        private static WizardForm _instance;
        private static readonly object _instanceLock = new object();

        private readonly List<string> _keys = new List<string>();
        private int _selectedIndex = -1;
        private Label _titleLabel;
        private ListBox _entryListBox;

        public static WizardForm Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                    {
                        ManualResetEvent created = new ManualResetEvent(false);
                        Thread thread = new Thread(() =>
                        {
                            _instance = new WizardForm();
                            IntPtr handle = _instance.Handle;
                            created.Set();
                            Application.Run();
                        });
                        thread.IsBackground = true;
                        thread.Name = "Keyboard wizard";
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.Start();
                        created.WaitOne();
                    }
                    return _instance;
                }
            }
        }

        public WizardForm()
        {
            _titleLabel = new Label();
            _entryListBox = new ListBox();
            SuspendLayout();
            _titleLabel.Dock = DockStyle.Top;
            _titleLabel.Height = 32;
            _titleLabel.Font = new Font("Arial", 12F, FontStyle.Bold);
            _titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            _entryListBox.Dock = DockStyle.Fill;
            _entryListBox.Font = new Font("Arial", 11F);
            _entryListBox.IntegralHeight = false;
            _entryListBox.SelectedIndexChanged += new EventHandler(_entryListBox_SelectedIndexChanged);
            Controls.Add(_entryListBox);
            Controls.Add(_titleLabel);
            ClientSize = new Size(320, 360);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Text = "Keyboard";
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the entries, each a pair of the number to enter and its text; the first is
        /// selected.
        /// </summary>
        public void showWizard(string title, List<KeyValuePair<string, string>> entries)
        {
            lock (_keys)
            {
                _keys.Clear();
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    _keys.Add(entry.Key);
                }
                _selectedIndex = _keys.Count > 0 ? 0 : -1;
            }
            BeginInvoke(new Action(() =>
            {
                _titleLabel.Text = title;
                _entryListBox.Items.Clear();
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    _entryListBox.Items.Add(entry.Key + " - " + entry.Value);
                }
                lock (_keys)
                {
                    _entryListBox.SelectedIndex = _selectedIndex < entries.Count ? _selectedIndex : -1;
                }
                Show();
            }));
        }

        public void hideWizard()
        {
            lock (_keys)
            {
                _keys.Clear();
                _selectedIndex = -1;
            }
            BeginInvoke(new Action(Hide));
        }

        /// <summary>
        /// Moves the selection by the dial's steps, stopping at the first and the last entry.
        /// </summary>
        public void doScroll(int steps)
        {
            int index;
            lock (_keys)
            {
                if (_keys.Count == 0)
                {
                    return;
                }
                _selectedIndex = Math.Max(0, Math.Min(_keys.Count - 1, _selectedIndex + steps));
                index = _selectedIndex;
            }
            BeginInvoke(new Action(() =>
            {
                if (index < _entryListBox.Items.Count)
                {
                    _entryListBox.SelectedIndex = index;
                }
            }));
        }

        /// <summary>
        /// The number of the selected entry, empty when the list is empty or hidden.
        /// </summary>
        public string getSelectedKey()
        {
            lock (_keys)
            {
                return _selectedIndex >= 0 ? _keys[_selectedIndex] : string.Empty;
            }
        }

        private void _entryListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A click with the mouse (or the joystick as mouse) selects too.
            lock (_keys)
            {
                if (_entryListBox.SelectedIndex >= 0 && _entryListBox.SelectedIndex < _keys.Count)
                {
                    _selectedIndex = _entryListBox.SelectedIndex;
                }
            }
        }
    }
}
