/*
 * Code-behind for the target device selection page. TableViewEx_CanSelectRow lets the grid select
 * a row only when the handle is valid and its FirmwareUpdateDeviceItem has ValidationStatus OK, so
 * devices with any other status cannot be picked. OpenFlyout passes the clicked row's device item
 * to the page view model, then opens the shared flyout next to the clicked element.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Editors.Flyout.Native;
using DevExpress.Xpf.Grid;
using VisuNetCC.Controls;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateSelectTargetDevicePageView.xaml
    /// </summary>
    public partial class FirmwareUpdateSelectTargetDevicePageView : UserControl
    {
        public FirmwareUpdateSelectTargetDevicePageView()
        {
            InitializeComponent();
        }

        

        private void TableViewEx_CanSelectRow(object sender, CanSelectRowEventArgs e)
        {
            // The handle check runs first, so a row's status is read only for valid handles.
            e.CanSelect =  (sender as TableView).Grid.IsValidRowHandle(e.RowHandle)
                           && (e.Row as FirmwareUpdateDeviceItem).ValidationStatus == StatusIndicatorEnum.OK;
        }


        #region Flyout Open

        private void OpenFlyout(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement senderElement))
                return;

            // If any of these type checks fails, the view model keeps its previous flyout device,
            // but the flyout below still opens.
            if (DataContext is FirmwareUpdateSelectTargetDevicePageViewModel vm)
            {
                if (senderElement.DataContext is EditGridCellData editGridCellData)
                {
                    if (editGridCellData.RowData.Row is FirmwareUpdateDeviceItem firmwareUpdateDeviceItem)
                    {
                        vm.SelectedFlyoutFirmwareUpdateDevice = firmwareUpdateDeviceItem;
                    }
                }
            }


            // A single flyout control is reused; moving its placement target anchors it to
            // whichever cell was clicked.
            flyoutControl.PlacementTarget = senderElement;
            flyoutControl.IsOpen = true;
        }

        #endregion Flyout Open
    }
}
