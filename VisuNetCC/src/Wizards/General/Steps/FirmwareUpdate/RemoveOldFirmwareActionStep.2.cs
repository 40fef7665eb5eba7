/*
 * Deletes the old firmware from a device, but only after LicenseChecker confirms that the device
 * holds a CC license. Both the checker and the FirmwareUpdateService are fetched from the IoC
 * container on every run. Failures are logged, sent to MessageCallback and turned into false. The
 * exception is one that wraps a FaultException, which propagates to the caller.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using System.ServiceModel;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class RemoveOldFirmwareActionStep : ActionStep
    {
        public override string Title => "Remove Old Firmware";

        /// <summary>
        /// Reassigned at the start of every execution from the IoC container.
        /// </summary>
        private LicenseChecker licenseChecker;

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                this.MessageCallback("Remove old Firmware File.");

                // Checked before anything is deleted, so a device without a license keeps its old
                // firmware and the step returns false.
                if (!this.licenseChecker.RmHasCCLicense(deviceId))
                {
                    Log.Warn(this, $"Firmware Update Failed, Device has no valid CC license {deviceId}");
                    this.MessageCallback($"Firmware Update Failed, Device has no valid CC license {deviceId}");
                    return false;
                }

                await firmwareUpdateService.RemoveOldFirmwareAsync(channel, context, deviceId);
                return true;
            }
            catch (NullReferenceException nex)
            {
                // Caught ahead of the general handler, so a null reference is logged as an error
                // rather than a warning.
                Log.Error(this, "NullReferenceException in RemoveOldFirmwareFilesStep()", nex);
                this.MessageCallback("NullReferenceException in RemoveOldFirmwareFilesStep(): " + nex.Message);
                return false;
            }
            catch (FaultException fex)
            {
                // A FaultException thrown directly is reported here. Only a FaultException nested
                // inside another exception reaches the rethrow below.
                Log.Error(this, "FaultException in RemoveOldFirmwareFilesStep()", fex);
                this.MessageCallback("FaultException in RemoveOldFirmwareFilesStep(): " + fex.Message);
                return false;
            }
            catch (Exception ex)
            {
                // `throw;` passes the wrapping exception up with its stack trace intact, so the
                // caller deals with the nested fault.
                if (ex.InnerException is FaultException)
                {
                    throw;
                }

                Log.Warn(this, "Exception in RemoveOldFirmwareFilesStep()", ex);
                this.MessageCallback("Exception in RemoveOldFirmwareFilesStep(): " + ex.Message);
                return false;
            }
        }
    }
}
