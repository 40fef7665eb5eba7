/*
 * Asks the user to confirm a device restart and then opens the dialog that carries it out. After
 * the license checks, Execute reads the device's host name, port and write filter state from its
 * stored online data. When the filter is installed it shows a RebootDialog that also offers a
 * write filter choice; otherwise it shows a plain yes/no message box. A confirmed restart passes
 * the device id and that choice to RestartDeviceViewModel.
 */
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using Microsoft.EntityFrameworkCore;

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

            string ipAddress = string.Empty;
            int port = 8023;
            bool uwfInstalled = false;
            bool uwfUpToDate = false;

            using (Db.Db db = dbProvider.GetDb())
            {
                var device = db.Devices.Include(x => x.OnlineData).First(x=>x.Id == deviceId);
                ipAddress = device.HostName;
                port = device.Port;
                // Online data missing at any level reads as not installed and not enabled, which
                // leads to the plain message box below.
                uwfInstalled = device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsInstalled ?? false;
                uwfUpToDate = device?.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData?.IsEnabledCurrentSession ?? false;
            }

            string dialogTitle = $"{ipAddress}:{port} - Restart Device";

            // enableUWF stays null on the message box path, so RestartDeviceViewModel gets no
            // write filter choice in that case.
            bool? enableUWF = null;
            if (uwfInstalled)
            {
                var rebootDialog = new RebootDialogViewModel(ipAddress, uwfUpToDate);
                var mr = dialogService.ShowDialog(MessageButton.YesNo, dialogTitle, "RebootDialog", rebootDialog);
                // Any result other than Yes, including closing the dialog, cancels the restart.
                if (mr != MessageResult.Yes)
                {
                    return;
                }
                enableUWF = rebootDialog.EnableWriteFilter;
            }
            else
            {
                // Yes is passed as the default result of the message box.
                var mr = messageBoxService.ShowMessage("Are you sure you want to restart " + ipAddress + "?", dialogTitle, MessageButton.YesNo, MessageIcon.Question, MessageResult.Yes);
                if (mr != MessageResult.Yes)
                {
                    return;
                }
            }
            var vm = RestartDeviceViewModel.Create(deviceId, enableUWF);

            // The only button is bound to the view model's own close command, so
            // RestartDeviceViewModel decides what closing the dialog does.
            var closeCommand = new UICommand
            {
                Caption = "OK",
                IsDefault = true,
                Command = vm.CloseWindowCommand,
                IsCancel = false
            };

            dialogService.ShowDialog(new[] { closeCommand }, dialogTitle, "RestartDeviceDialog", vm);
        }
    }
}
