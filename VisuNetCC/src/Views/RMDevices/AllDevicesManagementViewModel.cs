/*
 * Device set management view model that includes every device item.
 */
using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Views.RMDevices
{
    public class AllDevicesManagementViewModel : DeviceSetManagementViewModelBase
    {
        protected override bool ShouldIncludeRmDevice(DeviceItem rm)
        {
            return true;
        }
    }
}
