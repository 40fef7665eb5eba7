using DevExpress.Mvvm;
using VisuNetCC.Dialogs;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands
{
    /// <summary>
    /// Provides a service for exporting data from a document into a file.
    /// </summary>
    public class ExportDataCommand
    {
        /// <summary>
        /// Used to show the export dialog; the command keeps no other state.
        /// </summary>
        private readonly IDialogService dialogService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDataCommand"/> class.
        /// </summary>
        /// <param name="dialogService">The dialog service that is used to show dialogs.</param>
        public ExportDataCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }


        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute()
        {
            ExportDataDialogViewModel viewModel = GetViewModel();
            // A null command list leaves the dialog buttons to the dialog service.
            dialogService.ShowDialog(null, Strings.ExportDataCommand_Execute_ExportDataTitle, nameof(ExportDataDialog), viewModel);
        }


        /// <summary>
        /// Virtual so tests or subclasses can supply their own view model.
        /// </summary>
        public virtual ExportDataDialogViewModel GetViewModel()
        {
            return ExportDataDialogViewModel.Create();
        }
    }
}
