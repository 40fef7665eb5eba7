/*
 * Code-behind for a license vault grid whose handlers switch its grouping and whose cell menu
 * copies a license key to the clipboard. The grid starts out grouped by license type name. Each
 * grouping handler clears the existing grouping first, so one grouping replaces another instead of
 * stacking on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    ///     Interaction logic for LicenseManagerVault.xaml
    /// </summary>
    public partial class LicenseManagerVault : UserControl
    {
        public LicenseManagerVault()
        {
            InitializeComponent();

            // The handler ignores its arguments, so it is called directly with nulls to set the
            // default grouping.
            this.OnGroupByLicenseType(null, null);
        }

        private void OnGroupByAssignedDeviceGroup(object sender, RoutedEventArgs e)
        {
            this.grid?.ClearGrouping();
            // Device group is the outer level, with device name nested inside it.
            this.grid?.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.AssignedDeviceGroup), false);
            this.grid?.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.AssignedDeviceName), false);
        }

        private void OnGroupByAssignedDevice(object sender, RoutedEventArgs e)
        {
            this.grid?.ClearGrouping();
            this.grid?.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.AssignedDeviceName), false);
        }

        private void OnGroupByLicenseType(object sender, RoutedEventArgs e)
        {
            this.grid?.ClearGrouping();
            this.grid?.GroupBy(nameof(DataTypes.LicenseItems.LicenseManagerItem.LicenseTypeName), false);
        }

        private void OnClearGroupingClick(object sender, RoutedEventArgs e)
        {
            this.grid?.ClearGrouping();
        }

        private void CopyCellDataItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // If the menu item or its context has an unexpected type, `as` yields null and the
                // next member access throws; that exception, like a null key passed to
                // Clipboard.SetText, ends in the catch block and is only logged.
                DataTypes.LicenseItems.LicenseManagerItem item = ((sender as BarButtonItem).DataContext as DevExpress.Xpf.Grid.GridCellMenuInfo).Row.Row as DataTypes.LicenseItems.LicenseManagerItem;

                if (item is not null)
                    Clipboard.SetText(item?.LicenseKey);
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not copy row.", ex);
            }
        }
    }
}
