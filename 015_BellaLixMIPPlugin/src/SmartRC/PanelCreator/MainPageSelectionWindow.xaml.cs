/*
 * Offers a dialog for choosing one of the given panel pages, or a trailing entry with no page, and
 * exposes the choice through SelectedPanelPage once Apply or Cancel sets DialogResult.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BellaLix.MIPPlugin.SmartRC.PanelCreator
{
    /// <summary>
    /// Interaction logic for MainPageSelectionWindow.xaml
    /// </summary>
    public partial class MainPageSelectionWindow : Window
    {
        /// <summary>
        /// Null means either nothing is selected or the trailing entry, whose Tag is null, was
        /// chosen.
        /// </summary>
        public PanelPage SelectedPanelPage
        {
            get
            {
                if (_CmbPageSelection.SelectedItem != null)
                {
                    return (PanelPage)((ComboBoxItem)_CmbPageSelection.SelectedItem).Tag;
                }
                else
                    return null;
            }
        }

        public MainPageSelectionWindow(List<PanelPage> availableConfigs)
        {
            InitializeComponent();

            foreach (var config in availableConfigs)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = config.PageTitle;
                item.Tag = config;
                this._CmbPageSelection.Items.Add(item);
                // This runs only when the list is non-empty, so the first page becomes the
                // default; with an empty list nothing is preselected.
                this._CmbPageSelection.SelectedIndex = 0;
            }

            ComboBoxItem emptyItem = new ComboBoxItem();
            emptyItem.Content = "<New independant HTML Page>";
            emptyItem.Tag = null;
            // This entry is always added last, after every page.
            this._CmbPageSelection.Items.Add(emptyItem);
        }

        private void _BtnApply_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = true;
        }

        private void _BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
