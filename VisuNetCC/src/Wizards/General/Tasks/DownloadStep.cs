/*
 * Downloads a device's offline data and saves it to the database through IDownloadService. Only
 * DownloadResult.Success makes the step succeed. PartialSuccess and DownloadFailed pass the
 * service's message to MessageCallback and fail. Any other result fails without a message.
 * Exceptions are logged and reported.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;
using VisuNetRMShell4ServiceClient.Interfaces;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class DownloadStep : ActionStep
    {
        public override string Title => "Download";

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            IDownloadService downloadService = IoC.Instance.Get<IDownloadService>();
            try
            {

                this.MessageCallback.Invoke("Download Settings");

                DownloadResultItem downloadResultItem = await downloadService.DownloadOfflineDataAndSaveIntoDbAsync(deviceId);

                if (downloadResultItem.Result == DownloadResult.Success)
                {
                    return true;
                }
                else if (downloadResultItem.Result == DownloadResult.PartialSuccess)
                {
                    this.MessageCallback.Invoke(downloadResultItem.Message);
                    return false;
                }
                else if(downloadResultItem.Result == DownloadResult.DownloadFailed)
                {
                    this.MessageCallback.Invoke(downloadResultItem.Message);
                    return false;
                }
                else
                {
                    // Results other than the three named ones fail the step silently, with nothing
                    // logged or sent to the callback.
                    return false;
                }
                
            }
            catch(Exception ex)
            {
                Log.Error(this, "Could not download settings.", ex);
                this.MessageCallback.Invoke("Could not download settings. Exception: " + ex.Message);
                return false;
            }
        }
    }
}
