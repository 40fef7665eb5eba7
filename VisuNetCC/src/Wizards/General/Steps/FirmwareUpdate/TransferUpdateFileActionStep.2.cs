/*
 * Sends the selected firmware file to the device through
 * FirmwareUpdateService.TransferFirmwareFileAsync as one wizard step. It returns true once the
 * transfer completes. Any exception is logged and shown as "Could not transfer file" with a false
 * result. The exception is one whose inner exception is a FaultException, which is rethrown to the
 * caller of OnExecute.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using OperationAbortedException = VisuNetCC.CommunicationServices.OperationAbortedException;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class TransferUpdateFileActionStep : ActionStep
    {
        public override string Title => "Transfer File";

        public override Action<string> MessageCallback { get; set; }

        private readonly DevExpress.Mvvm.IFileInfo file;

        public TransferUpdateFileActionStep(DevExpress.Mvvm.IFileInfo file)
        {
            this.file = file;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                this.MessageCallback("Transfer File");
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                await firmwareUpdateService.TransferFirmwareFileAsync(channel, context, deviceId, this.file);
            }
            catch (Exception ex)
            {
                // `throw;` rethrows the outer exception unchanged, leaving the wrapped
                // FaultException for the caller to handle.
                if (ex.InnerException is FaultException)
                {
                    throw;
                }

                Log.Warn(this, "Exception in TransferFirmwareFileAsync()", ex);
                this.MessageCallback("Could not transfer file: " + ex.Message);
                return false;
            }
            return true;
        }
    }
}
