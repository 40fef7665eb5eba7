/*
 * Hosts the device table and keeps its grid layout in a per-user registry value: the layout is
 * restored on Loaded and saved on Unloaded, or when the dispatcher starts shutting down while the
 * control is still loaded. When a row's ParentGroupId cell changes to a different integer, it asks
 * the first main window item's view model, if that is an RmDevicesViewModel, to reassign the
 * device to the new group. Any exception during that handling is logged and not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using VisuNetCC.Extensions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Db;
using System.Linq;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.DataTypes;
using VisuNetCC.Views.Main;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// Interaction logic for DeviceManagementTableView.xaml
    /// </summary>
    public partial class DeviceManagementTableView : UserControl
    {
        private const string REGISTRY_KEY_LAYOUT = "HKEY_CURRENT_USER\\SOFTWARE\\Dordevel+Quadalio\\VisuNetCC6";

        private const string REGISTRY_VALUE_LAYOUT_RMDEVICES = "LayoutDeviceManagementDevices";

        public DeviceManagementTableView()
        {
            this.InitializeComponent();

            this.Dispatcher.ShutdownStarted += this.Dispatcher_ShutdownStarted;
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Saving only while loaded skips a second save after Unloaded has already stored the
            // layout.
            if(this.IsLoaded)
            {
                this.tableRMDevices.SaveLayoutToRegistry(REGISTRY_KEY_LAYOUT, REGISTRY_VALUE_LAYOUT_RMDEVICES);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.tableRMDevices.RestoreLayoutFromRegistry(REGISTRY_KEY_LAYOUT, REGISTRY_VALUE_LAYOUT_RMDEVICES);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.tableRMDevices.SaveLayoutToRegistry(REGISTRY_KEY_LAYOUT, REGISTRY_VALUE_LAYOUT_RMDEVICES);
        }

        private void view_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (string.Equals(e.Cell.Property, "ParentGroupId"))
                {
                    var deviceItem = e.Cell.Row as DeviceItem;
                    if (deviceItem != null)
                    {
                        // Both values must be boxed ints, so a null or otherwise typed old or new
                        // value skips the reassignment.
                        if (e.Value is int && e.OldValue is int)
                        {
                            var newGroupId = (int)e.Value;
                            var oldGroupId = (int)e.OldValue;

                            if (newGroupId == oldGroupId)
                                return;

                            // Only the first main window item is checked; if there are no items or
                            // it is another view model type, the result is null and no
                            // reassignment happens.
                            var viewModel = IoC.Instance.Get<MainWindowViewModel>().Items.FirstOrDefault()?.ViewModel as RmDevicesViewModel;

                            viewModel?.ReassignRm(deviceItem.DeviceId, newGroupId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error((object)this, "Could not change group via table", ex);
            }
        }
    }
}
