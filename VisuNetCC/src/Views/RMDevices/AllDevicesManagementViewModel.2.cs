/*
 * Device set view model whose filter override returns true, so every device item is included.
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
