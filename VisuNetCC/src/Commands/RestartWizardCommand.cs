/*
 * Opens the restart wizard as a modal dialog with a single OK button, starting from the device ids
 * passed to Execute.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using VisuNetCC.Properties;
using VisuNetCC.Wizards;
using VisuNetCC.Wizards.Restart;

namespace VisuNetCC.Commands
{
    internal class RestartWizardCommand
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// Replaced by a new RestartWizardViewModel on every Execute, and read by ShowDialog.
        /// </summary>
        private WizardViewModel vm;

        public RestartWizardCommand(IDialogService dialogService)
        {
            this.dialogService = dialogService;
        }

        public void Execute(List<int> initiallySelectedDeviceIds)
        {
            vm = new RestartWizardViewModel(initiallySelectedDeviceIds);
            ShowDialog();

        }

        private void ShowDialog()
        {
            string dialogTitle = Strings.Wizard_RestartWizard_Titel;
            dialogService.ShowDialog(MessageButton.OK, dialogTitle, "WizardView", vm);
        }

    }
}
