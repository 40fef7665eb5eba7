/*
 * Design-time data context that exposes a bindable list of five sample device items, created with
 * ids 1 to 5, so the device table has rows to display.
 */
using DevExpress.Xpf.Core;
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
