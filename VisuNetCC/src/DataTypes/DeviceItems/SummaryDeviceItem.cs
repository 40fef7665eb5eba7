/*
 * Device row carrying an error flag and message. Both are plain properties without change
 * notification, and ErrorMessage starts empty.
 */
namespace VisuNetCC.DataTypes.DeviceItems
{
    public class SummaryDeviceItem : DeviceItem
    {
        //ctor
        public SummaryDeviceItem(int deviceId)
            : base(deviceId)
        {

        }

        public string ErrorMessage { get; set; } = string.Empty;

        public bool HasError { get; set; }
    }
}
