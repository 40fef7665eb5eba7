/*
 * Restarts a device after license checks and a confirmation. It reads the host name, port and
 * Unified Write Filter state from the device's online data. When the filter is installed, a reboot
 * dialog lets the user choose whether the filter is enabled for the restart; otherwise a yes/no
 * message box asks for confirmation. That choice, or null when no filter is installed, is passed
 * to the restart view model shown in the final dialog.
 */
using DevExpress.Mvvm;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class RestartDeviceCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;
        private readonly IDialogService dialogService;
        private readonly LicenseChecker licenseChecker;

        public RestartDeviceCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IDialogService dialogService, LicenseChecker licenseChecker)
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

            bool hasUWFInstalled = false;
            bool isUWFEnabledForRestart = false;
            using (var pDb = dbProvider.GetDb())
            {
                var selectedDevice = pDb.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
                hostName = selectedDevice.HostName;
                port = selectedDevice.Port;
                // Missing online data or filter data counts as not installed and not enabled,
                // which leads to the plain yes/no confirmation.
                hasUWFInstalled = selectedDevice?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsInstalled ?? false;
                isUWFEnabledForRestart = selectedDevice?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;
            }

            var restartDeviceTitle = $"{hostName}:{port} - Restart Device";

            bool? enableUwfForRestartResult = null;
            if (hasUWFInstalled)
            {
                // The dialog starts from whether the filter is enabled in the current session. Its
                // EnableWriteFilter value is read only after OK.
                var resetUwfDialog = new RebootDialogViewModel(hostName, isUWFEnabledForRestart);

                // open reboot dialog
                var result = dialogService.ShowDialog(MessageButton.OKCancel, restartDeviceTitle, "RebootDialog", resetUwfDialog);

                if (result != MessageResult.OK)
                    return;
                else
                    enableUwfForRestartResult = resetUwfDialog.EnableWriteFilter;
            }
            else
            {
                var result = messageBoxService.ShowMessage($"Are you sure you want to restart {hostName}?", restartDeviceTitle ,MessageButton.YesNo, MessageIcon.Question);
                if (result != MessageResult.Yes)
                {
                    return;
                }
            }
            
            // enableUwfForRestartResult stays null on the message-box path. It becomes true or
            // false only after OK in the reboot dialog.
            var restartViewModel = RestartDeviceViewModel.Create(deviceId, enableUwfForRestartResult);
            // The single OK button runs the restart view model's close command.
            var okCommand = new UICommand { Caption = "OK", IsDefault = true, Command = restartViewModel.CloseWindowCommand, IsCancel = false };
            dialogService.ShowDialog(new[] { okCommand }, restartDeviceTitle, "RestartDeviceDialog", restartViewModel);
        }
    }
}
