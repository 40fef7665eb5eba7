/*
 * Adds a new profile to a device's stored offline data after the user picks one in a modal dialog.
 * The device's host and port are read first, for the title. After confirmation, the chosen profile
 * is copied into a new ProfileInformation with a fresh GUID. It is appended to the profile array
 * and saved, with the offline data marked dirty. A device-changed message follows only a
 * successful save.
 */
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Db;
using VisuNetServiceContracts;
using System;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Properties;
using System.ComponentModel;


namespace VisuNetCC.Commands.RMDevice
{
    public class AddProfileCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;

        public AddProfileCommand(IDialogService dialogService, IMessenger messenger, IDbProvider dbProvider)
        {
            this.dialogService = dialogService;
            this.messenger = messenger;
            this.dbProvider = dbProvider;
        }

        public void Execute(int deviceId)
        {
            string hostName = string.Empty;
            // This placeholder is overwritten from the device. First throws when the id is
            // unknown, before any dialog shows.
            var port = 8023;
            using (var db = dbProvider.GetDb()) {
                var device = db.Devices.First(x => x.Id == deviceId);
                hostName = device.HostName;
                port = device.Port;
            }

            var viewModel = ViewModelSource<AddProfileViewModel>.Create(deviceId);

            string title = $"{hostName}:{port} - Create Profile";
            // The OK button stays disabled while no profile is selected; its command body is
            // empty.
            UICommand createButton = new UICommand() {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand<CancelEventArgs>(x => { }, x => viewModel.SelectedProfile != null),
                Id = MessageResult.OK
            };
            UICommand cancelButton = new UICommand() {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel
            };

            var result = dialogService.ShowDialog(new[] { createButton, cancelButton }, title, nameof(AddProfileView), viewModel);

            // The result is compared by reference. Anything other than the create button,
            // including a null result, counts as cancel.
            if (result != createButton) {
                Log.Debug(this, "Add profile canceled.");
                return;
            }
            else if (viewModel.SelectedProfile.Source == null) {
                Log.Error(this, "Selected profile is null.");
                return;
            }


            using (var db = dbProvider.GetDb()) {
                var loadProfile = db.Devices.Include(x => x.OfflineData).First(x => x.Id == deviceId);

                // Name, settings XML and type come from the selected profile. The assembly version
                // falls back to the device's last service version when the profile has none. The
                // GUID is new, so each added copy is distinct.
                var newProfile = new ProfileInformation() {
                    Name = viewModel.SelectedProfile.Source.Name,
                    Guid = Guid.NewGuid().ToString(),
                    SettingsXml = viewModel.SelectedProfile.Source.SettingsXml,
                    Type = viewModel.SelectedProfile.Source.Type,
                    AssemblyVersion = viewModel.SelectedProfile.Source.AssemblyVersion ?? loadProfile.OfflineData.LastServiceVersion,
                };

                // ToArray rebuilds the array with the new profile at the end. IsDirty marks the
                // offline data as changed before both entities are saved.
                loadProfile.OfflineData.OfflineData.ProfilesInfo = loadProfile.OfflineData.OfflineData.ProfilesInfo.Concat(new[] { newProfile }).ToArray();
                loadProfile.OfflineData.IsDirty = true;
                db.Update(loadProfile);
                db.OfflineData.Update(loadProfile.OfflineData);
                db.SaveChanges();
            }
            messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
		}
    }
}
