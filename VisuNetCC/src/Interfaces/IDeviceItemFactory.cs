using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.Extensions;
using DbDevice = VisuNetCC.Db.Models.DeviceModel;

namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Factory to create instances of DeviceItems.
    /// </summary>
    public interface IDeviceItemFactory
    {
        /// <summary>
        /// Creates a device item from the database devie model.
        /// It loads all necessary information from database
        /// and sets it to the device item.
        /// </summary>
        /// <typeparam name="T">Type of the new device item.</typeparam>
        /// <param name="deviceId">Id of the database device item.</param>
        T CreateItem<T>(int deviceId) where T : DeviceItem;
    }
}
