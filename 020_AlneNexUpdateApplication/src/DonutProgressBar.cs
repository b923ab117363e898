using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace AlneNexUpdateApplication
{
    /// <summary>
    /// Ring-shaped progress bar: Value runs from 0 to 100 and fills the ring clockwise from the top.
    /// </summary>
    public class DonutProgressBar : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(DonutProgressBar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, null, (d, v) => Math.Max(0.0, Math.Min(100.0, (double)v))));

        public DonutProgressBar()
        {
            Width = 150;
            Height = 150;
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double thickness = 14;
            double radius = (Math.Min(ActualWidth, ActualHeight) - thickness) / 2;
            Point center = new Point(ActualWidth / 2, ActualHeight / 2);
            dc.DrawEllipse(null, new Pen(Brushes.LightGray, thickness), center, radius, radius);

            double angle = Value / 100.0 * 360.0;
            if (angle >= 359.99)
            {
                dc.DrawEllipse(null, new Pen(Brushes.SteelBlue, thickness), center, radius, radius);
            }
            else if (angle > 0)
            {
                double rad = (angle - 90) * Math.PI / 180.0;
                Point start = new Point(center.X, center.Y - radius);
                Point end = new Point(center.X + radius * Math.Cos(rad), center.Y + radius * Math.Sin(rad));
                StreamGeometry arc = new StreamGeometry();
                using (StreamGeometryContext ctx = arc.Open())
                {
                    ctx.BeginFigure(start, false, false);
                    ctx.ArcTo(end, new Size(radius, radius), 0, angle > 180, SweepDirection.Clockwise, true, false);
                }
                dc.DrawGeometry(null, new Pen(Brushes.SteelBlue, thickness) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round }, arc);
            }

            FormattedText text = new FormattedText(((int)Value) + " %", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 20, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(text, new Point(center.X - text.Width / 2, center.Y - text.Height / 2));
        }
    }
}
