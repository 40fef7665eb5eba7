/*
 * Runs the change-Windows-password flow for one device. It checks the device's license, reads the
 * device's online data to decide whether the device supports the operation, collects credentials
 * in a data dialog, and then passes them to an upload dialog. Each failed check shows a message or
 * dialog and returns before any later step runs. The upload dialog therefore opens only after both
 * license checks, the capability check, an OK result and error-free credentials. Both view models
 * come from virtual factory methods that a derived class can override.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models;
using VisuNetCC.Models.Helpers;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using VisuNetCC.Properties;
using VisuNetCC.Dialogs.ErrorDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class ChangeWindowsPasswordCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;

        public ChangeWindowsPasswordCommand(IDbProvider dbProvider, IDialogService dialogService, IMessageBoxService messageBoxService, LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
            // License checks come first, so an unlicensed device causes no database access and no
            // dialog. A duplicated license key also blocks the action, even when a CC license is
            // present.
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

            // Declared outside the using block so the tester outlives the disposed context; only
            // the two version values are read from the entity.
            VersionCapabilityTester versionCapabilityTester = null;
            using (Db.Db context = dbProvider.GetDb())
            {
                DeviceModel device = context.Devices
                    .Include(x => x.OnlineData)
                    .First(x => x.Id == deviceId);

                // Without online data the shell version is unknown, so capability cannot be
                // decided and the flow stops with an error message.
                if (device?.OnlineData?.OnlineData == null)
                {
                    this.messageBoxService.Show(Strings.ChangeWindowsPasswordCommand_Execute_OnlineDataError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    Log.Error(this, "Could not get the online data.");
                    return;
                }

                // Support is judged from the service version and the shell version together.
                versionCapabilityTester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion, device.OnlineData.OnlineData.ShellVersion);
            }

            if (!versionCapabilityTester.SupportsChangeWindowsPasswordInterface())
            {
                this.messageBoxService.Show(Strings.ChangeWindowsPasswordCommand_Execute_NotSupported, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Debug(this, $"The Change Windows Password interface is not available for {deviceId}");
                return;
            }

            var dataViewModel = GetDataViewModel(deviceId);

            // The execute action is empty; the DelegateCommand's CanExecute keeps the Upload
            // button disabled while the data view model reports an error, and the chosen command's
            // Tag decides what happens next.
            var okCommand = new UICommand()
            {
                Caption = Strings.DialogButton_Upload,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => { }, () => !dataViewModel.HasError),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            var cancelCommand = new UICommand() { Caption = Strings.DialogButton_Cancel, IsDefault = false, IsCancel = true, Id = MessageBoxResult.Cancel, Tag = MessageBoxResult.Cancel };

            // The string names the view to show. The result is the chosen UICommand and may be
            // null, a case the check below treats as unexpected.
            var result = this.dialogService.ShowDialog(new[] { okCommand, cancelCommand }, "Change Windows Password", "ChangeWindowsPasswordDataDialog", dataViewModel);

            // Only a Tag of MessageBoxResult.OK continues. Cancel returns with a debug log. A null
            // result, or a Tag that is not a MessageBoxResult, also returns and is logged as
            // unexpected.
            if (result?.Tag != null && result.Tag is MessageBoxResult tag)
            {
                if (tag != MessageBoxResult.OK)
                {
                    Log.Debug(this, "Upload change windows password canceled.");
                    return;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            // Checked again after the dialog because the button's CanExecute only gates the
            // button; an OK result with data still in error stops here with a message.
            if (dataViewModel.HasError)
            {
                this.messageBoxService.Show(Strings.ChangeWindowsPasswordCommand_Execute_HasError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Warn(this, "User entered invalid credentials.");
                return;
            }

            // NewPassword1 is the value sent as the new password, together with the user name and
            // old password.
            var changeWindowsPasswordItem = new ChangeWindowsPasswordItem()
            {
                UserName = dataViewModel.Username,
                OldPassword = dataViewModel.OldPassword,
                NewPassword = dataViewModel.NewPassword1
            };

            var uploadViewModel = GetUploadViewModel(deviceId, changeWindowsPasswordItem);

            // The close button runs the upload view model's CloseWindowCommand, so that command's
            // CanExecute and Execute govern closing.
            var closeCommand = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = uploadViewModel.CloseWindowCommand,
                IsCancel = false,
            };

            // The return value is not used.
            this.dialogService.ShowDialog(new[] { closeCommand }, "Change Windows Password", "UploadChangeWindowsPasswordDialog", uploadViewModel);
        }

        /// <summary>
        /// Virtual so a derived class can supply a different upload view model.
        /// </summary>
        public virtual UploadChangeWindowsPasswordViewModel GetUploadViewModel(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem)
        {
            var vm = UploadChangeWindowsPasswordViewModel.Create(deviceId, changeWindowsPasswordItem);
            return vm;
        }

        /// <summary>
        /// Virtual so a derived class can supply a different data view model.
        /// </summary>
        public virtual ChangeWindowsPasswordDataViewModel GetDataViewModel(int deviceId)
        {
            var vm = ChangeWindowsPasswordDataViewModel.Create(deviceId);
            return vm;
        }
    }
}
