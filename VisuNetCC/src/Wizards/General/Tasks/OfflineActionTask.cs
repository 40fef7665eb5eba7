/*
 * Runs the steps without any maintenance service session. Each ActionStep is executed with a null
 * channel and context and the task's DeviceId. Progress, cancellation, failure handling and the
 * success check in the finally block follow the same pattern as the session-based task, and
 * StopPolling is called at the end.
 */
using VisuNetCC.Wizards.General.Steps;
using System;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class OfflineActionTask : ActionTaskBase
    {
        public OfflineActionTask(int deviceId) : base(deviceId)
        {

        }

        #region ActionTaskBase
        public override async Task Execute(CancellationToken cancelToken)
        {
            ActionTaskStatus = ActionTaskStatus.Initializing;
            StartTime = DateTime.Now;
            
            // Same split as the session-based task, 100 / (2n + 1): for example, 3 steps give 100
            // / 7 ≈ 14.29 per share, reaching 100 after the last step.
            double progressCount = 100d / ((this.Steps.Count * 2) + 1);
            try
            {                
                Progress = progressCount;
                foreach (var step in Steps)
                {
                    Progress = Progress + progressCount; // doubled due maintenance mode execution
                    CurrentStep = step;

                    step.MessageCallback = MessageCallback;

                    if (step is EnterMaintenanceModeActionStep)
                    {
                        ActionTaskStatus = ActionTaskStatus.WaitingForMaintenanceMode;
                    }
                    else
                    {
                        ActionTaskStatus = ActionTaskStatus.Running;
                    }

                    // Checked between steps only; the current step runs to its end.
                    if (cancelToken.IsCancellationRequested)
                    {
                        ActionTaskStatus = ActionTaskStatus.Canceled;
                        return;
                    }

                    try
                    {
                        if (step is ActionStep actionStep)
                        {
                            // No session exists here, so the channel and context arguments are
                            // null and the device id comes from the task itself.
                            await actionStep.Execute(null, null, DeviceId);

                        }
                        else
                        {
                            SetActionTaskFailed(step.Title ?? "null");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        SetActionTaskFailed(step.Title ?? "null", ex);
                        return;
                    }

                    Progress = Progress + progressCount; // doubled due maintenance mode execution

                    if (step.Status == ActionStepStatus.Failed)
                    {
                        SetActionTaskFailed(step.Title ?? "null");
                        return;
                    }

                    ActionTaskStatus = ActionTaskStatus.Running;
                }
            }
            catch (Exception ex)
            {
                SetActionTaskFailed("Enter Maintenance Mode.", ex);
            }
            finally
            {
                // A canceled, failed or empty run leaves the status other than Running, so success
                // is reported only after every step has completed.
                if (ActionTaskStatus == ActionTaskStatus.Running)
                {
                    SetActionTaskSucceeded();
                }

                rmService.StopPolling();
            }
        }
        #endregion
    }
}
