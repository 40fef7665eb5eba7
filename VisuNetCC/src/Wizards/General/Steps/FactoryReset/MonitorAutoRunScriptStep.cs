/*
 * Watches a device's factory-reset auto run script by polling a status report host until the step
 * succeeds, fails or times out. OnExecute registers the device in the factory-reset state and
 * gathers distinct IP addresses from the script's network interface data. It then keeps cycling a
 * StatusReportClient through those addresses until timeoutReached is set. Reports arrive through
 * ClientCallback, which counts them and forwards them to StatusReportCallback. A one-shot
 * ten-minute start timer hands over to a repeating 30-second timer that detects silence and judges
 * the last report's percentage. StepFailed and StepSucceeded set the result, end the loop and
 * cancel the client token; the device leaves the factory-reset state in a finally block.
 */
using RMShell.FactoryReset.Shared;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using RMShell.FactoryReset.Shared.Services;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetRMShell4ServiceClient.Interfaces;
using Timer = System.Timers.Timer;

namespace VisuNetCC.Wizards.General.Steps.FactoryReset
{
    internal class MonitorAutoRunScriptStep : FactoryResetActionStep
    {
        #region Properties

        public override string Title => "Monitor Auto Run Script";

        public Action<StatusReport> StatusReportCallback { get; set; }

        public override Action<string> MessageCallback { get; set; }
        
        #endregion

        #region Fields

        /// <summary>
        /// 10 * 60 * 1000 = 600000 ms, so the first status report must arrive within ten minutes.
        /// </summary>
        private readonly double startTimeoutInterval = 10 * 60 * 1000;
        /// <summary>
        /// 30000 ms between silence checks once reports have started arriving.
        /// </summary>
        private readonly double timeoutInterval = 30 * 1000;

        private StatusReport lastStatusReport = null;
        /// <summary>
        /// Incremented once per report, including the synthetic ones from StepFailed; compared with
        /// lastCallbackCounter to tell whether anything arrived since the previous check.
        /// </summary>
        private int currentCallbackCounter = 0;
        private int lastCallbackCounter = 0;
        private Timer timeoutTimer;
        private bool timeoutReached = false;

        private AutoRunScriptWrapper autoRunScriptWrapper = null;
        /// <summary>
        /// Counts consecutive silent checks in capture-clone mode; reaching 20 (about ten minutes
        /// at 30 s each) fails the step.
        /// </summary>
        private int executeSysprerCounter = 0;
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Stays false unless StepSucceeded runs, so every other way out of the loop reports
        /// failure.
        /// </summary>
        private bool stepResult = false;

        #endregion

        #region Methods

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId, AutoRunScriptWrapper autoRunScriptWrapper)
        {
            this.Status = ActionStepStatus.Running;
            this.autoRunScriptWrapper = autoRunScriptWrapper;

            cancellationTokenSource = new CancellationTokenSource();

            try
            {
                // Registered before any early return so the finally block always pairs it with a
                // removal, even when no address is found or an exception escapes.
                IoC.Instance.Get<IFactoryResetStateService>().AddDeviceInFactoryResetState(deviceId);

                using (StatusReportClient statusReportClient = new StatusReportClient())
                {
                    //Get all the IPv4 addresses
                    List<string> ipAddresses = new List<string>();
                    // Skips null entries and empty addresses and drops duplicates, so each host is
                    // tried once per round.
                    foreach (NetworkInterfaceDataV2 networkInterfaceData in autoRunScriptWrapper.AutoRunScript.NetworkInterfaceDatas)
                    {
                        if (networkInterfaceData==null || string.IsNullOrEmpty(networkInterfaceData.IpAddress))
                        {
                            continue;
                        }

                        if (!ipAddresses.Contains(networkInterfaceData.IpAddress))
                        {
                            ipAddresses.Add(networkInterfaceData.IpAddress);
                        }
                    }
                    // Without an address there is nothing to poll; the step fails before any timer
                    // is started.
                    if(ipAddresses.Count <= 0)
                    {
                        this.Status = ActionStepStatus.Failed;
                        return false;
                    }

                    this.currentCallbackCounter = 0;
                    this.lastCallbackCounter = 0;
                    this.timeoutTimer = new Timer();
                    this.timeoutTimer.Elapsed += TimeoutTimer_CheckStarted_Tick;
                    this.timeoutTimer.Interval = startTimeoutInterval;
                    // AutoReset false makes this a single ten-minute start check rather than a
                    // repeating one.
                    this.timeoutTimer.AutoReset = false;
                    this.timeoutTimer.Start();
                    // Only the timer handlers, StepFailed and StepSucceeded set timeoutReached, so
                    // the addresses are retried round after round until one of them does.
                    while (!timeoutReached)
                    {
                        int usedIPAddressIndex = 0;
                        while (usedIPAddressIndex < ipAddresses.Count)
                        {
                            try
                            {
                                Log.Debug(this, "Start StatusReportClient with IP: " + ipAddresses[usedIPAddressIndex] + ".");
                                // The lambda captures usedIPAddressIndex, but the task is awaited
                                // before the index is incremented, so it reads the intended
                                // address. The shared token lets StepFailed and StepSucceeded
                                // cancel a running client.
                                Task clientTask = new Task(() => statusReportClient.StartClient(ipAddresses[usedIPAddressIndex], 
                                    FactoryResetSharedConstants.STATUS_REPORT_HOST_PORT, ClientCallback, cancellationTokenSource.Token));
                                clientTask.Start();
                                await clientTask;

                                if (clientTask.IsFaulted)
                                {
                                    Log.Error(this, $"Client stopped with fault: {clientTask.Exception}");
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing address is logged and the loop moves on to the next
                                // one instead of ending the step.
                                Log.Error(this, "Could not execute client task.", e);
                            }
                            await Task.Delay(100);

                            usedIPAddressIndex++;
                        }
                    }
                    // The start tick may have replaced timeoutTimer with the repeating check
                    // timer, so this stops whichever timer is current.
                    timeoutTimer.Stop();
                }
            }
            finally
            {
                IoC.Instance.Get<IFactoryResetStateService>().RemoveDeviceFromFactoryResetState(deviceId);
            }
            return this.stepResult;
        }

        /// <summary>
        /// Also fed synthetic reports by StepFailed; those carry Step Unknown, so the Failed branch
        /// cannot recurse.
        /// </summary>
        public void ClientCallback(StatusReport statusReport)
        {
            this.lastStatusReport = statusReport;
            this.currentCallbackCounter++;

            this.StatusReportCallback.Invoke(statusReport);

            if (statusReport.Step == StatusReportStep.Failed)
            {
                StepFailed(statusReport.Message);
            }
        }

        #region Timeout

        /// <summary>
        /// Runs once after ten minutes. With no report received the step fails; otherwise
        /// monitoring switches to a repeating 30-second silence check.
        /// </summary>
        private void TimeoutTimer_CheckStarted_Tick(object sender, ElapsedEventArgs e)
        {
            if (currentCallbackCounter == 0)
            {
                this.timeoutReached = true;
                StepFailed("Start timeout of the Factory Reset reached.");
                return;
            }
            if (this.lastStatusReport == null)
            {
                this.timeoutReached = true;
                StepFailed("Start timeout of the Factory Reset reached.");
                return;
            }
            this.timeoutTimer = new Timer();
            this.timeoutTimer.Elapsed += TimeoutTimer_CheckTimeout_Tick;
            this.timeoutTimer.Interval = timeoutInterval;
            this.timeoutTimer.AutoReset = true;
            this.timeoutTimer.Start();
        }

        /// <summary>
        /// If the counter has not moved since the last snapshot, the host has been silent for 30 s.
        /// A false result from the state check stops the timer and ends the loop; true keeps
        /// waiting, and the main loop stops the timer after a success.
        /// </summary>
        private void TimeoutTimer_CheckTimeout_Tick(object sender, ElapsedEventArgs e)
        {
            if (currentCallbackCounter <= lastCallbackCounter)
            {
                if (!CheckAutoRunScriptState())
                {
                    timeoutTimer.Stop();
                    Log.Warn(this, "Timeout of the Client reached.");
                    this.timeoutReached = true;
                }
                return;
            }

            // New reports arrived, so the snapshot moves forward and the capture-clone silence
            // count starts again.
            ResetCounter();
        }


        /// <summary>
        /// Some instruction are reseting the shell very fast so, the client might do not receive a last status report.
        /// In this case check if the Last message from the Host could not indicate a restart of the device.
        /// </summary>
        private bool CheckAutoRunScriptState()
        {
            // Capture-clone runs are allowed long silences; every other type is judged on the
            // first silent check.
            if(autoRunScriptWrapper != null && autoRunScriptWrapper.AutoRunScript.AutoRunType == AutoRunTypeV2.CaptureCloneImage)
            {
                return CheckCaptureCloneState();
            }
            return CheckIfScriptIsFinished();
        }
        /// <summary>
        /// The capture command is not delivering any more messages after the master image copy has started. 
        /// After the copy, SysPrepper is executed to set the device ready to captured. 
        /// Here is a timing issue and the check time out within the automation.exe and prevent the success/fail result.
        /// 
        /// This hack will detect if that happened and accept the success state
        /// </summary>
        private bool CheckCaptureCloneState()
        {
            if (!CheckIfLastReportIsNotNull())
            {
                return false;
            }
            // Example: with a last report at 95 percent the step succeeds at once. At 50 percent
            // the first 20 silent checks only increment the counter, and the 21st fails the step.
            if (lastStatusReport.Percent > 90)
            {
                StepSucceeded("Last Status Report was over 90 percent. The device could restarted.");
                return true;
            }
            if (this.executeSysprerCounter >= 20)
            {
                StepFailed("Status Report Host went into timeout.");
                return false;
            }
            this.executeSysprerCounter++;
            return true;
        }

        private bool CheckIfScriptIsFinished()
        {
            if (!CheckIfLastReportIsNotNull())
            {
                return false;
            }

            // A boundary value of exactly 90 counts as failure because the test is strictly
            // greater than.
            if (this.lastStatusReport.Percent > 90)
            {
                StepSucceeded("Last Status Report was over 90 percent. The device could restarted.");
                return true;
            }

            StepFailed("Last Status Report was under 90 percent. The device could have a problem.");
            return false;
        }

        private bool CheckIfLastReportIsNotNull()
        {
            // Reached only if reports started and the field was never set; it fails the step
            // rather than dereferencing null.
            if (lastStatusReport == null)
            {
                StepFailed("The latest Status Report is null.");
                return false;
            }
            return true;
        }

        private void ResetCounter()
        {
            this.lastCallbackCounter = currentCallbackCounter;
            this.executeSysprerCounter = 0;
        }

        #endregion Timeout

        private void StepFailed(string message)
        {
            Log.Error(this, "MonitorAutorunScript Failed: " + message);
            // Percent 100 with Step Unknown sends the failure message to StatusReportCallback
            // through ClientCallback without triggering the Failed branch again.
            StatusReport report = new StatusReport()
            {
                Message = message,
                Step = StatusReportStep.Unknown,
                AutoRunType = AutoRunTypeV2.Unknown,
                Percent = 100,
                CurrentStep = 0,
                TotalSteps = 0
            };
            ClientCallback(report);
            this.stepResult = false;
            this.timeoutReached = true;
            // Cancelling the token stops the running client, so the awaited task returns and the
            // loop sees timeoutReached.
            this.cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Unlike StepFailed, this sends no report to StatusReportCallback; it only logs, sets the
        /// result and ends the loop.
        /// </summary>
        private void StepSucceeded(string message)
        {
            Log.Debug(this, "MonitorAutorunScript Succeeded: " + message);
            this.stepResult = true;
            this.timeoutReached = true;
            this.cancellationTokenSource?.Cancel();
        }

        #endregion

    }
}
