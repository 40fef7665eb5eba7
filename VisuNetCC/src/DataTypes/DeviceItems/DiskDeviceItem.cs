/*
 * Device item that adds disk-space results: a used percentage, display text, a cleanup flag and a
 * low-space warning. DeviceItemFactory sets them from partition figures, or to fixed values when
 * cleanup is unsupported.
 */
namespace VisuNetCC.DataTypes.DeviceItems
{
    public class DiskDeviceItem : DeviceItem
    {
        public DiskDeviceItem(int deviceId)
            : base(deviceId)
        {
        }

        public int DiskSpacePercentage
        {
            get;
            set;
        }

        public string DiskSpaceText
        {
            get;
            set;
        } = string.Empty;

        public bool CleanupSupported 
        {
            get;
            set;
        }

        public bool DefaultWarningDiskSpace 
        {
            get;
            set;
        }
    }
}
