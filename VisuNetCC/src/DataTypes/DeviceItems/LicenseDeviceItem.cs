/*
 * Device row with a device group name, a plain property that raises no change notification.
 */
namespace VisuNetCC.DataTypes.DeviceItems
{
    public class LicenseDeviceItem : DeviceItem
    {
        public LicenseDeviceItem(int deviceId)
            : base(deviceId)
        {
        }

        public string DeviceGroupName { get; set; }
    }
}
