/*
 * Pushes a device's stored offline settings through the given maintenance channel and reports the
 * outcome as an UploadResultItem. It reads the device with its online and offline data and refuses
 * the upload when the offline service version is newer than the online one. It then removes
 * unlicensed profiles and saves that change, requires a CC license, and converts the settings down
 * to the device's reported service version before sending them without restart. On success the
 * offline data is marked clean and saved, and each database write is followed by a
 * DbDeviceChangedMessage.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models.ServiceVersioning;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetCC.Properties;
using System.Diagnostics;
using VisuNetCC.ProfileDialogs.Services;

namespace VisuNetCC.Services
{
    public class UploadService : Interfaces.IUploadService
    {
        /// <summary>
        /// Dependencies are resolved from the container on every call. Failures inside the try
        /// become Warning results unless their inner exception is a FaultException, in which case
        /// they propagate.
        /// </summary>
        public async Task<UploadResultItem> UploadOfflineData(IRMShell4MaintenanceServiceClient channel, int deviceId)
        {
            var rmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            var messenger = IoC.Instance.Get<IMessenger>();
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            var serviceVersionConverter = IoC.Instance.Get<ServiceVersionConverter>();

            // This call runs before the try, so its failures reach the caller instead of becoming
            // a Warning.
            var serviceVersion = await rmDeviceServiceLocator.GetInstance(deviceId).GetServiceVersionAsync();

            try
            {
                DeviceModel deviceFromDb;
                using (var db = dbProvider.GetDb())
                {
                    // First throws when no device has the id, and that exception is turned into a
                    // Warning result below.
                    deviceFromDb = db.Devices
                        .Include(x => x.OfflineData)
                        .Include(x => x.OnlineData)
                        .First(x => x.Id == deviceId);
                }

                if (deviceFromDb == null)
                {
                    throw new DbDeviceNotFoundException("Could not find the device inside the db.", deviceId);
                }

                // Both strings must parse as Version. A missing online or offline record, or text
                // that does not parse, yields UploadFailed.
                if (!Version.TryParse(deviceFromDb?.OnlineData?.CurrentServiceVersion, out Version? onlineSV)
                    || !Version.TryParse(deviceFromDb?.OfflineData?.LastServiceVersion, out Version? offlineSV))
                {
                    return new UploadResultItem { Result = UploadResult.UploadFailed, Message = "Could not get Service Version." };
                }

                // For example, offline 2.1 against online 2.0 is refused, while equal or older
                // offline versions go on.
                if (offlineSV > onlineSV)
                {
                    return new UploadResultItem
                    {
                        Result = UploadResult.Error,
                        Message = "Downgrade of the device settings are not allowed. Please download the data again."
                    };
                }

                var licenseChecker = IoC.Instance.Get<LicenseChecker>();
                int countProfilesBeforeLicenseCheck = deviceFromDb.OfflineData.OfflineData.ProfilesInfo.Count();
                // The filter is deferred, so the license check runs per profile when Count
                // enumerates it and again when ToArray does.
                var profilesWithLicense = deviceFromDb.OfflineData.OfflineData.ProfilesInfo?.Where(profile =>
                {
                    Log.Debug(this, $"Checking License");
                    return licenseChecker.RmHasLicenseForProfileType(profile.Type, deviceId);
                });

                var countProfilesAfterLicenseCheck = profilesWithLicense.Count();
                // Only when at least one profile lacks a license is the trimmed array written. For
                // example, 5 profiles with 2 unlicensed leaves 3 in the database.
                if (countProfilesBeforeLicenseCheck != countProfilesAfterLicenseCheck)
                {
                    deviceFromDb.OfflineData.OfflineData.ProfilesInfo = profilesWithLicense.ToArray();
                    using (var writeDataBase = dbProvider.GetDb())
                    {
                        // A fresh context is used, and Update attaches the entity read earlier so
                        // it is saved as modified.
                        writeDataBase.OfflineData.Update(deviceFromDb.OfflineData);
                        await writeDataBase.SaveChangesAsync();
                    }

                    messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
                }

                // Checked after the trimming, so unlicensed profiles are already removed from the
                // database even when this refuses the upload.
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    return new UploadResultItem
                    {
                        Result = UploadResult.MissingCCLicense,
                        Message = Strings.UploadService_VisuNetCCLicenseMissing
                    };
                }

                // updates the full rm shell information
                var shellInfo = serviceVersionConverter.DowngradeRmShellInformationForUpload(deviceFromDb.OfflineData, serviceVersion);

                // A false result means the device did not accept the settings; the message then
                // depends on whether the secure tunnel service is enabled in the sent data.
                if (!await channel.SetRMShellInformationAsync(shellInfo.OfflineData, RequiredRestartMode.NoRestartRequired))
                {
                    if (shellInfo.OfflineData.SecureTunnelServerInformation != null && shellInfo.OfflineData.SecureTunnelServerInformation.SecureTunnelServiceEnabled)
                    {
                        return new UploadResultItem
                        {
                            Result = UploadResult.UploadFailedSecureTunnel,
                            Message = Strings.UploadService_RMShellFailedToSetSettingsSecureTunnel
                        };
                    }
                    else
                    {
                        return new UploadResultItem
                        {
                            Result = UploadResult.UploadFailed,
                            Message = Strings.UploadService_RMShellFailedToSetSettingsGeneral
                        };
                    }
                }

                using (var writeDataBase = dbProvider.GetDb())
                {
                    // IsDirty is cleared only after the device has accepted the settings.
                    deviceFromDb.OfflineData.IsDirty = false;

                    writeDataBase.OfflineData.Update(deviceFromDb.OfflineData);
                    await writeDataBase.SaveChangesAsync();
                }

                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));

                return new UploadResultItem { Result = UploadResult.Success, Message = "" };
            }
            catch (Exception e)
            when (!(e.InnerException is FaultException))
            {
                // The exception message becomes the result message, and the caller gets a Warning
                // instead of an exception.
                Log.Warn(this, $"Exception in UploadRMShellSettingsStep()", e);
                return new UploadResultItem { Result = UploadResult.Warning, Message = e.Message };
            }
        }
    }
}
