/*
 * Lets the user enter auto-logon data for a device, then shows a second dialog that takes that
 * data. Two license checks come first. A device without a CC license, or with a duplicated key,
 * gets its own dialog and the command stops. Next, the device's online data is loaded, and a
 * VersionCapabilityTester decides from the service and shell versions whether the auto-logon
 * interface exists. Missing online data or an unsupported version shows an error box. Only then is
 * the data dialog shown, followed by the upload dialog on confirmation, with the entered values
 * passed in an AutoLogonItem.
 */
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Db.Interfaces;
using System.IO;
using System.Linq;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models;
using VisuNetCC.Db.Models;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using System.Windows;
using VisuNetCC.Dialogs.ErrorDialogs;
using Microsoft.EntityFrameworkCore;

namespace VisuNetCC.Commands.RMDevice
{
    public class AutoLogonCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;


        public AutoLogonCommand(IDbProvider dbProvider, IDialogService dialogService, IMessageBoxService messageBoxService, LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
            // The license checks run before any database access, so an unlicensed device never
            // reaches the dialogs.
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

            VersionCapabilityTester tester = null;
            using (var db = dbProvider.GetDb()) {
                var device = db.Devices
                    .Include(x => x.OnlineData)
                    .First(x => x.Id == deviceId);
                
                // First already throws when no device matches, so this guards a device that exists
                // but has no online data or no data payload.
                if(device?.OnlineData?.OnlineData == null)
                {
                    messageBoxService.ShowMessage(Strings.AutoLogonCommand_Execute_NoOnlineData, "Error", MessageButton.OK, MessageIcon.Error);
                    Log.Error(this, "Could not get the online data.");
                    return;
                }

                tester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion, device.OnlineData.OnlineData.ShellVersion);
            }
            // This check runs after the database context is disposed. It uses the tester built
            // from the two version values read above.
            if(!tester.SupportsAutoLogonInterface())
            {
                messageBoxService.ShowMessage(Strings.AutoLogonCommand_Execute_NotSupported, "Error", MessageButton.OK, MessageIcon.Error);
                Log.Debug(this, $"The Auto Logon interface is not available for {deviceId}");
                return;
            }

            var dataViewModel = GetDataViewModel(deviceId);

            // Upload and Cancel carry their MessageResult in Tag, which is what the result check
            // below reads.
            var dataDialogUploadButton = new UICommand() {
                Caption = Strings.DialogButton_Upload,
                IsDefault = true,
                IsCancel = false,
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };

            var dataDialogCancelButton = new UICommand() {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            var dataDialogResult = dialogService.ShowDialog(new[] { dataDialogUploadButton, dataDialogCancelButton }, Strings.AutoLogonCommand_TitleDataDialog, "AutoLogonDataDialog", dataViewModel);

            // A null result or a tag that is not a MessageResult counts as cancel.
            if (dataDialogResult?.Tag != null && dataDialogResult.Tag is MessageResult messageBoxResult) {
                if (messageBoxResult != MessageResult.OK) {
                    Log.Debug(this, "Upload Auto Logon Data Canceled!");
                    return;
                }
            }
            else {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            // The entered values are copied into an AutoLogonItem. Besides the device id, this
            // item is the only input the upload view model receives.
            AutoLogonItem autoLogonItem = new AutoLogonItem
            {
                EnableAutoLogon = dataViewModel.Enable,
                UserName = dataViewModel.Username,
                Domain = dataViewModel.Domain,
                Password = dataViewModel.Password,
            };

            var uploadViewModel = GetUploadViewModel(deviceId, autoLogonItem);
            // The upload dialog has a single Okay button bound to the view model's
            // CloseWindowCommand, and its result is not checked.
            var uploadDialogOkayBtn = new DevExpress.Mvvm.UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = uploadViewModel.CloseWindowCommand,
                IsCancel = false,
            };
            dialogService.ShowDialog(new[] { uploadDialogOkayBtn }, Strings.AutoLogonCommand_Execute_TitleUpload, "UploadAutoLogonDialog", uploadViewModel);
        }

        /// <summary>
        /// Both factory methods are virtual so a derived class can supply other view models. The
        /// defaults call the static Create methods.
        /// </summary>
        public virtual UploadAutoLogonViewModel GetUploadViewModel(int deviceId, AutoLogonItem autoLogonItem)
        {
            return UploadAutoLogonViewModel.Create(deviceId, autoLogonItem);
        }

        public virtual AutoLogonDataViewModel GetDataViewModel(int deviceId)
        {
            return AutoLogonDataViewModel.Create(deviceId);
        }
	}
}
