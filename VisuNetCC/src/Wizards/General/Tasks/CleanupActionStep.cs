/*
 * Runs a disk cleanup on one device as a wizard action step, using the device's RmDeviceService
 * rather than the maintenance channel it is given. The current cleanup status is read first, and a
 * busy cleanup makes the step fail without starting a new one. Otherwise a cleanup is started and
 * its status is polled every two seconds, with progress passed to MessageCallback. The step
 * returns true only when polling reaches Stopped, and false on Canceled, Error or a status result
 * whose IsSuccess is false.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;
using VisuNetServiceContracts.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class CleanupActionStep : ActionStep
    {
        public override string Title => "Cleanup Disk";

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            // The service is looked up per device id, so each status read and the start request go
            // to this device only.
            RmDeviceService rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);

            // This read only guards the start. Statuses outside the four busy ones, such as
            // Stopped, Error or Canceled from an earlier run, let a new cleanup begin.
            var dataObject = await rmService.GetCleanupStatusAsync();

            // A cleanup that is already starting, running, stopping or canceling is not started
            // again, and the step fails instead.
            if(dataObject.CurrentCleanupStatus == CleanupStatusOnlineDataEnum.Stopping
                || dataObject.CurrentCleanupStatus == CleanupStatusOnlineDataEnum.Starting
                || dataObject.CurrentCleanupStatus == CleanupStatusOnlineDataEnum.Running
                || dataObject.CurrentCleanupStatus == CleanupStatusOnlineDataEnum.Canceling)
            {
                MessageCallback.Invoke("Cleanup could not be started. The process is already running. Please check the current cleanup status inside the RM Shell.");
                return false;
            }
            
            await rmService.StartCleanupAsync();

            // Seeded with Starting so the loop runs at least once; the real status is read inside
            // it.
            CleanupStatusOnlineDataEnum status = CleanupStatusOnlineDataEnum.Starting;

            // Only the Canceled and error branches set this to false, so a loop that ends through
            // its condition returns true.
            bool cleanupSuccessfulExecuted = true;
            
            // Ends on Stopped. Canceled, a failed status query or Error break out
            // earlier.
            while (status != CleanupStatusOnlineDataEnum.Stopped && status != CleanupStatusOnlineDataEnum.Error)
            {
                // Each pass replaces both the data object and the status. If the first read after
                // starting already gives Stopped with IsSuccess true, the percentage is still
                // reported and the two-second wait runs once before the loop condition ends it.
                dataObject = await rmService.GetCleanupStatusAsync();
                status = dataObject.CurrentCleanupStatus;

                if (status == CleanupStatusOnlineDataEnum.Canceled)
                {
                    string message = "Cleanup disk canceled.";
                    MessageCallback.Invoke(message);
                    cleanupSuccessfulExecuted = false;
                    break;
                }

                // Error counts as failure here even when the status query itself
                // succeeded.
                if ((dataObject.IsSuccess) && (status != CleanupStatusOnlineDataEnum.Error))
                {
                    string message = $"Cleanup disk running. {dataObject.Percentage} %";
                    MessageCallback.Invoke(message);
                }
                else
                {
                    string errorMessage = string.Empty;
                    
                    // With no error text from the device, a generic failure message is used, so
                    // the callback never receives an empty string from this branch.
                    if (string.IsNullOrEmpty(dataObject.ErrorMessage))
                    {
                        errorMessage = "Cleanup disk failed.";
                    }
                    else
                    {
                        errorMessage = "Cleanup disk error: " + dataObject.ErrorMessage;
                    }
                    
                    Log.Info(this, "Device got an error on Cleanup Process: " + errorMessage);
                    MessageCallback.Invoke(errorMessage);
                    cleanupSuccessfulExecuted = false;
                    break;
                }

                // Example: a cleanup that takes about 60 seconds produces roughly 30 progress
                // messages before Stopped is seen.
                await Task.Delay(2000);
            }

            return cleanupSuccessfulExecuted;
        }
    }
}
