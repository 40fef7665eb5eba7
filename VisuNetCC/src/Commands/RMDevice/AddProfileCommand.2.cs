/*
 * Lets the user pick a profile for a device in a dialog and appends a copy of it, with a fresh
 * GUID, to the device's stored offline profile list, then broadcasts a DbDeviceChangedMessage. The
 * database is opened twice. The first time it briefly reads host name and port for the dialog
 * title. The second time, after the dialog, it loads the device with its offline data and saves
 * the new profile. The message is sent only after SaveChanges returns; nothing is written or sent
 * if the dialog is cancelled or the selected profile has no source.
 */
namespace VisuNetCC.Commands.RMDevice
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.POCO;

    using VisuNetCC.Db;
    using VisuNetCC.Db.Messages;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Dialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.DataTypes;
    using VisuNetCC.Infrastructure.Helper;
    using VisuNetCC.Models;
    using VisuNetCC.Properties;

    using VisuNetServiceContracts;

    using System.Windows;
    using Microsoft.EntityFrameworkCore;

    /// <summary>
    /// Adds a new profile to the db if the user selected one.
    /// Sends a <see cref="DbDeviceChangedMessage"/> if a profile was added,
    /// otherwise no message is sent at all.
    /// </summary>
    public class AddProfileCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;

        public AddProfileCommand(
            IDialogService dialogService,
            IMessenger messenger,
            IDbProvider dbProvider)
        {
            this.dialogService = dialogService;
            this.messenger = messenger;
            this.dbProvider = dbProvider;
        }

        public void Execute(int deviceId)
        {
            string hostName = string.Empty;
            int port = 8023;
            using (Db db = this.dbProvider.GetDb())
            {
                // First throws if no device has this id, so callers must pass an existing device;
                // the 8023 default above is overwritten whenever this succeeds.
                var device = db.Devices.First(x => x.Id == deviceId);
                hostName = device.HostName;
                port = device.Port;
            }

            var viewModel = ViewModelSource<AddProfileViewModel>.Create(deviceId);
            var title = string.Format("{0}:{1} - Create Profile", hostName, port);
            // The OK command does nothing itself; its can-execute check keeps OK disabled until a
            // profile is selected.
            var okButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, (x) => viewModel.SelectedProfile != null),
                IsCancel = false,
                Id = MessageBoxResult.OK
            };
            var cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageBoxResult.Cancel
            };

            // The dialog returns the clicked UICommand, so comparing its reference with okButton
            // separates OK from cancel or closing the window.
            if (this.dialogService.ShowDialog(new[] { okButton, cancelButton }, title, "AddProfileView", viewModel) != okButton)
            {
                Log.Debug(this, "Add profile canceled.");
                return;
            }

            if (viewModel.SelectedProfile.Source == null)
            {
                Log.Error(this, "Selected profile is null.");
                return;
            }

            using (Db db = this.dbProvider.GetDb())
            {
                var device = db.Devices.Include(x=>x.OfflineData).First(x => x.Id == deviceId);
                // When the source profile has no assembly version, the device's LastServiceVersion
                // from its offline data is used instead.
                var newProfile = new ProfileInformation
                {
                    Name = viewModel.SelectedProfile.Source.Name,
                    Guid = Guid.NewGuid().ToString(),
                    SettingsXml = viewModel.SelectedProfile.Source.SettingsXml,
                    Type = viewModel.SelectedProfile.Source.Type,
                    AssemblyVersion = viewModel.SelectedProfile.Source.AssemblyVersion ?? device.OfflineData.LastServiceVersion
                };

                // The profiles are held in an array, so the new profile is appended by building a
                // new array that replaces the old one.
                device.OfflineData.OfflineData.ProfilesInfo = device.OfflineData.OfflineData.ProfilesInfo.Concat(new[] { newProfile }).ToArray();

                // IsDirty is set on the offline data, and both the device and its offline data are
                // marked for update before the single SaveChanges.
                device.OfflineData.IsDirty = true;
                db.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
        }
    }
}
