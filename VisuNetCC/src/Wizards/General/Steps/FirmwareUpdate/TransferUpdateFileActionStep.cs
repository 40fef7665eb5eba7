/*
 * Sends the update file to the device through the firmware update service as the transfer step of
 * the firmware update. The step fails only when the transfer throws. An exception whose inner
 * exception is a FaultException is not caught and leaves the step.
 */
#region

using DevExpress.Mvvm;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class TransferUpdateFileActionStep : ActionStep
    {
        private readonly IFileInfo file;

        public override string Title => "Transfer File";

        public override Action<string> MessageCallback { get; set; }

        public TransferUpdateFileActionStep(IFileInfo file)
        {
            this.file = file;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback("Transfer File");

                // Resolved inside the try, so an error while resolving the service also gives a
                // failed step.
                var service = IoC.Instance.Get<FirmwareUpdateService>();
                // The result will be handled in action PerformUpdateActionStep. 
                await service.TransferFirmwareFileAsync(channel, context, deviceId, file);
            }
            catch (Exception exception) when (!(exception.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in TransferFirmwareFileAsync()", exception);
                MessageCallback($"Could not transfer file: " + exception.Message);

                return false;
            }

            // Reaching this line means the transfer call returned without throwing.
            return true;
        }
    }
}
