/*
 * Downloads a device's offline data into the database and turns the download result into a boolean
 * step outcome. Each outcome other than success or an unlisted result value passes the service's
 * own message to MessageCallback, and an exception is logged and reported with its text.
 */
namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Threading.Tasks;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Interfaces;
    using VisuNetCC.Wizards.General.Steps;

    public class DownloadStep : ActionStep
    {
        public DownloadStep()
        {
        }

        public override string Title => "Download";

        protected override async Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId)
        {
            var downloadService = IoC.Instance.Get<IDownloadService>();

            try
            {
                this.MessageCallback.Invoke("Download Settings");

                // The channel and context parameters are not used; the download service works from
                // deviceId alone.
                DownloadResultItem result = await downloadService.DownloadOfflineDataAndSaveIntoDbAsync(deviceId);

                switch (result.Result)
                {
                    case DownloadResult.Success:
                        return true;

                    case DownloadResult.NoDevicesFound:
                        this.MessageCallback.Invoke(result.Message);
                        return false;

                    case DownloadResult.DownloadFailed:
                        this.MessageCallback.Invoke(result.Message);
                        return false;

                    // Any other result value fails the step without sending a message, unlike the
                    // two named failure cases.
                    default:
                        return false;
                }
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not download settings.", exception);
                this.MessageCallback.Invoke("Could not download settings. Exception: " + exception.Message);
                return false;
            }
        }

        public override Action<string> MessageCallback { get; set; }
    }
}
