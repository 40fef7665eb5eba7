/*
 * Describes a view model for managing a set of devices, with a switchable view mode, a collection
 * view of devices, the selected devices, groups, and commands to delete devices or to enter a
 * password.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.DataTypes.GroupItems;
using VisuNetCC.Views.RMDevices.DataTypes;
using System.Linq.Expressions;
using System.Windows.Input;
using DevExpress.Mvvm;

namespace VisuNetCC.Views.RMDevices
{
    public interface IDeviceSetManagementViewModel
    {
        RmDevicesViewMode ViewMode { get; set; }
        ICollectionView RMDevices { get; }
        ObservableCollection<DeviceItem> SelectedDevices { get; }
        ObservableCollection<GroupItem> Groups { get; }
        ICommand DeleteDevicesCommand { get; }

        /// <summary>
        /// Unlike the delete command, this one takes the target DeviceItem as its command
        /// parameter.
        /// </summary>
        ICommand<DeviceItem> EnterPasswordCommand { get; }
    }
}
