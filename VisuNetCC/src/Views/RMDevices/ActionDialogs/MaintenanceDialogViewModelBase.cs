/*
 * Runs a dialog's ordered maintenance steps inside one maintenance-service session for a device.
 * It tracks the current step to drive CanClose and the force-maintenance command. Device polling
 * starts once the enter-maintenance step succeeds and stops when execution finishes or the view
 * unloads. Derived dialogs fill MaintenanceServiceSteps in their constructors; the base's execute
 * logic then calls OnPerformExecuteAsync. An invalid password prompts the user and restarts the
 * whole sequence.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public class MaintenanceDialogViewModelBase : DialogViewModelBase
    {
        private readonly AsyncCommand _forceMaintenanceModeCommand;
        private readonly DelegateCommand _onViewUnloadedCommand;
        private FunctionStep _currentStep;

        public MaintenanceDialogViewModelBase(int deviceId) : base(deviceId)
        {
            _forceMaintenanceModeCommand = new AsyncCommand(ForceMaintenanceModeExecuteAsync, CanForceMaintenanceMode);
            _onViewUnloadedCommand = new DelegateCommand(OnViewUnloadedExecute);
            // CanClose depends on OperationFailed, so every change to OperationFailed also raises
            // CanClose; the view uses this to show or hide its close button.
            PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(OperationFailed))
                {
                    RaisePropertyChanged(nameof(CanClose));
                }
            };
            MaintenanceServiceSteps = new ObservableCollection<MaintenanceServiceFunctionStep>();
            // Steps is the default view over the same collection, so steps added later by a
            // derived constructor appear in the bound list.
            Steps = CollectionViewSource.GetDefaultView(MaintenanceServiceSteps);
        }

        protected MaintenanceDialogViewModelBase()
        {
        }

        /// <summary>
        /// Setting a step re-evaluates whether force maintenance mode is allowed and raises
        /// CanClose, since both depend on the current step.
        /// </summary>
        protected FunctionStep CurrentStep
        {
            set
            {
                SetProperty(ref _currentStep, value, nameof(CurrentStep));
                _forceMaintenanceModeCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanClose));
            }

            get => _currentStep;
        }

        protected override int NumberOfSteps => MaintenanceServiceSteps.Count;

        public ICollectionView Steps { get; }

        protected ObservableCollection<MaintenanceServiceFunctionStep> MaintenanceServiceSteps { get; }

        public ICommand ForceMaintenanceModeCommand => _forceMaintenanceModeCommand;

        [Command]
        public override void OnViewUnloaded()
        {
            RmDeviceServiceLocator.GetInstance(DeviceId).StopPolling();
        }

        /// <summary>
        /// Closing is allowed while the current step can be cancelled or after the operation has
        /// failed; with no current step and no failure it is false.
        /// </summary>
        public bool CanClose => (CurrentStep?.CanCancel ?? false) || OperationFailed;

        /// <summary>
        /// The channel is not used; entering maintenance mode only starts device polling.
        /// </summary>
        protected void OnBegin(IRMShell4MaintenanceServiceClient channel)
        {
            RmDeviceServiceLocator.GetInstance(DeviceId).StartPolling();
        }

        protected override void OnExecuteFinished()
        {
            RmDeviceServiceLocator.GetInstance(DeviceId).StopPolling();
        }

        protected override void OnExecuteSuccess()
        {
            Log.Debug(this, "Operation successful finished.");
            this.OperationSuccess = true;
            this.OperationFailed = false;
        }

        protected override void OnExecuteError(Exception ex)
        {
            Log.Error(this, "Exception occurred inside Maintenance Dialog.", ex);
            this.OperationSuccess = false;
            this.OperationFailed = true;
        }

        /// <summary>
        /// Sends a force request through a separate maintenance-service session. Exceptions are
        /// logged and not rethrown, so a failed request does not change the dialog's state.
        /// </summary>
        private async Task ForceMaintenanceModeExecuteAsync()
        {
            try
            {
                await RmDeviceServiceLocator.GetInstance(DeviceId).UsingMaintenanceServiceClientAsync(DeviceId,
                    async (channel, context, _rmDevice) =>
                    {
                        await channel.ForceMaintenanceModeAsync();
                    });
            }
            catch (Exception ex)
            {
                Log.Error(this, "Exception in ForceMaintenanceModeExecute", ex);
            }
        }

        protected virtual void OnViewUnloadedExecute()
        {
            RmDeviceServiceLocator.GetInstance(DeviceId).StopPolling();
        }

        /// <summary>
        /// Enabled only while the enter-maintenance step is the current step.
        /// </summary>
        private bool CanForceMaintenanceMode()
        {
            return (CurrentStep is EnterMaintenanceModeFunctionStep);
        }

        /// <summary>
        /// Runs the steps in order in one session. A failed step makes the device leave maintenance
        /// mode, reports the error, and skips the remaining steps, so progress counts only steps
        /// that did not fail. Success is reported only if no step failed.
        /// </summary>
        protected override async Task OnPerformExecuteAsync()
        {
            bool retry;
            bool hasError = false;
            do
            {
                retry = false;
                try
                {
                    await RmDeviceServiceLocator.GetInstance(DeviceId).UsingMaintenanceServiceClientAsync(DeviceId,
                        async (channel, context, _rmDevice) =>
                        {
                            foreach (MaintenanceServiceFunctionStep step in MaintenanceServiceSteps)
                            {
                                CurrentStep = step;
                                await step.ExecuteMaintenanceServiceAsync(channel, context, _rmDevice);
                                if (step.State == FunctionStepState.Failed)
                                {
                                    await channel.LeaveMaintenanceModeAsync();
                                    OnExecuteError(new FunctionStepException(step?.Message));
                                    hasError = true;
                                    break;
                                }
                                else if (step is EnterMaintenanceModeFunctionStep)
                                {
                                    OnBegin(channel);
                                }
                                IncreaseProgress();
                            }

                            if (!hasError)
                            {
                                OnExecuteSuccess();
                            }
                        });
                }
                catch (InvalidPasswordException ex)
                {
                    Log.Warn(this, "Exception in OnPerformExecuteAsync. Invalid Password.", ex);
                    // After a successful password prompt the whole sequence runs again from the
                    // first step; if the prompt does not succeed, a new InvalidPasswordException
                    // is thrown to the caller.
                    IEnterRmPasswordPrompter passwordPrompter = IoC.Instance.Get<IEnterRmPasswordPrompter>();
                    bool successfullyPrompted =
                        await passwordPrompter.PromptUserToEnterPasswordAsync(DeviceId);
                    if (successfullyPrompted)
                    {
                        retry = true;
                        continue;
                    }
                    throw new InvalidPasswordException();
                }
            } while (retry);
        }
    }
}
