/*
 * Maintenance function step that passes the device id and channel to the upload service's
 * UploadOfflineData. It then maps the returned result onto the step's State and Message.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;
using Ninject;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class UploadRmShellSettingsStep : MaintenanceServiceFunctionStep
    {
        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            // Exceptions from the upload are not caught here and reach the caller; on success no
            // Message is set.
            var uploadResultItem = await IoC.Instance.Get<IUploadService>().UploadOfflineData(channel, deviceId);
            if (uploadResultItem.Result == UploadResult.Success)
            {
                this.State = FunctionStepState.Succeeded;
            }
            else
            {
                this.State = FunctionStepState.Failed;
                this.Message = uploadResultItem.Message;
            }

          }

        public override string Summary => "Upload Device Settings";
    }
}
