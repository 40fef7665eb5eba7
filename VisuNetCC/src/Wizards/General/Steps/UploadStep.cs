/*
 * Uploads the device's stored offline configuration as a wizard step by handing the maintenance
 * channel and device id to the upload service taken from the IoC container. A Success result maps
 * to true, and any other result or thrown exception is logged, shown through MessageCallback and
 * maps to false.
 */
#region

using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps
{
    public class UploadStep : ActionStep
    {
        public override string Title => "Upload";

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel,
            InstanceContext context, int deviceId)
        {
            try
            {
                MessageCallback("Upload Settings");

                // Any result other than Success fails the step and shows the message returned by
                // the service.
                var result = await IoC.Instance.Get<IUploadService>().UploadOfflineData(channel, deviceId);

                if (result.Result == UploadResult.Success)
                    return true;

                Log.Warn(this, "Upload Failed " + result.Message);
                MessageCallback("Upload Failed " + result.Message);
                return false;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Upload Failed", exception);
                // Exceptions from resolving the service or from the upload end here, so the step
                // reports false instead of throwing.
                MessageCallback("Upload Failed. Exception: " + exception.Message);
                return false;
            }
        }

        /// <summary>
        /// OnExecute invokes this directly without a null check, so it must be assigned before the
        /// step runs.
        /// </summary>
        public override Action<string> MessageCallback { get; set; }
    }
}
