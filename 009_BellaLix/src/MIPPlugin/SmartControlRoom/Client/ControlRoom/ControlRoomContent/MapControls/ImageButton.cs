/*
 * Draws a clickable control itself and keeps two flags, Hovering and Pressed, that mouse and
 * keyboard handlers set and clear, calling Invalidate after each change so OnPaint redraws.
 * OnPaint draws layers in order: a background image with a white border or a BackColor fill, then
 * one translucent overlay for hover or press, then centred text, then a focus rectangle. Click is
 * raised in two ways: on a left-button release inside the bounds after a body press, or on a Space
 * or Return release that follows a matching key-down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.ControlRoomContent.MapControls
{
    public class ImageButton : Control
    {
        /// <summary>
        /// Records where the current mouse press began; OnMouseUp raises Click only when this is
        /// Body.
        /// </summary>
        protected enum MouseDownOrigin
        {
            None,
            Body,
            Arrow,
        }

        protected bool Hovering { get; private set; }

        protected bool Pressed { get; private set; }

        protected MouseDownOrigin LastMouseDownOrigin = MouseDownOrigin.None;

        public ImageButton()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer route all drawing through
            // OnPaint into a back buffer, which avoids flicker. ResizeRedraw repaints when the
            // size changes, so the centred text and the border follow the new size. Selectable,
            // together with TabStop, lets the control take focus, and keyboard clicks need focus.
            SetStyle(
                ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer,
                true);

            this.BackColor = SystemColors.Control;
            this.ForeColor = SystemColors.ControlText;

            this.TabStop = true;

            this.Cursor = Cursors.Hand;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.Hovering = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            this.Hovering = false;
            // If a MouseLeave arrives after a press, Pressed is already false at release, so
            // OnMouseUp raises no Click.
            this.Pressed = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.LastMouseDownOrigin = MouseDownOrigin.Body;

                this.Pressed = true;
                // Capturing the mouse sends the later mouse-up here even when the button is
                // released outside, so the reset in OnMouseUp always runs.
                this.Capture = true;
                this.Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The location is in client coordinates, so releasing at (-5, 10) on a 100x40
                // button gives false and no Click is raised.
                bool MouseWithinControl = this.ClientRectangle.Contains(e.Location);
                if (this.Pressed && (this.LastMouseDownOrigin == MouseDownOrigin.Body) && MouseWithinControl)
                {
                    this.OnClick(EventArgs.Empty);
                }

                // Every left release resets the state, whether or not a Click was raised.
                this.Pressed = false;
                this.LastMouseDownOrigin = MouseDownOrigin.None;
                this.Capture = false;
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
            {
                this.Pressed = true;
                this.Invalidate();
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Requiring Pressed means a key-up with no matching key-down here does not click, for
            // example when focus arrives while the key is already held.
            if ((e.KeyCode == Keys.Space || e.KeyCode == Keys.Return) && this.Pressed)
            {
                this.Pressed = false;
                OnClick(EventArgs.Empty);
                this.Invalidate();
            }
            base.OnKeyUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            //// Background
            if (this.BackgroundImage != null)
            {
                graphics.DrawImage(this.BackgroundImage, this.ClientRectangle);
                Pen p = new Pen(Brushes.White);
                p.Width = 1;
                // The rectangle is shrunk by the pen width so its right and bottom edges stay
                // visible: a 100x40 control gets a 99x39 outline that covers pixels 0 to 99
                // across.
                graphics.DrawRectangle(p, new Rectangle(this.ClientRectangle.Location, new Size(this.ClientRectangle.Size.Width - (int)p.Width, this.ClientRectangle.Height - (int)p.Width)));
            }
            else
            {
                using (Brush brush = new SolidBrush(this.BackColor))
                {
                    graphics.FillRectangle(brush, this.ClientRectangle);
                }
            }

            // Hover Effect
            if (this.Hovering && !this.Pressed)
            {
                // A white overlay at alpha 30 lightens the control on hover; the !Pressed test
                // keeps it from stacking with the dark press overlay.
                using (Brush brush = new SolidBrush(Color.FromArgb(30, Color.White)))
                {
                    graphics.FillRectangle(brush, ClientRectangle);
                }
            }

            // Pressed Effect
            if (this.Pressed)
            {
                using (Brush brush = new SolidBrush(Color.FromArgb(60, Color.Black)))
                {
                    graphics.FillRectangle(brush, this.ClientRectangle);
                }
            }

            // Text
            TextRenderer.DrawText(graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);

            // Focus Rectangle
            if (this.Focused)
            {
                Rectangle rect = this.ClientRectangle;
                // Inflate(-4, -4) shrinks each side by 4: a 100x40 client area becomes 92x32 at
                // (4, 4).
                rect.Inflate(-4, -4);
                ControlPaint.DrawFocusRectangle(graphics, rect);
            }
        }

    }
}
