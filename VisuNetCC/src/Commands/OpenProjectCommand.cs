/*
 * Shows a project-open dialog until the user cancels or a project opens. Execute builds one view
 * model through GetViewModel, optionally prefilled with a path. Each pass of its loop shows the
 * dialog, reads the chosen button's tag, then passes the view model's file and password to
 * OpenProject. A missing project or a wrong password shows an error box and starts another pass;
 * any other exception is logged and rethrown. GetViewModel is virtual, so a subclass can supply
 * its own view model.
 */
using System;
using System.IO;
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class OpenProjectCommand
    {
        private readonly IDbProjectService dbProjectService;
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;

        public OpenProjectCommand(IDbProjectService dbProjectService, IDialogService dialogService,
            IMessageBoxService messageBoxService)
        {
            this.dbProjectService = dbProjectService;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Returns true once a project is opened, false on cancel; other open failures are
        /// rethrown.
        /// </summary>
        public bool Execute(string optionalProjectPath = null)
        {
            var viewModel = GetViewModel();
            // A null or empty path keeps the view model's own default. Building a FileInfo does
            // not check that the file exists, so a bad path only fails later, inside OpenProject.
            if (!string.IsNullOrEmpty(optionalProjectPath))
            {
                viewModel.ProjectFileInfo = new System.IO.FileInfo(optionalProjectPath);
            }

            // Loops so that a missing file or wrong password reshows the dialog with the same view
            // model, keeping the user's input.
            while (true)
            {
                // The Open button can only run while the view model reports no error. Its action
                // is empty, so choosing it just closes the dialog with the OK tag.
                var openCommand = new UICommand
                {
                    Caption = Strings.DialogButton_Open,
                    IsDefault = true,
                    IsCancel = false,
                    Command = new DelegateCommand(() => { }, () => { return !viewModel.HasError; }),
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
                    new[] { openCommand, cancelCommand }, Strings.OpenProjectCommand_Execute_Title,
                    "OpenProjectDialog", viewModel);
                // A dialog closed without a tagged button, for example by returning null, is
                // treated as a cancel.
                if (result?.Tag is MessageResult)
                {
                    // Cancel, or any other tagged value except OK, ends Execute with false and no
                    // project opened.
                    MessageResult mbr = (MessageResult) result.Tag;
                    if (mbr != MessageResult.OK)
                    {
                        Log.Debug(this, "Create Project Canceled!");
                        return false;
                    }
                }
                else
                {
                    Log.Debug(this, "Unexpected Dialog result.");
                    return false;
                }
                
                try
                {
                    // File and password are read fresh on every pass, so values the user corrected
                    // after an error message are the ones used.
                    dbProjectService.OpenProject(viewModel.ProjectFileInfo, viewModel.Password);
                }
                catch (DbProjectServiceProjectDoesNotExistException projectDoesNotExistException)
                {
                    Log.Error(this, "Could not open project.", projectDoesNotExistException);
                    messageBoxService.Show(Strings.OpenProjectCommand_Execute_ProjectMissingMessage,
                        Strings.OpenProjectCommand_Execute_ProjectMissingTitle,
                        MessageButton.OK, MessageIcon.Error);
                    continue;
                }
                catch (DbProjectServiceInvalidPasswordException invalidPasswordException)
                {
                    Log.Error(this, "Invalid project password.", invalidPasswordException);
                    messageBoxService.Show(Strings.OpenProjectCommand_Execute_InvalidProjectPasswordMessage,
                        Strings.OpenProjectCommand_Execute_InvalidPasswordTitle,
                        MessageButton.OK, MessageIcon.Error);
                    continue;
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Could not open project", ex);
                    // A bare throw keeps the original stack trace and leaves the loop, so Execute
                    // never returns for such failures.
                    throw;
                }

                // Reached only when OpenProject returned without throwing.
                break;
            }

            return true;
        }

        /// <summary>
        /// Overriding this hook lets a subclass supply a preconfigured view model.
        /// </summary>
        public virtual OpenProjectViewModel GetViewModel()
        {
            return OpenProjectViewModel.Create();
        }
    }
}
