/*
 * Sample data for designing the device views. The constructor fills RMDevices with five DeviceItem
 * objects, built from the numbers 1 to 5.
 */
using System.ComponentModel;

using VisuNetCC.DataTypes.DeviceItems;

namespace VisuNetCC.Views.RMDevices
{
    public class DeviceManagementViewModelDesignTime
    {
        public DeviceManagementViewModelDesignTime()
        {
            RMDevices = new BindingList<DeviceItem>()
            {
                new DeviceItem(1),
                new DeviceItem(2),
                new DeviceItem(3),
                new DeviceItem(4),
                new DeviceItem(5)
            };
        }

        public BindingList<DeviceItem> RMDevices { get; set; }
    }
}
