/*
 * Uploads the device's stored offline data to the device through IUploadService.UploadOfflineData
 * as one wizard step. It succeeds only when the service reports UploadResult.Success.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.CommunicationServices.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetRMShell4ServiceClient.Interfaces;
using System.ServiceModel;
using VisuNetCC.Wizards.CustomControls;

namespace VisuNetCC.Wizards.General.Steps
{
    public class UploadStep : ActionStep
    {
        public override string Title => "Upload";

        public override Action<string> MessageCallback { get; set; }

        public UploadStep() 
        {
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                this.MessageCallback("Upload Settings");
                var uploadService = IoC.Instance.Get<IUploadService>();
                var result = await uploadService.UploadOfflineData(channel, deviceId);
                // Any result other than Success fails the step and shows the service's own text,
                // as "Upload Failed " followed by result.Message.
                if (result.Result == UploadResult.Success)
                {
                    return true;
                }
                else
                {
                    Log.Warn(this, "Upload Failed " + result.Message);
                    this.MessageCallback("Upload Failed " + result.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Every exception is handled here, including one wrapping a FaultException, so
                // none reaches the caller; the transfer steps rethrow those instead.
                Log.Error(this, "Upload Failed", ex);
                this.MessageCallback("Upload Failed. Exception: " + ex.Message);
                return false;
            }
        }
    }
}
