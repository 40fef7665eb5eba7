/*
 * Prepares a device for a firmware update, copies the firmware file onto it and starts the update
 * through a maintenance channel. Each of the first two methods loads the device and its online
 * data from the database by id. The major number of the device's current service version then
 * decides the path: major 1 uses the device's update share, and any other major streams the file
 * through the file-upload service client. Every failed channel call ends in a
 * FirmwareUpdateException.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.Db;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Models.Interfaces;
using Microsoft.EntityFrameworkCore;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetCC.ServiceClient;

namespace VisuNetCC.CommunicationServices
{
    public class FirmwareUpdateService
    {

        /// <summary>
        /// Clears old firmware files on the device, first turning on its update share when the
        /// service version major is 1.
        /// </summary>
        public virtual async Task RemoveOldFirmwareAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            var db = IoC.Instance.Get<Db.Interfaces.IDbProvider>();
            Db.Models.DeviceModel deviceModel;
            using (var dbClient = db.GetDb())
            {
                // FirstAsync throws when no device has this id; the database context is disposed
                // right after, so only the loaded model and its included OnlineData are used
                // afterwards.
                deviceModel = await dbClient.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
            }

            Log.Debug(this, $"Removing old firmware files from {deviceModel.HostName}:{deviceModel.Port}");

            // For example, "1.4.2" gives major 1 and selects the share path, while "2.0" gives
            // major 2; a null or malformed version string makes the Version constructor throw.
            var useFirmwareUploadShare = new Version(deviceModel.OnlineData.CurrentServiceVersion).Major == 1;
            if (useFirmwareUploadShare && !await channel.SetUpdateShareEnableAsync(true))
            {
                throw new FirmwareUpdateException("Error enabling update share");
            }

            if (!await channel.RemoveOldFirmwareFilesAsync())
            {
                throw new FirmwareUpdateException("Could not remove old firmware files");
            }
        }

        /// <summary>
        /// Copies the firmware file to the device by one of two transports, chosen as in
        /// RemoveOldFirmwareAsync.
        /// </summary>
        public virtual async Task TransferFirmwareFileAsync(
            IRMShell4MaintenanceServiceClient channel, InstanceContext context,
            int deviceId, IFileInfo file)
        {
            string filename = file.GetFullName();

            var db = IoC.Instance.Get<Db.Interfaces.IDbProvider>();
            Db.Models.DeviceModel deviceModel;
            using (var dbClient = db.GetDb())
            {
                deviceModel = await dbClient.Devices.Include(x => x.OnlineData).FirstAsync(x => x.Id == deviceId);
            }

            Log.Debug(this, $"Transferring firmware file {file.GetFullName()} to {deviceModel.HostName}:{deviceModel.Port}");

            var useFirmwareUploadShare = new Version(deviceModel.OnlineData.CurrentServiceVersion).Major == 1;
            if (useFirmwareUploadShare)
            {
                if (!await channel.SetUpdateShareEnableAsync(true))
                {
                    throw new FirmwareUpdateException("Error enabling update share");
                }

                using (var sourceStream =
                    File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    string destinationFile = "\\\\" + deviceModel.HostName + "\\update\\" + filename.Substring(filename.LastIndexOf('\\'));
                    using (var destinationStream = File.Create(destinationFile))
                    {
                        await sourceStream.CopyToAsync(destinationStream);
                    }
                }

                // The share is turned off again only after a successful copy; if the copy throws,
                // this step does not run.
                if (!await channel.SetUpdateShareEnableAsync(false))
                {
                    throw new FirmwareUpdateException("Error disabling update share");
                }
            }
            else
            {
                // Upload calls through this client get a five-minute limit.
                await VisuNetCCClient.UsingFileUploadServiceClientAsync(deviceId,
                    TimeSpan.FromMinutes(5),
                    async client =>
                    {
                        using (var filestream =
                            File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // Credentials are looked up for this device id and sent with each
                            // upload message.
                            var credentialService = IoC.Instance.Get<ICredentialExtractionService>();
                            var fileUploadMessage = new FileUploadMessage()
                            {
                                Filename = file.Name,
                                PasswordHash = credentialService.GetPassword(deviceId),
                                User = credentialService.GetUserName(deviceId),
                                Path = (int)PathTypeEnum.Update,
                                Append = false,
                                DataStream = filestream
                            };
                            await client.UploadFileAsync(fileUploadMessage);
                        }
                    });
            }
        }

        /// <summary>
        /// Opens the callback context, forwards its status events to the caller's delegate, and
        /// asks the device to install the file from its local update folder.
        /// </summary>
        public virtual async Task PerformUpdateAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId, Action<object, UpdateStatusChangedEventArgs> UpdateStatusChangedFunc,
            IFileInfo file)
        {
            Log.Debug(this, $"Performing update on {deviceId}");
            // Each call adds another handler to the same callback instance, so repeated calls
            // forward each status event several times.
            context.Open();
            ((RMShell4MaintenanceServiceCallback)context.GetServiceInstance())
                .UpdateStatusChanged += (sender, args) =>
                {
                    UpdateStatusChangedFunc.Invoke(sender, args);
                };
            string fullFileName = file.GetFullName();
            if (!await channel.PerformUpdateAsync("C:\\update" + fullFileName.Substring(fullFileName.LastIndexOf('\\'))))
            {
                throw new FirmwareUpdateException("Could not perform update");
            }
        }
    }
}
