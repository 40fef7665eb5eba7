/*
 * Shows the create-project dialog and, on OK, passes the view model's project file info and new
 * password to the project service. The Create button is enabled only while the view model reports
 * no error. Execute returns false for Cancel or an unrecognised result, and true once
 * CreateProject has returned without throwing.
 */
using System.Windows;

using DevExpress.Mvvm;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    /// <summary>
    /// Shows the create-project dialog and creates the project; returns true only when a project
    /// was requested.
    /// </summary>
    public class CreateProjectCommand
    {
        private readonly IDbProjectService dbProjectService;
        private readonly IDialogService dialogService;

        public CreateProjectCommand(IDbProjectService dbProjectService, IDialogService dialogService)
        {
            this.dbProjectService = dbProjectService;
            this.dialogService = dialogService;
        }

        public bool Execute()
        {
            var viewModel = GetViewModel();

            // The empty action means pressing Create does no work itself; the project is created
            // only after ShowDialog returns with the OK tag.
            var createCommand = new UICommand
            {
                Caption = Strings.DialogButton_Create,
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

            var addUicommand = dialogService.ShowDialog(new[] { createCommand, cancelCommand },
                Strings.CreateProjectCommand_Execute_CreateTitle, "CreateProjectDialog",
                viewModel);
            // A dialog closed without a MessageResult Tag counts as a cancel and returns false.
            if (addUicommand?.Tag is not MessageResult result)
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return false;
            }

            if (result != MessageResult.OK)
            {
                Log.Debug(this, "Create Project Canceled!");
                return false;
            }

            // Project creation errors are not caught here and reach the caller.
            dbProjectService.CreateProject(viewModel.ProjectFileInfo, true, viewModel.NewPassword1);
            // Reaching this line means CreateProject returned without throwing.
            return true;
        }

        public virtual CreateProjectViewModel GetViewModel()
        {
            // Built through the view model's static Create factory; the method is virtual so
            // another view model can be supplied without showing a real dialog.
            return CreateProjectViewModel.Create();
        }
    }
}
