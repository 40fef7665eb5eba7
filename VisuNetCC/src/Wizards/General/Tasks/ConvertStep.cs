/*
 * Brings the offline data of one device's working copy up or down to the service version now
 * running on the device, then rescans the device for licenses. Conversion runs only when the
 * service version converter says it is needed. It combines freshly downloaded offline data with
 * the stored profiles and apps. The converted result replaces the working copy's OfflineData, and
 * its shell version fields come from the download. Any exception during conversion is logged,
 * reported through MessageCallback and turned into a false result.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class ConvertStep : ActionStep
    {
        /// <summary>
        /// This is the list passed in by the caller. The entry matching the device id gets its
        /// OfflineData replaced, so the converted data is available to whoever holds the same list.
        /// </summary>
        protected readonly List<DeviceModel> workingCopyDevices;

        public override string Title => "Convert";

        public override Action<string> MessageCallback { get; set; }

        public ConvertStep(List<DeviceModel> workingCopyDevices)
        {
            this.workingCopyDevices = workingCopyDevices;
        }

        protected override async Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            // Load Services
            this.MessageCallback.Invoke("Convert Settings");

            VisuNetCC.Models.ServiceVersioning.ServiceVersionConverter serviceVersionConverter = IoC.Instance.Get<VisuNetCC.Models.ServiceVersioning.ServiceVersionConverter>();
            
            RmDeviceService rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);

            VisuNetCC.Models.ProfileVersioning.ProfileConverterService profileConverterService = IoC.Instance.Get<VisuNetCC.Models.ProfileVersioning.ProfileConverterService>();
            
            VisuNetCC.Models.AppVersioning.AppConverterService appConverterService = IoC.Instance.Get<VisuNetCC.Models.AppVersioning.AppConverterService>();

            Infrastructure.Interfaces.ILicenseService licenseService = IoC.Instance.Get<Infrastructure.Interfaces.ILicenseService>();

            // First throws if no working copy has this id. This line is outside the try block, so
            // that exception is not turned into a false result.
            var deviceCopy = this.workingCopyDevices.First(x => x.Id == deviceId);
            
            //////////////////// CONVERT ///////////////////////

            if (serviceVersionConverter.CheckRequireConversion(deviceCopy))
            {
                try
                {
                    var updatedOfflineModel = await rmService.GetDeviceOfflineDataAsync();

                    // Both a null model and a model whose OfflineData is null stop the step before
                    // any conversion.
                    if (updatedOfflineModel?.OfflineData == null)
                    {
                        Log.Error(this, "Could not load the current offline Data of the device.");
                        this.MessageCallback.Invoke("Could not load the current offline Data of the device.");
                        return false;
                    }

                    DeviceOfflineModel convertedOfflineDataObject;

                    // Example: current service "4.2.0" against last stored "4.1.5" takes the
                    // update path, and the reverse takes the downgrade path. Equal versions also
                    // update. A version string that Version cannot parse throws and ends in the
                    // catch block.
                    if (new Version(deviceCopy.OnlineData.CurrentServiceVersion) >= new Version(deviceCopy.OfflineData.LastServiceVersion))
                    {
                        convertedOfflineDataObject = serviceVersionConverter.UpdateRMShellInformationForConverting(deviceCopy.OfflineData, updatedOfflineModel, deviceCopy.OnlineData.CurrentServiceVersion);
                    }
                    else
                    {
                        convertedOfflineDataObject = serviceVersionConverter.DowngradeRMShellInformationForConverting(deviceCopy.OfflineData, updatedOfflineModel, deviceCopy.OnlineData.CurrentServiceVersion);
                    }

                    // Profiles come from the stored working copy, which still holds the old data.
                    // They are converted against the profile types and service version of the
                    // converted object.
                    var convertedProfileInfo = profileConverterService.ConvertMultipleProfiles(deviceCopy.OfflineData.OfflineData.ProfilesInfo,
                        convertedOfflineDataObject.OfflineData.AvailableProfileTypes2, new Version(convertedOfflineDataObject.LastServiceVersion));

                    // The object returned here, not convertedOfflineDataObject, becomes the
                    // device's new offline data. The converted profiles and apps are then attached
                    // to it.
                    DeviceOfflineModel originalOfflineData = serviceVersionConverter.UpdateRmShellInformationForProject(convertedOfflineDataObject);

                    originalOfflineData.OfflineData.ProfilesInfo = convertedProfileInfo;

                    var convertedAppInfo = appConverterService.ConvertMultipleApps(deviceCopy.OfflineData.OfflineData.AppsInformation,
                        new Version(convertedOfflineDataObject.LastServiceVersion));

                    originalOfflineData.OfflineData.AppsInformation = convertedAppInfo;

                    deviceCopy.OfflineData = originalOfflineData;

                    // Update Backup Meta Data
                    deviceCopy.OfflineData.LastShellVersion = updatedOfflineModel.LastShellVersion;

                    deviceCopy.OfflineData.OfflineData.ShellVersion = updatedOfflineModel.OfflineData.ShellVersion;
                    deviceCopy.OfflineData.OfflineData.ShellProductVersion = updatedOfflineModel.OfflineData.ShellProductVersion;
                    deviceCopy.OfflineData.OfflineData.ShellBackendVersion = updatedOfflineModel.OfflineData.ShellBackendVersion;
                    deviceCopy.OfflineData.OfflineData.ShellBackendProductVersion = updatedOfflineModel.OfflineData.ShellBackendProductVersion;
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not convert Data. See Exception Message.", ex);
                    this.MessageCallback.Invoke("Could not convert Data." + "See Exception: " + ex.Message);
                    return false;
                }
            }

            // Rescan for new Licenses
            licenseService.ScanForNewLicensesOnDevice(deviceId);

            return true;

        }
    }
}
