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

        /// <summary>
        /// Shows the Save As dialog and saves to the chosen file only when the user confirms with
        /// the Save As button.
        /// </summary>
        public void Execute()
        {
            var viewModel = GetViewModel();
            var createCommand = new UICommand
            {
                Caption = Strings.DialogButton_SaveAs,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand(() => { }, () => { return !viewModel.HasError; }),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            }; 
            

            var cancelCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = false,
                IsCancel = true,
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel
            };
            var result = dialogService.ShowDialog(
                new[] {createCommand, cancelCommand}, Strings.SaveAsProjectCommand_Execute_Title,
                "SaveAsProjectDialog", viewModel);
            // A result without a MessageBoxResult tag is treated as a cancel, and nothing is
            // saved.
            if (result?.Tag is MessageBoxResult)
            {
                var mbr = (MessageBoxResult)result.Tag;
                if (mbr != MessageBoxResult.OK)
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

            // Unlike SaveProjectCommand, exceptions from here are not caught and propagate to the
            // caller.
            dbProjectService.SaveAsProject(viewModel.ProjectFileInfo, true);
        }

        public virtual SaveAsProjectViewModel GetViewModel()
        {
            return SaveAsProjectViewModel.Create();
        }
    }
}
