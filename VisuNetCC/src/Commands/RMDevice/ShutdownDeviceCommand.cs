/*
 * Checks the device's licences, reads its host name and port from the database, asks the user to
 * confirm, then opens a dialog driven by ShutdownDeviceViewModel whose single OK button runs the
 * view model's close command. Each licence failure shows its own error dialog and ends the command
 * before the database is read.
 */
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;


namespace VisuNetCC.Commands.RMDevice
{
    /// <summary>
    /// Shuts a device down after the licence checks and a confirmation.
    /// </summary>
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
            // The checks run in this order, so a device lacking the licence shows only the
            // invalid-licence dialog, never the duplicate one.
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
            // 8023 is only a start value. device.Port overwrites it, and an unknown id makes First
            // throw to the caller before any dialog shows.
            int port = 8023;

            // The database context is disposed at the end of this block, before the message box
            // opens.
            using (Db.Db db = dbProvider.GetDb())
            {
                // OnlineData isn't included because only HostName and Port are needed.
                var device = db.Devices.First(x => x.Id == deviceId);
                ipAddress = device.HostName;
                port = device.Port;
            }
            // The title joins host and port, so host "pc1" with port 8023 gives "pc1:8023 -
            // Shutdown Device". Yes is passed as the default result.
            var mr = messageBoxService.ShowMessage("Are you sure you want to shutdown " + ipAddress + "?", string.Format("{0}:{1} - Shutdown Device", ipAddress, port), MessageButton.YesNo, MessageIcon.Question, MessageResult.Yes);
            // Only an explicit No cancels. Any other result goes on to the shutdown, whereas
            // restart needs Yes.
            if (mr == MessageResult.No) return;


            // The view model is created only after the confirmation and receives just the device
            // id.
            var vm = ShutdownDeviceViewModel.Create(deviceId);

            var closeCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = vm.CloseWindowCommand,
                IsCancel = false
            };

            // The progress dialog uses the same title as the confirmation.
            dialogService.ShowDialog(new[] { closeCommand }, string.Format("{0}:{1} - Shutdown Device", ipAddress, port), "ShutdownDeviceDialog", vm);
        }
    }
}
