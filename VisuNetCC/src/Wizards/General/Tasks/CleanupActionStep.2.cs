/*
 * Runs a disk cleanup on one device and reports progress through MessageCallback. It first asks
 * the device service for the current cleanup status and refuses to start if a cleanup is already
 * under way. Otherwise it starts the cleanup and polls the status every two seconds. Polling ends
 * on Done or Error, and a poll that reports Aborted or a failure breaks out early. The step
 * returns true only when no abort or failure was seen.
 */
namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Threading.Tasks;
    using VisuNetCC.CommunicationServices;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;
    using VisuNetCC.Models.ProfileVersioning;
    using VisuNetCC.Models.ServiceVersioning;
    using VisuNetCC.Wizards.General.Steps;

    public class CleanupActionStep : ActionStep
    {
        public CleanupActionStep()
        {
        }

        public override string Title => "Cleanup Disk";

        protected override async Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId)
        {
            // The service instance comes from the locator per deviceId; the channel and context
            // parameters are not used by this step.
            var rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);

            var response = await rmService.GetCleanupStatusAsync();

            // Settings, Prepared, Storages and Running all count as an active cleanup, so starting
            // another one is refused and the step fails without calling StartCleanupAsync.
            if (response.CurrentCleanupStatus == VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Settings ||
                response.CurrentCleanupStatus == VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Prepared ||
                response.CurrentCleanupStatus == VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Storages ||
                response.CurrentCleanupStatus == VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Running)
            {
                this.MessageCallback.Invoke("Cleanup could not be started. The process is already running. Please check the current cleanup status inside the RM Shell.");
                return false;
            }

            await rmService.StartCleanupAsync();

            // Seeding the local status with Prepared, which is neither Done nor Error, makes the
            // loop poll at least once after the start request.
            var cleanupStatus = VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Prepared;
            bool cleanupSuccessfulExecuted = true;

            while (cleanupStatus != VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Done &&
                cleanupStatus != VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Error)
            {
                response = await rmService.GetCleanupStatusAsync();

                cleanupStatus = response.CurrentCleanupStatus;

                // Aborted is checked before the success test, so a cancel gets its own message
                // instead of the generic failure text.
                if (cleanupStatus == VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Aborted)
                {
                    string abortMessage = "Cleanup disk canceled.";
                    this.MessageCallback.Invoke(abortMessage);
                    cleanupSuccessfulExecuted = false;
                    break;
                }

                // A poll fails if the response is unsuccessful or the status is Failed or Error. Otherwise
                // the percentage is reported, e.g. "Cleanup disk running. 40 %".
                if (response.IsSuccess && cleanupStatus != VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Failed &&
                    cleanupStatus != VisuNetServiceContracts.DataTypes.CleanupStatusOnlineDataEnum.Error)
                {
                    string message = $"Cleanup disk running. {response.Percentage} %";
                    this.MessageCallback.Invoke(message);
                }
                else
                {
                    string message = string.Empty;
                    if (string.IsNullOrEmpty(response.ErrorMessage))
                    {
                        message = "Cleanup disk failed.";
                    }
                    else
                    {
                        message = $"Cleanup disk error: {response.ErrorMessage}";
                    }

                    Log.Info(this, "Device got an error on Cleanup Process: " + message);
                    this.MessageCallback.Invoke(message);
                    cleanupSuccessfulExecuted = false;
                    break;
                }

                // This delay also runs after the poll that first returns Done, so a successful
                // cleanup reports its final percentage and then waits two more seconds before the
                // loop condition ends it.
                await Task.Delay(2000);
            }

            // Stays true only if the loop ended through Done; every other exit path clears it
            // first.
            return cleanupSuccessfulExecuted;
        }

        public override Action<string> MessageCallback { get; set; }
    }
}
