/*
 * Lets the user edit a dynamic group's name and its online, offline and other visibility flags in
 * a dialog, then writes the changes back. Execute copies the stored values into the view model
 * using one database context and shows the dialog with custom OK and Cancel buttons. It then
 * reloads the group in a fresh context, overwrites the four fields and saves. Listeners receive an
 * Edited message with the group id only after the save has run.
 */
using System.ComponentModel;
using System.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands.DeviceGroup
{
    public class EditDeviceDynamicGroupCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessenger messenger;

        private readonly Db.Interfaces.IDbProvider dbProvider;

        public EditDeviceDynamicGroupCommand(Db.Interfaces.IDbProvider dbProvider, IDialogService dialogService, IMessenger messenger)
        {
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messenger = messenger;
        }

        public void Execute(int deviceDynamicGroupId)
        {
            var viewModel = this.GetViewModel();

            using (var db = dbProvider.GetDb())
            {
                // First throws InvalidOperationException if no dynamic group has this id, before
                // any dialog is shown; the same lookup before saving throws likewise.
                DeviceDynamicGroupModel group = db.DeviceDynamicGroups.First(x => x.Id == deviceDynamicGroupId);

                viewModel.Name = group.Name;
                viewModel.ShowOnline = group.ShowOnline;
                viewModel.ShowOffline = group.ShowOffline;
                viewModel.ShowOther = group.ShowOther;
            }

            var dialogTitle = "Edit Dynamic Group";

            // The OK button's command does nothing when it runs. Its CanExecute reads
            // viewModel.ContainsError, so the button is disabled while the view model reports an
            // error. The outcome is read from Tag, which is set to MessageResult.OK here.
            var saveCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((x) => { return; }, (x) => !viewModel.ContainsError),
                IsCancel = false,
                Id = MessageResult.OK,
                Tag = MessageResult.OK,
            };

            var cancelCommand = new UICommand()
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel,
            };

            // ShowDialog returns the clicked UICommand, and its Tag carries the MessageResult that
            // decides whether anything is saved.
            var result = this.dialogService.ShowDialog(
                    dialogCommands: new[] { saveCommand, cancelCommand },
                    title: dialogTitle,
                    viewName: nameof(DynamicGroupDialog),
                    viewModel: viewModel).Tag;

            // A null Tag, such as closing the window, is not a MessageResult and is treated
            // like cancel.
            if (result is MessageResult res)
            {
                if (res != MessageResult.OK)
                {
                    Log.Debug(this, @"Edit device dynamic group canceled.");
                    return;
                }
            }
            else
            {
                Log.Debug(this, @"Unexpected Dialog result.");
                return;
            }

            // Even after OK, an empty name ends the command with only a log entry; nothing is
            // saved and no message is sent.
            if (string.IsNullOrEmpty(viewModel.Name))
            {
                Log.Error(this, @"Group Name cannot be null or empty.");
                return;
            }

            using (var db = dbProvider.GetDb())
            {
                var deviceDynamicGroupModel = db.DeviceDynamicGroups.First(x => x.Id == deviceDynamicGroupId);

                deviceDynamicGroupModel.Name = viewModel.Name;
                deviceDynamicGroupModel.ShowOnline = viewModel.ShowOnline;
                deviceDynamicGroupModel.ShowOffline = viewModel.ShowOffline;
                deviceDynamicGroupModel.ShowOther = viewModel.ShowOther;

                db.DeviceDynamicGroups.Update(deviceDynamicGroupModel);

                db.SaveChanges();
            }

            this.messenger.Send(new Db.Messages.DbDeviceDynamicGroupChangedMessage(deviceDynamicGroupId, Infrastructure.DataTypes.DeviceGroupChangeType.Edited));
        }

        public virtual DynamicGroupDialogViewModel GetViewModel()
        {
            return DynamicGroupDialogViewModel.Create();
        }
    }
}
