using System.Drawing;
using System.Windows.Forms;

namespace BellaLix.SmartAbstractItemOverlay.Client
{
    /// <summary>
    /// Preview of the overlay label: the text in its font and colour on its background colour,
    /// painted without flicker.
    /// </summary>
    public class DoubleBufferedPanel : Panel
    {
        public string TextDraw { get; set; }
        public Color BgColorDraw { get; set; }
        public Color FgColorDraw { get; set; }
        public Font FontDraw { get; set; }

        public DoubleBufferedPanel()
        {
            DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush bg = new SolidBrush(BgColorDraw))
            {
                e.Graphics.FillRectangle(bg, ClientRectangle);
            }
            if (TextDraw != null && FontDraw != null)
            {
                using (SolidBrush fg = new SolidBrush(FgColorDraw))
                {
                    e.Graphics.DrawString(TextDraw, FontDraw, fg, 5, 5);
                }
            }
        }
    }
}
