using System.Threading.Tasks;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Interfaces
{
    /// <summary>
    /// Provides download logic.
    /// </summary>
    public interface IDownloadService
    {
        /// <summary>
        /// Downloads the data from the specified device and saves them into database.
        /// </summary>
        /// <param name="deviceId">Id of the device to download.</param>
        Task<DownloadResultItem> DownloadOfflineDataAndSaveIntoDbAsync(int deviceId);

        /// <summary>
        /// Downloads the data from the specified device.
        /// </summary>
        /// <param name="deviceId">Id of the device to download.</param>
        Task<DeviceOfflineModel> DownloadOfflineDataAsync(int deviceId);
    }
}
