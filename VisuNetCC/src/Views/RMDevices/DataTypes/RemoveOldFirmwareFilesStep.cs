/*
 * Maintenance step that has the FirmwareUpdateService remove old firmware files from the device
 * and then marks itself Succeeded. Every handled failure ends as Failed with the exception's
 * message, but the log level differs: null references and FaultExceptions are logged as errors and
 * other exceptions as warnings. An exception of another type that wraps a FaultException is not
 * caught here.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class RemoveOldFirmwareFilesStep : MaintenanceServiceFunctionStep
    {
        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                await firmwareUpdateService.RemoveOldFirmwareAsync(channel, context, deviceId);

                // Reached only when the removal call completes without an exception.
                this.State = FunctionStepState.Succeeded;
            }
            catch (NullReferenceException ex)
            {
                Log.Error(this, "NullReferenceException in RemoveOldFirmwareFilesStep()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
            catch (FaultException ex)
            {
                Log.Error(this, "FaultException in RemoveOldFirmwareFilesStep()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in RemoveOldFirmwareFilesStep()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
        }

        public override string Summary => "Remove Old Firmware Files";
    }
}
