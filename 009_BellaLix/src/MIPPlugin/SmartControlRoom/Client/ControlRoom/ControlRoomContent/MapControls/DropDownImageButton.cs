/*
 * Draws an image button with a separate arrow strip along its right edge and opens a context menu
 * from that strip. A left press inside the strip is handled here and kept from the base button: it
 * records the arrow state, captures the mouse, and the release shows the menu only if it lands
 * back inside the strip, after which the Click that follows is swallowed. Presses elsewhere, with
 * their releases and clicks, go to the base class unchanged. Painting adds the divider, tints and
 * triangle over whatever the base draws.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client.ControlRoom.ControlRoomContent.MapControls
{
    public class DropDownImageButton : ImageButton
    {
        public ContextMenuStrip DropDownMenu { get; set; }

        private const int ArrowAreaWidth = 22;

        private bool hoverArrow;
        private bool pressedArrow;
		/// <summary>
		/// Set by a press on the arrow and cleared by the next OnClick or the arrow release, so the
		/// Click that follows an arrow press never reaches the base handler.
		/// </summary>
		private bool suppressNextClick = false;

		/// <summary>
		/// Rightmost ArrowAreaWidth pixels at full height; for a 100 px wide button this covers x
		/// 78 to 99.
		/// </summary>
		private Rectangle ArrowRect =>
            new Rectangle(Width - ArrowAreaWidth, 0, ArrowAreaWidth, Height);

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool newHover = ArrowRect.Contains(e.Location);
            // Repaints the strip only when the hover state flips, not on every move.
            if (newHover != hoverArrow)
            {
                hoverArrow = newHover;
                Invalidate(ArrowRect);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            if (hoverArrow || pressedArrow)
            {
                hoverArrow = false;
                pressedArrow = false;
                Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A left press in the strip skips base.OnMouseDown, so the base button never treats it
            // as its own press.
            if (e.Button == MouseButtons.Left && ArrowRect.Contains(e.Location))
            {
                LastMouseDownOrigin = MouseDownOrigin.Arrow;
                pressedArrow = true;
                suppressNextClick = true;   // base click handler must not fire
                Capture = true;             // keep the mouse-up even if it drifts off the arrow area
                Invalidate(ArrowRect);
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (pressedArrow)
            {
                bool releasedInside = ArrowRect.Contains(e.Location);
                pressedArrow = false;
                Capture = false;
                Invalidate(ArrowRect);

                if (releasedInside && DropDownMenu != null)
                {
                    // Aligns the menu's right edge with the button's right edge, directly below
                    // it; with Width 100 and a 60 px wide menu it opens at (40, Height).
                    DropDownMenu.Show(this, new Point(Width - DropDownMenu.Width, Height));
                }
				LastMouseDownOrigin = MouseDownOrigin.None;
				suppressNextClick = false;
			}
            else
            {
                base.OnMouseUp(e);
            }
        }

        protected override void OnClick(System.EventArgs e)
        {
            if (suppressNextClick)
            {
                suppressNextClick = false;
            }
            else
            {
                base.OnClick(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            // Divider line between image area and arrow area
            using (Pen dividerPen = new Pen(Color.FromArgb(80, ForeColor)))
            {
                int divX = Width - ArrowAreaWidth;
                g.DrawLine(dividerPen, divX, 4, divX, Height - 4);
            }

            // Hover / pressed tint over arrow area
            if (hoverArrow)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(30, Color.White)))
                {
                    g.FillRectangle(b, ArrowRect);
                }
            }
            // When the strip is both hovered and pressed, both tints are drawn and stack.
            if (pressedArrow)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(60, Color.Black)))
                {
                    g.FillRectangle(b, ArrowRect);
                }
            }

            // Small downward triangle in the centre of the arrow area
            int cx = Width - ArrowAreaWidth / 2;
            int cy = Height / 2;
            Point[] tri =
            {
                new Point(cx - 5, cy - 1),
                new Point(cx + 5, cy - 1),
                new Point(cx,     cy + 4)
            };
            using (Brush b = new SolidBrush(ForeColor))
            {
                g.FillPolygon(b, tri);
            }
        }
    }
}
