/*
 * Dialog that lists every client in the given dictionary with whether the given product appears in
 * its XML product list, preselecting the clients that have it. Matching is by exact product Name
 * only, so any installed version counts. The select-all and unselect-all checkboxes clear each
 * other and refresh the list, because row objects raise no change notifications. Yes and No set
 * DialogResult and close, and SelectedClients then gives the chosen rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalvoLia
{
    public partial class SendUninstallFromServerMessage : Window
    {
        /// <summary>
        /// Both helpers compare against this product's Name, so it is assigned before Clients is
        /// built.
        /// </summary>
        private ProductInfo currentProduct;

        public List<ClientInfoMessageDataViewModel> Clients { get; }

        public List<ClientInfoMessageDataViewModel> SelectedClients
        {
            get
            {
                // Builds a new list on every read, reflecting the current IsSelected flags.
                return Clients.Where(u => u.IsSelected).ToList();
            }
        }
        /// <summary>
        /// Also true when there are no clients, since 0 equals 0.
        /// </summary>
        public bool AllSelected { get { return Clients.Count == SelectedClients.Count; } }

        public SendUninstallFromServerMessage(ProductInfo product, Dictionary<string, ClientInfoMessageData> clientInfoData)
        {
            currentProduct = product;
            InitializeComponent();
            _LblUpdateProductText.Text = product.Name + " V. " + product.Version;

            // Each client's product list is deserialized three times, once for each of
            // IsInstalled, IsSelected and IsInstalledText. Row order follows dictionary
            // enumeration, and the keys are dropped.
            Clients = clientInfoData.Select(p => new ClientInfoMessageDataViewModel() { ClientInfo = p.Value, IsInstalled = checkIfProductInstalled(p.Value.ProductInfoList), IsSelected = checkIfProductInstalled(p.Value.ProductInfoList), IsInstalledText = checkProductVersionInstalled(p.Value.ProductInfoList) }).ToList();
            
            // Lets the window's bindings resolve Clients and the other properties on this
            // instance.
            this.DataContext = this;
        }

        private bool checkIfProductInstalled(string productInfoList)
        {
            var products = SimpleXmlSerializer.Deserialize(productInfoList);

            foreach (ProductInfo p in products)
            {
                // Case-sensitive name match; the first match wins and its version is not checked.
                if (p.Name.Equals(currentProduct.Name))
                {
                    return true;
                }
            }
            return false;
        }
        private string checkProductVersionInstalled(string productInfoList)
        {
            var products = SimpleXmlSerializer.Deserialize(productInfoList);

            foreach (ProductInfo p in products)
            {
                if (p.Name.Equals(currentProduct.Name))
                {
                    // Returns the first matching entry's version, or "Not Installed" when none
                    // matches.
                    return p.Version;
                }
            }
            return "Not Installed";
        }
        private void ChkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking raises Unchecked, not Checked, so this does not run the other handler.
            _ChkUnselectAll.IsChecked = false;
            foreach (ClientInfoMessageDataViewModel u in Clients)
            {
                u.IsSelected = true;
            }
            // Needed because IsSelected is a plain auto-property, so bound checkboxes would
            // otherwise keep showing old values.
            _ListUpdates.Items.Refresh();
        }

        private void ChkUnselectAll_Checked(object sender, RoutedEventArgs e)
        {
            _ChkSelectAll.IsChecked = false;
            foreach (ClientInfoMessageDataViewModel u in Clients)
            {
                u.IsSelected = false;
            }
            _ListUpdates.Items.Refresh();
        }

        private void _BtnYes_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog already closes it; the result
            // tells the caller which button was pressed.
            DialogResult = true;
            Close();
        }

        private void _BtnNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }

}
