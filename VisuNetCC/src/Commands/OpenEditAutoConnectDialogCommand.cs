/*
 * Lets the user edit a profile's auto-connect, retry and backup-connection settings for one device
 * in a modal dialog and writes them back to the database. Execute first makes sure the device's
 * offline data holds an AutoConnectionInformation entry for the profile's Guid, saving a default
 * one if needed. CreateViewModel then loads that entry into an AutoConnectViewModel. After the
 * dialog closes, only an OK result copies the view model back into the same entry, saves the
 * device and its offline data, and sends a DbDeviceChangedMessage. Each of these steps opens its
 * own database context from dbProvider.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using System.Windows;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.ProfileDialogs;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Commands
{
    public class OpenEditAutoConnectDialogCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public OpenEditAutoConnectDialogCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId, ProfileItem profile)
        {

            // A null profile or a null ReferencedProfile is logged and ends the call before any
            // database access or dialog.
            if (profile?.ReferencedProfile == null)
            {
                Log.Error(this, "ProfileItem is null.");
                return;
            }

            // Must run before CreateViewModel, whose First lookup by Guid throws when the device
            // has no entry for this profile. An entry added here is saved at once, so it stays
            // even when the dialog is cancelled.
            EnsureAutoConnectInformationForThisProfileExistsInRmShellInfo(deviceId, profile?.ReferencedProfile?.Guid);

            var viewModel = CreateViewModel(deviceId, profile?.ReferencedProfile?.Guid);

            /**************************************************************
	                SHOW DIALOG
	            ***************************************************************/
            var dialogTitle = profile.ReferencedProfile.Name;
            // Names longer than 30 characters are cut to 29 characters plus "...", so a
            // 35-character name becomes 32 characters, while a 30-character name is kept whole.
            if (dialogTitle.Length > 30)
            {
                dialogTitle = dialogTitle.Substring(0, 29) + "...";
            }

            dialogTitle += " - Connection Features";

            // Each button carries its MessageBoxResult as Id, which is how the choice is read back
            // after ShowDialog.
            var okCommand = new UICommand
            {
                Caption = "OK",
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK
            };

            var cancelCommand = new UICommand
            {
                Caption = "Cancel",
                IsDefault = false,
                IsCancel = true,
                Id = MessageBoxResult.Cancel
            };

            /* check if Backup Link settings are able to be changed */
            viewModel.RetryVisible = profile is not ProfileItemIE && profile is not ProfileItemChrome;
            // Backup options follow the same rule as retry options: they are hidden for
            // ProfileItemIE and ProfileItemChrome profiles and shown for every other profile type.
            viewModel.BackupVisible = profile is not ProfileItemIE && profile is not ProfileItemChrome;
            // Blocks until the dialog closes; the returned command's Id is cast with as, giving
            // null when it is not a MessageBoxResult.
            var result = dialogService.ShowDialog(
                new[] { okCommand, cancelCommand }, dialogTitle, "AutoConnectSettingsView", viewModel).Id as MessageBoxResult?;

            // Only OK writes anything; any other result leaves the database as it was after the
            // ensure step and sends no message.
            if (result.HasValue && result.Value == MessageBoxResult.OK)
            {
                /**************************************************************
	                APPLY SETTINGS TO DB
	            ***************************************************************/
                using (var db = dbProvider.GetDb())
                {
                    // Reloads the device in a fresh context; First throws if no device has this
                    // id.
                    var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                    var autoConnectInformation = device.OfflineData.OfflineData.AutoConnectionInformation.First(
                        x => x.UUID == profile?.ReferencedProfile?.Guid);

                    autoConnectInformation.AutoConnectEnabled = viewModel.AutoConnectEnabled;
                    autoConnectInformation.AutoConnectCountDown = viewModel.AutoConnectCountDown;
                    // A RetryCount of 0 is how a disabled retry is stored, matching
                    // CreateViewModel, which derives EnableRetry from RetryCount != 0; with retry
                    // off, the count shown in the dialog is dropped.
                    autoConnectInformation.RetryCount = (uint)(viewModel.EnableRetry ? viewModel.RetryCount : 0);
                    autoConnectInformation.RetryCountdown = viewModel.RetryCountdown;
                    autoConnectInformation.BackupConnectionEnabled = viewModel.BackupConnectionEnabled;
                    autoConnectInformation.BackupConnectionCountdown = viewModel.BackupConnectionCountdown;
                    // When no backup connection is selected, a null UUID is stored.
                    autoConnectInformation.BackupConnectionUUID = viewModel?.SelectedBackupConnection?.UUID;

                    // IsDirty is set on the offline data, and both the device and its offline data
                    // are marked for update before SaveChanges.
                    device.OfflineData.IsDirty = true;
                    db.Devices.Update(device);
                    db.OfflineData.Update(device.OfflineData);
                    db.SaveChanges();
                }

                // Sent only after SaveChanges has returned.
                messenger.Send(new DbDeviceChangedMessage(
                    deviceId,
                    DeviceChangeType.Changed));
            }
        }


        /// <summary>
        /// Copies the stored entry for profileGuid into a new AutoConnectViewModel and fills the
        /// backup choices from the device's profiles; First throws when the device or the entry is
        /// missing.
        /// </summary>
        private AutoConnectViewModel CreateViewModel(int deviceId, string profileGuid)
        {
            AutoConnectViewModel viewModel = ViewModelSource.Create<AutoConnectViewModel>();
            using (var db = dbProvider.GetDb())
            {
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                var autoConnectInfo = device.OfflineData.OfflineData.AutoConnectionInformation.First(
                    x => x.UUID == profileGuid);
                viewModel.AutoConnectEnabled = autoConnectInfo.AutoConnectEnabled;
                viewModel.AutoConnectCountDown = autoConnectInfo.AutoConnectCountDown;
                viewModel.EnableRetry = autoConnectInfo.RetryCount != 0;

                viewModel.RetryCountdown = autoConnectInfo.RetryCountdown;
                // When retry is off, the dialog starts at 10 retries: a stored 0 gives EnableRetry
                // false and RetryCount 10, while a stored 3 gives true and 3.
                viewModel.RetryCount = (uint)(viewModel.EnableRetry ? autoConnectInfo.RetryCount : 10);
                viewModel.BackupConnectionEnabled = autoConnectInfo.BackupConnectionEnabled;
                viewModel.BackupConnectionCountdown = autoConnectInfo.BackupConnectionCountdown;

                // Every profile listed in the device's ProfilesInfo becomes a backup option, keyed
                // by its Guid.
                viewModel.BackupConnectionOptions = device.OfflineData.OfflineData.ProfilesInfo
                    .Select(conn => new BackupConnectionOption
                    {
                        Name = conn.Name, 
                        UUID = conn.Guid
                    }).ToList();
                // SingleOrDefault gives null when no option matches BackupConnectionUUID, for
                // example when it is null, and throws if two options share that Guid.
                viewModel.SelectedBackupConnection = viewModel.BackupConnectionOptions.SingleOrDefault(bc => bc.UUID == autoConnectInfo.BackupConnectionUUID);
            }

            return viewModel;
        }


        /// <summary>
        /// Adds a new profile to the runtime items if not already present.
        /// This way the settings can be edited before permanently added during the 'save' operation.
        /// </summary>
        private void EnsureAutoConnectInformationForThisProfileExistsInRmShellInfo(int deviceId, string profileGuid)
        {
            // Set only when a default entry was saved, so the change message goes out after the
            // context is disposed and only when something was added.
            bool saveChanged = false;
            using (var db = dbProvider.GetDb())
            {
                var device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);
                //ensure this profile has an entry in AutoConnect

                if (device.OfflineData.OfflineData.AutoConnectionInformation.All(
                    aci => aci.UUID != profileGuid))
                {
                    // Defaults: auto-connect and backup off, RetryCount 0 so retry counts as
                    // disabled, and each countdown 10.
                    var defaultConnectionInfo = new AutoConnectInformation()
                    {
                        UUID = profileGuid,
                        AutoConnectEnabled = false,
                        AutoConnectCountDown = 10,
                        RetryCount = 0,
                        RetryCountdown = 10,
                        BackupConnectionEnabled = false,
                        BackupConnectionCountdown = 10,
                    };
                    device.OfflineData.OfflineData.AutoConnectionInformation.Add(defaultConnectionInfo);

                    /*
                     * WE MUST ALSO SAVE AS THIS ITEM WILL RETRIEVED BY RMSHELL
                     */
                    db.Devices.Update(device);
                    db.OfflineData.Update(device.OfflineData);
                    db.SaveChanges();
                    saveChanged = true;
                }
            }

            if (saveChanged)
            {
                messenger.Send(new DbDeviceChangedMessage(
                    deviceId: deviceId,
                    deviceChangeType: DeviceChangeType.Changed));
            }
        }
    }
}
