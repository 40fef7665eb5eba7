namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using VisuNetCC.CommunicationServices;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Models;
    using VisuNetCC.Models.ProfileVersioning;
    using VisuNetCC.Models.ServiceVersioning;
    using VisuNetCC.Wizards.General.Steps;
    using VisuNetRMShell4ServiceClient.Interfaces;
    using VisuNetServiceContracts;

    /// <summary>
    /// Converts the stored settings of one device to the service version the device currently
    /// reports.
    /// </summary>
    public class ConvertStep : ActionStep
    {
        /// <summary>
        /// Must contain an entry for every device this step runs for. First throws outside the try
        /// block if one is missing.
        /// </summary>
        private readonly List<DeviceModel> workingCopyDevices;

        public ConvertStep(List<DeviceModel> workingCopyDevices)
        {
            this.workingCopyDevices = workingCopyDevices;
        }

        public override string Title => "Convert";

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.MessageCallback.Invoke("Convert Settings");

            var serviceVersionConverter = IoC.Instance.Get<ServiceVersionConverter>();
            var rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            var profileConverterService = IoC.Instance.Get<ProfileConverterService>();
            var licenseService = IoC.Instance.Get<ILicenseService>();

            // The converted data is put on this working-copy entry. This step does not save it to
            // the database.
            DeviceModel deviceCopy = this.workingCopyDevices.First(x => x.Id == deviceId);

            if (serviceVersionConverter.CheckRequireConversion(deviceCopy))
            {
                try
                {
                    // We get an explicit copy of the offline data in case we ran into some kind
                    // of race condition with the device going online while we are still using
                    // its offline data and changing its version. Doing so could potentially lead
                    // to an inconsistent state of data and moving a project files project.xml file
                    // with marked wrong versions to the device which will lead to a lot of potential
                    // errors.
                    DeviceOfflineModel currentOfflineData = await rmService.GetDeviceOfflineDataAsync();
                    // Without the device's current offline data there is nothing to take the shell
                    // versions from, so the step fails.
                    if (currentOfflineData?.OfflineData == null)
                    {
                        Log.Error(this, "Could not load the current offline Data of the device.");
                        this.MessageCallback.Invoke("Could not load the current offline Data of the device.");
                        return false;
                    }

                    DeviceOfflineModel deviceOfflineData;
                    // Equal versions take the upgrade path. For example, current "4.2" against
                    // last "4.1" upgrades, and "4.1" against "4.2" downgrades. A null or malformed
                    // version string throws, and the catch below turns that into failure.
                    if (new Version(deviceCopy.OnlineData.CurrentServiceVersion) >= new Version(deviceCopy.OfflineData.LastServiceVersion))
                    {
                        deviceOfflineData = serviceVersionConverter.UpdateRMShellInformationForConverting(deviceCopy.OfflineData, currentOfflineData, deviceCopy.OnlineData.CurrentServiceVersion);
                    }
                    else
                    {
                        deviceOfflineData = serviceVersionConverter.DowngradeRMShellInformationForConverting(deviceCopy.OfflineData, currentOfflineData, deviceCopy.OnlineData.CurrentServiceVersion);
                    }

                    // Profiles are converted to the LastServiceVersion recorded on the adjusted
                    // offline data.
                    var updatedProfiles = profileConverterService.ConvertMultipleProfiles(deviceOfflineData.OfflineData.ProfilesInfo, deviceOfflineData.OfflineData.AvailableProfileTypes2, new Version(deviceOfflineData.LastServiceVersion));

                    var projectInfo = serviceVersionConverter.UpdateRmShellInformationForProject(deviceOfflineData);
                    projectInfo.OfflineData.ProfilesInfo = updatedProfiles;

                    // Replaces the whole offline model. The shell version fields below must be set
                    // after this assignment, or they would land on the old object.
                    deviceCopy.OfflineData = projectInfo;

                    /* Since we are responsible for storing the new current SW version parts, we need to make sure that those properties are
                     * overwritten correctly. Since these properties are statically defined and not altered by us during the conversion they should
                     * absolutely match with the most current version parts we grabbed from the device (we asked for the offline data directly
                     * before starting the conversion).
                     * Otherwise we will have inconsistent information among the different device entities.
                     */
                    deviceCopy.OfflineData.LastShellVersion = currentOfflineData.LastShellVersion;
                    deviceCopy.OfflineData.OfflineData.ShellVersion = currentOfflineData.OfflineData.ShellVersion;
                    deviceCopy.OfflineData.OfflineData.ShellProductVersion = currentOfflineData.OfflineData.ShellProductVersion;
                    deviceCopy.OfflineData.OfflineData.ShellBackendVersion = currentOfflineData.OfflineData.ShellBackendVersion;
                    deviceCopy.OfflineData.OfflineData.ShellBackendProductVersion = currentOfflineData.OfflineData.ShellBackendProductVersion;
                }
                catch (Exception exception)
                {
                    Log.Error(this, "Could not convert Data. See Exception Message.", exception);
                    this.MessageCallback.Invoke("Could not convert Data." + "See Exception: " + exception.Message);
                    return false;
                }
            }

            // Runs whether or not a conversion was needed, but not after a failed conversion.
            licenseService.ScanForNewLicensesOnDevice(deviceId);

            return true;
        }

        public override Action<string> MessageCallback { get; set; }
    }
}
