/*
 * Runs the steps of a factory reset and splits the progress bar into two halves. The step loop
 * fills up to 50 through StepProgressPercent, and status reports from the device fill the other 50
 * through CurrentFactoryResetPercent; each setter recomputes Progress as their sum. A
 * MonitorAutoRunScriptStep is handed StatusReportCallback, which turns each report into a
 * localized Message and forwards a copy through the messenger. Factory-reset steps also receive
 * the AutoRunScriptWrapper given to the constructor. A connection error while the monitoring step
 * is current is logged but does not fail the task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RMShell.FactoryReset.Shared.Models;
using VisuNetCC.ServiceClient;
using VisuNetCC.Infrastructure;
using VisuNetCC.Messages;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.FactoryReset;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class FactoryResetActionTask : ActionTaskBase
    {
        private double currentFactoryResetPercent;
        private StatusReport currentStatusReport;
        private double stepProgressPercent;

        public FactoryResetActionTask(int deviceId, AutoRunScriptWrapper autoRunScriptWrapper) : base(deviceId)
        {
            AutoRunScriptWrapper = autoRunScriptWrapper;
        }

        public AutoRunScriptWrapper AutoRunScriptWrapper { get; }
        public StatusReport CurrentStatusReport
        {
            get { return currentStatusReport; }
            private set { SetProperty(ref currentStatusReport, value, () => CurrentStatusReport); }
        }

        public double StepProgressPercent
        {
            get { return stepProgressPercent; }
            set
            {
                SetProperty(ref stepProgressPercent, value, () => StepProgressPercent);
                // Progress is the sum of both halves.
                Progress = StepProgressPercent + CurrentFactoryResetPercent;
            }
        }

        public double CurrentFactoryResetPercent
        {
            get { return currentFactoryResetPercent; }
            set
            {
                SetProperty(ref currentFactoryResetPercent, value, () => CurrentFactoryResetPercent);
                Progress = StepProgressPercent + CurrentFactoryResetPercent;
            }
        }

        /// <summary>
        /// Null reports are ignored. Percent is halved to fit the second half of the bar: a report
        /// at 60 gives 30, and with the steps at 40, Progress becomes 70.
        /// </summary>
        private void StatusReportCallback(StatusReport statusReport)
        {
            if (statusReport != null)
            {
                double currentFactoryResetPercent = statusReport.Percent / 2.0;
                string stepTextLocalized = String.Empty;

                try
                {
                    // The resource key is "StatusReportStep_" plus the step name. If the lookup
                    // throws, the error is logged and the step text stays empty.
                    stepTextLocalized =
                        Enums.ResourceManager.GetString("StatusReportStep_" + statusReport.Step.Name);
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not find localization for " + statusReport.Step.Name, ex);
                }

                string message =
                    $"Step: ({statusReport.CurrentStep}/{statusReport.TotalSteps}) {stepTextLocalized} - Step Message: {statusReport.Message}";

                CurrentStatusReport = statusReport;
                // Set before the messenger copy is built, because this setter recomputes Progress,
                // which the copy reads.
                CurrentFactoryResetPercent = currentFactoryResetPercent;
                Message = message;

                // The copy carries the combined task Progress, truncated to int, instead of the
                // device's own Percent; all other fields are passed through.
                StatusReport statusReportForMessenger = new StatusReport()
                {
                    AutoRunType = statusReport.AutoRunType,
                    Percent = (int)this.Progress, /* don't wonder this is a intentionally difference */
                    Step = statusReport.Step,
                    CurrentStep = statusReport.CurrentStep, 
                    TotalSteps = statusReport.TotalSteps, 
                    Message = statusReport.Message
                };

                // The message carries DeviceId and ActionType along with the report copy.
                Messenger.Send(new FactoryResetNotificationMessage(DeviceId, ActionType, statusReportForMessenger));
            }
        }

        #region ActionTaskBase
        public override async Task Execute(CancellationToken cancelToken)
        {
            ActionTaskStatus = ActionTaskStatus.Initializing;
            StartTime = DateTime.Now;

            // Only 50 is shared out here; the other half comes from status reports. With 3 steps:
            // 50 / 7 ≈ 7.14 per share, an initial share plus two per step, ending at 50.
            double progressCount = 50d / ((this.Steps.Count * 2) + 1);
            // Set to true only while a MonitorAutoRunScriptStep is the current step, and reset at
            // the start of each step. The outer catch reads it to decide whether an error fails
            // the task.
            bool maintenanceServiceConnectionAllowToFail = false;
            try
            {
                rmService.StartPolling();

                await VisuNetCC.ServiceClient.VisuNetCCClient.UsingMaintenanceServiceClientAsync(DeviceId,
                    async (channel, context, rmDevice) =>
                    {
                        StepProgressPercent = progressCount;
                        foreach (var step in Steps)
                        {
                            maintenanceServiceConnectionAllowToFail = false;
                            StepProgressPercent = StepProgressPercent + progressCount; // doubled due maintenance mode execution
                            CurrentStep = step;

                            if (step is EnterMaintenanceModeActionStep)
                            {
                                ActionTaskStatus = ActionTaskStatus.WaitingForMaintenanceMode;
                            }
                            else
                            {
                                ActionTaskStatus = ActionTaskStatus.Running;
                            }

                            if (cancelToken.IsCancellationRequested)
                            {
                                ActionTaskStatus = ActionTaskStatus.Canceled;
                                return;
                            }

                            step.MessageCallback = MessageCallback;

                            if (step is MonitorAutoRunScriptStep monitorAutoRunScriptStep)
                            {
                                maintenanceServiceConnectionAllowToFail = true;
                                monitorAutoRunScriptStep.StatusReportCallback = StatusReportCallback;
                            }

                            try
                            {
                                // Factory-reset steps get the task's AutoRunScriptWrapper as an
                                // extra argument. Any other ActionStep runs with just the
                                // session's channel, context and device argument.
                                if (step is FactoryResetActionStep factoryResetActionStep)
                                {
                                    await factoryResetActionStep.Execute(channel, context, rmDevice, this.AutoRunScriptWrapper);
                                }
                                else if (step is ActionStep actionStep)
                                {
                                    await actionStep.Execute(channel, context, rmDevice);
                                }
                                else
                                {
                                    SetActionTaskFailed("Unknown Action Step " + (step.Title ?? "null") + " on Device " + (HostName ?? "null") + ".");
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                SetActionTaskFailed("Step " + (step.Title ?? "null") + " on Device " + (HostName ?? "null") + " failed.", ex);
                                return;
                            }

                            StepProgressPercent = StepProgressPercent + progressCount; // doubled due maintenance mode execution

                            // A step that returns false is Failed without throwing, so its status
                            // is checked here as well.
                            if (step.Status == ActionStepStatus.Failed)
                            {
                                SetActionTaskFailed("Step " + (step.Title ?? "null") + " on Device " + (HostName ?? "null") + " failed.");
                                return;
                            }

                            ActionTaskStatus = ActionTaskStatus.Running;
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                // Step exceptions are caught inside the loop; this catch handles errors from
                // StartPolling and the maintenance session call. With the flag set, the error is
                // only logged, and a status still Running then becomes success in the finally
                // block.
                Log.Error(this, "Error during executing steps.", ex);
                
                if (maintenanceServiceConnectionAllowToFail == false)
                {
                    SetActionTaskFailed("Could not enter the Maintenance Mode.", ex);
                }
            }
            finally
            {
                // Failed and Canceled statuses are left as they are; only Running is turned into
                // success.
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
