/*
 * Runs the change-Windows-password flow for one device: license checks, a capability check against
 * the device's stored online data, a credentials dialog, and then an upload dialog that receives
 * the entered values. Each gate shows a message or dialog and returns, so a later step runs only
 * when every earlier one passed. The database context is opened only to read the device and is
 * disposed before any dialog appears. Both view models come from virtual factory methods, so a
 * subclass can replace them without touching Execute.
 */
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Windows;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class ChangeWindowsPasswordCommand
    {
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly LicenseChecker licenseChecker;

        public ChangeWindowsPasswordCommand( IDbProvider dbProvider, IDialogService dialogService, IMessageBoxService messageBoxService, LicenseChecker licenseChecker)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
            this.licenseChecker = licenseChecker;
        }

        public void Execute(int deviceId)
        {
            // The missing-license case is tested first; the duplicated-license check runs only for
            // a device that does have a license.
            if (!this.licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }
            else if (this.licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }


            // Declared outside the using block so the tester outlives the context; it is assigned
            // only on the path that does not return early.
            VersionCapabilityTester versionCapabilityTester = null;
            using (var db = this.dbProvider.GetDb())
            {
                // First throws InvalidOperationException when no device has this id, so a missing
                // device ends as an exception rather than as the online-data error message below.
                var device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);

                // Both the related OnlineData row and its inner OnlineData payload must exist,
                // because the tester needs CurrentServiceVersion from the first and ShellVersion
                // from the second.
                if (device?.OnlineData?.OnlineData == null)
                {
                    messageBoxService.ShowMessage(Strings.ChangeWindowsPasswordCommand_Execute_OnlineDataError,
                        "Error", MessageButton.OK, MessageIcon.Error);
                    Log.Error(this, "Could not get the online data.");
                    return;
                }

                versionCapabilityTester = new VersionCapabilityTester(device.OnlineData.CurrentServiceVersion, device.OnlineData.OnlineData.ShellVersion);
            }

            if (!versionCapabilityTester.SupportsChangeWindowsPasswordInterface())
            {
                messageBoxService.ShowMessage(Strings.ChangeWindowsPasswordCommand_Execute_NotSupported,
                    "Error", MessageButton.OK, MessageIcon.Error);
                Log.Debug(this, $"The Change Windows Password interface is not available for {deviceId}");
                return;
            }


            var dataViewModel = this.GetDataViewModel(deviceId);

            // The OK command's action is empty, so pressing OK only closes the dialog with this
            // result; its can-execute predicate keeps the button disabled while the data view
            // model reports an error.
            var okCommand = new UICommand
            {
                Caption = Strings.DialogButton_Upload,
                IsDefault = true,
                Command = new DelegateCommand(() => { }, () => !dataViewModel.HasError),
                Id = MessageResult.OK,
                Tag = MessageResult.OK,
                IsCancel = false
            };

            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            var dataDialogResult = dialogService.ShowDialog(new[] { okCommand, cancelCommand },
                "Change Windows Password",
                "ChangeWindowsPasswordDataDialog",
                dataViewModel);

            // The result is taken from Tag. A null dialog result, or a Tag that is not a
            // MessageResult, ends the command.
            if (!(dataDialogResult?.Tag is MessageResult result))
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            // Any result other than OK, Cancel included, goes to the else branch and ends the
            // command without uploading.
            if (result == MessageResult.OK)
            {
                // HasError is checked again after the dialog has closed, because the can-execute
                // predicate only governs whether the button is enabled.
                if (dataViewModel.HasError)
                {
                    messageBoxService.ShowMessage(Strings.ChangeWindowsPasswordCommand_Execute_HasError, "Error",
                        MessageButton.OK, MessageIcon.Error);
                    Log.Warn(this, "User entered invalid credentials.");
                    return;
                }


                // The user name, the old password and NewPassword1 are copied into the item that
                // the upload view model receives.
                var changeWindowsPasswordItem = new ChangeWindowsPasswordItem
                {
                    UserName = dataViewModel.Username,
                    OldPassword = dataViewModel.OldPassword,
                    NewPassword = dataViewModel.NewPassword1
                };

                var uploadViewModel =
                    this.GetUploadViewModel(deviceId, changeWindowsPasswordItem);

                // The upload dialog has this single button, and its command is the upload view
                // model's own CloseWindowCommand, so that view model decides how the window
                // closes.
                var closeCommand = new UICommand
                {
                    Caption = Strings.DialogButton_Okay,
                    IsDefault = true,
                    Command = uploadViewModel.CloseWindowCommand,
                    IsCancel = false
                };

                this.dialogService.ShowDialog(new[] { closeCommand }, "Change Windows Password", "UploadChangeWindowsPasswordDialog", uploadViewModel);
            }
            else
            {
                Log.Debug(this,$"Upload change windows password canceled.");
                return;
            }
        }
       

        /// <summary>
        /// Virtual so a subclass can supply a different upload view model; the default calls the
        /// static Create factory.
        /// </summary>
        public virtual UploadChangeWindowsPasswordViewModel GetUploadViewModel(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem)
        {
            return UploadChangeWindowsPasswordViewModel.Create(deviceId, changeWindowsPasswordItem);
        }

        /// <summary>
        /// Same pattern for the credentials-entry view model shown in the first dialog.
        /// </summary>
        public virtual ChangeWindowsPasswordDataViewModel GetDataViewModel(int deviceId)
        {
            return ChangeWindowsPasswordDataViewModel.Create(deviceId);
        }
    }
}
