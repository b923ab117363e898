/*
 * A PictureBox that paints a solid border of the same colour and width on all four sides after the
 * image. It can also tint its background while the mouse is over it. The constructor turns on user
 * painting with double buffering, so borders redraw without flicker.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BellaLix.MIPPlugin.SmartControlRoom.Client
{
    public class PicturePanel : System.Windows.Forms.PictureBox
    {
        private int valBorderWidth = 0;
        public int BorderWidth
        {
            get { return valBorderWidth; }
            // Refresh forces an immediate repaint, so the new width shows at once.
            set { valBorderWidth = value; this.Refresh(); }
        }

        private Color valBorderColor = Color.Transparent;
        public Color BorderColor
        {
            get { return valBorderColor; }
            // There is no repaint here: a colour change appears at the next paint, for example
            // after BorderWidth is set.
            set { valBorderColor = value; }
        }

        private bool _hasClickControl = false;
        public PicturePanel()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
        public bool HasClickControl1
        {
            get { return _hasClickControl; }
            set
            {
                _hasClickControl = value;
                // Enabling attaches the hover handlers and disabling detaches them. Hovering sets
                // the control colour, and leaving restores transparency.
                if (_hasClickControl)
                {
                    this.MouseEnter += new EventHandler(PicturePanel_MouseEnter);
                    this.MouseLeave += new EventHandler(PicturePanel_MouseLeave);
                }
                else
                {
                    this.MouseEnter -= new EventHandler(PicturePanel_MouseEnter);
                    this.MouseLeave -= new EventHandler(PicturePanel_MouseLeave);
                }
            }
        }

        private void PicturePanel_MouseLeave(object sender, EventArgs e)
        {
            this.BackColor = Color.Transparent;
        }

        private void PicturePanel_MouseEnter(object sender, EventArgs e)
        {
            this.BackColor = SystemColors.Control;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The border is drawn around the client rectangle, so a partial repaint keeps it
            // at the control edges.
            ControlPaint.DrawBorder(
                e.Graphics, this.ClientRectangle,
                BorderColor, valBorderWidth, ButtonBorderStyle.Solid,
                BorderColor, valBorderWidth, ButtonBorderStyle.Solid,
                BorderColor, valBorderWidth, ButtonBorderStyle.Solid,
                BorderColor, valBorderWidth, ButtonBorderStyle.Solid
                );
        }
    }
}
