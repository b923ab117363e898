/*
 * A narrow tab drawn as a rounded, theme-colored strip with an icon and vertical text. Hovering it
 * shows the shared SlidingForm just to its right, and leaving it asks the form to hide unless the
 * cursor is now over the form. The remaining members forward button lists and size limits to
 * SlidingForm.Instance, so every tab drives that same single form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform.Admin;
using System.Drawing;
using VideoOS.Platform.Messaging;
using VideoOS.Platform;
using System.Drawing.Drawing2D;
using DrawingBrush = System.Drawing.Brush;
using BellaLix.MIPPlugin.SmartControlRoom.Properties;
using BellaLix.MIPPlugin.SmartControlRoom;

namespace BellaLix.Plugin.Map.MapContentType.MapItems.SlidingPanel
{
    /// <summary>
    /// Small tab that shows the scenario form when the mouse enters it.
    /// </summary>
    public class SlidingPanel : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public SlidingPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the form's left edge at the tab's right edge and 10 pixels above its top; a 27-wide
        /// tab at screen (0,200) gives (27,190).
        /// </summary>
        private void SlidingPanel_MouseEnter(object sender, EventArgs e)
        {
            Form form = SlidingForm.Instance;

            Point pos = PointToScreen(Point.Empty);
            form.Location = new Point(pos.X + this.Width, pos.Y - 10);
            form.Visible = true;
        }

        private void SlidingPanel_MouseLeave(object sender, EventArgs e)
        {
            // The form stays open if the cursor has moved onto it, since checkHideForm tests the
            // form's own client area.
            SlidingForm.Instance.checkHideForm();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Color bgrColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.GradientStopColor;
            Color fontColor = VideoOS.Platform.Client.ClientControl.Instance.Theme.TitleBarTextColor;
            DrawingBrush brush = new SolidBrush(bgrColor);
            Pen pen = new Pen(brush);
            // As in the form, 10 is used as the arc diameter.
            DrawRoundedRectangle(g, new Rectangle(0, 0, this.Width, this.Height), 10, pen, bgrColor);

            //Paint Symbol
            g.DrawImage(Resources.ScenarioSmall, 2, 2);

            //Paint Text
            DrawingBrush brushFonts = new SolidBrush(fontColor);
            // The control's Text runs top to bottom from y 35, below the icon drawn at (2,2).
            g.DrawString(Text, new Font("Arial", 8), brushFonts, new Point(5, 35), new StringFormat(StringFormatFlags.DirectionVertical));
        }

        private void DrawRoundedRectangle(Graphics gfx, Rectangle Bounds, int CornerRadius, Pen DrawPen, Color FillColor)
        {
            try
            {
                int strokeOffset = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
                Bounds = Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);
                DrawPen.EndCap = DrawPen.StartCap = LineCap.Round;

                GraphicsPath gfxPath = new GraphicsPath();
                gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
                gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                gfx.FillPath(new SolidBrush(FillColor), gfxPath);
                gfx.DrawPath(DrawPen, gfxPath);
            }
            catch (Exception) { }
        }

        internal void UpdateScenarios(List<Button> scenarioButtons)
        {
            // The form rebuilds its layout only when the list is non-empty.
            SlidingForm.Instance.UpdateButtons(scenarioButtons);
        }

        public int ScenarioButtonAmount
        {
            get
            {
                return SlidingForm.Instance.ScenarioButtons.Count;
            }
        }

        /// <summary>
        /// Write-only, and it goes through the form's MaxSize rule, which ignores the value while
        /// pinned; SetMaxSize bypasses that rule.
        /// </summary>
        public Size MaxSize
        {
            set
            {
                SlidingForm.Instance.MaxSize = value;
            }
        }

        internal void SetMaxSize(Size size)
        {
            SlidingForm.Instance.SetMaxSize(size);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Default 27x99 tab with a transparent background, wired to the enter and leave handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SlidingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Name = "SlidingPanel";
            this.Size = new System.Drawing.Size(27, 99);
            this.MouseEnter += new System.EventHandler(this.SlidingPanel_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.SlidingPanel_MouseLeave);
            this.ResumeLayout(false);
        }
    }
}
