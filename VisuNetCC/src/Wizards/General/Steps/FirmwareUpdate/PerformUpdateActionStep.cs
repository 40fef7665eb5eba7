/*
 * Runs a firmware update on a device through FirmwareUpdateService with the given file and turns
 * the outcome into a boolean step result. Progress reports flagged as errors are forwarded to
 * MessageCallback. They also mark the run as failed, even when the service call itself completes
 * without throwing.
 */
#region

using DevExpress.Mvvm;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetServiceContracts.FaultContracts;

#endregion

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class PerformUpdateActionStep : ActionStep
    {
        private readonly IFileInfo fileInfo;
        /// <summary>
        /// Set by the progress handler when the service reports an error. It is reset at the start
        /// of every OnExecute so that a result from an earlier run on the same instance does not
        /// carry over.
        /// </summary>
        private bool errorInExecution;

        public override string Title => "Start Update";

        public PerformUpdateActionStep(IFileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            errorInExecution = false;

            try
            {
                MessageCallback("Start Update");

                var service = IoC.Instance.Get<FirmwareUpdateService>();
                await service.PerformUpdateAsync(channel, context, deviceId, (sender, args) =>
                {
                    // Only an explicit true counts as an error; every other report is ignored and
                    // not shown.
                    if (args.IsError == true)
                    {
                        MessageCallback(args.Message);
                        errorInExecution = true;
                    }
                }, fileInfo);
            }
            catch (FaultException<UpdateFault> updateException)
            {
                // Update faults from the device carry an error code and message in Detail, and
                // both are shown to the user.
                Log.Warn(this, "Exception in PerformFirmwareUpdate()", updateException);
                MessageCallback($"Update failed. Message from device: {updateException.Detail.ErrorCode} - {updateException.Detail.ErrorMessage}");
                return false;
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                // This handler sees only exceptions whose InnerException is not a FaultException;
                // those that have one propagate to the caller of OnExecute.
                Log.Warn(this, "Exception in PerformFirmwareUpdate()", exception);
                MessageCallback("Update failed. Exception in performing update. Exception Details: " + exception.Message);
                return false;
            }

            // Reached when the service call returned normally; an error reported earlier through
            // the callback still fails the step.
            if (errorInExecution)
            {
                return false;
            }

            return true;
        }

        public override Action<string> MessageCallback { get; set; }
    }
}
