/*
 * Shuts a device down through the maintenance channel, but only if LicenseChecker reports a valid
 * CC license for it. A missing license or any exception gives a false result with a message, not
 * an exception, so ActionStep.Execute marks the step Failed.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.General.Steps;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class ShutDownActionStep : ActionStep
    {
        private LicenseChecker licenseChecker;
        public override string Title
        {
            get { return "Shut Down"; }
        }

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                licenseChecker = IoC.Instance.Get<LicenseChecker>();
                MessageCallback("Shutdown Device");

                // Checked before the shutdown call, so an unlicensed device is never sent the
                // command.
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, string.Format("Shutdown Failed, Device has no valid CC license. DeviceId: {0}", deviceId), null);
                    MessageCallback("Shutdown Failed, Device has no valid CC license.");
                    return false;
                }

                // Success means only that this call completed without throwing.
                await channel.ShutdownDeviceAsync();

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not shutdown device.", ex);
                MessageCallback("Could not shutdown device. Exception: " + ex.Message);

                return false;
            }
        }
    }
}
