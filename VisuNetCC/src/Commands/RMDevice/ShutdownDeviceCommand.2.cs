/*
 * Shuts down a device after license checks and a yes/no confirmation. It then shows a dialog
 * driven by a shutdown view model, whose only OK button runs the view model's close command. The
 * host name and port are read from the database for the message text and the dialog titles.
 */
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class ShutdownDeviceCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDialogService dialogService;
        private readonly LicenseChecker licenseChecker;

        public ShutdownDeviceCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IDialogService dialogService, LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
            this.dialogService = dialogService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
            // CHECK: new Profile Licensing - requires CC License
            if (!licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }

            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            string hostName = string.Empty;
            // This value is replaced by the stored port once the device is read.
            int port = 8023;

            using (var pDb = dbProvider.GetDb())
            {
                var selectedDevice = pDb.Devices.First(x => x.Id == deviceId);
                hostName = selectedDevice.HostName;
                port = selectedDevice.Port;
            }

            // Yes is the default result. The method returns only when the result is No; any other
            // result continues to the shutdown dialog.
            var result = messageBoxService.ShowMessage($"Are you sure you want to shutdown {hostName}?"
                , $"{hostName}:{port} - Shutdown Device"
                , MessageButton.YesNo
                , MessageIcon.Question
                , MessageResult.Yes);
            if (result == MessageResult.No)
            {
                return;
            }

            // The view model is created only after confirmation, from the device id alone.
            var shutdownViewModel = ShutdownDeviceViewModel.Create(deviceId);
            var okCommand = new UICommand { Caption = Strings.DialogButton_Okay, IsDefault = true, Command = shutdownViewModel.CloseWindowCommand, IsCancel = false };
            dialogService.ShowDialog (new[] { okCommand }, $"{hostName}:{port} - Shutdown Device", "ShutdownDeviceDialog", shutdownViewModel);
        }
    }
}
