/*
 * Maintenance step that hands the given firmware file to the FirmwareUpdateService for transfer to
 * the device. It is marked Succeeded once the call completes. Exceptions that do not wrap a
 * FaultException are logged as warnings and end the step as Failed with their message.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class TransferFirmwareFileStep : MaintenanceServiceFunctionStep
    {
        private readonly IFileInfo file;

        public TransferFirmwareFileStep(IFileInfo file)
        {
            this.file = file;
        }

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                // The file is passed as is; reading and sending it happen inside the service.
                await firmwareUpdateService.TransferFirmwareFileAsync(channel, context, deviceId, file);

                this.State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in TransferFirmwareFileAsync()", ex);
                State = FunctionStepState.Failed;
                Message = ex.Message;
            }
        }

        public override string Summary => "Transfer Firmware File";
    }
}
