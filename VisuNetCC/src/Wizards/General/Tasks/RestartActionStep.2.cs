/*
 * Restarts a device after checking that it holds a license, optionally switching its write filter
 * in the same call. The service and shell versions are read from the stored online data and decide
 * whether a write-filter restart is supported. A Protect or Unprotect option only takes effect
 * when it is supported; every other case falls back to a plain restart. All failures, including
 * database lookups, end in the catch and return false.
 */
namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.EntityFrameworkCore;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Models;
    using VisuNetCC.ProfileDialogs.Services;
    using VisuNetCC.Wizards.General.Steps;
    using VisuNetCC.Wizards.Restart.Models;

    public class RestartActionStep : ActionStep
    {
        private LicenseChecker licenseChecker;
        private readonly SelectRestartOptionEnum restartOption;

        public override string Title => Properties.Enums.ActionOptions_Restart;

        public override Action<string> MessageCallback { get; set; }

        public RestartActionStep(SelectRestartOptionEnum restartOption)
        {
            this.restartOption = restartOption;
        }

        protected async override Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId)
        {
            try
            {
                // Resolved on every execution and kept in the field, which is only read within
                // this method.
                this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
                this.MessageCallback.Invoke("Restart Device");

                // Without the license the step stops before any database access or device call.
                if (!this.licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"Restart Failed, Device has no valid CC license. {deviceId}");
                    this.MessageCallback.Invoke("Restart Failed, Device has no valid CC license.");
                    return false;
                }

                IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();

                string shellVersion = string.Empty;
                string serviceVersion = string.Empty;
                using (Db db = dbProvider.GetDb())
                {
                    // First throws when no device row has this id, which lands in the catch below;
                    // the null-conditional reads then only guard missing online data.
                    DeviceModel device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                    shellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    serviceVersion = device?.OnlineData?.CurrentServiceVersion;
                }

                // Both strings can still be null when online data is missing; they are passed to
                // the tester as they are.
                VersionCapabilityTester versionCapability = new VersionCapabilityTester(serviceVersion, shellVersion);
                if (versionCapability.SupportsWriteFilterRestart())
                {
                    if (this.restartOption == SelectRestartOptionEnum.Protect)
                    {
                        Log.Debug(this, "Restart Device and enable Write Filter");
                        this.MessageCallback.Invoke("Restart Device and enable Write Filter");
                        await channel.SetWriteFilterAndRestartDeviceAsync(true);
                        return true;
                    }
                    else if (this.restartOption == SelectRestartOptionEnum.Unprotect)
                    {
                        Log.Debug(this, "Restart Device and disable Write Filter");
                        this.MessageCallback.Invoke("Restart Device and disable Write Filter");
                        await channel.SetWriteFilterAndRestartDeviceAsync(false);
                        return true;
                    }
                }
                
                // Reached when write-filter restarts are not supported or when the option is
                // neither Protect nor Unprotect.
                await channel.RestartDeviceAsync();
                return true;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not restart device.", exception);
                this.MessageCallback.Invoke("Could not restart device. Exception: " + exception.Message);
                return false;
            }
        }
    }
}
