/*
 * WPF dialog whose Yes and No buttons set DialogResult and close it, so ShowDialog returns false
 * for Yes and true for No.
 */
using System.Windows;
using VideoOS.Platform;

namespace DalvoLia
{
  /// <summary>
  /// Interaction logic for AutoUpdateMessage.xaml
  /// </summary>
  public partial class DisableUpdateMessage : Window
  {
    public DisableUpdateMessage()
    {
      InitializeComponent();
    }

    private void _BtnYes_Click(object sender, RoutedEventArgs e)
    {
      // DialogResult can only be set on a window opened with ShowDialog; setting it elsewhere
      // throws InvalidOperationException.
      this.DialogResult = false;
      this.Close();
    }

    private void _BtnNo_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = true;
      this.Close();
    }
  }

}
