/*
 * Changes the password of the loaded project's database. Execute shows the password dialog in a
 * loop. A cancel, a closed dialog or a view model with errors ends it without any change.
 * Otherwise the old password is tried on a second connection to the same database, and if that
 * fails an error box is shown and the dialog opens again. The open provider is re-keyed and the
 * project saved only after the old password has opened the database.
 */
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.Data.Sqlite;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    /// <summary>
    /// Asks the current and the new project password. The current one is checked on the open
    /// database; then the open database is re-keyed under the new one and the project saved.
    /// </summary>
    public class ChangeProjectPasswordCommand
    {
        private readonly IDbProjectService dbProjectService;
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;

        public ChangeProjectPasswordCommand(IDbProjectService dbProjectService, IDbProvider dbProvider,
            IDialogService dialogService, IMessageBoxService messageBoxService)
        {
            this.dbProjectService = dbProjectService;
            this.dbProvider = dbProvider;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
        }

        public void Execute()
        {
            // Without a loaded project there is no database to re-key, so no dialog is shown.
            if (!dbProjectService.IsProjectLoaded)
            {
                return;
            }

            // Each round of the loop shows this same view model instance.
            var viewModel = GetViewModel();
            while (true)
            {
                // Apply is enabled only while the view model reports no error, and its Tag carries
                // OK back as the result.
                var changeCommand = new UICommand
                {
                    Caption = Strings.DialogButton_Apply,
                    IsDefault = true,
                    IsCancel = false,
                    Command = new DelegateCommand(() => { }, () => !viewModel.HasError),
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
                var result = dialogService.ShowDialog(
                    new[] { changeCommand, cancelCommand }, Strings.MessageBox_ChangeProjectPassword_Title,
                    "ChangeProjectPasswordDialog", viewModel);
                // A null result from closing the dialog, any tag other than OK, or errors still
                // present all count as cancel.
                if (!(result?.Tag is MessageResult mbr) || mbr != MessageResult.OK || viewModel.HasError)
                {
                    Log.Debug(this, "Change project password canceled!");
                    return;
                }

                try
                {
                    // A second provider on the same database: a wrong key fails on the first read.
                    var currentPasswordProvider = new DbProvider();
                    currentPasswordProvider.ConfigureDbProvider(dbProvider.DbLocation, viewModel.OldPassword);
                    using (var db = currentPasswordProvider.GetDb())
                    {
                        // Any forces a real query, so the key gets tested; the result itself is
                        // discarded.
                        db.Devices.Any();
                    }
                }
                catch (SqliteException invalidPasswordException)
                {
                    Log.Error(this, "Invalid project password.", invalidPasswordException);
                    messageBoxService.ShowMessage(Strings.OpenProjectCommand_Execute_InvalidProjectPasswordMessage,
                        Strings.OpenProjectCommand_Execute_InvalidPasswordTitle,
                        MessageButton.OK, MessageIcon.Error);
                    // Back to the dialog; the re-key below is reached only through break.
                    continue;
                }

                break;
            }

            // The already open provider is re-keyed, and the project is saved after that.
            dbProvider.RekeyDb(viewModel.NewPassword1);
            dbProjectService.SaveProject();
        }

        public virtual ChangeProjectPasswordViewModel GetViewModel()
        {
            return ChangeProjectPasswordViewModel.Create();
        }
    }
}
