/*
 * Shows the plugin version, the auto-update checkbox and the products with their current and
 * newest versions, and records which ones to update on close. The list is built once in the
 * constructor from the ProductInfoMessage singleton, with an entry preselected when its current
 * version is older. The options plugin reads DoAutoUpadate when saving, and UpdateOnExit and
 * UpdateProductItems when it closes.
 */
using System.Reflection;
using System;
using BellaLix.SmartProductManager;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using DalvoLia;

namespace BellaLix.SmartProductManager.Client
{
    /// <summary>
    /// Interaction logic for SmartProductManagerOptionsDialogWPFControl.xaml
    /// </summary>
    public partial class SmartProductManagerOptionsDialogWPFControl : System.Windows.Controls.UserControl
    {
        private SmartProductManagerConfigUpdate _communicationObject;
        public List<ProductUpdateViewModel> Updates { get; }

        List<SmartProductManagerLib.ProductInfo> updateProductItems = new List<SmartProductManagerLib.ProductInfo>();

        private bool _UpdateOnExit;

        public SmartProductManagerOptionsDialogWPFControl(SmartProductManagerConfigUpdate smartRCConfigUpdate, SmartProductManagerOptionsDialogPlugin smartRCOptionsDialogPlugin)
        {
            _communicationObject = smartRCConfigUpdate;
            InitializeComponent();
            string sPluginVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string label = "Smart Product Manager";
            _LblVersion.Content = label + " -  Vers. " + sPluginVersion;

            var productInfo = ProductInfoMessage.Instance();
            if (productInfo != null)
            {
                // Each array holds the current version at index 0 and the newest at index 1; an
                // entry starts selected only when CompareTo orders current below newest. Without
                // the singleton the list is empty.
                List<SmartProductManagerLib.ProductInfo[]> pi = productInfo.AllProductsVersionList;
                Updates = pi.Select(p => new ProductUpdateViewModel
                {
                    Current = p[0],
                    Newest = p[1],
                    IsSelected = p[0].CompareTo(p[1]) < 0// default auswahl
                }).ToList();
            }
            else
            {
                Updates = new List<ProductUpdateViewModel>();
            }
            // The control is its own DataContext, set once Updates holds its final list.
            DataContext = this;
        }

        public bool DoAutoUpadate
        {
            get
            {
                // An unchecked box and an indeterminate box both read as false.
                return _ChkDoAutoUpdate.IsChecked == true;
            }
            set
            {
                _ChkDoAutoUpdate.IsChecked = value;
            }
        }

        public List<SmartProductManagerLib.ProductInfo> UpdateProductItems
        {
            get
            {
                // Returns the same list instance, cleared and refilled with the Newest entry of
                // every selected row on each read, so a caller holding it sees it change on the
                // next read.
                updateProductItems.Clear();
                foreach(var item in Updates.Where(u => u.IsSelected).ToList())
                {
                    updateProductItems.Add(item.Newest);
                }
                return updateProductItems;
            }
        }

        public bool UpdateOnExit
        {
            get
            {
                return _UpdateOnExit;
            }
            set
            {
                _UpdateOnExit = value;
            }
        }

        private void ChkSelectAll_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The other checkbox is cleared so only one of the two stays checked, and the list
            // view is refreshed to show the new selection.
            _ChkUnselectAll.IsChecked = false;
            foreach (var item in Updates)
            {
                item.IsSelected = true;
            }
            _ListUpdates.Items.Refresh();
        }

        private void ChkUnselectAll_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            _ChkSelectAll.IsChecked = false;
            foreach (var item in Updates)
            {
                item.IsSelected = false;
            }
            _ListUpdates.Items.Refresh();
        }

        private void _BtnYes_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each click toggles whether updates run when the settings window closes, and the
            // button text and message are swapped to match.
            _UpdateOnExit = !_UpdateOnExit;
            if (_UpdateOnExit)
            {
                _BtnYes.Content = "CANCEL UPDATE ON CLOSE";
                _TxtUpdateMessage.Text = "Updates for the selected products are scheduled to run after you close the settings window.\nClick \"CANCEL UPDATE ON CLOSE\" if you don’t want the update to start automatically.";
                _TxtUpdateMessage.Foreground = System.Windows.Media.Brushes.Salmon;
            }
            else
            {
                _BtnYes.Content = "UPDATE ON CLOSE";
                _TxtUpdateMessage.Text = "Select the products you want to update and click \"UPDATE ON CLOSE\".\nThe update will begin automatically once you close the settings window.";
                _TxtUpdateMessage.Foreground = System.Windows.Media.Brushes.White;
            }
        }
    }
}
