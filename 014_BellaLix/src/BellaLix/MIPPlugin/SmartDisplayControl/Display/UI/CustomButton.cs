using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BellaLix.MIPPlugin.SmartDisplayControl.Display.UI
{
    /// <summary>
    /// A display tile: the display's picture with its name below, on a coloured panel.
    /// </summary>
    public class CustomButton : UserControl
    {
        public CustomButton()
        {
            MonitorImage = new Image { Stretch = Stretch.Uniform, Margin = new Thickness(4, 4, 4, 0) };
            MonitorName = new TextBlock
            {
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(2)
            };
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(MonitorName, 1);
            grid.Children.Add(MonitorImage);
            grid.Children.Add(MonitorName);
            Background = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(3), Child = grid };
            Content = Background;
        }

        public TextBlock MonitorName { get; private set; }

        public Image MonitorImage { get; private set; }

        /// <summary>The panel behind picture and name; its Background is the tile colour.</summary>
        public new Border Background { get; private set; }

        /// <summary>
        /// Shrinks the name's font until its longest line fits the tile's width (between 6 and 12
        /// points, about 0.55 em per character).
        /// </summary>
        public void DoAdaptTextSize()
        {
            string text = MonitorName.Text ?? string.Empty;
            int longest = 1;
            foreach (string line in text.Split('\n'))
                longest = Math.Max(longest, line.Length);
            double width = double.IsNaN(Width) ? 80 : Width;
            MonitorName.FontSize = Math.Max(6, Math.Min(12, (width - 8) / (longest * 0.55)));
        }
    }
}
