/*
 * Runs a device's steps in order inside one maintenance service session. Polling of the device
 * service is started, VisuNetCCClient opens the channel and context, and each ActionStep is
 * executed with them while Progress, CurrentStep, Message and ActionTaskStatus are updated for the
 * UI. A cancellation request or the first step that fails, throws or is not an ActionStep ends the
 * loop. The finally block turns a still-Running status into success and stops polling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class ActionTask : ActionTaskBase
    {
        public ActionTask(int deviceId) : base(deviceId)
        {

        }

        #region ActionTaskBase
        public override async Task Execute(CancellationToken cancelToken)
        {
            ActionTaskStatus = ActionTaskStatus.Initializing;
            StartTime = DateTime.Now;

            // Each step gets two equal shares, plus one initial share, so Progress ends at exactly
            // 100. With 2 steps: 100 / 5 = 20, set to 20 first, then +20 before and +20 after each
            // step, giving 100.
            double progressCount = 100d / ((this.Steps.Count * 2) + 1);
            try
            {
                rmService.StartPolling();
 
                await VisuNetCC.ServiceClient.VisuNetCCClient.UsingMaintenanceServiceClientAsync(DeviceId,
                    async (channel, context, deviceId) =>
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

                            // Cancellation is only checked between steps; a running step is not
                            // interrupted. The Canceled status keeps the finally block from
                            // reporting success.
                            if (cancelToken.IsCancellationRequested)
                            {
                                ActionTaskStatus = ActionTaskStatus.Canceled;
                                return;
                            }

                            try
                            {
                                if (step is ActionStep actionStep)
                                {
                                    await actionStep.Execute(channel, context, deviceId);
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

                            // A step that returns false has already been marked Failed by
                            // ActionStep.Execute without throwing, so its status is checked here.
                            if (step.Status == ActionStepStatus.Failed)
                            {
                                SetActionTaskFailed(step.Title ?? "null");
                                return;
                            }

                            ActionTaskStatus = ActionTaskStatus.Running;
                        }


                    }
                );
            }
            catch (Exception ex)
            {
                SetActionTaskFailed("Enter Maintenance Mode.", ex);
            }
            finally
            {
                // Only Running counts as success. With an empty Steps list the loop never sets
                // Running, so the status stays Initializing and no success is reported.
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
