/*
 * Creates a dynamic device group through a modal dialog. Execute gets a fresh view model from
 * GetViewModel and shows it in the DynamicGroupDialog view with OK and Cancel buttons. It goes on
 * only when OK's tag comes back and the name is non-empty. It then stores a new group built from
 * the name and three show flags in a short-lived database context. After saving, it sends an Added
 * message carrying the id the database assigned.
 */
using System.ComponentModel;

using DevExpress.Mvvm;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands.DeviceGroup
{
    public class AddDeviceDynamicGroupCommand
    {
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;

        public AddDeviceDynamicGroupCommand(IDbProvider dbProvider, IMessenger messenger, IDialogService dialogService)
        {
            this.dbProvider = dbProvider;
            this.messenger = messenger;
            this.dialogService = dialogService;
        }

        /// <summary>
        /// Shows the dynamic group dialog and, on OK with a non-empty name, stores the new group
        /// and announces it as Added.
        /// </summary>
        public void Execute()
        {
            var viewModel = this.GetViewModel();

            var dialogTitle = "Create Dynamic Group";

            // OK can only be pressed while the view model reports no error; its action does
            // nothing, because the outcome is read from the Tag of the command ShowDialog returns.
            var saveCommand = new UICommand()
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>((e) => { }, (e) => !viewModel.ContainsError),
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

            // The viewName is the dialog's type name, so renaming that class also changes which
            // view is requested.
            var result = this.dialogService.ShowDialog(
                    dialogCommands: new[] { saveCommand, cancelCommand },
                    title: dialogTitle,
                    viewName: nameof(DynamicGroupDialog),
                    viewModel: viewModel).Tag;

            // The chosen button is read from its Tag; a null result, such as closing the window,
            // is not a MessageBoxResult and is treated as cancel.
            if (result is MessageResult res)
            {
                if (res != MessageResult.OK)
                {
                    Log.Debug(this, @"Add device dynamic group canceled.");
                    return;
                }
            }
            else
            {
                Log.Debug(this, @"Unexpected Dialog result.");
                return;
            }

            // The name is checked again after the dialog, so an empty name is logged and nothing
            // is stored or announced.
            if (string.IsNullOrEmpty(viewModel.Name))
            {
                Log.Error(this, @"Group Name cannot be null or empty.");
                return;
            }

            var deviceDynamicGroupModel = new DeviceDynamicGroupModel
            {
                Name = viewModel.Name,
                ShowOffline = viewModel.ShowOffline,
                ShowOnline = viewModel.ShowOnline,
                ShowOther = viewModel.ShowOther,
            };

            // The value -1 is never sent: the id is read after SaveChanges, once the database has
            // assigned the real key.
            int newGroupId = -1;

            using (var db = this.dbProvider.GetDb())
            {
                // Add returns the tracking entry, whose Entity is the same model instance that
                // SaveChanges fills with the generated key.
                var item = db.DeviceDynamicGroups.Add(deviceDynamicGroupModel);

                db.SaveChanges();
                newGroupId = item.Entity.Id;
            }

            // The message is sent only after SaveChanges returns; if saving throws, listeners hear
            // nothing.
            this.messenger.Send(new DbDeviceDynamicGroupChangedMessage(newGroupId, Infrastructure.DataTypes.DeviceGroupChangeType.Added));
        }

        /// <summary>
        /// Virtual, so a derived class can supply the view model that Execute shows and reads back.
        /// </summary>
        public virtual DynamicGroupDialogViewModel GetViewModel()
        {
            return DynamicGroupDialogViewModel.Create();
        }
    }
}
