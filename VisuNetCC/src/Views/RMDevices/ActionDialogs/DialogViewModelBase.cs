/*
 * Base for dialogs that run one device operation as soon as their view loads and then report
 * progress and outcome. The loaded command starts ExecuteAsync, which ignores re-entry and marks
 * the process as running. It then awaits the subclass's OnPerformExecuteAsync and sets
 * OperationSuccess or OperationFailed, calling the virtual notify hooks along the way. Subclasses
 * supply NumberOfSteps and call ResetProgress and IncreaseProgress so that Progress yields a
 * percentage. The close command is enabled only while idle or after a failure, and each status
 * setter re-queries it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    [POCOViewModel]
    public abstract class DialogViewModelBase : ViewModelBase
    {
        protected DialogViewModelBase(int deviceId)
        {
            this.DeviceId = deviceId;
            this.RmDeviceServiceLocator = IoC.Instance.Get<RmDeviceServiceLocator>();
            // The can-execute delegate reads CanCloseWindowCommand, so status setters must call
            // RaiseCanExecuteChanged for the close button to update.
            this.closeWindowCommand = new DelegateCommand(this.CloseWindow, () => this.CanCloseWindowCommand);
        }



        /// <summary>
        /// Exists only for the XAML designer; any use outside design mode throws.
        /// </summary>
        protected DialogViewModelBase()
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException("Parameterless constructor is only supported in design mode.");
            }

        }

        #region Properties

        public bool ProcessRunning
        {
            get
            {
                
                return processRunning;
            }
            set
            {
                this.SetProperty(ref this.processRunning, value, nameof(this.ProcessRunning));
                closeWindowCommand.RaiseCanExecuteChanged();
            }
        }

        public bool OperationFailed
        {
            get => this.operationFailed;

            set
            {
                this.SetProperty(ref this.operationFailed, value, nameof(this.OperationFailed));
                closeWindowCommand.RaiseCanExecuteChanged();
            }
        }

        public bool OperationSuccess
        {
            get => this.operationSuccess;
            set
            {
                this.SetProperty(ref this.operationSuccess, value, nameof(this.OperationSuccess));
                closeWindowCommand.RaiseCanExecuteChanged();
            }
        }

        public int Progress
        {
            get
            {
                var numberOfSteps = this.NumberOfSteps;
                if (numberOfSteps == 0)
                {
                    return 0;
                }

                // Math.Round uses banker's rounding: 2 of 3 steps gives 66.67 → 67, while 1 of 8
                // gives 12.5 → 12.
                return Convert.ToInt32(Math.Round(((double)this.currentStepNumber / (double)numberOfSteps) * 100));
            }
        }

        public ICommand CloseWindowCommand => this.closeWindowCommand;
        /// <summary>
        /// Closing is blocked while the operation runs, unless it has already failed.
        /// </summary>
        public virtual bool CanCloseWindowCommand => !this.ProcessRunning || this.OperationFailed;
        #endregion

        #region Commands

        public void CloseWindow()
        {
            this.GetService<ICurrentWindowService>().Close();
        }
        [Command]
        public virtual void OnViewLoaded()
        {
            Log.Debug(this, nameof(this.OnViewLoaded));
            // The operation is not awaited here; the command returns immediately while
            // ExecuteAsync continues.
            ExecuteAsync().FireAndForget();
        }

        [Command]
        public virtual void OnViewUnloaded()
        {
            Log.Debug(this, nameof(this.OnViewUnloaded));
        }

        #endregion

        #region NotifyMethods

        protected virtual void OnExecuteStart()
        {
        }

        protected virtual void OnExecuteError(Exception ex)
        {
        }
        protected virtual void OnExecuteSuccess()
        {
        }

        protected virtual void OnExecuteFinished()
        {
        }

        #endregion

        /// <summary>
        /// Denominator for Progress; a value of zero makes Progress report 0 instead of dividing by
        /// zero.
        /// </summary>
        protected abstract int NumberOfSteps { get; }

        protected int DeviceId;

        protected void ResetProgress()
        {
            this.currentStepNumber = 0;
            this.RaisePropertyChanged(() => this.Progress);
        }

        protected void IncreaseProgress()
        {
            this.currentStepNumber++;
            this.RaisePropertyChanged(() => this.Progress);
        }

        protected async Task ExecuteAsync()
        {
            // A second load while the operation is running returns at once, so only one operation
            // runs at a time.
            if (this.ProcessRunning)
            {
                return;
            }

            this.ProcessRunning = true;
            this.OnExecuteStart();

            try
            {

                await this.OnPerformExecuteAsync();


                this.OperationSuccess = true;
                this.OnExecuteSuccess();
            }
            catch (InvalidPasswordException)
            {
                // Wrong passwords and cancellation count as failure, but they are neither logged
                // nor passed to OnExecuteError.
                this.OperationFailed = true;
            }
            catch (OperationCanceledException)
            {
                this.OperationFailed = true;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Exception during Execute", exception);
                this.OperationFailed = true;

                this.OnExecuteError(exception);
            }
            finally
            {
                // Runs after success and after every caught failure, before ProcessRunning is
                // cleared.
                this.OnExecuteFinished();
            }

            // Clearing this last re-enables closing and allows another ExecuteAsync run.
            this.ProcessRunning = false;
        }

        /// <summary>
        /// Subclasses do the actual work here; throwing marks the operation as failed.
        /// </summary>
        protected abstract Task OnPerformExecuteAsync();

        #region Fields

        private bool processRunning;

        private readonly DelegateCommand closeWindowCommand;
        private int currentStepNumber;
        protected RmDeviceServiceLocator RmDeviceServiceLocator;
        protected bool operationFailed;
        protected bool operationSuccess;

        #endregion
    }
}
