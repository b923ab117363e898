/*
 * Shows a dialog listing available product updates, each pairing current and newest product info,
 * all preselected. The user can toggle entries, or use select-all and unselect-all checkboxes,
 * then confirm or cancel, which sets DialogResult. UpdateProductItems then yields the newest info
 * of each entry still selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VideoOS.Platform;

namespace DalvoLia
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public List<ProductUpdateViewModel> Updates { get; }
        private List<ProductInfo> updateProductItems = new List<ProductInfo>();
        public UpdateWindow(List<ProductInfo[]> _AvailableProductUpdateList)
        {
            InitializeComponent();

            // The title counts the pairs, so three pairs read "3 Updates Available".
            _TextTitle.Text = _AvailableProductUpdateList.Count.ToString() + " Updates Available";

            // Each array needs at least two elements: index 0 is the installed product and index 1
            // is its update.
            Updates = _AvailableProductUpdateList.Select(p => new ProductUpdateViewModel { Current = p[0], Newest = p[1], IsSelected = true }).ToList();

            // Bindings resolve against the window itself, which is how the list reaches Updates.
            this.DataContext = this;
        }

        public List<ProductInfo> UpdateProductItems
        {
            get
            {
                // The same list is cleared and refilled on every read, so a reference returned
                // earlier changes on the next get.
                updateProductItems.Clear();
                foreach (var p in Updates.Where(u => u.IsSelected).ToList())
                {
                    updateProductItems.Add(p.Newest);
                }

                return updateProductItems;
            }
        }

        private void _BtnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true to the caller.
            this.DialogResult = true;
            this.Close();
        }

        private void _BtnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ChkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking the opposite box keeps at most one of the two checked.
            _ChkUnselectAll.IsChecked = false;
            foreach (var update in Updates)
            {
                update.IsSelected = true;
            }
            // Refresh makes the list re-read each item so the changed selections appear.
            _ListUpdates.Items.Refresh();
        }

        private void ChkUnselectAll_Checked(object sender, RoutedEventArgs e)
        {
            _ChkSelectAll.IsChecked = false;
            foreach (var update in this.Updates)
            {
                update.IsSelected = false;
            }
            _ListUpdates.Items.Refresh();
        }
    }
}
