/*
 * Opens the edit dialog that matches a profile and, when the user confirms, saves the edit and
 * marks the device's offline data as changed. A factory chooses both the view type and the view
 * model for the profile. The view model's Save runs before the database update, and this command
 * itself writes only the dirty flag. A DbDeviceChangedMessage then tells listeners that the device
 * changed.
 */
using DevExpress.Mvvm;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.ProfileDialogs;
using VisuNetCC.Properties;
using VisuNetCC.Resources;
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
            var editProfileDialogInfo = ProfileEditDialogInfoFactory.GetDialogTypeAndViewModelForProfileItem(profile);
            // A null result means the factory has no editor for this profile, and the command does
            // nothing.
            if (editProfileDialogInfo == null)
            {
                return;
            }

            var dialogViewType = editProfileDialogInfo.ViewType;
            var viewModel = editProfileDialogInfo.CreateViewModel(profile, deviceId);

            // The execute action is empty; CanExecute on IsValid keeps OK disabled while the view
            // model's input is invalid.
            var okCommand = new UICommand() { Caption = Strings.DialogButton_Okay, IsDefault = true, Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(e => { }, e => viewModel.IsValid), IsCancel = false };
            var cancelCommand = new UICommand() { Caption = Strings.DialogButton_Cancel, IsCancel = true };
            // The view is looked up by the view type's full name. Comparing the result with
            // okCommand by reference treats Cancel, or any other way of closing, as no change.
            if (this.dialogService.ShowDialog(new[] { okCommand, cancelCommand }, EditProfile.EditProfileDialogTitle, dialogViewType.FullName, viewModel) == okCommand)
            {
                // Save runs before the context opens. The context below only sets IsDirty and
                // updates the device and its offline data.
                viewModel.Save();
                using (Db.Db context = dbProvider.GetDb())
                {
                    var device = context.Devices
                        .Include(x => x.OfflineData)
                        .First(x => x.Id == deviceId);

                    device.OfflineData.IsDirty = true;
                    context.Devices.Update(device);
                    context.OfflineData.Update(device.OfflineData);

                    context.SaveChanges();
                }

                this.messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed));
            }
        }
    }
}
