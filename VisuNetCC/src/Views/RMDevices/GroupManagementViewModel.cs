/*
 * Filters the inherited device list to devices whose ParentGroupId equals the group id given at
 * creation. The constructor is protected, so instances come from Create, which uses
 * ViewModelSource.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Views.RMDevices
{
    [POCOViewModel]
    public class GroupManagementViewModel : DeviceSetManagementViewModelBase
    {
        public static GroupManagementViewModel Create(int deviceGroupId)
        {
            return ViewModelSource.Create(() => new GroupManagementViewModel(deviceGroupId));
        }

        public int GroupDeviceId { get; }

        protected GroupManagementViewModel(int deviceGroupId)
        {
            GroupDeviceId = deviceGroupId;
        }

        protected override bool ShouldIncludeRmDevice(DeviceItem deviceItem)
        {
            return deviceItem.ParentGroupId == GroupDeviceId;
        }
    }
}
