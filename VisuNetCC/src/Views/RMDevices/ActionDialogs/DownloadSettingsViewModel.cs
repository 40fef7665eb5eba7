/*
 * View model for a dialog that downloads shell settings from one device through a single service
 * step. Callers use Create, which builds the DevExpress POCO proxy and passes the device id on to
 * the base class. The execution hooks share CancelMessage: starting clears it, success clears
 * ProcessRunning and closes the window, and failure logs the exception and puts a readable message
 * into it for the view to show.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    [POCOViewModel]
    public class DownloadSettingsViewModel : ServiceDialogViewModelBase
    {
        private readonly DownloadRmShellSettingsStep downloadRmShellSettingsStep;
 
        /// <summary>
        /// Goes through ViewModelSource so that bindable properties get the generated change
        /// notification, so callers should use this instead of calling the constructor.
        /// </summary>
        public static DownloadSettingsViewModel Create(int deviceId)
        {
            return ViewModelSource<DownloadSettingsViewModel>.Create(deviceId);
        }

        protected DownloadSettingsViewModel(int deviceId) : base(deviceId)
        {
            downloadRmShellSettingsStep = new DownloadRmShellSettingsStep();
            ServiceSteps = new ObservableCollection<ServiceFunctionStep>
            {
                downloadRmShellSettingsStep,
            };
        }

        /// <summary>
        /// Without a device id, this builds its own step list and starts in the failed state with a
        /// non-empty cancel message.
        /// </summary>
        protected DownloadSettingsViewModel()
        {
            ServiceSteps = new ObservableCollection<ServiceFunctionStep>
            {
                new DownloadRmShellSettingsStep(),
            };
            operationFailed = true;
            _cancelMessage = "Lorem ipsum dolor sit amet, consetetur sadipscing elitr, sed diam nonumy eirmod tempor invidunt ut labore et dolore magna aliquyam erat, sed diam voluptua. At vero eos et accusam et";
        }

        public RMShellInformation ShellInfo { get; set; }

        private string _cancelMessage = string.Empty;

        public string CancelMessage
        {
            get => _cancelMessage;
            set => SetProperty(ref _cancelMessage, value, () => CancelMessage);
        }

        protected override void OnExecuteStart()
        {
            // Clears the message from an earlier failed run so a new attempt starts with no error
            // shown.
            CancelMessage = string.Empty;
        }

        protected override void OnExecuteSuccess()
        {
            ProcessRunning = false;

            // ProcessRunning is cleared first so the dialog is no longer marked busy when it is
            // closed.
            CloseWindowCommand.Execute(null);
        }

        protected override void OnExecuteError(Exception ex)
        {
            // A timeout exception with message "timeout" gives "Error downloading settings:
            // timeout".
            var errorMessage = $"Error downloading settings: {ex.Message}";
            Log.Error(this, "Error downloading settings", ex);
            CancelMessage = errorMessage;
        }
    }
}
