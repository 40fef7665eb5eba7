/*
 * Fetches a device's offline data through its RmDeviceService, converts it with
 * ServiceVersionConverter and stores it in that device's OfflineData record.
 * DownloadOfflineDataAndSaveIntoDbAsync drives the flow. It awaits the download, copies each field
 * into the tracked entity and saves. It then sends a DbDeviceChangedMessage and scans the device
 * for new licenses. Failures come back as a DownloadResultItem with DownloadFailed rather than as
 * exceptions.
 */
using DevExpress.Mvvm;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Interfaces;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.Models.ServiceVersioning;

namespace VisuNetCC.Services {
    public class DownloadService : IDownloadService {

        public async Task<DownloadResultItem> DownloadOfflineDataAndSaveIntoDbAsync(int deviceId) {
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var messenger = IoC.Instance.Get<IMessenger>();
            var licenseService = IoC.Instance.Get<ILicenseService>();
            try {
                var offlineData = await DownloadOfflineDataAsync(deviceId);

                // Covers both a null download result and a result without payload; either ends the
                // call before the database is touched.
                if (offlineData?.OfflineData == null) {
                    Log.Error(this, "Could not load the current offline Data of the device.");
                    return new DownloadResultItem() { Result = DownloadResult.DownloadFailed, Message = "Could not load the current offline Data of the device." };
                }

                using (var db = dbProvider.GetDb()) {
                    // Include loads the related OfflineData row so its fields can be assigned.
                    // First throws for an unknown id, which the catch below turns into
                    // DownloadFailed.
                    var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                    device.OfflineData.LastServiceVersion = offlineData.LastServiceVersion;
                    device.OfflineData.LastShellVersion = offlineData.LastShellVersion;
                    device.OfflineData.LastSynchronizationTime = offlineData.LastSynchronizationTime;
                    device.OfflineData.UpdatedServiceVersion = offlineData.UpdatedServiceVersion;
                    device.OfflineData.IsDirty = offlineData.IsDirty;
                    device.OfflineData.OfflineData = offlineData.OfflineData;

                    db.Devices.Update(device);
                    db.OfflineData.Update(device.OfflineData);

                    await db.SaveChangesAsync();
                }

                // The message is sent only after the save, so listeners see committed data.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));

                // Scan and add new licenses, if any
                licenseService.ScanForNewLicensesOnDevice(deviceId);

                return new DownloadResultItem() { Result = DownloadResult.Success, Message = "Download successful" };
            } catch (Exception e) {
                Log.Error(this, "Could not download settings.", e);
                return new DownloadResultItem() { Result = DownloadResult.DownloadFailed, Message = "Could not download settings. Exception: " + e.Message };
            }
        }

        public async Task<DeviceOfflineModel> DownloadOfflineDataAsync(int deviceId) {
            RmDeviceService rmDeviceService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            ServiceVersionConverter serviceConverter = IoC.Instance.Get<ServiceVersionConverter>();
            var offlineData = await rmDeviceService.GetDeviceOfflineDataAsync();

            // Null is passed on to the caller, which reports it as DownloadFailed.
            if (offlineData == null) {
                Log.Error(this, "Download the offline data result into null.");
                return null;
            }

            return serviceConverter.UpdateRmShellInformationForProject(offlineData);
        }
    }
}
