/*
 * Code-behind for the device table. It saves the grid's column layout under a fixed key in the
 * current user's registry and restores it from there. The layout is restored on Loaded and saved
 * on Unloaded and at dispatcher shutdown. Double-clicks and the menu's password item are forwarded
 * to the DeviceSetManagementViewModelBase in DataContext. Edits to a row's ParentGroupId cell
 * become a group reassignment through RmDevicesViewModel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Extensions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.Main;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// This is the view controller of devicemanagementtableview.
    /// </summary>
    public partial class DeviceManagementTableView : UserControl
    {
        const string REGISTRY_VALUE_LAYOUT_RMDEVICES = "LayoutDeviceManagementDevices";

        const string REGISTRY_KEY_LAYOUT_LOCATION = "HKEY_CURRENT_USER\\SOFTWARE\\Dordevel+Quadalio\\VisuNetCC6";

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagementTableView" /> class.
        /// </summary>
        public DeviceManagementTableView()
        {
            InitializeComponent();
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Unloaded saves the layout when the control leaves the tree. At shutdown the control
            // may still be loaded, so the layout is saved here only in that case.
            if (IsLoaded)
            {
                this.tableRMDevices.SaveLayoutToRegistry(REGISTRY_KEY_LAYOUT_LOCATION, REGISTRY_VALUE_LAYOUT_RMDEVICES);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.tableRMDevices.RestoreLayoutFromRegistry(REGISTRY_KEY_LAYOUT_LOCATION, REGISTRY_VALUE_LAYOUT_RMDEVICES);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.tableRMDevices.SaveLayoutToRegistry(REGISTRY_KEY_LAYOUT_LOCATION, REGISTRY_VALUE_LAYOUT_RMDEVICES);
        }

        private void view_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the page of the device in the row the first click made current.
            (DataContext as DeviceSetManagementViewModelBase)?.NavigateToRm(this.tableRMDevices.CurrentItem as DeviceItem);
        }

        private void EnterPasswordItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The menu item's DataContext is the GridCellMenuInfo of the row the menu was opened on.
            var device = ((sender as BarButtonItem)?.DataContext as GridCellMenuInfo)?.Row.Row as DeviceItem;
            (DataContext as DeviceSetManagementViewModelBase)?.EnterPasswordCommand.Execute(device);
        }

        private void view_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (string.Equals(e.Cell.Property, nameof(DeviceItem.ParentGroupId)))
                {
                    // Reassignment runs only when both the old and new values are ints and they
                    // differ. For example, an edit of group 2 to 5 calls ReassignRm(deviceId, 5);
                    // re-entering 2 does nothing.
                    if (e.Cell.Row is DeviceItem deviceItem && e.Value is int newValue && e.OldValue is int oldValue
                        && newValue != oldValue)
                    {
                        // The RmDevicesViewModel is taken from the first item of the main window.
                        // If that item holds another view model, the edit is not forwarded.
                        var view = IoC.Instance.Get<MainWindowViewModel>().Items.FirstOrDefault()?.ViewModel as RmDevicesViewModel;
                        view?.ReassignRm(deviceItem.DeviceId, newValue);
                    }
                }
            }
            catch(Exception ex)
            {
                // The error is logged here and not rethrown out of the grid's event handler.
                Log.Error(this, "Could not change group via table", ex);
            }
        }
    }
}
