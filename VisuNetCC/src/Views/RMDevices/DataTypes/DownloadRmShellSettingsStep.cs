/*
 * Service step that downloads a device's offline data through the download service taken from the
 * IoC container and saves it into the database. It maps the outcome onto State and Message.
 * Success keeps the "Download Settings" message, partial success and download failure both count
 * as Failed and show the result's own message, and an exception is logged and its message shown.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class DownloadRmShellSettingsStep : ServiceFunctionStep
    {
        public override async Task ExecuteServiceAsync(int deviceId)
        {
            // Resolved from the container on each run, before State changes.
            var downloadService = IoC.Instance.Get<IDownloadService>();

            this.State = FunctionStepState.InProgress;

            try
            {
                this.Message = "Download Settings";
                var result = await downloadService.DownloadOfflineDataAndSaveIntoDbAsync(deviceId);

                if (result.Result == DownloadResult.Success)
                {
                    this.State = FunctionStepState.Succeeded;
                    return;
                }
                // Partial success is reported as a failure, not as success.
                if (result.Result == DownloadResult.PartialSuccess)
                {
                    this.Message = result.Message;
                    this.State = FunctionStepState.Failed;
                    return;
                }
                if (result.Result == DownloadResult.DownloadFailed)
                {
                    this.Message = result.Message;
                    this.State = FunctionStepState.Failed;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not download settings.", ex);
                this.Message = "Could not download settings. Exception: " + ex.Message;
                this.State = FunctionStepState.Failed;
            }
        }

        public override string Summary => "Download RM Shell Settings";
    }
}
