/*
 * Removes the old firmware from a device as one step of the firmware update, but only after the
 * device is confirmed to hold a CC license. Progress and each failure go to MessageCallback, and
 * each handled failure returns false instead of throwing. An exception whose inner exception is a
 * FaultException escapes the step unless it is itself a NullReferenceException or FaultException.
 */
#region

using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class RemoveOldFirmwareActionStep : ActionStep
    {
        public override string Title => "Remove Old Firmware";

        /// <summary>
        /// Resolved again on every run inside OnExecute, so the field only keeps the instance from
        /// the last run.
        /// </summary>
        private LicenseChecker licenseChecker;

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
            InstanceContext context, int deviceId)
        {
            try
            {
                // Resolving inside the try turns an error while resolving into a failed step
                // instead of an exception.
                licenseChecker = IoC.Instance.Get<LicenseChecker>();
                var service = IoC.Instance.Get<FirmwareUpdateService>();

                MessageCallback("Remove old Firmware File.");

                // The license is checked before anything is removed, so an unlicensed device keeps
                // its old firmware.
                if (!licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"Firmware Update Failed, Device has no valid CC license {deviceId}");
                    MessageCallback($"Firmware Update Failed, Device has no valid CC license {deviceId}");
                    return false;
                }
                
                await service.RemoveOldFirmwareAsync(channel, context, deviceId);
                
                return true;
            }
            catch (NullReferenceException exception)
            {
                Log.Error(this, $"{nameof(NullReferenceException)} in RemoveOldFirmwareFilesStep()",
                    exception);
                MessageCallback($"{nameof(NullReferenceException)} in RemoveOldFirmwareFilesStep(): " +
                                exception.Message);
                return false;
            }
            catch (FaultException exception)
            {
                // A FaultException, even one wrapping another FaultException, is caught here and
                // logged as an error before the filtered general handler is tried.
                Log.Error(this, $"{nameof(FaultException)} in RemoveOldFirmwareFilesStep()", exception);
                MessageCallback($"{nameof(FaultException)} in RemoveOldFirmwareFilesStep(): " +
                                exception.Message);
                return false;
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                // Any other caught exception is logged only as a warning, unlike the two handlers
                // above.
                Log.Warn(this, "Exception in RemoveOldFirmwareFilesStep()", exception);
                MessageCallback("Exception in RemoveOldFirmwareFilesStep(): " + exception.Message);
                return false;
            }
        }
    }
}
