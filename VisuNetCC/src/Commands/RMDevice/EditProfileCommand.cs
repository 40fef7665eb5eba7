/*
 * Edits one profile of a device in a modal dialog and, on OK, saves the edit and marks the
 * device's offline data as changed. A factory supplies the view type and a view model built from
 * the profile and device id. The OK button stays disabled while the view model is invalid. The
 * view model saves first, then the database update runs, and a device-changed message goes out
 * last.
 */
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.ProfileDialogs;
using VisuNetCC.ProfileDialogs.Common;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Properties;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Commands.RMDevice
{
    public class EditProfileCommand
    {
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly IMessenger messenger;

        public EditProfileCommand(IDialogService dialogService, IDbProvider dbProvider, IMessenger messenger)
        {
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messenger = messenger;
        }

        public void Execute(int deviceId, ProfileItem profile)
        {
            // A null result means the profile type has no editor, so the command does nothing.
            var editProfileDialogInfo = ProfileEditDialogInfoFactory.GetDialogTypeAndViewModelForProfileItem(profile);
            if (editProfileDialogInfo == null)
            {
                return;
            }

            var viewType = editProfileDialogInfo.ViewType;
            // The same view model is bound to the dialog and later saved, so the edits made in the
            // dialog are the ones stored.
            var viewModel = editProfileDialogInfo.CreateViewModel(profile, deviceId);

            // These buttons carry no Id, so the result is matched by reference below.
            UICommand okButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(
                    (x) => { },
                    (x) => viewModel.IsValid),
                IsCancel = false,
            };

            UICommand cancelButton = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsCancel = true,
            };

            // The view's full type name tells the dialog service which view to show.
            UICommand dialogResult = dialogService.ShowDialog(
                new UICommand[] { okButton, cancelButton },
                Resources.EditProfile.EditProfileDialogTitle,
                viewType.FullName,
                viewModel);

            // Any other result, including null, discards the edit.
            if (dialogResult == okButton)
            {
                // If Save throws, the database is not touched and no message is sent.
                viewModel.Save();

                using (var db = dbProvider.GetDb())
                {
                    // First throws when no device has this id. Include loads OfflineData, which
                    // IsDirty is set on next, so it must not be dropped.
                    var deviceModel = db.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);
                    deviceModel.OfflineData.IsDirty = true;
                    db.Devices.Update(deviceModel);
                    db.OfflineData.Update(deviceModel.OfflineData);
                    db.SaveChanges();
                }

                // This is sent only after SaveChanges, so listeners see the updated data.
                messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
            }
        }
    }
}
