/*
 * Lets a user replace the password of the user row named by the view model's UserId. Execute shows
 * a dialog bound to the view model from GetViewModel. On Apply it hashes the new password and,
 * when the view model requires it, checks the current password against the stored hash. It then
 * writes the hash and announces the change with a DbUserChangedMessage. Cancel, an unexpected
 * dialog result, validation errors, a wrong current password and database failures each end
 * without saving, and all but the first two show a message box.
 */
using System;
using System.Linq;
using System.Windows;

using DevExpress.Mvvm;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Properties;
using VisuNetCC.Views.UserManagement;

using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Commands
{
    public class ChangeOwnPasswordCommand
    {
        private readonly IMessenger messenger;
        private readonly IDialogService dialogService;
        private readonly IDbProvider dbProvider;
        private readonly IMessageBoxService messageBoxService;

        public ChangeOwnPasswordCommand(IMessenger messenger, IDialogService dialogService, IDbProvider dbProvider, IMessageBoxService messageBoxService)
        {
            this.messenger = messenger;
            this.dialogService = dialogService;
            this.dbProvider = dbProvider;
            this.messageBoxService = messageBoxService;
        }

        public void Execute()
        {
            var viewModel = GetViewModel();

            // Apply stays disabled while the view model reports errors; its action is empty
            // because the saving happens below, after the dialog returns and its Tag has been
            // checked.
            var changeCommand = new UICommand
            {
                Caption = Strings.DialogButton_Apply,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => { }, () => !viewModel.HasErrors),
                Id = MessageResult.OK,
                Tag = MessageResult.OK
            };

            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageResult.Cancel,
                Tag = MessageResult.Cancel
            };

            var addUicommand = dialogService.ShowDialog(new[] { changeCommand, cancelCommand }, "Change User Password", "ChangeOwnPasswordDialog", viewModel);
            // A null command or a Tag that is not a MessageResult, such as a dialog closed
            // without a button, ends here with nothing saved.
            if (addUicommand?.Tag is not MessageResult result)
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            if (result != MessageResult.OK)
            {
                Log.Debug(this, "Change own password canceled!");
                return;
            }

            // Errors are checked again after the dialog, so input the view model flags as invalid
            // is never hashed or written even when the result is OK.
            if (viewModel.HasErrors)
            {
                Log.Error(this, "The change password data inside the viewmodel are invalid.");
                messageBoxService.Show(Strings.ChangeOwnPasswordCommand_Execute_HasErrors, Strings.ChangeOwnPasswordCommand_Execute_HasErrorsTitle, MessageButton.OK, MessageIcon.Error);
                return;
            }

            // The hash is computed outside the try block, so an exception from hashing is not
            // turned into the error message box below.
            var hash = PasswordHashingService.HashPassword(viewModel.Password1);

            try
            {
                using (var db = dbProvider.GetDb())
                {
                    // First throws when no user has this Id; the catch below turns that into the
                    // generic error message.
                    var user = db.Users.First(x => x.Id == viewModel.UserId);
                    // Any verification result other than Success rejects the change; when
                    // RequiresEnteringOldPassword is false the stored hash is not consulted.
                    if (viewModel.RequiresEnteringOldPassword && PasswordHashingService.VerifyHashedPassword(user.HashedPassword, viewModel.CurrentPassword) != PasswordVerificationResult.Success)
                    {
                        messageBoxService.Show(Strings.ChangeUserCommand_Execute_InvalidPasswordMessage, Strings.ChangeUserCommand_Execute_InvalidPasswordTitle, MessageButton.OK, MessageIcon.Error);
                        // Returning here disposes the context before SaveChanges, so nothing is
                        // written and no change message is sent.
                        return;
                    }

                    user.HashedPassword = hash;

                    db.Users.Update(user);
                    db.SaveChanges();
                }

                // Sent only after SaveChanges succeeded and the context was disposed; Edited marks
                // an existing user as changed.
                messenger.Send(new DbUserChangedMessage(viewModel.UserId, UserChangeType.Edited));
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not write new password inside the db.", ex);
                messageBoxService.Show(Strings.ChangeOwnPasswordCommand_Execute_UnknownErrorMessage, Strings.ChangeOwnPasswordCommand_Execute_UnknownErrorTItle, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a different or prepared view model.
        /// </summary>
        public virtual ChangeOwnPasswordDialogViewModel GetViewModel()
        {
            return new ChangeOwnPasswordDialogViewModel();
        }
    }
}
