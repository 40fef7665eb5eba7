/*
 * Asks for a new project file in a modal dialog and saves the project there through
 * dbProjectService, but only when the Save As button closes the dialog. The view model comes from
 * the virtual GetViewModel, and the button's enabled state reads that same instance.
 */
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    public class SaveAsProjectCommand
    {
        private readonly IDbProjectService dbProjectService;
        private readonly IDialogService dialogService;

        public SaveAsProjectCommand(IDbProjectService dbProjectService, IDialogService dialogService)
        {
            this.dbProjectService = dbProjectService;
            this.dialogService = dialogService;
        }

        public void Execute()
        {
            var viewModel = GetViewModel();
            // The button's command does nothing itself; its CanExecute keeps the button disabled
            // while viewModel.HasError is true.
            var createCommand = new UICommand
            {
                Caption = Strings.DialogButton_SaveAs,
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
                new[] {createCommand, cancelCommand}, Strings.SaveAsProjectCommand_Execute_Title,
                "SaveAsProjectDialog", viewModel);
            // A result without a MessageResult tag is treated as a cancel, and nothing is
            // saved.
            if (result?.Tag is MessageResult)
            {
                var mbr = (MessageResult)result.Tag;
                // A Cancel tag, or any tag other than OK, logs and returns without saving.
                if (mbr != MessageResult.OK)
                {
                    Log.Debug(this, "Save as Project Canceled!");
                    return;
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
                return;
            }

            dbProjectService.SaveAsProject(viewModel.ProjectFileInfo, true);
        }

        /// <summary>
        /// Virtual, so a subclass can supply another SaveAsProjectViewModel.
        /// </summary>
        public virtual SaveAsProjectViewModel GetViewModel()
        {
            return SaveAsProjectViewModel.Create();
        }
    }
}
