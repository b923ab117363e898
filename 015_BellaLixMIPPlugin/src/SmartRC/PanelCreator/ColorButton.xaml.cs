/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour.
 */
using System.Windows.Controls;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// Interaktionslogik für ColorButton.xaml
    /// </summary>
    public partial class ColorButton : UserControl
    {
        public ColorButton()
        {
            InitializeComponent();
        }
    }
}
