using System.Windows;
using System.Windows.Controls;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// Interaction logic for Preview.xaml
    /// </summary>
    public partial class Preview : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the grid named tableGrid starts with no rows, columns or children.
        /// </summary>
        public Preview()
        {
            InitializeComponent();
        }
    }
}
