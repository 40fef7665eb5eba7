/*
 * Restarts a device, first checking that it has a CC license. The restart option from the wizard
 * decides whether the write filter is switched on or off during the restart. That choice is
 * honoured only when VersionCapabilityTester, fed with the shell and service versions stored in
 * the local database, reports support. Otherwise a plain restart is sent. Any exception, including
 * a missing database row, is logged, reported and ends in false.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models;
using VisuNetCC.Wizards.Restart.Models;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class RestartActionStep : ActionStep
    {
        /// <summary>
        /// Resolved again on each execution, not in the constructor.
        /// </summary>
        private VisuNetCC.ProfileDialogs.Services.LicenseChecker licenseChecker;
        private readonly SelectRestartOptionEnum restartOption;

        public RestartActionStep(SelectRestartOptionEnum restartOption)
        {
            this.restartOption = restartOption;
        }

        public override string Title => Properties.Enums.ActionOptions_Restart;

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                this.licenseChecker = IoC.Instance.Get<VisuNetCC.ProfileDialogs.Services.LicenseChecker>();
                this.MessageCallback.Invoke("Restart Device");
                // Check if Device has CC License
                if (!this.licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"Restart Failed, Device has no valid CC license. {deviceId}");
                    this.MessageCallback.Invoke("Restart Failed, Device has no valid CC license.");
                    return false;
                }

                var dbProvider = IoC.Instance.Get<IDbProvider>();

                string shellVersion = string.Empty;
                string serviceVersion = string.Empty;

                using (VisuNetCC.Db.Db dbLocal = dbProvider.GetDb())
                {
                    // First throws when the device id is not in the database. The catch block
                    // below turns that into a false result.
                    var device = dbLocal.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);

                    // Either version can end up null when the online data is missing, and it is
                    // passed on unchanged to the capability test.
                    shellVersion = device?.OnlineData?.OnlineData?.ShellVersion;
                    serviceVersion = device?.OnlineData?.CurrentServiceVersion;
                }

                if (new VersionCapabilityTester(serviceVersion, shellVersion).SupportsWriteFilterRestart())
                {
                    if (this.restartOption == SelectRestartOptionEnum.Protect)
                    {
                        Log.Debug(this, "Restart Device and enable Write Filter");
                        this.MessageCallback.Invoke("Restart Device and enable Write Filter");
                        await channel.SetWriteFilterAndRestartDeviceAsync(true);
                    }
                    else if (this.restartOption == SelectRestartOptionEnum.Unprotect)
                    {
                        Log.Debug(this, "Restart Device and disable Write Filter");
                        this.MessageCallback.Invoke("Restart Device and disable Write Filter");
                        await channel.SetWriteFilterAndRestartDeviceAsync(false);
                    }
                    else
                    {
                        // Any option other than Protect or Unprotect restarts without touching the
                        // write filter.
                        await channel.RestartDeviceAsync();
                    }
                }
                else
                {
                    await channel.RestartDeviceAsync();
                }

                // True means the restart request returned, not that the device has come back up.
                return true;

            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not restart device.", ex);
                this.MessageCallback.Invoke("Could not restart device. Exception: " + ex.Message);
                return false;
            }
        }
    }
}
