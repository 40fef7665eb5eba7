/*
 * Maintenance step that runs a firmware update from the given file through the
 * FirmwareUpdateService. It passes a status callback that copies each status report into Message
 * and, when a report allows closing, into State. After the service call returns, the step is
 * marked Succeeded unless the callback already marked it Failed. Exceptions that do not wrap a
 * FaultException end the step as Failed with their message.
 */
using DevExpress.Mvvm;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class PerformUpdateStep : MaintenanceServiceFunctionStep
    {
        private readonly IFileInfo _file;

        public PerformUpdateStep(IFileInfo file)
        {
            this._file = file;
        }

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                await firmwareUpdateService.PerformUpdateAsync(channel, context, deviceId, PerformUpdateStep_UpdateStatusChanged, _file);

                // Keeps a Failed set by the callback from being overwritten; a Succeeded from the
                // callback is simply set again.
                if (this.State != FunctionStepState.Failed)
                {
                    this.State = FunctionStepState.Succeeded;
                }
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in PerformFirmwareUpdate()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
        }

        /// <summary>
        /// Every report replaces Message. Only a report with EnableClose changes State: Failed when
        /// IsError is set, otherwise Succeeded. Reports without EnableClose leave State as it is.
        /// </summary>
        private void PerformUpdateStep_UpdateStatusChanged(object sender, UpdateStatusChangedEventArgs e)
        {
            this.Message = e.Message;
            Log.Debug(this, $"Status changed -- Message: {e.Message}, IsError: {e.IsError}, EnableClose: {e.EnableClose}");
            if (e.EnableClose)
            {
                if (e.IsError)
                {
                    this.State = FunctionStepState.Failed;
                    return;
                }
                this.State = FunctionStepState.Succeeded;
            }
        }

        public override string Summary => "Perform Firmware Update";
    }
}
