/*
 * Dialog that lists every client in the given dictionary with its installed version of the given
 * product. Only clients whose installed version is equal to or newer than the offered one are
 * marked installed and preselected. Each row's state comes from deserializing the client's XML
 * product list and comparing versions through ProductInfo.CompareTo. The select-all and
 * unselect-all checkboxes clear each other and refresh the list, because rows raise no change
 * notifications. Yes and No set DialogResult and close, and SelectedClients then gives the chosen
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DalvoLia
{
    public partial class SendUpdateFromServerMessage : Window
    {
        /// <summary>
        /// The offered product; checkIfProductInstalled compares both its Name and its Version, so
        /// it is set before Clients is built.
        /// </summary>
        private ProductInfo currentProduct;

        public List<ClientInfoMessageDataViewModel> Clients { get; }

        public List<ClientInfoMessageDataViewModel> SelectedClients
        {
            get
            {
                return Clients.Where(u => u.IsSelected).ToList();
            }
        }
        /// <summary>
        /// Also true when there are no clients.
        /// </summary>
        public bool AllSelected { get { return Clients.Count == SelectedClients.Count; } }

        public SendUpdateFromServerMessage(ProductInfo product, Dictionary<string, ClientInfoMessageData> clientInfoData)
        {
            currentProduct = product;
            InitializeComponent();
            _LblUpdateProductText.Text = product.Name + " V. " + product.Version;

            // Each client's list is deserialized three times. A client with an older version
            // therefore shows that version text but starts unselected and not marked installed.
            Clients = clientInfoData.Select(p => new ClientInfoMessageDataViewModel() { ClientInfo = p.Value, IsInstalled = checkIfProductInstalled(p.Value.ProductInfoList), IsSelected = checkIfProductInstalled(p.Value.ProductInfoList), IsInstalledText = checkProductVersionInstalled(p.Value.ProductInfoList) }).ToList();
            
            this.DataContext = this;
        }

        private bool checkIfProductInstalled(string productInfoList)
        {
            // True only when the first entry with the same Name is not older than the offered
            // product.
            var products = SimpleXmlSerializer.Deserialize(productInfoList);

            foreach (ProductInfo p in products)
            {
                if (p.Name.Equals(currentProduct.Name))
                {
                    // For example, installed "1.0" against offered "1.1" compares negative and
                    // gives false, while "1.1" or "2.0" give true.
                    if (p.CompareTo(currentProduct) < 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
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
                    // Shows the installed version even when it is older, or "Not Installed" when
                    // no name matches.
                    return p.Version;
                }
            }
            return "Not Installed";
        }
        private void ChkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecking raises Unchecked, not Checked, so the two handlers do not call each
            // other.
            _ChkUnselectAll.IsChecked = false;
            foreach (ClientInfoMessageDataViewModel u in Clients)
            {
                u.IsSelected = true;
            }
            // Rows do not notify bindings of IsSelected changes, so the list must be redrawn by
            // hand.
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
            // On a window shown with ShowDialog, setting DialogResult already closes it and
            // returns this value to the caller.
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
