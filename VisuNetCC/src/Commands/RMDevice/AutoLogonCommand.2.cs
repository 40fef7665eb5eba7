/*
 * Uploads auto logon settings to a device after a series of gates. The device must hold a CC
 * license with no duplicated key, its stored online data must exist, and its service and shell
 * versions must support the auto logon interface. Each failed gate shows a dialog or message box
 * and stops. The user then enters the settings in a data dialog. Only an OK result leads to an
 * AutoLogonItem built from that dialog's view model, which is passed to a second upload dialog
 * with a single close button.
 */
namespace VisuNetCC.Commands.RMDevice
{
    using System.Linq;

    using DevExpress.Mvvm;

    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Dialogs;
    using VisuNetCC.Dialogs.ErrorDialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Models;
    using VisuNetCC.Properties;
    using VisuNetCC.ProfileDialogs.Services;
    using VisuNetCC.Views.RMDevices.ActionDialogs;

    using System.Windows;
    using Microsoft.EntityFrameworkCore;

    /// <summary>
    /// Uploads the auto logon data for the given device.
    /// Shows a message box in case of an error.
    /// </summary>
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
            // reaches the online-data lookup.
            if (!this.licenseChecker.RmHasCCLicense(deviceId))
            {
                var invalidLicenseDialog = IoC.Instance.Get<InvalidLicenseDialog>();
                invalidLicenseDialog.Show();
                return;
            }

            if (this.licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                var duplicatedLicenseDialog = IoC.Instance.Get<DuplicatedLicenseKeyDialog>(); 
                duplicatedLicenseDialog.Show();
                return;
            }

            VersionCapabilityTester tester = null;
            using (var db = this.dbProvider.GetDb())
            {
                // FirstOrDefault plus the null-conditional chain means a missing device, a missing
                // online data record or a missing payload all end in the same error message.
                var device = db.Devices.Include(x => x.OnlineData).FirstOrDefault(x => x.Id == deviceId);
                if (device?.OnlineData?.OnlineData == null)
                {
                    this.messageBoxService.Show(Strings.AutoLogonCommand_Execute_NoOnlineData, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    Log.Error(this, "Could not get the online data.");
                    return;
                }

                // The versions are read while the context is open; the tester built from them is
                // queried after the context has been disposed.
                tester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion, device.OnlineData.OnlineData.ShellVersion);
            }

            if (!tester.SupportsAutoLogonInterface())
            {
                this.messageBoxService.Show(Strings.AutoLogonCommand_Execute_NotSupported, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Debug(this, $"The Auto Logon interface is not available for {deviceId}");
                return;
            }

            var dataViewModel = this.GetDataViewModel(deviceId);
            // Neither button of the data dialog has a command; the choice is read back from the
            // returned command's Tag below.
            var okButton = new UICommand
            {
                Caption = Strings.DialogButton_Upload,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };
            var cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };

            var result = this.dialogService.ShowDialog(new[] { okButton, cancelButton }, Strings.AutoLogonCommand_TitleDataDialog, "AutoLogonDataDialog", dataViewModel);
            // A missing result or a Tag that is not a MessageBoxResult is handled like a cancel,
            // so no upload dialog is shown.
            if (result?.Tag is MessageBoxResult messageBoxResult)
            {
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, $"Upload Auto Logon Data Canceled!");
                    return;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            // The enable flag, user name, domain and password are taken from the data dialog's
            // view model as they stand when OK was pressed.
            var item = new AutoLogonItem
            {
                EnableAutoLogon = dataViewModel.Enable,
                UserName = dataViewModel.Username,
                Domain = dataViewModel.Domain,
                Password = dataViewModel.Password
            };

            var uploadViewModel = this.GetUploadViewModel(deviceId, item);
            // The single button is bound to the upload view model's CloseWindowCommand, and the
            // result of this second dialog is not examined.
            var uploadOkButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = uploadViewModel.CloseWindowCommand,
                IsCancel = false
            };
            this.dialogService.ShowDialog(new[] { uploadOkButton }, Strings.AutoLogonCommand_Execute_TitleUpload, "UploadAutoLogonDialog", uploadViewModel);
        }

        /// <summary>
        /// Virtual factory hooks: Execute creates both dialogs' view models only through these, so
        /// a subclass can override them to supply others.
        /// </summary>
        public virtual UploadAutoLogonViewModel GetUploadViewModel(int deviceId, AutoLogonItem autoLogonItem)
        {
            var result = UploadAutoLogonViewModel.Create(deviceId, autoLogonItem);
            return result;
        }

        public virtual AutoLogonDataViewModel GetDataViewModel(int deviceId)
        {
            var result = AutoLogonDataViewModel.Create(deviceId);
            return result;
        }
    }
}
