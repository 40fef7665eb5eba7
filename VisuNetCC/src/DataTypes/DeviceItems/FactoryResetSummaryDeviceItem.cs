/*
 * Summary device item with an image path; DeviceItemFactory fills only the base device fields, not
 * this path.
 */
namespace VisuNetCC.DataTypes.DeviceItems
{
    public class FactoryResetSummaryDeviceItem : SummaryDeviceItem
    {
        public FactoryResetSummaryDeviceItem(int deviceId)
            : base(deviceId)
        {
        }

        public string ImagePath
        {
            get; set;
        }
    }
}
