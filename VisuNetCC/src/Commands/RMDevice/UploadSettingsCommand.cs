/*
 * Loads a device with its online and offline data and runs a chain of checks before an upload of
 * its current settings. Each failed check shows a dialog and stops: license valid, license key not
 * duplicated, service protocol compatible, and write filter data present but not enabled for the
 * current session. After a Yes/No confirmation, it opens the upload dialog with a view model built
 * for the device and a single Okay button bound to the view model's close command. Missing device
 * data raises DbDeviceNotFoundException instead of showing a dialog.
 */
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs.ErrorDialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Properties;
using VisuNetCC.Views.RMDevices.ActionDialogs;

namespace VisuNetCC.Commands.RMDevice
{
    public class UploadSettingsCommand
    {
        private readonly IMessageBoxService messageBoxService;
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;

        public UploadSettingsCommand(IDbProvider dbProvider, IMessageBoxService messageBoxService, IDialogService dialogService)
        {
            this.messageBoxService = messageBoxService;
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
        }

        public void Execute(int deviceId)
        {
            DeviceModel device;

            // First throws InvalidOperationException when no device matches. It is rethrown as
            // DbDeviceNotFoundException carrying the device id and the original exception.
            try
            {
                using (Db.Db db = dbProvider.GetDb())
                {
                    device = db.Devices
                        .Include(x => x.OnlineData)
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);
                }
            }
            catch (System.InvalidOperationException e)
            {
                throw new DbDeviceNotFoundException("Could not find device in db.", e, deviceId);
            }

            // A device that exists but lacks either its online or its offline payload is treated
            // the same as a missing device.
            if (device?.OfflineData?.OfflineData == null || device?.OnlineData?.OnlineData == null)
            {
                throw new DbDeviceNotFoundException("Could not find device in db.", deviceId);
            }

            // double checks
            LicenseChecker licenseChecker = new LicenseChecker();
            // An absent license key list counts as an invalid license. The CC license check uses a
            // LicenseChecker created here rather than one passed in.
            if (device.OfflineData?.OfflineData?.LicenseKeys == null || !licenseChecker.RmHasCCLicense(deviceId))
            {
                IoC.Instance.Get<InvalidLicenseDialog>().Show();
                return;
            }

            if (licenseChecker.RMHasDuplicatedLicense(deviceId))
            {
                IoC.Instance.Get<DuplicatedLicenseKeyDialog>().Show();
                return;
            }

            if (!VersionCapabilityTester.IsProtocolRevisionCompatible(device.OnlineData.CurrentServiceVersion))
            {
                IoC.Instance.Get<IncompatibleServiceVersionDialog>().Show();
                return;
            }

            // Missing write filter data is treated like an enabled filter, so the protected-device
            // dialog is shown in both cases.
            if (device.OnlineData?.OnlineData?.UnifiedWriteFilterOnlineData == null || device.OnlineData.OnlineData.UnifiedWriteFilterOnlineData.IsEnabledCurrentSession)
            {
                IoC.Instance.Get<DeviceProtectedDialog>().Show();
                return;
            }

            MessageResult dialogResult = messageBoxService.ShowMessage(
                $"Are you sure you want to upload the current device settings to {device.HostName}?",
                $"{device.HostName}:{device.Port} - Upload Device Settings",
                MessageButton.YesNo,
                MessageIcon.Question,
                MessageResult.Yes);

            if (dialogResult != MessageResult.Yes)
            {
                Log.Info(this, @"User canceled the upload.");
                return;
            }

            var viewModel = this.GetViewModel(deviceId);

            var okayButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = viewModel.CloseWindowCommand,
                IsCancel = false,
            };

            this.dialogService.ShowDialog(
                new[] { okayButton },
                $"{device.HostName}:{device.Port} - Upload Device Settings",
                nameof(UploadSettingsDialog),
                viewModel);
        }

        protected virtual UploadSettingsViewModel GetViewModel(int deviceId)
        {
            return UploadSettingsViewModel.Create(deviceId);
        }
    }
}
