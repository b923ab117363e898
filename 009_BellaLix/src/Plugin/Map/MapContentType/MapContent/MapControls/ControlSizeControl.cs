using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.Plugin.Map.MapContentType.MapContent.MapControls
{
    /// <summary>
    /// Resize handle for the map items in setup mode. When the mouse enters a wired item, a grip
    /// is shown at its bottom-right corner; dragging the grip resizes the item, and letting it go
    /// raises SizeChangedEvent with the item as sender.
    /// </summary>
    public class ControlSizeControl
    {
        private const int GripSize = 9;
        private const int MinSize = 10;

        private readonly List<Control> _wiredControls = new List<Control>();
        private Panel _grip;
        private Control _gripOwner;
        private Point _mouseStart;
        private Size _sizeStart;
        private bool _resizing = false;

        public event EventHandler SizeChangedEvent;

        /// <summary>
        /// Makes the control resizable inside the container (the map it sits on).
        /// </summary>
        public void WireControl(Control control, Control container)
        {
            if (control == null || _wiredControls.Contains(control))
            {
                return;
            }
            _wiredControls.Add(control);
            control.MouseEnter += control_MouseEnter;
        }

        /// <summary>
        /// The control is no longer resizable (it is removed from the map).
        /// </summary>
        public void RemoveControl(Control control)
        {
            if (control == null)
            {
                return;
            }
            control.MouseEnter -= control_MouseEnter;
            _wiredControls.Remove(control);
            if (_gripOwner == control)
            {
                Remove();
            }
        }

        /// <summary>
        /// Hides the grip.
        /// </summary>
        public void Remove()
        {
            _resizing = false;
            _gripOwner = null;
            if (_grip != null)
            {
                _grip.Visible = false;
            }
        }

        /// <summary>
        /// Unwires every control and drops the grip (leaving setup mode).
        /// </summary>
        public void Close()
        {
            foreach (Control control in _wiredControls.ToArray())
            {
                RemoveControl(control);
            }
            if (_grip != null)
            {
                if (_grip.Parent != null)
                {
                    _grip.Parent.Controls.Remove(_grip);
                }
                _grip.Dispose();
                _grip = null;
            }
        }

        private void control_MouseEnter(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (_resizing || control == null || control.Parent == null)
            {
                return;
            }
            if (_grip == null)
            {
                _grip = new Panel();
                _grip.Size = new Size(GripSize, GripSize);
                _grip.BackColor = Color.Orange;
                _grip.Cursor = Cursors.SizeNWSE;
                _grip.MouseDown += grip_MouseDown;
                _grip.MouseMove += grip_MouseMove;
                _grip.MouseUp += grip_MouseUp;
            }
            if (_grip.Parent != control.Parent)
            {
                if (_grip.Parent != null)
                {
                    _grip.Parent.Controls.Remove(_grip);
                }
                control.Parent.Controls.Add(_grip);
            }
            _gripOwner = control;
            placeGrip();
            _grip.Visible = true;
            _grip.BringToFront();
        }

        private void placeGrip()
        {
            _grip.Location = new Point(_gripOwner.Right - GripSize / 2, _gripOwner.Bottom - GripSize / 2);
        }

        private void grip_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _gripOwner == null)
            {
                return;
            }
            _resizing = true;
            _mouseStart = Control.MousePosition;
            _sizeStart = _gripOwner.Size;
        }

        private void grip_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_resizing || _gripOwner == null)
            {
                return;
            }
            Point now = Control.MousePosition;
            _gripOwner.Size = new Size(Math.Max(MinSize, _sizeStart.Width + now.X - _mouseStart.X),
                Math.Max(MinSize, _sizeStart.Height + now.Y - _mouseStart.Y));
            placeGrip();
        }

        private void grip_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_resizing || _gripOwner == null)
            {
                return;
            }
            _resizing = false;
            if (_gripOwner.Size != _sizeStart && SizeChangedEvent != null)
            {
                SizeChangedEvent(_gripOwner, EventArgs.Empty);
            }
        }
    }
}
